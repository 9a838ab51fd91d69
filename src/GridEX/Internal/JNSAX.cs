using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// The grid's data manager: it holds the currency manager of the bound list and the row
	/// manager (JNSCU) built over it by Bind.
	/// </summary>
	internal class JNSAX : IDisposable
	{
		private GridEX gridEX;
		private bool designMode;
		private CurrencyManager bindingDataSource;
		private JNSCU rows;

		internal JNSAX(GridEX gridEX, bool designMode)
		{
			this.gridEX = gridEX;
			this.designMode = designMode;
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

		/// <summary>
		/// The row manager, null before Bind.
		/// </summary>
		internal JNSCU a()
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
			this.rows = new JNSCU(this);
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
		/// Adds a new item to the bound list for a new-record row and gives the row its data.
		/// </summary>
		internal void InsertListItem(JNSBF row)
		{
			if (this.bindingDataSource == null)
				return;
			this.bindingDataSource.AddNew();
			row.SetDataRow(this.bindingDataSource.Current);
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
