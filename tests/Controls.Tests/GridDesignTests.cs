using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Janus.Windows.GridEX;
using Janus.Windows.GridEX.EditControls;
using Xunit;

namespace Controls.Tests
{
    // The grid's design-time parts as a PropertyGrid opens them: the editor named by the property's attribute,
    // its dialog shown modally and worked by a user (mouse on the column layout, clicks, typed text), then closed.
    public class GridDesignTests
    {
        // The PropertyGrid's part for a modal editor: the context of the property and the editor service.
        private class Modal : IWindowsFormsEditorService, IServiceProvider, ITypeDescriptorContext
        {
            internal object Instance;
            internal int Changes;

            public DialogResult ShowDialog(Form dialog) { return dialog.ShowDialog(); }
            public void DropDownControl(Control control) { }
            public void CloseDropDown() { }
            public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? this : null; }
            public IContainer Container { get { return null; } }
            object ITypeDescriptorContext.Instance { get { return Instance; } }
            public PropertyDescriptor PropertyDescriptor { get { return null; } }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { Changes++; }
        }

        // Mono reads the user's mouse from the X server: the pointer is moved with Cursor.Position and the button
        // let go with the X event a release sends to the window.
        private static class XMouse
        {
            [DllImport("libX11")] private static extern IntPtr XOpenDisplay(IntPtr name);
            [DllImport("libX11")] private static extern IntPtr XDefaultRootWindow(IntPtr display);
            [DllImport("libX11")] private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, long[] xevent);
            [DllImport("libX11")] private static extern int XFlush(IntPtr display);
            [DllImport("libX11")] private static extern int XCloseDisplay(IntPtr display);

            internal static void Release(Control control)
            {
                Point client = control.PointToClient(Cursor.Position);
                IntPtr display = XOpenDisplay(IntPtr.Zero);
                long[] e = new long[24];
                e[0] = 5;                                         // ButtonRelease
                e[2] = 1;                                         // send_event
                e[3] = display.ToInt64();
                e[4] = control.Handle.ToInt64();                  // window
                e[5] = XDefaultRootWindow(display).ToInt64();     // root
                e[8] = (uint)client.X | ((long)client.Y << 32);   // x, y
                e[9] = (uint)Cursor.Position.X | ((long)Cursor.Position.Y << 32);
                e[10] = 0x100 | (1L << 32);                       // state Button1Mask, button 1
                e[11] = 1;                                        // same_screen
                XSendEvent(display, control.Handle, false, (IntPtr)(1 << 3), e);
                XFlush(display);
                XCloseDisplay(display);
            }
        }

        private static object Field(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        // Acts on the next visible form of the type, from the message loop its modal ShowDialog runs.
        private static void OnShown(Type type, Action<Form> act)
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType() == type);
                if (dialog == null)
                    return;
                timer.Stop();
                timer.Dispose();
                act(dialog);
            };
            timer.Start();
        }

        // Runs the steps one by one from a timer of its own (so they go on while a drag runs): a step is tried
        // each 100 ms until it answers true.
        private static void Steps(params Func<bool>[] steps)
        {
            int next = 0;
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                if (next < steps.Length && steps[next]())
                    next++;
                if (next == steps.Length)
                {
                    timer.Stop();
                    timer.Dispose();
                }
            };
            timer.Start();
        }

        // A press of the left button on the control at the client point (the dialog's layout control is internal,
        // so its OnMouseDown is reached by reflection).
        private static void Press(Control control, Point point)
        {
            Cursor.Position = control.PointToScreen(point);
            control.GetType().GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0) });
        }

        private static Point Center(Control layout, Func<ItemView, bool> which)
        {
            object row = Field(layout, "headerRow");
            foreach (object item in (System.Collections.IEnumerable)Field(row, "byx"))
            {
                if (which(new ItemView(item)))
                {
                    Rectangle bounds = (Rectangle)item.GetType().GetField("Bounds", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(item);
                    return new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
                }
            }
            throw new InvalidOperationException("no such header");
        }

        private class ItemView
        {
            private readonly object item;
            internal ItemView(object item) { this.item = item; }
            private object Get(string name) { return item.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(item); }
            public string Type { get { return Get("ItemType").ToString(); } }
            public object Column { get { return Get("Column"); } }
            public object ColumnSet { get { return Get("ColumnSet"); } }
            public int Row { get { return (int)Get("bzx"); } }
        }

        [Fact]
        public void Column_sets_editor_lets_a_column_be_dragged_to_an_empty_place_of_another_set()
        {
            DataTable data = new DataTable("Products");
            data.Columns.Add("Name", typeof(string));
            data.Columns.Add("Category", typeof(string));
            data.Columns.Add("Price", typeof(decimal));
            data.Rows.Add("Tea", "Drinks", 2m);
            using (GridEX grid = Notices.Dismissing(() => new GridEX()))
            {
                grid.Size = new Size(400, 300);
                grid.SetDataBinding(data, "");
                grid.RetrieveStructure();
                GridEXTable table = grid.RootTable;
                table.CellLayoutMode = CellLayoutMode.UseColumnSets;
                table.ColumnSetRowCount = 2;
                GridEXColumnSet names = new GridEXColumnSet { Caption = "Names" };
                GridEXColumnSet prices = new GridEXColumnSet { Caption = "Prices" };
                table.ColumnSets.Add(names);
                table.ColumnSets.Add(prices);
                names.Add(table.Columns["Name"], 0, 0);
                names.Add(table.Columns["Category"], 1, 0);
                prices.Add(table.Columns["Price"], 0, 0);

                PropertyDescriptor property = TypeDescriptor.GetProperties(table)["ColumnSets"];
                UITypeEditor editor = (UITypeEditor)property.GetEditor(typeof(UITypeEditor));
                Assert.Equal(UITypeEditorEditStyle.Modal, editor.GetEditStyle(new Modal { Instance = table }));

                // The user presses on the Category header, drags it to the empty second row of Prices and lets go.
                Type dialogType = editor.GetType().Assembly.GetType("Janus.Windows.GridEX.Design.ColumnSetsEditorForm");
                object selected = null;
                OnShown(dialogType, dialog =>
                {
                    Control layout = (Control)Field(dialog, "columnLayout");
                    Point category = Center(layout, i => i.Column == table.Columns["Category"]);
                    Point empty = Center(layout, i => i.Type == "EmptyHeader" && i.ColumnSet == prices && i.Row == 1);
                    Func<string, bool> state = name => (bool)Field(layout, name);
                    Steps(
                        () => { Cursor.Position = layout.PointToScreen(empty); return true; },
                        () => { Cursor.Position = layout.PointToScreen(new Point(empty.X + 2, empty.Y)); return state("draggingHeader"); },
                        () => { Cursor.Position = layout.PointToScreen(new Point(empty.X + 3, empty.Y)); return Field(layout, "targetEmptyHeader") != null; },
                        () => { XMouse.Release(layout); return true; },
                        () => { if (!state("draggingHeader")) ((Button)Field(dialog, "okButton")).PerformClick(); return !state("draggingHeader"); });
                    Press(layout, category);
                    selected = layout.GetType().GetMethod("GetSelectedObject", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(layout, null);
                });
                Modal user = new Modal { Instance = table };
                object value = editor.EditValue(user, user, table.ColumnSets);

                Assert.Same(table.ColumnSets, value);
                Assert.Equal(1, user.Changes);
                Assert.Same(table.Columns["Category"], selected);
                Assert.Same(prices, table.Columns["Category"].ColumnSet);
                Assert.Equal(1, table.Columns["Category"].ColumnSetRow);
                Assert.Null(names[1, 0]);
                Assert.Same(table.Columns["Name"], names[0, 0]);
            }
        }
        [Fact]
        public void Input_mask_editor_opens_from_the_mask_property_and_sets_the_typed_mask()
        {
            using (MaskEdit maskEdit = Notices.Dismissing(() => new MaskEdit()))
            {
                maskEdit.Mask = "000";
                PropertyDescriptor property = TypeDescriptor.GetProperties(maskEdit)["Mask"];
                UITypeEditor editor = (UITypeEditor)property.GetEditor(typeof(UITypeEditor));
                Assert.Equal(UITypeEditorEditStyle.Modal, editor.GetEditStyle(null));

                // The user sees the current mask, clears it, types a new one, turns literals off and presses OK.
                string shown = null;
                Type dialogType = editor.GetType().Assembly.GetType("Janus.Windows.GridEX.Design.InputMaskEditorForm");
                OnShown(dialogType, dialog =>
                {
                    TextBox mask = (TextBox)Field(dialog, "txtMask");
                    shown = mask.Text;
                    ((Button)Field(dialog, "btnClear")).PerformClick();
                    mask.SelectedText = "(999) 000-0000";
                    ((CheckBox)Field(dialog, "chkIncludeLiterals")).Checked = false;
                    ((Button)Field(dialog, "btnOK")).PerformClick();
                });
                Modal user = new Modal { Instance = maskEdit };
                property.SetValue(maskEdit, editor.EditValue(user, user, maskEdit.Mask));

                Assert.Equal("000", shown);
                Assert.Equal("(999) 000-0000", maskEdit.Mask);
                Assert.False(maskEdit.IncludeLiterals);
            }
        }
    }
}
