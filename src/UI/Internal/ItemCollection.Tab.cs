using Janus.Windows.UI.Tab;

namespace Janus.Windows.UI.Internal
{
    // The part of ItemCollection that the tab control uses; it builds with the tab items (TabItem, UITabPage).
    internal partial class ItemCollection
    {
        /// <summary>
        /// Gets Item of specified tab page.
        /// </summary>
        public TabItem this[UITabPage tabPage]
        {

            get
            {
                // Every entry must be a tab item with a tab, or the loop throws.
                foreach (TabItem item in List)
                    if (item.Tab.Equals(tabPage))
                        return item;
                return null; 
                
            }
        }
    }
}
