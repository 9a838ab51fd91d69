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
	/// The columns of a table. A column's Index is its place here (and in a row's Cells); its
	/// Position is its place as shown.
	/// </summary>
	public class GridEXColumnCollection : CollectionBase
	{
		private GridEXTable table;

		internal GridEXColumnCollection(GridEXTable table)
		{
			this.table = table;
		}

		/// <summary>
		/// The column whose value is the caption of each card.
		/// </summary>
		public GridEXColumn CardCaptionColumn
		{
			get { return this.cardCaptionColumn; }
			set { this.cardCaptionColumn = value; }
		}

		private GridEXColumn cardCaptionColumn;

		internal GridEXTable Table
		{
			get { return this.table; }
		}

		public GridEXColumn this[int index]
		{
			get { return (GridEXColumn)InnerList[index]; }
		}

		public GridEXColumn this[string key]
		{
			get
			{
				foreach (GridEXColumn column in InnerList)
				{
					// Keys match ignoring case. The first match in Index order wins, and the
					// result is null when no key matches.
					if (string.Compare(column.Key, key, true) == 0)
						return column;
				}
				return null;
			}
		}

		public GridEXColumn Add(string key, string dataMember)
		{
			// The column is bound only when dataMember is non-empty; with a null or empty
			// dataMember it is created unbound.
			GridEXColumn column = new GridEXColumn(key, key, dataMember, typeof(string), dataMember != null && dataMember.Length > 0);
			this.Add(column);
			return column;
		}

		public int Add(GridEXColumn column)
		{
			if (column == null)
				throw new ArgumentNullException();
			// A column belongs to one collection at a time, so it must be removed from the other
			// one first.
			if (column.collection != null)
				throw new InvalidOperationException();
			column.collection = this;
			column.index = InnerList.Add(column);
			// A new column is shown last: its Position equals its Index, which is the count before
			// adding.
			column.position = column.index;
			column.ResetPropertyDescriptor();
			this.Changed();
			return column.index;
		}

		public void Remove(GridEXColumn column)
		{
			if (column == null || column.collection != this)
				return;
			int position = column.position;
			InnerList.Remove(column);
			column.collection = null;
			// Closes the gap in Position left by the removed column. With positions 0..4, removing
			// the one at 2 moves 3 and 4 to 2 and 3.
			foreach (GridEXColumn c in InnerList)
			{
				if (c.position > position)
					c.position--;
			}
			// Indexes after the removed column also drop by one, so Index stays equal to the place
			// in the list.
			this.UpdateIndexes();
			this.Changed();
		}

		public GridEXColumn GetColumnInPosition(int position)
		{
			foreach (GridEXColumn column in InnerList)
			{
				if (column.position == position)
					return column;
			}
			return null;
		}

		/// <summary>
		/// The first visible column as shown, or null when no column is visible.
		/// </summary>
		internal GridEXColumn a()
		{
			GridEXColumn first = null;
			foreach (GridEXColumn column in InnerList)
			{
				if (column.Visible && (first == null || column.position < first.position))
					first = column;
			}
			return first;
		}

		/// <summary>
		/// The columns in the order they are shown.
		/// </summary>
		internal GridEXColumn[] GetColumnsInPosition()
		{
			GridEXColumn[] columns = new GridEXColumn[InnerList.Count];
			InnerList.CopyTo(columns);
			Array.Sort(columns, delegate(GridEXColumn x, GridEXColumn y) { return x.position.CompareTo(y.position); });
			return columns;
		}

		/// <summary>
		/// Shows column at position, shifting the columns between.
		/// </summary>
		internal void MoveTo(GridEXColumn column, int position)
		{
			// An out-of-range position is clamped into 0..Count-1 rather than rejected.
			if (position < 0)
				position = 0;
			if (position >= InnerList.Count)
				position = InnerList.Count - 1;
			int old = column.position;
			if (old == position)
				return;
			foreach (GridEXColumn c in InnerList)
			{
				if (c == column)
					continue;
				// Moving right shifts the columns in between one place left, and moving left
				// shifts them one place right. Moving position 1 to 3 sends the columns at 2 and 3
				// to 1 and 2.
				if (old < position && c.position > old && c.position <= position)
					c.position--;
				else if (old > position && c.position >= position && c.position < old)
					c.position++;
			}
			column.position = position;
			this.Changed();
		}

		protected override void OnClear()
		{
			base.OnClear();
			// OnClear runs before the list is emptied, so the columns are still there to be
			// detached.
			foreach (GridEXColumn column in InnerList)
				column.collection = null;
		}

		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			this.Changed();
		}

		private void UpdateIndexes()
		{
			for (int i = 0; i < InnerList.Count; i++)
				((GridEXColumn)InnerList[i]).index = i;
		}

		private void Changed()
		{
			if (this.table != null && this.table.GridEX != null)
				this.table.GridEX.InvalidateRecords();
		}
	}
}
