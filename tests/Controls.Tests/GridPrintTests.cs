using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Xunit;
using static Controls.Tests.GridData;

namespace Controls.Tests
{
    // The grid printed through its print document, on the pages a print preview makes.
    public class GridPrintTests
    {
        // The pages as a print preview makes them, each drawn on a bitmap a pixel to a hundredth of an inch.
        private static Bitmap[] Pages(GridEXPrintDocument document)
        {
            PreviewPrintController controller = new PreviewPrintController();
            document.PrintController = controller;
            document.Print();
            return controller.GetPreviewPageInfo().Select(info =>
            {
                Bitmap page = new Bitmap(info.PhysicalSize.Width, info.PhysicalSize.Height);
                using (Graphics graphics = Graphics.FromImage(page))
                {
                    graphics.Clear(Color.White);
                    graphics.DrawImage(info.Image, 0, 0, page.Width, page.Height);
                }
                return page;
            }).ToArray();
        }

        // The lines drawn across the whole of x .. x + width on a page: the headers' lower edges and the rows' grid lines.
        private static int Lines(Bitmap page, int x, int width)
        {
            int lines = 0;
            bool previous = false;
            for (int y = 0; y < page.Height; y++)
            {
                bool line = true;
                for (int i = x; i < x + width && line; i++)
                    line = page.GetPixel(i, y).GetBrightness() < 0.75f;
                if (line && !previous)
                    lines++;
                previous = line;
            }
            return lines;
        }

        // The bands down the page at x in the shade of the headers and group rows (lighter than the grid lines, not white).
        private static int ShadedBands(Bitmap page, int x)
        {
            int bands = 0;
            bool previous = false;
            for (int y = 0; y < page.Height; y++)
            {
                float brightness = page.GetPixel(x, y).GetBrightness();
                bool shaded = brightness > 0.8f && brightness < 0.99f;
                if (shaded && !previous)
                    bands++;
                previous = shaded;
            }
            return bands;
        }

        private static bool HasRed(Bitmap page)
        {
            for (int y = 0; y < page.Height; y += 2)
                for (int x = 0; x < page.Width; x += 2)
                    if (page.GetPixel(x, y).ToArgb() == Color.Red.ToArgb())
                        return true;
            return false;
        }

        private static GridEXPrintDocument Document(GridEX grid)
        {
            GridEXPrintDocument document = new GridEXPrintDocument();
            document.GridEX = grid;
            return document;
        }

        private static void MarkRed(GridEX grid, string name)
        {
            GridEXFormatCondition condition = new GridEXFormatCondition(grid.RootTable.Columns["Name"], ConditionOperator.Equal, name);
            condition.FormatStyle.BackColor = Color.Red;
            grid.RootTable.FormatConditions.Add(condition);
        }

        [Fact]
        public void TablePagesPrintTheGroupsInTheirStylesWithTheColumnsThatPrint()
        {
            GridEX grid = Bound(Products(60), "");
            grid.RootTable.Groups.Add(new GridEXGroup(grid.RootTable.Columns["Category"]));
            MarkRed(grid, "P3");
            grid.RootTable.Columns["Price"].Visible = false;
            grid.RootTable.Columns["Price"].PrintMode = ColumnPrintMode.PrintAlways;
            GridEXPrintDocument document = Document(grid);
            Bitmap[] pages = Pages(document);
            Assert.Equal(2, pages.Length);
            // Down the hidden third column: the headers and the three group rows on the first page, the headers on the second.
            int x = document.DefaultPageSettings.Margins.Left + 210;
            Assert.Equal(new[] { 4, 1 }, pages.Select(page => ShadedBands(page, x)).ToArray());
            Assert.True(HasRed(pages[0]));
        }

        [Fact]
        public void WhileADocumentPrintsTheGridTakesItsColourSettings()
        {
            GridEX grid = Bound(Products(), "");
            MarkRed(grid, "P3");
            GridEXPrintDocument document = Document(grid);
            // Within the third column's header.
            Point header = new Point(document.DefaultPageSettings.Margins.Left + 210, document.DefaultPageSettings.Margins.Top + 8);
            Assert.Equal(SystemColors.Control.ToArgb(), Pages(document)[0].GetPixel(header.X, header.Y).ToArgb());
            // The headers' system colour prints as paper.
            document.TranslateSystemColors = true;
            Assert.Equal(Color.White.ToArgb(), Pages(document)[0].GetPixel(header.X, header.Y).ToArgb());
            Assert.True(HasRed(Pages(document)[0]));
            document.PrintCellBackground = false;
            Assert.False(HasRed(Pages(document)[0]));
        }

        [Fact]
        public void ASelectionPrintsTheSelectedRows()
        {
            GridEX grid = Bound(Products(), "");
            grid.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
            grid.SelectedItems.Add(1);
            grid.SelectedItems.Add(4);
            GridEXPrintDocument document = Document(grid);
            document.PrinterSettings.PrintRange = PrintRange.Selection;
            // The headers' lower edge and the two rows' grid lines.
            Assert.Equal(3, Lines(Pages(document)[0], document.DefaultPageSettings.Margins.Left + 1, 280));
        }

        [Fact]
        public void PrintHierarchicalPrintsTheChildRowsUnderTheirParents()
        {
            // The products under their categories.
            DataSet set = new DataSet();
            DataTable categories = set.Tables.Add("Categories");
            categories.Columns.Add("Category", typeof(string));
            foreach (string category in new[] { "Fruit", "Vegetable", "Dairy" })
                categories.Rows.Add(category);
            set.Tables.Add(Products());
            set.Relations.Add("CategoryProducts", categories.Columns["Category"], set.Tables["Products"].Columns["Category"]);
            GridEX grid = Notices.Dismissing(() => new GridEX());
            grid.Hierarchical = true;
            grid.SetDataBinding(set, "Categories");
            grid.RetrieveStructure(true);
            GridEXPrintDocument document = Document(grid);
            int left = document.DefaultPageSettings.Margins.Left;
            // Alone, the categories: their headers and three rows, from the page's left edge.
            Bitmap page = Pages(document)[0];
            Assert.Equal(4, Lines(page, left + 1, 12));
            Assert.Equal(4, Lines(page, left + 20, 70));
            // Under each category, indented, the headers of its products and its two products.
            document.PrintHierarchical = true;
            page = Pages(document)[0];
            Assert.Equal(4, Lines(page, left + 1, 12));
            Assert.Equal(13, Lines(page, left + 20, 70));
        }

        [Fact]
        public void CardPagesApplyTheFormatConditions()
        {
            GridEX grid = Bound(Products(), "");
            grid.View = Janus.Windows.GridEX.View.CardView;
            MarkRed(grid, "P3");
            // The condition paints its target column's cell (the table pages test paints the whole row).
            grid.RootTable.FormatConditions[0].TargetColumn = grid.RootTable.Columns["Name"];
            Assert.True(HasRed(Pages(Document(grid))[0]));
        }

        [Fact]
        public void CardPagesFillACardColumnThenTheNext()
        {
            GridEX grid = Bound(Products(40), "");
            grid.View = Janus.Windows.GridEX.View.CardView;
            GridEXPrintDocument document = Document(grid);
            int pages = Pages(document).Length;
            document.CardColumnsPerPage = 2;
            Bitmap[] twoColumns = Pages(document);
            Assert.Equal((pages + 1) / 2, twoColumns.Length);
            // The card captions down each column of the first page, right of the caption text.
            Margins margins = document.DefaultPageSettings.Margins;
            int column = (twoColumns[0].Width - margins.Left - margins.Right) / 2;
            int captions = ShadedBands(twoColumns[0], margins.Left + column * 7 / 10);
            Assert.True(captions > 1);
            Assert.Equal(captions, ShadedBands(twoColumns[0], margins.Left + column * 17 / 10));
        }
    }
}
