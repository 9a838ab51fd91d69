using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// Prints a grid's rows (or cards) page by page.
	/// </summary>
	public class GridEXPrintDocument : PrintDocument
	{
		private GridEX gridEX;
		private bool printCellBackground = true;
		private bool printCollapsedRows = true;
		private bool printHierarchical;
		private bool translateSystemColors;
		private int cardColumnsPerPage = 1;
		private GridEXFormatStyle formatStyle = new GridEXFormatStyle();
		private PrintingColorScheme printingColorScheme = new PrintingColorScheme();
		private ArrayList rows;
		private int nextRow;
		private Hashtable layouts;

		public GridEX GridEX
		{
			get { return this.gridEX; }
			set { this.gridEX = value; }
		}

		[DefaultValue(true)]
		public bool PrintCellBackground
		{
			get { return this.printCellBackground; }
			set { this.printCellBackground = value; }
		}

		[DefaultValue(true)]
		public bool PrintCollapsedRows
		{
			get { return this.printCollapsedRows; }
			set { this.printCollapsedRows = value; }
		}

		[DefaultValue(false)]
		public bool PrintHierarchical
		{
			get { return this.printHierarchical; }
			set { this.printHierarchical = value; }
		}

		[DefaultValue(false)]
		public bool TranslateSystemColors
		{
			get { return this.translateSystemColors; }
			set { this.translateSystemColors = value; }
		}

		[DefaultValue(1)]
		public int CardColumnsPerPage
		{
			get { return this.cardColumnsPerPage; }
			set { this.cardColumnsPerPage = Math.Max(1, value); }
		}

		/// <summary>
		/// The style printed items are drawn with over their own.
		/// </summary>
		internal GridEXFormatStyle FormatStyle
		{
			get { return this.formatStyle; }
		}

		internal PrintingColorScheme PrintingColorScheme
		{
			get { return this.printingColorScheme; }
		}

		/// <summary>
		/// The printable area of the page in pixels.
		/// </summary>
		internal Rectangle PrintDocumentPageSizeInPixels
		{
			get { return this.DefaultPageSettings.Bounds; }
		}

		internal GridEXFormatStyle CalcSelectedFormatStyle(GridEXTable table)
		{
			return this.gridEX == null ? new GridEXFormatStyle() : this.gridEX.CreateHeaderFormatStyle(table);
		}

		internal GridEXFormatStyle CalcGroupFormatStyle(LayoutItem element, bool total)
		{
			if (this.gridEX == null)
				return new GridEXFormatStyle();
			return total ? this.gridEX.CreateGroupTotalRowFormatStyle(element.Table) : this.gridEX.CreateGroupRowFormatStyle(element.Table);
		}

		protected override void OnBeginPrint(PrintEventArgs e)
		{
			base.OnBeginPrint(e);
			this.rows = this.gridEX == null ? new ArrayList() : this.gridEX.GetPrintRows(this);
			this.nextRow = 0;
			this.layouts = new Hashtable();
			if (this.gridEX != null)
				this.gridEX.printDocument = this;
		}

		protected override void OnEndPrint(PrintEventArgs e)
		{
			base.OnEndPrint(e);
			if (this.gridEX != null)
				this.gridEX.printDocument = null;
		}

		/// <summary>
		/// Prints the rows that fit on the page under the root table's headers, each in its table's layout; a
		/// child table's rows (PrintHierarchical) come under their parent, indented, after their table's headers.
		/// </summary>
		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			base.OnPrintPage(e);
			if (this.gridEX != null && this.gridEX.View != View.TableView)
			{
				this.PrintCards(e);
				return;
			}
			if (this.gridEX == null || this.gridEX.RootTable == null)
				return;
			Rectangle page = e.MarginBounds;
			int lineHeight = (int)Math.Ceiling(this.gridEX.Font.GetHeight(e.Graphics)) + 4;
			GridEXTable table = this.gridEX.RootTable;
			TablePager pager = new TablePager(page, 1f);
			pager.AddLine(this.PrintLine(e.Graphics, table, null, page, pager.Top, lineHeight, false));
			int first = this.nextRow;
			while (this.nextRow < this.rows.Count)
			{
				GridEXRow row = this.gridEX.g((InternalRow)this.rows[this.nextRow]);
				bool header = row.Table != table && row.Table != this.gridEX.RootTable;
				int height = this.PrintLine(e.Graphics, row.Table, row, page, pager.Top, lineHeight, true) + (header ? this.PrintLine(e.Graphics, row.Table, null, page, pager.Top, lineHeight, true) : 0);
				if (this.nextRow > first && height > pager.AvailableHeight)
					break;
				if (header)
					pager.AddLine(this.PrintLine(e.Graphics, row.Table, null, page, pager.Top, lineHeight, false));
				pager.AddLine(this.PrintLine(e.Graphics, row.Table, row, page, pager.Top, lineHeight, false));
				table = row.Table;
				this.nextRow++;
			}
			e.HasMorePages = this.nextRow < this.rows.Count;
		}

		/// <summary>
		/// The layout a table prints in: its columns by PrintMode, its column sets, spans and widths, after the
		/// indent of a child table and narrowed to the page.
		/// </summary>
		private TableLayout GetLayout(GridEXTable table, Rectangle page)
		{
			TableLayout layout = (TableLayout)this.layouts[table];
			if (layout == null)
			{
				int indent = 0;
				for (GridEXTable parent = table.ParentTable; parent != null; parent = parent.ParentTable)
					indent += 16;
				layout = new TableLayout(table);
				layout.FitColumns(indent, page.Width, true);
				this.layouts[table] = layout;
			}
			return layout;
		}

		/// <summary>
		/// Prints (or only measures) one line of a table at y and gives its height: with no row its headers
		/// (under the headers of its column sets), else the row's cells in their styles and format conditions,
		/// a group row across the table.
		/// </summary>
		private int PrintLine(Graphics graphics, GridEXTable table, GridEXRow row, Rectangle page, int y, int lineHeight, bool measure)
		{
			TableLayout layout = this.GetLayout(table, page);
			int lines = table.CellLayoutMode == CellLayoutMode.UseColumns ? 1 : table.ColumnSetRowCount;
			LayoutItemType type = LayoutItemType.ColumnHeader;
			GridEXFormatStyle style = this.gridEX.CreateHeaderFormatStyle(table);
			int top = y;
			bool setHeaders = false;
			if (row == null)
			{
				lineHeight = table.gvo(graphics, style);
				setHeaders = table.CellLayoutMode == CellLayoutMode.UseColumnSets && this.gridEX.AreColumnSetsVisible();
				if (setHeaders)
					y += lineHeight;
			}
			else
			{
				this.gridEX.FormatRow(row, false);
				style.Release();
				switch (row.RowType)
				{
					case RowType.GroupHeader:
						type = LayoutItemType.GroupHeaderRow;
						style = this.gridEX.CreateGroupRowFormatStyle(table).Combine(row.GetFormatStyle());
						lines = 1;
						break;
					case RowType.GroupFooter:
						type = LayoutItemType.GroupTotalCell;
						style = this.gridEX.CreateGroupTotalRowFormatStyle(table);
						break;
					case RowType.TotalRow:
						type = LayoutItemType.TotalRowCell;
						style = this.gridEX.CreateTotalRowFormatStyle(table);
						break;
					default:
						type = LayoutItemType.Cell;
						style = this.gridEX.CreateAlternatingRowFormatStyle(table, row.GetDataRowIndex());
						break;
				}
			}
			if (!measure && lineHeight > 0)
			{
				LayoutRow owner = new LayoutRow(table, LayoutRowType.DataRow);
				owner.GridEXRow = row;
				// The columns run from the layout's offset to its right edge.
				int right = page.Left + layout.TotalWidth;
				int left = right - layout.GetColumnsWidth(0, layout.ColumnCount - 1);
				if (type == LayoutItemType.GroupHeaderRow)
					this.Paint(graphics, owner, type, null, null, style, new Rectangle(left, y, right - left, lineHeight));
				for (int line = 0; line < lines && type != LayoutItemType.GroupHeaderRow; line++)
				{
					for (int column = 0; column < layout.ColumnCount; column++)
					{
						int x = right - layout.GetColumnsWidth(column, layout.ColumnCount - 1);
						GridEXColumnSet set = layout.GetColumnSet(column);
						if (setHeaders && line == 0 && (column == 0 || layout.GetColumnSet(column - 1) != set))
							this.Paint(graphics, owner, LayoutItemType.ColumnSetHeader, null, set, style, new Rectangle(x, top, layout.GetColumnSetWidth(set), lineHeight));
						// A cell spanning several places is printed from its first.
						TableCell cell = layout[line, column];
						if (cell != null && cell.row == line && cell.col == column)
							this.Paint(graphics, owner, type, cell.column, null, style, new Rectangle(x, y + line * lineHeight, layout.GetColumnsWidth(column, column + cell.colSpan - 1), cell.rowSpan * lineHeight));
					}
				}
			}
			style.Release();
			return y - top + lines * lineHeight;
		}

		/// <summary>
		/// Paints one printed item through the grid, in the style of its kind: a header in its column's header
		/// style, a record's cell in its cell's.
		/// </summary>
		private void Paint(Graphics graphics, LayoutRow owner, LayoutItemType type, GridEXColumn column, GridEXColumnSet set, GridEXFormatStyle style, Rectangle bounds)
		{
			LayoutItem item = new LayoutItem(type, owner, column, bounds);
			item.ColumnSet = set;
			item.Format = new LayoutFormat(owner.Table.GetGridLines());
			item.AllowedBorders = BorderFlags.Right | BorderFlags.Bottom;
			GridEXFormatStyle itemStyle = type == LayoutItemType.ColumnHeader ? style.Combine(column.HeaderStyle) : type == LayoutItemType.Cell ? this.CellStyle(owner.GridEXRow, style, column) : style;
			this.gridEX.PaintElement(graphics, this, item, itemStyle, bounds);
			if (itemStyle != style)
				itemStyle.Release();
		}

		/// <summary>
		/// A record's cell style, layered as the screen layers it: the row's, the row's format conditions', the
		/// column's cell style, the format conditions' on the column (AppliedFormatStyle) and the cell's own.
		/// </summary>
		private GridEXFormatStyle CellStyle(GridEXRow row, GridEXFormatStyle rowStyle, GridEXColumn column)
		{
			GridEXCell cell = row.Cells[column.Index];
			return rowStyle.Combine(row.RowStyle).Combine(row.GetFormatStyle()).Combine(column.CellStyle).Combine(cell.AppliedFormatStyle).Combine(cell.FormatStyle);
		}

		/// <summary>
		/// Prints the cards that fit on the page, in CardColumnsPerPage columns, each card laid out
		/// and painted by the grid.
		/// </summary>
		private void PrintCards(PrintPageEventArgs e)
		{
			Rectangle page = e.MarginBounds;
			CardPager pager = new CardPager(this.cardColumnsPerPage, this.gridEX.CardSpacing, page, 1f);
			while (this.nextRow < this.rows.Count)
			{
				GridEXRow row = this.gridEX.g(this.rows[this.nextRow] as InternalRow);
				this.gridEX.FormatRow(row, false);
				GridEXFormatStyle headerStyle = this.gridEX.CreateHeaderFormatStyle(row.Table);
				GridEXFormatStyle rowStyle = this.gridEX.CreateAlternatingRowFormatStyle(row.Table, this.nextRow);
				LayoutCard card = this.gridEX.CreatePrintCard(e.Graphics, this, row, page, headerStyle, rowStyle, rowStyle);
				if (!pager.AddCard(card))
					break;
				foreach (LayoutItem item in card.Items)
					this.gridEX.PaintElement(e.Graphics, this, item, item.ItemType == LayoutItemType.CardCell ? this.CellStyle(row, rowStyle, item.Column) : headerStyle, item.Bounds);
				headerStyle.Release();
				rowStyle.Release();
				this.nextRow++;
			}
			e.HasMorePages = this.nextRow < this.rows.Count;
		}
	}

	/// <summary>
	/// The colours a print document paints with.
	/// </summary>
	internal class PrintingColorScheme
	{
		internal GridColorScheme ColorScheme = new GridColorScheme();
	}
}
