/*
 * Public numeric edit box that hosts a NumericEdit as its inner edit control and exposes that
 * control's formatting, null-handling and value settings as pass-through properties. The inner
 * control's ValueChanged is forwarded as this control's ValueChanged event. A license check runs
 * in the constructor only when the caller is in another assembly.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Janus.Windows.GridEX;

namespace Janus.Windows.GridEX.EditControls
{
    /// <summary>
    /// Defines a numeric edit box
    /// </summary>
    [ToolboxItem(true)]
    [LicenseProviderAttribute(typeof(GridEXLicenseProvider))]
    public class NumericEditBox : EditBase
    {
        public NumericEditBox()
        {
			// Construction from within this assembly skips the license check; any other calling
			// assembly triggers ValidateLicense.
			Assembly callingAssembly = Assembly.GetCallingAssembly();
            if (callingAssembly != GetType().Assembly)
            {
                ValidateLicense();
            }
        }

        /// <summary>
        /// Defines the default edit control.
        /// </summary>
        protected override TextBox DefaultEditControl
        {
            get
            {
                // Each read creates a new NumericEdit and subscribes its ValueChanged, so only the
                // instance the base class keeps forwards changes.
                NumericEdit numericEditBox = new NumericEdit(false);
                numericEditBox.ValueChanged+=new EventHandler(NumericEdit_ValueChanged);
                return numericEditBox;
            }
        }
        
		/// <summary>
		/// Defines the default text alignment of the control.
		/// </summary>
		protected override Janus.Windows.GridEX.TextAlignment DefaultTextAlignment
		{
			get
			{
				// Far alignment puts numbers on the right in left-to-right layouts.
				return Janus.Windows.GridEX.TextAlignment.Far;
			}
		}

        private NumericEdit EditControl
        {
            // Assumes the base edit control is the NumericEdit from DefaultEditControl; any other
            // type makes this cast throw InvalidCastException.
            get { return (NumericEdit) base.EditControl; }
        }

        [Description("Indicates wheter user can enter parentheses for negative nuumbers.")]
        [DefaultValue(TriState.Empty)]
        public TriState AllowParentheses
        {
            get { return EditControl.AllowParentheses;}
            set { EditControl.AllowParentheses = value;}
        }

        [Description("Indicates the number of digits the user can enter.")]
        [DefaultValue(-1)]
        public int DecimalDigits
        {
            get { return EditControl.DecimalDigits;}
            set { EditControl.DecimalDigits = value;}
        }

        [Description("Determines whether the control should strip the format from the value when the control is being edited.")]
        [DefaultValue(NumericEditMode.FormattedText)]
        public NumericEditMode EditMode
        {
            get { return EditControl.EditMode;}
            set { EditControl.EditMode = value;}
        }

        [Description("Determines which mask for numeric data is used in the control.")]
        [DefaultValue(NumericEditFormatMask.Number)]
        public NumericEditFormatMask FormatMask
        {
            get { return EditControl.FormatMask; }
            set { EditControl.FormatMask = value; }
        }

        [Description("Represents the format to use in the value when the editing operation has finished.")]
        [DefaultValue("")]
        public string FormatString
        {
            get { return EditControl.FormatString; }
            set { EditControl.FormatString = value;}
        }

        [Description("Determines whether the control allows null values.")]
        [DefaultValue(NumericEditNullBehavior.NoNulls)]
		public NumericEditNullBehavior NullBehavior
        {
            get { return EditControl.NullBehavior;}
            set { EditControl.NullBehavior = value;}
        }


        [Bindable(true)]
        [Description("Indicates the value for the control.")]
        [Browsable(false)]
        public object Value
        {
            // Value is passed through unchanged; it is hidden from the property grid but available
            // for data binding.
            get { return EditControl.Value;}
            set { EditControl.Value = value;}
        }

        [Description("Determines the Type of the Value property.")]
        [DefaultValue(NumericEditValueType.Decimal)]
        public NumericEditValueType ValueType
        {
            get { return EditControl.ValueType; }
            set { EditControl.ValueType = value; }
        }

		/// <summary>
		/// Event fired when the Value property changes
		/// </summary>
		[Description("Event fired when the Value property changes")]
		public event EventHandler ValueChanged;

        /// <summary>
        /// Raises the ValueChanged event.
        /// </summary>
        /// <param name="e">EventArgs that contains the event data</param>
        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        private void NumericEdit_ValueChanged(System.Object sender, System.EventArgs e)
        {
            // Re-raises with this control as the sender and the inner control's event data.
            OnValueChanged(e);
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Writes straight to the inner control's Text, while the getter reads the base
                // Text.
                base.EditControl.Text = value;
            }
        }
    }
}
