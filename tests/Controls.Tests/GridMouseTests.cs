using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Xunit;
using static Controls.Tests.GridData;

namespace Controls.Tests
{
    public class GridMouseTests
    {
        /// <summary>
        /// Builds a grid on its own shown form. Arrange runs before the form shows, so its settings
        /// are in place for the first paint. Callers close the form in finally, and closing a form
        /// opened with Show disposes it along with the grid.
        /// </summary>
        private static MouseGrid Shown(int count, Action<GridEX> arrange = null)
        {
            MouseGrid grid = Notices.Dismissing(() => new MouseGrid());
            grid.SetDataBinding(Products(count), "");
            grid.RetrieveStructure();
            if (arrange != null)
                arrange(grid);
            Form form = new Form();
            form.ClientSize = new Size(400, 300);
            grid.Bounds = new Rectangle(0, 0, 400, 300);
            form.Controls.Add(grid);
            form.Show();
            Paint(grid);
            return grid;
        }

        // Paints the grid now (the grid's own Refresh binds the data again).
        private static void Paint(Control grid)
        {
            // Pending messages are handled first, then Invalidate and Update force the paint now.
            // The last DoEvents runs whatever the paint queued.
            Application.DoEvents();
            grid.Invalidate();
            grid.Update();
            Application.DoEvents();
        }

        private static void Close(Control grid)
        {
            grid.FindForm().Close();
        }

        // The middle of a column's header, found through the grid's own cell bounds and hit test.
        internal static Point Header(GridEX grid, GridEXColumn column)
        {
            // Needs a record row in view and a shown column header, since the loops below assume
            // both. Group and new rows are skipped to find the record row.
            int row = grid.FirstRow;
            while (grid.GetRow(row).RowType != RowType.Record)
                row++;
            Rectangle cell = grid.GetCellBounds(row, column);
            int x = cell.Left + cell.Width / 2, top = 0;
            // Scans down from the top for the header's first and last pixel rows; a header
            // spanning y 20 to 38 gives 29.
            while (grid.HitTest(x, top) != GridArea.ColumnHeader)
                top++;
            int bottom = top;
            while (grid.HitTest(x, bottom + 1) == GridArea.ColumnHeader)
                bottom++;
            return new Point(x, (top + bottom) / 2);
        }

        private static Point Middle(Rectangle r)
        {
            return new Point(r.Left + r.Width / 2, r.Top + r.Height / 2);
        }

        // Holds Shift or Ctrl down as Mono's X11 keyboard records a key press (Control.ModifierKeys reads
        // that record); Windows Forms has no public way to press a key for a mouse click.
        internal static void Hold(Keys key, bool down)
        {
            BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
            object driver = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetField("driver", statics).GetValue(null);
            object keyboard = driver.GetType().GetField("Keyboard", statics).GetValue(null);
            byte[] state = (byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(keyboard);
            // 0x80, the high bit, marks the key as down, and 0 releases it.
            state[(int)key] = down ? (byte)0x80 : (byte)0;
        }

        private static void ClickHolding(MouseGrid grid, Keys key, Point p)
        {
            Hold(key, true);
            // Released in finally because the key table is shared: a key left down would turn
            // later clicks into Shift or Ctrl clicks.
            try { grid.Click(p); }
            finally { Hold(key, false); }
        }

        // A click on a scroll bar of the grid, at a point of the bar.
        private static void ClickBar(GridEX grid, Type type, Func<ScrollBar, Point> where)
        {
            // Every child of exactly this type gets the click; a subclass of the type doesn't
            // match.
            foreach (Control child in grid.Controls)
            {
                if (child.GetType() != type)
                    continue;
                Point p = where((ScrollBar)child);
                // Press and release happen at the same point, with the left button and no wheel
                // delta.
                MouseEventArgs press = new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0);
                // Invoked through Control's methods, the scroll bar's own overrides still run.
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(child, new object[] { press });
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(child, new object[] { press });
            }
        }

        [Fact]
        public void DraggingAHeaderEdgeResizesTheColumn()
        {
            MouseGrid grid = Shown(6);
            try
            {
                GridEXColumn name = grid.RootTable.Columns["Name"];
                int width = name.Width, proposed = 0;
                grid.SizingColumn += delegate(object s, SizingColumnEventArgs e) { proposed = e.ProposedWidth; };
                Point header = Header(grid, name);
                Rectangle cell = grid.GetCellBounds(0, name);
                // Drags from the column's last pixel, on the header edge, to 40 pixels right of
                // it, so the width grows by 40.
                grid.Drag(new Point(cell.Right - 1, header.Y), new Point(cell.Right + 39, header.Y));
                Assert.Equal(width + 40, proposed);
                Assert.Equal(width + 40, name.Width);
            }
            finally { Close(grid); }
        }

        [Fact]
        public void DraggingAHeaderMovesTheColumn()
        {
            MouseGrid grid = Shown(6);
            try
            {
                List<string> events = new List<string>();
                grid.MovingColumn += delegate(object s, MovingColumnEventArgs e) { events.Add("Moving " + e.Column.Key + " " + e.ProposedPosition); };
                grid.ColumnMoved += delegate(object s, ColumnActionEventArgs e) { events.Add("Moved " + e.Column.Key); };
                GridEXColumn price = grid.RootTable.Columns["Price"];
                // Dropped at x 5, left of the first column, so Price goes to position 0 and Name
                // moves to 1.
                grid.Drag(Header(grid, price), new Point(5, Header(grid, price).Y));
                Assert.Equal(new[] { "Moving Price 0", "Moved Price" }, events);
                Assert.Equal(0, price.Position);
                Assert.Equal(1, grid.RootTable.Columns["Name"].Position);
            }
            finally { Close(grid); }
        }

        [Fact]
        public void ShiftClickAddsASortKeyAndCtrlClickRemovesOne()
        {
            MouseGrid grid = Shown(6);
            try
            {
                int changes = 0;
                grid.SortKeysChanged += delegate { changes++; };
                GridEXColumn category = grid.RootTable.Columns["Category"], price = grid.RootTable.Columns["Price"];
                Point c = Header(grid, category), p = Header(grid, price);
                // A plain click sorts by Category (one change), Shift adds Price (two), and Ctrl
                // on Category removes it (three).
                grid.Click(c);
                ClickHolding(grid, Keys.ShiftKey, p);
                Assert.Equal(2, grid.RootTable.SortKeys.Count);
                // Dairy first, and within it the lower price (P5 at 5 before P2 at 8).
                Assert.Equal("P5", grid.GetRow(0).Cells["Name"].Text);
                ClickHolding(grid, Keys.ControlKey, c);
                Assert.Single(grid.RootTable.SortKeys);
                Assert.Same(price, grid.RootTable.SortKeys[0].Column);
                Assert.Equal(3, changes);
            }
            finally { Close(grid); }
        }

        [Fact]
        public void DraggingAHeaderToTheGroupByBoxGroupsAndDraggingItBackUngroups()
        {
            MouseGrid grid = Shown(6);
            try
            {
                List<string> events = new List<string>();
                grid.GroupsChanging += delegate(object s, GroupsChangingEventArgs e) { events.Add("Changing " + e.Action); };
                grid.GroupsChanged += delegate { events.Add("Changed"); };
                GridEXColumn category = grid.RootTable.Columns["Category"];
                // Point (100, 12) is checked to lie in the group-by box before the header is
                // dropped onto it.
                Assert.Equal(GridArea.GroupByBox, grid.HitTest(100, 12));
                grid.Drag(Header(grid, category), new Point(100, 12));
                Assert.Equal(new[] { "Changing Add", "Changed" }, events);
                // Six records under three Category group rows.
                Assert.Equal(9, grid.RowCount);
                // Painted so the group-by box draws the new group before the hit test.
                Paint(grid);
                // The group-by box now shows the group's header; dragged back over the column headers it ungroups.
                Assert.Equal(GridArea.GroupByBoxHeader, grid.HitTest(15, 12));
                events.Clear();
                grid.Drag(new Point(15, 12), Header(grid, grid.RootTable.Columns["Price"]));
                Assert.Equal(new[] { "Changing Remove", "Changed" }, events);
                Assert.Empty(grid.RootTable.Groups);
                Assert.Equal(6, grid.RowCount);
                Assert.Equal(RowType.Record, grid.GetRow(0).RowType);
            }
            finally { Close(grid); }
        }

        [Fact]
        public void ClickShiftClickAndCtrlClickSelectRows()
        {
            MouseGrid grid = Shown(10);
            try
            {
                grid.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
                GridEXColumn price = grid.RootTable.Columns["Price"];
                grid.Click(Middle(grid.GetCellBounds(1, price)));
                Assert.Equal(1, grid.Row);
                Assert.Same(price, grid.CurrentColumn);
                ClickHolding(grid, Keys.ShiftKey, Middle(grid.GetCellBounds(4, price)));
                ClickHolding(grid, Keys.ControlKey, Middle(grid.GetCellBounds(6, price)));
                // Clicking row 1 then Shift on 4 selects 1 to 4, Ctrl on 6 adds it, and Ctrl on 1
                // removes it, leaving 2, 3, 4 and 6.
                ClickHolding(grid, Keys.ControlKey, Middle(grid.GetCellBounds(1, price)));
                List<int> selected = new List<int>();
                foreach (GridEXSelectedItem item in grid.SelectedItems)
                    selected.Add(item.Position);
                selected.Sort();
                Assert.Equal(new[] { 2, 3, 4, 6 }, selected);
            }
            finally { Close(grid); }
        }

        [Fact]
        public void HitTestCellBoundsWheelScrollBarAndEnsureVisibleAgree()
        {
            MouseGrid grid = Shown(30);
            try
            {
                GridEXColumn name = grid.RootTable.Columns["Name"];
                Rectangle cell = grid.GetCellBounds(2, name);
                Assert.Equal(GridArea.Cell, grid.HitTest(Middle(cell).X, Middle(cell).Y));
                Assert.Equal(GridArea.ColumnHeader, grid.HitTest(Header(grid, name).X, Header(grid, name).Y));
                int scrolls = 0;
                grid.Scroll += delegate { scrolls++; };
                // -120 is one notch down and moves FirstRow by the system's wheel lines; +120
                // brings it back to 0.
                grid.Wheel(-120);
                Assert.Equal(SystemInformation.MouseWheelScrollLines, grid.FirstRow);
                grid.Wheel(120);
                Assert.Equal(0, grid.FirstRow);
                // A click on the vertical bar's track below its thumb pages down.
                int page = 0;
                foreach (Control child in grid.Controls)
                    if (child is VScrollBar) page = ((VScrollBar)child).LargeChange;
                // 40 pixels above the bar's bottom is below the thumb, which sits at the top while
                // FirstRow is 0, so the click pages by LargeChange.
                ClickBar(grid, typeof(VScrollBar), bar => new Point(bar.Width / 2, bar.Height - 40));
                int first = grid.FirstRow;
                Assert.Equal(page, first);
                // Two wheel turns and one page.
                Assert.Equal(3, scrolls);
                // A click on a row in view leaves the rows where they are.
                Point row = Middle(grid.GetCellBounds(first + 2, name));
                grid.Click(row);
                Assert.Equal(first + 2, grid.Row);
                Assert.Equal(first, grid.FirstRow);
                // A row below the shown ones comes in at the bottom.
                grid.FirstRow = 0;
                Paint(grid);
                grid.EnsureVisible(25);
                Paint(grid);
                Rectangle shown = grid.GetCellBounds(25, name);
                // Strictly between: the grid scrolled, but not so far that row 25 is at the top.
                Assert.True(grid.FirstRow > 0 && grid.FirstRow < 25);
                Assert.Equal(GridArea.Cell, grid.HitTest(Middle(shown).X, Middle(shown).Y));
            }
            finally { Close(grid); }
        }

        [Fact]
        public void TheHorizontalBarScrollsTheColumns()
        {
            // A width of 300 makes the columns wider than the 400-pixel grid, so a horizontal bar
            // shows.
            MouseGrid grid = Shown(6, g => g.RootTable.Columns["Price"].Width = 300);
            try
            {
                GridEXColumn price = grid.RootTable.Columns["Price"];
                int left = grid.GetCellBounds(0, price).Left;
                // Near the track's right end, past the thumb, so the columns scroll right.
                ClickBar(grid, typeof(HScrollBar), bar => new Point(bar.Width - 30, bar.Height / 2));
                Assert.True(grid.HorizontalScrollPosition > 0);
                // Cells move left by exactly the scroll position.
                Assert.Equal(left - grid.HorizontalScrollPosition, grid.GetCellBounds(0, price).Left);
            }
            finally { Close(grid); }
        }

        [Fact]
        public void RegroupingAShownGridStartsFromTheRecords()
        {
            MouseGrid grid = Shown(6);
            try
            {
                GridEXGroup group = new GridEXGroup(grid.RootTable.Columns["Category"]);
                grid.RootTable.Groups.Add(group);
                // Six records and three Category rows.
                Assert.Equal(9, grid.RowCount);
                group.SortOrder = Janus.Windows.GridEX.SortOrder.Descending;
                Assert.Equal(9, grid.RowCount);
                // Row 0 is now a group row, and P1 follows it as the first record.
                Assert.Equal("P1", grid.GetRow(1).Cells["Name"].Text);
                grid.RootTable.Groups.Add(new GridEXGroup(grid.RootTable.Columns["Price"]));
                // Fifteen rows: 6 records, 3 Category rows and 6 Price rows. That is one Price row
                // per record, since no two products in a category share a price.
                Assert.Equal(15, grid.RowCount);
                Paint(grid);
                grid.RootTable.Groups.Clear();
                Assert.Equal(6, grid.RowCount);
                // With no groups left, the records return to table order, P0 first.
                Assert.Equal("P0", grid.GetRow(0).Cells["Name"].Text);
            }
            finally { Close(grid); }
        }

        [Fact]
        public void ClickingSelectorCellsChecksTheirRows()
        {
            GridEXColumn check = new GridEXColumn();
            check.Key = "Check";
            check.ActAsSelector = true;
            check.ColumnType = ColumnType.CheckBox;
            check.EditType = EditType.CheckBox;
            // Added in arrange, before the grid is shown and painted.
            MouseGrid grid = Shown(6, g => g.RootTable.Columns.Add(check));
            try
            {
                // Clicked out of order, 3 then 1, with a paint after each click.
                foreach (int row in new[] { 3, 1 })
                {
                    Point p = Middle(grid.GetCellBounds(row, check));
                    grid.Click(p);
                    Paint(grid);
                }
                List<string> names = new List<string>();
                foreach (GridEXRow row in grid.GetCheckedRows())
                    names.Add(row.Cells["Name"].Text);
                // Checked rows come back in row order, not in click order.
                Assert.Equal(new[] { "P1", "P3" }, names);
            }
            finally { Close(grid); }
        }
    }
}
