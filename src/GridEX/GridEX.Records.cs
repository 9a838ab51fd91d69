/*
 * Runs the grid's record edit cycle, its filter row, its card-view and appearance properties, and
 * record navigation. Escape rolls back a pending edit and raises the canceling and canceled
 * events. UpdateData goes through ap, which accepts the cell editor, writes changed cell values
 * into the bound object, ends its IEditableObject edit, updates the row list and re-enters a
 * position. New records get their backing object from b, either from the GetNewRow event or from
 * the row's list. A changed filter row ends in @as, which turns each filled cell into one
 * condition and joins them all with And. Most list rebuilds here run with ignorePositionChanged
 * set to true and reset to false afterwards.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Janus.Windows.GridEX.Design;
using Janus.Windows.GridEX.EditControls;
using Janus.Windows.GridEX.Internal;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using System.Drawing.Design;

namespace Janus.Windows.GridEX
{
    #region GridEX
    public partial class GridEX : ScrollableBase, System.ComponentModel.ISupportInitialize, Janus.Windows.GridEX.Internal.IFormatStyleOwner, Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport, Janus.Windows.Common.IJanusControl, Janus.Windows.Common.ITextBoxOwner
    {
        /// <summary>
        /// Cancels the pending edit on the current row. A filter row goes straight to AcceptEdit(false) and
        /// skips the cancel events and record restore below.
        /// </summary>
        private void Escape()
        {
            // With no current row nothing happens. Only filter, record and new-record rows are
            // handled; any other row type falls through without effect.
            if (currentRow != null)
            {
                if (currentRow.RowType == RowType.FilterRow)
                {
                    AcceptEdit(false);
                    return;
                }
                if (currentRow.RowType == RowType.Record || currentRow.RowType == RowType.NewRecord)
                {
                    if (EditMode == EditMode.EditOn)
                    {
                        // onlyCurrentCellChanged turns false as soon as a cell of another column
                        // has DataChanged set. It decides whether the row-level CancelingRowEdit
                        // and RowEditCanceled events go with the cell-level ones. Example: if only
                        // column B (the current column) was edited, both event pairs are raised;
                        // if column A was edited earlier, only the cell edit is cancelled.
                        bool onlyCurrentCellChanged = true;
                        foreach (GridEXCell c in currentRow.Cells)
                        {
                            if (c.DataChanged && c.Column != currentColumn)
                            {
                                onlyCurrentCellChanged = false;
                                break;
                            }
                        }

                        // In EditOn mode CancelingCellEdit is always raised first. A handler that
                        // sets Cancel stops the whole Escape, so no row event is raised either.
                        ColumnActionCancelEventArgs cellArgs = new ColumnActionCancelEventArgs(currentColumn, false);
                        OnCancelingCellEdit(cellArgs);
                        if (cellArgs.Cancel) return;

                        if (onlyCurrentCellChanged)
                        {
                            RowActionCancelEventArgs rowArgs = new RowActionCancelEventArgs(currentRow);
                            OnCancelingRowEdit(rowArgs);
                            if (rowArgs.Cancel) return;
                        }
                        // The body runs only when AcceptEdit(false) reports success, but
                        // CellEditCanceled and RowEditCanceled below are raised in either case.
                        if (AcceptEdit(false))
                        {
                            if (currentRow != null && currentColumn != null)
                            {
                                // The current cell's flag is set from cjh before UpdateDataChanged
                                // derives the row's DataChanged from its cells, so the test below
                                // sees the recomputed value.
                                currentRow.Cells[currentColumn].DataChanged = cjh;
                            }
                            currentRow.UpdateDataChanged();
                            // If no cell is still changed, the whole row edit is rolled back and
                            // the list rebuilt at the same position. Otherwise only the row is
                            // repainted.
                            if (!currentRow.DataChanged)
                            {
                                // ignorePositionChanged stays true for the whole restore and is cleared afterwards.
                                // Row is read before the list call so that the same position can
                                // be passed to k afterwards.
                                ignorePositionChanged = true;
                                currentRow.SetDataChanged(false);
                                currentRow.CancelEdit();
                                int position = Row;
                                currentRow.LogicalRow.GetTableRows().Remake();
                                SetRowInRange(position);
                                InvalidateRecords();
                                ignorePositionChanged = false;
                            }
                            else
                            {
                                invalidateRow(currentRow);
                            }
                            // The row is repainted once more on both paths, after any rebuild.
                            invalidateRow(currentRow);
                        }
                        // These events are raised even when AcceptEdit(false) returned false.
                        OnCellEditCanceled(new ColumnActionEventArgs(currentColumn));
                        if (onlyCurrentCellChanged)
                        {
                            OnRowEditCanceled(new RowActionEventArgs(currentRow));
                        }
                    }
                    else if (DataChanged)
                    {
                        // Outside EditOn mode the row is restored only when the grid-level
                        // DataChanged flag is set, and only the row-level cancel event is raised.
                        // A handler that cancels it leaves the row and the flag as they are.
                        RowActionCancelEventArgs rowArgs = new RowActionCancelEventArgs(currentRow);
                        OnCancelingRowEdit(rowArgs);
                        if (rowArgs.Cancel) return;

                        // A row in edit is cancelled through its own CancelEdit. Otherwise a bound
                        // object that is an IEditableObject is cancelled directly.
                        if (currentRow.IsEditing)
                        {
                            ignorePositionChanged = true;
                            currentRow.SetDataChanged(false);
                            currentRow.CancelEdit();
                            int position = Row;
                            currentRow.LogicalRow.GetTableRows().Remake();
                            SetRowInRange(position);
                            InvalidateRecords();
                            ignorePositionChanged = false;
                        }
                        else if (currentRow.DataRow != null)
                        {
                            ignorePositionChanged = true;
                            currentRow.SetDataChanged(false);
                            if (currentRow.DataRow is IEditableObject)
                            {
                                ((IEditableObject)currentRow.DataRow).CancelEdit();
                            }
                            // For a new record the data object is detached from the logical row,
                            // so the row is shown empty again after the rebuild.
                            if (currentRow.RowType == RowType.NewRecord)
                            {
                                currentRow.LogicalRow.SetDataRow(null);
                            }
                            int position = Row;
                            currentRow.LogicalRow.GetTableRows().Remake();
                            SetRowInRange(position);
                            InvalidateRecords();
                            ignorePositionChanged = false;
                        }
                        // The grid flag is cleared even when neither branch ran, that is, when the
                        // row is not editing and has no DataRow.
                        DataChanged = false;
                        OnRowEditCanceled(new RowActionEventArgs(currentRow));
                    }
                    // The focus rectangle is refreshed for any record or new-record row, whichever
                    // path was taken, including EditOn mode when AcceptEdit failed.
                    RefreshFocusRect();
                }
            }
        }
        /// <summary>
        /// Hides the current edit control. When it has an up-down part, that part's repeat is
        /// stopped before the control is hidden.
        /// </summary>
        private void an()
        {
            if (currentEditControl != null)
            {
                if (currentEditControl.GetUpDownControl() != null)
                {
                    currentEditControl.GetUpDownControl().StopRepeat();
                }
                currentEditControl.Hide();
            }
        }
        /// <summary>
        /// Places the editor over the current cell and shows it, through h(true).
        /// </summary>
        private void ao()
        {
            h(true);
        }
        /// <summary>
        /// Moves the current edit control over the current cell. When show is true it also shows
        /// the control, focuses it and paints it. Nothing happens while ciz is set or while the
        /// row, column or editor is missing.
        /// </summary>
        private void h(bool show)
        {
            if (ciz != null) return;

            if (currentEditControl != null && currentRow != null && currentColumn != null)
            {
                // Filter-row cells have their own layout calculation. A null cell from either
                // calculation leaves the editor where it is.
                LayoutItem cell;
                if (currentRow.RowType == RowType.FilterRow)
                {
                    cell = calcEditFilterCell(currentRow, currentColumn);
                }
                else
                {
                    cell = calcEditCell(currentRow, currentColumn);
                }
                if (cell != null)
                {
                    // A cell with child items gets its button visibility updated and is repainted
                    // before the editor is placed.
                    if (cell.ChildItems != null)
                    {
                        UpdateCellButtonsVisibility(cell);
                        invalidateRow(cell);
                    }
                    // The cell bounds are turned into a client rectangle and then into the display
                    // rectangle, with right-to-left taken into account.
                    Rectangle bounds = CalcBounds(cell.Bounds, cell.ExtendsOverColumns);
                    bounds = cell.GetDisplayRect(bounds, RightToLeft == RightToLeft.Yes);
                    Rectangle clip = ClientRectangle;
                    // When frozen columns exist and the cell extends over columns, the clip starts
                    // just inside the frozen area's right edge. Example: client X 0, width 500,
                    // frozenWidth 120 gives a clip X of 119 and a width of 380. In right-to-left
                    // mode X goes back to the client's left and the width grows by that left
                    // value.
                    if (FrozenColumnsDrawingArea != 0 && cell.ExtendsOverColumns)
                    {
                        int frozenWidth = ((LayoutRow)cell.Owner).GetFrozenColumnsRight(FrozenColumnsDrawingArea);
                        if (frozenWidth != 0)
                        {
                            clip = new Rectangle(clip.Left + frozenWidth - 1, clip.Top, clip.Width - frozenWidth, clip.Height);
                            if (RightToLeft == RightToLeft.Yes)
                            {
                                clip.X = ClientRectangle.Left;
                                clip.Width = clip.Width + ClientRectangle.Left;
                            }
                        }
                    }
                    currentEditControl.PlaceOverCell(bounds, clip);
                    // currentEditControl is checked again after PlaceOverCell instead of being
                    // assumed still set.
                    if (currentEditControl != null)
                    {
                        // The editor receives the cell width with the cell borders removed.
                        currentEditControl.SetCellWidth(cell.RemoveBorders(cell.Bounds, RightToLeft == RightToLeft.Yes).Width);
                        if (show)
                        {
                            currentEditControl.Show();
                            if (ContainsFocus)
                            {
                                // chg is true only while the editor takes focus and is cleared
                                // right after. The editor is focused only when the grid already
                                // contains the focus.
                                chg = true;
                                if (!currentEditControl.Focused)
                                {
                                    currentEditControl.FocusEditor();
                                }
                                chg = false;
                            }
                            // Update paints the editor at once instead of waiting for the next
                            // paint cycle.
                            currentEditControl.Update();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Public commit entry. Returns true when there is nothing to commit or the commit
        /// succeeded, and false when an event handler cancelled it, AcceptEdit failed or an
        /// exception was handled.
        /// </summary>
        public bool UpdateData()
        {
            return ap();
        }
        /// <summary>
        /// CellUpdate-mode commit of one row. A changed row raises AddingRecord for a new record
        /// and UpdatingRecord otherwise, returns false if that is cancelled, and then ends the
        /// row's edit with ignorePositionChanged set. An unchanged row is only cancelled. A null
        /// row returns true.
        /// </summary>
        private bool h(GridEXRow row)
        {
            if (row != null)
            {
                if (row.DataChanged)
                {
                    CancelEventArgs e = new CancelEventArgs(false);
                    if (row.RowType == RowType.NewRecord)
                    {
                        OnAddingRecord(e);
                    }
                    else
                    {
                        OnUpdatingRecord(e);
                    }
                    if (e.Cancel) return false;
                    // If a handler cleared the grid's DataChanged, this returns true without
                    // calling EndEditInternal.
                    if (!DataChanged) return true;

                    ignorePositionChanged = true;
                    row.EndEditInternal();
                    ignorePositionChanged = false;
                }
                else
                {
                    row.CancelEdit();
                }
            }
            return true;
        }
        private bool ap()
        {
            object dataRow = null;
            bool isChecked = false;
            GridEXRow row = currentRow;
            // A missing current row, a row without a table list, or a row no longer in its list
            // counts as success and commits nothing.
            if (row == null || row.LogicalRow == null || row.LogicalRow.GetTableRows() == null || !row.LogicalRow.IsInList())
            {
                return true;
            }
            try
            {
                // The open cell editor is accepted first. If that fails, nothing is written and
                // false is returned.
                if (!AcceptEdit()) return false;

                // The check state is read now and read again after b(), so it can be put back on
                // the list row once a new record is added.
                isChecked = row.IsChecked;
                // In CellUpdate mode a changed row is first committed by h(row) and then carries
                // on below. An unchanged row is cancelled and ends the call with true.
                if (updateMode == UpdateMode.CellUpdate && row.RowType != RowType.FilterRow)
                {
                    if (row.DataChanged)
                    {
                        if (!h(row)) return false;
                    }
                    else
                    {
                        ignorePositionChanged = true;
                        row.CancelEdit();
                        ignorePositionChanged = false;
                        return true;
                    }
                }
                if (row != null)
                {
                    if (row.RowType == RowType.Record || row.RowType == RowType.NewRecord)
                    {
                        // Only a changed record or new-record row is written. Anything else falls
                        // through to the filter-row check.
                        if (row.DataChanged)
                        {
                            GridEXColumn column = currentColumn;
                            int position = Row;
                            bool isNewRecord = false;
                            // dataRow is the bound object only in RowUpdate mode, or for a new
                            // record once b() has supplied one. In CellUpdate mode it stays null,
                            // so the cell-writing block is skipped and only the list and position
                            // handling runs.
                            if (updateMode == UpdateMode.RowUpdate)
                            {
                                dataRow = row.DataRow;
                            }
                            CancelEventArgs e = new CancelEventArgs(false);
                            ChildTableRows newRowList = null;
                            if (row.RowType == RowType.NewRecord)
                            {
                                // Outside CellUpdate mode a new record gets its backing object
                                // from b(row, true), which also raises AddingRecord. A false
                                // result stops the commit, and a grid DataChanged cleared by a
                                // handler ends it as a success.
                                if (updateMode != UpdateMode.CellUpdate)
                                {
                                    if (!b(row, true)) return false;
                                    if (!DataChanged) return true;
                                    isChecked = row.IsChecked;
                                    dataRow = row.DataRow;
                                }
                                isNewRecord = true;
                                // newRowList is set only for a new row shown at the bottom. It
                                // later selects the bottom-row path for the RecordAdded event.
                                if (row.Table.GetNewRowPosition() == NewRowPosition.BottomRow)
                                {
                                    newRowList = row.LogicalRow.GetTableRows();
                                }
                                row.LogicalRow.GetCardExpanded();
                            }
                            if (dataRow != null || UpdateMode == UpdateMode.CellUpdate)
                            {
                                if (dataRow != null)
                                {
                                    // BeginEdit runs on an IEditableObject before any value is
                                    // written. UpdatingRecord is raised here only for existing
                                    // records, and cancelling it rolls the object back with
                                    // CancelEdit and returns false.
                                    row.LogicalRow.FormattingRow = row;
                                    if (typeof(IEditableObject).IsAssignableFrom(dataRow.GetType()))
                                    {
                                        ((IEditableObject)dataRow).BeginEdit();
                                    }
                                    if (!isNewRecord)
                                    {
                                        OnUpdatingRecord(e);
                                        if (e.Cancel)
                                        {
                                            if (typeof(IEditableObject).IsAssignableFrom(dataRow.GetType()))
                                            {
                                                ((IEditableObject)dataRow).CancelEdit();
                                            }
                                            return false;
                                        }
                                    }
                                    ignorePositionChanged = true;
                                    foreach (GridEXCell c in row.Cells)
                                    {
                                        // Each changed cell is written to the object. For a new
                                        // record, an unchanged cell whose column has a
                                        // DefaultValue is first set to that default and then
                                        // written. Example: a new row where only Name was typed
                                        // and Qty has default 1 writes Name as typed and Qty as 1.
                                        if (c.DataChanged || c.Column.DefaultValue != null && isNewRecord)
                                        {
                                            if (!c.DataChanged)
                                            {
                                                c.ChangeValue(c.Column.DefaultValue);
                                            }
                                            c.Column.a(dataRow, row.LogicalRow.GetTableRows() == null ? null : row.LogicalRow.GetTableRows().DataSource, c.Value);
                                        }
                                    }
                                    if (typeof(IEditableObject).IsAssignableFrom(dataRow.GetType()))
                                    {
                                        // BeginUpdate() is called before EndEdit and EndUpdate() is called in the
                                        // finally block (the list's own notice of the commit is
                                        // not followed too). This keeps the two calls paired even
                                        // when EndEdit throws.
                                        {
                                            // BeginUpdate and EndUpdate on the list bracket
                                            // EndEdit, and the finally block runs EndUpdate even
                                            // when EndEdit throws.
                                            row.LogicalRow.GetTableRows().BeginUpdate();
                                        }
                                        try
                                        {
                                            try
                                            {
                                                ((IEditableObject)dataRow).EndEdit();
                                            }
                                            catch (Exception ex)
                                            {
                                                // The row is flagged before the exception goes on to
                                                // the outer catch. That catch resets ciu and ignorePositionChanged and
                                                // reports the error through HandleError(ex, true).
                                                row.a(true);
                                                throw ex;
                                            }
                                        }
                                        finally
                                        {
                                            {
                                                row.LogicalRow.GetTableRows().EndUpdate();
                                            }
                                        }
                                    }
                                }
                                // row.a(false) runs after the write. row.j is set by b(): true
                                // when the object came from the GetNewRow event and false when the
                                // list's GetNewRow created it. An object from the event is
                                // appended to the list with AddItem; otherwise the list is rebuilt
                                // with Remake.
                                row.a(false);
                                if (row != null && row.LogicalRow != null && row.LogicalRow.GetTableRows() != null)
                                {
                                    if (!row.j)
                                    {
                                        if (!isNewRecord)
                                        {
                                            row.LogicalRow.GetTableRows().Remake();
                                        }
                                        else
                                        {
                                            // For a new record dataRow falls back to
                                            // LogicalRow.Data, so the lookups by object further
                                            // down can find the added row.
                                            if (dataRow == null)
                                            {
                                                dataRow = row.LogicalRow.Data;
                                            }
                                            row.LogicalRow.GetTableRows().Remake();
                                        }
                                    }
                                    else
                                    {
                                        row.LogicalRow.GetTableRows().AddItem(row.DataRow);
                                    }
                                }
                                // A new record that was checked before the commit gets its check
                                // state set again on the list row that now holds its object.
                                if (isNewRecord && isChecked)
                                {
                                    InternalRow addedRow = row.LogicalRow.GetTableRows().GetListByItem(row.DataRow);
                                    if (addedRow != null)
                                    {
                                        addedRow.SetCheckState(isChecked);
                                    }
                                }
                                ignorePositionChanged = false;
                            }
                            // An existing record raises RecordUpdated. A new record not at the
                            // bottom raises RecordAdded and then detaches its data. A bottom new
                            // record rebuilds the new-row list, makes the added row current when
                            // ckp is BottomRow, and then raises RecordAdded.
                            if (row != null)
                            {
                                if (row.RowType == RowType.Record)
                                {
                                    OnRecordUpdated(EventArgs.Empty);
                                }
                                else if (newRowList == null)
                                {
                                    OnRecordAdded(EventArgs.Empty);
                                    if (row.LogicalRow != null)
                                    {
                                        row.LogicalRow.SetDataRow(null);
                                    }
                                }
                                else
                                {
                                    if (newRowList != null)
                                    {
                                        newRowList.Remake();
                                    }
                                    if (isNewRecord && ckp == NewRowPosition.BottomRow && newRowList != null)
                                    {
                                        currentRow = g(newRowList.GetListByItem(dataRow));
                                    }
                                    OnRecordAdded(EventArgs.Empty);
                                }
                            }
                            InvalidateRecords();
                            row.IsDirty = true;
                            RefreshFocusRect();
                            rowCache.InvalidateFormatting();

                            // The target position is the one saved before the commit, or the added
                            // row's position for a bottom new record. It is then replaced by the
                            // current Row unless Row is emptyCurrentRow, or newPosition is valid
                            // while Row is -1. Example: saved 7, added row found at 12, Row now
                            // 12, so 12 is used; with Row -1 and newPosition 12, 12 is kept.
                            int newPosition = position;
                            if (isNewRecord && ckp == NewRowPosition.BottomRow)
                            {
                                GridEXRow addedGridRow = GetRow(dataRow);
                                if (addedGridRow != null)
                                {
                                    newPosition = addedGridRow.Position;
                                }
                            }
                            if (Row != emptyCurrentRow)
                            {
                                if (newPosition == -1 || Row != -1)
                                {
                                    newPosition = Row;
                                }
                            }
                            // After an add, the new-record row's logical row gets no data object
                            // again, so the next new record starts from scratch.
                            if (isNewRecord && row.LogicalRow != null)
                            {
                                row.LogicalRow.SetDataRow(null);
                                // The new row starts again empty and unchanged.
                                row.DataChanged = false;
                            }

                            // EditMode is saved and restored around the repositioning. currentColumn is
                            // cleared while SetRowInRange(newPosition) runs with ciu set, and is put back
                            // afterwards.
                            EditMode editMode = EditMode;
                            column = currentColumn;
                            currentColumn = null;
                            SetCurrentRow(null);
                            invalidateRow(row.LogicalRow);
                            // ciu is true only while SetRowInRange runs. The catch below also
                            // clears it, so an exception here cannot leave it set.
                            ciu = true;
                            SetRowInRange(newPosition);
                            currentColumn = column;
                            ciu = false;
                            RefreshFocusRect();
                            EditMode = editMode;
                            return true;
                        }
                    }
                }
                // A changed filter row is applied through @as(), and its result becomes the return
                // value.
                if (row != null && row.RowType == RowType.FilterRow && row.DataChanged)
                {
                    return @as();
                }
            }
            catch (Exception ex)
            {
                // Any exception resets ciu and ignorePositionChanged, is reported through
                // HandleError, and makes the commit return false.
                ciu = false;
                ignorePositionChanged = false;
                HandleError(ex, true);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Gives a new record its backing object and attaches it to the logical row. Returns false
        /// when there is no currencyManager, or when raiseAddingRecord is true and an AddingRecord
        /// handler cancels.
        /// </summary>
        internal bool b(GridEXRow row, bool raiseAddingRecord)
        {
            if (currencyManager == null) return false;

            GetNewRowEventArgs args;
            System.Windows.Forms.CurrencyManager manager;
            object newRow;
            // When the logical row has no data yet, the GetNewRow event is raised first. If no
            // handler supplies an object, the list creates one while the grid's PositionChanged
            // handler a is detached, and the manager's position after that call becomes the row's
            // bound index.
            if (row.LogicalRow.Data == null)
            {
                args = new GetNewRowEventArgs();
                OnGetNewRow(args);
                if (args.NewRow == null)
                {
                    manager = row.LogicalRow.GetTableRows().GetCurrencyManager();
                    currencyManager.PositionChanged -= new EventHandler(a);
                    newRow = row.LogicalRow.GetNewRow();
                    int position = manager.Position;
                    row.LogicalRow.SetBoundIndex(position);
                    currencyManager.PositionChanged += new EventHandler(a);
                    row.j = false;
                }
                else
                {
                    newRow = args.NewRow;
                    row.j = true;
                }
            }
            else
            {
                // A logical row that already holds data reuses that object, and row.j is left
                // unchanged.
                newRow = row.LogicalRow.Data;
            }
            // BeginEdit is called on any IEditableObject before it is attached, so a cancel below
            // can roll it back.
            if (newRow is IEditableObject)
            {
                ((IEditableObject)newRow).BeginEdit();
            }
            row.LogicalRow.SetDataRow(newRow);
            if (raiseAddingRecord)
            {
                CancelEventArgs e = new CancelEventArgs();
                OnAddingRecord(e);
                // On cancel, an IEditableObject is rolled back with the PositionChanged handler
                // detached again. The row then gets no data object, and false is returned.
                if (e.Cancel)
                {
                    if (newRow != null && typeof(IEditableObject).IsAssignableFrom(newRow.GetType()))
                    {
                        currencyManager.PositionChanged -= new EventHandler(a);
                        ((IEditableObject)newRow).CancelEdit();
                        currencyManager.PositionChanged += new EventHandler(a);
                    }
                    row.LogicalRow.SetDataRow(null);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// In SingleCard view the width is derived from the client width minus CardSpacing on both
        /// sides. Example: client width 600 and spacing 12 give 576. The stored cji is used in the
        /// other views, and setting it repaints only in CardView.
        /// </summary>
        [Description("The width, in pixels, of cards.")]
        [Category("Card View")]
        [DefaultValue(250)]
        public int CardWidth
        {
            get
            {
                if (view == View.SingleCard)
                {
                    return ClientRectangle.Width - CardSpacing * 2;
                }
                return cji;
            }
            set
            {
                if (value != cji)
                {
                    cji = value;
                    if (View == View.CardView) InvalidateRecords();
                }
            }
        }

        /// <summary>
        /// The prefix is stored as given, including null. Records are repainted only in CardView.
        /// </summary>
        [Localizable(true)]
        [Description("Text used as prefix in card captions.")]
        [Category("Card View")]
        [DefaultValue("")]
        public string CardCaptionPrefix
        {
            get
            {
                return cjj;
            }
            set
            {
                if (value != cjj)
                {
                    cjj = value;
                    if (view == View.CardView) InvalidateRecords();
                }
            }
        }

        /// <summary>
        /// A change repaints records in any view except TableView. In SingleCard view it also
        /// changes the card width derived in CardWidth.
        /// </summary>
        [DefaultValue(12)]
        [Category("Card View")]
        [Description("The space, in pixels, between cards.")]
        public int CardSpacing
        {
            get
            {
                return cardSpacing;
            }
            set
            {
                if (value != cardSpacing)
                {
                    cardSpacing = value;
                    if (view != View.TableView) InvalidateRecords();
                }
            }
        }

        /// <summary>
        /// A change invalidates the whole control rather than just the records, and only outside
        /// TableView.
        /// </summary>
        [Category("Card View")]
        [Description("Indicates whether cards have borders.")]
        [DefaultValue(true)]
        public bool CardBorders
        {
            get
            {
                return cjl;
            }
            set
            {
                if (value != cjl)
                {
                    cjl = value;
                    if (view != View.TableView) Invalidate();
                }
            }
        }

        /// <summary>
        /// Records are repainted only in CardView when the value changes.
        /// </summary>
        [Description("Indicates whether empty fields should be shown in a card.")]
        [Category("Card View")]
        [DefaultValue(true)]
        public bool ShowEmptyFields
        {
            get
            {
                return cjm;
            }
            set
            {
                if (value != cjm)
                {
                    cjm = value;
                    if (view == View.CardView) InvalidateRecords();
                }
            }
        }

        /// <summary>
        /// Only stores the flag. No repaint or re-sort happens when it changes.
        /// </summary>
        [Description("Indicates whether the control should sort rows when user clicks in a column header.")]
        [Category("Behavior")]
        [DefaultValue(true)]
        public bool AutomaticSort
        {
            get
            {
                return cjn;
            }
            set
            {
                if (value != cjn)
                {
                    cjn = value;
                }
            }
        }

        /// <summary>
        /// Records are repainted only in CardView when the value changes.
        /// </summary>
        [Category("Card View")]
        [Description("Indicates whether the user can resize cards.")]
        [DefaultValue(true)]
        public bool AllowCardSizing
        {
            get
            {
                return cjo;
            }
            set
            {
                if (value != cjo)
                {
                    cjo = value;
                    if (view == View.CardView) InvalidateRecords();
                }
            }
        }

        /// <summary>
        /// Turning the option off first expands every displayed card through ExpandCards. Records
        /// are repainted outside TableView.
        /// </summary>
        [Description("Indicates whether cards can be expanded and collapsed")]
        [Category("Card View")]
        [DefaultValue(true)]
        public bool ExpandableCards
        {
            get
            {
                return cjq;
            }
            set
            {
                if (value != cjq)
                {
                    cjq = value;
                    if (!cjq) ExpandCards();
                    if (view != View.TableView) InvalidateRecords();
                }
            }
        }

        /// <summary>
        /// A change repaints records in every view except SingleCard.
        /// </summary>
        [Category("Card View")]
        [Description("Indicates whether card caption bars are shown.")]
        [DefaultValue(true)]
        public bool CardHeaders
        {
            get
            {
                return cjr;
            }
            set
            {
                if (value != cjr)
                {
                    cjr = value;
                    if (view != View.SingleCard) InvalidateRecords();
                }
            }
        }

        public void CollapseCards()
        {
            // Cards are collapsed only outside table view. ExpandCards has no such view check. o()
            // runs even when dataManager is null.
            if (dataManager != null && view != View.TableView)
            {
                // Only rows from index 0 to ListDisplayCount minus 1 of the displayed list are
                // collapsed.
                for (int i = 0; i < dataManager.GetRows().ListDisplayCount; i++)
                {
                    InternalRow card = dataManager.GetRows().GetDisplayedRow(i);
                    card.SetCardExpanded(false);
                }
            }
            InvalidateRecords();
        }

        /// <summary>
        /// Expands every displayed card, in any view, and repaints the records even when
        /// dataManager is null.
        /// </summary>
        public void ExpandCards()
        {
            if (dataManager != null)
            {
                for (int i = 0; i < dataManager.GetRows().ListDisplayCount; i++)
                {
                    InternalRow card = dataManager.GetRows().GetDisplayedRow(i);
                    card.SetCardExpanded(true);
                }
            }
            InvalidateRecords();
        }

        /// <summary>
        /// Values that are not defined in HideSelection throw InvalidEnumArgumentException. The
        /// selection is repainted only when the control does not contain the focus.
        /// </summary>
        [Description("Indicates how selected items will be displayed when the GridEX control is not focused.")]
        [Category("Appearance")]
        [DefaultValue(HideSelection.Highlight)]
        public HideSelection HideSelection
        {
            get
            {
                return cjs;
            }
            set
            {
                if (!Enum.IsDefined(typeof(HideSelection), value))
                {
                    throw new InvalidEnumArgumentException();
                }
                if (value != cjs)
                {
                    cjs = value;
                    if (!ContainsFocus) invalidateAllSelection();
                }
            }
        }

        /// <summary>
        /// Values that are not defined in BackgroundImageDrawMode throw
        /// InvalidEnumArgumentException. A valid change invalidates the whole control.
        /// </summary>
        [Category("Appearance")]
        [Description("Indicates how the background image should be drawn.")]
        [DefaultValue(BackgroundImageDrawMode.TiledCenter)]
        public BackgroundImageDrawMode BackgroundImageDrawMode
        {
            get
            {
                return cjt;
            }
            set
            {
                if (!Enum.IsDefined(typeof(BackgroundImageDrawMode), value))
                {
                    throw new InvalidEnumArgumentException();
                }
                if (value != cjt)
                {
                    cjt = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The base handling runs first, then the records are repainted so they are measured and
        /// drawn with the new font.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            InvalidateRecords();
        }

        /// <summary>
        /// A change repaints all records in every view.
        /// </summary>
        [Description("Indicates whether the control should paint every other row using the AlternatingRowFormatStyle settings")]
        [Category("Appearance")]
        [DefaultValue(false)]
        public bool AlternatingColors
        {
            get
            {
                return cju;
            }
            set
            {
                if (value != cju)
                {
                    cju = value;
                    InvalidateRecords();
                }
            }
        }

        /// <summary>
        /// Negative values throw ArgumentOutOfRangeException. A valid change is only stored, with
        /// no repaint.
        /// </summary>
        [Description("The distance, in pixels, between tables in hierarchical mode.")]
        [DefaultValue(4)]
        [Category("Table View")]
        public int TableSpacing
        {
            get
            {
                return cjv;
            }
            set
            {
                if (value < 0) throw new ArgumentOutOfRangeException();
                if (value != TableSpacing)
                {
                    cjv = value;
                }
            }
        }

        /// <summary>
        /// Commits the current record, runs rowCache.ClearCellCaches(), and re-enters the same position with currentRow
        /// cleared. Any exception is swallowed, and o() always runs.
        /// </summary>
        internal void aq()
        {
            try
            {
                // UpdateData runs only when the current row is a plain record, not a new or filter
                // row.
                if (currentRow != null && currentRow.RowType == RowType.Record)
                {
                    UpdateData();
                }
                rowCache.ClearCellCaches();
                if (currentRow != null && currentRow.RowType == RowType.Record)
                {
                    // The position is read before currentRow is cleared, and SetRowInRange
                    // re-enters that same position with no current row set.
                    int position = Row;
                    currentRow = null;
                    SetRowInRange(position);
                }
            }
            catch
            {
            }
            finally
            {
                InvalidateRecords();
            }
        }
        /// <summary>
        /// Handles a reset from a currency manager. A manager other than the grid's own only runs
        /// aq(). For the grid's own manager, g() runs, the current row is cleared and a new
        /// position is chosen, and then ResetDataSource is raised.
        /// </summary>
        internal void b(System.Windows.Forms.CurrencyManager manager)
        {
            if (manager != currencyManager)
            {
                aq();

                return;
            }
            g();
            currentRow = null;
            if (currencyManager != null && currencyManager.Count > 0)
            {
                // A list with items but position -1 is refreshed before Current is read.
                if (currencyManager.Position == -1) currencyManager.Refresh();

                GridEXRow row = GetRow(currencyManager.Current);
                // The row of the manager's current item is used when it is visible. Otherwise row
                // 0 is entered.
                if (row != null && row.IsVisible)
                {
                    Row = row.Position;
                }
                else
                {
                    SetRowInRange(0);
                }
            }
            else if (rootTable != null && rootTable.HasAddNewOption)
            {
                MoveToNewRecord();
            }
            else
            {
                Row = GridEX.emptyCurrentRow;
            }
            OnResetDataSource(EventArgs.Empty);
        }
        /// <summary>
        /// Raised when the data source has changed.
        /// </summary>
        public event EventHandler ResetDataSource
        {
            // Add and remove combine into and remove from cjw, with each accessor synchronized on
            // the instance.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                cjw = (EventHandler)System.Delegate.Combine(cjw, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                cjw = (EventHandler)System.Delegate.Remove(cjw, value);
            }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected virtual void OnResetDataSource(EventArgs e)
        {
            // Raises ResetDataSource only when a handler is attached.
            if (cjw != null) cjw(this, e);
        }
        /// <summary>
        /// Rebuilds the displayed rows. It clears the selection, shows the unfiltered rows again,
        /// remakes the list, commits through aq() and moves to row 0. An exception from
        /// SetRowInRange is ignored, and nothing happens when dataManager is null.
        /// </summary>
        internal void ar()
        {
            if (dataManager != null)
            {
                rootTable.gvx();
                selectedItems.Clear();

                dataManager.GetRows().RedisplayUnfilteredRows();
                if (rootTable != null)
                {
                    rootTable.gvu();
                }
                dataManager.GetRows().MakeList();
                rootTable.gvy();
                InvalidateRecords();
                aq();
                try
                {
                    SetRowInRange(0);
                }
                catch
                {
                }
                InvalidateRecords();
            }
        }
        /// <summary>
        /// Removes all currently defined filters from the grid.
        /// </summary>
        public void RemoveFilters()
        {
            // A pending edit is committed before the filters are cleared.
            UpdateData();

            // The filterRow reference is dropped, so FilterRow below hands back the filter row of
            // the rebuilt lists.
            filterRow = null;
            if (rootTable != null)
            {
                rootTable.gvx();
                rootTable.gvt();
            }
            if (dataManager != null)
            {
                // Unfiltered rows are shown again and aq() commits and re-enters the position,
                // only when a data manager exists.
                dataManager.GetRows().RedisplayUnfilteredRows();
                aq();
            }
            if (rootTable != null)
            {
                rootTable.gvy();
            }
            // A current filter row gives way to the new, empty one of the rebuilt lists.
            if (currentRow != null && currentRow.RowType == RowType.FilterRow)
                SetCurrentRow(FilterRow);
        }
        /// <summary>
        /// Applies the filter row. ApplyingFilter is raised only while cjx is clear, and cjx stays
        /// set during the handler, so a nested call does not raise it again. A cancel returns false
        /// without touching the filter.
        /// </summary>
        private bool @as()
        {
            if (!cjx)
            {
                if (currentRow != null && currentRow.RowType == RowType.FilterRow && currentRow.DataChanged)
                {
                    cjx = true;
                    CancelEventArgs e = new CancelEventArgs(false);
                    OnApplyingFilter(e);
                    cjx = false;

                    if (e.Cancel) return false;
                }
            }
            // Conditions are built only in Automatic mode, with the current row being the changed
            // filter row. Each filled cell adds one condition joined with And.
            if (filterMode == FilterMode.Automatic && currentRow != null && currentRow.RowType == RowType.FilterRow && currentRow.DataChanged)
            {
                GridEXFilterCondition condition = new GridEXFilterCondition();

                foreach (GridEXCell c in filterRow.Cells)
                {
                    // Cells whose value is null or whose text is empty add no condition.
                    if (c.Value != null && c.Text != "")
                    {
                        object val = c.Value;
                        // Columns that compare by text use the cell text in place of its value.
                        if (c.Column.CompareTarget == ColumnCompareTarget.Text) val = c.Text;

                        GridEXFilterCondition conditionC;
                        if (val is string)
                        {
                            string valString = (string)val;
                            // Percent signs mark wildcards. "%ab%" gives Contains "ab", "ab%"
                            // gives BeginsWith "ab", "%ab" gives EndsWith "ab", and "ab" gives
                            // Equal. A lone "%" becomes "%%" and so gives Contains with an empty
                            // string.
                            if (valString == "%") valString = "%%";
                            if (valString.StartsWith("%") && valString.EndsWith("%"))
                            {
                                valString = valString.Substring(1, valString.Length - 2);
                                conditionC = new GridEXFilterCondition(c.Column, ConditionOperator.Contains, valString);
                                condition.AddCondition(LogicalOperator.And, conditionC);
                            }
                            else if (valString.EndsWith("%"))
                            {
                                conditionC = new GridEXFilterCondition(c.Column, ConditionOperator.BeginsWith, valString.Substring(0, valString.Length - 1));
                                condition.AddCondition(LogicalOperator.And, conditionC);
                            }
                            else if (valString.StartsWith("%"))
                            {
                                valString = valString.Substring(1);
                                conditionC = new GridEXFilterCondition(c.Column, ConditionOperator.EndsWith, valString);
                                condition.AddCondition(LogicalOperator.And, conditionC);
                            }
                            else
                            {
                                conditionC = new GridEXFilterCondition(c.Column, ConditionOperator.Equal, valString);
                                condition.AddCondition(LogicalOperator.And, conditionC);
                            }
                        }
                        else
                        {
                            if (val is DateTime)
                            {
                                DateTime d = (DateTime)val;
                                TimeSpan t = d.TimeOfDay;
                                // A date with no time part covers its whole day: Between that
                                // midnight and 23 h 59 min 59 s 59 ms later. A date with a time is
                                // matched with Equal.
                                if (t.TotalMilliseconds == 0)
                                {
                                    conditionC = new GridEXFilterCondition(c.Column, ConditionOperator.Between, val, ((DateTime)val).Add(new TimeSpan(0, 23, 59, 59, 59)));
                                    condition.AddCondition(LogicalOperator.And, conditionC);
                                    continue;
                                }
                            }

                            conditionC = new GridEXFilterCondition(c.Column, ConditionOperator.Equal, val);
                            condition.AddCondition(LogicalOperator.And, conditionC);
                        }
                    }
                }

                // Cell and row change flags are cleared before filtering, so the same edit is not
                // applied twice.
                if (filterRow != null)
                {
                    foreach (GridEXCell c in filterRow.Cells)
                    {
                        if (c.DataChanged)
                        {
                            c.RawDataChanged = false;
                        }
                    }
                    filterRow.SetDataChanged(false);
                }
                // With conditions, cjy is cleared, the filter is applied, the filter row becomes
                // current with Row set to -2, and the row count is recalculated. With none, cjy is
                // set and the filter is removed. FilterApplied is raised in both cases.
                if (condition.Conditions.Count > 0)
                {
                    cjy = false;
                    rootTable.ApplyFilter(condition);
                    SetCurrentRow(filterRow);
                    Row = -2;
                    RecalcRowCount();
                }
                else
                {
                    cjy = true;
                    rootTable.RemoveFilter();
                }

                OnFilterApplied(EventArgs.Empty);
            }
            else if (filterRow != null)
            {
                // Outside Automatic mode, or when the current row is not a changed filter row,
                // only the change flags are cleared. No filter is applied, and the call still
                // returns true.
                foreach (GridEXCell c in filterRow.Cells)
                {
                    if (c.DataChanged)
                    {
                        c.RawDataChanged = false;
                    }
                }
                filterRow.SetDataChanged(false);
            }

            return true;
        }
        /// <summary>
        /// Passes the changed table's columns on to the row list.
        /// </summary>
        internal void p(GridEXTable q)
        {
            dataManager.GetRows().OnTableColumnsChanged(q);
        }
        /// <summary>
        /// Passes both tables on to the row list's child-table handling.
        /// </summary>
        internal void a(GridEXTable q, GridEXTable r)
        {
            dataManager.GetRows().OnChildTablesChanged(q, r);
        }

        /// <summary>
        /// Determines if a filter row should be displayed and whether it filters row automatically.
        /// </summary>
        [DefaultValue(FilterMode.None)]
        [Category("Behavior")]
        [Description("Determines if a filter row should be displayed and whether it filters row automatically.")]
        public FilterMode FilterMode
        {
            // Before the mode changes, a pending filter-row edit is accepted. Switching to None
            // removes all filters, and records are repainted for any change.
            get
            {
                return filterMode;
            }
            set
            {
                if (value != filterMode)
                {
                    if (currentRow != null && currentRow.RowType == RowType.FilterRow)
                    {
                        AcceptEdit();
                    }
                    filterMode = value;
                    if (filterMode == FilterMode.None) RemoveFilters();
                    InvalidateRecords();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected internal override void OnNavigatorButtonClick(int button)
        {
            // Navigator buttons 0 to 4 map to first, previous, next, last and new record. Other
            // indexes do nothing, and focus returns to the grid either way.
            switch (button)
            {
                case 0: MoveFirst(); break;
                case 1: MovePrevious(); break;
                case 2: MoveNext(); break;
                case 3: MoveLast(); break;
                case 4: MoveToNewRecord(); break;
            }
            GridUtilities.FocusControl(this);
        }

        protected internal override void OnNavigatorMoveToRow(int row)
        {
            // If MoveTo throws, awr.b is given the current row's bound index, or -1 with no
            // current row, and the error is reported with the built-in navigator error text.
            try
            {
                MoveTo(row);
            }
            catch
            {
                if (currentRow != null)
                {
                    awr.b(currentRow.LogicalRow.BoundIndex);
                }
                else
                {
                    awr.b(-1);
                }
                var g = new System.Exception(builtInTexts[GridEXBuiltInText.RecordNavigatorError]);
                this.HandleError(g, true);
            }

            GridUtilities.FocusControl(this);
        }

        /// <summary>
        /// Moves the record position to the specified index in the underlying list.
        /// </summary>
        /// <param name="rowIndex">The new position of the record pointer.</param>
        public void MoveToRowIndex(int rowIndex)
        {
            // When the manager is already at rowIndex, handler a is called directly, so the
            // request still runs the same handling as a position change.
            if (currencyManager.Position != rowIndex)
            {
                currencyManager.Position = rowIndex;
            }
            else
            {
                this.a(currencyManager, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Moves the position to the specified row by record position.
        /// </summary>
        /// <param name="recordPosition">The new position of the record pointer.</param>
        /// <exception cref="InvalidOperationException" on="GridEXTable">
        /// The <see cref="GridEXTable"/>'s associated <see cref="GridEX"/> control does not have a data source.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="recordPosition"/> is greater than the number of records in the underlying list of the <see cref="GridEXTable"/>.
        /// </exception>
        public void MoveTo(int recordPosition)
        {
            if (currencyManager == null) throw new InvalidOperationException();
            InternalRow row = null;
            // −1 takes the row from dataManager.GetRows().a() instead of looking up a record position. A
            // position with no row throws ArgumentOutOfRangeException.
            if (recordPosition == -1)
            {
                // Without a currencyManager an InvalidOperationException is thrown before any
                // lookup.
                row = dataManager.GetRows().CurrentRow;
            }
            else
            {
                row = dataManager.GetRows().GetRow(recordPosition);
            }
            if (row == null) throw new ArgumentOutOfRangeException();
            // Parent rows are expanded before the move, and af() runs after it.
            row.ExpandParentRows();

            MoveToRow(row.Position);
            af();
        }
        /// <summary>
        /// Moves the position to the specified row.
        /// </summary>
        /// <param name="row">The new current row of the data grid.</param>
        /// <exception cref="InvalidOperationException" on="GridEXRow">
        /// <paramref name="row"/> does not belong to this <see cref="GridEX"/> control.
        /// </exception>
        public void MoveTo(GridEXRow row)
        {
            // A null row sets Row to -3. A row of another grid throws InvalidOperationException.
            if (row != null)
            {
                if (row.GridEX == this)
                {
                    row.LogicalRow.ExpandParentRows();
                    MoveToRow(row.Position);
                    af();
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
            else
            {
                Row = -3;
            }
        }
        /// <summary>
        /// Moves to the first row.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// The <see cref="GridEXTable"/>'s associated <see cref="GridEX"/> control does not have a data source.
        /// </exception>
        public void MoveFirst()
        {
            if (currencyManager == null) throw new InvalidOperationException();
            // Nothing happens when the current row is already at index 0 and currentRow.Table.a() is
            // true.
            if (currentRow != null && currentRow.Table.IsRootTable && currentRow.LogicalRow.BoundIndex == 0)
            {
                return;
            }

            // In SingleCard view only FirstRow is reset to 0, and the current row is not moved.
            if (view == View.SingleCard)
            {
                FirstRow = 0;
                return;
            }
            // In the other views the first record's parents are expanded and af() runs only when
            // MoveToRow reports success.
            FirstRow = 0;
            InternalRow row = dataManager.GetRows().GetRow(0);
            if (row != null)
            {
                row.ExpandParentRows();
                if (MoveToRow(row.Position))
                {
                    af();
                }
            }
        }
        /// <summary>
        /// Moves to the previous row.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// The <see cref="GridEXTable"/>'s associated <see cref="GridEX"/> control does not have a data source.
        /// </exception>
        public void MovePrevious()
        {
            if (currencyManager == null) throw new InvalidOperationException();
            if (currentRow != null && currentRow.Table.IsRootTable && currentRow.LogicalRow.BoundIndex == 0)
            {
                return;
            }

            InternalRow row = null;
            if (currentRow != null)
            {
                // From a root new-record row placed at the bottom, or with no current row, the
                // move goes to the last record at index Count minus 1. Example: with 10 items,
                // GetRow(9).
                if (currentRow.RowType == RowType.NewRecord && currentRow.Table.IsRootTable && currentRow.Table.GetNewRowPosition() == NewRowPosition.BottomRow)
                {
                    row = dataManager.GetRows().GetRow(currencyManager.Count - 1);
                }
                else
                {
                    row = currentRow.LogicalRow.GetPreviousRow();
                }
            }
            else
            {
                row = dataManager.GetRows().GetRow(currencyManager.Count - 1);
            }
            if (row != null)
            {
                row.ExpandParentRows();
                if (MoveToRow(row.Position))
                {
                    af();
                }
            }
        }
        /// <summary>
        /// Moves to the next row.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// The <see cref="GridEXTable"/>'s associated <see cref="GridEX"/> control does not have a data source.
        /// </exception>
        public void MoveNext()
        {
            if (currencyManager == null) throw new InvalidOperationException();
            // This check does not depend on currentRow.Table.a(), unlike the other moves. With no current
            // row, the first record becomes current.
            if (currentRow != null && currentRow.LogicalRow.BoundIndex == currencyManager.Count - 1)
            {
                return;
            }

            InternalRow row = null;
            if (currentRow != null)
            {
                // A null next row leaves the position unchanged.
                row = currentRow.LogicalRow.GetNextRow();
            }
            else
            {
                row = dataManager.GetRows().GetRow(0);
            }
            if (row != null)
            {
                row.ExpandParentRows();
                if (MoveToRow(row.Position))
                {
                    af();
                }
            }
        }
        /// <summary>
        /// Moves to the last row.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// The <see cref="GridEXTable"/>'s associated <see cref="GridEX"/> control does not have a data source.
        /// </exception>
        public void MoveLast()
        {
            if (currencyManager == null) throw new InvalidOperationException();

            if (currentRow != null && currentRow.Table.IsRootTable && currentRow.LogicalRow.BoundIndex == currencyManager.Count - 1)
            {
                return;
            }

            // The last row is looked up at awr.c() minus 1 rather than at currencyManager.Count
            // minus 1, and af() runs only when MoveToRow succeeds.
            InternalRow row = dataManager.GetRows().GetRow(awr.c() - 1);
            if (row != null)
            {
                row.ExpandParentRows();
                if (MoveToRow(row.Position))
                {
                    af();
                }
            }
        }
    }
    #endregion
}
