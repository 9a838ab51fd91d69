using System;
using System.Drawing;

namespace Janus.Windows.UI.Dock.Internal
{
	/// <summary>
	/// A holder of panels: the manager for the top-level panels, a group for its children.
	/// UIPanelCollection asks it before and tells it after each change.
	/// </summary>
	internal interface IPanelOwner
	{
		PanelLayoutInfo GetPanelInfo(PanelDockState dockState);

		bool OnPanelAdd(UIPanelBase panel, int index);

		void OnPanelAdded(UIPanelBase panel);

		bool OnPanelMove(UIPanelBase panel, int index);

		void OnPanelMoved(UIPanelBase panel);

		bool OnPanelRemove(UIPanelBase panel);

		void OnPanelRemoved(UIPanelBase panel);

		UIPanelManager PanelManager { get; }

		UIPanelCollection Panels { get; }

		Guid Id { get; }

		void InvalidateLayout();
	}

	/// <summary>
	/// A panel that can tell where a dragged panel would land over it.
	/// </summary>
	internal interface IPanelDropTarget
	{
		PanelDropInfo GetDropInfo(UIPanelBase panel, Point screenPoint);
	}

	internal interface ISizingFilterOwner
	{
		void CancelSizing();

		void EraseSizingBar();
	}
}
