/*
 * Checks filtering, format conditions and saving or loading layouts on a GridEX that is bound but
 * never placed on a form. Bound gives each test a 400 by 300 grid over an eight-row order table
 * and its own BindingContext. Filter commits a value typed into the filter row. RedPixels counts
 * red pixels rendered from the grid for the format-condition checks. Most tests run inside a using
 * block that disposes the grid.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Xunit;

namespace Controls.Tests
{
    // Filtering, format conditions and layouts, through the real grid.
    public class GridLayoutTests
    {
        // Ann, Bob, Anton, Dan twice; two orders a day from 1 January, each at its own hour.
        private static DataTable Orders()
        {
            // Row i gets customer i % 4, day 1 + i / 2, hour 8 + i and quantity i * 3. For
            // example, row 5 gets the second customer, the third day at hour 13 and quantity 15.
            DataTable table = new DataTable("Orders");
            table.Columns.Add("Customer", typeof(string));
            table.Columns.Add("Date", typeof(DateTime));
            table.Columns.Add("Quantity", typeof(int));
            string[] customers = { "Ann", "Bob", "Anton", "Dan" };
            for (int i = 0; i < 8; i++)
                table.Rows.Add(customers[i % 4], new DateTime(2026, 1, 1 + i / 2, 8 + i, 30, 0), i * 3);
            return table;
        }

        private static GridEX Bound()
        {
            GridEX grid = Notices.Dismissing(() => new GridEX());
            grid.Size = new Size(400, 300);
            grid.SetDataBinding(Orders(), "");
            grid.RetrieveStructure();
            // As on a form: loading a layout binds the grid again through its binding context.
            grid.BindingContext = new BindingContext();
            return grid;
        }

        /// <summary>
        /// Counts pixels whose red channel is above 200 and whose green and blue channels are below
        /// 60. The loose bounds also catch the anti-aliased edges of red text.
        /// </summary>
        private static int RedPixels(GridEX grid)
        {
            int count = 0;
            using (Bitmap bitmap = new Bitmap(grid.Width, grid.Height))
            {
                grid.DrawToBitmap(bitmap, new Rectangle(0, 0, grid.Width, grid.Height));
                for (int x = 0; x < bitmap.Width; x++)
                    for (int y = 0; y < bitmap.Height; y++)
                    {
                        Color c = bitmap.GetPixel(x, y);
                        if (c.R > 200 && c.G < 60 && c.B < 60)
                            count++;
                    }
            }
            return count;
        }

        // Types a value in the filter row as the user's edit would, and commits it.
        private static void Filter(GridEX grid, string column, object value)
        {
            // Row -2 selects the filter row. SetValue fills the cell and UpdateData commits it,
            // which is when the filter is applied; the assertion requires the commit to succeed.
            grid.Row = -2;
            grid.SetValue(column, value);
            Assert.True(grid.UpdateData());
        }

        [Fact]
        public void TheFilterRowFiltersWithWildcardsAndWholeDays()
        {
            using (GridEX grid = Bound())
            {
                grid.FilterMode = FilterMode.Automatic;
                int applying = 0, applied = 0;
                grid.ApplyingFilter += delegate { applying++; };
                grid.FilterApplied += delegate { applied++; };

                // The pattern An% matches the two customers whose names start with those letters.
                // Each appears twice, giving four rows, and one commit raises each filter event
                // once.
                Filter(grid, "Customer", "An%");
                Assert.Equal(4, grid.RowCount);
                Assert.Equal(1, applying);
                Assert.Equal(1, applied);
                // The filter row stays current at -2 and keeps what was typed.
                Assert.Equal(-2, grid.Row);
                Assert.Same(grid.FilterRow, grid.GetRow());
                Assert.Equal("An%", grid.FilterRow.Cells["Customer"].Value);

                // The rows were filtered again: clearing the value still reaches the filter row.
                Filter(grid, "Customer", null);
                Assert.Equal(8, grid.RowCount);
                // The pattern %n matches the three customers whose names end in n, so six of the
                // eight rows remain.
                Filter(grid, "Customer", "%n");
                Assert.Equal(6, grid.RowCount);
                Filter(grid, "Customer", null);

                // A date alone matches every time of that day.
                Filter(grid, "Date", new DateTime(2026, 1, 2));
                Assert.Equal(2, grid.RowCount);

                grid.RemoveFilters();
                Assert.Equal(8, grid.RowCount);
            }
        }

        /// <summary>
        /// Calls the protected OnKeyDown directly, so keys reach the grid's key handling with no
        /// window message.
        /// </summary>
        private class KeyGrid : GridEX
        {
            public void Key(Keys key)
            {
                OnKeyDown(new KeyEventArgs(key));
            }
        }

        /// <summary>
        /// Searches depth-first for the first visible TextBoxBase. A text box that is hidden is
        /// skipped without searching its children, and the method returns null if none is found.
        /// </summary>
        private static TextBoxBase Editor(Control control)
        {
            foreach (Control child in control.Controls)
            {
                TextBoxBase box = child as TextBoxBase ?? Editor(child);
                if (box != null && box.Visible)
                    return box;
            }
            return null;
        }

        [Fact]
        public void TypingInTheFilterRowFilters()
        {
            KeyGrid grid = Notices.Dismissing(() => new KeyGrid());
            using (grid)
            {
                grid.Size = new Size(400, 300);
                grid.SetDataBinding(Orders(), "");
                grid.RetrieveStructure();
                grid.FilterMode = FilterMode.Automatic;
                grid.Row = -2;
                grid.Col = 0;
                // F2 opens the editor on the filter row's first column. The text is then typed
                // into the editor itself rather than set through SetValue.
                grid.Key(Keys.F2);
                TextBoxBase editor = Editor(grid);
                Assert.NotNull(editor);
                // Da% matches the one customer starting with those letters, who appears twice in
                // the data.
                editor.Text = "Da%";
                Assert.True(grid.UpdateData());
                Assert.Equal(2, grid.RowCount);
                Assert.Equal("Da%", grid.FilterRow.Cells["Customer"].Text);
            }
        }

        [Fact]
        public void ApplyingFilterCanBeCancelled()
        {
            using (GridEX grid = Bound())
            {
                grid.FilterMode = FilterMode.Automatic;
                // Cancelling ApplyingFilter makes UpdateData return false and leaves all eight
                // rows.
                grid.ApplyingFilter += delegate(object sender, System.ComponentModel.CancelEventArgs e) { e.Cancel = true; };
                grid.Row = -2;
                grid.SetValue("Customer", "Bob");
                Assert.False(grid.UpdateData());
                Assert.Equal(8, grid.RowCount);
            }
        }

        [Fact]
        public void AFormatConditionPaintsTheMatchingRows()
        {
            using (GridEX grid = Bound())
            {
                // Zero red pixels beforehand ensures the later count comes from the condition
                // alone.
                Assert.Equal(0, RedPixels(grid));
                // The condition matches the second customer's rows by equality. Its red fore
                // colour turns up as red pixels, and clearing the conditions removes them again.
                GridEXFormatCondition condition = new GridEXFormatCondition(grid.RootTable.Columns["Customer"], ConditionOperator.Equal, "Bob");
                condition.FormatStyle.ForeColor = Color.Red;
                grid.RootTable.FormatConditions.Add(condition);
                Assert.True(RedPixels(grid) > 0);
                // The shared condition editors reach the same style.
                Assert.Same(condition.FormatStyle, ((Janus.Windows.Common.IJanusFormatCondition)condition).FormatStyle);
                grid.RootTable.FormatConditions.Clear();
                Assert.Equal(0, RedPixels(grid));

                // A copy keeps a style shared with another condition and its own preview row style.
                GridEXFormatCondition other = new GridEXFormatCondition(grid.RootTable.Columns["Customer"], ConditionOperator.Equal, "Ann");
                grid.RootTable.FormatConditions.Add(condition);
                grid.RootTable.FormatConditions.Add(other);
                // Both conditions now hold the same style object. The clone must keep that shared
                // reference, but it gets its own copy of the preview row style with the same blue.
                other.FormatStyle = condition.FormatStyle;
                other.PreviewRowFormatStyle.ForeColor = Color.Blue;
                GridEXFormatCondition copy = other.Clone();
                Assert.Same(condition.FormatStyle, copy.FormatStyle);
                Assert.Equal(Color.Blue, copy.PreviewRowFormatStyle.ForeColor);
                Assert.NotSame(other.PreviewRowFormatStyle, copy.PreviewRowFormatStyle);
            }
        }

        [Fact]
        public void ALayoutFileSavesAndLoadsBack()
        {
            using (GridEX grid = Bound())
            {
                GridEXTable root = grid.RootTable;
                root.Columns["Customer"].Width = 77;
                root.Columns["Date"].Visible = false;
                root.Columns["Quantity"].Position = 0;
                root.SortKeys.Add(new GridEXSortKey(root.Columns["Quantity"], Janus.Windows.GridEX.SortOrder.Descending));
                root.Groups.Add(new GridEXGroup(root.Columns["Customer"]));
                root.FilterCondition = new GridEXFilterCondition(root.Columns["Quantity"], ConditionOperator.GreaterThan, 3);
                GridEXFormatCondition condition = new GridEXFormatCondition(root.Columns["Customer"], ConditionOperator.Equal, "Bob");
                condition.FormatStyle.ForeColor = Color.Red;
                root.FormatConditions.Add(condition);
                // The layout is saved into memory after every kind of change. Each change is then
                // undone so that loading has something to restore.
                MemoryStream stream = new MemoryStream();
                grid.SaveLayoutFile(stream);

                root.Columns["Customer"].Width = 120;
                root.Columns["Date"].Visible = true;
                root.Columns["Customer"].Position = 0;
                root.SortKeys.Clear();
                root.Groups.Clear();
                root.RemoveFilter();
                root.FormatConditions.Clear();
                // Saving leaves the stream at its end, so it is rewound before loading.
                stream.Position = 0;
                grid.LoadLayoutFile(stream);

                // RootTable is read again so the checks use the table the grid holds after
                // loading, not the reference taken before.
                root = grid.RootTable;
                Assert.Equal(77, root.Columns["Customer"].Width);
                Assert.False(root.Columns["Date"].Visible);
                Assert.Equal(0, root.Columns["Quantity"].Position);
                Assert.Same(root.Columns["Quantity"], root.SortKeys[0].Column);
                Assert.Equal(Janus.Windows.GridEX.SortOrder.Descending, root.SortKeys[0].SortOrder);
                Assert.Same(root.Columns["Customer"], root.Groups[0].Column);
                Assert.Equal(3, root.FilterCondition.Value1);
                Assert.Equal(Color.Red, root.FormatConditions[0].FormatStyle.ForeColor);
            }
        }

        [Fact]
        public void GridSettingsLeftAtTheirDefaultsComeBackFromALayout()
        {
            using (GridEX grid = Bound())
            {
                // Saves and loads without changing anything, then checks that these grid-level
                // settings keep their default values.
                MemoryStream stream = new MemoryStream();
                grid.SaveLayoutFile(stream);
                stream.Position = 0;
                grid.LoadLayoutFile(stream);
                Assert.Equal(HideSelection.Highlight, grid.HideSelection);
                Assert.Equal(CellSelectionMode.HighlightOnlyCell, grid.CellSelectionMode);
                Assert.Equal(Janus.Windows.GridEX.SelectionMode.Default, grid.SelectionMode);
                Assert.Equal(FocusStyle.Solid, grid.FocusStyle);
                Assert.Equal(TabKeyBehavior.ControlNavigation, grid.TabKeyBehavior);
                Assert.Equal(EnterKeyBehavior.None, grid.EnterKeyBehavior);
            }
        }

        [Fact]
        public void LayoutsSwitchAndTheCurrentOneIsKeptInTheFile()
        {
            using (GridEX grid = Bound())
            {
                GridEXColumn customer = grid.RootTable.Columns["Customer"];
                customer.Width = 77;
                // GetLayout takes a snapshot at width 77, and the second call takes one at width
                // 150. Setting CurrentLayout applies a snapshot to the grid, and the row count
                // shows the data is still bound.
                GridEXLayout narrow = grid.GetLayout();
                narrow.Key = "narrow";
                grid.Layouts.Add(narrow);
                customer.Width = 150;
                GridEXLayout wide = grid.GetLayout();
                wide.Key = "wide";
                grid.Layouts.Add(wide);

                grid.CurrentLayout = narrow;
                Assert.Equal(77, grid.RootTable.Columns["Customer"].Width);
                Assert.Equal(8, grid.RowCount);
                grid.CurrentLayout = wide;
                Assert.Equal(150, grid.RootTable.Columns["Customer"].Width);

                MemoryStream stream = new MemoryStream();
                grid.SaveLayoutFile(stream);
                grid.Layouts.Clear();
                stream.Position = 0;
                // After loading, both layouts are back and the current one is wide, the last one
                // selected before saving.
                grid.LoadLayoutFile(stream);
                Assert.Equal(2, grid.Layouts.Count);
                Assert.Equal("wide", grid.CurrentLayout.Key);
                grid.CurrentLayout = grid.Layouts["narrow"];
                Assert.Equal(77, grid.RootTable.Columns["Customer"].Width);
            }
        }

        [Fact]
        public void LayoutDataKeepsTheChildTables()
        {
            DataSet set = new DataSet();
            DataTable orders = set.Tables.Add("Orders");
            orders.Columns.Add("Id", typeof(int));
            DataTable lines = set.Tables.Add("Lines");
            lines.Columns.Add("OrderId", typeof(int));
            lines.Columns.Add("Item", typeof(string));
            // The relation makes Lines a child of Orders. With Hierarchical set and
            // RetrieveStructure(true), the root table gets a child table for Item.
            set.Relations.Add("OrderLines", orders.Columns["Id"], lines.Columns["OrderId"]);
            orders.Rows.Add(1);
            lines.Rows.Add(1, "a");
            using (GridEX grid = Notices.Dismissing(() => new GridEX()))
            {
                grid.Size = new Size(400, 300);
                grid.Hierarchical = true;
                grid.SetDataBinding(set, "Orders");
                grid.RetrieveStructure(true);
                grid.BindingContext = new BindingContext();
                grid.RootTable.ChildTables[0].Columns["Item"].Width = 55;
#pragma warning disable 618
                string layout = grid.LayoutData;
                grid.RootTable.ChildTables[0].Columns["Item"].Width = 99;
                grid.LayoutData = layout;
#pragma warning restore 618
                Assert.Equal(55, grid.RootTable.ChildTables[0].Columns["Item"].Width);
                // Expanding shows the single order and its single line, giving two rows.
                grid.ExpandRecords();
                Assert.Equal(2, grid.RowCount);
            }
        }

        [Fact]
        public void StoredFiltersAndOrConditionsSurviveALayout()
        {
            using (GridEX grid = Bound())
            {
                GridEXTable root = grid.RootTable;
                // The stored filter is Customer equal to the second customer, or Date before the
                // second day. That matches rows 1 and 5, plus rows 0 and 1 on the first day, so
                // three distinct rows.
                GridEXFilterCondition either = new GridEXFilterCondition(root.Columns["Customer"], ConditionOperator.Equal, "Bob");
                either.AddCondition(LogicalOperator.Or, new GridEXFilterCondition(root.Columns["Date"], ConditionOperator.LessThan, new DateTime(2026, 1, 2)));
                GridEXStoredFilter stored = new GridEXStoredFilter();
                stored.Key = "BobOrFirstDay";
                stored.FilterCondition = either;
                root.StoredFilters.Add(stored);
                // The layout is taken while the stored filter exists, and then the filter is
                // removed. It can therefore only come back from the layout.
                GridEXLayout layout = grid.GetLayout();
                root.StoredFilters.Clear();

                grid.LoadLayout(layout);
                GridEXStoredFilter loaded = grid.RootTable.StoredFilters["BobOrFirstDay"];
                // A stored filter does not filter by itself. A clone of its condition is set as
                // the table's filter to see the rows it selects.
                grid.RootTable.FilterCondition = (GridEXFilterCondition)loaded.FilterCondition.Clone();
                // Bob's two orders and Ann's and Bob's of the first day.
                Assert.Equal(3, grid.RowCount);
            }
        }
    }
}
