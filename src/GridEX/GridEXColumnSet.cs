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
	/// A header over a block of columns laid out in rows and columns (CellLayoutMode.UseColumnSets).
	/// </summary>
	public class GridEXColumnSet : Component
	{
		internal GridEXTable table;
		/// <summary>
		/// Backs Index. It stays -1 until the set is placed in a table.
		/// </summary>
		internal int cut = -1;
		internal int position = -1;
		private string key = "";
		private string caption = "";
		private string headerToolTip = "";
		private int headerImageIndex = -1;
		private bool visible = true;
		private bool allowSize = true;
		private bool allowDrag = true;
		private int columnCount = 1;
		private int[] columnWidths = new int[] { 100 };
		private ArrayList cells = new ArrayList();

		public string Key
		{
			get { return this.key; }
			set { this.key = value == null ? "" : value; }
		}

		public string Caption
		{
			get { return this.caption; }
			set { this.caption = value == null ? "" : value; }
		}

		public string HeaderToolTip
		{
			get { return this.headerToolTip; }
			set { this.headerToolTip = value; }
		}

		public int HeaderImageIndex
		{
			get { return this.headerImageIndex; }
			set { this.headerImageIndex = value; }
		}

		public bool Visible
		{
			get { return this.visible; }
			set { this.visible = value; }
		}

		public bool AllowSize
		{
			get { return this.allowSize; }
			set { this.allowSize = value; }
		}

		public bool AllowDrag
		{
			get { return this.allowDrag; }
			set { this.allowDrag = value; }
		}

		public int Position
		{
			get { return this.position; }
			set
			{
				// Once the set is placed in a table, a new Position goes through ColumnSets.MoveTo
				// so the other sets shift. Before that the value is only stored.
				if (this.table != null && this.position >= 0)
					this.table.ColumnSets.MoveTo(this, value);
				else
					this.position = value;
			}
		}

		[Browsable(false)]
		public int Index
		{
			get { return this.cut; }
		}

		[Browsable(false)]
		public GridEXTable Table
		{
			get { return this.table; }
		}

		public int ColumnCount
		{
			get { return this.columnCount; }
			set
			{
				if (value < 1)
					throw new ArgumentOutOfRangeException();
				// Existing widths are kept and added columns get 100. With {80,120}, a count of 3
				// gives {80,120,100}, and a count of 1 gives {80}.
				int[] widths = new int[value];
				for (int i = 0; i < value; i++)
					widths[i] = i < this.columnWidths.Length ? this.columnWidths[i] : 100;
				this.columnWidths = widths;
				this.columnCount = value;
			}
		}

		public int Width
		{
			get
			{
				int width = 0;
				foreach (int w in this.columnWidths)
					width += w;
				return width;
			}
			set
			{
				int old = this.Width;
				// A zero total or a non-positive value is ignored.
				if (old <= 0 || value <= 0)
					return;
				// Scales each width by value/old with integer division, keeping each at least 1.
				// {100,300} set to 200 gives {50,150}; {1,2} set to 2 gives {1,1}, so the new
				// total can differ from value.
				for (int i = 0; i < this.columnWidths.Length; i++)
					this.columnWidths[i] = Math.Max(1, this.columnWidths[i] * value / old);
			}
		}

		internal int GetColumnWidth(int column)
		{
			return this.columnWidths[column];
		}

		internal void SetColumnWidth(int column, int width)
		{
			this.columnWidths[column] = width;
		}

		/// <summary>
		/// Places column at row, col of the set.
		/// </summary>
		public void Add(GridEXColumn column, int row, int col)
		{
			// A column index past the last one widens the set, and the added columns get width
			// 100.
			if (col >= this.columnCount)
				this.ColumnCount = col + 1;
			// A column sits in one set at a time, so it is taken out of its former set.
			if (column.columnSet != null && column.columnSet != this)
				column.columnSet.cells.Remove(column);
			column.columnSet = this;
			column.columnSetRow = row;
			column.columnSetColumn = col;
			if (!this.cells.Contains(column))
				this.cells.Add(column);
		}

		/// <summary>
		/// The columns of the set by [row, column].
		/// </summary>
		internal GridEXColumn[,] GetCells()
		{
			// The row count is the highest columnSetRow + 1, and unused cells stay null. When two
			// columns share a cell, the later one in the set wins.
			int rows = 0;
			foreach (GridEXColumn column in this.cells)
				rows = Math.Max(rows, column.columnSetRow + 1);
			GridEXColumn[,] result = new GridEXColumn[rows, this.columnCount];
			foreach (GridEXColumn column in this.cells)
				result[column.columnSetRow, column.columnSetColumn] = column;
			return result;
		}

		/// <summary>
		/// The column at row, column of the set, or null.
		/// </summary>
		public GridEXColumn this[int row, int column]
		{
			get
			{
				foreach (GridEXColumn c in this.cells)
				{
					if (c.columnSetRow == row && c.columnSetColumn == column)
						return c;
				}
				return null;
			}
		}

		internal StringFormat GetHeaderFormat(GridEXFormatStyle style)
		{
			StringFormat format = new StringFormat();
			format.LineAlignment = StringAlignment.Center;
			format.Trimming = StringTrimming.EllipsisCharacter;
			format.FormatFlags |= StringFormatFlags.NoWrap;
			return format;
		}
	}
}
