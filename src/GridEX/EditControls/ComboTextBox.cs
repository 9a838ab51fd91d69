using System;

namespace Janus.Windows.GridEX.EditControls
{
	/// <summary>
	/// The text box of a ComboBase: a MaskEdit (no licence check of its own) that tells the combo
	/// when its text changes.
	/// </summary>
	internal class ComboTextBox : MaskEdit
	{
		internal event EventHandler EditControlValueChanged;

		internal ComboTextBox() : base(false)
		{
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if (this.EditControlValueChanged != null)
			{
				this.EditControlValueChanged(this, e);
			}
		}
	}
}
