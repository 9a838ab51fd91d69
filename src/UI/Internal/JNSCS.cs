using System;
using System.Threading;
using System.Windows.Forms;

namespace Janus.Windows.UI.Internal
{
    /// <summary>
    /// The window-message calls of the popup menu loop. There is no user32 under Mono, so the work
    /// goes through Windows Forms: waiting for input runs the pending messages of the thread
    /// (Application.DoEvents), which reach the controls' own handlers, and the queue then holds
    /// no message for the loop to peek at or remove.
    /// </summary>
    internal static class JNSCS
    {
        /// <summary>
        /// A window message (MSG).
        /// </summary>
        internal struct cu
        {
            internal IntPtr a;      // hwnd
            internal int giu;       // message
            internal IntPtr b;      // wParam
            internal IntPtr c;      // lParam
            internal int d;         // time
            internal j e;           // pt
        }

        /// <summary>
        /// A point in screen coordinates (POINT).
        /// </summary>
        internal struct j
        {
            internal int a;
            internal int b;
        }

        /// <summary>
        /// Waits for input (WaitMessage): runs what is pending and yields the thread a moment.
        /// </summary>
        internal static bool gzz()
        {
            Application.DoEvents();
            Thread.Sleep(10);
            return true;
        }

        /// <summary>
        /// Looks at the next message without removing it (PeekMessage): none is left after
        /// gzz() has run them.
        /// </summary>
        internal static bool a(ref cu msg, int hwnd, int filterMin, int filterMax, int remove)
        {
            return false;
        }

        /// <summary>
        /// Removes the next message (GetMessage).
        /// </summary>
        internal static bool a(ref cu msg, IntPtr hwnd, int filterMin, int filterMax)
        {
            return false;
        }

        /// <summary>
        /// TranslateMessage.
        /// </summary>
        internal static bool a(ref cu msg)
        {
            return false;
        }

        /// <summary>
        /// DispatchMessage.
        /// </summary>
        internal static IntPtr b(ref cu msg)
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// Whether child is a window inside parent (IsChild).
        /// </summary>
        internal static bool had(IntPtr parent, IntPtr child)
        {
            Control parentControl = Control.FromHandle(parent);
            Control childControl = Control.FromChildHandle(child);
            return parentControl != null && childControl != null && parentControl != childControl && parentControl.Contains(childControl);
        }

        /// <summary>
        /// Releases the mouse capture (ReleaseCapture).
        /// </summary>
        internal static bool hap()
        {
            foreach (Form form in Application.OpenForms)
            {
                Control captured = a(form);
                if (captured != null)
                    captured.Capture = false;
            }
            return true;
        }

        private static Control a(Control control)
        {
            if (control.Capture)
                return control;
            foreach (Control child in control.Controls)
            {
                Control captured = a(child);
                if (captured != null)
                    return captured;
            }
            return null;
        }

        /// <summary>
        /// A system cursor (LoadCursor); 32512 is the arrow.
        /// </summary>
        internal static IntPtr a(IntPtr instance, int cursorId)
        {
            return Cursors.Arrow.Handle;
        }

        /// <summary>
        /// Sets the cursor (SetCursor).
        /// </summary>
        internal static IntPtr d(IntPtr cursor)
        {
            IntPtr previous = Cursor.Current != null ? Cursor.Current.Handle : IntPtr.Zero;
            Cursor.Current = cursor == Cursors.Arrow.Handle ? Cursors.Arrow : new Cursor(cursor);
            return previous;
        }
    }
}
