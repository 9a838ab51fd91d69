using System.Windows.Forms;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.Tab
{
    class TabItemAccessibleObject : AccessibleObject
    {
        private JNSCN tabItem = null;

        public TabItemAccessibleObject(JNSCN tabItem)
        {
            this.tabItem = tabItem;
        }

        public override System.Windows.Forms.AccessibleRole Role
        {
            get
            {
                if (tabItem.a() != null)
                {
                    return AccessibleRole.PageTab;
                }
                return AccessibleRole.SpinButton;
            }
        }

        public override AccessibleStates State
        {
            get { return AccessibleStates.Focused; }
        }

        public override string Name
        {
            get
            {
                if (tabItem != null)
                {
                    string text = tabItem.a().Text;
                    text = text.Replace(bm.a("|"), bm.a(""));
                    return text;
                }
                return bm.a("");
            }
        }
    }
}
