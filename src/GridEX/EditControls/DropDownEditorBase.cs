using System;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX.EditControls
{
	/// <summary>
	/// Combo: the text can be typed. DropDownList: the text only comes from the drop-down.
	/// </summary>
	internal enum EditStyle
	{
		Combo,
		DropDownList
	}

	/// <summary>
	/// The owner of a drop-down, told when the drop-down closes.
	/// </summary>
	internal interface IDropDownOwner
	{
		void OnDropListHide(bool cancel);
	}

	/// <summary>
	/// Base of the drop-down editors (the value list and the calendar). In Combo style a text box
	/// takes the typing; in DropDownList style the control draws the text itself and a typed
	/// character goes to InternalProcessChar. F4 and Alt+Down open and close the drop-down, which
	/// a derived editor shows in DropListControl and takes down in OnDropHide.
	/// </summary>
	internal class DropDownEditorBase : Control, IDropDownOwner
	{
		protected TextBox innerEditBox;

		// The control that owns the drop-down (its window keeps the drop-down above it).
		protected Control dropDownOwner;

		// The format style of the selected entry in the drop-down.
		internal GridEXFormatStyle SelectedFormatStyle;

		private EditStyle dropDownStyle = EditStyle.DropDownList;

		private bool droppedDown;

		private ControlStyle colorScheme;

		private ImageList imageList;

		private bool showItemImage;

		private bool useThemes = true;

		private Image itemImage;

		private bool keyPressPending;

		internal event EventHandler Change;

		internal event EventHandler DropDown;

		internal event EventHandler<EditorDropDownHideEventArgs> DropDownHide;

		public DropDownEditorBase()
		{
			base.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw, true);
			this.BackColor = SystemColors.Window;
		}

		internal EditStyle DropDownStyle
		{
			get
			{
				return this.dropDownStyle;
			}
			set
			{
				this.dropDownStyle = value;
				if (value == EditStyle.Combo)
				{
					if (this.innerEditBox == null)
					{
						this.innerEditBox = new TextBox();
						this.innerEditBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
						this.innerEditBox.Text = base.Text;
						this.innerEditBox.TextChanged += new EventHandler(this.InnerEditBox_TextChanged);
						this.innerEditBox.KeyPress += new KeyPressEventHandler(this.InnerEditBox_KeyPress);
						this.innerEditBox.KeyDown += new KeyEventHandler(this.InnerEditBox_KeyDown);
						base.Controls.Add(this.innerEditBox);
						this.LayoutEditBox();
					}
				}
				else if (this.innerEditBox != null)
				{
					base.Controls.Remove(this.innerEditBox);
					this.innerEditBox.Dispose();
					this.innerEditBox = null;
				}
				base.Invalidate();
			}
		}

		/// <summary>
		/// Opens the drop-down (capturing the mouse on it) or closes it as cancelled.
		/// </summary>
		internal bool DroppedDown
		{
			get
			{
				return this.droppedDown;
			}
			set
			{
				if (value != this.droppedDown)
				{
					if (value)
					{
						this.DropListControl(true);
					}
					else
					{
						this.OnDropHide(true);
					}
				}
			}
		}

		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				if (this.innerEditBox != null)
				{
					this.innerEditBox.Text = value;
				}
				else
				{
					base.Text = value;
				}
			}
		}

		internal ControlStyle GetColorScheme()
		{
			return this.colorScheme;
		}

		internal void SetColorScheme(ControlStyle style)
		{
			this.colorScheme = style;
			this.OnControlStyleChanged();
		}

		internal ImageList GetImageList()
		{
			return this.imageList;
		}

		internal bool ShowItemImage()
		{
			return this.showItemImage && this.imageList != null;
		}

		internal bool UseThemes()
		{
			return this.useThemes;
		}

		internal void SetUseThemes(bool value)
		{
			this.useThemes = value;
		}

		protected void SetItemImage(Image image)
		{
			this.itemImage = image;
			this.LayoutEditBox();
			base.Invalidate();
		}

		/// <summary>
		/// A text box with a numeric mask edits the value as a number.
		/// </summary>
		internal bool HasMask()
		{
			return this.innerEditBox is NumericEdit;
		}

		/// <summary>
		/// Selects the text from start to end (end may lie before start: the caret goes to end).
		/// </summary>
		internal void SetSelection(int start, int end)
		{
			if (this.innerEditBox != null)
			{
				NativeMethods.SendMessage(this.innerEditBox.Handle, 177, (IntPtr)start, (IntPtr)end);
			}
		}

		/// <summary>
		/// The bounds the drop-down opens under, in client coordinates: the whole control.
		/// </summary>
		internal Rectangle GetDropDownBounds()
		{
			return new Rectangle(0, 0, base.Width, base.Height);
		}

		protected virtual void OnChange(EventArgs e)
		{
			if (this.Change != null)
			{
				this.Change(this, e);
			}
		}

		/// <summary>
		/// Called once a typed character has changed the text.
		/// </summary>
		protected virtual void OnKeyPressed(EventArgs e)
		{
		}

		/// <summary>
		/// A character typed in DropDownList style, where there is no text box.
		/// </summary>
		protected virtual void InternalProcessChar(char keyChar)
		{
		}

		protected virtual void OnControlStyleChanged()
		{
		}

		protected virtual void OnDoMouseWheel(int delta)
		{
		}

		protected virtual void OnScrollMouseDown()
		{
		}

		protected internal virtual Control GetDropControl()
		{
			return null;
		}

		/// <summary>
		/// Marks the drop-down open; a derived editor then shows its drop-down control.
		/// </summary>
		protected virtual void DropListControl(bool setCapture)
		{
			this.droppedDown = true;
			base.Invalidate();
			if (this.DropDown != null)
			{
				this.DropDown(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Marks the drop-down closed, after a derived editor took its value (or not, if
		/// cancelled).
		/// </summary>
		protected virtual void OnDropHide(bool cancel)
		{
			this.droppedDown = false;
			base.Invalidate();
			if (this.DropDownHide != null)
			{
				this.DropDownHide(this, new EditorDropDownHideEventArgs(cancel));
			}
		}

		void IDropDownOwner.OnDropListHide(bool cancel)
		{
			if (this.droppedDown)
			{
				this.OnDropHide(cancel);
			}
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.F4 || keyData == (Keys.Alt | Keys.Down) || keyData == (Keys.Alt | Keys.Up))
			{
				this.DroppedDown = !this.droppedDown;
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (!e.Handled && this.innerEditBox == null && !char.IsControl(e.KeyChar))
			{
				this.InternalProcessChar(e.KeyChar);
				e.Handled = true;
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left && this.innerEditBox == null)
			{
				this.DroppedDown = !this.droppedDown;
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (this.droppedDown)
			{
				this.OnDoMouseWheel(e.Delta);
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			if (this.innerEditBox != null)
			{
				this.innerEditBox.Focus();
			}
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			this.LayoutEditBox();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			if (this.innerEditBox != null)
			{
				this.innerEditBox.Font = this.Font;
			}
			this.LayoutEditBox();
		}

		private int ImageWidth
		{
			get
			{
				return this.itemImage != null ? this.itemImage.Width + 2 : 0;
			}
		}

		private void LayoutEditBox()
		{
			if (this.innerEditBox != null)
			{
				int left = 1 + this.ImageWidth;
				int height = this.innerEditBox.Height;
				this.innerEditBox.SetBounds(left, Math.Max(0, (base.Height - height) / 2), Math.Max(0, base.Width - left - 1), height);
			}
		}

		private void InnerEditBox_TextChanged(object sender, EventArgs e)
		{
			if (base.Text != this.innerEditBox.Text)
			{
				base.Text = this.innerEditBox.Text;
			}
			if (this.keyPressPending)
			{
				this.keyPressPending = false;
				this.OnKeyPressed(EventArgs.Empty);
			}
		}

		private void InnerEditBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			this.OnKeyPress(e);
			this.keyPressPending = !e.Handled && !char.IsControl(e.KeyChar);
		}

		private void InnerEditBox_KeyDown(object sender, KeyEventArgs e)
		{
			// While the drop-down is open, the keys the text box keeps for itself (the arrows,
			// Home, End, the page keys) go to the drop-down too.
			if (this.droppedDown && this.ProcessDialogKey(e.KeyData))
			{
				e.Handled = true;
				return;
			}
			this.OnKeyDown(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			using (Brush brush = new SolidBrush(this.BackColor))
			{
				graphics.FillRectangle(brush, base.ClientRectangle);
			}
			int left = 1;
			if (this.itemImage != null)
			{
				graphics.DrawImage(this.itemImage, left, (base.Height - this.itemImage.Height) / 2, this.itemImage.Width, this.itemImage.Height);
				left += this.ImageWidth;
			}
			if (this.innerEditBox == null)
			{
				Rectangle textBounds = new Rectangle(left, 0, Math.Max(0, base.Width - left - 1), base.Height);
				bool focused = this.Focused && !this.droppedDown;
				if (focused)
				{
					graphics.FillRectangle(SystemBrushes.Highlight, textBounds);
				}
				TextRenderer.DrawText(graphics, this.Text, this.Font, textBounds, focused ? SystemColors.HighlightText : this.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
			}
		}
	}
}
