using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.CommandBars
{
	/// <summary>
	/// Holds the commands of a form and builds its menu bar, toolbars and context menus from them. The bars are docked
	/// in rebars (UIRebar) on the edges of the ContainerControl, in rows that wrap the bars that do not fit.
	/// </summary>
	[LicenseProvider(typeof(UIBarsLicenseProvider))]
	[ToolboxItem(true)]
	[DefaultEvent("CommandClick")]
	[ProvideProperty("ContextMenu", typeof(Component))]
	public partial class UICommandManager : Component, ISupportInitialize, IExtenderProvider, ICommandCollectionOwner, ICommandBarOwner, IJanusControl, IJanusXmlLayoutsSupport
	{
		private static readonly object LicenseContextKey = new object();
		private static readonly object CommandClickEvent = new object();
		private static readonly object CommandMouseHoverEvent = new object();
		private static readonly object CommandMouseLeaveEvent = new object();
		private static readonly object CommandControlValueChangedEvent = new object();
		private static readonly object CommandPopupEvent = new object();
		private static readonly object CommandCloseUpEvent = new object();

		private UIBarsLicenseProvider.db license;
		private UICommandCollection commands;
		private UICommandBarCollection commandBars;
		private UIContextMenuCollection contextMenus;
		private UICommandCategoryCollection categories;
		private UICommandBarsLayoutCollection layouts;
		private UICommandBarsLayout currentLayout;
		private BuiltInTextList builtInTexts;
		private Guid id = Guid.NewGuid();
		private UICommand separator;
		private Control containerControl;
		private UIRebar[] rebars;
		private Hashtable contextMenuOfComponent = new Hashtable();
		// The managers of the open forms, so an MDI parent finds the manager of its active child.
		private static readonly ArrayList managers = new ArrayList();
		private UICommandManager mergedChild;
		private ImageList imageList;
		private ImageList imageListHot;
		private ImageList largeImageList;
		private ImageList largeImageListHot;
		private Size smallImageSize = new Size(16, 16);
		private Size largeImageSize = new Size(32, 32);
		private VisualStyle visualStyle = VisualStyle.Standard;
		private View view = View.SmallIcons;
		private bool useThemes = true;
		private DropDownAnimation menuAnimation = DropDownAnimation.Default;
		private bool showShadowUnderMenus = true;
		private bool showToolTipOnMenus = false;
		private bool alwaysShowFullMenus = true;
		private bool useFontInFontNames = true;
		private UICommandBar menuModeBar;
		private UIContextMenuPopup activeMenu;
		private UICommand selectedMenuCommand;
		private UIPopupSettings popupSettings;
		private bool initializing;
		private int layoutSuspended;
		private bool restoringLayout;
		private bool loadingLayout;
		internal bool inCustomizeMode = false;
		internal bool isLayoutLocked = false;
		internal bool eir = false;
		internal bool ehp = false;

		public UICommandManager(IContainer container)
		{
			ValidateLicense();
			InitializeMembers();
			if (container != null)
				container.Add(this);
		}

		public UICommandManager()
		{
			ValidateLicense();
			InitializeMembers();
		}

		private void ValidateLicense()
		{
			if (LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime)
			{
				lock (typeof(LicenseManager))
				{
					LicenseContext savedContext = LicenseManager.CurrentContext;
					try
					{
						LicenseManager.CurrentContext = new JNSDD();
						LicenseManager.LockContext(LicenseContextKey);
						license = (UIBarsLicenseProvider.db)LicenseManager.Validate(typeof(UICommandManager), this);
					}
					finally
					{
						LicenseManager.UnlockContext(LicenseContextKey);
						LicenseManager.CurrentContext = savedContext;
					}
				}
			}
			else
			{
				license = (UIBarsLicenseProvider.db)LicenseManager.Validate(typeof(UICommandManager), this);
			}
		}

		private void InitializeMembers()
		{
			lock (managers)
				managers.Add(new WeakReference(this));
			commands = new UICommandCollection(this);
			commandBars = new UICommandBarCollection(this);
			contextMenus = new UIContextMenuCollection(this);
			categories = new UICommandCategoryCollection();
			layouts = new UICommandBarsLayoutCollection(this);
			builtInTexts = new BuiltInTextList();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach (UICommandBar bar in commandBars)
					bar.SetFloating(false);
				ContainerControl = null;
				lock (managers)
				{
					for (int i = managers.Count - 1; i >= 0; i--)
					{
						object target = ((WeakReference)managers[i]).Target;
						if (target == null || target == this)
							managers.RemoveAt(i);
					}
				}
			}
			base.Dispose(disposing);
		}

		#region Collections

		/// <summary>
		/// The commands of the manager; the bars and menus show commands that refer to these by key.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UICommandCollection Commands
		{
			get { return commands; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UICommandBarCollection CommandBars
		{
			get { return commandBars; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIContextMenuCollection ContextMenus
		{
			get { return contextMenus; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UICommandCategoryCollection Categories
		{
			get { return categories; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UICommandBarsLayoutCollection Layouts
		{
			get { return layouts; }
		}

		[Browsable(false)]
		public BuiltInTextList BuiltInTexts
		{
			get { return builtInTexts; }
		}

		[Browsable(false)]
		public Guid Id
		{
			get { return id; }
		}

		/// <summary>Gets the separator command the separators of all bars and menus refer to.</summary>
		internal UICommand s()
		{
			if (separator == null)
			{
				separator = new UICommand();
				separator.CommandType = CommandType.Separator;
				separator.commandManager = this;
			}
			return separator;
		}

		#endregion

		#region Container and rebars

		/// <summary>
		/// The control (usually the form) whose edges the command bars dock to.
		/// </summary>
		[DefaultValue(null)]
		public Control ContainerControl
		{
			get { return containerControl; }
			set
			{
				if (containerControl == value)
					return;
				if (containerControl != null)
				{
					containerControl.KeyDown -= new KeyEventHandler(OnContainerKeyDown);
					if (containerControl is Form)
						((Form)containerControl).MdiChildActivate -= new EventHandler(OnMdiChildActivate);
					if (rebars != null)
					{
						foreach (UIRebar rebar in rebars)
						{
							containerControl.Controls.Remove(rebar);
							rebar.Dispose();
						}
						rebars = null;
					}
				}
				containerControl = value;
				if (containerControl != null)
				{
					Form form = containerControl as Form;
					if (form != null && !DesignMode)
						form.KeyPreview = true;
					containerControl.KeyDown += new KeyEventHandler(OnContainerKeyDown);
					if (form != null)
						form.MdiChildActivate += new EventHandler(OnMdiChildActivate);
					if (!initializing)
						ArrangeCommandBars();
				}
				if (containerControlChanged != null)
					containerControlChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>Gets the form of the container control.</summary>
		internal Form GetParentForm()
		{
			if (containerControl == null)
				return null;
			if (containerControl is Form)
				return (Form)containerControl;
			return containerControl.FindForm();
		}

		/// <summary>Gets the MDI parent of the container form, if any.</summary>
		internal Form GetMdiParent()
		{
			Form form = GetParentForm();
			return form == null ? null : form.MdiParent;
		}

		/// <summary>Gets the layout being applied to the bars, if a layout is being loaded.</summary>
		internal UICommandBarsLayout GetDivisionLayout()
		{
			return restoringLayout ? currentLayout : null;
		}

		internal UIRebar GetRebar(BarsDockStyle dock)
		{
			if (containerControl == null || dock == BarsDockStyle.Floating)
				return null;
			if (rebars == null)
			{
				rebars = new UIRebar[4];
				// Added in reverse so the top rebar is docked first (the last control added docks first).
				for (int i = 3; i >= 0; i--)
				{
					rebars[i] = new UIRebar(this, (BarsDockStyle)i);
					containerControl.Controls.Add(rebars[i]);
				}
			}
			return rebars[(int)dock];
		}

		/// <summary>
		/// Places every visible bar in the rebar of its DockStyle, in its row.
		/// </summary>
		public void ArrangeCommandBars()
		{
			if (containerControl == null || initializing || layoutSuspended > 0)
				return;
			foreach (UICommandBar bar in commandBars.SortedHorzVert(true, true))
				PlaceBar(bar);
			if (rebars != null)
			{
				foreach (UIRebar rebar in rebars)
					rebar.RecalculateLayout();
			}
		}

		private void PlaceBar(UICommandBar bar)
		{
			// A bar of this manager merged into an MDI parent's bars belongs to this manager again when it comes back.
			if (bar.CommandManager != this)
				bar.SetCommandManager(this);
			if (bar.DockStyle == BarsDockStyle.Floating)
			{
				bar.MarkDockChanged = false;
				if (containerControl != null)
					bar.SetFloating(true);
				return;
			}
			if (bar.B() != null)
				bar.SetFloating(false);
			UIRebar rebar = GetRebar(bar.DockStyle);
			if (rebar == null)
				return;
			if (bar.ParentBand == rebar && bar.GetSubRow() != null && !bar.MarkDockChanged)
				return;
			if (bar.GetSubRow() != null)
				bar.GetSubRow().BarsCollection.Remove(bar);
			bar.MarkDockChanged = false;
			bar.ParentBand = rebar;
			rebar.AddBar(bar);
		}

		[Browsable(false)]
		public bool IsLayoutSuspended
		{
			get { return layoutSuspended > 0; }
		}

		internal bool IsInitializing
		{
			get { return initializing; }
		}

		[Browsable(false)]
		public bool IsLoadingLayout
		{
			get { return loadingLayout; }
		}

		internal bool RestoringLayout
		{
			get { return restoringLayout; }
		}

		internal bool NotifyBarAdding(UICommandBar commandBar)
		{
			// A bar of another manager comes in only as the bar of an MDI child merged into this manager's bars.
			if (commandBar.CommandManager != null && commandBar.CommandManager != this && !commandBar.MergeResetProps)
				return false;
			if (commandBar.CommandManager != this)
				commandBar.SetCommandManager(this);
			return true;
		}

		internal bool NotifyBarRemoving(UICommandBar commandBar)
		{
			return true;
		}

		/// <summary>Gets whether no other context menu uses <paramref name="key"/>.</summary>
		internal bool ValidateKey(UIContextMenu menu, string key)
		{
			foreach (UIContextMenu other in contextMenus)
			{
				if (other != menu && string.Compare(other.Key, key, true) == 0)
					return false;
			}
			return true;
		}

		/// <summary>Gets whether no other command of the manager uses <paramref name="key"/>.</summary>
		internal bool b(UICommand command, string key)
		{
			if (key == null || key.Length == 0)
				return true;
			UICommand other = commands.FindByKey(key);
			return other == null || other == command;
		}

		/// <summary>Gets whether no other command of the manager or of its bars uses <paramref name="name"/>.</summary>
		internal bool a(UICommand command, string name)
		{
			if (!commands.IsNameAvailable(command, name, true))
				return false;
			foreach (UICommandBar bar in commandBars)
			{
				if (!bar.Commands.IsNameAvailable(command, name, true))
					return false;
			}
			return true;
		}

		/// <summary>Invalidates every bar after the commands were restored.</summary>
		internal void n()
		{
			foreach (UICommandBar bar in commandBars)
				bar.RecalcBounds();
		}

		#endregion

		#region Appearance

		[DefaultValue(VisualStyle.Standard)]
		public VisualStyle VisualStyle
		{
			get { return visualStyle; }
			set
			{
				visualStyle = value;
				InvalidateBars();
			}
		}

		[DefaultValue(View.SmallIcons)]
		public View View
		{
			get { return view; }
			set
			{
				view = value;
				foreach (UICommandBar bar in commandBars)
					bar.RecalcBounds();
			}
		}

		[DefaultValue(true)]
		public bool UseThemes
		{
			get { return useThemes; }
			set { useThemes = value; }
		}

		[DefaultValue(DropDownAnimation.Default)]
		public DropDownAnimation MenuAnimation
		{
			get { return menuAnimation; }
			set { menuAnimation = value; }
		}

		[DefaultValue(true)]
		public bool ShowShadowUnderMenus
		{
			get { return showShadowUnderMenus; }
			set { showShadowUnderMenus = value; }
		}

		[DefaultValue(false)]
		public bool ShowToolTipOnMenus
		{
			get { return showToolTipOnMenus; }
			set { showToolTipOnMenus = value; }
		}

		[DefaultValue(true)]
		public bool AlwaysShowFullMenus
		{
			get { return alwaysShowFullMenus; }
			set { alwaysShowFullMenus = value; }
		}

		/// <summary>
		/// Specifies whether the font pickers hosted in menus draw each font name in its own font.
		/// </summary>
		[DefaultValue(true)]
		public bool UseFontInFontNames
		{
			get { return useFontInFontNames; }
			set { useFontInFontNames = value; }
		}

		[DefaultValue(null)]
		public ImageList ImageList
		{
			get { return imageList; }
			set
			{
				imageList = value;
				InvalidateBars();
			}
		}

		[DefaultValue(null)]
		public ImageList ImageListHot
		{
			get { return imageListHot; }
			set { imageListHot = value; }
		}

		[DefaultValue(null)]
		public ImageList LargeImageList
		{
			get { return largeImageList; }
			set
			{
				largeImageList = value;
				InvalidateBars();
			}
		}

		[DefaultValue(null)]
		public ImageList LargeImageListHot
		{
			get { return largeImageListHot; }
			set { largeImageListHot = value; }
		}

		public Size SmallImageSize
		{
			get { return smallImageSize; }
			set { smallImageSize = value; }
		}

		public Size LargeImageSize
		{
			get { return largeImageSize; }
			set { largeImageSize = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIPopupSettings PopupSettings
		{
			get
			{
				if (popupSettings == null)
					popupSettings = new UIPopupSettings(null, visualStyle, false);
				return popupSettings;
			}
		}

		private UIFormatStyle commandBarsFormatStyle;
		private UIStateStyles commandsStateStyles;

		/// <summary>The format style of the manager's command bars.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIFormatStyle CommandBarsFormatStyle
		{
			get
			{
				if (commandBarsFormatStyle == null)
					commandBarsFormatStyle = new UIFormatStyle();
				return commandBarsFormatStyle;
			}
		}

		/// <summary>The state styles of the manager's commands.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIStateStyles CommandsStateStyles
		{
			get
			{
				if (commandsStateStyles == null)
					commandsStateStyles = new UIStateStyles();
				return commandsStateStyles;
			}
		}

		/// <summary>
		/// Gets the popup settings of the manager for a visual style, filled with that style's colours.
		/// </summary>
		internal UIPopupSettings GetPopupSettings(VisualStyle style)
		{
			UIPopupSettings settings = new UIPopupSettings(null, style, true);
			ColorScheme cs = new ColorScheme();
			cs.SetStyle(style);
			settings.StateStyles.FormatStyle.BackColor = cs.MenuCheckBackgroundLight;
			settings.StateStyles.FormatStyle.ForeColor = SystemColors.MenuText;
			settings.ImageAreaFormatStyle.BackColor = cs.MenuImageBackground;
			settings.ImageAreaFormatStyle.BackColorGradient = cs.MenuImageBackgroundGradient;
			settings.InfrequentItemsFormatStyle.BackColor = cs.MenuInfrequentBackground;
			settings.InfrequentItemsFormatStyle.BackColorGradient = cs.MenuInfrequentBackgroundGradient;
			UIStateStyles states = new UIStateStyles();
			states.HotFormatStyle.BackColor = cs.MenuHotBackground;
			states.PressedFormatStyle.BackColor = cs.MenuCheckBackgroundDark;
			states.SelectedFormatStyle.BackColor = cs.MenuSelectedBackground;
			if (style == VisualStyle.Standard)
				states.HotFormatStyle.ForeColor = SystemColors.HighlightText;
			return settings.a(PopupSettings, states);
		}

		private void InvalidateBars()
		{
			foreach (UICommandBar bar in commandBars)
				bar.Invalidate();
		}

		#endregion

		#region Context menus of controls

		/// <summary>
		/// The controls of the form get a ContextMenu property from the manager (bars and rebars excepted).
		/// </summary>
		bool IExtenderProvider.CanExtend(object extendee)
		{
			return extendee is Control && !(extendee is UICommandBar) && !(extendee is UIRebar) && !(extendee is Form);
		}

		/// <summary>
		/// Gets the context menu assigned to a control with SetContextMenu.
		/// </summary>
		[DefaultValue(null)]
		public UIContextMenu GetContextMenu(Component component)
		{
			return (UIContextMenu)contextMenuOfComponent[component];
		}

		/// <summary>
		/// Assigns a context menu to a control: it opens at the mouse when the control is right-clicked.
		/// </summary>
		public void SetContextMenu(Component component, UIContextMenu menu)
		{
			Control control = component as Control;
			if (contextMenuOfComponent[component] != null && control != null)
				control.MouseUp -= new MouseEventHandler(OnControlMouseUp);
			if (menu == null)
			{
				contextMenuOfComponent.Remove(component);
				return;
			}
			contextMenuOfComponent[component] = menu;
			if (menu.CommandManager == null)
				menu.CommandManager = this;
			if (control != null)
				control.MouseUp += new MouseEventHandler(OnControlMouseUp);
		}

		private void OnControlMouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right)
				return;
			UIContextMenu menu = GetContextMenu((Component)sender);
			if (menu == null)
				return;
			// The popup takes the mouse only once the control lets go of the capture the press gave it.
			((Control)sender).Capture = false;
			menu.Show((Control)sender, new Point(e.X, e.Y));
		}

		#endregion

		#region MDI

		private static UICommandManager FindManager(Form form)
		{
			lock (managers)
			{
				for (int i = managers.Count - 1; i >= 0; i--)
				{
					UICommandManager manager = (UICommandManager)((WeakReference)managers[i]).Target;
					if (manager == null)
						managers.RemoveAt(i);
					else if (manager.GetParentForm() == form)
						return manager;
				}
			}
			return null;
		}

		/// <summary>
		/// An MDI child was activated: the command bars of the previous child leave the parent's bars and those
		/// of the new child merge into them.
		/// </summary>
		private void OnMdiChildActivate(object sender, EventArgs e)
		{
			Form parent = (Form)sender;
			Form child = parent.ActiveMdiChild;
			UICommandManager childManager = child == null || child.IsDisposed || child.Disposing ? null : FindManager(child);
			if (childManager == mergedChild)
				return;
			foreach (UICommandBar bar in commandBars)
				bar.IsMdiContainer = true;
			if (mergedChild != null)
			{
				commandBars.UnmergeCommandBars(mergedChild, true);
				mergedChild = null;
			}
			if (childManager != null && childManager != this)
			{
				mergedChild = childManager;
				child.FormClosed += new FormClosedEventHandler(OnMergedChildClosed);
				commandBars.MergeCommandBars(childManager);
			}
		}

		private void OnMergedChildClosed(object sender, FormClosedEventArgs e)
		{
			((Form)sender).FormClosed -= new FormClosedEventHandler(OnMergedChildClosed);
			// The closed child's bars leave, and those of the child active now (no MdiChildActivate tells of it) come in.
			if (mergedChild != null && mergedChild.GetParentForm() == sender)
				OnMdiChildActivate(GetParentForm(), EventArgs.Empty);
		}

		#endregion

		#region Menu mode

		/// <summary>
		/// Starts menu mode on a bar (its menus follow the mouse and the keyboard), or ends it with null.
		/// </summary>
		internal void d(UICommandBar bar)
		{
			if (menuModeBar == bar)
				return;
			UICommandBar previous = menuModeBar;
			menuModeBar = bar;
			if (previous != null)
			{
				previous.a((UIContextMenuPopup)null);
				previous.e(false);
			}
			if (bar != null)
				bar.e(true);
			else
			{
				activeMenu = null;
				selectedMenuCommand = null;
			}
		}

		/// <summary>Ctrl+Tab in a menu: leaves the menu for the next bar of the form.</summary>
		internal void G()
		{
			UICommandBar bar = menuModeBar;
			d(null);
			if (bar == null || commandBars.Count < 2)
				return;
			int index = commandBars.IndexOf(bar);
			for (int i = 1; i < commandBars.Count; i++)
			{
				UICommandBar next = commandBars[(index + i) % commandBars.Count];
				if (next.Visible && next.Items.Count > 0)
				{
					d(next);
					next.g(0);
					return;
				}
			}
		}

		/// <summary>Notes the menu in which a command was selected last.</summary>
		internal void a(UIContextMenuPopup menu)
		{
			activeMenu = menu;
		}

		/// <summary>Notes the command selected in the open menu (null when none).</summary>
		internal void b(UICommand command)
		{
			selectedMenuCommand = command;
		}

		/// <summary>
		/// Ends a drag of commands: hides the drop mark shown at a point of the bars (Point.Empty hides it).
		/// </summary>
		internal void a(Point point, int position)
		{
			foreach (UICommandBar bar in commandBars)
				bar.Invalidate();
		}

		/// <summary>Gets a key for a new bar made from <paramref name="key"/> that no bar uses yet.</summary>
		internal string a(string key)
		{
			string result = key;
			int i = 1;
			while (commandBars.Contains(result))
			{
				i++;
				result = key + i.ToString();
			}
			return result;
		}

		#endregion

		#region Shortcuts

		private void OnContainerKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Handled)
				return;
			Shortcut shortcut = (Shortcut)e.KeyData;
			UICommand command = FindShortcut(commands, shortcut);
			if (command != null)
			{
				command.PerformOnClick();
				e.Handled = true;
			}
		}

		private static UICommand FindShortcut(UICommandCollection collection, Shortcut shortcut)
		{
			foreach (UICommand command in collection)
			{
				if (command.Shortcut == shortcut && command.IsEnabled && command.IsVisible)
					return command;
				if (command.Commands.Count > 0)
				{
					UICommand found = FindShortcut(command.Commands, shortcut);
					if (found != null)
						return found;
				}
			}
			return null;
		}

		#endregion

		#region Layouts

		/// <summary>
		/// Gets a layout holding the current arrangement of the command bars.
		/// </summary>
		public UICommandBarsLayout GetLayout()
		{
			UICommandBarsLayout layout = new UICommandBarsLayout();
			PropertyValue value = new PropertyValue(LayoutKey.CommandBarsLayout, this);
			layout.LayoutString = new JanusLayoutWriter(value, false).ToString();
			return layout;
		}

		/// <summary>
		/// Gets or sets the layout the command bars are arranged after; setting it loads the layout.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		public UICommandBarsLayout CurrentLayout
		{
			get { return currentLayout; }
			set
			{
				if (currentLayout != null)
					currentLayout.UICommandManager = null;
				currentLayout = value;
				if (currentLayout != null)
				{
					currentLayout.UICommandManager = this;
					LoadLayout(currentLayout.MergedLayout.LayoutString);
				}
			}
		}

		private void LoadLayout(string layoutString)
		{
			if (layoutString == null || layoutString.Length == 0)
				return;
			loadingLayout = true;
			restoringLayout = true;
			try
			{
				JanusLayoutReader reader = JanusLayoutReader.FromString(layoutString);
				PropertyValue value = reader[LayoutKey.CommandBarsLayout];
				if (value != null)
					value.DeserializeObject(this);
				// The bars are placed while the layout is restoring, so each keeps its saved place in its row.
				foreach (UICommandBar bar in commandBars)
					bar.MarkDockChanged = true;
				ArrangeCommandBars();
			}
			finally
			{
				restoringLayout = false;
				loadingLayout = false;
			}
		}

		string IJanusXmlLayoutsSupport.Identifier
		{
			get { return null; }
		}

		bool IJanusXmlLayoutsSupport.IsCollection
		{
			get { return false; }
		}

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			writer.AddValue("CommandBars", commandBars);
		}

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			// The bars are saved under their keys (UICommandBarCollection.Serialize), so each bar reads its own section.
			PropertyValue barsValue = reader["CommandBars"];
			if (barsValue == null)
				return;
			JanusLayoutReader barsReader = barsValue.GetLayoutReader();
			foreach (UICommandBar bar in commandBars)
			{
				PropertyValue barValue = barsReader[bar.Key];
				if (barValue != null)
					barValue.DeserializeObject(bar);
			}
		}

		#endregion

		#region ISupportInitialize

		void ISupportInitialize.BeginInit()
		{
			initializing = true;
		}

		void ISupportInitialize.EndInit()
		{
			initializing = false;
			ArrangeCommandBars();
		}

		#endregion

		#region ICommandCollectionOwner

		UICommandManager ICommandCollectionOwner.GetCommandManager()
		{
			return this;
		}

		bool ICommandCollectionOwner.IsInitializing
		{
			get { return initializing; }
		}

		ISite ICommandCollectionOwner.OwnerSite
		{
			get { return Site; }
		}

		ImageList ICommandCollectionOwner.GetImageList(bool smallIcons, UICommand cmd)
		{
			return smallIcons ? imageList : largeImageList;
		}

		void ICommandCollectionOwner.OnInvalidateCommand()
		{
			foreach (UICommandBar bar in commandBars)
				bar.RecalcBounds();
		}

		void ICommandCollectionOwner.OnCommandAdded(CommandCollectionChangedEventArgs e)
		{
		}

		void ICommandCollectionOwner.OnCommandRemoved(CommandCollectionChangedEventArgs e)
		{
		}

		void ICommandCollectionOwner.OnCommandClicked(CommandEventArgs e)
		{
			OnCommandClick(e);
		}

		void ICommandCollectionOwner.OnCommandHover(CommandEventArgs e)
		{
			Raise(CommandMouseHoverEvent, e);
		}

		void ICommandCollectionOwner.OnCommandMouseLeave(CommandEventArgs e)
		{
			Raise(CommandMouseLeaveEvent, e);
		}

		void ICommandCollectionOwner.OnCommandPopUp(CommandEventArgs e)
		{
			Raise(CommandPopupEvent, e);
		}

		void ICommandCollectionOwner.OnCommandCloseUp(CommandEventArgs e)
		{
			Raise(CommandCloseUpEvent, e);
		}

		void ICommandCollectionOwner.OnCommandExpanded(CommandEventArgs e)
		{
		}

		void ICommandCollectionOwner.OnCommandCollapsed(CommandEventArgs e)
		{
		}

		void ICommandCollectionOwner.OnCommandControlValueChanged(CommandEventArgs e)
		{
			Raise(CommandControlValueChangedEvent, e);
		}

		#endregion

		#region ICommandBarOwner

		UICommandManager ICommandBarOwner.GetCommandManagerOwner()
		{
			return this;
		}

		bool ICommandBarOwner.IsInitializing
		{
			get { return initializing; }
		}

		void ICommandBarOwner.OnBarAdded(UICommandBar commandBar)
		{
			commandBar.CreationOrder = commandBars.IndexOf(commandBar);
			if (!initializing && containerControl != null)
			{
				PlaceBar(commandBar);
				if (commandBar.DockPanel != null)
					commandBar.DockPanel.RecalculateLayout();
			}
		}

		void ICommandBarOwner.OnBarRemoved(UICommandBar commandBar)
		{
			commandBar.SetFloating(false);
			if (commandBar.GetSubRow() != null)
				commandBar.GetSubRow().BarsCollection.Remove(commandBar);
			if (commandBar.Parent != null)
				commandBar.Parent.Controls.Remove(commandBar);
			commandBar.ParentBand = null;
		}

		void ICommandBarOwner.Invalidate()
		{
			InvalidateBars();
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when a command of the manager is clicked in a bar, a menu or through its shortcut.
		/// </summary>
		public event CommandEventHandler CommandClick
		{
			add { Events.AddHandler(CommandClickEvent, value); }
			remove { Events.RemoveHandler(CommandClickEvent, value); }
		}

		public event CommandEventHandler CommandMouseHover
		{
			add { Events.AddHandler(CommandMouseHoverEvent, value); }
			remove { Events.RemoveHandler(CommandMouseHoverEvent, value); }
		}

		public event CommandEventHandler CommandMouseLeave
		{
			add { Events.AddHandler(CommandMouseLeaveEvent, value); }
			remove { Events.RemoveHandler(CommandMouseLeaveEvent, value); }
		}

		public event CommandEventHandler CommandControlValueChanged
		{
			add { Events.AddHandler(CommandControlValueChangedEvent, value); }
			remove { Events.RemoveHandler(CommandControlValueChangedEvent, value); }
		}

		public event CommandEventHandler CommandPopup
		{
			add { Events.AddHandler(CommandPopupEvent, value); }
			remove { Events.RemoveHandler(CommandPopupEvent, value); }
		}

		public event CommandEventHandler CommandCloseUp
		{
			add { Events.AddHandler(CommandCloseUpEvent, value); }
			remove { Events.RemoveHandler(CommandCloseUpEvent, value); }
		}

		protected virtual void OnCommandClick(CommandEventArgs e)
		{
			Raise(CommandClickEvent, e);
		}

		private void Raise(object key, CommandEventArgs e)
		{
			CommandEventHandler eh = (CommandEventHandler)Events[key];
			if (eh != null)
				eh(this, e);
		}

		#endregion

		#region IJanusControl

		Control IJanusControl.Control
		{
			get { return null; }
		}

		string IJanusControl.DataMember
		{
			get { return string.Empty; }
		}

		object IJanusControl.DataSource
		{
			get { return null; }
		}

		object IJanusControl.CreateObject(Type type)
		{
			if (type == typeof(IJanusControl))
				return new UICommandManager();
			throw new NotSupportedException();
		}

		bool IJanusControl.CanHaveRootFieldOwner
		{
			get { return false; }
		}

		IJanusFieldOwner IJanusControl.RootFieldOwner
		{
			get { return null; }
			set { throw new NotSupportedException(); }
		}

		int IJanusControl.FieldOwnersCount
		{
			get { return 0; }
		}

		IJanusFieldOwner IJanusControl.GetFieldOwner(int index)
		{
			return null;
		}

		IList IJanusControl.FormatStyles
		{
			get { return new ArrayList(); }
		}

		IJanusLayout IJanusControl.GetLayout()
		{
			return GetLayout();
		}

		string IJanusControl.GetVersionString()
		{
			return GetType().Assembly.GetName().Version.ToString();
		}

		ImageList IJanusControl.ImageList
		{
			get { return imageList; }
		}

		ImageList IJanusControl.LargeImageList
		{
			get { return largeImageList; }
		}

		IList IJanusControl.Layouts
		{
			get { return layouts; }
		}

		void IJanusControl.LoadItems(Stream stream)
		{
			throw new NotSupportedException();
		}

		void IJanusControl.SaveItems(Stream stream)
		{
			throw new NotSupportedException();
		}

		void IJanusControl.LoadItems(Stream stream, bool overWriteFields)
		{
			throw new NotSupportedException();
		}

		void IJanusControl.LoadJanusLayout(IJanusLayout layout)
		{
			if (!(layout is UICommandBarsLayout))
				throw new InvalidOperationException();
			CurrentLayout = (UICommandBarsLayout)layout;
		}

		void IJanusControl.LoadLayout(Stream stream)
		{
			CurrentLayout = UICommandBarsLayout.FromStream(stream);
		}

		void IJanusControl.SaveLayout(Stream stream)
		{
			GetLayout().Save(stream);
		}

		IJanusWatermarkImage IJanusControl.WatermarkImage
		{
			get { return null; }
		}

		bool IJanusControl.Supports(ControlSupportedFeature feature)
		{
			switch (feature)
			{
				case ControlSupportedFeature.Layouts:
				case ControlSupportedFeature.LayoutPersistence:
				case ControlSupportedFeature.ImageList:
				case ControlSupportedFeature.LargeImageList:
					return true;
				default:
					return false;
			}
		}

		IJanusLayout IJanusControl.CreateLayoutFromStream(Stream stream)
		{
			return UICommandBarsLayout.FromStream(stream);
		}

		IJanusLayout IJanusControl.CreateLayoutFromXMLReader(XmlReader xmlReader)
		{
			return UICommandBarsLayout.FromXMLReader(xmlReader);
		}

		IJanusLayout IJanusControl.CreateLayoutFromXMLString(string xmlString)
		{
			return UICommandBarsLayout.FromXMLString(xmlString);
		}

		Type IJanusControl.PredefinedFormatStyles
		{
			get { return null; }
		}

		#endregion
	}
}
