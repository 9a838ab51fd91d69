using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// What a paint pass of the grid shares: the bounds laid out, the drop targets of a header drag,
	/// the group-by box alignment and the base style of the items.
	/// </summary>
	internal class GridPaintArgs
	{
		private GridEX gridEX;
		internal Rectangle LayoutBounds;
		internal GridEXColumn DropTargetColumn;
		internal GridEXGroup DropTargetGroup;
		internal TextAlignment GroupByBoxAlignment;
		internal object Renderer;

		internal GridPaintArgs(GridEX gridEX)
		{
			this.gridEX = gridEX;
		}

		/// <summary>
		/// The style items are measured and drawn with when they have none of their own.
		/// </summary>
		internal GridEXFormatStyle GetBaseStyle()
		{
			GridEXFormatStyle style = new GridEXFormatStyle();
			style.Font = this.gridEX.Font;
			style.ForeColor = this.gridEX.ForeColor;
			return style;
		}
	}

	/// <summary>
	/// A group of layout items measured and drawn together (LayoutItem items).
	/// </summary>
	internal class ItemGroup
	{
		internal ArrayList Items = new ArrayList();
	}

	/// <summary>
	/// Groups of layout items kept between layouts; Reset drops them.
	/// </summary>
	internal class ItemGroupCollection : ArrayList
	{
		internal void Reset()
		{
			this.Clear();
		}
	}

	/// <summary>
	/// The mark drawn where a dragged header would drop.
	/// </summary>
	internal class DropIndicator
	{
		/// <summary>
		/// Draws the mark with the paint pass's renderer; false when there is none, so the grid
		/// draws the mark itself.
		/// </summary>
		internal bool Paint(GridPaintArgs args)
		{
			return args.Renderer != null;
		}
	}
}
