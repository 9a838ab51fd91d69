using System;
using System.Data;
using System.Windows.Forms;
using Janus.Windows.GridEX;

namespace Demo
{
    public partial class MainForm
    {
        private void AddGrid()
        {
            DataTable table = new DataTable("Products");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Category", typeof(string));
            table.Columns.Add("Price", typeof(decimal));
            table.Columns.Add("Stock", typeof(int));
            table.Columns.Add("Discontinued", typeof(bool));
            string[] categories = { "Fruit", "Vegetable", "Dairy" };
            // Builds 12 rows. The category cycles every 3 rows and the price is 1.5 + i, from 1.5
            // to 12.5. Stock is 10 * (12 - i), from 120 down to 10. Discontinued is true for i =
            // 0, 5 and 10.
            for (int i = 0; i < 12; i++)
                table.Rows.Add("Product " + (i + 1), categories[i % 3], 1.5m + i, 10 * (12 - i), i % 5 == 0);

            GridEX grid = new GridEX();
            grid.SetDataBinding(table, "");
            // Builds the grid's columns from the bound table. The Columns["Price"] lookup below
            // depends on this.
            grid.RetrieveStructure();
            grid.GroupByBoxVisible = true;
            grid.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
            grid.ColumnMoved += delegate(object sender, ColumnActionEventArgs e) { Report("ColumnMoved: " + e.Column.Key); };
            grid.SelectionChanged += delegate { Report("SelectionChanged: " + grid.SelectedItems.Count + " row(s)"); };

            grid.CurrentCellChanged += delegate
            {
                // CurrentColumn is checked because it can be null.
                Report("Row " + grid.Row + (grid.CurrentColumn != null ? ", column " + grid.CurrentColumn.Key : ""));
            };
            grid.SortKeysChanged += delegate
            {
                Report("SortKeysChanged: " + grid.RootTable.SortKeys.Count + " key(s)");
            };
            grid.GroupsChanged += delegate(object sender, GroupsChangedEventArgs e)
            {
                Report("GroupsChanged: " + e.Table.Groups.Count + " group(s)");
            };
            grid.AlternatingColors = true;
            grid.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.AliceBlue;
            // Keeps the first column in place while the others scroll sideways.
            grid.FrozenColumns = 1;
            grid.AllowRemoveColumns = InheritableBoolean.True;
            grid.GroupTotals = GroupTotals.Always;
            // The Price sum is what the group totals show once rows are grouped.
            grid.RootTable.Columns["Price"].AggregateFunction = AggregateFunction.Sum;
            grid.IncrementalSearchMode = IncrementalSearchMode.FirstCharacter;
            grid.ColumnVisibleChanged += delegate(object sender, ColumnActionEventArgs e) { Report("ColumnVisibleChanged: " + e.Column.Key); };
            AddPart("GridEX", grid);
        }
    }
}
