using System;
using System.ComponentModel;

namespace Janus.Windows.UI.Tab
{
    public delegate void TabEventHandler(object sender, TabEventArgs e);

    public delegate void TabCancelEventHandler(object sender, TabCancelEventArgs e);

    /// <summary>
    /// The page an event of the UITab is about.
    /// </summary>
    public class TabEventArgs : EventArgs
    {
        private readonly UITabPage page;

        public TabEventArgs(UITabPage page)
        {
            this.page = page;
        }

        public UITabPage Page
        {
            get { return this.page; }
        }
    }

    /// <summary>
    /// The page an event of the UITab is about; setting Cancel stops what the event announces.
    /// </summary>
    public class TabCancelEventArgs : CancelEventArgs
    {
        private readonly UITabPage page;

        public TabCancelEventArgs(UITabPage page)
        {
            this.page = page;
        }

        public UITabPage Page
        {
            get { return this.page; }
        }
    }
}
