using System;
using System.Data;
using System.Drawing;
using System.Reflection;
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
        /// <summary>
        /// Compares pixel by pixel, so b must be at least as large as a. Both come from Screen over
        /// the same rectangle.
        /// </summary>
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
                GridEX grid = Shown(form, Orders(), column);
                grid.EditMode = EditMode.EditOn;
                // Once edit mode is on, the form's active control is taken as the cell's editor.
                Control editor = form.ActiveControl;
                Rectangle cell = editor.RectangleToScreen(editor.ClientRectangle);
                // Under the cell, where the drop-down opens.
                Rectangle below = new Rectangle(cell.Left + 2, cell.Bottom + 4, 60, 30);
                using (Bitmap before = Screen(below))
                {
                    // Any change in those pixels after F4 is taken as the drop-down having opened.
                    Press(editor, Keys.F4);
                    using (Bitmap after = Screen(below))
                        Assert.False(Same(before, after));
                }
                Press(form.ActiveControl, Keys.Escape);
            }
        }

        private static void Mouse(Control control, int msg, Point point)
        {
            // WParam 1 marks the left button as down, for the button-down message only. LParam
            // holds Y in the high word and X in the low one: (5, 7) packs to 0x00070005. Both must
            // be non-negative and below 65536.
            Message m = Message.Create(control.Handle, msg, (IntPtr)(msg == 0x201 ? 1 : 0), (IntPtr)((point.Y << 16) | point.X));
            // Invoking through Control's method still runs the control's own override, and the
            // message never passes through the queue.
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { m });
        }

        [Theory]
        [InlineData("Status")]
        [InlineData("Date")]
        public void ADropDownOpenedByAClickClosesOnTheNextClickOutside(string column)
        {
            using (Form form = new Form())
            {
                GridEX grid = Shown(form, Orders(), column);
                int hides = 0;
                grid.DropDownHide += delegate { hides++; };
                grid.EditMode = EditMode.EditOn;
                // Edit mode is switched on only to read where the cell's editor sits, in grid
                // coordinates. It is then switched off so that the click below is what opens the
                // drop-down.
                Rectangle cell = grid.RectangleToClient(form.ActiveControl.RectangleToScreen(form.ActiveControl.ClientRectangle));
                grid.EditMode = EditMode.EditOff;
                Mouse(grid, 0x201, new Point(cell.X + 5, cell.Y + 5)); // WM_LBUTTONDOWN: the click opens the drop-down
                Control drop = DropDown(form.ActiveControl);
                Assert.True(drop.Visible);
                // In the drop-down's own coordinates, 20 pixels right of its edge.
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
                GridEX grid = Shown(form, table, "Date");
                grid.EditMode = EditMode.EditOn;
                Press(form.ActiveControl, Keys.F4);
                Press(form.ActiveControl, Keys.Right); // a day on
                Press(form.ActiveControl, Keys.Down);  // a week on
                Press(form.ActiveControl, Keys.Enter);
                Assert.True(grid.UpdateData());
                // Eight days on from the first row's date: one for Right and seven for Down.
                Assert.Equal(new DateTime(2026, 1, 9), table.Rows[0]["Date"]);
            }
        }

        [Fact]
        public void RecordMovesGoFromRecordToRecordPastATopNewRow()
        {
            using (Form form = new Form())
            {
                GridEX grid = Shown(form, Orders(), "Customer");
                grid.AllowAddNew = InheritableBoolean.True;
                grid.NewRowPosition = NewRowPosition.TopRow;
                grid.MoveLast();
                Assert.Equal("C4", grid.GetValue("Customer"));
                grid.MoveFirst();
                Assert.Equal("C1", grid.GetValue("Customer"));
                grid.MoveNext();
                Assert.Equal("C2", grid.GetValue("Customer"));
                grid.MoveToNewRecord();
                // With the new row at the top, the next record after it is the first one.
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
                GridEX grid = Shown(form, table, "Paid");
                Press(grid, Keys.Space); // the key-down reaches the grid
                TypeInto(grid, " ");     // its character starts the edit and ticks the box
                Send(form.ActiveControl, 0x101, Keys.Space); // the key-up reaches the check box
                Assert.True(grid.UpdateData());
                // True and not false: the key-up must not toggle the box a second time.
                Assert.Equal(true, table.Rows[0]["Paid"]);
            }
        }

        [Fact]
        public void AColumnAddedToAPaintedGridShowsAndTakesValues()
        {
            using (Form form = new Form())
            {
                GridEX grid = Shown(form, Orders(), "Customer");
                Paint(grid);
                grid.RootTable.Columns.Add("Note", "");
                Paint(grid);
                grid.MoveNext();
                grid.SetValue("Note", "x");
                Assert.Equal("x", grid.GetValue("Note"));
                // The count includes the added Note cell.
                Assert.Equal(6, grid.GetRow().Cells.Count);
            }
        }
    }
}
