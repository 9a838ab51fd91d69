using System.Drawing;
using Janus.Windows.UI;

namespace Janus.Windows.EditControls
{
    /// <summary>
    /// The colours of the hot, pressed and selected states of buttons in a visual style.
    /// </summary>
    internal class ButtonStateColors
    {
        internal Color hot;
        internal Color pressed;
        internal Color selected;

        internal ButtonStateColors()
        {
            this.SetVisualStyle(VisualStyle.Standard);
        }

        /// <summary>
        /// Takes the colours of the visual style: the Office ones are shades of the highlight
        /// colour, the standard ones the control colours.
        /// </summary>
        internal void SetVisualStyle(VisualStyle visualStyle)
        {
            if (visualStyle == VisualStyle.OfficeXP || visualStyle == VisualStyle.Office2003)
            {
                this.hot = UIHelper.a(SystemColors.Highlight, SystemColors.Window, 0.3f);
                this.pressed = UIHelper.a(SystemColors.Highlight, SystemColors.Window, 0.5f);
                this.selected = UIHelper.a(SystemColors.Highlight, SystemColors.Window, 0.2f);
            }
            else
            {
                this.hot = SystemColors.ControlLight;
                this.pressed = SystemColors.ControlDark;
                this.selected = SystemColors.ControlLightLight;
            }
        }
    }
}
