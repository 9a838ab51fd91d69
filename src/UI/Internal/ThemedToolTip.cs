using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI.Internal
{
    /// <summary>
    /// Themed tooltip: a ToolTip in the given font shown on a control; o() hides it.
    /// </summary>
    internal class ThemedToolTip
    {
        private readonly ToolTip toolTip = new ToolTip();
        private readonly Font font;
        private Control control;

        internal ThemedToolTip(Font font)
        {
            this.font = font;
            this.toolTip.ShowAlways = true;
        }

        /// <summary>
        /// Shows the text on the control, below the mouse pointer.
        /// </summary>
        internal void a(string text, Control control)
        {
            this.control = control;
            this.a(text);
        }

        /// <summary>
        /// Changes the text shown on the current control.
        /// </summary>
        internal void a(string text)
        {
            if (this.control == null || this.control.IsDisposed)
                return;
            Point point = this.control.PointToClient(Cursor.Position);
            point.Y += Cursor.Current != null ? Cursor.Current.Size.Height / 2 : 16;
            this.toolTip.Show(text, this.control, point);
        }

        /// <summary>
        /// Hides the tooltip and releases it.
        /// </summary>
        internal void o()
        {
            if (this.control != null && !this.control.IsDisposed)
                this.toolTip.Hide(this.control);
            this.control = null;
            this.toolTip.Dispose();
        }
    }
}
