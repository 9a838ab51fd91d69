using System;
using System.Drawing;

namespace Janus.Windows.UI.Dock
{
	public partial class TabbedMdiSettings
	{
		/// <summary>
		/// Creates the owned styles and padding, then sets every default.
		/// </summary>
		private void Initialize()
		{
			// These parts are created before SetDefaults and are owned by these settings, so their
			// changes are reported back here.
			this.windowPadding = new PanelPadding(this, 0, 0, 0, 0);
			this.tabStripFormatStyle = new UIFormatStyle(this);
			this.tabStateStyles = new UIStateStyles(this);
			this.SetDefaults();
		}

		private void SetDefaults()
		{
			this.borderColor = Color.Empty;
			this.visualStyle = PanelVisualStyle.UseDefault;
			this.imageSize = Size.Empty;
			this.useFormIcons = false;
			this.allowDrag = true;
			this.groupOrientation = MdiGroupOrientation.Horizontal;
			this.showCloseButton = true;
			this.scrollButtons = TabScrollButtons.Automatic;
			this.tabCaptionTrimming = StringTrimming.Character;
			this.maxTabSize = 0;
			this.useThemes = InheritableBoolean.Default;
		}

		public void Reset()
		{
			this.SetDefaults();
			this.windowPadding.Reset();
			this.tabStripFormatStyle.Reset();
			this.tabStateStyles.Reset();
			// A single OnSettingChanged is raised once every part is reset. The padding's Reset
			// also reports through PropertyChange.
			this.OnSettingChanged();
		}
	}
}
