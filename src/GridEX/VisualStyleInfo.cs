using System;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// Gives the visual style information of a ControlStyle. Without themes (as under Mono) every
	/// area answers the classic look: system colours, no visual style.
	/// </summary>
	internal class VisualStyleManager
	{
		private ControlStyle owner;
		private VisualStyleInfo info;

		internal VisualStyleManager(ControlStyle owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// The painter of a button or header item in the classic look.
		/// </summary>
		internal LayoutItemPainter CreatePainter(LayoutItem item)
		{
			return new GridColorScheme().GetCellPainter(item);
		}

		internal VisualStyleInfo GetVisualStyleInfo()
		{
			if (this.info == null)
				this.info = new VisualStyleInfo(this.owner);
			return this.info;
		}
	}

	/// <summary>
	/// The visual style of an area: whether a theme draws it and the colour table it uses.
	/// </summary>
	internal class VisualStyleInfo
	{
		private ControlStyle owner;
		private GridColorTable colors = new GridColorTable();

		internal VisualStyleInfo(ControlStyle owner)
		{
			this.owner = owner;
		}

		internal VisualStyle VisualStyle
		{
			get { return this.owner.VisualStyle; }
		}

		/// <summary>
		/// Whether a theme draws the area: never, as no theme is open.
		/// </summary>
		internal bool UseVisualStyle
		{
			get { return false; }
		}

		internal GridColorTable VSM
		{
			get { return this.colors; }
		}
	}

	/// <summary>
	/// The colours of the grid's areas in the classic look.
	/// </summary>
	internal class GridColorTable
	{
		internal Color GetColor(GridColors color)
		{
			switch (color)
			{
				case GridColors.Control:
				case GridColors.Header:
				case GridColors.HeaderGradient:
				case GridColors.Button:
				case GridColors.ButtonGradient:
				case GridColors.GroupByBox:
				case GridColors.GroupByBoxGradient:
				case GridColors.CardCaption:
				case GridColors.CardCaptionGradient:
				case GridColors.PressedElement:
				case GridColors.PressedElementGradient:
					return SystemColors.Control;
				case GridColors.HeaderText:
				case GridColors.ButtonText:
				case GridColors.CardCaptionText:
				case GridColors.GroupRowText:
					return SystemColors.ControlText;
				case GridColors.GroupByBoxInfo:
				case GridColors.GroupByBoxInfoGradient:
				case GridColors.GroupRow:
				case GridColors.GroupRowGradient:
					return SystemColors.ControlLight;
				case GridColors.GroupByBoxInfoText:
					return SystemColors.GrayText;
				case GridColors.ControlBorder:
				case GridColors.Gridline:
				case GridColors.HotElementBorder:
					return SystemColors.ControlDark;
				case GridColors.AlternatingRow:
					return SystemColors.Window;
				case GridColors.SelectedInactive:
					return SystemColors.Control;
				case GridColors.HotElement:
				case GridColors.HotElementGradient:
					return SystemColors.ControlLightLight;
			}
			return SystemColors.Control;
		}

		/// <summary>
		/// The name of the theme colour scheme in use: empty, as no theme is open.
		/// </summary>
		internal string GetColorSchemeName()
		{
			return "";
		}
	}
}
