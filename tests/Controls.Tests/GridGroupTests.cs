/*
 * Builds a six-product grid shown on a form, then groups it, filters it, switches its view or
 * reloads a saved layout, painting through GridData.Paint after each step so that every change
 * acts on a grid that has already drawn its rows. Row counts, row types and cell text are checked
 * afterwards, and each test closes the form in a finally block.
 */
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Xunit;
using static Controls.Tests.GridData;

namespace Controls.Tests
{
    // Grouping and layouts on a shown grid whose grouped rows were painted.
    public class GridGroupTests
    {
        // P0..P5: Fruit, Vegetable, Dairy twice; prices 10 and 9 in turn.
        private static GridEX Shown()
        {
            DataTable table = new DataTable("Products");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Category", typeof(string));
            table.Columns.Add("Price", typeof(decimal));
            string[] categories = { "Fruit", "Vegetable", "Dairy" };
            for (int i = 0; i < 6; i++)
                table.Rows.Add("P" + i, categories[i % 3], 10m - i % 2);
            // The form is left open; each test closes it through FindForm().Close().
            GridEX grid = Notices.Dismissing(() => new GridEX());
            grid.SetDataBinding(table, "");
            grid.RetrieveStructure();
            Form form = new Form();
            form.ClientSize = new Size(400, 300);
            grid.Bounds = new Rectangle(0, 0, 400, 300);
            form.Controls.Add(grid);
            form.Show();
            Paint(grid);
            return grid;
        }

        private static void GroupAndFilter(GridEX grid)
        {
            // Groups by Category, and then the filter Price > 9 keeps only P0, P2 and P4, the
            // products priced 10.
            grid.RootTable.Groups.Add(new GridEXGroup(grid.RootTable.Columns["Category"]));
            Paint(grid);
            // The filter builds the grouped rows again from the records.
            grid.RootTable.FilterCondition = new GridEXFilterCondition(grid.RootTable.Columns["Price"], ConditionOperator.GreaterThan, 9);
            Paint(grid);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ClearingGroupsAfterTheShownGroupedRowsWereRebuilt(bool cardViewFirst)
        {
            GridEX grid = Shown();
            try
            {
                // The theory runs once with a card-view round trip before grouping and once
                // without it.
                if (cardViewFirst)
                {
                    // The card layout ends its refresh of the row cache, which then keeps dropping rows.
                    grid.View = Janus.Windows.GridEX.View.CardView;
                    Paint(grid);
                    grid.View = Janus.Windows.GridEX.View.TableView;
                }
                GroupAndFilter(grid);
                grid.RootTable.Groups.Clear();
                Paint(grid);
                // After the groups are cleared the filter still holds, leaving P0, P2 and P4 in
                // record order.
                Assert.Equal(3, grid.RowCount);
                Assert.Equal("P0", grid.GetRow(0).Cells["Name"].Text);
            }
            finally { grid.FindForm().Close(); }
        }

        [Fact]
        public void AFilterLeavesOutTheRecordsOfTheGroups()
        {
            GridEX grid = Shown();
            try
            {
                GroupAndFilter(grid);
                // Three groups of one record each (Price 10).
                Assert.Equal(6, grid.RowCount);
                Assert.Equal("P2", grid.GetRow(1).Cells["Name"].Text);
                Assert.Equal(RowType.GroupHeader, grid.GetRow(2).RowType);
            }
            finally { grid.FindForm().Close(); }
        }

        [Fact]
        public void ALayoutLoadsOntoAGroupedGridWhoseRowsWereRebuilt()
        {
            GridEX grid = Shown();
            try
            {
                MemoryStream stream = new MemoryStream();
                // The layout is saved before any group or filter, so loading it back removes both
                // and all six records show.
                grid.SaveLayoutFile(stream);
                GroupAndFilter(grid);
                stream.Position = 0;
                grid.LoadLayoutFile(stream);
                Paint(grid);
                Assert.Empty(grid.RootTable.Groups);
                Assert.Equal(6, grid.RowCount);
            }
            finally { grid.FindForm().Close(); }
        }

        [Fact]
        public void GroupsOfANumberFollowItsValue()
        {
            GridEX grid = Shown();
            try
            {
                GridEXTable root = grid.RootTable;
                root.Groups.Add(new GridEXGroup(root.Columns["Category"]));
                Paint(grid);
                root.Groups.Clear();
                root.Groups.Add(new GridEXGroup(root.Columns["Price"]));
                Paint(grid);
                // 9 before 10, not as the texts "10" and "9" sort.
                Assert.Equal("P1", grid.GetRow(1).Cells["Name"].Text);
                root.Groups[0].SortOrder = Janus.Windows.GridEX.SortOrder.Descending;
                Paint(grid);
                Assert.Equal("P0", grid.GetRow(1).Cells["Name"].Text);
                // Two Price groups, each with three Category groups of one record each: 2 + 6 + 6
                // = 14 rows; collapsing the first Price group hides its 6 rows, leaving 8.
                root.Groups.Add(new GridEXGroup(root.Columns["Category"]));
                Paint(grid);
                Assert.Equal(14, grid.RowCount);
                grid.GetRow(0).Expanded = false;
                Assert.Equal(8, grid.RowCount);

                // A handler that fails while the rows are grouped again is reported through Error.
                string error = null;
                grid.Error += (s, e) => { error = e.Exception.Message; e.DisplayErrorMessage = false; };
                // Clearing the groups raises CurrentCellChanged, whose exception has to arrive
                // through Error.
                grid.CurrentCellChanged += (s, e) => { throw new System.InvalidOperationException("handler"); };
                root.Groups.Clear();
                Assert.Equal("handler", error);
            }
            finally { grid.FindForm().Close(); }
        }
    }
}
