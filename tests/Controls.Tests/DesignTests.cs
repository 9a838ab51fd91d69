using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.CSharp;
using Janus.Windows.UI.CommandBars;
using Janus.Windows.UI.Design;
using Janus.Windows.UI.Dock;
using Janus.Windows.UI.StatusBar;
using Janus.Windows.UI.Tab;
using Xunit;

namespace Controls.Tests
{
    // The design-time parts, driven as a forms designer and its PropertyGrid drive them: a design surface loaded
    // through a CodeDom loader (as examples/DesignHost does), the editors opened with an editor service that
    // picks an entry of their drop-down list, the verbs invoked, the dialogs answered as a user would.
    public partial class DesignTests
    {
        private class Loader : CodeDomDesignerLoader
        {
            private readonly CSharpCodeProvider provider = new CSharpCodeProvider();
            internal CodeCompileUnit Unit;
            internal readonly List<object> Errors = new List<object>();

            protected override CodeDomProvider CodeDomProvider { get { return provider; } }

            protected override ITypeResolutionService TypeResolutionService { get { return new Types(); } }

            protected override CodeCompileUnit Parse()
            {
                // Once Write has stored a unit, a reload parses that unit again. Only the first
                // load builds the empty form.
                if (Unit != null)
                    return Unit;
                // The unit holds one namespace with one Form-derived type and an empty
                // InitializeComponent. PanelInfoCalls relies on this shape, reading
                // Namespaces[0].Types[0] and the method of that name.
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

            /// <summary>
            /// Flush errors are collected rather than thrown, so a test can assert that Errors is
            /// empty after a flush.
            /// </summary>
            protected override void ReportFlushErrors(ICollection errors)
            {
                foreach (object error in errors)
                    Errors.Add(error);
            }

            /// <summary>
            /// Flush ends here, so after surface.Flush() Unit holds the serialized code that the
            /// tests inspect.
            /// </summary>
            protected override void Write(CodeCompileUnit unit)
            {
                Unit = unit;
            }
        }

        private class Types : ITypeResolutionService
        {
            /// <summary>
            /// The loaded assemblies are searched first because Type.GetType with a plain full name
            /// looks only in the calling assembly and mscorlib, and the designed types live
            /// elsewhere. Each assembly is asked without throwing, so a miss does not end the
            /// search; throwOnError applies only to the last attempt.
            /// </summary>
            public Type GetType(string name, bool throwOnError, bool ignoreCase)
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type type = assembly.GetType(name, false, ignoreCase);
                    if (type != null)
                        return type;
                }
                return Type.GetType(name, throwOnError, ignoreCase);
            }

            public Type GetType(string name, bool throwOnError) { return GetType(name, throwOnError, false); }
            public Type GetType(string name) { return GetType(name, false, false); }
            public Assembly GetAssembly(AssemblyName name) { return Assembly.Load(name); }
            public Assembly GetAssembly(AssemblyName name, bool throwOnError) { return Assembly.Load(name); }
            public string GetPathOfAssembly(AssemblyName name) { return null; }
            public void ReferenceAssembly(AssemblyName name) { }
        }

        // The PropertyGrid's part for a drop-down editor: the editor service, and a user who picks the entry
        // of the list whose value is Pick.
        private class DropDown : IWindowsFormsEditorService, IServiceProvider, ITypeDescriptorContext
        {
            internal object Pick;
            internal List<object> Offered = new List<object>();
            internal object Instance;
            internal PropertyDescriptor Property;
            internal IContainer Owner;
            internal IDesignerHost Host;

            /// <summary>
            /// Entries that wrap their value in an Object property are unwrapped. Every entry is
            /// recorded in Offered, in list order. Equals(object, object) copes with a null Pick
            /// and null entries. When no entry matches, the selection is left unchanged.
            /// </summary>
            public void DropDownControl(Control control)
            {
                ListBox list = (ListBox)control;
                for (int i = 0; i < list.Items.Count; i++)
                {
                    PropertyInfo wrapped = list.Items[i].GetType().GetProperty("Object");
                    object value = wrapped == null ? list.Items[i] : wrapped.GetValue(list.Items[i], null);
                    Offered.Add(value);
                    if (Equals(value, Pick))
                        list.SelectedIndex = i;
                }
            }

            /// <summary>
            /// Nothing is shown to close, because DropDownControl returns as soon as the pick is
            /// made.
            /// </summary>
            public void CloseDropDown() { }
            /// <summary>
            /// This really shows the dialog modally, so it needs an Answer scheduled beforehand.
            /// </summary>
            public DialogResult ShowDialog(Form dialog) { return dialog.ShowDialog(); }
            public object GetService(Type serviceType)
            {
                // Host stays null unless a test sets it. An editor asking for any other service
                // gets null.
                if (serviceType == typeof(IDesignerHost))
                    return Host;
                return serviceType == typeof(IWindowsFormsEditorService) ? this : null;
            }
            public IContainer Container { get { return Owner; } }
            object ITypeDescriptorContext.Instance { get { return Instance; } }
            public PropertyDescriptor PropertyDescriptor { get { return Property; } }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
        }

        private static DesignSurface NewSurface(out Loader loader, out IDesignerHost host)
        {
            DesignSurface surface = new DesignSurface();
            loader = new Loader();
            surface.BeginLoad(loader);
            host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
            return surface;
        }

        private static T Create<T>(IDesignerHost host, string name) where T : IComponent
        {
            return Notices.Dismissing(() => (T)host.CreateComponent(typeof(T), name));
        }

        // Answers the next modal dialog of the library as a user would: act on it, then close it. Input that
        // earlier tests left queued (delayed key presses, clicks) is let through first, so it does not reach the dialog.
        private static void Answer(Type type, Action<Form> act)
        {
            // Settle runs before the timer starts, so queued input is handled before the dialog
            // appears.
            Settle();
            Timer timer = new Timer();
            timer.Interval = 50;
            // Ticks run on the UI thread inside the modal loop of the dialog being waited for.
            // Answer must therefore be called before the call that opens the dialog, which blocks
            // until act closes it.
            timer.Tick += delegate
            {
                // The exact type is matched, not a derived one, and only a visible form counts. A
                // form that is created but not yet shown is passed over until a later tick.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType() == type);
                if (dialog == null)
                    return;
                // The timer is stopped before act runs. Otherwise a tick during act, while the
                // dialog is still visible, would act on the same dialog a second time.
                timer.Stop();
                timer.Dispose();
                act(dialog);
            };
            timer.Start();
        }

        private static void Settle()
        {
            // Events are pumped for a fixed 800 ms of wall-clock time, not until the queue is
            // empty.
            DateTime settled = DateTime.Now.AddMilliseconds(800);
            while (DateTime.Now < settled)
            {
                try
                {
                    Application.DoEvents();
                }
                catch (ObjectDisposedException)
                {
                    // a delayed action of an earlier test aimed at a control that test has disposed
                }
            }
        }

        private static object Field(object target, string name)
        {
            // Only private instance fields declared on the runtime type itself are found, not
            // private fields of its base classes. A missing field ends in a
            // NullReferenceException.
            return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>
        /// These types are not public, so they are reached by name. The lookup gives null if a name
        /// does not match, and the tests using that type then fail.
        /// </summary>
        private static readonly Type JNSAW = typeof(PanelManagerSerializer).Assembly.GetType("Janus.Windows.UI.Design.JNSAW");
        private static readonly Type RebarLayoutForm = typeof(PanelManagerSerializer).Assembly.GetType("Janus.Windows.UI.Design.RebarLayoutForm");

        [Fact]
        public void Designers_attach_on_the_surface_and_the_manager_verb_opens_the_rebar_layout()
        {
            // Leftover input is let through before the new surface exists, so it cannot reach it.
            Settle();
            Loader loader;
            IDesignerHost host;
            using (DesignSurface surface = NewSurface(out loader, out host))
            {
                Form root = (Form)host.RootComponent;
                UICommandManager manager = Create<UICommandManager>(host, "uiCommandManager1");
                UICommandBar bar = Create<UICommandBar>(host, "uiCommandBar1");
                bar.Key = "Standard";
                manager.CommandBars.Add(bar);
                UIPanelManager panels = Create<UIPanelManager>(host, "uiPanelManager1");

                // The manager designer hands the manager the root form as its container.
                CommandManagerDesigner managerDesigner = Assert.IsType<CommandManagerDesigner>(host.GetDesigner(manager));
                Assert.Same(root, manager.ContainerControl);
                // Verb 0 opens the rebar layout and verb 1 the manager editor; the calls below
                // depend on that order.
                Assert.Equal(2, managerDesigner.Verbs.Count);
                CommandBarDesigner barDesigner = Assert.IsType<CommandBarDesigner>(host.GetDesigner(bar));
                Assert.Equal(SelectionRules.None, barDesigner.SelectionRules);

                // A click on the bar selects it on the surface.
                ISelectionService selection = (ISelectionService)surface.GetService(typeof(ISelectionService));
                // The root is selected first, so the assertion below shows that the message
                // changed the selection.
                selection.SetSelectedComponents(new object[] { root });
                Message press = Message.Create(bar.Handle, 0x0201, IntPtr.Zero, IntPtr.Zero);
                // WndProc is not public, so the message is fed through reflection instead of a
                // real mouse. Reading bar.Handle creates the bar's window.
                typeof(CommandBarDesigner).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(barDesigner, new object[] { press });
                Assert.Same(bar, selection.PrimarySelection);
                // The designer type is compared by name because it is not public.
                Assert.Equal("UIPanelManagerDesigner", host.GetDesigner(panels).GetType().Name);

                // The first verb: the rebar layout dialog lists the bars; the user unchecks the bar and presses OK.
                List<string> listed = new List<string>();
                // This must be scheduled before the verb is invoked, since Invoke blocks until the
                // dialog closes.
                Answer(RebarLayoutForm, dialog =>
                {
                    CheckedListBox list = (CheckedListBox)Field(dialog, "barList");
                    foreach (object item in list.Items)
                        listed.Add(item.ToString());
                    list.SetItemChecked(0, false);
                    ((Button)Field(dialog, "okButton")).PerformClick();
                });
                managerDesigner.Verbs[0].Invoke();
                Assert.Equal(new[] { "Standard" }, listed);
                Assert.False(bar.Visible);

                // The second verb: the manager's editor shows the manager's objects.
                object edited = null;
                Answer(typeof(PanelManagerSerializer).Assembly.GetType("Janus.Windows.UI.Design.ManagerEditorForm"), dialog =>
                {
                    edited = ((TreeView)Field(Field(dialog, "objects"), "tree")).Nodes[0].Tag;
                    ((Button)Field(dialog, "closeButton")).PerformClick();
                });
                managerDesigner.Verbs[1].Invoke();
                Assert.Same(manager, edited);

                // A floating bar's window, hidden while the designer was inactive, shows again when it is activated.
                bar.Visible = true;
                bar.DockStyle = BarsDockStyle.Floating;
                Form window = bar.FindForm();
                Assert.NotSame(root, window);
                // Hiding the window stands for the designer being inactive.
                window.Hide();
                host.Activate();
                Assert.True(window.Visible);
                bar.DockStyle = BarsDockStyle.Top;
                Assert.False(window.Visible);
            }
        }

        [Fact]
        public void Control_editor_offers_the_container_controls_and_sets_the_picked_one()
        {
            using (Form form = new Form())
            {
                UICommandManager manager = Notices.Dismissing(() => new UICommandManager());
                TextBox box = new TextBox { Name = "searchBox" };
                Label unnamed = new Label();
                form.Controls.Add(box);
                form.Controls.Add(unnamed);
                manager.ContainerControl = form;
                UICommand command = new UICommand("Search", "Search");
                manager.Commands.Add(command);

                // The command still has its default type here, so the first edit offers no pick.
                DropDown user = new DropDown { Instance = command, Pick = box };
                // Only container commands take a control.
                Assert.Null(new ControlEditor().EditValue(user, user, null));
                command.CommandType = CommandType.ControlContainer;
                object value = new ControlEditor().EditValue(user, user, null);

                Assert.Same(box, value);
                // A null entry is offered, while an unnamed control is not.
                Assert.Contains(null, user.Offered);
                Assert.DoesNotContain(unnamed, user.Offered);
                Assert.DoesNotContain(user.Offered, o => o is UIRebar);

                // A pager offers the controls of its form but not itself.
                UIPager pager = new UIPager { Name = "pager1" };
                form.Controls.Add(pager);
                DropDown pagerUser = new DropDown { Instance = pager, Pick = box };
                Assert.Same(box, new ControlEditor().EditValue(pagerUser, pagerUser, null));
                Assert.DoesNotContain(pager, pagerUser.Offered);

                // A pager on no form offers the controls of the container it is in.
                Panel holder = new Panel();
                TextBox note = new TextBox { Name = "note" };
                UIPager loose = new UIPager { Name = "pager2" };
                holder.Controls.Add(note);
                holder.Controls.Add(loose);
                DropDown looseUser = new DropDown { Instance = loose, Pick = note };
                Assert.Same(note, new ControlEditor().EditValue(looseUser, looseUser, null));
            }
        }

        [Fact]
        public void Status_and_context_menu_editors_pick_their_values()
        {
            using (Form form = new Form())
            {
                UIStatusBar statusBar = new UIStatusBar();
                TextBox box = new TextBox { Name = "progressBox" };
                form.Controls.Add(statusBar);
                form.Controls.Add(box);
                UIStatusBarPanel panel = new UIStatusBarPanel();
                statusBar.Panels.Add(panel);
                DropDown user = new DropDown { Instance = panel, Pick = box };
                Assert.Same(box, new StatusControlEditor().EditValue(user, user, null));
            }

            Loader loader;
            IDesignerHost host;
            using (DesignSurface surface = NewSurface(out loader, out host))
            {
                UICommandManager manager = Create<UICommandManager>(host, "uiCommandManager1");
                UIContextMenu menu = Create<UIContextMenu>(host, "uiContextMenu1");
                menu.Key = "Context";
                manager.ContextMenus.Add(menu);
                // The button is created through the host so it is sited in the manager's
                // container. Extender properties appear only on sited components.
                Button button = Create<Button>(host, "button1");
                ((Form)host.RootComponent).Controls.Add(button);

                // The manager's extender property on the button, as the PropertyGrid shows it.
                PropertyDescriptor property = TypeDescriptor.GetProperties(button).Cast<PropertyDescriptor>()
                    .First(p => p.PropertyType == typeof(UIContextMenu));
                Assert.IsType<ContextMenuEditor>(property.GetEditor(typeof(System.Drawing.Design.UITypeEditor)));
                DropDown user = new DropDown { Instance = button, Property = property, Owner = host.Container, Pick = menu };
                object value = new ContextMenuEditor().EditValue(user, user, null);
                Assert.Same(menu, value);
                property.SetValue(button, value);
                Assert.Same(menu, manager.GetContextMenu(button));
                // The converter shows the menu by its Key.
                Assert.Equal("Context", property.Converter.ConvertTo(menu, typeof(string)));
            }
        }

        /// <summary>
        /// The class is public so TypeDescriptor can read its properties. Tags is list-typed and is
        /// expected to be left out.
        /// </summary>
        public class Product
        {
            public string Name { get; set; }
            public decimal Price { get; set; }
            public List<int> Tags { get; set; }
        }

        [Fact]
        public void Data_source_fields_editor_offers_the_combo_fields_and_sets_the_picked_one()
        {
            using (Form form = new Form())
            {
                Janus.Windows.EditControls.UIComboBox combo = new Janus.Windows.EditControls.UIComboBox();
                form.Controls.Add(combo);
                combo.DataSource = new List<Product> { new Product { Name = "Tea", Price = 2m } };
                PropertyDescriptor property = TypeDescriptor.GetProperties(combo)["DisplayMember"];
                Assert.IsType<DataSourceFieldsEditor>(property.GetEditor(typeof(System.Drawing.Design.UITypeEditor)));
                DropDown user = new DropDown { Instance = combo, Property = property, Pick = "Name" };
                object value = new DataSourceFieldsEditor().EditValue(user, user, "");
                // The fields of the source, its list-typed members left out, and the None entry last.
                Assert.Equal(new object[] { "Name", "Price" }, user.Offered.Take(2).ToArray());
                // The third entry is the None entry. Its text is not fixed here and is read back
                // from Offered.
                Assert.Equal(3, user.Offered.Count);
                property.SetValue(combo, value);
                Assert.Equal("Name", combo.DisplayMember);
                Assert.Equal("Name", property.Converter.ConvertTo("Name", typeof(string)));
                Assert.Equal(user.Offered[2], property.Converter.ConvertTo(null, typeof(string)));

                // The None entry clears the field.
                DropDown none = new DropDown { Instance = combo, Property = property, Pick = user.Offered[2] };
                // Picking None gives an empty string, not null.
                Assert.Equal("", new DataSourceFieldsEditor().EditValue(none, none, "Name"));
            }
        }

        [Fact]
        public void Converters_describe_categories_and_status_panels_by_their_plain_constructors()
        {
            InstanceDescriptor category = (InstanceDescriptor)new UICommandCategoryConverter().ConvertTo(new UICommandCategory(), typeof(InstanceDescriptor));
            Assert.IsType<UICommandCategory>(category.Invoke());
            // IsComplete false means more properties are serialized after construction.
            Assert.False(category.IsComplete);
            InstanceDescriptor panel = (InstanceDescriptor)new UIStatusBarPanelConverter().ConvertTo(new UIStatusBarPanel(), typeof(InstanceDescriptor));
            Assert.IsType<UIStatusBarPanel>(panel.Invoke());
            Assert.True(new UIStatusBarPanelConverter().CanConvertTo(typeof(InstanceDescriptor)));
        }

        /// <summary>
        /// The calls are made on this.&lt;manager&gt; inside InitializeComponent and kept in
        /// statement order. Calls without arguments are kept too, and other statements are skipped.
        /// </summary>
        private static List<CodeMethodInvokeExpression> PanelInfoCalls(CodeCompileUnit unit, string manager)
        {
            CodeMemberMethod initialize = unit.Namespaces[0].Types[0].Members.OfType<CodeMemberMethod>().First(m => m.Name == "InitializeComponent");
            List<CodeMethodInvokeExpression> calls = new List<CodeMethodInvokeExpression>();
            foreach (CodeStatement statement in initialize.Statements)
            {
                CodeExpressionStatement expression = statement as CodeExpressionStatement;
                CodeMethodInvokeExpression call = expression == null ? null : expression.Expression as CodeMethodInvokeExpression;
                CodeFieldReferenceExpression target = call == null ? null : call.Method.TargetObject as CodeFieldReferenceExpression;
                if (target != null && target.FieldName == manager && target.TargetObject is CodeThisReferenceExpression)
                    calls.Add(call);
            }
            return calls;
        }

        /// <summary>
        /// Only primitives, object creations and enum field references are handled. Any other
        /// expression fails the cast below. Created objects go through a constructor chosen by the
        /// evaluated argument types.
        /// </summary>
        private static object Evaluate(CodeExpression expression)
        {
            if (expression is CodePrimitiveExpression)
                return ((CodePrimitiveExpression)expression).Value;
            if (expression is CodeObjectCreateExpression)
            {
                CodeObjectCreateExpression create = (CodeObjectCreateExpression)expression;
                Type type = new Types().GetType(create.CreateType.BaseType);
                return Activator.CreateInstance(type, create.Parameters.Cast<CodeExpression>().Select(Evaluate).ToArray());
            }
            // An enum value is written as a field of a type reference, such as
            // PanelDockStyle.Bottom, and is parsed back by name.
            CodeFieldReferenceExpression field = (CodeFieldReferenceExpression)expression;
            Type enumType = new Types().GetType(((CodeTypeReferenceExpression)field.TargetObject).Type.BaseType);
            return Enum.Parse(enumType, field.FieldName);
        }

        [Fact]
        public void Panel_manager_serializer_emits_builder_calls_that_rebuild_the_same_panels()
        {
            Loader loader;
            IDesignerHost host;
            Guid outputId, toolsId, propertiesId, toolboxId;
            List<CodeMethodInvokeExpression> calls;
            using (DesignSurface surface = NewSurface(out loader, out host))
            {
                UIPanelManager manager = Create<UIPanelManager>(host, "uiPanelManager1");
                manager.ContainerControl = (Form)host.RootComponent;
                UIPanel output = Create<UIPanel>(host, "uiPanel1");
                output.DockStyle = PanelDockStyle.Bottom;
                UIPanel properties = Create<UIPanel>(host, "uiPanel2");
                UIPanel toolbox = Create<UIPanel>(host, "uiPanel3");
                UIPanelGroup tools = Create<UIPanelGroup>(host, "uiPanelGroup1");
                tools.GroupStyle = PanelGroupStyle.Tab;
                tools.DockStyle = PanelDockStyle.Left;
                tools.Panels.Add(properties);
                tools.Panels.Add(toolbox);
                manager.Panels.Add(output);
                manager.Panels.Add(tools);
                // The ids are read before the surface is disposed. The second surface reuses them
                // so the replayed calls refer to its panels.
                outputId = output.Id; toolsId = tools.Id; propertiesId = properties.Id; toolboxId = toolbox.Id;

                surface.Flush();
                Assert.Empty(loader.Errors);
                calls = PanelInfoCalls(loader.Unit, "uiPanelManager1");
            }

            // Begin, the panel, the group with its two children, End: each call fits a builder overload of the
            // manager by its arguments (a Guid never lands in a flag).
            List<CodeMethodInvokeExpression> adds = calls.Where(c => c.Parameters.Count > 0).ToList();
            Assert.Equal(4, adds.Count);
            // At least one argument-less call comes before the first builder call and after the
            // last.
            Assert.True(calls.IndexOf(adds[0]) > 0 && calls.IndexOf(adds[3]) < calls.Count - 1);
            // Evaluating the arguments lets Guids and enum values be compared as values, not as
            // CodeDom trees.
            object[][] arguments = adds.Select(c => c.Parameters.Cast<CodeExpression>().Select(Evaluate).ToArray()).ToArray();
            Assert.Equal(new object[] { outputId, PanelDockStyle.Bottom }, arguments[0].Take(2));
            Assert.Equal(new object[] { toolsId, PanelGroupStyle.Tab, PanelDockStyle.Left, false }, arguments[1].Take(4));
            Assert.Equal(new object[] { propertiesId, toolsId }, arguments[2].Take(2));
            Assert.Equal(new object[] { toolboxId, toolsId }, arguments[3].Take(2));

            // Run them on a manager whose panels were added flat, as new: the same layout comes out again.
            {
                Loader again;
                IDesignerHost secondHost;
                using (DesignSurface surface = NewSurface(out again, out secondHost))
                {
                    UIPanelManager copy = Create<UIPanelManager>(secondHost, "uiPanelManager1");
                    copy.ContainerControl = (Form)secondHost.RootComponent;
                    UIPanel p1 = Create<UIPanel>(secondHost, "uiPanel1");
                    UIPanel p2 = Create<UIPanel>(secondHost, "uiPanel2");
                    UIPanel p3 = Create<UIPanel>(secondHost, "uiPanel3");
                    UIPanelGroup g1 = Create<UIPanelGroup>(secondHost, "uiPanelGroup1");
                    // The panels take the first layout's ids; the replayed calls name panels only
                    // by these ids.
                    p1.Id = outputId; p2.Id = propertiesId; p3.Id = toolboxId; g1.Id = toolsId;
                    copy.Panels.Add(p1);
                    copy.Panels.Add(p2);
                    copy.Panels.Add(p3);
                    copy.Panels.Add(g1);
                    // The builder calls are bracketed by Begin and End, as in the emitted code.
                    copy.BeginPanelInfo();
                    foreach (object[] args in arguments)
                    {
                        // The overload is chosen by the exact runtime types of the evaluated
                        // arguments, and Single throws unless exactly one overload matches. This
                        // is how the test checks that each emitted call fits one builder overload
                        // and that a Guid never lands in a flag.
                        typeof(UIPanelManager).GetMethods().Single(m => m.Name == "AddDockPanelInfo"
                            && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(args.Select(a => a.GetType()))).Invoke(copy, args);
                    }
                    copy.EndPanelInfo();
                    surface.Flush();
                    object[][] rebuiltArguments = PanelInfoCalls(again.Unit, "uiPanelManager1").Where(c => c.Parameters.Count > 0)
                        .Select(c => c.Parameters.Cast<CodeExpression>().Select(Evaluate).ToArray()).ToArray();
                    // The docked calls come back the same; the panels also get (hidden) floating places.
                    Assert.Equal(arguments, rebuiltArguments.Take(arguments.Length));
                    // Every extra call after the replayed ones ends in false.
                    Assert.All(rebuiltArguments.Skip(arguments.Length), a => Assert.Equal(false, a[a.Length - 1]));
                }
            }
        }

        [Fact]
        public void Panels_dialog_shows_the_manager_panels_and_applies_the_user_checks()
        {
            using (Form form = new Form())
            {
                UIPanelManager manager = Notices.Dismissing(() => new UIPanelManager());
                manager.ContainerControl = form;
                UIPanel output = new UIPanel { Name = "output", Text = "Output", DockStyle = PanelDockStyle.Bottom };
                UIPanel tasks = new UIPanel { Name = "tasks", Text = "Tasks", DockStyle = PanelDockStyle.Left };
                manager.Panels.Add(output);
                manager.Panels.Add(tasks);

                // The form is created through its non-public constructor.
                Form dialog = (Form)Activator.CreateInstance(JNSAW, true);
                List<string> shown = new List<string>();
                Answer(JNSAW, open =>
                {
                    TreeView tree = (TreeView)Field(open, "panelTree");
                    foreach (TreeNode node in tree.Nodes)
                    {
                        shown.Add(node.Text);
                        Assert.False(node.Checked);
                    }
                    // The second node is the tasks panel, added second.
                    tree.Nodes[1].Checked = true;
                    ((Button)Field(open, "okButton")).PerformClick();
                });
                // The method is not public and blocks until Answer closes the dialog.
                object result = JNSAW.GetMethod("ShowAutoHideDialog", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { manager });

                Assert.Equal(DialogResult.OK, result);
                Assert.Equal(2, shown.Count);
                Assert.StartsWith("output", shown[0]);
                Assert.Contains("Tasks", shown[1]);
                Assert.True(tasks.AutoHide);
                Assert.False(output.AutoHide);
            }
        }

        /// <summary>
        /// Captions come depth first, each parent before its children.
        /// </summary>
        private static List<string> Captions(TreeNodeCollection nodes)
        {
            List<string> captions = new List<string>();
            foreach (TreeNode node in nodes)
            {
                captions.Add(node.Text);
                captions.AddRange(Captions(node.Nodes));
            }
            return captions;
        }

        [Fact]
        public void Objects_pane_shows_the_manager_commands_bars_and_panels()
        {
            Type jnsao = typeof(PanelManagerSerializer).Assembly.GetType("Janus.Windows.UI.Design.JNSAO");
            Type jnsan = jnsao.GetInterface("Janus.Windows.UI.Design.IManagerObjectsPane");
            using (Container container = new Container())
            using (Form form = new Form())
            {
                UICommandManager commands = Notices.Dismissing(() => new UICommandManager());
                container.Add(commands, "uiCommandManager1");
                commands.ContainerControl = form;
                commands.Commands.Add(new UICommand("Open", "Open"));
                commands.Commands.Add(new UICommand("Save", "Save"));
                UICommandBar bar = new UICommandBar { Key = "Standard" };
                commands.CommandBars.Add(bar);
                // The bar holds a command built from the manager's Save command, so "Save" appears
                // once among the commands and once under the bar.
                bar.Commands.Add(new UICommand(commands.Commands["Save"]));
                Control pane = (Control)Activator.CreateInstance(jnsao, true);
                form.Controls.Add(pane);
                jnsan.GetProperty("CommandManager").SetValue(pane, commands);
                TreeView tree = (TreeView)Field(pane, "tree");
                // Setting the manager selects the root node.
                Assert.Same(commands, tree.SelectedNode.Tag);
                List<string> captions = Captions(tree.Nodes);
                Assert.Equal("uiCommandManager1", captions[0]);
                Assert.Contains("Standard", captions);
                Assert.Contains("Open", captions);
                Assert.Equal(2, captions.Count(c => c == "Save"));

                // Selecting the bar opens its editor pane beside the tree.
                form.Show();
                // This depends on node order: manager root, then its first child, then the bar.
                TreeNode barNode = tree.Nodes[0].Nodes[0].Nodes[0];
                tree.SelectedNode = barNode;
                Assert.Same(bar, Field(pane, "selectedObject"));
                Assert.Single(((Control)Field(pane, "editorPanel")).Controls);

                UIPanelManager panels = Notices.Dismissing(() => new UIPanelManager());
                container.Add(panels, "uiPanelManager1");
                panels.ContainerControl = form;
                UIPanel output = new UIPanel { Text = "Output" };
                // The panel is sited as "output"; its caption shows that name, not its Text.
                container.Add(output, "output");
                panels.Panels.Add(output);
                Control panelPane = (Control)Activator.CreateInstance(jnsao, true);
                form.Controls.Add(panelPane);
                jnsan.GetProperty("PanelManager").SetValue(panelPane, panels);
                List<string> panelCaptions = Captions(((TreeView)Field(panelPane, "tree")).Nodes);
                Assert.Contains("output", panelCaptions);
            }
        }

        [Fact]
        public void Tab_pages_editor_adds_and_removes_pages_in_a_transaction()
        {
            Loader loader;
            IDesignerHost host;
            using (DesignSurface surface = NewSurface(out loader, out host))
            {
                UITab tab = Create<UITab>(host, "uiTab1");
                ((Form)host.RootComponent).Controls.Add(tab);
                UITabPage first = Create<UITabPage>(host, "uiTabPage1");
                UITabPage second = Create<UITabPage>(host, "uiTabPage2");
                tab.TabPages.Add(first);
                tab.TabPages.Add(second);
                PropertyDescriptor property = TypeDescriptor.GetProperties(tab)["TabPages"];
                Assert.IsType<TabPagesEditor>(property.GetEditor(typeof(System.Drawing.Design.UITypeEditor)));

                // The user removes the first page, adds one and presses OK.
                bool inTransaction = false;
                Answer(typeof(TabPagesEditor).Assembly.GetType("Janus.Windows.UI.Design.TabPagesEditorForm"), dialog =>
                {
                    inTransaction = host.InTransaction;
                    Control pageEditor = (Control)Field(dialog, "pageEditor");
                    ((ListBox)Field(pageEditor, "pageList")).SelectedIndex = 0;
                    ((Button)Field(pageEditor, "removeButton")).PerformClick();
                    ((Button)Field(pageEditor, "addButton")).PerformClick();
                    ((Button)Field(dialog, "okButton")).PerformClick();
                });
                // Host is supplied so the editor finds the designer host through GetService.
                DropDown user = new DropDown { Instance = tab, Property = property, Host = host };
                new TabPagesEditor().EditValue(user, user, tab.TabPages);

                Assert.True(inTransaction);
                Assert.False(host.InTransaction);
                Assert.Equal(2, tab.TabPages.Count);
                Assert.Same(second, tab.TabPages[0]);
                // The added page is sited on the host, and the removed one loses its site.
                Assert.NotNull(tab.TabPages[1].Site);
                Assert.Null(first.Site);

                // Cancel leaves the pages as they are.
                Answer(typeof(TabPagesEditor).Assembly.GetType("Janus.Windows.UI.Design.TabPagesEditorForm"), dialog =>
                {
                    Control pageEditor = (Control)Field(dialog, "pageEditor");
                    ((Button)Field(pageEditor, "addButton")).PerformClick();
                    ((Button)Field(dialog, "cancelButton")).PerformClick();
                });
                // Cancel discards the page added in the dialog, so the count stays 2.
                new TabPagesEditor().EditValue(user, user, tab.TabPages);
                Assert.Equal(2, tab.TabPages.Count);
            }
        }
    }
}
