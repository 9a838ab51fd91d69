using System.Windows.Forms.Design;

namespace Janus.Windows.EditControls.Design
{
    /// <summary>
    /// The designer of the UIColorPicker: the palette sizes itself, so it is moved but not resized.
    /// </summary>
    internal class UIColorPickerDesigner : ControlDesigner
    {
        public override SelectionRules SelectionRules
        {
            get { return SelectionRules.Moveable | SelectionRules.Visible; }
        }
    }
}
