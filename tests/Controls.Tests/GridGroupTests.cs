using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Xunit;

namespace Controls.Tests
{
    // Issue 9 job 5 (grouping) and issue 10 job 6 (layouts) on a grid whose grouped rows were shown.
    public class GridGroupTests
    {
        private static GridEX Shown()
        {
            DataTable table = new DataTable("Products");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Category", typeof(string));
            table.Columns.Add("Price", typeof(decimal));
            string[] categories = { "Fruit", "Vegetable", "Dairy" };
            for (int i = 0; i < 6; i++)
                table.Rows.Add("P" + i, categories[i % 3], 10m - i % 2);
            GridEX grid = Notices.Dismissing(() => new GridEX());
            grid.SetDataBinding(table, "");
            grid.RetrieveStructure();
            grid.GroupByBoxVisible = true;
            Form form = new Form();
            form.ClientSize = new Size(400, 300);
            grid.Bounds = new Rectangle(0, 0, 400, 300);
            form.Controls.Add(grid);
            form.Show();
            Paint(grid);
            return grid;
        }

        private static void Paint(GridEX grid)
        {
            using (Bitmap bitmap = new Bitmap(grid.Width, grid.Height))
                grid.DrawToBitmap(bitmap, new Rectangle(0, 0, grid.Width, grid.Height));
        }

        [Fact]
        public void ClearingGroupsAfterPainting()
        {
            GridEX grid = Shown();
            try
            {
                grid.RootTable.Groups.Add(new GridEXGroup(grid.RootTable.Columns["Category"]));
                Paint(grid);
                grid.RootTable.Groups.Clear();
                Paint(grid);
                Assert.Equal(6, grid.RowCount);
            }
            finally { grid.FindForm().Close(); }
        }

        [Fact]
        public void LoadingALayoutOntoAGroupedGrid()
        {
            GridEX grid = Shown();
            try
            {
                MemoryStream stream = new MemoryStream();
                grid.SaveLayoutFile(stream);
                grid.RootTable.Groups.Add(new GridEXGroup(grid.RootTable.Columns["Category"]));
                Paint(grid);
                stream.Position = 0;
                grid.LoadLayoutFile(stream);
                Paint(grid);
                Assert.Equal(6, grid.RowCount);
            }
            finally { grid.FindForm().Close(); }
        }

        [Fact]
        public void LoadingAGroupedLayoutOntoAGroupedGrid()
        {
            GridEX grid = Shown();
            try
            {
                grid.RootTable.Groups.Add(new GridEXGroup(grid.RootTable.Columns["Price"]));
                MemoryStream stream = new MemoryStream();
                grid.SaveLayoutFile(stream);
                grid.RootTable.Groups.Clear();
                grid.RootTable.Groups.Add(new GridEXGroup(grid.RootTable.Columns["Category"]));
                Paint(grid);
                stream.Position = 0;
                grid.LoadLayoutFile(stream);
                Paint(grid);
                Assert.Equal(8, grid.RowCount);
            }
            finally { grid.FindForm().Close(); }
        }

        [Fact]
        public void Regrouping()
        {
            GridEX grid = Shown();
            try
            {
                grid.RootTable.Groups.Add(new GridEXGroup(grid.RootTable.Columns["Category"]));
                Paint(grid);
                grid.RootTable.Groups.Clear();
                grid.RootTable.Groups.Add(new GridEXGroup(grid.RootTable.Columns["Price"]));
                Paint(grid);
                Assert.Equal(8, grid.RowCount);
                grid.RootTable.Groups.Add(new GridEXGroup(grid.RootTable.Columns["Category"]));
                Paint(grid);
                grid.RootTable.Groups[0].SortOrder = Janus.Windows.GridEX.SortOrder.Descending;
                Paint(grid);
                grid.CollapseGroups();
                Paint(grid);
                Assert.Equal(2, grid.RowCount);
                grid.ExpandGroups();
                Paint(grid);
                grid.RootTable.Groups.Clear();
                Paint(grid);
                Assert.Equal(6, grid.RowCount);
            }
            finally { grid.FindForm().Close(); }
        }

        [Fact]
        public void Hier()
        {
            DataSet set = new DataSet();
            DataTable orders = set.Tables.Add("Orders");
            orders.Columns.Add("Id", typeof(int));
            orders.Columns.Add("Customer", typeof(string));
            DataTable lines = set.Tables.Add("Lines");
            lines.Columns.Add("OrderId", typeof(int));
            lines.Columns.Add("Item", typeof(string));
            set.Relations.Add("OrderLines", orders.Columns["Id"], lines.Columns["OrderId"]);
            for (int i = 1; i <= 6; i++) { orders.Rows.Add(i, "C" + i % 2); lines.Rows.Add(i, "a"); lines.Rows.Add(i, "b"); }
            GridEX grid = Notices.Dismissing(() => new GridEX());
            grid.Hierarchical = true;
            grid.SetDataBinding(set, "Orders");
            grid.RetrieveStructure(true);
            Form form = new Form();
            form.ClientSize = new Size(400, 300);
            grid.Bounds = new Rectangle(0, 0, 400, 300);
            form.Controls.Add(grid);
            form.Show();
            try
            {
                Paint(grid);
                MemoryStream stream = new MemoryStream();
                grid.SaveLayoutFile(stream);
                grid.RootTable.Groups.Add(new GridEXGroup(grid.RootTable.Columns["Customer"]));
                Paint(grid);
                grid.ExpandRecords();
                Paint(grid);
                stream.Position = 0;
                grid.LoadLayoutFile(stream);
                Paint(grid);
                grid.RootTable.Groups.Add(new GridEXGroup(grid.RootTable.Columns["Customer"]));
                Paint(grid);
                grid.RootTable.Groups.Clear();
                Paint(grid);
            }
            finally { form.Close(); }
        }

        [Fact]
        public void LayoutPainted()
        {
            DataTable table = new DataTable("Orders");
            table.Columns.Add("Customer", typeof(string));
            table.Columns.Add("Date", typeof(DateTime));
            table.Columns.Add("Quantity", typeof(int));
            string[] customers = { "Ann", "Bob", "Anton", "Dan" };
            for (int i = 0; i < 8; i++)
                table.Rows.Add(customers[i % 4], new DateTime(2026, 1, 1 + i / 2, 8 + i, 30, 0), i * 3);
            GridEX grid = Notices.Dismissing(() => new GridEX());
            grid.Size = new Size(400, 300);
            grid.SetDataBinding(table, "");
            grid.RetrieveStructure();
            grid.BindingContext = new BindingContext();
            GridEXTable root = grid.RootTable;
            int step = 0; try {
            Paint(grid); step = 1;
            root.Columns["Customer"].Width = 77;
            root.Columns["Date"].Visible = false;
            root.Columns["Quantity"].Position = 0;
            root.SortKeys.Add(new GridEXSortKey(root.Columns["Quantity"], Janus.Windows.GridEX.SortOrder.Descending));
            root.Groups.Add(new GridEXGroup(root.Columns["Customer"]));
            Paint(grid); step = 2;
            root.FilterCondition = new GridEXFilterCondition(root.Columns["Quantity"], ConditionOperator.GreaterThan, 3);
            Paint(grid); step = 3;
            MemoryStream stream = new MemoryStream();
            grid.SaveLayoutFile(stream);
            root.Columns["Customer"].Width = 120;
            root.Columns["Date"].Visible = true;
            root.Columns["Customer"].Position = 0;
            root.SortKeys.Clear();
            Paint(grid); step = 4;
            root.Groups.Clear();
            Paint(grid); step = 5;
            root.Groups.Add(new GridEXGroup(root.Columns["Date"]));
            Paint(grid); step = 6;
            root.RemoveFilter();
            Paint(grid); step = 7;
            stream.Position = 0;
            grid.LoadLayoutFile(stream);
            Paint(grid); step = 8;
            stream.Position = 0;
            grid.LoadLayoutFile(stream);
            Paint(grid); step = 9;
            grid.RootTable.Groups.Clear();
            Paint(grid); step = 10;
            } catch (Exception e) { throw new Exception("step " + step, e); }
        }
    
        private static GridEX Orders()
        {
            DataTable table = new DataTable("Orders");
            table.Columns.Add("Customer", typeof(string));
            table.Columns.Add("Date", typeof(DateTime));
            table.Columns.Add("Quantity", typeof(int));
            string[] customers = { "Ann", "Bob", "Anton", "Dan" };
            for (int i = 0; i < 8; i++)
                table.Rows.Add(customers[i % 4], new DateTime(2026, 1, 1 + i / 2, 8 + i, 30, 0), i * 3);
            GridEX grid = Notices.Dismissing(() => new GridEX());
            grid.Size = new Size(400, 300);
            grid.SetDataBinding(table, "");
            grid.RetrieveStructure();
            grid.BindingContext = new BindingContext();
            return grid;
        }
        [Fact]
        public void V1Filter()
        {
            GridEX grid = Orders(); GridEXTable root = grid.RootTable;
            root.Groups.Add(new GridEXGroup(root.Columns["Customer"]));
            root.FilterCondition = new GridEXFilterCondition(root.Columns["Quantity"], ConditionOperator.GreaterThan, 3);
            Paint(grid);
            root.Groups.Clear();
        }
        [Fact]
        public void V2Sort()
        {
            GridEX grid = Orders(); GridEXTable root = grid.RootTable;
            root.SortKeys.Add(new GridEXSortKey(root.Columns["Quantity"], Janus.Windows.GridEX.SortOrder.Descending));
            root.Groups.Add(new GridEXGroup(root.Columns["Customer"]));
            Paint(grid);
            root.SortKeys.Clear();
            Paint(grid);
            root.Groups.Clear();
        }
        [Fact]
        public void V3Plain()
        {
            GridEX grid = Orders(); GridEXTable root = grid.RootTable;
            root.Groups.Add(new GridEXGroup(root.Columns["Customer"]));
            Paint(grid);
            root.Groups.Clear();
        }
        [Fact]
        public void V4FilterThenGroup()
        {
            GridEX grid = Orders(); GridEXTable root = grid.RootTable;
            root.FilterCondition = new GridEXFilterCondition(root.Columns["Quantity"], ConditionOperator.GreaterThan, 3);
            root.Groups.Add(new GridEXGroup(root.Columns["Customer"]));
            Paint(grid);
            root.Groups.Clear();
        }
    }
}
