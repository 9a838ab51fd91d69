using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Xunit;

namespace Controls.Tests
{
    public class GridTests
    {
        private static DataTable Products()
        {
            DataTable table = new DataTable("Products");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Category", typeof(string));
            table.Columns.Add("Price", typeof(decimal));
            string[] categories = { "Fruit", "Vegetable", "Dairy" };
            for (int i = 0; i < 6; i++)
                table.Rows.Add("P" + i, categories[i % 3], 10m - i);
            return table;
        }

        private static GridEX Bound(DataTable table)
        {
            GridEX grid = Notices.Dismissing(() => new GridEX());
            grid.Size = new Size(400, 300);
            grid.SetDataBinding(table, "");
            grid.RetrieveStructure();
            return grid;
        }

        private static string CellText(GridEX grid, int row, string column)
        {
            return grid.GetRow(row).Cells[column].Text;
        }

        [Fact]
        public void BindingBuildsColumnsAndRowsAndRaisesLoadingRow()
        {
            DataTable table = Products();
            GridEX grid = Notices.Dismissing(() => new GridEX());
            int loaded = 0;
            grid.LoadingRow += delegate { loaded++; };
            grid.SetDataBinding(table, "");
            grid.RetrieveStructure();
            Assert.Equal(3, grid.RootTable.Columns.Count);
            Assert.Equal("Price", grid.RootTable.Columns[2].Key);
            Assert.Equal(6, grid.RecordCount);
            Assert.Equal("P0", CellText(grid, 0, "Name"));
            Assert.True(loaded > 0);
        }

        [Fact]
        public void TableViewLaysOutAndPaintsTheRows()
        {
            GridEX grid = Bound(Products());
            using (Bitmap bitmap = new Bitmap(grid.Width, grid.Height))
                grid.DrawToBitmap(bitmap, new Rectangle(0, 0, grid.Width, grid.Height));
            Assert.Equal(6, grid.RowCount);
            Assert.True(grid.RootTable.Columns[0].Width > 0);
        }
    }
}
