using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Xunit;
using Xunit.Abstractions;

namespace Controls.Tests
{
    public class GridMouseTests
    {
        private readonly ITestOutputHelper output;
        public GridMouseTests(ITestOutputHelper output) { this.output = output; }

        // The real grid, its protected mouse handlers reachable; the pointer is moved on the screen too,
        // since the grid reads it while a resize or drag runs.
        private class MouseGrid : GridEX
        {
            private void Point(int x, int y) { Cursor.Position = PointToScreen(new Point(x, y)); Application.DoEvents(); }
            public void Down(int x, int y) { Point(x, y); OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            public new void Move(int x, int y) { Point(x, y); OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0)); }
            public void Up(int x, int y) { Point(x, y); OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            public new void Click(int x, int y) { Down(x, y); Up(x, y); }
            public void Drag(int x, int y, int toX, int toY) { Down(x, y); Move((x + toX) / 2, (y + toY) / 2); Move(toX, toY); Up(toX, toY); }
            public static List<string> Log = new List<string>();
            protected override void OnLostFocus(EventArgs e) { Log.Add("LostFocus " + Environment.StackTrace); base.OnLostFocus(e); }
            public void Wheel(int delta) { OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 10, 10, delta)); }
        }

        private static DataTable Products(int count)
        {
            DataTable table = new DataTable("Products");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Category", typeof(string));
            table.Columns.Add("Price", typeof(decimal));
            string[] categories = { "Fruit", "Vegetable", "Dairy" };
            for (int i = 0; i < count; i++)
                table.Rows.Add("P" + i, categories[i % 3], 10m - i);
            return table;
        }

        private static MouseGrid Shown(int count)
        {
            MouseGrid grid = Notices.Dismissing(() => new MouseGrid());
            grid.SetDataBinding(Products(count), "");
            grid.RetrieveStructure();
            Form form = new Form();
            form.ClientSize = new Size(400, 300);
            grid.Bounds = new Rectangle(0, 0, 400, 300);
            form.Controls.Add(grid);
            form.Show();
            Paint(grid);
            return grid;
        }

        private static void Paint(Control grid)
        {
            Application.DoEvents();
            grid.Refresh();
            Application.DoEvents();
        }

        private static void Close(Control grid)
        {
            grid.FindForm().Close();
        }

        // The middle of a column's header, found through the grid's own cell bounds and hit test.
        private static Point Header(GridEX grid, GridEXColumn column)
        {
            Rectangle cell = grid.GetCellBounds(0, column);
            int y = cell.Top - 2;
            while (y > 0 && grid.HitTest(cell.Left + 5, y) == GridArea.ColumnHeader) y--;
            return new Point(cell.Left + cell.Width / 2, y + 1 + (cell.Top - y) / 2);
        }

        private void Try(string what, Action a)
        {
            try { a(); output.WriteLine(what + " ok"); }
            catch (Exception e) { output.WriteLine(what + " THREW " + e); }
        }

        private static string Drag(GridEX grid)
        {
            var f = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            object chx = typeof(GridEX).GetField("chx", f).GetValue(grid);
            if (chx == null) return "";
            var t = chx.GetType().BaseType;
            object buj = t.GetField("buj", f).GetValue(chx);
            return "buj=" + (buj == null ? "null" : buj.GetType().GetField("bzc", f).GetValue(buj)) + " bui=" + t.GetField("bui", f).GetValue(chx) + " can=" + t.GetField("canDrop", f).GetValue(chx);
        }

        [Fact]
        public void Explore()
        {
            MouseGrid grid = Shown(30);
            try
            {
                List<string> ev = new List<string>();
                grid.SizingColumn += (s, e) => ev.Add("SizingColumn " + e.Column.Key + " " + e.ProposedWidth);
                grid.MovingColumn += (s, e) => ev.Add("MovingColumn " + e.Column.Key + " " + e.ProposedPosition);
                grid.ColumnMoved += (s, e) => ev.Add("ColumnMoved " + e.Column.Key);
                grid.DraggingColumn += (s, e) => ev.Add("DraggingColumn " + e.Column.Key);
                grid.GroupsChanging += (s, e) => ev.Add("GroupsChanging " + e.Action);
                grid.GroupsChanged += (s, e) => ev.Add("GroupsChanged");
                grid.SortKeysChanged += (s, e) => ev.Add("SortKeysChanged");
                grid.Scroll += (s, e) => ev.Add("Scroll");
                grid.SelectionChanged += (s, e) => ev.Add("SelectionChanged");
                GridEXColumn name = grid.RootTable.Columns["Name"];
                GridEXColumn price = grid.RootTable.Columns["Price"];
                GridEXColumn cat = grid.RootTable.Columns["Category"];
                Point h = Header(grid, name);
                Rectangle c = grid.GetCellBounds(0, name);
                Try("resize", () => grid.Drag(c.Right - 1, h.Y, c.Right + 40, h.Y));
                output.WriteLine("name width " + name.Width + " events " + string.Join("; ", ev)); ev.Clear();
                Paint(grid);
                Point hp = Header(grid, price);
                Func<string> st = () => { var t = typeof(GridEX); var f = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance; return "chd=" + t.GetField("chd", f).GetValue(grid) + " chy=" + t.GetField("chy", f).GetValue(grid) + " cia=" + t.GetField("cia", f).GetValue(grid) + " chx=" + t.GetField("chx", f).GetValue(grid) + " FirstRow=" + grid.FirstRow + " mouse=" + grid.PointToClient(Control.MousePosition) + " " + Drag(grid); };
                Try("move", () => { grid.Down(hp.X, hp.Y); output.WriteLine(st()); grid.Move(hp.X - 40, hp.Y); output.WriteLine(st()); grid.Move(5, hp.Y); output.WriteLine(st()); grid.Up(5, hp.Y); output.WriteLine(st()); });
                output.WriteLine(string.Join("\n", MouseGrid.Log)); output.WriteLine("price pos " + price.Position + " events " + string.Join("; ", ev)); ev.Clear();
                Paint(grid);
                Point hc = Header(grid, cat);
                Try("group", () => { grid.Down(hc.X, hc.Y); grid.Move(hc.X - 30, hc.Y); grid.Move(30, 15); output.WriteLine(st()); grid.Up(30, 15); });
                output.WriteLine("groups " + grid.RootTable.Groups.Count + " events " + string.Join("; ", ev) + " row0 " + grid.GetRow(0).RowType); ev.Clear();
                output.WriteLine("disposed " + grid.IsDisposed);
                Try("refresh", () => grid.Refresh());
                output.WriteLine("disposed " + grid.IsDisposed);
                Application.ThreadException += (s, e) => output.WriteLine("THREADEX " + e.Exception);
                Paint(grid);
                output.WriteLine("disposed " + grid.IsDisposed);
                for (int x = 0; x < 200; x += 10) output.WriteLine("box " + x + " " + grid.HitTest(x, 15) + " " + grid.HitTest(x, 8)+ " " + grid.HitTest(x, 24));
                Try("ungroup", () => { int hy = Header(grid, name).Y; grid.Down(15, 15); grid.Move(30, 20); grid.Move(200, hy); output.WriteLine(st()); grid.Up(200, hy); });
                output.WriteLine("groups " + grid.RootTable.Groups.Count + " events " + string.Join("; ", ev)); ev.Clear();
                Paint(grid);
                Try("sort", () => { Point p = Header(grid, name); grid.Click(p.X, p.Y); });
                output.WriteLine("sortkeys " + grid.RootTable.SortKeys.Count + " events " + string.Join("; ", ev)); ev.Clear();
                Paint(grid);
                Try("wheel", () => grid.Wheel(-120));
                output.WriteLine("firstrow " + grid.FirstRow + " events " + string.Join("; ", ev)); ev.Clear();
                Try("ensure", () => grid.EnsureVisible(25)); output.WriteLine(st()); Paint(grid);
                output.WriteLine("firstrow " + grid.FirstRow + " events " + string.Join("; ", ev)); ev.Clear();
                grid.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
                Paint(grid);
                Rectangle r = grid.GetCellBounds(grid.FirstRow + 1, name);
                output.WriteLine("rowcell " + r + " hit " + grid.HitTest(r.X + 5, r.Y + 5));
                Try("click", () => grid.Click(r.X + 5, r.Y + 5));
                output.WriteLine("row " + grid.Row + " sel " + grid.SelectedItems.Count + " events " + string.Join("; ", ev)); ev.Clear();
            }
            finally { Close(grid); }
        }
    }
}
