/*
 * Exercises in-place editing of a grid bound to the Orders table through helpers that show the
 * grid on a form, type or press keys into the focused control, and paint it. Each test starts from
 * a fresh table and form, acts on the current row 0 unless it moves, and then checks the grid's
 * edit state, the raised events and the values written back to the DataTable. Row 0 starts with
 * Customer "C1" and Quantity 3, and the table holds four records, as the assertions on cancel and
 * add rely on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Xunit;
using static Controls.Tests.GridData;

namespace Controls.Tests
{
    // Editing: a cell edits with its column's editor, typed keys start the edit, UpdateData,
    // Escape and CancelCurrentEdit, InvalidValueAction, the edit events and new rows.
    public class GridCellEditTests
    {
        [Fact]
        public void TypingIntoACellEditsItAndUpdateDataWritesTheSource()
        {
            DataTable table = Orders();
            using (Form form = new Form())
            {
                GridEX grid = Shown(form, table, "Customer");
                List<string> events = new List<string>();
                grid.EditingCell += delegate { events.Add("EditingCell"); };
                grid.CellValueChanged += delegate { events.Add("CellValueChanged"); };
                grid.UpdatingCell += delegate { events.Add("UpdatingCell"); };
                grid.CellUpdated += delegate { events.Add("CellUpdated"); };
                grid.UpdatingRecord += delegate { events.Add("UpdatingRecord"); };
                grid.RecordUpdated += delegate { events.Add("RecordUpdated"); };
                // A printable key typed into the grid starts the edit and becomes the cell's first
                // character. The editor then holds focus, so later keys and text go to
                // form.ActiveControl.
                TypeInto(grid, "Z");
                Assert.Equal(EditMode.EditOn, grid.EditMode);
                ((TextBoxBase)form.ActiveControl).SelectedText = "oe";
                Assert.True(grid.UpdateData());
                Assert.Equal("Zoe", table.Rows[0]["Customer"]);
                // The order is cell events first, then record events. UpdateData commits the cell
                // and then the row.
                Assert.Equal("EditingCell,CellValueChanged,CellValueChanged,UpdatingCell,CellUpdated,UpdatingRecord,RecordUpdated", string.Join(",", events));
                // The rows are laid out again over the changed source.
                Assert.Equal(4, grid.RowCount);
                Paint(grid);
            }
        }

        [Fact]
        public void ArrowKeysMoveTheCellAndLeavingTheRowCommitsTheEdit()
        {
            DataTable table = Orders();
            using (Form form = new Form())
            {
                GridEX grid = Shown(form, table, "Customer");
                // Right moves from Customer to Date, so Date is the next column in order.
                Press(grid, Keys.Right);
                Assert.Equal("Date", grid.CurrentColumn.Key);
                Press(grid, Keys.Left);
                Assert.Equal("Customer", grid.CurrentColumn.Key);
                TypeInto(grid, "Z");
                // Down is sent to the editor, not the grid. Leaving the row this way ends editing
                // and writes "Z" to the source without any UpdateData call.
                Press(form.ActiveControl, Keys.Down);
                Assert.Equal(1, grid.Row);
                Assert.Equal(EditMode.EditOff, grid.EditMode);
                Assert.Equal("Z", table.Rows[0]["Customer"]);
            }
        }

        [Fact]
        public void EachColumnEditsWithTheEditorItsEditTypeNames()
        {
            var expected = new[]
            {
                Tuple.Create("Customer", "MaskEdit"), Tuple.Create("Date", "CalendarEditor"), Tuple.Create("Quantity", "IntegerUpDown"),
                Tuple.Create("Status", "ValueListEditor"), Tuple.Create("Paid", "CheckBox"),
            };
            using (Form form = new Form())
            {
                GridEX grid = Shown(form, Orders(), "Customer");
                foreach (var column in expected)
                {
                    grid.Col = grid.RootTable.Columns[column.Item1].Position;
                    grid.EditMode = EditMode.EditOn;
                    Control editor = form.ActiveControl;
                    // The focused control or its parent may carry the editor's type name. A
                    // composite editor whose inner box takes focus therefore still passes.
                    Assert.Contains(column.Item2, new[] { editor.GetType().Name, editor.Parent.GetType().Name });
                    grid.EditMode = EditMode.EditOff;
                }
            }
        }

        [Fact]
        public void TypedKeysGoThroughTheMaskTheUpDownAndTheCheckBox()
        {
            DataTable table = Orders();
            using (Form form = new Form())
            {
                GridEX grid = Shown(form, table, "Customer");
                grid.RootTable.Columns["Customer"].InputMask = "jjj"; // 'j' is the stand-ins' required digit
                TypeInto(grid, "1");
                // The 'x' is refused by the mask, so only the digits reach the text.
                TypeInto(form.ActiveControl, "2x3");
                Assert.Equal("123", form.ActiveControl.Text);

                grid.Col = grid.RootTable.Columns["Quantity"].Position;
                TypeInto(grid, "7");
                grid.Col = grid.RootTable.Columns["Paid"].Position;
                // A space on the check-box cell sets Paid to true, which the assertion below
                // expects.
                TypeInto(grid, " ");
                Assert.True(grid.UpdateData());
                Assert.Equal(new object[] { "123", 7, true }, new[] { table.Rows[0]["Customer"], table.Rows[0]["Quantity"], table.Rows[0]["Paid"] });
            }
        }

        [Fact]
        public void ValueListAndCalendarDropDownByKeyAndTakeTheirValue()
        {
            CultureInfo saved = Application.CurrentCulture;
            // Fixing the culture makes "1/15/2026" parse as month, day, year. The finally block
            // puts the user's culture back even when an assertion fails.
            Application.CurrentCulture = new CultureInfo("en-US");
            DataTable table = Orders();
            try
            {
                using (Form form = new Form())
                {
                    GridEX grid = Shown(form, table, "Status");
                    int drops = 0, hides = 0;
                    grid.DropDown += delegate { drops++; };
                    grid.DropDownHide += delegate { hides++; };
                    grid.EditMode = EditMode.EditOn;
                    // F4 opens the value list, Down moves its choice, and Enter closes it with
                    // that value. That is one DropDown and one DropDownHide, and the cell stays in
                    // edit mode.
                    Press(form.ActiveControl, Keys.F4);
                    Press(form.ActiveControl, Keys.Down);
                    Press(form.ActiveControl, Keys.Enter);
                    Assert.Equal(1, drops);
                    Assert.Equal(1, hides);
                    Assert.Equal(EditMode.EditOn, grid.EditMode);

                    grid.Col = grid.RootTable.Columns["Date"].Position;
                    grid.EditMode = EditMode.EditOn;
                    Press(form.ActiveControl, Keys.F4);
                    // Enter closes the calendar, and the date is then typed over the whole text
                    // instead.
                    Press(form.ActiveControl, Keys.Enter);
                    Assert.Equal(2, drops);
                    Assert.Equal(2, hides);
                    ((TextBoxBase)form.ActiveControl).SelectAll();
                    ((TextBoxBase)form.ActiveControl).SelectedText = "1/15/2026";
                    Assert.True(grid.UpdateData());
                    // Status is 2, the value picked from the list by the Down key.
                    Assert.Equal(2, table.Rows[0]["Status"]);
                    Assert.Equal(new DateTime(2026, 1, 15), table.Rows[0]["Date"]);
                }
            }
            finally
            {
                Application.CurrentCulture = saved;
            }
        }

        [Fact]
        public void EscapeAndCancelCurrentEditRestoreTheRow()
        {
            DataTable table = Orders();
            using (Form form = new Form())
            {
                GridEX grid = Shown(form, table, "Customer");
                int canceled = 0;
                grid.CellEditCanceled += delegate { canceled++; };
                TypeInto(grid, "Q");
                Press(form.ActiveControl, Keys.Escape);
                Assert.Equal(EditMode.EditOff, grid.EditMode);
                // Escape cancels only the open cell. CellEditCanceled is raised once and the shown
                // value goes back to "C1".
                Assert.Equal(1, canceled);
                Assert.Equal("C1", grid.GetValue("Customer"));

                // A value already taken by the row, and one still in the editor.
                TypeInto(grid, "Q");
                // Moving to Quantity hands the "Q" from the closed editor to the row. The "9"
                // typed next stays in the editor.
                grid.Col = grid.RootTable.Columns["Quantity"].Position;
                TypeInto(grid, "9");
                // CancelCurrentEdit reverts both values, so UpdateData writes back the original
                // "C1" and 3.
                grid.CancelCurrentEdit();
                Assert.Equal(EditMode.EditOff, grid.EditMode);
                Assert.Equal("C1", grid.GetValue("Customer"));
                Assert.True(grid.UpdateData());
                Assert.Equal(new object[] { "C1", 3 }, new[] { table.Rows[0]["Customer"], table.Rows[0]["Quantity"] });
            }
        }

        [Fact]
        public void TheGridsInvalidValueActionDecidesWhatABadValueDoes()
        {
            DataTable table = Orders();
            using (Form form = new Form())
            {
                GridEX grid = Shown(form, table, "Quantity");
                // A TextBox editor lets the letter "x" into the numeric column, which makes the
                // value fail to parse.
                grid.RootTable.Columns["Quantity"].EditType = EditType.TextBox;
                grid.UpdateMode = UpdateMode.ImmediateUpdate;
                grid.InvalidValueAction = InvalidValueAction.CancelUpdate;
                List<string> errors = new List<string>();
                // The handler records each message and turns off its display, so no message box
                // appears during the test.
                grid.Error += (sender, e) => { errors.Add(e.ErrorMessage); e.DisplayErrorMessage = false; };
                TypeInto(grid, "x");
                // Under CancelUpdate the bad value makes UpdateData return false and leaves the
                // editor open. Exactly one error is recorded.
                Assert.False(grid.UpdateData());
                Assert.Equal(EditMode.EditOn, grid.EditMode);
                Assert.False(string.IsNullOrEmpty(Assert.Single(errors))); // the parse error's message

                // Switching to DiscardChanges on the same pending value lets UpdateData succeed by
                // dropping it, so the source keeps 3.
                grid.InvalidValueAction = InvalidValueAction.DiscardChanges;
                Assert.True(grid.UpdateData());
                Assert.Equal(EditMode.EditOff, grid.EditMode);
                Assert.Equal(3, table.Rows[0]["Quantity"]);
            }
        }

        [Theory]
        [InlineData(NewRowPosition.TopRow, 0, true)]
        [InlineData(NewRowPosition.BottomRow, 4, false)]
        public void TypingIntoTheNewRowAddsARecordAndCancelDropsIt(NewRowPosition position, int newRow, bool escape)
        {
            DataTable table = Orders();
            using (Form form = new Form())
            {
                GridEX grid = Shown(form, table, "Customer");
                grid.AllowAddNew = InheritableBoolean.True;
                grid.NewRowPosition = position;
                int added = 0;
                grid.RecordAdded += delegate { added++; };
                grid.MoveToNewRecord();
                Assert.Equal(newRow, grid.Row);
                Assert.Equal(RowType.NewRecord, grid.GetRow().RowType);
                grid.Col = 0;
                TypeInto(grid, "N");
                Assert.True(grid.UpdateData());
                Assert.Equal(1, added);
                // The DataTable appends the record as index 4 wherever the grid shows its new row.
                Assert.Equal("N", table.Rows[4]["Customer"]);
                // Six rows are the five records plus the row for new records.
                Assert.Equal(6, grid.RowCount);
                Paint(grid);

                // A second new record, cancelled by Escape or CancelCurrentEdit.
                grid.MoveToNewRecord();
                TypeInto(grid, "X");
                if (escape)
                    Press(form.ActiveControl, Keys.Escape);
                else
                    grid.CancelCurrentEdit();
                // After the cancel the grid stays on the new-record row, and neither the row count
                // nor the table grows.
                Assert.Equal(RowType.NewRecord, grid.GetRow().RowType);
                Assert.Equal(EditMode.EditOff, grid.EditMode);
                Assert.Equal(6, grid.RowCount);
                Paint(grid);
                Assert.True(grid.UpdateData());
                Assert.Equal(5, table.Rows.Count);
            }
        }

        [Fact]
        public void ANewRecordTheSourceRefusesLeavesTheTableFollowingItsList()
        {
            DataTable table = Orders();
            // The typed new record leaves Quantity null, so the source refuses it when the row
            // ends its edit.
            table.Columns["Quantity"].AllowDBNull = false;
            using (Form form = new Form())
            {
                GridEX grid = Shown(form, table, "Customer");
                grid.AllowAddNew = InheritableBoolean.True;
                grid.MoveToNewRecord();
                grid.Col = 0;
                TypeInto(grid, "N");
                Assert.ThrowsAny<DataException>(() => grid.GetRow().EndEdit());
                // The root table's private listChangedSuspended counter must be back at 0 after
                // the exception. Otherwise the table would stop following its list's change
                // notifications.
                Assert.Equal(0, typeof(GridEXTable).GetField("listChangedSuspended", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(grid.RootTable));
            }
        }

        [Fact]
        public void ATypedKeySearchesWhenIncrementalSearchIsOn()
        {
            using (Form form = new Form())
            {
                GridEX grid = Shown(form, Orders(), "Customer");
                // With FirstCharacter search on Customer, a typed key moves to a matching row
                // instead of starting an edit.
                grid.IncrementalSearchMode = IncrementalSearchMode.FirstCharacter;
                grid.SearchColumn = grid.RootTable.Columns["Customer"];
                TypeInto(grid, "C");
                Assert.Equal(EditMode.EditOff, grid.EditMode);
                Assert.Equal(1, grid.Row); // the next row from the current one starting with "C"
            }
        }
    }
}
