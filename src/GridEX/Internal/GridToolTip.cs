using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// The grid's tool tip for cells and headers: Location is the place asked for, ItemBounds the bounds of the
	/// item it tells about.
	/// </summary>
	internal class GridToolTip : IDisposable
	{
		private GridEX gridEX;
		private ToolTip toolTip = new ToolTip();
		internal Point Location;
		internal Rectangle ItemBounds;
		private bool multiline;
		private Size maximumSize;

		internal GridToolTip(GridEX gridEX)
		{
			this.gridEX = gridEX;
		}

		internal void SetMultiline(bool multiline)
		{
			this.multiline = multiline;
		}

		internal void SetMaximumSize(Size maximumSize)
		{
			this.maximumSize = maximumSize;
		}

		/// <summary>
		/// Shows text beside the item (an empty text hides the tip).
		/// </summary>
		internal void Show(string text)
		{
			if (text == null || text.Length == 0)
			{
				this.Hide();
				return;
			}
			Point p = this.Location.IsEmpty ? new Point(this.ItemBounds.Left, this.ItemBounds.Bottom) : this.Location;
			p = this.gridEX.PointToClient(p);
			this.toolTip.Show(text, this.gridEX, p);
		}

		internal void Hide()
		{
			this.toolTip.Hide(this.gridEX);
		}

		public void Dispose()
		{
			this.toolTip.Dispose();
		}
	}
}
