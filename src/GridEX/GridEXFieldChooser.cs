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
	/// A small window listing the columns hidden from a grid's table. A column is shown again by
	/// double-clicking it; a header dragged over the window is hidden when dropped there.
	/// </summary>
	public class GridEXFieldChooser : Form
	{
		private GridEX gridEX;
		private GridEXTable table;
		private ListBox list = new ListBox();

		public GridEXFieldChooser()
		{
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Size = new Size(160, 220);
			this.list.Dock = DockStyle.Fill;
			this.list.DoubleClick += new EventHandler(this.ListDoubleClick);
			this.Controls.Add(this.list);
		}

		/// <summary>
		/// Shows the hidden columns of table (of the grid's root table when null).
		/// </summary>
		internal void SetGridEX(GridEX gridEX, GridEXTable table, bool showTableList)
		{
			this.gridEX = gridEX;
			this.table = table != null ? table : gridEX.RootTable;
			this.b();
		}

		/// <summary>
		/// Fills the list with the hidden columns.
		/// </summary>
		internal void b()
		{
			this.list.Items.Clear();
			if (this.table == null)
				return;
			foreach (GridEXColumn column in this.table.Columns)
			{
				if (!column.Visible)
					this.list.Items.Add(column.Caption.Length > 0 ? column.Caption : column.Key);
			}
		}

		/// <summary>
		/// A header drag ended: the list shows the columns now hidden.
		/// </summary>
		internal void d()
		{
			this.b();
		}

		/// <summary>
		/// Whether the mouse is over the window (a dragged header dropped now is hidden).
		/// </summary>
		internal bool e()
		{
			return this.Visible && this.Bounds.Contains(Control.MousePosition);
		}

		internal void UpdateColorTable()
		{
			this.list.BackColor = SystemColors.Window;
			this.Invalidate();
		}

		private void ListDoubleClick(object sender, EventArgs e)
		{
			if (this.table == null || this.list.SelectedItem == null)
				return;
			string caption = (string)this.list.SelectedItem;
			foreach (GridEXColumn column in this.table.Columns)
			{
				if (!column.Visible && (column.Caption == caption || column.Key == caption))
				{
					column.Visible = true;
					break;
				}
			}
			this.b();
		}
	}
}
