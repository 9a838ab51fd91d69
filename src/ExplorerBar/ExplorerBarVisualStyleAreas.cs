using System;
using System.ComponentModel;

namespace Janus.Windows.ExplorerBar
{
	/// <summary>
	/// The look of each area of the ExplorerBar; Default takes the control's VisualStyle.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class ExplorerBarVisualStyleAreas
	{
		private ExplorerBar owner;
		private VisualStyle backgroundStyle = VisualStyle.Default;
		private VisualStyle groupHeaderStyle = VisualStyle.Default;
		private VisualStyle itemsStyle = VisualStyle.Default;
		private VisualStyle borderStyle = VisualStyle.Default;
		private VisualStyle hoverItemStyle = VisualStyle.Default;
		private VisualStyle selectedItemStyle = VisualStyle.Default;

		internal ExplorerBarVisualStyleAreas(ExplorerBar owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Throws InvalidEnumArgumentException for a value that is not a VisualStyle member.
		/// </summary>
		private static VisualStyle Checked(VisualStyle value)
		{
			if (!Enum.IsDefined(typeof(VisualStyle), value))
				throw new InvalidEnumArgumentException();
			return value;
		}

		[DefaultValue(VisualStyle.Default)]
		public VisualStyle BackgroundStyle
		{
			get { return backgroundStyle; }
			// The change check runs first, and Checked throws before assigning, so a rejected
			// value leaves the field and the drawing unchanged. Only the named area is restyled.
			// The other setters follow the same pattern.
			set { if (backgroundStyle != value) { backgroundStyle = Checked(value); owner.setVisualStyleOfArea(ExplorerArea.Background); } }
		}

		[DefaultValue(VisualStyle.Default)]
		public VisualStyle GroupHeaderStyle
		{
			get { return groupHeaderStyle; }
			set { if (groupHeaderStyle != value) { groupHeaderStyle = Checked(value); owner.setVisualStyleOfArea(ExplorerArea.GroupHeader); } }
		}

		[DefaultValue(VisualStyle.Default)]
		public VisualStyle ItemsStyle
		{
			get { return itemsStyle; }
			set { if (itemsStyle != value) { itemsStyle = Checked(value); owner.setVisualStyleOfArea(ExplorerArea.Items); } }
		}

		[DefaultValue(VisualStyle.Default)]
		public VisualStyle BorderStyle
		{
			get { return borderStyle; }
			set { if (borderStyle != value) { borderStyle = Checked(value); owner.setVisualStyleOfArea(ExplorerArea.Border); } }
		}

		[DefaultValue(VisualStyle.Default)]
		public VisualStyle HoverItemStyle
		{
			get { return hoverItemStyle; }
			set { if (hoverItemStyle != value) { hoverItemStyle = Checked(value); owner.setVisualStyleOfArea(ExplorerArea.HoverItem); } }
		}

		[DefaultValue(VisualStyle.Default)]
		public VisualStyle SelectedItemStyle
		{
			get { return selectedItemStyle; }
			set { if (selectedItemStyle != value) { selectedItemStyle = Checked(value); owner.setVisualStyleOfArea(ExplorerArea.SelectedItem); } }
		}
	}
}
