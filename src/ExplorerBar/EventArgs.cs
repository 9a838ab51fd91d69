using System;
using System.ComponentModel;
using System.Drawing;

namespace Janus.Windows.ExplorerBar
{
	public delegate void ItemEventHandler(object sender, ItemEventArgs e);

	public delegate void GroupEventHandler(object sender, GroupEventArgs e);

	public delegate void GroupCancelEventHandler(object sender, GroupCancelEventArgs e);

	public delegate void DrawExplorerBarAreaEventHandler(object sender, DrawExplorerBarAreaEventArgs e);

	public class ItemEventArgs : EventArgs
	{
		private ExplorerBarItem item;

		public ItemEventArgs(ExplorerBarItem item)
		{
			this.item = item;
		}

		public ExplorerBarItem Item
		{
			get { return item; }
		}
	}

	public class GroupEventArgs : EventArgs
	{
		private ExplorerBarGroup group;

		public GroupEventArgs(ExplorerBarGroup group)
		{
			this.group = group;
		}

		public ExplorerBarGroup Group
		{
			get { return group; }
		}
	}

	/// <summary>
	/// Setting Cancel lets a handler veto what is about to happen to the group.
	/// </summary>
	public class GroupCancelEventArgs : CancelEventArgs
	{
		private ExplorerBarGroup group;

		public GroupCancelEventArgs(ExplorerBarGroup group)
		{
			this.group = group;
		}

		public ExplorerBarGroup Group
		{
			get { return group; }
		}
	}

	/// <summary>
	/// Hands an area to an owner-draw handler; setting Handled skips the default drawing. The
	/// helpers draw the area or give its brush and colours as the control would.
	/// </summary>
	public class DrawExplorerBarAreaEventArgs : EventArgs
	{
		private Graphics graphics;
		private ExplorerBar explorerBar;
		private ExplorerBarArea area;
		private Rectangle bounds;
		private object item;
		private bool handled;

		public DrawExplorerBarAreaEventArgs(Graphics graphics, ExplorerBar explorerBar, ExplorerBarArea area, Rectangle bounds, object item)
		{
			this.graphics = graphics;
			this.explorerBar = explorerBar;
			this.area = area;
			this.bounds = bounds;
			this.item = item;
		}

		public Graphics Graphics { get { return graphics; } }

		public ExplorerBarArea Area { get { return area; } }

		public Rectangle Bounds { get { return bounds; } }

		public object Item { get { return item; } }

		/// <summary>
		/// False unless a handler sets it; then the control skips its own drawing of the area.
		/// </summary>
		public bool Handled
		{
			get { return handled; }
			set { handled = value; }
		}

		private ExplorerArea ExplorerArea
		{
			// Relies on the ExplorerBarArea values equalling the first three ExplorerArea values;
			// reordering either enum breaks this cast.
			get { return (ExplorerArea)area; }
		}

		public void DrawArea()
		{
			explorerBar.DrawArea(graphics, ExplorerArea, item);
		}

		public Brush GetBrush()
		{
			return explorerBar.GetBrush(ExplorerArea, item);
		}

		public Color GetBackColor()
		{
			return explorerBar.GetBackColor(ExplorerArea, item);
		}

		public Color GetForeColor()
		{
			return explorerBar.GetForeColor(ExplorerArea, item);
		}

		public Brush BeginGradientBrush()
		{
			return explorerBar.BeginGradientBrush(ExplorerArea, item);
		}
	}

	internal interface IDesignModeAccess
	{
		ExplorerBar ExplorerBar { get; }
	}

	/// <summary>
	/// Has no members; implementing it only marks a type.
	/// </summary>
	internal interface IProvideExplorerBarLayoutXml
	{
	}
}
