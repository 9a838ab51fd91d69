using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Janus.Windows.UI.Design;

namespace Janus.Windows.UI.CommandBars
{
	// The design-time parts of the command-bar components: the designers that attach to them on a design
	// surface, and what those designers call on the manager.

	[Designer(typeof(CommandManagerDesigner))]
	public partial class UICommandManager
	{
		private EventHandler containerControlChanged;

		/// <summary>Adds a handler called when the ContainerControl changes (the designer saves the manager then).</summary>
		internal void e(EventHandler handler)
		{
			containerControlChanged += handler;
		}

		/// <summary>Gets the windows the floating bars are in.</summary>
		internal List<FloatingBarWindow> z()
		{
			List<FloatingBarWindow> windows = new List<FloatingBarWindow>();
			foreach (UICommandBar bar in commandBars)
			{
				if (bar.B() != null)
					windows.Add(bar.B());
			}
			return windows;
		}

		/// <summary>Locks or unlocks the layout of the bars while a designer dialog edits it.</summary>
		internal void a(bool locked)
		{
			isLayoutLocked = locked;
		}
	}

	[Designer(typeof(CommandBarDesigner))]
	public partial class UICommandBar
	{
	}

	[Designer(typeof(RebarDesigner))]
	public partial class UIRebar
	{
	}
}
