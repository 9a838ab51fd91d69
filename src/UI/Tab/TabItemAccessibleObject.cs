/*
 * Accessibility object that describes one tab item to assistive tools. Role, name, bounds and
 * default action are each computed on demand from the wrapped item and its tab page, so nothing is
 * cached here.
 */
using System.Windows.Forms;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.Tab
{
    class TabItemAccessibleObject : AccessibleObject
    {
        private TabItem tabItem = null;

        public TabItemAccessibleObject(TabItem tabItem)
        {
            this.tabItem = tabItem;
        }

        public override System.Windows.Forms.AccessibleRole Role
        {
            get
            {
                // Items that carry a tab page report PageTab; items without one report SpinButton.
                if (tabItem.Tab != null)
                {
                    return AccessibleRole.PageTab;
                }
                return AccessibleRole.SpinButton;
            }
        }

        public override AccessibleStates State
        {
            // Always reports Focused, whatever the item's actual state.
            get { return AccessibleStates.Focused; }
        }

        /// <summary>
        /// The tab on the screen.
        /// </summary>
        public override System.Drawing.Rectangle Bounds
        {
            get
            {
                // The item's bounds are client coordinates of the collection's parent. Without
                // that parent, Rectangle.Empty is returned.
                if (tabItem.Collection != null && tabItem.Collection.Parent != null)
                {
                    return tabItem.Collection.Parent.RectangleToScreen(tabItem.Bounds);
                }
                return System.Drawing.Rectangle.Empty;
            }
        }

        /// <summary>
        /// The default action of a tab selects its page.
        /// </summary>
        public override void DoDefaultAction()
        {
            // Only selects the page when the item has both a tab page and an owning tab control;
            // otherwise nothing happens.
            if (tabItem.Tab != null && tabItem.Tab.TabControl != null)
            {
                tabItem.Tab.TabControl.SelectedTab = tabItem.Tab;
            }
        }

        public override string Name
        {
            get
            {
                if (tabItem != null && tabItem.Tab != null)
                {
                    string text = tabItem.Tab.Text;
                    // Occurrences of a fixed marker are removed from the page text before it is
                    // exposed as the accessible name.
                    text = text.Replace(bm.a("|"), bm.a(""));
                    return text;
                }
                return bm.a("");
            }
        }
    }
}
