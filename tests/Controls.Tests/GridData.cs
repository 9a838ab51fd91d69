using System;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Janus.Windows.GridEX;

namespace Controls.Tests
{
    // What the grid tests share: a small product table, an orders table and a shown editable grid over
    // it, the key and mouse messages a user sends, and painting a grid as the screen would.
    internal static class GridData
    {
        internal static DataTable Products(int count = 6)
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

        // Orders of C1 to C4, from 1 to 4 January.
        internal static DataTable Orders()
        {
            DataTable table = new DataTable("Orders");
            table.Columns.Add("Customer", typeof(string));
            table.Columns.Add("Date", typeof(DateTime));
            table.Columns.Add("Quantity", typeof(int));
            table.Columns.Add("Status", typeof(int));
            table.Columns.Add("Paid", typeof(bool));
            for (int i = 1; i <= 4; i++)
                table.Rows.Add("C" + i, new DateTime(2026, 1, i), i * 3, i % 3, i % 2 == 0);
            return table;
        }

        // The real grid with its protected mouse handlers reachable. The pointer is moved on the screen
        // too, since the grid reads it while a resize or a header drag runs.
        internal class MouseGrid : GridEX
        {
            private void Point(int x, int y) { Cursor.Position = PointToScreen(new Point(x, y)); Application.DoEvents(); }
            public void Down(int x, int y) { Point(x, y); OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            public new void Move(int x, int y) { Point(x, y); OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, x, y, 0)); }
            public void Up(int x, int y) { Point(x, y); OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            // A click puts the pointer there and lets the messages it brings run after the release.
            public new void Click(Point p)
            {
                Cursor.Position = PointToScreen(p);
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
                Application.DoEvents();
            }
            public void Drag(Point from, Point to) { Down(from.X, from.Y); Move((from.X + to.X) / 2, (from.Y + to.Y) / 2); Move(to.X, to.Y); Up(to.X, to.Y); }
            public void Wheel(int delta) { OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 10, 100, delta)); }
        }

        // A grid bound to source on a form not shown.
        internal static GridEX Bound(object source, string member)
        {
            GridEX grid = Notices.Dismissing(() => new GridEX());
            grid.Size = new Size(400, 300);
            new Form().Controls.Add(grid);
            grid.SetDataBinding(source, member);
            grid.RetrieveStructure();
            return grid;
        }

        // A shown, focused, editable grid over the orders, on its first row and on column; the form
        // stands in the screen's corner, where a look at the screen finds it.
        internal static MouseGrid Shown(Form form, DataTable table, string column)
        {
            MouseGrid grid = Notices.Dismissing(() => new MouseGrid());
            grid.SetDataBinding(table, "");
            grid.RetrieveStructure();
            grid.AllowEdit = InheritableBoolean.True;
            GridEXColumn status = grid.RootTable.Columns["Status"];
            status.HasValueList = true;
            status.ValueList.Add(new GridEXValueListItem(0, "New", -1));
            status.ValueList.Add(new GridEXValueListItem(1, "Sent", -1));
            status.ValueList.Add(new GridEXValueListItem(2, "Closed", -1));
            status.EditType = EditType.DropDownList;
            grid.RootTable.Columns["Date"].EditType = EditType.CalendarCombo;
            grid.RootTable.Columns["Quantity"].EditType = EditType.IntegerUpDown;
            grid.RootTable.Columns["Paid"].EditType = EditType.CheckBox;
            grid.Dock = DockStyle.Fill;
            form.StartPosition = FormStartPosition.Manual;
            form.Bounds = new Rectangle(0, 0, 600, 400);
            form.Controls.Add(grid);
            form.Show();
            Application.DoEvents();
            grid.Focus();
            grid.MoveFirst();
            grid.Col = grid.RootTable.Columns[column].Position;
            Paint(grid);
            return grid;
        }

        // A key message as the message loop hands it on: dialog keys first, then the control's window.
        internal static void Send(Control control, int message, Keys key)
        {
            Message m = Message.Create(control.Handle, message, (IntPtr)key, IntPtr.Zero);
            if (!control.PreProcessMessage(ref m))
                typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { m });
        }

        internal static void Press(Control control, Keys key)
        {
            Send(control, 0x100, key); // WM_KEYDOWN
        }

        // Typed characters as the control's key press handler takes them.
        internal static void TypeInto(Control control, string keys)
        {
            foreach (char key in keys)
                typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new KeyPressEventArgs(key) });
        }

        // The drop-down of an editor that has one (a calendar's text box lies in it).
        internal static Control DropDown(Control editor)
        {
            while (editor.GetType().GetMethod("GetDropControl", BindingFlags.Instance | BindingFlags.NonPublic) == null)
                editor = editor.Parent;
            return (Control)editor.GetType().GetMethod("GetDropControl", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, null);
        }

        // What the screen shows in area once the windows have painted.
        internal static Bitmap Screen(Rectangle area)
        {
            for (int i = 0; i < 5; i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Bitmap shot = new Bitmap(area.Width, area.Height);
            using (Graphics g = Graphics.FromImage(shot))
                g.CopyFromScreen(area.Location, Point.Empty, area.Size);
            return shot;
        }

        internal static Bitmap Draw(GridEX grid)
        {
            Bitmap bitmap = new Bitmap(grid.Width, grid.Height);
            grid.DrawToBitmap(bitmap, new Rectangle(0, 0, grid.Width, grid.Height));
            return bitmap;
        }

        internal static void Paint(GridEX grid)
        {
            Draw(grid).Dispose();
        }
    }
}
