/*
 * Holds the styles used to draw popup menus: per-state item styles plus image area, infrequent
 * items and sidebar styles. a() builds a fresh settings object by layering caller defaults, this
 * instance's values and an override instance's values, one style at a time. ShouldSerialize
 * reports whether any of the eight styles holds a value. The layout reader and writer exchange the
 * four style groups under fixed names.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Janus.Windows.Common.Layouts;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.CommandBars
{
	/// <summary>
	/// Represents the format styles used to draw the popup menus.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class UIPopupSettings : IJanusXmlLayoutsSupport
	{
		internal IFormatStyleOwner owner;
		private VisualStyle visualStyle = VisualStyle.Default;
		private UIStateStyles stateStyles;
		private UIFormatStyle imageAreaFormatStyle;
		private UIFormatStyle infrequentItemsFormatStyle;
		private UIFormatStyle sidebarFormatStyle;

		public UIPopupSettings()
		{
			// Each style object is created here and no code shown replaces it, so the read-only
			// properties below return these same instances.
			stateStyles = new UIStateStyles();
			imageAreaFormatStyle = new UIFormatStyle();
			infrequentItemsFormatStyle = new UIFormatStyle();
			sidebarFormatStyle = new UIFormatStyle();
		}

		internal UIPopupSettings(IFormatStyleOwner owner, VisualStyle visualStyle, bool merged) : this()
		{
			this.owner = owner;
			this.visualStyle = visualStyle;
		}

		internal void SetStyle(VisualStyle visualStyle)
		{
			this.visualStyle = visualStyle;
		}

		/// <summary>
		/// Gets the format styles of the items in each state.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIStateStyles StateStyles
		{
			get { return stateStyles; }
		}

		/// <summary>
		/// Gets the format style of the image area at the left of the popup.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIFormatStyle ImageAreaFormatStyle
		{
			get { return imageAreaFormatStyle; }
		}

		/// <summary>
		/// Gets the format style of the infrequent items.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIFormatStyle InfrequentItemsFormatStyle
		{
			get { return infrequentItemsFormatStyle; }
		}

		/// <summary>
		/// Gets the format style of the sidebar.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIFormatStyle SidebarFormatStyle
		{
			get { return sidebarFormatStyle; }
		}

		/// <summary>
		/// Returns false only when all eight styles (five states and three areas) are null or
		/// empty; one set value anywhere makes it true.
		/// </summary>
		internal bool ShouldSerialize()
		{
			return !(IsEmpty(stateStyles.FormatStyle) && IsEmpty(stateStyles.HotFormatStyle) && IsEmpty(stateStyles.PressedFormatStyle)
				&& IsEmpty(stateStyles.SelectedFormatStyle) && IsEmpty(stateStyles.DisabledFormatStyle)
				&& IsEmpty(imageAreaFormatStyle) && IsEmpty(infrequentItemsFormatStyle) && IsEmpty(sidebarFormatStyle));
		}

		private static bool IsEmpty(UIFormatStyle style)
		{
			// A null style counts as empty, the same as one with nothing set.
			return style == null || style.IsEmpty;
		}

		// Copies onto target every property that source sets (the ones it would save).
		private static void Apply(UIFormatStyle target, UIFormatStyle source)
		{
			if (source == null)
				return;
			// Walks the UIFormatStyle properties through TypeDescriptor, so every writable
			// property is copied without being listed by name.
			foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(typeof(UIFormatStyle)))
			{
				// ShouldSerializeValue limits the copy to values the source actually sets, leaving
				// target values that later layers do not touch.
				if (!property.IsReadOnly && property.ShouldSerializeValue(source))
					property.SetValue(target, property.GetValue(source));
			}
		}

		/// <summary>
		/// Later layers win: if defaults set a blue color and overStyle sets red, target ends up
		/// red; a property set in none of the three keeps its value in target.
		/// </summary>
		private static void Merge(UIFormatStyle target, UIFormatStyle defaults, UIFormatStyle baseStyle, UIFormatStyle overStyle)
		{
			Apply(target, defaults);
			Apply(target, baseStyle);
			Apply(target, overStyle);
		}

		/// <summary>
		/// Returns new settings made of these, overridden by what is set in <paramref name="settings"/>;
		/// the given state styles fill what neither sets.
		/// </summary>
		internal UIPopupSettings a(UIPopupSettings settings, UIStateStyles defaultStates)
		{
			// The merged instance gets new style objects from the constructor, so merging never
			// changes this instance or settings; it shares the owner and visual style of this
			// instance.
			UIPopupSettings merged = new UIPopupSettings(owner, visualStyle, true);
			// The area styles take no defaults, only this instance's values and those of settings;
			// only the state styles draw on defaultStates.
			Merge(merged.imageAreaFormatStyle, null, imageAreaFormatStyle, settings == null ? null : settings.imageAreaFormatStyle);
			Merge(merged.infrequentItemsFormatStyle, null, infrequentItemsFormatStyle, settings == null ? null : settings.infrequentItemsFormatStyle);
			Merge(merged.sidebarFormatStyle, null, sidebarFormatStyle, settings == null ? null : settings.sidebarFormatStyle);
			// With settings null, each state style is just defaultStates overlaid by this
			// instance's values.
			UIStateStyles over = settings == null ? null : settings.stateStyles;
			UIStateStyles target = merged.stateStyles;
			Merge(target.FormatStyle, defaultStates == null ? null : defaultStates.FormatStyle, stateStyles.FormatStyle, over == null ? null : over.FormatStyle);
			Merge(target.HotFormatStyle, defaultStates == null ? null : defaultStates.HotFormatStyle, stateStyles.HotFormatStyle, over == null ? null : over.HotFormatStyle);
			Merge(target.PressedFormatStyle, defaultStates == null ? null : defaultStates.PressedFormatStyle, stateStyles.PressedFormatStyle, over == null ? null : over.PressedFormatStyle);
			Merge(target.SelectedFormatStyle, defaultStates == null ? null : defaultStates.SelectedFormatStyle, stateStyles.SelectedFormatStyle, over == null ? null : over.SelectedFormatStyle);
			Merge(target.DisabledFormatStyle, defaultStates == null ? null : defaultStates.DisabledFormatStyle, stateStyles.DisabledFormatStyle, over == null ? null : over.DisabledFormatStyle);
			return merged;
		}

		/// <summary>
		/// Releases the temporary resources of the merged styles.
		/// </summary>
		internal void gxx()
		{
		}

		string IJanusXmlLayoutsSupport.Identifier
		{
			// A null Identifier and a false IsCollection describe this object to the layout system
			// as a single unnamed object.
			get { return null; }
		}

		bool IJanusXmlLayoutsSupport.IsCollection
		{
			get { return false; }
		}

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			// These names must match those written in Serialize, or a saved layout will not load
			// back into the same styles.
			reader.DeserializeObject("StateStyles", stateStyles);
			reader.DeserializeObject("ImageAreaFormatStyle", imageAreaFormatStyle);
			reader.DeserializeObject("InfrequentItemsFormatStyle", infrequentItemsFormatStyle);
			reader.DeserializeObject("SidebarFormatStyle", sidebarFormatStyle);
		}

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			writer.AddValue("StateStyles", stateStyles);
			writer.AddValue("ImageAreaFormatStyle", imageAreaFormatStyle);
			writer.AddValue("InfrequentItemsFormatStyle", infrequentItemsFormatStyle);
			writer.AddValue("SidebarFormatStyle", sidebarFormatStyle);
		}
	}
}
