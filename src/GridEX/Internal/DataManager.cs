using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// The grid's data manager: it holds the currency manager of the bound list and the row
	/// manager (RowManager) built over it by Bind.
	/// </summary>
	internal class DataManager : IDisposable
	{
		private GridEX gridEX;
		private CurrencyManager bindingDataSource;
		private RowManager rows;
		private RowConfiguration configuration;

		internal DataManager(GridEX gridEX, bool designMode)
		{
			this.gridEX = gridEX;
		}

		internal GridEX GridEXInternal
		{
			get { return this.gridEX; }
		}

		internal CurrencyManager BindingDataSource
		{
			get { return this.bindingDataSource; }
			set { this.bindingDataSource = value; }
		}

		internal RowConfiguration ConfigurationInternal
		{
			get
			{
				if (this.configuration == null)
					this.configuration = new RowConfiguration(this);
				return this.configuration;
			}
		}

		/// <summary>
		/// The row manager, null before Bind.
		/// </summary>
		internal RowManager GetRows()
		{
			return this.rows;
		}

		/// <summary>
		/// Builds the rows of the bound list.
		/// </summary>
		internal void Bind()
		{
			if (this.rows != null)
				this.rows.Release();
			this.rows = new RowManager(this);
			GridEXTable root = this.gridEX == null ? null : this.gridEX.RootTable;
			IList list = this.bindingDataSource == null ? null : this.bindingDataSource.List;
			this.rows.rootRow.SetParentRowOwner(new ChildTableRows(this.rows.rootRow, root, list));
			if (this.bindingDataSource != null)
				this.rows.MakeList(this.bindingDataSource);
			else
				this.rows.MakeList();
		}

		/// <summary>
		/// Makes the columns read their properties afresh before rows are sorted or grouped.
		/// </summary>
		internal void PrepareSort()
		{
			if (this.gridEX == null)
				return;
			foreach (GridEXTable table in this.gridEX.Tables)
			{
				foreach (GridEXColumn column in table.Columns)
					column.ResetPropertyDescriptor();
			}
		}

		/// <summary>
		/// Loads the child lists of row. They are made from the row's related lists the first
		/// time a child table asks for them, so nothing needs reading here.
		/// </summary>
		internal void InsertListItem(InternalRow row)
		{
		}

		public void Dispose()
		{
			if (this.rows != null)
			{
				this.rows.Release();
				this.rows = null;
			}
			this.bindingDataSource = null;
		}
	}
}
