using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Xunit;
using static Controls.Tests.GridData;

namespace Controls.Tests
{
    // The filter row, Enter, the edit events, card clicks, format condition targets, layouts and Find,
    // driven through the grid's mouse and key messages.
    public class GridFilterRowTests
    {
        // Orders of Ann, Bob, Carla and Dan, two each.
        private static DataTable Orders()
        {
            // Rows i = 0..7 give customer i % 4, quantity i * 3 and paid on even i, so Bob holds
            // rows 1 and 5, Carla rows 2 and 6, Dan rows 3 and 7, and row 1 is unpaid.
            DataTable table = new DataTable("Orders");
            table.Columns.Add("Customer", typeof(string));
            table.Columns.Add("Quantity", typeof(int));
            table.Columns.Add("Paid", typeof(bool));
            string[] customers = { "Ann", "Bob", "Carla", "Dan" };
            for (int i = 0; i < 8; i++)
                table.Rows.Add(customers[i % 4], i * 3, i % 2 == 0);
            return table;
        }

        private static MouseGrid Shown(Form form, DataTable table, Action<GridEX> arrange = null)
        {
            // Binding and structure come before arrange, so the arranging code finds the columns
            // it names.
            MouseGrid grid = Notices.Dismissing(() => new MouseGrid());
            grid.SetDataBinding(table, "");
            grid.RetrieveStructure();
            grid.AllowEdit = InheritableBoolean.True;
            if (arrange != null)
                arrange(grid);
            grid.Dock = DockStyle.Fill;
            form.Size = new Size(600, 400);
            form.Controls.Add(grid);
            // Focus is given only after Show, since a control that is not yet visible cannot take
            // it.
            form.Show();
            Application.DoEvents();
            grid.Focus();
            // The refresh and the pass of the message loop lay the rows out, so cell bounds and
            // hit tests are ready before any click.
            grid.Refresh();
            Application.DoEvents();
            return grid;
        }

        // A key as the message loop hands it on: dialog keys first, then to the focused control.
        private static void Press(Keys key)
        {
            Send(0x100, (int)key); // WM_KEYDOWN
        }

        // Typed characters, each to the control that has the focus then.
        private static void Type(string text)
        {
            foreach (char c in text)
                Send(0x102, c); // WM_CHAR
        }

        private static void Send(int message, int value)
        {
            // Only a form that contains the focus is taken, and the last such form in OpenForms
            // wins.
            Control control = null;
            foreach (Form open in Application.OpenForms)
                if (open.ContainsFocus)
                    control = open;
            // Following ActiveControl down to the innermost control lets characters reach an
            // editor box the grid has opened, not just the grid.
            while (control is ContainerControl && ((ContainerControl)control).ActiveControl != null)
                control = ((ContainerControl)control).ActiveControl;
            GridData.Send(control, message, (Keys)value);
            Application.DoEvents();
        }

        // The middle of the cell of column in the row at position; the filter row's cell is the one
        // the grid's hit test finds above the first row.
        private static Point Cell(GridEX grid, int position, string column)
        {
            // A negative position starts from the first row's cell. Only -2 then walks up a pixel
            // at a time until the hit test reports the filter row.
            Rectangle r = grid.GetCellBounds(position < 0 ? grid.FirstRow : position, grid.RootTable.Columns[column]);
            Point p = new Point(r.Left + r.Width / 2, r.Top + r.Height / 2);
            while (position == -2 && grid.HitTest(p.X, p.Y) != GridArea.FilterRow)
                p.Y--;
            return p;
        }

        private static Action<GridEX> Filtering = g => g.FilterMode = FilterMode.Automatic;

        [Fact]
        public void AClickedFilterRowFiltersWithEnterAndARecordIsClickedThen()
        {
            using (Form form = new Form())
            {
                MouseGrid grid = Shown(form, Orders(), Filtering);
                grid.Click(Cell(grid, -2, "Customer"));
                Assert.Equal(-2, grid.Row);
                Type("Bob");
                Press(Keys.Enter);
                // Only Bob's two orders are left.
                Assert.Equal(2, grid.RowCount);
                grid.Click(Cell(grid, 1, "Quantity"));
                // After filtering, position 1 is Bob's second order.
                Assert.Equal(1, grid.Row);
                Assert.Equal("Bob", grid.GetRow().Cells["Customer"].Value);
            }
        }

        [Fact]
        public void UpFromTheTopNewRowReachesTheFilterRow()
        {
            DataTable table = Orders();
            using (Form form = new Form())
            {
                MouseGrid grid = Shown(form, table, g => { Filtering(g); g.AllowAddNew = InheritableBoolean.True; });
                grid.Click(Cell(grid, 1, "Customer"));
                Press(Keys.Up);
                Assert.Equal(RowType.NewRecord, grid.GetRow().RowType);
                Press(Keys.Up);
                Assert.Equal(-2, grid.Row);
                Type("Dan");
                Press(Keys.Enter);
                // Two orders of Dan under the new row; nothing was added.
                Assert.Equal(3, grid.RowCount);
                Assert.Equal(8, table.Rows.Count);
            }
        }

        [Fact]
        public void ARecordClickedAfterTypingAFilterIsReachedInTheFilteredRows()
        {
            using (Form form = new Form())
            {
                MouseGrid grid = Shown(form, Orders(), Filtering);
                grid.Click(Cell(grid, -2, "Customer"));
                Type("Bob");
                // The point is taken before the click, on row 5, which is Bob's second order.
                // Leaving the filter row applies the filter, and that record then stands at
                // position 1.
                grid.Click(Cell(grid, 5, "Quantity"));
                Assert.Equal(2, grid.RowCount);
                Assert.Equal(1, grid.Row);
            }
        }

        [Fact]
        public void AfterRemoveFiltersTheFilterRowTakesWhatIsTyped()
        {
            using (Form form = new Form())
            {
                MouseGrid grid = Shown(form, Orders(), Filtering);
                grid.Click(Cell(grid, -2, "Customer"));
                Type("Bob");
                Press(Keys.Enter);
                grid.RemoveFilters();
                Assert.Equal(8, grid.RowCount);
                // The filter row keeps the focus after RemoveFilters, so this typing lands there
                // and Down applies it.
                Type("Dan");
                Press(Keys.Down);
                Assert.Equal(2, grid.RowCount);
                Paint(grid);
            }
        }

        [Fact]
        public void ClickingACardMakesItsRecordCurrent()
        {
            using (Form form = new Form())
            {
                MouseGrid grid = Shown(form, Orders(), g => g.View = Janus.Windows.GridEX.View.CardView);
                Rectangle card = grid.GetCardBounds(2);
                // A point near the card's lower right corner, still inside the card.
                grid.Click(new Point(card.Right - 10, card.Bottom - 8));
                Assert.Equal(2, grid.Row);
            }
        }

        [Fact]
        public void EnterCommitsAnEditedRecordAndUntouchedRowsRaiseNoUpdate()
        {
            DataTable table = Orders();
            using (Form form = new Form())
            {
                MouseGrid grid = Shown(form, table);
                List<string> events = new List<string>();
                grid.FirstChange += delegate { events.Add("FirstChange"); };
                grid.UpdatingRecord += delegate { events.Add("UpdatingRecord"); };
                grid.RecordUpdated += delegate { events.Add("RecordUpdated"); };
                grid.Click(Cell(grid, 1, "Customer"));
                grid.Click(Cell(grid, 2, "Quantity"));
                grid.Click(Cell(grid, 3, "Customer"));
                // Clicking from cell to cell without typing changes nothing, so no edit event
                // fires.
                Assert.Empty(events);
                Type("Zed");
                Press(Keys.Enter);
                Assert.Equal("FirstChange,UpdatingRecord,RecordUpdated", string.Join(",", events));
                // Row 3 was Dan's first order.
                Assert.Equal("Zed", table.Rows[3]["Customer"]);
                grid.Click(Cell(grid, 5, "Customer"));
                grid.Click(Cell(grid, 6, "Customer"));
                // Moving over rows that were not edited adds no events to the three from the
                // commit.
                Assert.Equal(3, events.Count);
            }
        }

        [Fact]
        public void ATopNewRowCommittedWithEnterAddsOneRecord()
        {
            DataTable table = Orders();
            using (Form form = new Form())
            {
                MouseGrid grid = Shown(form, table, g => g.AllowAddNew = InheritableBoolean.True);
                int added = 0;
                grid.RecordAdded += delegate { added++; };
                // With AllowAddNew the new row comes first, at position 0.
                grid.Click(Cell(grid, 0, "Customer"));
                Type("Eve");
                Press(Keys.Enter);
                // Moving away after Enter must not add the record a second time.
                grid.Click(Cell(grid, 3, "Customer"));
                Assert.Equal(1, added);
                // The added record is appended after the eight orders, at index 8.
                Assert.Equal(9, table.Rows.Count);
                Assert.Equal("Eve", table.Rows[8]["Customer"]);
            }
        }

        [Fact]
        public void DeleteAfterEscapeDeletesTheRecord()
        {
            DataTable table = Orders();
            using (Form form = new Form())
            {
                MouseGrid grid = Shown(form, table, g => g.AllowDelete = InheritableBoolean.True);
                int updates = 0;
                grid.UpdatingRecord += delegate { updates++; };
                grid.RecordUpdated += delegate { updates++; };
                grid.Click(Cell(grid, 3, "Customer"));
                Press(Keys.Escape);
                // After Escape, Delete removes the current record, row 3, and does not reach a
                // cell editor.
                Press(Keys.Delete);
                Assert.Equal(7, table.Rows.Count);
                Assert.Equal(7, grid.RowCount);
                // The row that became current is left untouched: no update.
                Press(Keys.Down);
                Assert.Equal(0, updates);
            }
        }

        // Red pixels of the grid as painted, inside r.
        private static int RedPixels(GridEX grid, Rectangle r)
        {
            int count = 0;
            using (Bitmap bitmap = Draw(grid))
            {
                for (int x = r.Left; x < r.Right; x++)
                    for (int y = r.Top; y < r.Bottom; y++)
                    {
                        Color c = bitmap.GetPixel(x, y);
                        // Strongly red only, so borders, grid lines and text count as nothing.
                        if (c.R > 200 && c.G < 60 && c.B < 60)
                            count++;
                    }
            }
            return count;
        }

        [Fact]
        public void AFormatConditionPaintsItsTargetColumnOnly()
        {
            using (Form form = new Form())
            {
                MouseGrid grid = Shown(form, Orders(), g =>
                {
                    GridEXFormatCondition unpaid = new GridEXFormatCondition(g.RootTable.Columns["Paid"], ConditionOperator.Equal, false);
                    unpaid.TargetColumn = g.RootTable.Columns["Customer"];
                    unpaid.FormatStyle.BackColor = Color.Red;
                    g.RootTable.FormatConditions.Add(unpaid);
                });
                // Row 1 is unpaid, row 0 paid.
                Assert.True(RedPixels(grid, grid.GetCellBounds(1, grid.RootTable.Columns["Customer"])) > 100);
                Assert.Equal(0, RedPixels(grid, grid.GetCellBounds(1, grid.RootTable.Columns["Quantity"])));
                Assert.Equal(0, RedPixels(grid, grid.GetCellBounds(0, grid.RootTable.Columns["Customer"])));
            }
        }

        [Fact]
        public void CardsSizeAfterACancelledSizing()
        {
            using (Form form = new Form())
            {
                MouseGrid grid = Shown(form, Orders(), g => g.View = Janus.Windows.GridEX.View.CardView);
                bool cancel = true;
                grid.SizingCards += delegate(object sender, SizingCardsEventArgs e) { e.Cancel = cancel; };
                // The gap after the first card column starts at CardWidth + CardSpacing (250 + 12).
                grid.Drag(new Point(268, 40), new Point(168, 40));
                // The cancelled drag leaves the default width.
                Assert.Equal(250, grid.CardWidth);
                cancel = false;
                grid.Drag(new Point(268, 40), new Point(168, 40));
                // A 100-pixel drag to the left takes 100 from the width: 250 - 100 = 150.
                Assert.Equal(150, grid.CardWidth);
            }
        }

        [Fact]
        public void ALayoutKeepsThePredefinedStylesAndLayoutsSwitchBack()
        {
            using (Form form = new Form())
            {
                MouseGrid grid = Shown(form, Orders());
                grid.HeaderFormatStyle.ForeColor = Color.Blue;
                // GetLayout takes the header colour as it is now, so the green set afterwards does
                // not reach this layout.
                GridEXLayout blue = grid.GetLayout();
                grid.Layouts.Add(blue);
                grid.HeaderFormatStyle.ForeColor = Color.Green;
                GridEXLayout green = grid.GetLayout();
                grid.Layouts.Add(green);
                grid.CurrentLayout = blue;
                // ARGB values are compared because Color equality also compares the known-colour
                // name.
                Assert.Equal(Color.Blue.ToArgb(), grid.HeaderFormatStyle.ForeColor.ToArgb());
                grid.CurrentLayout = green;
                Assert.Equal(Color.Green.ToArgb(), grid.HeaderFormatStyle.ForeColor.ToArgb());
                grid.CurrentLayout = blue;
                Assert.Equal(Color.Blue.ToArgb(), grid.HeaderFormatStyle.ForeColor.ToArgb());
            }
        }

        [Fact]
        public void FindAllSelectsEveryMatch()
        {
            using (Form form = new Form())
            {
                MouseGrid grid = Shown(form, Orders(), g => g.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection);
                // Carla is on rows 2 and 6. The first match becomes current.
                Assert.Equal(2, grid.FindAll(grid.RootTable.Columns["Customer"], ConditionOperator.Equal, "Carla"));
                Assert.Equal(2, grid.Row);
                Assert.Equal(2, grid.SelectedItems.Count);
                // The current match is edited and committed: the rows are made again and the
                // selection still reads the matches.
                Type("Cara");
                grid.UpdateData();
                Assert.Equal("Cara", grid.SelectedItems[0].GetRow().Cells["Customer"].Value);
                Assert.Equal("Carla", grid.SelectedItems[1].GetRow().Cells["Customer"].Value);
            }
        }

        [Fact]
        public void OwnerDrawHandlersAreToldTheirArea()
        {
            using (Form form = new Form())
            {
                List<GridEXOwnerDrawnArea> areas = new List<GridEXOwnerDrawnArea>();
                MouseGrid grid = Shown(form, Orders(), g =>
                {
                    g.RowHeaders = InheritableBoolean.True;
                    g.OwnerDrawnAreas = GridEXOwnerDrawnArea.RowHeaders;
                    g.DrawGridArea += delegate(object sender, DrawGridAreaEventArgs e) { areas.Add(e.OwnerDrawnArea); };
                });
                Paint(grid);
                // Requires that the handler ran at all, so the check below is not passed on an
                // empty list.
                Assert.NotEmpty(areas);
                // Only row headers were asked for, so no other area may be reported.
                Assert.All(areas, area => Assert.Equal(GridEXOwnerDrawnArea.RowHeaders, area));
            }
        }
    }
}
