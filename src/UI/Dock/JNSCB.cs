using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Janus.Windows.UI.Dock
{
    internal class JNSCB : JNSBY
    {
        // Methods
        internal JNSCB(UIPanelManager manager)
            : base(manager, false)
        {
            ffz = new JNSBV(PanelVisualStyle.Standard, true);
        }
    }
}
