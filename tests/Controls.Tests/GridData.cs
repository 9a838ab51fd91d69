using System.Data;
using System.Drawing;
using Janus.Windows.GridEX;

namespace Controls.Tests
{
    // What the grid tests share: a small product table, and painting a grid as the screen would.
    internal static class GridData
    {
        internal static DataTable Products()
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

        internal static void Paint(GridEX grid)
        {
            using (Bitmap bitmap = new Bitmap(grid.Width, grid.Height))
                grid.DrawToBitmap(bitmap, new Rectangle(0, 0, grid.Width, grid.Height));
        }
    }
}
