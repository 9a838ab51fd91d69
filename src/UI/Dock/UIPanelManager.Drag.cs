using System;
using Janus.Windows.UI.Dock.Internal;

namespace Janus.Windows.UI.Dock
{
	public partial class UIPanelManager
	{
		/// <summary>
		/// False when the panel or a group that holds it is closed.
		/// </summary>
		internal static bool IsPanelVisible(UIPanelBase panel)
		{
			UIPanelBase current = panel;
			while (current != null)
			{
				if (current.Closed)
				{
					return false;
				}
				current = current.ParentGroup;
			}
			return true;
		}

		/// <summary>
		/// Raised by the drag while the pointer moves, with where the panel would land.
		/// </summary>
		internal void RaiseDraggingPanel(PanelDragDropEventArgs e)
		{
			this.OnDraggingPanel(e);
		}

		/// <summary>
		/// Raised by the drag after the panel was dropped.
		/// </summary>
		internal void RaisePanelDrop(PanelDragDropEventArgs e)
		{
			this.OnPanelDrop(e);
		}
	}
}
