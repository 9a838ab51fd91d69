/*
 * Binds GridEX to a two-table DataSet, to a relation path, to a plain List and to a BindingList,
 * checking the columns taken from each source, the record and row counts, and the cell text. It
 * then expands and collapses the hierarchy built from the relations, groups rows and reads record
 * counts per child table, and follows the record navigator by reflection as the current row moves.
 * Most grids come from GridData.Bound and are drawn with GridData.Paint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Xunit;
using static Controls.Tests.GridData;

namespace Controls.Tests
{
    // Binding to a DataSet, a relation and a list of objects; hierarchy; the record navigator.
    public class GridHierarchyTests
    {
        public class Item
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }

        /// <summary>
        /// Three orders (Id 1 to 3, customers C1 to C3), each with two lines named
        /// "I&lt;order&gt;.&lt;line&gt;", joined by the OrderLines relation from Id to OrderId.
        /// </summary>
        private static DataSet Shop()
        {
            DataSet set = new DataSet();
            DataTable orders = set.Tables.Add("Orders");
            orders.Columns.Add("Id", typeof(int));
            orders.Columns.Add("Customer", typeof(string));
            DataTable lines = set.Tables.Add("Lines");
            lines.Columns.Add("OrderId", typeof(int));
            lines.Columns.Add("Item", typeof(string));
            for (int i = 1; i <= 3; i++)
            {
                orders.Rows.Add(i, "C" + i);
                for (int j = 1; j <= 2; j++)
                    lines.Rows.Add(i, "I" + i + "." + j);
            }
            set.Relations.Add("OrderLines", orders.Columns["Id"], lines.Columns["OrderId"]);
            return set;
        }

        [Fact]
        public void DataSetTableBinds()
        {
            DataSet set = Shop();
            GridEX grid = Notices.Dismissing(() => new GridEX());
            grid.Size = new Size(400, 300);
            // The grid gets a parent form that is never shown.
            new Form().Controls.Add(grid);
            int loading = 0, formatting = 0;
            grid.LoadingRow += delegate { loading++; };
            grid.FormattingRow += delegate { formatting++; };
            grid.SetDataBinding(set, "Orders");
            grid.RetrieveStructure();
            // Columns come in the DataTable's column order.
            Assert.Equal(new[] { "Id", "Customer" }, grid.RootTable.Columns.Cast<GridEXColumn>().Select(c => c.Key));
            Assert.Equal(3, grid.RecordCount);
            Assert.Equal(3, grid.RowCount);
            Assert.Equal("C2", grid.GetRow(1).Cells["Customer"].Text);
            Paint(grid);
            // Painting raises LoadingRow and FormattingRow at least once each.
            Assert.True(loading > 0);
            Assert.True(formatting > 0);
            set.Tables["Orders"].Rows.Add(4, "C4");
            // The added order is counted after Refetch.
            grid.Refetch();
            Assert.Equal(4, grid.RecordCount);
        }

        [Fact]
        public void DataSetRelationBinds()
        {
            DataSet set = Shop();
            // The relation path binds to the lines of the current order, the first one, giving
            // I1.1 and I1.2.
            GridEX grid = Bound(set, "Orders.OrderLines");
            Assert.Equal(new[] { "OrderId", "Item" }, grid.RootTable.Columns.Cast<GridEXColumn>().Select(c => c.Key));
            Assert.Equal(2, grid.RecordCount);
            Assert.Equal("I1.2", grid.GetRow(1).Cells["Item"].Text);
            Paint(grid);
        }

        [Fact]
        public void ADetailGridOnTheRelationFollowsItsMaster()
        {
            DataSet set = Shop();
            // Order 2 gets a third line, so the detail's row count changes from 2 to 3 when the
            // master moves to it.
            set.Tables["Lines"].Rows.Add(2, "I2.3");
            using (Form form = new Form())
            {
                MouseGrid master = Notices.Dismissing(() => new MouseGrid());
                GridEX detail = Notices.Dismissing(() => new GridEX());
                master.Bounds = new Rectangle(0, 0, 300, 150);
                detail.Bounds = new Rectangle(0, 160, 300, 150);
                form.Controls.Add(master);
                form.Controls.Add(detail);
                master.SetDataBinding(set, "Orders");
                master.RetrieveStructure();
                detail.SetDataBinding(set, "Orders.OrderLines");
                detail.RetrieveStructure();
                form.Show();
                Application.DoEvents();
                Assert.Equal(2, detail.RowCount);
                Rectangle cell = master.GetCellBounds(1, master.RootTable.Columns["Customer"]);
                master.Click(new Point(cell.Left + 5, cell.Top + 3));
                Assert.Equal(1, master.Row);
                Assert.Equal(3, detail.RowCount);
                Assert.Equal("I2.3", detail.GetRow(2).Cells["Item"].Text);
                Paint(detail);
            }
        }

        [Fact]
        public void ObjectListBinds()
        {
            // A List<T> raises no change events, so the third item is counted after Refetch.
            List<Item> list = new List<Item> { new Item { Name = "a", Count = 1 }, new Item { Name = "b", Count = 2 } };
            GridEX grid = Bound(list, "");
            Assert.Equal(new[] { "Name", "Count" }, grid.RootTable.Columns.Cast<GridEXColumn>().Select(c => c.Key));
            Assert.Equal(2, grid.RecordCount);
            Assert.Equal("b", grid.GetRow(1).Cells["Name"].Text);
            Paint(grid);
            list.Add(new Item { Name = "c", Count = 3 });
            grid.Refetch();
            Assert.Equal(3, grid.RecordCount);
        }

        [Fact]
        public void BindingListBinds()
        {
            BindingList<Item> list = new BindingList<Item> { new Item { Name = "a", Count = 1 }, new Item { Name = "b", Count = 2 } };
            GridEX grid = Bound(list, "");
            Assert.Equal(2, grid.RecordCount);
            // A binding list tells the grid of the new item itself.
            list.Add(new Item { Name = "c", Count = 3 });
            Assert.Equal(3, grid.RecordCount);
            Paint(grid);
        }

        private class ClickGrid : GridEX
        {
            public void Press(int x, int y)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            }
        }

        [Fact]
        public void ChildRowsExpandAndCollapseUnderTheirParent()
        {
            ClickGrid grid = Notices.Dismissing(() => new ClickGrid());
            grid.Size = new Size(400, 300);
            grid.Hierarchical = true;
            grid.SetDataBinding(Shop(), "Orders");
            // RetrieveStructure(true) also builds the child tables from the relations.
            grid.RetrieveStructure(true);
            Assert.Equal("OrderLines", grid.RootTable.ChildTables[0].Key);
            Assert.Equal(3, grid.RowCount);

            // One row through its Expanded, all through ExpandRecords / CollapseRecords.
            grid.GetRow(1).Expanded = true;
            Assert.Equal(5, grid.RowCount);
            Assert.Equal("I2.1", grid.GetRow(2).Cells["Item"].Text);
            Assert.Equal("OrderLines", grid.GetRow(3).Table.Key);
            Assert.Equal("C3", grid.GetRow(4).Cells["Customer"].Text);
            // With every order open: 3 + 6 = 9 rows.
            grid.ExpandRecords();
            Assert.Equal(9, grid.RowCount);
            Paint(grid);
            grid.CollapseRecords();
            Assert.Equal(3, grid.RowCount);
            Assert.False(grid.GetRow(1).Expanded);

            // The +/- box of the first row opens it and closes it again.
            Paint(grid);
            // Scans x from 0 to 39 and, for each x, y from 0 to 79, taking the first point that
            // hit-tests as ExpandBox.
            Point box = Enumerable.Range(0, 40).SelectMany(x => Enumerable.Range(0, 80).Select(y => new Point(x, y)))
                .First(p => grid.HitTest(p.X, p.Y) == GridArea.ExpandBox);
            grid.Press(box.X, box.Y);
            Assert.Equal(5, grid.RowCount);
            Assert.Equal("I1.2", grid.GetRow(2).Cells["Item"].Text);
            Paint(grid);
            grid.Press(box.X, box.Y);
            Assert.Equal(3, grid.RowCount);
        }

        [Fact]
        public void CollapsingAChildTableHidesOnlyItsChildren()
        {
            DataSet set = Shop();
            DataTable parts = set.Tables.Add("Parts");
            parts.Columns.Add("Item", typeof(string));
            parts.Rows.Add("I1.1");
            parts.Rows.Add("I1.1");
            // Lines is given Item as primary key, and Parts hangs two rows off I1.1 through
            // LineParts.
            set.Tables["Lines"].PrimaryKey = new[] { set.Tables["Lines"].Columns["Item"] };
            set.Relations.Add("LineParts", set.Tables["Lines"].Columns["Item"], parts.Columns["Item"]);
            GridEX grid = Notices.Dismissing(() => new GridEX());
            grid.Size = new Size(400, 300);
            grid.Hierarchical = true;
            grid.SetDataBinding(set, "Orders");
            grid.RetrieveStructure(true);
            grid.ExpandRecords();
            Assert.Equal(3 + 6 + 2, grid.RowCount);
            // Collapsing only the OrderLines level hides the two parts while all six lines stay: 3
            // + 6 rows.
            grid.CollapseRecords(grid.RootTable.ChildTables[0]);
            Assert.Equal(3 + 6, grid.RowCount);
        }

        [Fact]
        public void GroupingAGridWhoseRowsWereCountedRegroupsOnce()
        {
            GridEX grid = Bound(Shop().Tables["Lines"], "");
            Assert.Equal(6, grid.RowCount);
            grid.RootTable.Groups.Add(new GridEXGroup(grid.RootTable.Columns["OrderId"]));
            // Three OrderId group headers plus six lines make 9 rows.
            Assert.Equal(9, grid.RowCount);
        }

        [Fact]
        public void AGroupRowCountsTheRecordsOfTheChildTableAskedFor()
        {
            GridEX grid = Notices.Dismissing(() => new GridEX());
            grid.Hierarchical = true;
            grid.SetDataBinding(Shop(), "Orders");
            grid.RetrieveStructure(true);
            // Each customer group holds one order, and that order has two lines in the child
            // table.
            grid.RootTable.Groups.Add(new GridEXGroup(grid.RootTable.Columns["Customer"]));
            GridEXRow group = grid.GetRow(0);
            Assert.Equal(RowType.GroupHeader, group.RowType);
            Assert.Equal(1, group.GetRecordCount(grid.RootTable));
            Assert.Equal(2, group.GetRecordCount(grid.RootTable.ChildTables[0]));
        }

        [Fact]
        public void TheRecordNavigatorFollowsTheGrid()
        {
            GridEX grid = Bound(Shop().Tables["Lines"], "");
            grid.RecordNavigator = true;
            Paint(grid);
            Control navigator = grid.Controls.Cast<Control>().Single(c => c.GetType().Name == "NavigatorCtrl");
            // CurrentPosition is read by reflection and counts from 0, like grid.Row.
            Func<int> position = () => (int)navigator.GetType().GetProperty("CurrentPosition").GetValue(navigator, null);
            Assert.Equal(0, position());
            grid.Row = 2;
            Assert.Equal(2, position());
            grid.MoveNext();
            Assert.Equal(3, position());
            grid.MoveLast();
            Assert.Equal(5, position());
            grid.MoveFirst();
            Assert.Equal(0, position());

            // A position entered in the navigator (Enter) moves the grid there.
            navigator.GetType().GetProperty("CurrentPosition").SetValue(navigator, 4, null);
            // Return is sent through the navigator's non-public ProcessDialogKey, which moves the
            // grid to the position set above.
            navigator.GetType().GetMethod("ProcessDialogKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(navigator, new object[] { Keys.Return });
            Assert.Equal(4, grid.Row);
        }
    }
}
