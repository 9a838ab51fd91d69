using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.ExplorerBar
{
	/// <summary>
	/// The state of the ExplorerBar (one field each), its constructor, initialization, layouts and
	/// the IJanusControl members.
	/// </summary>
	[LicenseProvider(typeof(ExplorerBarLicenseProvider))]
	public partial class ExplorerBar
	{
		#region Fields

		private IContainer components;
		private bool initializing;
		private ExplorerBarLicenseProvider.LicenseExtenderAttribute extender;
		private object contextKey = new object();

		/// <summary>Client area inside the border.</summary>
		private Rectangle clientRectangle;
		private ScrollBar verticalScrollBar;
		private ExplorerBarGroupCollection xp;
		/// <summary>The glyphs: collapsed, expanded, close.</summary>
		private ImageList imageList;
		/// <summary>The ImageList property.</summary>
		private ImageList ya;
		private VisualStyleClasses vStyle;
		private ExplorerBarVisualStyleAreas styleAreas;
		private VisualStyle visualStyle = VisualStyle.Standard;
		private BorderStyle borderStyle = BorderStyle.SunkenLight3D;
		private int borderWidth;
		private BackgroundThemeStyle za = BackgroundThemeStyle.Plain;
		private bool zo;
		private OwnerDrawnArea zl = OwnerDrawnArea.None;
		private ThemedArea zm = ThemedArea.All;
		private Color flatBorderColor = SystemColors.ControlDark;
		private Color blendColor = SystemColors.Window;
		private float defaultBlend = 0f;
		private HeaderRoundCorners headerRoundedCorners = HeaderRoundCorners.None;
		private bool showFocusRectangle = true;
		private bool selectable = true;
		/// <summary>Whether the groups are laid out (cleared to lay them out again).</summary>
		private bool xu;
		private int xv = 30;
		private bool xw;
		private bool useMnemonic = true;
		private ExplorerBarItem selectedItem;
		private bool keepSelection;
		private Size imageSize = Size.Empty;
		private ImageDrawMode backgroundImageDrawMode = ImageDrawMode.Stretched;
		private ExplorerBarWatermarkImage watermarkImage;

		private ExplorerBarFormatStyle backgroundFormatStyle;
		private ExplorerBarFormatStyle groupsFormatStyle;
		private ExplorerBarFormatStyle specialGroupsFormatStyle;
		private ExplorerBarFormatStyle itemsFormatStyle;
		private ExplorerBarFormatStyle selectedItemFormatStyle;
		private ExplorerBarFormatStyle hoverItemFormatStyle;
		private ExplorerBarFormatStyle hoverGroupFormatStyle;
		private ExplorerBarFormatStyle hoverSpecialGroupFormatStyle;
		internal ExplorerBarFormatStyle paintStyle;

		/// <summary>The overlay panel and its state.</summary>
		private OverlayPanel xa;
		private int xb;
		/// <summary>Whether the focus cue shows (set by keyboard navigation).</summary>
		private bool xh;
		/// <summary>The item under the mouse.</summary>
		private ExplorerBarItem mouseOverItem;
		/// <summary>The group under the mouse.</summary>
		private ExplorerBarGroup mouseOverGroup;
		/// <summary>The focused item.</summary>
		private ExplorerBarItem focusedItem;
		/// <summary>The focused group.</summary>
		private ExplorerBarGroup focusedGroup;
		/// <summary>The pressed item and group.</summary>
		private ExplorerBarItem yg;
		private ExplorerBarGroup pressingGroup;
		/// <summary>Whether the press began on a close button.</summary>
		private bool zp;

		/// <summary>
		/// Saved in a layout as ColumnSeparation, GroupSeparation, LeftMargin, RightMargin and
		/// TopMargin; the initial values are the defaults loadLayout falls back to.
		/// </summary>
		private int yo = 10;
		private int yp = 10;
		private int yq = 6;
		private int yr = 6;
		private int ys = 6;
		/// <summary>Whether a container is laid out.</summary>
		private bool yt;
		private Form yu;
		private int yv;
		private int yw = 1;
		private bool yx;
		private VerticalScrollBar yy = VerticalScrollBar.Auto;
		/// <summary>Scroll position in rows of 8 pixels.</summary>
		private int scrollPosition;
		/// <summary>Whether a group spans columns.</summary>
		private bool zc;
		/// <summary>Whether the slide effect runs.</summary>
		private bool zd;
		private int ze;
		private bool zf = true;
		private Effect zg = Effect.None;
		private int zh = -1;
		private int zi = -1;
		private ForegroundThemeStyle zj = ForegroundThemeStyle.Item;
		private Brush zn;
		private Cursor zu;
		private bool zv = true;
		private ToolTip zw;
		private int zx = -1;
		private int zy = -1;
		private int zz = -1;
		private AlphaMode aaa = AlphaMode.Opaque;
		private AlphaMode aab = AlphaMode.Inherit;
		private AlphaMode aac = AlphaMode.Inherit;

		private ExplorerBarLayoutCollection serializer;
		private ExplorerBarLayout currentLayout;
		private const string Key_Layout = "ExplorerBarLayout";
		private const string Key_LayoutCollection = "Layouts";

		#endregion

		public ExplorerBar()
		{
			// The image list must exist before its placeholder glyphs are added; init runs after
			// both.
			this.initImageList();
			// The glyphs (collapsed, expanded, close) are blank placeholders.
			for (int i = 0; i < 3; i++)
				this.imageList.Images.Add(new Bitmap(15, 15));
			this.init();
			base.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer |
				ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			this.checkLicense();
		}

		public void BeginInit()
		{
			this.initializing = true;
		}

		public void EndInit()
		{
			// Cleared before clearListBox so it runs as after initialization.
			this.initializing = false;
			this.clearListBox();
		}

		#region Missing helpers

		private void updateVisualStyleOfAreas()
		{
			// Covers every ExplorerArea value, so a new area is styled without changes here.
			foreach (ExplorerArea area in Enum.GetValues(typeof(ExplorerArea)))
				this.setVisualStyleOfArea(area);
		}

		/// <summary>Places the scroll bar inside the border.</summary>
		private void recalculateScrollBar()
		{
			// The client rectangle is refreshed first so a new border width moves the scroll bar.
			// It sits on the right edge left to right, and on the left otherwise.
			this.updateClientRectangle();
			int width = SystemInformation.VerticalScrollBarArrowHeight;
			if (this.RightToLeft == RightToLeft.No)
				this.verticalScrollBar.SetBounds(this.clientRectangle.Right - width, this.clientRectangle.Top, width, this.clientRectangle.Height);
			else
				this.verticalScrollBar.SetBounds(this.clientRectangle.Left, this.clientRectangle.Top, width, this.clientRectangle.Height);
		}

		/// <summary>Paints what is pending before the slide effect draws on the screen.</summary>
		private void BeginEffect()
		{
			this.Update();
		}

		/// <summary>Clears the mouse-over state of the header buttons.</summary>
		private void ResetGroupCaptionExtendedRects()
		{
			foreach (ExplorerBarGroup group in this.xp)
				group.MouseOver = false;
		}

		private ExplorerBarGroup PressingGroup
		{
			get { return this.pressingGroup; }
		}

		private void PressingGroup_Set(ExplorerBarGroup group)
		{
			this.pressingGroup = group;
		}

		private ExplorerBarItem PressingItem
		{
			get { return this.yg; }
		}

		private void PressingItem_Set(ExplorerBarItem item)
		{
			// Both the old and the new item repaint so the pressed look moves. Setting the same
			// item again does nothing.
			if (this.yg != item)
			{
				if (this.yg != null)
					this.Invalidate(this.yg.Bounds);
				this.yg = item;
				if (this.yg != null)
					this.Invalidate(this.yg.Bounds);
			}
		}

		/// <summary>Whether the scroll bar shows, so a container leaves room for it.</summary>
		internal bool ValidateScrollBarRequired(ExplorerBarGroup group)
		{
			// The answer is the same for every group.
			return this.verticalScrollBar.Visible;
		}

		#endregion

		#region Layouts

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ExplorerBarLayout CurrentLayout
		{
			get { return this.currentLayout; }
			set
			{
				// Setting the same layout does nothing and raises no events. A canceled change
				// leaves the current layout as it was.
				if (this.currentLayout == value)
					return;
				CancelEventArgs e = new CancelEventArgs();
				this.OnCurrentLayoutChanging(e);
				if (e.Cancel)
					return;
				this.currentLayout = value;
				if (value != null)
				{
					// A layout not yet in Layouts is added before it is applied. Setting null only
					// raises CurrentLayoutChanged and leaves the bar's settings unchanged.
					if (!((IList)this.serializer).Contains(value))
						this.serializer.Add(value);
					value.Apply();
				}
				this.OnCurrentLayoutChanged(EventArgs.Empty);
				if (value != null)
					this.OnLayoutLoad(EventArgs.Empty);
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ExplorerBarLayoutCollection Layouts
		{
			get { return this.serializer; }
		}

		/// <summary>Writes the settings, groups and items.</summary>
		internal void saveLayout(JanusLayoutWriter writer)
		{
			// The names written here must match those loadLayout reads. Format styles are written
			// only when ShouldSerialize says so, which is why loadLayout resets each one first.
			writer.AddValue("VisualStyle", this.visualStyle);
			writer.AddValue("BorderStyle", this.borderStyle);
			writer.AddValue("Columns", this.yw);
			writer.AddValue("ColumnSeparation", this.yo);
			writer.AddValue("GroupSeparation", this.yp);
			writer.AddValue("LeftMargin", this.yq);
			writer.AddValue("RightMargin", this.yr);
			writer.AddValue("TopMargin", this.ys);
			writer.AddValue("ShowGroupBorder", this.zf);
			writer.AddValue("Effect", this.zg);
			writer.AddValue("UseMnemonic", this.useMnemonic);
			writer.AddValue("KeepSelection", this.keepSelection);
			writer.AddValue("ShowToolTips", this.zv);
			if (this.backgroundFormatStyle.ShouldSerialize()) writer.AddValue("BackgroundFormatStyle", this.backgroundFormatStyle);
			if (this.groupsFormatStyle.ShouldSerialize()) writer.AddValue("GroupsFormatStyle", this.groupsFormatStyle);
			if (this.specialGroupsFormatStyle.ShouldSerialize()) writer.AddValue("SpecialGroupsFormatStyle", this.specialGroupsFormatStyle);
			if (this.itemsFormatStyle.ShouldSerialize()) writer.AddValue("ItemsFormatStyle", this.itemsFormatStyle);
			if (this.selectedItemFormatStyle.ShouldSerialize()) writer.AddValue("SelectedItemFormatStyle", this.selectedItemFormatStyle);
			if (this.hoverItemFormatStyle.ShouldSerialize()) writer.AddValue("HoverItemFormatStyle", this.hoverItemFormatStyle);
			if (this.hoverGroupFormatStyle.ShouldSerialize()) writer.AddValue("HoverGroupFormatStyle", this.hoverGroupFormatStyle);
			if (this.hoverSpecialGroupFormatStyle.ShouldSerialize()) writer.AddValue("HoverSpecialGroupFormatStyle", this.hoverSpecialGroupFormatStyle);
			writer.AddValue("Groups", this.xp);
		}

		/// <summary>Reads what saveLayout wrote.</summary>
		internal void loadLayout(JanusLayoutReader reader)
		{
			// VisualStyle goes through the property so its setter runs. The other values set
			// fields directly, with the same defaults as the field initializers.
			this.VisualStyle = (VisualStyle)JanusLayoutReader.GetPropertyValue(reader, "VisualStyle", typeof(VisualStyle), VisualStyle.Standard);
			this.borderStyle = (BorderStyle)JanusLayoutReader.GetPropertyValue(reader, "BorderStyle", typeof(BorderStyle), BorderStyle.SunkenLight3D);
			this.yw = (int)JanusLayoutReader.GetPropertyValue(reader, "Columns", typeof(int), 1);
			this.yo = (int)JanusLayoutReader.GetPropertyValue(reader, "ColumnSeparation", typeof(int), 10);
			this.yp = (int)JanusLayoutReader.GetPropertyValue(reader, "GroupSeparation", typeof(int), 10);
			this.yq = (int)JanusLayoutReader.GetPropertyValue(reader, "LeftMargin", typeof(int), 6);
			this.yr = (int)JanusLayoutReader.GetPropertyValue(reader, "RightMargin", typeof(int), 6);
			this.ys = (int)JanusLayoutReader.GetPropertyValue(reader, "TopMargin", typeof(int), 6);
			this.zf = (bool)JanusLayoutReader.GetPropertyValue(reader, "ShowGroupBorder", typeof(bool), true);
			this.zg = (Effect)JanusLayoutReader.GetPropertyValue(reader, "Effect", typeof(Effect), Effect.None);
			this.useMnemonic = (bool)JanusLayoutReader.GetPropertyValue(reader, "UseMnemonic", typeof(bool), true);
			this.keepSelection = (bool)JanusLayoutReader.GetPropertyValue(reader, "KeepSelection", typeof(bool), false);
			this.zv = (bool)JanusLayoutReader.GetPropertyValue(reader, "ShowToolTips", typeof(bool), true);
			ExplorerBarFormatStyle[] styles = { backgroundFormatStyle, groupsFormatStyle, specialGroupsFormatStyle, itemsFormatStyle, selectedItemFormatStyle, hoverItemFormatStyle, hoverGroupFormatStyle, hoverSpecialGroupFormatStyle };
			string[] names = { "BackgroundFormatStyle", "GroupsFormatStyle", "SpecialGroupsFormatStyle", "ItemsFormatStyle",
				"SelectedItemFormatStyle", "HoverItemFormatStyle", "HoverGroupFormatStyle", "HoverSpecialGroupFormatStyle" };
			for (int i = 0; i < styles.Length; i++)
			{
				// Reset before reading, so a style absent from the layout comes back at its
				// default instead of keeping the current settings.
				styles[i].Reset();
				reader.DeserializeObject(names[i], styles[i]);
			}
			// Hover, selection and scroll are cleared before the groups are replaced, so none of
			// them points at a removed group or item.
			this.HoveringItem_Set(null);
			this.SelectedGroupField_Set(null);
			this.SelectedItem = null;
			this.scrollPosition = 0;
			this.xp.Clear();
			reader.DeserializeObject("Groups", this.xp);
			this.clearListBox();
		}

		string IJanusXmlLayoutsSupport.Identifier { get { return null; } }

		bool IJanusXmlLayoutsSupport.IsCollection { get { return false; } }

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			this.saveLayout(writer);
			// The Layouts collection is written only when it holds something. Deserialize reads
			// only the bar's own settings, not the collection.
			if (this.serializer.Count > 0)
				writer.AddValue(Key_LayoutCollection, this.serializer);
		}

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			this.loadLayout(reader);
		}

		#endregion

		#region IJanusControl

		Control IJanusControl.Control { get { return this; } }

		object IJanusControl.DataSource { get { return null; } }

		string IJanusControl.DataMember { get { return null; } }

		object IJanusControl.CreateObject(Type type)
		{
			// The type needs a public parameterless constructor; otherwise Activator throws.
			return Activator.CreateInstance(type);
		}

		bool IJanusControl.CanHaveRootFieldOwner { get { return false; } }

		IJanusFieldOwner IJanusControl.RootFieldOwner
		{
			get { return null; }
			set { throw new NotSupportedException(); }
		}

		int IJanusControl.FieldOwnersCount { get { return 0; } }

		IJanusFieldOwner IJanusControl.GetFieldOwner(int index)
		{
			// There are no field owners, so every index is out of range.
			throw new ArgumentOutOfRangeException();
		}

		IList IJanusControl.FormatStyles
		{
			// A new array on each call, in the same order as loadLayout uses; changing it does not
			// change the control.
			get { return new ExplorerBarFormatStyle[] { backgroundFormatStyle, groupsFormatStyle, specialGroupsFormatStyle, itemsFormatStyle, selectedItemFormatStyle, hoverItemFormatStyle, hoverGroupFormatStyle, hoverSpecialGroupFormatStyle }; }
		}

		IList IJanusControl.Layouts { get { return this.serializer; } }

		ImageList IJanusControl.ImageList { get { return this.ya; } }

		ImageList IJanusControl.LargeImageList { get { return null; } }

		IJanusLayout IJanusControl.GetLayout()
		{
			return null;
		}

		string IJanusControl.GetVersionString()
		{
			return typeof(ExplorerBar).Assembly.GetName().Version.ToString();
		}

		void IJanusControl.LoadItems(Stream stream)
		{
			this.LoadLayoutFile(stream);
		}

		void IJanusControl.LoadItems(Stream stream, bool overWriteFields)
		{
			// overWriteFields has no effect; both overloads load the same way.
			this.LoadLayoutFile(stream);
		}

		void IJanusControl.SaveItems(Stream stream)
		{
			this.SaveLayoutFile(stream);
		}

		void IJanusControl.LoadJanusLayout(IJanusLayout layout)
		{
			throw new NotSupportedException();
		}

		void IJanusControl.LoadLayout(Stream stream)
		{
			this.LoadLayoutFile(stream);
		}

		void IJanusControl.SaveLayout(Stream stream)
		{
			this.SaveLayoutFile(stream);
		}

		IJanusWatermarkImage IJanusControl.WatermarkImage { get { return this.WatermarkImage; } }

		bool IJanusControl.Supports(ControlSupportedFeature feature)
		{
			// Only these four features are reported. Members behind any other feature may throw
			// NotSupportedException.
			return feature == ControlSupportedFeature.LayoutPersistence || feature == ControlSupportedFeature.ImageList ||
				feature == ControlSupportedFeature.WatermarkImage || feature == ControlSupportedFeature.FormatStyles;
		}

		Type IJanusControl.PredefinedFormatStyles { get { return typeof(PredefinedStyle); } }

		IJanusLayout IJanusControl.CreateLayoutFromStream(Stream stream)
		{
			throw new NotSupportedException();
		}

		IJanusLayout IJanusControl.CreateLayoutFromXMLReader(XmlReader xmlReader)
		{
			throw new NotSupportedException();
		}

		IJanusLayout IJanusControl.CreateLayoutFromXMLString(string xmlString)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
