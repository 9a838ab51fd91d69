using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Xunit;

namespace Controls.Tests
{
    // Issue 10, editing: cells edit through their column's editor, typed keys start the edit, new rows.
    public class GridCellEditTests
    {
        private class TypingGrid : GridEX
        {
            public void Type(string keys)
            {
                foreach (char key in keys)
                    OnKeyPress(new KeyPressEventArgs(key));
            }

            public bool Key(Keys keys) { return ProcessDialogKey(keys); }
        }

        private static DataTable Orders()
        {
            DataTable table = new DataTable("Orders");
            table.Columns.Add("Customer", typeof(string));
            table.Columns.Add("Date", typeof(DateTime));
            table.Columns.Add("Quantity", typeof(int));
            table.Columns.Add("Status", typeof(int));
            table.Columns.Add("Paid", typeof(bool));
            for (int i = 1; i <= 4; i++)
                table.Rows.Add("C" + i, new DateTime(2026, 1, i), i * 3, i % 3, i % 2 == 0);
            return table;
        }

        private static TypingGrid Shown(Form form, DataTable table)
        {
            TypingGrid grid = Notices.Dismissing(() => new TypingGrid());
            grid.SetDataBinding(table, "");
            grid.RetrieveStructure();
            grid.Dock = DockStyle.Fill;
            form.Size = new Size(600, 400);
            form.Controls.Add(grid);
            grid.AllowEdit = InheritableBoolean.True;
            form.Show();
            Application.DoEvents();
            grid.Focus();
            return grid;
        }

        [Fact]
        public void TypingIntoACellEditsItAndUpdateDataWritesTheSource()
        {
            DataTable table = Orders();
            using (Form form = new Form())
            {
                TypingGrid grid = Shown(form, table);
                System.Collections.Generic.List<string> events = new System.Collections.Generic.List<string>();
                grid.EditingCell += delegate { events.Add("EditingCell"); };
                grid.CellValueChanged += delegate { events.Add("CellValueChanged"); };
                grid.UpdatingCell += delegate { events.Add("UpdatingCell"); };
                grid.CellUpdated += delegate { events.Add("CellUpdated"); };
                grid.UpdatingRecord += delegate { events.Add("UpdatingRecord"); };
                grid.RecordUpdated += delegate { events.Add("RecordUpdated"); };
                grid.CellEdited += delegate { events.Add("CellEdited"); };
                grid.EditModeChanged += delegate { events.Add("EditModeChanged"); };
                grid.MoveFirst();
                grid.Col = 0;
                grid.Type("Z");
                Assert.Equal(EditMode.EditOn, grid.EditMode);
                Control editor = form.ActiveControl;
                Assert.IsType<Janus.Windows.GridEX.EditControls.MaskEdit>(editor);
                ((TextBoxBase)editor).SelectedText = "oe";
                Assert.True(grid.UpdateData());
                Assert.Equal("Zoe", table.Rows[0]["Customer"]);
                Console.WriteLine("EVENTS " + string.Join(",", events)); Assert.Equal("", string.Join(",", events));
            }
        }
    }
}
