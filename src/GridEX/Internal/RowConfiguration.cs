using System;
using System.Collections;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// The data side of the grid's rows: the currency manager of the bound list, how its items are
	/// removed, and the record of an item or a position.
	/// </summary>
	internal class RowConfiguration
	{
		private DataManager owner;
		private RowConfigurationCollection configurations;

		internal RowConfiguration(DataManager owner)
		{
			this.owner = owner;
		}

		internal CurrencyManager CurrencyManager
		{
			get { return this.owner.BindingDataSource; }
		}

		internal bool HasCurrencyManager
		{
			get { return this.CurrencyManager != null; }
		}

		/// <summary>
		/// Whether items are removed through the list (it is not read-only and not fixed-size).
		/// </summary>
		internal bool AllowCurrencyChanges
		{
			get
			{
				IList list = this.CurrencyManager == null ? null : this.CurrencyManager.List;
				return list != null && !list.IsReadOnly && !list.IsFixedSize;
			}
		}

		internal object CurrentItem
		{
			get
			{
				CurrencyManager manager = this.CurrencyManager;
				if (manager == null || manager.Position < 0 || manager.Position >= manager.Count)
					return null;
				return manager.Current;
			}
		}

		internal RowConfigurationCollection Configurations
		{
			get
			{
				if (this.configurations == null)
					this.configurations = new RowConfigurationCollection(this);
				return this.configurations;
			}
		}

		internal void RemoveItem(int position)
		{
			IList list = this.CurrencyManager == null ? null : this.CurrencyManager.List;
			if (list != null && position >= 0 && position < list.Count)
				list.RemoveAt(position);
		}

		/// <summary>
		/// Removes the item at position from a list that allows no currency changes: it is
		/// taken out of the grid's rows only.
		/// </summary>
		internal void DeleteRow(int position)
		{
			RowManager rows = this.owner.GetRows();
			if (rows == null)
				return;
			for (int i = 0; i < rows.ListDisplayCount; i++)
			{
				InternalRow row = rows.GetDisplayedRow(i);
				if (row != null && row.BoundIndex == position)
				{
					row.RemoveRow(false);
					break;
				}
			}
			rows.MakeList();
		}

		/// <summary>
		/// Called at the first change of a bottom new row. Its pending item was added straight to
		/// the list (GridEX.BeginNewRecord), apart from the grid's currency manager, so no manager
		/// is made and the rows are not bound again (binding makes the pending item the current record).
		/// </summary>
		internal void NewCurrencyManager()
		{
		}

		internal void InitRows()
		{
			this.owner.Bind();
		}

		/// <summary>
		/// The record shown at position (-1 the new row, -2 the filter row).
		/// </summary>
		internal InternalRow GetRecord(int position)
		{
			RowManager rows = this.owner.GetRows();
			return rows == null ? null : rows.GetDisplayedRow(position);
		}

		/// <summary>
		/// The record whose data item is item.
		/// </summary>
		internal InternalRow FindRecord(object item)
		{
			RowManager rows = this.owner.GetRows();
			if (rows == null || item == null)
				return null;
			for (int i = 0; i < rows.ListDisplayCount; i++)
			{
				InternalRow row = rows.GetDisplayedRow(i);
				if (row != null && object.Equals(row.Data, item))
					return row;
			}
			return null;
		}
	}

	/// <summary>
	/// The configurations of a grid's tables; the root's serves every table of a flat list.
	/// </summary>
	internal class RowConfigurationCollection
	{
		private RowConfiguration root;

		internal RowConfigurationCollection(RowConfiguration root)
		{
			this.root = root;
		}

		internal RowConfiguration Find(GridEXTable table)
		{
			return this.root;
		}
	}
}
