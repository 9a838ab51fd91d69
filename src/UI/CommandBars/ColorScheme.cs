using System.Drawing;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.CommandBars
{
	/// <summary>
	/// The colours of the popup menus for a visual style.
	/// </summary>
	internal class ColorScheme
	{
		internal Color MenuCheckBackgroundLight;
		internal Color MenuCheckBackgroundDark;
		internal Color MenuImageBackground;
		internal Color MenuImageBackgroundGradient;
		internal Color MenuInfrequentBackground;
		internal Color MenuInfrequentBackgroundGradient;
		internal Color MenuHotBackground;
		internal Color MenuSelectedBackground;

		internal void SetStyle(VisualStyle style)
		{
			MenuCheckBackgroundLight = SystemColors.Menu;
			if (style == VisualStyle.Standard)
			{
				MenuCheckBackgroundDark = SystemColors.Control;
				MenuImageBackground = SystemColors.Menu;
				MenuImageBackgroundGradient = SystemColors.Menu;
				MenuInfrequentBackground = SystemColors.Control;
				MenuInfrequentBackgroundGradient = SystemColors.Control;
				MenuHotBackground = SystemColors.Highlight;
				MenuSelectedBackground = SystemColors.Highlight;
			}
			else
			{
				MenuCheckBackgroundLight = UIHelper.a(SystemColors.Window, SystemColors.Highlight, 0.8f);
				MenuCheckBackgroundDark = UIHelper.a(SystemColors.Window, SystemColors.Highlight, 0.6f);
				MenuImageBackground = SystemColors.Control;
				MenuImageBackgroundGradient = style == VisualStyle.Office2003 ? SystemColors.ControlDark : SystemColors.Control;
				MenuInfrequentBackground = SystemColors.ControlLight;
				MenuInfrequentBackgroundGradient = SystemColors.ControlLight;
				MenuHotBackground = UIHelper.a(SystemColors.Window, SystemColors.Highlight, 0.7f);
				MenuSelectedBackground = UIHelper.a(SystemColors.Window, SystemColors.Highlight, 0.7f);
			}
		}
	}
}
