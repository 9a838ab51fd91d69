using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Janus.Windows.UI.Dock
{
    internal class StandardThemedPainter : PanelPainter
    {
        // Methods
        internal StandardThemedPainter(UIPanelManager manager)
            : base(manager, false)
        {
            // The same Standard colours as the base painter, but created as themed.
            colors = new VisualStyleColors(PanelVisualStyle.Standard, true);
        }
    }
}
