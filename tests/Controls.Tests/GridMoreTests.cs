using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Xunit;
using static Controls.Tests.GridData;

namespace Controls.Tests
{
    // Filtering, deleting, finding, the clipboard and owner drawing through the real control.
    public class GridMoreTests
    {
        private static GridEX Bound(object source)
        {
            GridEX grid = Notices.Dismissing(() => new GridEX());
            grid.Size = new Size(400, 300);
            grid.SetDataBinding(source, "");
            grid.RetrieveStructure();
            return grid;
        }

        [Fact]
        public void AFilterConditionKeepsTheMatchingRows()
        {
            GridEX grid = Bound(Products());
            grid.RootTable.FilterCondition = new GridEXFilterCondition(grid.RootTable.Columns["Category"], ConditionOperator.Equal, "Fruit");
            // Two of the six products are Fruit.
            Assert.Equal(2, grid.RowCount);
            grid.RemoveFilters();
            Assert.Equal(6, grid.RowCount);
        }

        [Fact]
        public void DeleteRemovesTheCurrentRecord()
        {
            DataTable table = Products();
            GridEX grid = Bound(table);
            grid.RootTable.AllowDelete = InheritableBoolean.True;
            grid.MoveFirst();
            grid.SelectedItems.Add(0);
            grid.Delete();
            // Select() with no arguments leaves out rows marked deleted, so 5 counts the removal
            // whether or not it has been accepted.
            Assert.Equal(5, table.Select().Length);
        }

        [Fact]
        public void FindLocatesARow()
        {
            GridEX grid = Bound(Products());
            grid.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
            Assert.True(grid.Find(grid.RootTable.Columns["Name"], ConditionOperator.Equal, "P3", -1, 1));
            // P3 sits at row 3, because the rows are in table order.
            Assert.Equal(3, grid.Row);
            // FindAll makes the first match (P2) current and selects every match (P2, P5).
            Assert.Equal(2, grid.FindAll(grid.RootTable.Columns["Category"], ConditionOperator.Equal, "Dairy"));
            Assert.Equal(2, grid.Row);
        }

        [Fact]
        public void ClipStringHasAHeaderLineAndALinePerSelectedRow()
        {
            GridEX grid = Bound(Products());
            grid.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
            grid.MoveFirst();
            grid.SelectedItems.Add(0);
            grid.SelectedItems.Add(1);
            // One line per row under the header line.
            string[] lines = grid.GetClipString(false, true, '\t', '\r').Split('\r');
            // Three parts means there is no separator after the last row; a trailing '\r' would
            // add an empty fourth part.
            Assert.Equal(3, lines.Length);
            Assert.Equal("Name\tCategory\tPrice", lines[0]);
            Assert.StartsWith("\"P0\"", lines[1]);
            Assert.StartsWith("\"P1\"", lines[2]);
            Assert.Equal(2, grid.GetRow(0).GetClipString(true).Split('\r').Length);
        }

        [Fact]
        public void OwnerDrawnAreasRaiseDrawGridArea()
        {
            GridEX grid = Bound(Products());
            int draws = 0;
            grid.OwnerDrawnAreas = GridEXOwnerDrawnArea.Background;
            grid.DrawGridArea += delegate { draws++; };
            Paint(grid);
            // With Background owner drawn, one paint raises the event at least once.
            Assert.True(draws > 0);
        }
    }
}
