/*
 * Finishes the grid's mouse interactions: column, column-set and card resizes shown with
 * reversible guide lines, header drags that reorder columns, hide them into the field chooser or
 * change grouping, auto-scrolling drag selection of rows, and clicks on headers, card selectors
 * and links. ProcessMouseUp releases capture, stops the auto-scroll timer, ends whichever
 * operation its flags mark as active, and then raises the click events. Each resize runs as Begin,
 * then Track, then End, and all three share resizeState. A LineX of -1 means no guide line is
 * drawn yet. Otherwise the old line is drawn again with DrawReversibleLine, which erases it,
 * before anything is redrawn or committed. SelectItem applies click-selection rules for each
 * SelectionMode and modifier key, and it can defer a click on an already selected row until the
 * button is released.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.GridEX.Design;
using Janus.Windows.GridEX.EditControls;
using Janus.Windows.GridEX.Internal;
namespace Janus.Windows.GridEX
{
	public partial class GridEX : ScrollableBase, ISupportInitialize, IFormatStyleOwner, IJanusXmlLayoutsSupport, IJanusControl, ITextBoxOwner
	{
		/// <summary>
		/// Order matters: capture is released first, then button click events fire if a
		/// MouseDownElement was recorded, and only then are resize, drag and click states resolved.
		/// </summary>
		private void ProcessMouseUp(MouseEventArgs args)
		{
			this.cht = Rectangle.Empty;
			GridUtilities.SetCapture(this, false);
			if (this.MouseDownElement != null)
			{
				this.RaiseButtonClickEvents(args);
			}
			// The grid has just released capture, so an open drop-down gets capture back to keep
			// receiving mouse input. This is skipped when its control already holds capture.
			if (this.CurrentCellDroppedDown)
			{
				Control dropDown = this.currentEditControl.GetDropControl();
				if (dropDown != null && !dropDown.Capture)
				{
					GridUtilities.SetCapture(dropDown, true);
				}
			}
			// Resetting chp to -1 makes the next UpdateDragSelection record a fresh anchor.
			// Stopping the timer keeps a late Tick from extending the selection after release.
			this.chp = -1;
			this.StopAutoScrollTimer();
			// Each active operation is ended with cancel = false, so releasing the button commits
			// the resize or drop.
			if (this.chv)
			{
				this.EndColumnResize(false);
			}
			if (this.chk)
			{
				this.EndCardResize(false);
			}
			if (this.cia)
			{
				this.EndHeaderDrag(false);
			}
			if (this.chd)
			{
				this.chd = false;
			}
			// A header press counts as a click only when the button is released inside the
			// header's bounds. Either way, the pressed look is cleared and the grid repainted.
			if (this.pressedHeader != null)
			{
				if (this.CalcBounds(this.pressedHeader.Bounds, this.pressedHeader.ExtendsOverColumns).Contains(args.X, args.Y))
				{
					if (this.pressedHeader.ItemType == LayoutItemType.ColumnHeader)
					{
						// A selector column with a header selector toggles all records: uncheck
						// all if the selector is checked, check all otherwise. With no Table, the
						// layout manager's root selector is read. With a Table, AcceptEdit must
						// succeed first; if it fails nothing toggles, but ColumnHeaderClick is
						// still raised.
						if (this.pressedHeader.Column.ActAsSelector && this.pressedHeader.Column.UseHeaderSelector)
						{
							bool allChecked = false;
							if (this.pressedHeader.Table == null)
							{
								allChecked = this.GetLayoutManager().HeaderSelectors.GetSelector(null).IsChecked();
								if (allChecked)
								{
									this.UnCheckAllRecords();
								}
								else
								{
									this.CheckAllRecords();
								}
							}
							else if (this.AcceptEdit())
							{
								allChecked = this.pressedHeader.Table.HeaderSelector.IsChecked();
								if (allChecked)
								{
									this.UnCheckAllRecords();
								}
								else
								{
									this.CheckAllRecords();
								}
							}
							this.OnColumnHeaderClick(new ColumnActionEventArgs(this.pressedHeader.Column));
						}
						else
						{
							this.CellHeaderClick(this.pressedHeader.Column);
						}
					}
					else if (this.pressedHeader.ItemType == LayoutItemType.GroupByBoxHeader)
					{
						this.GroupByBoxCellButtonClick(this.pressedHeader.Group);
					}
				}
				this.pressedHeader.IsPressed = false;
				this.pressedHeader = null;
				this.MouseDownElement = null;
				base.Invalidate();
			}
			// chw is the cell SelectItem deferred on an already selected row. It is selected now,
			// with force = true, only if the release lands on an item with the same type, row and
			// column.
			if (this.chw != null)
			{
				LayoutItem item = this.GetColumnAtPoint(args.X, args.Y);
				if (this.chw.ItemType == item.ItemType && this.chw.Owner.GridEXRow == item.Owner.GridEXRow && this.chw.Column == item.Column)
				{
					this.SelectItem(item, MouseButtons.Left, true);
				}
				this.chw = null;
			}
			// chr of 2 raises DoubleClick and 1 raises Click. Either one resets it to 0, and any
			// other value raises nothing.
			if (this.chr == 2)
			{
				this.chr = 0;
				this.OnDoubleClick(EventArgs.Empty);
			}
			else if (this.chr == 1)
			{
				this.chr = 0;
				this.OnClick(EventArgs.Empty);
			}
			// base.OnMouseUp runs before the card selector toggle and the link click, so MouseUp
			// handlers still see the old checked state.
			base.OnMouseUp(args);
			// A card selector flips its row's IsChecked only when released inside its bounds. Only
			// that rectangle is repainted.
			if (this.chs != null && this.chs.ItemType == LayoutItemType.CardSelector)
			{
				this.chs.IsPressed = false;
				Rectangle selectorBounds = this.CalcBounds(this.chs.Bounds, this.chs.ExtendsOverColumns);
				if (selectorBounds.Contains(args.X, args.Y))
				{
					this.chs.Owner.GridEXRow.IsChecked = !this.chs.Owner.GridEXRow.IsChecked;
				}
				this.chs = null;
				base.Invalidate(selectorBounds);
			}
			if (this.chm != null)
			{
				LayoutItem linkItem = this.e(args.X, args.Y);
				// LinkClicked fires only when the item found at the release point is the same
				// object stored in chm at press time.
				if (linkItem == this.chm)
				{
					this.OnLinkClicked(new ColumnActionEventArgs(linkItem.Column));
				}
				this.chm = null;
			}
		}
		/// <summary>
		/// The UIPermission assert covers only the focus calls and is always reverted in finally.
		/// The editor gets focus only when it exists, ciz is null and the editor is visible. A
		/// visible editor that already contains focus is left alone; otherwise the grid itself is
		/// focused.
		/// </summary>
		private void FocusEditorOrGrid()
		{
			UIPermission permission = new UIPermission(UIPermissionWindow.AllWindows);
			permission.Assert();
			try
			{
				if (this.currentEditControl != null && this.ciz == null)
				{
					this.ao();
					if (this.currentEditControl.Visible)
					{
						if (!this.currentEditControl.ContainsFocus)
						{
							this.currentEditControl.FocusEditor();
						}
					}
					else
					{
						base.Focus();
					}
				}
				else
				{
					base.Focus();
				}
			}
			finally
			{
				CodeAccessPermission.RevertAssert();
			}
		}
		/// <summary>
		/// Only one timer exists at a time, so repeated calls while scrolling don't stack ticks. It
		/// fires every 150 ms.
		/// </summary>
		private void StartAutoScrollTimer()
		{
			if (this.chn == null)
			{
				this.chn = new Timer();
				this.chn.Interval = 150;
				this.chn.Tick += this.AutoScrollTimer_Tick;
				this.chn.Start();
			}
		}
		/// <summary>
		/// chn is nulled after disposal, so the next StartAutoScrollTimer creates a new timer. A
		/// null chn also tells AutoScrollTimer_Tick not to restart.
		/// </summary>
		private void StopAutoScrollTimer()
		{
			if (this.chn != null)
			{
				this.chn.Stop();
				this.chn.Dispose();
				this.chn = null;
			}
		}
		/// <summary>
		/// The timer is paused while UpdateDragSelection scrolls, so ticks cannot overlap. It
		/// restarts only if chn is still set, because UpdateDragSelection may have stopped and
		/// disposed it.
		/// </summary>
		private void AutoScrollTimer_Tick(object sender, EventArgs e)
		{
			Timer timer = (Timer)sender;
			timer.Stop();
			Point cursorPoint = Cursor.Position;
			cursorPoint = base.PointToClient(cursorPoint);
			this.UpdateDragSelection(cursorPoint.X, cursorPoint.Y);
			if (this.chn != null)
			{
				timer.Start();
			}
		}
		/// <summary>
		/// Converts a pointer position into a row position and extends the drag selection from
		/// anchor chp to chq. The first valid position only records the anchor. A later, different
		/// position reselects the range from chp to chq, limited to one table in
		/// MultipleSelectionSameTable mode. The timer is started only when the pointer is outside
		/// the rows and the position changed. It is stopped whenever the pointer is back among the
		/// rows.
		/// </summary>
		private void UpdateDragSelection(int x, int y)
		{
			int position = -1;
			bool scrolling = false;
			// A pointer above rowsTop scrolls up one row. The auto-scroll timer keeps repeating this
			// while the button stays down.
			if (y < this.rowsTop)
			{
				this.FirstRow = this.firstRow - 1;
				position = this.firstRow;
				scrolling = true;
			}
			else if (y > this.ClientRectangle.Bottom)
			{
				if (!this.IsRowVisible_TableView(this.rowCount - 1))
				{
					this.FirstRow = this.firstRow + 1;
				}
				position = this.RowPositionFromPoint(x, this.ClientRectangle.Bottom - 1);
				// When no row is found at the bottom edge, the last position, rowCount - 1, is used.
				if (position == -1)
				{
					position = this.rowCount - 1;
				}
				scrolling = true;
			}
			else
			{
				position = this.RowPositionFromPoint(x, y);
			}
			// No row under the pointer ends the call early, so both the anchor and a running timer
			// are left as they are.
			if (position < 0)
			{
				return;
			}
			if (this.chp == -1)
			{
				this.chp = position;
				this.chq = position;
				return;
			}
			// Single selection never builds a range. Moving to a position equal to chq does
			// nothing beyond the timer handling below.
			if (!this.IsSingleSelection && this.chq != position)
			{
				this.chq = position;
				this.SelectRows(this.chp, this.chq, this.selectionMode == SelectionMode.MultipleSelectionSameTable);
				// The current row moves to the pointer's row only if SelectRows actually selected
				// it.
				if (this.GetRow(position).Selected)
				{
					this.MoveToRow(position);
				}
				if (scrolling)
				{
					this.StartAutoScrollTimer();
				}
			}
			if (!scrolling)
			{
				this.StopAutoScrollTimer();
			}
		}
		/// <summary>
		/// All mouse-down handling is forwarded to c. base.OnMouseDown is not called here.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			this.c(e);
		}
		/// <summary>
		/// ItemIndex is stored before the check, so a miss leaves it at -1. EndCardResize resets it
		/// to the same value.
		/// </summary>
		private bool TryBeginCardResize(MouseEventArgs args)
		{
			this.resizeState.ItemIndex = this.g(args.X, args.Y);
			if (this.resizeState.ItemIndex != -1)
			{
				this.BeginCardResize();
				return true;
			}
			return false;
		}
		/// <summary>
		/// If f finds an item, a resize begins: sizingHeader is stored, LineX is set to -1, chv is
		/// set, and MinX is set so the guide line stays at least 8 px inside the header's far edge.
		/// Example in left-to-right: right edge 300 and width 100 give MinX 208, and
		/// EndColumnResize then yields 100 + (208 - 300 + 1) = 9. In right-to-left, MinX is an
		/// upper bound instead. Otherwise a column header item at the point starts a header press.
		/// </summary>
		private bool TryBeginHeaderMouseDown(MouseEventArgs args)
		{
			LayoutItem item = this.f(args.X, args.Y);
			if (item != null)
			{
				Rectangle bounds = this.CalcBounds(item.Bounds, item.ExtendsOverColumns);
				this.sizingHeader = item;
				this.resizeState.LineX = -1;
				this.chv = true;
				if (item.ItemType == LayoutItemType.ColumnHeader)
				{
					if (this.RightToLeft == RightToLeft.No)
					{
						this.resizeState.MinX = bounds.Right - item.Column.Width + 8;
					}
					else
					{
						this.resizeState.MinX = bounds.Left + item.Column.Width - 8;
					}
				}
				else if (this.RightToLeft == RightToLeft.No)
				{
					this.resizeState.MinX = bounds.Right - item.ColumnSet.Width + 8;
				}
				else
				{
					this.resizeState.MinX = bounds.Left + item.ColumnSet.Width - 8;
				}
				return true;
			}
			item = this.GetColumnAtPoint(args.X, args.Y);
			if (item != null && item.IsColumnHeaderItem)
			{
				this.BeginHeaderPress(args, item);
				return true;
			}
			return false;
		}
		/// <summary>
		/// A right click on an already selected row is ignored, so the selection survives.
		/// Ordinary, card, filter, group-total and total cells first move to their column.
		/// Ensure-visible runs when that move fails or the item is a selector cell, and ciu is held
		/// true meanwhile. Without force, a non-selector click on a selected row is only stored in
		/// chw and finished by ProcessMouseUp.
		/// </summary>
		private void SelectItem(LayoutItem item, MouseButtons button, bool force)
		{
			if (item.Owner.GridEXRow != null && item.Owner.GridEXRow.Selected && button == MouseButtons.Right)
			{
				return;
			}
			bool ensureVisible = false;
			if (item.ItemType == LayoutItemType.None || item.ItemType == LayoutItemType.CardCell || item.ItemType == LayoutItemType.FilterRowCell || item.ItemType == LayoutItemType.GroupTotalCell || item.ItemType == LayoutItemType.TotalRowCell)
			{
				if (!this.MoveToColumn(item.Owner.GridEXRow, item.Column))
				{
					ensureVisible = true;
				}
			}
			if (item.IsSelectorCell())
			{
				ensureVisible = true;
			}
			if (ensureVisible)
			{
				this.ciu = true;
			}
			switch (this.selectionMode)
			{
			case SelectionMode.Default:
			case SelectionMode.SingleSelection:
				// When a succeeds, af runs. Editing starts only for a left click in the current
				// column. Card headers pass false as the first startEditing argument.
				if (!item.IsSelectorCell() && !force && item.Owner.GridEXRow != null && item.Owner.GridEXRow.Selected)
				{
					this.chw = item;
					this.ciu = false;
					return;
				}
				if (this.a(item, true))
				{
					this.af();
					if (item.Column == this.currentColumn && button == MouseButtons.Left)
					{
						this.startEditing(!(item.ItemType == LayoutItemType.CardHeader), '\0', this.cpa && !item.IsCheckBoxCell());
					}
				}
				break;
			case SelectionMode.MultipleSelectionSameTable:
				if (!item.IsSelectorCell() && !force && item.Owner.GridEXRow != null && item.Owner.GridEXRow.Selected)
				{
					this.chw = item;
					this.ciu = false;
					return;
				}
				// Modifiers are compared exactly, so Shift+Control matches neither branch and acts
				// as a plain click. Shift and Control clicks on another table are rejected. Shift
				// falls back to the current Row when no anchor is set (anchorRow < 0), then
				// selects anchor..Row within the same table.
				if (Control.ModifierKeys == Keys.Shift)
				{
					if (item.Table != this.CurrentTable)
					{
						this.ciu = false;
						return;
					}
					if (this.a(item, true))
					{
						if (this.anchorRow < 0)
						{
							this.anchorRow = this.Row;
						}
						this.SelectRows(this.anchorRow, this.Row, true);
					}
				}
				else if (Control.ModifierKeys == Keys.Control)
				{
					if (item.Table != this.CurrentTable)
					{
						this.ciu = false;
						return;
					}
					if (this.a(item, true))
					{
						this.anchorRow = this.Row;
						if (item.Owner.GridEXRow.LogicalRow.IsSelected)
						{
							this.removeSelectionPosition(this.Row);
						}
						else
						{
							this.selectPosition(this.Row);
						}
					}
				}
				else if (this.a(item, true))
				{
					this.anchorRow = this.Row;
					this.af();
					if (item.Column == this.currentColumn && button == MouseButtons.Left)
					{
						this.startEditing(true, '\0', this.cpa && !item.IsCheckBoxCell());
					}
				}
				break;
			// Same rules as above, but rows from any table may be combined. A Shift click here
			// uses anchorRow as it stands, with no fallback, and passes false so the range is not
			// restricted to one table.
			case SelectionMode.MultipleSelection:
				if (!item.IsSelectorCell() && !force && item.Owner.GridEXRow != null && item.Owner.GridEXRow.Selected && !item.IsSelectorCell())
				{
					this.chw = item;
					this.ciu = false;
					return;
				}
				if (this.a(item, true))
				{
					if (Control.ModifierKeys == Keys.Shift)
					{
						this.SelectRows(this.anchorRow, this.Row, false);
					}
					else if (Control.ModifierKeys == Keys.Control)
					{
						this.anchorRow = this.Row;
						if (item.Owner.GridEXRow.LogicalRow.IsSelected)
						{
							this.removeSelectionPosition(this.Row);
						}
						else
						{
							this.selectPosition(this.Row);
						}
					}
					else
					{
						this.anchorRow = this.Row;
						this.af();
						if (item.Column == this.currentColumn && button == MouseButtons.Left)
						{
							this.startEditing(true, '\0', this.cpa && !item.IsCheckBoxCell());
						}
					}
				}
				break;
			}
			// ciu is cleared before EnsureVisible, so scrolling to the row happens after the
			// selection changes.
			if (ensureVisible)
			{
				this.ciu = false;
				this.EnsureVisible(this.Row);
			}
		}
		/// <summary>
		/// Only the left button presses headers. A press while a header drag is active (cia)
		/// cancels that drag. Column headers can be dragged only when ckv is set and the column
		/// allows it. Column-set headers take AllowDrag regardless of ckv, but their Dragging event
		/// is raised only with ckv. Group-by-box headers can always be dragged. A handler's Cancel
		/// or a failed AcceptEdit drops the press. If dragging is allowed, chz = 1 and a(x, y)
		/// follow.
		/// </summary>
		private void BeginHeaderPress(MouseEventArgs args, LayoutItem item)
		{
			if (args.Button != MouseButtons.Left)
			{
				return;
			}
			if (this.cia)
			{
				this.EndHeaderDrag(true);
				return;
			}
			bool canDrag = false;
			bool cancel = false;
			if (this.ckv && item.ItemType == LayoutItemType.ColumnHeader)
			{
				canDrag = item.Column.AllowDrag;
				if (canDrag)
				{
					ColumnActionCancelEventArgs columnArgs = new ColumnActionCancelEventArgs(item.Column, false);
					this.OnDraggingColumn(columnArgs);
					cancel = columnArgs.Cancel;
				}
			}
			else if (item.ItemType == LayoutItemType.ColumnSetHeader)
			{
				canDrag = item.ColumnSet.AllowDrag;
				if (this.ckv)
				{
					if (canDrag)
					{
						ColumnSetActionCancelEventArgs columnSetArgs = new ColumnSetActionCancelEventArgs(item.ColumnSet, false);
						this.OnDraggingColumnSet(columnSetArgs);
						cancel = columnSetArgs.Cancel;
					}
				}
			}
			else if (item.ItemType == LayoutItemType.GroupByBoxHeader)
			{
				canDrag = true;
				GroupActionCancelEventArgs groupArgs = new GroupActionCancelEventArgs(item.Group, false);
				this.OnDraggingGroup(groupArgs);
				cancel = groupArgs.Cancel;
			}
			if (cancel)
			{
				return;
			}
			// If AcceptEdit() fails, the press is dropped before pressedHeader is stored.
			if (!this.AcceptEdit())
			{
				return;
			}
			this.pressedHeader = item;
			this.MouseDownElement = null;
			if (canDrag)
			{
				this.chz = 1;
				this.a(args.X, args.Y);
			}
		}
		/// <summary>
		/// Always builds a WindowDragHeader through the core method.
		/// </summary>
		private DragHeader CreateDragHeader(Graphics graphics, LayoutItem item, int x, int y)
		{
			return this.CreateDragHeaderCore(graphics, item, x, y);
		}
		private DragHeader CreateDragHeaderCore(Graphics graphics, LayoutItem item, int x, int y)
		{
			return new WindowDragHeader(graphics, item, x, y);
		}
		protected override void OnQueryContinueDrag(QueryContinueDragEventArgs e)
		{
			base.OnQueryContinueDrag(e);
		}
		/// <summary>
		/// Returns 0 without a root table. The temporary format style is released after measuring.
		/// </summary>
		internal int GetHeaderHeight(Graphics graphics)
		{
			if (this.rootTable == null)
			{
				return 0;
			}
			GridEXFormatStyle style = this.CreateHeaderFormatStyle(this.rootTable);
			int height = this.rootTable.gvo(graphics, style);
			style.Release();
			return height;
		}
		/// <summary>
		/// RowHeight -1 means the height is measured. The first row, or a row built from the data
		/// manager's NewRow when there are no records, is laid out at the client width, and the
		/// layout's Height is returned. The layout and style are released afterwards.
		/// </summary>
		internal int GetRowHeight(Graphics graphics)
		{
			if (this.rootTable == null)
			{
				// With no rootTable, the height is the font height truncated plus 4. A height of 13.6
				// gives 17.
				return (int)this.Font.GetHeight() + 4;
			}
			if (this.rootTable.RowHeight == -1)
			{
				GridEXFormatStyle style = this.CreateNormalRowFormatStyle(this.rootTable);
				GridEXRow row;
				if (this.RecordCount == 0)
				{
					row = this.g(this.dataManager.GetRows().NewRow);
				}
				else
				{
					row = this.GetRow(0);
				}
				LayoutRow rowLayout = this.rootTable.a(graphics, row, null, style, this.ClientRectangle.Width, this.FrozenColumnsDrawingArea);
				int height = rowLayout.Height;
				rowLayout.ReleaseReferences();
				style.Release();
				return height;
			}
			return this.rootTable.RowHeight;
		}
		/// <summary>
		/// Does nothing unless dragHeader exists. On a non-cancelled drop, the field chooser is
		/// tried first. Next, a droppable target row and index move, group or ungroup. A droppable
		/// drop with no target, or a drop that is not droppable, removes a group-by header's group
		/// or hides a column released outside the column-header area when c() holds. A cancelled
		/// drag of a group-by header still raises a Remove GroupsChanging and removes the group
		/// unless a handler cancels. Finally the drag image is disposed, cia is cleared and the
		/// grid repainted.
		/// </summary>
		private void EndHeaderDrag(bool cancel)
		{
			Point cursorPoint = base.PointToClient(Cursor.Position);
			if (this.dragHeader != null)
			{
				if (this.pressedHeader != null)
				{
					this.pressedHeader.IsPressed = false;
					this.pressedHeader = null;
				}
				// The arrows and floating header are erased before any layout change, because
				// later changes repaint the grid.
				this.dragHeader.EraseArrows();
				this.dragHeader.EraseHeader();
				if (!cancel)
				{
					bool droppedOnFieldChooser = false;
					if (this.fieldChooser != null && this.fieldChooser.Visible && this.fieldChooser.e())
					{
						if (this.dragHeader.Item.ItemType == LayoutItemType.ColumnHeader)
						{
							// Only columns with c() true in a UseColumns table are hidden by
							// dropping them on the field chooser. Column-set headers are always
							// hidden.
							if (this.dragHeader.Item.Column.c() && this.dragHeader.Item.Column.Table.CellLayoutMode == CellLayoutMode.UseColumns)
							{
								this.dragHeader.Item.Column.Visible = false;
								droppedOnFieldChooser = true;
							}
						}
						else if (this.dragHeader.Item.ItemType == LayoutItemType.ColumnSetHeader)
						{
							this.dragHeader.Item.ColumnSet.Visible = false;
							droppedOnFieldChooser = true;
						}
					}
					if (!droppedOnFieldChooser)
					{
						if (this.dragHeader.CanDrop())
						{
							if (this.dragHeader.TargetRow != null && this.dragHeader.InsertIndex != -1)
							{
								if (this.dragHeader.TargetRow.rowType == LayoutRowType.ColumnHeader)
								{
									if (this.dragHeader.Item.ItemType == LayoutItemType.GroupByBoxHeader)
									{
										// Dragging a group-by header back onto the column header
										// row ungroups it, which a GroupsChanging handler may
										// cancel.
										GroupsChangingEventArgs ungroupArgs = new GroupsChangingEventArgs(this.dragHeader.Item.Group, this.dragHeader.Item.Table, GroupChangeAction.Remove, -1);
										this.OnGroupsChanging(ungroupArgs);
										if (!ungroupArgs.Cancel)
										{
											this.dragHeader.Item.Table.Groups.Remove(this.dragHeader.Item.Group);
											this.OnGroupsChanged(new GroupsChangedEventArgs(ungroupArgs.Table));
										}
									}
									if (this.dragHeader.Item.ItemType == LayoutItemType.ColumnSetHeader)
									{
										// When the drop index lies past the set's current
										// position, one is subtracted. Example: position 1 dropped
										// at index 4 becomes 3, because taking the set out shifts
										// the later slots left. Dropped at 1, it stays at 1.
										if (this.dragHeader.InsertIndex <= this.dragHeader.Item.ColumnSet.Position)
										{
											this.dragHeader.Item.ColumnSet.Position = this.dragHeader.InsertIndex;
										}
										else
										{
											this.dragHeader.Item.ColumnSet.Position = this.dragHeader.InsertIndex - 1;
										}
										this.dragHeader.Item.ColumnSet.Visible = true;
									}
									else if (this.dragHeader.Item.Column.Table.CellLayoutMode == CellLayoutMode.UseColumns && (this.dragHeader.InsertIndex != this.dragHeader.Item.Column.Position || !this.dragHeader.Item.Column.Visible))
									{
										MovingColumnEventArgs moveArgs = new MovingColumnEventArgs(this.dragHeader.Item.Column, this.dragHeader.InsertIndex);
										this.OnMovingColumn(moveArgs);
										if (!moveArgs.Cancel)
										{
											if (moveArgs.ProposedPosition < this.dragHeader.Item.Column.Position)
											{
												this.dragHeader.Item.Column.Position = moveArgs.ProposedPosition;
											}
											else if (moveArgs.ProposedPosition > this.dragHeader.Item.Column.Position)
											{
												this.dragHeader.Item.Column.Position = moveArgs.ProposedPosition - 1;
											}
											this.dragHeader.Item.Column.Visible = true;
											this.OnColumnMoved(new ColumnActionEventArgs(this.dragHeader.Item.Column));
										}
									}
								}
								else if (this.dragHeader.TargetRow.rowType == LayoutRowType.GroupByBox)
								{
									if (this.dragHeader.Item.ItemType == LayoutItemType.ColumnHeader)
									{
										// The column's sort order is carried into the new group
										// only when it is not None.
										GridEXGroup group = new GridEXGroup(this.dragHeader.Item.Column);
										if (this.dragHeader.Item.Column.SortOrder != SortOrder.None)
										{
											group.SortOrder = this.dragHeader.Item.Column.SortOrder;
										}
										GroupsChangingEventArgs addArgs = new GroupsChangingEventArgs(group, group.Column.Table, GroupChangeAction.Add, this.dragHeader.InsertIndex);
										this.OnGroupsChanging(addArgs);
										if (!addArgs.Cancel)
										{
											// The insert uses ProposedPosition from the event
											// args, so a handler can change where the group lands.
											this.dragHeader.Item.Table.Groups.Insert(addArgs.ProposedPosition, group);
											this.OnGroupsChanged(new GroupsChangedEventArgs(addArgs.Table));
										}
									}
									else if (this.dragHeader.Item.ItemType == LayoutItemType.GroupByBoxHeader)
									{
										if (this.dragHeader.Item.Table == this.dragHeader.TargetRow.Table)
										{
											GroupsChangingEventArgs moveGroupArgs = new GroupsChangingEventArgs(this.dragHeader.Item.Group, this.dragHeader.TargetRow.Table, GroupChangeAction.Move, this.dragHeader.InsertIndex);
											this.OnGroupsChanging(moveGroupArgs);
											if (!moveGroupArgs.Cancel)
											{
												this.dragHeader.TargetRow.Table.Groups.a(moveGroupArgs.ProposedPosition, this.dragHeader.Item.Group);
												this.OnGroupsChanged(new GroupsChangedEventArgs(moveGroupArgs.Table));
											}
										}
										else
										{
											// A group moved to another table becomes a remove and
											// an add with separate events. Cancelling only the add
											// leaves the group removed.
											GridEXGroup newGroup = new GridEXGroup(this.dragHeader.Item.Column, this.dragHeader.Item.Group.SortOrder);
											GroupsChangingEventArgs changeArgs = new GroupsChangingEventArgs(this.dragHeader.Item.Group, this.dragHeader.Item.Group.a().czc, GroupChangeAction.Remove, -1);
											this.OnGroupsChanging(changeArgs);
											if (!changeArgs.Cancel)
											{
												this.dragHeader.Item.Group.a().Remove(this.dragHeader.Item.Group);
												this.OnGroupsChanged(new GroupsChangedEventArgs(changeArgs.Table));
											}
											changeArgs = new GroupsChangingEventArgs(newGroup, this.dragHeader.TargetRow.Table, GroupChangeAction.Add, this.dragHeader.InsertIndex);
											this.OnGroupsChanging(changeArgs);
											if (!changeArgs.Cancel)
											{
												this.dragHeader.TargetRow.Table.Groups.Insert(changeArgs.ProposedPosition, newGroup);
												this.OnGroupsChanged(new GroupsChangedEventArgs(changeArgs.Table));
											}
										}
									}
								}
							}
							else if (this.dragHeader.Item.ItemType == LayoutItemType.GroupByBoxHeader)
							{
								GroupsChangingEventArgs removeArgs = new GroupsChangingEventArgs(this.dragHeader.Item.Group, this.dragHeader.Item.Group.Table, GroupChangeAction.Remove, -1);
								this.OnGroupsChanging(removeArgs);
								if (!removeArgs.Cancel)
								{
									// With no target row, the ungrouped column is always made
									// visible. The branches below check c() before doing so.
									this.dragHeader.Item.Column.Visible = true;
									this.dragHeader.Item.Group.a().Remove(this.dragHeader.Item.Group);
									this.OnGroupsChanged(new GroupsChangedEventArgs(removeArgs.Table));
								}
							}
							else if (this.dragHeader.Item.ItemType == LayoutItemType.ColumnHeader && this.dragHeader.Item.Column.c() && this.HitTest(cursorPoint.X, cursorPoint.Y) != GridArea.ColumnHeader)
							{
								this.dragHeader.Item.Column.Visible = false;
							}
						}
						else if (this.dragHeader.Item.ItemType == LayoutItemType.GroupByBoxHeader)
						{
							GroupsChangingEventArgs removeOutsideArgs = new GroupsChangingEventArgs(this.dragHeader.Item.Group, this.dragHeader.Item.Group.Table, GroupChangeAction.Remove, -1);
							this.OnGroupsChanging(removeOutsideArgs);
							if (!removeOutsideArgs.Cancel)
							{
								if (!this.dragHeader.Item.Column.c())
								{
									this.dragHeader.Item.Column.Visible = true;
								}
								this.dragHeader.Item.Group.a().Remove(this.dragHeader.Item.Group);
								this.OnGroupsChanged(new GroupsChangedEventArgs(removeOutsideArgs.Table));
							}
						}
						else if (this.dragHeader.Item.ItemType == LayoutItemType.ColumnHeader && this.dragHeader.Item.Column.c() && this.HitTest(cursorPoint.X, cursorPoint.Y) != GridArea.ColumnHeader)
						{
							this.dragHeader.Item.Column.Visible = false;
						}
					}
				}
				else if (this.dragHeader.Item.ItemType == LayoutItemType.GroupByBoxHeader)
				{
					GroupsChangingEventArgs cancelRemoveArgs = new GroupsChangingEventArgs(this.dragHeader.Item.Group, this.dragHeader.Item.Group.Table, GroupChangeAction.Remove, -1);
					this.OnGroupsChanging(cancelRemoveArgs);
					if (!cancelRemoveArgs.Cancel)
					{
						if (!this.dragHeader.Item.Column.c())
						{
							this.dragHeader.Item.Column.Visible = true;
						}
						this.dragHeader.Item.Group.a().Remove(this.dragHeader.Item.Group);
						this.OnGroupsChanged(new GroupsChangedEventArgs(cancelRemoveArgs.Table));
					}
				}
				else if (this.dragHeader.Item.Column.c() && this.HitTest(cursorPoint.X, cursorPoint.Y) != GridArea.ColumnHeader)
				{
					this.dragHeader.Item.Column.Visible = false;
				}
				// This check is redundant within the block, but dispose and null keep a later drag
				// from reusing this image.
				if (this.dragHeader != null)
				{
					this.dragHeader.Dispose();
					this.dragHeader = null;
				}
				this.cia = false;
				base.Invalidate();
				if (this.fieldChooser != null)
				{
					this.fieldChooser.b();
				}
			}
		}
		/// <summary>
		/// an() runs first, then chk marks a card resize. In left-to-right, the limits are a
		/// minimum x derived from the card index and the client's right edge. In right-to-left, the
		/// client's left edge is the minimum and the same limit, mirrored through CalcBounds,
		/// becomes the maximum.
		/// </summary>
		private void BeginCardResize()
		{
			this.an();
			this.chk = true;
			if (this.RightToLeft == RightToLeft.No)
			{
				// Example: CardSpacing = 10 and resizeState.ItemIndex = 1 give a lower limit of 34 * 2 + 5 = 73.
				// The upper limit is the right edge of the client area.
				this.resizeState.MinX = (24 + this.CardSpacing) * (this.resizeState.ItemIndex + 1) + this.CardSpacing / 2;
				this.resizeState.MaxX = this.ClientRectangle.Right;
			}
			else
			{
				this.resizeState.MinX = this.ClientRectangle.Left;
				Rectangle limit = new Rectangle((24 + this.CardSpacing) * (this.resizeState.ItemIndex + 1) + this.CardSpacing / 2, 0, 0, 0);
				this.resizeState.MaxX = this.CalcBounds(limit, false).Right;
			}
			this.resizeState.LineX = -1;
		}
		/// <summary>
		/// The pointer is clamped between MinX and MaxX. An unchanged position draws nothing. Card
		/// width updates live: the old lines in cjp are erased, UpdateCardWidth runs, and cjp is
		/// read again to draw lines for the new layout.
		/// </summary>
		private void TrackCardResize()
		{
			Point cursorPoint = Cursor.Position;
			cursorPoint = base.PointToClient(cursorPoint);
			int x = cursorPoint.X;
			if (x < this.resizeState.MinX)
			{
				x = this.resizeState.MinX;
			}
			if (x > this.resizeState.MaxX)
			{
				x = this.resizeState.MaxX;
			}
			if (x == this.resizeState.LineX)
			{
				return;
			}
			// A resizeState.LineX of -1 means no lines are on screen yet, so there is nothing to erase.
			if (this.resizeState.LineX != -1)
			{
				Rectangle[] oldLines = this.cjp;
				foreach (Rectangle line in oldLines)
				{
					Rectangle lineBounds = this.CalcBounds(line, false);
					Point start = base.PointToScreen(lineBounds.Location);
					Point end = base.PointToScreen(new Point(lineBounds.Left, lineBounds.Bottom));
					ControlPaint.DrawReversibleLine(start, end, Color.Black);
				}
			}
			int cardWidth;
			Rectangle clientBounds;
			if (this.RightToLeft == RightToLeft.Yes)
			{
				clientBounds = this.ClientRectangle;
				// Right-to-left measures from the client's right edge. Example: right 600, x 100,
				// spacing 10, ItemIndex 1 gives (600 - 100 - 5) / 2 - 10 = 237.
				cardWidth = (clientBounds.Right - x - this.cardSpacing / 2) / (this.resizeState.ItemIndex + 1) - this.CardSpacing;
			}
			else
			{
				// Example: x = 500, cardSpacing = 10, resizeState.ItemIndex = 1, CardSpacing = 10 gives (500 - 5) / 2 - 10
				// = 237, using integer division.
				cardWidth = (x - this.cardSpacing / 2) / (this.resizeState.ItemIndex + 1) - this.CardSpacing;
			}
			this.UpdateCardWidth(cardWidth);
			this.resizeState.LineX = x;
			Rectangle[] newLines = this.cjp;
			foreach (Rectangle line in newLines)
			{
				Rectangle lineBounds = this.CalcBounds(line, false);
				Point start = base.PointToScreen(lineBounds.Location);
				Point end = base.PointToScreen(new Point(lineBounds.Left, lineBounds.Bottom));
				ControlPaint.DrawReversibleLine(start, end, Color.Black);
			}
		}
		/// <summary>
		/// The clamp is one-sided: left-to-right keeps x &gt;= MinX and right-to-left keeps x &lt;=
		/// MinX. The guide line runs from the header's top to the client bottom. The old line is
		/// drawn again to erase it, then the new one is drawn.
		/// </summary>
		private void TrackColumnResize()
		{
			Point cursorPoint = Cursor.Position;
			cursorPoint = base.PointToClient(cursorPoint);
			int x = cursorPoint.X;
			if (this.RightToLeft == RightToLeft.No)
			{
				if (x < this.resizeState.MinX)
				{
					x = this.resizeState.MinX;
				}
			}
			else if (x > this.resizeState.MinX)
			{
				x = this.resizeState.MinX;
			}
			if (x == this.resizeState.LineX)
			{
				return;
			}
			Rectangle headerBounds = this.CalcBounds(this.sizingHeader.Bounds, this.sizingHeader.ExtendsOverColumns);
			Point start;
			Rectangle clientBounds;
			Point end;
			if (this.resizeState.LineX != -1)
			{
				start = base.PointToScreen(new Point(this.resizeState.LineX, headerBounds.Top));
				int oldX = this.resizeState.LineX;
				clientBounds = this.ClientRectangle;
				end = base.PointToScreen(new Point(oldX, clientBounds.Bottom));
				ControlPaint.DrawReversibleLine(start, end, Color.Black);
			}
			this.resizeState.LineX = x;
			start = base.PointToScreen(new Point(this.resizeState.LineX, headerBounds.Top));
			int newX = this.resizeState.LineX;
			clientBounds = this.ClientRectangle;
			end = base.PointToScreen(new Point(newX, clientBounds.Bottom));
			ControlPaint.DrawReversibleLine(start, end, Color.Black);
		}
		/// <summary>
		/// chv is cleared first, and the guide line is erased even on cancel. In left-to-right, the
		/// new width is Width + (x - Right + 1). Example: width 100, right edge 300 and release at
		/// 350 give 151. SizingColumn may change or cancel the width. With ckb set and a UseColumns
		/// table, the table's a() applies it; otherwise Width is set directly. ao() runs on every
		/// non-cancelled end, even if the handler cancelled.
		/// </summary>
		private void EndColumnResize(bool cancel)
		{
			this.chv = false;
			Point cursorPoint = Cursor.Position;
			cursorPoint = base.PointToClient(cursorPoint);
			int x = cursorPoint.X;
			if (this.RightToLeft == RightToLeft.No)
			{
				if (x < this.resizeState.MinX)
				{
					x = this.resizeState.MinX;
				}
			}
			else if (x > this.resizeState.MinX)
			{
				x = this.resizeState.MinX;
			}
			Rectangle headerBounds = this.CalcBounds(this.sizingHeader.Bounds, this.sizingHeader.ExtendsOverColumns);
			if (this.resizeState.LineX != -1)
			{
				Point start = base.PointToScreen(new Point(this.resizeState.LineX, headerBounds.Top));
				int oldX = this.resizeState.LineX;
				Rectangle clientBounds = this.ClientRectangle;
				Point end = base.PointToScreen(new Point(oldX, clientBounds.Bottom));
				ControlPaint.DrawReversibleLine(start, end, Color.Black);
			}
			if (!cancel)
			{
				if (this.sizingHeader.ItemType == LayoutItemType.ColumnHeader)
				{
					int columnWidth = 0;
					if (this.RightToLeft == RightToLeft.No)
					{
						columnWidth = this.sizingHeader.Column.Width + (x - headerBounds.Right + 1);
					}
					else
					{
						columnWidth = this.sizingHeader.Column.Width + (headerBounds.Left - x + 1);
					}
					SizingColumnEventArgs columnArgs = new SizingColumnEventArgs(this.sizingHeader.Column, columnWidth, false);
					this.OnSizingColumn(columnArgs);
					if (!columnArgs.Cancel)
					{
						if (this.ckb)
						{
							if (this.sizingHeader.Column.Table.CellLayoutMode == CellLayoutMode.UseColumns)
							{
								GridEXTable table = this.sizingHeader.Column.Table;
								table.a(this.sizingHeader.Column, columnArgs.ProposedWidth);
							}
							else
							{
								this.sizingHeader.Column.Width = columnArgs.ProposedWidth;
							}
						}
						else
						{
							this.sizingHeader.Column.Width = columnArgs.ProposedWidth;
						}
					}
				}
				else if (this.sizingHeader.ItemType == LayoutItemType.ColumnSetHeader)
				{
					int columnSetWidth = 0;
					if (this.RightToLeft == RightToLeft.No)
					{
						columnSetWidth = this.sizingHeader.ColumnSet.Width + (x - headerBounds.Right + 1);
					}
					else
					{
						columnSetWidth = this.sizingHeader.ColumnSet.Width + (headerBounds.Left - x + 1);
					}
					SizingColumnSetEventArgs columnSetArgs = new SizingColumnSetEventArgs(this.sizingHeader.ColumnSet, columnSetWidth, false);
					this.OnSizingColumnSet(columnSetArgs);
					if (!columnSetArgs.Cancel)
					{
						this.sizingHeader.ColumnSet.Width = columnSetArgs.ProposedWidth;
					}
				}
				this.ao();
			}
		}
		/// <summary>
		/// The pointer is clamped as in TrackCardResize and the guide lines are erased. In
		/// right-to-left, x becomes the distance from the client's right edge, so one formula
		/// serves both directions. If SizingCards is cancelled, the live width is rolled back to
		/// cji. chk and the cursor are always reset.
		/// </summary>
		private void EndCardResize(bool cancel)
		{
			Point cursorPoint = Cursor.Position;
			cursorPoint = base.PointToClient(cursorPoint);
			int x = cursorPoint.X;
			if (x < this.resizeState.MinX)
			{
				x = this.resizeState.MinX;
			}
			if (x > this.resizeState.MaxX)
			{
				x = this.resizeState.MaxX;
			}
			if (this.resizeState.LineX != -1)
			{
				Rectangle[] lines = this.cjp;
				foreach (Rectangle line in lines)
				{
					Rectangle lineBounds = this.CalcBounds(line, false);
					Point start = base.PointToScreen(lineBounds.Location);
					Point end = base.PointToScreen(new Point(lineBounds.Left, lineBounds.Bottom));
					ControlPaint.DrawReversibleLine(start, end, Color.Black);
				}
			}
			if (!cancel)
			{
				int cardWidth;
				if (this.RightToLeft == RightToLeft.No)
				{
					cardWidth = (x - this.cardSpacing / 2) / (this.resizeState.ItemIndex + 1) - this.CardSpacing;
				}
				else
				{
					Rectangle clientBounds = this.ClientRectangle;
					x = clientBounds.Right - x;
					cardWidth = (x - this.cardSpacing / 2) / (this.resizeState.ItemIndex + 1) - this.CardSpacing;
				}
				SizingCardsEventArgs cardsArgs = new SizingCardsEventArgs(cardWidth, false);
				this.OnSizingCards(cardsArgs);
				if (!cardsArgs.Cancel)
				{
					// CardWidth takes the handler's ProposedWidth, which may differ from the width
					// computed from the pointer.
					this.CardWidth = cardsArgs.ProposedWidth;
				}
				else
				{
					this.UpdateCardWidth(this.cji);
				}
			}
			else
			{
				// On cancel, the card width goes back to cji instead of the width reached while
				// dragging (as when SizingCards is cancelled).
				this.UpdateCardWidth(this.cji);
			}
			// resizeState.ItemIndex is reset to -1, the value TryBeginCardResize treats as no resize.
			this.resizeState.ItemIndex = -1;
			this.chk = false;
			this.Cursor = Cursors.Default;
		}
	}
}
