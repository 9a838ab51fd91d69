using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Xunit;
using static Controls.Tests.GridData;

namespace Controls.Tests
{
    // Card view, printing and the field chooser, through the real grid.
    public class GridCardPrintTests
    {
        // No printer here, so the pages are printed on bitmaps as a preview controller would; each page
        // tells whether its header line (at the top margin) and the area below it were printed on.
        private class PageDocument : GridEXPrintDocument
        {
            /// <summary>
            /// Counts are filled in by PrintAll.
            /// </summary>
            public int Pages;
            public int PagesWithHeader;
            public int PagesWithBody;

            public void PrintAll()
            {
                // BeginPrint is raised once before the first page, as a print controller would.
                OnBeginPrint(new PrintEventArgs());
                PrintPageEventArgs args;
                do
                {
                    // Each page is 850 x 1100 with 100-pixel margins, so the printable area runs
                    // from 100 to 750 across and 100 to 1000 down.
                    using (Bitmap page = new Bitmap(850, 1100))
                    {
                        using (Graphics graphics = Graphics.FromImage(page))
                        {
                            graphics.Clear(Color.White);
                            args = new PrintPageEventArgs(graphics, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), new PageSettings());
                            OnPrintPage(args);
                        }
                        Pages++;
                        // The header band is the 15 rows from the top margin, and the body runs
                        // from 120 down to the bottom margin.
                        if (Inked(page, 100, 115))
                            PagesWithHeader++;
                        if (Inked(page, 120, 1000))
                            PagesWithBody++;
                    }
                }
                while (args.HasMorePages && Pages < 10);
            }

            /// <summary>
            /// Samples every second column inside the margins. A pixel with brightness under 0.5
            /// counts as ink; the page was cleared to white, so only printed output can darken it.
            /// </summary>
            private static bool Inked(Bitmap page, int top, int bottom)
            {
                for (int y = top; y < bottom; y++)
                    for (int x = 100; x < 750; x += 2)
                        if (page.GetPixel(x, y).GetBrightness() < 0.5f)
                            return true;
                return false;
            }
        }

        [Fact]
        public void PrintingGivesPagesWithTheHeadersOnEach()
        {
            // 100 rows need two pages, and each page repeats the column headers.
            GridEX grid = Bound(Products(100), "");
            PageDocument document = new PageDocument();
            document.GridEX = grid;
            document.PrintAll();
            Assert.Equal(2, document.Pages);
            Assert.Equal(2, document.PagesWithHeader);
            Assert.Equal(2, document.PagesWithBody);
        }

        [Fact]
        public void CardViewPrintsCards()
        {
            GridEX grid = Bound(Products(20), "");
            grid.View = Janus.Windows.GridEX.View.CardView;
            // A card is four lines (caption, three fields): ten cards to a column of the page.
            PageDocument document = new PageDocument();
            document.GridEX = grid;
            document.PrintAll();
            Assert.Equal(2, document.Pages);
            Assert.Equal(2, document.PagesWithBody);
            document = new PageDocument();
            document.GridEX = grid;
            // Twenty cards fill two columns of ten, so two columns to a page fit them on one page.
            document.CardColumnsPerPage = 2;
            document.PrintAll();
            Assert.Equal(1, document.Pages);
        }

        private static void Mouse(Control control, string method, MouseEventArgs e)
        {
            // The mouse methods are protected, so they are reached through reflection.
            control.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(control, new object[] { e });
        }

        [Fact]
        public void AHiddenColumnIsDraggedFromTheFieldChooserOntoAHeader()
        {
            GridEX grid = Bound(Products(6), "");
            grid.RootTable.Columns["Price"].Visible = false;
            using (Form form = new Form())
            {
                form.Size = new Size(500, 400);
                grid.Dock = DockStyle.Fill;
                form.Controls.Add(grid);
                form.Show();
                // The grid is painted once so HitTest sees the laid-out headers.
                Application.DoEvents();
                grid.Invalidate();
                grid.Update();
                int header = 0;
                // Finds the first y at x = 10 that is on a column header.
                while (grid.HitTest(10, header) != GridArea.ColumnHeader)
                    header++;
                GridEXFieldChooser chooser = grid.ShowFieldChooser();
                Assert.True(grid.IsFieldChooserVisible());
                ListBox list = (ListBox)chooser.Controls[0];
                Assert.Equal(new object[] { "Price" }, list.Items.Cast<object>().ToArray());
                // Pressed on the list's item, released over the grid's first header.
                Rectangle item = list.GetItemRectangle(0);
                Mouse(list, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, item.X + 2, item.Y + 2, 0));
                // The drop target comes from the real pointer position, not the event's
                // coordinates, which stay on the list item.
                Cursor.Position = grid.PointToScreen(new Point(10, header + 2));
                Mouse(list, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, item.X + 2, item.Y + 2, 0));
                Assert.True(grid.RootTable.Columns["Price"].Visible);
                Assert.Equal(0, grid.RootTable.Columns["Price"].Position);
                // Dropping onto the first header puts the column at position 0, and the list
                // empties because no hidden column is left.
                Assert.Empty(list.Items);
                grid.HideFieldChooser();
                Assert.False(grid.IsFieldChooserVisible());
            }
        }

        private class KeyGrid : GridEX
        {
            public void Key(Keys key)
            {
                OnKeyDown(new KeyEventArgs(key));
            }

            // The card edge is dragged with the real pointer: the grid reads Cursor.Position while sizing.
            public void Drag(int fromX, int toX, int y)
            {
                Cursor.Position = PointToScreen(new Point(fromX, y));
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, fromX, y, 0));
                Cursor.Position = PointToScreen(new Point(toX, y));
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, toX, y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, toX, y, 0));
            }
        }

        [Fact]
        public void DraggingACardsEdgeSizesTheCards()
        {
            KeyGrid grid = Notices.Dismissing(() => new KeyGrid());
            grid.SetDataBinding(Products(6), "");
            grid.RetrieveStructure();
            grid.View = Janus.Windows.GridEX.View.CardView;
            using (Form form = new Form())
            {
                form.Size = new Size(500, 400);
                grid.Dock = DockStyle.Fill;
                form.Controls.Add(grid);
                form.Show();
                grid.Refresh();
                Application.DoEvents();
                // The gap after the first card column starts at CardWidth + CardSpacing (250 + 12).
                grid.Drag(268, 168, 40);
                Assert.Equal(150, grid.CardWidth);
            }
        }

        [Fact]
        public void CardViewPaintsAndTheKeysMoveBetweenCards()
        {
            KeyGrid grid = Notices.Dismissing(() => new KeyGrid());
            grid.Size = new Size(400, 300);
            grid.SetDataBinding(Products(6), "");
            grid.RetrieveStructure();
            grid.View = Janus.Windows.GridEX.View.CardView;
            Paint(grid);
            // Starts at row 0, column 0.
            grid.MoveFirst();
            // Down walks the card's fields (Name, Category, Price), then goes to the next card.
            grid.Key(Keys.Down);
            Assert.Equal(1, grid.Col);
            grid.Key(Keys.Down);
            grid.Key(Keys.Down);
            Assert.Equal(1, grid.Row);
            Assert.Equal(0, grid.Col);
            grid.View = Janus.Windows.GridEX.View.SingleCard;
            Paint(grid);
            for (int i = 0; i < 3; i++)
                grid.Key(Keys.Down);
            Assert.Equal(2, grid.Row);
            // The single card shown is the current record's.
            Assert.Equal(2, grid.FirstRow);
        }
    }
}
