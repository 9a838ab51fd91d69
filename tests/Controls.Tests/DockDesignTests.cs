using System;
using System.CodeDom.Compiler;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.CSharp;
using Janus.Windows.UI.Design;
using Janus.Windows.UI.Dock;
using Xunit;

namespace Controls.Tests
{
    // The docking panels at design time: the panel manager's designer and a panel's inner container on the
    // design surface of the other design tests.
    public partial class DesignTests
    {
        /// <summary>
        /// Builds a designed form with a panel manager bound to it and one panel in its Panels. The
        /// site names uiPanel1 and uiPanelManager1 are the names the generated code and the
        /// assertions look for.
        /// </summary>
        private static DesignSurface NewPanelSurface(out Loader loader, out IDesignerHost host, out UIPanelManager manager, out UIPanel panel)
        {
            DesignSurface surface = NewSurface(out loader, out host);
            manager = Create<UIPanelManager>(host, "uiPanelManager1");
            manager.ContainerControl = (Form)host.RootComponent;
            panel = Create<UIPanel>(host, "uiPanel1");
            manager.Panels.Add(panel);
            return surface;
        }

        [Fact]
        public void Panel_manager_verbs_open_the_panels_dialog_and_the_manager_editor()
        {
            Loader loader;
            IDesignerHost host;
            UIPanelManager manager;
            UIPanel panel;
            using (DesignSurface surface = NewPanelSurface(out loader, out host, out manager, out panel))
            {
                // The test relies on the verb order: the first two open the auto-hide and closed
                // lists, and the third opens the manager editor.
                DesignerVerbCollection verbs = ((ComponentDesigner)host.GetDesigner(manager)).Verbs;

                // The auto-hide list, then the closed list: the user checks the panel and presses OK.
                foreach (DesignerVerb verb in verbs.Cast<DesignerVerb>().Take(2))
                {
                    // The answer is registered before the verb runs, because the verb returns only
                    // after its dialog has been closed.
                    Answer(JNSAW, dialog =>
                    {
                        ((TreeView)Field(dialog, "panelTree")).Nodes[0].Checked = true;
                        ((Button)Field(dialog, "okButton")).PerformClick();
                    });
                    verb.Invoke();
                }
                Assert.True(panel.AutoHide);
                Assert.True(panel.Closed);

                // The editor shows the manager's objects, the panel among them.
                string shown = "";
                // The editor form is looked up by name in the assembly that holds
                // PanelManagerSerializer.
                Answer(typeof(PanelManagerSerializer).Assembly.GetType("Janus.Windows.UI.Design.ManagerEditorForm"), dialog =>
                {
                    // The captions are read while the dialog is open, so the assertion can check
                    // them after it closes.
                    shown = string.Join(";", Captions(((TreeView)Field(Field(dialog, "objects"), "tree")).Nodes));
                    ((Button)Field(dialog, "closeButton")).PerformClick();
                });
                verbs[2].Invoke();
                Assert.Contains("uiPanel1", shown);
            }
        }

        [Fact]
        public void Button_dropped_on_a_docking_panel_lands_in_its_inner_container()
        {
            Loader loader;
            IDesignerHost host;
            UIPanelManager manager;
            UIPanel panel;
            using (DesignSurface surface = NewPanelSurface(out loader, out host, out manager, out panel))
            {
                ParentControlDesigner designer = (ParentControlDesigner)host.GetDesigner(panel.InnerContainer);
                // CreateTool is non-public on ParentControlDesigner. Calling it acts like a
                // toolbox drop onto the inner container.
                typeof(ParentControlDesigner).GetMethod("CreateTool", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(ToolboxItem) }, null)
                    .Invoke(designer, new object[] { new ToolboxItem(typeof(Button)) });
                // Flush makes the loader serialize into loader.Unit before code is generated from
                // it.
                surface.Flush();
                StringWriter code = new StringWriter();
                new CSharpCodeProvider().GenerateCodeFromCompileUnit(loader.Unit, code, new CodeGeneratorOptions());

                Button button = panel.InnerContainer.Controls.OfType<Button>().Single();
                string container = panel.InnerContainer.Site.Name;
                // The inner container gets its own site name, derived from the panel's name.
                Assert.StartsWith("uiPanel1", container);
                Assert.Contains("this." + container + ".Controls.Add(this." + button.Site.Name + ");", code.ToString());
                Assert.Contains("this.uiPanel1.Controls.Add(this." + container + ");", code.ToString());

                // As the generated code runs: the container it adds to a new panel takes the place of the panel's own.
                UIPanel running = new UIPanel();
                UIPanelInnerContainer added = new UIPanelInnerContainer();
                running.Controls.Add(added);
                added.Controls.Add(new Button());
                Assert.Same(added, running.InnerContainer);
                Assert.Single(running.Controls.OfType<UIPanelInnerContainer>());

                // The generated code loaded back into a designer.
                Loader reloader = new Loader { Unit = loader.Unit };
                using (DesignSurface reloaded = new DesignSurface())
                {
                    Notices.Dismissing(() => { reloaded.BeginLoad(reloader); return 0; });
                    Assert.Empty(reloaded.LoadErrors);
                    UIPanel again = reloaded.ComponentContainer.Components.OfType<UIPanel>().Single();
                    // After the round trip, the button sits in the reloaded panel's inner
                    // container.
                    Assert.Single(again.InnerContainer.Controls.OfType<Button>());
                }
            }
        }
    }
}
