/*
 * Works out which part of the grid lies under a point in the client area: a layout row, a layout
 * item, a card, a column, a column set, a group-by-box header, a row position or a GridArea value.
 * It also gives live feedback while a header is dragged. The public lookups take the cursor or
 * mouse position, convert it from screen to client coordinates, and pass it to the private
 * searches GetRowAtPoint, GetColumnAtPoint and GetCardAtPoint. Those searches walk the shared
 * headerRows, visibleRows and cards fields, using CalcBounds rectangles and the current view.
 * ProcessDragMovements uses the same searches on each mouse move to set dragHeader's drop state,
 * target row and insert index. It scrolls through SetDocumentX and draws the arrows in screen
 * coordinates. OnVisibleChanged keeps fieldChooser shown or hidden with the grid.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Data;
using Janus.Windows.GridEX.Internal;
using Janus.Windows.Common.Layouts;
using Janus.Windows.Common;


namespace Janus.Windows.GridEX
{
    public partial class GridEX : ScrollableBase, ISupportInitialize, IJanusXmlLayoutsSupport, IFormatStyleOwner, IJanusControl, ITextBoxOwner
    {
        #region ProcessDragMovements()

        /// <summary>
        /// Runs on each move while a header is dragged. It accepts or refuses the drop through
        /// dragHeader.SetCanDrop(bool), records the target row in dragHeader.TargetRow and the insertion index in dragHeader.InsertIndex (-1
        /// for none), scrolls 80 pixels at a time near the edges, and draws or erases the drop
        /// arrows.
        /// </summary>
        private void ProcessDragMovements()
        {
            // The screen position is taken before dragHeader.Move() runs. It is converted to client
            // coordinates only afterwards, and every hit test below uses those client coordinates.
            Point mousePosision = Control.MousePosition;
            dragHeader.Move();
            mousePosision = PointToClient(mousePosision);
            // When fieldChooser is shown and fieldChooser.e() is true, the drop is accepted at once. No arrows are
            // placed and no scrolling happens.
            if (fieldChooser != null && fieldChooser.Visible && fieldChooser.e())
            {
                dragHeader.SetCanDrop(true);
                return;
            }
            // GetRowAtPoint gives null for a point outside the client area or between rows. In
            // that case the method falls through to the refusal at its last line.
            LayoutRow rowInfo = GetRowAtPoint(mousePosision);
            // TargetRow is set before any check, so it is null whenever no row was hit. The
            // fallback block further down reads it only inside the branch where rowInfo is
            // non-null.
            dragHeader.TargetRow = rowInfo;
            if (rowInfo != null)
            {
                LayoutRowType lrt = rowInfo.rowType;
                if (lrt == LayoutRowType.ColumnHeader)
                {
                    // A header dragged out of the group-by box may land on a column header row
                    // only when that row shows the column's own table.
                    if (dragHeader.Item.ItemType == LayoutItemType.GroupByBoxHeader)
                    {
                        dragHeader.SetCanDrop(rowInfo.Table == dragHeader.Item.Column.Table);
                    }
                    else if (dragHeader.Item.ItemType == LayoutItemType.ColumnHeader)
                    {
                        // For a column whose Position is below FrozenColumnsDrawingArea, the
                        // result depends on the column's Visible flag rather than on the target
                        // table. A visible column in that range is refused here.
                        if (dragHeader.Item.Column.Position < FrozenColumnsDrawingArea)
                            dragHeader.SetCanDrop(!dragHeader.Item.Column.Visible);
                        else
                            dragHeader.SetCanDrop(rowInfo.Table == dragHeader.Item.Column.Table);
                    }
                    else
                    {
                        // The remaining dragged type is a column set header, which is checked
                        // against its ColumnSet's table.
                        dragHeader.SetCanDrop(rowInfo.Table == dragHeader.Item.ColumnSet.Table);
                    }

                    // Scrolling and arrow placement happen only when the checks above accepted the
                    // drop. A refused drop skips straight to the return at the end of this branch
                    // without touching the arrows.
                    if (dragHeader.CanDrop())
                    {
                        int x = 0;

                        // x marks the left scroll zone. With no frozen columns it stays 0, so the
                        // zone is the first 8 pixels. With frozen columns it is 8 pixels left of
                        // their right edge, so the whole frozen area counts: a frozen right edge
                        // of 150 gives x = 142, and any X below 150 scrolls.
                        if (FrozenColumnsDrawingArea != 0)
                            x = rowInfo.GetFrozenColumnsRight(FrozenColumnsDrawingArea) - 8;
                        bool canScroll = false;

                        if (RightToLeft != RightToLeft.Yes)
                        {
                            canScroll = mousePosision.X < x + 8;
                        }
                        else
                        {
                            // In right-to-left layout the zone is mirrored from the client's right
                            // edge. Example: width 500 with no frozen columns gives x = 500, and
                            // any X above 492 scrolls.
                            Rectangle clientArea = ClientRectangle;
                            x = clientArea.Right - x;
                            canScroll = mousePosision.X > x - 8;
                        }

                        if (canScroll)
                        {
                            // A left scroll happens only when the document is already scrolled
                            // (DocumentX above 0) and the point is right of the client's left
                            // edge.
                            if (mousePosision.X > 0 && DocumentX > 0)
                            {
                                dragHeader.EraseArrows();

                                dragHeader.EraseHeader(); // Erasing header so we won't see the columns for a millisecond

                                // Each pass shifts the view by a fixed 80 pixels. Holding the
                                // mouse in the zone therefore scrolls 80 pixels per call of this
                                // method, that is per mouse move, not per unit of time.
                                SetDocumentX(currentDocumentX - 80);

                                // Update() paints the scrolled area now, so dragHeader.Move() below draws
                                // over a finished paint rather than being painted over later.
                                Update();

                                dragHeader.Move();
                            }
                        }
                        else
                        {
                            bool canScrollRigth;
                            // The right scroll zone is the last 8 pixels of the client width in
                            // left-to-right layout and the first 8 pixels in right-to-left.
                            // Example: width 400 gives a zone of X above 392 in left-to-right.
                            if (RightToLeft != RightToLeft.Yes)
                            {
                                canScrollRigth = (mousePosision.X) > (ClientRectangle.Right - 8);
                            }
                            else
                            {
                                canScrollRigth = (mousePosision.X) < (ClientRectangle.Left + 8);
                            }

                            if (canScrollRigth)
                            {
                                // gc is the value gvd() returns for the target row's table. It is
                                // compared directly with currentDocumentX and the client width, so
                                // it is used in the same horizontal pixel units as those.
                                int gc = rowInfo.Table.gvd();

                                // Scrolls only while more than one client width remains past currentDocumentX.
                                // With gc = 1000 and width 400, currentDocumentX = 560 gives 440 > 400, so it
                                // scrolls.
                                if (gc - currentDocumentX > ClientRectangle.Width)
                                {
                                    dragHeader.EraseArrows();

                                    dragHeader.EraseHeader(); // Erasing header so we won't see the columns for a millisecond

                                    int newPos = currentDocumentX + 80;

                                    // This clamps the scroll so the document's end stays at the
                                    // client's right side. Example: gc = 1000, width 400 and
                                    // currentDocumentX = 560 give newPos = 640. Then 1000 - 640 =
                                    // 360 is below 400, so newPos is cut back to 600.
                                    if (gc - newPos < ClientRectangle.Width)
                                    {
                                        newPos = gc - ClientRectangle.Width;
                                    }

                                    SetDocumentX(newPos);

                                    Update();

                                    dragHeader.Move();
                                }
                            }
                        }

                        // After the loop, best holds either a zero-width marker at the chosen
                        // header edge or, if no header matched, the CalcBounds rectangle of the
                        // last item visited. The latter reaches the arrows only through the
                        // fallback below, which replaces it.
                        Rectangle best = Rectangle.Empty;
                        // The index is reset on every pass, so an index from an earlier mouse move
                        // never carries over to this one.
                        dragHeader.InsertIndex = -1;
                        // Items are scanned in order and the loop breaks at the first matching
                        // header under the point. That single header decides the insert index and
                        // the marker.
                        foreach (LayoutItem de in rowInfo.Items)
                        {
                            best = CalcBounds(de.Bounds, de.ExtendsOverColumns);
                            // Column headers and group-by-box headers are both placed between
                            // column headers. Column set headers are handled in the else branch
                            // and match only column set headers.
                            if (dragHeader.Item.ItemType == LayoutItemType.ColumnHeader
                                || dragHeader.Item.ItemType == LayoutItemType.GroupByBoxHeader)
                            {
                                if (de.ItemType == LayoutItemType.ColumnHeader && best.Contains(mousePosision))
                                {
                                    // Hovering over the dragged header itself leaves InsertIndex at -1, so
                                    // the arrows are erased unless the fallback below applies.
                                    if (de == dragHeader.Item)
                                    {
                                        break;
                                    }
                                    if (RightToLeft != RightToLeft.Yes)
                                    {
                                        // In left-to-right layout, a point nearer the right edge
                                        // inserts after the header. Example: a header from 100 to
                                        // 200 with the mouse at 160 gives 60 > 40, so the marker
                                        // moves to X = 200 and InsertIndex becomes Position + 1.
                                        // At 140 the test is 40 > 60, which fails, so the left
                                        // edge and Position are used.
                                        if (mousePosision.X - best.X > best.Right - mousePosision.X)
                                        {
                                            best = new Rectangle(best.Right, best.Top, 0, best.Height);
                                            // Insert indices are produced only when the dragged
                                            // column's table uses CellLayoutMode.UseColumns. In
                                            // any other layout mode, dropping onto a header is
                                            // refused here.
                                            if (dragHeader.Item.Column.Table.CellLayoutMode ==
                                                CellLayoutMode.UseColumns)
                                            {
                                                dragHeader.InsertIndex = de.Column.Position + 1;
                                                // An index below FrozenColumnsDrawingArea is
                                                // refused. Example: with FrozenColumnsDrawingArea =
                                                // 2, a target at Position 0 gives index 1, so
                                                // InsertIndex goes back to -1 and the drop is
                                                // refused.
                                                if (dragHeader.InsertIndex < FrozenColumnsDrawingArea)
                                                {
                                                    dragHeader.InsertIndex = -1;
                                                    dragHeader.SetCanDrop(false);
                                                }
                                            }
                                            else
                                            {
                                                dragHeader.InsertIndex = -1;
                                                dragHeader.SetCanDrop(false);
                                            }
                                        }
                                        else
                                        {
                                            best = new Rectangle(best.Left, best.Top, 0, best.Height);
                                            if (dragHeader.Item.Column.Table.CellLayoutMode ==
                                                CellLayoutMode.UseColumns)
                                            {
                                                dragHeader.InsertIndex = de.Column.Position;
                                                if (dragHeader.InsertIndex < FrozenColumnsDrawingArea)
                                                {
                                                    dragHeader.InsertIndex = -1;
                                                    dragHeader.SetCanDrop(false);
                                                }
                                                else
                                                {
                                                    // For a left-edge marker, the frozen area's right
                                                    // edge, passed through CalcBounds, is also compared
                                                    // with the marker. A marker left of that edge is
                                                    // refused even when the index itself passed the
                                                    // check above.
                                                    if (FrozenColumnsDrawingArea != 0)
                                                    {
                                                        Rectangle rrr = Rectangle.Empty;
                                                        rrr.X = rowInfo.GetFrozenColumnsRight(FrozenColumnsDrawingArea);
                                                        rrr = CalcBounds(rrr, false);
                                                        if (rrr.X > best.X)
                                                        {
                                                            dragHeader.InsertIndex = -1;
                                                            dragHeader.SetCanDrop(false);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                dragHeader.InsertIndex = -1;
                                                dragHeader.SetCanDrop(false);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // In right-to-left layout the sides are mirrored: the half
                                        // nearer the left edge means after the header. Example: a
                                        // header from 100 to 200 with the mouse at 120 gives 80 >
                                        // 20, so the marker sits at X = 100 with Position + 1. At
                                        // 180 the marker goes to X = 200 with Position.
                                        if (best.Right - mousePosision.X > mousePosision.X - best.X)
                                        {
                                            best = new Rectangle(best.X, best.Top, 0, best.Height);
                                            if (dragHeader.Item.Column.Table.CellLayoutMode ==
                                                CellLayoutMode.UseColumns)
                                            {
                                                dragHeader.InsertIndex = de.Column.Position + 1;
                                                if (dragHeader.InsertIndex < FrozenColumnsDrawingArea)
                                                {
                                                    dragHeader.InsertIndex = -1;
                                                    dragHeader.SetCanDrop(false);
                                                }
                                            }
                                            else
                                            {
                                                dragHeader.InsertIndex = -1;
                                                dragHeader.SetCanDrop(false);
                                            }
                                        }
                                        else
                                        {
                                            best = new Rectangle(best.Right, best.Top, 0, best.Height);
                                            if (dragHeader.Item.Column.Table.CellLayoutMode ==
                                                CellLayoutMode.UseColumns)
                                            {
                                                dragHeader.InsertIndex = de.Column.Position;
                                                if (dragHeader.InsertIndex < FrozenColumnsDrawingArea)
                                                {
                                                    dragHeader.InsertIndex = -1;
                                                    dragHeader.SetCanDrop(false);
                                                }
                                                else
                                                {
                                                    // The same frozen-edge test as the left-to-right
                                                    // case, applied to the marker at best.Right.
                                                    if (FrozenColumnsDrawingArea != 0)
                                                    {
                                                        Rectangle rrr = Rectangle.Empty;
                                                        rrr.X = rowInfo.GetFrozenColumnsRight(FrozenColumnsDrawingArea);
                                                        rrr = CalcBounds(rrr, false);
                                                        if (rrr.X > best.X)
                                                        {
                                                            dragHeader.InsertIndex = -1;
                                                            dragHeader.SetCanDrop(false);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                dragHeader.InsertIndex = -1;
                                                dragHeader.SetCanDrop(false);
                                            }
                                        }
                                    }
                                    // The loop stops at this header whatever was decided above, so
                                    // items after it in the row are not tested.
                                    break;
                                }
                            }
                            else if (dragHeader.Item.ItemType == LayoutItemType.ColumnSetHeader)
                            {
                                // Column sets are placed by ColumnSet.Position, using the same
                                // half-width rule with mirrored sides in right-to-left layout. No
                                // layout-mode or frozen-column checks apply to them.
                                if (de.ItemType == LayoutItemType.ColumnSetHeader
                                    && best.Contains(mousePosision))
                                {
                                    if (de != dragHeader.Item)
                                    {
                                        if (RightToLeft != RightToLeft.Yes)
                                        {
                                            if (mousePosision.X - best.X > best.Right - mousePosision.X)
                                            {
                                                best = new Rectangle(best.Right, best.Top, 0, best.Height);
                                                dragHeader.InsertIndex = de.ColumnSet.Position + 1;
                                            }
                                            else
                                            {
                                                best = new Rectangle(best.Left, best.Top, 0, best.Height);
                                                dragHeader.InsertIndex = de.ColumnSet.Position;
                                            }
                                        }
                                        else
                                        {
                                            if (best.Right - mousePosision.X > mousePosision.X - best.X)
                                            {
                                                best = new Rectangle(best.Left, best.Top, 0, best.Height);
                                                dragHeader.InsertIndex = de.ColumnSet.Position + 1;
                                            }
                                            else
                                            {
                                                best = new Rectangle(best.Right, best.Top, 0, best.Height);
                                                dragHeader.InsertIndex = de.ColumnSet.Position;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Hovering over its own header clears the index, so the
                                        // arrows are erased for this move.
                                        dragHeader.InsertIndex = -1;
                                    }
                                    break;
                                }
                            }
                        }
                        // In AutoArrange, when nothing matched and Columns.a() returns null, the
                        // drop goes to index 0. The marker comes from the row's GetCellsRect() rectangle,
                        // with its height taken from the dragged item's bzv.
                        if (dragHeader.InsertIndex == -1 && dragHeader.TargetRow.Table.CellLayoutMode == CellLayoutMode.UseColumns)
                        {
                            // This is reached only when no header set an index. Examples are a
                            // point over the dragged header itself, over space in the row that no
                            // header covers, or a case the frozen or layout-mode checks refused.
                            if (dragHeader.TargetRow.Table.Columns.a() == null)
                            {
                                dragHeader.InsertIndex = 0;
                                best = dragHeader.TargetRow.GetCellsRect();
                                // The marker takes the dragged header's height instead of the
                                // height of the row's cell rectangle.
                                best.Height = dragHeader.Item.Bounds.Height;
                            }
                        }
                        if (dragHeader.InsertIndex != -1)
                        {
                            // drawingRectangle is the dragged header's own CalcBounds rectangle. A
                            // marker on its left or right edge, in the same row (same Y), would
                            // leave the column where it is, so the arrows are erased instead. A
                            // marker at a different Y is still drawn.
                            Rectangle drawingRectangle = CalcBounds(dragHeader.Item.Bounds, dragHeader.Item.ExtendsOverColumns);
                            if ((best.X != drawingRectangle.X && best.X != drawingRectangle.Right) || best.Y != drawingRectangle.Y)
                            {
                                // X is clamped to the range 0 to ClientRectangle.Right before the
                                // conversion. A marker for a header scrolled partly out of view
                                // then sits on the control's edge. Example: a marker at X = -30 is
                                // drawn at 0.
                                if (best.X < 0)
                                {
                                    best.X = 0;
                                }
                                if (best.X > ClientRectangle.Right)
                                    best.X = ClientRectangle.Right;
                                // DrawArrows receives screen coordinates, so the client-space
                                // marker is converted as the last step.
                                best.Location = PointToScreen(best.Location);
                                dragHeader.DrawArrows(best);
                            }
                            else
                            {
                                dragHeader.EraseArrows();
                            }
                        }
                        else
                        {
                            dragHeader.EraseArrows();
                        }
                    }
                    return;
                }
                if (lrt == LayoutRowType.GroupByBox)
                {
                    if (dragHeader.Item.ItemType == LayoutItemType.ColumnHeader
                        || dragHeader.Item.ItemType == LayoutItemType.GroupByBoxHeader)
                    {
                        // The table's AllowGroup is an InheritableBoolean, so only an explicit
                        // False refuses the drop here. Even when the table allows it, a dragged
                        // column whose own AllowGroup is false is refused on the next line.
                        dragHeader.SetCanDrop(dragHeader.Item.Table.AllowGroup != InheritableBoolean.False);
                        if (dragHeader.Item.ItemType == LayoutItemType.ColumnHeader &&
                            !dragHeader.Item.Column.AllowGroup)
                        {
                            dragHeader.SetCanDrop(false);
                        }
                        // When s() or t() holds for that table, the box row must belong to the
                        // same table. Otherwise the table from a() is compared, falling back to
                        // rootTable when a() returns null.
                        if (dragHeader.Item.Table.HasCollapsibleGroups() || dragHeader.Item.Table.IsRootTable)
                        {
                            if (rowInfo.Table != dragHeader.Item.Table)
                                dragHeader.SetCanDrop(false);
                        }
                        else
                        {
                            // A header from a table that meets neither condition above may only go
                            // into the box row of its ParentTable, or of rootTable when it has no
                            // parent.
                            GridEXTable tst = dragHeader.Item.Table.ParentTable;
                            if (tst == null)
                                tst = rootTable;
                            if (tst !=
                                rowInfo.Table)
                            {
                                dragHeader.SetCanDrop(false);
                            }
                        }
                    }
                    else
                    {
                        // Column set headers, and any dragged type other than the two above,
                        // cannot be dropped into the group-by box.
                        dragHeader.SetCanDrop(false);
                    }
                    if (dragHeader.CanDrop())
                    {
                        Rectangle drawingRectangle = Rectangle.Empty;
                        dragHeader.InsertIndex = -1;
                        // In left-to-right layout the scan skips items ending at or before the
                        // mouse and items that are not group headers. The first group header still
                        // reaching past the mouse decides: its left half inserts before it
                        // (Group.Index) and its right half after it (Group.Index + 1). Example: a
                        // header from 50 to 130 with the mouse at 80 gives 30 < 40, so the marker
                        // sits at X = 50.
                        foreach (LayoutItem de in rowInfo.Items)
                        {
                            if (RightToLeft != RightToLeft.Yes)
                            {
                                drawingRectangle = CalcBounds(de.Bounds, de.ExtendsOverColumns);
                                if (drawingRectangle.Right <= mousePosision.X || de.ItemType != LayoutItemType.GroupByBoxHeader)
                                {
                                    continue;
                                }

                                if (mousePosision.X - drawingRectangle.X < drawingRectangle.Width / 2)
                                {
                                    drawingRectangle = new Rectangle(drawingRectangle.Left, drawingRectangle.Top, 0, drawingRectangle.Height);
                                    if (de.ItemType == LayoutItemType.GroupByBoxHeader)
                                    {
                                        dragHeader.InsertIndex = de.Group.Index;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    drawingRectangle = new Rectangle(drawingRectangle.Right, drawingRectangle.Top, 0, drawingRectangle.Height);
                                    dragHeader.InsertIndex = de.Group.Index + 1;
                                }
                                break;
                            }

                            // This is reached only in right-to-left layout, because the
                            // left-to-right block above either continues or breaks. Here the first
                            // group header starting left of the mouse decides, with the halves
                            // mirrored: the left half gives Group.Index + 1 and the right half
                            // gives Group.Index.
                            drawingRectangle = CalcBounds(de.Bounds, de.ExtendsOverColumns);
                            if (drawingRectangle.X < mousePosision.X && de.ItemType == LayoutItemType.GroupByBoxHeader)
                            {
                                if (mousePosision.X - drawingRectangle.X < drawingRectangle.Width / 2)
                                {
                                    drawingRectangle = new Rectangle(drawingRectangle.Left, drawingRectangle.Top, 0, drawingRectangle.Height);
                                    if (de.ItemType == LayoutItemType.GroupByBoxHeader)
                                    {
                                        dragHeader.InsertIndex = de.Group.Index + 1;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    drawingRectangle = new Rectangle(drawingRectangle.Right, drawingRectangle.Top, 0, drawingRectangle.Height);
                                    dragHeader.InsertIndex = de.Group.Index;
                                }
                                break;
                            }
                        }
                        // When no header decided, the drop goes to the end of the group list. The
                        // marker is then taken from the last group's header at its trailing edge
                        // (right in left-to-right, left in right-to-left). With no groups, it is
                        // taken from the left edge of the GroupByBoxInfo item.
                        if (dragHeader.InsertIndex == -1)
                        {
                            dragHeader.InsertIndex = rowInfo.Table.Groups.Count;
                            GridEXGroup lc = null;
                            LayoutItemType lit = LayoutItemType.GroupByBoxInfo;
                            if (rowInfo.Table.Groups.Count > 0)
                            {
                                // Groups is indexed from 0, so Count - 1 is the last group.
                                // Example: three groups give lc = Groups[2], and InsertIndex
                                // becomes lc.Index + 1.
                                lc = rowInfo.Table.Groups[rowInfo.Table.Groups.Count - 1];
                                lit = LayoutItemType.GroupByBoxHeader;
                                dragHeader.InsertIndex = lc.Index + 1;
                            }
                            else
                            {
                                dragHeader.InsertIndex = 0;
                            }

                            foreach (LayoutItem de in rowInfo.Items)
                            {
                                if (de.ItemType == lit && de.Group == lc)
                                {
                                    drawingRectangle = CalcBounds(de.Bounds, de.ExtendsOverColumns);
                                    if (lc == null)
                                    {
                                        drawingRectangle = new Rectangle(drawingRectangle.Left, drawingRectangle.Top, 0, drawingRectangle.Height);
                                    }
                                    else
                                    {
                                        if (RightToLeft != RightToLeft.Yes)
                                        {
                                            drawingRectangle = new Rectangle(drawingRectangle.Right, drawingRectangle.Top, 0, drawingRectangle.Height);
                                        }
                                        else
                                        {
                                            drawingRectangle = new Rectangle(drawingRectangle.Left, drawingRectangle.Top, 0, drawingRectangle.Height);
                                        }

                                    }
                                }
                            }
                        }

                        if (dragHeader.InsertIndex != -1)
                        {
                            // A column header dropped into the box shows the arrows for any index.
                            // The marker is clamped to the client width and converted to screen
                            // coordinates, as in the column header branch.
                            if (dragHeader.Item.ItemType == LayoutItemType.ColumnHeader)
                            {
                                if (drawingRectangle.X < 0)
                                {
                                    drawingRectangle.X = 0;
                                }
                                if (drawingRectangle.X > ClientRectangle.Right)
                                    drawingRectangle.X = ClientRectangle.Right;
                                drawingRectangle.Location = PointToScreen(drawingRectangle.Location);
                                dragHeader.DrawArrows(drawingRectangle);
                            }
                            else if (dragHeader.Item.ItemType == LayoutItemType.GroupByBoxHeader)
                            {
                                // A group header moved within its own table: an index equal to its
                                // own Index or Index + 1 leaves the group order unchanged.
                                // Example: a group at Index 2 shows no arrows for InsertIndex 2 or
                                // 3, but does show them for 1 or 4.
                                if (dragHeader.Item.Table == dragHeader.TargetRow.Table && dragHeader.Item.Group.Index != dragHeader.InsertIndex && dragHeader.Item.Group.Index + 1 != dragHeader.InsertIndex)
                                {
                                    Rectangle drawingRectangle2 = CalcBounds(dragHeader.Item.Bounds, dragHeader.Item.ExtendsOverColumns);
                                    // A marker lying on either edge of the dragged header itself
                                    // is also treated as no move, and the arrows are erased.
                                    if ((drawingRectangle.X != drawingRectangle2.X && drawingRectangle.X != drawingRectangle2.Right))
                                    {
                                        if (drawingRectangle.X < 0)
                                        {
                                            drawingRectangle.X = 0;
                                        }
                                        if (drawingRectangle.X > ClientRectangle.Right)
                                            drawingRectangle.X = ClientRectangle.Right;
                                        drawingRectangle.Location = PointToScreen(drawingRectangle.Location);
                                        dragHeader.DrawArrows(drawingRectangle);
                                    }
                                    else
                                    {
                                        dragHeader.EraseArrows();
                                    }
                                }
                                else
                                {
                                    // A group header from another table shows the arrows wherever
                                    // it lands. In its own table, the no-move indices above erase
                                    // them.
                                    if (dragHeader.Item.Table != dragHeader.TargetRow.Table)
                                    {
                                        if (drawingRectangle.X < 0)
                                        {
                                            drawingRectangle.X = 0;
                                        }
                                        if (drawingRectangle.X > ClientRectangle.Right)
                                            drawingRectangle.X = ClientRectangle.Right;

                                        drawingRectangle.Location = PointToScreen(drawingRectangle.Location);

                                        dragHeader.DrawArrows(drawingRectangle);
                                    }
                                    else
                                    {
                                        dragHeader.EraseArrows();
                                    }
                                }
                            } // dragHeader.Item.cad == LayoutItemType.GroupByBoxHeader
                        }

                    }

                    return;
                }

                // Any row type other than column header and group-by-box rows refuses the drop.
                dragHeader.SetCanDrop(false);
                return;
            }
            // No row under the point, either outside the client area or between rows, refuses the
            // drop.
            dragHeader.SetCanDrop(false);
        }
        #endregion

        #region ColumnFromPoint()

        /// <summary>
        /// Gets column from Cursor Position.
        /// </summary>
        /// <returns>Column from Cursor Position</returns>
        public GridEXColumn ColumnFromPoint()
        {
            // Cursor.Position is in screen coordinates, so it is converted to client coordinates
            // before the hit test.
            Point xy = PointToClient(Cursor.Position);
            return ColumnFromPoint(xy.X, xy.Y);
        }

        /// <summary>
        /// Gets column from a given set of coordinates.
        /// </summary>
        /// <param name="x">The horizontal position where the column is found.</param>
        /// <param name="y">The vertical position where the column is found.</param>
        /// <returns>A GridEXColumn object representing the column found at the specified coordinates. If no column is found, it returns null.</returns>
        public GridEXColumn ColumnFromPoint(int x, int y)
        {
            // GetColumnAtPoint returns LayoutItem.EmptyItem on a miss, and ItemType is read from
            // the result without a null check. EmptyItem's type falls to the default case, which
            // returns null.
            LayoutItem snc = GetColumnAtPoint(x, y);
            // Cells, the buttons listed here, card cells and headers, and filter, total and group
            // total cells all report their column. Row headers, group rows, expand boxes and
            // group-by-box items give null.
            switch (snc.ItemType)
            {
                case LayoutItemType.ColumnHeader:
                case LayoutItemType.Cell:
                case LayoutItemType.GroupTotalCell:
                case LayoutItemType.TotalRowCell:
                case LayoutItemType.CardCell:
                case LayoutItemType.CardHeader:
                case LayoutItemType.FilterRowCell:
                case LayoutItemType.CellColumnButton:
                case LayoutItemType.CellDownButton:
                case LayoutItemType.CellUpButton:
                case LayoutItemType.CellDropDownButton:
                    return snc.Column;
                default:
                    return null;
            }
        }
        #endregion

        #region ColumnSetFromPoint, GroupByBoxHeaderFromPoint
        /// <summary>
        /// Gets column set from Cursor Position.
        /// </summary>
        /// <returns>A GridEXColumnSet object representing the column set header found at the Cursor Position. If no column set is found, it returns null.</returns>
        public GridEXColumnSet ColumnSetFromPoint()
        {
            // The cursor position is in screen coordinates and is converted to client coordinates
            // first.
            Point xy = PointToClient(Cursor.Position);
            return ColumnSetFromPoint(xy.X, xy.Y);
        }

        /// <summary>
        /// Gets column set from a given set of coordinates.
        /// </summary>
        /// <param name="x">The horizontal position where the column set header is found.</param>
        /// <param name="y">The vertical position where the column set header is found.</param>
        /// <returns>A GridEXColumnSet object representing the column set header found at the specified coordinates. If no column set is found, it returns null.</returns>
        public GridEXColumnSet ColumnSetFromPoint(int x, int y)
        {
            // Only a column set header reports its column set. Any other item, including the empty
            // item from a miss, gives null.
            LayoutItem snc = GetColumnAtPoint(x, y);
            switch (snc.ItemType)
            {
                case LayoutItemType.ColumnSetHeader:
                    return snc.ColumnSet;
            }
            return null;
        }

        /// <summary>
        /// Gets the Group By Box header from a given set of coordinates.
        /// </summary>
        /// <param name="x">The horizontal position where the Group By Box header is found.</param>
        /// <param name="y">The vertical position where the Group By Box header is found.</param>
        /// <returns>A GridEXGroup object representing the Group By Box header found at the specified coordinates. If no Group By Box header is found, it returns null.</returns>
        public GridEXGroup GroupByBoxHeaderFromPoint(int x, int y)
        {
            // Only a group-by-box header reports its Group. Connectors, the info text and misses
            // give null.
            LayoutItem snc = GetColumnAtPoint(x, y);
            switch (snc.ItemType)
            {
                case LayoutItemType.GroupByBoxHeader:
                    return snc.Group;
            }
            return null;
        }

        #endregion

        #region RowPositionFromPoint(), RowPositionFromPoint(int x, int y)
        /// <summary>
        /// Gets the row position from the current mouse cursor position.
        /// </summary>
        /// <returns>The row position of row, from the Cursor position.</returns>
        public int RowPositionFromPoint()
        {
            // The cursor position is in screen coordinates and is converted to client coordinates
            // first.
            Point xy = PointToClient(Cursor.Position);
            return RowPositionFromPoint(xy.X, xy.Y);
        }

        /// <summary>
        /// Gets the row position from a given set of coordinates.
        /// </summary>
        /// <param name="x">The horizontal position where the row should be located.</param>
        /// <param name="y">The vertical position where the row should be located.</param>
        /// <returns>The row position of the row located at the specified coordinates. If no rows are found, it returns emptyCurrentRow.</returns>
        public int RowPositionFromPoint(int x, int y)
        {
            // In table view, only data, new, group header, group total and total rows report their
            // Position. Column header rows, the group-by-box row and other row types give
            // emptyCurrentRow.
            if (view == View.TableView)
            {
                LayoutRow row = GetRowAtPoint(new Point(x, y));
                if (row != null)
                {
                    switch (row.rowType)
                    {
                        case LayoutRowType.DataRow:
                        case LayoutRowType.NewRow:
                        case LayoutRowType.GroupHeaderRow:
                        case LayoutRowType.GroupTotalRow:
                        case LayoutRowType.TotalRow:
                            return row.Position;
                    }
                }
                return emptyCurrentRow;
            }
            else
            {
                // In other views, the card whose GetBounds() rectangle holds the point reports its
                // row through GetRowIndex(). A point over no card gives emptyCurrentRow.
                LayoutCard row = GetCardAtPoint(new Point(x, y));
                if (row != null)
                    return row.GetRowIndex();
            }
            return emptyCurrentRow;
        }
        #endregion

        #region HitTest(int X, int Y)
        /// <summary>
        /// Gets the area where the mouse is by default.
        /// </summary>
        /// <returns>The area where the mouse is.</returns>
        public GridArea HitTest()
        {

            // Control.MousePosition is in screen coordinates, so it is converted to client
            // coordinates before the hit test.
            Point p = PointToClient(Control.MousePosition);
            return HitTest(p.X, p.Y);
        }

        /// <summary>
        /// Gets the area from the a given set of coordinates.
        /// </summary>
        /// <param name="x">The horizontal position of the area.</param>
        /// <param name="y">The vertical position of the area.</param>
        /// <returns>The grid area from the specified coordinates.</returns>
        public GridArea HitTest(int x, int y)
        {
            // A point outside the client rectangle gives None before any layout lookup.
            if (!ClientRectangle.Contains(x, y))
                return GridArea.None;
            LayoutItem item = GetColumnAtPoint(x, y);
            // An empty hit is classified by gridEXVisibleRenderRect alone: inside it the result is
            // GroupByBox, otherwise BackGround.
            if (item == null || item.ItemType == LayoutItemType.EmptyItem)
            {
                Rectangle r = this.gridEXVisibleRenderRect;
                if (r.Contains(x, y))
                    return GridArea.GroupByBox;
                return GridArea.BackGround;
            }
            // Table view maps every layout item type. Other views map only card captions, card
            // headers, card cells, their buttons and card expand boxes; everything else counts as
            // background.
            switch (view)
            {
                case View.TableView:
                    switch (item.ItemType)
                    {
                        case LayoutItemType.Cell:
                        case LayoutItemType.EmptyCell:
                        case LayoutItemType.CellDropDownButton:
                        case LayoutItemType.CellUpButton:
                        case LayoutItemType.CellDownButton:
                            // If reading the owner's GridEXRow or its RowType throws, the
                            // exception is caught and the point is reported as an ordinary Cell.
                            try
                            {
                                if (item.Owner.GridEXRow.RowType == RowType.NewRecord)
                                    return GridArea.NewRowCell;
                            }
                            catch
                            {
                            }
                            return GridArea.Cell;
                        case LayoutItemType.ColumnHeader:
                        case LayoutItemType.EmptyHeader:
                            return GridArea.ColumnHeader;
                        case LayoutItemType.ColumnSetHeader:
                            return GridArea.ColumnSetHeader;
                        case LayoutItemType.ExpandBox:
                        case LayoutItemType.GroupExpandBox:
                        case LayoutItemType.CardExpandBox:
                            return GridArea.ExpandBox;
                        case LayoutItemType.FilterRowCell:
                            return GridArea.FilterRow;
                        case LayoutItemType.GroupByBoxConnector:
                            return GridArea.GroupByBox;
                        case LayoutItemType.GroupByBoxInfo:
                            return GridArea.GroupByBoxInfoText;
                        case LayoutItemType.GroupByBoxHeader:
                            return GridArea.GroupByBoxHeader;
                        case LayoutItemType.GroupHeaderRow:
                            return GridArea.GroupRow;
                        case LayoutItemType.GroupIndent:
                            return GridArea.GroupIndent;
                        case LayoutItemType.GroupTotalCell:
                            return GridArea.GroupTotalRow;
                        case LayoutItemType.PreviewRow:
                            return GridArea.PreviewRow;
                        case LayoutItemType.RowHeader:
                            return GridArea.RowHeader;
                        case LayoutItemType.TotalRowCell:
                            return GridArea.TotalRow;
                        case LayoutItemType.CellColumnButton:
                            return GridArea.CellButton;
                        case LayoutItemType.EmptyItem:
                            return GridArea.BackGround;
                        case LayoutItemType.TableHeader:
                            return GridArea.TableHeader;
                        default:
                            // Item types not listed above are classed by their owning row: inside
                            // the group-by-box row they count as GroupByBox, otherwise as
                            // BackGround.
                            if (((LayoutRow)item.Owner).rowType == LayoutRowType.GroupByBox)
                                return GridArea.GroupByBox;
                            return GridArea.BackGround;
                    }
                default:
                    switch (item.ItemType)
                    {
                        case LayoutItemType.CardCaption:
                            return GridArea.CardCaption;
                        case LayoutItemType.CardHeader:
                            return GridArea.CardColumnHeader;
                        case LayoutItemType.CardCell:
                        case LayoutItemType.CellDropDownButton:
                        case LayoutItemType.CellUpButton:
                        case LayoutItemType.CellDownButton:
                            // As in table view, a failure while reading the owner's row type falls
                            // through to Cell.
                            try
                            {
                                if (item.Owner.GridEXRow.RowType == RowType.NewRecord)
                                    return GridArea.NewRowCell;
                            }
                            catch
                            {
                            }
                            return GridArea.Cell;
                        case LayoutItemType.CardExpandBox: return GridArea.ExpandBox;
                        case LayoutItemType.CellColumnButton:
                            return GridArea.CellButton;
                        default:
                            return GridArea.BackGround;
                    }
            }
        }
        #endregion

        #region GetColumnAtPoint, GetRowAtPoint, GetCardAtPoint

        /// <summary>
        /// List view searches headerRows, then visibleRows. Other views search cards.
        /// </summary>
        private LayoutItem GetColumnAtPoint(int x, int y)
        {
            // Header rows are searched before visible rows, so where both match the point, the
            // header row's item wins.
            if ((view == View.TableView) && (headerRows != null))
            {
                foreach (LayoutRow de in headerRows)
                {
                    // The row test includes the bottom edge (<=), while GetRowAtPoint excludes it.
                    // With Bounds.Y = 20 and Height = 18, Y = 38 matches here but not there. On a shared
                    // edge the row found first wins, and headerRows is searched before visibleRows.
                    if (y >= de.Bounds.Y && y <= (de.Bounds.Y + de.Height))
                    {
                        // Items are tried in list order, and the first visible item whose
                        // CalcBounds rectangle holds the point wins. Within it, the first visible
                        // child item holding the point is returned instead of the parent.
                        for (int i = 0; i < de.Items.Count; i++)
                        {
                            LayoutItem fe = (LayoutItem)de.Items[i];
                            if (fe.Visible)
                            {
                                Rectangle fd = CalcBounds(fe.Bounds, fe.ExtendsOverColumns);
                                if (fd.Contains(x, y))
                                {
                                    if (fe.ChildItems != null)
                                        foreach (LayoutItem item in fe.ChildItems)
                                        {
                                            if (item.Visible)
                                            {
                                                fd = CalcBounds(item.Bounds, item.ExtendsOverColumns);
                                                if (fd.Contains(x, y))
                                                    return item;
                                            }
                                        }
                                    return fe;
                                }
                            }
                        }
                    }
                }
            }
            // Visible rows use the same inclusive Y test, item order and child-first rule as
            // header rows.
            if ((view == View.TableView) && (visibleRows != null))
            {
                foreach (LayoutRow de in visibleRows)
                {
                    // If a row matches on Y but none of its items holds the point, the search goes
                    // on to the following rows.
                    if (y >= de.Bounds.Y && y <= (de.Bounds.Y + de.Height))
                    {
                        for (int i = 0; i < de.Items.Count; i++)
                        {
                            LayoutItem fe = (LayoutItem)de.Items[i];
                            if (fe.Visible)
                            {
                                Rectangle fd = CalcBounds(fe.Bounds, fe.ExtendsOverColumns);
                                if (fd.Contains(x, y))
                                {
                                    if (fe.ChildItems != null)
                                        foreach (LayoutItem item in fe.ChildItems)
                                        {
                                            if (item.Visible)
                                            {
                                                fd = CalcBounds(item.Bounds, item.ExtendsOverColumns);
                                                if (fd.Contains(x, y))
                                                    return item;
                                            }
                                        }
                                    return fe;
                                }
                            }
                        }
                    }
                }
            }
            // Cards are matched through CalcBounds with ExtendsOverColumns false. Their items are
            // tried from last to first, so of two overlapping items the one later in the list
            // wins.
            if ((view != View.TableView) && (cards != null))
            {
                foreach (LayoutCard de in cards)
                {
                    Rectangle crd = CalcBounds(de.GetBounds(), false);
                    if (crd.Contains(x, y))
                    {
                        for (int i = de.Items.Count - 1; i >= 0; i--)
                        {
                            LayoutItem fe = (LayoutItem)de.Items[i];
                            if (fe.Visible)
                            {
                                Rectangle fd = CalcBounds(fe.Bounds, fe.ExtendsOverColumns);
                                if (fd.Contains(x, y))
                                {
                                    if (fe.ChildItems != null)
                                        foreach (LayoutItem item in fe.ChildItems)
                                        {
                                            if (item.Visible)
                                            {
                                                fd = CalcBounds(item.Bounds, item.ExtendsOverColumns);
                                                if (fd.Contains(x, y))
                                                    return item;
                                            }
                                        }
                                    return fe;
                                }
                            }
                        }
                    }
                }
            }
            // A miss returns LayoutItem.a() rather than null. Callers read cad from the result
            // directly.
            return LayoutItem.EmptyItem;
        }

        /// <summary>
        /// Rows are matched on Y only, over the half-open range [Bounds.Y, Bounds.Y + Height). Points
        /// outside the client area give null.
        /// </summary>
        private LayoutRow GetRowAtPoint(Point mousePosision)
        {
            // Only Y decides the row; X matters only through this client area check. Header rows
            // are searched before visible rows.
            Rectangle r = ClientRectangle;
            if (!r.Contains(mousePosision))
                return null;
            if (headerRows != null)
            {
                foreach (LayoutRow rf in headerRows)
                {
                    if (mousePosision.Y >= rf.Bounds.Y && mousePosision.Y < rf.Bounds.Y + rf.Height)
                    {
                        return rf;
                    }
                }
            }
            if (visibleRows != null)
            {
                foreach (LayoutRow rf in visibleRows)
                {
                    if (mousePosision.Y >= rf.Bounds.Y && mousePosision.Y < rf.Bounds.Y + rf.Height)
                    {
                        return rf;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Matches the first card in cards whose GetBounds() rectangle contains the point. Points outside
        /// the client area give null.
        /// </summary>
        private LayoutCard GetCardAtPoint(Point mousePosision)
        {
            // Cards are tried in list order, and their GetBounds() rectangles are compared with
            // the client point as they are, without CalcBounds.
            if (ClientRectangle.Contains(mousePosision))
            {
                if (cards != null)
                {
                    foreach (LayoutCard crd in cards)
                    {
                        if (crd.GetBounds().Contains(mousePosision))
                        {
                            return crd;
                        }
                    }
                }
            }
            return null;
        }
        #endregion

        #region OnVisibleChanged
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Keeps fieldChooser's visibility in step with the grid. Any dropped-down cell is closed on
            // both show and hide.
            if (fieldChooser != null)
                fieldChooser.Visible = Visible;
            CurrentCellDroppedDown = false;
        }
        #endregion
    }
}
