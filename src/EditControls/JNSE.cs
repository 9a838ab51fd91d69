using System.Drawing;
using Janus.Windows.UI;

namespace Janus.Windows.EditControls
{
    /// <summary>
    /// The colours of the hot, pressed and selected states of buttons in a visual style.
    /// </summary>
    internal class JNSE
    {
        internal Color c;   // hot
        internal Color d;   // pressed
        internal Color e;   // selected

        internal JNSE()
        {
            this.a(VisualStyle.Standard);
        }

        /// <summary>
        /// Takes the colours of the visual style: the Office ones are shades of the highlight
        /// colour, the standard ones the control colours.
        /// </summary>
        internal void a(VisualStyle visualStyle)
        {
            if (visualStyle == VisualStyle.OfficeXP || visualStyle == VisualStyle.Office2003)
            {
                this.c = UIHelper.a(SystemColors.Highlight, SystemColors.Window, 0.3f);
                this.d = UIHelper.a(SystemColors.Highlight, SystemColors.Window, 0.5f);
                this.e = UIHelper.a(SystemColors.Highlight, SystemColors.Window, 0.2f);
            }
            else
            {
                this.c = SystemColors.ControlLight;
                this.d = SystemColors.ControlDark;
                this.e = SystemColors.ControlLightLight;
            }
        }
    }
}
