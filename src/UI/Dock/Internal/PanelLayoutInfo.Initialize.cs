using System;
using System.Drawing;

namespace Janus.Windows.UI.Dock.Internal
{
	internal partial class PanelLayoutInfo
	{
		/// <summary>
		/// Shared initialisation: an empty child list, visible, and no size or place yet (-1).
		/// </summary>
		private void Initialize()
		{
			this.panels = new PanelLayoutInfoCollection(this);
			this.visible = true;
			this.dockStyle = PanelDockStyle.Left;
			this.groupStyle = PanelGroupStyle.HorizontalTiles;
			this.location = new Point(-1, -1);
			this.size = new Size(-1, -1);
			this.relativeSize = -1;
		}
	}
}
