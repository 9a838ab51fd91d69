using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI.CommandBars;

namespace Janus.Windows.UI.Internal
{
	/// <summary>
	/// The accessible object of a command item of a bar or a menu.
	/// </summary>
	internal class CommandItemAccessibleObject : AccessibleObject
	{
		private CommandBarItem item;
		private Control parent;

		internal CommandItemAccessibleObject(CommandBarItem item, Control parent)
		{
			this.item = item;
			this.parent = parent;
		}

		public override string Name
		{
			get
			{
				// The command's text wins over the item's own text when a command is attached.
				string text = item.Command != null ? item.Command.Text : item.Text;
				return text == null ? null : text.Replace("&&", "\u0001").Replace("&", "").Replace("\u0001", "&");
			}
			// Assignments are ignored; the name always comes from the text.
			set { }
		}

		public override string Description
		{
			get { return item.AccessibleDescription; }
		}

		public override AccessibleRole Role
		{
			get
			{
				// An explicit role on the item wins; then separators, then bar buttons (drop-down
				// for parents); everything else is a menu item.
				if (item.AccessibleRole != AccessibleRole.Default)
					return item.AccessibleRole;
				if (item.Command != null && item.Command.CommandType == CommandType.Separator)
					return AccessibleRole.Separator;
				if (item.CommandBar != null && item.CommandBar.CommandBarType != CommandBarType.Menu)
					return item.Command != null && item.Command.IsParent ? AccessibleRole.ButtonDropDown : AccessibleRole.PushButton;
				return AccessibleRole.MenuItem;
			}
		}

		public override AccessibleStates State
		{
			get
			{
				AccessibleStates states = AccessibleStates.Focusable;
				if (!item.Enabled)
					states |= AccessibleStates.Unavailable;
				if (!item.Visible)
					states |= AccessibleStates.Invisible;
				if (item.IsChecked)
					states |= AccessibleStates.Checked;
				if (item.IsHot)
					states |= AccessibleStates.HotTracked;
				return states;
			}
		}

		public override Rectangle Bounds
		{
			// Item bounds are in the parent's client coordinates; without a parent they are
			// returned unconverted.
			get { return parent == null ? item.Bounds : parent.RectangleToScreen(item.Bounds); }
		}

		public override AccessibleObject Parent
		{
			get { return parent == null ? null : parent.AccessibilityObject; }
		}

		public override string DefaultAction
		{
			get { return "Press"; }
		}

		public override void DoDefaultAction()
		{
			// Items without a command and disabled items ignore the default action.
			if (item.Command != null && item.Enabled)
				item.Command.PerformOnClick();
		}
	}
}
