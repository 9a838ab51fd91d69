using System.Windows.Forms;

namespace Janus.Windows.UI.Internal
{
    /// <summary>
    /// The accessible object of a popup menu: a menu whose children are its items.
    /// </summary>
    internal class PopupMenuAccessibleObject : Control.ControlAccessibleObject
    {
        private UIContextMenuPopup popup;

        internal PopupMenuAccessibleObject(UIContextMenuPopup popup) : base(popup)
        {
            this.popup = popup;
        }

        public override AccessibleRole Role
        {
            get { return AccessibleRole.MenuPopup; }
        }

        public override int GetChildCount()
        {
            return popup.fsa == null ? 0 : popup.fsa.Count;
        }

        public override AccessibleObject GetChild(int index)
        {
            if (popup.fsa == null || index < 0 || index >= popup.fsa.Count)
                return null;
            return popup.fsa.GetItemAt(index).AccessibilityObject;
        }
    }
}
