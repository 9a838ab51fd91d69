/*
 * Part of the ExplorerBar control that restores and saves its layout through a layout reader and
 * writer, validates its license, and builds its default state in init: the group collection, the
 * format styles, the border style and a hidden vertical scroll bar. Most appearance setters act
 * only when the value changes, then invalidate or call clearListBox. The measuring helpers turn
 * fonts, images, indents and the available width into group and item heights. The background
 * painters share the clientRectangle and borderWidth fields, fill either from the theme helper
 * vStyle or from BackgroundFormatStyle, then draw any background image and the watermark. vStyle
 * is built on first use from the first three images of imageList, so those images must be present
 * before themed drawing.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using System.IO;
using Janus.Windows.ExplorerBar.Design;

namespace Janus.Windows.ExplorerBar
{
	/// <summary>
	/// Displays a structured layout of items grouped together into collapsable bars.
	/// </summary>
	public partial class ExplorerBar : Control, IDesignModeAccess, ISupportInitialize, IJanusXmlLayoutsSupport, IJanusControl
	{
		/// <summary>
		/// Restores the control from a layout stream; if the stream has no Key_Layout entry,
		/// nothing is changed.
		/// </summary>
		public void LoadLayoutFile(Stream stream)
		{
			JanusLayoutReader reader = Janus.Windows.Common.Layouts.JanusLayoutReader.FromStream(stream);
			PropertyValue propertyValue = reader[Key_Layout];
			if (propertyValue != null)
			{
				// CurrentLayout is cleared before loadLayout applies the stored control
				// properties.
				this.CurrentLayout = null;
				JanusLayoutReader readerLayout = propertyValue.GetLayoutReader();
				this.loadLayout(readerLayout);
				// The layout collection is emptied first, so after this call it holds only the
				// layouts read from this stream.
				serializer.Clear();
				propertyValue = readerLayout[Key_LayoutCollection];
				if (propertyValue != null)
				{
					propertyValue.DeserializeObject(serializer);
				}
				// If the stream held no usable layout, CurrentLayout stays null and OnLayoutLoad
				// is raised here; otherwise the layout is handed to the CurrentLayout setter.
				ExplorerBarLayout layout = serializer.getLayout();
				if (layout != null)
				{
					this.CurrentLayout = layout;
				}
				else
				{
					this.CurrentLayout = null;
					OnLayoutLoad(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// When a layout is active, Update is called on it before saving; then the control itself
		/// is wrapped as the Key_Layout value with an empty LayoutType and written to the stream.
		/// </summary>
		public void SaveLayoutFile(Stream stream)
		{
			if (this.currentLayout != null)
			{
				currentLayout.Update();
			}
			PropertyValue pValue = new PropertyValue(Key_Layout, this);
			pValue.LayoutType = "";
			JanusLayoutWriter layoutWriter = new JanusLayoutWriter(pValue, true);

			layoutWriter.FillStream(stream);
		}

		/// <summary>
		/// Sets extender from LicenseManager.Validate, which throws a LicenseException when no
		/// license can be granted, so a failed check stops the caller.
		/// </summary>
		private void checkLicense()
		{
			if (System.ComponentModel.LicenseManager.CurrentContext.UsageMode ==
				LicenseUsageMode.Runtime)
			{
				// LicenseManager.CurrentContext is process-wide, so the lock keeps two controls
				// from swapping it at the same time.
				lock (typeof(LicenseManager))
				{
					LicenseContext savedLicenseContext =
						System.ComponentModel.LicenseManager.CurrentContext;
					try
					{
						// Throw an exception if there's no license
						LicenseManager.CurrentContext = new RuntimeLicenseContext();
						LicenseManager.LockContext(contextKey);
						this.extender = (ExplorerBarLicenseProvider.LicenseExtenderAttribute)LicenseManager.Validate(
							typeof(ExplorerBar), this);
					}
					finally
					{
						// The context is unlocked before the saved context is restored, because
						// LicenseManager refuses to change CurrentContext while it is locked; both
						// steps run even when Validate throws.
						LicenseManager.UnlockContext(contextKey);
						LicenseManager.CurrentContext = savedLicenseContext;
					}
				}
			}
			else
			{
				// It's within the designer, get the license normally.
				this.extender = (ExplorerBarLicenseProvider.LicenseExtenderAttribute)LicenseManager.Validate(
					typeof(ExplorerBar), this);
			}
		}

		/// <summary>
		/// Builds the default state; it must run before any member that touches the format styles,
		/// the group collection or verticalScrollBar, because those fields are first created here.
		/// </summary>
		private void init()
		{
			this.initializing = false;
			styleAreas = new ExplorerBarVisualStyleAreas(this);
			this.xp = new ExplorerBarGroupCollection(this);
			this.borderStyle = Janus.Windows.ExplorerBar.BorderStyle.SunkenLight3D;
			this.clearListBox();
			this.BackColor = SystemColors.Window;
			this.serializer = new ExplorerBarLayoutCollection(this);
			this.backgroundFormatStyle = new ExplorerBarFormatStyle(this, PredefinedStyle.ControlBackground);
			this.groupsFormatStyle = new ExplorerBarFormatStyle(this, PredefinedStyle.Group);
			this.hoverGroupFormatStyle = new ExplorerBarFormatStyle(this, PredefinedStyle.None);
			this.hoverItemFormatStyle = new ExplorerBarFormatStyle(this, PredefinedStyle.Hot);
			this.selectedItemFormatStyle = new ExplorerBarFormatStyle(this, PredefinedStyle.Selected);
			// Hovered items are underlined by default, on top of the Hot predefined style.
			this.hoverItemFormatStyle.FontUnderline = TriState.True;
			this.itemsFormatStyle = new ExplorerBarFormatStyle(this, PredefinedStyle.GroupBackground);
			this.hoverSpecialGroupFormatStyle = new ExplorerBarFormatStyle(this, PredefinedStyle.None);
			this.specialGroupsFormatStyle = new ExplorerBarFormatStyle(this, PredefinedStyle.SpecialGroup);

			// Initialize the vertical scrollbar.
			this.verticalScrollBar = new ScrollBar(ScrollBarType.Vertical);
			// The scroll bar starts hidden; its ValueChanged, visibility and mouse events are
			// routed to this control's handlers, and adding it to Controls makes it a child
			// window.
			this.verticalScrollBar.Visible = false;

			this.verticalScrollBar.ValueChanged += new EventHandler(vScroll_Scroll);
			this.verticalScrollBar.VisibleChanged += new EventHandler(VScrollBarEx_VisibleChanged);
			this.verticalScrollBar.MouseDown += new MouseEventHandler(VScrollBarEx_MouseDown);
			this.verticalScrollBar.MouseMove += new MouseEventHandler(VScrollBarEx_MouseMove);
			this.verticalScrollBar.MouseUp += new MouseEventHandler(VScrollBarEx_MouseUp);

			this.Controls.Add(verticalScrollBar);
		}

		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Description("Returns the ExplorerBarAreasStyle object used to specify the Style for the areas in the ExplorerBar control.")
		]
		public ExplorerBarVisualStyleAreas VisualStyleAreas
		{
			get
			{
				return styleAreas;
			}
		}

		/// <summary>
		///  Specifies which corner of the groups' header should be rounded
		/// </summary>
		[
		DefaultValue(HeaderRoundCorners.None),
		Description("Specifies which corner of the groups' header should be rounded")
		]
		public HeaderRoundCorners HeaderRoundedCorners
		{
			get
			{
				return headerRoundedCorners;
			}
			set
			{
				// Only a real change repaints; setting the same value does nothing.
				if (headerRoundedCorners != value)
				{
					headerRoundedCorners = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Indicates whether the control should display focus rectangles.
		/// </summary>
		[
		DefaultValue(true),
		Description("Indicates whether the control should display focus rectangles.")
		]
		public bool ShowFocusRectangle
		{
			get
			{
				return showFocusRectangle;
			}
			set
			{
				if (showFocusRectangle != value)
				{
					showFocusRectangle = value;
					this.Invalidate();
				}
			}
		}

		[
		DefaultValue(true)
		]
		public bool Selectable
		{
			get
			{
				return selectable;
			}
			set
			{
				if (selectable != value)
				{
					// Turning selection off also clears the selected group and the hovering item;
					// turning it back on restores neither.
					selectable = value;
					if (!selectable)
					{
						if (SelectedGroup != null)
						{
							this.SelectedGroupField_Set(null);
						}
						if (HoveringItem != null)
						{
							this.HoveringItem_Set(null);
						}
					}
				}
			}
		}

		/// <summary>
		/// Specifies the the appearance for the ExplorerBar control.
		/// </summary>
		[
		Description("Specifies the the appearance for the ExplorerBar control."),
		DefaultValue(VisualStyle.Standard)
		]
		public VisualStyle VisualStyle
		{
			get
			{
				return visualStyle;
			}
			set
			{
				// Undefined enum values are rejected with InvalidEnumArgumentException, and
				// Default is stored as Standard, so the field never holds Default.
				if (!System.Enum.IsDefined(typeof(VisualStyle), value))
				{
					throw new InvalidEnumArgumentException();
				}
				if (value == Janus.Windows.ExplorerBar.VisualStyle.Default)
				{
					value = Janus.Windows.ExplorerBar.VisualStyle.Standard;
				}
				if (visualStyle != value)
				{
					visualStyle = value;
					// Each area's format style is moved to the new style before clearListBox
					// resets and repaints.
					this.updateVisualStyleOfAreas();
					this.clearListBox();
				}
			}
		}
		/// <summary>
		/// Represents the style used to draw the vertical scroll bar.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Description("Represents the style used to draw the vertical scroll bar.")
		]
		public ControlStyle ScrollBarStyle
		{
			get
			{
				// Returns the scroll bar's own style object, so changes made through it affect the
				// scroll bar directly.
				return verticalScrollBar.ScrollBarStyle;
			}
		}
		/// <summary>
		/// Resolves the border actually drawn: Default passes through, an Office2003 border area
		/// (set directly, or Default on the areas with an Office2003 control style) gives Flat, and
		/// any other case returns BorderStyle; for example Raised with VisualStyle Office2003 and
		/// the areas' BorderStyle Default resolves to Flat.
		/// </summary>
		internal Janus.Windows.ExplorerBar.BorderStyle GetBorderStyle
		{
			get
			{
				if (this.BorderStyle == Janus.Windows.ExplorerBar.BorderStyle.Default)
				{
					return this.borderStyle;
				}
				else if ((VisualStyleAreas.BorderStyle == Janus.Windows.ExplorerBar.VisualStyle.Office2003) ||
					(VisualStyleAreas.BorderStyle == Janus.Windows.ExplorerBar.VisualStyle.Default &&
					this.VisualStyle == Janus.Windows.ExplorerBar.VisualStyle.Office2003))
				{
					return Janus.Windows.ExplorerBar.BorderStyle.Flat;
				}
				else
				{
					return this.BorderStyle;
				}
			}
		}
		/// <summary>
		/// Represents the ExplorerBar's border style.
		/// </summary>
		[
		DefaultValue(Janus.Windows.ExplorerBar.BorderStyle.SunkenLight3D),
		Description("Represents the ExplorerBar's border style.")
		]
		public Janus.Windows.ExplorerBar.BorderStyle BorderStyle
		{
			get
			{
				return borderStyle;
			}
			set
			{
				if (borderStyle != value)
				{
					// The value is not range-checked here; any change resets through clearListBox.
					borderStyle = value;
					clearListBox();
				}
			}
		}

		/// <summary>
		/// Represents the collection of the ExplorerBarGroup objects contained in this ExplorerBar.
		/// </summary>
		[
		Editor(typeof(Janus.Windows.ExplorerBar.Design.GroupEditor), typeof(UITypeEditor)),
		Description("Represents the collection of the ExplorerBarGroup objects contained in this ExplorerBar."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public ExplorerBarGroupCollection Groups
		{
			get
			{
				// Returns the collection created in init, never null after construction.
				return xp;
			}
		}

		/// <summary>
		/// Represents the color that blends with the BackColor and BackColorGradient
		/// properties of the ExplorerBarFormatStyle when its Blend or BlendGradient property are not zero.
		/// </summary>
		[
		Description("Represents the color that blends with the BackColor and BackColorGradient " +
			"properties of the ExplorerBarFormatStyle when its Blend or BlendGradient " +
			"properties are not zero.")
		]
		public Color BlendColor
		{
			get
			{
				return this.blendColor;
			}
			set
			{
				if (!this.blendColor.Equals(value))
				{
					this.blendColor = value;
					// Invalidate(true) also repaints child controls such as the scroll bar.
					this.Invalidate(true);
				}
			}
		}
		public bool ShouldSerializeBlendColor()
		{
			// The designer persists BlendColor only when it differs from SystemColors.Window,
			// which ResetBlendColor restores.
			return !this.blendColor.Equals(SystemColors.Window);
		}
		public void ResetBlendColor()
		{
			BlendColor = System.Drawing.SystemColors.Window;
		}

		/// <summary>
		/// The color of the control's border when its style is flat.
		/// </summary>
		[
		Description("The color of the control's border when its style is flat.")
		]
		public Color FlatBorderColor
		{
			get
			{
				return this.flatBorderColor;
			}
			set
			{
				if (!this.flatBorderColor.Equals(value))
				{
					this.flatBorderColor = value;
					// The new color is also given to the scroll bar's button borders, so both
					// borders match.
					this.verticalScrollBar.ScrollBarStyle.ButtonsBorderColor = flatBorderColor;
					this.Invalidate(true);
				}
			}
		}
		public bool ShouldSerializeFlatBorderColor()
		{
			// Persisted only when it differs from SystemColors.ControlDark, the value
			// ResetFlatBorderColor restores.
			return !this.flatBorderColor.Equals(SystemColors.ControlDark);
		}
		public void ResetFlatBorderColor()
		{
			FlatBorderColor = System.Drawing.SystemColors.ControlDark;
		}
		/// <summary>
		/// Indicates the default percentage of the BlendColor to use with the ExplorerBarFormatStyle
		/// objects associated with this ExplorerBar.
		/// </summary>
		[
		DefaultValue(0.0f),
		Description("Indicates the default percentage of the BlendColor to use with the " +
			"ExplorerBarFormatStyle objects associated with this ExplorerBar.")
		]
		public float DefaultBlend
		{
			get
			{
				return this.defaultBlend;
			}
			set
			{
				// Accepts 0 through 1, plus -1, which is stored as 0; for example 1.5 throws
				// ArgumentOutOfRangeException, -1 stores 0 and 0.3 is stored as is.
				if (value < 0 || value > 1)
				{
					if (value != -1)
					{
						throw (new ArgumentOutOfRangeException());
					}
				}
				if (value == -1)
				{
					value = 0;
				}
				if (value != defaultBlend)
				{
					defaultBlend = value;
					this.Invalidate(true);
				}
			}
		}

		/// <summary>
		/// The components container owns the image list made in initImageList, so disposing it
		/// releases that list as well.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		private void setFormatStyleVisualStyle(ExplorerBarFormatStyle formatStyle, VisualStyle visualStyle)
		{
			// The style's a method is called only when its VisualStyle differs from the requested
			// one.
			if (formatStyle.VisualStyle != visualStyle)
				formatStyle.a(visualStyle);
		}

		/// <summary>
		/// Pushes the resolved visual style of one area into the format styles drawn for it; area
		/// values not handled in the switch only cause a repaint.
		/// </summary>
		internal void setVisualStyleOfArea(ExplorerArea area)
		{

			if (area == ExplorerArea.Border)
			{
				// The border has no format style of its own, so it only needs a reset and repaint.
				this.clearListBox();
				return;
			}

			VisualStyle visualStyle = this.GetVisualStyleByArea(area);

			// Set style for area.
			switch (area)
			{
				case ExplorerArea.Background:
					setFormatStyleVisualStyle(BackgroundFormatStyle, visualStyle);
					break;
				case ExplorerArea.GroupHeader:
					// Normal and special group headers share one area, so both styles follow it;
					// header heights depend on this area's style (see groupHeight), and this case
					// also calls clearListBox.
					setFormatStyleVisualStyle(GroupsFormatStyle, visualStyle);
					setFormatStyleVisualStyle(SpecialGroupsFormatStyle, visualStyle);
					clearListBox();
					break;
				case ExplorerArea.Items:
					setFormatStyleVisualStyle(ItemsFormatStyle, visualStyle);
					break;
				case ExplorerArea.HoverItem:
					setFormatStyleVisualStyle(HoverItemFormatStyle, visualStyle);
					break;
				case ExplorerArea.SelectedItem:
					setFormatStyleVisualStyle(SelectedItemFormatStyle, visualStyle);
					break;
			}
			this.Invalidate(true);
		}

		/// <summary>
		/// Called by setters whose change can affect sizes: sets xv to 30 and xu to false, clears
		/// the hovering item and repaints the control and its children.
		/// </summary>
		internal void clearListBox()
		{
			this.xv = 30;
			this.xu = false;
			this.HoveringExplorerBarItemField_Set(null);
			this.Invalidate(true);
		}

		private void initImageList()
		{
			// The list belongs to the components container, which Dispose releases; themed drawing
			// later reads images 0, 1 and 2 from it.
			components = new System.ComponentModel.Container();
			imageList = new ImageList(this.components);
			imageList.ColorDepth = ColorDepth.Depth8Bit;
			imageList.ImageSize = new Size(15, 15);
			imageList.TransparentColor = Color.Magenta;
		}

		/// <summary>
		/// Header height is the merged font's height plus padding: base style, then the group's own
		/// style, then the hover group style while the group has focus; a 13 px font gives 20 under
		/// the Office2003 header style and 25 under any other.
		/// </summary>
		private int groupHeight(Graphics g, ExplorerBarGroup group, ExplorerBarFormatStyle style)
		{
			ExplorerBarFormatStyle tmpStyle = style.Merge(group.FormatStyle);

			if ((group.State & ItemState.Focus) != 0)
				tmpStyle = tmpStyle.Merge(this.hoverGroupFormatStyle);

			Font font = tmpStyle.GetFont(this.Font);
			// GetHeight returns a float and the cast truncates, so 13.8 becomes 13.
			int fontHeight = (int)font.GetHeight(g);

			if (this.GetVisualStyleByArea(ExplorerArea.GroupHeader) == Janus.Windows.ExplorerBar.VisualStyle.Office2003)
				return fontHeight + 7;
			else
				return fontHeight + 12;
		}

		/// <summary>
		/// Image size precedence for items: the control's ImageSize when not empty, then the icon,
		/// then the image, then the ImageList size, else 16 by 16.
		/// </summary>
		private Size getItemImageSize(ExplorerBarItem item)
		{
			if (imageSize != Size.Empty)
			{
				return imageSize;
			}
			else if (item.Icon != null)
			{
				return item.Icon.Size;
			}
			else if (item.Image != null)
			{
				return item.Image.Size;
			}
			else if (this.ImageList != null)
			{
				return this.ImageList.ImageSize;
			}
			return new Size(16, 16);
		}
		/// <summary>
		/// Groups use the same order but ignore the control's ImageSize.
		/// </summary>
		private Size getItemImageSize(ExplorerBarGroup group)
		{
			if (group.Icon != null)
			{
				return group.Icon.Size;
			}
			else if (group.Image != null)
			{
				return group.Image.Size;
			}
			else if (this.ImageList != null)
			{
				return this.ImageList.ImageSize;
			}
			return new Size(16, 16);
		}
		/// <summary>
		/// Height of one item: the text is measured in the width left after the scroll area margin,
		/// the indent and any side image, and the larger of text and image height gets 4 px of
		/// padding.
		/// </summary>
		private int getItemHeight(Graphics g, ExplorerBarItem item, ExplorerBarFormatStyle style,
			int clientRectangleWidth, bool scrollAreaEnabled)
		{
			int h = 0;

			if (scrollAreaEnabled)
				clientRectangleWidth -= 2;
			if (item.Indent != 0)
				clientRectangleWidth -= item.Indent;

			Size isz = getItemImageSize(item);
			int imageSizeHeight = isz.Height;

			// A centered image does not take width from the text, so only left or right aligned
			// images are subtracted.
			if (item.ImageAlignment != Alignment.Center && this.GetIconImage(item) != null)
			{
				clientRectangleWidth -= isz.Width;
			}

			// When no width is left, the text is not measured and the height comes from the image
			// alone.
			if (clientRectangleWidth > 0)
			{
				StringFormat format = new StringFormat();

				// With mnemonics on, an ampersand is measured as an underline prefix, not as a
				// visible character.
				if (this.useMnemonic)
					format.HotkeyPrefix = HotkeyPrefix.Show;

				format.LineAlignment = StringAlignment.Center;
				format.FormatFlags |= StringFormatFlags.FitBlackBox;
				format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
				Font font = style.GetFont(this.Font);

				// A width under xv, or WordWrap off, measures the text as one line (width 0 with
				// NoWrap) and marks the item as not auto-sized; otherwise the text wraps at the
				// available width.
				if (clientRectangleWidth < xv || item.WordWrap == false)
				{
					if (clientRectangleWidth < xv)
					{
						// xw is only ever set to true here, never cleared.
						this.xw = true;
					}
					item.SetAutoSized(false);
					format.FormatFlags |= StringFormatFlags.NoWrap;
					h = (int)g.MeasureString(item.Text, font, 0, format).Height;
				}
				else
				{
					item.SetAutoSized(true);
					format.FormatFlags |= StringFormatFlags.FitBlackBox;
					h = (int)g.MeasureString(item.Text, font, clientRectangleWidth, format).Height;
				}
			}

			if (imageSizeHeight > h)
			{
				h = imageSizeHeight;
			}

			// For example a width of 200 with indent 10 and a 16 px left image leaves 174; text 15
			// px high and image 16 px high give 16 + 4 = 20.
			return h + 4;
		}

		/// <summary>
		/// Specifies how the background image of the ExplorerBar is drawn.
		/// </summary>
		[
		DefaultValue(ImageDrawMode.Stretched),
		Description("Specifies how the background image of the ExplorerBar is drawn.")
		]
		public ImageDrawMode BackgroundImageDrawMode
		{
			get
			{
				return this.backgroundImageDrawMode;
			}

			set
			{
				// Undefined enum values are rejected with InvalidEnumArgumentException.
				if (!System.Enum.IsDefined(typeof(ImageDrawMode), value))
				{
					throw new InvalidEnumArgumentException();
				}
				if (value != backgroundImageDrawMode)
				{
					backgroundImageDrawMode = value;
					this.Invalidate(true);
				}
			}
		}

		internal bool isThemedArea(ThemedArea area)
		{
			// An area counts as themed only when zo is true and the area's bit is set in
			// ThemedAreas; the flags may combine several areas.
			if (zo == true &&
				(ThemedAreas & area) != 0)
			{
				return true;
			}
			return false;
		}

		internal bool isOwnerDrawnArea(OwnerDrawnArea area)
		{
			// A bit test of the area against the zl flags.
			if ((zl & area) != 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Fills a region with the given alpha; an empty or negative-sized region draws nothing.
		/// </summary>
		private void drawBackground(Graphics g, Rectangle drawingRectangle, int alpha)
		{
			Brush brush = null;

			if (drawingRectangle.Width <= 0 || drawingRectangle.Height <= 0)
				return;

			if (this.isThemedArea(ThemedArea.Background) &&
				(this.BackgroundThemeStyle != Janus.Windows.ExplorerBar.BackgroundThemeStyle.None))
			{
				if (vStyle == null)
				{
					// The theme helper is created once from images 0 to 2 of imageList and reused
					// by every painter; an image that is not a Bitmap is passed as null.
					vStyle = new VisualStyleClasses(imageList.Images[0] as Bitmap,
						imageList.Images[1] as Bitmap,
						imageList.Images[2] as Bitmap);
				}

				// The theme case is chosen by za; any value without a case leaves the region
				// unpainted.
				switch (za)
				{
					case Janus.Windows.ExplorerBar.BackgroundThemeStyle.GroupHeader:
						vStyle.drawGroupBG(g, clientRectangle, drawingRectangle, false, alpha);
						break;
					case Janus.Windows.ExplorerBar.BackgroundThemeStyle.ControlBackground:
						// The vertical gradient spans the whole clientRectangle while only
						// drawingRectangle is filled, so partial repaints match the full gradient.
						brush = new System.Drawing.Drawing2D.LinearGradientBrush(clientRectangle,
							Color.FromArgb(alpha, vStyle.highLightColor),
							Color.FromArgb(alpha, vStyle.lightColor),
							90.0f);
						g.FillRectangle(brush, drawingRectangle);
						break;
					case Janus.Windows.ExplorerBar.BackgroundThemeStyle.Items:
						brush = new SolidBrush(Color.FromArgb(alpha, vStyle.GetThemeColor()));
						g.FillRectangle(brush, drawingRectangle);
						break;
					case Janus.Windows.ExplorerBar.BackgroundThemeStyle.GroupHeaderInverted:
						vStyle.drawInvertedGroupBG(g, clientRectangle, drawingRectangle, true, alpha);
						break;
					case Janus.Windows.ExplorerBar.BackgroundThemeStyle.SpecialGroupHeader:
						vStyle.drawGroupBG(g, clientRectangle, drawingRectangle, true, alpha);
						break;
				}
			}
			else
			{
				// Without theming the region gets the control's BackColor at the requested alpha.
				brush = new System.Drawing.SolidBrush(Color.FromArgb(alpha, this.BackColor));
				g.FillRectangle(brush, drawingRectangle);
			}
			// Only brushes created here are disposed; the theme helper's drawing methods use none
			// of them.
			if (brush != null)
			{
				brush.Dispose();
				brush = null;
			}
		}
		/// <summary>
		/// Paints in layers: theme or format style fill, then the background image in its draw
		/// mode, then the watermark on top.
		/// </summary>
		private void drawBackground(Graphics g, Rectangle drawingRectangle)
		{
			Brush brush = null;

			if (this.isThemedArea(ThemedArea.Background) &&
				(this.BackgroundThemeStyle != Janus.Windows.ExplorerBar.BackgroundThemeStyle.None))
			{
				if (vStyle == null)
				{
					vStyle = new VisualStyleClasses(imageList.Images[0] as Bitmap,
						imageList.Images[1] as Bitmap,
						imageList.Images[2] as Bitmap);
				}

				DrawBackground(g, this.BackgroundThemeStyle, clientRectangle, drawingRectangle,
					ExplorerArea.Background, false, false, this.Enabled, false);
			}
			else
			{
				// The brush is sized to the whole ClientRectangle, so a gradient stays continuous
				// when only part of the control is repainted.
				brush = backgroundFormatStyle.BackBrush(this.ClientRectangle);

				if (brush != null)
				{
					g.FillRectangle(brush, drawingRectangle);
					backgroundFormatStyle.Dispose();
				}
			}
			if (BackgroundImage != null)
			{
				switch (backgroundImageDrawMode)
				{
					case ImageDrawMode.Centered:
						this.drawBackgroundImageCentered(g, BackgroundImage, this.ClientRectangle, drawingRectangle);
						break;
					case ImageDrawMode.Stretched:
						this.drawBackgroundImageStretched(g, BackgroundImage, this.ClientRectangle, drawingRectangle);
						break;
					case ImageDrawMode.Tiled:
						this.drawBackgroundImageTiled(g, BackgroundImage, clientRectangle, drawingRectangle);
						break;
				}
			}
			WatermarkImage.Draw(g, drawingRectangle);
		}

		/// <summary>
		/// Computes the inner client area from the resolved border: Sunken or Raised, or a themed
		/// non-Office2003 border, insets 2 px, other styles 1 px, and Default leaves it unchanged
		/// with borderWidth 0.
		/// </summary>
		private void updateClientRectangle()
		{
			this.clientRectangle = this.ClientRectangle;

			if (GetBorderStyle != Janus.Windows.ExplorerBar.BorderStyle.Default)
			{
				if (!this.isThemedArea(ThemedArea.Border))
				{
					if (GetBorderStyle == Janus.Windows.ExplorerBar.BorderStyle.Sunken || GetBorderStyle == Janus.Windows.ExplorerBar.BorderStyle.Raised)
					{
						this.borderWidth = -2;
					}
					else
					{
						this.borderWidth = -1;
					}
				}
				else
				{
					if ((VisualStyleAreas.BorderStyle == Janus.Windows.ExplorerBar.VisualStyle.Office2003) ||
						(VisualStyleAreas.BorderStyle == Janus.Windows.ExplorerBar.VisualStyle.Default &&
						this.VisualStyle == Janus.Windows.ExplorerBar.VisualStyle.Office2003))
					{
						this.borderWidth = -1;
					}
					else
					{
						this.borderWidth = -2;
					}
				}
				// Inflate with a negative value shrinks on all sides; with -2, a 100 by 50
				// rectangle at 0,0 becomes 96 by 46 at 2,2.
				this.clientRectangle.Inflate(this.borderWidth, this.borderWidth);
			}
			else
			{
				this.borderWidth = 0;
			}
		}
		/// <summary>
		/// The clientRectangle parameter hides the field of the same name: the image is placed
		/// using the parameter, while the themed fill, the border results and the watermark use the
		/// field.
		/// </summary>
		private void drawBackground(Graphics g, Rectangle clientRectangle, Rectangle drawingRectangle, bool updateControlRectangle)
		{
			Rectangle intersectedRectangle = Rectangle.Intersect(drawingRectangle, clientRectangle);
			Brush brush = null;

			// Rectangle.Intersect returns an empty rectangle when the two do not overlap, so
			// disjoint rectangles end here.
			if (intersectedRectangle.Width == 0 || intersectedRectangle.Height == 0)
			{
				return;
			}

			if (this.isThemedArea(ThemedArea.Background) &&
				(this.BackgroundThemeStyle != Janus.Windows.ExplorerBar.BackgroundThemeStyle.None))
			{
				if (vStyle == null)
				{
					vStyle = new VisualStyleClasses(imageList.Images[0] as Bitmap,
						imageList.Images[1] as Bitmap,
						imageList.Images[2] as Bitmap);
				}

				DrawBackground(g, this.BackgroundThemeStyle, this.clientRectangle, intersectedRectangle,
					ExplorerArea.Background, false, false, this.Enabled, false);
			}
			else
			{
				brush = backgroundFormatStyle.BackBrush(this.ClientRectangle);

				if (brush != null)
				{
					g.FillRectangle(brush, intersectedRectangle);
					backgroundFormatStyle.Dispose();
				}
			}

			if (BackgroundImage != null)
			{
				switch (backgroundImageDrawMode)
				{
					case ImageDrawMode.Centered:
						this.drawBackgroundImageCentered(g, BackgroundImage, clientRectangle, intersectedRectangle);
						break;
					case ImageDrawMode.Stretched:
						this.drawBackgroundImageStretched(g, BackgroundImage, clientRectangle, intersectedRectangle);
						break;
					case ImageDrawMode.Tiled:
						this.drawBackgroundImageTiled(g, BackgroundImage, clientRectangle, intersectedRectangle);
						break;
				}
			}

			// When asked, the scroll bar is recalculated and the border painted; each
			// BorderPainter.a result is stored in the clientRectangle field, which the watermark
			// then uses.
			if (updateControlRectangle)
			{
				this.recalculateScrollBar();
				if (!this.isThemedArea(ThemedArea.Border) ||
					GetBorderStyle == Janus.Windows.ExplorerBar.BorderStyle.Default)
				{
					Color c = this.BackgroundFormatStyle.BackColor;

					this.clientRectangle = BorderPainter.a(g,
						c,
						this.FlatBorderColor,
						this.ClientRectangle,
						GetBorderStyle);
				}
				else
				{
					if (vStyle == null)
					{
						vStyle = new VisualStyleClasses(imageList.Images[0] as Bitmap,
							imageList.Images[1] as Bitmap,
							imageList.Images[2] as Bitmap);
					}

					if ((VisualStyleAreas.BorderStyle == Janus.Windows.ExplorerBar.VisualStyle.Office2003) ||
						(VisualStyleAreas.BorderStyle == Janus.Windows.ExplorerBar.VisualStyle.Default &&
						this.VisualStyle == Janus.Windows.ExplorerBar.VisualStyle.Office2003))
					{
						this.clientRectangle = BorderPainter.a(g,
							SystemPens.ControlLightLight,
							this.ClientRectangle);
					}
					else
					{
						// In the themed non-Office2003 case BorderPainter.a runs twice, the second
						// call taking the rectangle the first returned.
						this.clientRectangle = BorderPainter.a(g, vStyle.GetThemeColor(),
							this.ClientRectangle);

						this.clientRectangle = BorderPainter.a(g,
							SystemPens.ControlLightLight,
							this.clientRectangle);
					}
				}
			}
			WatermarkImage.Draw(g, this.clientRectangle);

			if (brush != null)
			{
				brush.Dispose();
				brush = null;
			}
		}

		/// <summary>
		/// Fills only the overlap of the two rectangles; a null brush skips the fill, and the
		/// group's own background image is then drawn in the group's draw mode.
		/// </summary>
		internal void drawItemsBackground(Graphics g, ExplorerBarGroup group,
			Rectangle clientRectangle, Brush brush, Rectangle drawingRectangle)
		{
			Rectangle intersectedRectangle = Rectangle.Intersect(drawingRectangle, clientRectangle);

			if (intersectedRectangle.Width <= 0 ||
				intersectedRectangle.Height <= 0)
				return;

			if (brush != null)
			{
				g.FillRectangle(brush, intersectedRectangle);
			}

			if (group.BackgroundImage != null)
			{
				switch (group.BackgroundImageDrawMode)
				{
					case ImageDrawMode.Centered:
						this.drawBackgroundImageCentered(g, group.BackgroundImage, clientRectangle, intersectedRectangle);
						break;
					case ImageDrawMode.Stretched:
						this.drawBackgroundImageStretched(g, group.BackgroundImage, clientRectangle, intersectedRectangle);
						break;
					case ImageDrawMode.Tiled:
						this.drawBackgroundImageTiled(g, group.BackgroundImage, clientRectangle, intersectedRectangle);
						break;
				}
			}
		}

		/// <summary>
		/// Tiles whole copies of the image from the area's top-left corner, row by row; for a 100
		/// px wide area and a 30 px image, tiles start at 0, 30, 60 and 90, the last one extending
		/// 20 px past the right edge.
		/// </summary>
		private void drawBackgroundImageTiled(Graphics g, Image img, Rectangle drawingArea, Rectangle clipRectangle)
		{
			int x = drawingArea.X;
			int y = drawingArea.Y;

			while (y < drawingArea.Bottom)
			{
				while (x < drawingArea.Right)
				{
					Rectangle r = new Rectangle(x, y, img.Width, img.Height);
					g.DrawImage(img, r, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
					x += img.Width;
				}
				x = drawingArea.X;
				y += img.Height;
			}
		}

		/// <summary>
		/// Indicates how to draw a watermark image in the background.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Description("Indicates how to draw a watermark image in the background."),
		TypeConverter(typeof(ExpandableObjectConverter))
		]
		public ExplorerBarWatermarkImage WatermarkImage
		{
			get
			{
				// Created on first read, so the getter never returns null.
				if (watermarkImage == null)
					watermarkImage = new ExplorerBarWatermarkImage(this);

				return watermarkImage;
			}
		}

		public bool ShouldSerializeWatermarkImage()
		{
			// Checks the field rather than the property, so asking the designer does not create
			// the watermark object.
			if (watermarkImage == null)
				return false;

			return watermarkImage.ShouldSerialize();
		}

		public void ResetWatermarkImage()
		{
			// Goes through the property, so a reset creates the watermark object if none exists
			// yet.
			this.WatermarkImage.Reset();
		}

		/// <summary>
		/// Centers the image at its own size using integer division; a 40 by 20 image in a 100 by
		/// 50 area is placed 30 px right and 15 px down, and a larger image gets negative offsets
		/// and overhangs equally on each side.
		/// </summary>
		private void drawBackgroundImageCentered(Graphics g, Image img, Rectangle drawingArea, Rectangle clipRectangle)
		{
			int xpos = drawingArea.X + (drawingArea.Width - img.Width) / 2;
			int ypos = drawingArea.Y + (drawingArea.Height - img.Height) / 2;

			g.DrawImage(img, new Rectangle(xpos, ypos, img.Width, img.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
		}

		private void drawBackgroundImageStretched(Graphics g, Image img, Rectangle drawingArea, Rectangle clipRectangle)
		{
			// The whole image is scaled to the area, so its aspect ratio is not kept.
			g.DrawImage(img, drawingArea, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
		}

		/// <summary>
		/// Represents the size of the images drawn in the control.
		/// </summary>
		[
		Localizable(true),
		Description("Determines the size that images will have when drawing a group or an item.")
		]
		public Size ImageSize
		{
			get
			{
				return imageSize;
			}
			set
			{
				if (imageSize != value)
				{
					imageSize = value;
					// Item heights use this size through getItemImageSize, so a change resets
					// through clearListBox.
					clearListBox();
				}
			}
		}

		public bool ShouldSerializeImageSize()
		{
			// Empty means no override; each item then uses its icon, image or ImageList size.
			return !imageSize.Equals(System.Drawing.Size.Empty);
		}

		public void ResetImageSize()
		{
			this.ImageSize = Size.Empty;
		}

		/// <summary>
		/// Represents the images to be used by the items in the control.
		/// </summary>
		[
		DefaultValue(null),
		Description("The ImageList that contains the Image objects used by the ExplorerBarGroup and ExplorerBarItem objects.")
		]
		public ImageList ImageList
		{
			set
			{
				// The setter neither invalidates nor calls clearListBox.
				if (ya != value)
				{
					ya = value;
				}
			}
			get
			{
				return ya;
			}
		}

		/// <summary>
		/// The explicit interface member hands design-time code this control.
		/// </summary>
		ExplorerBar IDesignModeAccess.ExplorerBar
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Represents the ExplorerBarFormatStyle associated with the background of this control.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		TypeConverter(typeof(ExpandableObjectConverter)),
		Description("The ExplorerBarFormatStyle object used to draw background of the ExplorerBar control.")
		]
		public ExplorerBarFormatStyle BackgroundFormatStyle
		{
			get
			{
				return backgroundFormatStyle;
			}
		}

		public bool ShouldSerializeBackgroundFormatStyle()
		{
			return backgroundFormatStyle.ShouldSerialize();
		}

		public void ResetBackgroundFormatStyle()
		{
			// Resets only when the style holds non-default values, so an unchanged style does not
			// trigger a reset and repaint.
			if (backgroundFormatStyle.ShouldSerialize())
			{
				backgroundFormatStyle.Reset();
				this.clearListBox();
			}
		}

		/// <summary>
		/// Represents the ExplorerBarFormatStyle associated with the header of all groups of this control.
		/// </summary>
		[
		TypeConverter(typeof(ExpandableObjectConverter)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Description("The ExplorerBarFormatStyle object used to draw the groups' header in the ExplorerBar control.")
		]
		public ExplorerBarFormatStyle GroupsFormatStyle
		{
			get
			{
				return groupsFormatStyle;
			}
		}

		public bool ShouldSerializeGroupsFormatStyle()
		{
			return groupsFormatStyle.ShouldSerialize();
		}

		public void ResetGroupsFormatStyle()
		{
			if (groupsFormatStyle.ShouldSerialize())
			{
				groupsFormatStyle.Reset();
				this.clearListBox();
			}
		}

		[
		Description("Returns the ExplorerBarFormatStyle object used to draw the header of the " +
			"ExplorerBarGroup marked as special in the ExplorerBar control."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		TypeConverter(typeof(ExpandableObjectConverter))
		]
		public ExplorerBarFormatStyle SpecialGroupsFormatStyle
		{
			get
			{
				return specialGroupsFormatStyle;
			}
		}

		public bool ShouldSerializeSpecialGroupsFormatStyle()
		{
			return specialGroupsFormatStyle.ShouldSerialize();
		}

		public void ResetSpecialGroupsFormatStyle()
		{
			if (specialGroupsFormatStyle.ShouldSerialize())
			{
				specialGroupsFormatStyle.Reset();
				this.clearListBox();
			}
		}

		/// <summary>
		/// Represents the ExplorerBarFormatStyle associated with the items of all groups of this control.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		TypeConverter(typeof(ExpandableObjectConverter)),
		Description("Returns the ExplorerBarFormatStyle object used to draw the items in the ExplorerBar control.")
		]
		public ExplorerBarFormatStyle ItemsFormatStyle
		{
			get
			{
				return itemsFormatStyle;
			}
		}

		public bool ShouldSerializeItemsFormatStyle()
		{
			return itemsFormatStyle.ShouldSerialize();
		}

		public void ResetItemsFormatStyle()
		{
			if (itemsFormatStyle.ShouldSerialize())
			{
				itemsFormatStyle.Reset();
				// After a reset the items style gets a Blend of 0.55 rather than the plain reset
				// value.
				itemsFormatStyle.Blend = (float)0.55;
				this.clearListBox();
			}
		}

		/// <summary>
		/// Represents the ExplorerBarFormatStyle associated with the selected item of this control.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		TypeConverter(typeof(ExpandableObjectConverter)),
		Description("Returns the ExplorerBarFormatStyle object used to draw the selected item in the ExplorerBar control.")
		]
		public ExplorerBarFormatStyle SelectedItemFormatStyle
		{
			get
			{
				return selectedItemFormatStyle;
			}
		}

		private ExplorerBarItem hoverItem
		{
			get { return this.mouseOverItem; }
		}
		/// <summary>
		/// Invalidates only the new item's Bounds; passing null invalidates nothing, and the
		/// previous item's area is not touched here.
		/// </summary>
		private void setHoverItem(ExplorerBarItem value)
		{
			this.mouseOverItem = value;
			if (value != null)
			{
				this.Invalidate(value.Bounds);
			}
		}
		private ExplorerBarGroup hoverGroup
		{
			get { return this.mouseOverGroup; }
		}
		private void setHoverGroup(ExplorerBarGroup value)
		{
			this.mouseOverGroup = value;
			if (value != null)
			{
				// The group's c result is passed to Invalidate.
				this.Invalidate(value.c());
			}
		}
		/// <summary>
		/// Indicates the way the ampersand is used by the groups and items. If the UseMnemonic property is true,
		/// an ampersand is rendered using an underline in the text; otherwise, it is rendered as is.
		/// </summary>
		[
		DefaultValue(true)
		]
		public bool UseMnemonic
		{
			get
			{
				return this.useMnemonic;
			}
			set
			{
				if (this.useMnemonic != value)
				{
					// Mnemonics change how text is measured in getItemHeight, so a change resets
					// through clearListBox.
					this.useMnemonic = value;
					this.clearListBox();
				}
			}
		}

		[
		Browsable(false),
		DefaultValue(null)
		]
		public ExplorerBarItem SelectedItem
		{
			get
			{
				return this.selectedItem;
			}
			set
			{
				// The old item's selected flag is cleared and the new one's set, so at most one
				// item is marked through this property; assigning the current item does nothing.
				if (this.selectedItem != value)
				{
					if (selectedItem != null)
						selectedItem.selected = false;
					selectedItem = value;
					if (selectedItem != null)
						selectedItem.selected = true;
					this.Invalidate();
				}
			}
		}

		[
		Description("Indicates if the ExplorerBarItem appears selected when the user clicks on it."),
		DefaultValue(false)
		]
		public bool KeepSelection
		{
			get
			{
				return this.keepSelection;
			}
			set
			{
				if (this.keepSelection != value)
				{
					// A change repaints the whole control.
					this.keepSelection = value;
					this.Invalidate();
				}
			}
		}
	}
}
