using System;
using System.Collections.Generic;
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
            internal Action<ListBox> Pick;

            public DialogResult ShowDialog(Form dialog) { return dialog.ShowDialog(); }
            public void DropDownControl(Control control) { Pick((ListBox)control); }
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
        // each 100 ms until it answers true, or for 5 s (then the test goes on to fail rather than hang).
        private static void Steps(params Func<bool>[] steps)
        {
            int next = 0, tries = 0;
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                if (next < steps.Length && (steps[next]() || ++tries == 50))
                {
                    next++;
                    tries = 0;
                }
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

        // The middle of the first header item of the layout control that which picks.
        private static Point Center(Control layout, Func<ItemView, bool> which)
        {
            foreach (object item in (System.Collections.IEnumerable)Field(Field(layout, "headerRow"), "Items"))
            {
                if (which(new ItemView(item)))
                {
                    Rectangle bounds = (Rectangle)Field(item, "Bounds");
                    return new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
                }
            }
            throw new InvalidOperationException("no such header");
        }

        private class ItemView
        {
            private readonly object item;
            internal ItemView(object item) { this.item = item; }
            public string Type { get { return Field(item, "ItemType").ToString(); } }
            public object Column { get { return Field(item, "Column"); } }
            public object ColumnSet { get { return Field(item, "ColumnSet"); } }
            public int Row { get { return (int)Field(item, "ColumnSetRow"); } }
        }

        // A drag on the layout control as a user does it: press at from, move to to (and on a little, as a hand
        // does), let go once the control shows the drag (flag) over its target (over).
        private static void Drag(Control layout, Point from, Point to, string flag, Func<bool> over)
        {
            Steps(
                () => { Cursor.Position = layout.PointToScreen(to); return true; },
                () => { Cursor.Position = layout.PointToScreen(new Point(to.X + 2, to.Y)); return (bool)Field(layout, flag); },
                () => { Cursor.Position = layout.PointToScreen(new Point(to.X + 3, to.Y)); return over(); },
                () => { XMouse.Release(layout); return true; });
            Press(layout, from);
        }

        // A grid whose table shows two column sets: Names (Name over Category) and Prices (Price over an empty place).
        private static GridEX SetGrid(out GridEXColumnSet names, out GridEXColumnSet prices)
        {
            DataTable data = new DataTable("Products");
            data.Columns.Add("Name", typeof(string));
            data.Columns.Add("Category", typeof(string));
            data.Columns.Add("Price", typeof(decimal));
            data.Rows.Add("Tea", "Drinks", 2m);
            GridEX grid = Notices.Dismissing(() => new GridEX());
            grid.Size = new Size(400, 300);
            grid.SetDataBinding(data, "");
            grid.RetrieveStructure();
            GridEXTable table = grid.RootTable;
            table.CellLayoutMode = CellLayoutMode.UseColumnSets;
            table.ColumnSetRowCount = 2;
            names = new GridEXColumnSet { Caption = "Names" };
            prices = new GridEXColumnSet { Caption = "Prices" };
            table.ColumnSets.Add(names);
            table.ColumnSets.Add(prices);
            names.Add(table.Columns["Name"], 0, 0);
            names.Add(table.Columns["Category"], 1, 0);
            prices.Add(table.Columns["Price"], 0, 0);
            return grid;
        }

        // Opens the editor of the table's ColumnSets property as the PropertyGrid does; work acts on its dialog's
        // layout control, then the user presses OK.
        private static Modal EditColumnSets(GridEXTable table, Action<Control> work)
        {
            PropertyDescriptor property = TypeDescriptor.GetProperties(table)["ColumnSets"];
            UITypeEditor editor = (UITypeEditor)property.GetEditor(typeof(UITypeEditor));
            Assert.Equal(UITypeEditorEditStyle.Modal, editor.GetEditStyle(new Modal { Instance = table }));
            OnShown(editor.GetType().Assembly.GetType("Janus.Windows.GridEX.Design.ColumnSetsEditorForm"), dialog =>
            {
                work((Control)Field(dialog, "columnLayout"));
                ((Button)Field(dialog, "okButton")).PerformClick();
            });
            Modal user = new Modal { Instance = table };
            Assert.Same(table.ColumnSets, editor.EditValue(user, user, table.ColumnSets));
            return user;
        }

        [Fact]
        public void Column_sets_editor_lets_a_column_be_dragged_to_an_empty_place_of_another_set()
        {
            GridEXColumnSet names, prices;
            using (GridEX grid = SetGrid(out names, out prices))
            {
                GridEXTable table = grid.RootTable;
                object selected = null;
                // The user presses on the Category header, drags it to the empty second row of Prices and lets go.
                Modal user = EditColumnSets(table, layout =>
                {
                    Point category = Center(layout, i => i.Column == table.Columns["Category"]);
                    Point empty = Center(layout, i => i.Type == "EmptyHeader" && i.ColumnSet == prices && i.Row == 1);
                    Drag(layout, category, empty, "draggingHeader", () => Field(layout, "targetEmptyHeader") != null);
                    selected = layout.GetType().GetMethod("GetSelectedObject", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(layout, null);
                });

                Assert.Equal(1, user.Changes);
                Assert.Same(table.Columns["Category"], selected);
                Assert.Same(prices, table.Columns["Category"].ColumnSet);
                Assert.Equal(1, table.Columns["Category"].ColumnSetRow);
                // It left its place in Names.
                Assert.Null(names[1, 0]);
                Assert.Same(table.Columns["Name"], names[0, 0]);
            }
        }

        [Fact]
        public void Column_sets_editor_moves_a_set_before_another_and_sizes_a_set_column()
        {
            GridEXColumnSet names, prices;
            using (GridEX grid = SetGrid(out names, out prices))
            {
                GridEXTable table = grid.RootTable;
                int nameRight = 0;
                EditColumnSets(table, layout =>
                {
                    // Prices' header dropped on the left half of Names' header goes first.
                    Point from = Center(layout, i => i.Type == "ColumnSetHeader" && i.ColumnSet == prices);
                    Point to = Center(layout, i => i.Type == "ColumnSetHeader" && i.ColumnSet == names);
                    Drag(layout, from, new Point(to.X - 20, to.Y), "draggingHeader", () => (int)Field(Field(layout, "dragHeader"), "InsertIndex") == 0);
                    // The right edge of the Name header (100 wide) dragged on.
                    Point name = Center(layout, i => i.Column == table.Columns["Name"]);
                    nameRight = name.X + table.Columns["Name"].Width / 2;
                    Drag(layout, new Point(nameRight - 1, name.Y), new Point(nameRight + 29, name.Y), "resizing", () => true);
                });

                Assert.Equal(0, prices.Position);
                Assert.Equal(1, names.Position);
                // The line was let go at the old right edge + 32: the header ends after it.
                Assert.Equal(100 + 32 + 1, table.Columns["Name"].Width);
                Assert.Equal(table.Columns["Name"].Width, names.Width);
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
                Type dialogType = editor.GetType().Assembly.GetType("Janus.Windows.GridEX.Design.InputMaskEditor");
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

        // The editors and converters of the grid's column, filter, format style and image index properties.

        private static UITypeEditor EditorOf(object instance, string property)
        {
            return (UITypeEditor)TypeDescriptor.GetProperties(instance)[property].GetEditor(typeof(UITypeEditor));
        }

        // Acts on the grid editors' dialog once it shows.
        private static void OnEditorForm(Action<Form> act)
        {
            OnShown(typeof(GridEX).Assembly.GetType("Janus.Windows.GridEX.Design.EditorForm"), act);
        }

        // The PropertyGrid's part for a column property: the user drops the list down and clicks the key.
        private static void PickColumn(object instance, string property, string key, List<string> offered)
        {
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(instance)[property];
            UITypeEditor editor = EditorOf(instance, property);
            Modal host = new Modal { Instance = instance };
            Assert.Equal(UITypeEditorEditStyle.DropDown, editor.GetEditStyle(host));
            host.Pick = list =>
            {
                offered.Clear();
                offered.AddRange(list.Items.Cast<object>().Select(o => o.ToString()));
                list.SelectedIndex = offered.IndexOf(key);
            };
            descriptor.SetValue(instance, editor.EditValue(host, host, descriptor.GetValue(instance)));
        }

        [Fact]
        public void Column_editor_offers_the_table_columns_of_a_format_condition_and_a_sort_key()
        {
            using (GridEX grid = GridData.Bound(GridData.Products(), ""))
            {
                GridEXTable table = grid.RootTable;
                GridEXFormatCondition condition = new GridEXFormatCondition(table.Columns["Name"], ConditionOperator.Equal, "P0");
                table.FormatConditions.Add(condition);
                GridEXSortKey sortKey = new GridEXSortKey(table.Columns["Name"]);
                table.SortKeys.Add(sortKey);
                List<string> offered = new List<string>();

                PickColumn(condition, "Column", "Price", offered);
                // The first entry is the converter's text for no column.
                string none = TypeDescriptor.GetProperties(condition)["Column"].Converter.ConvertToString(null);
                Assert.Equal(new[] { none, "Name", "Category", "Price" }, offered);
                PickColumn(condition, "TargetColumn", "Name", offered);
                PickColumn(sortKey, "Column", "Category", offered);

                Assert.Same(table.Columns["Price"], condition.Column);
                Assert.Same(table.Columns["Name"], condition.TargetColumn);
                Assert.Same(table.Columns["Category"], sortKey.Column);
                Assert.Equal("Price", TypeDescriptor.GetProperties(condition)["Column"].Converter.ConvertToString(condition.Column));
                // A sort key of the table keeps a column: the first entry is refused.
                Assert.Throws<InvalidOperationException>(() => PickColumn(sortKey, "Column", none, offered));
                Assert.Same(table.Columns["Category"], sortKey.Column);
            }
        }

        [Fact]
        public void Image_index_drop_down_offers_and_paints_the_images_of_the_grid_image_list()
        {
            using (GridEX grid = GridData.Bound(GridData.Products(), ""))
            using (Bitmap red = new Bitmap(16, 16))
            using (Bitmap shown = new Bitmap(20, 20))
            {
                using (Graphics g = Graphics.FromImage(red))
                    g.Clear(Color.Red);
                grid.InternalImageList.Images.Add(red);
                PropertyDescriptor property = TypeDescriptor.GetProperties(grid)["ErrorImageIndex"];
                UITypeEditor editor = EditorOf(grid, "ErrorImageIndex");
                Modal host = new Modal { Instance = grid };
                Assert.True(editor.GetPaintValueSupported(host));
                // The drop-down offers none and the index of the image.
                Assert.Equal(new[] { -1, 0 }, property.Converter.GetStandardValues(host).Cast<int>());

                using (Graphics g = Graphics.FromImage(shown))
                    editor.PaintValue(new PaintValueEventArgs(host, 0, g, new Rectangle(0, 0, 20, 20)));

                Assert.Equal(Color.Red.ToArgb(), shown.GetPixel(10, 10).ToArgb());
            }
        }

        [Fact]
        public void Format_style_editor_edits_a_copy_of_the_condition_style_taken_on_ok()
        {
            using (GridEX grid = GridData.Bound(GridData.Products(), ""))
            {
                GridEXFormatCondition condition = new GridEXFormatCondition(grid.RootTable.Columns["Category"], ConditionOperator.Equal, "Fruit");
                grid.RootTable.FormatConditions.Add(condition);
                GridEXFormatStyle before = condition.FormatStyle;
                UITypeEditor editor = EditorOf(condition, "FormatStyle");
                Modal host = new Modal { Instance = condition };
                Assert.Equal(UITypeEditorEditStyle.Modal, editor.GetEditStyle(host));
                // The user sets the back colour in the dialog's property grid and presses OK.
                OnEditorForm(dialog =>
                {
                    object style = ((PropertyGrid)dialog.Controls[0]).SelectedObject;
                    TypeDescriptor.GetProperties(style)["BackColor"].SetValue(style, Color.Red);
                    ((Button)dialog.AcceptButton).PerformClick();
                });
                TypeDescriptor.GetProperties(condition)["FormatStyle"].SetValue(condition, editor.EditValue(host, host, condition.FormatStyle));

                Assert.Equal(Color.Red, condition.FormatStyle.BackColor);
                Assert.NotSame(before, condition.FormatStyle);
                Assert.Equal(Color.Empty, before.BackColor);
            }
        }

        // Opens the drop-down of a combo of the filter builder with its button, moves down the rows of its grid
        // and clicks.
        private static void Choose(Control builder, string combo, int down)
        {
            Control box = (Control)Field(builder, combo);
            Call(box, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, box.Width - 4, 5, 0));
            Control grid = (Control)box.GetType().GetProperty("DropDownList").GetValue(box, null);
            for (int i = 0; i < down; i++)
                Call(grid, "ProcessDialogKey", Keys.Down);
            Call(grid, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
        }

        [Fact]
        public void Filter_builder_shows_again_a_value_taken_from_another_column()
        {
            using (GridEX grid = GridData.Bound(GridData.Products(), ""))
            {
                GridEXTable table = grid.RootTable;
                PropertyDescriptor property = TypeDescriptor.GetProperties(table)["FilterCondition"];
                UITypeEditor editor = EditorOf(table, "FilterCondition");
                Modal host = new Modal { Instance = table };
                // The user compares Name with the Category column: the value button turns to a column list.
                OnEditorForm(dialog =>
                {
                    Control builder = dialog.Controls[0].Controls[0];
                    Choose(builder, "column", 1);
                    Call(Field(builder, "andButton"), "OnClick", EventArgs.Empty);
                    Choose(builder, "value1Column1", 2);
                    ((Button)dialog.AcceptButton).PerformClick();
                });
                property.SetValue(table, editor.EditValue(host, host, null));
                // Opened again, the builder shows the column list, not the text box.
                bool text = true, columns = false;
                OnEditorForm(dialog =>
                {
                    Control builder = dialog.Controls[0].Controls[0];
                    text = ((Control)Field(builder, "value1")).Visible;
                    columns = ((Control)Field(builder, "value1Column1")).Visible;
                    dialog.Close();
                });
                editor.EditValue(host, host, table.FilterCondition);

                Assert.False(text);
                Assert.True(columns);
            }
        }

        private static void Call(object target, string name, object arg)
        {
            target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { arg.GetType() }, null).Invoke(target, new[] { arg });
        }

        [Fact]
        public void Filter_builder_joins_two_conditions_one_negated_and_the_table_filters_its_rows()
        {
            using (GridEX grid = GridData.Bound(GridData.Products(), ""))
            {
                GridEXTable table = grid.RootTable;
                PropertyDescriptor property = TypeDescriptor.GetProperties(table)["FilterCondition"];
                UITypeEditor editor = EditorOf(table, "FilterCondition");
                Modal host = new Modal { Instance = table };
                Assert.Equal(UITypeEditorEditStyle.Modal, editor.GetEditStyle(host));
                string not = null;
                OnEditorForm(dialog =>
                {
                    // Category = Fruit
                    Control builder = dialog.Controls[0].Controls[0];
                    Choose(builder, "column", 2);
                    ((TextBox)Field(builder, "value1")).Text = "Fruit";
                    // And a second condition: not Price > 8
                    ((Button)dialog.Controls[0].Controls[1]).PerformClick();
                    Control second = builder.Controls.Cast<Control>().Single(c => c.GetType() == builder.GetType());
                    Choose(second, "column", 3);
                    Choose(second, "conditionOperator", 2);
                    ((TextBox)Field(second, "value1")).Text = "8";
                    Call(Field(second, "logicalOperator"), "OnClick", EventArgs.Empty);
                    // The negation as the builder shows it.
                    not = ((Control)Field(second, "logicalOperator")).Text;
                    ((Button)dialog.AcceptButton).PerformClick();
                });
                property.SetValue(table, editor.EditValue(host, host, null));

                Assert.Equal("Category Equal Fruit And " + not + " (Price GreaterThan 8)", property.Converter.ConvertToString(table.FilterCondition));
                // Of the fruit (prices 10 and 7) the one not over 8 is left.
                Assert.Equal(1, grid.RowCount);
                Assert.Equal("P3", grid.GetRow(0).Cells["Name"].Value);
            }
        }
    }
}
