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
	/// double-clicking it or by dragging it onto the grid (onto a header: it takes that header's
	/// place); a header dragged over the window is hidden when dropped there.
	/// </summary>
	public class GridEXFieldChooser : Form
	{
		private GridEX gridEX;
		private GridEXTable table;
		private ListBox list = new ListBox();
		private GridEXColumn dragged;

		public GridEXFieldChooser()
		{
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Size = new Size(160, 220);
			this.list.Dock = DockStyle.Fill;
			this.list.DoubleClick += new EventHandler(this.ListDoubleClick);
			this.list.MouseDown += new MouseEventHandler(this.ListMouseDown);
			this.list.MouseUp += new MouseEventHandler(this.ListMouseUp);
			this.Controls.Add(this.list);
		}

		/// <summary>
		/// Shows the window (at the grid's lower right corner the first time) with the hidden
		/// columns of table (of the grid's root table when null).
		/// </summary>
		internal void SetGridEX(GridEX gridEX, GridEXTable table, bool showTableList)
		{
			this.gridEX = gridEX;
			this.table = table != null ? table : gridEX.RootTable;
			this.b();
			if (!this.Visible)
			{
				this.Location = gridEX.PointToScreen(new Point(gridEX.Width - this.Width, gridEX.Height - this.Height));
				this.Show();
			}
		}

		/// <summary>
		/// The grid forgets the closed window (a later ShowFieldChooser makes a new one).
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			if (this.gridEX != null)
				this.gridEX.DestroyFieldChooser();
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
					this.list.Items.Add(GridUtilities.GetColumnCaption(this.table.GridEX, column));
			}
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

		private void ListMouseDown(object sender, MouseEventArgs e)
		{
			int index = this.list.IndexFromPoint(e.X, e.Y);
			this.dragged = e.Button == MouseButtons.Left && index >= 0 ? this.Column((string)this.list.Items[index]) : null;
		}

		/// <summary>
		/// A column dropped on the grid is shown; dropped on a header it takes that header's place.
		/// </summary>
		private void ListMouseUp(object sender, MouseEventArgs e)
		{
			GridEXColumn column = this.dragged;
			this.dragged = null;
			if (column == null || this.gridEX == null || this.e())
				return;
			Point point = this.gridEX.PointToClient(Control.MousePosition);
			if (!this.gridEX.ClientRectangle.Contains(point))
				return;
			if (this.gridEX.HitTest(point.X, point.Y) == GridArea.ColumnHeader)
			{
				GridEXColumn target = this.gridEX.ColumnFromPoint(point.X, point.Y);
				if (target != null && target.Table == column.Table)
					column.Position = target.Position;
			}
			column.Visible = true;
			this.b();
		}

		private GridEXColumn Column(string caption)
		{
			foreach (GridEXColumn column in this.table.Columns)
			{
				if (!column.Visible && (column.Caption == caption || column.Key == caption))
					return column;
			}
			return null;
		}

		private void ListDoubleClick(object sender, EventArgs e)
		{
			if (this.table == null || this.list.SelectedItem == null)
				return;
			GridEXColumn column = this.Column((string)this.list.SelectedItem);
			if (column != null)
				column.Visible = true;
			this.b();
		}
	}
}
