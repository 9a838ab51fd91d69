using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.ExplorerBar
{
	/// <summary>
	/// A collapsible group of items in the ExplorerBar control: a header with a caption, an image and
	/// the expand and close buttons, over the area of its items or of a hosted container.
	/// </summary>
	[DefaultProperty("Text"), DesignTimeVisible(false), ToolboxItem(false)]
	public class ExplorerBarGroup : PRIREREL, IJanusXmlLayoutsSupport
	{
		/// <summary>
		/// Set when the group joins an ExplorerBar. ExplorerBar returns null while this is null.
		/// </summary>
		internal ExplorerBarGroupCollection groupCollection = null;
		internal int index;

		private string key = "";
		private string text = "";
		private string toolTipText = "";
		private bool enabled = true;
		private bool visible = true;
		internal bool expandedState = true;
		private bool expandable = true;
		private bool specialGroup = false;
		private bool showGroupCaption = true;
		private TriState showGroupBorder = TriState.Empty;
		/// <summary>
		/// -1 means no header height is set. Likewise, ContainerHeight -1 means no container
		/// height, and layouts write either only when it is set.
		/// </summary>
		private int headerHeight = -1;
		private int columnSpan = 1;
		private bool showCloseButton = false;
		private Position closeButtonPosition = Position.Right;
		private int expandButtonImageIndex = -1;
		private int collapsedButtonImageIndex = -1;
		private Image image = null;
		private Icon icon = null;
		private int imageIndex = -1;
		private int disabledImageIndex = -1;
		private int focusImageIndex = -1;
		private Alignment imageAlignment = Alignment.Near;
		private Alignment textAlignment = Alignment.Near;
		private Image backgroundImage = null;
		private ImageDrawMode backgroundImageDrawMode = ImageDrawMode.Stretched;
		private Cursor cursor = null;
		private ExplorerBarItemCollection items;
		private ExplorerBarFormatStyle formatStyle;
		private ExplorerBarFormatStyle itemsFormatStyle;
		private ExplorerBarWatermarkImage watermarkImage;

		private bool isContainer = false;
		internal ExplorerBarContainerControl containerControl = null;
		private int containerHeight = -1;

		private Rectangle headerBounds = Rectangle.Empty;
		private Rectangle itemsBounds = Rectangle.Empty;
		private Rectangle expandButtonBounds = Rectangle.Empty;
		private Rectangle closeButtonBounds = Rectangle.Empty;

		// Paint state.
		private ItemState state = ItemState.Normal;
		private bool mouseDown = false;
		private bool mouseOver = false;
		internal bool IsBodyStillVisible = false;
		/// <summary>The column (1-based) the last layout put the group in.</summary>
		internal int k = 1;
		/// <summary>While set, the items area is left unpainted.</summary>
		internal bool abw = false;
		/// <summary>While cleared, no border is drawn around the items area.</summary>
		internal bool adf = true;
		/// <summary>While set, a hosted container that is resized gives its height to the group.</summary>
		internal bool _IsOOB = false;

		/// <summary>The side, in pixels, of the expand and close buttons.</summary>
		internal int ButtonSize = 17;

		public ExplorerBarGroup()
		{
			this.items = new ExplorerBarItemCollection(this);
		}

		private void Refresh()
		{
			// Refresh clears the bar's cached layout. Repaint only invalidates the bar and its
			// child controls. Both do nothing outside an ExplorerBar.
			if (this.ExplorerBar != null)
				this.ExplorerBar.clearListBox();
		}

		private void Repaint()
		{
			if (this.ExplorerBar != null)
				this.ExplorerBar.Invalidate(true);
		}

		#region Properties

		[Browsable(false)]
		public ExplorerBar ExplorerBar
		{
			get { return this.groupCollection != null ? this.groupCollection.owner : null; }
		}

		[Browsable(false)]
		public int Index
		{
			get { return this.index; }
		}

		[DefaultValue("")]
		public string Key
		{
			get { return this.key; }
			set { this.key = value; }
		}

		[DefaultValue(""), Localizable(true)]
		public string Text
		{
			get { return this.text; }
			set { if (this.text != value) { this.text = value; this.Refresh(); } }
		}

		[DefaultValue(""), Localizable(true)]
		public string ToolTipText
		{
			get { return this.toolTipText; }
			set { this.toolTipText = value; }
		}

		[DefaultValue(null)]
		public Cursor Cursor
		{
			get { return this.cursor; }
			set { this.cursor = value; }
		}

		[DefaultValue(true)]
		public bool Enabled
		{
			get { return this.enabled; }
			set
			{
				if (this.enabled != value)
				{
					this.enabled = value;
					// A hosted container follows the group's Enabled state.
					if (this.containerControl != null)
						this.containerControl.Enabled = value;
					this.Repaint();
				}
			}
		}

		[DefaultValue(true)]
		public bool Visible
		{
			get { return this.visible; }
			set { if (this.visible != value) { this.visible = value; this.Refresh(); } }
		}

		/// <summary>
		/// Expands or collapses the group. Inside an ExplorerBar the change raises the
		/// GroupExpanding/GroupCollapsing events, which can cancel it.
		/// </summary>
		[DefaultValue(true)]
		public bool Expanded
		{
			get { return this.expandedState; }
			set
			{
				if (this.expandedState != value)
				{
					// Inside a bar the value is not stored here; ExpandGroup is left to change the
					// state.
					if (this.ExplorerBar != null)
						this.ExplorerBar.ExpandGroup(this);
					else
						this.expandedState = value;
				}
			}
		}

		internal void SetExpanded(bool expanded)
		{
			// Writes the state without events, layout or repaint.
			this.expandedState = expanded;
		}

		[DefaultValue(true)]
		public bool Expandable
		{
			get { return this.expandable; }
			// The buttons are re-placed in the current header bounds, since the expand button
			// appears or goes away.
			set { if (this.expandable != value) { this.expandable = value; this.c(this.headerBounds); this.Repaint(); } }
		}

		[DefaultValue(false)]
		public bool SpecialGroup
		{
			get { return this.specialGroup; }
			set { if (this.specialGroup != value) { this.specialGroup = value; this.Refresh(); } }
		}

		[DefaultValue(true)]
		public bool ShowGroupCaption
		{
			get { return this.showGroupCaption; }
			set { if (this.showGroupCaption != value) { this.showGroupCaption = value; this.Refresh(); } }
		}

		[DefaultValue(TriState.Empty)]
		public TriState ShowGroupBorder
		{
			get { return this.showGroupBorder; }
			set { if (this.showGroupBorder != value) { this.showGroupBorder = value; this.Refresh(); } }
		}

		[DefaultValue(-1)]
		public int HeaderHeight
		{
			get { return this.headerHeight; }
			set { if (this.headerHeight != value) { this.headerHeight = value; this.Refresh(); } }
		}

		[DefaultValue(1)]
		public int ColumnSpan
		{
			get { return this.columnSpan; }
			set { if (this.columnSpan != value) { this.columnSpan = value; this.Refresh(); } }
		}

		[DefaultValue(false)]
		public bool ShowCloseButton
		{
			get { return this.showCloseButton; }
			// The buttons are re-placed, because the close button shifts the expand button.
			set { if (this.showCloseButton != value) { this.showCloseButton = value; this.c(this.headerBounds); this.Repaint(); } }
		}

		[DefaultValue(Position.Right)]
		public Position CloseButtonPosition
		{
			get { return this.closeButtonPosition; }
			set { if (this.closeButtonPosition != value) { this.closeButtonPosition = value; this.c(this.headerBounds); this.Repaint(); } }
		}

		[DefaultValue(-1)]
		[TypeConverter(typeof(Janus.Windows.ExplorerBar.Design.ImageIndexConverter))]
		[Editor(typeof(Janus.Windows.ExplorerBar.Design.ImageIndexEditor), typeof(UITypeEditor))]
		public int ExpandButtonImageIndex
		{
			get { return this.expandButtonImageIndex; }
			set { this.expandButtonImageIndex = value; this.Repaint(); }
		}

		[DefaultValue(-1)]
		[TypeConverter(typeof(Janus.Windows.ExplorerBar.Design.ImageIndexConverter))]
		[Editor(typeof(Janus.Windows.ExplorerBar.Design.ImageIndexEditor), typeof(UITypeEditor))]
		public int CollapsedButtonImageIndex
		{
			get { return this.collapsedButtonImageIndex; }
			set { this.collapsedButtonImageIndex = value; this.Repaint(); }
		}

		[DefaultValue(null), Localizable(true)]
		[Editor(typeof(Janus.Windows.ExplorerBar.Design.ImageEditor), typeof(UITypeEditor))]
		public Image Image
		{
			get { return this.image; }
			set { if (this.image != value) { this.image = value; this.Refresh(); } }
		}

		[DefaultValue(null), Localizable(true)]
		public Icon Icon
		{
			get { return this.icon; }
			set { if (this.icon != value) { this.icon = value; this.Refresh(); } }
		}

		[DefaultValue(-1)]
		[TypeConverter(typeof(Janus.Windows.ExplorerBar.Design.ImageIndexConverter))]
		[Editor(typeof(Janus.Windows.ExplorerBar.Design.ImageIndexEditor), typeof(UITypeEditor))]
		public int ImageIndex
		{
			get { return this.imageIndex; }
			set { if (this.imageIndex != value) { this.imageIndex = value; this.Refresh(); } }
		}

		[DefaultValue(-1)]
		[TypeConverter(typeof(Janus.Windows.ExplorerBar.Design.ImageIndexConverter))]
		[Editor(typeof(Janus.Windows.ExplorerBar.Design.ImageIndexEditor), typeof(UITypeEditor))]
		public int DisabledImageIndex
		{
			get { return this.disabledImageIndex; }
			set { if (this.disabledImageIndex != value) { this.disabledImageIndex = value; this.Repaint(); } }
		}

		[DefaultValue(-1)]
		[TypeConverter(typeof(Janus.Windows.ExplorerBar.Design.ImageIndexConverter))]
		[Editor(typeof(Janus.Windows.ExplorerBar.Design.ImageIndexEditor), typeof(UITypeEditor))]
		public int FocusImageIndex
		{
			get { return this.focusImageIndex; }
			set { if (this.focusImageIndex != value) { this.focusImageIndex = value; this.Repaint(); } }
		}

		[DefaultValue(Alignment.Near)]
		public Alignment ImageAlignment
		{
			get { return this.imageAlignment; }
			set
			{
				if (!Enum.IsDefined(typeof(Alignment), value))
					throw new InvalidEnumArgumentException();
				if (this.imageAlignment != value) { this.imageAlignment = value; this.Repaint(); }
			}
		}

		[DefaultValue(Alignment.Near)]
		public Alignment TextAlignment
		{
			get { return this.textAlignment; }
			set
			{
				if (!Enum.IsDefined(typeof(Alignment), value))
					throw new InvalidEnumArgumentException();
				if (this.textAlignment != value) { this.textAlignment = value; this.Repaint(); }
			}
		}

		[DefaultValue(null)]
		public Image BackgroundImage
		{
			get { return this.backgroundImage; }
			set { if (this.backgroundImage != value) { this.backgroundImage = value; this.Repaint(); } }
		}

		[DefaultValue(ImageDrawMode.Stretched)]
		public ImageDrawMode BackgroundImageDrawMode
		{
			get { return this.backgroundImageDrawMode; }
			set { if (this.backgroundImageDrawMode != value) { this.backgroundImageDrawMode = value; this.Repaint(); } }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ExplorerBarItemCollection Items
		{
			get { return this.items; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ExplorerBarFormatStyle FormatStyle
		{
			get
			{
				// Created on first use, so ShouldSerializeFormatStyle can tell an untouched style
				// by its null field without creating one.
				if (this.formatStyle == null)
					this.formatStyle = new ExplorerBarFormatStyle(this);
				return this.formatStyle;
			}
		}

		public bool ShouldSerializeFormatStyle()
		{
			return this.formatStyle != null && this.formatStyle.ShouldSerialize();
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ExplorerBarFormatStyle ItemsFormatStyle
		{
			get
			{
				if (this.itemsFormatStyle == null)
					this.itemsFormatStyle = new ExplorerBarFormatStyle(this);
				return this.itemsFormatStyle;
			}
		}

		public bool ShouldSerializeItemsFormatStyle()
		{
			return this.itemsFormatStyle != null && this.itemsFormatStyle.ShouldSerialize();
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public ExplorerBarWatermarkImage WatermarkImage
		{
			get
			{
				// Created on first use, with no owner.
				if (this.watermarkImage == null)
					this.watermarkImage = new ExplorerBarWatermarkImage(null);
				return this.watermarkImage;
			}
		}

		public bool ShouldSerializeWatermarkImage()
		{
			return this.watermarkImage != null && this.watermarkImage.ShouldSerialize();
		}

		/// <summary>
		/// Whether the group hosts an ExplorerBarContainerControl in place of its items.
		/// </summary>
		[DefaultValue(false)]
		public bool Container
		{
			get { return this.isContainer; }
			set
			{
				if (this.isContainer == value)
					return;
				this.isContainer = value;
				// Outside an ExplorerBar only the flag changes and no control is set up.
				if (this.ExplorerBar != null)
					this.ExplorerBar.SetGroupContainerControl(this);
			}
		}

		[DefaultValue(null)]
		public ExplorerBarContainerControl ContainerControl
		{
			get { return this.containerControl; }
			set
			{
				if (this.containerControl == value)
					return;
				this.containerControl = value;
				if (value != null)
				{
					// The container learns its bar and group. The bar is null if the group is not
					// in one yet.
					value.owner = this.ExplorerBar;
					value.ownerGroup = this;
				}
				this.Refresh();
			}
		}

		[DefaultValue(-1)]
		public int ContainerHeight
		{
			get { return this.containerHeight; }
			set
			{
				if (this.containerHeight != value)
				{
					this.containerHeight = value;
					// The height only affects layout while the group hosts a container.
					if (this.isContainer)
						this.Refresh();
				}
			}
		}

		#endregion

		#region State and bounds

		internal ItemState State
		{
			get { return this.state; }
			set { this.state = value; }
		}

		/// <summary>Whether the close button is pressed.</summary>
		internal bool MouseDown
		{
			get { return this.mouseDown; }
			set
			{
				if (this.mouseDown != value)
				{
					this.mouseDown = value;
					// Only the close button's area is repainted.
					if (this.ExplorerBar != null)
						this.ExplorerBar.Invalidate(this.closeButtonBounds);
				}
			}
		}

		/// <summary>Whether the mouse is over the close button.</summary>
		internal bool MouseOver
		{
			get { return this.mouseOver; }
			set { this.mouseOver = value; }
		}

		internal Rectangle c()
		{
			return this.headerBounds;
		}

		/// <summary>
		/// Sets the header bounds and places the buttons in it: the close button against the edge
		/// of CloseButtonPosition, the expand button beside it 4 pixels away, both ButtonSize
		/// square and centred vertically.
		/// </summary>
		internal void c(Rectangle bounds)
		{
			this.headerBounds = bounds;
			this.expandButtonBounds = Rectangle.Empty;
			this.closeButtonBounds = Rectangle.Empty;
			// A zero-sized header leaves both buttons with empty bounds.
			if (bounds.Width <= 0 || bounds.Height <= 0)
				return;
			// Buttons shrink to the header height when it is smaller than ButtonSize.
			int size = Math.Min(this.ButtonSize, bounds.Height);
			int top = bounds.Top + (bounds.Height - size) / 2;
			bool left = this.closeButtonPosition == Position.Left;
			// Example: header (0, 0, 200, 25) with the close button on the right gives size 17 and
			// top 4. The close button sits at x 179 and the expand button at x 158.
			int x = left ? bounds.Left + 4 : bounds.Right - 4 - size;
			if (this.showCloseButton)
			{
				this.closeButtonBounds = new Rectangle(x, top, size, size);
				// The expand button steps past the close button, away from the edge.
				x = left ? x + size + 4 : x - size - 4;
			}
			if (this.expandable)
				this.expandButtonBounds = new Rectangle(x, top, size, size);
		}

		/// <summary>The bounds of the items area (or of the hosted container).</summary>
		internal Rectangle d()
		{
			return this.itemsBounds;
		}

		internal void d(Rectangle bounds)
		{
			this.itemsBounds = bounds;
			// The hosted control is moved only for non-empty bounds, so an empty items area leaves
			// it where it was.
			if (this.containerControl != null && this.isContainer && !bounds.IsEmpty)
				this.containerControl.Bounds = bounds;
		}

		internal Rectangle ExpandButtonBounds
		{
			get { return this.expandButtonBounds; }
			set { this.expandButtonBounds = value; }
		}

		internal Rectangle CloseButtonBounds
		{
			get { return this.closeButtonBounds; }
		}

		#endregion

		#region Layouts

		string IJanusXmlLayoutsSupport.Identifier { get { return this.key; } }

		bool IJanusXmlLayoutsSupport.IsCollection { get { return false; } }

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			// Only values that differ from the defaults are written. Items are always written.
			if (this.key != "") writer.AddValue("Key", this.key);
			if (this.text != "") writer.AddValue("Text", this.text);
			if (this.toolTipText != "") writer.AddValue("ToolTipText", this.toolTipText);
			if (!this.enabled) writer.AddValue("Enabled", this.enabled);
			if (!this.visible) writer.AddValue("Visible", this.visible);
			if (!this.expandedState) writer.AddValue("Expanded", this.expandedState);
			if (!this.expandable) writer.AddValue("Expandable", this.expandable);
			if (this.specialGroup) writer.AddValue("SpecialGroup", this.specialGroup);
			if (!this.showGroupCaption) writer.AddValue("ShowGroupCaption", this.showGroupCaption);
			if (this.showGroupBorder != TriState.Empty) writer.AddValue("ShowGroupBorder", this.showGroupBorder);
			if (this.headerHeight != -1) writer.AddValue("HeaderHeight", this.headerHeight);
			if (this.columnSpan != 1) writer.AddValue("ColumnSpan", this.columnSpan);
			if (this.showCloseButton) writer.AddValue("ShowCloseButton", this.showCloseButton);
			if (this.imageIndex != -1) writer.AddValue("ImageIndex", this.imageIndex);
			if (this.image != null) writer.AddValue("Image", this.image);
			if (this.isContainer) writer.AddValue("Container", this.isContainer);
			if (this.containerHeight != -1) writer.AddValue("ContainerHeight", this.containerHeight);
			// Styles never accessed are neither created nor written.
			if (this.ShouldSerializeFormatStyle()) writer.AddValue("FormatStyle", this.formatStyle);
			if (this.ShouldSerializeItemsFormatStyle()) writer.AddValue("ItemsFormatStyle", this.itemsFormatStyle);
			writer.AddValue("Items", this.items);
		}

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			// A missing entry takes the same default that Serialize omits, so the written values
			// read back unchanged. Fields are set directly, so no Refresh runs during the load.
			this.key = (string)JanusLayoutReader.GetPropertyValue(reader, "Key", typeof(string), "");
			this.text = (string)JanusLayoutReader.GetPropertyValue(reader, "Text", typeof(string), "");
			this.toolTipText = (string)JanusLayoutReader.GetPropertyValue(reader, "ToolTipText", typeof(string), "");
			this.enabled = (bool)JanusLayoutReader.GetPropertyValue(reader, "Enabled", typeof(bool), true);
			this.visible = (bool)JanusLayoutReader.GetPropertyValue(reader, "Visible", typeof(bool), true);
			this.expandedState = (bool)JanusLayoutReader.GetPropertyValue(reader, "Expanded", typeof(bool), true);
			this.expandable = (bool)JanusLayoutReader.GetPropertyValue(reader, "Expandable", typeof(bool), true);
			this.specialGroup = (bool)JanusLayoutReader.GetPropertyValue(reader, "SpecialGroup", typeof(bool), false);
			this.showGroupCaption = (bool)JanusLayoutReader.GetPropertyValue(reader, "ShowGroupCaption", typeof(bool), true);
			this.showGroupBorder = (TriState)JanusLayoutReader.GetPropertyValue(reader, "ShowGroupBorder", typeof(TriState), TriState.Empty);
			this.headerHeight = (int)JanusLayoutReader.GetPropertyValue(reader, "HeaderHeight", typeof(int), -1);
			this.columnSpan = (int)JanusLayoutReader.GetPropertyValue(reader, "ColumnSpan", typeof(int), 1);
			this.showCloseButton = (bool)JanusLayoutReader.GetPropertyValue(reader, "ShowCloseButton", typeof(bool), false);
			this.imageIndex = (int)JanusLayoutReader.GetPropertyValue(reader, "ImageIndex", typeof(int), -1);
			this.image = (Image)JanusLayoutReader.GetPropertyValue(reader, "Image", typeof(Image), null);
			// ContainerHeight is read before Container, so it is already in place when the
			// Container setter calls SetGroupContainerControl.
			this.containerHeight = (int)JanusLayoutReader.GetPropertyValue(reader, "ContainerHeight", typeof(int), -1);
			// Set through the property, not the field, so the ExplorerBar is told when the value
			// changes. An unchanged value does nothing.
			this.Container = (bool)JanusLayoutReader.GetPropertyValue(reader, "Container", typeof(bool), false);
			// Reset first so that no value from before the load is kept, whatever the layout holds
			// for the style.
			this.FormatStyle.Reset();
			reader.DeserializeObject("FormatStyle", this.FormatStyle);
			this.ItemsFormatStyle.Reset();
			reader.DeserializeObject("ItemsFormatStyle", this.ItemsFormatStyle);
			// Existing items are cleared so that the layout's items replace them rather than add
			// to them.
			this.items.Clear();
			reader.DeserializeObject("Items", this.items);
		}

		#endregion
	}
}
