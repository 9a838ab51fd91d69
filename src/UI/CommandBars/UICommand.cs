using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.UI.CommandBars
{
	/// <summary>
	/// Represents a command shown as a button in a command bar or as an item in a menu. A command placed in a bar or
	/// menu refers to the command of the same key in its UICommandManager (its BaseCommand), whose text, image and
	/// state it shows unless it sets its own.
	/// </summary>
	[DefaultEvent("Click")]
	[DefaultProperty("Key")]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class UICommand : Component, ICommandCollectionOwner, IJanusXmlLayoutsSupport
	{
		private string key = "";
		private string name = "";
		private string text = null;
		private string toolTipText = null;
		private string categoryName = "";
		private object tag;
		private CommandType commandType = CommandType.Command;
		private UICommandCollection commands;
		private UICommand baseCommand;
		private Control control;
		private object controlValue;
		private Image image;
		private Icon icon;
		private Cursor cursor;
		private UIStateStyles stateStyles;
		private UIPopupSettings popupSettings;
		private int imageIndex = -1;
		private InheritableBoolean isChecked = InheritableBoolean.Default;
		private InheritableBoolean enabled = InheritableBoolean.Default;
		internal InheritableBoolean visible = InheritableBoolean.Default;
		private Shortcut shortcut = Shortcut.None;
		internal CommandMergeType mergeType = CommandMergeType.Default;
		private int mergeOrder = -1;
		private int position = -1;
		private int visibleIndex = -1;
		private int collectionIndex = -1;
		private int rank = -1;
		private bool isDefault;
		private bool superTip;
		private bool mergedIn;
		private bool hiddenByMerge;
		private Guid mergeId = Guid.Empty;
		private UICommand replacedCommand;
		internal bool dzd;
		internal UICommandManager commandManager;

		private static readonly object ClickEvent = new object();
		private static readonly object ControlValueChangedEvent = new object();
		private static readonly object MouseHoverEvent = new object();
		private static readonly object MouseLeaveEvent = new object();
		private static readonly object PopupEvent = new object();
		private static readonly object CloseUpEvent = new object();
		private static readonly object InvalidatedEvent = new object();
		private static readonly object ChildAddedEvent = new object();
		private static readonly object ChildRemovedEvent = new object();
		private static readonly object ChildClickEvent = new object();
		private static readonly object ChildHoverEvent = new object();
		private static readonly object ChildMouseLeaveEvent = new object();
		private static readonly object ChildControlValueChangedEvent = new object();
		private static readonly object ChildCloseUpEvent = new object();
		private static readonly object ChildPopupEvent = new object();
		private static readonly object RemoveRequestEvent = new object();
		private static readonly object ExpandedEvent = new object();
		private static readonly object CollapsedEvent = new object();
		private static readonly object ChildExpandedEvent = new object();
		private static readonly object ChildCollapsedEvent = new object();

		public UICommand()
		{
			commands = new UICommandCollection(this);
		}

		public UICommand(string key) : this()
		{
			this.key = key;
		}

		public UICommand(string key, string text) : this(key)
		{
			this.text = text;
		}

		/// <summary>
		/// Creates a command placed in a bar or menu that refers to <paramref name="baseCommand"/>.
		/// </summary>
		public UICommand(UICommand baseCommand) : this()
		{
			key = baseCommand.Key;
			a(baseCommand);
		}

		#region Properties

		[DefaultValue("")]
		public string Key
		{
			get { return key; }
			set
			{
				if (value == null)
					value = "";
				if (key != value)
				{
					if (commandManager != null && !commandManager.b(this, value))
						throw new ArgumentException(string.Format("A command with the key {0} already exists.", value));
					key = value;
				}
			}
		}

		[Browsable(false)]
		[DefaultValue("")]
		public string Name
		{
			get { return name; }
			set { name = value == null ? "" : value; }
		}

		[Localizable(true)]
		public string Text
		{
			get
			{
				if (text == null && baseCommand != null)
					return baseCommand.Text;
				return text == null ? "" : text;
			}
			set
			{
				text = value;
				a();
			}
		}

		[Localizable(true)]
		public string ToolTipText
		{
			get
			{
				if (toolTipText == null && baseCommand != null)
					return baseCommand.ToolTipText;
				return toolTipText == null ? "" : toolTipText;
			}
			set { toolTipText = value; }
		}

		[DefaultValue("")]
		public string CategoryName
		{
			get { return categoryName; }
			set { categoryName = value == null ? "" : value; }
		}

		[DefaultValue(null)]
		public object Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		[DefaultValue(CommandType.Command)]
		public CommandType CommandType
		{
			get
			{
				if (baseCommand != null && commandType == CommandType.Command)
					return baseCommand.CommandType;
				return commandType;
			}
			set
			{
				commandType = value;
				a();
			}
		}

		/// <summary>
		/// The subcommands shown in the drop-down menu of the command.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UICommandCollection Commands
		{
			get { return commands; }
		}

		[Browsable(false)]
		public UICommand BaseCommand
		{
			get { return baseCommand; }
		}

		[Browsable(false)]
		public UICommandManager CommandManager
		{
			get
			{
				if (commandManager != null)
					return commandManager;
				if (baseCommand != null)
					return baseCommand.CommandManager;
				return null;
			}
		}

		[DefaultValue(null), Editor(typeof(Janus.Windows.UI.Design.ControlEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Control Control
		{
			get
			{
				if (control == null && baseCommand != null)
					return baseCommand.Control;
				return control;
			}
			set
			{
				control = value;
				a();
			}
		}

		[DefaultValue(null)]
		public object ControlValue
		{
			get { return controlValue; }
			set
			{
				if (!object.Equals(controlValue, value))
				{
					controlValue = value;
					OnControlValueChanged(new CommandEventArgs(this));
				}
			}
		}

		[DefaultValue(null)]
		public Image Image
		{
			get
			{
				if (image == null && baseCommand != null)
					return baseCommand.Image;
				return image;
			}
			set
			{
				image = value;
				a();
			}
		}

		[DefaultValue(null)]
		public Icon Icon
		{
			get
			{
				if (icon == null && baseCommand != null)
					return baseCommand.Icon;
				return icon;
			}
			set
			{
				icon = value;
				a();
			}
		}

		/// <summary>
		/// The cursor shown while the mouse is over the command in a menu.
		/// </summary>
		[DefaultValue(null)]
		public Cursor Cursor
		{
			get
			{
				if (cursor == null && baseCommand != null)
					return baseCommand.Cursor;
				return cursor;
			}
			set { cursor = value; }
		}

		[DefaultValue(-1)]
		public int ImageIndex
		{
			get
			{
				if (imageIndex == -1 && baseCommand != null)
					return baseCommand.ImageIndex;
				return imageIndex;
			}
			set
			{
				imageIndex = value;
				a();
			}
		}

		[DefaultValue(InheritableBoolean.Default)]
		public InheritableBoolean Checked
		{
			get { return isChecked; }
			set
			{
				if (isChecked != value)
				{
					isChecked = value;
					a();
				}
			}
		}

		[Browsable(false)]
		public bool IsChecked
		{
			get
			{
				if (isChecked == InheritableBoolean.Default)
					return baseCommand != null && baseCommand.IsChecked;
				return isChecked == InheritableBoolean.True;
			}
		}

		[DefaultValue(InheritableBoolean.Default)]
		public InheritableBoolean Enabled
		{
			get { return enabled; }
			set
			{
				if (enabled != value)
				{
					enabled = value;
					a();
				}
			}
		}

		[Browsable(false)]
		public bool IsEnabled
		{
			get
			{
				if (enabled == InheritableBoolean.Default)
					return baseCommand == null || baseCommand.IsEnabled;
				return enabled == InheritableBoolean.True;
			}
			set { Enabled = value ? InheritableBoolean.True : InheritableBoolean.False; }
		}

		[DefaultValue(InheritableBoolean.Default)]
		public InheritableBoolean Visible
		{
			get { return visible; }
			set
			{
				if (visible != value)
				{
					visible = value;
					a();
				}
			}
		}

		[Browsable(false)]
		public bool IsVisible
		{
			get
			{
				if (hiddenByMerge)
					return false;
				if (visible == InheritableBoolean.Default)
					return baseCommand == null || baseCommand.IsVisible;
				return visible == InheritableBoolean.True;
			}
		}

		[DefaultValue(false)]
		public bool IsDefault
		{
			get { return isDefault; }
			set
			{
				isDefault = value;
				a();
			}
		}

		/// <summary>
		/// Gets whether the command shows a drop-down menu of subcommands.
		/// </summary>
		[Browsable(false)]
		public bool IsParent
		{
			get
			{
				if (commands.Count > 0)
					return true;
				if (baseCommand != null)
					return baseCommand.IsParent;
				return commandType == CommandType.MdiList;
			}
		}

		[DefaultValue(Shortcut.None)]
		public Shortcut Shortcut
		{
			get
			{
				if (shortcut == Shortcut.None && baseCommand != null)
					return baseCommand.Shortcut;
				return shortcut;
			}
			set { shortcut = value; }
		}

		/// <summary>
		/// Gets the mnemonic character of the text (the one after an ampersand), or a zero character.
		/// </summary>
		[Browsable(false)]
		public char Mnemonic
		{
			get
			{
				string t = Text;
				int i = t.IndexOf('&');
				while (i >= 0 && i < t.Length - 1)
				{
					if (t[i + 1] != '&')
						return char.ToUpper(t[i + 1]);
					i = t.IndexOf('&', i + 2);
				}
				return '\0';
			}
		}

		[DefaultValue(false)]
		public bool SuperTip
		{
			get { return superTip; }
			set { superTip = value; }
		}

		[DefaultValue(CommandMergeType.Default)]
		public CommandMergeType MergeType
		{
			get { return mergeType; }
			set { mergeType = value; }
		}

		[DefaultValue(-1)]
		public int MergeOrder
		{
			get { return mergeOrder; }
			set { mergeOrder = value; }
		}

		[DefaultValue(-1)]
		public int Position
		{
			get { return position; }
			set { position = value; }
		}

		[Browsable(false)]
		public int VisibleIndex
		{
			get { return visibleIndex; }
		}

		/// <summary>
		/// Gets whether the command is only reached through its shortcut and shows in no bar.
		/// </summary>
		public bool IsHotKeyOnly()
		{
			return false;
		}

		#endregion

		#region Internal state

		/// <summary>Sets the command this one refers to.</summary>
		internal void a(UICommand command)
		{
			baseCommand = command;
			if (command != null && key.Length == 0)
				key = command.Key;
			// A command placed in a bar or menu shows the subcommands of the command it refers to.
			if (command != null && commands.Count == 0)
			{
				foreach (UICommand child in command.Commands)
					commands.Add(new UICommand(child.BaseCommand != null ? child.BaseCommand : child));
			}
			a();
		}

		/// <summary>Reads the layout behaviour of a command loaded from a layout.</summary>
		internal void a(PropertyValue value, UICommandManager manager)
		{
			if (manager == null || baseCommand != null)
				return;
			if (CommandType == CommandType.Separator)
				a(manager.s());
			else if (key.Length > 0)
			{
				UICommand command = manager.Commands.FindByKey(key);
				if (command != null && command != this)
					a(command);
			}
		}

		/// <summary>Sets the rank of the command.</summary>
		internal void a(int value)
		{
			rank = value;
		}

		/// <summary>Gets the rank of the command.</summary>
		internal int g()
		{
			return rank;
		}

		/// <summary>Sets the index of the command in its collection.</summary>
		internal void b(int value)
		{
			collectionIndex = value;
		}

		/// <summary>Gets the index the command had in its collection.</summary>
		internal int h()
		{
			return collectionIndex;
		}

		/// <summary>Sets the visible index of the command.</summary>
		internal void c(int value)
		{
			visibleIndex = value;
		}

		/// <summary>Marks the command as merged in from an MDI child.</summary>
		internal void c(bool value)
		{
			mergedIn = value;
		}

		/// <summary>Marks the command as merged in from the MDI child with the given manager id.</summary>
		internal void a(Guid id, bool value)
		{
			mergedIn = value;
			mergeId = value ? id : Guid.Empty;
		}

		/// <summary>Gets whether the command was merged in from an MDI child.</summary>
		internal bool k()
		{
			return mergedIn;
		}

		/// <summary>Hides or shows the command while another one replaces it in a merge.</summary>
		internal void d(bool value)
		{
			hiddenByMerge = value;
			a();
		}

		/// <summary>Gets the command this one replaced in a merge.</summary>
		internal UICommand i()
		{
			return replacedCommand;
		}

		/// <summary>Sets the command this one replaced in a merge.</summary>
		internal void b(UICommand command)
		{
			replacedCommand = command;
		}

		/// <summary>Gets whether the command is a separator.</summary>
		internal bool R()
		{
			return CommandType == CommandType.Separator;
		}

		/// <summary>Gets the text without its mnemonic ampersands.</summary>
		internal string N()
		{
			return Text.Replace("&&", "\u0001").Replace("&", "").Replace("\u0001", "&");
		}

		/// <summary>
		/// Gets whether the command is one of the manager's own built-in commands (such as its separator).
		/// </summary>
		public bool IsSpecialCommand()
		{
			UICommandManager manager = CommandManager;
			return manager != null && (this == manager.s() || baseCommand == manager.s());
		}

		#endregion

		/// <summary>Gets the icon drawn for the command.</summary>
		internal Icon p()
		{
			return Icon;
		}

		/// <summary>Gets the image drawn for the command.</summary>
		internal Image q()
		{
			return Image;
		}

		/// <summary>Gets the index of the command's image in the small image list.</summary>
		internal int t()
		{
			return ImageIndex;
		}

		/// <summary>Gets the index of the command's image in the large image list.</summary>
		internal int x()
		{
			return ImageIndex;
		}

		/// <summary>Gets the colour of the image that a colour picker command replaces with its value.</summary>
		internal Color m()
		{
			return Color.Empty;
		}

		/// <summary>Gets the format styles of the command in each state.</summary>
		internal UIStateStyles O()
		{
			if (stateStyles == null)
				stateStyles = new UIStateStyles();
			return stateStyles;
		}

		/// <summary>Gets the popup settings of the command's drop-down menu.</summary>
		internal UIPopupSettings P()
		{
			if (popupSettings == null)
				popupSettings = new UIPopupSettings();
			return popupSettings;
		}

		/// <summary>Gets whether the command is an infrequent item of its menu.</summary>
		internal bool V()
		{
			return false;
		}

		/// <summary>Gets whether the command shows (and answers its mnemonic) in a menu.</summary>
		internal bool S()
		{
			return IsVisible;
		}

		/// <summary>Gets whether the command's hosted control takes the focus in a menu.</summary>
		internal bool D()
		{
			return Control != null && CommandType != CommandType.ControlPopup && CommandType != CommandType.ColorPickerCommand;
		}

		/// <summary>Gets whether the command can be selected and clicked in a menu.</summary>
		internal bool d()
		{
			return !R() && IsVisible;
		}

		/// <summary>The mouse entered the command in a menu.</summary>
		internal void ad()
		{
			OnMouseHover();
		}

		/// <summary>The mouse left the command in a menu.</summary>
		internal void ae()
		{
			OnMouseLeave();
		}

		/// <summary>The drop-down menu of the command closed.</summary>
		internal void Y()
		{
			OnCloseUp();
		}

		#region Actions

		/// <summary>
		/// Clicks the command: raises its Click event and the Click event of the command it refers to.
		/// </summary>
		public void PerformOnClick()
		{
			if (!IsEnabled)
				return;
			OnClick(new CommandEventArgs(this));
			if (baseCommand != null)
				baseCommand.PerformOnClick();
		}

		/// <summary>
		/// Hands a click on the command to its hosted control; returns true when the control took it.
		/// </summary>
		internal bool OnControlClick()
		{
			Control c = Control;
			if (c == null || !c.Visible)
				return false;
			c.Focus();
			return c.Focused;
		}

		/// <summary>
		/// Returns a copy of the command referring to the same command.
		/// </summary>
		public UICommand Clone()
		{
			UICommand clone = new UICommand();
			clone.key = key;
			clone.name = name;
			clone.text = text;
			clone.toolTipText = toolTipText;
			clone.categoryName = categoryName;
			clone.tag = tag;
			clone.commandType = commandType;
			clone.control = control;
			clone.image = image;
			clone.imageIndex = imageIndex;
			clone.isChecked = isChecked;
			clone.enabled = enabled;
			clone.visible = visible;
			clone.shortcut = shortcut;
			clone.mergeType = mergeType;
			clone.mergeOrder = mergeOrder;
			clone.position = position;
			clone.isDefault = isDefault;
			clone.baseCommand = baseCommand;
			foreach (UICommand command in commands)
				clone.commands.AddToInnerList(command.Clone());
			return clone;
		}

		/// <summary>
		/// Releases the commands and handlers a menu or bar holds on this command.
		/// </summary>
		internal void ReleaseResources()
		{
			commands.DetachAndClear();
			baseCommand = null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				CommandEventHandler eh = (CommandEventHandler)Events[RemoveRequestEvent];
				if (eh != null)
					eh(this, new CommandEventArgs(this));
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Events

		public event CommandEventHandler Click
		{
			add { Events.AddHandler(ClickEvent, value); }
			remove { Events.RemoveHandler(ClickEvent, value); }
		}

		public event CommandEventHandler ControlValueChanged
		{
			add { Events.AddHandler(ControlValueChangedEvent, value); }
			remove { Events.RemoveHandler(ControlValueChangedEvent, value); }
		}

		public event CommandEventHandler MouseHover
		{
			add { Events.AddHandler(MouseHoverEvent, value); }
			remove { Events.RemoveHandler(MouseHoverEvent, value); }
		}

		public event CommandEventHandler MouseLeave
		{
			add { Events.AddHandler(MouseLeaveEvent, value); }
			remove { Events.RemoveHandler(MouseLeaveEvent, value); }
		}

		public event CommandEventHandler Popup
		{
			add { Events.AddHandler(PopupEvent, value); }
			remove { Events.RemoveHandler(PopupEvent, value); }
		}

		public event CommandEventHandler CloseUp
		{
			add { Events.AddHandler(CloseUpEvent, value); }
			remove { Events.RemoveHandler(CloseUpEvent, value); }
		}

		private void Raise(object key, CommandEventArgs e)
		{
			CommandEventHandler eh = (CommandEventHandler)Events[key];
			if (eh != null)
				eh(this, e);
		}

		protected virtual void OnClick(CommandEventArgs e)
		{
			Raise(ClickEvent, e);
		}

		protected virtual void OnControlValueChanged(CommandEventArgs e)
		{
			Raise(ControlValueChangedEvent, e);
		}

		// The events of a command placed in a bar or menu are also raised by the command it refers to.
		internal void OnMouseHover()
		{
			Raise(MouseHoverEvent, new CommandEventArgs(this));
			if (baseCommand != null)
				baseCommand.OnMouseHover();
		}

		internal void OnMouseLeave()
		{
			Raise(MouseLeaveEvent, new CommandEventArgs(this));
			if (baseCommand != null)
				baseCommand.OnMouseLeave();
		}

		internal void OnPopup()
		{
			Raise(PopupEvent, new CommandEventArgs(this));
			Raise(ExpandedEvent, new CommandEventArgs(this));
			if (baseCommand != null)
				baseCommand.OnPopup();
		}

		internal void OnCloseUp()
		{
			Raise(CloseUpEvent, new CommandEventArgs(this));
			Raise(CollapsedEvent, new CommandEventArgs(this));
			if (baseCommand != null)
				baseCommand.OnCloseUp();
		}

		/// <summary>Binds the command to the manager whose collection holds it, as the collection does on insert.</summary>
		internal void a(ICommandCollectionOwner owner)
		{
			if (owner is UICommandManager)
				commandManager = (UICommandManager)owner;
		}

		/// <summary>Whether the designer may change the command's commands: not when it is inherited read-only.</summary>
		internal bool AllowChangeCollectionByUser()
		{
			if (Container == null)
				return true;
			System.ComponentModel.Design.IInheritanceService inheritance = (System.ComponentModel.Design.IInheritanceService)GetService(typeof(System.ComponentModel.Design.IInheritanceService));
			if (inheritance != null)
				return inheritance.GetInheritanceAttribute(this) != InheritanceAttribute.InheritedReadOnly;
			return false;
		}

		/// <summary>Raises the invalidated event: the command must be drawn again.</summary>
		internal void a()
		{
			EventHandler eh = (EventHandler)Events[InvalidatedEvent];
			if (eh != null)
				eh(this, EventArgs.Empty);
		}

		// Internal events a collection hooks: invalidated, child added/removed, and the events of the subcommands.
		internal void a(EventHandler handler) { Events.AddHandler(InvalidatedEvent, handler); }
		internal void b(EventHandler handler) { Events.RemoveHandler(InvalidatedEvent, handler); }
		internal void c(CommandCollectionChangedEventHandler handler) { Events.AddHandler(ChildAddedEvent, handler); }
		internal void d(CommandCollectionChangedEventHandler handler) { Events.RemoveHandler(ChildAddedEvent, handler); }
		internal void a(CommandCollectionChangedEventHandler handler) { Events.AddHandler(ChildRemovedEvent, handler); }
		internal void b(CommandCollectionChangedEventHandler handler) { Events.RemoveHandler(ChildRemovedEvent, handler); }
		internal void a(CommandEventHandler handler) { Events.AddHandler(ChildHoverEvent, handler); }
		internal void b(CommandEventHandler handler) { Events.RemoveHandler(ChildHoverEvent, handler); }
		internal void c(CommandEventHandler handler) { Events.AddHandler(ChildMouseLeaveEvent, handler); }
		internal void d(CommandEventHandler handler) { Events.RemoveHandler(ChildMouseLeaveEvent, handler); }
		internal void e(CommandEventHandler handler) { Events.AddHandler(ChildControlValueChangedEvent, handler); }
		internal void f(CommandEventHandler handler) { Events.RemoveHandler(ChildControlValueChangedEvent, handler); }
		internal void g(CommandEventHandler handler) { Events.AddHandler(ChildClickEvent, handler); }
		internal void h(CommandEventHandler handler) { Events.RemoveHandler(ChildClickEvent, handler); }
		internal void i(CommandEventHandler handler) { Events.AddHandler(ExpandedEvent, handler); }
		internal void j(CommandEventHandler handler) { Events.RemoveHandler(ExpandedEvent, handler); }
		internal void k(CommandEventHandler handler) { Events.AddHandler(CollapsedEvent, handler); }
		internal void l(CommandEventHandler handler) { Events.RemoveHandler(CollapsedEvent, handler); }
		internal void m(CommandEventHandler handler) { Events.AddHandler(ChildCloseUpEvent, handler); }
		internal void n(CommandEventHandler handler) { Events.RemoveHandler(ChildCloseUpEvent, handler); }
		internal void o(CommandEventHandler handler) { Events.AddHandler(ChildPopupEvent, handler); }
		internal void p(CommandEventHandler handler) { Events.RemoveHandler(ChildPopupEvent, handler); }
		internal void q(CommandEventHandler handler) { Events.AddHandler(RemoveRequestEvent, handler); }
		internal void r(CommandEventHandler handler) { Events.RemoveHandler(RemoveRequestEvent, handler); }
		internal void s(CommandEventHandler handler) { Events.AddHandler(ChildExpandedEvent, handler); }
		internal void t(CommandEventHandler handler) { Events.RemoveHandler(ChildExpandedEvent, handler); }
		internal void u(CommandEventHandler handler) { Events.AddHandler(ChildCollapsedEvent, handler); }
		internal void v(CommandEventHandler handler) { Events.RemoveHandler(ChildCollapsedEvent, handler); }

		#endregion

		#region ICommandCollectionOwner

		UICommandManager ICommandCollectionOwner.GetCommandManager()
		{
			return CommandManager;
		}

		bool ICommandCollectionOwner.IsInitializing
		{
			get { return CommandManager == null || CommandManager.IsInitializing; }
		}

		ISite ICommandCollectionOwner.OwnerSite
		{
			get
			{
				if (Site != null)
					return Site;
				return CommandManager == null ? null : CommandManager.Site;
			}
		}

		ImageList ICommandCollectionOwner.GetImageList(bool smallIcons, UICommand cmd)
		{
			UICommandManager manager = CommandManager;
			if (manager == null)
				return null;
			return smallIcons ? manager.ImageList : manager.LargeImageList;
		}

		void ICommandCollectionOwner.OnInvalidateCommand()
		{
			a();
		}

		void ICommandCollectionOwner.OnCommandAdded(CommandCollectionChangedEventArgs e)
		{
			CommandCollectionChangedEventHandler eh = (CommandCollectionChangedEventHandler)Events[ChildAddedEvent];
			if (eh != null)
				eh(this, e);
		}

		void ICommandCollectionOwner.OnCommandRemoved(CommandCollectionChangedEventArgs e)
		{
			CommandCollectionChangedEventHandler eh = (CommandCollectionChangedEventHandler)Events[ChildRemovedEvent];
			if (eh != null)
				eh(this, e);
		}

		void ICommandCollectionOwner.OnCommandClicked(CommandEventArgs e)
		{
			Raise(ChildClickEvent, e);
		}

		void ICommandCollectionOwner.OnCommandHover(CommandEventArgs e)
		{
			Raise(ChildHoverEvent, e);
		}

		void ICommandCollectionOwner.OnCommandMouseLeave(CommandEventArgs e)
		{
			Raise(ChildMouseLeaveEvent, e);
		}

		void ICommandCollectionOwner.OnCommandPopUp(CommandEventArgs e)
		{
			Raise(ChildPopupEvent, e);
		}

		void ICommandCollectionOwner.OnCommandCloseUp(CommandEventArgs e)
		{
			Raise(ChildCloseUpEvent, e);
		}

		void ICommandCollectionOwner.OnCommandExpanded(CommandEventArgs e)
		{
			Raise(ChildExpandedEvent, e);
		}

		void ICommandCollectionOwner.OnCommandCollapsed(CommandEventArgs e)
		{
			Raise(ChildCollapsedEvent, e);
		}

		void ICommandCollectionOwner.OnCommandControlValueChanged(CommandEventArgs e)
		{
			Raise(ChildControlValueChangedEvent, e);
		}

		#endregion

		#region IJanusXmlLayoutsSupport

		string IJanusXmlLayoutsSupport.Identifier
		{
			get { return key; }
		}

		bool IJanusXmlLayoutsSupport.IsCollection
		{
			get { return false; }
		}

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			key = (string)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u0011?#"), typeof(string), "");
			name = (string)JanusLayoutReader.GetPropertyValue(reader, bm.a("\u0014;7?"), typeof(string), "");
			text = (string)JanusLayoutReader.GetPropertyValue(reader, "Text", typeof(string), null);
			commandType = (CommandType)JanusLayoutReader.GetPropertyValue(reader, "CommandType", typeof(CommandType), CommandType.Command);
			isChecked = (InheritableBoolean)JanusLayoutReader.GetPropertyValue(reader, "Checked", typeof(InheritableBoolean), InheritableBoolean.Default);
			enabled = (InheritableBoolean)JanusLayoutReader.GetPropertyValue(reader, "Enabled", typeof(InheritableBoolean), InheritableBoolean.Default);
			visible = (InheritableBoolean)JanusLayoutReader.GetPropertyValue(reader, "Visible", typeof(InheritableBoolean), InheritableBoolean.Default);
			reader.DeserializeObject(bm.a("\u0019577;4>)"), commands);
		}

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			writer.AddValue(bm.a("\u0011?#"), key);
			if (name.Length > 0)
				writer.AddValue(bm.a("\u0014;7?"), name);
			if (text != null)
				writer.AddValue("Text", text);
			if (commandType != CommandType.Command)
				writer.AddValue("CommandType", commandType);
			if (isChecked != InheritableBoolean.Default)
				writer.AddValue("Checked", isChecked);
			if (enabled != InheritableBoolean.Default)
				writer.AddValue("Enabled", enabled);
			if (visible != InheritableBoolean.Default)
				writer.AddValue("Visible", visible);
			if (commands.Count > 0)
				writer.AddValue(bm.a("\u0019577;4>)"), commands);
		}

		#endregion
	}
}
