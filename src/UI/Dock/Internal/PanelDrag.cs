/*
 * Listens to the panel's mouse events and to application messages while a panel is being moved.
 * gzh must be called to start; it hooks the events, takes mouse capture and installs the message
 * filter. dropInfo and outline hold the latest drop target and the frame now on screen. Release,
 * lost capture and Escape all end in End, which undoes that setup.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI.Dock.Internal
{
	/// <summary>
	/// A panel drag started from its caption: past the drag threshold it asks the manager where
	/// the panel would land (DraggingPanel), shows that place as an outline, and on release
	/// applies the drop (PanelDrop). Escape or a lost capture cancels it.
	/// </summary>
	internal class PanelDrag : IMessageFilter
	{
		private UIPanelManager manager;

		private UIPanelBase panel;

		private Point startPoint;

		private bool dragging;

		private PanelDropInfo dropInfo;

		private Rectangle outline;

		internal PanelDrag(UIPanelManager manager, UIPanelBase panel, Point startPoint)
		{
			this.manager = manager;
			this.panel = panel;
			this.startPoint = startPoint;
		}

		/// <summary>
		/// The point where the drag started, in the panel's client coordinates.
		/// </summary>
		internal Point a()
		{
			return this.startPoint;
		}

		/// <summary>
		/// Starts following the mouse.
		/// </summary>
		internal void gzh()
		{
			this.panel.MouseMove += new MouseEventHandler(this.OnMouseMove);
			this.panel.MouseUp += new MouseEventHandler(this.OnMouseUp);
			this.panel.MouseCaptureChanged += new EventHandler(this.OnCaptureChanged);
			this.panel.Capture = true;
			Application.AddMessageFilter(this);
		}

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			Point screenPoint = this.panel.PointToScreen(new Point(e.X, e.Y));
			if (!this.dragging)
			{
				Size threshold = SystemInformation.DragSize;
				// startPoint and e are both client coordinates, so with a 4x4 DragSize the mouse
				// must move more than 2 px on some axis before dragging starts.
				if (Math.Abs(e.X - this.startPoint.X) <= threshold.Width / 2 && Math.Abs(e.Y - this.startPoint.Y) <= threshold.Height / 2)
				{
					return;
				}
				this.dragging = true;
			}
			this.Track(screenPoint);
		}

		internal void Track(Point screenPoint)
		{
			PanelDropInfo info = this.manager.GetDropInfo(this.panel, screenPoint);
			// A null drop info keeps the previous target and outline, so a release there still
			// drops at the last valid place.
			if (info == null)
			{
				return;
			}
			this.dropInfo = info;
			this.manager.RaiseDraggingPanel(this.manager.CreateDragDropArgs(this.panel, info));
			Rectangle bounds = info.previewBounds.IsEmpty ? info.bounds : info.previewBounds;
			if (bounds != this.outline)
			{
				// The frame is reversible, so drawing the old outline again erases it before the
				// new one is drawn; outline must always match what is on screen.
				this.DrawOutline();
				this.outline = bounds;
				this.DrawOutline();
			}
		}

		private void DrawOutline()
		{
			if (this.outline.Width > 0 && this.outline.Height > 0)
			{
				try
				{
					ControlPaint.DrawReversibleFrame(this.outline, Color.Black, FrameStyle.Thick);
				}
				catch (NotImplementedException)
				{
				}
			}
		}

		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			if (this.dragging)
			{
				this.Track(this.panel.PointToScreen(new Point(e.X, e.Y)));
			}
			// A click that never passed the threshold, or that never found a target, ends as a
			// cancel.
			this.End(!this.dragging || this.dropInfo == null);
		}

		private void OnCaptureChanged(object sender, EventArgs e)
		{
			if (!this.panel.Capture)
			{
				this.End(true);
			}
		}

		private void End(bool cancel)
		{
			// The handlers are removed before capture is released, so the capture change below
			// cannot call End a second time.
			this.panel.MouseMove -= new MouseEventHandler(this.OnMouseMove);
			this.panel.MouseUp -= new MouseEventHandler(this.OnMouseUp);
			this.panel.MouseCaptureChanged -= new EventHandler(this.OnCaptureChanged);
			Application.RemoveMessageFilter(this);
			this.DrawOutline();
			this.outline = Rectangle.Empty;
			if (this.manager.u() == this)
			{
				this.manager.v();
			}
			if (this.panel.Capture)
			{
				this.panel.Capture = false;
			}
			if (!cancel && this.dropInfo != null)
			{
				PanelDragDropEventArgs args = this.manager.CreateDragDropArgs(this.panel, this.dropInfo);
				this.manager.ApplyDrop(this.panel, this.dropInfo);
				this.manager.RaisePanelDrop(args);
			}
			this.dropInfo = null;
		}

		bool IMessageFilter.PreFilterMessage(ref Message m)
		{
			// WM_KEYDOWN with Escape cancels the drag.
			if (m.Msg == 0x100 && (int)m.WParam == 27)
			{
				this.End(true);
				// Returning true consumes the Escape key so the form never receives it.
				return true;
			}
			return false;
		}
	}
}
