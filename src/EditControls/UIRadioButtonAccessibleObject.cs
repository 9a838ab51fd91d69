/*
 * Reports a radio button to accessibility clients, giving its role and whether it is checked.
 */
namespace Janus.Windows.EditControls
{
	internal class UIRadioButtonAccessibleObject : System.Windows.Forms.Control.ControlAccessibleObject
	{
		// Fields
		private UIRadioButton radioButton;

		// Methods
		public UIRadioButtonAccessibleObject(UIRadioButton radioButton) :
			base(radioButton)
		{
			this.radioButton = null;
			this.radioButton = radioButton;
		}

		// Properties
		public override System.Windows.Forms.AccessibleRole Role
		{
			get
			{
				// A role set on the control wins, and only Default falls back to RadioButton.
				if (this.radioButton.AccessibleRole != System.Windows.Forms.AccessibleRole.Default)
				{
					return this.radioButton.AccessibleRole;
				}
				return System.Windows.Forms.AccessibleRole.RadioButton;
			}
		}
		public override System.Windows.Forms.AccessibleStates State
		{
			get
			{
				// Focusable is always reported, and Checked is added as a flag, so an unchecked
				// button reports Focusable alone.
				System.Windows.Forms.AccessibleStates focusable = System.Windows.Forms.AccessibleStates.Focusable;
				if (this.radioButton.Checked)
				{
					focusable |= System.Windows.Forms.AccessibleStates.Checked;
				}
				return focusable;
			}
		}
	}
}
