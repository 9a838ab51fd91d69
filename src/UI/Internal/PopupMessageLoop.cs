using System;
using System.Threading;
using System.Windows.Forms;

namespace Janus.Windows.UI.Internal
{
    /// <summary>
    /// The window-message calls of the popup menu loop. There is no user32 under Mono, so the work
    /// goes through Windows Forms: waiting for input runs the pending messages of the thread
    /// (Application.DoEvents); while a popup loop runs, a message filter keeps its keyboard and
    /// mouse-button messages in a queue the loop peeks at, removes and dispatches.
    /// </summary>
    internal static class PopupMessageLoop
    {
        // The keyboard and mouse-button messages taken from the thread's queue while a popup menu
        // loop runs (see the filter below), waiting for the loop to peek at, remove or dispatch them.
        private static readonly System.Collections.Generic.Queue<NativeMessage> queue = new System.Collections.Generic.Queue<NativeMessage>();
        private static InputFilter filter;
        private static int loops;

        /// <summary>
        /// Takes the input messages of the thread for the popup menu loop: the one place a window
        /// message can be intercepted without user32.
        /// </summary>
        private class InputFilter : IMessageFilter
        {
            public bool PreFilterMessage(ref Message m)
            {
                switch (m.Msg)
                {
                    case 256: case 257: case 260: case 261:
                    case 161: case 162: case 164: case 165: case 167: case 168: case 171: case 172:
                    case 513: case 514: case 516: case 517: case 519: case 520: case 523: case 524:
                        NativeMessage msg = new NativeMessage();
                        msg.a = m.HWnd;
                        msg.giu = m.Msg;
                        msg.b = m.WParam;
                        msg.c = m.LParam;
                        msg.d = Environment.TickCount;
                        msg.e.a = Cursor.Position.X;
                        msg.e.b = Cursor.Position.Y;
                        queue.Enqueue(msg);
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// A popup menu loop starts: from now on its input messages are queued for it.
        /// </summary>
        internal static void BeginLoop()
        {
            if (loops++ == 0)
            {
                filter = new InputFilter();
                Application.AddMessageFilter(filter);
            }
        }

        /// <summary>
        /// A popup menu loop ends; after the last one the queue is given back to the controls.
        /// </summary>
        internal static void EndLoop()
        {
            if (loops > 0 && --loops == 0)
            {
                Application.RemoveMessageFilter(filter);
                filter = null;
                while (queue.Count > 0)
                {
                    NativeMessage msg = queue.Dequeue();
                    DispatchMessage(ref msg);
                }
            }
        }
        /// <summary>
        /// A window message (MSG).
        /// </summary>
        internal struct NativeMessage
        {
            internal IntPtr a;      // hwnd
            internal int giu;       // message
            internal IntPtr b;      // wParam
            internal IntPtr c;      // lParam
            internal int d;         // time
            internal NativePoint e;           // pt
        }

        /// <summary>
        /// A point in screen coordinates (POINT).
        /// </summary>
        internal struct NativePoint
        {
            internal int a;
            internal int b;
        }

        /// <summary>
        /// Waits for input (WaitMessage): runs what is pending and yields the thread a moment.
        /// </summary>
        internal static bool WaitMessage()
        {
            Application.DoEvents();
            Thread.Sleep(10);
            return true;
        }

        /// <summary>
        /// Looks at the next message without removing it (PeekMessage): none is left after
        /// WaitMessage() has run them.
        /// </summary>
        internal static bool PeekMessage(ref NativeMessage msg, int hwnd, int filterMin, int filterMax, int remove)
        {
            if (queue.Count == 0)
                return false;
            msg = queue.Peek();
            return true;
        }

        /// <summary>
        /// Removes the next message (GetMessage).
        /// </summary>
        internal static bool GetMessage(ref NativeMessage msg, IntPtr hwnd, int filterMin, int filterMax)
        {
            if (queue.Count == 0)
                return false;
            msg = queue.Dequeue();
            return true;
        }

        /// <summary>
        /// TranslateMessage.
        /// </summary>
        internal static bool TranslateMessage(ref NativeMessage msg)
        {
            return false;
        }

        /// <summary>
        /// DispatchMessage.
        /// </summary>
        internal static IntPtr DispatchMessage(ref NativeMessage msg)
        {
            Control target = Control.FromHandle(msg.a);
            if (target == null)
                target = Control.FromChildHandle(msg.a);
            if (target == null || target.IsDisposed)
                return IntPtr.Zero;
            Message m = Message.Create(msg.a, msg.giu, msg.b, msg.c);
            object[] args = new object[] { m };
            wndProc.Invoke(target, args);
            return ((Message)args[0]).Result;
        }

        private static readonly System.Reflection.MethodInfo wndProc = typeof(Control).GetMethod("WndProc",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new Type[] { typeof(Message).MakeByRefType() }, null);

        /// <summary>
        /// Whether child is a window inside parent (IsChild).
        /// </summary>
        internal static bool IsChild(IntPtr parent, IntPtr child)
        {
            Control parentControl = Control.FromHandle(parent);
            Control childControl = Control.FromChildHandle(child);
            return parentControl != null && childControl != null && parentControl != childControl && parentControl.Contains(childControl);
        }

        /// <summary>
        /// Releases the mouse capture (ReleaseCapture).
        /// </summary>
        internal static bool ReleaseCapture()
        {
            foreach (Form form in Application.OpenForms)
            {
                Control captured = FindCapture(form);
                if (captured != null)
                    captured.Capture = false;
            }
            return true;
        }

        private static Control FindCapture(Control control)
        {
            if (control.Capture)
                return control;
            foreach (Control child in control.Controls)
            {
                Control captured = FindCapture(child);
                if (captured != null)
                    return captured;
            }
            return null;
        }

        /// <summary>
        /// A system cursor (LoadCursor); 32512 is the arrow.
        /// </summary>
        internal static IntPtr LoadCursor(IntPtr instance, int cursorId)
        {
            return Cursors.Arrow.Handle;
        }

        /// <summary>
        /// Sets the cursor (SetCursor).
        /// </summary>
        internal static IntPtr SetCursor(IntPtr cursor)
        {
            IntPtr previous = Cursor.Current != null ? Cursor.Current.Handle : IntPtr.Zero;
            Cursor.Current = cursor == Cursors.Arrow.Handle ? Cursors.Arrow : new Cursor(cursor);
            return previous;
        }
    }
}
