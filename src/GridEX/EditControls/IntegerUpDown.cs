using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.EditControls
{
	/// <summary>
	/// An up-down box for whole numbers between Minimum and Maximum. Typed text that is not a
	/// number in range leaves Value as it was; leaving the box shows Value again.
	/// </summary>
	internal class IntegerUpDown : UpDownBase
	{
		private int value;

		private int minimum;

		private int maximum = 100;

		private UpDownStyle upDownStyle = UpDownStyle.UpDownList;

		private bool settingText;

		public IntegerUpDown()
		{
			base.EditControl.KeyPress += new KeyPressEventHandler(this.EditControl_KeyPress);
			base.EditControl.TextChanged += new EventHandler(this.EditControl_TextChanged);
			base.EditControl.Leave += new EventHandler(this.EditControl_Leave);
			this.ShowValue();
		}

		public event EventHandler ValueChanged;

		[DefaultValue(0)]
		public int Value
		{
			get
			{
				return this.value;
			}
			set
			{
				// Clamped first, so an out-of-range value is stored as the nearest bound: with
				// Maximum 100, setting 250 stores 100. Storing the value it already has raises no
				// event.
				value = Math.Max(this.minimum, Math.Min(this.maximum, value));
				if (value != this.value)
				{
					this.value = value;
					this.ShowValue();
					this.OnValueChanged(EventArgs.Empty);
				}
			}
		}

		[DefaultValue(0)]
		public int Minimum
		{
			get
			{
				return this.minimum;
			}
			set
			{
				this.minimum = value;
				if (this.maximum < value)
				{
					// Minimum never ends above Maximum: raising Minimum past Maximum drags Maximum
					// up with it.
					this.maximum = value;
				}
				// The current value goes back through the setter so it is clamped into the new
				// range; ValueChanged fires only if it moved.
				this.Value = this.value;
			}
		}

		[DefaultValue(100)]
		public int Maximum
		{
			get
			{
				return this.maximum;
			}
			set
			{
				this.maximum = value;
				if (this.minimum > value)
				{
					// Lowering Maximum below Minimum drags Minimum down with it.
					this.minimum = value;
				}
				this.Value = this.value;
			}
		}

		[DefaultValue(UpDownStyle.UpDownList)]
		public UpDownStyle UpDownStyle
		{
			get
			{
				return this.upDownStyle;
			}
			set
			{
				this.upDownStyle = value;
				base.Invalidate();
			}
		}

		protected virtual void OnValueChanged(EventArgs e)
		{
			if (this.ValueChanged != null)
			{
				this.ValueChanged(this, e);
			}
		}

		/// <summary>
		/// At Maximum the up button does nothing and raises no event.
		/// </summary>
		protected override void UpButton()
		{
			if (this.value < this.maximum)
			{
				this.Value = this.value + 1;
			}
		}

		protected override void DownButton()
		{
			if (this.value > this.minimum)
			{
				this.Value = this.value - 1;
			}
		}

		private void ShowValue()
		{
			// While set, TextChanged ignores the text, because it came from Value and needs no
			// parsing back.
			this.settingText = true;
			base.EditControl.Text = this.value.ToString(CultureInfo.CurrentCulture);
			this.settingText = false;
		}

		private void EditControl_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Only digits, the minus sign and editing keys reach the text.
			if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar) && e.KeyChar.ToString() != CultureInfo.CurrentCulture.NumberFormat.NegativeSign)
			{
				e.Handled = true;
			}
		}

		private void EditControl_TextChanged(object sender, EventArgs e)
		{
			int typed;
			// Text that does not parse, is out of range, or is half typed (a lone minus sign)
			// leaves value alone. The field is set directly so the text being typed is not
			// rewritten.
			if (!this.settingText && int.TryParse(base.EditControl.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out typed) && typed >= this.minimum && typed <= this.maximum && typed != this.value)
			{
				this.value = typed;
				this.OnValueChanged(EventArgs.Empty);
			}
		}

		private void EditControl_Leave(object sender, EventArgs e)
		{
			this.ShowValue();
		}
	}
}
