/*
 * Turns the base editor into a drop-down combo with a single down-arrow button and tracks whether
 * the drop-down is open. F4, Alt+Down, a button press or the DroppedDown property open or close
 * it, through the virtual hooks OnDropControl and OnHideDroppedControl that derived editors
 * extend. ComboStyle chooses between an editable ComboTextBox, whose value changes are relayed to
 * the OnKeyPressed hook, and having the whole control area act as the button. Button customization
 * members are hidden, and the obsolete properties convert to and from HoverMode and
 * ControlThemedAreas.
 */
namespace Janus.Windows.GridEX.EditControls
{
	using Janus.Windows.GridEX;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	[DefaultEvent("ValueChanged")]
	public class ComboBase : EditBase
	{
		/// <summary>
		/// Current text editor. Assign it only through the ComboTextBox property so that its
		/// EditControlValueChanged subscription moves with the instance.
		/// </summary>
		private ComboTextBox comboTextBox;

		/// <summary>
		/// Set true by OnDropControl and false by OnHideDroppedControl; the DroppedDown setter also
		/// writes it before calling either hook.
		/// </summary>
		private bool droppedDown;

		private ComboStyle comboStyle = ComboStyle.Combo;

		public ComboBase()
		{
			// These write the base properties directly, because the hiding ButtonStyle and related
			// properties below ignore assignments.
			base.ButtonType = EditButtonType.SingleButton;
			base.ButtonStyle = EditButtonStyle.DownArrow;
		}

		/// <summary>
		/// Hides the base member from designers, serialization and IntelliSense: the getter always
		/// reports DownArrow and the setter discards the value. The Button* properties that follow
		/// use the same pattern and return null, -1, an empty size or an empty string.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new ButtonStyle ButtonStyle
		{
			get
			{
				return ButtonStyle.DownArrow;
			}
			set
			{
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new Font ButtonFont
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new Image ButtonImage
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new int ButtonImageIndex
		{
			get
			{
				return -1;
			}
			set
			{
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new Size ButtonImageSize
		{
			get
			{
				return new Size(0, 0);
			}
			set
			{
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new string ButtonText
		{
			get
			{
				return "";
			}
			set
			{
			}
		}

		/// <summary>
		/// Unsubscribes the old box before subscribing the new one, so only the current box raises
		/// EditControl_ValueChanged. Assigning the same instance does nothing, and null leaves no
		/// handler attached.
		/// </summary>
		private ComboTextBox ComboTextBox
		{
			get
			{
				return this.comboTextBox;
			}
			set
			{
				if (this.comboTextBox != value)
				{
					if (this.comboTextBox != null)
					{
						this.comboTextBox.EditControlValueChanged -= new EventHandler(this.EditControl_ValueChanged);
					}
					this.comboTextBox = value;
					if (this.comboTextBox != null)
					{
						this.comboTextBox.EditControlValueChanged += new EventHandler(this.EditControl_ValueChanged);
					}
				}
			}
		}

		/// <summary>
		/// Each read creates a new ComboTextBox and wires it through ComboTextBox, replacing any earlier
		/// instance.
		/// </summary>
		protected override TextBox DefaultEditControl
		{
			get
			{
				this.ComboTextBox = new ComboTextBox();
				TextBox textBox = this.comboTextBox;
				return textBox;
			}
		}

		/// <summary>
		/// When not read-only, F4 and Alt+Down toggle the drop-down and return true so the key
		/// counts as handled. Opening calls OnDropControl directly, while closing goes through the
		/// DroppedDown setter so that OnHideDroppedControl runs. When the control is read-only, the
		/// key passes on to the base class.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.F4 || keyData == (Keys.Alt | Keys.Down))
			{
				if (!base.ReadOnly)
				{
					if (!this.DroppedDown)
					{
						this.OnDropControl(true);
					}
					else
					{
						this.DroppedDown = false;
					}
					return true;
				}
			}
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Hook for showing the drop-down. Overrides should call this base so droppedDown stays in
		/// step. A MaskEdit editor has navigation keys suppressed while the drop-down is open.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal virtual void OnDropControl(bool mouseCapture)
		{
			if (base.EditControl is MaskEdit)
			{
				((MaskEdit)base.EditControl).suppressNavigationKeys = true;
			}
			this.droppedDown = true;
		}

		/// <summary>
		/// Undoes OnDropControl and repaints. cancel is not read here; it is passed on for
		/// overrides.
		/// </summary>
		protected virtual void OnHideDroppedControl(bool cancel)
		{
			this.droppedDown = false;
			if (base.EditControl is MaskEdit)
			{
				((MaskEdit)base.EditControl).suppressNavigationKeys = false;
			}
			base.Invalidate();
		}

		[Browsable(false)]
		[DefaultValue(false)]
		public bool DroppedDown
		{
			get
			{
				return this.droppedDown;
			}
			// Ignored when read-only or when the value does not change. The field is set before
			// the hook runs, so overrides already see the new state.
			set
			{
				if (!base.ReadOnly)
				{
					if (value != this.droppedDown)
					{
						this.droppedDown = value;
						if (value)
						{
							this.OnDropControl(true);
						}
						else
						{
							this.OnHideDroppedControl(true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Opens without mouse capture (false), unlike the keyboard path, which passes true. It
		/// runs even if the drop-down is already open.
		/// </summary>
		protected override void OnButtonMouseDown(EditButton editButton)
		{
			base.OnButtonMouseDown(editButton);
			if (!base.ReadOnly)
			{
				this.OnDropControl(false);
			}
		}

		[DefaultValue(ComboStyle.Combo)]
		[Description("Specifies the style of the combo box.")]
		public ComboStyle ComboStyle
		{
			get
			{
				return this.comboStyle;
			}
			// Undefined enum values throw InvalidEnumArgumentException. A real change rebuilds the
			// edit control.
			set
			{
				if (!Enum.IsDefined(typeof(ComboStyle), value))
				{
					throw new InvalidEnumArgumentException();
				}
				if (value != this.comboStyle)
				{
					this.comboStyle = value;
					this.UpdateEditControl();
				}
			}
		}

		/// <summary>
		/// Combo style keeps or creates a ComboTextBox and turns off TreatControlAreaAsButton. Any
		/// other style drops the box, which also unsubscribes it, and makes the whole area a
		/// button. The final assignment then gives EditControl either the box or null.
		/// </summary>
		private void UpdateEditControl()
		{
			if (this.comboStyle == ComboStyle.Combo)
			{
				if (this.ComboTextBox == null)
				{
					this.ComboTextBox = new ComboTextBox();
				}
				base.TreatControlAreaAsButton = false;
			}
			else
			{
				if (this.ComboTextBox != null)
				{
					this.ComboTextBox = null;
				}
				base.TreatControlAreaAsButton = true;
			}
			base.EditControl = this.ComboTextBox;
		}

		/// <summary>
		/// Relays every value change of the text box to the OnKeyPressed hook.
		/// </summary>
		private void EditControl_ValueChanged(object sender, EventArgs e)
		{
			this.OnKeyPressed();
		}

		/// <summary>
		/// Empty here; derived editors override it to react to typing.
		/// </summary>
		protected internal virtual void OnKeyPressed()
		{
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("FlatBorderHoverBehavior will be removed in future versions. Use HoverMode property instead.")]
		public FlatBorderHoverBehavior FlatBorderHoverBehavior
		{
			get
			{
				FlatBorderHoverBehavior result;
				switch (this.HoverMode)
				{
				case HoverMode.Highlight:
					result = FlatBorderHoverBehavior.HighLight;
					break;
				default:
					result = FlatBorderHoverBehavior.None;
					break;
				}
				return result;
			}
			set
			{
				if (!Enum.IsDefined(typeof(FlatBorderHoverBehavior), value))
				{
					throw new InvalidEnumArgumentException();
				}
				switch (value)
				{
				case FlatBorderHoverBehavior.None:
					this.HoverMode = HoverMode.None;
					break;
				default:
					this.HoverMode = HoverMode.Highlight;
					break;
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(ComboThemedArea.All)]
		[Obsolete("ThemedAreas will be removed in future versions. Use ControlThemedAreas property instead.")]
		public ComboThemedArea ThemedAreas
		{
			get
			{
				ComboThemedArea result;
				switch (this.ControlThemedAreas)
				{
				case ControlThemedAreas.None:
					result = ComboThemedArea.None;
					break;
				case ControlThemedAreas.Border:
					result = ComboThemedArea.Border;
					break;
				case ControlThemedAreas.Button:
					result = ComboThemedArea.DropDownButton;
					break;
				default:
					result = ComboThemedArea.All;
					break;
				}
				return result;
			}
			set
			{
				if (!Enum.IsDefined(typeof(ComboThemedArea), value))
				{
					throw new InvalidEnumArgumentException();
				}
				switch (value)
				{
				case ComboThemedArea.None:
					this.ControlThemedAreas = ControlThemedAreas.None;
					break;
				case ComboThemedArea.Border:
					this.ControlThemedAreas = ControlThemedAreas.Border;
					break;
				case ComboThemedArea.DropDownButton:
					this.ControlThemedAreas = ControlThemedAreas.Button;
					break;
				default:
					this.ControlThemedAreas = ControlThemedAreas.All;
					break;
				}
			}
		}
	}
}
