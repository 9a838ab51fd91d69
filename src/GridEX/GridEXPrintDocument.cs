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

		internal GridEXFormatStyle CalcGroupFormatStyle(JNSCK element, bool total)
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
		}

		/// <summary>
		/// Prints the rows that fit on the page, each row's cells side by side.
		/// </summary>
		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			base.OnPrintPage(e);
			if (this.gridEX != null && this.gridEX.View != View.TableView)
			{
				this.PrintCards(e);
				return;
			}
			Rectangle page = e.MarginBounds;
			int y = page.Top;
			Font font = this.gridEX == null ? Control.DefaultFont : this.gridEX.Font;
			int lineHeight = (int)Math.Ceiling(font.GetHeight(e.Graphics)) + 4;
			if (this.gridEX != null && this.gridEX.RootTable != null)
			{
				int x = page.Left;
				foreach (GridEXColumn column in this.gridEX.RootTable.Columns.GetColumnsInPosition())
				{
					if (!column.Visible)
						continue;
					e.Graphics.DrawString(column.Caption, font, Brushes.Black, new RectangleF(x, y, column.Width, lineHeight));
					x += column.Width;
				}
				y += lineHeight;
			}
			while (this.nextRow < this.rows.Count && y + lineHeight <= page.Bottom)
			{
				GridEXRow row = this.gridEX.GetRow(this.rows[this.nextRow] as JNSBF);
				if (row != null && row.Table != null)
				{
					int x = page.Left;
					foreach (GridEXColumn column in row.Table.Columns.GetColumnsInPosition())
					{
						if (!column.Visible)
							continue;
						e.Graphics.DrawString(row.Cells[column.Index].Text, font, Brushes.Black, new RectangleF(x, y, column.Width, lineHeight));
						x += column.Width;
					}
				}
				y += lineHeight;
				this.nextRow++;
			}
			e.HasMorePages = this.nextRow < this.rows.Count;
		}

		/// <summary>
		/// Prints the cards that fit on the page, in CardColumnsPerPage columns, each card laid out
		/// and painted by the grid.
		/// </summary>
		private void PrintCards(PrintPageEventArgs e)
		{
			Rectangle page = e.MarginBounds;
			int columnWidth = page.Width / this.cardColumnsPerPage;
			int column = 0;
			int y = page.Top;
			while (this.nextRow < this.rows.Count)
			{
				GridEXRow row = this.gridEX.GetRow(this.rows[this.nextRow] as JNSBF);
				GridEXFormatStyle headerStyle = this.gridEX.CreateHeaderFormatStyle(row.Table);
				GridEXFormatStyle rowStyle = this.gridEX.CreateAlternatingRowFormatStyle(row.Table, this.nextRow);
				JNSCH card = this.gridEX.CreatePrintCard(e.Graphics, this, row, page, headerStyle, rowStyle, rowStyle);
				if (y > page.Top && y + card.b() > page.Bottom)
				{
					column++;
					y = page.Top;
				}
				if (column == this.cardColumnsPerPage)
					break;
				card.byr = new Point(page.Left + column * columnWidth, y);
				foreach (JNSCK item in card.byk)
					this.gridEX.PaintElement(e.Graphics, this, item, item.ItemType == LayoutItemType.CardCell ? rowStyle : headerStyle, item.Bounds);
				headerStyle.Release();
				rowStyle.Release();
				y += card.b() + this.gridEX.CardSpacing;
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
		internal JNSAZ ColorScheme = new JNSAZ();
	}
}
