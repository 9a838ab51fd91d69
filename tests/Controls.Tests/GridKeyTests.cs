/*
 * Drives a real GridEX on a shown form through synthetic keyboard and mouse messages, then checks
 * its state and rendered pixels. Shown builds, binds and shows the grid, and most tests start
 * there. Key and Click feed messages into the control's window procedure and then pump the message
 * loop, so the grid reacts as it would to real input. Cell, Header and Middle turn rows and
 * columns into client points. Has renders the grid to a bitmap and looks for a pixel matching a
 * colour test. Each test closes its grid's form at the end; the mask-edit test instead disposes
 * the form its using block created.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Janus.Windows.GridEX.EditControls;
using Xunit;
using static Controls.Tests.GridData;

namespace Controls.Tests
{
    // The grid driven by keys and clicks: moving, the binding position, groups, the check-box column, headers.
    public class GridKeyTests
    {
        /// <summary>
        /// Builds the grid inside Notices.Dismissing and docks it to fill a 400 by 300 form placed
        /// at the screen origin. The form stays shown until the test closes it.
        /// </summary>
        private static GridEX Shown(DataTable table, Action<GridEX> arrange = null)
        {
            GridEX grid = Notices.Dismissing(() => new GridEX());
            Form form = new Form();
            form.StartPosition = FormStartPosition.Manual;
            form.Bounds = new Rectangle(0, 0, 400, 300);
            grid.Dock = DockStyle.Fill;
            form.Controls.Add(grid);
            grid.SetDataBinding(table, "");
            // The columns exist only after RetrieveStructure, so arrange runs after this and can
            // add or change columns, groups and images before the grid is first shown.
            grid.RetrieveStructure();
            if (arrange != null)
                arrange(grid);
            // Showing, focusing and pumping the queue before painting lets cell bounds and hit
            // tests reflect an on-screen layout before the test measures anything.
            form.Show();
            grid.Focus();
            Application.DoEvents();
            Paint(grid);
            return grid;
        }

        // A key as the message loop hands it on (a character key goes on as WM_CHAR).
        private static void Key(Control control, Keys key)
        {
            // Press runs first. Only Space is followed by a WM_CHAR carrying the space character,
            // because the check-box toggle depends on that message.
            Press(control, key);
            if (key == Keys.Space)
                WndProc(control, Message.Create(control.Handle, 0x102, (IntPtr)' ', IntPtr.Zero)); // WM_CHAR
            Application.DoEvents();
        }

        private static void Click(Control control, Point point)
        {
            // The cursor is moved to the same screen point as the message coordinates, so code
            // that reads Cursor.Position agrees with the clicked point.
            Cursor.Position = control.PointToScreen(point);
            // The button-down wParam is 1, which is the left-button flag; button-up sends 0. The
            // lParam packs Y into the high word and X into the low word, so the point (10, 20)
            // becomes (20 << 16) | 10, or 0x0014000A.
            foreach (int msg in new[] { 0x201, 0x202 }) // WM_LBUTTONDOWN, WM_LBUTTONUP
                WndProc(control, Message.Create(control.Handle, msg, (IntPtr)(msg == 0x201 ? 1 : 0), (IntPtr)((point.Y << 16) | point.X)));
            Application.DoEvents();
        }

        /// <summary>
        /// Control.WndProc is protected, so it is reached through reflection. Invoking the virtual
        /// method this way still runs the grid's own override.
        /// </summary>
        private static void WndProc(Control control, Message m)
        {
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { m });
        }

        /// <summary>
        /// Returns the centre of a cell's bounds, so a click lands inside the cell and not on a
        /// grid line. For example, bounds at (10, 20) with size 100 by 18 give the point (60, 29).
        /// </summary>
        private static Point Cell(GridEX grid, int row, string column)
        {
            Rectangle r = grid.GetCellBounds(row, grid.RootTable.Columns[column]);
            return new Point(r.Left + r.Width / 2, r.Top + r.Height / 2);
        }

        [Fact]
        public void DownKeysSelectScrollToAndReportTheRow()
        {
            GridEX grid = Shown(Products(40));
            int changes = 0;
            grid.CurrentCellChanged += delegate { changes++; };
            Click(grid, Cell(grid, 0, "Name"));
            // After the first click selects row 0, thirty Down presses should leave row 30
            // current, selected and scrolled into view in a 300-pixel-high form.
            for (int i = 0; i < 30; i++)
                Key(grid, Keys.Down);
            Assert.Equal(30, grid.Row);
            Assert.Equal(30, ((GridEXSelectedItem)Assert.Single(grid.SelectedItems)).Position);
            Assert.True(grid.IsCellVisible(30, 0));
            // This only sets a floor, because the first click may also raise CurrentCellChanged.
            Assert.True(changes >= 30);
            grid.FindForm().Close();
        }

        [Fact]
        public void AValueSetInCodeOnTheCurrentRowKeepsItCurrent()
        {
            DataTable table = Products();
            GridEX grid = Shown(table);
            // Row 2 is made current through a different column. The value is then changed straight
            // in the DataTable, not through the grid.
            Click(grid, Cell(grid, 2, "Category"));
            table.Rows[2]["Name"] = "Changed";
            Paint(grid);
            Assert.Equal(2, grid.Row);
            Assert.Equal("Changed", grid.GetValue("Name"));
            grid.FindForm().Close();
        }

        [Fact]
        public void TheGridAndABoundTextBoxFollowEachOther()
        {
            DataTable table = Products();
            GridEX grid = Shown(table);
            TextBox box = new TextBox();
            // The text box binds to the same table through the form's BindingContext, so the grid
            // and the box share one currency position.
            box.DataBindings.Add("Text", table, "Name");
            grid.FindForm().Controls.Add(box);
            Click(grid, Cell(grid, 3, "Category"));
            Assert.Equal("P3", box.Text);
            // This moves the position from the binding side, which checks the reverse direction:
            // the grid's current row must follow the shared position.
            grid.FindForm().BindingContext[table].Position = 1;
            Assert.Equal(1, grid.Row);
            grid.FindForm().Close();
        }

        [Fact]
        public void ShiftTabMovesFocusToThePreviousControl()
        {
            GridEX grid = Shown(Products());
            // The tab order is the text box before, then the grid, then the text box after.
            // Shift+Tab from the grid must therefore land on the first box.
            TextBox before = new TextBox(), after = new TextBox();
            before.TabIndex = 0;
            grid.TabIndex = 1;
            after.TabIndex = 2;
            grid.FindForm().Controls.AddRange(new Control[] { before, after });
            grid.Focus();
            Key(grid, Keys.Tab | Keys.Shift);
            Assert.True(before.Focused);
            grid.FindForm().Close();
        }

        [Fact]
        public void LoadingRowSetsAnUnboundCell()
        {
            GridEX grid = Shown(Products(), g =>
            {
                // Adds an unbound column with no data member. The LoadingRow handler fills it from
                // each row's Name cell, so a row named P1 shows nP1.
                g.RootTable.Columns.Add("Note", "");
                g.LoadingRow += (sender, e) => e.Row.Cells["Note"].Value = "n" + e.Row.Cells["Name"].Value;
            });
            Assert.Equal("nP1", grid.GetRow(1).Cells["Note"].Text);
            grid.FindForm().Close();
        }

        [Fact]
        public void ARowWhoseLoadingRowHandlerThrowsIsLoadedAllTheSame()
        {
            GridEX grid = Shown(Products(), g =>
            {
                g.RootTable.Columns.Add("Note", "");
                // The handler sets the cell and then throws. The test expects the value set before
                // the throw to remain on the row.
                g.LoadingRow += (sender, e) => { e.Row.Cells["Note"].Value = "n"; throw new FormatException(); };
            });
            GridEXRow row = grid.GetRow(1);
            Assert.Equal("n", row.Cells["Note"].Text);
            // Out of the handler, a cell of a row not in edit takes no value.
            Assert.Throws<InvalidOperationException>(() => row.Cells["Note"].Value = "x");
            grid.FindForm().Close();
        }

        [Fact]
        public void ANewNumericEditBoxIsTallEnoughForItsTextBox()
        {
            using NumericEditBox box = Notices.Dismissing(() => new NumericEditBox());
            // The inner text box is the box's first child control. The 4 pixels subtracted leave
            // room for the border around it.
            Assert.True(box.ClientSize.Height - 4 >= ((TextBox)box.Controls[0]).PreferredHeight);
        }

        [Fact]
        public void TheNavigatorShowsItsWholeCount()
        {
            GridEX grid = Shown(Products(1000), g => g.RecordNavigator = true);
            // The record navigator is found among the grid's child controls by its runtime type
            // name, because the test has no other reference to it.
            Control navigator = grid.Controls.Cast<Control>().Single(c => c.GetType().Name == "NavigatorCtrl");
            using (Bitmap bitmap = new Bitmap(navigator.Width, navigator.Height))
            {
                navigator.DrawToBitmap(bitmap, new Rectangle(0, 0, navigator.Width, navigator.Height));
                // The count ("1000") ends before the navigator's right edge.
                for (int y = 0; y < bitmap.Height; y++)
                    Assert.Equal(bitmap.GetPixel(bitmap.Width - 2, 1), bitmap.GetPixel(bitmap.Width - 2, y));
            }
            grid.FindForm().Close();
        }

        [Fact]
        public void TheCalendarDropDownHasTheGridsTodayButton()
        {
            // Uses GridData.Shown, not this class's Shown, with the Orders data and the Date
            // column named.
            GridEX grid = GridData.Shown(new Form(), Orders(), "Date");
#pragma warning disable 618
            grid.CalendarTodayText = "Today";
            grid.CalendarNoneText = "None";
#pragma warning restore 618
            grid.Row = 1;
            grid.EditMode = EditMode.EditOn;
            // After EditOn the form's active control is the cell editor, and F4 is sent to it to
            // drop the calendar down.
            Control editor = grid.FindForm().ActiveControl;
            Key(editor, Keys.F4);
            // The drop-down calendar, its today button and that button's bounds are all reached
            // through reflection on non-public members. The button's rectangle is in the
            // calendar's client coordinates, which is why the click goes to the calendar.
            Control calendar = (Control)editor.Parent.GetType().GetMethod("GetDropControl", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(editor.Parent, null);
            object today = calendar.GetType().GetField("todayButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(calendar);
            Rectangle button = (Rectangle)today.GetType().GetField("Bounds", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(today);
            Assert.True(calendar.Visible, "shown");
            Assert.True(button.Width > 0, "today");
            Click(calendar, new Point(button.X + button.Width / 2, button.Y + button.Height / 2));
            Assert.Equal(DateTime.Today, grid.GetValue("Date"));
            grid.FindForm().Close();
        }

        // A column's header area: its cell's width about the middle of its header.
        private static Rectangle Header(GridEX grid, string column)
        {
            // The X range comes from row 0's cell bounds. The Y range is a 12-pixel band centred
            // on the header point that GridMouseTests.Header returns.
            Rectangle cell = grid.GetCellBounds(0, grid.RootTable.Columns[column]);
            Point middle = GridMouseTests.Header(grid, grid.RootTable.Columns[column]);
            return new Rectangle(cell.Left, middle.Y - 6, cell.Width, 12);
        }

        private static bool Has(GridEX grid, Rectangle area, Func<Color, bool> match)
        {
            // The whole grid is rendered each time it is called, so the result reflects the grid's
            // state at the moment of the call.
            using (Bitmap bitmap = new Bitmap(grid.Width, grid.Height))
            {
                grid.DrawToBitmap(bitmap, new Rectangle(0, 0, grid.Width, grid.Height));
                // The area is clipped to the client rectangle so GetPixel is never asked for a
                // point outside the bitmap. An area that lies wholly outside finds nothing and
                // returns false.
                area.Intersect(grid.ClientRectangle);
                for (int x = area.Left; x < area.Right; x++)
                    for (int y = area.Top; y < area.Bottom; y++)
                        if (match(bitmap.GetPixel(x, y)))
                            return true;
            }
            return false;
        }

        [Fact]
        public void HeadersShowTheSortArrowAndTheHeaderImage()
        {
            // A solid red 16 by 16 image is added to the grid's image list as index 0, so the Name
            // header image can be found by its exact colour.
            Bitmap red = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(red))
                g.Clear(Color.Red);
            GridEX grid = Shown(Products(), g =>
            {
                g.InternalImageList.Images.Add(red);
                g.RootTable.Columns["Name"].HeaderImageIndex = 0;
            });
            Rectangle price = Header(grid, "Price");
            // The arrow is looked for in an 8 by 5 box starting 14 pixels left of the Price
            // header's right edge and about centred vertically in the header band.
            Rectangle arrow = new Rectangle(price.Right - 14, price.Top + price.Height / 2 - 2, 8, 5);
            // Before sorting there must be no ControlDark pixels in that box. This separates the
            // arrow from ordinary header pixels.
            Assert.False(Has(grid, arrow, c => c.ToArgb() == SystemColors.ControlDark.ToArgb()));
            Click(grid, new Point(price.Left + price.Width / 2, price.Top + price.Height / 2));
            Assert.Equal(Janus.Windows.GridEX.SortOrder.Ascending, grid.RootTable.Columns["Price"].SortOrder);
            Assert.True(Has(grid, arrow, c => c.ToArgb() == SystemColors.ControlDark.ToArgb()));
            // Brightness below 0.3 stands for header text, so after sorting the arrow box must
            // contain no text pixels.
            Assert.False(Has(grid, arrow, c => c.GetBrightness() < 0.3), "the header's text keeps clear of the arrow");
            Assert.True(Has(grid, Header(grid, "Name"), c => c.ToArgb() == Color.Red.ToArgb()));
            grid.FindForm().Close();
        }

        [Fact]
        public void TheCheckBoxColumnIsToggledByClickAndSpace()
        {
            // Marking the unbound column as ActAsSelector turns it into the check-box column. The
            // check of pixels with brightness below 0.8 inside the shrunken cell confirms a box is
            // drawn.
            GridEX grid = Shown(Products(), g => g.RootTable.Columns.Add("Check", "").ActAsSelector = true);
            Rectangle box = grid.GetCellBounds(1, grid.RootTable.Columns["Check"]);
            Assert.True(Has(grid, Rectangle.Inflate(box, -2, -2), c => c.GetBrightness() < 0.8), "drawn");
            Click(grid, new Point(box.Left + box.Width / 2, box.Top + box.Height / 2));
            // Clicking the box checks only row 1.
            Assert.Equal(1, Assert.Single(grid.GetCheckedRows()).Position);
            // Later keys go to whichever control the form reports as active, in case the click
            // moved focus to a child control. Down then Space checks row 2 as well, giving two
            // checked rows.
            Key(grid.FindForm().ActiveControl, Keys.Down);
            Key(grid.FindForm().ActiveControl, Keys.Space);
            Assert.Equal(2, grid.GetCheckedRows().Length);
            grid.FindForm().Close();
        }

        // A point on a row, found through the grid's own hit test.
        private static Point Middle(GridEX grid, int row)
        {
            // Scans down the column at x = 200 until the grid's own hit test reports the wanted
            // row over a group row or a cell. Adding 4 pixels moves the point off the row's top
            // edge.
            int y = 0;
            while (grid.RowPositionFromPoint(200, y) != row || grid.HitTest(200, y) != GridArea.GroupRow && grid.HitTest(200, y) != GridArea.Cell)
                y++;
            return new Point(200, y + 4);
        }

        [Fact]
        public void AGroupRowCollapsesByKeyAndTheNextOneIsClicked()
        {
            // Grouping by Category gives nine rows here. Collapsing the first group with Left
            // removes its two child rows, leaving seven, with the group header still current.
            GridEX grid = Shown(Products(), g => g.RootTable.Groups.Add(new GridEXGroup(g.RootTable.Columns["Category"])));
            Assert.Equal(9, grid.RowCount);
            Click(grid, Middle(grid, 0));
            Key(grid, Keys.Left);
            Paint(grid);
            Assert.Equal(7, grid.RowCount);
            Assert.Equal(0, grid.Row);
            Assert.Equal(RowType.GroupHeader, grid.GetRow().RowType);
            // The second visible row is clicked after the collapse, so its position is found again
            // by hit testing and not from the layout before the collapse.
            Click(grid, Middle(grid, 1));
            Assert.Equal(1, grid.Row);
            Assert.Equal(RowType.GroupHeader, grid.GetRow().RowType);
            grid.FindForm().Close();
        }

        [Fact]
        public void GroupModeCollapsedShowsTheGroupRowsOnly()
        {
            GridEX grid = Shown(Products(), g =>
            {
                g.GroupMode = GroupMode.Collapsed;
                g.RootTable.Groups.Add(new GridEXGroup(g.RootTable.Columns["Category"]));
            });
            // With GroupMode.Collapsed only the group header rows are counted, so three rows means
            // three categories.
            Assert.Equal(3, grid.RowCount);
            grid.FindForm().Close();
        }

        /// <summary>
        /// Calls the protected ProcessCmdKey directly, so a shortcut reaches the mask edit's
        /// command-key handling without going through the message queue.
        /// </summary>
        private class KeyMaskEdit : MaskEdit
        {
            public void Key(Keys keys)
            {
                // The message wParam carries only the key code, because the modifiers are masked
                // off. The full key combination goes in the second argument.
                Message m = Message.Create(Handle, 0x100, (IntPtr)(keys & Keys.KeyCode), IntPtr.Zero);
                ProcessCmdKey(ref m, keys);
            }
        }

        [Fact]
        public void AMaskEditPasteGoesThroughTheMask()
        {
            using (Form form = new Form())
            {
                KeyMaskEdit box = Notices.Dismissing(() => new KeyMaskEdit());
                box.Mask = "(jjj) jjj-jjjj";
                form.Controls.Add(box);
                form.Show();
                // The clipboard text holds one character that the mask does not accept. The
                // expected unmasked text is the same text without it, whether the paste comes from
                // Ctrl+V, Shift+Insert or Paste().
                Clipboard.SetText("555x1234567");
                box.Key(Keys.Control | Keys.V);
                Application.DoEvents();
                Assert.Equal("5551234567", box.UnmaskedText);
                box.Text = "";
                box.Key(Keys.Shift | Keys.Insert);
                Assert.Equal("5551234567", box.UnmaskedText);
                box.Text = "";
                box.Paste();
                Assert.Equal("5551234567", box.UnmaskedText);
            }
        }

        [Fact]
        public void KeyMovesShowTheCurrentCellInTheSelectionColour()
        {
            // With multiple selection, a click on row 1 followed by two Down presses makes row 3
            // current. The current cell must be drawn in the highlight colour, searched one pixel
            // beyond its bounds.
            GridEX grid = Shown(Products(), g => g.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection);
            Click(grid, Cell(grid, 1, "Name"));
            Key(grid, Keys.Down);
            Key(grid, Keys.Down);
            Rectangle cell = grid.GetCellBounds(3, grid.RootTable.Columns["Name"]);
            Assert.True(Has(grid, Rectangle.Inflate(cell, 1, 1), c => c.ToArgb() == SystemColors.Highlight.ToArgb()));
            grid.FindForm().Close();
        }

        [Fact]
        public void SortingAGroupedGridShowsEachGroupOnce()
        {
            GridEX grid = Shown(Products(), g => g.RootTable.Groups.Add(new GridEXGroup(g.RootTable.Columns["Category"])));
            // A click on the Price header sorts a grouped grid. The row count must stay at nine,
            // and the first data row of the first group must now be the one named P5.
            Click(grid, GridMouseTests.Header(grid, grid.RootTable.Columns["Price"]));
            Assert.Equal(9, grid.RowCount);
            Assert.Equal("P5", grid.GetRow(1).Cells["Name"].Value);
            grid.FindForm().Close();
        }

        [Fact]
        public void AGridBoundBeforeItIsOnTheFormFollowsTheFormsPosition()
        {
            DataTable table = Products();
            // Unlike Shown, the grid is bound and structured before it has a parent form. It
            // receives the form's binding context only when it is added to the form.
            GridEX grid = Notices.Dismissing(() => new GridEX());
            grid.SetDataBinding(table, "");
            grid.RetrieveStructure();
            Form form = new Form { StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(0, 0, 400, 300) };
            TextBox box = new TextBox { Dock = DockStyle.Bottom };
            box.DataBindings.Add("Text", table, "Name");
            grid.Dock = DockStyle.Fill;
            form.Controls.Add(grid);
            form.Controls.Add(box);
            // The grid must follow the form's currency manager both ways even though it was bound
            // first: a click updates the text box, and a position change updates the grid.
            form.Show();
            Paint(grid);
            Click(grid, Cell(grid, 3, "Category"));
            Assert.Equal("P3", box.Text);
            form.BindingContext[table].Position = 1;
            Assert.Equal(1, grid.Row);
            form.Close();
        }

        [Fact]
        public void TheArrowOfTheCurrentDateCellOpensTheCalendar()
        {
            GridEX grid = GridData.Shown(new Form(), Orders(), "Date"); // painted: the current cell shows its arrow
            Rectangle cell = grid.GetCellBounds(0, grid.RootTable.Columns["Date"]);
            // The click lands 8 pixels inside the right edge of the current Date cell, where the
            // drop-down arrow is drawn.
            Click(grid, new Point(cell.Right - 8, cell.Top + cell.Height / 2));
            Assert.True(grid.CurrentCellDroppedDown);
            grid.FindForm().Close();
        }

        [Fact]
        public void AltDownOnTheCurrentDateCellOpensTheCalendar()
        {
            GridEX grid = GridData.Shown(new Form(), Orders(), "Date");
            // Alt is held as a key state while Down is sent. The finally block releases it even if
            // the key call throws, so later tests do not see Alt still pressed.
            GridMouseTests.Hold(Keys.Menu, true);
            try { Key(grid, Keys.Down); }
            finally { GridMouseTests.Hold(Keys.Menu, false); }
            Assert.True(grid.CurrentCellDroppedDown);
            grid.FindForm().Close();
        }
    }
}
