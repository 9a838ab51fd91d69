/*
 * Provides a scrollable design-time surface that draws one table's header row and lets the user
 * select, resize and rearrange column and column-set headers. After a(grid, table) binds the
 * control, UpdateLayout rebuilds the header row, measures its width and sets up horizontal
 * scrolling. Painting and hit testing map layout bounds to client coordinates through
 * GetDisplayRectangle, which applies the scroll offset and right-to-left mirroring. A mouse press
 * on a header's right edge starts a resize that runs inside DoDragDrop, so QueryContinueDrag and
 * GiveFeedback drive a reversible line until EndResize applies the width. A press elsewhere
 * selects a header and passes it to BeginHeaderDrag, whose moves and drop are handled by
 * UpdateHeaderDrag and ContinueHeaderDrag.
 */
namespace Janus.Windows.GridEX.Design
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel.Design;
	using Janus.Windows.GridEX.Internal;
    
	internal partial class ColumnLayoutControl : ScrollableBase
	{
		private GridEX grid;
		private GridEXTable table;
		/// <summary>
		/// Stays null until UpdateLayout runs with a bound grid; hit-testing methods treat null as
		/// "nothing under the mouse".
		/// </summary>
		private LayoutRow headerRow = null;
		/// <summary>
		/// Horizontal scroll position in pixels, kept by SetScrollOffset within 0..layoutWidth -
		/// client width.
		/// </summary>
		private int scrollOffset;
		/// <summary>
		/// Largest Right of any header item, recomputed on every UpdateLayout; it is the full
		/// scrollable width.
		/// </summary>
		private int layoutWidth = 0;
		private object selectedObject;
		/// <summary>
		/// Highlight area in layout coordinates, not screen coordinates; OnPaint maps it through
		/// GetDisplayRectangle with scrolling applied. During a column drag it temporarily marks
		/// the empty header under the mouse.
		/// </summary>
		private Rectangle selectionBounds;
		private EventHandler selectedObjectChange;
      
		/// <summary>
		/// LineX is the X of the reversible line currently on screen, or -1 when none is drawn;
		/// MinX is the leftmost X the resize may reach.
		/// </summary>
		private ResizeState resizeInfo;
      
		private LayoutItem resizedItem;
		private bool resizing = false;
		private DragHeader dragHeader;
		private bool draggingHeader = false;
		private bool restrictedDrag = false;
		private bool dragCancelled = false;
		private Rectangle dragBounds;
		/// <summary>
		/// Empty slot a dragged column would be dropped into; a non-null value is one of the two
		/// conditions that lets a drop take effect.
		/// </summary>
		private LayoutItem targetEmptyHeader = null;
		private EventHandler headerDragged;
		private Cursor previousCursor = null;
      
		public ColumnLayoutControl()
		{
			// Double buffering with all painting in WM_PAINT avoids flicker from the full header
			// repaint in OnPaint.
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.AllowDrop = true;
		}
      
		/// <summary>
		/// Binds the grid and table this control edits; until it is called, UpdateLayout does
		/// nothing and OnPaint only calls the base painter. Right-to-left is copied before the
		/// layout because GetDisplayRectangle depends on it.
		/// </summary>
		public void a(GridEX gridEX, GridEXTable gridEXTable)
		{
			this.grid = gridEX;
			this.table = gridEXTable;
            
			this.RightToLeft = this.grid.RightToLeft;
          
			this.UpdateLayout();
		}
      
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.UpdateLayout();
		}
      
		internal void UpdateLayout()
		{
			if (this.grid == null)
				return;
            
			Graphics graphics = this.CreateGraphics();
          
			// The returned row's item bounds are in layout coordinates, with the row anchored at
			// the client origin.
			this.headerRow = this.table.a(graphics, this.grid.CreateHeaderFormatStyle(this.table));
			this.headerRow.Bounds.Location = this.ClientRectangle.Location;
          
			this.layoutWidth = 0;
          
			foreach (LayoutItem jnsck in this.headerRow.Items)
			{
				if (jnsck.Bounds.Right > this.layoutWidth)
					this.layoutWidth = jnsck.Bounds.Right;
			}
          
			UpdateSelectionBounds();
          
			// The scroll bar appears only when the headers are wider than the view; otherwise the
			// offset is reset so no stale scroll is applied to the narrower layout.
			if (this.layoutWidth > this.ClientRectangle.Width)
			{
				this.HorizontalScrollSmallChange = 6;
				this.SetHorizontalScrollValues(0, this.layoutWidth, this.ClientRectangle.Width, this.scrollOffset);
              
				this.HScrollBar = true;
			}
			else
			{
				this.HScrollBar = false;
				this.scrollOffset = 0;
			}
          
			// The Graphics from CreateGraphics is only needed to measure the layout and is
			// disposed here.
			graphics.Dispose();
          
			this.Invalidate();
		}
      
		private int GetScrollOffset()
		{
			return this.scrollOffset;
		}
      
		/// <summary>
		/// Clamps the requested offset so the view never runs past the layout's right end or before
		/// its start. Example: layoutWidth 900, client width 600, request 500 gives 300; if the
		/// layout is narrower than the client, the first clamp goes negative and the second yields
		/// 0.
		/// </summary>
		private void SetScrollOffset(int value)
		{
			if (value + this.ClientRectangle.Width > this.layoutWidth)
				value = layoutWidth - this.ClientRectangle.Width;
          
			if (value < 0)
			{
				value = 0;
			}
          
			// DocumentX and the repaint are updated only on a real change, so repeated requests at
			// a limit cost nothing.
			if (this.scrollOffset != value)
			{
				this.scrollOffset = value;
				this.DocumentX = this.scrollOffset;
				this.Invalidate();
			}
		}
      
      
		internal object GetSelectedObject()
		{
			return this.selectedObject;
		}
      
		/// <summary>
		/// Ignores a repeat of the current selection, so the change event fires only when the
		/// selection actually changes.
		/// </summary>
		internal void SetSelectedObject(object value)
		{
			if (this.selectedObject == value)
				return;

			this.selectedObject = value;
            
			this.UpdateSelectionBounds();
			this.Invalidate();
            
			this.OnSelectedObjectChange(EventArgs.Empty);
		}
      
		/// <summary>
		/// Subscribes to the selection-changed event raised by SetSelectedObject.
		/// </summary>
		public void a(EventHandler value)
		{
			this.selectedObjectChange += value;
		}
      
		/// <summary>
		/// Removes a handler added through a(EventHandler).
		/// </summary>
		public void b(EventHandler value)
		{
			this.selectedObjectChange -= value;
		}
      
		protected virtual void OnSelectedObjectChange(EventArgs e)
		{
			if (this.selectedObjectChange != null)
				this.selectedObjectChange(this, e);
		}
      
		private void UpdateSelectionBounds()
		{	
			this.selectionBounds = Rectangle.Empty;
          
			if (headerRow == null)
				return;
          
			// A selected column set is highlighted as the union of its own header and the headers
			// of every column it contains.
			if (selectedObject is GridEXColumnSet)
			{
				foreach (LayoutItem jnsck in headerRow.Items)
				{
					if (jnsck.ColumnSet == selectedObject || (jnsck.Column != null && jnsck.Column.ColumnSet == selectedObject))
					{
						if (selectionBounds.IsEmpty)
							selectionBounds = jnsck.Bounds;
						else
							selectionBounds = Rectangle.Union(selectionBounds, jnsck.Bounds);
					}
				}
			}
			else if (selectedObject is GridEXColumn)
			{
				// A selected column highlights only the first header bound to it.
				foreach (LayoutItem jnsck in headerRow.Items)
				{
					if (jnsck.Column == selectedObject)
					{
						selectionBounds = jnsck.Bounds;
						break;
					}
				}
			}
			else
			{
				selectionBounds = Rectangle.Empty;
			}
		}
      
		/// <summary>
		/// Only scroll codes 2 and 3 copy the scroll bar value into the offset; other codes are
		/// ignored here.
		/// </summary>
		protected internal override void OnScrollBarScroll(int scrollCode)
		{
			switch (scrollCode)
			{
				case 2:
				case 3:
					this.SetScrollOffset(this.hScrollBar.Value);
					break;
			}
		}
      
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
          
			if (this.headerRow != null)
			{
				object obj = null;
				// The resize grip is tested before selection so a press on a header edge resizes
				// rather than selects.
				LayoutItem jnsck = this.GetResizeItemAt(e.X, e.Y);
              
				if (jnsck != null)
				{
					// MinX stops the new right edge from moving closer than 8 pixels to Right
					// minus the current width. Example: Right 200 and width 120 give MinX 88.
					Rectangle rectangle = this.GetDisplayRectangle(jnsck.Bounds, jnsck.ExtendsOverColumns);
					this.resizedItem = jnsck;
					this.resizeInfo.LineX = -1;
					this.resizing = true;
					if (jnsck.ItemType == LayoutItemType.ColumnHeader)
						this.resizeInfo.MinX = rectangle.Right - jnsck.Column.Width + 8;
					else
						this.resizeInfo.MinX = rectangle.Right - jnsck.ColumnSet.Width + 8; 
					// DoDragDrop blocks in a modal loop that repeatedly raises QueryContinueDrag
					// and GiveFeedback; those handlers draw the resize line and finish the resize.
					// The return follows once the resize has already ended.
					this.DoDragDrop(this, DragDropEffects.Move);
					return;
				}

				jnsck = null;
              
				foreach (LayoutItem jnsck2 in this.headerRow.Items)
				{
					if (this.GetDisplayRectangle(jnsck2.Bounds, jnsck2.ExtendsOverColumns).Contains(e.X, e.Y))
					{
						if (jnsck2.ItemType == LayoutItemType.ColumnHeader)
						{
							obj = jnsck2.Column;
						}
						else if (jnsck2.ItemType == LayoutItemType.ColumnSetHeader)
						{
							obj = jnsck2.ColumnSet;
						}
                      
						jnsck = jnsck2;
						break;
					}
				}
              
				// A press on empty space or on an empty header leaves obj null, which clears the
				// selection.
				this.SetSelectedObject(obj);
              
				// Only a selectable header, either a column or a column set, can start a drag.
				if (jnsck != null && obj != null)
					this.BeginHeaderDrag(e, jnsck);
			}
		}
      
		protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
		{
			base.OnGiveFeedback(e);
          
			// Default drag cursors are turned off so the split cursor stays during a resize.
			if (this.resizing)
			{
				e.UseDefaultCursors = false;
				this.SetCursor(Cursors.VSplit, true);
			}
			if (this.draggingHeader || this.restrictedDrag)
				e.UseDefaultCursors = false;
		}
      
		internal int GetHeaderHeight()
		{
			if (this.headerRow != null)
				return headerRow.Height;
			else
				return 0;
		}
      
		protected override void OnPaint(PaintEventArgs e)
		{
			if (this.grid == null)
			{
				base.OnPaint(e);
				return;
			}

			GridEXFormatStyle gridEXFormatStyle = this.grid.CreateHeaderFormatStyle(this.table);
            
			this.grid.SetUpPaintEventArgs();
            
			foreach (LayoutItem jnsck in this.headerRow.Items)
			{
				Rectangle rectangle = this.GetDisplayRectangle(jnsck.Bounds, jnsck.ExtendsOverColumns);
                
				if (jnsck.ItemType == LayoutItemType.EmptyHeader)
				{
					this.DrawEmptyHeader(e.Graphics, rectangle);
				}
				else
				{
					this.grid.PaintElement(e.Graphics, jnsck, gridEXFormatStyle, rectangle);
                  
				}
			}
            
			if (!selectionBounds.IsEmpty)
			{
				// A half-transparent highlight brush lets the header text show through the
				// selection.
				Brush brush = new SolidBrush(Color.FromArgb(125, SystemColors.Highlight));
				e.Graphics.FillRectangle(brush, this.GetDisplayRectangle(this.selectionBounds, true));
				brush.Dispose();
			}
            
			// With no column sets, centered help text is drawn over the empty surface.
			if (this.table.ColumnSets.Count == 0)
			{
				StringFormat stringFormat = new StringFormat();
				stringFormat.Alignment = StringAlignment.Center;
				e.Graphics.DrawString(bk.a("GridEXColumnDesignTimeHelp"), this.Font, SystemBrushes.ControlDark, this.ClientRectangle, stringFormat);
				stringFormat.Dispose();
			}
            
			base.DrawHeader(e.Graphics);
          
		}
      
		/// <summary>
		/// Only the single header row can be hit; a point above or below its height band yields
		/// null.
		/// </summary>
		private LayoutRow GetRowAt(Point point)
		{
			if (this.headerRow != null && point.Y >= this.headerRow.Bounds.Y && point.Y < this.headerRow.Bounds.Y + this.headerRow.Height)
			{
				return this.headerRow;
			}
			return null;
		}
      
		/// <summary>
		/// Follows the cursor during a resize. DrawReversibleLine inverts pixels, so drawing the
		/// same line a second time erases it. The old line is redrawn to remove it before the new
		/// one is drawn, and nothing happens while the clamped X is unchanged.
		/// </summary>
		private void DrawResizeLine()
		{
			Point point = System.Windows.Forms.Cursor.Position;
			point = this.PointToClient(point);
          
			int x = point.X;
          
			if (x < this.resizeInfo.MinX)
			{
				x = this.resizeInfo.MinX;
			}
          
			if (x == this.resizeInfo.LineX)
			{
				return;
			}

			Rectangle rectangle = this.GetDisplayRectangle(this.resizedItem.Bounds, this.resizedItem.ExtendsOverColumns);
          
			if (this.resizeInfo.LineX != -1)
			{
				Point point1 = this.PointToScreen(new Point(this.resizeInfo.LineX, rectangle.Top));
				Point point2 = this.PointToScreen(new Point(this.resizeInfo.LineX, this.ClientRectangle.Bottom));
				System.Windows.Forms.ControlPaint.DrawReversibleLine(point1, point2, Color.Black);
			}
          
			this.resizeInfo.LineX = x;
			Point point3 = this.PointToScreen(new Point(this.resizeInfo.LineX, rectangle.Top));
			Point point4 = this.PointToScreen(new Point(this.resizeInfo.LineX, this.ClientRectangle.Bottom));
			System.Windows.Forms.ControlPaint.DrawReversibleLine(point3, point4, Color.Black);
		}
      
		/// <summary>
		/// Erases any line still on screen. When not cancelled, it widens the column or set so its
		/// right edge lands on the clamped cursor X. Example: a display Right of 200 and a release
		/// at 229 add 30 pixels of width.
		/// </summary>
		private void EndResize(bool cancelled)
		{
			this.resizing = false;
          
			Point point = System.Windows.Forms.Cursor.Position;
			point = this.PointToClient(point);
          
			int x = point.X;
          
			if (x < this.resizeInfo.MinX)
			{
				x = this.resizeInfo.MinX;
			}
			Rectangle rectangle = this.GetDisplayRectangle(this.resizedItem.Bounds, this.resizedItem.ExtendsOverColumns);
          
			if (this.resizeInfo.LineX != -1)
			{
				Point point1 = this.PointToScreen(new Point(this.resizeInfo.LineX, rectangle.Top));
				Point point2 = this.PointToScreen(new Point(this.resizeInfo.LineX, this.ClientRectangle.Bottom));
				System.Windows.Forms.ControlPaint.DrawReversibleLine(point1, point2, Color.Black);
			}
          
			if (!cancelled)
			{
				if (this.resizedItem.ItemType == LayoutItemType.ColumnHeader)
					this.resizedItem.Column.Width += x - rectangle.Right + 1;
				else if (this.resizedItem.ItemType == LayoutItemType.ColumnSetHeader)
					this.resizedItem.ColumnSet.Width += x - rectangle.Right + 1;
              
				UpdateLayout();
			}
		}
      
		/// <summary>
		/// During a resize, Continue moves the line and any other action ends it, with Cancel
		/// discarding the new width.
		/// </summary>
		protected override void OnQueryContinueDrag(QueryContinueDragEventArgs e)
		{
			if (this.resizing)
			{
				if (e.Action == DragAction.Continue)
				{
					this.DrawResizeLine();
				}
				else
				{
					this.EndResize((e.Action == DragAction.Cancel)); 
				}
			}

			if (this.restrictedDrag)
			{
				Point point = System.Windows.Forms.Cursor.Position;

				// A restricted drag is cancelled once the cursor leaves dragBounds, which holds
				// screen coordinates because Cursor.Position is not converted to client
				// coordinates here.
				if (!this.dragBounds.Contains(point))
				{
					e.Action = DragAction.Cancel;
					this.dragCancelled = true;
				}
			}
			else if (this.draggingHeader)
			{
				this.ContinueHeaderDrag(e);
			}
			else
			{
				base.OnQueryContinueDrag(e);
			}
		}
      
		/// <summary>
		/// Both methods pass straight through to a WindowDragHeader built for the dragged item.
		/// </summary>
		private DragHeader CreateDragHeader(Graphics graphics, LayoutItem jnsck, int i, int k)
		{
			return this.CreateDragHeaderCore(graphics, jnsck, i, k);
		}
		private DragHeader CreateDragHeaderCore(Graphics graphics, LayoutItem jnsck, int i, int k)
		{
			return new WindowDragHeader(graphics, jnsck, i, k);
		}

		/// <summary>
		/// Runs on each drag step. It moves the drag image, decides whether a drop is allowed,
		/// auto-scrolls near the edges, and finds the drop target: an empty slot for a column, or a
		/// left or right edge of another set for a column set.
		/// </summary>
		private void UpdateHeaderDrag(QueryContinueDragEventArgs queryContinueDragEventArgs)
		{
			Point point = Control.MousePosition;
			dragHeader.Move();
          
			point = this.PointToClient(point);
          
			LayoutRow rowRoot = this.GetRowAt(point);
			dragHeader.TargetRow = rowRoot;
          
			if (rowRoot != null)
			{
				LayoutRowType layoutRowType = rowRoot.rowType;
              
				if (layoutRowType == LayoutRowType.ColumnHeader)
				{	
					// A header may be dropped only on a row that belongs to the same table.
					if (dragHeader.Item.ItemType == LayoutItemType.ColumnHeader)
						dragHeader.SetCanDrop(rowRoot.Table == dragHeader.Item.Column.Table);
					else
						dragHeader.SetCanDrop(rowRoot.Table == dragHeader.Item.ColumnSet.Table);
                  
					if (dragHeader.CanDrop())
					{
						// Within 8 pixels of either edge the view scrolls 80 pixels per step. The
						// drag image and arrows are erased first and redrawn after Update, so they
						// are not left behind in the scrolled pixels.
						if ((point.X > 0 && point.X < 8))
						{
							if (GetScrollOffset() > 0)
							{
								dragHeader.EraseArrows();
								dragHeader.EraseHeader();
                              
								SetScrollOffset(scrollOffset - 80);
                              
								this.Update();
                              
								dragHeader.Move();
							}
						}
						else if ((point.X > this.ClientRectangle.Right - 8))
						{
							// On the right, the step is capped so the scrolled value of num never
							// falls below the client's right edge. Example: num 1000, right 600
							// and offset 350 give a step target of 430, which is capped to 400.
							int num = rowRoot.Table.gvd();
							if ((num - scrollOffset > this.ClientRectangle.Right))
							{
								dragHeader.EraseArrows();
								dragHeader.EraseHeader();
								int newValue = scrollOffset + 80;
								if (num - newValue < this.ClientRectangle.Right)
								{
									newValue = num - this.ClientRectangle.Right;
								}
                              
								SetScrollOffset(newValue);
                              
								this.Update();
								dragHeader.Move();
							}
						}
                      
						Rectangle targetRectangle = Rectangle.Empty;
						dragHeader.InsertIndex = -1;
                      
						bool found = false;
                      
						foreach (LayoutItem jnsck in rowRoot.Items)
						{
							targetRectangle = GetDisplayRectangle(jnsck.Bounds, jnsck.ExtendsOverColumns);
                          
							if (dragHeader.Item.ItemType == LayoutItemType.ColumnHeader)
							{
								if (jnsck.ItemType == LayoutItemType.EmptyHeader && targetRectangle.Contains(point))
								{
									// Hovering over the dragged item itself ends the search with
									// no target.
									if (jnsck == dragHeader.Item)
										break;
                                  
									// The highlight and repaint happen only when the mouse enters
									// a different empty slot, which avoids redrawing on every
									// step.
									if (jnsck != targetEmptyHeader)
									{
										targetEmptyHeader = jnsck;
										this.selectionBounds = jnsck.Bounds;
										dragHeader.EraseHeader();
                                  
										Invalidate();
										Update();
										dragHeader.Move();
									}

									found = true;
									break;
								}
							}
							else if (dragHeader.Item.ItemType == LayoutItemType.ColumnSetHeader)
							{
								if (jnsck.ItemType == LayoutItemType.ColumnSetHeader && targetRectangle.Contains(point))
								{
									if (jnsck == dragHeader.Item)
										break;
                                  
									// The nearer half of the target set picks the side. The right
									// half inserts after the set at Position + 1, and the left
									// half inserts before it at Position.
									if (point.X - targetRectangle.X > targetRectangle.Right - point.X)
									{
									  
										targetRectangle = new Rectangle(targetRectangle.Right,
											targetRectangle.Top, 0, targetRectangle.Height);
										dragHeader.InsertIndex = jnsck.ColumnSet.Position + 1;
									}
									else
									{
										targetRectangle = new Rectangle(targetRectangle.Left,
											targetRectangle.Top, 0, targetRectangle.Height);
										dragHeader.InsertIndex = jnsck.ColumnSet.Position;
									}
                                  
									break;
								}
							}
						}
                      
						if (dragHeader.InsertIndex != -1)
						{
							Rectangle r = this.GetDisplayRectangle(dragHeader.Item.Bounds, dragHeader.Item.ExtendsOverColumns);
							// No arrows are drawn when the insertion edge is one of the dragged
							// set's own edges in the same row, since dropping there would leave it
							// in place. The arrow X is clamped to the client area before being
							// converted to screen coordinates.
							if ((targetRectangle.X != r.X && targetRectangle.X != r.Right) || targetRectangle.Y != r.Y)
							{
								if (targetRectangle.X < 0)
									targetRectangle.X = 0;
								if (targetRectangle.X > this.ClientRectangle.Right)
									targetRectangle.X = this.ClientRectangle.Right;
                              
								targetRectangle.Location = this.PointToScreen(targetRectangle.Location);
								dragHeader.DrawArrows(targetRectangle);
							}
                          
							else
								dragHeader.EraseArrows();
						}
						else
							dragHeader.EraseArrows();
                      
						// Leaving every empty slot clears the borrowed selection highlight and
						// repaints.
						if (!found)
						{
							if (targetEmptyHeader != null)
							{
								targetEmptyHeader = null;
								selectionBounds = Rectangle.Empty;
								dragHeader.EraseHeader();
                              
								Invalidate();
								Update();
								dragHeader.Move();
							}
                          
                          
						}
					}
				}
				else
				{
					dragHeader.SetCanDrop(false);
				}
			}
			else
			{
				dragHeader.SetCanDrop(false);
			}
		}
      
		/// <summary>
		/// Any action other than Continue ends the drag. Changes are applied only on a Drop that is
		/// allowed, over a row, and with an insertion index or an empty-slot target.
		/// </summary>
		private void ContinueHeaderDrag(QueryContinueDragEventArgs queryContinueDragEventArgs)
		{
			if (queryContinueDragEventArgs.Action == DragAction.Continue)
			{
				if (this.dragHeader != null)
        		{		
					this.UpdateHeaderDrag(queryContinueDragEventArgs);
				}
			}
			else
			{
				Point point = System.Windows.Forms.Cursor.Position;
				point = this.PointToClient(point);
                
				if (dragHeader != null)
				{
					dragHeader.EraseArrows();
					dragHeader.EraseHeader();
                    
					if (queryContinueDragEventArgs.Action == DragAction.Drop && dragHeader.CanDrop() && dragHeader.TargetRow != null)
					{
						if (dragHeader.InsertIndex != -1 || targetEmptyHeader != null)
						{
							if (dragHeader.TargetRow.rowType == LayoutRowType.ColumnHeader)
							{
								if (dragHeader.Item.ItemType == LayoutItemType.ColumnSetHeader)
								{
									// InsertIndex was computed with the dragged set still in its
									// old position, so targets after it drop by one. From position
									// 1, InsertIndex 4 becomes Position 3, while InsertIndex 0
									// stays 0.
									if (dragHeader.InsertIndex <= dragHeader.Item.ColumnSet.Position)
										dragHeader.Item.ColumnSet.Position = dragHeader.InsertIndex;
									else
										dragHeader.Item.ColumnSet.Position = dragHeader.InsertIndex - 1;

									dragHeader.Item.ColumnSet.Visible = true;
								}
								else if (targetEmptyHeader != null)
								{
									// The column is placed in the target set at the empty slot's
									// row and column, then selected so the highlight moves to it.
									targetEmptyHeader.ColumnSet.Add(dragHeader.Item.Column, targetEmptyHeader.ColumnSetRow, targetEmptyHeader.ColumnSetColumn);
									this.SetSelectedObject(dragHeader.Item.Column);
								}
							}
						}
					}
                    
					// This cleanup, the relayout and the headerDragged event run for every ended
					// drag that had a drag header, including cancelled ones.
					dragHeader.Dispose();
					dragHeader = null;
                    
					this.UpdateLayout();
                    
					this.OnHeaderDragged(EventArgs.Empty);
				}
			}
		}
      
		internal void AddHeaderDragged(EventHandler value)
		{
			this.headerDragged += value;
		}
      
		internal void RemoveHeaderDragged(EventHandler value)
		{
			this.headerDragged -= value;
		}
      
		protected virtual void OnHeaderDragged(EventArgs e)
		{
			if (this.headerDragged != null)
				this.headerDragged(this, e);
		}
      
		/// <summary>
		/// Maps layout bounds to client coordinates. Only items whose second argument is true are
		/// shifted by the scroll offset. In right-to-left mode X is mirrored against the wider of
		/// the layout and the client. Example: layoutWidth 500, client width 400 at left 0,
		/// DocumentX 0, and an item at 0..100 give X 400. Width, Y and height are never changed.
		/// </summary>
		private Rectangle GetDisplayRectangle(Rectangle bounds, bool scrolled)
		{
			if (this.RightToLeft == RightToLeft.No)
			{
				if( scrolled )
				{
					bounds.Offset( -this.scrollOffset, 0 );
				}
				return bounds;
			}
			else
			{
				Rectangle rectangle = default(Rectangle);
				int num = this.layoutWidth;

				if (num < ClientRectangle.Width)
				{
					num = ClientRectangle.Width;
				} 
				rectangle = new Rectangle();
				rectangle.X = num + ClientRectangle.Left  - bounds.Right + DocumentX;
                
				if( scrolled )
				{
					rectangle.X -= this.scrollOffset;
				}
				bounds.X = rectangle.X;
				return bounds;
			}
		}
      
      
      
      
      
		/// <summary>
		/// Draws an empty slot as a lightly tinted box with a frame line on its bottom and right.
		/// The fill is shrunk by one pixel in each direction so it does not cover those lines.
		/// </summary>
		private void DrawEmptyHeader(Graphics g, Rectangle rct)
		{
			g.DrawLine(SystemPens.WindowFrame, rct.Left, rct.Bottom - 1, rct.Right - 1, rct.Bottom - 1);
			g.DrawLine(SystemPens.WindowFrame, rct.Right - 1, rct.Top, rct.Right - 1, rct.Bottom - 1);
          
			rct.Width -= 1;
			rct.Height -= 1;
          
			Brush brush = new SolidBrush(GridUtilities.BlendColors(Color.White, Color.FromKnownColor(KnownColor.Control), 0.75f));
			g.FillRectangle(brush, rct);
			brush.Dispose();
			brush = null;
		}
      
		/// <summary>
		/// Shows the split cursor while the mouse is over a resize grip and restores the previous
		/// cursor elsewhere.
		/// </summary>
		protected override void OnMouseMove (MouseEventArgs e)
		{
			LayoutItem jnsck = GetResizeItemAt(e.X, e.Y);
          
			if (jnsck != null)
			{
				SetCursor(System.Windows.Forms.Cursors.VSplit, true);
			}
			else
			{
				SetCursor( null, false );
			}
		}

		private LayoutItem GetResizeItemAt(int X, int Y)
		{
			Point point = new Point(X, Y);

			if (this.headerRow == null)
				return null;

			foreach (LayoutItem jnsck in this.headerRow.Items)
			{
				Rectangle rectangle = this.GetDisplayRectangle(jnsck.Bounds, jnsck.ExtendsOverColumns);

				if (jnsck.ItemType == LayoutItemType.ColumnHeader || jnsck.ItemType == LayoutItemType.ColumnSetHeader)
				{
					// The grip is a 5-pixel band around the header's right edge. Example: a Right
					// of 100 makes X 97 through 101 count as a hit.
					Rectangle rectangle2 = new Rectangle(rectangle.Right - 3, rectangle.Top, 5, rectangle.Height);

					if (rectangle2.Contains(point))
					{
						if (jnsck.ItemType == LayoutItemType.ColumnHeader || jnsck.ItemType == LayoutItemType.ColumnSetHeader)
						{
							return jnsck;
						}
					}
				}
			}

			return null;
		}
      
		/// <summary>
		/// When v is true, the cursor being replaced is remembered so that a later SetCursor(null,
		/// ...) restores it; with nothing remembered, the default cursor is used. Because nothing
		/// changes when c is already current, repeated calls do not overwrite the remembered
		/// cursor.
		/// </summary>
		private void SetCursor(Cursor c, bool v)
		{
			if (this.Cursor != c)
			{
				if (c == null)
				{
					if (previousCursor == null)
						this.Cursor = Cursors.Default;
					else
					{
						this.Cursor = previousCursor;
						previousCursor = null;
					}
				}
				else
				{
					if (v) previousCursor = this.Cursor;
                  
					this.Cursor = c;
				}
			}
		}
	}

}
