using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI.CommandBars
{
	/// <summary>
	/// The band on one edge of the form that holds the docked command bars, in rows (SubRow).
	/// </summary>
	[ToolboxItem(false)]
	public partial class UIRebar : Control
	{
		private UICommandManager commandManager;
		private ArrayList subRows = new ArrayList();
		private bool recalculating;
		internal bool isHorizontal;
		internal bool isInitializing;
		internal UICommandManager outerControl;

		internal UIRebar(UICommandManager commandManager, BarsDockStyle dock)
		{
			this.commandManager = commandManager;
			outerControl = commandManager;
			isHorizontal = dock == BarsDockStyle.Top || dock == BarsDockStyle.Bottom;
			switch (dock)
			{
				case BarsDockStyle.Top:
					Dock = DockStyle.Top;
					break;
				case BarsDockStyle.Bottom:
					Dock = DockStyle.Bottom;
					break;
				case BarsDockStyle.Left:
					Dock = DockStyle.Left;
					break;
				default:
					Dock = DockStyle.Right;
					break;
			}
			if (isHorizontal)
				Height = 0;
			else
				Width = 0;
		}

		[Browsable(false)]
		public UICommandManager CommandManager
		{
			get { return commandManager; }
		}

		internal bool IsVertical
		{
			get { return !isHorizontal; }
		}

		internal ArrayList GetSubRows()
		{
			return subRows;
		}

		internal bool IsLayoutEnabled()
		{
			return !isInitializing && (commandManager == null || !commandManager.IsLayoutSuspended);
		}

		/// <summary>
		/// Docks a bar in the row of its RowIndex, making the row when there is none.
		/// </summary>
		internal void AddBar(UICommandBar bar)
		{
			SubRow row = null;
			int insertAt = subRows.Count;
			for (int i = 0; i < subRows.Count; i++)
			{
				SubRow r = (SubRow)subRows[i];
				if (r.RowIndex == bar.RowIndex)
				{
					row = r;
					break;
				}
				if (r.RowIndex > bar.RowIndex)
				{
					insertAt = i;
					break;
				}
			}
			if (row == null)
			{
				row = new SubRow(this, bar.RowIndex, null);
				subRows.Insert(insertAt, row);
				RecalculateLayout();
			}
			bar.initialRowIndex = bar.RowIndex;
			if (bar.Parent != this)
				Controls.Add(bar);
			Point location = bar.GetDockLocation();
			bar.Location = isHorizontal ? new Point(location.X, row.RowBounds.Top) : new Point(row.RowBounds.Left, location.Y);
			row.BarsCollection.Add(bar);
		}

		/// <summary>Gets the index of the row under a point of the rebar; past the last row, a new row's index.</summary>
		internal int GetRowIndexAt(Point point)
		{
			int last = -1;
			foreach (SubRow row in subRows)
			{
				int start = isHorizontal ? row.RowBounds.Top : row.RowBounds.Left;
				int end = start + row.Height;
				int p = isHorizontal ? point.Y : point.X;
				if (p >= start && p < end)
					return row.RowIndex;
				last = row.RowIndex;
			}
			int first = subRows.Count > 0 ? ((SubRow)subRows[0]).RowIndex : 0;
			if ((isHorizontal ? point.Y : point.X) < 0)
				return first - 1;
			return last + 1;
		}

		/// <summary>
		/// Gets the bars of a row, those of its partner rows included, in their order along the row.
		/// </summary>
		internal ArrayList a(int rowIndex, bool visibleOnly)
		{
			ArrayList result = new ArrayList();
			foreach (SubRow row in subRows)
			{
				if (row.RowIndex != rowIndex)
					continue;
				for (SubRow part = row; part != null; part = part.NextRow)
				{
					foreach (UICommandBar bar in part.BarsCollection.SortedHorzVert(isHorizontal, false))
					{
						if (!visibleOnly || bar.Visible)
							result.Add(bar);
					}
				}
			}
			return result;
		}

		internal void UpdateSubRowSize(SubRow row)
		{
			RecalculateLayout();
		}

		/// <summary>
		/// Stacks the rows across the rebar and sizes the rebar to hold them.
		/// </summary>
		internal void RecalculateLayout()
		{
			if (recalculating || !IsLayoutEnabled())
				return;
			recalculating = true;
			try
			{
				int offset = 0;
				foreach (SubRow row in (ArrayList)subRows.Clone())
				{
					int thickness = Math.Max(row.LargerHeight, 1);
					Rectangle bounds = isHorizontal ? new Rectangle(0, offset, Width, thickness) : new Rectangle(offset, 0, thickness, Height);
					row.Refresh(bounds);
					offset += row.Height;
				}
				if (isHorizontal)
					Height = offset;
				else
					Width = offset;
			}
			finally
			{
				recalculating = false;
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			RecalculateLayout();
		}
	}
}
