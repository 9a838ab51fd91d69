using System;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.CommandBars
{
	/// <summary>
	/// The small window a command bar floats in. Dropping the window on an edge of the form docks the bar there again.
	/// </summary>
	internal class FloatingBarWindow : Form
	{
		private const int DockDistance = 12;
		private UICommandBar bar;
		private ItemBase hotButton;
		// How the window is being resized or moved by the mouse.
		internal ResizeMode resizeMode = ResizeMode.None;
		// The move that follows the mouse: the bar torn off a menu or out of its rebar, or taken by its grip.
		internal FloatingBarMove move;
		// Where the mouse went down for that move.
		internal Point moveStart;

		internal FloatingBarWindow(UICommandBar bar)
		{
			this.bar = bar;
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Text = bar.Text;
			MinimizeBox = false;
			MaximizeBox = false;
			ControlBox = false;
		}

		/// <summary>Puts the bar in the window and gives the window the bar's size and floating location.</summary>
		internal void Place()
		{
			if (bar.Parent != this)
			{
				if (bar.Parent != null)
					bar.Parent.Controls.Remove(bar);
				Controls.Add(bar);
			}
			bar.Location = Point.Empty;
			Size size = bar.FloatingSize;
			bar.Size = size;
			ClientSize = size;
			Location = bar.FloatingLocation;
		}

		/// <summary>Sets the button of the window that the mouse is over (null for none).</summary>
		internal void b(ItemBase button)
		{
			if (hotButton != null)
				hotButton.SetHot(false);
			hotButton = button;
			if (hotButton != null)
				hotButton.SetHot(true);
			Invalidate();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (move != null)
				Location = new Point(Cursor.Position.X - move.mouseOffset.X, Cursor.Position.Y - move.mouseOffset.Y);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (move != null)
			{
				move = null;
				resizeMode = ResizeMode.None;
				Capture = false;
				OnMoveEnd();
			}
		}

		protected override void OnMove(EventArgs e)
		{
			base.OnMove(e);
			if (bar != null && Visible)
				bar.FloatingLocation = Location;
		}

		protected override void OnResizeEnd(EventArgs e)
		{
			base.OnResizeEnd(e);
			OnMoveEnd();
		}

		/// <summary>
		/// Docks the bar again when the window was dropped on an edge of the form's client area.
		/// </summary>
		internal void OnMoveEnd()
		{
			UICommandManager manager = bar.CommandManager;
			if (manager == null || manager.ContainerControl == null)
				return;
			Control container = manager.ContainerControl;
			Rectangle area = container.RectangleToScreen(container.ClientRectangle);
			Rectangle window = Bounds;
			BarsDockStyle dock = BarsDockStyle.Floating;
			if (Math.Abs(window.Top - area.Top) <= DockDistance && window.Left < area.Right && window.Right > area.Left)
				dock = BarsDockStyle.Top;
			else if (Math.Abs(window.Bottom - area.Bottom) <= DockDistance && window.Left < area.Right && window.Right > area.Left)
				dock = BarsDockStyle.Bottom;
			else if (Math.Abs(window.Left - area.Left) <= DockDistance && window.Top < area.Bottom && window.Bottom > area.Top)
				dock = BarsDockStyle.Left;
			else if (Math.Abs(window.Right - area.Right) <= DockDistance && window.Top < area.Bottom && window.Bottom > area.Top)
				dock = BarsDockStyle.Right;
			if (dock != BarsDockStyle.Floating)
				bar.DockStyle = dock;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Closing the window by the user hides the bar; the bar closes the window itself when it docks.
			if (e.CloseReason == CloseReason.UserClosing && bar.B() == this)
			{
				e.Cancel = true;
				bar.Visible = false;
				Hide();
			}
			base.OnFormClosing(e);
		}
	}
}
