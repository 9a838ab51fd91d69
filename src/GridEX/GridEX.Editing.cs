/*
 * Runs the grid's cell editing: it relays input from the active edit control to the grid, moves
 * the current cell, writes an edited value into the row, and deletes selected records. A cell move
 * goes through MoveToColumn. It resolves the target row and column, raises CurrentCellChanging,
 * commits the open editor with AcceptEdit, and calls UpdateData when the row changes. It then
 * syncs the currency manager and reopens an editor when AutoEdit is on. AcceptEdit turns the
 * editor's value into the column's type through the input mask, NotInList, conversion and
 * ParseEditValue steps, raises UpdatingCell, writes the cell according to the update mode, and
 * closes the editor through EndEditControl. EndEditControl detaches the handlers that
 * BindEditControl attached. The shared state is currentEditControl, currentRow and currentColumn,
 * plus the flags cjf and cjb that OnValidating sets to change how AcceptEdit ends an editor.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Globalization;
using System.Resources;
using System.Collections;
using System.Reflection;

using Janus.Windows.GridEX;
using Janus.Windows.GridEX.EditControls;
using Janus.Windows.Common;
using Janus.Windows.GridEX.Internal;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// Represents a ListView control very flexible to customize.
	/// </summary>
    public partial class GridEX : Janus.Windows.GridEX.ScrollableBase, ISupportInitialize, IFormatStyleOwner, IJanusXmlLayoutsSupport, IJanusControl, ITextBoxOwner
    {

        #region Events consumption and event raising

        /// <summary>
        /// The editor is a child control, so its double-click arrives here and not on the grid. The
        /// mouse position is converted to grid client coordinates and hit-tested. That way the
        /// grid's DoubleClick, and RowDoubleClick when the point is over a row area, fire as if the
        /// grid itself had been double-clicked.
        /// </summary>
        void EditControl_DoubleClick(object sender, EventArgs e)
        {
            Point p = PointToClient(Control.MousePosition);

            GridEXRow row = null;
            // Only the areas listed below look up a row. Any other area, such as a column header,
            // leaves row null, so only DoubleClick is raised.
            GridArea area = this.HitTest(p.X,p.Y);

            switch (area)
            {
                case GridArea.RowHeader:
                case GridArea.CardCaption:
                case GridArea.CardColumnHeader:
                case GridArea.Cell:
                case GridArea.GroupRow:
                case GridArea.GroupTotalRow:
                case GridArea.TotalRow:
                case GridArea.NewRowCell:
                case GridArea.FilterRow:
                case GridArea.GroupIndent:
                case GridArea.PreviewRow:
                case GridArea.CellButton:
                    int rpf = RowPositionFromPoint(p.X,p.Y);
                    // emptyCurrentRow means no row lies under the point, so GetRow is skipped and
                    // RowDoubleClick is not raised.
                    if (rpf != GridEX.emptyCurrentRow)
                    {
                        row =  GetRow(rpf);
                    }
                    break;
            }


            // DoubleClick is always raised, and always before RowDoubleClick, whatever area was
            // hit.
            base.OnDoubleClick (e);
            if (row != null)
            {
                this.OnRowDoubleClick (new RowActionEventArgs(row));
            }
        
        }

        private void EditControlClicked(LayoutItemHit click)
        {
            if (click.ItemType == LayoutItemType.CellColumnButton) {
                GridEXRow rowClicked = click.Item.GridEXRow; 
                if (rowClicked != null){
                    OnColumnButtonClick(
                        new ColumnActionEventArgs(click.Column));
                }
            }
            else if (click.ItemType == LayoutItemType.FilterClearButton)
            {
					// The pending edit is committed first, so a value typed in another cell is not
					// lost when the current row switches to the filter row.
					AcceptEdit();
                    this.Row = GridEX.filterRowPosition ;
                    // The filter cell of the clicked column in the filter row, now current, is
                    // given null through InitValue.
                    this.currentRow .Cells [click.Column].InitValue(null);
                    @as();
					SetDataChangedInternal(this.filterRow);
                    try
                    {
                        // Row is set to the filter row a second time after @as. Any exception from
                        // this assignment is swallowed, so the click still completes.
                        this.Row = GridEX.filterRowPosition;
                    }
                    catch
                    {
                    }
            }
        }

        /// <summary>
        /// ValueChanged handler of the active editor. For a selector column, the editor's value
        /// sets the row's check state. For other columns, the first change to an unchanged row
        /// raises FirstChange (not for the filter row) and marks the row as changed. The edited
        /// cell is flagged on every change. CellValueChanged is raised for both kinds of column,
        /// except in the filter row.
        /// </summary>
        private void OnEditControlChanged(object sender, EventArgs e)
        {
            if (currentColumn != null && currentRow != null)
            {
                if (currentColumn.ActAsSelector)
                {
					// The cast unboxes ConvertedValue, so it must hold a bool; a null or another
					// type makes the cast throw.
					currentRow.IsChecked = (bool)currentEditControl.ConvertedValue;
					
                }
                else
                {
                    
                    this.EnsureVisible();
                    
                    // This block runs only for the first change to a row. Later changes in the
                    // same row skip FirstChange and SetDataChangedInternal.
                    if (!currentRow.DataChanged)
                    {
                        // For a new-record row placed at the bottom, the row's configuration gets
                        // a new currency manager before the first change is recorded.
                        if (currentRow.RowType == RowType.NewRecord && 
                            currentRow.Table.NewRowPosition == NewRowPosition.BottomRow )
                        {
                            RowConfiguration config = currentRow.LogicalRow.ConfigurationInternal;
                            config.NewCurrencyManager();
                        }
                        // The filter row gets no FirstChange. It still goes to
                        // SetDataChangedInternal, and its cell is flagged by the statement after
                        // this block.
                        if (currentRow.RowType != RowType.FilterRow)
                        {
                            currentRow.Cells[currentColumn].DataChanged = true;
                            OnFirstChange(new RowActionEventArgs(currentRow));
                        }
                            SetDataChangedInternal(currentRow); 
                        
                    }
                    // Setting the flag here as well covers edits in further cells of a row that is
                    // already marked as changed, where the block above is skipped.
                    currentRow.Cells [currentColumn].DataChanged = true;
                }
                // Raised after every value change of the editor, so a handler sees each
                // keystroke-level change, not just the committed value.
                if (currentRow.RowType != RowType.FilterRow)
                {
                    OnCellValueChanged(
                        new ColumnActionEventArgs(currentColumn));
                }
            }
        }

        /// <summary>
        /// Keys typed in the editor reach the grid's key handling through the base class with the
        /// same event args, so a Handled flag set there is visible to the editor's own processing.
        /// </summary>
        private void EditControl_KeyDown(object sender, KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        private void EditControl_KeyUp(object sender, KeyEventArgs e)
        {
            base.OnKeyUp(e);
        }

        private void EditControl_KeyPress(object sender, KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
        }
		
		/// <summary>
		/// The sender check makes sure only the editor that is currently active repaints the
		/// current row. An editor that has already been replaced is ignored.
		/// </summary>
		private void EditControl_ValueListSelectedValueChanged(object sender,EventArgs e)
		{
			if (sender == currentEditControl)
			{
				invalidateRow(this.currentRow);
			}
		}

       /// <summary>
       /// Only selected items whose row data is a Record, in a table whose AllowDelete is not
       /// False, are deleted. DeletingRecords can cancel the whole operation and DeletingRecord can
       /// cancel a single row. While rows are removed, handler a is detached from PositionChanged
       /// and each row's table has list-change notifications suspended. Both are restored in a
       /// finally block, after which the rows are rebuilt and a new current row is chosen.
       /// </summary>
       public void Delete()
        //	Deletes the selected records.
		{
                if (this.selectedItems.Count > 0)
                {
                // The current position and the current row's record are captured before anything
                // is removed, to choose the new current row afterwards.
                int pos = this.Row;
                InternalRow current = null;
                if (currentRow != null)
                    current = currentRow.LogicalRow.GetRecordInternal();
                // al fixes the set of rows to delete. The same list later drives the
                // ResumeListChanged calls in the finally block.
                ArrayList al = new ArrayList(this.selectedItems.Count);
                foreach (GridEXSelectedItem i in this.selectedItems)
                {
                    if (i.rowData.RowType == InternalRowType.Record && i.Table.AllowDelete != InheritableBoolean.False)
                        al.Add(i.rowData);
                }
				// If no selected row can be deleted, the method returns before DeletingRecords is
				// raised, and nothing is suspended or detached.
				if (al.Count == 0) return;
                CancelEventArgs cea = new CancelEventArgs(false);
                OnDeletingRecords(cea);
                if (cea.Cancel)
                    return;

                int rowsDeleted = 0;

                // cix stays true for the whole deletion and is reset in the finally block, even
                // when removal throws.
                this.cix = true;
                try
                {
                try
                {

                    // Removing with a new delegate instance works because delegates compare equal
                    // by target and method. The handler is attached again in the finally block.
                    currencyManager.PositionChanged -= new EventHandler(a);
                    // SuspendListChanged is called once per row in al, not once per table.
                    // ResumeListChanged in the finally block walks the same list, so the calls
                    // pair up one to one.
                    foreach (InternalRow r in al) r.Table.SuspendListChanged(); // the rows are made again once, by InitRows

					// Rows are removed in the order InternalRowComparer gives. Each removal uses
					// the row's BoundIndex read inside the loop, so this order decides the index
					// each later removal sees.
					InternalRowComparer c = new InternalRowComparer() ;
	                al.Sort(c );
                    

					for(int i = 0; i < al.Count; i++)
					{
					     InternalRow selRow = (InternalRow)al[i];
						RowConfiguration jc = selRow.ConfigurationInternal;

						int position = selRow.BoundIndex;
						
						GridEXRow row = g(selRow);
						RowActionCancelEventArgs args = new RowActionCancelEventArgs(row);
                        // A cancel here skips only this row. It is not counted in rowsDeleted, and
                        // the loop moves on to the next row.
                        OnDeletingRecord(args);
                        if (args.Cancel)
                            continue;
					
						// There are three removal routes. A configuration that allows currency
						// changes removes through its currency manager, or through RemoveItem when
						// it has none. A configuration that does not allow them uses DeleteRow.
						if (jc.AllowCurrencyChanges)
						{
							if (jc.HasCurrencyManager)
							{
								jc.CurrencyManager.RemoveAt(position);
							}
							else
							{
								jc.RemoveItem(position);
							}
						}
						else
						{
							jc.DeleteRow(position);
						}
						// The count includes only rows whose removal call returned without
						// throwing.
						rowsDeleted ++;
					}
				
				}
				catch (Exception ex)
				{
					// Any exception ends the loop, so the remaining rows are not deleted.
					// HandleError is asked to show a message; with EventErrorHandling off, it
					// rethrows, and the finally block still runs.
					HandleError(ex,true);
				}
                }
				finally
				{

                // The PositionChanged handler, the list-change notifications and cix are restored
                // before InitRows, so the rebuild runs with notifications resumed.
                currencyManager.PositionChanged += new EventHandler(a);
                foreach (InternalRow r in al) r.Table.ResumeListChanged();
                this.cix = false;
                
				dataManager.ConfigurationInternal.InitRows();

                
                // Picks the new current row. The earlier current record is kept if it still has
                // pending changes. Otherwise the same position is kept while it is in range. An
                // empty grid gets -3. Past the end, the position moves back: with pos 9 and rowCount 8
                // after deleting two of ten rows, Row becomes 7.
                if (current != null && current.HasChanges)
                {
                    this.Row = current.Position;
                    this.SetUpdateFocusDataBinding();
                }
                else if (pos < RowCount )
                {
                    this.Row = pos;
                    this.SetUpdateFocusDataBinding ();
                }
                else if (RowCount == 0 )
                {
                    this.Row = -3;
                    // SelectionChanged is raised only if the grid had a current row before the
                    // deletion, meaning pos was not already -3.
                    if (pos != -3)
                        OnSelectionChanged (EventArgs.Empty );
                }
                else
                {

                    if (pos - 1 < this.rowCount)
                    {
                        this.Row = pos - 1;
                    }
                    else
                    {
                        // When pos is two or more past the end, Row goes to the last record. With
                        // pos 9 and rowCount 5, Row becomes 4.
                        this.Row = this.rowCount - 1;
                    }
                    this.SetUpdateFocusDataBinding();
                }
                // SetDataChanged and InvalidateRecords are inside the finally block, so the grid
                // is refreshed even after a failed removal.
                this.SetDataChanged();
					this.InvalidateRecords ();

                 
				}
				// RecordsDeleted is outside the finally block. It is skipped when HandleError
				// rethrew, and it is raised only if at least one row was removed.
				if (rowsDeleted > 0)
				{
					OnRecordsDeleted(EventArgs.Empty);
                    this.EnsureVisible();
				}
				
            }
        }

        /// <summary>
        /// GotFocus handler that OnValidating attaches to a custom editor control parked above the
        /// grid. On its first focus it detaches itself, sets cjb, gives focus back to the grid, and
        /// removes the control from Controls. With cjb set, OnValidating no longer tries to update
        /// data.
        /// </summary>
        private void editControlSized(object sender, EventArgs e)
        {
            Control cs = (Control)sender;
            cs.GotFocus -= new EventHandler(editControlSized);
            cjb = true;
            this.Focus();
            this.Controls.Remove(cs);
	    }

        /// <summary>
        /// cjf is true while validation runs. AcceptEdit does not call EndEditControl while cjf is
        /// set, so OnValidating ends the editor itself. Unless cjb is set, pending row changes are
        /// committed with UpdateData when coz and DataChanged are true. A failed update restores
        /// the editor and cancels validation. Last, the open edit is committed with AcceptEdit, and
        /// a rejection also cancels validation.
        /// </summary>
        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            cjf = true;
            if (!cjb)
            {
				// The editor, and the custom control of a Custom edit type, are captured before
				// UpdateData, because they are needed to restore the editor if the update fails.
				EditControlHost editControl = this.currentEditControl ;
                Control editButton = null;
                if (this.currentEditControl != null && currentColumn != null && currentColumn.EditType == EditType.Custom)
                {
                    editButton = currentEditControl.EditControl;
                }
                EditMode currentEditMode = EditMode;
                // A cancel already set by the time this point is reached skips the update attempt.
                if (!e.Cancel && coz && this.DataChanged)
                {
                    if (!this.UpdateData())
                    {
                        // On failure the captured editor becomes current again. A live custom
                        // control is added back to the grid off-screen and shown, with
                        // editControlSized waiting for its focus. Otherwise EditMode is set back
                        // to its earlier value. Cancelling keeps focus from leaving the grid.
                        currentEditControl = editControl;
                        if (editButton != null && !editButton.IsDisposed)
                        {
                            editButton.GotFocus += new EventHandler(editControlSized);
                            // Top is set above the client area by the control's height plus 10. A
                            // control 20 pixels high goes to Top -30, fully hidden.
                            editButton.Top = -editButton.Height - 10;
                            this.Controls.Add(editButton);
                            editButton.Visible = true;
                        }
                        else
                        {
                            this.EditMode = currentEditMode;
                        }
                        e.Cancel = true;
                    }
                    else if (editControl != null && currentEditControl == null)
                    {
                        // The update succeeded and left no active editor, but AcceptEdit did not
                        // end it because cjf was set. So the captured editor is ended here.
                        EndEditControl(editControl);
                    }
                }
            }
            base.OnValidating (e);
			cjf = false;
            if (!e.Cancel)
            {
                // This runs after cjf is cleared, so AcceptEdit can end the editor here. A
                // rejected value cancels validation.
                e.Cancel = !AcceptEdit(true);
            }
        }
        
        
        /// <summary>
        /// With EventErrorHandling on, the Error event is raised with DisplayErrorMessage preset
        /// from displayMessage, and a handler may switch the message box off or change its text.
        /// With EventErrorHandling off, the exception is rethrown when displayMessage is true and
        /// dropped when it is false.
        /// </summary>
        private void HandleError(Exception ex,
            bool displayMessage )
        {
            if (EventErrorHandling)
            {
                ErrorEventArgs ea = new ErrorEventArgs(ex);
                ea.DisplayErrorMessage = displayMessage;
                OnError(ea);
                if (ea.DisplayErrorMessage)
                {
                    // Focus is read before the modal message box takes it. The grid gets focus
                    // back only if it had it before.
                    bool focusIn = base.ContainsFocus;
                    MessageBox.Show(ea.ErrorMessage);
                    if (focusIn)
                    {
                        GridUtilities.FocusControl(this);
                    }
                }

            }
            else  if (displayMessage )
            {
				throw ex ;
            }
        }
// <summary>
// Indicates whether the Error event should be raised when an exception occurs.
// </summary>

[DefaultValue (true),
Description("Indicates whether the Error event should be raised when an exception occurs.")]
public bool EventErrorHandling
{
// cjc is the flag HandleError reads to decide between raising Error and rethrowing.
get{return this.cjc ;}
set{this.cjc = value ;}
}


        /// <summary>
        /// Attached to the editor's GotFocus by BindEditControl. Editor focus is reported as grid
        /// focus unless chg is set. LostFocus below is always forwarded.
        /// </summary>
        private void ToolTip_GotFocus(object sender, EventArgs e)
        {
            if(!chg)
                OnGotFocus(e);
        }

        private void ToolTip_LostFocus(object sender, EventArgs e)
        {
            OnLostFocus(e);
        }

        #endregion

        #region Internal Routines

        /// <summary>
        /// The int argument is passed on as the row position, and the current column is kept.
        /// </summary>
        private bool MoveToColumn(int column)
        {
            return this.MoveToColumn(column, this.currentColumn);
        }

        /// <summary>
        /// Stays in the current row. currentRow must not be null here, because its Position is read
        /// directly.
        /// </summary>
        private bool MoveToColumn(GridEXColumn column)
        {
            return this.MoveToColumn(this.currentRow.Position, column);
        }

        /// <summary>
        /// Scans rightward from column position column for the first column left of the row's
        /// default column that can be selected and is visible in this row. If the scan reaches the
        /// default column, that column is used. For example, with the default column at position 3,
        /// a start at 1 and column 1 not selectable, it lands on 2 if 2 qualifies, otherwise on 3.
        /// The result goes to MoveToColumn, where null means the move has no current column.
        /// </summary>
        private bool NextVisibleCell(int position, int column)
        {
            GridEXColumn gexColumnNext = null;

            GridEXRow row ;
            // Positions below -2 give no row. -1 gives the new row only while it is visible, and
            // positions past rowCount-1 give no row. -2 goes to GetRecord with no filter-mode
            // check.
            if (position < -2 || (position == -1 && !this.IsNewRowVisible()))
                row = null;
            else
                if (position > (rowCount - 1))
                    row = null;
                else
                    row = g(dataManager.ConfigurationInternal.GetRecord(position));

            // A column index outside the row's table columns, or a missing row, leads to a move
            // with no current column.
            if (row != null && column >= 0 && column < row.Table.Columns.Count)
            {

                GridEXColumn gexColumn = GetDefaultColumnForRow(row);
                if (gexColumn != null)
                {

                    if (column < gexColumn.Position)
                    {
                        // A column whose column set is hidden counts as hidden, even if the column
                        // itself is visible.
                        GridEXColumn crcn = row.Table.Columns.GetColumnInPosition(column);
                        bool columnVisible = crcn.Visible;
            if (crcn.ColumnSet != null && !crcn.ColumnSet.Visible)
                            columnVisible = false;

			            if (MoveToColumn(row, crcn) 
                            && columnVisible != false)
                            {
							    gexColumnNext = crcn;
						    }
                        else
                        {
                            // Each failed candidate recurses with the next position. The recursion
                            // stops at the default column's position, where the else branch takes
                            // over.
                            return NextVisibleCell(position, column + 1);
                        }
                    }
                    else
                    {
                        gexColumnNext = gexColumn;
                    }
                }
            }
            else
            {
                gexColumnNext = null;
            }

            // Every path ends in a single call to MoveToColumn, so all of the move's events are
            // raised there.
            return MoveToColumn(position, gexColumnNext);
        }

        /// <summary>
        /// A null click, or one without a row or logical row, returns true and does not move. A
        /// filter row click moves to position -2. A group header row click moves with no column.
        /// Any other item moves to the row's position and the clicked column, passing loseFocus on.
        /// </summary>
        private bool HandleEditControlClicked(LayoutItemHit click, bool loseFocus)
        {
            if (click != null && click.Item.GridEXRow != null && click.Item.GridEXRow.LogicalRow != null )
            {
                if (click.Item.GridEXRow != null && click.Item.GridEXRow.LogicalRow.RowType == InternalRowType.FilterRow)
				{
					return MoveToColumn(-2,click.Column, loseFocus);
				}else
                if(click.ItemType != LayoutItemType.GroupHeaderRow)
                    return MoveToColumn(click.Item.GridEXRow.Position, click.Column, loseFocus);
                else
                    return MoveToColumn(click.Item.GridEXRow.Position, null);
            }else
                return true;
        }


        /// <summary>
        /// MoveToColumn reads this flag. Only when it is true is the currency manager's position
        /// synced to the new row.
        /// </summary>
        internal bool ConfirmSelection
        {
            get { return this.confirmSelection; }
            set { this.confirmSelection = value;}
        }

        #endregion

        #region Features support


        /// <summary>
        /// Maps a position to a row. -2 gives the filter row, but only when filtering is on. -1
        /// gives the new row only when it is visible. Records are 0 to rowCount-1: with rowCount 5, position
        /// 5 gives null.
        /// </summary>
        private GridEXRow GetRowForToolTip(int recordIndex)
        {
            if (recordIndex < 0)
            {
                if (recordIndex == -2 && this.filterMode != FilterMode.None)
                    return R();
                if (recordIndex == -1 && IsNewRowVisible())
                    return g(dataManager.ConfigurationInternal.GetRecord(-1));
                return null;
            }
            if (recordIndex <= rowCount - 1)
                return g(dataManager.ConfigurationInternal.GetRecord(recordIndex));
            return null;
        }

        private bool MoveToColumn(int position, GridEXColumn column)
        {
            return MoveToColumn(position, column, false);
        }

        /// <summary>
        /// Tests whether column can be the current column in row; nothing moves. A null or hidden
        /// column, or one that cannot be selected, fails. In column-set layout the column must have
        /// a visible column set. The SelectableCells flags then decide per row type, group headers
        /// always pass and other row types fail. For example, a column with RowCells but not
        /// NewRowCells passes in records and fails in the new row.
        /// </summary>
        private bool MoveToColumn(GridEXRow row, GridEXColumn column)
        {
            if (row == null || column == null || 
                !column.Selectable || !column.Visible)
                return false;

            if (column.Table != null)
            {
                if (column.Table.CellLayoutMode == CellLayoutMode.UseColumnSets)
                {
                    if (column.ColumnSet == null || !column.ColumnSet.Visible)
                        return false;
                }
            }

            switch (row.RowType)
            {
                case RowType.FilterRow :
                    return (column.SelectableCells & SelectableCells.FilterRowCells) != 0 ;
                case RowType.NewRecord :
                    return (column.SelectableCells & SelectableCells.NewRowCells) != 0 ;
                case RowType.GroupFooter :
                    return (column.SelectableCells & SelectableCells.GroupTotalRowCells) != 0 ;
                case RowType.GroupHeader :
                    return true;
                case RowType.Record  :
                    return (column.SelectableCells & SelectableCells.RowCells) != 0 ;
                case RowType.TotalRow :
                    return (column.SelectableCells & SelectableCells.TotalRowCells) != 0 ;
            
            }
            return false;
        }

        /// <summary>
        /// Resolves the row from a position: -2 is the filter row, -1 is the new row, and 0 to
        /// rowCount-1 are records. If the column cannot be selected in that row, the next selectable
        /// cell to its right is used. A column from another table is replaced by the row's current
        /// column. Moving to the cell that is already current returns true without raising any
        /// events.
        /// </summary>
        private bool MoveToColumn(int position, GridEXColumn column, bool loseFocus)
        {
            // The row comes from the same position mapping used for tooltips.
            GridEXRow row = GetRowForToolTip(position);
            GridEXColumn gexcolumnToMove;

            if (column != null && row != null)
            {
                if (row != null && column.Table == row.Table)
                {
                    gexcolumnToMove = column;
                    // When the requested cell cannot be selected in this row, the whole move is
                    // handed to NextVisibleCell. Its result is returned as is, and the events are
                    // raised inside that nested call.
                    if (MoveToColumn(row, gexcolumnToMove) == false)
                    {
                        if(column.Table.CellLayoutMode == CellLayoutMode.UseColumns)
                            return NextVisibleCell(position, gexcolumnToMove.Position);
                        else
                            return NextVisibleCell(position, gexcolumnToMove.Position );
                    }
                }
                else
                {
                    // A column from another table is replaced by the row's current column for that
                    // table.
                    gexcolumnToMove = GetCurrentColumnForRow(row);
                }
                if (gexcolumnToMove != null)
                {
                    // Outside TableView, rows that are not data-bound never get a current column.
                    if (view != View.TableView && row.LogicalRow.IsDataBoundRow == false)
                        gexcolumnToMove = null;
                }
            }
            else
            {
                gexcolumnToMove = null;
            }

            // Moving to the cell that is already current also covers the case where both row and
            // column are null.
            if(row == this.currentRow && gexcolumnToMove == this.currentColumn)
                return true;

            // Either a handler cancelling CurrentCellChanging or a rejected edit stops the move
            // and leaves the current cell as it was.
            System.ComponentModel.CancelEventArgs ea = new CurrentCellChangingEventArgs(row, gexcolumnToMove, false);
            OnCurrentCellChanging((CurrentCellChangingEventArgs)ea);
            if (ea.Cancel)
                return false; 
            if (!AcceptEdit())
                return false;

            // When chp is not -1, the move always ends with no current column.
            if (chp != -1)
                gexcolumnToMove = null;

            if (row != this.currentRow)
            {
	    		                
	            // Leaving a row commits its pending changes first. If that fails, the grid stays
	            // on the old row.
	            if (!UpdateData())
                {
                    return false;
                }

                // A position where the new row cannot go is moved to the last record, rowCount-1.
                if (!CanMoveToRow(position) 
                    && position != GridEX.emptyCurrentRow )
					position = this.rowCount - 1;
				
				// SetDataChangedInternal runs on currentRow before and after
				// SetNonCurrentDataBound, so if that call replaces currentRow, both the old and
				// the new row are passed.
				if (position != GridEX.emptyCurrentRow )
				{
					// The row is looked up again because position may have been changed to the
					// last record just above.
					row = GetRowForToolTip(position);
					this.SetDataChangedInternal(this.currentRow );
                    
                    SetNonCurrentDataBound(row);
					this.SetDataChangedInternal(this.currentRow );
				}else
				{
					
					this.SetDataChangedInternal(this.currentRow );
                    // An empty position leaves the grid with no data-bound current row.
                    SetNonCurrentDataBound(null);

				}
            }
            else if (currentColumn != gexcolumnToMove)
            {
                // Within the same row, a change of column only refreshes the row's change state.
                this.SetDataChangedInternal(this.currentRow);
            }
            AcceptEdit();

            // currentColumn is kept only if it belongs to the same table as the row that is now
            // current. Otherwise the grid has a current row without a current column.
            if (this.currentRow != null && gexcolumnToMove != null && this.currentRow.Table == gexcolumnToMove.Table)
                currentColumn = gexcolumnToMove;
            else
                currentColumn = null;
            if (row != null)
            {

                // A target at position -1, the new row, is replaced by the row that is now
                // current.
                if (row.Position == -1)
                {
                    row = this.currentRow;
                }

                // The currency manager is moved only when it exists, ConfirmSelection is true, and
                // the row has a bound index other than -1 that differs from the current position.
                // A row without its own currency manager skips the assignment but still toggles
                // ignorePositionChanged.
                if (this.currencyManager != null && confirmSelection)
                {
                    Janus.Windows.GridEX.Internal.InternalRow internalRow = row.LogicalRow;
                    int newPosition = internalRow.BoundIndex;

                    // ignorePositionChanged stays set only while currencyManager.Position is assigned. If the assignment throws,
                    // the error is reported and OnPositionChanged is called directly with ignorePositionChanged
                    // cleared.
                    if (newPosition != -1 && this.currencyManager.Position != internalRow.BoundIndex)
                    {
                        ignorePositionChanged = true;
                        if (internalRow.CurrencyManager != null)
                        {
                            try
                            {
                                currencyManager.Position = internalRow.BoundIndex;
                            }
                            catch (System.Exception e)
                            {
                                ignorePositionChanged = false;
                                HandleError(e, true);
                                this.a(currencyManager, EventArgs.Empty);
                            }
                        }
                        ignorePositionChanged = false;
                    }
                }
                // A position at or past RowCount retries the whole move on the last row with
                // loseFocus false. With RowCount 6 and position 6, the move goes to position 5.
                if (position >= RowCount)
					return MoveToColumn(RowCount - 1, column,false);
                row = GetRow(position);
                // When awr is set, the values passed to b depend on the row. For a new record in a
                // table with an add-new option, it gets -1 when Row is -1, Row when the row has no
                // bound index, and otherwise the bound index, followed by true. For other rows it
                // gets false and the bound index. Without a row it gets -1.
                if (this.awr != null)
                {
                    if (currentRow.Table.HasAddNewOption && currentRow.RowType == RowType.NewRecord)
                    {
                        if (Row == -1)
                        {
                            this.awr.b(-1);
                        }
                        else if (row.LogicalRow.BoundIndex == -1)
                        {
                            this.awr.b(Row);
                        }
                        else
                        {
                           this.awr.b(row.LogicalRow.BoundIndex);
                        }
                        this.awr.b(true);
                    }
                    else
                    {
                        this.awr.b(false);
                        this.awr.b(row.LogicalRow.BoundIndex);
                    }
                }
            }
            else
            {
                if(this.awr != null)
                    this.awr.b(-1);
            }
            EnsureVisible();

            // With AutoEdit on, an editor opens on the new cell. The only case that skips it is
            // when the move landed on the requested column and loseFocus is true.
            if (cjg)
            {
                if (currentColumn != column || !loseFocus)
                    startEditing(false, '\0', false);

            }
            // CurrentCellChanged is raised on every move that gets this far. The early return for
            // an unchanged cell raises neither this event nor CurrentCellChanging.
            OnCurrentCellChanged (EventArgs.Empty);
            return true;

        }

        /// <summary>
        /// Commits with parse errors enforced, so a rejected value keeps the editor open and
        /// returns false.
        /// </summary>
        internal bool AcceptEdit()
        {
            return AcceptEdit(true);
        }

        /// <summary>
        /// Returns false only when the value is rejected and the editor stays open; true otherwise,
        /// including when there is no editor. Values come from EndCustomEdit for Custom edit types,
        /// or from the input mask, NotInList and conversion steps for editors whose
        /// AtLeastOneEventUsed returns true. Editors that match neither produce no value. With
        /// throwOnParseErrors false, no path writes the cell; the editor is only closed, unless cjf
        /// is set.
        /// </summary>
        private bool AcceptEdit(bool throwOnParseErrors)
        {
            if (currentEditControl != null)
            {
                Janus.Windows.GridEX.EditControls.EditControlHost locale= this.currentEditControl;
                // currentEditControl is cleared before any event is raised. Anything those events reach that
                // calls AcceptEdit again therefore finds no active editor and returns true at
                // once. Every path that keeps the editor open puts locale back into currentEditControl.
                currentEditControl = null;
                
                // Without a current row, logical row or column, no value is handled, and the
                // editor goes straight to being closed.
                if (currentRow != null && currentRow.LogicalRow != null && currentColumn != null)
                {
                    GridEXColumn column = currentColumn;
                    object value = null;
                    bool setValue = false;
                    bool UpdateToMissmatch = false;
                    System.Exception parseException = null;
                    if (locale.EditType == EditType.Custom)
                    {
                        EndCustomEditEventArgs args = new EndCustomEditEventArgs(currentRow, locale.Column, locale.EditControl, locale.EmbeddedControl);
                        // CancelUpdate starts as true when errors are not enforced. It is acted on
                        // only when throwOnParseErrors is true.
                        args.CancelUpdate = !throwOnParseErrors;
                        OnEndCustomEdit(args);
                        // A handler that reports DataChanged gets the same treatment as a change
                        // in the editor: the cell is flagged, and FirstChange and CellValueChanged
                        // are raised.
                        if (args.DataChanged)
                        {
                            OnEditControlChanged(locale, EventArgs.Empty);
                        }
                        if (args.CancelUpdate && throwOnParseErrors)
                        {
                            currentEditControl =locale;
                            GridUtilities.FocusControl(currentEditControl);
                            return false;
                        }
						
                        setValue = args.DataChanged;
                        value = args.Value;  
                    }
                    else
                    if (locale.AtLeastOneEventUsed())
                    {
                        if (throwOnParseErrors)
                        {
                            bool inputMaskValue = false;
                            if (throwOnParseErrors)
                            {
                                // Invalid masked text raises InputMaskError with CancelUpdate as
                                // the default. CancelUpdate keeps the editor and refocuses it,
                                // DiscardChanges drops the edit, and ContinueUpdate uses the
                                // handler's text as the value.
                                MaskEdit editMasked = locale.InputMaskEditControl;
                                if (editMasked != null)
                                {
                                    if (!editMasked.IsTextValid())
                                    {
                                        InputMaskErrorEventArgs inputMaskErrorArgs = new InputMaskErrorEventArgs(locale.Column, editMasked.Text, InputMaskErrorAction.CancelUpdate);
                                        OnInputMaskError(inputMaskErrorArgs);
                                        switch (inputMaskErrorArgs.Action)
                                        {
                                            case InputMaskErrorAction.CancelUpdate:
                                                currentEditControl = locale;
                                                // Se vuelve a poner el focus en edit control
                                                // que perdio en el InputMaskError
                                                GridUtilities.FocusControl(currentEditControl);
                                                return false;
                                            // Clearing throwOnParseErrors skips NotInList and the
                                            // write phase below, so the editor closes and the cell
                                            // keeps its old value.
                                            case InputMaskErrorAction.DiscardChanges:
                                                throwOnParseErrors = false;
                                                break ;
                                            case InputMaskErrorAction.ContinueUpdate:
                                                value = inputMaskErrorArgs.Text;
                                                inputMaskValue = true;
                                                break ;
                                        }
                                    }
                                    else
                                    {
                                        // Valid masked text is used only when the column has a
                                        // mask and the editor holds some unmasked text.
                                        // IncludeLiterals chooses between the full text and the
                                        // unmasked text.
                                        if (currentColumn.InputMask.Length > 0 &&
                                            editMasked.UnmaskedText.Length > 0)
                                        {
                                            if (currentColumn.IncludeLiterals)
                                            {
                                                value = editMasked.Text;
                                            }
                                            else
                                            {
                                                value = editMasked.UnmaskedText;
                                            }
                                            inputMaskValue = true;
                                        }
                                    }
                                }
                            }
                            // NotInList is raised only for LimitToList columns outside the filter
                            // row, when the editor reports that the event is in use. A cancel
                            // keeps the editor open and focused.
                            if (throwOnParseErrors &&
                                locale.NotInListEventUsed() &&
                                locale.Column.LimitToList && 
                                currentRow.RowType != RowType.FilterRow)
                            {
                                string text = "";
                                // A null ConvertedValue is reported to NotInList as an empty
                                // string.
                                if (locale.ConvertedValue != null)
                                {
                                    text = GridUtilities.ToStringOrEmpty(locale.ConvertedValue );
                                }

                                // currentEditControl is restored before NotInList so that a cancel leaves the
                                // editor active and focusable. Without a cancel it is cleared
                                // again and the editor's currency manager is restored.
                                currentEditControl = locale;
                                NotInListEventArgs notInListArgs = new NotInListEventArgs(locale.Column,
                                    text, true);
                                OnNotInList(notInListArgs);
                                if (notInListArgs.Cancel)
                                {
                                    GridUtilities.FocusControl(currentEditControl);
                                    return false;
                                }
                                currentEditControl = null;
                                locale.RestoreCurrencyManager();
                            }

                            // Without a value from the input mask, the editor's converted value is
                            // used. A filter row that compares on text takes the editor's raw
                            // text.
                            if ((inputMaskValue == false))
                            {
                                value = locale.ConvertedValue;
                                if (currentRow.RowType == RowType.FilterRow && locale.Column.CompareTarget == ColumnCompareTarget.Text
                                    && locale.EditControl != null)
                                {
                                    value = locale.EditControl.Text;
                                }
                            }


                            // The target type comes from the column's type for the row's currency
                            // manager. A filter row that compares on text is converted to string.
                            object convertedValue = null;
                            Type colType ; 
                            try
                            {
                                colType = locale.Column.GetTypeForDataSource(currentRow.LogicalRow.CurrencyManager);

                                if (currentRow.RowType == RowType.FilterRow && locale.Column.CompareTarget == ColumnCompareTarget.Text)
                                    colType = typeof(System.String);

                                // Null, DBNull and values already of the target type skip
                                // conversion, and null becomes the column's edit value for the
                                // row. An empty string also becomes that edit value. Other strings
                                // are parsed, and DateTime gets its own two-step parse. A
                                // non-string that is assignable is kept. Otherwise a type
                                // converter is tried, and then Convert.ChangeType.
                                if (value != null && value != System.DBNull.Value && value.GetType() != colType)
								{
									if (value is string)
									{
										if (((string) value).Length == 0)
										{
											convertedValue = locale.Column.GetEditValue (this.currentRow .DataRow );
										}
										else
										{
											if (colType == typeof (System.DateTime ))
											{
												try
												{
													// The column's FormatString is tried first. Any
													// failure, including an empty format, falls back to
													// a culture-based parse.
													convertedValue = DateTime.ParseExact((string) value, locale.Column.FormatString , CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces
														| DateTimeStyles.NoCurrentDateDefault );
												}
												catch
												{
													// A null format provider makes DateTime.Parse use
													// the current culture.
													convertedValue = DateTime.Parse ((string)value, null ,DateTimeStyles.AllowWhiteSpaces
														| DateTimeStyles.NoCurrentDateDefault );
												}
											}
											else
											convertedValue = GridUtilities.ParseValue((string) value,colType , GridUtilities.GetCurrentCulture());
										}
									}
									else
									if (colType.IsAssignableFrom(value.GetType()))
									{
										convertedValue = value ;
									}
									else
									{
										// ChangeType is reached only when no type converter
										// produced a value, and it throws for conversions it does
										// not support, which lands in the catch below.
										convertedValue = GridUtilities.ConvertWithTypeConverter(value, colType);
										if (convertedValue == null)
										{
											convertedValue = Convert.ChangeType(value, colType);
										}
									}
								}
								else
								if (value == null)
								{
									convertedValue = locale.Column.GetEditValue(currentRow.DataRow);
								}
								else convertedValue = value ;

                            }
                            catch (System.Exception ex)
                            {
                                // A conversion failure is recorded rather than thrown. For a
                                // DateTime column with a FormatString, one more exact parse is
                                // tried with GetCurrentCulture, and success clears the error.
                                parseException = ex;
                                if (value is string
                                    && locale.Column.Type == typeof(System.DateTime) && locale.Column.FormatString.Length > 0)
                                {
                                    try
                                    {
                                        convertedValue = System.DateTime.ParseExact((string)value, locale.Column.FormatString, GridUtilities.GetCurrentCulture());
                                        parseException = null;
                                    }
                                    catch { }
                                }
                            }
                        
                            // ParseEditValue has the last word: its handler can replace the
                            // converted value and set or clear ParseException. Both results
                            // replace the local values.
                            ParseEditValueEventArgs args = new ParseEditValueEventArgs(
                                currentRow, locale.Column, convertedValue, value);
                            args.ParseException = parseException;
                            OnParseEditValue(args);
                            value = args.ConvertedValue;
                            parseException = args.ParseException;                           
                            setValue = true;
                        }
                    }
                    // Values reach the cell only while errors are enforced, so DiscardChanges from
                    // an input mask error ends here without writing.
                    if (setValue == true)
                    {
                        if (throwOnParseErrors )
                        {
                            
                            // An empty result is replaced by the column's edit value for the row
                            // before UpdatingCell sees it.
                            if (value == null || 
                                (value is string && ((string)value).Length == 0))
                            {
                                value = column.GetEditValue(currentRow.DataRow);
                            }
                        	
                            // UpdatingCell is not raised for the filter row, where Cancel keeps
                            // its default of false.
                            UpdatingCellEventArgs args = new UpdatingCellEventArgs(
                                locale.Column, locale.EmbeddedControl, value);
                            if (currentRow.RowType != RowType.FilterRow)
                            {
                                OnUpdatingCell(args);
                                // If a handler substitutes a value different from the parsed one,
                                // the recorded parse error is dropped, so the substitute is
                                // written without being reported.
                                if (args != null && args.Value != null && !args.Value.Equals(value))
                                    parseException = null;
                            }  
													
                            // A cancelled UpdatingCell sends the value back to the editor,
                            // ignoring any error, reactivates and focuses it, and returns false
                            // (else branch below).
                            if (args.Cancel == false)
                            {
                                // In CellUpdate mode outside the filter row, the value is written
                                // to the data at once. parseException is not consulted on this
                                // path; only an exception thrown while writing is handled.
                                if (updateMode == UpdateMode.CellUpdate && this .currentRow .RowType != RowType.FilterRow)
                                {
                                    try
                                    {
                                        // Rows that are not bound internally get BeginEdit first,
                                        // but only for records and new records.
                                        if (currentRow.IsBoundInternal == false)
                                        {
                                            if (currentRow.RowType == RowType.Record ||
                                                currentRow.RowType == RowType.NewRecord)
                                                currentRow.BeginEdit();
                                        }
                                        
                                        // A bound column takes the value, is initialised from the
                                        // value it now holds, clears the row's cell caches and
                                        // commits. An unbound column only gets InitValue.
                                        if (column.Bound)
                                        {
                                            currentRow.Cells[column].Value = args.Value;
                                            currentRow.Cells[column.Index].InitValue(currentRow.Cells[column].Value);
                                             currentRow.ClearCellCaches ();
                                             currentRow.Cells[column.Index].CommitData();
                                        }
                                        else
                                        {
                                            currentRow.Cells[column.Index].InitValue(args.Value);
                                        }
                                    }
                                    catch (System.Exception e)
                                    {
                                        // CancelUpdate actions report the error and keep the
                                        // editor open with a false result. Discard actions report
                                        // it and go on, so CellUpdated is still raised. Continue
                                        // and ContinueAndShowErrorMessage have no case here and go
                                        // on without a report.
                                        if (column != null)
                                            switch (column.InvalidValueAction)
                                            {
                                                case Janus.Windows.GridEX.InvalidValueAction.CancelUpdate:
                                                    HandleError(e, false);
                                                    currentEditControl = locale;
                                                    return false;
                                                case Janus.Windows.GridEX.InvalidValueAction.CancelUpdateAndShowErrorMessage:
                                                    HandleError(e, true);
                                                    currentEditControl = locale;
                                                    return false;
                                                case Janus.Windows.GridEX.InvalidValueAction.DiscardChangesAndShowErrorMessage:
                                                    HandleError(e, true);
                                                    break;
                                                case Janus.Windows.GridEX.InvalidValueAction.DiscardChanges:
                                                    HandleError(e, false);
                                                    
                                                    break;
                                            }
                                    }
                                }
                                else
                                {
                                    // Outside CellUpdate, or in the filter row, parse errors are
                                    // acted on only in ImmediateUpdate mode. In any other mode, a
                                    // value that failed to parse is still written below.
                                    if (parseException != null && updateMode == UpdateMode.ImmediateUpdate)
                                    {
                                        bool discardFlag = false;

                                        switch (column.InvalidValueAction)
                                        {
                                            case Janus.Windows.GridEX.InvalidValueAction.CancelUpdate:
                                                HandleError(parseException, false);
                                                discardFlag = true;
                                                break;
                                            case Janus.Windows.GridEX.InvalidValueAction.CancelUpdateAndShowErrorMessage:
                                                HandleError(parseException, true);
                                                discardFlag = true ;
                                                break;
                                            case Janus.Windows.GridEX.InvalidValueAction.DiscardChangesAndShowErrorMessage:
                                                HandleError(parseException, true);
                                                break;
                                            case Janus.Windows.GridEX.InvalidValueAction.ContinueAndShowErrorMessage:
                                                HandleError(parseException, true);
                                                break;
                                            case Janus.Windows.GridEX.InvalidValueAction.DiscardChanges:
                                                HandleError(parseException, false);
                                                break;
                                            case Janus.Windows.GridEX.InvalidValueAction.Continue:
                                                HandleError(parseException, false);
                                                break;
                                        }

                                        // Both CancelUpdate variants send the value back to the
                                        // editor, keep it open and return false.
                                        if (discardFlag == true && locale != null)
                                        {
                                            try
                                            {
                                                locale.SetDataSource(args.Value);
                                            }
                                            catch { }
                                            currentEditControl = locale;
                                            GridUtilities.FocusControl(currentEditControl);
                                            return false;
                                        }
                                        // Discard actions mark the value as not to be written.
                                        // Continue actions write it despite the parse error.
                                        UpdateToMissmatch = locale.Column.InvalidValueAction ==
                                            Janus.Windows.GridEX.InvalidValueAction.DiscardChanges ||
                                            locale.Column.InvalidValueAction ==
                                            Janus.Windows.GridEX.InvalidValueAction.DiscardChangesAndShowErrorMessage;
                                    }
                                    // A discarded value is still written to a filter row under
                                    // Manual filter mode. For example, a failed parse with
                                    // DiscardChanges leaves an ordinary record's cell unchanged,
                                    // but still sets a manual filter cell.
                                    if (UpdateToMissmatch == false || 
                                        (currentRow.RowType == RowType.FilterRow && 
                                        filterMode == Janus.Windows.GridEX.FilterMode.Manual) )
									    currentRow.Cells[column.Index].InitValue(args.Value);
                                }
                                // CellUpdated is raised even when a discard left the cell
                                // unchanged, but never for the filter row. SetDataChanged then
                                // runs for every row type.
                                if (currentRow.RowType != RowType.FilterRow)
                                {
                                    OnCellUpdated(
                                        new ColumnActionEventArgs(locale.Column));
                                }
                                this.SetDataChanged();
                            }
                            else
                            {
                                // This else branch handles a cancelled UpdatingCell.
                                if (locale != null)
                                {
                                    try
                                    {
                                        locale.SetDataSource(args.Value);
                                    }
                                    catch { }
                                    currentEditControl = locale;
                                    GridUtilities.FocusControl(currentEditControl);
                                    return false;
                                }
                            }
                        }
                    }
                }
                if(locale == null)
                    return true ;
                // While cjf is set, the editor is not ended here; it keeps its handlers and stays
                // shown although it is no longer current. OnValidating ends it after a successful
                // update.
                if (!cjf)
                    this.EndEditControl(locale);
            }
            return true;
        }

        /// <summary>
        /// currentEditControl is cleared first. The grid takes focus back only if focus was inside it. Handlers
        /// are removed before Hide, so events raised while hiding do not reach the grid.
        /// EditModeChanged is skipped if a handler opened a new editor.
        /// </summary>
        private void EndEditControl(Janus.Windows.GridEX.EditControls.EditControlHost locale)
        {
            currentEditControl = null;
            if (base.ContainsFocus)
                Focus();
            // Custom editors get their close notification before CellEdited is raised.
            if (locale.Column.EditType == EditType.Custom)
            {
                locale.RaiseCloseEditing();
            }
            
            // CellEdited is raised for every row except the filter row, and not at all when there
            // is no current row.
            if (currentRow != null && currentRow.RowType != RowType.FilterRow)
            {
                OnCellEdited(new ColumnActionEventArgs(locale.Column));
            }
            
            UnbindEditControl(locale);
            locale.Hide();
            locale = null;
            if (currentEditControl == null)
                OnEditModeChanged(EventArgs.Empty);
            
        }

        /// <summary>
        /// Must match BindEditControl one for one. A handler added there but missing here stays
        /// attached to the editor after it closes, and fires again on the next use. Each -= with a
        /// new delegate instance removes the matching subscription, because delegates compare by
        /// target and method.
        /// </summary>
        private void UnbindEditControl(Janus.Windows.GridEX.EditControls.EditControlHost editControl)
        {
            if (editControl != null)
            {
                editControl.GotFocus -= new EventHandler(ToolTip_GotFocus);
                editControl.LostFocus -= new EventHandler(ToolTip_LostFocus);
                editControl.MouseWheel -= new MouseEventHandler(EditControl_MouseWheel);

                editControl.RemoveOnKeyDown (new EventHandler(EditControl_OnKeyDown));
                editControl.RemoveOnValidateString (new Janus.Windows.GridEX.EditControls.ValidateStringEventHandler (EditControl_ValidateString));
                editControl.RemoveValueListSelectedValueChanged (new EventHandler(EditControl_ValueListSelectedValueChanged));
                editControl.RemoveValueChanged (new EventHandler(OnEditControlChanged));

                editControl.KeyPress -= new KeyPressEventHandler(EditControl_KeyPress);
                editControl.KeyDown -= new KeyEventHandler(EditControl_KeyDown);
                editControl.KeyUp -= new KeyEventHandler(EditControl_KeyUp);
                editControl.MouseDown -= new MouseEventHandler(onMouseDown) ;
                editControl.MouseUp -= new MouseEventHandler(onMouseUp);
                editControl.MouseMove -= new MouseEventHandler(onMouseMove);
                editControl.Click -= new EventHandler(onClick);
	            editControl.DoubleClick -= new EventHandler(EditControl_DoubleClick);
                editControl.DropDown -= new EventHandler(EditBox_DropDown);
                editControl.DropDownHide -= new EventHandler<Janus.Windows.GridEX.EditControls.EditorDropDownHideEventArgs>(editControlDropDownHide);
            }
        }

        /// <summary>
        /// Wires the active editor's focus, key, mouse, value and drop-down events to the grid, and
        /// does nothing when no editor is active. Each call adds one more subscription. A second
        /// call on the same editor would deliver each event twice, and one call to
        /// UnbindEditControl would leave one subscription behind.
        /// </summary>
        private void BindEditControl()
        {
            if (currentEditControl != null)
            {
                currentEditControl.GotFocus += new EventHandler(ToolTip_GotFocus);
                currentEditControl.LostFocus += new EventHandler(ToolTip_LostFocus);
                currentEditControl.MouseWheel += new MouseEventHandler(EditControl_MouseWheel);
  
                currentEditControl.AddOnKeyDown(new EventHandler(EditControl_OnKeyDown));
                currentEditControl.AddOnValidateString(new Janus.Windows.GridEX.EditControls.ValidateStringEventHandler(EditControl_ValidateString));
                currentEditControl.AddValueListSelectedValueChanged(new EventHandler(EditControl_ValueListSelectedValueChanged));
                currentEditControl.AddValueChanged(new EventHandler(OnEditControlChanged));

                currentEditControl.KeyPress += new KeyPressEventHandler(EditControl_KeyPress);
                currentEditControl.KeyDown += new KeyEventHandler(EditControl_KeyDown);
                currentEditControl.KeyUp += new KeyEventHandler(EditControl_KeyUp);
                currentEditControl.MouseDown += new MouseEventHandler(onMouseDown);
                currentEditControl.MouseUp += new MouseEventHandler(onMouseUp);
                currentEditControl.MouseMove += new MouseEventHandler(onMouseMove);

                currentEditControl.Click += new EventHandler(this.onClick);
                currentEditControl.DoubleClick += new EventHandler(this.EditControl_DoubleClick);
                currentEditControl.DropDown += new EventHandler(EditBox_DropDown);
                currentEditControl.DropDownHide += new EventHandler<Janus.Windows.GridEX.EditControls.EditorDropDownHideEventArgs>(editControlDropDownHide);
            }
        }

		[Category ("Behavior"),DefaultValue (false),Description ("Indicates whether the control should enter into edit mode when a cell is selected.")]
        public bool AutoEdit
        {
            get
            {
                return cjg;
            }
            set
            {
                // Setting the same value does nothing. Turning AutoEdit on with no open editor
                // starts editing the current cell at once. Turning it off leaves an open editor as
                // it is.
                if (value != cjg)
                {
                    cjg = value;
                    if (cjg && currentEditControl == null)
                    {
                        startEditing(false, '\0' ,false);
                    }
                }
            }
        }

        private void HandleEnterDown()
        {
            if(this.currentRow != null)
                switch (this.currentRow.RowType)
                {
                    case RowType.GroupFooter:
                    case RowType.TotalRow:
                    default:
                        return;
                    case RowType.FilterRow:
                        AcceptEdit();
                        @as();
                        return ;
                    // After a successful commit the row is repainted right away. In card views
                    // with no current column and expandable cards, the card is expanded or
                    // collapsed instead. A failed commit does nothing more.
                    case RowType.Record:
                        if (this.UpdateData())
                        {
                            if (this.view == View.TableView )
                            {
                                InvalidateRowInternal(true);
                                this.Update();
                                return;
                            }
                            else
                            {
                                if (currentColumn == null && ExpandableCards)
                                {
                                    currentRow.Expanded = !currentRow.Expanded;
                                    return;
                                }
                                else
                                {
                                    InvalidateRowInternal(true);
                                    this.Update();
                                    return;
                                }
                            }
                        }
                        break;
                    // The new row is processed only if its edit is accepted and it holds changes.
                    // Otherwise Enter does nothing here.
                    case RowType.NewRecord:
                        if (!AcceptEdit())
                            return;
                        if (!DataChanged)
                            return;

                        if (currentRow.Table.NewRowPosition == NewRowPosition.BottomRow)
                        {
                            // Row is read before UpdateData, which may change which row is
                            // current.
                            int row = this.Row;
                            if (this.UpdateData())
                            {
                                // EditMode is read before the move to the next record and written
                                // back after it, so Enter leaves the grid in the edit mode it was
                                // in before the move.
                                EditMode oldEditMode = EditMode;
								// The move to the next record is skipped when there is none: with
								// Row 4 and rowCount 5, the current row stays.
								if ((row + 1) < rowCount)
                                    MoveToFirstRecord(row + 1);
                                EditMode =oldEditMode;
                                Update();
                                return;
                            }

                        }
                        else
                        {
                            // In a top new row the result of UpdateData is not checked. The block
                            // below runs only when no changes remain and the current row is still
                            // at newTopRowPosition.
                            UpdateData();

                            try
                            {                                

                                if (!this.DataChanged && this.Row == newTopRowPosition )
                                {
                                    RowConfiguration sender = RootConfiguration()
                                        .Configurations.Find(rootTable );


                                    if (sender != null && sender.CurrentItem != null)
                                    {
                                        InternalRow bfile = RootConfiguration().FindRecord(sender.CurrentItem);
                                        // The root configuration's current item is located as a
                                        // record. Its expansion info is reset, it is scrolled into
                                        // view, and it is painted twice, synchronously through
                                        // Update, first after InvalidateRowInternal(true) and then
                                        // after InvalidateRowInternal(false). Any exception in
                                        // this block is swallowed.
                                        if (bfile != null)
                                        {
                                            bfile.InvalidateExpansionInfo();
                                            bfile.InvalidateRowInternal(true);
                                            this.EnsureVisible(bfile.Position);
                                            Invalidate();
                                            Update();
                                            bfile.InvalidateRowInternal(false);
                                            Invalidate();
                                            Update();
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                            

                        }

                        break;
                    case RowType.GroupHeader:
                        // Enter on a group header expands the group through ExpandInternalGroup,
                        // without committing any edit.
                        ExpandInternalGroup(currentRow.LogicalRow);
                        return;
                }


        }
    #endregion
    }
}
