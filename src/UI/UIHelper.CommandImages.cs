using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Janus.Windows.UI.CommandBars;
using Janus.Windows.UI.Internal;
using View = Janus.Windows.UI.CommandBars.View;

namespace Janus.Windows.UI
{
    // The helpers that draw the images of command items.
    internal static partial class UIHelper
    {
        /// <summary>
        /// Gets the image of a command item: its own image, else the one at its image index in the list.
        /// </summary>
        internal static Image GetItemImage(ImageList imageList, CommandBarItem item, View view)
        {
            if (item.Image != null)
                return item.Image;
            if (item.Command == null)
                return null;
            if (item.Command.q() != null)
                return item.Command.q();
            int index = a(imageList, item, view);
            if (index < 0)
                return null;
            return imageList.Images[index];
        }

        /// <summary>
        /// Gets the index of a command item's image in the list, or -1 when the list has none for it.
        /// </summary>
        internal static int a(ImageList imageList, CommandBarItem item, View view)
        {
            if (imageList == null || item.Command == null)
                return -1;
            int index = view == View.LargeIcons ? item.Command.x() : item.Command.t();
            if (index < 0 || index >= imageList.Images.Count)
                return -1;
            return index;
        }

        /// <summary>
        /// Draws the image of a command (an icon, an image, or the image at an index of a list) in the bounds,
        /// greyed when disabled.
        /// </summary>
        internal static void a(Graphics graphics, Icon icon, Image image, int imageIndex, ImageList imageList, Rectangle bounds, bool enabled, bool hot, bool pressed, Color backColor, VisualStyle style, bool themes, ImageAttributes attributes)
        {
            Image drawn = image;
            bool dispose = false;
            if (icon != null)
            {
                drawn = icon.ToBitmap();
                dispose = true;
            }
            else if (drawn == null && imageList != null && imageIndex >= 0 && imageIndex < imageList.Images.Count)
            {
                drawn = imageList.Images[imageIndex];
                dispose = true;
            }
            if (drawn == null)
                return;
            if (!enabled)
                ControlPaint.DrawImageDisabled(graphics, drawn, bounds.X, bounds.Y, backColor);
            else if (attributes != null)
                graphics.DrawImage(drawn, bounds, 0, 0, drawn.Width, drawn.Height, GraphicsUnit.Pixel, attributes);
            else
                graphics.DrawImage(drawn, bounds);
            if (dispose)
                drawn.Dispose();
        }
    
        /// <summary>
        /// Gets the caption of an object of <paramref name="manager"/> in the designer's object tree:
        /// the manager's site name, the name of a collection, or the key of a bar, menu or command.
        /// </summary>
        internal static string a(UICommandManager manager, object item)
        {
            if (item is UICommandManager)
                return ((UICommandManager)item).Site != null ? ((UICommandManager)item).Site.Name : item.GetType().Name;
            if (item is UICommandBarCollection)
                return "CommandBars";
            if (item is UICommandCollection)
                return "Commands";
            if (item is UIContextMenuCollection)
                return "ContextMenus";
            if (item is UICommandBar)
                return ((UICommandBar)item).Key;
            if (item is UIContextMenu)
                return ((UIContextMenu)item).Key;
            if (item is UICommandCategory)
                return ((UICommandCategory)item).CategoryName;
            if (item is UICommand)
                return ((UICommand)item).Key;
            return item == null ? "" : item.ToString();
        }
}
}
