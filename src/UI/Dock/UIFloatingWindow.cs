/*
 * Hosts one floating panel in a borderless owned form whose 3-pixel margin (DockPadding 3, so
 * sizes grow by 6) is a custom-painted border the user drags to resize. Moves are written back to
 * the panel's FloatingLocation. When the panel changes size the window follows it, and when the
 * window changes size the panel is refitted, with resizingValue stopping the two from feeding each
 * other. A press on the border starts a drag and installs this form as an application message
 * filter, so Escape cancels. Mouse moves recompute bounds from the drag-start snapshot, and mouse
 * up commits them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Janus.Windows.UI;
using Janus.Windows.UI.Dock.Internal;
using System.Security.Permissions; 

namespace Janus.Windows.UI.Dock
{
    public class UIFloatingWindow : Form, IMessageFilter
    {
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        /// <summary>
        /// Window size at construction (the floating size plus the 6-pixel border), restored by
        /// UpdateWindowSize.
        /// </summary>
        Size originalSize;
        UIPanelManager panelManager;
        UIPanelBase panel;        
        /// <summary>
        /// Bounds and screen cursor position captured when a border drag starts; Resize measures
        /// from these, and a cancel restores resizeBounds.
        /// </summary>
        Rectangle resizeBounds;
        Point resizeMouse;
        /// <summary>
        /// Border part grabbed for the current drag, as returned by GetResizeEdge.
        /// </summary>
        ContentAlignment resizeStart;
        bool m_resizing;
        /// <summary>
        /// True while UpdateDockControl sets the panel bounds, so OnPanelResized does not resize
        /// the window back.
        /// </summary>
        bool resizingValue = false;
        /// <summary>
        /// Initializes a new instance of the <see cref="UIFloatingWindow"/> class.
        /// </summary>
        /// <param name="manager">The manager.</param>
        /// <param name="panel">The panel.</param>
        internal UIFloatingWindow(UIPanelManager manager, UIPanelBase panel)
        {
            this.FormBorderStyle = FormBorderStyle.None;
            
            this.panelManager = manager;
            Form form;
            
            // The owner is the form UIHelper.a returns for the container; when that form is an MDI
            // child, its MDI parent becomes the owner instead, and the child's Closed event closes
            // this window.
            if (panelManager.ContainerControl != null)
            {
               form = UIHelper.a(this.panelManager.ContainerControl);
                if (form != null)
                {
                    if (form.MdiParent != null)
                    {
                        form.Closed += new EventHandler(InternalClosed);
                        form = form.MdiParent;
                    }
                }
                this.Owner = form;
            }

            this.panel = panel;
            DisableAutoScale();
            // (-1, -1) marks no saved location, which leaves placement to Windows.
            if (this.panel.FloatingLocation != new Point(-1, -1))
            {
                this.StartPosition = FormStartPosition.Manual;
                this.Location = this.panel.FloatingLocation;
            }
            else
            {
                this.StartPosition = FormStartPosition.WindowsDefaultLocation;
            }
            panel.floatingWindow = this;
            Size size = this.Size;

            if (this.panel != null)
            {
                size = panel.FloatingSize;
                // A -1 in either dimension means no stored size, and the size is then used without
                // the border. Example: a floating size of 200x150 gives a 206x156 window, and
                // DockPadding of 3 leaves 200x150 for the panel.
                if (size.Width != -1 && size.Height != -1)
                {
                    size.Width += 6;
                    size.Height += 6;
                }
            }
            this.originalSize = size;
            this.Size = size;

            panel.SetFloatingContainer(this);
            panel.SetDockStyle(DockStyle.None);
            this.DockPadding.All = 3;

            this.ShowInTaskbar = false;
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            // Keeps the window sized to the panel when the panel changes size on its own.
            panel.Resize += new EventHandler(OnPanelResized);
        }
        /// <summary>
        /// Restores the original size of the window.
        /// </summary>
        internal void UpdateWindowSize()
        {
            // A panel that is not closed has its window shown through ShowWindow before the size
            // is restored.
            if (!panel.Closed)
            {
                NativeMethods.ShowWindow(this.Handle, (short)4);
            }
            this.Size = originalSize;            
        }

        /// <summary>
        /// Called when the panel is resized.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnPanelResized(object sender, EventArgs e)
        {
            // Ignored while UpdateDockControl is setting the panel bounds, and when the panel is
            // not floating. Example: panel bounds of 300x200 inflated by 3 on each side give a
            // 306x206 window.
            if (!resizingValue && sender == panel && this.panel.DockState == PanelDockState.Floating)
            {
                Rectangle rect = panel.Bounds;
                rect.Inflate(3, 3);
                if (this.Bounds.Size != rect.Size)
                {
                    this.Size = rect.Size;
                }
            }
        }

        protected override void OnMove(EventArgs e)
        {
            try
            {
               // Each move stores the location in the panel, and the constructor places a later
               // window for it there; errors are swallowed so moving never throws.
               if (panel != null)
               {
                   panel.FloatingLocation = this.Location;
               }
            }
            catch { }
            base.OnMove(e);
        }

        /// <summary>
        /// Detaches the given content from the window.
        /// </summary>
        private void DetachPanel(Control content)
        {
            // UIHelper.gzu is called only when the active control is the content or inside it,
            // before the content leaves Controls.
            if (this.ActiveControl != null)
            {
                if (this.ActiveControl == content ||
                    content.Contains(this.ActiveControl))
                {
                    UIHelper.gzu(this);
                }
            }

            this.Controls.Remove(content);
        }

        /// <summary>
        /// Sets the panel.
        /// </summary>
        /// <param name="value">The value.</param>
        internal void SetUIPanel(UIPanelBase value)
        {
            // The current panel must be non-null here, because its Resize handler is unhooked
            // before the swap. Layout is suspended so the new panel's bounds and state are applied
            // in one pass.
            this.SuspendLayout();
            panel.Resize -= new EventHandler(OnPanelResized);
            panel.SetFloatingContainer(null);
            panel.SetFloatingWindow(null);
            
            panel = value;

            if (this.panel != null)
            {
                this.panel.SetDockStyle(DockStyle.None);
                // DisplayRectangle is the client area minus the 3-pixel padding, so the panel
                // fills the inside of the border.
                this.panel.Bounds = this.DisplayRectangle;
                this.panel.Resize += new EventHandler(OnPanelResized);
                this.panelManager.Panels.Add(panel);
                this.panel.FloatingLocation = this.Location;

                this.panel.SetFloatingWindow(this);
                this.panel.DockState = PanelDockState.Floating;
                this.panel.SetFloatingContainer(this);
                this.panel.S();
            }
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Sets the bounds of the window around the given panel rectangle.
        /// </summary>
        /// <param name="rectangle">The rectangle.</param>
        internal void SetFloatingBounds(Rectangle rectangle)
        {
            // Turns a panel rectangle into window bounds. Example: (100, 100, 200, 150) becomes
            // (97, 97, 206, 156).
            rectangle.Inflate(3, 3);
            this.Bounds = rectangle;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // Failures in drawing the border are swallowed so that painting continues.
                this.panelManager.g().DrawFloatingBorder(e.Graphics, this.panel, ClientRectangle);
            }
            catch { }
            base.OnPaint(e);
        }

        internal void UpdateDockControl()
        {
            // Set around the bounds change, so OnPanelResized ignores the panel's Resize event and
            // no resize loop forms.
            this.resizingValue = true;
            if (this.panel != null)
            {
                // The panel is refitted only when this is its floating form and it is floating: it
                // gets the client area shrunk by 3 on each side. Example: a 306x206 window puts
                // the panel at (3, 3, 300, 200).
                if (ControlHelper.GetFloatingForm(this.panel) == this)
                {
                    if (this.panel.DockState == PanelDockState.Floating)
                    {
                        Size size = Size;
                        Rectangle rectangle3 = this.ClientRectangle;
                        rectangle3.Size = Size;
                        rectangle3.Inflate(-3, -3);
                        this.panel.Bounds = rectangle3;
                    }
                }
            }
            // Invalidate followed by Update repaints the border at once, rather than at the next
            // queued paint.
            this.Invalidate();
            this.Update();
            this.resizingValue = false;
            panel.S();
        }

        protected override void OnResize(EventArgs e)
        {
            try
            {
                // Exceptions from refitting the panel are swallowed, including any from the base
                // call.
                this.UpdateDockControl();
                base.OnResize(e);
            }
            catch { }
        }

        /// <summary>
        /// Returns the part of the floating window border under the given position.
        /// </summary>
        /// <param name="pt">The position</param>
        /// <returns>The border part, or MiddleCenter when the position is not on the border.</returns>
        private ContentAlignment GetResizeEdge(Point pt)
        {
            // Only points inside the client area but outside DisplayRectangle, the 3-pixel border,
            // count. Corner zones are squares of scroll bar width by scroll bar height, tested
            // top-left, top-right, bottom-right, then bottom-left; otherwise the side of
            // DisplayRectangle the point lies past gives the edge. Example: in a 206x156 window
            // with 17-pixel zones, (1, 80) misses every corner and lies left of DisplayRectangle,
            // so the result is MiddleLeft.
            Rectangle rectangle = this.ClientRectangle;
            if (rectangle.Contains(pt))
            {
                if (!this.DisplayRectangle.Contains(pt))
                {
                    Rectangle rectangle2 = new Rectangle(rectangle.Left, rectangle.Top, SystemInformation.VerticalScrollBarWidth, SystemInformation.HorizontalScrollBarHeight);
                    if (rectangle2.Contains(pt))
                    {
                        return ContentAlignment.TopLeft;
                    }

                    rectangle2.X = rectangle.Right - rectangle2.Width;
                    if (rectangle2.Contains(pt))
                    {
                        return ContentAlignment.TopRight;
                    }

                    rectangle2.Y = rectangle.Bottom - rectangle2.Height;
                    if (rectangle2.Contains(pt))
                    {
                        return ContentAlignment.BottomRight;
                    }

                    rectangle2.X = rectangle.X;
                    if (rectangle2.Contains(pt))
                    {
                        return ContentAlignment.BottomLeft;
                    }

                    if (pt.X < DisplayRectangle.X)
                    {
                        return ContentAlignment.MiddleLeft;
                    }
                    if (pt.Y < DisplayRectangle.Y)
                    {
                        return ContentAlignment.TopCenter;
                    }
                    if (pt.X > DisplayRectangle.Right)
                    {
                        return ContentAlignment.MiddleRight;
                    }
                    if (pt.Y > DisplayRectangle.Bottom)
                    {
                        return ContentAlignment.BottomCenter;
                    }
                }
            }

            return ContentAlignment.MiddleCenter;
        }

        public override Cursor Cursor
        {
            get
            {
                // Computed on every read from the live cursor position; non-sizable panels and
                // points off the border get the base cursor.
                if (!this.panel.IsSizable())
                {
                    return base.Cursor;
                }
                Point pt = this.PointToClient(Cursor.Position);
                ContentAlignment alignment = this.GetResizeEdge(pt);
                switch (alignment)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.BottomRight:
                        return Cursors.SizeNWSE;

                    case ContentAlignment.TopRight:
                    case ContentAlignment.BottomLeft:
                        return Cursors.SizeNESW;

                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.MiddleRight:
                        return Cursors.SizeWE;

                    case ContentAlignment.TopCenter:
                    case ContentAlignment.BottomCenter:
                        return Cursors.SizeNS;
                }
                return base.Cursor;
            }
        }

        private void DisableAutoScale()
        {
            this.AutoScale = false;
        }

        public UIPanelBase Panel
        {
            get
            {
                return this.panel;
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            if (panel != null)
            {
                panel.Invalidate();
            }
            base.OnActivated(e);
        }


        protected override void OnDeactivate(EventArgs e)
        {
            try
            {
                if (panel != null)
                {
                    panel.Invalidate();
                }
            }
            catch { }
            base.OnDeactivate(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A press on the border of a sizable panel starts a drag and is not passed to the base
            // handler.
            if (!StartResizing(new Point(e.X, e.Y)))
            {
                base.OnMouseDown(e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // During a drag, every move recomputes the bounds and the base handler is skipped.
            if (m_resizing)
            {
                Resize();
            }
            else
            {
                base.OnMouseMove(e);
            }
        }


        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Releasing the button commits the drag with a final Resize.
            if (m_resizing)
            {
                StopResizing(false);
            }
            else
            {
                base.OnMouseUp(e);
            }
        }

        private bool StartResizing(Point point)
        {
            if (!panel.IsSizable())
            {
                return false;
            }

            resizeStart = GetResizeEdge(point);
            if (resizeStart == ContentAlignment.MiddleCenter)
            {
                return false;
            }
            // The start state is captured before m_resizing turns on. Adding the message filter
            // requires unmanaged-code permission, which is asserted only around the call and
            // reverted in finally.
            resizeBounds = Bounds;
            resizeMouse = Cursor.Position;
            m_resizing = true;
            SecurityPermission permission = new SecurityPermission(SecurityPermissionFlag.UnmanagedCode);
            permission.Assert();
            try
            {
                Application.AddMessageFilter(this);
            }
            finally
            {
                System.Security.CodeAccessPermission.RevertAssert();
            }
            return true;
            
        }

        private void StopResizing(bool cancel)
        {
            // Cancel puts back the bounds from drag start; otherwise the last cursor position is
            // applied.
            if (cancel)
            {
                Bounds = resizeBounds;
            }
            else
            {
                Resize();
            }
            m_resizing = false;

            // UIHelper.a runs after the drag flag clears; errors from removing the filter are
            // swallowed, and the assert is reverted in every case.
            UIHelper.a(this, false);

            SecurityPermission permission = new SecurityPermission(SecurityPermissionFlag.UnmanagedCode);
            permission.Assert();
            try
            {
                try
                {
                    Application.RemoveMessageFilter(this);
                }
                catch { }
            }
            finally
            {
                System.Security.CodeAccessPermission.RevertAssert();
            }
        }

        private void Resize()
        {
            // The default limits are the scroll bar sizes; a panel replaces them with its own
            // limits, where a maximum of 0 means no limit.
            Size minSize = new Size(SystemInformation.VerticalScrollBarWidth, SystemInformation.HorizontalScrollBarHeight);
            Size maxSize = new Size(0, 0);

            if (panel != null)
            {
                minSize = panel.GetMinimumSize();
                maxSize = panel.GetMaximumSize();
            }

            // Need to account for the width of the userpanel border
            // when setting the minimum size
            minSize.Width += 6;
            minSize.Height += 6;
            if (maxSize.Width != 0)
            {
                maxSize.Width += 6;
            }
            if (maxSize.Height != 0)
            {
                maxSize.Height += 6;
            }

            // Sizes are always measured from the drag-start bounds and cursor position, not from
            // the previous step; dragging a left or top edge reverses the sign of the cursor
            // delta.
            Rectangle rectangle = resizeBounds;
            Point pt = Cursor.Position;
            int width = rectangle.Width;
            int height = rectangle.Height;
            switch (resizeStart)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    width += resizeMouse.X - pt.X;
                    break;

                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    width += pt.X - resizeMouse.X;
                    break;
            }
            switch (resizeStart)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    height += resizeMouse.Y - pt.Y;
                    break;

                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    height += pt.Y - resizeMouse.Y;
                    break;
            }

            // The maximum is applied before the minimum, so when the two conflict the minimum
            // wins.
            if (maxSize.Width != 0 && width > maxSize.Width)
                width = maxSize.Width;
            if (maxSize.Height != 0 && height > maxSize.Height)
                height = maxSize.Height;
            if (width < minSize.Width)
                width = minSize.Width;
            if (height < minSize.Height)
                height = minSize.Height;
            // Left and top drags keep the right and bottom edges fixed. Example: with start bounds
            // (100, 100, 206, 156), dragging the left edge from screen x 100 to 80 gives width 226
            // and X = 306 - 226 = 80.
            switch (resizeStart)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    rectangle.X = rectangle.Right - width;
                    rectangle.Width = width;
                    break;

                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    rectangle.Width = width;
                    break;
            }
            switch (resizeStart)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    rectangle.Y = rectangle.Bottom - height;
                    rectangle.Height = height;
                    break;

                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    rectangle.Height = height;
                    break;
            }
            // Work happens only when the bounds change; the window, the panel and the container
            // are repainted at once so the drag shows live.
            if (Bounds != rectangle)
            {
                this.Bounds = rectangle;
                Invalidate();
                Update();
                panel.Update();
                panelManager.ContainerControl.Update();
            }
        }

        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            // The filter is registered only between StartResizing and StopResizing. Escape cancels
            // the drag; every key down is swallowed, as are the listed messages, and all other
            // messages pass on.
            switch (m.Msg)
            {
                case 0x0100: // WM_KEYDOWN
                    if ((int)m.WParam == 0x1B) // Escape
                    {
                        this.StopResizing(true);
                    }
                    return true;

                case 0x0020:
                case 0x00A2:
                case 0x00A5:
                case 0x00A8:
                case 0x00AC:
                case 0x0205:
                case 0x0208:
                case 0x020C:
                    return true;
            }
            return false;
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x0021: // WM_MOUSEACTIVATE
                    // Mouse activation is suppressed only when the panel can take focus; otherwise
                    // default handling applies.
                    if (panel != null && panel.CanFocus)
                    {
                        m.Result = (IntPtr)3; // MA_NOACTIVATE
                    }
                    else
                    {
                        base.WndProc(ref m);
                    }
                    break;

                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// Hooked in the constructor to the MDI child form's Closed event, so this window closes
        /// with that form.
        /// </summary>
        private void InternalClosed(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
