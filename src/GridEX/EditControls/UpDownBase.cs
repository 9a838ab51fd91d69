using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.EditControls
{
	/// <summary>
	/// How the up and down buttons of an up-down box are shown.
	/// </summary>
	internal enum UpDownStyle
	{
		UpDownList
	}

	/// <summary>
	/// An edit box whose button area holds an up and a down button. A press steps once and, while
	/// the button stays pressed, repeats the step: first after 300 ms, then every 50 ms. Inside the
	/// grid the cell draws the buttons and reports presses and releases here.
	/// </summary>
	internal abstract class UpDownBase : EditBase
	{
		private readonly Timer repeatTimer = new Timer();

		// 1 while the up button repeats, -1 for the down button, 0 when nothing is pressed.
		private int repeatDirection;

		private bool repeatSuspended;

		protected UpDownBase()
		{
			base.ButtonType = EditButtonType.SingleButton;
			this.repeatTimer.Interval = 300;
			this.repeatTimer.Tick += new EventHandler(this.RepeatTimer_Tick);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.repeatTimer.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Steps the value up by one.
		/// </summary>
		protected abstract void UpButton();

		/// <summary>
		/// Steps the value down by one.
		/// </summary>
		protected abstract void DownButton();

		internal void ButtonUpPressed()
		{
			this.StartRepeat(1);
			this.UpButton();
		}

		internal void ButtonDownPressed()
		{
			this.StartRepeat(-1);
			this.DownButton();
		}

		/// <summary>
		/// Stops repeating.
		/// </summary>
		internal void StopRepeat()
		{
			this.repeatDirection = 0;
			this.repeatSuspended = false;
			this.repeatTimer.Stop();
			base.Invalidate();
		}

		/// <summary>
		/// Pauses repeating while the pointer is off the pressed button.
		/// </summary>
		internal void SuspendRepeat()
		{
			this.repeatSuspended = true;
		}

		/// <summary>
		/// Goes on repeating when the pointer is back over the pressed button.
		/// </summary>
		internal void ResumeRepeat()
		{
			this.repeatSuspended = false;
		}

		private void StartRepeat(int direction)
		{
			this.repeatDirection = direction;
			this.repeatSuspended = false;
			this.repeatTimer.Interval = 300;
			this.repeatTimer.Start();
			base.Invalidate();
		}

		private void RepeatTimer_Tick(object sender, EventArgs e)
		{
			this.repeatTimer.Interval = 50;
			if (this.repeatSuspended || base.ReadOnly)
			{
				return;
			}
			if (this.repeatDirection > 0)
			{
				this.UpButton();
			}
			else if (this.repeatDirection < 0)
			{
				this.DownButton();
			}
		}

		private Rectangle ButtonArea
		{
			get
			{
				Rectangle client = base.ClientRectangle;
				int width = SystemInformation.VerticalScrollBarWidth;
				int inset = this.BorderStyle == BorderStyle.None ? 0 : 2;
				return new Rectangle(client.Right - inset - width, client.Top + inset, width, client.Height - 2 * inset);
			}
		}

		/// <summary>
		/// The upper half of the button area steps up, the lower half down.
		/// </summary>
		protected override void OnButtonMouseDown(EditButton editButton)
		{
			base.OnButtonMouseDown(editButton);
			if (base.ReadOnly)
			{
				return;
			}
			Point point = base.PointToClient(Control.MousePosition);
			Rectangle area = this.ButtonArea;
			if (point.Y < area.Top + area.Height / 2)
			{
				this.ButtonUpPressed();
			}
			else
			{
				this.ButtonDownPressed();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			this.StopRepeat();
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (!base.ReadOnly)
			{
				if (e.Delta > 0)
				{
					this.UpButton();
				}
				else if (e.Delta < 0)
				{
					this.DownButton();
				}
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (!e.Handled && !base.ReadOnly)
			{
				if (e.KeyCode == Keys.Up)
				{
					this.UpButton();
					e.Handled = true;
				}
				else if (e.KeyCode == Keys.Down)
				{
					this.DownButton();
					e.Handled = true;
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// A box with no button (in a grid cell, which shows the spinner) draws none.
			if (base.ButtonType == EditButtonType.NoButton)
				return;
			Rectangle area = this.ButtonArea;
			Rectangle up = new Rectangle(area.X, area.Y, area.Width, area.Height / 2);
			Rectangle down = new Rectangle(area.X, up.Bottom, area.Width, area.Height - up.Height);
			ButtonState inactive = (!this.Enabled || base.ReadOnly) ? ButtonState.Inactive : ButtonState.Normal;
			ControlPaint.DrawScrollButton(e.Graphics, up, ScrollButton.Up, this.repeatDirection > 0 ? ButtonState.Pushed : inactive);
			ControlPaint.DrawScrollButton(e.Graphics, down, ScrollButton.Down, this.repeatDirection < 0 ? ButtonState.Pushed : inactive);
		}
	}
}
