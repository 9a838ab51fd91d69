using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.ButtonBar
{
    /// <summary>
    /// A group of the ButtonBar: a header that selects it and the items (or the container control) it shows.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(false)]
    public class ButtonBarGroup : Component, IJanusXmlLayoutsSupport
    {
        /// <summary>
        /// The owner gets no notification when a group is attached or detached here; the setters
        /// below check it for null before every call.
        /// </summary>
        internal ButtonBar owner;
        /// <summary>
        /// Starts at -1, and this class never assigns it afterwards. Index returns it unchanged.
        /// </summary>
        internal int index = -1;
        internal ItemState state = ItemState.Normal;
        /// <summary>
        /// Backing field of Container. Deserialize writes it directly, which bypasses SetContainer.
        /// </summary>
        internal bool no;
        private bool selected;
        private ButtonBarItemCollection items;
        private ButtonBarContainerControl containerControl;
        private Rectangle bounds = Rectangle.Empty;
        private string text = "";
        private string toolTipText = "";
        private ButtonBarView view = ButtonBarView.LargeIcons;
        private bool enabled = true;
        private bool visible = true;
        private int imageIndex = -1;
        private int focusImageIndex = -1;
        private int disabledImageIndex = -1;
        private Icon icon;
        private Image image;
        private Image backgroundImage;
        private ImageDrawMode backgroundImageDrawMode = ImageDrawMode.Stretched;
        private Alignment textAlignment = Alignment.Center;
        private Alignment imageAlignment = Alignment.Near;
        private Cursor cursor;
        private ButtonBarFormatStyle formatStyle;
        private ButtonBarFormatStyle itemsFormatStyle;
        private ButtonBarFormatStyle backgroundFormatStyle;

        /// <summary>
        /// Each group gets its own three format styles, so no style instance is shared between
        /// groups. The item collection is built with this group.
        /// </summary>
        public ButtonBarGroup()
        {
            items = new ButtonBarItemCollection(this);
            formatStyle = new ButtonBarFormatStyle();
            itemsFormatStyle = new ButtonBarFormatStyle();
            backgroundFormatStyle = new ButtonBarFormatStyle();
        }

        /// <summary>
        /// Relayout hook used by the setters that affect layout. Without an owner the new value is
        /// only stored and nothing is recomputed.
        /// </summary>
        private void Changed()
        {
            if (owner != null)
            {
                owner.RecreateScrollers(false);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonBarItemCollection Items
        {
            get { return items; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ButtonBarContainerControl ContainerControl
        {
            get { return containerControl; }
            // Storing a container control neither calls Changed nor notifies the owner.
            set { containerControl = value; }
        }

        [DefaultValue(false)]
        public bool Container
        {
            get { return no; }
            // The owner is told only when the value actually flips, so assigning the current value
            // does nothing. Without an owner only the field changes.
            set
            {
                if (no != value)
                {
                    no = value;
                    if (owner != null)
                    {
                        owner.SetContainer(this);
                    }
                }
            }
        }

        [Browsable(false)]
        public Rectangle Bounds
        {
            get { return bounds; }
            internal set { bounds = value; }
        }

        [Browsable(false)]
        public int Index
        {
            get { return index; }
        }

        [DefaultValue("")]
        public string Text
        {
            get { return text; }
            set
            {
                // Null is stored as an empty string, so ToString cannot return null because of
                // this setter.
                text = value == null ? "" : value;
                Changed();
            }
        }

        [DefaultValue("")]
        public string ToolTipText
        {
            get { return toolTipText; }
            // ToolTipText, FocusImageIndex, DisabledImageIndex and Cursor do not call Changed, so
            // changing them causes no relayout.
            set { toolTipText = value == null ? "" : value; }
        }

        [DefaultValue(ButtonBarView.LargeIcons)]
        public ButtonBarView View
        {
            get { return view; }
            set
            {
                view = value;
                Changed();
            }
        }

        [DefaultValue(true)]
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                Changed();
            }
        }

        [DefaultValue(true)]
        public bool Visible
        {
            get { return visible; }
            set
            {
                // Unlike the other setters this one does not call Changed. The owner gets
                // SetSelectedGroup with the new value, and only when the value actually changes.
                if (visible != value)
                {
                    visible = value;
                    if (owner != null)
                    {
                        owner.SetSelectedGroup(this, value);
                    }
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Selected
        {
            get { return selected; }
            set
            {
                // Assigning false has no effect, and assigning true only hands the request to the
                // owner. The getter reflects only what a(bool) or Deserialize store.
                if (value && owner != null)
                {
                    owner.SelectedGroup = this;
                }
            }
        }

        internal void a(bool selected)
        {
            // Stores the flag without notifying the owner or calling Changed.
            this.selected = selected;
        }

        [DefaultValue(-1)]
        public int ImageIndex
        {
            get { return imageIndex; }
            set
            {
                imageIndex = value;
                Changed();
            }
        }

        [DefaultValue(-1)]
        public int FocusImageIndex
        {
            get { return focusImageIndex; }
            set { focusImageIndex = value; }
        }

        [DefaultValue(-1)]
        public int DisabledImageIndex
        {
            get { return disabledImageIndex; }
            set { disabledImageIndex = value; }
        }

        [DefaultValue(null)]
        public Icon Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                Changed();
            }
        }

        [DefaultValue(null)]
        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                Changed();
            }
        }

        [DefaultValue(null)]
        public Image BackgroundImage
        {
            get { return backgroundImage; }
            set
            {
                backgroundImage = value;
                Changed();
            }
        }

        [DefaultValue(ImageDrawMode.Stretched)]
        public ImageDrawMode BackGroundImageDrawMode
        {
            get { return backgroundImageDrawMode; }
            set
            {
                backgroundImageDrawMode = value;
                Changed();
            }
        }

        [DefaultValue(Alignment.Center)]
        public Alignment TextAlignment
        {
            get { return textAlignment; }
            set
            {
                textAlignment = value;
                Changed();
            }
        }

        [DefaultValue(Alignment.Near)]
        public Alignment ImageAlignment
        {
            get { return imageAlignment; }
            set
            {
                imageAlignment = value;
                Changed();
            }
        }

        [DefaultValue(null)]
        public Cursor Cursor
        {
            get { return cursor; }
            set { cursor = value; }
        }

        /// <summary>
        /// The getter always returns the same instance. Content serialization makes the designer
        /// write its members, and ResetFormatStyle follows the designer's Reset naming pattern to
        /// restore it in place.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter(typeof(ExpandableObjectConverter))]
        public ButtonBarFormatStyle FormatStyle
        {
            get { return formatStyle; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter(typeof(ExpandableObjectConverter))]
        public ButtonBarFormatStyle ItemsFormatStyle
        {
            get { return itemsFormatStyle; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter(typeof(ExpandableObjectConverter))]
        public ButtonBarFormatStyle BackgroundFormatStyle
        {
            get { return backgroundFormatStyle; }
        }

        public void ResetFormatStyle()
        {
            formatStyle.Reset();
        }

        public void ResetItemsFormatStyle()
        {
            itemsFormatStyle.Reset();
        }

        public void ResetBackgroundFormatStyle()
        {
            backgroundFormatStyle.Reset();
        }

        public override string ToString()
        {
            return text;
        }

        #region IJanusXmlLayoutsSupport Members

        string IJanusXmlLayoutsSupport.Identifier
        {
            get { return null; }
        }

        bool IJanusXmlLayoutsSupport.IsCollection
        {
            get { return false; }
        }

        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
        {
            writer.AddValue("Text", text);
            writer.AddValue("ToolTipText", toolTipText);
            writer.AddValue("View", view);
            writer.AddValue("Enabled", enabled);
            writer.AddValue("Visible", visible);
            writer.AddValue("Container", no);
            writer.AddValue("ImageIndex", imageIndex);
            writer.AddValue("FocusImageIndex", focusImageIndex);
            writer.AddValue("DisabledImageIndex", disabledImageIndex);
            writer.AddValue("TextAlignment", textAlignment);
            writer.AddValue("ImageAlignment", imageAlignment);
            // Written only when true. Deserialize falls back to false, so an absent entry still
            // loads as not selected.
            if (selected)
            {
                writer.AddValue("Selected", true);
            }
            // A style is written only when ShouldSerialize returns true. Deserialize resets before
            // reading, which covers the omitted case.
            if (formatStyle.ShouldSerialize())
            {
                writer.AddValue("FormatStyle", formatStyle);
            }
            if (itemsFormatStyle.ShouldSerialize())
            {
                writer.AddValue("ItemsFormatStyle", itemsFormatStyle);
            }
            // An empty collection is omitted. Deserialize clears first, so an absent entry loads
            // as no items.
            if (items.Count > 0)
            {
                writer.AddValue("Items", items);
            }
        }

        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
        {
            // Fields are assigned directly, so Changed, SetContainer and SetSelectedGroup are not
            // called during a load. Each fallback matches its field initializer, for example -1
            // for the image indices and Center and Near for the alignments.
            text = (string)JanusLayoutReader.GetPropertyValue(reader, "Text", typeof(string), "");
            toolTipText = (string)JanusLayoutReader.GetPropertyValue(reader, "ToolTipText", typeof(string), "");
            view = (ButtonBarView)JanusLayoutReader.GetPropertyValue(reader, "View", typeof(ButtonBarView), ButtonBarView.LargeIcons);
            enabled = (bool)JanusLayoutReader.GetPropertyValue(reader, "Enabled", typeof(bool), true);
            visible = (bool)JanusLayoutReader.GetPropertyValue(reader, "Visible", typeof(bool), true);
            no = (bool)JanusLayoutReader.GetPropertyValue(reader, "Container", typeof(bool), false);
            imageIndex = (int)JanusLayoutReader.GetPropertyValue(reader, "ImageIndex", typeof(int), -1);
            focusImageIndex = (int)JanusLayoutReader.GetPropertyValue(reader, "FocusImageIndex", typeof(int), -1);
            disabledImageIndex = (int)JanusLayoutReader.GetPropertyValue(reader, "DisabledImageIndex", typeof(int), -1);
            textAlignment = (Alignment)JanusLayoutReader.GetPropertyValue(reader, "TextAlignment", typeof(Alignment), Alignment.Center);
            imageAlignment = (Alignment)JanusLayoutReader.GetPropertyValue(reader, "ImageAlignment", typeof(Alignment), Alignment.Near);
            selected = (bool)JanusLayoutReader.GetPropertyValue(reader, "Selected", typeof(bool), false);
            // Resetting first means a style that Serialize skipped comes back as Reset leaves it,
            // not as it was before the load.
            formatStyle.Reset();
            reader.DeserializeObject("FormatStyle", formatStyle);
            itemsFormatStyle.Reset();
            reader.DeserializeObject("ItemsFormatStyle", itemsFormatStyle);
            // Clearing first keeps items from the previous state from surviving when the layout
            // has no Items entry.
            items.Clear();
            reader.DeserializeObject("Items", items);
        }

        #endregion
    }
}
