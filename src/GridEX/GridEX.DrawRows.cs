/*
 * Paints the rows of the grid. DrawColumnHeaders walks the header rows and then the visible rows
 * in paint order, and DrawRecords sends each row by its rowType to a painter for data, new, empty,
 * filter, group header, group total, total, group-by box or column header rows. Each painter
 * builds a cell's GridEXFormatStyle by chained Combine calls: a base style from a Create or Get
 * method, then row, column, cell and error layers, and last a selection layer from
 * GetSelectedStyle. The result goes to PaintElement. The painters test the row's band and then
 * each item against clipRectangle before doing any style work. Most painters draw row-selector
 * items in a second pass after the other items. DoRowValidation, DoCellValidation and the two
 * DataError overloads copy error text from an IDataErrorInfo or DataRow source onto the record and
 * its cells, and set the cell's error image.
 */
using Janus.Windows.Common;
using Janus.Windows.GridEX.Internal;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;

namespace Janus.Windows.GridEX

{
    /// <summary>
    /// Represents a GridEX User Control.
    /// </summary>
    public partial class GridEX
    {
        #region Drawing functions

        /// <summary>
        /// Layers: alternating style, newRowFormatStyle, then the table's NewRowFormatStyle if set. Each
        /// intermediate is released once it has been combined into the next. The caller must
        /// release the returned style.
        /// </summary>
        private GridEXFormatStyle GetCurrentNewRecordStyle(GridEXTable table)
        {

            // The base uses index 0, so every new row shown at the top gets the same alternating
            // slot, whatever its position among the rows.
            GridEXFormatStyle defStyle = this.CreateAlternatingRowFormatStyle(table, 0);
            GridEXFormatStyle style2 = defStyle.Combine(this.newRowFormatStyle);
            if (table != null && table.NewRowFormatStyle != null)
            {
                // style3 is combined from style2 before style2 is released, and then style3 takes
                // its place as the running result.
                GridEXFormatStyle style3 = style2.Combine(table.NewRowFormatStyle);
                style2.Release();
                style2 = style3;
            }
            // defStyle is released only after every combine that reads from it has run.
            defStyle.Release();
            return style2;
        }

        /// <summary>
        /// The group header, group total and group-by box styles are built from the same appearance
        /// inputs. Only the source each one starts from differs: groupRowFormatStyle, groupTotalRowFormatStyle or groupByBoxFormatStyle.
        /// </summary>
        private GridEXFormatStyle GetGroupHeaderStyle(GridEXTable table)
        {
            GridEXFormatStyle style2 = null;
            // The style is resolved from groupRowFormatStyle with four inputs: the default alpha
            // level, the group-by box appearance, the border appearance and cky. The two methods
            // below pass the same four inputs.
            style2 = this.groupRowFormatStyle.CalcRestoredStyleEvent(this.defaultAlphaLevel,
                            this.GetGroupByBoxAppearance(), this.GetGroupByBoxBorderAppearance(),
                            this.cky);

            return style2;
        }
        /// <summary>
        /// Resolves groupTotalRowFormatStyle with the same group-by box appearance inputs as the
        /// group header style. Only the source style differs.
        /// </summary>
        private GridEXFormatStyle GetGroupTotalStyle()
        {
            GridEXFormatStyle style2 = null;
            style2 = this.groupTotalRowFormatStyle.CalcRestoredStyleEvent(this.defaultAlphaLevel,
                            this.GetGroupByBoxAppearance(), this.GetGroupByBoxBorderAppearance(),
                            this.cky);

            return style2;
        }
        /// <summary>
        /// DrawAllLayoutItems calls Release on the style this returns once it has painted every
        /// card and filled the cjp rectangles.
        /// </summary>
        internal GridEXFormatStyle GetGroupByBoxStyle()
        {
            GridEXFormatStyle style2 = null;
            style2 = this.groupByBoxFormatStyle.CalcRestoredStyleEvent(this.defaultAlphaLevel,
                            this.GetGroupByBoxAppearance(), this.GetGroupByBoxBorderAppearance(),
                            this.cky);
            return style2;
        }
        /// <summary>
        /// Alternating style of rootTable for rowIndex, layered with alternatingRowFormatStyle. The caller must release the
        /// result.
        /// </summary>
        internal GridEXFormatStyle GetRowStyle(int rowIndex)
        {
            GridEXFormatStyle style = this.CreateAlternatingRowFormatStyle(this.rootTable, rowIndex);
            GridEXFormatStyle style2 = style.Combine(this.alternatingRowFormatStyle);
            // The alternating base is released once it has been combined, so the caller holds only
            // the combined style.
            style.Release();
            return style2;
        }

        /// <summary>
        /// Draws the card-view items with the group-by box style. Then the currentColumn cell of the card
        /// whose row index equals Row is drawn a second time on its own, so it sits on top of its
        /// card.
        /// </summary>
        private void DrawAllLayoutItems(Graphics gfx)
        {
            // One group-by box style is fetched before the loop. Every card and every redrawn cell
            // shares it, and it is released at the end of the method.
            GridEXFormatStyle style = GetGroupByBoxStyle();
            if (this.cards != null)
            {
                foreach (LayoutCard jnsch in this.cards)
                {
                    this.PaintHeaderElement(gfx, jnsch, style);
                    // When currentColumn is null, no cell is redrawn. Otherwise only the card
                    // whose GetRowIndex equals Row gets the extra pass.
                    if (this.currentColumn != null && jnsch.GetRowIndex() == this.Row)
                    {
                        foreach (LayoutItem jnsck in jnsch.Items)
                        {
                            // Only CardCell items bound to currentColumn match. The break stops
                            // after the first match, so a column placed twice in one card is
                            // redrawn once.
                            if (jnsck.ItemType == LayoutItemType.CardCell
                                && jnsck.Column == this.currentColumn)
                            {
                                this.PaintElement(gfx, jnsck, style);
                                break;
                            }
                        }
                    }
                }
            }


            // In SingleCard view the rectangles in cjp are not filled at all.
            if (this.view != View.SingleCard)
            {
                // The fill colour is the Gridline colour of the current visual style. Each
                // rectangle in cjp is mapped through CalcBounds with false before it is filled,
                // and the brush is disposed after the loop.
                Brush brush = new SolidBrush(this.axc.VisualStyleManager.GetVisualStyleInfo().VSM.GetColor(GridColors.Gridline));
                foreach (Rectangle rectangle in this.cjp)
                {
                    gfx.FillRectangle(brush, this.CalcBounds(
                        rectangle, false));
                }
                brush.Dispose();
            }
            // The style is released only after both the card pass and the cjp fill have used it.
            style.Release();
            style = null;

        }


        /// <summary>
        /// Order matters: stacked headers first, then the rows in headerRows, then the rows in visibleRows. Later
        /// rows paint over earlier ones where they overlap.
        /// </summary>
        private void DrawColumnHeaders(Graphics gfx)
        {
            this.DrawStackedColumnHeaders(gfx, false);
            if (this.headerRows != null)
            {
                foreach (LayoutRow jncsj in this.headerRows)
                {
                    // Each header row goes through the same DrawRecords dispatch as data rows. A
                    // ColumnHeader row reaches DrawRowColumnHeader and a GroupByBox row reaches
                    // PaintGroupByBox.
                    this.DrawRecords(gfx, jncsj);
                }
            }
            if (this.visibleRows != null)
            {
                // An index loop is used here instead of foreach, because a space row needs the row
                // that follows it.
                for (int i = 0; i < this.visibleRows.Count; i++)
                {
                    LayoutRow jncsj2 = this.visibleRows.GetRow(i);
                    if (jncsj2.rowType == LayoutRowType.Space)
                    {
                        // A space row is drawn with the row that follows it. The last row in visibleRows
                        // gets null.
                        if (i < (this.visibleRows.Count - 1))
                        {
                            this.DrawColumnHeaderSpace(gfx, jncsj2, this.visibleRows.GetRow(i + 1));
                        }
                        else
                        {
                            this.DrawColumnHeaderSpace(gfx, jncsj2, null);
                        }
                    }
                    else
                    {
                        // Every non-space visible row, whether data, group, filter or total, goes
                        // through DrawRecords, which picks the painter.
                        this.DrawRecords(gfx, jncsj2);
                    }
                }
            }

            // Empty
            if (this.RowCount == 0 && this.rootTable != null &&
                builtInTexts[GridEXBuiltInText.EmptyGridInfo].Length > 0)
            {
                // The empty-grid message is drawn only with no rows, a rootTable and a non-empty
                // EmptyGridInfo text. It also needs headerRows, because the drawing sits inside
                // that branch.
                int y = 0;
                if (this.headerRows != null)
                {
                    LayoutRow iRow = this.headerRows.GetRow(this.headerRows.Count - 1);
                    // The text starts one pixel below the last header row. Example: a last header
                    // row at Y 20 with Height 24 gives y 45.
                    y = ((iRow.Bounds.Y + iRow.Height) + 1);

                    // Only Y changes; the client X and width are kept, so the message is centred
                    // across the full client width.
                    Rectangle textRectangle = this.ClientRectangle;
                    textRectangle.Y = y;

                    StringFormat stringFormat = new StringFormat();
                    // HotkeyPrefix None makes an ampersand in the text print as itself instead of
                    // marking a hotkey.
                    stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
                    stringFormat.Alignment = StringAlignment.Center;
                    // The font and foreground brush come from the rootTable alternating style for
                    // index 0, the same base as the first data row. This style is released right
                    // after drawing.
                    GridEXFormatStyle groupHeaderStyle = this.CreateAlternatingRowFormatStyle(this.rootTable, 0);


                    gfx.DrawString(builtInTexts[GridEXBuiltInText.EmptyGridInfo],
                        groupHeaderStyle.GetFont(Font),
                        groupHeaderStyle.GetForeBrush(),
                        textRectangle, stringFormat);

                    groupHeaderStyle.Release();
                }
            }
        }

        /// <summary>
        /// The hint is skipped on the currentRow row and when the table has no text. It starts at the
        /// first editable Text or ImageAndText cell in layout order and runs to one pixel short of
        /// the row's right edge, across any following cells. Example: cell Left 120 and row Right
        /// 500 give a width of 379. If no such cell exists, nothing is drawn.
        /// </summary>
        private void DrawNewRowInfoText(Graphics gfx, LayoutRow layoutRow)
        {
            // currentRow is compared by reference, so the hint disappears while the new row is the
            // current one. A null NewRowInfoText is tested before Length, so a null text and an
            // empty text both skip drawing.
            if ((layoutRow.GridEXRow != this.currentRow) && (layoutRow.Table.NewRowInfoText != null) && (layoutRow.Table.NewRowInfoText.Length > 0))
            {
                LayoutItem jnsckLoc = null;
                // Items are scanned in layout order and the first match wins. Columns set to
                // NoEdit, and any column type other than Text or ImageAndText, are passed over.
                foreach (LayoutItem jncsk in layoutRow.Items)
                {
                    if ((jncsk.ItemType == LayoutItemType.Cell) && (jncsk.Column.EditType != EditType.NoEdit))
                    {
                        if ((jncsk.Column.ColumnType == ColumnType.Text) ||
                            (jncsk.Column.ColumnType == ColumnType.ImageAndText))
                        {
                            jnsckLoc = jncsk;
                            break;
                        }
                    }
                }
                if (jnsckLoc != null)
                {
                    Rectangle clientBounds = jnsckLoc.Bounds;
                    Rectangle rectangle2 = layoutRow.Bounds;
                    clientBounds.Width = rectangle2.Right - clientBounds.Left - 1;
                    // CalcBounds turns the widened layout rectangle into the drawn rectangle.
                    // ExtendsOverColumns is passed just as the cell painters pass it.
                    clientBounds = this.CalcBounds(clientBounds, jnsckLoc.ExtendsOverColumns);

                    // Only the StringFormat created here is disposed; the brush is obtained from
                    // PaintResources.
                    Brush textBrush = PaintResources.GetInfoTextBrush();
                    // NoWrap with EllipsisCharacter keeps the hint on one line and cuts it with an
                    // ellipsis when it is wider than the rectangle. LineAlignment Center centres
                    // it vertically in the cell height.
                    StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
                    format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
                    format.Alignment = StringAlignment.Near;
                    format.Trimming = StringTrimming.EllipsisCharacter;
                    format.LineAlignment = StringAlignment.Center;
                    gfx.DrawString(layoutRow.Table.NewRowInfoText, Font, textBrush, clientBounds, format);
                    format.Dispose();
                }
            }
        }

        /// <summary>
        /// Same placement as the new-row hint, using the first editable Text or ImageAndText filter
        /// cell. It is only drawn when the row exists, is not currentRow, cjy is set and clk is non-empty.
        /// </summary>
        private void DrawFilterRowText(Graphics gfx, LayoutRow layoutRow)
        {
            // A null GridEXRow stops the test before currentRow is compared. The text drawn is
            // clk, not a table property.
            if ((layoutRow.GridEXRow != null) && (layoutRow.GridEXRow != this.currentRow) && this.cjy && (this.clk.Length > 0))
            {
                LayoutItem jnsckLoc = null;
                foreach (LayoutItem jnsck in layoutRow.Items)
                {
                    // FilterRowCell items are searched instead of Cell items. The editability
                    // test, the type test and the width rule match DrawNewRowInfoText.
                    if ((jnsck.ItemType == LayoutItemType.FilterRowCell) && (jnsck.Column.EditType != EditType.NoEdit))
                    {
                        if ((jnsck.Column.ColumnType == ColumnType.Text) ||
                            (jnsck.Column.ColumnType == ColumnType.ImageAndText))
                        {
                            jnsckLoc = jnsck;
                            break;
                        }
                    }
                }
                if (jnsckLoc != null)
                {
                    Rectangle clientBounds = jnsckLoc.Bounds;
                    Rectangle rectangle2 = layoutRow.Bounds;
                    // Example: a filter cell with Left 40 in a row whose Right is 300 gets width
                    // 259 before CalcBounds.
                    clientBounds.Width = rectangle2.Right - clientBounds.Left - 1;
                    clientBounds = this.CalcBounds(clientBounds, jnsckLoc.ExtendsOverColumns);

                    Brush textBrush = PaintResources.GetInfoTextBrush();
                    StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
                    format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
                    format.Alignment = StringAlignment.Near;
                    format.Trimming = StringTrimming.EllipsisCharacter;
                    format.LineAlignment = StringAlignment.Center;
                  
                    // The control's Font is used, not a style font, so neither hint follows row or
                    // cell styling.
                    gfx.DrawString(this.clk, Font, textBrush, clientBounds, format);
                    format.Dispose();
                }
            }
        }

        /// <summary>
        /// Dispatches one layout row by rowType to its painter. A new record may be validated
        /// first, and the current record gets its selection indicator drawn last.
        /// </summary>
        private void DrawRecords(Graphics gfx, LayoutRow layoutRow)
        {
            // A null layout row or an invisible record ends the call. A layout row with no
            // GridEXRow still goes on to the dispatch.
            if ((layoutRow == null) || ((layoutRow.GridEXRow != null) && !layoutRow.GridEXRow.IsVisible))
            {
                return;
            }

            // This pre-pass runs only for NewRecord rows while cpi is set. Data rows are checked
            // later inside DrawRecord, for each painted item.
            if ((layoutRow.GridEXRow != null) && (layoutRow.GridEXRow.RowType == RowType.NewRecord) && this.cpi)
            {
                if (layoutRow.GridEXRow.DataRow != null)
                {
                    // Clearing _errorCheckCompleted makes DoRowValidation read the error again
                    // from the data source instead of keeping the stored message.
                    layoutRow.GridEXRow._errorCheckCompleted = false;

                    this.DoRowValidation(layoutRow.GridEXRow);
                    // Per-cell checks run only for IDataErrorInfo or DataRow sources, the two
                    // kinds DoCellValidation can handle.
                    if (layoutRow.GridEXRow.DataRow is IDataErrorInfo || layoutRow.GridEXRow.DataRow is DataRow)
                    {
                        foreach (GridEXCell layoutCell in layoutRow.GridEXRow.Cells)
                        {
                            this.DoCellValidation(layoutCell);
                        }
                    }
                }
                else
                {
                    // With no data row yet, the record and every cell lose their error message,
                    // and any cell still flagged HasError also loses its error image.
                    layoutRow.GridEXRow.SetErrorMessage(String.Empty);
                    foreach (GridEXCell cell in layoutRow.GridEXRow.Cells)
                    {
                        cell.SetErrorMessage(String.Empty);
                        if (cell.HasError())
                        {
                            cell.Image = null;
                            cell.SetHasError(false);
                        }
                    }
                }
            }

            // Row types with no case here, Space among them, paint nothing through this method.
            switch (layoutRow.rowType)
            {
                case LayoutRowType.GroupByBox:
                    this.PaintGroupByBox(gfx, layoutRow);
                    break;

                case LayoutRowType.ColumnHeader:
                    this.DrawRowColumnHeader(gfx, layoutRow);
                    break;

                case LayoutRowType.GroupTotalRow:
                    this.DrawRecordGroupTotalRow(gfx, layoutRow);
                    break;
                // NewRow, EmptyRow and DataRow all reach DrawRecord, which reads rowType itself to
                // choose the base style.
                case LayoutRowType.NewRow:
                    this.DrawRecord(gfx, layoutRow);
                    break;

                case LayoutRowType.EmptyRow:
                case LayoutRowType.DataRow:
                    this.DrawRecord(gfx, layoutRow);
                    break;

                case LayoutRowType.FilterRow:
                    this.DrawRowFilterRow(gfx, layoutRow);
                    break;

                case LayoutRowType.GroupHeaderRow:
                    this.DrawRecordGroupHeader(gfx, layoutRow);
                    break;

                case LayoutRowType.TotalRow:
                    this.DrawRecordTotalRow(gfx, layoutRow);
                    break;
            }

            // The border goes on after the cells so it is painted over them. It is only drawn for
            // the record held in currentRow.
            if (layoutRow.GridEXRow == this.currentRow)
            {
                this.PaintRowSelectIndicator(gfx, layoutRow);
            }

        }

        /// <summary>
        /// Each item of the space row is drawn with a new empty style, so no theme or table styling
        /// applies to it. Nothing is drawn unless the row's band meets clipRectangle.
        /// </summary>
        private void DrawColumnHeaderSpace(Graphics gfx, LayoutRow iRow, LayoutRow ijnsck)
        {
            // The test band spans the full client width at the row's Y, so only the row's vertical
            // position decides whether it is drawn.
            Rectangle rectangle = new Rectangle(this.ClientRectangle.X, iRow.Bounds.Y, this.ClientRectangle.Width,
                                                iRow.Height);
            if (!Rectangle.Intersect(this.clipRectangle, rectangle).IsEmpty)
            {
                // A new GridEXFormatStyle is created on each call and shared by every item of the
                // space row.
                GridEXFormatStyle emptySpaceStyle = new GridEXFormatStyle();
                foreach (LayoutItem jnsck in iRow.Items)
                {
                    this.PaintElement(gfx, jnsck, emptySpaceStyle);
                }
            }
        }

        /// <summary>
        /// Draws the grand total row. Layers: GetTotalStyle, Record.RowStyle, column CellStyle,
        /// cell FormatStyle, then selection. Only EmptyCell and TotalRowCell items take the
        /// selection layer. In the currentRow row the currentColumn column is left unselected.
        /// </summary>
        private void DrawRecordTotalRow(Graphics gfx, LayoutRow layoutRow)
        {
            // The row's full-width band is tested first, so rows outside the invalid area cost no
            // style work.
            Rectangle rectangle = new Rectangle(ClientRectangle.X, layoutRow.Bounds.Y, ClientRectangle.Width,
                                                layoutRow.Height);
            if (!Rectangle.Intersect(this.clipRectangle, rectangle).IsEmpty)
            {
                // The total-row base is combined with the record's RowStyle once per row. That
                // shared style is released at the end, together with defStyle.
                GridEXFormatStyle defStyle = this.CreateTotalRowFormatStyle(layoutRow.Table);
                // Common part of the format style.
                GridEXFormatStyle loRowStyle = defStyle.Combine(layoutRow.GridEXRow.RowStyle);

                // Selected related part of the format style.
                GridEXFormatStyle selStyle = null;
                // In EntireRow mode any selected total row takes the selection layer. In other
                // modes it needs more than one selected item or no current column. Example: one
                // selected item with currentColumn set leaves selStyle null.
                if (layoutRow.GridEXRow.Selected)
                {
                    if (this.cellSelectionMode == CellSelectionMode.EntireRow)
                    {
                        selStyle = this.GetSelectedStyle();
                    }
                    else
                    {
                        if ((this.selectedItems.Count > 1) || (this.currentColumn == null))
                        {
                            selStyle = this.GetSelectedStyle();
                        }
                    }
                }
                else
                {
                    selStyle = null;
                }

                foreach (LayoutItem jnsck in layoutRow.Items)
                {
                    // The first pass paints every item except the row selectors, which are painted
                    // afterwards in their own pass.
                    if (!this.IsRowSelector(jnsck))
                    {
                        // Each item is clipped again on its own mapped bounds, so off-screen cells
                        // skip style building.
                        Rectangle rectangle2 = this.CalcBounds(jnsck.Bounds,
                                                                          jnsck.ExtendsOverColumns);
                        if (!Rectangle.Intersect(this.clipRectangle, rectangle2).IsEmpty)
                        {
                            // iStyle1 starts as an alias of the shared row style and becomes a new
                            // object only when the column has a CellStyle. The release block below
                            // relies on that reference test so it never releases loRowStyle.
                            GridEXFormatStyle iStyle1 = loRowStyle;
                            GridEXFormatStyle style4;
                            // Column part of the format style
                            if (jnsck.Column != null)
                            {
                                // Apply the Column Style if any.
                                if (jnsck.Column.CellStyle != null)
                                    iStyle1 = loRowStyle.Combine(jnsck.Column.CellStyle);
                                // Cells is indexed by the column's Index, so each layout item
                                // reads the cell of its own column in this record.
                                style4 = iStyle1.Combine(layoutRow.GridEXRow.Cells[jnsck.Column.Index].FormatStyle);
                            }
                            else
                            {
                                style4 = iStyle1;
                            }

                            GridEXFormatStyle style = null;
                            // In a selected row only EmptyCell and TotalRowCell items take the
                            // selection layer. Other item types keep style4.
                            if ((layoutRow.GridEXRow.Selected) &&
                                ((jnsck.ItemType == LayoutItemType.EmptyCell) || (jnsck.ItemType == LayoutItemType.TotalRowCell)))
                            {
                                if (layoutRow.GridEXRow == this.currentRow)
                                {
                                    // In the current row the currentColumn cell stays unselected.
                                    // With no currentColumn, every matching cell takes selStyle.
                                    if ((this.currentColumn == null) || (jnsck.Column != this.currentColumn))
                                    {
                                        style = style4.Combine(selStyle);
                                    }
                                    else
                                    {
                                        style = style4;
                                    }
                                }
                                else
                                {
                                    style = style4.Combine(selStyle);
                                }
                            }
                            else
                            {
                                style = style4;
                            }
                            this.PaintElement(gfx, jnsck, style);


                            // Intermediates are released only for column items that are not
                            // PreviewRow. Each is released only when it is a new object rather
                            // than an alias of the layer below it.
                            if (jnsck.Column != null && (jnsck.ItemType != LayoutItemType.PreviewRow))
                            {
                                if (style != style4)
                                {
                                    style.Release();
                                }
                                if (style4 != iStyle1)
                                {
                                    style4.Release();
                                }
                                if (iStyle1 != loRowStyle)
                                {
                                    iStyle1.Release();
                                }

                            }
                        }
                    }
                }
                // The selector pass runs only when the row header has a width. It skips the column
                // CellStyle layer used in the first pass.
                if (this.GetRowHeaderWidth() != 0)
                {
                    foreach (LayoutItem jnsck in layoutRow.Items)
                    {
                        if (this.IsRowSelector(jnsck))
                        {
                            Rectangle rectangle3 = this.CalcBounds(jnsck.Bounds,
                                                                              jnsck.ExtendsOverColumns);
                            if (!Rectangle.Intersect(this.clipRectangle, rectangle3).IsEmpty)
                            {
                                GridEXFormatStyle style7;
                                if (jnsck.Column != null)
                                {
                                    // A selector item with a column takes that cell's FormatStyle
                                    // directly over the shared row style.
                                    style7 = loRowStyle.Combine(layoutRow.GridEXRow.Cells[jnsck.Column.Index].FormatStyle);
                                }
                                else
                                {
                                    style7 = loRowStyle;
                                }

                                GridEXFormatStyle style2;
                                if ((layoutRow.GridEXRow.Selected) &&
                                    ((jnsck.ItemType == LayoutItemType.EmptyCell) || (jnsck.ItemType == LayoutItemType.TotalRowCell)))
                                {
                                    if (layoutRow.GridEXRow == this.currentRow)
                                    {
                                        if ((this.currentColumn == null) || (jnsck.Column != this.currentColumn))
                                        {
                                            style2 = style7.Combine(selStyle);
                                        }
                                        else
                                        {
                                            style2 = style7;
                                        }
                                    }
                                    else
                                    {
                                        style2 = style7.Combine(selStyle);
                                    }
                                }
                                else
                                {
                                    style2 = style7;
                                }
                                // Selectors go on after the other items, so where they overlap a
                                // cell the selector is drawn over it.
                                this.PaintElement(gfx, jnsck, style2);
                                if (jnsck.Column != null &&
                                    (jnsck.ItemType != LayoutItemType.PreviewRow))
                                {
                                    if (style2 != style7)
                                    {
                                        style2.Release();
                                    }
                                    if (style7 != loRowStyle)
                                    {
                                        style7.Release();
                                    }
                                }
                            }
                        }
                    }
                }
                // The shared row style is released before the base it was combined from.
                loRowStyle.Release();
                defStyle.Release();
            }
        }

        /// <summary>
        /// Builds one style for the whole group header from four layers: the group row base, the
        /// grouped column's GroupRowStyle, the record's RowStyle and its GetFormatStyle. Every item
        /// is painted with that one style.
        /// </summary>
        private void DrawRecordGroupHeader(Graphics gfx, LayoutRow layoutRow)
        {
            GridEXFormatStyle defStyle = this.CreateGroupRowFormatStyle(layoutRow.Table);
            // Group.Column is read without a check, so the record of a group header row must have
            // both Group and Column set.
            GridEXFormatStyle groupHeaderStyle = defStyle.Combine(layoutRow.GridEXRow.Group.Column.GroupRowStyle);
            GridEXFormatStyle iStyle2 = groupHeaderStyle.Combine(layoutRow.GridEXRow.RowStyle);
            GridEXFormatStyle loStyleResolved = iStyle2.Combine(layoutRow.GridEXRow.GetFormatStyle());
            // The four layered styles are built before the clip test and released after it,
            // whether or not anything is painted.
            Rectangle rectangle = new Rectangle(this.ClientRectangle.X, layoutRow.Bounds.Y, this.ClientRectangle.Width, layoutRow.Height);
            if (!Rectangle.Intersect(this.clipRectangle, rectangle).IsEmpty)
            {
                GridEXFormatStyle selStyle;
                GridEXFormatStyle subHBeginStyle;

                // A selected group header always takes GetSelectedStyle, without the
                // selection-mode rule the other painters use.
                if (layoutRow.GridEXRow.Selected)
                {
                    selStyle = this.GetSelectedStyle();
                    subHBeginStyle = loStyleResolved.Combine(selStyle);
                }
                else
                {
                    subHBeginStyle = loStyleResolved;
                }

                foreach (LayoutItem jnsck in layoutRow.Items)
                {
                    // There is no per-item clip test and no separate row-selector pass here; all
                    // items share subHBeginStyle.
                    this.PaintElement(gfx, jnsck, subHBeginStyle);
                }
                // Only a style combined for selection is released here. In the unselected case
                // subHBeginStyle is an alias of loStyleResolved, which is released below.
                if (subHBeginStyle != loStyleResolved)
                {
                    subHBeginStyle.Release();
                }
            }
            // The layers are released in reverse order of creation.
            loStyleResolved.Release();
            iStyle2.Release();
            groupHeaderStyle.Release();
            defStyle.Release();
        }

        /// <summary>
        /// Returns true when the record carries an error message, after first refreshing that
        /// message from its data source if needed.
        /// </summary>
        private bool DoRowValidation(GridEXRow row)
        {
            try
            {
                // When _errorCheckCompleted is set, the stored message is reused. Otherwise it is
                // replaced from IDataErrorInfo.Error or DataRow.RowError.
                if (!row._errorCheckCompleted)
                {
                    if (row.DataRow is IDataErrorInfo)
                    {
                        IDataErrorInfo row2 = (IDataErrorInfo)row.DataRow;
                        row.SetErrorMessage(row2.Error);
                    }
                    else if (row.DataRow is DataRow)
                    {
                        row.SetErrorMessage(((DataRow)row.DataRow).RowError);
                    }
                }
                // Any other kind of data source leaves the stored message unchanged, and the
                // result depends on that stored message.
                return (row.GetErrorMessage().Length > 0);
            }
            catch (Exception ex)
            {
                // An exception while reading or storing the error becomes the record's error
                // message and counts as an error.
                row.SetErrorMessage(ex.Message);
                return true;
            }
        }

        /// <summary>
        /// Routes a cell to the DataError overload that matches its record's data source. Nothing
        /// happens when cpi is off or the source is neither kind.
        /// </summary>
        private void DoCellValidation(GridEXCell cell)
        {
            if (!this.cpi)
                return;

            GridEXRow row = cell.Row;
            // An object that implements IDataErrorInfo takes that path and returns before the
            // DataRow test.
            if (row.DataRow is IDataErrorInfo)
            {
                IDataErrorInfo dataRow = (IDataErrorInfo)row.DataRow;
                this.DataError(dataRow, cell);
                return;
            }
            if (row.DataRow is DataRow)
            {
                this.DataError((DataRow)row.DataRow, cell);
            }
        }

        private void DataError(DataRow dataRow, GridEXCell cell)
        {
            // A null cell or an unbound column leaves the cell unchanged.
            if ((cell == null) || !cell.Column.Bound)
            {
                return;
            }
            // The row must belong to a table that has a column named by DataMember; otherwise the
            // cell's error state is left as it was.
            if ((dataRow.Table == null) || (dataRow.Table.Columns[cell.Column.DataMember] == null))
            {
                return;
            }
            // GetColumnError returns the error text set on that column of the row, and an empty
            // string when there is none.
            String columnError = dataRow.GetColumnError(cell.Column.DataMember);
            if (columnError.Length > 0)
            {
                cell.SetErrorMessage(columnError);
                // The image comes from GetErrorImage. HasError is set only when an image was
                // obtained, so a cell can hold a message without the flag.
                cell.Image = this.GetErrorImage();
                cell.SetHasError(cell.Image != null);
            }
            else
            {
                cell.SetErrorMessage(String.Empty);
                // When clearing, the image is dropped only for cells flagged HasError, so an image
                // on an unflagged cell stays.
                if (cell.HasError())
                {
                    cell.Image = null;
                    cell.SetHasError(false);
                }
            }
        }

        private void DataError(IDataErrorInfo dataRow, GridEXCell cell)
        {
            // Any missing piece (cell, source, column) or an unbound column returns early with no
            // change.
            if ((cell == null) || (dataRow == null) || (cell.Column == null) || !cell.Column.Bound)
                return;

            String error = String.Empty;
            try
            {
                // The indexer is read only when DataMember is non-empty and the column has a
                // property descriptor. Otherwise error stays empty and any earlier cell error is
                // cleared below.
                if (cell.Column.Bound && (cell.Column.DataMember.Length > 0) && (cell.Column.GetPropertyDescriptor() != null))
                    error = dataRow[cell.Column.DataMember];
            }
            catch { }

            // A null returned by the indexer is treated the same as empty text.
            if ((error != null) && (error.Length > 0))
            {
                cell.SetErrorMessage(error);
                cell.Image = this.GetErrorImage();
                cell.SetHasError(cell.Image != null);
            }
            else
            {
                cell.SetErrorMessage(String.Empty);
                if (cell.HasError())
                {
                    cell.Image = null;
                    cell.SetHasError(false);
                }
            }
        }

        /// <summary>
        /// Two nulls match and one null does not. Otherwise rows match when GetDataRowIndex is
        /// equal. Example: two row objects that both report data row index 7 count as the same row.
        /// </summary>
        private bool IsCurrentRow(GridEXRow record1, GridEXRow record2)
        {
            if (record1 == null)
            {
                if (record2 == null)
                {
                    return true;
                }
                return false;
            }
            if (record2 == null)
            {
                return false;
            }
            if (record1.GetDataRowIndex() == record2.GetDataRowIndex())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each cell's style is built in a fixed order: row base, Record.RowStyle,
        /// Record.GetFormatStyle(), linkFormatStyle for Link columns, column CellStyle, cell GetFormatStyle(),
        /// cell FormatStyle, rowWithErrorsFormatStyle when the data row has an error, and last the selection or focusCellFormatStyle
        /// layer. The preview item is held back and drawn after every other item of the row.
        /// </summary>
        private void DrawRecord(Graphics gfx, LayoutRow layoutRow)
        {
            // Receives the PreviewRow item during the main loop, so it can be painted after every
            // other item.
            LayoutItem jnsckPreview = null;
            GridEXFormatStyle defStyle;
            if (layoutRow.rowType == LayoutRowType.NewRow)
            {
                // A new row at the top uses the shared new-record style. Anywhere else it takes
                // the alternating colour for its own data row index first, then the same newRowFormatStyle and
                // NewRowFormatStyle layers.
                if (layoutRow.Table.GetNewRowPosition() == NewRowPosition.TopRow)
                {
                    defStyle = this.GetCurrentNewRecordStyle(layoutRow.Table);
                }
                else
                {
                    // defStyle is reassigned at each Combine, so it ends as the fully layered base
                    // for a new row that is not at the top.
                    defStyle = this.CreateAlternatingRowFormatStyle(layoutRow.Table, layoutRow.GridEXRow.GetDataRowIndex());
                    defStyle = defStyle.Combine(this.newRowFormatStyle);
                    if (layoutRow.Table != null && layoutRow.Table.NewRowFormatStyle != null)
                    {
                        defStyle = defStyle.Combine(layoutRow.Table.NewRowFormatStyle);
                    }
                }
            }
            else if (layoutRow.rowType == LayoutRowType.EmptyRow)
            {
                // Empty rows use layoutRow.Position for the alternating slot instead of a data row
                // index.
                defStyle = this.CreateAlternatingRowFormatStyle(layoutRow.Table, layoutRow.Position);
            }
            else
            {
                // Data rows alternate by data row index. Example: indexes 4 and 5 fall in
                // different slots even if one of them is scrolled off screen.
                defStyle = this.CreateAlternatingRowFormatStyle(layoutRow.Table, layoutRow.GridEXRow.GetDataRowIndex());
            }
            // The whole row is skipped when its band misses clipRectangle, but the preview step
            // after this block still runs.
            Rectangle rectangle = new Rectangle(this.ClientRectangle.X, layoutRow.Bounds.Y, this.ClientRectangle.Width, layoutRow.Height);
            if (!Rectangle.Intersect(this.clipRectangle, rectangle).IsEmpty)
            {
                GridEXFormatStyle selStyle = null;
                // Outside RowSelect mode a selected row only gets the selection layer when selectedItems
                // holds more than one entry or currentColumn is null. Otherwise selStyle stays null.
                if (layoutRow.GridEXRow.Selected)
                {
                    if (this.cellSelectionMode == CellSelectionMode.EntireRow)
                    {
                        selStyle = this.GetSelectedStyle();
                    }
                    else
                    {
                        if ((this.selectedItems.Count > 1) || (this.currentColumn == null))
                        {
                            selStyle = this.GetSelectedStyle();
                        }
                    }
                }
                // loRowStyle and style3 are row-level and shared by every item; the per-item
                // layers all start from style3.
                GridEXFormatStyle loRowStyle = defStyle.Combine(layoutRow.GridEXRow.RowStyle);
                GridEXFormatStyle style3 = loRowStyle.Combine(layoutRow.GridEXRow.GetFormatStyle());
                GridEXFormatStyle styleCell = null;
                GridEXFormatStyle styleColumnCell = null;
                GridEXFormatStyle styleResolved = null;
                GridEXFormatStyle drawStyle = null;
                GridEXFormatStyle styleAux = null;

                foreach (LayoutItem jnsck in layoutRow.Items)
                {
                    // The test just below compares the item with jnsckPreview, so the preview item
                    // is always left out of this pass.
                    if (jnsck.ItemType == LayoutItemType.PreviewRow)
                    {
                        jnsckPreview = jnsck;
                    }

                    if ((!IsRowSelector(jnsck)) && (jnsck != jnsckPreview))
                    {
                        Rectangle r = CalcBounds(jnsck.Bounds, jnsck.ExtendsOverColumns);
                        if (jnsck.ItemType == LayoutItemType.PreviewRow)
                        {
                            if (r.X < ClientRectangle.X)
                                r.X = ClientRectangle.X;
                        }
                        if (!Rectangle.Intersect(this.clipRectangle, r).IsEmpty)
                        {
                            if (jnsck.Column != null && (jnsck.ItemType != LayoutItemType.PreviewRow))
                            {
                                // Link columns get linkFormatStyle added before the column's
                                // CellStyle layer.
                                if (jnsck.Column.ColumnType == ColumnType.Link)
                                {
                                    styleAux = style3.Combine(this.linkFormatStyle);
                                }
                                else
                                {
                                    styleAux = style3;
                                }
                                styleCell = styleAux.Combine(jnsck.Column.CellStyle);
                                // AppliedFormatStyle is layered before FormatStyle. Both are read
                                // from the cell of this item's column.
                                styleColumnCell = styleCell.Combine(layoutRow.GridEXRow.Cells[jnsck.Column.Index].AppliedFormatStyle);
                                styleResolved = styleColumnCell.Combine(layoutRow.GridEXRow.Cells[jnsck.Column.Index].FormatStyle);
                            }
                            else
                            {
                                // Items without a column take the row-level style3 directly.
                                styleResolved = style3;
                            }
                            GridEXFormatStyle style2;
                            // The row error layer rowWithErrorsFormatStyle is only added for data rows. New and empty
                            // rows never get it, even if their record carries an error message.
                            if (layoutRow.rowType == LayoutRowType.DataRow)
                            {
                                // DoRowValidation is called once for each painted item. While
                                // _errorCheckCompleted is false, the error is read again from the
                                // source each time.
                                if (DoRowValidation(layoutRow.GridEXRow))
                                    style2 = styleResolved.Combine(this.rowWithErrorsFormatStyle);
                                else
                                    style2 = styleResolved;
                            }
                            else
                            {
                                style2 = styleResolved;
                            }

                            if ((layoutRow.GridEXRow.Selected) && ((jnsck.ItemType == LayoutItemType.Cell) || (jnsck.ItemType == LayoutItemType.EmptyCell)))
                            {
                                // Rows match currentRow by data row index, not by reference, so a
                                // different row object over the same data row still counts as
                                // current.
                                if (this.IsCurrentRow(layoutRow.GridEXRow, this.currentRow))
                                {
                                    // In the current row the currentColumn cell gets focusCellFormatStyle instead of the
                                    // selection layer, but only while the control holds focus.
                                    // Without focus it is drawn like any other selected cell.
                                    if ((this.currentColumn == null) || (jnsck.Column != this.currentColumn) || (false == this.ContainsFocus))
                                    {
                                        drawStyle = style2.Combine(selStyle);
                                    }
                                    else
                                    {
                                        if (this.ContainsFocus)
                                        {
                                            drawStyle = style2.Combine(this.focusCellFormatStyle);
                                        }
                                        else
                                        {
                                            drawStyle = style2;
                                        }
                                    }
                                }
                                else
                                {
                                    drawStyle = style2.Combine(selStyle);
                                }
                            }
                            else
                            {
                                drawStyle = style2;
                            }

                             // Each item is painted at once with its fully layered style.
                             PaintElement(gfx, jnsck, drawStyle);
                        }
                    }
                }

                // Draw the checkmark if any.
                if (this.GetRowHeaderWidth() != 0)
                {
                    // Row-selector pass, using the same layering and selection rules as the first
                    // pass and drawn after it.
                    foreach (LayoutItem jnsck0 in layoutRow.Items)
                    {
                        if (IsRowSelector(jnsck0) && (jnsck0 != jnsckPreview))
                        {
                            Rectangle r = CalcBounds(jnsck0.Bounds, jnsck0.ExtendsOverColumns);
                            if (jnsck0.ItemType == LayoutItemType.PreviewRow)
                            {
                                if (r.X < ClientRectangle.X)
                                    r.X = ClientRectangle.X;
                            }
                            if (!Rectangle.Intersect(this.clipRectangle, r).IsEmpty)
                            {
                                if (jnsck0.Column != null && (jnsck0.ItemType != LayoutItemType.PreviewRow))
                                {

                                    if (jnsck0.Column.ColumnType == ColumnType.Link)
                                    {
                                        styleAux = style3.Combine(this.linkFormatStyle);
                                    }
                                    else
                                    {
                                        styleAux = style3;
                                    }
                                    styleCell = styleAux.Combine(jnsck0.Column.CellStyle);
                                    styleColumnCell = styleCell.Combine(layoutRow.GridEXRow.Cells[jnsck0.Column.Index].AppliedFormatStyle);
                                    styleResolved = styleColumnCell.Combine(layoutRow.GridEXRow.Cells[jnsck0.Column.Index].FormatStyle);

                                }
                                else
                                {
                                    styleResolved = style3;
                                }
                                GridEXFormatStyle style5;
                                if (layoutRow.rowType == LayoutRowType.DataRow)
                                {
                                    if (DoRowValidation(layoutRow.GridEXRow))
                                        style5 = styleResolved.Combine(this.rowWithErrorsFormatStyle);
                                    else
                                        style5 = styleResolved;
                                }
                                else
                                {
                                    style5 = styleResolved;
                                }

                                GridEXFormatStyle style7;
                                if ((layoutRow.GridEXRow.Selected) && ((jnsck0.ItemType == LayoutItemType.Cell) || (jnsck0.ItemType == LayoutItemType.EmptyCell)))
                                {
                                    if (this.IsCurrentRow(layoutRow.GridEXRow, this.currentRow))
                                    {
                                        if ((this.currentColumn == null) || (jnsck0.Column != this.currentColumn) || (false == this.ContainsFocus))
                                        {
                                            style7 = style5.Combine(selStyle);
                                        }
                                        else
                                        {
                                            if (this.ContainsFocus)
                                            {
                                                style7 = style5.Combine(this.focusCellFormatStyle);
                                            }
                                            else
                                            {
                                                style7 = style5;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        style7 = style5.Combine(selStyle);
                                    }
                                }
                                else
                                {
                                    style7 = style5;
                                }
                                PaintElement(gfx, jnsck0, style7);
                            }
                        }
                    }
                }

                // Draw the new row info text.
                if (layoutRow.rowType == LayoutRowType.NewRow)
                {
                    // The hint is drawn last inside the clip test, over the cells already painted.
                    DrawNewRowInfoText(gfx, layoutRow);
                }
            }
            // This step sits outside the visible-area test above. The preview style is rebuilt
            // from the record's data row index and layered with previewRowFormatStyle, the table's
            // PreviewRowFormatStyle if set, and the record's preview style. Selection is taken
            // straight from GetSelectedStyle(), without the selection-mode rule used for cells.
            if (jnsckPreview != null)
            {
                // defStyle is rebuilt here from the data row index alone, so for a new row the
                // preview base does not carry the newRowFormatStyle or NewRowFormatStyle layers.
                defStyle = this.CreateAlternatingRowFormatStyle(layoutRow.Table, layoutRow.GridEXRow.GetDataRowIndex());
                GridEXFormatStyle previewRowStyle = defStyle.Combine(this.previewRowFormatStyle);
                if (jnsckPreview.Table != null && jnsckPreview.Table.PreviewRowFormatStyle != null)
                {
                    // Each Combine reassigns previewRowStyle, and the record's
                    // GetPreviewFormatStyle is the last layer.
                    previewRowStyle = previewRowStyle.Combine(jnsckPreview.Table.PreviewRowFormatStyle);
                }
                previewRowStyle = previewRowStyle.Combine(layoutRow.GridEXRow.GetPreviewFormatStyle());

                GridEXFormatStyle style9;
                if (layoutRow.GridEXRow.Selected)
                {
                    style9 = previewRowStyle.Combine(this.GetSelectedStyle());
                }
                else
                {
                    style9 = previewRowStyle;
                }
                // The preview is painted without a clip test of its own.
                this.PaintElement(gfx, jnsckPreview, style9);
            }
        }

        /// <summary>
        /// Draws a FilterRow.
        /// </summary>
        /// <param name="gfx"></param>
        /// <param name="layoutRow"></param>
        private void DrawRowFilterRow(Graphics gfx, LayoutRow layoutRow)
        {
            // The filter-bar style is the base. Cells add only the column's CellStyle; there is no
            // RowStyle, cell FormatStyle or error layer.
            GridEXFormatStyle defStyle = this.GetFilterBarStyle(layoutRow.Table);
            Rectangle rectangle = new Rectangle(this.ClientRectangle.X, layoutRow.Bounds.Y, this.ClientRectangle.Width, layoutRow.Height);
            if (!Rectangle.Intersect(this.clipRectangle, rectangle).IsEmpty)
            {
                GridEXFormatStyle selStyle = null;
                // Same selection-mode rule as the data rows: in other modes a lone selected item
                // with a current column gets no selection layer.
                if (layoutRow.GridEXRow.Selected)
                {
                    if (this.cellSelectionMode == CellSelectionMode.EntireRow)
                    {
                        selStyle = this.GetSelectedStyle();
                    }
                    else
                    {
                        if ((this.selectedItems.Count > 1) || (this.currentColumn == null))
                        {
                            selStyle = this.GetSelectedStyle();
                        }
                    }
                }

                GridEXFormatStyle loRowStyle = null;
                GridEXFormatStyle style4 = null;
                foreach (LayoutItem jnsck in layoutRow.Items)
                {
                    if (!this.IsRowSelector(jnsck))
                    {
                        Rectangle r = this.CalcBounds(jnsck.Bounds, jnsck.ExtendsOverColumns);
                        if (!Rectangle.Intersect(this.clipRectangle, r).IsEmpty)
                        {
                            if (jnsck.Column != null)
                            {
                                // loRowStyle is rebuilt for each item from defStyle and that
                                // column's CellStyle.
                                loRowStyle = defStyle.Combine(jnsck.Column.CellStyle);
                            }
                            else
                            {
                                loRowStyle = defStyle;
                            }

                            if ((layoutRow.GridEXRow.Selected) &&
                                ((jnsck.ItemType == LayoutItemType.FilterRowCell) || (jnsck.ItemType == LayoutItemType.EmptyCell)))
                            {
                                // Here currentRow is compared to the GridEXRow by reference, not by data
                                // row index as in DrawRecord.
                                if (this.currentRow == layoutRow.GridEXRow)
                                {
                                    if ((this.currentColumn == null) || (jnsck.Column != this.currentColumn))
                                    {
                                        style4 = loRowStyle.Combine(selStyle);
                                    }
                                    else
                                    {
                                        style4 = loRowStyle;
                                    }
                                }
                                else
                                {
                                    style4 = loRowStyle.Combine(selStyle);
                                }
                            }
                            else
                            {
                                style4 = loRowStyle;
                            }
                            this.PaintElement(gfx, jnsck, style4);
                        }
                    }
                }


                // The selector pass is gated on cpl instead of on GetRowHeaderWidth as in the
                // other painters.
                if (this.cpl != 0)
                {
                    foreach (LayoutItem jnsck in layoutRow.Items)
                    {
                        if (this.IsRowSelector(jnsck))
                        {
                            Rectangle r = CalcBounds(jnsck.Bounds, jnsck.ExtendsOverColumns);
                            if (!Rectangle.Intersect(this.clipRectangle, r).IsEmpty)
                            {
                                if (jnsck.Column != null)
                                {
                                    loRowStyle = defStyle.Combine(jnsck.Column.CellStyle);
                                }
                                else
                                {
                                    loRowStyle = defStyle;
                                }

                                if ((layoutRow.GridEXRow.Selected) &&
                                    ((jnsck.ItemType == LayoutItemType.FilterRowCell) || (jnsck.ItemType == LayoutItemType.EmptyCell)))
                                {
                                    if (this.currentRow == layoutRow.GridEXRow)
                                    {
                                        if ((this.currentColumn == null) || (jnsck.Column != this.currentColumn))
                                        {
                                            style4 = loRowStyle.Combine(selStyle);
                                        }
                                        else
                                        {
                                            style4 = loRowStyle;
                                        }
                                    }
                                    else
                                    {
                                        style4 = loRowStyle.Combine(selStyle);
                                    }
                                }
                                else
                                {
                                    style4 = loRowStyle;
                                }
                                this.PaintElement(gfx, jnsck, style4);
                            }
                        }
                    }
                }
                // The filter hint is drawn after both passes, so it sits over the filter cells.
                this.DrawFilterRowText(gfx, layoutRow);
            }
        }

        /// <summary>
        /// With focus the selection style is always selectedFormatStyle. Without focus it depends on cjs: Highlight
        /// keeps selectedFormatStyle, HighlightInactive gives selectedInactiveFormatStyle, and any other value gives null, so no selection
        /// layer is added. The stored fields are returned as they are, not combined copies.
        /// </summary>
        private GridEXFormatStyle GetSelectedStyle()
        {
            if (this.ContainsFocus)
            {
                return this.selectedFormatStyle;
            }
            // Example: without focus, a cjs of Highlight keeps the focused selection look, while
            // HighlightInactive switches to the inactive style.
            switch (this.cjs)
            {
                case HideSelection.Highlight:
                    return this.selectedFormatStyle;

                case HideSelection.HighlightInactive:
                    return this.selectedInactiveFormatStyle;
            }
            return null;
        }

        /// <summary>
        /// Paints a group total row: a group total base layered with the grouped column's
        /// GroupRowStyle and the record's RowStyle, then each cell's FormatStyle and the selection
        /// layer.
        /// </summary>
        private void DrawRecordGroupTotalRow(Graphics gfx, LayoutRow layoutRow)
        {
            // A row without a record, a group value, a group or a group column draws nothing, not
            // even its band.
            if ((layoutRow.GridEXRow == null) || (layoutRow.GridEXRow.GroupValue == null) ||
                (layoutRow.GridEXRow.Group == null) || (layoutRow.GridEXRow.Group.Column == null))
            {
                return;
            }
            Rectangle rectangle = new Rectangle(this.ClientRectangle.X, layoutRow.Bounds.Y, this.ClientRectangle.Width, layoutRow.Height);
            if (!Rectangle.Intersect(this.clipRectangle, rectangle).IsEmpty)
            {
                // These row-level styles are built only when the band meets clipRectangle.
                GridEXFormatStyle defStyle = this.CreateGroupTotalRowFormatStyle(layoutRow.Table);
                GridEXFormatStyle groupTotalStyle = defStyle.Combine(layoutRow.GridEXRow.Group.Column.GroupRowStyle);
                GridEXFormatStyle loStyleResolved = groupTotalStyle.Combine(layoutRow.GridEXRow.RowStyle);
                GridEXFormatStyle selStyle = null;
                GridEXFormatStyle loRowStyle = null;
                GridEXFormatStyle loStyleResolved2 = null;
                // Same selection-mode rule as DrawRecord. In other modes a lone selected item with
                // a current column leaves selStyle null.
                if (layoutRow.GridEXRow.Selected)
                {
                    if (this.cellSelectionMode == CellSelectionMode.EntireRow)
                    {
                        selStyle = this.GetSelectedStyle();
                    }
                    else
                    {
                        if ((this.selectedItems.Count > 1) || (this.currentColumn == null))
                        {
                            selStyle = this.GetSelectedStyle();
                        }
                    }
                }
                else
                {
                    selStyle = null;
                }

                foreach (LayoutItem jnsck in layoutRow.Items)
                {
                    if (!this.IsRowSelector(jnsck))
                    {
                        Rectangle r = this.CalcBounds(jnsck.Bounds, jnsck.ExtendsOverColumns);
                        if (!Rectangle.Intersect(this.clipRectangle, r).IsEmpty)
                        {
                            // Unlike the grand total row, no column CellStyle layer is added here;
                            // only the cell's FormatStyle is.
                            if (jnsck.Column != null)
                            {
                                loRowStyle = loStyleResolved.Combine(layoutRow.GridEXRow.Cells[jnsck.Column.Index].FormatStyle);

                            }
                            else
                            {
                                loRowStyle = loStyleResolved;
                            }

                            // In a selected row, EmptyCell and GroupTotalCell items take selStyle
                            // with no current-row exception, so the current column's cell is
                            // tinted as well.
                            if (layoutRow.GridEXRow.Selected)
                            {
                                if ((jnsck.ItemType == LayoutItemType.EmptyCell) || (jnsck.ItemType == LayoutItemType.GroupTotalCell))
                                {
                                    loStyleResolved2 = loRowStyle.Combine(selStyle);
                                }
                                else
                                {
                                    loStyleResolved2 = loRowStyle;
                                }
                            }
                            else
                            {
                                loStyleResolved2 = loRowStyle;
                            }
                            this.PaintElement(gfx, jnsck, loStyleResolved2);
                        }
                    }
                }
                // The selector pass runs only when the row header has a width, and it uses the
                // same layering as the first pass.
                if (this.GetRowHeaderWidth() != 0)
                {
                    foreach (LayoutItem jnsck in layoutRow.Items)
                    {
                        if (this.IsRowSelector(jnsck))
                        {
                            Rectangle r = CalcBounds(jnsck.Bounds, jnsck.ExtendsOverColumns);
                            if (!Rectangle.Intersect(this.clipRectangle, r).IsEmpty)
                            {
                                if (jnsck.Column != null)
                                {
                                    loRowStyle = loStyleResolved.Combine(layoutRow.GridEXRow.Cells[jnsck.Column.Index].FormatStyle);

                                }
                                else
                                {
                                    loRowStyle = loStyleResolved;
                                }
                                if (layoutRow.GridEXRow.Selected)
                                {
                                    if ((jnsck.ItemType == LayoutItemType.EmptyCell) || (jnsck.ItemType == LayoutItemType.GroupTotalCell))
                                    {
                                        loStyleResolved2 = loRowStyle.Combine(selStyle);
                                    }
                                    else
                                    {
                                        loStyleResolved2 = loRowStyle;
                                    }
                                }
                                else
                                {
                                    loStyleResolved2 = loRowStyle;
                                }
                                this.PaintElement(gfx, jnsck, loStyleResolved2);
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
