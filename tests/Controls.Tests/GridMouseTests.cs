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

        // Holds a modifier key down as Mono's X11 keyboard records it (Control.ModifierKeys reads that record).
        private static void Hold(Keys key, bool down)
        {
            var sf = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
            object driver = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetField("driver", sf).GetValue(null);
            object keyboard = driver.GetType().GetField("Keyboard", sf).GetValue(null);
            byte[] state = (byte[])keyboard.GetType().GetField("key_state_table", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(keyboard);
            state[(int)key] = down ? (byte)0x80 : (byte)0;
        }

        [Fact]
        public void Explore()
        {
            MouseGrid grid = Shown(30);
            Application.ThreadException += (s, e) => output.WriteLine("THREADEX " + e.Exception);
            try
            {
                List<string> ev = new List<string>();
                grid.SortKeysChanged += (s, e) => ev.Add("SortKeysChanged");
                grid.Scroll += (s, e) => ev.Add("Scroll");
                grid.SelectionChanged += (s, e) => ev.Add("SelectionChanged");
                GridEXColumn name = grid.RootTable.Columns["Name"];
                GridEXColumn price = grid.RootTable.Columns["Price"];
                GridEXColumn cat = grid.RootTable.Columns["Category"];
                Point hn = Header(grid, name), hc = Header(grid, cat);
                Try("sort", () => grid.Click(hn.X, hn.Y));
                Hold(Keys.ShiftKey, true);
                output.WriteLine("mods " + Control.ModifierKeys);
                Try("shiftsort", () => grid.Click(hc.X, hc.Y));
                Hold(Keys.ShiftKey, false);
                output.WriteLine("sortkeys " + grid.RootTable.SortKeys.Count + " events " + string.Join("; ", ev)); ev.Clear();
                Hold(Keys.ControlKey, true);
                Try("ctrlsort", () => grid.Click(hn.X, hn.Y));
                Hold(Keys.ControlKey, false);
                output.WriteLine("sortkeys " + grid.RootTable.SortKeys.Count + " " + grid.RootTable.SortKeys[0].Column.Key + " events " + string.Join("; ", ev)); ev.Clear();
                Paint(grid);
                Try("wheel", () => grid.Wheel(-120));
                output.WriteLine("firstrow " + grid.FirstRow + " events " + string.Join("; ", ev)); ev.Clear();
                Try("wheelup", () => grid.Wheel(120));
                output.WriteLine("firstrow " + grid.FirstRow + " events " + string.Join("; ", ev)); ev.Clear();
                grid.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
                Paint(grid);
                Rectangle r1 = grid.GetCellBounds(1, name), r4 = grid.GetCellBounds(4, name), r6 = grid.GetCellBounds(6, name);
                Try("click", () => grid.Click(r1.X + 5, r1.Y + 5));
                output.WriteLine("row " + grid.Row + " sel " + grid.SelectedItems.Count + " events " + string.Join("; ", ev)); ev.Clear();
                Hold(Keys.ShiftKey, true);
                Try("shiftclick", () => grid.Click(r4.X + 5, r4.Y + 5));
                Hold(Keys.ShiftKey, false);
                output.WriteLine("row " + grid.Row + " sel " + grid.SelectedItems.Count + " events " + string.Join("; ", ev)); ev.Clear();
                Hold(Keys.ControlKey, true);
                Try("ctrlclick", () => grid.Click(r6.X + 5, r6.Y + 5));
                Try("ctrlclick2", () => grid.Click(r1.X + 5, r1.Y + 5));
                Hold(Keys.ControlKey, false);
                output.WriteLine("row " + grid.Row + " sel " + grid.SelectedItems.Count + " events " + string.Join("; ", ev)); ev.Clear();
                string sel = ""; foreach (GridEXSelectedItem it in grid.SelectedItems) sel += it.Position + ","; output.WriteLine(sel);
                output.WriteLine("");
                Try("groupapi", () => grid.RootTable.Groups.Add(new GridEXGroup(cat)));
                Paint(grid);
                Try("groupsort", () => { Point p = Header(grid, price); grid.Click(p.X, p.Y); });
                Paint(grid);
                output.WriteLine("events " + string.Join("; ", ev)); ev.Clear();
            }
            finally { Close(grid); }
        }
    }
}
