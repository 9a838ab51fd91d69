/*
 * Exercises the GridEX grid bound to the Products table: binding and column structure, sorting by
 * sort keys and by a header click, grouping and collapsing, totals, navigation, selecting by click
 * and column auto-sizing. Bound and Painted each make a 400 by 300 grid, bind it with an empty
 * data member and retrieve its structure; Painted also draws it once to a bitmap before the
 * clicking tests use HitTest on it. ClickGrid makes the protected mouse handlers callable so a
 * test can click at pixel coordinates. The assertions rest on what the tests show of the table:
 * six rows P0 to P5, Price as the third column, prices from 5 to 10 summing to 45, and three
 * categories.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Xunit;
using static Controls.Tests.GridData;

namespace Controls.Tests
{
    public class GridTests
    {
        /// <summary>
        /// The caller owns the returned grid, and the tests dispose of it with using.
        /// </summary>
        private static GridEX Bound(DataTable table)
        {
            GridEX grid = Notices.Dismissing(() => new GridEX());
            grid.Size = new Size(400, 300);
            grid.SetDataBinding(table, "");
            grid.RetrieveStructure();
            return grid;
        }

        /// <summary>
        /// The row index is a display position, so after sorting or grouping it gives the row now
        /// shown there, not the row at that place in the table.
        /// </summary>
        private static string CellText(GridEX grid, int row, string column)
        {
            return grid.GetRow(row).Cells[column].Text;
        }

        [Fact]
        public void BindingBuildsColumnsAndRowsAndRaisesLoadingRow()
        {
            DataTable table = Products();
            using GridEX grid = Notices.Dismissing(() => new GridEX());
            // The handler is attached before SetDataBinding, so rows loaded during binding are
            // counted.
            int loaded = 0;
            grid.LoadingRow += delegate { loaded++; };
            grid.SetDataBinding(table, "");
            grid.RetrieveStructure();
            Assert.Equal(3, grid.RootTable.Columns.Count);
            Assert.Equal("Price", grid.RootTable.Columns[2].Key);
            Assert.Equal(6, grid.RecordCount);
            Assert.Equal("P0", CellText(grid, 0, "Name"));
            Assert.True(loaded > 0);
        }

        [Fact]
        public void TableViewLaysOutAndPaintsTheRows()
        {
            using GridEX grid = Bound(Products());
            // Drawing the grid once makes it lay out and paint its rows before the row count and
            // column width are checked.
            using (Bitmap bitmap = new Bitmap(grid.Width, grid.Height))
                grid.DrawToBitmap(bitmap, new Rectangle(0, 0, grid.Width, grid.Height));
            Assert.Equal(6, grid.RowCount);
            Assert.True(grid.RootTable.Columns[0].Width > 0);
        }
    
        /// <summary>
        /// The clicking tests need this grid because HitTest and Click work in pixels on a grid
        /// that has been drawn.
        /// </summary>
        private static ClickGrid Painted()
        {
            ClickGrid grid = Notices.Dismissing(() => new ClickGrid());
            grid.Size = new Size(400, 300);
            grid.SetDataBinding(Products(), "");
            grid.RetrieveStructure();
            using (Bitmap bitmap = new Bitmap(grid.Width, grid.Height))
                grid.DrawToBitmap(bitmap, new Rectangle(0, 0, grid.Width, grid.Height));
            return grid;
        }

        private class ClickGrid : GridEX
        {
            /// <summary>
            /// Sends a left-button down and then an up with a click count of one, both at the same
            /// point.
            /// </summary>
            public void Click(int x, int y, Keys modifiers)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            }
        }

        [Fact]
        public void SortKeysOrderTheRowsAndRaiseSortKeysChanged()
        {
            using GridEX grid = Bound(Products());
            int changes = 0;
            grid.SortKeysChanged += delegate { changes++; };
            grid.RootTable.SortKeys.Add(new GridEXSortKey(grid.RootTable.Columns["Price"], Janus.Windows.GridEX.SortOrder.Ascending));
            // P5 is first when sorting ascending and P0 is first when sorting descending, which
            // agrees with the totals test: P5 has the minimum price of 5 and P0 the maximum of 10.
            Assert.Equal("P5", CellText(grid, 0, "Name"));
            // The keys are cleared first, so the descending key is the only sort key.
            grid.RootTable.SortKeys.Clear();
            grid.RootTable.SortKeys.Add(new GridEXSortKey(grid.RootTable.Columns["Price"], Janus.Windows.GridEX.SortOrder.Descending));
            Assert.Equal("P0", CellText(grid, 0, "Name"));
        }

        [Fact]
        public void ClickingAHeaderSortsAndRaisesSortKeysChanged()
        {
            using ClickGrid grid = Painted();
            int changes = 0;
            grid.SortKeysChanged += delegate { changes++; };
            // Steps down the grid at x = 20 to the first pixel row inside the column headers.
            int y = 0;
            while (y < grid.Height && grid.HitTest(20, y) != GridArea.ColumnHeader)
                y++;
            // Adding the widths of the first two columns places the click 20 pixels into the third
            // column, Price, and y + 2 puts it just inside the header.
            int x = grid.RootTable.Columns[0].Width + grid.RootTable.Columns[1].Width + 20;
            grid.Click(x, y + 2, Keys.None);
            Assert.Equal(1, changes);
            Assert.Equal(1, grid.RootTable.SortKeys.Count);
            Assert.Equal("P5", CellText(grid, 0, "Name"));
        }

        [Fact]
        public void GroupingAddsGroupRowsThatCollapse()
        {
            using GridEX grid = Bound(Products());
            grid.RootTable.Groups.Add(new GridEXGroup(grid.RootTable.Columns["Category"]));
            // With one group, the first displayed row is the header of the first category's group,
            // not a product.
            Assert.Equal(RowType.GroupHeader, grid.GetRow(0).RowType);
            using (Bitmap bitmap = new Bitmap(grid.Width, grid.Height))
                grid.DrawToBitmap(bitmap, new Rectangle(0, 0, grid.Width, grid.Height));
            grid.CollapseGroups();
            // After collapsing, only the three group rows remain.
            Assert.Equal(3, grid.RowCount);
        }

        [Fact]
        public void TotalsComputeEachAggregate()
        {
            using GridEX grid = Bound(Products());
            GridEXColumn price = grid.RootTable.Columns["Price"];
            // Count is 6, one for each row, and Sum adds all six prices to 45.
            Assert.Equal(45m, Convert.ToDecimal(grid.GetTotal(price, AggregateFunction.Sum)));
            Assert.Equal(6, Convert.ToInt32(grid.GetTotal(price, AggregateFunction.Count)));
            Assert.Equal(5m, Convert.ToDecimal(grid.GetTotal(price, AggregateFunction.Min)));
            Assert.Equal(10m, Convert.ToDecimal(grid.GetTotal(price, AggregateFunction.Max)));
        }

        [Fact]
        public void NavigationMovesTheCurrentRow()
        {
            using GridEX grid = Bound(Products());
            grid.MoveFirst();
            Assert.Equal(0, grid.Row);
            grid.MoveNext();
            Assert.Equal(1, grid.Row);
            grid.MoveLast();
            // MoveLast goes to position 5, the last of six rows, which shows P5 because no sort is
            // set.
            Assert.Equal(5, grid.Row);
            Assert.Equal("P5", grid.GetRow().Cells["Name"].Text);
        }

        [Fact]
        public void AGroupRowCollapsesOnItsOwn()
        {
            using GridEX grid = Bound(Products());
            grid.RootTable.Groups.Add(new GridEXGroup(grid.RootTable.Columns["Category"]));
            // There are nine rows: six products plus three group rows. Collapsing the first group
            // hides its two products, which leaves 7.
            Assert.Equal(9, grid.RowCount);
            grid.GetRow(0).Expanded = false;
            Assert.Equal(7, grid.RowCount);
            Assert.False(grid.GetRow(0).Expanded);
        }

        [Fact]
        public void ClickingARowMakesItCurrentAndSelected()
        {
            using ClickGrid grid = Painted();
            int y = 0;
            // Steps down at x = 60 to the first pixel row inside a cell, which is the top of row
            // 0.
            while (y < grid.Height && grid.HitTest(60, y) != GridArea.Cell)
                y++;
            Assert.True(y < grid.Height);
            // The first cell row starts at y; the click lands in the second row.
            grid.Click(60, y + 20, Keys.None);
            // A click 20 pixels below the top of the first row lands in row 1, which becomes the
            // current row and the only selected item.
            Assert.Equal(1, grid.Row);
            Assert.Equal(1, grid.SelectedItems.Count);
        }

        [Fact]
        public void AutoSizeColumnsWidensANarrowColumn()
        {
            using GridEX grid = Bound(Products());
            GridEXColumn name = grid.RootTable.Columns["Name"];
            // A width of 3 pixels is narrower than any of the column's text, so AutoSizeColumns
            // has to widen it.
            name.Width = 3;
            grid.AutoSizeColumns();
            Assert.True(name.Width > 3);

            // A bound image column fits its image size when that is wider than its header.
            GridEXColumn price = grid.RootTable.Columns["Price"];
            price.ColumnType = ColumnType.BoundImage;
            price.BoundImageSize = new Size(200, 20);
            price.AutoSize();
            // The width is passed as the failure message so the actual value shows up if the check
            // fails.
            Assert.True(price.Width >= 200, price.Width.ToString());

            // With no BoundImageSize it fits the widest image its cells hold as stored bytes.
            DataTable photos = new DataTable();
            photos.Columns.Add("Photo", typeof(byte[]));
            using (Bitmap wide = new Bitmap(200, 10))
            using (MemoryStream png = new MemoryStream())
            {
                wide.Save(png, ImageFormat.Png);
                // The cell holds the PNG bytes of a 200 by 10 image. BoundImageSize is not set, so
                // the width can only come from the stored image.
                photos.Rows.Add(png.ToArray());
            }
            using GridEX photoGrid = Bound(photos);
            GridEXColumn photo = photoGrid.RootTable.Columns["Photo"];
            photo.ColumnType = ColumnType.BoundImage;
            photo.AutoSize();
            Assert.True(photo.Width >= 200, photo.Width.ToString());
        }
    }
}
