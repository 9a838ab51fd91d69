using System;
using System.ComponentModel;
using System.Drawing;

namespace Janus.Windows.ButtonBar
{
    public delegate void ItemEventHandler(object sender, ItemEventArgs e);

    public delegate void GroupEventHandler(object sender, GroupEventArgs e);

    public delegate void ItemCancelEventHandler(object sender, ItemCancelEventArgs e);

    public delegate void GroupCancelEventHandler(object sender, GroupCancelEventArgs e);

    public delegate void DrawButtonBarAreaEventHandler(object sender, DrawButtonBarAreaEventArgs e);

    public class ItemEventArgs : EventArgs
    {
        private ButtonBarItem item;

        public ItemEventArgs(ButtonBarItem item)
        {
            this.item = item;
        }

        public ButtonBarItem Item
        {
            get { return item; }
        }
    }

    public class GroupEventArgs : EventArgs
    {
        private ButtonBarGroup group;

        public GroupEventArgs(ButtonBarGroup group)
        {
            this.group = group;
        }

        public ButtonBarGroup Group
        {
            get { return group; }
        }
    }

    public class ItemCancelEventArgs : CancelEventArgs
    {
        private ButtonBarItem item;

        public ItemCancelEventArgs(ButtonBarItem item)
        {
            this.item = item;
        }

        public ButtonBarItem Item
        {
            get { return item; }
        }
    }

    public class GroupCancelEventArgs : CancelEventArgs
    {
        private ButtonBarGroup group;

        public GroupCancelEventArgs(ButtonBarGroup group)
        {
            this.group = group;
        }

        public ButtonBarGroup Group
        {
            get { return group; }
        }
    }

    /// <summary>
    /// The owner draw of an area: the handler paints it and sets Handled, or calls PaintArea for the default drawing.
    /// </summary>
    public class DrawButtonBarAreaEventArgs : EventArgs
    {
        private Graphics graphics;
        private ButtonBar buttonBar;
        private ButtonBarArea area;
        private Rectangle bounds;
        private object areaItem;
        private bool handled;

        /// <summary>
        /// Bounds are kept exactly as given; nothing checks them against the graphics' clip.
        /// </summary>
        public DrawButtonBarAreaEventArgs(Graphics graphics, ButtonBar buttonBar, ButtonBarArea area, Rectangle bounds, object areaItem)
        {
            this.graphics = graphics;
            this.buttonBar = buttonBar;
            this.area = area;
            this.bounds = bounds;
            this.areaItem = areaItem;
        }

        /// <summary>
        /// Bounds are the visible clip of the graphics, rounded outward to whole pixels.
        /// </summary>
        public DrawButtonBarAreaEventArgs(Graphics graphics, ButtonBar buttonBar, ButtonBarArea area, ButtonBarFormatStyle style, object areaItem)
            : this(graphics, buttonBar, area, Rectangle.Ceiling(graphics.VisibleClipBounds), areaItem)
        {
        }

        public Graphics Graphics
        {
            get { return graphics; }
        }

        public ButtonBarArea Area
        {
            get { return area; }
        }

        public Rectangle Bounds
        {
            get { return bounds; }
        }

        /// <summary>
        /// Group and Item are null unless the area item is of that type.
        /// </summary>
        public ButtonBarGroup Group
        {
            get { return areaItem as ButtonBarGroup; }
        }

        public ButtonBarItem Item
        {
            get { return areaItem as ButtonBarItem; }
        }

        public bool Handled
        {
            get { return handled; }
            set { handled = value; }
        }

        /// <summary>
        /// The colours and brushes are asked of the bar on every get, for this area and area item.
        /// </summary>
        public Color BackColor
        {
            get { return buttonBar.GetBackColor(area, areaItem); }
        }

        public Color ForeColor
        {
            get { return buttonBar.GetForeColor(area, areaItem); }
        }

        public Brush BackgroundBrush
        {
            get { return buttonBar.GetBackgroundBrush(area, areaItem); }
        }

        public Brush ForegroundBrush
        {
            get { return buttonBar.GetForegroundBrush(area, areaItem); }
        }

        /// <summary>
        /// Calling PaintArea counts as handling the event: Handled turns true after the default
        /// drawing.
        /// </summary>
        public void PaintArea()
        {
            buttonBar.PaintAreaInternal(graphics, area, areaItem);
            handled = true;
        }
    }
}
