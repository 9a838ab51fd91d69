using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI.Internal
{
    /// <summary>
    /// The drop shadow window drawn under a popup. It is only made where the system supports it
    /// (ThemeHelper.b()), and it is a plain top-level tool window of the given bounds.
    /// </summary>
    internal class DropShadowWindow : NativeWindow
    {
        private bool office2003;
        private VisualStyle visualStyle;

        /// <summary>
        /// Makes the shadow window at the bounds.
        /// </summary>
        internal void a(Rectangle bounds, bool office2003, VisualStyle visualStyle)
        {
            this.office2003 = office2003;
            this.visualStyle = visualStyle;
            this.a(bounds);
        }

        /// <summary>
        /// Moves the shadow window to the bounds.
        /// </summary>
        internal void a(Rectangle bounds)
        {
            if (this.Handle != System.IntPtr.Zero)
                this.DestroyHandle();
            CreateParams cp = new CreateParams();
            cp.X = bounds.X;
            cp.Y = bounds.Y;
            cp.Width = bounds.Width;
            cp.Height = bounds.Height;
            cp.Style = unchecked((int)0x80000000);    // WS_POPUP
            cp.ExStyle = 0x00000080 | 0x00000008;     // WS_EX_TOOLWINDOW | WS_EX_TOPMOST
            this.CreateHandle(cp);
        }
    }
}
