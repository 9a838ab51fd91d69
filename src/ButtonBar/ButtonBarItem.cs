using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.ButtonBar
{
    /// <summary>
    /// An item (button) of a ButtonBarGroup. The control lays it out: its bounds, the text and the image rectangles.
    /// </summary>
    [ToolboxItem(false), DesignTimeVisible(false)]
    public class ButtonBarItem : Component, IJanusXmlLayoutsSupport
    {
        internal ButtonBarItemCollection collection;
        /// <summary>
        /// Starts at -1, and this class never assigns it afterwards. Index returns it unchanged.
        /// </summary>
        internal int od = -1;
        internal ItemState state = ItemState.Normal;
        private bool selected;
        private Rectangle bounds = Rectangle.Empty;
        private Rectangle textBounds = Rectangle.Empty;
        private Rectangle imageBounds = Rectangle.Empty;
        private Rectangle fullBounds = Rectangle.Empty;
        private int itemWidth;
        private int maxItemWidth;
        private string text = "";
        private string toolTipText = "";
        private bool enabled = true;
        private bool visible = true;
        private int smallImageIndex = -1;
        private int smallImageFocusIndex = -1;
        private int smallImageDisabledIndex = -1;
        private int largeImageIndex = -1;
        private int largeImageFocusIndex = -1;
        private int largeImageDisabledIndex = -1;
        private Icon icon;
        private Image image;
        private Alignment textAlignment = Alignment.Center;
        private Alignment imageAlignment = Alignment.Near;
        private Cursor cursor;
        /// <summary>
        /// Each item gets its own style instance, so items never share one.
        /// </summary>
        private ButtonBarFormatStyle formatStyle = new ButtonBarFormatStyle();

        public ButtonBarItem()
        {
        }

        private void Changed()
        {
            // ButtonBar is null when the item has no collection, the collection yields no group,
            // or the group has no owner. In that case the change is only stored.
            if (ButtonBar != null)
            {
                ButtonBar.RecreateScrollers(false);
            }
        }

        [Browsable(false)]
        public ButtonBarGroup Group
        {
            get { return collection == null ? null : collection.GetGroup(); }
        }

        [Browsable(false)]
        public ButtonBar ButtonBar
        {
            get { return Group == null ? null : Group.owner; }
        }

        [Browsable(false)]
        public int Index
        {
            get { return od; }
        }

        internal void a(bool selected)
        {
            // Stores the flag without calling Changed.
            this.selected = selected;
        }

        #region Geometry (set by the layout of the control)

        [Browsable(false)]
        public Rectangle Bounds
        {
            get { return bounds; }
            internal set { bounds = value; }
        }

        internal Rectangle ItemTextBounds
        {
            get { return textBounds; }
            set { textBounds = value; }
        }

        internal Rectangle ItemImageBounds
        {
            get { return imageBounds; }
            set { imageBounds = value; }
        }

        internal Rectangle FullBounds
        {
            get { return fullBounds; }
            set { fullBounds = value; }
        }

        internal int ItemWidth
        {
            get { return itemWidth; }
            set { itemWidth = value; }
        }

        internal int MaxitemWidth
        {
            get { return maxItemWidth; }
            set { maxItemWidth = value; }
        }

        internal int VerticalTextLocation
        {
            get { return textBounds.Y; }
            // This assigns through the field. Rectangle is a struct, so the same assignment on a
            // Rectangle property would not compile.
            set { textBounds.Y = value; }
        }

        internal int VerticalImageLocation
        {
            get { return imageBounds.Y; }
            set { imageBounds.Y = value; }
        }

        // The top of the item; setting it moves the item with its text and image.
        internal int i()
        {
            return bounds.Y;
        }

        // The bottom of the item.
        internal int g()
        {
            return bounds.Bottom;
        }

        internal void h(int top)
        {
            // Text and image move by the same delta, so they keep their offset from the item.
            // Example: with bounds.Y 10, textBounds.Y 40 and top 25, dy is 15 and the text moves
            // to 55.
            int dy = top - bounds.Y;
            bounds.Y = top;
            textBounds.Y += dy;
            imageBounds.Y += dy;
        }

        // The left of the item; setting it moves the item with its text and image.
        internal int h()
        {
            return bounds.X;
        }

        internal void g(int left)
        {
            // Same as h(int) but horizontal. Example: with bounds.X 0, imageBounds.X 4 and left
            // 20, the image moves to 24.
            int dx = left - bounds.X;
            bounds.X = left;
            textBounds.X += dx;
            imageBounds.X += dx;
        }

        internal void d(int textTop)
        {
            // d, b, c and a move only the text or image rectangle. Unlike h(int) and g(int), they
            // leave bounds where it is.
            textBounds.Y = textTop;
        }

        internal void b(int imageTop)
        {
            imageBounds.Y = imageTop;
        }

        internal void c(int textLeft)
        {
            textBounds.X = textLeft;
        }

        internal void a(int imageLeft)
        {
            imageBounds.X = imageLeft;
        }

        // The area the item paints in: the image for large icons, the whole item otherwise.
        internal Rectangle GetActualBounds()
        {
            // Without a group this falls back to bounds.
            if (Group != null && Group.View == ButtonBarView.LargeIcons)
            {
                return imageBounds;
            }
            return bounds;
        }

        // The whole item with its text.
        internal Rectangle GetBounds()
        {
            // Union does not skip an empty rectangle. While textBounds is still Empty, bounds
            // (10,20,30,40) yields (0,0,40,60).
            return Rectangle.Union(bounds, textBounds);
        }

        #endregion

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
            // ToolTipText, the focus and disabled image indices and Cursor do not call Changed, so
            // changing them causes no relayout.
            set { toolTipText = value == null ? "" : value; }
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
                // Unlike ButtonBarGroup.Visible, this always calls Changed, even when the value is
                // the same.
                visible = value;
                Changed();
            }
        }

        [DefaultValue(-1)]
        public int SmallImageIndex
        {
            get { return smallImageIndex; }
            set
            {
                smallImageIndex = value;
                Changed();
            }
        }

        [DefaultValue(-1)]
        public int SmallImageFocusIndex
        {
            get { return smallImageFocusIndex; }
            set { smallImageFocusIndex = value; }
        }

        [DefaultValue(-1)]
        public int SmallImageDisabledIndex
        {
            get { return smallImageDisabledIndex; }
            set { smallImageDisabledIndex = value; }
        }

        [DefaultValue(-1)]
        public int LargeImageIndex
        {
            get { return largeImageIndex; }
            set
            {
                largeImageIndex = value;
                Changed();
            }
        }

        [DefaultValue(-1)]
        public int LargeImageFocusIndex
        {
            get { return largeImageFocusIndex; }
            set { largeImageFocusIndex = value; }
        }

        [DefaultValue(-1)]
        public int LargeImageDisabledIndex
        {
            get { return largeImageDisabledIndex; }
            set { largeImageDisabledIndex = value; }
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

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter(typeof(ExpandableObjectConverter))]
        public ButtonBarFormatStyle FormatStyle
        {
            get { return formatStyle; }
        }

        public void ResetFormatStyle()
        {
            formatStyle.Reset();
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
            // Only the small and large image indices are written. The focus and disabled indices,
            // Icon, Image and Cursor are left out of the layout.
            writer.AddValue("Text", text);
            writer.AddValue("ToolTipText", toolTipText);
            writer.AddValue("Enabled", enabled);
            writer.AddValue("Visible", visible);
            writer.AddValue("SmallImageIndex", smallImageIndex);
            writer.AddValue("LargeImageIndex", largeImageIndex);
            writer.AddValue("TextAlignment", textAlignment);
            writer.AddValue("ImageAlignment", imageAlignment);
            if (formatStyle.ShouldSerialize())
            {
                writer.AddValue("FormatStyle", formatStyle);
            }
        }

        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
        {
            // Fields are set directly, so a load triggers no Changed call. Fields not read here,
            // including selection and geometry, keep their current values.
            text = (string)JanusLayoutReader.GetPropertyValue(reader, "Text", typeof(string), "");
            toolTipText = (string)JanusLayoutReader.GetPropertyValue(reader, "ToolTipText", typeof(string), "");
            enabled = (bool)JanusLayoutReader.GetPropertyValue(reader, "Enabled", typeof(bool), true);
            visible = (bool)JanusLayoutReader.GetPropertyValue(reader, "Visible", typeof(bool), true);
            smallImageIndex = (int)JanusLayoutReader.GetPropertyValue(reader, "SmallImageIndex", typeof(int), -1);
            largeImageIndex = (int)JanusLayoutReader.GetPropertyValue(reader, "LargeImageIndex", typeof(int), -1);
            textAlignment = (Alignment)JanusLayoutReader.GetPropertyValue(reader, "TextAlignment", typeof(Alignment), Alignment.Center);
            imageAlignment = (Alignment)JanusLayoutReader.GetPropertyValue(reader, "ImageAlignment", typeof(Alignment), Alignment.Near);
            // Resetting first means a style that Serialize skipped comes back as Reset leaves it,
            // not as it was before the load.
            formatStyle.Reset();
            reader.DeserializeObject("FormatStyle", formatStyle);
        }

        #endregion
    }
}
