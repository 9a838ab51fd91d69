using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Xunit;
using static Controls.Tests.GridData;

namespace Controls.Tests
{
    // Editing: the commit of an edit, the editor's look and the cell buttons.
    public class GridFixTests
    {
        // The grid's mouse handlers, reached without moving the pointer.
        private class HandlerGrid : GridEX
        {
            /// <summary>
            /// Any action other than "down" or "move" is taken as a mouse up.
            /// </summary>
            public void Mouse(string action, Point p)
            {
                MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0);
                if (action == "down")
                    OnMouseDown(e);
                else if (action == "move")
                    OnMouseMove(e);
                else
                    OnMouseUp(e);
            }
        }

        private static HandlerGrid Shown(Form form, DataTable table, EditType quantity = EditType.TextBox)
        {
            HandlerGrid grid = Notices.Dismissing(() => new HandlerGrid());
            grid.SetDataBinding(table, "");
            grid.RetrieveStructure();
            grid.AllowEdit = InheritableBoolean.True;
            // The edit type is set only on tables that have a Quantity column.
            if (table.Columns.Contains("Quantity"))
                grid.RootTable.Columns["Quantity"].EditType = quantity;
            grid.Dock = DockStyle.Fill;
            form.Size = new Size(600, 400);
            form.Controls.Add(grid);
            form.Show();
            Application.DoEvents();
            grid.Focus();
            // The first row is made current so the tests start from a known row.
            grid.MoveFirst();
            return grid;
        }

        [Fact]
        public void ARecordAddedByTheBottomNewRowOfAGroupedGridBecomesCurrent()
        {
            DataTable table = Products();
            using (Form form = new Form())
            {
                HandlerGrid grid = Shown(form, table);
                grid.RootTable.Groups.Add(new GridEXGroup(grid.RootTable.Columns["Category"]));
                grid.AllowAddNew = InheritableBoolean.True;
                grid.NewRowPosition = NewRowPosition.BottomRow;
                Paint(grid);
                grid.Row = -1; // the grouped grid shows its new row above the groups
                Assert.Equal(RowType.NewRecord, grid.GetRow().RowType);
                string current = null;
                // The Name is read at the moment the record is added, which shows that the added
                // record is current then.
                grid.RecordAdded += delegate { current = (string)grid.GetValue("Name"); };
                grid.SetValue("Name", "N");
                Assert.True(grid.UpdateData());
                // Products gives six rows, so the new record makes seven.
                Assert.Equal(7, table.Rows.Count);
                Assert.Equal("N", current);
            }
        }

        [Fact]
        public void UpdateDataOnAGridNeverPaintedKeepsTheCurrentRow()
        {
            DataTable table = Products();
            // This grid is never given a parent or shown, so it is never painted.
            GridEX grid = Notices.Dismissing(() => new GridEX());
            grid.SetDataBinding(table, "");
            grid.RetrieveStructure();
            grid.AllowEdit = InheritableBoolean.True;
            grid.Row = 2;
            grid.SetValue("Name", "Z");
            Assert.True(grid.UpdateData());
            Assert.Equal("Z", table.Rows[2]["Name"]);
            Assert.Equal(2, grid.Row);
            // No form owns this grid, so it is disposed here.
            grid.Dispose();
        }

        [Fact]
        public void TheCellEditorTakesTheAlignmentTheCellShows()
        {
            using (Form form = new Form())
            {
                HandlerGrid grid = Shown(form, Products());
                grid.Col = grid.RootTable.Columns["Price"].Position;
                TypeInto(grid, "5");
                Assert.Equal(HorizontalAlignment.Right, ((TextBox)form.ActiveControl).TextAlign); // a number, as the cell draws it
                // The edit is cancelled so that the next column opens a fresh editor with its own
                // alignment.
                grid.CancelCurrentEdit();
                grid.Col = grid.RootTable.Columns["Name"].Position;
                grid.RootTable.Columns["Name"].CellStyle.TextAlignment = TextAlignment.Center;
                TypeInto(grid, "Q");
                Assert.Equal(HorizontalAlignment.Center, ((TextBox)form.ActiveControl).TextAlign);
                grid.CancelCurrentEdit();
                grid.Col = grid.RootTable.Columns["Price"].Position;
                grid.RootTable.Columns["Price"].EditType = EditType.IntegerUpDown;
                TypeInto(grid, "6");
                // The up-down editor is a container, and the alignment is read from the text box
                // inside it.
                Assert.Equal(HorizontalAlignment.Right, ((TextBox)((ContainerControl)form.ActiveControl).ActiveControl).TextAlign); // the up-down's box
            }
        }

        [Fact]
        public void DraggingOffAPressedSpinnerArrowPausesItsRepeat()
        {
            DataTable table = new DataTable("Orders");
            table.Columns.Add("Customer", typeof(string));
            table.Columns.Add("Quantity", typeof(int));
            table.Rows.Add("C1", 3);
            using (Form form = new Form())
            {
                HandlerGrid grid = Shown(form, table, EditType.IntegerUpDown);
                grid.Col = 1;
                Paint(grid);
                Rectangle cell = grid.GetCellBounds(0, grid.RootTable.Columns["Quantity"]);
                // up is near the top right of the cell, on the upper arrow. off lies 40 pixels
                // below the cell.
                Point up = new Point(cell.Right - 8, cell.Top + 4), off = new Point(cell.Left + 5, cell.Bottom + 40);
                grid.Mouse("down", up); // the arrow steps once, then repeats while held over it
                grid.Mouse("move", off);
                Wait();
                // Only the first step took place: 3 became 4, and the move off held the repeat
                // back.
                Assert.Equal("4", form.ActiveControl.Text);
                // Moving back over the arrow while the button is still held lets the repeat go on.
                grid.Mouse("move", up);
                Wait();
                Assert.NotEqual("4", form.ActiveControl.Text);
                // The button is released off the arrow, so the repeat is stopped before the form
                // is disposed.
                grid.Mouse("move", off);
                grid.Mouse("up", off);
            }
        }

        private static void Wait()
        {
            // 12 × 50 ms = 600 ms, which covers the 300 ms delay and several steps after it.
            for (int i = 0; i < 12; i++) // the repeat steps every 50 ms after the first 300
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
        }
    }
}
