using System;
using System.Drawing;

namespace Janus.Windows.ButtonBar
{
    // The control's state that the other parts of the class use and Janus.Windows.ButtonBar.cs does not declare.
    public partial class ButtonBar
    {
        private static readonly object hf = new object();
        private static readonly object kf = new object();
        private static readonly object kg = new object();
        private static readonly object kh = new object();
        private static readonly object ki = new object();
        private static readonly object kj = new object();
        private static readonly object kk = new object();
        private static readonly object kl = new object();
        private static readonly object km = new object();
        private static readonly object kn = new object();
        private static readonly object ko = new object();
        private static readonly object kp = new object();
        private static readonly object kq = new object();

        private ButtonBarItem ht;
        private Rectangle itemsArea;
        private bool hx;
        private int ie;
        private int ig;
        /// <summary>
        /// -1 means no item is marked. The drag code compares this with an item's od and clears the
        /// mark only when it is not -1.
        /// </summary>
        private int ih = -1;
        /// <summary>
        /// Same rule for groups: -1 means no group is marked, and otherwise it holds a group's
        /// index.
        /// </summary>
        private int ii = -1;
        private bool il;
        private bool io;
        private bool ip;
        private bool iq;
        /// <summary>
        /// Index of the group whose tooltip is shown. It goes back to -1 whenever the tooltip is
        /// disposed, so the next hover assigns it again.
        /// </summary>
        private int iu = -1;
        private bool groupsLayoutApplied;
        private bool selectedGroupLayoutApplied;
        private ButtonBarItem topItem;
        private ButtonBarItem jo;
        private bool jq;
        private ButtonBarGroup selectedGroup;
        private bool ju;
        private Point kx;
        private bool extendBackgroundToEdge;
    }
}
