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
            // A popup that has no layout yet reports zero children instead of failing.
            return popup.layoutItems == null ? 0 : popup.layoutItems.Count;
        }

        public override AccessibleObject GetChild(int index)
        {
            // Out-of-range indices return null rather than throwing.
            if (popup.layoutItems == null || index < 0 || index >= popup.layoutItems.Count)
                return null;
            // Child order is layout order, so the accessible index is the ItemCollection position.
            return popup.layoutItems.GetItemAt(index).AccessibilityObject;
        }
    }
}
