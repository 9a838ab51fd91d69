#pragma warning disable 1591

namespace Janus.Windows.UI.CommandBars
{
	using System;
	using System.Security.Permissions;
	using System.Drawing;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using Janus.Windows.Common;
	using Janus.Windows.Common.Layouts;
	using Janus.Windows.UI.Design;
    using Janus.Windows.UI.Internal;

	/// <summary>
	/// Represents a context menu that can be displayed anywhere.
	/// </summary>
	[DefaultProperty("VisualStyle")]
	[DefaultEvent("CommandClick")]
	[ToolboxItem(false)]
	[TypeConverterAttribute("Janus.Windows.UI.Design.ContextMenuConverter")]
	[Editor("Janus.Windows.UI.Design.ContextMenuEditor", typeof(UITypeEditor))]
	public class UIContextMenu : Component, ICommandCollectionOwner, IFormatStyleOwner, IContextMenuEditor, ISupportInitialize, IJanusXmlLayoutsSupport
	{
		#region Private members

		private Container container = null;
		private bool executing = false;
		private bool supressCommandClickEvent = false;
		private bool showFullMenus = false;
		private bool initializing = false;
		private System.Drawing.Size smallImageSize = Size.Empty;
		private System.Drawing.Size mediumImageSize = Size.Empty;
		internal Control sourceControl = null;
	    internal int currentItemIndex = -1;
		private string key = "";
		private UICommandCollection commands = null;
		private System.Windows.Forms.ImageList imageListSmall = null;
		private System.Windows.Forms.ImageList imageListLarge = null;
		[NonSerialized] internal UICommandManager commandManager = null;
		private UIPopupSettings popupSettings = null;
		private VisualStyle visualStyle = VisualStyle.Default;
		private View _view = View.Default;
		private InheritableBoolean useThemes = InheritableBoolean.Default;
		private DropDownAnimation _animation = DropDownAnimation.Default;
		private UIContextMenuPopup _mnuPopup = null;
		internal bool reuseMenu = false;
        internal int selectedItemIndex = -1;
		private InheritableBoolean showToolTips;
		private static readonly object CommandMouseHoverEvent = new object();  
		private static readonly object CommandMouseLeaveEvent = new object();
		private static readonly object CommandClickEvent = new object(); 
		private static readonly object ControlValueChangedEvent = new object();
		private static readonly object PopupEvent = new object(); 
		private static readonly object ClosedEvent = new object(); 
		private static readonly object CommandCloseUpEventEvent = new object();  
		private static readonly object CommandPopupEvent = new object(); 
		#endregion

		string IJanusXmlLayoutsSupport.Identifier
		{
			get { return key; }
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
			// Animation
			_animation = (DropDownAnimation)JanusLayoutReader.GetPropertyValue(reader, EncodedStrings.Decode("\u001B437;.354"), typeof(DropDownAnimation), DropDownAnimation.Default);
			
			
			PropertyValue commandsValue = reader[EncodedStrings.Decode("\u0019577;4>)")];
			UICommandCollection commands = new UICommandCollection((ICommandCollectionOwner)this);
			JanusLayoutReader commandsLayoutReader = null;
			if (commandsValue != null)
			{
				commandsLayoutReader = commandsValue.GetLayoutReader();
				if (commandsLayoutReader != null)
				{
					int i = 0;
					PropertyValue commandValue = commandsLayoutReader[EncodedStrings.Decode("\u0019577;4>") + i];
					while (commandValue != null)
					{
						PropertyValue commandPropertyValue = commandValue;
						JanusLayoutReader commandReader = commandPropertyValue.GetLayoutReader();
						string commandKey = (string)JanusLayoutReader.GetPropertyValue(commandReader, EncodedStrings.Decode("\u0011?#"), typeof(string), "");
						UICommand command = this.commands.FindByKey(commandKey);
						if (command == null)
							command = new UICommand(commandPropertyValue.Name);
						
						commandPropertyValue.DeserializeObject(command);
						
						if (commandManager != null)
							command.a(commandValue, commandManager);
						
						i++;
						commandValue = commandsLayoutReader[EncodedStrings.Decode("\u0019577;4>") + i];
						commands.AddWithoutRankUpdate(command);
					}
					this.commands.DetachAndReset();
					this.commands = commands;
					this.commands.LoadSavedCommands(commandsValue);
					this.commands.LoadHiddenCommands(commandsValue);
				}
            }
			else
			{
                this.commands.DetachAndReset();
                this.commands = commands;
			}
			
			Key = (string) JanusLayoutReader.GetPropertyValue(reader, EncodedStrings.Decode("\u0011?#"), typeof(string), "");
			
			
			popupSettings = (UIPopupSettings)JanusLayoutReader.GetPropertyValue(reader, EncodedStrings.Decode("\n5*/*\t?..34=)"), typeof(UIPopupSettings), null);
			if (popupSettings != null)
				popupSettings.owner = this;
			
			visualStyle = (VisualStyle)JanusLayoutReader.GetPropertyValue(reader, EncodedStrings.Decode("\u000C3)/;6\t.#6?"), typeof(VisualStyle), VisualStyle.Default);
			useThemes = (InheritableBoolean)JanusLayoutReader.GetPropertyValue(reader, EncodedStrings.Decode("\u000F)?\u000E2?7?)"), typeof(InheritableBoolean), InheritableBoolean.Default);
			_view = (View)JanusLayoutReader.GetPropertyValue(reader, EncodedStrings.Decode("\u000C3?-"), typeof(View), View.Default);
			showShadowUnderMenus = (Janus.Windows.UI.InheritableBoolean)JanusLayoutReader.GetPropertyValue(reader, EncodedStrings.Decode("\t25-\t2;>5-\u000F4>?(\u0017?4/)"), typeof(InheritableBoolean), InheritableBoolean.Default);
			showToolTips = (InheritableBoolean)JanusLayoutReader.GetPropertyValue(reader, EncodedStrings.Decode("\t25-\u000E556\u000E3*)"), typeof(InheritableBoolean), InheritableBoolean.Default);
			
			if (popupSettings != null)
				popupSettings.SetStyle(GetPopupVisualStyle());
		}
		
		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter info)
		{
			if (_animation != DropDownAnimation.Default)
				info.AddValue(EncodedStrings.Decode("\u001B437;.354"), _animation);
			
			if (commands != null && commands.Count > 0)
                info.AddValue(EncodedStrings.Decode("\u0019577;4>)"), commands);
			
			// Serialize Key
			if (key.Length > 0)
				info.AddValue(EncodedStrings.Decode("\u0011?#"), key);
			
			
			if (popupSettings != null && popupSettings.ShouldSerialize())
				info.AddValue(EncodedStrings.Decode("\n5*/*\t?..34=)"), popupSettings);
			
			if (showShadowUnderMenus != 0)
				info.AddValue(EncodedStrings.Decode("\t25-\t2;>5-\u000F4>?(\u0017?4/)"), showShadowUnderMenus);
			
			if (showToolTips != 0)
				info.AddValue(EncodedStrings.Decode("\t25-\u000E556\u000E3*)"), showToolTips);
			
			if (visualStyle != VisualStyle.Default)
				info.AddValue(EncodedStrings.Decode("\u000C3)/;6\t.#6?"), visualStyle);
			
			if (useThemes != InheritableBoolean.Default)
				info.AddValue(EncodedStrings.Decode("\u000F)?\u000E2?7?)"), useThemes);
			
			if (_view != View.Default)
				info.AddValue(EncodedStrings.Decode("\u000C3?-"), _view);
		}
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the UIContextMenu class.
		/// </summary>
		public UIContextMenu() : this(null, "")
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the UIContextMenu class.
		/// </summary>
		/// <param name="key">The key for the context menu.</param>
		public UIContextMenu(string key) : this(null, key)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the UIContextMenu class.
		/// </summary>
		/// <param name="commandManager">The UICommandManager instance that owns the menu.</param>
		/// <param name="key">The key for the context menu.</param>
		public UIContextMenu(UICommandManager commandManager, string key)
		{
			Init();
			CommandManager = commandManager;
			Key = key;
		}
		#endregion		
		
		internal bool AllowChangeCollectionByUser()
		{
			if (Container == null)
				return true;
			
			IInheritanceService inheritance = (IInheritanceService) GetService(typeof(IInheritanceService));
			if (inheritance != null)
			{
				if (inheritance.GetInheritanceAttribute(this) == InheritanceAttribute.InheritedReadOnly)
					return false;
				else
					return true;
			}
			return false;
		}
		
		internal bool SupressCommandClickEvent
		{
			get { return supressCommandClickEvent; }
			set { supressCommandClickEvent = value;}
		}
		
		internal bool ShowFullMenus()
		{
			if (commandManager != null && commandManager.AlwaysShowFullMenus)
				return true;
			
			if (this.commandManager != null && this.commandManager.inCustomizeMode)
				return true;
			
			return showFullMenus;
		}
		
		internal void SetShowFullMenus(bool value)
		{
			if (showFullMenus != value)
			{
				showFullMenus = value;
			}
		}
		
		internal bool AllowEditingByUser()
		{
			if (Container == null)
				return true;
			
			IInheritanceService inheritance = (IInheritanceService) GetService(typeof(IInheritanceService));
			if (inheritance != null)
			{
				if (inheritance.GetInheritanceAttribute(this) == InheritanceAttribute.NotInherited)
					return true;
				else
					return false;
			}
			return false;
		}

		#region Dispose
		
		/// <summary>
		/// Disposes resources consumed by the context menu.
		/// </summary>
		/// <param name="disposing">Specifies whether the form should Dispose its managed resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (commandManager != null && commandManager.ContextMenus.Contains(this))
				commandManager.ContextMenus.Remove(this);
			
			if (disposing)
			{
				if (container != null)
				{
					container.Dispose();
				}
			}
			for (int i = 0; i < commands.Count; i++)
			{
				UICommand com = commands[i];
				com.ReleaseResources();
			}
			Events.Dispose();
            base.Dispose(disposing);
		}

		#endregion
		
		internal bool Initializing
		{
			get { return initializing;}
		}
		
		void ISupportInitialize.BeginInit()
		{
			initializing = true;
		}
		
		void ISupportInitialize.EndInit()
		{
			try
			{
				if (initializing)
				{
					if (commandManager == null || commandManager.RestoringLayout == false)
						initializing = false;
				}
				OnPropertyChange();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		
		internal void EndInit()
		{
			initializing = false;
			InitAfterInitialized();
			OnPropertyChange();
		}
		
		#region Implementation

		/// <summary>
		/// Specifies the preferred size of small images displayed in the control.
		/// </summary>
		[Description("Determines the size that images will have when drawing a command in small icons view.")]
		[Localizable(true)]
		public System.Drawing.Size SmallImageSize
		{
			get {return smallImageSize;}
			set
			{
				if (smallImageSize != value)
				{
					smallImageSize = value;
					OnPropertyChange();
				}
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the SmallImageSize property should be serialized.
		/// This member supports the .NET Framework and is not intended to be called from your code.
		/// </summary>
		/// <returns>True if the property should be persisted; otherwise, false.</returns>
		public bool ShouldSerializeSmallImageSize()
		{
			return !smallImageSize.Equals(Size.Empty);
		}
		
		/// <summary>
		/// Resets the SmallImageSize to its default value.
		/// </summary>
		public void ResetSmallImageSize()
		{
			SmallImageSize = Size.Empty;
		}
		
		/// <summary>
		/// Specifies the preferred size of large images displayed in the control.
		/// </summary>
		[Localizable(true)]
		[Description("Determines the size that images will have when drawing a command in large icons view.")]
		public System.Drawing.Size LargeImageSize
		{
			get {return mediumImageSize;}
			set
			{
				if (mediumImageSize != value)
				{
					mediumImageSize = value;
					OnPropertyChange();
				}
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the LargeImageSize property should be serialized.
		/// This member supports the .NET Framework and is not intended to be called from your code.
		/// </summary>
		/// <returns>True if the property should be persisted; otherwise, false.</returns>
		public bool ShouldSerializeLargeImageSize()
		{
			return !mediumImageSize.Equals(Size.Empty);
		}
		
		/// <summary>
		/// Resets the LargeImageSize to its default value.
		/// </summary>
		public void ResetLargeImageSize()
		{
			LargeImageSize = Size.Empty;
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether the tooltips from commands will be shown by this control.
		/// </summary>
		[DefaultValue(InheritableBoolean.Default)]
		public InheritableBoolean ShowToolTips
		{
			get { return showToolTips;}
			set { showToolTips = value; }
		}
		
		internal bool GetShowToolTip()
		{
			if (showToolTips == InheritableBoolean.Default)
			{
				if (commandManager != null)
					return commandManager.ShowToolTipOnMenus;
			}
			else if (showToolTips == InheritableBoolean.True)
				return true;
            
			return false;
		}

		internal void InitAfterInitialized()
		{
			if (initializing)
				return;
			
			for (int i = 0; i < commands.Count; i++)
			{
				UICommand command = commands[i];
				
				if (commands[i].BaseCommand != null)
				{
					if (commands[i].BaseCommand.CommandManager == null && commandManager != null)
						commandManager.Commands.Add(commands[i].BaseCommand);
				}
				else if (commands[i].CommandType == CommandType.Separator)
				{
					if (commandManager != null)
						commands[i].a(commandManager.s());
				}
				else if (commands[i].Key.Length > 0 && commandManager != null)
				{
					try
					{
						UICommand command1 = commandManager.Commands[commands[i].Key];
						if (command1 != null)
							commands[i].a(command1);
					}
					catch {}
				}	
			}
			
			if (commandManager != null)
			{
				foreach (UICommand command in commands)
				{
					if (command.BaseCommand == null)
					{
						throw new InvalidOperationException("UIContextMenu::InitAfterInitialized() - Can't initialize a command.");
					}
				}
			}
		}
		
		/// <summary>
		/// Gets the control which was used to display this context menu.
		/// </summary>
		[Browsable(false), DefaultValue(null)]
		public Control SourceControl
		{
            get {return sourceControl;}
		}
		#region Image Retrieval
		
		internal ImageList GetImageList(View currentView, UICommand command)
		{
			if (currentView == View.SmallIcons)
			{
				if (imageListSmall != null)
					return imageListSmall;
				else if (commandManager != null)
				{
					if (command != null && command.IsSpecialCommand() && commandManager.ImageListHot != null)
						return commandManager.ImageListHot;
					else
						return commandManager.ImageList;
				}
			}
			else
			{
				if (imageListLarge != null)
					return imageListLarge;
				else if (commandManager != null) 
				{
					if (command != null && command.IsSpecialCommand() && commandManager.LargeImageListHot != null)
						return commandManager.LargeImageListHot;
					else
						return commandManager.LargeImageList;
				}
			}
			
			return null;
		}
		
		#endregion
		
		#region Initialization
		
		/// <summary>
		/// Initializes the control.
		/// </summary>
		void Init()
		{
			container = new Container();
			commands = new UICommandCollection((ICommandCollectionOwner)this);
			showShadowUnderMenus = InheritableBoolean.Default;
		}
		#endregion
		
		#region ICommandCollectionOwner
		
		ImageList ICommandCollectionOwner.GetImageList(bool smallIcons, UICommand cmd)
		{
			if (smallIcons)
				return GetImageList(View.SmallIcons, cmd);
			else
				return GetImageList(View.LargeIcons, cmd);
		}
		
		System.ComponentModel.ISite ICommandCollectionOwner.OwnerSite 
		{
			get
			{
				if (Site != null)
					return Site;
				if (commandManager != null)
					return commandManager.Site;
				return Site;
			}
		}
		
		void ICommandCollectionOwner.OnInvalidateCommand()
		{
			OnPropertyChange();
		}
		
		void ICommandCollectionOwner.OnCommandPopUp(CommandEventArgs e)
		{
            if (!e.Command.IsSpecialCommand())
                OnCommandPopup(e);
		}
		
		void ICommandCollectionOwner.OnCommandCloseUp(CommandEventArgs e)
		{
            if (!e.Command.IsSpecialCommand())
                OnCommandCloseUp(e);
		}
		
		UICommandManager ICommandCollectionOwner.GetCommandManager()
		{
			return CommandManager;
		}
		
		void ICommandCollectionOwner.OnCommandCollapsed(CommandEventArgs e)
		{
			if (GetMenu() != null)
				GetMenu().c(e.Command);
		}
		
		void ICommandCollectionOwner.OnCommandExpanded(CommandEventArgs e)
		{
			Show(sourceControl, Cursor.Position, 0);
		}
		
		void ICommandCollectionOwner.OnCommandAdded(CommandCollectionChangedEventArgs e)
		{
			OnPropertyChange();
		}
		
		void ICommandCollectionOwner.OnCommandRemoved(CommandCollectionChangedEventArgs e)
		{
			OnPropertyChange();
		}
		
		void ICommandCollectionOwner.OnCommandHover(CommandEventArgs e)
		{
            if (!e.Command.IsSpecialCommand())
                OnCommandMouseHover(e);
		}
		
		void ICommandCollectionOwner.OnCommandMouseLeave(CommandEventArgs e)
		{
            if (!e.Command.IsSpecialCommand())
                OnCommandMouseLeave(e);
		}
		
		void ICommandCollectionOwner.OnCommandControlValueChanged(CommandEventArgs e)
		{
            if (!e.Command.IsSpecialCommand())
                OnCommandControlValueChanged(e);
		}
		
		void ICommandCollectionOwner.OnCommandClicked(CommandEventArgs e)
		{
			if (!executing && (GetMenu() == null) && !e.Command.SuperTip)
			{
				return;
			}
			
			if (!e.Command.IsParent)
			{
				if (e.Command.Control != null && e.Command.OnControlClick())
					return;
				
				SetMenu(null);
			}
			
			OnCommandClick(e);
		}
		
		bool ICommandCollectionOwner.IsInitializing
		{
			get { return Initializing; }
		}
		
		#endregion	

		#region IFormatStyleOwner
		
		void IFormatStyleOwner.PropertyChange()
		{
			OnPropertyChange();
		}
		
		Control IFormatStyleOwner.Owner
		{
			get
			{
				return null;
			}
		}
		
		#endregion
		
		#region IContextMenuEditor
		
		Form IContextMenuEditor.FindForm
		{
			get
			{
				if (SourceControl != null)
					return UIHelper.a(sourceControl);
				else if (commandManager != null)
					return commandManager.GetParentForm();
				return null;
			}
		}
		
		Font IContextMenuEditor.Font
		{
			get
			{
				if (sourceControl != null)
				{
					Control parentControl = UIHelper.a(sourceControl);
					if (parentControl != null)
						return parentControl.Font;
					else
						return sourceControl.Font;
				}
				else
					return Control.DefaultFont;	
			}
		}
		
		Point IContextMenuEditor.MousePoint
		{
			get {return Point.Empty;}
			set {}
		}
		
		bool IContextMenuEditor.ShowToolTips
		{
			get
			{
				return GetShowToolTip();
			}
		}
		
		bool IContextMenuEditor.CanUseThemes
		{
			get
			{
				if (ThemeHelper.b(GetPopupVisualStyle() != VisualStyle.Office2003))
				{
					if (UseThemes == InheritableBoolean.Default && commandManager != null)
						return commandManager.UseThemes;
					else if (UseThemes == InheritableBoolean.True)
						return true;
				}
				
				return false;
			}
		}
		
		UICommandManager IContextMenuEditor.CommandManagerOwner
		{
			get
			{
				return CommandManager;
			}
		}
		
		bool IContextMenuEditor.UseSmallImages
		{
			get
			{
				if (GetView() == View.LargeIcons && GetImageList(View.LargeIcons, null) != null)
					return false;
				return true;
			}
		}
		
		UICommandCollection IContextMenuEditor.Commands
		{
			get {return Commands;}
		}
		
		System.Drawing.Size IContextMenuEditor.LargeImageSize
		{
			get 
			{ 
				if (mediumImageSize.IsEmpty && commandManager != null)
					return commandManager.LargeImageSize;
				return mediumImageSize;
			}
		}
		
		System.Drawing.Size IContextMenuEditor.SmallImageSize
		{
			get
			{
				if (smallImageSize.IsEmpty && commandManager != null)
					return commandManager.SmallImageSize;
				return smallImageSize;
			}
		}
		
		VisualStyle IContextMenuEditor.RealStyle
		{
			get {return GetPopupVisualStyle();}
		}
		
		DropDownAnimation IContextMenuEditor.RealAnimation
		{
			get {return GetAnimation();}
		}
		
		ImageList IContextMenuEditor.ImageList(UICommand cmd)
		{
			return GetImageList(this.GetView(), cmd);
		}
		
		UICommand IContextMenuEditor.SelectedCommand
		{
			get
			{
				return null;
			}
			set
			{
			}
		}
		
		UIContextMenuPopup IContextMenuEditor.ChildMenu
		{
			get { return GetMenu(); }
			set { SetMenu(value); }
		}
		
		bool IContextMenuEditor.ShowInfrequentItems
		{
			get { return ShowFullMenus(); }
			set { SetShowFullMenus(value); }
		}
		
		#endregion
		
		#region Public members
		
		/// <summary>
		/// Returns the UIContextMenu default command.
		/// </summary>
		/// <returns>It returns a valid instance of UICommand.</returns>
		public UICommand GetDefaultCommand()
		{
			foreach (UICommand command in Commands)
			{
				if (command.IsDefault)
					return command;
			}
            
			return null;
		}
		
		internal UIPopupSettings GetCommandSettings()
		{
			UIPopupSettings tempSettings = null;
			if (commandManager != null)
			{
				tempSettings = commandManager.GetPopupSettings(GetPopupVisualStyle());
				tempSettings = tempSettings.a(PopupSettings, null);
			}
			else
			{
				tempSettings = new UIPopupSettings();
				ColorScheme cs = new ColorScheme();
				cs.SetStyle(GetPopupVisualStyle());
				
				tempSettings.StateStyles.FormatStyle.BackColor = cs.MenuCheckBackgroundLight;
				tempSettings.ImageAreaFormatStyle.BackColor = cs.MenuImageBackground;
				tempSettings.ImageAreaFormatStyle.BackColorGradient = cs.MenuImageBackgroundGradient;
				tempSettings.InfrequentItemsFormatStyle.BackColor = cs.MenuInfrequentBackground;
				tempSettings.InfrequentItemsFormatStyle.BackColorGradient = cs.MenuInfrequentBackgroundGradient;
				tempSettings = tempSettings.a(PopupSettings, GetStateStyles(cs));
				if (GetPopupVisualStyle() == VisualStyle.Standard)
				{
					tempSettings.StateStyles.HotFormatStyle.BackColor = SystemColors.Highlight;
					tempSettings.StateStyles.HotFormatStyle.ForeColor = SystemColors.HighlightText;
				}
			}
			return tempSettings;
		}

		internal UIStateStyles GetStateStyles(ColorScheme cs)
		{
			UIStateStyles stateStyles = new UIStateStyles();
			stateStyles.DisabledFormatStyle.ForeColor = UIHelper.a(SystemColors.ControlDark, SystemColors.Window, 0.9f);
			stateStyles.HotFormatStyle.BackColor = cs.MenuHotBackground;
			stateStyles.PressedFormatStyle.BackColor = cs.MenuCheckBackgroundDark;
			stateStyles.SelectedFormatStyle.BackColor = cs.MenuSelectedBackground;
			
			return stateStyles;
		}
		#region Show
		
		/// <summary>
		/// Displays the context menu at the position of the mouse cursor.
		/// </summary>
		public void Show()
		{
			Show(null, Cursor.Position, 0);
		}
		
		/// <summary>
		/// Displays the context menu at the position of the mouse cursor.
		/// <param name="control">The control that owns the context menu.</param>
		/// </summary>
		public void Show(Control control)
		{
			Show(control, Cursor.Position, 0);
		}

		internal void Show(Control sourceControl, Point pos, int excludeExpanded)
		{			
			this.sourceControl = sourceControl;
			if (commands.Count == 0)
				return;

			reuseMenu = true;
			UIPopupSettings popupSettings = GetCommandSettings();
			UIContextMenuPopup childMenu = null;
			if (commands.Count == 1)
			{
				UICommand command1 = commands[0];
				if (command1.CommandType == CommandType.ColorPickerCommand || command1.CommandType == CommandType.ControlPopup)
				{
					CommandBarItem virtualCommand = new CommandBarItem(command1, "");
					childMenu = new UIContextMenuPopup(command1.Commands, virtualCommand, this, popupSettings, true);
				}
			}

			if (childMenu == null)
				childMenu = new UIContextMenuPopup(commands, null, this, popupSettings, true);
			childMenu.ftq = this.selectedItemIndex;
			childMenu.ftm = excludeExpanded;
			this.SetMenu(childMenu);
			GetMenu().ftx = true;
			UIPermission uiPerm = new UIPermission(UIPermissionWindow.AllWindows);
			uiPerm.Assert();
			try
			{
				if (Form.ActiveForm == null)
					GetMenu().fth = true;
			}
			finally
			{
				UIPermission.RevertAssert();
			}
			childMenu.b(pos);
			reuseMenu = false;
		}
		
		/// <summary>
		/// Displays the context menu at the specified position.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="pos"></param>
		public void Show(Control control, Point pos)
		{
			pos = control.PointToScreen(pos);
			Show(control, pos, 0);
		}
		
		/// <summary>
		/// Displays the context menu at the specified position.
		/// </summary>
		/// <param name="pos"></param>
		public void Show(Point pos)
		{
			Show(null, pos, 0);
		}
		
		/// <summary>
		/// Displays the context menu at the specified position.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public void Show(Control control, int x, int y)
		{
			Point pos = new Point(x, y);
			pos = control.PointToScreen(pos);
			Show(control, pos, 0);
		}
		
		/// <summary>
		/// Hides an opened popup context menu.
		/// </summary>
		public void Close()
		{
			SetMenu(null);
		}

		internal bool ExecuteCommand(System.Windows.Forms.Shortcut sh, UICommandCollection coll)
		{
			foreach (UICommand command in coll)
			{
				if (command.IsEnabled && command.IsVisible)
				{
					if (command.Shortcut == sh)
					{
						executing = true;
						command.PerformOnClick();
						executing = false;
						return true;
					}

					if ((command.Commands.Count > 0) && this.ExecuteCommand(sh, command.Commands))
						return true;
				}
			}	
			return false;
		}
		#endregion
		
		internal void OnPropertyChange()
		{
			if (GetMenu() != null)
				GetMenu().N();
		}

		internal void OnPopupInternal()
		{
			OnPopup(EventArgs.Empty);
		}

		#endregion
		#region UIContextMenu Events
		
		/// <summary>
		/// Occurs when the mouse pointer hovers over one of the command.
		/// </summary>
		[Description("Occurs when the mouse pointer hovers over one of the command.")]
		public event CommandEventHandler CommandMouseHover
		{
			  add { Events.AddHandler(CommandMouseHoverEvent, value); }
			  remove  { Events.RemoveHandler(CommandMouseHoverEvent, value); }
		}
		
		/// <summary>
		/// Raises the CommandMouseHover event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnCommandMouseHover(CommandEventArgs e)
		{
			CommandEventHandler eh = (CommandEventHandler)Events[CommandMouseHoverEvent];
			if (eh != null)
				eh(this, e);
		}
		#region CommandMouseLeave
		
		/// <summary>
		/// Occurs when the mouse pointer leaves one of the associated commands.
		/// </summary>
		[Description("Occurs when the mouse pointer leaves one of the associated commands.")]
		public event CommandEventHandler CommandMouseLeave
		{
			add { Events.AddHandler(CommandMouseLeaveEvent, value); }
			remove  { Events.RemoveHandler(CommandMouseLeaveEvent, value); }
		}
		
		/// <summary>
		/// Raises the CommandHoverLeave event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnCommandMouseLeave(CommandEventArgs e)
		{
			CommandEventHandler eh = (CommandEventHandler)Events[CommandMouseLeaveEvent];
			if (eh != null)
				eh(this, e);
		}

		#endregion
		#region CommandClick
		
		/// <summary>
		/// Occurs when the user clicks on a UICommand.
		/// </summary>
		[Description("Occurs when the user clicks on a UICommand.")]
		public event CommandEventHandler CommandClick
		{
			add { Events.AddHandler(CommandClickEvent, value); }
			remove  { Events.RemoveHandler(CommandClickEvent, value); }
		}
		
		/// <summary>
		/// Raises the CommandClick event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnCommandClick(CommandEventArgs e)
		{
			CommandEventHandler eh = (CommandEventHandler)Events[CommandClickEvent];
			if (eh != null)
				eh(this, e);
		}
		#endregion
		#region CommandControlValueChanged
		
		/// <summary>
		/// Event fired when the ControlValue property of one of the commands has changed.
		/// </summary>
		[Description("Event fired when the ControlValue property of one of the commands has changed.")]
		public event CommandEventHandler CommandControlValueChanged
		{
			add { Events.AddHandler(ControlValueChangedEvent, value); }
			remove  { Events.RemoveHandler(ControlValueChangedEvent, value); }
		}
		
		/// <summary>
		/// Raises the CommandControlValueChanged event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnCommandControlValueChanged(CommandEventArgs e)
		{
			CommandEventHandler eh = (CommandEventHandler)Events[ControlValueChangedEvent];
			if (eh != null)
				eh(this, e);
		}
		#endregion
		#region Popup
		
		/// <summary>
		/// Occurs before the context menu is displayed.
		/// </summary>
		[Description("Occurs before the context menu is displayed.")]
		public event EventHandler Popup
		{
			add { Events.AddHandler(PopupEvent, value); }
			remove  { Events.RemoveHandler(PopupEvent, value); }
		}
		
		/// <summary>
		/// Raises the Popup event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnPopup(EventArgs e)
		{
			EventHandler eh = (EventHandler)Events[PopupEvent];
			if (eh != null)
				eh(this, e);
		}
		#endregion
		#region Closed
		
		/// <summary>
		/// Occurs before the context menu is closed.
		/// </summary>
		[Description("Occurs before the context menu is closed.")]
		public event EventHandler Closed
		{
			add { Events.AddHandler(ClosedEvent, value); }
			remove  { Events.RemoveHandler(ClosedEvent, value); }
		}
		
		/// <summary>
		/// Raises the Closed event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnClosed(EventArgs e)
		{
			EventHandler eh = (EventHandler)Events[ClosedEvent];
			if (eh != null)
				eh(this, e);
		}
		#endregion
		#region CommandCloseUp
		
		/// <summary>
		/// Occurs when the drop-down window of one of the commands is dismissed and disappears
		/// </summary>
		[Description("Occurs when the drop-down window of one of the commands is dismissed and disappears.")]
		public event CommandEventHandler CommandCloseUp
		{
			add { Events.AddHandler(CommandCloseUpEventEvent, value); }
			remove { Events.RemoveHandler(CommandCloseUpEventEvent, value); }
		}
		
		/// <summary>
		/// Raises the CommandCloseUp event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnCommandCloseUp (CommandEventArgs e)
		{
			CommandEventHandler eh = (CommandEventHandler)Events[CommandCloseUpEventEvent];
			if (eh != null)
				eh(this, e);
		}
		#endregion
		#region CommandPopup
		
		/// <summary>
		/// Occurs before one of the commands in the UIContextMenu displays its list of subcommands.
		/// </summary>
		[Description("Occurs before one of the commands in the UIContextMenu displays its list of subcommands.")]
		public event CommandEventHandler CommandPopup
		{
			add { Events.AddHandler(CommandPopupEvent, value); }
			remove  { Events.RemoveHandler(CommandPopupEvent, value); }
		}
		
		/// <summary>
		/// Raises the CommandPopup event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnCommandPopup(CommandEventArgs e)
		{
			CommandEventHandler eh = (CommandEventHandler)Events[CommandPopupEvent];
			if (eh != null)
				eh(this, e);
		}
		#endregion		
		#endregion
		#region Image and Menus
		
		/// <summary>
		/// Represents the ImageList to use when displaying commands as small icons in the control.
		/// </summary>
		[DefaultValue((System.Windows.Forms.ImageList)null)]
		[Localizable(true)]
		[Description("Represents the ImageList to use when displaying commands as small icons in the control.")]
		public System.Windows.Forms.ImageList ImageList
		{
			get {return imageListSmall;}
			set
			{ 
				if (imageListSmall != value)
				{
					imageListSmall = value;
					OnPropertyChange();
				}
			}
		}
		
		/// <summary>
		/// Represents the ImageList to use when displaying items as large icons in the control.
		/// </summary>
		[Description("Represents the ImageList to use when displaying items as large icons in the control.")]
		[DefaultValue((System.Windows.Forms.ImageList)null)]
		[Localizable(true)]
		public System.Windows.Forms.ImageList LargeImageList
		{
			get { return imageListLarge; }
			set
			{
				if (imageListLarge != value)
				{
					imageListLarge = value;
					OnPropertyChange();
				}
			}
		}
		#endregion
		#region New Properties
		
		/// <summary>
		/// Gets the index of the context menu in the CommandManager collection.
		/// </summary>
		[Browsable(false)]
		public int Index
		{
			get { return currentItemIndex; }
		}
		
		/// <summary>
		/// Gets a value indicating whether the context menu is currently opened.
		/// </summary>
		public bool IsVisible
		{
			get { return _mnuPopup != null; }
		}
		
		
		/// <summary>
		/// Represents the key to identify the UIContextMenu in a collection.
		/// </summary>
		[Description("Represents the key used to identify the UIContextMenu in a collection")]
		[DefaultValue("")]
		public string Key
		{
			get { return key; }
			set 
			{
				if (key != value)
				{
					if (value.Length <= 0)
					{
						throw new ArgumentException("The value can't be an empty string or a null string.");
					}
					
					if (commandManager != null && commandManager.ValidateKey(this, value) == false)
					{
						throw new ArgumentException(string.Format("A UIContextMenu with the key {0} already exists in the UICommandManager.ContextMenus collection. Key values must be unique inside a UICommandCollection.", value));
					}
					
					key = value;
				}
			}
		}
		
		/// <summary>
		/// Represents the collection of UICommand elements.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(false)]
		public UICommandCollection Commands
		{
			get {return commands;}
		}
		
		/// <summary>
		/// Gets a value indicating whether the Commands property should be serialized.
		/// This member supports the .NET Framework and is not intended to be called from your code.
		/// </summary>
		/// <returns>True if the property should be persisted; otherwise, false.</returns>
		public bool ShouldSerializeCommands()
		{
			return commands.Count > 0;
		}
		
		/// <summary>
		/// Represents the UICommandManager that owns this instance.
		/// </summary>
		[DefaultValue((UICommand)null)]
		[Browsable(false)]
		public UICommandManager CommandManager
		{
			get { return commandManager; }
			set
			{
				if (commandManager != value)
				{
					if (commandManager != null)
					{
						throw new InvalidOperationException();
					}
					
					commandManager = value;
                    commandManager.ContextMenus.Add(this);
				}
			}
		}
		
		/// <summary>
		/// Represents the format style properties used to draw the popup windows associated with this component.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("Represents the format style properties used to draw the popup windows associated with this component.")]
		public UIPopupSettings PopupSettings
		{
			get 
			{ 
				if (popupSettings == null)
					popupSettings = new UIPopupSettings(this, GetPopupVisualStyle(), false);
				return popupSettings;
			}
		}
		
		private InheritableBoolean showShadowUnderMenus = 0;
		
		/// <summary>
		/// Specifies whether to draw a shadow under the buttons.
		/// </summary>
		[DefaultValue(InheritableBoolean.Default)]
		public InheritableBoolean ShowShadowUnderMenus
		{
			get { return showShadowUnderMenus; }
			set 
			{ 
				if (showShadowUnderMenus != value)
				{
					showShadowUnderMenus = value;
				}
				 
			}
		}
		
		/// <summary>
		/// Specifies after which appearance style the context menu will be formatted
		/// </summary>
		[DefaultValue(VisualStyle.Default)]
		[Description("Specifies after which appearance style the context menu will be formatted")]
		[Localizable(false)]
		public VisualStyle VisualStyle
		{
			get { return visualStyle;}
			set
			{
				if (!Enum.IsDefined(typeof(VisualStyle), value))
				{
					throw new InvalidEnumArgumentException();
				}
				
				if (visualStyle != value)
				{
					visualStyle = value;
					
					if (popupSettings != null)
						popupSettings.SetStyle(GetPopupVisualStyle());

					OnPropertyChange();
				}
			}
		}
		
		internal VisualStyle GetPopupVisualStyle()
		{
			if (visualStyle == VisualStyle.Default)
			{
				if (commandManager != null)
					return commandManager.VisualStyle;
				return VisualStyle.OfficeXP;
			}
			
			return VisualStyle;
		}
		
		/// <summary>
		/// Specifies which ImageList will be used to get the images for the UICommand objects.
		/// </summary>
		[DefaultValue(View.Default)]
		[Description("Specifies which ImageList will be used to get the images for the UICommand objects.")]
		[Localizable(false)]
		public View View
		{
			get { return _view; }
			set
			{
				if (!Enum.IsDefined(typeof(View), value))
				{
					throw new InvalidEnumArgumentException();
				}
				
				if (_view != value)
				{
					_view = value;
					OnPropertyChange();
				}
			}
		}
		
		internal View GetView()
		{
			if (_view == View.Default)
			{
				if (this.commandManager != null)
					return this.commandManager.View;
				return View.SmallIcons;
			}
			return this.View;
		}
		
		internal bool ShowMenuShadows()
		{
			if (showShadowUnderMenus == InheritableBoolean.True)
				return true;
			
			if (showShadowUnderMenus == InheritableBoolean.False)
				return false;
			
			return commandManager == null || commandManager.ShowShadowUnderMenus;
		}
		
		/// <summary>
		/// Specifies whether the control will be drawn using Windows XP Visual Styles.
		/// </summary>
		[DefaultValue(InheritableBoolean.Default)]
		[Description("Specifies whether the control will be drawn using Windows XP Visual Styles.")]
		[Localizable(false)]
		public InheritableBoolean UseThemes
		{
			get { return useThemes;}
			set
			{
				if (!Enum.IsDefined(typeof(InheritableBoolean), value))
				{
					throw new InvalidEnumArgumentException();
				}
				
				if (useThemes != value)
				{
					useThemes = value;
					OnPropertyChange();
				}
			}
		}
		#endregion
		
		/// <summary>
		/// Specifies the animation style used to show popup menus
		/// </summary>
		[DefaultValue(DropDownAnimation.Default)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("Specifies the animation style used to show popup menus")]
		[Localizable(false)]
		public DropDownAnimation Animation
		{
			get { return _animation;}
			set
			{
				if (!Enum.IsDefined(typeof(DropDownAnimation), value))
				{
					throw new InvalidEnumArgumentException();
				}
				
				_animation = value;
			}
		}
		
		internal DropDownAnimation GetAnimation()
		{
			if (_animation == DropDownAnimation.Default)
			{
				if (this.commandManager != null)
				{
                    if (this.commandManager.MenuAnimation == DropDownAnimation.Default)
                        return DropDownAnimation.System;

					return this.commandManager.MenuAnimation;
				}
				return DropDownAnimation.System;
			}
			return this.Animation;
		}

		internal UIContextMenuPopup GetMenu()
		{
			return _mnuPopup;
		}
		
		internal void SetMenu(UIContextMenuPopup value)
		{
			if (_mnuPopup != value)
			{
				if (_mnuPopup != null)
				{
					_mnuPopup.Dispose();
					OnClosed(EventArgs.Empty);
				}
				
				_mnuPopup = value;
			}
		}
		#endregion
	}
}
#pragma warning restore 1591
