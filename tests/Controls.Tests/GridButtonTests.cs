using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Xunit;
using static Controls.Tests.GridData;

namespace Controls.Tests
{
    // Editing as the user sees it: a cell shows its buttons (the drop-down arrow, the
    // spinner, the column's button) and a click on them acts.
    public class GridButtonTests
    {
        // Whether a button lies in the right of the cell: a column of its dark edge over most of the
        // cell's height (no letter is as tall, and the grid lines are dotted).
        private static bool HasButton(Bitmap shot, Rectangle cell)
        {
            for (int x = cell.Right - 20; x < cell.Right; x++)
            {
                int y = cell.Top + 3;
                while (y < cell.Bottom - 3 && shot.GetPixel(x, y).GetBrightness() < 0.6f)
                    y++;
                if (y == cell.Bottom - 3)
                    return true;
            }
            return false;
        }

        private static Point ButtonOf(Rectangle cell)
        {
            return new Point(cell.Right - 8, cell.Top + cell.Height / 2);
        }

        [Theory]
        [InlineData("Status")]
        [InlineData("Date")]
        public void TheCurrentCellShowsItsDropDownArrowWhichOpensTheDropDown(string column)
        {
            using (Form form = new Form())
            {
                MouseGrid grid = Shown(form, Orders(), column);
                GridEXColumn dropDown = grid.RootTable.Columns[column];
                using (Bitmap shot = Draw(grid))
                {
                    Assert.True(HasButton(shot, grid.GetCellBounds(0, dropDown)));
                    // EditButtonDisplayMode is CurrentCell: the next row's cell shows none.
                    Assert.False(HasButton(shot, grid.GetCellBounds(1, dropDown)));
                }
                grid.EditMode = EditMode.EditOn;
                Assert.False(grid.CurrentCellDroppedDown);
                grid.Click(ButtonOf(grid.GetCellBounds(0, dropDown)));
                Assert.True(grid.CurrentCellDroppedDown);
                grid.Click(ButtonOf(grid.GetCellBounds(0, dropDown)));
                Assert.False(grid.CurrentCellDroppedDown);
            }
        }

        [Fact]
        public void TheCalendarOpenedByTheArrowHighlightsTheSelectedDay()
        {
            using (Form form = new Form())
            {
                MouseGrid grid = Shown(form, Orders(), "Date");
                grid.EditMode = EditMode.EditOn;
                grid.Click(ButtonOf(grid.GetCellBounds(0, grid.RootTable.Columns["Date"])));
                Control drop = DropDown(form.ActiveControl);
                int highlighted = 0;
                using (Bitmap shot = Screen(drop.RectangleToScreen(drop.ClientRectangle)))
                {
                    for (int x = 0; x < shot.Width; x++)
                        for (int y = 0; y < shot.Height; y++)
                            if (shot.GetPixel(x, y).ToArgb() == SystemColors.Highlight.ToArgb())
                                highlighted++;
                }
                // The selected day (and only a day's cell) is filled with the highlight.
                Assert.InRange(highlighted, 50, 800);
                grid.Click(ButtonOf(grid.GetCellBounds(0, grid.RootTable.Columns["Date"])));

                // In a small font two months fit side by side: the second is painted too, not left as bare background.
                grid.EditMode = EditMode.EditOff;
                grid.Font = new Font(grid.Font.FontFamily, 4f);
                grid.EditMode = EditMode.EditOn;
                grid.Click(ButtonOf(grid.GetCellBounds(0, grid.RootTable.Columns["Date"])));
                drop = DropDown(form.ActiveControl);
                int painted = 0;
                using (Bitmap shot = Screen(drop.RectangleToScreen(drop.ClientRectangle)))
                {
                    Color background = shot.GetPixel(shot.Width - 4, shot.Height - 4);
                    for (int x = shot.Width / 2 + 4; x < shot.Width - 4; x++)
                        for (int y = 4; y < shot.Height - 4; y++)
                            if (shot.GetPixel(x, y) != background)
                                painted++;
                }
                Assert.True(painted > 500, painted.ToString());
                grid.Click(ButtonOf(grid.GetCellBounds(0, grid.RootTable.Columns["Date"])));
            }
        }

        [Fact]
        public void TheArrowsOfAnUpDownCellsSpinnerChangeItsValue()
        {
            DataTable table = Orders();
            using (Form form = new Form())
            {
                MouseGrid grid = Shown(form, table, "Quantity");
                grid.RootTable.Columns["Quantity"].TextAlignment = TextAlignment.Near; // the number keeps clear of the area looked at below
                Rectangle cell = grid.GetCellBounds(0, grid.RootTable.Columns["Quantity"]);
                Point up = new Point(cell.Right - 8, cell.Top + 4), down = new Point(cell.Right - 8, cell.Bottom - 5);
                grid.Click(up);
                grid.Click(up);
                grid.Click(down);
                // The editor over the rest of the cell shows no spinner of its own.
                using (Bitmap shot = Screen(grid.RectangleToScreen(grid.ClientRectangle)))
                {
                    Assert.True(HasButton(shot, cell));
                    int edges = 0; // the edges and arrows of a spinner left of the cell's
                    for (int x = cell.Right - 40; x < cell.Right - 19; x++)
                        for (int y = cell.Top + 1; y < cell.Bottom - 2; y++) // inside the current cell's focus frame
                            if (shot.GetPixel(x, y).GetBrightness() < 0.7f)
                                edges++;
                    Assert.Equal(0, edges);
                }
                Assert.True(grid.UpdateData());
                Assert.Equal(4, table.Rows[0]["Quantity"]);
            }
        }

        [Theory]
        [InlineData(ButtonStyle.Ellipsis)]
        [InlineData(ButtonStyle.ButtonCell)]
        public void AColumnsButtonShowsOnEveryRowAndAClickRaisesColumnButtonClick(ButtonStyle style)
        {
            using (Form form = new Form())
            {
                MouseGrid grid = Shown(form, Orders(), "Status");
                GridEXColumn customer = grid.RootTable.Columns["Customer"];
                customer.ButtonStyle = style;
                string clicked = "";
                grid.ColumnButtonClick += delegate(object sender, ColumnActionEventArgs e) { clicked += e.Column.Key; };
                Rectangle cell;
                using (Bitmap shot = Draw(grid))
                {
                    // ButtonDisplayMode is Always: a row that is not current shows it too.
                    cell = grid.GetCellBounds(2, customer);
                    Assert.True(HasButton(shot, cell));
                }
                grid.Click(ButtonOf(cell));
                Assert.Equal("Customer", clicked);
                Assert.Equal(2, grid.Row);
                // A click on the cell beside the button raises nothing.
                grid.Click(new Point(grid.GetCellBounds(2, grid.RootTable.Columns["Date"]).Left + 5, cell.Top + 3));
                Assert.Equal("Customer", clicked);
            }
        }
    }
}
