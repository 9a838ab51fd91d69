using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Xunit;

namespace Controls.Tests
{
    // Styles and scrolling as the user sees them: the predefined styles' colours (selection, header,
    // group rows), column sets scrolling sideways, the wheel in card view.
    public class GridStyleTests
    {
        /// <summary>
        /// Always adds Name, Category and Price, so any count below 4 gives just those three; extra
        /// "More" columns stay empty. Six rows: categories cycle every three (P0 and P3 are Fruit),
        /// and prices run 10 down to 5.
        /// </summary>
        private static DataTable Products(int columns)
        {
            DataTable table = new DataTable("Products");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Category", typeof(string));
            table.Columns.Add("Price", typeof(decimal));
            for (int c = 3; c < columns; c++)
                table.Columns.Add("More" + c, typeof(string));
            string[] categories = { "Fruit", "Vegetable", "Dairy" };
            for (int i = 0; i < 6; i++)
                table.Rows.Add("P" + i, categories[i % 3], 10m - i);
            return table;
        }

        /// <summary>
        /// Exposes the protected wheel handler so a test can send a notch without a real mouse.
        /// Negative deltas scroll down; 120 is one notch.
        /// </summary>
        private class TestGrid : GridEX
        {
            public void Wheel(int delta) { OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 10, 30, delta)); }
        }

        /// <summary>
        /// A fixed 20-pixel row height lets tests step between rows by adding 20 to a y found by
        /// hit testing.
        /// </summary>
        private static TestGrid Bound(int columns, Size size)
        {
            TestGrid grid = Notices.Dismissing(() => new TestGrid());
            grid.Size = size;
            grid.SetDataBinding(Products(columns), "");
            grid.RetrieveStructure();
            grid.RootTable.RowHeight = 20;
            return grid;
        }

        private static Bitmap Draw(GridEX grid)
        {
            Bitmap bitmap = new Bitmap(grid.Width, grid.Height);
            grid.DrawToBitmap(bitmap, new Rectangle(0, 0, grid.Width, grid.Height));
            return bitmap;
        }

        // The first y (down the middle of x) where the grid shows area.
        private static int Top(GridEX grid, int x, GridArea area)
        {
            // Drawing first brings the layout up to date, so HitTest answers for the current rows
            // and scroll position.
            Draw(grid).Dispose();
            int y = 0;
            // If the area never shows, this returns grid.Height, which lies outside any bitmap
            // drawn from the grid.
            while (y < grid.Height && grid.HitTest(x, y) != area)
                y++;
            return y;
        }

        private static int At(Bitmap bitmap, int x, int y)
        {
            return bitmap.GetPixel(x, y).ToArgb();
        }

        /// <summary>
        /// Any one matching pixel is enough, since where text pixels fall depends on the font.
        /// Colours are compared by ARGB because Color equality also compares names.
        /// </summary>
        private static bool Has(Bitmap bitmap, Rectangle area, Color color)
        {
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
                        return true;
            return false;
        }

        [Fact]
        public void SelectedRowsShowTheSelectionColoursAsFocusAndHideSelectionSay()
        {
            using Form form = new Form { ClientSize = new Size(400, 340) };
            TestGrid grid = Bound(3, new Size(400, 300));
            TextBox other = new TextBox { Top = 310 };
            form.Controls.Add(grid);
            form.Controls.Add(other);
            grid.CellSelectionMode = CellSelectionMode.EntireRow;
            form.Show();
            grid.Focus();
            // Row 0 starts at the first cell y, so adding 30 lands in the middle of row 1 (20 to
            // 40 below it).
            int row1 = Top(grid, 150, GridArea.Cell) + 30;
            grid.Row = 1;
            grid.SelectedItems.Add(1);
            Application.DoEvents();
            Assert.True(grid.ContainsFocus);
            Assert.Equal(1, grid.SelectedItems.Count);
            // Columns are 100 pixels wide by default, so x 105 to 195 stays inside Category, and
            // 16 pixels around row1 stay inside the row.
            Rectangle category = new Rectangle(105, row1 - 8, 90, 16);
            // Category is not the current cell (that one keeps the focus cell style).
            using (Bitmap bitmap = Draw(grid))
            {
                Assert.Equal(SystemColors.Highlight.ToArgb(), At(bitmap, 190, row1));
                Assert.True(Has(bitmap, category, SystemColors.HighlightText));
                // Twenty pixels up is row 0, which is not selected.
                Assert.Equal(Color.White.ToArgb(), At(bitmap, 190, row1 - 20));
            }
            // With the default HideSelection, the selection keeps its highlight after focus
            // leaves.
            other.Focus();
            Application.DoEvents();
            Assert.False(grid.ContainsFocus);
            using (Bitmap bitmap = Draw(grid))
                Assert.Equal(SystemColors.Highlight.ToArgb(), At(bitmap, 190, row1));
            grid.HideSelection = HideSelection.HighlightInactive;
            using (Bitmap bitmap = Draw(grid))
                Assert.Equal(SystemColors.Control.ToArgb(), At(bitmap, 190, row1));
            grid.HideSelection = HideSelection.HideSelection;
            using (Bitmap bitmap = Draw(grid))
                Assert.Equal(Color.White.ToArgb(), At(bitmap, 190, row1));
            // A colour the user gives the style wins over its default.
            grid.Focus();
            Application.DoEvents();
            grid.SelectedFormatStyle.BackColor = Color.Lime;
            using (Bitmap bitmap = Draw(grid))
                Assert.Equal(Color.Lime.ToArgb(), At(bitmap, 190, row1));
        }

        [Fact]
        public void GroupRowsAndCellsTakeThePredefinedColours()
        {
            using TestGrid grid = Bound(3, new Size(400, 300));
            grid.ForeColor = Color.Red;
            grid.RootTable.Groups.Add(new GridEXGroup(grid.RootTable.Columns["Category"]));
            // x 250 lies right of the caption text of the group row; 5 pixels down keeps the
            // sample inside that row.
            int groupRow = Top(grid, 250, GridArea.GroupRow) + 5;
            int cell = Top(grid, 150, GridArea.Cell) + 10;
            Assert.True(groupRow < cell);
            using (Bitmap bitmap = Draw(grid))
            {
                Assert.Equal(SystemColors.ControlLight.ToArgb(), At(bitmap, 250, groupRow));
                // Shows the grid's ForeColor reaching cell text in the Name column (x 5 to 95).
                Assert.True(Has(bitmap, new Rectangle(5, cell - 8, 90, 16), Color.Red));
            }
            grid.GroupRowFormatStyle.BackColor = Color.Yellow;
            using (Bitmap bitmap = Draw(grid))
                Assert.Equal(Color.Yellow.ToArgb(), At(bitmap, 250, groupRow));
        }

        [Fact]
        public void ColumnSetsScrollSideways()
        {
            using TestGrid grid = Bound(3, new Size(250, 300));
            GridEXTable table = grid.RootTable;
            table.CellLayoutMode = CellLayoutMode.UseColumnSets;
            GridEXColumnSet names = new GridEXColumnSet();
            GridEXColumnSet prices = new GridEXColumnSet();
            table.ColumnSets.Add(names);
            table.ColumnSets.Add(prices);
            names.Add(table.Columns["Name"], 0, 0);
            names.Add(table.Columns["Category"], 0, 1);
            prices.Add(table.Columns["Price"], 0, 0);
            table.Columns["Name"].CellStyle.BackColor = Color.Red;
            table.Columns["Category"].CellStyle.BackColor = Color.Yellow;
            // Found before scrolling, since a horizontal scroll leaves the row's y unchanged.
            int row0 = Top(grid, 50, GridArea.Cell) + 10;
            // Name and Category together are 200 wide and Price lies beyond them, wider than the
            // 250-pixel grid, so 40 is inside the scroll range.
            grid.HorizontalScrollPosition = 40;
            Assert.Equal(40, grid.HorizontalScrollPosition);
            using (Bitmap bitmap = Draw(grid))
            {
                // Name (0..100) moves to -40..60, Category (100..200) to 60..160.
                Assert.Equal(Color.Red.ToArgb(), At(bitmap, 50, row0));
                Assert.Equal(Color.Yellow.ToArgb(), At(bitmap, 70, row0));
                Assert.Equal(Color.Yellow.ToArgb(), At(bitmap, 150, row0));
            }
        }

        [Fact]
        public void TheWheelPagesTallCardsOnceAndTheCardsFollow()
        {
            using Form form = new Form { ClientSize = new Size(400, 100) };
            // Eight fields make each card taller than the 100-pixel grid, so the wheel has a whole
            // page to move.
            TestGrid grid = Bound(8, new Size(400, 100));
            grid.View = Janus.Windows.GridEX.View.CardView;
            form.Controls.Add(grid);
            form.Show();
            int caption = Top(grid, 20, GridArea.CardCaption) + 2;
            Assert.Equal(0, grid.VerticalScrollPosition);
            grid.Wheel(-120);
            // One page (less at the end), not a page and three lines more; the cards move with it.
            int page = grid.VerticalScrollPosition;
            // A page is at most the 100-pixel client height; the upper bound rules out a page plus
            // three lines.
            Assert.InRange(page, 50, 100);
            Draw(grid).Dispose();
            Assert.NotEqual(GridArea.CardCaption, grid.HitTest(20, caption));
            grid.Wheel(120);
            Assert.Equal(0, grid.VerticalScrollPosition);
            Draw(grid).Dispose();
            Assert.Equal(GridArea.CardCaption, grid.HitTest(20, caption));
            // At the end of the document a notch goes no further and throws nothing.
            grid.Wheel(-120);
            grid.Wheel(-120);
            Assert.Equal(page, grid.VerticalScrollPosition);
            // The bar's thumb moves the cards too.
            ScrollBar bar = (ScrollBar)typeof(ScrollableBase).GetField("vScrollBar", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(grid);
            // Setting Value raises no Scroll event; calling OnScroll stands in for dragging the
            // thumb to 20.
            typeof(ScrollBar).GetMethod("OnScroll", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(bar, new object[] { new ScrollEventArgs(ScrollEventType.ThumbTrack, bar.Value, 20) });
            Assert.Equal(20, grid.VerticalScrollPosition);
            Assert.Equal(20, bar.Value);
            // In single card view the wheel steps the card by lines, and the card follows the bar.
            grid.View = Janus.Windows.GridEX.View.SingleCard;
            Draw(grid).Dispose();
            grid.Wheel(-120);
            Assert.True(grid.VerticalScrollPosition > 0);
            // The bar and the grid's position must stay equal after a wheel step in single card
            // view.
            Assert.Equal(bar.Value, grid.VerticalScrollPosition);
        }
    }
}
