using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.CSharp;
using Janus.Windows.ButtonBar;
using Janus.Windows.ExplorerBar;
using Janus.Windows.GridEX;
using Janus.Windows.UI.CommandBars;
using Janus.Windows.UI.Dock;
using Janus.Windows.UI.Tab;

namespace DesignHost
{
    // Loads the root form from an empty InitializeComponent and writes back the code the serializers generate.
    internal class Loader : CodeDomDesignerLoader
    {
        /// <summary>
        /// Every type name the serializers and designers look up goes through this resolver.
        /// </summary>
        private readonly TypeResolution types = new TypeResolution();
        private readonly CSharpCodeProvider provider = new CSharpCodeProvider();

        /// <summary>
        /// Set only by Write, so it stays empty until the first flush without errors.
        /// </summary>
        internal string Code = "";

        protected override CodeDomProvider CodeDomProvider { get { return provider; } }

        protected override ITypeResolutionService TypeResolutionService { get { return types; } }

        /// <summary>
        /// Nothing is read from disk. The document is built in memory as class DesignedForm : Form
        /// in namespace Designed, with an empty InitializeComponent. Because the base type is Form,
        /// the root component is a Form.
        /// </summary>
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

        // The errors of a flush are printed (the code is not written then).
        protected override void ReportFlushErrors(ICollection errors)
        {
            foreach (object error in errors)
            {
                Console.Error.WriteLine("Serialization error: " + error);
            }
        }

        /// <summary>
        /// Turns the serialized unit into C# text. GenerateCode reads it after Flush.
        /// </summary>
        protected override void Write(CodeCompileUnit unit)
        {
            StringWriter text = new StringWriter();
            provider.GenerateCodeFromCompileUnit(unit, text, new CodeGeneratorOptions());
            Code = text.ToString();
        }
    }

    // Resolves the type names that attributes give as text (serializers, editors) among the loaded assemblies,
    // as a designer's type resolution does.
    internal class TypeResolution : ITypeResolutionService
    {
        public Type GetType(string name, bool throwOnError, bool ignoreCase)
        {
            // Loaded assemblies are searched first. Type.GetType alone only finds names without an
            // assembly qualifier in the calling assembly and the core library. If two assemblies
            // define the same name, the first in load order wins.
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(name, false, ignoreCase);
                if (type != null)
                {
                    return type;
                }
            }
            return Type.GetType(name, throwOnError, ignoreCase);
        }

        public Type GetType(string name, bool throwOnError) { return GetType(name, throwOnError, false); }
        public Type GetType(string name) { return GetType(name, false, false); }
        public System.Reflection.Assembly GetAssembly(System.Reflection.AssemblyName name) { return GetAssembly(name, false); }
        public System.Reflection.Assembly GetAssembly(System.Reflection.AssemblyName name, bool throwOnError) { return System.Reflection.Assembly.Load(name); }
        public string GetPathOfAssembly(System.Reflection.AssemblyName name) { return GetAssembly(name).Location; }
        public void ReferenceAssembly(System.Reflection.AssemblyName name) { }
    }

    // The host's part and no more: a design surface whose root form holds the suite's components, a PropertyGrid
    // on the selected component, and the code the components' serializers generate.
    public class HostForm : Form
    {
        private readonly DesignSurface surface = new DesignSurface();
        private readonly Loader loader = new Loader();
        private readonly PropertyGrid properties = new PropertyGrid();
        private readonly TextBox code = new TextBox();
        private readonly IDesignerHost host;

        public HostForm()
        {
            Text = "Design host";
            Width = 1000;
            Height = 750;
            // RootComponent exists only after the load has run Parse, so BeginLoad must come
            // before the host is queried.
            surface.BeginLoad(loader);
            host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
            Form root = (Form)host.RootComponent;
            root.Size = new Size(640, 420);

            // Components are made through the host so they are sited and named. The serializers
            // emit only sited components as fields.
            AddComponents(root);

            Control view = (Control)surface.View;
            view.Dock = DockStyle.Fill;
            properties.Dock = DockStyle.Right;
            properties.Width = 300;
            code.Dock = DockStyle.Bottom;
            code.Height = 220;
            code.Multiline = true;
            code.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            code.WordWrap = false;
            code.Font = new Font(FontFamily.GenericMonospace, 8.25f);
            // The view is added first so its Fill takes what the PropertyGrid and the code box
            // leave, for the same docking order as above.
            Controls.Add(view);
            Controls.Add(properties);
            Controls.Add(code);

            ISelectionService selection = (ISelectionService)surface.GetService(typeof(ISelectionService));
            selection.SelectionChanged += delegate
            {
                // Copies the whole selection so the PropertyGrid shows all selected components
                // together.
                object[] selected = new object[selection.SelectionCount];
                selection.GetSelectedComponents().CopyTo(selected, 0);
                properties.SelectedObjects = selected;
            };
            IComponentChangeService changes = (IComponentChangeService)surface.GetService(typeof(IComponentChangeService));
            // Every property change flushes again, so the code box tracks the designer.
            changes.ComponentChanged += delegate { code.Text = GenerateCode(); };
            properties.SelectedObject = root;
            code.Text = GenerateCode();
        }

        /// <summary>
        /// The component is added to the design container under name, and that name becomes its
        /// field name in the generated code.
        /// </summary>
        private T Create<T>(string name) where T : IComponent
        {
            return (T)host.CreateComponent(typeof(T), name);
        }

        // Each component of the suite that is in the build, placed on the root form as a designer would.
        private void AddComponents(Form root)
        {
            ButtonBar buttonBar = Create<ButtonBar>("buttonBar1");
            buttonBar.Dock = DockStyle.Left;
            buttonBar.Width = 110;
            // The group is made with new, not through the host, so it has no site of its own.
            ButtonBarGroup group = new ButtonBarGroup();
            group.Text = "Mail";
            buttonBar.Groups.Add(group);
            root.Controls.Add(buttonBar);

            ExplorerBar explorerBar = Create<ExplorerBar>("explorerBar1");
            explorerBar.Dock = DockStyle.Right;
            explorerBar.Width = 150;
            root.Controls.Add(explorerBar);

            GridEX grid = Create<GridEX>("gridEX1");
            grid.Dock = DockStyle.Fill;
            root.Controls.Add(grid);

            // Its Mask property opens the input mask dialog.
            Janus.Windows.GridEX.EditControls.MaskEdit maskEdit = Create<Janus.Windows.GridEX.EditControls.MaskEdit>("maskEdit1");
            maskEdit.Dock = DockStyle.Bottom;
            maskEdit.Mask = "(999) 000-0000";
            root.Controls.Add(maskEdit);

            UITab tab = Create<UITab>("uiTab1");
            tab.Dock = DockStyle.Top;
            tab.Height = 90;
            UITabPage general = Create<UITabPage>("uiTabPage1");
            general.Text = "General";
            UITabPage details = Create<UITabPage>("uiTabPage2");
            details.Text = "Details";
            tab.TabPages.Add(general);
            tab.TabPages.Add(details);
            root.Controls.Add(tab);

            UICommandManager commandManager = Create<UICommandManager>("uiCommandManager1");
            commandManager.ContainerControl = root;
            UICommand save = Create<UICommand>("uiCommand1");
            save.Key = "Save";
            save.Text = "&Save";
            commandManager.Commands.Add(save);
            UICommandBar toolBar = Create<UICommandBar>("uiCommandBar1");
            toolBar.Key = "Standard";
            commandManager.CommandBars.Add(toolBar);
            // The toolbar entry refers by key to the Save command registered above.
            toolBar.Commands.Add(new UICommand("Save"));
            UIContextMenu contextMenu = Create<UIContextMenu>("uiContextMenu1");
            contextMenu.Key = "Context";
            commandManager.ContextMenus.Add(contextMenu);

            UIPanelManager panelManager = Create<UIPanelManager>("uiPanelManager1");
            panelManager.ContainerControl = root;
            UIPanel output = Create<UIPanel>("uiPanel1");
            output.Text = "Output";
            output.DockStyle = PanelDockStyle.Bottom;
            UIPanel properties = Create<UIPanel>("uiPanel2");
            properties.Text = "Properties";
            UIPanel toolbox = Create<UIPanel>("uiPanel3");
            toolbox.Text = "Toolbox";
            UIPanelGroup tools = Create<UIPanelGroup>("uiPanelGroup1");
            tools.GroupStyle = PanelGroupStyle.Tab;
            tools.DockStyle = PanelDockStyle.Left;
            tools.Panels.Add(properties);
            tools.Panels.Add(toolbox);
            panelManager.Panels.Add(output);
            panelManager.Panels.Add(tools);
        }

        // The code the serializers generate for the root form and its components.
        internal string GenerateCode()
        {
            // Flush serializes the root and calls Write. When it reports errors, Write is not
            // called and the previous Code is returned.
            surface.Flush();
            return loader.Code;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing the surface also disposes the root form and the components created on
                // it.
                surface.Dispose();
            }
            base.Dispose(disposing);
        }

        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // The constructor already builds the surface and generates the code, so the text
            // prints before any window shows.
            using (HostForm form = new HostForm())
            {
                Console.WriteLine(form.code.Text);
                if (Array.IndexOf(args, "--smoke") >= 0)
                {
                    // Builds the surface, prints the generated code and exits: used to check the host headless.
                    return;
                }
                Application.Run(form);
            }
        }
    }
}
