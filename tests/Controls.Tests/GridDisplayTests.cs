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
    // Display, removing columns, group totals and incremental search.
    public class GridDisplayTests
    {
        /// <summary>
        /// Every pixel position below rests on rows exactly 20 pixels high.
        /// </summary>
        private static GridEX Bound(DataTable table)
        {
            GridEX grid = GridData.Bound(table, "");
            grid.RootTable.RowHeight = 20;
            return grid;
        }

        // The middle of row `row` (rows are 20 pixels high).
        private static int RowMiddle(GridEX grid, int row)
        {
            // Drawing once lays the grid out, so that HitTest has rows to find.
            Draw(grid).Dispose();
            int y = 0;
            // This scans down the middle column for the first cell pixel, which is the top of row
            // 0. If that pixel is at y=25, row 1's middle is 25 + 20 + 10 = 55.
            while (y < grid.Height && grid.HitTest(grid.Width / 2, y) != GridArea.Cell)
                y++;
            return y + 20 * row + 10;
        }

        private static bool Has(Bitmap bitmap, Rectangle area, Func<Color, bool> test)
        {
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    if (test(bitmap.GetPixel(x, y)))
                        return true;
            return false;
        }

        // The right edge of the text drawn in area (pixels far from white).
        private static int InkRight(Bitmap bitmap, Rectangle area)
        {
            // Returns -1 when nothing in the area is darker than brightness 0.6.
            int right = -1;
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    if (bitmap.GetPixel(x, y).GetBrightness() < 0.6f)
                        right = x;
            return right;
        }

        [Fact]
        public void CellsPaintWithTheirStylesAndAlternatingColours()
        {
            using GridEX grid = Bound(Products());
            grid.RootTable.RowFormatStyle = new GridEXFormatStyle { ForeColor = Color.Blue };
            grid.AlternatingColors = true;
            grid.RootTable.AlternatingRowFormatStyle = new GridEXFormatStyle { BackColor = Color.Yellow };
            grid.RootTable.Columns["Name"].CellStyle.BackColor = Color.Red;
            int row0 = RowMiddle(grid, 0), row1 = RowMiddle(grid, 1);
            int plainRight;
            using (Bitmap bitmap = Draw(grid))
            {
                // Name's own CellStyle red wins over the alternating colour on both rows. Category
                // at x=190 shows white on row 0 and yellow on row 1.
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(80, row0).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(80, row1).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(190, row0).ToArgb());
                Assert.Equal(Color.Yellow.ToArgb(), bitmap.GetPixel(190, row1).ToArgb());
                // The row style's blue fore colour shows as text ink in Category.
                Assert.True(Has(bitmap, new Rectangle(100, row0 - 8, 90, 16), c => c.B > 200 && c.R < 60 && c.G < 60));
                // Starting at 101 keeps the column's left border out of the ink scan.
                plainRight = InkRight(bitmap, new Rectangle(101, row0 - 8, 95, 16));
            }
            // A 14-point bold font must push the text's right edge more than 5 pixels past the
            // plain one.
            grid.RootTable.Columns["Category"].CellStyle.Font = new Font(grid.Font.FontFamily, 14, FontStyle.Bold);
            using (Bitmap bitmap = Draw(grid))
                Assert.True(InkRight(bitmap, new Rectangle(101, row0 - 8, 95, 16)) > plainRight + 5);
        }
    
        [Fact]
        public void GridLinesAndRowHeadersPaint()
        {
            using GridEX grid = Bound(Products());
            grid.GridLineColor = Color.Lime;
            grid.GridLines = Janus.Windows.GridEX.GridLines.Both;
            grid.RowHeaders = InheritableBoolean.True;
            int row0 = RowMiddle(grid, 0);
            Rectangle rows = new Rectangle(0, row0 - 10, 380, 100);
            using (Bitmap bitmap = Draw(grid))
            {
                // x=8 lies in the row header, which paints in the control colour.
                Assert.Equal(SystemColors.Control.ToArgb(), bitmap.GetPixel(8, row0).ToArgb());
                // A one-pixel-wide strip that crosses row 0 finds the vertical line. The strip at
                // row0 + 9 is row 0's last pixel row, where the horizontal line lies.
                Assert.True(Has(bitmap, new Rectangle(115, row0 - 8, 1, 16), c => c.ToArgb() == Color.Lime.ToArgb()));
                Assert.True(Has(bitmap, new Rectangle(30, row0 + 9, 60, 1), c => c.ToArgb() == Color.Lime.ToArgb()));
            }
            // With GridLines None, no lime pixel may appear anywhere over the rows.
            grid.GridLines = Janus.Windows.GridEX.GridLines.None;
            using (Bitmap bitmap = Draw(grid))
                Assert.False(Has(bitmap, rows, c => c.ToArgb() == Color.Lime.ToArgb()));
        }
    
        [Fact]
        public void FrozenColumnsStayWhileTheGridScrollsSideways()
        {
            using GridEX grid = Bound(Products());
            grid.Width = 250;
            grid.FrozenColumns = 1;
            grid.RootTable.Columns["Name"].CellStyle.BackColor = Color.Red;
            grid.RootTable.Columns["Category"].CellStyle.BackColor = Color.Yellow;
            int row0 = RowMiddle(grid, 0);
            grid.HorizontalScrollPosition = 40;
            // The scroll position of 40 is kept, not clamped.
            Assert.Equal(40, grid.HorizontalScrollPosition);
            using (Bitmap bitmap = Draw(grid))
            {
                // Name stays at 0..100 over Category (100..200 less the 40 scrolled), which shows from 100 to 160.
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(90, row0).ToArgb());
                Assert.Equal(Color.Yellow.ToArgb(), bitmap.GetPixel(130, row0).ToArgb());
                // Category ends at 160 here, so 170 is past it.
                Assert.NotEqual(Color.Yellow.ToArgb(), bitmap.GetPixel(170, row0).ToArgb());
            }
            grid.FrozenColumns = 0;
            using (Bitmap bitmap = Draw(grid))
                Assert.Equal(Color.Yellow.ToArgb(), bitmap.GetPixel(150, row0).ToArgb());
        }

        [Fact]
        public void CellsShowTheirImages()
        {
            DataTable table = Products();
            // The Photo bytes are PNG. Only row 0 gets them, so row 1's Photo is empty.
            table.Columns.Add("Photo", typeof(byte[]));
            Bitmap blue = new Bitmap(12, 12);
            using (Graphics g = Graphics.FromImage(blue))
                g.Clear(Color.Blue);
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                blue.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                table.Rows[0]["Photo"] = stream.ToArray();
            }
            using GridEX grid = Bound(table);
            Bitmap magenta = new Bitmap(12, 12);
            using (Graphics g = Graphics.FromImage(magenta))
                g.Clear(Color.Magenta);
            // This magenta image is index 0 of the image list, and Category shows it through
            // ImageIndex 0.
            grid.InternalImageList.Images.Add(magenta);
            grid.RootTable.Columns["Name"].ColumnType = ColumnType.ImageAndText;
            grid.RootTable.Columns["Name"].Image = blue;
            grid.RootTable.Columns["Category"].ColumnType = ColumnType.Image;
            grid.RootTable.Columns["Category"].ImageIndex = 0;
            grid.RootTable.Columns["Photo"].ColumnType = ColumnType.BoundImage;
            int row0 = RowMiddle(grid, 0), row1 = RowMiddle(grid, 1);
            using (Bitmap bitmap = Draw(grid))
            {
                Func<Color, bool> isBlue = c => c.ToArgb() == Color.Blue.ToArgb();
                Assert.True(Has(bitmap, new Rectangle(0, row0 - 5, 30, 10), isBlue));
                Assert.True(Has(bitmap, new Rectangle(100, row0 - 5, 30, 10), c => c.ToArgb() == Color.Magenta.ToArgb()));
                Assert.True(Has(bitmap, new Rectangle(300, row0 - 5, 30, 10), isBlue));
                // Row 1 has no photo bytes, so its Photo cell has no blue.
                Assert.False(Has(bitmap, new Rectangle(300, row1 - 5, 99, 10), isBlue));
            }
        }
    
        [Fact]
        public void DraggingAHeaderOutRemovesTheColumnWhereAllowed()
        {
            MouseGrid grid = Notices.Dismissing(() => new MouseGrid());
            grid.SetDataBinding(Products(), "");
            grid.RetrieveStructure();
            grid.RootTable.RowHeight = 20;
            using Form form = new Form { ClientSize = new Size(400, 300) };
            grid.Bounds = new Rectangle(0, 0, 400, 300);
            form.Controls.Add(grid);
            form.Show();
            List<string> events = new List<string>();
            grid.ColumnVisibleChanging += delegate(object s, ColumnActionCancelEventArgs e) { events.Add("Changing " + e.Column.Key); e.Cancel = e.Column.Key == "Name"; };
            grid.ColumnVisibleChanged += delegate(object s, ColumnActionEventArgs e) { events.Add("Changed " + e.Column.Key); };
            // RowMiddle(grid, 0) - 20 is one row height above row 0, which is in the column
            // header. There, x=50, 150 and 250 hit Name, Category and Price.
            int header = RowMiddle(grid, 0) - 20;
            // Before AllowRemoveColumns, dragging a header out leaves the column visible and
            // raises no event.
            grid.Drag(new Point(150, header), new Point(150, 250));
            Assert.True(grid.RootTable.Columns["Category"].Visible);
            grid.AllowRemoveColumns = InheritableBoolean.True;
            grid.RootTable.Columns["Price"].AllowDrag = false;
            // Price cannot be dragged, so this drag raises nothing either.
            grid.Drag(new Point(250, header), new Point(250, 250));
            Assert.Empty(events);
            grid.Drag(new Point(150, header), new Point(150, 250));
            Assert.False(grid.RootTable.Columns["Category"].Visible);
            // The handler cancels Name's change. Changing fires without Changed, and Name stays
            // visible.
            grid.Drag(new Point(50, header), new Point(50, 250));
            Assert.True(grid.RootTable.Columns["Name"].Visible);
            Assert.Equal(new[] { "Changing Category", "Changed Category", "Changing Name" }, events);
        }

        [Fact]
        public void GroupTotalsComputeEachAggregatePerGroup()
        {
            using GridEX grid = Bound(Products());
            GridEXColumn price = grid.RootTable.Columns["Price"];
            grid.RootTable.Groups.Add(new GridEXGroup(grid.RootTable.Columns["Category"]));
            // Three category groups over six products: 3 headers plus 6 rows make 9. Footers add 3
            // more, making 12.
            Assert.Equal(9, grid.RowCount);
            grid.RootTable.GroupTotals = GroupTotals.Always;
            Assert.Equal(12, grid.RowCount);
            // Rows 4 to 7: the Fruit group (P0 at 10, P3 at 7) and its total row.
            object[,] expected = { { AggregateFunction.Count, 2.0 }, { AggregateFunction.Sum, 17.0 }, { AggregateFunction.Average, 8.5 },
                { AggregateFunction.Min, 7.0 }, { AggregateFunction.Max, 10.0 }, { AggregateFunction.ValueCount, 2.0 }, { AggregateFunction.StdDeviation, Math.Sqrt(4.5) } };
            // Fruit holds 10 and 7. The sum is 17 and the mean 8.5. Each deviation is 1.5, so
            // (2.25 + 2.25) / (2 - 1) = 4.5, and the standard deviation is √4.5 (the sample form).
            for (int i = 0; i < expected.GetLength(0); i++)
            {
                AggregateFunction function = (AggregateFunction)expected[i, 0];
                price.AggregateFunction = function;
                GridEXRow total = grid.GetRow(7);
                Assert.Equal(RowType.GroupFooter, total.RowType);
                // Values are compared to 6 decimal places.
                Assert.Equal((double)expected[i, 1], Convert.ToDouble(total.Cells["Price"].Value), 6);
                // Row 4 is the Fruit group header, and its subtotal must agree with the footer.
                Assert.Equal((double)expected[i, 1], Convert.ToDouble(grid.GetRow(4).GetSubTotal(price, function)), 6);
            }
            // The total row paints its total (17 under Price).
            using (Bitmap bitmap = Draw(grid))
            {
                int y = 0;
                // x=250 lies in Price. The scan finds the first group total row.
                while (y < grid.Height && grid.HitTest(250, y) != GridArea.GroupTotalRow)
                    y++;
                Assert.True(InkRight(bitmap, new Rectangle(201, y + 2, 97, 10)) > 0);
            }
            GridEXGroupHeaderTotal headerTotal = new GridEXGroupHeaderTotal { Column = price, AggregateFunction = AggregateFunction.Max, TotalPrefix = "(", TotalSuffix = ")" };
            grid.RootTable.GroupHeaderTotals.Add(headerTotal);
            // Adding the header total to the collection sets its Table.
            Assert.Same(grid.RootTable, headerTotal.Table);
            // The Max of Fruit, 10, is shown inside the prefix and suffix.
            Assert.Contains("(10)", grid.GetRow(4).GroupCaption);
            // The grid's setting serves a table left at Default; ExpandedGroup leaves collapsed groups without totals.
            grid.RootTable.GroupTotals = GroupTotals.Default;
            grid.GroupTotals = GroupTotals.Always;
            grid.CollapseGroups();
            // All collapsed with totals Always: 3 headers and 3 footers make 6.
            Assert.Equal(6, grid.RowCount);
            grid.GroupTotals = GroupTotals.ExpandedGroup;
            // ExpandedGroup drops the footers of collapsed groups, leaving the 3 headers.
            Assert.Equal(3, grid.RowCount);
        }
    
        [Fact]
        public void TypingSearchesTheSortColumnIncrementally()
        {
            using Form form = new Form();
            GridEX grid = Notices.Dismissing(() => new GridEX());
            form.Controls.Add(grid);
            grid.SetDataBinding(Products(), "");
            grid.RetrieveStructure();
            grid.IncrementalSearchMode = IncrementalSearchMode.FirstCharacter;
            // Without a SearchColumn the grid searches the column of its first sort key:
            // Dairy P2, Dairy P5, Fruit P0, Fruit P3, Vegetable P1, Vegetable P4.
            grid.RootTable.SortKeys.Add(new GridEXSortKey(grid.RootTable.Columns["Category"], Janus.Windows.GridEX.SortOrder.Ascending));
            grid.MoveFirst();
            TypeInto(grid, "V");
            // "V" finds the first Vegetable at 4.
            Assert.Equal(4, grid.Row);
            TypeInto(grid, "F");
            Assert.Equal(2, grid.Row);
            TypeInto(grid, "F");
            // Repeating "F" moves to the next match after the current row, then wraps back to the
            // first.
            Assert.Equal(3, grid.Row);
            TypeInto(grid, "F");
            Assert.Equal(2, grid.Row);
            // With no match for "X", the current row stays.
            TypeInto(grid, "X");
            Assert.Equal(2, grid.Row);
        }
    }
}
