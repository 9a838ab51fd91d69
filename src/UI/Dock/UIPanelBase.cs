using System;
using System.ComponentModel;
using System.Drawing;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.UI.Dock.Internal;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.Dock
{
	/// <summary>
	/// The common part of a docking panel and a panel group: where it is held (manager or group),
	/// its dock state and side, auto-hide, closed, the caption with its buttons, the splitter on
	/// its inner edge and the layout nodes (docked and floating) that remember its place.
	/// </summary>
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class UIPanelBase : Control, ISupportInitialize, IPanelDropTarget, ISizingFilterOwner, IJanusXmlLayoutsSupport
	{
		private Guid id;

		private IPanelOwner owner;

		internal UIPanelManager panelManager;

		internal PanelLayoutInfo dockedInfo;

		internal PanelLayoutInfo floatingInfo;

		internal bool flc;

		internal UIFloatingWindow floatingWindow;

		internal UIAutoHidePanel autoHidePanel;

		private PanelDockState dockState = PanelDockState.Docked;

		private PanelDockStyle dockStyle = PanelDockStyle.Left;

		private bool autoHide;

		private bool closed;

		private bool isActive;

		private Point floatingLocation = new Point(-1, -1);

		private Size floatingSize = new Size(-1, -1);

		private string infoText = string.Empty;

		private Image image;

		private Icon icon;

		private int imageIndex = -1;

		private int tileSize = -1;

		private bool captionVisible = true;

		private bool closeButtonVisible = true;

		private bool autoHideButtonVisible = true;

		private PanelCaptionStyle captionStyle = PanelCaptionStyle.Standard;

		private CaptionDoubleClickAction captionDoubleClickAction = CaptionDoubleClickAction.ToggleDockState;

		private string toolTipText = string.Empty;

		private ToolTip toolTip;

		private object loadMarker;

		private UIAutoHideStrip autoHideStrip;

		private bool tabStyle;

		internal PanelCaption caption;

		private bool sizing;

		private Rectangle sizingBar;

		private Point sizingStart;

		private SizingMessageFilter sizingFilter;

		private bool initializing;

		public UIPanelBase()
		{
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.id = Guid.NewGuid();
			this.dockedInfo = new PanelLayoutInfo(this);
			this.dockedInfo.Size = this.Size;
			this.floatingInfo = new PanelLayoutInfo(this);
			// Only the node of the current state is visible. A new panel is docked, so the
			// floating node starts hidden.
			this.floatingInfo.Visible = false;
			this.caption = new PanelCaption(this);
		}

		internal UIPanelBase(Guid id) : this()
		{
			// Goes through the setter, so both layout nodes take the id as well.
			this.Id = id;
		}

		#region Identity and owner

		[Browsable(false)]
		public Guid Id
		{
			get
			{
				return this.id;
			}
			set
			{
				// Both nodes keep the panel's id. Nodes are matched to panels by it, as DockPanel
				// compares the docked node's parent id with the group's.
				this.id = value;
				this.dockedInfo.Id = value;
				this.floatingInfo.Id = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UIPanelManager PanelManager
		{
			get
			{
				// The holder's manager wins; the panel's own field only serves a panel with no
				// holder.
				if (this.owner != null)
				{
					return this.owner.PanelManager;
				}
				return this.panelManager;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UIPanelGroup ParentGroup
		{
			get
			{
				return this.owner as UIPanelGroup;
			}
		}

		internal IPanelOwner al()
		{
			return this.owner;
		}

		/// <summary>
		/// Sets the holder and moves the control where the holder shows it.
		/// </summary>
		internal void b(IPanelOwner newOwner)
		{
			// Set before H, which places the control according to the holder.
			this.owner = newOwner;
			this.H();
		}

		/// <summary>
		/// A marker set while a layout is read (removed, existing or created panel).
		/// </summary>
		internal object ak()
		{
			return this.loadMarker;
		}

		internal void ak(object marker)
		{
			this.loadMarker = marker;
		}

		#endregion

		#region Dock state and side

		[DefaultValue(PanelDockState.Docked)]
		public PanelDockState DockState
		{
			get
			{
				return this.dockState;
			}
			set
			{
				if (this.dockState != value)
				{
					// Only Floating undocks; every other value docks.
					if (value == PanelDockState.Floating)
					{
						this.UndockPanel();
					}
					else
					{
						this.DockPanel();
					}
				}
			}
		}

		internal PanelDockState g()
		{
			return this.dockState;
		}

		/// <summary>
		/// Sets the state, marks the matching layout node as the current one and moves the control.
		/// </summary>
		internal void a(PanelDockState state)
		{
			this.b(state);
			this.H();
		}

		internal void b(PanelDockState state)
		{
			// Computed before the assignment, so the children and the manager are touched only on
			// a real change. Both nodes' visibility is always reset, leaving exactly one visible.
			bool changed = this.dockState != state;
			this.dockState = state;
			this.dockedInfo.Visible = state == PanelDockState.Docked;
			this.floatingInfo.Visible = state == PanelDockState.Floating;
			UIPanelGroup group = this as UIPanelGroup;
			if (group != null && changed)
			{
				// The children follow the group: their nodes of the new state hang under the group's.
				foreach (UIPanelBase child in group.Panels)
				{
					child.b(state);
					// While flc is set on the group or on a child, the child's node is not moved
					// under the group's.
					if (!this.flc && !child.flc && child.an().Parent != this.an())
					{
						child.an().Parent = this.an();
					}
				}
			}
			// No manager call while flc is set, as happens during layout reading and grouping.
			if (changed && this.PanelManager != null && !this.flc)
			{
				this.PanelManager.j(this);
			}
		}

		[DefaultValue(PanelDockStyle.Left)]
		public PanelDockStyle DockStyle
		{
			get
			{
				// A panel in a group reports the group's side. The panel's own side, set below,
				// only shows once it leaves the group.
				if (this.ParentGroup != null)
				{
					return this.ParentGroup.DockStyle;
				}
				return this.dockStyle;
			}
			set
			{
				// Compared with the own field, so setting a side on a grouped panel still stores
				// it.
				if (this.dockStyle != value)
				{
					this.dockStyle = value;
					this.dockedInfo.DockStyle = value;
					this.H();
					if (this.PanelManager != null)
					{
						this.PanelManager.i(this);
					}
				}
			}
		}

		/// <summary>
		/// Re-homes the panel: at the top level of the manager (group null) or in a group, in the
		/// given state and on the given side.
		/// </summary>
		internal void a(UIPanelGroup group, PanelDockState state, PanelDockStyle style)
		{
			// Read first, because PanelManager goes through the holder and leaving the group can
			// change the holder.
			UIPanelManager manager = this.PanelManager;
			if (group == null)
			{
				if (this.ParentGroup != null)
				{
					this.ParentGroup.Panels.Remove(this);
				}
				this.dockStyle = style;
				// The state is set before an(), so the node fetched is the one for the new state.
				this.b(state);
				PanelLayoutInfo info = this.an();
				info.DockStyle = style;
				if (manager != null)
				{
					if (!this.flc)
					{
						// The node hangs under the manager's root node for that state, unless flc
						// is set.
						info.Parent = ((IPanelOwner)manager).GetPanelInfo(state);
					}
					if (!manager.Panels.Contains(this))
					{
						// Kept so PanelManager still answers when there is no holder.
						this.panelManager = manager;
						manager.Panels.Add(this);
					}
					else
					{
						// Already held by the manager, so only the placement is redone.
						this.H();
					}
				}
			}
			else
			{
				// The side is not used here; in a group the panel reports the group's side.
				this.b(state);
				group.Panels.Add(this);
			}
		}

		/// <summary>
		/// Takes the side of the panel whose place this one takes.
		/// </summary>
		internal void TakePlaceOf(UIPanelBase panel)
		{
			// Fields are copied directly, with no placement and no manager call, unlike the
			// DockStyle setter.
			this.dockStyle = panel.dockStyle;
			this.an().DockStyle = panel.dockStyle;
		}

		/// <summary>
		/// The layout node of the current state.
		/// </summary>
		internal PanelLayoutInfo an()
		{
			if (this.dockState == PanelDockState.Floating)
			{
				return this.floatingInfo;
			}
			return this.dockedInfo;
		}

		/// <summary>
		/// True when the panel is held by the manager itself (not in a group).
		/// </summary>
		internal bool v()
		{
			// A panel with no holder counts as neither top-level nor grouped.
			return this.owner != null && !(this.owner is UIPanelGroup);
		}

		/// <summary>
		/// True when the panel floats.
		/// </summary>
		internal bool E()
		{
			return this.dockState == PanelDockState.Floating;
		}

		public void DockPanel()
		{
			if (this.dockState == PanelDockState.Docked)
			{
				return;
			}
			UIPanelManager manager = this.PanelManager;
			if (manager == null)
			{
				this.b(PanelDockState.Docked);
				return;
			}
			manager.y();
			UIPanelGroup group = this.ParentGroup;
			// When the docked node still hangs under the group's node, the panel goes back with
			// its whole group.
			if (group != null && this.dockedInfo.Parent != null && this.dockedInfo.Parent.Id == group.Id)
			{
				group.DockPanel();
			}
			else
			{
				this.a((UIPanelGroup)null, PanelDockState.Docked, this.dockedInfo.DockStyle);
				// The remembered docked size is used only when both sides are positive.
				if (this.dockedInfo.Size.Width > 0 && this.dockedInfo.Size.Height > 0)
				{
					this.Size = this.dockedInfo.Size;
				}
			}
			// Runs after the state becomes docked, since CloseFloatingWindow does nothing while
			// the panel floats.
			this.CloseFloatingWindow();
			manager.RemoveRedundantGroups();
			manager.a(true);
		}

		public void UndockPanel()
		{
			if (this.dockState == PanelDockState.Floating)
			{
				return;
			}
			UIPanelManager manager = this.PanelManager;
			if (manager == null)
			{
				this.b(PanelDockState.Floating);
				return;
			}
			if (this.autoHide)
			{
				// Auto-hide is left first, because a floating panel cannot be auto-hidden.
				this.AutoHide = false;
			}
			manager.y();
			// Taken before re-homing. On the first float the docked size is used: a 200 × 400
			// docked panel with no floating size floats at 200 × 400.
			Size size = this.Size;
			this.a((UIPanelGroup)null, PanelDockState.Floating, this.dockStyle);
			if (this.floatingSize.Width <= 0 || this.floatingSize.Height <= 0)
			{
				this.FloatingSize = size;
			}
			this.Size = this.FloatingSize;
			manager.RemoveRedundantGroups();
			manager.a(true);
		}

		[Browsable(false)]
		public Point FloatingLocation
		{
			get
			{
				return this.floatingLocation;
			}
			set
			{
				this.floatingLocation = value;
				this.floatingInfo.Location = value;
				// (-1, -1) means no location yet; it is stored in the node, but the window is not
				// moved.
				if (this.floatingWindow != null && this.floatingWindow.Location != value && value != new Point(-1, -1))
				{
					this.floatingWindow.Location = value;
				}
			}
		}

		[Browsable(false)]
		public Size FloatingSize
		{
			get
			{
				return this.floatingSize;
			}
			set
			{
				this.floatingSize = value;
				this.floatingInfo.Size = value;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UIFloatingWindow FloatingWindow
		{
			get
			{
				if (this.floatingWindow != null)
				{
					return this.floatingWindow;
				}
				if (this.ParentGroup != null)
				{
					return this.ParentGroup.FloatingWindow;
				}
				return null;
			}
		}

		internal void SetFloatingWindow(UIFloatingWindow window)
		{
			this.floatingWindow = window;
		}

		internal void SetFloatingContainer(Control container)
		{
			if (container != null)
			{
				this.Parent = container;
			}
			else if (this.floatingWindow != null && this.Parent == this.floatingWindow)
			{
				this.Parent = null;
			}
		}

		internal void SetDockStyle(DockStyle style)
		{
			this.Dock = style;
		}

		private void CloseFloatingWindow()
		{
			UIFloatingWindow window = this.floatingWindow;
			// The field is cleared first, so calls made while the window closes see no window. The
			// panel is taken out before Dispose, because disposing a control disposes its child
			// controls.
			if (window != null && this.dockState != PanelDockState.Floating)
			{
				this.floatingWindow = null;
				if (window.Controls.Contains(this))
				{
					window.Controls.Remove(this);
				}
				window.Close();
				window.Dispose();
			}
		}

		private static DockStyle ToDockStyle(PanelDockStyle style)
		{
			switch (style)
			{
			case PanelDockStyle.Top:
				return System.Windows.Forms.DockStyle.Top;
			case PanelDockStyle.Right:
				return System.Windows.Forms.DockStyle.Right;
			case PanelDockStyle.Bottom:
				return System.Windows.Forms.DockStyle.Bottom;
			case PanelDockStyle.Fill:
				return System.Windows.Forms.DockStyle.Fill;
			}
			// Left and any unlisted side map to Left.
			return System.Windows.Forms.DockStyle.Left;
		}

		/// <summary>
		/// Puts the control where its holder shows it: in the group, in the container on its dock
		/// side, in a floating window, or nowhere while it is auto-hidden or has no holder.
		/// </summary>
		internal void H()
		{
			// Skipped between BeginInit and EndInit; EndInit places the control once.
			if (this.initializing)
			{
				return;
			}
			if (this.owner == null)
			{
				// With no holder the control is detached, except from a floating window it no
				// longer tracks.
				if (this.Parent != null && !(this.Parent is UIFloatingWindow && this.floatingWindow == null))
				{
					this.Parent = null;
				}
				return;
			}
			if (this.owner is UIPanelGroup)
			{
				this.CloseFloatingWindow();
				// Dock is set to none because the group positions its children.
				this.Dock = System.Windows.Forms.DockStyle.None;
				if (this.Parent != (UIPanelGroup)this.owner)
				{
					this.Parent = (UIPanelGroup)this.owner;
				}
				return;
			}
			UIPanelManager manager = this.PanelManager;
			// Nothing can be placed before the manager has a container; a later call places it.
			if (manager == null || manager.ContainerControl == null)
			{
				return;
			}
			if (this.dockState == PanelDockState.Floating)
			{
				if (this.floatingWindow == null)
				{
					// A floating panel leaves any other parent, and its window is made only once.
					// The window stays hidden while the panel is closed or the container is not
					// visible.
					if (this.Parent != null)
					{
						this.Parent = null;
					}
					UIFloatingWindow window = new UIFloatingWindow(manager, this);
					if (!this.closed && manager.ContainerControl.Visible)
					{
						window.Show();
					}
				}
				return;
			}
			this.CloseFloatingWindow();
			if (this.autoHide)
			{
				// Auto-hidden panels leave the container, but one shown in an auto-hide window
				// keeps that parent.
				if (this.autoHidePanel == null && this.Parent == manager.ContainerControl)
				{
					this.Parent = null;
				}
				return;
			}
			this.Dock = ToDockStyle(this.dockStyle);
			if (this.Parent != manager.ContainerControl)
			{
				try
				{
					// Under code access security, the assert lets the reparent go through even
					// when callers lack the all-windows UI permission. RevertAssert in finally
					// ends the assert with the call.
					new UIPermission(UIPermissionWindow.AllWindows).Assert();
					this.Parent = manager.ContainerControl;
				}
				finally
				{
					CodeAccessPermission.RevertAssert();
				}
			}
		}

		#endregion

		#region Auto-hide, closed, active

		[DefaultValue(false)]
		public bool AutoHide
		{
			get
			{
				return this.autoHide;
			}
			set
			{
				if (this.autoHide == value)
				{
					return;
				}
				UIPanelManager manager = this.PanelManager;
				// The manager can veto the change, except while flc is set.
				if (manager != null && !this.flc && !manager.d(this))
				{
					return;
				}
				// Checked after the manager is asked, so turning auto-hide on for a floating panel
				// is refused silently.
				if (value && this.dockState == PanelDockState.Floating)
				{
					return;
				}
				this.autoHide = value;
				if (manager != null)
				{
					if (!value && this.autoHidePanel != null)
					{
						// Runs before H, so the auto-hide window lets go of the control before it
						// is docked back.
						this.autoHidePanel.InvokeFree();
					}
					this.H();
					if (UIPanelManager.k(this) || this.v())
					{
						manager.a(this, value && this.v() || value && this.ParentGroup != null && this.ParentGroup.StaticGroup);
					}
					if (this.ParentGroup != null)
					{
						this.ParentGroup.S();
					}
					manager.z();
					if (!this.flc)
					{
						manager.g(this);
					}
				}
				// Caption layout runs even without a manager, since the pin button changes.
				this.S();
			}
		}

		[DefaultValue(false)]
		public bool Closed
		{
			get
			{
				return this.closed;
			}
			set
			{
				if (this.closed == value)
				{
					return;
				}
				UIPanelManager manager = this.PanelManager;
				// Same veto rule as AutoHide.
				if (manager != null && !this.flc && !manager.e(this))
				{
					return;
				}
				this.closed = value;
				if (value && this.autoHidePanel != null)
				{
					// A closed panel leaves its auto-hide window.
					this.autoHidePanel.InvokeFree();
				}
				this.Visible = !value;
				if (this.floatingWindow != null)
				{
					if (value)
					{
						this.floatingWindow.Hide();
					}
					else if (manager != null && manager.ContainerControl != null && manager.ContainerControl.Visible)
					{
						this.floatingWindow.Show();
					}
				}
				if (this.ParentGroup != null)
				{
					this.ParentGroup.S();
				}
				if (manager != null)
				{
					manager.z();
					if (!this.flc)
					{
						manager.f(this);
					}
				}
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsActive
		{
			get
			{
				return this.isActive;
			}
		}

		internal void SetActive(bool active)
		{
			// Only a real change repaints and notifies the manager.
			if (this.isActive != active)
			{
				this.isActive = active;
				this.Invalidate();
				if (this.PanelManager != null)
				{
					this.PanelManager.c(this);
				}
			}
		}

		public void Activate()
		{
			if (this.closed)
			{
				// Activating reopens a closed panel, through the setter so the manager can still
				// refuse.
				this.Closed = false;
			}
			// The panel is selected in its group only when the group has a layout.
			if (this.ParentGroup != null && this.ParentGroup.SelectedPanel != this && this.ParentGroup.ah() != null)
			{
				this.ParentGroup.SelectedPanel = this;
			}
			// An auto-hidden panel that is not yet shown is slid out from its strip.
			if (this.autoHide && this.autoHideStrip != null && this.autoHidePanel == null)
			{
				this.autoHideStrip.Activate(this, true);
			}
			UIPanelManager manager = this.PanelManager;
			if (manager != null)
			{
				foreach (UIPanelBase other in manager.E())
				{
					// Groups that hold this panel keep their active state; every other active
					// panel is deactivated.
					if (other != this && other.isActive && !(other is UIPanelGroup && this.IsChildOf(other)))
					{
						other.SetActive(false);
					}
				}
			}
			this.SetActive(true);
			// Focus moves only when it is outside the panel, so a focused child keeps it.
			if (this.CanFocus && !this.ContainsFocus)
			{
				this.FocusPanel();
			}
		}

		internal virtual void FocusPanel()
		{
			this.Focus();
		}

		private bool IsChildOf(UIPanelBase group)
		{
			// Walks every ancestor group, not just the direct parent.
			UIPanelGroup parent = this.ParentGroup;
			while (parent != null)
			{
				if (parent == group)
				{
					return true;
				}
				parent = parent.ParentGroup;
			}
			return false;
		}

		internal UIAutoHideStrip ae()
		{
			return this.autoHideStrip;
		}

		internal void SetAutoHideStrip(UIAutoHideStrip strip)
		{
			this.autoHideStrip = strip;
		}

		/// <summary>
		/// Marks the tab that stands for the group on an auto-hide strip.
		/// </summary>
		internal void SetTabStyle(bool value)
		{
			this.tabStyle = value;
		}

		internal bool GetTabStyle()
		{
			return this.tabStyle;
		}

		#endregion

		#region Text, images, tooltip

		[DefaultValue("")]
		public string InfoText
		{
			get
			{
				return this.infoText;
			}
			set
			{
				if (value == null)
				{
					value = string.Empty;
				}
				this.infoText = value;
				this.Invalidate();
			}
		}

		[DefaultValue(null)]
		public Image Image
		{
			get
			{
				return this.image;
			}
			set
			{
				this.image = value;
				this.S();
			}
		}

		[DefaultValue(null)]
		public Icon Icon
		{
			get
			{
				return this.icon;
			}
			set
			{
				this.icon = value;
				this.S();
			}
		}

		[DefaultValue(-1)]
		public int ImageIndex
		{
			get
			{
				return this.imageIndex;
			}
			set
			{
				this.imageIndex = value;
				this.S();
			}
		}

		[DefaultValue(true)]
		public bool CaptionVisible
		{
			get
			{
				return this.captionVisible;
			}
			set
			{
				this.captionVisible = value;
				this.S();
			}
		}

		[DefaultValue(PanelCaptionStyle.Standard)]
		public PanelCaptionStyle CaptionStyle
		{
			get
			{
				return this.captionStyle;
			}
			set
			{
				this.captionStyle = value;
				this.Invalidate();
			}
		}

		[DefaultValue(true)]
		public bool CloseButtonVisible
		{
			get
			{
				return this.closeButtonVisible;
			}
			set
			{
				this.closeButtonVisible = value;
				this.S();
			}
		}

		[DefaultValue(true)]
		public bool AutoHideButtonVisible
		{
			get
			{
				return this.autoHideButtonVisible;
			}
			set
			{
				this.autoHideButtonVisible = value;
				this.S();
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if (this.ParentGroup != null)
			{
				this.ParentGroup.S();
			}
			if (this.PanelManager != null)
			{
				this.PanelManager.z();
			}
			this.Invalidate();
		}

		/// <summary>
		/// The text in the caption: the panel's own; a tab group shows its selected panel's.
		/// </summary>
		internal virtual string CaptionText
		{
			get
			{
				return this.Text;
			}
		}

		/// <summary>
		/// The image of the panel: its icon, else its image, else its index in the manager's list.
		/// </summary>
		internal ImageInfo aj()
		{
			ImageInfo info = new ImageInfo();
			info.icon = this.icon;
			info.image = this.image;
			info.imageIndex = this.imageIndex;
			if (this.PanelManager != null)
			{
				info.imageList = this.PanelManager.ImageList;
			}
			// Without an image list the index is dropped, so aj never yields an index with no
			// list.
			if (info.imageList == null)
			{
				info.imageIndex = -1;
			}
			return info;
		}

		/// <summary>
		/// True when the panel has no image.
		/// </summary>
		internal bool a()
		{
			return this.aj().IsEmpty;
		}

		/// <summary>
		/// Sets the tooltip shown over the caption buttons.
		/// </summary>
		internal void a(string text)
		{
			if (text == null)
			{
				text = string.Empty;
			}
			if (this.toolTipText == text)
			{
				return;
			}
			this.toolTipText = text;
			if (this.toolTip == null)
			{
				// A ToolTip is created only for non-empty text, so clearing the text when none
				// exists creates none.
				if (text.Length == 0)
				{
					return;
				}
				this.toolTip = new ToolTip();
			}
			this.toolTip.SetToolTip(this, text);
		}

		#endregion

		#region Styles

		internal PanelCaptionStyle e()
		{
			return this.captionStyle;
		}

		/// <summary>
		/// The caption style: the active caption when focused, the caption style otherwise, greyed
		/// when disabled.
		/// </summary>
		internal UIFormatStyle a(bool focused, bool captionVisible, bool enabled)
		{
			UIPanelManager manager = this.PanelManager;
			if (manager == null)
			{
				return new UIFormatStyle();
			}
			UIFormatStyle style;
			// The active caption look needs all three: focus, an active panel and a visible
			// caption.
			if (focused && this.isActive && captionVisible)
			{
				style = manager.m();
			}
			else
			{
				style = manager.a(this.captionStyle, false);
			}
			if (!enabled)
			{
				// A disabled panel takes the disabled style on top of the chosen one.
				style = style.a(manager.n());
			}
			return style;
		}

		/// <summary>
		/// The style of the info text after the caption text.
		/// </summary>
		internal UIFormatStyle a(bool focused, bool captionVisible)
		{
			UIFormatStyle style = this.a(focused, captionVisible, true);
			UIFormatStyle infoStyle = new UIFormatStyle();
			// Grey by default, then combined with the manager's info text style and finally with
			// the caption style.
			infoStyle.ForeColor = this.PanelManager != null ? this.PanelManager.GetDefaultColor(PanelColors.DisabledText) : SystemColors.GrayText;
			if (this.PanelManager != null)
				infoStyle = infoStyle.a(this.PanelManager.DefaultPanelSettings.InfoTextFormatStyle);
			return style.a(infoStyle);
		}

		/// <summary>
		/// The style of a caption button in a state, over the caption style given.
		/// </summary>
		internal UIFormatStyle a(UIFormatStyle captionStyle, ButtonState state)
		{
			UIPanelManager manager = this.PanelManager;
			if (manager == null)
			{
				return captionStyle;
			}
			UIFormatStyle buttonStyle = manager.d(state == ButtonState.Hot, state == ButtonState.Selected, state == ButtonState.Pressed, state == ButtonState.Disabled);
			return captionStyle.a(buttonStyle);
		}

		/// <summary>
		/// The style of the panel's tab in a tab strip.
		/// </summary>
		internal UIFormatStyle a(ButtonState state)
		{
			UIPanelManager manager = this.PanelManager;
			if (manager == null)
			{
				return new UIFormatStyle();
			}
			return manager.c(state == ButtonState.Hot, state == ButtonState.Selected, state == ButtonState.Pressed, state == ButtonState.Disabled);
		}

		internal UIFormatStyle GetAutoHideTabStyle(ButtonState state)
		{
			UIPanelManager manager = this.PanelManager;
			if (manager == null)
			{
				return new UIFormatStyle();
			}
			return manager.b(state == ButtonState.Hot, state == ButtonState.Selected, state == ButtonState.Pressed, !this.Enabled);
		}

		internal Font GetFont(UIFormatStyle style)
		{
			if (style == null)
			{
				return this.Font;
			}
			Font font = style.hbi(this.Font);
			if (font == null)
			{
				return this.Font;
			}
			return font;
		}

		/// <summary>
		/// The border colour of the tab strip under the panel.
		/// </summary>
		internal Color ac()
		{
			if (this.PanelManager == null)
			{
				return Color.Empty;
			}
			return this.PanelManager.GetDefaultColor(PanelColors.Border);
		}

		/// <summary>
		/// True when the panel is shown in an auto-hide window, where it draws no borders.
		/// </summary>
		internal bool ad()
		{
			return this.autoHidePanel != null;
		}

		#endregion

		#region Caption

		/// <summary>
		/// True when the caption shows.
		/// </summary>
		internal virtual bool D()
		{
			return this.captionVisible;
		}

		/// <summary>
		/// The caption height.
		/// </summary>
		internal int d()
		{
			if (!this.D())
			{
				return 0;
			}
			Font font = this.Font;
			// Font height plus 6, at least 20: a 13-pixel font gives 20 and a 16-pixel font gives
			// 22. The height is 0 when the caption is hidden.
			int height = font.Height + 6;
			if (height < 20)
			{
				height = 20;
			}
			return height;
		}

		/// <summary>
		/// True when the caption draws a border around it (the classic look).
		/// </summary>
		internal bool m()
		{
			return this.PanelManager != null && this.PanelManager.VisualStyle == PanelVisualStyle.Standard;
		}

		/// <summary>
		/// True when the panel is auto-hidden, so the pin shows the pinned-out image.
		/// </summary>
		internal bool o()
		{
			if (this.ParentGroup != null && this.ParentGroup.AutoHide)
			{
				return true;
			}
			return this.autoHide;
		}

		internal int p()
		{
			return 2;
		}

		internal int q()
		{
			return 1;
		}

		internal bool ShowCloseButton()
		{
			return this.closeButtonVisible && this.D();
		}

		internal bool ShowAutoHideButton()
		{
			// Shown only when docked and either held by the manager or a plain panel directly
			// inside a group held by the manager.
			return this.autoHideButtonVisible && this.D() && this.dockState == PanelDockState.Docked && (this.v() || this.ParentGroup != null && this.ParentGroup.v() && !(this is UIPanelGroup));
		}

		/// <summary>
		/// A tool-window group shows the panel menu button in its panels' captions.
		/// </summary>
		internal bool ShowSelectorButton()
		{
			return this.D() && this.ParentGroup != null && this.ParentGroup.ah() != null && this.ParentGroup.ah().TreatChildPanelTextAsButton();
		}

		internal CaptionDoubleClickAction k()
		{
			return this.captionDoubleClickAction;
		}

		/// <summary>
		/// True when the caption can start a drag.
		/// </summary>
		internal bool O()
		{
			UIPanelManager manager = this.PanelManager;
			return manager != null && manager.AllowPanelDrag && !this.autoHide;
		}

		/// <summary>
		/// A click on a caption button: the group's layout answers first.
		/// </summary>
		internal void a(PanelButtonType buttonType)
		{
			PanelGroupLayout layout = this.ParentGroup != null ? this.ParentGroup.ah() : null;
			switch (buttonType)
			{
			case PanelButtonType.CloseButton:
				if (layout == null || !layout.ProcessCloseButtonClick(this))
				{
					this.Closed = true;
				}
				break;
			case PanelButtonType.AutoHideButton:
				if (layout == null || !layout.ProcessAutoHideButtonClick(this))
				{
					UIPanelBase target = this;
					// In an auto-hidden group the pin acts on the whole group. After unpinning,
					// the target is activated so it shows at once.
					if (this.ParentGroup != null && this.ParentGroup.AutoHide)
					{
						target = this.ParentGroup;
					}
					target.AutoHide = !target.AutoHide;
					if (!target.AutoHide)
					{
						target.Activate();
					}
				}
				break;
			}
		}

		/// <summary>
		/// A press on a caption button.
		/// </summary>
		internal void a(Rectangle buttonBounds, PanelButtonType buttonType)
		{
			if (buttonType == PanelButtonType.CaptionButton)
			{
				PanelGroupLayout layout = this.ParentGroup != null ? this.ParentGroup.ah() : null;
				if (layout != null)
				{
					layout.ProcessCaptionButtonDown(this, buttonBounds);
				}
			}
		}

		#endregion

		#region Geometry

		/// <summary>
		/// The splitter width used inside groups and on the inner edge.
		/// </summary>
		internal int h()
		{
			if (this.PanelManager == null)
			{
				// 4 pixels when there is no manager.
				return 4;
			}
			return this.PanelManager.SplitterSize;
		}

		internal int x()
		{
			if (this.owner == null)
			{
				return -1;
			}
			return this.owner.Panels.IndexOf(this);
		}

		/// <summary>
		/// The share of the group the panel takes (width of vertical tiles, height of horizontal).
		/// </summary>
		internal int am()
		{
			return this.tileSize;
		}

		internal void a(int size)
		{
			this.tileSize = size;
			// Kept in step with the current node.
			this.an().RelativeSize = size;
		}

		internal virtual Size GetMinimumSize()
		{
			// Caption height plus 8 each way: 28 × 28 with a 20-pixel caption.
			return new Size(this.d() + 8, this.d() + 8);
		}

		internal virtual Size GetMaximumSize()
		{
			return Size.Empty;
		}

		internal bool IsSizable()
		{
			UIPanelManager manager = this.PanelManager;
			return manager == null || manager.AllowPanelResize;
		}

		/// <summary>
		/// The splitter on the inner edge of a top-level docked panel.
		/// </summary>
		internal Rectangle GetSplitterBounds()
		{
			// Only a docked panel held by the manager, and not shown in an auto-hide window, has
			// an edge splitter.
			if (!this.v() || this.dockState != PanelDockState.Docked || this.autoHidePanel != null)
			{
				return Rectangle.Empty;
			}
			int size = this.h();
			Rectangle rect = this.ClientRectangle;
			// The splitter sits on the edge facing the container centre: a Left panel 200 wide
			// with a 4-pixel splitter has it at x 196 to 199.
			switch (this.dockStyle)
			{
			case PanelDockStyle.Left:
				return new Rectangle(rect.Right - size, rect.Top, size, rect.Height);
			case PanelDockStyle.Right:
				return new Rectangle(rect.Left, rect.Top, size, rect.Height);
			case PanelDockStyle.Top:
				return new Rectangle(rect.Left, rect.Bottom - size, rect.Width, size);
			case PanelDockStyle.Bottom:
				return new Rectangle(rect.Left, rect.Top, rect.Width, size);
			}
			return Rectangle.Empty;
		}

		/// <summary>
		/// The client area without the splitter and the caption.
		/// </summary>
		internal Rectangle GetInnerRectangle()
		{
			Rectangle rect = this.ClientRectangle;
			Rectangle splitter = this.GetSplitterBounds();
			if (!splitter.IsEmpty)
			{
				switch (this.dockStyle)
				{
				case PanelDockStyle.Left:
					rect.Width -= splitter.Width;
					break;
				case PanelDockStyle.Right:
					rect.X += splitter.Width;
					rect.Width -= splitter.Width;
					break;
				case PanelDockStyle.Top:
					rect.Height -= splitter.Height;
					break;
				case PanelDockStyle.Bottom:
					rect.Y += splitter.Height;
					rect.Height -= splitter.Height;
					break;
				}
			}
			Rectangle captionRect = this.GetCaptionBounds(rect);
			if (!captionRect.IsEmpty)
			{
				rect.Y += captionRect.Height;
				rect.Height -= captionRect.Height;
			}
			// A caption taller than the panel would leave a negative height, so it is clamped to
			// zero.
			if (rect.Width < 0)
			{
				rect.Width = 0;
			}
			if (rect.Height < 0)
			{
				rect.Height = 0;
			}
			return rect;
		}

		internal virtual bool HasOwnCaption()
		{
			return this.D();
		}

		private Rectangle GetCaptionBounds(Rectangle rect)
		{
			if (!this.HasOwnCaption())
			{
				return Rectangle.Empty;
			}
			return new Rectangle(rect.X, rect.Y, rect.Width, this.d());
		}

		/// <summary>
		/// Lays out the caption and the content, then repaints.
		/// </summary>
		internal virtual void S()
		{
			Rectangle rect = this.ClientRectangle;
			Rectangle splitter = this.GetSplitterBounds();
			if (!splitter.IsEmpty)
			{
				Rectangle inner = this.GetInnerRectangle();
				// The caption spans the inner width. For Top and Bottom the splitter's rows are
				// left out, so a Bottom panel's caption starts under its splitter.
				rect = new Rectangle(inner.X, rect.Y, inner.Width, rect.Height);
				if (this.dockStyle == PanelDockStyle.Top)
				{
					rect.Height -= splitter.Height;
				}
				else if (this.dockStyle == PanelDockStyle.Bottom)
				{
					rect.Y += splitter.Height;
					rect.Height -= splitter.Height;
				}
			}
			// Caption before content, so LayoutContent sees the caption in place.
			this.caption.Bounds = this.GetCaptionBounds(rect);
			this.caption.LayoutButtons();
			this.LayoutContent();
			this.Invalidate();
		}

		internal virtual void LayoutContent()
		{
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Only a top-level, docked, non-auto-hidden panel of positive size records its docked
			// size, which DockPanel restores.
			if (this.v() && !this.flc && this.Width > 0 && this.Height > 0)
			{
				if (this.dockState == PanelDockState.Docked && this.autoHidePanel == null && !this.autoHide)
				{
					this.dockedInfo.Size = this.Size;
				}
			}
			if (this.ParentGroup != null && !this.flc)
			{
				PanelGroupLayout layout = this.ParentGroup.ah();
				if (layout != null && !layout.IsSuspended)
				{
					// The group layout is not told while suspended, as it is while panels are
					// being grouped.
					layout.OnPanelResize(this);
				}
			}
			this.S();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			this.S();
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			this.Invalidate();
		}

		#endregion

		#region Painting

		protected override void OnPaint(PaintEventArgs e)
		{
			UIPanelManager manager = this.PanelManager;
			if (manager == null)
			{
				base.OnPaint(e);
				return;
			}
			PanelPainter painter = manager.g();
			Rectangle splitter = this.GetSplitterBounds();
			if (!splitter.IsEmpty)
			{
				// Splitter first, then content, then the caption last so it lies on top.
				painter.DrawBackground(e.Graphics, splitter);
			}
			this.PaintContent(e, painter);
			if (!this.caption.Bounds.IsEmpty)
			{
				bool painted = false;
				if (this.ParentGroup != null && this.ParentGroup.ah() != null)
				{
					// The group layout may draw the caption itself; the default drawing runs only
					// when it does not.
					painted = this.ParentGroup.ah().PaintChildCaptionBar(e.Graphics, this.caption);
				}
				if (!painted)
				{
					this.caption.Draw(e.Graphics, false);
				}
			}
			base.OnPaint(e);
		}

		internal virtual void PaintContent(PaintEventArgs e, PanelPainter painter)
		{
		}

		#endregion

		#region Mouse

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Rectangle splitter = this.GetSplitterBounds();
			// Order matters: splitter, caption buttons, caption, then content. Each one that takes
			// the press stops the rest.
			if (e.Button == MouseButtons.Left && splitter.Contains(e.X, e.Y) && this.IsSizable())
			{
				this.BeginSizing(e.X, e.Y);
				return;
			}
			if (this.caption.OnMouseDown(e))
			{
				return;
			}
			if (this.caption.Bounds.Contains(e.X, e.Y))
			{
				this.Activate();
				// Only a single left click on the caption starts a drag, and only when O allows
				// it.
				if (e.Button == MouseButtons.Left && e.Clicks == 1 && this.O())
				{
					UIPanelBase dragged = this;
					if (this.ParentGroup != null && this.ParentGroup.ah() != null && this.ParentGroup.ah().ShouldDragGroup() && !(this is UIPanelGroup))
					{
						dragged = this;
					}
					this.PanelManager.a(dragged, e.X, e.Y);
				}
				return;
			}
			this.OnContentMouseDown(e);
		}

		internal virtual void OnContentMouseDown(MouseEventArgs e)
		{
			this.Activate();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (this.sizing)
			{
				this.MoveSizingBar(e.X, e.Y);
				return;
			}
			PanelDrag drag = this.PanelManager != null ? this.PanelManager.u() : null;
			// No hover feedback while a panel is being dragged.
			if (drag != null)
			{
				return;
			}
			if (this.caption.OnMouseMove(e))
			{
				return;
			}
			Rectangle splitter = this.GetSplitterBounds();
			if (splitter.Contains(e.X, e.Y) && this.IsSizable())
			{
				// VSplit for side panels, HSplit for top and bottom ones.
				this.Cursor = (this.dockStyle == PanelDockStyle.Left || this.dockStyle == PanelDockStyle.Right) ? Cursors.VSplit : Cursors.HSplit;
			}
			else
			{
				this.Cursor = this.GetContentCursor(new Point(e.X, e.Y));
			}
			this.OnContentMouseMove(e);
		}

		internal virtual Cursor GetContentCursor(Point pt)
		{
			return Cursors.Default;
		}

		internal virtual void OnContentMouseMove(MouseEventArgs e)
		{
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (this.sizing)
			{
				this.EndSizing(false);
				return;
			}
			if (this.caption.OnMouseUp(e))
			{
				return;
			}
			this.OnContentMouseUp(e);
		}

		internal virtual void OnContentMouseUp(MouseEventArgs e)
		{
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			this.caption.OnMouseLeave();
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			Point pt = this.PointToClient(Control.MousePosition);
			if (this.caption.Bounds.Contains(pt))
			{
				PanelGroupLayout layout = this.ParentGroup != null ? this.ParentGroup.ah() : null;
				if (layout != null && layout.ProcessCaptionDoubleClick(this))
				{
					return;
				}
				if (this.k() == CaptionDoubleClickAction.ToggleDockState)
				{
					if (this.E())
					{
						this.DockPanel();
					}
					else
					{
						this.UndockPanel();
					}
				}
			}
		}

		#endregion

		#region Sizing with the inner splitter

		private void BeginSizing(int x, int y)
		{
			this.sizing = true;
			this.sizingStart = new Point(x, y);
			this.sizingBar = this.GetSplitterBounds();
			// Kept in screen coordinates, like the bar positions in MoveSizingBar and EndSizing.
			this.sizingBar.Location = this.PointToScreen(this.sizingBar.Location);
			// Every outline call on a bar is paired with a later one on the same bar, in
			// MoveSizingBar or in EndSizing.
			SplitterOutline.a(this.sizingBar, this.h());
			this.Capture = true;
			this.sizingFilter = new SizingMessageFilter(this);
			// The filter stays installed until EndSizing, which CancelSizing also reaches.
			Application.AddMessageFilter(this.sizingFilter);
		}

		private void MoveSizingBar(int x, int y)
		{
			Rectangle bar = this.GetSplitterBounds();
			// Only the axis across the edge follows the mouse.
			if (this.dockStyle == PanelDockStyle.Left || this.dockStyle == PanelDockStyle.Right)
			{
				bar.X += x - this.sizingStart.X;
			}
			else
			{
				bar.Y += y - this.sizingStart.Y;
			}
			bar.Location = this.PointToScreen(bar.Location);
			// The outline is redrawn only when the bar has moved.
			if (bar != this.sizingBar)
			{
				SplitterOutline.a(this.sizingBar, this.h());
				this.sizingBar = bar;
				SplitterOutline.a(this.sizingBar, this.h());
			}
		}

		private void EndSizing(bool cancel)
		{
			if (!this.sizing)
			{
				return;
			}
			// Cleared first, so a second call does nothing.
			this.sizing = false;
			this.Capture = false;
			SplitterOutline.a(this.sizingBar, this.h());
			if (this.sizingFilter != null)
			{
				Application.RemoveMessageFilter(this.sizingFilter);
				this.sizingFilter.Detach();
				this.sizingFilter = null;
			}
			if (cancel)
			{
				return;
			}
			// Delta is the bar's distance from the current splitter: a Left panel whose bar moved
			// 30 pixels right grows by 30.
			Rectangle start = this.GetSplitterBounds();
			start.Location = this.PointToScreen(start.Location);
			int delta;
			if (this.dockStyle == PanelDockStyle.Left || this.dockStyle == PanelDockStyle.Right)
			{
				delta = this.sizingBar.X - start.X;
			}
			else
			{
				delta = this.sizingBar.Y - start.Y;
			}
			this.ResizeBy(delta);
		}

		/// <summary>
		/// Moves the inner edge by delta pixels (positive: right or down), within the minimum size. It grows at
		/// most into the area the docked panels leave free, keeping the minimum size there, so no neighbour is covered.
		/// </summary>
		internal void ResizeBy(int delta)
		{
			Size min = this.GetMinimumSize();
			// Needs a manager. Room below zero is clamped to zero.
			Size room = Size.Subtract(this.PanelManager.t().Size, min);
			room = new Size(Math.Max(0, room.Width), Math.Max(0, room.Height));
			switch (this.dockStyle)
			{
			case PanelDockStyle.Left:
				// For a Left panel 200 wide with minimum 28 and room 100, delta 150 gives 300 and
				// delta -250 gives 28. Right and Bottom invert the sign, since a positive delta
				// moves their inner edge inward: delta -150 on a Right panel adds 100.
				this.Width = Math.Max(min.Width, this.Width + Math.Min(delta, room.Width));
				break;
			case PanelDockStyle.Right:
				this.Width = Math.Max(min.Width, this.Width - Math.Max(delta, -room.Width));
				break;
			case PanelDockStyle.Top:
				this.Height = Math.Max(min.Height, this.Height + Math.Min(delta, room.Height));
				break;
			case PanelDockStyle.Bottom:
				this.Height = Math.Max(min.Height, this.Height - Math.Max(delta, -room.Height));
				break;
			}
		}

		void ISizingFilterOwner.CancelSizing()
		{
			this.EndSizing(true);
		}

		void ISizingFilterOwner.EraseSizingBar()
		{
		}

		#endregion

		#region Drop

		internal virtual PanelDropInfo GetDropInfo(UIPanelBase panel, Point screenPoint)
		{
			// No drop on itself, on a panel inside the dragged one, or when the manager is missing
			// or does not allow drops.
			if (panel == this || this.IsChildOf(panel) || this.PanelManager == null || !this.PanelManager.AllowPanelDrop)
			{
				return null;
			}
			Rectangle bounds = this.ClientRectangle;
			bounds.Location = this.PointToScreen(bounds.Location);
			if (!bounds.Contains(screenPoint))
			{
				return null;
			}
			PanelDropInfo dropInfo = new PanelDropInfo();
			dropInfo.dockState = this.dockState;
			dropInfo.dockStyle = this.DockStyle;
			dropInfo.targetPanel = this;
			dropInfo.dropInGroup = true;
			// Thirds of the height: with 90 pixels, the top 30 tile above, the bottom 30 tile
			// below and the middle makes tabs. Tiles preview half the panel; tabs preview the
			// whole panel.
			int third = bounds.Height / 3;
			Rectangle preview = bounds;
			if (screenPoint.Y < bounds.Top + third)
			{
				dropInfo.groupStyle = PanelGroupStyle.HorizontalTiles;
				dropInfo.index = 0;
				preview.Height /= 2;
			}
			else if (screenPoint.Y > bounds.Bottom - third)
			{
				dropInfo.groupStyle = PanelGroupStyle.HorizontalTiles;
				dropInfo.index = 1;
				preview.Height /= 2;
				preview.Y += preview.Height;
			}
			else
			{
				// In the middle third, the group style follows the manager's default tab group
				// style.
				dropInfo.groupStyle = this.PanelManager.DefaultTabGroupStyle == TabGroupStyle.ToolWindow ? PanelGroupStyle.ToolWindow : PanelGroupStyle.Tab;
				dropInfo.index = 1;
			}
			dropInfo.bounds = bounds;
			dropInfo.previewBounds = preview;
			if (this.ParentGroup != null && this.ParentGroup.ah() != null)
			{
				// The group layout may adjust the drop.
				this.ParentGroup.ah().ProcessChildDropInfo(dropInfo);
			}
			return dropInfo;
		}

		PanelDropInfo IPanelDropTarget.GetDropInfo(UIPanelBase panel, Point screenPoint)
		{
			return this.GetDropInfo(panel, screenPoint);
		}

		/// <summary>
		/// Groups the dropped panel with this one: a new group takes this panel's place and holds
		/// both, the dropped panel at the index given.
		/// </summary>
		internal void a(PanelGroupStyle groupStyle, UIPanelBase panel, int index)
		{
			IPanelOwner holder = this.owner;
			UIPanelManager manager = this.PanelManager;
			if (holder == null || manager == null)
			{
				return;
			}
			// The dropped panel leaves its holder first.
			if (panel.ParentGroup != null)
			{
				panel.ParentGroup.Panels.Remove(panel);
			}
			else if (panel.al() != null)
			{
				panel.al().Panels.Remove(panel);
			}
			UIPanelGroup group = new UIPanelGroup();
			group.panelManager = manager;
			group.GroupStyle = groupStyle;
			group.dockStyle = this.dockStyle;
			group.dockedInfo.DockStyle = this.dockStyle;
			group.b(this.dockState);
			group.Size = this.Size;
			group.FloatingLocation = this.floatingLocation;
			group.FloatingSize = this.floatingSize;
			group.tileSize = this.tileSize;
			// flc is set on both while the group swaps in for this panel, so neither moves layout
			// nodes nor notifies the manager during the swap.
			this.flc = true;
			group.flc = true;
			holder.Panels.a(this, group);
			group.flc = false;
			this.flc = false;
			PanelLayoutInfo groupInfo = group.an();
			PanelLayoutInfo ownInfo = this.an();
			// The group takes this panel's node settings and its place in the parent node.
			ownInfo.CopyTo(groupInfo);
			groupInfo.IsGroup = true;
			groupInfo.GroupStyle = groupStyle;
			if (ownInfo.Parent != null)
			{
				ownInfo.Parent.Panels.Replace(ownInfo, groupInfo);
			}
			// Layout is suspended while both panels are added, so their resizes are not passed to
			// it.
			group.SuspendGroupLayout();
			group.Panels.Add(this);
			if (index < 0 || index > group.Panels.Count)
			{
				// An out-of-range index goes to the end: with one panel, -1 or 5 becomes 1.
				index = group.Panels.Count;
			}
			// Set directly rather than through b, so there is no manager call and no node move.
			panel.dockState = this.dockState;
			panel.dockedInfo.Visible = this.dockState == PanelDockState.Docked;
			panel.floatingInfo.Visible = this.dockState == PanelDockState.Floating;
			group.Panels.Insert(index, panel);
			panel.CloseFloatingWindow();
			group.ResumeGroupLayout();
			group.SelectedPanel = panel;
		}

		#endregion

		#region ISupportInitialize

		void ISupportInitialize.BeginInit()
		{
			this.initializing = true;
		}

		void ISupportInitialize.EndInit()
		{
			this.initializing = false;
			this.H();
		}

		#endregion

		#region Layout persistence

		string IJanusXmlLayoutsSupport.Identifier
		{
			get
			{
				return null;
			}
		}

		bool IJanusXmlLayoutsSupport.IsCollection
		{
			get
			{
				return false;
			}
		}

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			// flc is set while reading, so the setters skip node moves and manager calls. The
			// defaults match the values Serialize leaves out, so omitted entries read back the
			// same.
			this.flc = true;
			this.Id = (Guid)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u0013>"), typeof(Guid), this.id);
			this.Text = (string)JanusLayoutReader.GetPropertyValue(reader, "Text", typeof(string), this.Text);
			this.dockStyle = (PanelDockStyle)JanusLayoutReader.GetPropertyValue(reader, "DockStyle", typeof(PanelDockStyle), PanelDockStyle.Left);
			this.b((PanelDockState)JanusLayoutReader.GetPropertyValue(reader, "DockState", typeof(PanelDockState), PanelDockState.Docked));
			// Fields are set directly, with no veto, no auto-hide window and no placement.
			this.autoHide = (bool)JanusLayoutReader.GetPropertyValue(reader, "AutoHide", typeof(bool), false);
			this.closed = (bool)JanusLayoutReader.GetPropertyValue(reader, "Closed", typeof(bool), false);
			this.floatingLocation = (Point)JanusLayoutReader.GetPropertyValue(reader, "FloatingLocation", typeof(Point), new Point(-1, -1));
			this.floatingSize = (Size)JanusLayoutReader.GetPropertyValue(reader, "FloatingSize", typeof(Size), new Size(-1, -1));
			this.tileSize = (int)JanusLayoutReader.GetPropertyValue(reader, "TileSize", typeof(int), -1);
			this.DeserializeMore(reader);
			this.flc = false;
		}

		internal virtual void DeserializeMore(JanusLayoutReader reader)
		{
		}

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			// Id and Text are always written; the rest only when they differ from their defaults.
			writer.AddValue(bm.a("\u0013>"), this.id);
			writer.AddValue("Text", this.Text);
			if (this.dockStyle != PanelDockStyle.Left)
			{
				writer.AddValue("DockStyle", this.dockStyle);
			}
			if (this.dockState != PanelDockState.Docked)
			{
				writer.AddValue("DockState", this.dockState);
			}
			if (this.autoHide)
			{
				writer.AddValue("AutoHide", this.autoHide);
			}
			if (this.closed)
			{
				writer.AddValue("Closed", this.closed);
			}
			if (this.floatingLocation != new Point(-1, -1))
			{
				writer.AddValue("FloatingLocation", this.floatingLocation);
			}
			if (this.floatingSize != new Size(-1, -1))
			{
				writer.AddValue("FloatingSize", this.floatingSize);
			}
			if (this.tileSize != -1)
			{
				writer.AddValue("TileSize", this.tileSize);
			}
			this.SerializeMore(writer);
		}

		internal virtual void SerializeMore(JanusLayoutWriter writer)
		{
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.toolTip != null)
				{
					this.toolTip.Dispose();
					this.toolTip = null;
				}
				if (this.floatingWindow != null)
				{
					UIFloatingWindow window = this.floatingWindow;
					// Cleared before Dispose, as in CloseFloatingWindow.
					this.floatingWindow = null;
					window.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}
