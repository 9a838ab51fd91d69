using System.Drawing;

namespace Janus.Windows.UI.Internal
{
    internal partial class ThemeRenderer
    {
        /// <summary>
        /// Draws a button of a popup (its grip or scroll buttons) in its hot or pressed state.
        /// </summary>
        internal void a(Graphics graphics, ItemBase button)
        {
            Brush brush = this.a(button.IsEnabled(), button.IsPressed(), button.GetHot());
            if (brush != null)
            {
                graphics.FillRectangle(brush, button.Bounds);
                brush.Dispose();
            }
        }

        /// <summary>
        /// Draws the box behind the check mark of a checked menu item.
        /// </summary>
        internal void a(Graphics graphics, Rectangle bounds, CommandBarItem item)
        {
            using (Brush brush = new SolidBrush(item.GetHot() ? this.pressedColor1 : this.checkedColor1))
            {
                graphics.FillRectangle(brush, bounds);
            }
            graphics.DrawRectangle(this.a(), bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
        }
    }
}
