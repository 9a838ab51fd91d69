using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Janus.Windows.GridEX;
using Xunit;

namespace Controls.Tests
{
    public class GridEditorTests
    {
        private class Host : IWindowsFormsEditorService, IServiceProvider, ITypeDescriptorContext
        {
            internal object Instance;
            internal Action<ListBox> Pick;
            public DialogResult ShowDialog(Form dialog) { return dialog.ShowDialog(); }
            public void DropDownControl(Control control) { Pick((ListBox)control); }
            public void CloseDropDown() { }
            public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? this : null; }
            public IContainer Container { get { return null; } }
            object ITypeDescriptorContext.Instance { get { return Instance; } }
            public PropertyDescriptor PropertyDescriptor { get { return null; } }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
        }

        private static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(target, args);
        }

        private static void Steps(params Func<bool>[] steps)
        {
            int next = 0;
            Timer timer = new Timer { Interval = 300 };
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

        private static object Field(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        // Opens the drop-down of the builder's combo with its button, moves down the rows of its grid and
        // takes the row with Enter.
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
        public void Filter_builder_joins_two_conditions_one_negated_and_the_table_filters_its_rows()
        {
            using (GridEX grid = Notices.Dismissing(() => new GridEX()))
            {
                grid.SetDataBinding(GridData.Products(), "");
                grid.RetrieveStructure();
                GridEXTable table = grid.RootTable;
                PropertyDescriptor property = TypeDescriptor.GetProperties(table)["FilterCondition"];
                UITypeEditor editor = (UITypeEditor)property.GetEditor(typeof(UITypeEditor));
                Assert.Equal(UITypeEditorEditStyle.Modal, editor.GetEditStyle(new Host { Instance = table }));
                Form dialog = null;
                Control builder = null;
                Steps(
                    () => (dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "EditorForm")) != null,
                    () =>
                    {
                        // Category = Fruit
                        builder = dialog.Controls[0].Controls[0];
                        Choose(builder, "column", 2);
                        ((TextBox)Field(builder, "value1")).Text = "Fruit";
                        // And, a second condition: not Price > 8
                        ((Button)dialog.Controls[0].Controls[1]).PerformClick();
                        Control second = builder.Controls.Cast<Control>().Single(c => c.GetType() == builder.GetType());
                        Choose(second, "column", 3);
                        Choose(second, "conditionOperator", 2);
                        ((TextBox)Field(second, "value1")).Text = "8";
                        Call(Field(second, "logicalOperator"), "OnClick", EventArgs.Empty);
                        ((Button)dialog.AcceptButton).PerformClick();
                        return true;
                    });
                Host host = new Host { Instance = table };
                property.SetValue(table, editor.EditValue(host, host, null));

                Assert.Equal("Category Equal Fruit And Not (Price GreaterThan 8)", property.Converter.ConvertToString(table.FilterCondition));
                // Of the fruit (prices 10 and 7) the one not over 8 is left.
                Assert.Equal(1, grid.RowCount);
                Assert.Equal("P3", grid.GetRow(0).Cells["Name"].Value);
            }
        }

        private static GridEX ProductGrid()
        {
            GridEX grid = Notices.Dismissing(() => new GridEX());
            grid.SetDataBinding(GridData.Products(), "");
            grid.RetrieveStructure();
            return grid;
        }

        // The PropertyGrid's part for a column property: the user drops the list down and clicks the key.
        private static void PickColumn(object instance, string property, string key, System.Collections.Generic.List<string> offered)
        {
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(instance)[property];
            UITypeEditor editor = (UITypeEditor)descriptor.GetEditor(typeof(UITypeEditor));
            Host host = new Host { Instance = instance };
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
            using (GridEX grid = ProductGrid())
            {
                GridEXTable table = grid.RootTable;
                GridEXFormatCondition condition = new GridEXFormatCondition(table.Columns["Name"], ConditionOperator.Equal, "P0");
                table.FormatConditions.Add(condition);
                GridEXSortKey sortKey = new GridEXSortKey(table.Columns["Name"]);
                table.SortKeys.Add(sortKey);
                var offered = new System.Collections.Generic.List<string>();

                PickColumn(condition, "Column", "Price", offered);
                Assert.Equal(new[] { "(none)", "Name", "Category", "Price" }, offered);
                PickColumn(condition, "TargetColumn", "Name", offered);
                PickColumn(sortKey, "Column", "Category", offered);

                Assert.Same(table.Columns["Price"], condition.Column);
                Assert.Same(table.Columns["Name"], condition.TargetColumn);
                Assert.Same(table.Columns["Category"], sortKey.Column);
                Assert.Equal("Price", TypeDescriptor.GetProperties(condition)["Column"].Converter.ConvertToString(condition.Column));
            }
        }

        [Fact]
        public void Image_index_drop_down_offers_and_paints_the_images_of_the_grid_image_list()
        {
            using (GridEX grid = ProductGrid())
            using (Bitmap red = new Bitmap(16, 16))
            using (Bitmap shown = new Bitmap(20, 20))
            {
                using (Graphics g = Graphics.FromImage(red))
                    g.Clear(Color.Red);
                grid.InternalImageList.Images.Add(red);
                PropertyDescriptor property = TypeDescriptor.GetProperties(grid)["ErrorImageIndex"];
                UITypeEditor editor = (UITypeEditor)property.GetEditor(typeof(UITypeEditor));
                Host host = new Host { Instance = grid };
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
            using (GridEX grid = ProductGrid())
            {
                GridEXFormatCondition condition = new GridEXFormatCondition(grid.RootTable.Columns["Category"], ConditionOperator.Equal, "Fruit");
                grid.RootTable.FormatConditions.Add(condition);
                GridEXFormatStyle before = condition.FormatStyle;
                PropertyDescriptor property = TypeDescriptor.GetProperties(condition)["FormatStyle"];
                UITypeEditor editor = (UITypeEditor)property.GetEditor(typeof(UITypeEditor));
                Host host = new Host { Instance = condition };
                Assert.Equal(UITypeEditorEditStyle.Modal, editor.GetEditStyle(host));
                // The user sets the back colour in the dialog's property grid and presses OK.
                Steps(() =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "EditorForm");
                    if (dialog == null)
                        return false;
                    object style = ((PropertyGrid)dialog.Controls[0]).SelectedObject;
                    TypeDescriptor.GetProperties(style)["BackColor"].SetValue(style, Color.Red);
                    ((Button)dialog.AcceptButton).PerformClick();
                    return true;
                });
                property.SetValue(condition, editor.EditValue(host, host, condition.FormatStyle));

                Assert.Equal(Color.Red, condition.FormatStyle.BackColor);
                Assert.NotSame(before, condition.FormatStyle);
                Assert.Equal(Color.Empty, before.BackColor);
            }
        }
    }
}
