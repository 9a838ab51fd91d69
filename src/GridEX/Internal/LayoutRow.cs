using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// One laid-out row of the grid: Items holds its items (LayoutItem) in drawing order, Bounds its bounds,
	/// Height its height, Table its table, GridEXRow the grid row it shows, rowType its kind and Position its row
	/// position.
	/// </summary>
	internal class LayoutRow
	{
		internal ArrayList Items = new ArrayList();
		internal GridEXTable Table;
		internal LayoutRowType rowType;
		internal Rectangle Bounds;
		internal int Height;
		internal GridEXRow GridEXRow;
		internal int Position = GridEX.emptyCurrentRow;

		/// <summary>
		/// Whether the row draws a top border (the first row under the headers).
		/// </summary>
		internal bool DrawTopBorder;

		internal LayoutRowType RowType
		{
			get { return this.rowType; }
		}

		internal Rectangle GetRowRect()
		{
			return this.Bounds;
		}

		internal LayoutRow(GridEXTable table, LayoutRowType type)
		{
			this.Table = table;
			this.rowType = type;
		}

		/// <summary>
		/// The right edge of the first frozenColumns cells, measured from the row's left.
		/// </summary>
		internal int GetFrozenColumnsRight(int frozenColumns)
		{
			int right = this.Bounds.X;
			int count = 0;
			foreach (LayoutItem item in this.Items)
			{
				if (count >= frozenColumns)
					break;
				if (item.Column != null && item.Column.Visible)
				{
					right = Math.Max(right, item.Bounds.Right);
					count++;
				}
			}
			return right;
		}

		/// <summary>
		/// The rectangle of the row's cells area (the row bounds less its row header).
		/// </summary>
		internal Rectangle GetCellsRect()
		{
			Rectangle r = this.Bounds;
			foreach (LayoutItem item in this.Items)
			{
				if (item.ItemType == LayoutItemType.RowHeader)
				{
					r.Width -= item.Bounds.Right - r.X;
					r.X = item.Bounds.Right;
					break;
				}
			}
			return r;
		}

		/// <summary>
		/// Places the row (and its items) with its top at y.
		/// </summary>
		internal void SetTop(int y)
		{
			int dy = y - this.Bounds.Y;
			if (dy == 0)
				return;
			this.Bounds.Y += dy;
			foreach (LayoutItem item in this.Items)
			{
				item.Bounds.Y += dy;
				// A cell's buttons move with it.
				if (item.ChildItems != null)
					foreach (LayoutItem button in item.ChildItems)
						button.Bounds.Y += dy;
			}
		}

		/// <summary>
		/// Item bounds are kept in the row's own coordinates already.
		/// </summary>
		internal Rectangle GetItemRect(Rectangle bounds)
		{
			return bounds;
		}

		internal LayoutItem GetColumnElement(GridEXColumn column)
		{
			foreach (LayoutItem item in this.Items)
			{
				if (item.Column == column && (item.ItemType == LayoutItemType.Cell || item.ItemType == LayoutItemType.ColumnHeader || item.ItemType == LayoutItemType.FilterRowCell || item.ItemType == LayoutItemType.TotalRowCell || item.ItemType == LayoutItemType.GroupTotalCell || item.ItemType == LayoutItemType.CardCell))
					return item;
			}
			return null;
		}

		/// <summary>
		/// Releases the items' references once the layout is no longer needed.
		/// </summary>
		internal void ReleaseReferences()
		{
			foreach (LayoutItem item in this.Items)
				item.ReleaseReferences();
			this.Items.Clear();
			this.GridEXRow = null;
		}
	}
}
