using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Xunit;
using static Controls.Tests.GridData;

namespace Controls.Tests
{
    // Binding: changes made straight to the bound source show in the grid (its rows,
    // group rows, totals and current row), and the grid's own edits are not counted twice.
    public class GridSyncTests
    {
        /// <summary>
        /// AcceptChanges makes every row Unchanged, so Delete only marks a row Deleted and leaves
        /// it in Rows; later Rows indexes still point at the same records.
        /// </summary>
        private static DataTable Products()
        {
            DataTable table = GridData.Products();
            table.AcceptChanges();
            return table;
        }

        private static GridEX Bound(object source)
        {
            GridEX grid = Notices.Dismissing(() => new GridEX());
            grid.Size = new Size(400, 300);
            // The grid is on no form, so it gets its own BindingContext for currency to work.
            grid.BindingContext = new BindingContext();
            grid.SetDataBinding(source, "");
            grid.RetrieveStructure();
            return grid;
        }

        private static string Name(GridEX grid, int row)
        {
            return grid.GetRow(row).Cells["Name"].Text;
        }

        private static void Group(GridEX grid)
        {
            grid.RootTable.Groups.Add(new GridEXGroup(grid.RootTable.Columns["Category"]));
        }

        [Fact]
        public void ARowAddedToTheTableShowsAndTheCurrentRowStays()
        {
            DataTable table = Products();
            using GridEX grid = Bound(table);
            grid.RootTable.SortKeys.Add(new GridEXSortKey(grid.RootTable.Columns["Name"], Janus.Windows.GridEX.SortOrder.Ascending));
            // Sorted by name, row 2 is P2; "A" sorts ahead of every P name and pushes P2 down to
            // row 3.
            grid.Row = 2;
            table.Rows.Add("A", "Fruit", 1m);
            Assert.Equal(7, grid.RowCount);
            Assert.Equal("A", Name(grid, 0));
            // The current record (P2) moved down one row with it.
            Assert.Equal(3, grid.Row);
            Assert.Equal("P2", grid.GetRow().Cells["Name"].Text);
        }

        [Fact]
        public void ADeletedRowLeavesTheGridAndItsGroup()
        {
            DataTable table = Products();
            using GridEX grid = Bound(table);
            Group(grid);
            // Three group headers plus six records. Groups sort Dairy (P2, P5), Fruit (P0, P3),
            // Vegetable (P1, P4), so row 5 is P3.
            Assert.Equal(9, grid.RowCount);
            grid.Row = 5; // P3, the second Fruit record
            table.Rows[0].Delete(); // P0, the first Fruit record
            Assert.Equal(8, grid.RowCount);
            Assert.Equal(RowType.GroupHeader, grid.GetRow(0).RowType);
            Assert.Equal("P3", grid.GetRow().Cells["Name"].Text);
            Assert.Equal(4, grid.Row);
            // Deleting the current record (the last of its group) drops its group too and
            // moves the grid to a row still there.
            table.Rows[3].Delete();
            Assert.Equal(6, grid.RowCount);
            Assert.NotNull(grid.GetRow());
        }

        [Fact]
        public void AChangedValueRegroupsAndTheTotalsFollow()
        {
            DataTable table = Products();
            using GridEX grid = Bound(table);
            grid.GroupTotals = GroupTotals.Always;
            Group(grid);
            // With totals always shown, each group has a header and a total row: 3 × 2 + 6 = 12.
            Assert.Equal(12, grid.RowCount);
            GridEXColumn price = grid.RootTable.Columns["Price"];
            table.Rows[1]["Category"] = "Meat";
            // A fourth group with its total row; Vegetable keeps one record.
            Assert.Equal(14, grid.RowCount);
            // Dairy takes rows 0 to 3 and Fruit rows 4 to 7, so Meat's header is row 8.
            Assert.Equal("Meat", grid.GetRow(8).GroupValue);
            table.Rows[1]["Price"] = 100m;
            // 45 - 9 + 100 = 136, since P1's price was 9.
            Assert.Equal(136m, Convert.ToDecimal(grid.GetTotal(price, AggregateFunction.Sum)));
            Paint(grid);
        }

        /// <summary>
        /// Raising PropertyChanged lets BindingList report an item change, which is how the rename
        /// reaches the grid.
        /// </summary>
        public class Item : INotifyPropertyChanged
        {
            private string name;
            public string Name
            {
                get { return name; }
                set { name = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name")); }
            }
            public event PropertyChangedEventHandler PropertyChanged;
        }

        [Fact]
        public void ABindingListItemAddedRemovedOrChangedShows()
        {
            BindingList<Item> list = new BindingList<Item> { new Item { Name = "a" }, new Item { Name = "b" } };
            using GridEX grid = Bound(list);
            list.Add(new Item { Name = "c" });
            Assert.Equal(3, grid.RowCount);
            list.RemoveAt(0);
            Assert.Equal(2, grid.RowCount);
            Assert.Equal("b", Name(grid, 0));
            // After RemoveAt(0), list[1] is "c".
            list[1].Name = "z";
            Assert.Equal("z", Name(grid, 1));
        }

        [Fact]
        public void RefetchKeepsTheGroups()
        {
            using GridEX grid = Bound(Products());
            Group(grid);
            grid.Refetch();
            Assert.Equal(9, grid.RowCount);
            Assert.Equal(RowType.GroupHeader, grid.GetRow(0).RowType);
            // The rebound rows follow the list; the rows Refetch dropped no longer answer it.
            ((DataTable)grid.DataSource).Rows.Add("P6", "Meat", 1m);
            // A Meat header and its record: 9 + 2 = 11.
            Assert.Equal(11, grid.RowCount);
        }

        [Fact]
        public void AFilteredGridShowsOnlyTheMatchingRowsAdded()
        {
            DataTable table = Products();
            using GridEX grid = Bound(table);
            Group(grid);
            grid.RootTable.FilterCondition = new GridEXFilterCondition(grid.RootTable.Columns["Category"], ConditionOperator.Equal, "Fruit");
            // One Fruit header and its two records.
            Assert.Equal(3, grid.RowCount);
            table.Rows.Add("P6", "Meat", 1m);
            Assert.Equal(3, grid.RowCount);
            table.Rows.Add("P7", "Fruit", 1m);
            Assert.Equal(4, grid.RowCount);
            Assert.Equal(RowType.GroupHeader, grid.GetRow(0).RowType);
        }

        [Fact]
        public void TheGridsOwnEditsAreCountedOnce()
        {
            DataTable table = Products();
            using GridEX grid = Bound(table);
            Group(grid);
            Paint(grid);
            // Dairy's header is row 0, so row 1 is P2, which is table.Rows[2].
            grid.Row = 1; // P2, the first Dairy record
            grid.SetValue("Name", "X");
            Assert.True(grid.UpdateData());
            Assert.Equal("X", table.Rows[2]["Name"]);
            // The rename leaves the groups as they were; nine rows means the edit was not applied
            // a second time.
            Assert.Equal(9, grid.RowCount);
            Assert.Equal("X", Name(grid, 1));
            Assert.Equal(1, grid.Row);

            grid.RootTable.AllowDelete = InheritableBoolean.True;
            grid.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
            // Rows 1 and 2 are P2 and P5, all of Dairy.
            grid.SelectedItems.Add(1);
            grid.SelectedItems.Add(2);
            grid.Delete();
            // Select returns current rows only, so the two deleted rows leave 6 - 2 = 4.
            Assert.Equal(4, table.Select().Length);
            // Dairy is empty and gone: two groups of two records.
            Assert.Equal(6, grid.RowCount);

            grid.AllowAddNew = InheritableBoolean.True;
            grid.MoveToNewRecord();
            grid.SetValue("Name", "N");
            grid.SetValue("Category", "Fruit");
            Assert.True(grid.UpdateData());
            Assert.Equal(5, table.Select().Length);
            // The new row on top, two groups and five records: the added record shows once.
            Assert.Equal(8, grid.RowCount);
        }

        [Fact]
        public void AChildRowAddedShowsUnderItsParentAndAClearedSourceEmptiesTheGrid()
        {
            DataSet set = new DataSet();
            DataTable orders = set.Tables.Add("Orders");
            orders.Columns.Add("Id", typeof(int));
            DataTable lines = set.Tables.Add("Lines");
            lines.Columns.Add("OrderId", typeof(int));
            lines.Columns.Add("Item", typeof(string));
            for (int i = 1; i <= 3; i++)
            {
                orders.Rows.Add(i);
                lines.Rows.Add(i, "I" + i);
            }
            set.Relations.Add("OrderLines", orders.Columns["Id"], lines.Columns["OrderId"]);
            using GridEX grid = Notices.Dismissing(() => new GridEX());
            grid.BindingContext = new BindingContext();
            grid.Hierarchical = true;
            grid.SetDataBinding(set, "Orders");
            grid.RetrieveStructure(true);
            grid.GetRow(0).Expanded = true;
            // Three orders plus order 1's one line once it is expanded.
            Assert.Equal(4, grid.RowCount);
            lines.Rows.Add(1, "I1b");
            Assert.Equal(5, grid.RowCount);
            // A reset of the lists (after a rebind, whose dropped lists no longer answer).
            grid.Refetch();
            lines.Clear();
            orders.Clear();
            Assert.Equal(0, grid.RowCount);
        }
    }
}
