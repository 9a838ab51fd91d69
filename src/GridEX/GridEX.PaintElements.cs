/*
 * Paints the grid's layout items on screen and on printed pages, and handles focus changes,
 * scroll-bar steps, header clicks and button presses for the control. Row-level painters such as
 * PaintTable, PaintHeaderElement and PaintGroupByBox pick a GridEXFormatStyle for each LayoutItem
 * by layering styles with Combine. They then hand each item to PaintElement, which gets a
 * LayoutItemPainter from a colour scheme and paints the background, foreground, adornments and
 * gridlines. Before painting, PaintElement raises DrawGridArea when RaiseDrawGridAreaEvent allows
 * owner drawing for that item. Most painters skip items whose bounds, mapped by CalcBounds, miss
 * the shared clipRectangle field. Mouse input goes through MouseDownElement, whose setter marks
 * items pressed and forwards presses to currentEditControl; RaiseButtonClickEvents turns a release
 * over the same item into a click and then clears it.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;
using Janus.Windows.GridEX.Internal;
using Janus.Windows.GridEX.EditControls;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.GridEX.Design;

namespace Janus.Windows.GridEX
{
    /// <summary>
    /// Displays the data of multiple, dynamic, items in a datasource using a columns, rows, cells or bands representation.
    /// </summary>
    public partial class GridEX : Janus.Windows.GridEX.ScrollableBase, ISupportInitialize, IFormatStyleOwner, IJanusXmlLayoutsSupport, IJanusControl, ITextBoxOwner
    {
        /// <summary>
        /// Paints the items of one layout row (aom) in two passes. The first pass skips the items
        /// IsFilteredOut rejects. The second pass runs only when FilterRowCount is not zero and
        /// paints just those skipped items, after the rest, so they end up drawn over their
        /// neighbours.
        /// </summary>
        private void PaintTable(Graphics graphics, LayoutRow aom)
        {
            GridEXFormatStyle fo1;
            GridEXFormatStyle fo2 = null;

            // fo1 is the table's header style and the base for every item's style in both passes.
            // A TableHeader item gets its own table-header style instead, and column or group
            // items get fo1 combined with their HeaderStyle.
            fo1 = CreateHeaderFormatStyle(aom.Table);

            // Nothing is painted when the row's band, taken across the full client width, misses
            // clipRectangle.
            Rectangle renderRect = new Rectangle(aom.Bounds.X, aom.Bounds.Y, ClientRectangle.Width, aom.Height);

            Rectangle clipRect = Rectangle.Intersect(clipRectangle, renderRect);

            if (clipRect.IsEmpty)
                return;

            foreach (LayoutItem element in aom.Items)
            {
                if (IsFilteredOut(element))
                    continue;

                // Each item is tested against clipRectangle by its own mapped bounds, so items
                // outside the area being repainted are skipped even when the row band as a whole
                // is hit.
                Rectangle elementRect = this.CalcBounds(element.Bounds, element.ExtendsOverColumns);

                if (Rectangle.Intersect(this.clipRectangle, elementRect).IsEmpty)
                    continue;

                // The style chosen here depends on which item type or owner matches first.
                // TableHeader wins, then a Column, then a Group, and an item with none of these
                // gets fo1 unchanged.
                if (element.ItemType == LayoutItemType.TableHeader)
                    fo2 = CreateTableHeaderFormatStyle(element.Table);
                else if (element.Column != null)
                    fo2 = fo1.Combine(element.Column.HeaderStyle);
                else if (element.Group != null)
                    fo2 = fo1.Combine(element.Group.HeaderStyle);
                else
                    fo2 = fo1;

                this.PaintElement(graphics, element, fo2);
            }

            // The second loop mirrors the first exactly except for the inverted IsFilteredOut
            // test. Any change to the style selection has to be made in both loops.
            if (FilterRowCount != 0)
            {
                foreach (LayoutItem element in aom.Items)
                {
                    if (!IsFilteredOut(element))
                        continue;

                    Rectangle elementRect = this.CalcBounds(element.Bounds, element.ExtendsOverColumns);

                    if (Rectangle.Intersect(this.clipRectangle, elementRect).IsEmpty)
                        continue;

                    if (element.ItemType == LayoutItemType.TableHeader)
                        fo2 = CreateTableHeaderFormatStyle(element.Table);
                    else if (element.Column != null)
                        fo2 = fo1.Combine(element.Column.HeaderStyle);
                    else if (element.Group != null)
                        fo2 = fo1.Combine(element.Group.HeaderStyle);
                    else
                        fo2 = fo1;

                    this.PaintElement(graphics, element, fo2);
                }
            }
        }

        /// <summary>
        /// Paints one card. It fills the row background, clips to the card bounds widened by one
        /// pixel, and paints each child item with a style picked by item type. When cjl is set it
        /// then draws a border, and last it restores the caller's clip.
        /// </summary>
        private void PaintHeaderElement(Graphics graphics, LayoutCard element, GridEXFormatStyle fo2)
        {
            GridEXFormatStyle fo3;
            // fo3 adds SelectedFormatStyle for a selected row and is used only by the caption and
            // the expand box. It is disposed at the end only when Combine returned a new object
            // rather than fo2 itself.
            if (element.GridEXRow.Selected)
            {
                fo3 = fo2.Combine(SelectedFormatStyle);
            }
            else
            {
                fo3 = fo2;
            }

            // The styles are layered in this order: the normal row style (fo1), then the row's
            // RowStyle (fo5), then the row's GetFormatStyle (rowFormatStyle). rowFormatStyle feeds
            // the background and the cells, while fo4, the header style, is the base for card
            // headers.
            GridEXFormatStyle fo1 = this.CreateNormalRowFormatStyle(element.GridEXRow.Table);
            GridEXFormatStyle fo4 = CreateHeaderFormatStyle(element.GridEXRow.Table);
            GridEXFormatStyle fo5 = fo1.Combine(element.GridEXRow.RowStyle);
            GridEXFormatStyle rowFormatStyle = fo5.Combine(element.GridEXRow.GetFormatStyle());
            Rectangle rowRect = CalcBounds(element.GetBounds(), true);

            // GetBackBrush may return null, in which case the card background is left unfilled.
            Brush brush = rowFormatStyle.GetBackBrush(rowRect);
            if (brush != null)
            {
                graphics.FillRectangle(brush, rowRect);
            }

            rowRect = CalcBounds(element.GetBounds(), true);
            // The clip is the card bounds grown by one pixel on each side. A card at 10,10 sized
            // 100x50 gives a clip of 9,9 sized 102x52, so border lines on or just past the card
            // edge are not cut off.
            rowRect.Inflate(1, 1);
            
            Region r = new Region(rowRect);

            // The caller's clip is saved here and put back near the end. Until then no child item
            // can draw outside the card.
            Region saveRegion = graphics.Clip;
            graphics.Clip = r;
            foreach (LayoutItem rowElement in element.Items)
            {
                switch (rowElement.ItemType)
                {
                    case LayoutItemType.CardHeader:
                        GridEXFormatStyle fo6 = fo4.Combine(rowElement.Column.HeaderStyle);
                        // When both HeaderFormatStyle and the column's HeaderStyle leave
                        // LineAlignment Empty, fo6's LineAlignment is forced back to Empty,
                        // whatever the other layers of fo4 carry.
                        if (HeaderFormatStyle.LineAlignment == TextAlignment.Empty && rowElement.Column.HeaderStyle.LineAlignment == TextAlignment.Empty)
                            fo6.LineAlignment = TextAlignment.Empty;

                        this.PaintElement(graphics, rowElement, fo6);

                        // Combine can return its input unchanged, so fo6 is disposed only when it
                        // is a new object and not the shared fo4.
                        if (fo6 != fo4)
                            fo6.Dispose();

                        break;
                    case LayoutItemType.CardCell:
                        // A card cell with no column gets rowFormatStyle as it is, with none of
                        // the column or cell layers.
                        if (rowElement.Column != null)
                        {
                            // Card cell styles are layered in this order: row style, then linkFormatStyle for
                            // link columns, the column CellStyle, the cell's computed style, the
                            // cell's FormatStyle, and last rowWithErrorsFormatStyle when the layout row is filtered.
                            // Disposal runs in reverse order.
                            GridEXFormatStyle fo5a = rowElement.Column.ColumnType == ColumnType.Link ? rowFormatStyle.Combine(this.linkFormatStyle) : rowFormatStyle;
                            GridEXFormatStyle fo6a = fo5a.Combine(rowElement.Column.CellStyle);
                            GridEXFormatStyle fo7 = fo6a.Combine(element.GridEXRow.Cells[rowElement.Column.Index].FormatStyle);
                            GridEXFormatStyle fo8 = fo7.Combine(element.GridEXRow.Cells[rowElement.Column.Index].FormatStyle);
                            GridEXFormatStyle fo3a = this.IsFilteredRow(element.GridEXRow) ? fo8.Combine(this.rowWithErrorsFormatStyle) : fo8;
                            this.PaintElement(graphics, rowElement, fo3a);

                            // Each style is compared with the one it was built from, so a Combine
                            // that returned its input is never disposed while an outer layer still
                            // uses it.
                            if (fo3a != fo8)
                                fo3a.Dispose();

                            if (fo8 != fo7)
                                fo8.Dispose();

                            if (fo7 != fo6a)
                                fo7.Dispose();

                            if (fo6a != rowFormatStyle)
                                fo6a.Dispose();
                        }
                        else
                        {
                            this.PaintElement(graphics, rowElement, rowFormatStyle);
                        }

                        break;
                    // The selector is painted with a new, empty style, so none of the row, header
                    // or selection styles reach it.
                    case LayoutItemType.CardSelector:
                        {
                            GridEXFormatStyle selectFormatStyle = new GridEXFormatStyle();
                            this.PaintElement(graphics, rowElement, selectFormatStyle);
                            break;
                        }
                    case LayoutItemType.CardCaption:
                        {
                            // The caption is the only child that uses the selection-aware fo3
                            // combined with the row's own format style.
                            GridEXFormatStyle f = fo3.Combine(element.GridEXRow.GetFormatStyle());
                            this.PaintElement(graphics, rowElement, f);
                            break;
                        }
                    case LayoutItemType.CardExpandBox:
                        this.PaintElement(graphics, rowElement, fo3);

                        break;
                    default:
                        // Any other item type is painted with the plain normal row style fo1.
                        this.PaintElement(graphics, rowElement, fo1);
                        break;
                }
            }

            // The row styles are disposed only after every child has been painted, because the
            // cells share them. Each one is disposed only when Combine produced a new object.
            if (rowFormatStyle != fo5)
            {
                rowFormatStyle.Dispose();
                rowFormatStyle = null;
            }

            if (fo5 != fo1)
            {
                fo5.Dispose();
                fo5 = null;
            }

            // Under the Office2003 visual style the border is three lines in the gridline colour:
            // left, bottom and right, with no top edge. Width and Height are grown by one first.
            // For a card at 10,10 sized 100x50 this puts the lines at x=10, y=60 and x=110, one
            // pixel past the card's last row and column of pixels.
            if (cjl)
            {
                if ((this.VisualStyle == VisualStyle.Office2003))
                {
                    Color c = this.axc.VisualStyleManager.GetVisualStyleInfo().VSM.GetColor(GridColors.Gridline);

                    System.Drawing.Pen office2007Pen = new System.Drawing.Pen(c);

                    Rectangle headerCaptionRect = CalcBounds(element.GetBounds(), true);

                    // A card with zero height gets no border.
                    if (headerCaptionRect.Height > 0)
                    {
                        headerCaptionRect.Width = headerCaptionRect.Width + 1;
                        headerCaptionRect.Height = headerCaptionRect.Height + 1;

                        graphics.DrawLine(
                            office2007Pen,
                            headerCaptionRect.Left,
                            headerCaptionRect.Bottom - 1,
                            headerCaptionRect.Left,
                            headerCaptionRect.Top);

                        graphics.DrawLine(
                            office2007Pen,
                            headerCaptionRect.Left,
                            headerCaptionRect.Bottom - 1,
                            headerCaptionRect.Right - 1,
                            headerCaptionRect.Bottom - 1);

                        graphics.DrawLine(
                            office2007Pen,
                            headerCaptionRect.Right - 1,
                            headerCaptionRect.Top,
                            headerCaptionRect.Right - 1,
                            headerCaptionRect.Bottom - 1);

                        office2007Pen.Dispose();
                    }
                }
                else
                {
                    // In other visual styles a full rectangle is drawn in fo3's BackColor around
                    // the bounds grown by one pixel. This matches the clip, so the rectangle stays
                    // visible.
                    System.Drawing.Pen pen = new System.Drawing.Pen(fo3.BackColor);
                    rowRect = CalcBounds(element.GetBounds(), true);
                    rowRect.Inflate(1, 1);

                    Graphics g = graphics;

                    GridUtilities.DrawStyledRect(g, pen, rowRect);

                    pen.Dispose();
                    pen = null;
                }
            }

            if (fo3 != fo2)
            {
                fo3.Dispose();
            }

            // The clip is restored only after the border is drawn, so the border is also limited
            // to the one-pixel-wider card area.
            graphics.Clip = saveRegion;

            r.Dispose();
            r = null;
        }

        /// <exclude/>
        protected override void OnGotFocus(EventArgs e)
        {
            // On the first GotFocus of a session, chh is set and the base event is raised, so
            // GotFocus fires only once until OnLostFocus clears chh. Later calls only move focus
            // on to currentEditControl. chg is true only while the focus call runs.
            if (!chh)
            {
                chh = true;

                base.OnGotFocus(e);

                if (currentEditControl != null && currentEditControl.Visible)
                {
                    if (!currentEditControl.Focused)
                    {
                        chg = true;
                        GridUtilities.FocusControl(currentEditControl);
                        chg = false;
                    }
                }

                // The current row and the focus rectangle are repainted so the focus indicator
                // appears as soon as the control first takes focus.
                invalidateRow(currentRow);
                RefreshFocusRect();
                
                return;
            }

            if (currentEditControl != null && currentEditControl.Visible)
            {
                chg = true;
                GridUtilities.FocusControl(currentEditControl);
                chg = false;
            }
        }

        /// <exclude/>
        public override bool Focused
        {
            // Returns chh instead of the base value. Because OnLostFocus clears chh only when
            // ContainsFocus is false, the grid reports itself focused while focus sits in a child
            // such as the edit control.
            get
            {
                return chh;
            }
        }

        /// <exclude/>
        protected override void OnLostFocus(EventArgs e)
        {
            // Any column resize or header drag still in progress is ended first, with true passed
            // to both methods, before focus bookkeeping runs.
            if (chv)
                EndColumnResize(true);

            if (cia)
                EndHeaderDrag(true);

            // If focus only moved into a child control, ContainsFocus is still true. chh then
            // stays set and no LostFocus is raised, which pairs with OnGotFocus raising GotFocus
            // only once per session.
            if (!ContainsFocus)
            {
                chh = false;

                base.OnLostFocus(e);

                invalidateRow(currentRow);

                RefreshFocusRect();
            }
        }

        #region Scrolling Support

        private Rectangle gridEXVisibleRenderRect
        {
            get
            {
                // Empty when cie is false or groupByBoxHeight is below 1. Otherwise it is the top band of the
                // client area, groupByBoxHeight pixels high. For a 400x300 client with groupByBoxHeight 30 that is
                // 0,0,400,30.
                if (!cie || groupByBoxHeight < 1)
                    return Rectangle.Empty;

                Rectangle rect = ClientRectangle;
                rect.Height = groupByBoxHeight;
                return rect;
            }
        }

        /// <summary>
        /// Paints only the group-by box background, filling the band from gridEXVisibleRenderRect
        /// with GroupByBoxFormatStyle. A new LayoutItem with no table or column stands for the
        /// background on each call.
        /// </summary>
        internal void PaintGroupByBox(Graphics g, bool paintControl)
        {
            Rectangle rect = gridEXVisibleRenderRect;

            if (rect.IsEmpty)
                return;

            // Only the background is painted, and only when the band meets clipRectangle.
            if (!Rectangle.Intersect(clipRectangle, rect).IsEmpty)
            {
                GridEXFormatStyle fo1 = GroupByBoxFormatStyle;

                PaintElement(g, new LayoutItem(LayoutItemType.GroupByBoxBackground, null, null), fo1, rect);
            }
        }

        /// <summary>
        /// Paints the children of a group-by box layout row across the full client width, at the
        /// row's Y and height. Child types not listed in the switch are not painted.
        /// </summary>
        private void PaintGroupByBox(Graphics g, LayoutRow element)
        {
            Rectangle rect = ClientRectangle;
            rect.Height = element.Height;
            rect.Y = element.Bounds.Y;

            if (Rectangle.Intersect(clipRectangle, rect).IsEmpty)
                return;

            {
                foreach (LayoutItem child in element.Items)
                {
                    GridEXFormatStyle fo;
                    switch (child.ItemType)
                    {
                        // The info text and the table header both take their style from
                        // CalcGroupByBoxInfoFormatStyle. Only the table-header branch disposes it
                        // after painting.
                        case LayoutItemType.GroupByBoxInfo:
                            fo = CalcGroupByBoxInfoFormatStyle(child.Table);
                            PaintElement(g, child, fo);
                            break;
                        case LayoutItemType.GroupByBoxHeader:
                            fo = CreateHeaderFormatStyle(child.Table);
                            GridEXFormatStyle f1 = fo.Combine(child.Group.Column.HeaderStyle);
                            PaintElement(g, child, f1);
                            break;
                        // Connectors go to the line-drawing overload with Rectangle.Empty, so
                        // their lines meet at the centre of the connector's own bounds.
                        case LayoutItemType.GroupByBoxConnector:
                            Rectangle childElementRect1 = CalcBounds(child.Bounds, child.ExtendsOverColumns);
                            PaintElement(g, child, childElementRect1, Rectangle.Empty);
                            break;
                        case LayoutItemType.GroupByBoxTableHeader:
                            fo = CalcGroupByBoxInfoFormatStyle(child.Table);
                            Rectangle childElementRect = CalcBounds(child.Bounds, child.ExtendsOverColumns);
                            PaintElement(g, child, fo);
                            fo.Dispose();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Draws connector lines with SystemPens.WindowFrame. Each ConnectorLeft, ConnectorTop,
        /// ConnectorRight or ConnectorBottom flag in element.Borders draws one line between an edge
        /// of childrenRect and the matching side of rect.
        /// </summary>
        private void PaintElement(Graphics g, LayoutItem element, Rectangle childrenRect, Rectangle rect)
        {
            System.Drawing.Pen pen = SystemPens.WindowFrame;

            // An empty rect becomes a zero-size point at the centre of childrenRect. For
            // childrenRect 0,0,40,20 the 8x8 box lands at 16,6 and is moved by half its size to
            // 20,10. The left line then runs from x=0 to 19 and the right from 20 to 40, both at
            // y=10. The bottom line runs from y=10 to 20.
            if (rect.IsEmpty)
            {
                rect = new Rectangle(0, 0, 8, 8);
                rect.X = childrenRect.X + (childrenRect.Width - rect.Width) / 2;
                rect.Y = childrenRect.Y + (childrenRect.Height - rect.Height) / 2;
                rect.X = rect.X + rect.Width / 2;
                rect.Y = rect.Y + rect.Height / 2;
                rect.Width = 0;
                rect.Height = 0;
            }

            // With RightToLeft on, the left and right connectors swap sides, so the mirrored
            // layout still links to the correct neighbour.
            if ((element.Borders & BorderFlags.ConnectorLeft) != 0)
            {
                if (RightToLeft == RightToLeft.No)
                {
                    g.DrawLine(pen,
                        childrenRect.Left,
                        rect.Top + rect.Height / 2,
                        rect.Left - 1,
                        rect.Top + rect.Height / 2);
                }
                else
                {
                    g.DrawLine(pen,
                        rect.Right,
                        rect.Top + rect.Height / 2,
                        childrenRect.Right,
                        rect.Top + rect.Height / 2);
                }

            }
            // The top connector starts element.LineSeparation pixels below the top of childrenRect
            // rather than at its edge.
            if ((element.Borders & BorderFlags.ConnectorTop) != 0)
            {
                g.DrawLine(pen,
                    rect.Left + rect.Width / 2,
                    childrenRect.Top + element.LineSeparation,
                    rect.Left + rect.Width / 2,
                    rect.Top - 1);
            }
            if ((element.Borders & BorderFlags.ConnectorRight) != 0)
            {
                if (RightToLeft == RightToLeft.No)
                {
                    g.DrawLine(pen,
                        rect.Right,
                        rect.Top + rect.Height / 2,
                        childrenRect.Right,
                        rect.Top + rect.Height / 2);
                }
                else
                {
                    g.DrawLine(pen,
                        childrenRect.Left,
                        rect.Top + rect.Height / 2,
                        rect.Left - 1,
                        rect.Top + rect.Height / 2);
                }
            }
            if ((element.Borders & BorderFlags.ConnectorBottom) != 0)
            {
                g.DrawLine(pen,
                    rect.Left + rect.Width / 2,
                    rect.Bottom,
                    rect.Left + rect.Width / 2,
                    childrenRect.Bottom);
            }

        }

        private bool CanDrawBackground
        {
            get
            {
                // True when printDocument is null or asks for cell backgrounds.
                return printDocument == null || printDocument.PrintCellBackground;
            }
        }

        /// <summary>
        /// Maps the item to client coordinates and paints it. When the item extends over columns
        /// and has an owner row, the area of that row's frozen cells is first cut out of the clip.
        /// </summary>
        private void PaintElement(Graphics g, LayoutItem element, GridEXFormatStyle fo)
        {
            Rectangle elementRect = CalcBounds(element.Bounds, element.ExtendsOverColumns);
            // A scrolled item does not paint over the frozen cells of its row.
            int frozenRight = element.ExtendsOverColumns && element.Owner != null ? GetFrozenCellsRight(element.Owner) : 0;
            // The old clip is saved only when something is excluded, and it is restored after
            // painting so later items are not clipped. With frozenRight 120 and an item at top 40
            // with height 20, the excluded rectangle is ClientRectangle.Left,40 sized 120x20.
            Region clip = frozenRight > 0 ? g.Clip : null;
            if (clip != null)
                g.ExcludeClip(new Rectangle(ClientRectangle.Left, elementRect.Top, frozenRight, elementRect.Height));

            PaintElement(g, element, fo, elementRect);
            if (clip != null)
                g.Clip = clip;
        }

        internal void PaintElement(Graphics g, LayoutItem element, GridEXFormatStyle fo, Rectangle elementRect)
        {
            // The screen's painting: the same order as the print painting below, with the
            // screen's colours.
            GridColorScheme colors = this.GetScreenColorScheme();
            LayoutItemPainter element2 = colors.GetCellPainter(element);
            bool customDraw = false;
            // Items that own child items, such as cell buttons, have those buttons' visibility
            // updated before anything is drawn.
            if (element.ChildItems != null)
                UpdateCellButtonsVisibility(element);
            if (RaiseDrawGridAreaEvent(element))
            {
                // The font given to DrawGridArea handlers is a clone disposed as soon as the
                // handler returns, so a handler must not keep e's font after the event.
                Font localFont = (Font)element2.GetFont(fo).Clone();
                DrawGridAreaEventArgs e = new DrawGridAreaEventArgs(g, elementRect, localFont, fo, element.GetStringFormat(fo), element, this);
                e.Painter = element2;
                OnDrawGridArea(e);
                localFont.Dispose();
                // A handled event skips only the background and the foreground. Adornments and
                // gridlines are still painted after the handler.
                if (e.Handled)
                    customDraw = true;
            }
            if (!customDraw)
                element2.PaintBackground(g, element, fo, elementRect, element.IsHot, element.IsPressed);
            Rectangle innerRect = element2.GetForegroundRect(elementRect, element, fo);
            if (!customDraw)
                element2.PaintForeground(g, element, fo, innerRect, element.IsHot, element.IsPressed);
            element2.PaintAddornments(g, element, fo, elementRect);
            // The painter's LineStyle is set from the screen scheme right before the gridlines,
            // because the painter comes from a scheme also used for printing.
            element2.LineStyle = colors.LineStyle;
            element2.PaintGridlines(g, element, elementRect);
        }

        /// <summary>
        /// Mirrors a rectangle across the printed page when RightToLeft is Yes and returns it
        /// unchanged otherwise. On a page at X 0 with Right 800, an item at X 50 with width 100
        /// lies 50 pixels from the left and moves to X 800-50-100 = 650.
        /// </summary>
        internal Rectangle AdjustElementRectangle(GridEXPrintDocument gridEXPrintDocument, Rectangle r)
        {
            if (RightToLeft != RightToLeft.Yes)
                return r;

            Rectangle pageSize = gridEXPrintDocument.PrintDocumentPageSizeInPixels;
            int distanceToLeft = r.X - pageSize.X;
            Rectangle adjustedRectangle = new Rectangle(pageSize.Right - distanceToLeft - r.Width, r.Top, r.Width, r.Height);

            return adjustedRectangle;
        }

        /// <summary>
        /// Paints one item onto a printed page. It mirrors the rectangle for right-to-left, lays
        /// the print document's FormatStyle over the item style, and uses the print colour scheme.
        /// It follows the screen order but never shows hot or pressed states.
        /// </summary>
        internal void PaintElement(Graphics g, GridEXPrintDocument gridEXPrintDocument, LayoutItem element, GridEXFormatStyle fo, Rectangle elementRect)
        {
            elementRect = AdjustElementRectangle(gridEXPrintDocument, elementRect);

            GridEXFormatStyle fo2 = fo.Combine(gridEXPrintDocument.FormatStyle);

            GridColorScheme printColor = gridEXPrintDocument.PrintingColorScheme.ColorScheme;
            // The print scheme's UseFilterRowBackColor is set from cik on every call, before the
            // painter is fetched.
            printColor.UseFilterRowBackColor = cik;

            LayoutItemPainter element2 = printColor.GetCellPainter(element);
            if (element2 != null)
            {
                // Row headers and the new-row and total-row separators drop the item style and use
                // the print document's selected style. Group indents use its group style. Both are
                // still topped with the print FormatStyle, and every other type keeps fo2.
                switch (element.ItemType)
                {
                    case LayoutItemType.RowHeader:
                    case LayoutItemType.NewRowSeparator:
                    case LayoutItemType.TotalRowSeparator:
                        fo2 = gridEXPrintDocument.CalcSelectedFormatStyle(element.Table).Combine(gridEXPrintDocument.FormatStyle);
                        break;
                    case LayoutItemType.GroupIndent:
                        fo2 = gridEXPrintDocument.CalcGroupFormatStyle(element, false).Combine(gridEXPrintDocument.FormatStyle);
                        break;
                    case LayoutItemType.Connector:
                    case LayoutItemType.GroupByBoxConnector:
                        break;
                }
                // TranslateSystemColors changes fo2 in place, and only when the print document
                // asks for it.
                if (ShouldTranslateSystemColors())
                    TranslateSystemColors(fo2);

                bool customDraw = false;

                Font localFont;

                if (RaiseDrawGridAreaEvent(element))
                {
                    localFont = (Font)element2.GetFont(fo2).Clone();
                    DrawGridAreaEventArgs e = new DrawGridAreaEventArgs(g, elementRect, localFont, fo2, element.GetStringFormat(fo2), element, this);

                    e.Painter = element2;
                    OnDrawGridArea(e);

                    if (localFont != null)
                        localFont.Dispose();

                    if (e.Handled)
                        customDraw = true;
                }

                // The background is skipped when the print document turns off cell backgrounds,
                // even if no handler drew the item.
                if (!customDraw && gridEXPrintDocument.PrintCellBackground)
                {
                    element2.PaintBackground(g, element, fo2, elementRect, false, false);
                }

                Rectangle innerRect = element2.GetForegroundRect(elementRect, element, fo2);
                if (!customDraw)
                {
                    // Hot and pressed are passed as false because a printed page has no hover or
                    // pressed state.
                    element2.PaintForeground(g, element, fo2, innerRect, false, false);
                }
                
                element2.PaintAddornments(g, element, fo2, elementRect);
                
                element2.LineStyle = gridEXPrintDocument.PrintingColorScheme.ColorScheme.LineStyle;
                element2.PaintGridlines(g, element, elementRect);
            }
        }

        /// <summary>
        /// False whenever printDocument is null, so system colours are never translated on screen.
        /// </summary>
        private bool ShouldTranslateSystemColors()
        {
            if (printDocument != null && printDocument.TranslateSystemColors)
                return true;

            return false;
        }

        /// <summary>
        /// The style's system colours as paper shows them: a system back colour white, a system fore colour black.
        /// </summary>
        private static void TranslateSystemColors(GridEXFormatStyle style)
        {
            if (style.BackColor.IsSystemColor)
                style.BackColor = Color.White;
            if (style.ForeColor.IsSystemColor)
                style.ForeColor = Color.Black;
        }

        /// <summary>
        /// Decides whether DrawGridArea is raised for an item. Grid-wide areas such as captions,
        /// row headers, group rows and table headers are checked against the clm flags. Column
        /// areas are checked against the column's OwnerDrawnMode and return false when the item has
        /// no column. Types not listed also return false.
        /// </summary>
        private bool RaiseDrawGridAreaEvent(LayoutItem element)
        {
            switch (element.ItemType)
            {
                case LayoutItemType.CardCaption:
                    return (clm & GridEXOwnerDrawnArea.CardCaption) != 0;
                case LayoutItemType.GroupByBoxBackground:
                    return (clm & GridEXOwnerDrawnArea.GroupByBoxBackground) != 0;
                case LayoutItemType.GroupHeaderRow:
                    return (clm & GridEXOwnerDrawnArea.GroupRow) != 0;
                case LayoutItemType.CardCell:
                    if (element.Column != null && (element.Column.OwnerDrawnMode & ColumnOwnerDrawnMode.CardCell) == ColumnOwnerDrawnMode.CardCell)
                        return true;
                    break;
                case LayoutItemType.Cell:
                    if (element.Column != null && (element.Column.OwnerDrawnMode & ColumnOwnerDrawnMode.Cells) == ColumnOwnerDrawnMode.Cells)
                        return true;
                    break;
                case LayoutItemType.CardHeader:
                    if (element.Column != null && (element.Column.OwnerDrawnMode & ColumnOwnerDrawnMode.CardHeader) != 0)
                        return true;
                    break;
                case LayoutItemType.GroupByBoxHeader:
                // Group-by box headers share the ColumnHeader owner-draw flag with ordinary column
                // headers.
                case LayoutItemType.ColumnHeader:
                    if (element.Column != null && (element.Column.OwnerDrawnMode & ColumnOwnerDrawnMode.ColumnHeader) != 0)
                        return true;
                    break;
                case LayoutItemType.GroupTotalCell:
                    if (element.Column != null && (element.Column.OwnerDrawnMode & ColumnOwnerDrawnMode.GroupTotalCell) != 0)
                        return true;
                    break;
                case LayoutItemType.TotalRowCell:
                    if (element.Column != null && (element.Column.OwnerDrawnMode & ColumnOwnerDrawnMode.TotalRowCell) != 0)
                        return true;
                    break;
                case LayoutItemType.FilterRowCell:
                    if (element.Column != null && (element.Column.OwnerDrawnMode & ColumnOwnerDrawnMode.FilterRowCell) != 0)
                        return true;
                    break;
                case LayoutItemType.RowHeader:
                    if ((clm & GridEXOwnerDrawnArea.RowHeaders) != 0)
                        return true;
                    break;
                case LayoutItemType.GroupByBoxInfo:
                    if ((clm & GridEXOwnerDrawnArea.GroupByBoxInfoText) != 0)
                        return true;
                    break;
                case LayoutItemType.GroupByBoxTableHeader:
                    if ((clm & GridEXOwnerDrawnArea.GroupByBoxTableInfo) != 0)
                        return true;
                    break;
                case LayoutItemType.PreviewRow:
                    if ((clm & GridEXOwnerDrawnArea.PreviewRows) != 0)
                        return true;
                    break;
                case LayoutItemType.NewRowSeparator:
                case LayoutItemType.TotalRowSeparator:
                    if ((clm & GridEXOwnerDrawnArea.NewAndTotalRowSeparators) != 0)
                        return true;
                    break;
                case LayoutItemType.TableHeader:
                    if ((clm & GridEXOwnerDrawnArea.TableHeaders) != 0)
                        return true;
                    break;
            }

            return false;
        }

        /// <summary>
        /// The setter does nothing when the value is unchanged. Otherwise it clears IsPressed on
        /// the old item and repaints it, then sets IsPressed on the new one and repaints it.
        /// Setting null only releases the old item.
        /// </summary>
        private LayoutItem MouseDownElement
        {
            get
            {
                return mouseDownElement;
            }
            set
            {
                if (mouseDownElement != value)
                {
                    if (mouseDownElement != null)
                    {
                        mouseDownElement.IsPressed = false;
                        invalidateRow(mouseDownElement);
                    }
                    mouseDownElement = value;
                    if (mouseDownElement != null)
                    {
                        mouseDownElement.IsPressed = true;
                        invalidateRow(mouseDownElement);
                        switch (mouseDownElement.ItemType)
                        {
                            // For a drop-down button, Update forces the pending repaint before
                            // currentEditControl.ButtonPressed runs, so the pressed look is on
                            // screen first.
                            case LayoutItemType.CellDropDownButton:
                                if (currentEditControl != null)
                                {
                                    Update();
                                    currentEditControl.ButtonPressed();
                                }
                                break;
                            // Up and down buttons press the matching button of the edit control's
                            // UpDownControl, when it has one.
                            case LayoutItemType.CellDownButton:
                            case LayoutItemType.CellUpButton:
                                if (currentEditControl != null)
                                {
                                    EditControls.UpDownBase udb = currentEditControl.UpDownControl;
                                    if (udb != null)
                                    {
                                        if (mouseDownElement.ItemType == LayoutItemType.CellDownButton)
                                            udb.ButtonDownPressed();
                                        else
                                            udb.ButtonUpPressed();
                                    }
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inverts the pressed header's area, limited to the client rectangle, in black. The
        /// rectangle is converted to screen coordinates because
        /// ControlPaint.FillReversibleRectangle works in screen space, and drawing the same
        /// rectangle again reverses the fill.
        /// </summary>
        private void PaintDropTargetIndicatorRect(Graphics g)
        {
            if (pressedHeader == null)
                return;

            if (false) {
                this.pressedHeader.IsPressed = true;
                invalidateRow(pressedHeader);
                Update();
                return;
            }

            Rectangle rect = CalcBounds(pressedHeader.Bounds, pressedHeader.ExtendsOverColumns);
            rect = Rectangle.Intersect(rect, ClientRectangle);

            rect.Location = PointToScreen(rect.Location);
            ControlPaint.FillReversibleRectangle(rect, Color.Black);
        }

        private void PaintRowSelectIndicator(Graphics graphics, LayoutRow element)
        {
            // Draws nothing unless currentRow is set and focus is within the control. Without a Graphics,
            // one is created here and disposed at the end. This step is skipped while disposing.
            if (currentRow == null || !ContainsFocus)
                return;

            bool ourGraphics = false;

            if (graphics == null)
            {
                if (IsDisposed || Disposing)
                    return;

                ourGraphics = true;
                graphics = CreateGraphics();
            }

            Rectangle rect;

            // The whole-row rectangle is drawn for EntireRow mode, when currentColumn is null, when selectedItems
            // holds more than one item, or for group header rows. A cell rectangle is then added
            // when currentColumn has an element in this row, so both can appear.
            if (this.cellSelectionMode == CellSelectionMode.EntireRow || this.currentColumn == null || selectedItems.Count > 1 || element.rowType == LayoutRowType.GroupHeaderRow)
            {
                // The row bounds are mapped with FilterRowCount == 0 as the second argument to
                // CalcBounds, unlike the cell rectangle below.
                rect = CalcBounds(element.Bounds, FilterRowCount == 0);
                if (rect.Width > 0 && rect.Height > 0)
                {
                    // The rectangle is clamped to the client area. With a client 400 wide, a row
                    // at X -30 with width 500 becomes X 0 with width 470, then is cut to width
                    // 400.
                    if (rect.Left < ClientRectangle.Left)
                    {
                        rect.Width = rect.Right - ClientRectangle.Left;
                        rect.X = ClientRectangle.Left;
                    }
                    if (rect.Right > ClientRectangle.Right)
                        rect.Width = ClientRectangle.Right - rect.X;

                    // The height loses a pixel for Both, Horizontal and RowOutline gridlines, and
                    // the width for None, Horizontal and RowOutline. So Both trims only the height
                    // and Vertical trims nothing.
                    if (element.Table.GetGridLines() == GridLines.Both ||
                        element.Table.GetGridLines() == GridLines.Horizontal ||
                        element.Table.GetGridLines() == GridLines.RowOutline)
                        rect.Height = rect.Height - 1;

                    if (element.Table.GetGridLines() == GridLines.None ||
                        element.Table.GetGridLines() == GridLines.Horizontal ||
                        element.Table.GetGridLines() == GridLines.RowOutline)
                        rect.Width = rect.Width - 1;

                    PaintFocusRect(graphics, rect, ckz, false);
                }
            }

            if (currentColumn != null)
            {
                LayoutItem columnElement = element.GetColumnElement(currentColumn);

                if (columnElement != null)
                {
                    rect = CalcBounds(columnElement.Bounds, columnElement.ExtendsOverColumns);

                    // The cell rectangle is narrowed by one pixel when the cell has no right
                    // gridline, and shortened by one when its top line is not painted.
                    if (columnElement.NoRightGridLine())
                    {
                        rect.Width -= 1;
                    }
                    if (columnElement.DontPaintTopLine())
                        rect.Height = rect.Height - 1;
                    FocusStyle fs = ckz;
                    PaintFocusRect(graphics, rect, fs, true);
                }
            }

            if (ourGraphics)
            {
                graphics.Dispose();
                graphics = null;
            }
        }

        private void PaintFocusRect(Graphics g, Rectangle rect, FocusStyle focusStyle, bool onCell)
        {
            // Dotted draws a 50% black and white hatch. Solid uses the hot-element border color
            // under Office2003 and selectedFormatStyle.BackColor otherwise. Any other style draws nothing.
            if (focusStyle == FocusStyle.Dotted)
            {
                Color c = Color.Black;
                Color bc = Color.White;
                Brush b = new HatchBrush(HatchStyle.Percent50, c, bc);

                System.Drawing.Pen pen = new System.Drawing.Pen(b);

                Graphics g1 = g;

                GridUtilities.DrawStyledRect(g1, pen, rect);

                pen.Dispose();
                b.Dispose();
            }
            else if (focusStyle == Janus.Windows.GridEX.FocusStyle.Solid)
            {
                System.Drawing.Pen pen;

                if (this.VisualStyle == VisualStyle.Office2003)
                    pen = new System.Drawing.Pen(this.axc.VisualStyleManager.GetVisualStyleInfo().VSM.GetColor(GridColors.HotElementBorder));
                else
                    pen = new System.Drawing.Pen(selectedFormatStyle.BackColor);
                Graphics g1 = g;

                GridUtilities.DrawStyledRect(g1, pen, rect);

                pen.Dispose();
                pen = null;
            }
        }

        private void PaintRowSelectIndicator(Graphics graphics, LayoutItem element)
        {
            // Same as the row overload, without the currentRow check or the gridline trimming.
            if (!ContainsFocus)
                return;

            bool ourGraphics = false;

            if (graphics == null)
            {
                if (IsDisposed || Disposing)
                    return;

                ourGraphics = true;
                graphics = CreateGraphics();
            }

            // The item bounds are always mapped with true and clamped to the client area the same
            // way as in the row overload.
            Rectangle rect = CalcBounds(element.Bounds, true);

            if (rect.Left < ClientRectangle.Left)
            {
                rect.Width = rect.Right - ClientRectangle.Left;
                rect.X = ClientRectangle.Left;
            }
            if (rect.Right > ClientRectangle.Right)
                rect.Width = ClientRectangle.Right - rect.X;

            PaintFocusRect(graphics, rect, ckz, true);

            if (ourGraphics)
            {
                graphics.Dispose();
                graphics = null;
            }
        }

        /// <exclude/>
        protected internal override void OnScrollBarScroll(int scrollCode)
        {
            // The scroll code is read as a ScrollEventType, and codes not listed are ignored here.
            // In TableView, large steps call ScrollToRow with the vertical bar's value, small
            // decrements set FirstRow, and small increments do so only when ckt is set. In other
            // views, large decrements set FirstRow, large increments only with ckt, and small
            // steps bring the horizontal bar's value into view and repaint at once.
            if (view == View.TableView)
            {
                switch ((System.Windows.Forms.ScrollEventType)scrollCode)
                {
                    case ScrollEventType.LargeDecrement:
                        ScrollToRow(vScrollBar.Value);
                        break;
                    case ScrollEventType.LargeIncrement:
                        ScrollToRow(vScrollBar.Value);
                        break;
                    case ScrollEventType.SmallIncrement:
                        if (ckt)
                            FirstRow = vScrollBar.Value;
                        break;
                    case ScrollEventType.SmallDecrement:
                        FirstRow = vScrollBar.Value;
                        break;
                }
            }
            else
            {
                switch ((System.Windows.Forms.ScrollEventType)scrollCode)
                {
                    case ScrollEventType.LargeDecrement:
                        FirstRow = vScrollBar.Value;
                        break;
                    case ScrollEventType.LargeIncrement:
                        if (ckt)
                        {
                            FirstRow = vScrollBar.Value;
                        }
                        break;
                    case ScrollEventType.SmallDecrement:
                    case ScrollEventType.SmallIncrement:
                        EnsureVisible(hScrollBar.Value);
                        Update();
                        break;
                }
            }
        }

        /// <summary>
        /// Raises ColumnHeaderClick for any non-null column. Group and sort changes follow only
        /// when cjn is set and UpdateData succeeds, so a pending edit that fails to save stops the
        /// sort.
        /// </summary>
        private void CellHeaderClick(GridEXColumn column)
        {
            if (column != null)
            {
                OnColumnHeaderClick(new ColumnActionEventArgs(column));

                if (cjn)
                {
                    if (!UpdateData())
                        return;

                    // The modifier keys are read at the moment of the call from ModifierKeys, not
                    // from the mouse event.
                    bool shiftKey = (ModifierKeys & Keys.Shift) != 0;
                    bool controlKey = (ModifierKeys & Keys.Control) != 0;

                    bool cellRemoved = false;

                    // Every table in tables that groups by this column has that group's sort order
                    // flipped, unless a GroupsChanging handler cancels it. A match also sets
                    // cellRemoved, which stops a new sort key being added below.
                    foreach (GridEXTable t in this.tables)
                    {
                        GridEXGroup gridEXGroup = t.GetGroupByColumn(column);
                        if (gridEXGroup != null)
                        {
                            cellRemoved = true;

                            GroupsChangingEventArgs ev = new GroupsChangingEventArgs(gridEXGroup, column.Table, GroupChangeAction.SortOrderChange, gridEXGroup.Index);
                            OnGroupsChanging(ev);
                            if (!ev.Cancel)
                            {
                                if (gridEXGroup.SortOrder == SortOrder.Ascending)
                                    gridEXGroup.SortOrder = SortOrder.Descending;
                                else
                                    gridEXGroup.SortOrder = SortOrder.Ascending;

                                OnGroupsChanged(new GroupsChangedEventArgs(gridEXGroup.Table));
                            }
                        }
                    }
                    // Only the first sort key on this column is handled when the column allows
                    // sorting. Ctrl removes it, Shift flips its order in place, and a plain click
                    // replaces all keys with this column in the opposite order. For keys [A
                    // ascending], a plain click on A leaves [A descending]. The loop stops right
                    // after the change.
                    foreach (GridEXSortKey sortKey in column.Table.SortKeys)
                    {
                        if (sortKey.Column == column && column.AllowSort)
                        {
                            cellRemoved = true;
                            if (controlKey)
                            {
                                column.Table.SortKeys.Remove(sortKey);
                            } else if (shiftKey)
                            {
                                if (sortKey.SortOrder == SortOrder.Ascending)
                                    sortKey.SortOrder = SortOrder.Descending;
                                else
                                    sortKey.SortOrder = SortOrder.Ascending;
                            }
                            else
                            {
                                column.Table.SortKeys.Clear();
                                if (sortKey.SortOrder == SortOrder.Ascending)
                                    column.Table.SortKeys.Add(new GridEXSortKey(column, SortOrder.Descending));
                                else
                                    column.Table.SortKeys.Add(new GridEXSortKey(column, SortOrder.Ascending));
                            }
                            OnSortKeysChanged(EventArgs.Empty);
                            break;
                        }
                    }
                    // A column that is neither grouped nor sorted gets a new key with the default
                    // order. Shift keeps the existing keys, so shift-clicking B with [A] gives [A,
                    // B], while a plain click gives [B]. Ctrl-clicking an unsorted column changes
                    // nothing.
                    if (!cellRemoved && !controlKey && column.AllowSort)
                    {
                        if (!shiftKey)
                        {
                            column.Table.SortKeys.Clear();
                        }
                        column.Table.SortKeys.Add(new GridEXSortKey(column));
                        OnSortKeysChanged(EventArgs.Empty);
                    }
                }

            }
        }

        /// <summary>
        /// Raises GroupByBoxHeaderClick, then, when cjn is set, flips the group's sort order unless
        /// a GroupsChanging handler cancels. GroupsChanged is raised only after a flip.
        /// </summary>
        private void GroupByBoxCellButtonClick(GridEXGroup gEXGroup)
        {
            if (gEXGroup != null)
            {
                OnGroupByBoxHeaderClick(new GroupActionEventArgs(gEXGroup));

                if (cjn)
                {
                    GroupsChangingEventArgs ev = new GroupsChangingEventArgs(gEXGroup, gEXGroup.Table, GroupChangeAction.SortOrderChange, gEXGroup.Index);
                    OnGroupsChanging(ev);
                    if (!ev.Cancel)
                    {
                        if (gEXGroup.SortOrder == SortOrder.Ascending)
                            gEXGroup.SortOrder = SortOrder.Descending;
                        else
                            gEXGroup.SortOrder = SortOrder.Ascending;

                        OnGroupsChanged(new GroupsChangedEventArgs(gEXGroup.Table));
                    }
                }
            }

        }

        /// <summary>
        /// Expects MouseDownElement to be set, since its bounds are read without a null check. A
        /// click counts only when the release point is still inside the pressed item's mapped
        /// bounds and the item is enabled.
        /// </summary>
        private void RaiseButtonClickEvents(MouseEventArgs e)
        {
            if (CalcBounds(MouseDownElement.Bounds, MouseDownElement.ExtendsOverColumns).Contains(e.X, e.Y)
                 && MouseDownElement.IsEnabled)
            {
                MouseDownElement.IsPressed = false;
                mouseDownElement.IsHot = false;
                EditControlClicked(new LayoutItemHit(MouseDownElement));
                if (mouseDownElement.ItemType == LayoutItemType.CellDownButton
                    || mouseDownElement.ItemType == LayoutItemType.CellUpButton)
                {
                    // Spin buttons also stop their auto-repeat when the click completes.
                    if (currentEditControl != null && currentEditControl.UpDownControl != null)
                    {
                        currentEditControl.UpDownControl.StopRepeat();
                    }
                }
                invalidateRow(MouseDownElement);
            }
            // The pressed item is always cleared, whether or not a click counted. The setter then
            // un-presses and repaints it.
            this.MouseDownElement = null;
        }

        #endregion

        /// <exclude/>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // All mouse-up handling is delegated to ProcessMouseUp.
            this.ProcessMouseUp(e);
        }

    }
}
