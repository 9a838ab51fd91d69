/*
 * Handles keyboard input for the grid and turns keys into moves between rows and cells, row
 * selection, group expansion and edit starts. Keys arrive through ProcessDialogKey, OnKeyDown and
 * OnKeyPress, and each key ends in the Row and Col setters, MoveToRow, EnsureCurrentColumn or
 * FindNextVisibleCell. EnsureVisible and MoveCell then scroll the result into view. The methods
 * share state: currentRow and currentColumn for the focused cell, anchorRow for range selection,
 * and selectedItems. Row positions use sentinels: -3 means no current row, -1 is reachable only
 * with a top new-record row, and -2 is used only when filterMode is not None.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Janus.Windows.GridEX.Design;
using Janus.Windows.GridEX.EditControls;
using Janus.Windows.GridEX.Internal;
namespace Janus.Windows.GridEX
{
	public partial class GridEX : ScrollableBase, ISupportInitialize, Janus.Windows.GridEX.Internal.IFormatStyleOwner, Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport, Janus.Windows.Common.IJanusControl, Janus.Windows.Common.ITextBoxOwner
	{
		#region KeyDown

		/// <summary>
		/// Raises the <see cref="System.Windows.Forms.Control.KeyDown"/> event.
		/// </summary>
		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			// The base implementation runs first, so a handler that sets Handled stops all of the
			// grid's own navigation below.
			base.OnKeyDown(e);
			if (!e.Handled)
			{
				Keys keyCode = e.KeyCode;
				// Under right-to-left layout the arrows are remapped. TableView swaps Left and
				// Right, and other views turn Left into Down and Right into Up. Example: Left in
				// card view under RTL becomes Down and goes through MoveDown.
				if (RightToLeft == System.Windows.Forms.RightToLeft.Yes)
				{
					if (this.view == View.TableView)
					{
						if (keyCode == Keys.Left)
						{
							keyCode = Keys.Right;
						}
						else if (keyCode == Keys.Right)
						{
							keyCode = Keys.Left;
						}
					}
					else if (keyCode == Keys.Left)
					{
						keyCode = Keys.Down;
					}
					else if (keyCode == Keys.Right)
					{
						keyCode = Keys.Up;
					}
				}

				// This tests e.KeyCode, not the remapped keyCode, so Alt+Down is never changed by
				// the RTL remapping. The drop-down opens only if startEditing produced an edit
				// control.
				if (e.KeyCode == System.Windows.Forms.Keys.Down && e.Alt)
				{
					this.startEditing(false, '\0', false);
					if (this.currentEditControl != null)
					{
						this.currentEditControl.ShowDropDown();
					}
					return;
				}

				Keys key = keyCode;
				switch (key)
				{
					case Keys.Down:
						MoveDown();
						e.Handled = true;
						return;
					case Keys.Up:
						MoveUp();
						e.Handled = true;
						return;
					case Keys.Right:
						// Right in TableView expands a collapsed group header. On an expanded
						// header it steps to the next row through the Row setter, which throws if
						// CanMoveToRow refuses that position. Any other row advances one cell.
						if (view == View.TableView)
						{
							if (currentRow != null)
							{
								if (currentRow.RowType == RowType.GroupHeader)
								{
									if (!currentRow.Expanded)
									{
										this.SetDocumentX(0);
										this.ToggleGroupExpanded(this.currentRow.LogicalRow);
										e.Handled = true;
										return;
									}
									else
									{
										Row += 1;
										e.Handled = true;
										return;
									}
								}
								else
								{
									this.MoveRightToLeft();
									e.Handled = true;
									return;
								}
							}
							else if (this.FindNextVisibleCell(0, 0))
							{
								this.af();
								e.Handled = true;
								return;
							}
							e.Handled = true;
							return;
						}
						else
						{
							// In the other views Right advances a cell, then leaves the switch
							// through break.
							this.MoveRightToLeft();
							e.Handled = true;
						}

						break;
					case Keys.Left:
						// Left mirrors Right. An expanded group header collapses. A collapsed
						// header moves up only when CanMoveToRow agrees, so the Row setter cannot
						// throw here. With no current row, Left does nothing but still counts as
						// handled.
						if (view == View.TableView)
						{
							if (currentRow != null)
							{
								if (currentRow.RowType == RowType.GroupHeader)
								{
									if (currentRow.Expanded)
									{
										this.SetDocumentX(0);
										this.ToggleGroupExpanded(this.currentRow.LogicalRow);
										e.Handled = true;
										return;
									}

									if (!CanMoveToRow(Row - 1))
									{
										e.Handled = true;
										return;
									}

									Row -= 1;
									e.Handled = true;
									return;
								}
								else
								{
									MoveToPreviousCell();
									e.Handled = true;
									return;
								}
							}
							else
							{
								e.Handled = true;
								return;
							}
						}
						else
						{
							MoveToPreviousCell();
							e.Handled = true;
							return;
						}

					case Keys.Home:
						// The view scrolls horizontally to the start before Col is set. The Col
						// setter skips forward past columns that MoveToColumn refuses.
						SetDocumentX(0);
						Col = 0;
						e.Handled = true;
						return;
					case Keys.End:
						// End targets the last visible cell of the current row. With no current
						// row, Row reports -3 and CanMoveToRow decides.
						MoveToLastCell(Row);
						e.Handled = true;
						return;
					case Keys.F2:
						this.startEditing(false, '\0', false);
						e.Handled = true;
						return;
					case Keys.F4:
						// KeyData equals KeyCode only when no Shift, Ctrl or Alt bit is set. A
						// modified F4 returns unhandled.
						if (e.KeyCode == e.KeyData)
						{
							this.startEditing(false, '\0', false);
							if (this.currentEditControl != null)
							{
								this.currentEditControl.ShowDropDown();
							}

							e.Handled = true;
							return;
						}
						else
						{
							return;
						}

					// Keys.Next is Page Down. Shift selects from the new Row to anchorRow, Ctrl moves
					// without touching the selection, and plain moves then goes to the first cell.
					case Keys.Next:
						if (e.Shift)
						{
							// The page target comes from GetLastRowPosition. If MoveToRow refuses
							// it, the selection is left unchanged.
							if (this.SelectionMode == Janus.Windows.GridEX.SelectionMode.MultipleSelection)
							{
								if (!MoveToRow(this.GetLastRowPosition()))
								{
									e.Handled = true;
									return;
								}

								this.SelectRows(Row, anchorRow, false);
								this.Update();
								e.Handled = true;
								return;
							}
							else if (this.SelectionMode == Janus.Windows.GridEX.SelectionMode.MultipleSelectionSameTable)
							{
								// GetNextVisibleRow never returns row n itself, so passing the
								// target minus one lets the target qualify. Example: target 24
								// starts the scan at 24 and takes the first row of CurrentTable
								// from there down.
								InternalRow value = this.GetNextVisibleRow(this.GetLastRowPosition() - 1, this.CurrentTable);
								if (value == null || !MoveToRow(value.Position))
								{
									e.Handled = true;
									return;
								}

								// The range runs from the new Row back to anchorRow, keeping only
								// rows of currentRow.Table.
								this.SelectRows(Row, anchorRow, true);
								this.Update();
								e.Handled = true;
								return;
							}
							else
							{
								e.Handled = true;
							}
						}
						else if (e.Control)
						{
							// With Ctrl the page move leaves the selection as it is.
							if (this.SelectionMode == Janus.Windows.GridEX.SelectionMode.MultipleSelection)
							{
								if (!MoveToRow(this.GetLastRowPosition()))
								{
									e.Handled = true;
									return;
								}

								this.Update();
								e.Handled = true;
								return;
							}
							else if (this.selectionMode == Janus.Windows.GridEX.SelectionMode.MultipleSelectionSameTable)
							{
								InternalRow value = this.GetNextVisibleRow(this.GetLastRowPosition() - 1, this.CurrentTable);
								if (value == null || !MoveToRow(value.Position))
								{
									e.Handled = true;
									return;
								}

								this.Update();
								e.Handled = true;
								return;
							}
							else
							{
								e.Handled = true;
							}
						}
						else
						{
							// Without modifiers a successful page move is followed by af() and a
							// repaint.
							if (!MoveToRow(this.GetLastRowPosition()))
							{
								e.Handled = true;
								return;
							}

							af();
							this.Update();
							e.Handled = true;
							return;
						}

						break;
					case Keys.Prior:
						if (e.Shift)
						{
							if (this.SelectionMode == Janus.Windows.GridEX.SelectionMode.MultipleSelection)
							{
								if (!MoveToRow(this.GetFirstRowPosition()))
								{
									e.Handled = true;
									return;
								}

								this.SelectRows(Row, anchorRow, false);
								this.Update();
								e.Handled = true;
								return;
							}
							else if (this.SelectionMode == Janus.Windows.GridEX.SelectionMode.MultipleSelectionSameTable)
							{
								// Passing the target plus one lets the target itself qualify for
								// the upward search. On null the fallback scans forward from
								// position 1, because GetNextVisibleRow skips position 0 itself.
								InternalRow value = this.GetPrevVisibleRow(this.GetFirstRowPosition() + 1, this.CurrentTable);
								if (value == null)
								{
									value = this.GetNextVisibleRow(0, this.CurrentTable);
								}

								if (value == null || !MoveToRow(value.Position))
								{
									e.Handled = true;
									return;
								}

								this.SelectRows(Row, anchorRow, true);
								this.Update();
								e.Handled = true;
								return;
							}
							else
							{
								e.Handled = true;
							}
						}
						else if (e.Control)
						{
							if (this.SelectionMode == Janus.Windows.GridEX.SelectionMode.MultipleSelection)
							{
								if (!MoveToRow(GetFirstRowPosition()))
								{
									e.Handled = true;
									return;
								}

								this.Update();
								e.Handled = true;
								return;
							}
							else if (this.selectionMode == Janus.Windows.GridEX.SelectionMode.MultipleSelectionSameTable)
							{
								InternalRow value = this.GetPrevVisibleRow(this.GetFirstRowPosition() + 1, CurrentTable);

								if (value == null)
								{
									value = this.GetNextVisibleRow(0, this.CurrentTable);
								}

								if (value == null || !MoveToRow(value.Position))
								{
									e.Handled = true;
									return;
								}

								this.Update();
								e.Handled = true;
								return;
							}
							else
							{
								e.Handled = true;
							}
						}
						else
						{
							if (!MoveToRow(this.GetFirstRowPosition()))
							{
								e.Handled = true;
								return;
							}

							af();
							this.Update();
							e.Handled = true;
							return;
						}

						break;
					case Keys.Delete:
						// Delete is always reported handled, whatever Delete() does.
						Delete();
						e.Handled = true;
						return;
					case Keys.Space:
						{
							// With only the row focused (no current column) on a record or
							// new-record row, each visible ActAsSelector column flips IsChecked
							// and raises CellValueChanged with that column.
							af();
							if (currentColumn == null)
							{
								if (this.currentRow != null && (this.currentRow.RowType == RowType.NewRecord || this.currentRow.RowType == RowType.Record) && this.currentRow.Table != null)
								{
									foreach (GridEXColumn c in this.currentRow.Table.Columns)
									{
										if (c.ActAsSelector && c.Visible)
										{
											this.currentRow.IsChecked = !this.currentRow.IsChecked;
											this.OnCellValueChanged(new ColumnActionEventArgs(c));
										}
									}
								}
							}
							e.Handled = true;
							return;
						}

					// These keys return without setting Handled, so they stay available to other
					// processing.
					case Keys.Select:
					case Keys.Print:
					case Keys.Execute:
					case Keys.Snapshot:
					case Keys.Insert:
					case Keys.F3:
						return;
				}			
			}
		}

		/// <summary>
		/// True when a new-record row exists and rootTable places it at TopRow, which makes position -1
		/// reachable.
		/// </summary>
		private bool HasInvisibleRow()
		{
			if (this.dataManager.GetRows().NewRow != null && this.rootTable.GetNewRowPosition() == Janus.Windows.GridEX.NewRowPosition.TopRow)
			{
				return true;
			}

			return false;
		}

		// Searches the next row of the given table.
		private InternalRow GetNextVisibleRow(int n, GridEXTable currentTable)
		{

			// Negative n becomes -1 when a top new row exists, otherwise 0. n above rowCount-1 is
			// clamped. Row n itself is never returned. Example: n=5 scans 6 upward. Returns null
			// when no row of the table is found.
			if (n < 0)
			{
				if (HasInvisibleRow())
					n = -1;
				else
					n = 0;
			}

			if (n > rowCount - 1)
				n = rowCount - 1;

			RowManager rows = dataManager.GetRows();

			for (int i = n + 1; i < rowCount; i++)
				if (rows.GetDisplayedRow(i).Table == currentTable)
					return rows.GetDisplayedRow(i);

			return null;
		}

		// Searches the previous row of the given table.
		private InternalRow GetPrevVisibleRow(int n, GridEXTable currentTable)
		{

			// A negative n makes the loop start at -1 or -2, so negative n and n 0 both return
			// null. Example: n=5 scans 4 down to 0, and row 5 itself is never returned.
			if (n < 0)
			{
				if (HasInvisibleRow())
					n = -1;
				else
					n = 0;
			}
			else
			{
				if (n == 0)
					return null;
			}

			RowManager rows = dataManager.GetRows();

			for (int i = n - 1; i >= 0; i--)
				if (rows.GetDisplayedRow(i).Table == currentTable)
					return rows.GetDisplayedRow(i);

			return null;
		}

		/// <summary>
		/// Replaces the whole selection with the inclusive range, in either order. Example: (8,3)
		/// selects 3..8. cix is true only while rows are added, and one SelectionChanged is raised
		/// at the end. Same-table mode compares with currentRow.Table, so currentRow must be set.
		/// </summary>
		private void SelectRows(int FirstRowPosition, int SecondRowPosition, bool OnlySameTable)
		{
			this.cix = true;
			// The selection is cleared first, so the range replaces any earlier selection instead
			// of adding to it.
			selectedItems.Clear();

			if (FirstRowPosition > SecondRowPosition)
			{
				int temp = FirstRowPosition;
				FirstRowPosition = SecondRowPosition;
				SecondRowPosition = temp;
			}

			if (OnlySameTable)
			{
				RowManager rows = dataManager.GetRows();
				for (int i = FirstRowPosition; i <= SecondRowPosition; i++)
				{
					// Rows of other tables inside the range are skipped, not ending the loop.
					if (rows.GetDisplayedRow(i).Table == this.currentRow.Table)
					{
						// SelectRow ignores position -1, so a range that includes the top new row
						// leaves that row unselected.
						this.SelectRow(i, true);
					}
				}
			}
			else
			{
				for (int i = FirstRowPosition; i <= SecondRowPosition; i++)
					this.SelectRow(i, true);

			}
			cix = false;

			this.OnSelectionChanged(EventArgs.Empty);
		}

		#endregion KeyDown

		#region KeyPress

		/// <summary>
		/// Raises the <see cref="Control.KeyPress"/> event.
		/// </summary>
		protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			// Character keys act only while no cell is being edited and no KeyPress handler has
			// set Handled.
			if (currentEditControl == null && !e.Handled)
			{
				if (currentRow != null)
				{
					// '+' and '-' on a group header set Expanded directly, and only if
					// CurrentTable reports collapsible groups.
					if (currentRow.RowType == RowType.GroupHeader && this.CurrentTable.HasCollapsibleGroups())
					{
						if (e.KeyChar == '+')
							currentRow.Expanded = true;
						else if (e.KeyChar == '-')
							currentRow.Expanded = false;
					}
					else if (view != View.TableView)
					{
						if (currentColumn == null)
						{
							if (e.KeyChar == '+' || e.KeyChar == '-')
								this.ToggleGroupExpanded(currentRow.LogicalRow);
						}
					}
				}
				// A printable non-search key starts an edit seeded with that character and
				// forwards it to currentEditControl. Exceptions from SetSearchText are swallowed.
				if (!IsSearchKey(e.KeyChar))
				{
					if (!char.IsControl(e.KeyChar))
					{
						this.startEditing(false, e.KeyChar, false);
						if (currentEditControl != null)
						{
							if (!char.IsControl(e.KeyChar))
							{
								try
								{
									this.currentEditControl.SetSearchText(e.KeyChar);
								}
								catch
								{
								}
							}
						}
					}
				}
			}
		}

		#endregion KeyPress

		internal bool EndEditing()
		{
			// The edit is accepted before focus leaves. Focus then moves forward in tab order,
			// wrapping and including nested controls. The result is always true.
			this.AcceptEdit(true);
			if (this.TopLevelControl != null)
			{
				this.TopLevelControl.SelectNextControl(this, true, true, true, true);
			}

			return true;
		}

		#region ProcessDialogKey

		/// <summary>
		/// Processes a dialog key.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// The event args carry the full keyData, modifiers included. In each branch
			// base.OnKeyDown runs the base implementation, not this class's override, and the grid
			// acts only if Handled stays false.
			KeyEventArgs e = new KeyEventArgs(keyData);
			InternalRow value;

			// Every Ctrl branch that matches returns true, which consumes the key. Unmatched Ctrl
			// keys fall through to the base dialog-key processing.
			if ((keyData & Keys.Control) == Keys.Control)
			{
				// Ctrl+Left collapses an expanded expandable row. Ctrl+Right expands a collapsed
				// one.
				if (keyData == (Keys.Left | Keys.Control))
				{
					base.OnKeyDown(e);
					if (!e.Handled)
					{
						if (currentRow != null && currentRow.LogicalRow.IsExpandableRow && currentRow.Expanded)
							this.ToggleGroupExpanded(currentRow.LogicalRow);
					}
					return true;
				}
				else if (keyData == (Keys.Right | Keys.Control))
				{
					base.OnKeyDown(e);
					if (!e.Handled)
					{
						if (currentRow != null && currentRow.LogicalRow.IsExpandableRow && !currentRow.Expanded)
							this.ToggleGroupExpanded(currentRow.LogicalRow);
					}
					return true;
				}
				else if (keyData == (Keys.Tab | Keys.Control) && this.cle == Janus.Windows.GridEX.TabKeyBehavior.ColumnNavigation)
				{
					// Ctrl+Tab advances a cell only when cle is ColumnNavigation.
					base.OnKeyDown(e);
					if (!e.Handled)
					{
						MoveRightToLeft();
					}

					return true;
				}
				else if (this.selectionMode == Janus.Windows.GridEX.SelectionMode.MultipleSelection)
				{
					if (keyData == (Keys.Up | Keys.Control))
					{
						base.OnKeyDown(e);
						if (!e.Handled)
						{
							// MoveToUp(false) and MoveToDown(false) skip af(). The range from the
							// new Row to anchorRow then replaces the selection.
							MoveToUp(false);
							this.SelectRows(Row, anchorRow, false);
							this.Update();
						}
						return true;
					}
					else if (keyData == (Keys.Down | Keys.Control))
					{
						base.OnKeyDown(e);
						if (!e.Handled)
						{
							MoveToDown(false);
							this.SelectRows(Row, anchorRow, false);
							this.Update();
						}
						return true;
					}
				}
				else if (this.selectionMode == Janus.Windows.GridEX.SelectionMode.MultipleSelectionSameTable)
				{
					if (keyData == (Keys.Up|Keys.Control))
					{
						base.OnKeyDown(e);
						if (!e.Handled)
						{
							// Same-table mode jumps to the nearest row of CurrentTable above or
							// below. If there is none, or the move is refused, nothing changes.
							value = this.GetPrevVisibleRow(Row, CurrentTable);
							if (value != null && this.MoveToRow(value.Position))
							{
								this.SelectRows(Row, anchorRow, true);
								this.Update();
							}
						}

						return true;
					}
					else if (keyData == (Keys.Down|Keys.Control))
					{
						base.OnKeyDown(e);
						if (!e.Handled)
						{
							value = this.GetNextVisibleRow(Row, CurrentTable);
							if (value != null && this.MoveToRow(value.Position))
							{
								this.SelectRows(Row, anchorRow, true);
								this.Update();
							}
						}

						return true;
					}
				}

				return base.ProcessDialogKey(keyData);
			}

			if ((keyData & Keys.Shift) == Keys.Shift)
			{
				if (keyData == (Keys.Home | Keys.Shift))
				{
					// Shift+Home and Shift+End go to the first and last row through MoveFirst and
					// MoveLast.
					base.OnKeyDown(e);
					if (!e.Handled)
						MoveFirst();

					return true;
				}
				else if (keyData == (Keys.End | Keys.Shift))
				{
					base.OnKeyDown(e);
					if (!e.Handled)
						MoveLast();

					return true;
				}
				else if (keyData == (Keys.Tab|Keys.Shift))
				{
					base.OnKeyDown(e);
					if (!e.Handled)
					{
						// Shift+Tab moves focus backward to the previous control, wrapping.
						if (this.TopLevelControl != null)
							this.TopLevelControl.SelectNextControl(this, false, true, true, true);
					}
					return true;
				}
				else if (keyData == (Keys.Space | Keys.Shift) && !this.IsSingleSelection && this.currentRow != null)
				{
					// Invert row selection on shift+space
					base.OnKeyDown(e);
					if (!e.Handled)
					{
						if (this.currentRow.Selected)
							this.removeSelectionPosition(Row);
						else
							this.SelectRow(Row, true);
					}
					return true;
				}
				else if (selectionMode == Janus.Windows.GridEX.SelectionMode.MultipleSelection)
				{
					if (keyData == (Keys.Up | Keys.Shift))
					{
						base.OnKeyDown(e);
						if (!e.Handled)
						{
							MoveToUp(false);
							// The new row is stored in anchorRow, so later Shift+Page or Ctrl+Up/Down
							// ranges use it.
							this.anchorRow = Row;
							this.Update();
						}
						return true;
					}
					else if (keyData == (Keys.Down | Keys.Shift))
					{
						base.OnKeyDown(e);
						if (!e.Handled)
						{
							// Shift+Down moves without selecting and records the new row in
							// anchorRow, the same way Shift+Up does.
							MoveToDown(false);
							this.anchorRow = Row;
							this.Update();
						}
						return true;
					}
				}
				else if (this.SelectionMode == Janus.Windows.GridEX.SelectionMode.MultipleSelectionSameTable)
				{
					if (keyData == (Keys.Up | Keys.Shift))
					{
						base.OnKeyDown(e);
						if (!e.Handled)
						{
							// In same-table mode Shift+Up and Shift+Down move to the nearest row
							// of CurrentTable but leave anchorRow unchanged.
							value = this.GetPrevVisibleRow(Row, CurrentTable);
							if (value != null && this.MoveToRow(value.Position))
							{
								this.Update();
							}
						}

						return true;
					}
					else if (keyData == (Keys.Down | Keys.Shift))
					{
						base.OnKeyDown(e);
						if (!e.Handled)
						{
							InternalRow value2 = this.GetNextVisibleRow(Row, CurrentTable);
							if (value2 != null && this.MoveToRow(value2.Position))
							{
								this.Update();
							}
						}
						return true;
					}
				}

				return base.ProcessDialogKey(keyData);
			}

			switch (keyData)
			{
				case Keys.Tab:
					// With cle set to ColumnNavigation, Tab advances a cell and is consumed.
					// Otherwise editing is switched off and the base processing moves focus.
					if (cle == Janus.Windows.GridEX.TabKeyBehavior.ColumnNavigation)
					{
						base.OnKeyDown(e);
						if (!e.Handled)
							MoveRightToLeft();
					}
					else
					{
						this.EditMode = Janus.Windows.GridEX.EditMode.EditOff;
						return base.ProcessDialogKey(keyData);
					}
					return true;

				case Keys.Enter:
					// FirstCell goes to the first cell or the next row. NextCell on row -1 at the
					// last visible column commits with UpdateData and returns to column 0 on
					// success. Otherwise the cell advances. Any other behaviour commits the row
					// (or applies the filter row) through HandleEnterDown.
					if (clf == Janus.Windows.GridEX.EnterKeyBehavior.FirstCell)
					{
						base.OnKeyDown(e);
						if (!e.Handled)
							af();
						return true;
					}
					else if (clf == Janus.Windows.GridEX.EnterKeyBehavior.NextCell)
					{
						base.OnKeyDown(e);
						if (!e.Handled)
						{
							if (Row == -1)
							{
								// Example: on row -1 at the last visible column, a successful
								// UpdateData puts the cursor on column 0. A failed one leaves the
								// cursor where it was.
								if (CurrentColumn != null && CurrentColumn == GetLastVisibleColumn(this.currentRow))
								{
									if (UpdateData())
										this.Col = 0;
								}
								else
								{
									MoveRightToLeft();
								}
							}
							else
								MoveRightToLeft();
						}
						return true;
					}

					base.OnKeyDown(e);
					if (!e.Handled)
						HandleEnterDown();
					return true;

				case Keys.End:
				case Keys.Home:
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
				case Keys.Down | Keys.Alt:
					// Arrow, Home and End (and Alt+Down, which opens the drop-down) are routed to
					// OnKeyDown here, otherwise dialog-key processing would move focus.
					OnKeyDown(e);
					return true;

				case Keys.Escape:                        
					// chv ends a column resize and chk ends a card resize, each consuming Escape.
					// cia ends a header drag but lets processing continue.
					if (chv)
					{
						this.EndColumnResize(true);
						return true;
					}
					else if (chk == true)
					{
						this.EndCardResize(true);
						return true;
					}
					else if (cia == true)
						this.EndHeaderDrag(true);

					// When clg is set, Escape raises KeyDown and, if it is not handled, calls
					// Escape(). Otherwise the key goes to base processing.
					if (clg)
					{
						base.OnKeyDown(e);
						if(!e.Handled)
							this.Escape();
						return true;
					}
					break;
					
				default:
					break;
			}
			return base.ProcessDialogKey(keyData);
		}

		#endregion ProcessDialogKey

		#region Move...

		private void MoveDown()
		{
			if (view == View.TableView)
			{
				if (this.CurrentTable != null)
				{
					// UseColumns layouts move one row down. Other layouts step within a column
					// set, where a column may occupy several stacked slots.
					if (this.CurrentTable.CellLayoutMode == Janus.Windows.GridEX.CellLayoutMode.UseColumns)
					{
						MoveToDown(true);
						this.Update();
					}
					else
					{
						if (currentColumn == null)
						{
							this.MoveToDown(true);
							this.Update();
							return;
						}

						// look for a column below the current one in the same column set
						GridEXColumn col = null;
                        // Example: currentColumn sits in set row 0 and also fills row 1, and
                        // another column is in row 2. The loop skips row 1 and stops on row 2.
                        for (int row = this.currentColumn.ColumnSetRow + 1; row < this.CurrentTable.ColumnSetRowCount; row++)
                        {
                            col = this.currentColumn.ColumnSetRows[row, this.currentColumn.ColumnSetColumn]; 
							// The same column can fill more than one slot, so slots holding currentColumn
							// are skipped.
							if (col != null && col != this.currentColumn)
								break;

							col = null;
						}

						// A column found below keeps the same row and only changes the cell.
						if (col != null)
						{
							this.EnsureCurrentColumn(col);
                            this.af();
                            this.Update();
						}
						else
						{
							// search for the topmost cell of the column set in the next row
							for (int row = 0; row < this.CurrentTable.ColumnSetRowCount; row ++)
							{
                                // At the bottom of the set, the topmost filled slot of the same
                                // set column is used on the next row, and this can be
                                // currentColumn itself. On the last row nothing moves.
                                col = this.currentColumn.ColumnSetRows[row, this.currentColumn.ColumnSetColumn];
								if (col != null)
								{
									// we have a cell in this row, break
									if (this.Row < rowCount - 1)
									{
										this.EnsureCurrentColumn(this.Row + 1, col);
										this.af();
										this.Update();
									}
									break;
								}
							}
						}
					}
				}
				else
				{
					this.MoveToUp(true);
					this.Update();
				}
			}
			else
			{
				if (this.currentRow == null)
				{
					// In card views, Down with no current row focuses the first visible cell.
					this.FindNextVisibleCell(0, 0);
					this.af();
					this.Update();
				}
				else if (this.currentColumn == null)
				{
					// With the row focused and no column, an expanded logical row searches its
					// first cell. A collapsed one moves to the next row with no column.
					if (currentRow.LogicalRow.Expanded)
					{
						this.FindNextVisibleCell(this.Row, 0);
					}
					else
					{
						this.EnsureCurrentColumn(this.Row + 1, null);
						af();
					}
				}
				else
				{
					// When a column is focused, Down in card views walks to the next cell.
					MoveRightToLeft();
				}
			}
		}
		private void MoveUp()
		{
			if (view == View.TableView)
			{
				if (this.CurrentTable != null)
				{
					if (this.CurrentTable.CellLayoutMode == Janus.Windows.GridEX.CellLayoutMode.UseColumns)
					{
						MoveToUp(true);
						this.Update();
					}
					else
					{
						if (currentColumn == null)
						{
							this.MoveToUp(true);
							this.Update();
							return;
						}

						// look for a column above the current one in the same column set
						GridEXColumn col = null;
                        for (int row = this.currentColumn.ColumnSetRow - 1; row >= 0; row--)
                        {
                            col = this.currentColumn.ColumnSetRows[row, this.currentColumn.ColumnSetColumn];
							if (col != null && col != this.currentColumn)
								break;

							col = null;
						}
						if (col != null)
						{
							this.EnsureCurrentColumn(col);
                            this.af();
                            this.Update();
						}
						else
						{
							// search for the lowest cell of the column set in the previous row
							for (int row = this.CurrentTable.ColumnSetRowCount - 1;
								 row >= 0;
								 row--)
							{
                                col = this.currentColumn.ColumnSetRows[row, this.currentColumn.ColumnSetColumn];
								if (col != null)
								{
									// we have a cell in this row, break
									if (this.Row == 0)
									{
										if(this.HasInvisibleRow())
										{
											this.EnsureCurrentColumn(-1, col);
											this.af();
											this.Update();
										}
									}
									else if (this.Row > 0)
									{
										this.EnsureCurrentColumn(this.Row - 1, col);
										this.af();
										this.Update();
									}
									break;
								}
							}
						}
					}
				}
				else
				{
					this.MoveToUp(true);
					this.Update();
				}
			}
			else
			{
				// In card views Up steps back one cell, or focuses the first cell when there is no
				// current row.
				if (this.currentRow == null)
				{
					FindNextVisibleCell(0, 0);
					this.af();
					this.Update();
				}
				else
					MoveToPreviousCell();
			}
		}
		private void MoveRightToLeft()
		{
			// Advances the cursor to the next cell, wrapping to the next row. With no current row,
			// the first visible cell is chosen.
			if (this.currentRow == null)
			{
				FindNextVisibleCell(0, 0);
				af();
				return;
			}

			// On a group header the next row's first cell is taken after the view scrolls back to
			// the start.
			if (currentRow.RowType == RowType.GroupHeader)
			{
				SetDocumentX(0);
				FindNextVisibleCell(Row + 1, 0);
				this.af();
				return;
			}

			GridEXColumn visibleColumn = this.GetLastVisibleColumn(this.currentRow);
			if (this.currentColumn == visibleColumn)
			{
				// At the last visible column the cursor wraps to the next row's first cell. In
				// TableView the scroll resets horizontally, in other views vertically.
				if (Row != rowCount - 1)
				{
					if (view == View.TableView)
						this.SetDocumentX(0);
					else
						this.SetDocumentY(0);

					this.FindNextVisibleCell(this.Row + 1, 0);
					af();
				}
				else
				{
					// On the last row the cursor wraps only on a new-record row with changed data,
					// and only after UpdateData succeeds.
					if (this.currentRow != null && this.currentRow.RowType == RowType.NewRecord && this.DataChanged == true)
					{
						if (UpdateData())
							this.Col = 0;
					}
				}
			}
			else
			{
				// Otherwise the cell search starts at the column position after Col on the same
				// row.
				this.FindNextVisibleCell(this.Row, this.Col + 1);
				this.af();
			}
		}

		private void MoveToLastCell(int row)
		{
			// Positions CanMoveToRow refuses are ignored silently.
			if (!this.CanMoveToRow(row))
				return;

			GridEXRow gridRow = this.g(this.dataManager.GetRows().GetDisplayedRow(row));
			// Group headers have no cells, so only the row changes.
			if (gridRow.RowType == RowType.GroupHeader)
			{
				this.MoveToRow(row);
				this.af();
				return;
			}

			GridEXColumn lastColumn = this.GetLastVisibleColumn(gridRow);
			this.EnsureCurrentColumn(row, lastColumn);
			this.af();
		}

		private void MoveToDown(bool updateCell)
		{
			// SingleCard ignores vertical row steps.
			if (this.view == View.SingleCard)
				return;

			if (this.currentRow == null)
			{
				this.MoveToRow(0);
				if (updateCell)
					this.af();
			}
			else if (this.Row < rowCount - 1)
			{
				// From filterRowPosition, Down goes to row 0. Otherwise it goes one row down, and
				// on the last row nothing happens. Example: Row 4 with rowCount 5 stays on 4.
				if (this.Row == filterRowPosition)
					this.MoveToRow(0);
				else
					this.MoveToRow(this.Row + 1);

				if (updateCell)
					this.af();
			}
		}

		/// <summary>
		/// With no current row, -1 is tried, then 0. Row 0 goes to -1 when HasInvisibleRow (unless
		/// row 0 is that new row), else to filterRowPosition when filterMode is not None. Row -1 goes to
		/// -2 under the same filterMode condition. SingleCard ignores it.
		/// </summary>
		private void MoveToUp(bool updateCell)
		{
			if (this.view == View.SingleCard)
				return;

			if (this.currentRow == null)
			{
				// These assignments go through the Row setter. Since CanMoveToRow is checked
				// first, the setter does not throw.
				if (this.CanMoveToRow(-1))
				{
					this.Row = -1;
					return;
				}

				if (this.CanMoveToRow(0))
					this.Row = 0;

				return;
			}

			if (this.Row == 0)
			{
				// The step from row 0 to -1 or to the filter row happens only in TableView.
				if (this.view == View.TableView)
				{
					if (this.HasInvisibleRow() && this.currentRow.RowType != RowType.NewRecord)
					{
						this.MoveToRow(-1);
						if (updateCell)
							this.af();
					}
					else if (this.filterMode != Janus.Windows.GridEX.FilterMode.None)
					{
						this.MoveToRow(filterRowPosition);
						if (updateCell)
							this.af();
					}
				}
			}
			else if (this.Row > 0)
			{
				this.MoveToRow(this.Row - 1);
				if (updateCell)
					this.af();
			}
			else if (this.Row == -1 && this.filterMode != Janus.Windows.GridEX.FilterMode.None)
			{
				this.MoveToRow(-2);
				if (updateCell)
					this.af();
			}
		}

		/// <summary>
		/// Editable grids move one page: Row plus visible rows minus one, clamped to rowCount-1.
		/// Example: Row 10 with 15 visible rows gives 24, or 19 when rowCount is 20. Otherwise the
		/// result is the last row.
		/// </summary>
		private int GetLastRowPosition()
		{
			if (base.IsUserEditable())
			{
				int n = this.Row + this.ComputeAvailableVisibleRows() - 1;
				if (n >= rowCount)
				{
					n = rowCount - 1;	
				}

				return n;
			}
			else
			{
				// Read-only grids jump straight to the last row.
				return rowCount - 1;
			}
		}

		public int LastVisibleRow(bool includePartialRows)
		{
			// FirstRow is returned when no layout row or card qualifies, and also in SingleCard
			// view.
			int lastRow = FirstRow;
			if (view == View.TableView)
			{
				if (visibleRows != null)
				{
					// Layout rows are scanned from the bottom. Partial mode accepts a row whose
					// top is above the client bottom, and strict mode needs its bottom inside.
					// Example: a row spanning 380..410 in a 400-pixel client counts only in
					// partial mode.
					for (int i = visibleRows.Count - 1; i >= 0; i--)
					{
						Janus.Windows.GridEX.Internal.LayoutRow fg = visibleRows.GetRow(i);
						Rectangle r = CalcBounds(fg.Bounds, true);
						if (includePartialRows)
						{
							if (r.Top < ClientRectangle.Bottom)
							{
								lastRow = fg.GridEXRow.Position;
								break;
							}
						}
						else
						{
							if (r.Bottom <= ClientRectangle.Bottom)
							{
								lastRow = fg.GridEXRow.Position;
								break;
							}
						}
					}
				}
			}
			else if (view == View.CardView && cards != null)
			{
				// Cards are laid out horizontally, so the same test uses their left and right
				// edges against the client's right side.
				for(int i = cards.GetCount()-1; i>=0; i--)
				{
					Janus.Windows.GridEX.Internal.LayoutCard card = cards.GetItem(i);
					Rectangle r = CalcBounds(card.GetBounds(), true);
					if (includePartialRows)
					{
						if (r.Left < ClientRectangle.Right)
						{
							lastRow = card.GridEXRow.Position;
							break;
						}
					}
					else
					{
						if (r.Right <= ClientRectangle.Right)
						{
							lastRow = card.GridEXRow.Position;
							break;
						}
					}
				}
			}
			return lastRow;
		}

		// Gets the row position one page above the current row.
		private int GetFirstRowPosition()
		{
			 
			if (base.IsUserEditable())
			{
				// One page up is Row minus the visible rows plus one. Example: Row 10 with 15
				// visible rows gives -4, which becomes 0. From row 0 or -1 the result is -1 when a
				// top new row exists, otherwise 0.
				int n = this.Row - this.ComputeAvailableVisibleRows() + 1;
				if (n < 0 && Row > 0)
				{
					return 0;
				}
				else if (n <= -1)
				{
					if (HasInvisibleRow())
					{
						return -1;
					}
					else
					{
						return 0;
					}
				}
				else
				{
					return n;
				}
			}
			else
			{
				// Read-only grids go to 0, or to -1 from row 0 or above it when a top new row
				// exists.
				if (this.Row <= 0 && HasInvisibleRow())
					return -1;
				else 
					return 0;
			}           
		}

		private void MoveToPreviousCell()
		{
			if (this.currentRow == null)
				return;

			if (this.currentRow.RowType == RowType.GroupHeader)
			{
				this.MoveToLastCell(Row - 1);
				return;
			}

			GridEXColumn firstColumn = null;
			int i;
			// The first column position that MoveToColumn accepts for this row marks where the
			// row's cells start.
			for (i = 0; i < CurrentTable.Columns.Count; i++)
			{
				firstColumn = this.CurrentTable.Columns.GetColumnInPosition(i);
				if (MoveToColumn(this.currentRow, firstColumn))
				{
					break;
				}
			}

			GridEXColumn col = null;
			if (this.currentColumn != null && this.currentColumn != firstColumn)
			{
				// Cell is selected, not the whole row, go to the previous cell.
				for (int j = this.Col - 1; j >= 0; j--)
				{
					GridEXColumn column2 = this.CurrentTable.Columns.GetColumnInPosition(j);
					if (MoveToColumn(this.currentRow, column2))
					{
						col = column2;
						break;
					}
				}

				this.EnsureCurrentColumn(col);
			}
			else if (view != View.SingleCard)
			{
				// On the first cell, or with only the row focused, the cursor wraps to the last
				// cell of the previous row, except in SingleCard.
				MoveToLastCell(Row - 1);
			}
		}

		/// <summary>
		/// Clamps to -1..RowCount-1. -1 is kept only if a new record exists or there are no rows.
		/// Example: -7 with no new record and RowCount 10 becomes 0.
		/// </summary>
		internal void SetRowInRange(int row)
		{
			if (row < -1)
			{
				row = -1;
			}

			if (row == -1 && dataManager.GetRows().NewRow == null && RowCount > 0)
			{
				row = 0;
			}

			if (row >= RowCount)
			{
				row = RowCount - 1;
			}

			// Example: RowCount 0 with row 3 clamps to -1. Since there is no new record, it
			// becomes emptyCurrentRow.
			if (row == -1 && dataManager.GetRows().NewRow == null)
				row = emptyCurrentRow;
			this.Row = row;
		}

		private void MoveRow(int row)
		{
			// Unlike the Row setter, refused positions fall back to -3 instead of throwing.
			if (!this.CanMoveToRow(row) && row != -3)
				row = -3;
			this.MoveToRow(row);
			this.af();
		}
		#endregion

		#region MoveSelectedRow (protected)
		private void SetCurrentRow(GridEXRow newCurrentRow)
		{
			// Assigning the same row does nothing. The old row's edit is resolved first, committed
			// or cancelled if commit fails, and only then does a new-record row begin editing.
			if (this.currentRow != newCurrentRow)
			{
				if (this.currentRow != null && !this.currentRow.TryEndEdit())
					this.currentRow.CancelEdit();

				if (newCurrentRow != null && newCurrentRow.RowType == RowType.NewRecord)
					newCurrentRow.BeginNewRecordEdit();

				this.currentRow = newCurrentRow;
			}
		}
		#endregion

		#region SelectRow
		private void SelectRow(int rowPosition, bool select)
		{
			// Position -1 is never added to or removed from the selection.
			if (rowPosition == -1)
				return;
			if (select)
				this.selectPosition(rowPosition);
			else
				this.removeSelectionPosition(rowPosition);
		}

		#endregion SelectRow
		#region Property Row

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Row
		{
			get
			{
				// -3 means no current row, which matches the value the setter accepts.
				if (currentRow != null)
					return currentRow.Position;
				else
					return -3;
			}
			// Any row CanMoveToRow refuses throws ArgumentOutOfRangeException, except -3, which is
			// accepted as is. -3 is also what the getter reports when currentRow is null.
			set
			{
				if (!this.CanMoveToRow(value) && value != -3)
					throw new ArgumentOutOfRangeException();
				this.MoveToRow(value);
				// af() runs after every successful move, including one to -3.
				this.af();
			}
		}
		#endregion

		#region Property Col
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]

		public int Col
		{
			get
			{
				// -1 means only the row is focused.
				if (this.currentColumn == null)
					return -1;
				else
					return this.currentColumn.Position;
			}
			// -1 clears currentColumn. A value at or beyond the last visible column clamps to it. A
			// non-selectable column recurses forward. Example: with column 3 unselectable and 4
			// selectable, Col=3 lands on 4.
			set
			{
				if (value < -1)
					throw new System.ArgumentOutOfRangeException();

				// Assigning the current value returns early, so no change events are raised.
				if(value == this.Col)
					return;

				if(value == -1)
				{
					this.currentColumn = null;
					return;
				}

				if (this.CurrentTable == null)
					return;

				GridEXColumn lastCol = GetLastVisibleColumn(this.currentRow);
				// With no visible last column the assignment is ignored. The recursion moves
				// forward until it reaches an acceptable column or lastCol.
				if (lastCol != null)
				{
					if (value < lastCol.Position)
					{
						GridEXColumn column = this.CurrentTable.Columns.GetColumnInPosition(value);
						if (MoveToColumn(this.currentRow, column))
							this.CurrentColumn = column;
						else
							this.Col = value + 1;							
					}
					else
						this.CurrentColumn = lastCol;
				}
			}
		}
		#endregion

		#region Current table and column

		[Browsable(false)]
		public GridEXTable CurrentTable
		{
			get
			{
				// With no current row, navigation uses rootTable.
				if (this.currentRow == null)
					return this.rootTable;
				else
					return this.currentRow.Table;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public GridEXColumn CurrentColumn
		{
			get
			{
				return this.currentColumn;
			}
			// Order matters. A column from another table is redirected through Col by position.
			// CurrentCellChanging may cancel. CommitCurrentCell must succeed before currentColumn changes,
			// and only then is the cell scrolled into view.
			set
			{
				if (value != this.currentColumn)
				{
					if (this.currentRow != null && value != null && this.currentRow.Table != value.Table)
					{
						this.Col = value.Position;
						return;
					}

					CurrentCellChangingEventArgs args = new CurrentCellChangingEventArgs(this.currentRow, value, false);
					this.OnCurrentCellChanging(args);
					if (args.Cancel)
						return;

					if (!this.AcceptEdit())
						return;

					this.currentColumn = value;
					if (this.currentRow != null && this.currentRow.RowType != RowType.GroupHeader)
						this.EnsureVisible();

					// The row is repainted and CurrentCellChanged is raised only after the column
					// has changed.
					this.invalidateRow(this.currentRow);
					this.OnCurrentCellChanged(EventArgs.Empty);
				}
			}
		}

		#endregion

		#region EnsureVisible

		public void EnsureVisible()
		{
			this.EnsureVisible(this.Row, this.currentColumn);
		}

		public void EnsureVisible(int rowPosition)
		{
			this.EnsureVisible(rowPosition, null);
		}

		public void EnsureVisible(int rowPosition, GridEXColumn column)
		{
			// While ciu is set, no scrolling happens at all.
			if (this.ciu)
				return;

			if (this.view == View.TableView)
			{
				this.MoveCell(rowPosition, column);
				return;
			}

			if (this.view == View.CardView || this.view == View.SingleCard)
			{
				this.ensureCellVisible(rowPosition, column);
				return;
			}

			// Views other than TableView and the card views only set FirstRow.
			this.FirstRow = rowPosition;
		}


		#endregion

		#region MoveCell (protected)

		/// <param name="row"></param>
		/// <param name="col"></param>
		private void MoveCell(int row, GridEXColumn col)
		{
			if (this.IsDisposed || this.Disposing)
				return;

			// Out-of-range rows are ignored. -1 is accepted, and -2 only when filterMode is not
			// FilterMode.None.
			if (row < -1 || row >= rowCount)
			{
				if (row != -2 || this.filterMode == Janus.Windows.GridEX.FilterMode.None)
					return;
			}

			// Layout is recalculated until layoutValid is set, so the bounds measured below are current.
			while (!this.layoutValid)
			{
				this.RecalcRowCount();
			}

			// Rows -1 and -2 are never scrolled vertically. Rows at or above firstRow become FirstRow.
			// Later rows scroll down.
			if (row != -1 && row != -2 && !this.IsRowVisible_TableView(row))
			{
				// Scroll the table to bring the row into view.
				if (row <= firstRow)
				{
					this.FirstRow = row;
				}
				else
				{
					ScrollDownToRow( row );
				}
			}

			if (col != null && col.Visible)
			{
				// Columns that belong to another GridEX are ignored.
				if (col.Table.GridEX != this)
				{
					return;
				}

				GridEXFormatStyle style2 = this.CreateHeaderFormatStyle(col.Table);

				// The Graphics object serves only to build the header layout row fg and read its
				// frozen right edge, and it is disposed right after.
				Graphics g = this.CreateGraphics();
				Janus.Windows.GridEX.Internal.LayoutRow fg = col.Table.a(g, null, null, style2, this.FrozenColumnsDrawingArea);				
			
				int frozenWidth = fg.GetFrozenColumnsRight( this.FrozenColumnsDrawingArea );
				Rectangle rect = ClientRectangle;
				// right is the client x where the frozen columns end. Scrolled cells must start at
				// or after it.
				int right = frozenWidth + rect.Left;
				g.Dispose();
				g = null;

				// When header width is not adjusted, the layout starts after the column header, so
				// later bounds include that offset.
				if (!col.Table.IsAdjustColumnHeaderWidth())
				{
					fg.Bounds.X = col.Table.GetPositionAfterColumnHeader(true);
				}

				foreach (Janus.Windows.GridEX.Internal.LayoutItem gci in fg.Items)
				{
					if (gci.Column == col && !this.IsFrozenCell(gci) )
					{
						Rectangle r = CalcBounds(gci.Bounds, gci.ExtendsOverColumns);

						// A cell hidden under the frozen area is scrolled so its left edge meets
						// the frozen edge, and column 0 scrolls to the start. Example: bounds left
						// 500 with frozen width 120 gives SetDocumentX(380).
						if (r.Left <= right)
						{
							if (col.Position == 0)
							{
								SetDocumentX(0);
								break;
							}
							
							r = gci.Bounds;
							SetDocumentX(r.Left - ( right - ClientRectangle.Left ));
							break;
						}

						// A cell past the right edge is scrolled so its right edge fits, but never
						// so far that its left edge goes under the frozen area. Example: bounds
						// 200..700, width 400, frozen 120 gives 300, which is then limited to 80.
						if (r.Right > ClientRectangle.Right - ClientRectangle.Left)
						{
							r = gci.Bounds;
							int newValue = r.Right - ClientRectangle.Width;
							if (newValue <= 0)
							{
								newValue = 0;
							}

							if (r.Left - newValue < right)
							{
								newValue = r.Left - right;
							}

							SetDocumentX(newValue);
							break;
						}
						// A cell already inside the visible span causes no horizontal scroll.
						break;
					}
				}
				// The header style made by CreateHeaderFormatStyle is released once the
				// measurement is done.
				style2.Release();
			}
		}
		#endregion
	}
}
