using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// The table view's layout pass (header rows in headerRows, the rows shown in visibleRows, the scroll bars)
	/// and the draw entry points the paint code calls.
	/// </summary>
	public partial class GridEX
	{
		/// <summary>
		/// Lays out the table view from the first row shown: the group-by box and the column
		/// headers on top, then as many rows as fit, and sets the scroll bars.
		/// </summary>
		private void CalculateScrollBars(Graphics graphics)
		{
			this.layoutValid = true;
			this.headerRows = new LayoutRowList();
			this.visibleRows = new LayoutRowList();
			this.cjp = new Rectangle[0];
			Rectangle client = this.ClientRectangle;
			int y = client.Top;
			if (this.rootTable == null || this.dataManager == null || this.dataManager.GetRows() == null)
			{
				this.rowCount = 0;
				this.rowsTop = y;
				this.HScrollBar = false;
				this.VScrollBar = false;
				return;
			}
			RowManager rows = this.dataManager.GetRows();
			this.rowCount = rows.ListDisplayCount;

			int groupByBoxHeight = this.CalcGroupByBoxHeight(null, graphics);
			if (groupByBoxHeight > 0)
			{
				LayoutRow groupByBox = new LayoutRow(this.rootTable, LayoutRowType.GroupByBox);
				groupByBox.Height = groupByBoxHeight;
				groupByBox.Bounds = new Rectangle(client.Left, y, client.Width, groupByBoxHeight);
				this.LayoutGroupByBox(graphics, groupByBox);
				this.headerRows.Add(groupByBox);
				y += groupByBoxHeight;
			}

			GridEXFormatStyle headerStyle = this.CreateHeaderFormatStyle(this.rootTable);
			if (this.rootTable.gvo(graphics, headerStyle) > 0)
			{
				LayoutRow header = this.rootTable.a(graphics, headerStyle);
				header.SetTop(y);
				this.headerRows.Add(header);
				y += header.Height;
			}
			headerStyle.Release();
			if (this.FilterRowCount > 0)
			{
				GridEXFormatStyle filterStyle = this.GetFilterBarStyle(this.rootTable);
				LayoutRow filter = this.rootTable.c(graphics, this.FilterRow, filterStyle);
				filter.Position = filterRowPosition;
				filter.SetTop(y);
				this.headerRows.Add(filter);
				y += filter.Height;
				filterStyle.Release();
			}
			this.rowsTop = y;

			int first = Math.Max(0, Math.Min(this.firstRow, this.rowCount - 1));
			int frozen = this.FrozenColumnsDrawingArea;
			int shown = 0;
			for (int i = first; i < this.rowCount && y < client.Bottom; i++)
			{
				InternalRow record = rows.GetDisplayedRow(i);
				if (record == null)
					continue;
				GridEXRow row = this.g(record);
				this.FormatRow(row, false);
				GridEXTable table = row.Table != null ? row.Table : this.rootTable;
				LayoutRow layout = this.LayoutRow(graphics, table, row, record, frozen);
				layout.Position = i;
				layout.SetTop(y);
				this.visibleRows.Add(layout);
				y += layout.Height;
				if (y <= client.Bottom)
					shown++;
			}

			this.horizontalDocumentWidth = this.rootTable.gvd();
			bool needV = first > 0 || shown < this.rowCount - first;
			this.VScrollBar = needV;
			if (needV)
				this.SetVerticalScrollValues(0, Math.Max(0, this.rowCount - 1), Math.Max(1, shown), first);
			bool needH = this.horizontalDocumentWidth > client.Width;
			this.HScrollBar = needH;
			if (needH)
				this.SetHorizontalScrollValues(0, this.horizontalDocumentWidth, Math.Max(1, client.Width), this.currentDocumentX);
		}

		/// <summary>
		/// The group-by box's items: a header per group of the root table, side by side, or the
		/// info text when nothing is grouped.
		/// </summary>
		private void LayoutGroupByBox(Graphics graphics, LayoutRow box)
		{
			int x = box.Bounds.Left + 8;
			if (this.rootTable.Groups.Count == 0)
			{
				LayoutItem info = new LayoutItem(LayoutItemType.GroupByBoxInfo, box, null);
				GridEXFormatStyle infoStyle = this.CalcGroupByBoxInfoFormatStyle(this.rootTable);
				info.Measure(infoStyle, false, graphics, this.Font);
				infoStyle.Release();
				info.Bounds.Location = new Point(x, box.Bounds.Top + (box.Height - info.Bounds.Height) / 2);
				box.Items.Add(info);
				return;
			}
			this.EnsureGroupsHaveCaptions();
			GridEXFormatStyle style = this.CreateHeaderFormatStyle(this.rootTable);
			foreach (GridEXGroup group in this.rootTable.Groups)
			{
				LayoutItem header = new LayoutItem(LayoutItemType.GroupByBoxHeader, box, group.Column);
				header.Group = group;
				header.Measure(style, false, graphics, this.Font);
				header.Bounds.Location = new Point(x, box.Bounds.Top + (box.Height - header.Bounds.Height) / 2);
				box.Items.Add(header);
				x += header.Bounds.Width + 4;
			}
			style.Release();
		}

		/// <summary>
		/// The layout of one row by its kind, with the row's style.
		/// </summary>
		private LayoutRow LayoutRow(Graphics graphics, GridEXTable table, GridEXRow row, InternalRow record, int frozen)
		{
			GridEXFormatStyle style;
			LayoutRow layout;
			switch (row.RowType)
			{
				case RowType.GroupHeader:
					style = this.CreateGroupRowFormatStyle(table);
					layout = table.e(graphics, row, null, style, frozen);
					break;
				case RowType.GroupFooter:
					style = this.CreateGroupTotalRowFormatStyle(table);
					layout = table.d(graphics, row, null, style, frozen);
					break;
				case RowType.TotalRow:
					style = this.CreateTotalRowFormatStyle(table);
					layout = table.b(graphics, row, null, style, frozen);
					break;
				default:
					style = this.CreateAlternatingRowFormatStyle(table, record.ListIndex);
					layout = table.a(graphics, row, null, style, this.ClientRectangle.Width, frozen);
					break;
			}
			style.Release();
			layout.GridEXRow = row;
			return layout;
		}

		/// <summary>
		/// The editor paints itself; the cell under it needs nothing more.
		/// </summary>
		private void DrawEditControlBackground()
		{
		}

		/// <summary>
		/// The height of the group-by box: one line of its info text (or of its group headers)
		/// with a margin.
		/// </summary>
		private int MeasureGroupByBox(LayoutRowList info, Graphics graphics, GridEXTable table, object state, int top)
		{
			GridEXFormatStyle style = this.CalcGroupByBoxInfoFormatStyle(table);
			Font font = style.GetFont(this.Font);
			int height = (int)Math.Ceiling(font.GetHeight(graphics)) + 5;
			style.Release();
			return height + 16;
		}
	
		/// <summary>
		/// Draws the column headers of a header row with the table's header style.
		/// </summary>
		private void DrawRowColumnHeader(Graphics graphics, LayoutRow row)
		{
			GridEXFormatStyle style = this.CreateHeaderFormatStyle(row.Table);
			foreach (LayoutItem item in row.Items)
			{
				GridEXFormatStyle itemStyle = item.Column != null && item.Column.HeaderStyle != null ? style.Combine(item.Column.HeaderStyle) : style;
				this.PaintElement(graphics, item, itemStyle);
				if (itemStyle != style)
					itemStyle.Release();
			}
			style.Release();
		}

		/// <summary>
		/// The headers of column sets stacked over the column headers; a table laid out in
		/// plain columns has none.
		/// </summary>
		private void DrawStackedColumnHeaders(Graphics graphics, bool print)
		{
		}

		/// <summary>
		/// The style of the filter row.
		/// </summary>
		private GridEXFormatStyle GetFilterBarStyle(GridEXTable table)
		{
			GridEXFormatStyle row = this.CreateNormalRowFormatStyle(table);
			GridEXFormatStyle style = row.Combine(this.filterRowFormatStyle);
			row.Release();
			return style;
		}

		/// <summary>
		/// Whether row is left out by its table's filter.
		/// </summary>
		private bool IsFilteredRow(GridEXRow row)
		{
			return row != null && row.RowType == RowType.Record && row.Table != null && row.Table.FilterCondition != null && !row.Table.FilterCondition.a(row.LogicalRow);
		}
	}
}
