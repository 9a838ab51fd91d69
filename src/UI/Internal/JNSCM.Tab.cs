using Janus.Windows.UI.Tab;

namespace Janus.Windows.UI.Internal
{
    // The part of JNSCM that the tab control uses; it builds with the tab items (JNSCN, UITabPage).
    internal partial class JNSCM
    {
        /// <summary>
        /// Gets Item of specified tab page.
        /// </summary>
        public JNSCN this[UITabPage tabPage]
        {

            get
            {
                // Every entry must be a tab item with a tab, or the loop throws.
                foreach (JNSCN item in List)
                    if (item.Tab.Equals(tabPage))
                        return item;
                return null; 
                
            }
        }
    }
}
