using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI.Dock
{
	public delegate void PanelActionEventHandler(object sender, PanelActionEventArgs e);

	public delegate void PanelActionCancelEventHandler(object sender, PanelActionCancelEventArgs e);

	public delegate void PanelDragDropEventHandler(object sender, PanelDragDropEventArgs e);

	public delegate void GroupSelectedPanelChangingEventHandler(object sender, GroupSelectedPanelChangingEventArgs e);

	public delegate void GroupSelectedPanelChangedEventHandler(object sender, GroupSelectedPanelChangedEventArgs e);

	public delegate void MdiTabEventHandler(object sender, MdiTabEventArgs e);

	public delegate void MdiTabInitializeEventHandler(object sender, MdiTabInitializeEventArgs e);

	public delegate void MdiTabClosingEventHandler(object sender, MdiTabClosingEventArgs e);

	public delegate void MdiTabClosedEventHandler(object sender, MdiTabClosedEventArgs e);

	public delegate void MdiTabMouseEventHandler(object sender, MdiTabMouseEventArgs e);

	public delegate void MdiTabGroupEventHandler(object sender, MdiTabGroupEventArgs e);

	public delegate void MdiTabGroupCreatedEventHandler(object sender, MdiTabGroupCreatedEventArgs e);

	public delegate void RestoreMdiChildFormEventHandler(object sender, RestoreMdiChildFormEventArgs e);

	public class PanelActionEventArgs : EventArgs
	{
		private UIPanelBase panel;

		public PanelActionEventArgs(UIPanelBase panel)
		{
			this.panel = panel;
		}

		public UIPanelBase Panel
		{
			get
			{
				return this.panel;
			}
		}
	}

	public class PanelActionCancelEventArgs : CancelEventArgs
	{
		private UIPanelBase panel;

		public PanelActionCancelEventArgs(UIPanelBase panel, bool cancel) : base(cancel)
		{
			this.panel = panel;
		}

		public UIPanelBase Panel
		{
			get
			{
				return this.panel;
			}
		}
	}

	public class PanelDragDropEventArgs : EventArgs
	{
		private UIPanelBase panel;
		private PanelDockState dockState;
		private PanelDockStyle dockStyle;
		private UIPanelBase targetPanel;
		private PanelGroupStyle groupStyle;
		private PanelDropAction dropAction;
		private Size size;

		public PanelDragDropEventArgs(UIPanelBase panel, PanelDockState dockState, PanelDockStyle dockStyle, UIPanelBase targetPanel, PanelGroupStyle groupStyle, PanelDropAction dropAction, Size size)
		{
			this.panel = panel;
			this.dockState = dockState;
			this.dockStyle = dockStyle;
			this.targetPanel = targetPanel;
			this.groupStyle = groupStyle;
			this.dropAction = dropAction;
			this.size = size;
		}

		public UIPanelBase Panel
		{
			get
			{
				return this.panel;
			}
		}

		public PanelDockState DockState
		{
			get
			{
				return this.dockState;
			}
		}

		public PanelDockStyle DockStyle
		{
			get
			{
				return this.dockStyle;
			}
		}

		public UIPanelBase TargetPanel
		{
			get
			{
				return this.targetPanel;
			}
		}

		public PanelGroupStyle GroupStyle
		{
			get
			{
				return this.groupStyle;
			}
		}

		public PanelDropAction DropAction
		{
			get
			{
				return this.dropAction;
			}
		}

		public Size Size
		{
			get
			{
				return this.size;
			}
		}
	}

	public class GroupSelectedPanelChangingEventArgs : CancelEventArgs
	{
		private UIPanelGroup group;
		private UIPanelBase panel;

		public GroupSelectedPanelChangingEventArgs(UIPanelGroup group, UIPanelBase panel)
		{
			this.group = group;
			this.panel = panel;
		}

		public UIPanelGroup Group
		{
			get
			{
				return this.group;
			}
		}

		public UIPanelBase Panel
		{
			get
			{
				return this.panel;
			}
		}
	}

	public class GroupSelectedPanelChangedEventArgs : EventArgs
	{
		private UIPanelGroup group;
		private UIPanelBase panel;

		public GroupSelectedPanelChangedEventArgs(UIPanelGroup group, UIPanelBase panel)
		{
			this.group = group;
			this.panel = panel;
		}

		public UIPanelGroup Group
		{
			get
			{
				return this.group;
			}
		}

		public UIPanelBase Panel
		{
			get
			{
				return this.panel;
			}
		}
	}

	public class MdiTabEventArgs : EventArgs
	{
		private UIMdiChildTab tab;

		public MdiTabEventArgs(UIMdiChildTab tab)
		{
			this.tab = tab;
		}

		public UIMdiChildTab Tab
		{
			get
			{
				return this.tab;
			}
		}
	}

	public class MdiTabInitializeEventArgs : MdiTabEventArgs
	{
		public MdiTabInitializeEventArgs(UIMdiChildTab tab) : base(tab)
		{
		}
	}

	public class MdiTabClosedEventArgs : MdiTabEventArgs
	{
		public MdiTabClosedEventArgs(UIMdiChildTab tab) : base(tab)
		{
		}
	}

	public class MdiTabClosingEventArgs : CancelEventArgs
	{
		private UIMdiChildTab tab;

		public MdiTabClosingEventArgs(UIMdiChildTab tab)
		{
			this.tab = tab;
		}

		public UIMdiChildTab Tab
		{
			get
			{
				return this.tab;
			}
		}
	}

	public class MdiTabMouseEventArgs : MouseEventArgs
	{
		private UIMdiChildTab tab;

		public MdiTabMouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta, UIMdiChildTab tab) : base(button, clicks, x, y, delta)
		{
			this.tab = tab;
		}

		public UIMdiChildTab Tab
		{
			get
			{
				return this.tab;
			}
		}
	}

	public class MdiTabGroupEventArgs : EventArgs
	{
		private UIMdiTabGroup group;

		public MdiTabGroupEventArgs(UIMdiTabGroup group)
		{
			this.group = group;
		}

		public UIMdiTabGroup Group
		{
			get
			{
				return this.group;
			}
		}
	}

	public class MdiTabGroupCreatedEventArgs : MdiTabGroupEventArgs
	{
		private UIMdiChildTab tab;

		public MdiTabGroupCreatedEventArgs(UIMdiTabGroup group, UIMdiChildTab tab) : base(group)
		{
			this.tab = tab;
		}

		public UIMdiChildTab Tab
		{
			get
			{
				return this.tab;
			}
		}
	}

	public class RestoreMdiChildFormEventArgs : EventArgs
	{
		private UIMdiChildTab tab;
		private Form form;

		public RestoreMdiChildFormEventArgs(UIMdiChildTab tab)
		{
			this.tab = tab;
		}

		public UIMdiChildTab Tab
		{
			get
			{
				return this.tab;
			}
		}

		public Form Form
		{
			get
			{
				return this.form;
			}
			set
			{
				this.form = value;
			}
		}
	}
}
