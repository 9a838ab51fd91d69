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
    }
}
