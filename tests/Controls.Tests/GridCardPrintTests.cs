using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Xunit;

namespace Controls.Tests
{
    // Issue 10: card view, printing and the field chooser, through the real grid.
    public class GridCardPrintTests
    {
        private static DataTable Products(int count)
        {
            DataTable table = new DataTable("Products");
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Category", typeof(string));
            table.Columns.Add("Price", typeof(decimal));
            string[] categories = { "Fruit", "Vegetable", "Dairy" };
            for (int i = 0; i < count; i++)
                table.Rows.Add("P" + i, categories[i % 3], 10m - i);
            return table;
        }

        private static GridEX Bound(int count)
        {
            GridEX grid = Notices.Dismissing(() => new GridEX());
            grid.Size = new Size(400, 300);
            grid.SetDataBinding(Products(count), "");
            grid.RetrieveStructure();
            return grid;
        }

        private static void Paint(GridEX grid)
        {
            using (Bitmap bitmap = new Bitmap(grid.Width, grid.Height))
                grid.DrawToBitmap(bitmap, new Rectangle(0, 0, grid.Width, grid.Height));
        }

        private class KeyGrid : GridEX
        {
            public void Key(Keys key)
            {
                OnKeyDown(new KeyEventArgs(key));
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
        }
    }
}
