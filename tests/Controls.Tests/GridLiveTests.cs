using System;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Xunit;
using static Controls.Tests.GridData;

namespace Controls.Tests
{
    // Editing as a user meets it on screen: the drop-downs show, record moves with a top
    // new row, Space on a check box cell, a column added to a painted grid.
    public class GridLiveTests
    {
        private class TypingGrid : GridEX
        {
            public void Type(char key)
            {
                OnKeyPress(new KeyPressEventArgs(key));
            }
        }

        private static DataTable Orders()
        {
            DataTable table = new DataTable("Orders");
            table.Columns.Add("Customer", typeof(string));
            table.Columns.Add("Date", typeof(DateTime));
            table.Columns.Add("Status", typeof(int));
            table.Columns.Add("Paid", typeof(bool));
            for (int i = 1; i <= 4; i++)
                table.Rows.Add("C" + i, new DateTime(2026, 1, i), i % 3, i % 2 == 0);
            return table;
        }

        private static TypingGrid Shown(Form form, DataTable table)
        {
            TypingGrid grid = Notices.Dismissing(() => new TypingGrid());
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
            grid.RootTable.Columns["Paid"].EditType = EditType.CheckBox;
            grid.Dock = DockStyle.Fill;
            form.StartPosition = FormStartPosition.Manual;
            form.Bounds = new Rectangle(0, 0, 600, 400);
            form.Controls.Add(grid);
            form.Show();
            Application.DoEvents();
            grid.Focus();
            grid.MoveFirst();
            return grid;
        }

        // A key message as the message loop hands it on: dialog keys first, then the control's window.
        private static void Send(Control control, int msg, Keys key)
        {
            Message m = Message.Create(control.Handle, msg, (IntPtr)key, IntPtr.Zero);
            if (!control.PreProcessMessage(ref m))
                typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { m });
        }

        private static Bitmap Screen(Rectangle area)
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

        private static bool Same(Bitmap a, Bitmap b)
        {
            for (int x = 0; x < a.Width; x++)
                for (int y = 0; y < a.Height; y++)
                    if (a.GetPixel(x, y) != b.GetPixel(x, y))
                        return false;
            return true;
        }

        [Theory]
        [InlineData("Status")]
        [InlineData("Date")]
        public void F4ShowsTheDropDownOnTheScreen(string column)
        {
            using (Form form = new Form())
            {
                TypingGrid grid = Shown(form, Orders());
                grid.Col = grid.RootTable.Columns[column].Position;
                grid.EditMode = EditMode.EditOn;
                Control editor = form.ActiveControl;
                Rectangle cell = editor.RectangleToScreen(editor.ClientRectangle);
                // Under the cell, where the drop-down opens.
                Rectangle below = new Rectangle(cell.Left + 2, cell.Bottom + 4, 60, 30);
                using (Bitmap before = Screen(below))
                {
                    Send(editor, 0x100, Keys.F4); // WM_KEYDOWN
                    using (Bitmap after = Screen(below))
                        Assert.False(Same(before, after));
                }
                Send(form.ActiveControl, 0x100, Keys.Escape);
            }
        }

        private static void Mouse(Control control, int msg, Point point)
        {
            Message m = Message.Create(control.Handle, msg, (IntPtr)(msg == 0x201 ? 1 : 0), (IntPtr)((point.Y << 16) | point.X));
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { m });
        }

        [Theory]
        [InlineData("Status")]
        [InlineData("Date")]
        public void ADropDownOpenedByAClickClosesOnTheNextClickOutside(string column)
        {
            using (Form form = new Form())
            {
                TypingGrid grid = Shown(form, Orders());
                int hides = 0;
                grid.DropDownHide += delegate { hides++; };
                grid.Col = grid.RootTable.Columns[column].Position;
                grid.EditMode = EditMode.EditOn;
                Rectangle cell = grid.RectangleToClient(form.ActiveControl.RectangleToScreen(form.ActiveControl.ClientRectangle));
                grid.EditMode = EditMode.EditOff;
                Mouse(grid, 0x201, new Point(cell.X + 5, cell.Y + 5)); // WM_LBUTTONDOWN: the click opens the drop-down
                Control editor = form.ActiveControl;
                while (editor.GetType().GetMethod("GetDropControl", BindingFlags.Instance | BindingFlags.NonPublic) == null)
                    editor = editor.Parent; // the calendar's text box lies in it
                Control drop = (Control)editor.GetType().GetMethod("GetDropControl", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, null);
                Assert.True(drop.Visible);
                Point outside = new Point(drop.Width + 20, 5);
                Mouse(drop, 0x202, outside); // WM_LBUTTONUP: the release reaches the drop-down, which has the capture
                Screen(new Rectangle(0, 0, 1, 1));
                Assert.True(drop.Capture); // so the next click anywhere comes to it
                Mouse(drop, 0x201, outside);
                Assert.Equal(1, hides);
                Assert.False(drop.Visible);
            }
        }

        [Fact]
        public void ArrowKeysInTheDateBoxMoveTheOpenCalendar()
        {
            DataTable table = Orders();
            using (Form form = new Form())
            {
                TypingGrid grid = Shown(form, table);
                grid.Col = grid.RootTable.Columns["Date"].Position;
                grid.EditMode = EditMode.EditOn;
                Send(form.ActiveControl, 0x100, Keys.F4);
                Send(form.ActiveControl, 0x100, Keys.Right); // a day on
                Send(form.ActiveControl, 0x100, Keys.Down);  // a week on
                Send(form.ActiveControl, 0x100, Keys.Enter);
                Assert.True(grid.UpdateData());
                Assert.Equal(new DateTime(2026, 1, 9), table.Rows[0]["Date"]);
            }
        }

        [Fact]
        public void RecordMovesGoFromRecordToRecordPastATopNewRow()
        {
            using (Form form = new Form())
            {
                TypingGrid grid = Shown(form, Orders());
                grid.AllowAddNew = InheritableBoolean.True;
                grid.NewRowPosition = NewRowPosition.TopRow;
                grid.MoveLast();
                Assert.Equal("C4", grid.GetValue("Customer"));
                grid.MoveFirst();
                Assert.Equal("C1", grid.GetValue("Customer"));
                grid.MoveNext();
                Assert.Equal("C2", grid.GetValue("Customer"));
                grid.MoveToNewRecord();
                grid.MoveNext();
                Assert.Equal("C1", grid.GetValue("Customer"));
            }
        }

        [Fact]
        public void SpaceOnACheckBoxCellTicksItOnce()
        {
            DataTable table = Orders();
            using (Form form = new Form())
            {
                TypingGrid grid = Shown(form, table);
                grid.Col = grid.RootTable.Columns["Paid"].Position;
                Send(grid, 0x100, Keys.Space); // the key-down reaches the grid
                grid.Type(' ');                // its character starts the edit and ticks the box
                Send(form.ActiveControl, 0x101, Keys.Space); // the key-up reaches the check box
                Assert.True(grid.UpdateData());
                Assert.Equal(true, table.Rows[0]["Paid"]);
            }
        }

        [Fact]
        public void AColumnAddedToAPaintedGridShowsAndTakesValues()
        {
            using (Form form = new Form())
            {
                TypingGrid grid = Shown(form, Orders());
                Paint(grid);
                grid.RootTable.Columns.Add("Note", "");
                Paint(grid);
                grid.MoveNext();
                grid.SetValue("Note", "x");
                Assert.Equal("x", grid.GetValue("Note"));
                Assert.Equal(5, grid.GetRow().Cells.Count);
            }
        }
    }
}
