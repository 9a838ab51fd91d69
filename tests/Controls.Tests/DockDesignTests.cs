using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.CSharp;
using Janus.Windows.UI.Dock;
using Xunit;

namespace Controls.Tests
{
    // The docking panels at design time: the panel manager's designer and a panel's inner container in a design
    // surface loaded through a CodeDom loader, as examples/DesignHost does.
    public class DockDesignTests
    {
        private class Loader : CodeDomDesignerLoader
        {
            private readonly CSharpCodeProvider provider = new CSharpCodeProvider();
            internal string Code = "";

            protected override CodeDomProvider CodeDomProvider { get { return provider; } }

            protected override ITypeResolutionService TypeResolutionService { get { return new Types(); } }

            protected override CodeCompileUnit Parse()
            {
                CodeTypeDeclaration type = new CodeTypeDeclaration("DesignedForm");
                type.BaseTypes.Add(typeof(Form));
                CodeMemberMethod initialize = new CodeMemberMethod();
                initialize.Name = "InitializeComponent";
                type.Members.Add(initialize);
                CodeNamespace space = new CodeNamespace("Designed");
                space.Types.Add(type);
                CodeCompileUnit unit = new CodeCompileUnit();
                unit.Namespaces.Add(space);
                return unit;
            }

            protected override void Write(CodeCompileUnit unit)
            {
                StringWriter text = new StringWriter();
                provider.GenerateCodeFromCompileUnit(unit, text, new CodeGeneratorOptions());
                Code = text.ToString();
            }
        }

        private class Types : ITypeResolutionService
        {
            public Type GetType(string name, bool throwOnError, bool ignoreCase)
            {
                return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false, ignoreCase)).FirstOrDefault(t => t != null) ?? Type.GetType(name, throwOnError, ignoreCase);
            }

            public Type GetType(string name, bool throwOnError) { return GetType(name, throwOnError, false); }
            public Type GetType(string name) { return GetType(name, false, false); }
            public Assembly GetAssembly(AssemblyName name) { return Assembly.Load(name); }
            public Assembly GetAssembly(AssemblyName name, bool throwOnError) { return Assembly.Load(name); }
            public string GetPathOfAssembly(AssemblyName name) { return null; }
            public void ReferenceAssembly(AssemblyName name) { }
        }

        private static DesignSurface NewSurface(Loader loader, out IDesignerHost host, out UIPanelManager manager, out UIPanel panel)
        {
            DesignSurface surface = new DesignSurface();
            surface.BeginLoad(loader);
            host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
            IDesignerHost h = host;
            manager = Notices.Dismissing(() => (UIPanelManager)h.CreateComponent(typeof(UIPanelManager), "uiPanelManager1"));
            manager.ContainerControl = (Form)host.RootComponent;
            panel = (UIPanel)host.CreateComponent(typeof(UIPanel), "uiPanel1");
            panel.Text = "Output";
            manager.Panels.Add(panel);
            return surface;
        }

        // Answers the next modal dialog of the type as a user would: act on it, then close it.
        private static void Answer(string type, Action<Form> act)
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == type);
                if (dialog != null)
                {
                    timer.Dispose();
                    act(dialog);
                }
            };
            timer.Start();
        }

        private static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        [Fact]
        public void ManagerVerbsOpenThePanelsDialogAndTheManagerEditor()
        {
            IDesignerHost host;
            UIPanelManager manager;
            UIPanel panel;
            using (DesignSurface surface = NewSurface(new Loader(), out host, out manager, out panel))
            {
                DesignerVerbCollection verbs = ((ComponentDesigner)host.GetDesigner(manager)).Verbs;

                // The auto-hide list: the user checks the panel and presses OK.
                Answer("JNSAW", dialog =>
                {
                    Field<TreeView>(dialog, "panelTree").Nodes[0].Checked = true;
                    Field<Button>(dialog, "okButton").PerformClick();
                });
                verbs[0].Invoke();
                Assert.True(panel.AutoHide);

                // The closed list shows the same panels.
                Answer("JNSAW", dialog =>
                {
                    Field<TreeView>(dialog, "panelTree").Nodes[0].Checked = true;
                    Field<Button>(dialog, "okButton").PerformClick();
                });
                verbs[1].Invoke();
                Assert.True(panel.Closed);

                // The editor shows the manager's objects, the panel among them.
                string shown = "";
                Answer("JNSAJ", dialog =>
                {
                    foreach (TreeNode node in Field<TreeView>(Field<Control>(dialog, "objects"), "tree").Nodes[0].Nodes)
                        shown += node.Text + ";" + string.Concat(node.Nodes.Cast<TreeNode>().Select(n => n.Text + ";"));
                    Field<Button>(dialog, "closeButton").PerformClick();
                });
                verbs[2].Invoke();
                Assert.Contains("uiPanel1", shown);
            }
        }

        [Fact]
        public void ButtonDroppedOnAPanelLandsInItsInnerContainer()
        {
            Loader loader = new Loader();
            IDesignerHost host;
            UIPanelManager manager;
            UIPanel panel;
            using (DesignSurface surface = NewSurface(loader, out host, out manager, out panel))
            {
                ParentControlDesigner designer = (ParentControlDesigner)host.GetDesigner(panel.InnerContainer);
                typeof(ParentControlDesigner).GetMethod("CreateTool", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(ToolboxItem) }, null)
                    .Invoke(designer, new object[] { new ToolboxItem(typeof(Button)) });
                surface.Flush();

                Button button = panel.InnerContainer.Controls.OfType<Button>().Single();
                string container = panel.InnerContainer.Site.Name;
                Assert.StartsWith("uiPanel1", container);
                Assert.Contains("this." + container + ".Controls.Add(this." + button.Site.Name + ");", loader.Code);
                Assert.Contains("this.uiPanel1.Controls.Add(this." + container + ");", loader.Code);
            }
        }
    }
}
