using System;

namespace Janus.Windows.GridEX.Internal
{
	internal partial class TableLayout
	{
		/// <summary>
		/// Starts the columns offset after the left edge (the indent of a child table) and, with adjust, narrows
		/// them in proportion so that the whole layout (TotalWidth) fits in width.
		/// </summary>
		internal void FitColumns(int offset, int width, bool adjust)
		{
			this.widthOffset = offset;
			int columnsWidth = this.GetColumnsWidth(0, this.ColumnCount - 1);
			if (!adjust || columnsWidth <= width - offset || width <= offset)
				return;
			for (int index = 0; index < this.columnWidths.Length; index++)
				this.columnWidths[index] = this.columnWidths[index] * (width - offset) / columnsWidth;
		}
	}
}
