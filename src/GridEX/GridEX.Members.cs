using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// Members the other GridEX parts call and none of them defines: moving between rows and
	/// cells, the images and texts the grid draws with.
	/// </summary>
	public partial class GridEX
	{
		/// <summary>
		/// Whether position can become the current row: -3 (none), the filter row (-2) when
		/// filtering is on, the new row (-1) when it is shown, or a row in the list.
		/// </summary>
		private bool CanMoveToRow(int position)
		{
			if (position == emptyCurrentRow)
				return true;
			if (position == filterRowPosition)
				return this.cjz != FilterMode.None && this.cgi != null;
			if (position == newTopRowPosition)
				return this.cgi != null && this.cgi.i();
			return position >= 0 && position < this.cge;
		}

		/// <summary>
		/// Makes the row at position current (-3 clears the current row). False when the row
		/// could not be reached or the move was refused.
		/// </summary>
		internal bool MoveToRow(int position)
		{
			if (!this.CanMoveToRow(position))
				return false;
			if (position == emptyCurrentRow || this.cgg == null || this.cgg.a() == null)
			{
				this.SetCurrentRow(null);
				return position == emptyCurrentRow;
			}
			JNSBF record = this.cgg.a()[position];
			if (record == null)
				return false;
			GridEXRow row = this.g(record);
			this.SetCurrentRow(row);
			return this.cis == row;
		}

		/// <summary>
		/// Makes the first visible selectable column of the current row's table current.
		/// </summary>
		private void af()
		{
			if (this.cis == null || this.cis.Table == null)
			{
				this.cit = null;
				return;
			}
			if (this.cit != null && this.cit.Table == this.cis.Table && this.cit.Visible)
				return;
			foreach (GridEXColumn column in this.cis.Table.Columns.GetColumnsInPosition())
			{
				if (column.Visible && column.Selectable && !column.ActAsSelector)
				{
					this.cit = column;
					return;
				}
			}
			this.cit = null;
		}

		/// <summary>
		/// Whether item is the cell of a selector (check box) column.
		/// </summary>
		private bool IsRowSelector(JNSCK item)
		{
			return item != null && item.Column != null && item.Column.ActAsSelector;
		}

		/// <summary>
		/// The last visible column of row's table as shown.
		/// </summary>
		private GridEXColumn GetLastVisibleColumn(GridEXRow row)
		{
			if (row == null || row.Table == null)
				return null;
			GridEXColumn last = null;
			foreach (GridEXColumn column in row.Table.Columns.GetColumnsInPosition())
			{
				if (column.Visible && column.Selectable)
					last = column;
			}
			return last;
		}

		/// <summary>
		/// The image list that cells, headers and bound images take their images from.
		/// </summary>
		private ImageList GetBoundImages()
		{
			if (this.clh == ImageSource.ExternalImageList)
				return this.cip;
			return this.cli;
		}

		/// <summary>
		/// Records that the current edit changed the row's data.
		/// </summary>
		private void SetDataChangedInternal(GridEXRow row)
		{
			if (row != null)
			{
				row.SetDataChanged(true);
				this.invalidateRow(row);
			}
		}

		/// <summary>
		/// Expands a collapsed group row and collapses an expanded one.
		/// </summary>
		private void ToggleGroupExpanded(JNSBF row)
		{
			if (row == null)
				return;
			GridEXRow gridRow = this.g(row);
			gridRow.Expanded = !gridRow.Expanded;
			this.InvalidateRecords();
		}
	}
}
