/*
 * Turns the bar's UICommand collection into CommandBarItem buttons, gives the bar a length along
 * its row, and hides the buttons that do not fit behind a chevron whose popup lists them. It also
 * paints the buttons and runs clicks and drop-down menus from the mouse and keyboard, and it lets
 * the grip drag the bar along its row, to another row or out into a floating window. RecalcBounds
 * rebuilds the items and the full and minimum sizes. LayoutItems then decides which buttons show
 * at the bar's final size. The row reads those sizes when it splits or arranges its bars.
 * SetCommandManager must bind each command to the manager's command of the same key before the
 * sizes are measured. The layout serializer saves and restores the dock style, row and locations.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Common.Layouts;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.CommandBars
{
	/// <summary>
	/// A menu bar or toolbar of a UICommandManager: it shows its commands as buttons, docked in a row of a UIRebar.
	/// </summary>
	[ToolboxItem(false)]
	[DefaultEvent("CommandClick")]
	public partial class UICommandBar : Control, ICommandCollectionOwner, IContextMenuEditor, ICommandItemsOwner, IJanusXmlLayoutsSupport
	{
		/// <summary>
		/// Pixel lengths along the row: the grip at the start of a toolbar (also the zone a drag
		/// starts from), a separator's slot, the padding around a button's image and text, and the
		/// chevron slot that LayoutItems reserves at the end when buttons overflow.
		/// </summary>
		private const int GripWidth = 8;
		private const int SeparatorWidth = 6;
		private const int ItemPadding = 6;
		private const int ChevronWidth = 12;
		// The command of the chevron button (it has no subcommands: its popup shows the hidden buttons).
		private UICommand overflowCommand;

		private string key = "";
		private CommandBarType commandBarType = CommandBarType.ToolBar;
		private UICommandManager commandManager;
		private UICommandCollection commands;
		/// <summary>
		/// The buttons of the visible commands. RecalcBounds clears and rebuilds them on each call,
		/// so their indexes follow the visible commands, not the command collection.
		/// </summary>
		private ItemCollection items;
		private BarsDockStyle dockStyle = BarsDockStyle.Top;
		private int rowIndex;
		private Point dockLocation = Point.Empty;
		/// <summary>
		/// Point.Empty means no merge location was recorded, and ApplyMergeLocation then leaves the
		/// bar where it is.
		/// </summary>
		private Point mergeLocation = Point.Empty;
		private SubRow subRow;
		/// <summary>
		/// The button under the mouse or selected from the keyboard. SetHotItem raises MouseLeave
		/// on the old command and MouseHover on the new one.
		/// </summary>
		private CommandBarItem hotItem;
		private CommandBarItem pressedItem;
		/// <summary>
		/// The open drop-down popup. While it is set, moving the mouse onto another parent button
		/// switches menus.
		/// </summary>
		private UIContextMenuPopup childMenu;
		private Point mousePoint = Point.Empty;
		/// <summary>
		/// The command whose menu is open. Its button, or the chevron when it is overflowCommand,
		/// paints sunken.
		/// </summary>
		private UICommand selectedCommand;
		private bool showInfrequentItems = true;
		private Guid parentId = Guid.Empty;
		/// <summary>
		/// fullSize is the length with every button shown. minSize is the grip, the first button
		/// and the chevron. Both are filled by RecalcBounds.
		/// </summary>
		private int fullSize;
		private int minSize;
		/// <summary>
		/// True until the first RecalcBounds, so GetFullSize and GetMinSize measure lazily on first
		/// use.
		/// </summary>
		private bool needsLayout = true;
		/// <summary>
		/// The point in the bar's client coordinates where the grip was pressed. Dragging keeps
		/// this point under the pointer.
		/// </summary>
		private Point dragStart = Point.Empty;
		private bool dragging;

		internal int CollectionIndex = -1;
		internal int CreationOrder = -1;
		internal int MergeRowOrder = -1;
		internal int initialRowIndex;
		internal int rowHeight;
		internal object ParentBand;
		internal bool MarkDockChanged;
		internal bool MergeResetProps;
		internal bool forceFullShown;
		internal bool pendingShowFull;
		internal bool isAddingToRow;
		internal object surrogateRowBreakItem;
		internal UICommand OwnerCommand;
		internal CommandBarItem CustomizeItem;
		internal bool IsCustomized = true;
		internal bool IsMdiContainer;
		internal InheritableBoolean Wrappable = InheritableBoolean.Default;
		// The buttons that do not fit the bar; the overflow popup shows them.
		internal ItemCollection hiddenItems;
		// Set while a command clicked in a menu of the bar runs.
		internal bool efm;
		// Set while the bar's menus are opened from the keyboard.
		internal bool ecf;
		// Set when the bar is made to float by dragging it out of its row.
		internal bool edi;
		/// <summary>
		/// Set only by SetFloating. It is non-null while the bar floats.
		/// </summary>
		private FloatingBarWindow floatingForm;
		private Point floatingLocation = Point.Empty;
		/// <summary>
		/// Size.Empty means no size was set, and the FloatingSize getter then derives one.
		/// </summary>
		private Size floatingSize = Size.Empty;
		private UIStateStyles stateStyles;
		private bool menuMode;
		private bool pressed;

		public UICommandBar()
		{
			// The bar paints everything itself in OnPaint, double buffered. ResizeRedraw repaints
			// the whole bar when its length changes, which moves the chevron.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
			// Both collections are owned by the bar, so adding, removing or invalidating a command
			// calls the bar's ICommandCollectionOwner methods, and those rebuild the buttons.
			commands = new UICommandCollection(this);
			items = new ItemCollection(this);
			// A starting height only. RecalcBounds replaces it with rowHeight.
			Height = 24;
		}

		public UICommandBar(string key) : this()
		{
			this.key = key;
			Text = key;
		}

		#region Properties

		[DefaultValue("")]
		public string Key
		{
			get { return key; }
			// A null key is stored as an empty string.
			set { key = value == null ? "" : value; }
		}

		[DefaultValue(CommandBarType.ToolBar)]
		public CommandBarType CommandBarType
		{
			get { return commandBarType; }
			set
			{
				commandBarType = value;
				// The type changes the grip width, whether text shows and whether the bar
				// stretches across its row, so the buttons are measured again.
				RecalcBounds();
			}
		}

		[Browsable(false)]
		public UICommandManager CommandManager
		{
			get { return commandManager; }
			set
			{
				// SetCommandManager runs first, so the commands are already bound when the bar
				// joins the manager. The Contains check keeps the bar from being added to the
				// manager's bars twice.
				if (commandManager == value)
					return;
				SetCommandManager(value);
				if (commandManager != null && !commandManager.CommandBars.Contains(this))
					commandManager.CommandBars.Add(this);
			}
		}

		/// <summary>
		/// The commands shown as the buttons of the bar.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UICommandCollection Commands
		{
			get { return commands; }
		}

		internal void SetCommandManager(UICommandManager manager)
		{
			// The manager is set before ResolveCommands, which does nothing while the manager is
			// null.
			commandManager = manager;
			ResolveCommands(commands);
			RecalcBounds();
		}

		internal ItemCollection Items
		{
			get { return items; }
		}

		[DefaultValue(BarsDockStyle.Top)]
		public BarsDockStyle DockStyle
		{
			get { return dockStyle; }
			set
			{
				// The flag is raised only on a real change and is not cleared here. A repeated
				// assignment therefore still rearranges while an earlier change is pending.
				// Rearranging waits while the manager's layout is suspended.
				if (dockStyle != value)
					MarkDockChanged = true;
				dockStyle = value;
				if (MarkDockChanged && commandManager != null && !commandManager.IsLayoutSuspended)
					commandManager.ArrangeCommandBars();
			}
		}

		/// <summary>
		/// The row of the rebar the bar is docked in.
		/// </summary>
		[DefaultValue(0)]
		public int RowIndex
		{
			get { return rowIndex; }
			set
			{
				// Assigning the current row does nothing. Any other row marks the dock changed and
				// rearranges the bars unless layout is suspended.
				if (rowIndex != value)
				{
					rowIndex = value;
					MarkDockChanged = true;
					if (commandManager != null && !commandManager.IsLayoutSuspended)
						commandManager.ArrangeCommandBars();
				}
			}
		}

		internal Point BandLocation
		{
			get { return dockLocation; }
		}

		internal int PackRow
		{
			get { return rowIndex; }
		}

		internal Point MergeLocation
		{
			get { return mergeLocation; }
		}

		internal UIRebar DockPanel
		{
			// Null while the bar floats or sits in something other than a rebar. DragBar uses the
			// null case to treat the bar as floating.
			get { return ParentBand as UIRebar; }
		}

		private bool IsVertical
		{
			// Left and right docks run the bar vertically, so lengths along the row are read from
			// Height and thicknesses from Width.
			get { return dockStyle == BarsDockStyle.Left || dockStyle == BarsDockStyle.Right; }
		}

		#endregion

		#region Rows and docking

		internal Point GetDockLocation()
		{
			return dockLocation;
		}

		internal void SetDockLocation(Point location)
		{
			dockLocation = location;
		}

		internal SubRow GetSubRow()
		{
			return subRow;
		}

		internal void SetSubRow(SubRow row)
		{
			subRow = row;
		}

		internal Form GetFloatingForm()
		{
			return floatingForm;
		}

		/// <summary>Gets the window the bar floats in, or null while it is docked.</summary>
		internal FloatingBarWindow B()
		{
			return floatingForm;
		}

		/// <summary>
		/// Puts the bar in a floating window at FloatingLocation, or takes it out of the window when it docks again.
		/// </summary>
		internal void SetFloating(bool floating)
		{
			// The bar leaves its row first, so the row no longer lays it out. The window is
			// created once and owned by the manager's parent form. ParentBand is cleared so
			// DragBar treats the bar as floating.
			if (floating)
			{
				if (subRow != null)
					subRow.BarsCollection.Remove(this);
				if (floatingForm == null)
				{
					floatingForm = new FloatingBarWindow(this);
					if (commandManager != null)
						floatingForm.Owner = commandManager.GetParentForm();
				}
				ParentBand = null;
				floatingForm.Place();
				if (!floatingForm.Visible)
					floatingForm.Show();
			}
			else if (floatingForm != null)
			{
				// The field is cleared before the window closes, so anything run by Close or
				// Dispose already sees the bar as docked. The bar is removed from the window's
				// controls first, because disposing a form disposes its child controls.
				FloatingBarWindow form = floatingForm;
				floatingForm = null;
				form.Controls.Remove(this);
				form.Close();
				form.Dispose();
			}
		}

		/// <summary>
		/// The screen location of the bar's floating window.
		/// </summary>
		[Browsable(false)]
		public Point FloatingLocation
		{
			get { return floatingLocation; }
			set
			{
				// The value is kept while the bar is docked and is pushed to the window at once
				// while it floats.
				floatingLocation = value;
				if (floatingForm != null)
					floatingForm.Location = value;
			}
		}

		/// <summary>
		/// The size of the bar while it floats.
		/// </summary>
		[Browsable(false)]
		public Size FloatingSize
		{
			get
			{
				// With no size set, the floating size is the full length by the row height. For
				// example, fullSize 120 and rowHeight 24 give 120×24.
				if (floatingSize.IsEmpty)
					return new Size(GetFullSize(), rowHeight);
				return floatingSize;
			}
			set { floatingSize = value; }
		}

		internal int GetOrder()
		{
			return CreationOrder;
		}

		internal bool IsStretched()
		{
			return commandBarType == CommandBarType.Menu;
		}

		internal bool NeedsLayout()
		{
			return needsLayout;
		}

		internal bool CanReturnToDock()
		{
			return !dragging;
		}

		/// <summary>Gets the length of the bar along its row with all its buttons shown.</summary>
		internal int GetFullSize()
		{
			if (needsLayout)
				RecalcBounds();
			return fullSize;
		}

		/// <summary>Gets the smallest length of the bar along its row (its grip, first button and chevron).</summary>
		internal int GetMinSize()
		{
			if (needsLayout)
				RecalcBounds();
			return minSize;
		}

		internal bool IsFullShown
		{
			// True when the bar's length along its row, Height for vertical docks and Width
			// otherwise, reaches the length that shows every button.
			get { return (IsVertical ? Height : Width) >= GetFullSize(); }
		}

		internal void ResetFullShown()
		{
			forceFullShown = false;
			pendingShowFull = false;
		}

		internal void ShowFull(bool value)
		{
			pendingShowFull = false;
			// A menu bar keeps the length of its row. Passing false only clears the pending flag.
			if (value && !IsStretched())
			{
				if (IsVertical)
					Height = GetFullSize();
				else
					Width = GetFullSize();
			}
		}

		internal void OnGetMinWidthAndHeight()
		{
			LayoutItems();
		}

		internal void SetLeft(int left)
		{
			Left = left;
			// Moving the bar asks its row to arrange around it. This is skipped while the bar is
			// being added, while the row's layout is locked or disabled, or when the row runs
			// vertically.
			if (subRow != null && !isAddingToRow && !subRow.IsLayoutLocked && subRow.LayoutEnabled && subRow.Horizontal)
				subRow.ArrangeHorizontal(this, 0);
		}

		internal void SetTop(int top)
		{
			Top = top;
			if (subRow != null && !isAddingToRow && !subRow.IsLayoutLocked && subRow.LayoutEnabled && !subRow.Horizontal)
				subRow.ArrangeVertical(this, 0);
		}

		internal void SetJustifiedWidth(int x)
		{
			// Keeps the Y of the dock location and replaces only its X.
			SetDockLocation(new Point(x, dockLocation.Y));
		}

		internal void SetJustifiedHeight(int y)
		{
			SetDockLocation(new Point(dockLocation.X, y));
		}

		internal void MoveToRow(int row)
		{
			// Goes through the RowIndex setter, so the bars are rearranged as well.
			RowIndex = row;
		}

		internal Guid GetParentId()
		{
			return parentId;
		}

		internal void SetParentId(Guid id)
		{
			parentId = id;
		}

		internal void SetMergeLocation(Point location)
		{
			mergeLocation = location;
		}

		internal void ApplyMergeLocation(bool dock)
		{
			if (!mergeLocation.IsEmpty)
			{
				SetDockLocation(mergeLocation);
				Location = mergeLocation;
			}
		}

		internal void CopyMergeLayout(UICommandBar source, UICommandManager manager)
		{
			// Copies the fields directly, bypassing the setters, then marks the dock changed and
			// rearranges whether or not the manager's layout is suspended.
			dockStyle = source.dockStyle;
			MergeRowOrder = source.MergeRowOrder;
			mergeLocation = source.mergeLocation;
			MarkDockChanged = true;
			manager.ArrangeCommandBars();
		}

		/// <summary>Gives the bar back its own commands after an MDI merge.</summary>
		internal void Unmerge()
		{
			// The reverted collection is taken before the merged one is detached and reset. Doing
			// it the other way round would read from a collection that was already reset.
			UICommandCollection restored = commands.RevertMerge();
			commands.DetachAndReset();
			commands = restored;
			RecalcBounds();
		}

		/// <summary>Resolves the commands of the bar against the manager again.</summary>
		internal void Initialize()
		{
			ResolveCommands(commands);
			RecalcBounds();
		}

		private void ResolveCommands(UICommandCollection collection)
		{
			// Binding runs recursively through every subcommand. A command already bound is
			// skipped. A separator is bound to the manager's separator command. A keyed command is
			// bound to the manager's command with the same key, but never to itself. Commands with
			// an empty key are not looked up.
			if (commandManager == null)
				return;
			foreach (UICommand command in collection)
			{
				if (command.BaseCommand == null)
				{
					if (command.CommandType == CommandType.Separator)
						command.a(commandManager.s());
					else if (command.Key.Length > 0)
					{
						UICommand baseCommand = commandManager.Commands.FindByKey(command.Key);
						if (baseCommand != null && baseCommand != command)
							command.a(baseCommand);
					}
				}
				ResolveCommands(command.Commands);
			}
		}

		#endregion

		#region Layout of the buttons

		private bool ShowsText(UICommand command)
		{
			// A menu bar always shows text. A toolbar button shows text only when it has no image.
			return commandBarType == CommandBarType.Menu || GetImage(command) == null;
		}

		internal Image GetImage(UICommand command)
		{
			// The Image property wins, and it falls back to the base command's image. Otherwise
			// ImageIndex is checked against the chosen image list. An index out of range yields
			// null, so the button shows its text.
			if (command.Image != null)
				return command.Image;
			ImageList list = ((IContextMenuEditor)this).ImageList(command);
			if (list != null && command.ImageIndex >= 0 && command.ImageIndex < list.Images.Count)
				return list.Images[command.ImageIndex];
			return null;
		}

		private Size MeasureItem(UICommand command)
		{
			// A separator is 6 pixels along the row. Its height of 0 in a horizontal bar leaves
			// the row thickness to the other buttons.
			if (command.CommandType == CommandType.Separator)
				return IsVertical ? new Size(Width, SeparatorWidth) : new Size(SeparatorWidth, 0);
			// Example: with a font height of 13 the height starts at 19. A 16×16 image makes the
			// width 6+18=24 and the height max(19,22)=22. A toolbar button with that image shows
			// no text. A drop-down arrow adds 8, giving 32×22. Text is measured without its
			// mnemonic ampersands.
			int width = ItemPadding;
			int height = Font.Height + 6;
			Image image = GetImage(command);
			if (image != null)
			{
				Size imageSize = ((IContextMenuEditor)this).SmallImageSize;
				width += imageSize.Width + 2;
				height = Math.Max(height, imageSize.Height + 6);
			}
			if (ShowsText(command))
				width += TextRenderer.MeasureText(command.N(), Font).Width;
			if (command.IsParent && commandBarType != CommandBarType.Menu)
				width += 8;
			return new Size(width, height);
		}

		/// <summary>
		/// Recalculates the buttons of the bar and its full and minimum sizes.
		/// </summary>
		internal void RecalcBounds()
		{
			// Collection callbacks can still arrive after the control is disposed. They then do
			// nothing.
			if (IsDisposed)
				return;
			needsLayout = false;
			items.Clear();
			// A menu bar has no grip, only a 2-pixel margin.
			int grip = commandBarType == CommandBarType.Menu ? 2 : GripWidth;
			int length = grip;
			// The bar's thickness across the row is never less than 22 pixels. The tallest button
			// (or widest, when vertical) raises it.
			int thickness = 22;
			// first is the end of the first visible button. 0 means none has been placed yet.
			int first = 0;
			{
				foreach (UICommand command in commands)
				{
					// Hidden commands get no button, so a button's index can differ from its
					// command's index.
					if (!command.IsVisible)
						continue;
					CommandBarItem item = new CommandBarItem(command, command.Text);
					item.CommandBar = this;
					item.Enabled = command.IsEnabled;
					item.IsChecked = command.IsChecked;
					Size size = MeasureItem(command);
					if (IsVertical)
					{
						// A vertical button starts 1 pixel in and is at least as wide as the
						// thickness so far. LayoutItems later sets every button to the final
						// width.
						item.Bounds = new Rectangle(1, length, Math.Max(size.Width, thickness), size.Height);
						length += size.Height;
						thickness = Math.Max(thickness, size.Width);
					}
					else
					{
						item.Bounds = new Rectangle(length, 1, size.Width, size.Height);
						length += size.Width;
						thickness = Math.Max(thickness, size.Height);
					}
					if (first == 0)
						first = length;
					items.Add(item);
				}
			}
			// Example toolbar: grip 8 and buttons 24, 6 and 40 make length 78, so fullSize is 80.
			// first is 32, so minSize is max(32,8)+2+12=46. A bar with one button gets no chevron
			// allowance.
			fullSize = length + 2;
			// At its smallest the bar keeps its first button and, when more follow, the chevron that shows them.
			minSize = Math.Max(first, grip) + 2 + (items.Count > 1 ? ChevronWidth : 0);
			// The thickness plus a 2-pixel margin becomes the bar's cross size and the height of
			// its row.
			rowHeight = thickness + 2;
			if (IsVertical)
				Width = rowHeight;
			else
				Height = rowHeight;
			// A toolbar is cut to its row's length but never below minSize. With fullSize 80, a
			// row of 60 gives 60 and a row of 40 gives 46. The bar then no longer fits, and
			// SubRow.SplitOverflowingBars moves bars to a partner row. A row of length 0, or no
			// row at all, keeps the full size.
			if (!IsStretched())
			{
				int size = fullSize;
				int rowLength = subRow == null ? 0 : (subRow.Horizontal ? subRow.RowBounds.Width : subRow.RowBounds.Height);
				if (rowLength > 0 && size > rowLength)
					size = Math.Max(minSize, rowLength);
				if (IsVertical)
					Height = size;
				else
					Width = size;
			}
			else if (subRow != null)
			{
				// A menu bar stretches over the whole length of its row.
				if (IsVertical)
					Height = subRow.RowBounds.Height;
				else
					Width = subRow.RowBounds.Width;
			}
			// Visibility depends on the final length, so the buttons are laid out only after the
			// size is set.
			LayoutItems();
			Invalidate();
		}

		private void LayoutItems()
		{
			// Null means no button is hidden. It is rebuilt on every layout.
			hiddenItems = null;
			int length = IsVertical ? Height : Width;
			bool overflows = false;
			foreach (CommandBarItem item in items)
			{
				if ((IsVertical ? item.Bounds.Bottom : item.Bounds.Right) > length)
					overflows = true;
			}
			// A bar too short for its buttons ends in a chevron that shows the rest in a popup.
			CustomizeItem = null;
			// The chevron takes the last 12 pixels, and buttons must end before it. For example,
			// with width 60 and buttons ending at 32, 38 and 78, the limit becomes 48: the first
			// two buttons show and the third is hidden. The command is created once and reused, so
			// the paint code's comparison with selectedCommand stays valid across layouts.
			if (overflows)
			{
				length -= ChevronWidth;
				if (overflowCommand == null)
					overflowCommand = new UICommand();
				CustomizeItem = new CommandBarItem(overflowCommand, "");
				CustomizeItem.CommandBar = this;
				CustomizeItem.Bounds = IsVertical ? new Rectangle(1, length, Width - 2, ChevronWidth) : new Rectangle(length, 1, ChevronWidth, Height - 2);
			}
			// Each button is stretched to the bar's thickness minus 2. Hidden buttons are copied
			// into new items, because the overflow popup rewrites the bounds of the items it lays
			// out and must not move the bar's own buttons.
			foreach (CommandBarItem item in items)
			{
				Rectangle bounds = item.Bounds;
				if (IsVertical)
					bounds.Width = Width - 2;
				else
					bounds.Height = Height - 2;
				item.Bounds = bounds;
				item.Visible = IsVertical ? bounds.Bottom <= length : bounds.Right <= length;
				if (!item.Visible)
				{
					if (hiddenItems == null)
						hiddenItems = new ItemCollection(this);
					CommandBarItem hidden = new CommandBarItem(item.Command, item.Text);
					hidden.CommandBar = this;
					hidden.Enabled = item.Enabled;
					hidden.IsChecked = item.IsChecked;
					hiddenItems.Add(hidden);
				}
			}
		}

		#endregion

		#region Painting

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			graphics.Clear(SystemColors.Control);
			if (commandBarType != CommandBarType.Menu)
			{
				// The grip of a toolbar is a column of 1-pixel dots, 3 pixels apart and 3 pixels
				// from the start edge. A menu bar has no grip.
				for (int i = 3; i < (IsVertical ? Width : Height) - 3; i += 3)
				{
					Rectangle dot = IsVertical ? new Rectangle(i, 3, 1, 1) : new Rectangle(3, i, 1, 1);
					graphics.FillRectangle(SystemBrushes.ControlDark, dot);
				}
			}
			foreach (CommandBarItem item in items)
			{
				if (item.Visible)
					PaintItem(graphics, item);
			}
			if (CustomizeItem != null)
			{
				Rectangle bounds = CustomizeItem.Bounds;
				// The chevron paints sunken while its popup is open (OpenMenu sets selectedCommand
				// to overflowCommand) and raised while the mouse is over it.
				if (childMenu != null && selectedCommand == overflowCommand)
					ControlPaint.DrawBorder3D(graphics, bounds, Border3DStyle.SunkenOuter);
				else if (CustomizeItem == hotItem)
					ControlPaint.DrawBorder3D(graphics, bounds, Border3DStyle.RaisedInner);
				// Two 3-step strokes meet on the right to form a chevron about 6 pixels tall,
				// centred in its slot.
				int cx = bounds.Left + bounds.Width / 2 - 3;
				int cy = bounds.Top + bounds.Height / 2 - 3;
				for (int i = 0; i < 3; i++)
				{
					graphics.DrawLine(SystemPens.ControlText, cx + i, cy + i, cx + i + 1, cy + i);
					graphics.DrawLine(SystemPens.ControlText, cx + i, cy + 6 - i, cx + i + 1, cy + 6 - i);
				}
			}
		}

		private void PaintItem(Graphics graphics, CommandBarItem item)
		{
			UICommand command = item.Command;
			Rectangle bounds = item.Bounds;
			if (command.CommandType == CommandType.Separator)
			{
				// A separator is a line across the middle of its slot, inset 2 pixels at both
				// ends.
				if (IsVertical)
					graphics.DrawLine(SystemPens.ControlDark, bounds.Left + 2, bounds.Top + bounds.Height / 2, bounds.Right - 2, bounds.Top + bounds.Height / 2);
				else
					graphics.DrawLine(SystemPens.ControlDark, bounds.Left + bounds.Width / 2, bounds.Top + 2, bounds.Left + bounds.Width / 2, bounds.Bottom - 2);
				return;
			}
			// A button paints pressed while the mouse holds it down or while its menu is open.
			bool pressed = item == pressedItem || (childMenu != null && selectedCommand == command);
			if (item.IsChecked || pressed)
				ControlPaint.DrawBorder3D(graphics, bounds, Border3DStyle.SunkenOuter);
			else if ((item == hotItem || item.GetHot()) && item.Enabled)
				ControlPaint.DrawBorder3D(graphics, bounds, Border3DStyle.RaisedInner);
			// The image sits half the padding (3 pixels) in from the left and is centred across
			// the button. A disabled button draws a greyed image. The image and text rectangles
			// are kept on the item for code that uses them later.
			int x = bounds.Left + ItemPadding / 2;
			Image image = GetImage(command);
			if (image != null)
			{
				Size imageSize = ((IContextMenuEditor)this).SmallImageSize;
				Rectangle imageBounds = new Rectangle(x, bounds.Top + (bounds.Height - imageSize.Height) / 2, imageSize.Width, imageSize.Height);
				if (item.Enabled)
					graphics.DrawImage(image, imageBounds);
				else
					ControlPaint.DrawImageDisabled(graphics, image, imageBounds.X, imageBounds.Y, BackColor);
				item.ImageRectangle = imageBounds;
				x += imageSize.Width + 2;
			}
			if (ShowsText(command))
			{
				Rectangle textBounds = new Rectangle(x, bounds.Top, bounds.Right - x, bounds.Height);
				item.TextRectangle = textBounds;
				TextRenderer.DrawText(graphics, command.Text, Font, textBounds, item.Enabled ? ForeColor : SystemColors.GrayText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
			}
			if (command.IsParent && commandBarType != CommandBarType.Menu)
			{
				// The drop-down arrow is a 5-pixel-wide triangle placed 7 pixels from the right
				// edge, inside the 8 pixels MeasureItem added for it.
				int ax = bounds.Right - 7;
				int ay = bounds.Top + bounds.Height / 2 - 1;
				graphics.FillPolygon(SystemBrushes.ControlText, new Point[] { new Point(ax, ay), new Point(ax + 5, ay), new Point(ax + 2, ay + 3) });
			}
		}

		#endregion

		#region Mouse

		/// <summary>Gets the button at a point of the bar.</summary>
		internal CommandBarItem a(int x, int y)
		{
			// Hidden buttons and separators are never hit. The chevron is tested after the
			// buttons. Null means empty space, which OnMouseDown treats as the grip when the point
			// lies in it.
			foreach (CommandBarItem item in items)
			{
				if (item.Visible && item.Bounds.Contains(x, y) && item.Command.CommandType != CommandType.Separator)
					return item;
			}
			if (CustomizeItem != null && CustomizeItem.Bounds.Contains(x, y))
				return CustomizeItem;
			return null;
		}

		private void SetHotItem(CommandBarItem item)
		{
			// The old command gets MouseLeave before the new one gets MouseHover. Setting the same
			// item again raises neither.
			if (hotItem == item)
				return;
			if (hotItem != null)
				hotItem.Command.OnMouseLeave();
			hotItem = item;
			if (hotItem != null)
				hotItem.Command.OnMouseHover();
			Invalidate();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// The last point is kept for the menu code through IContextMenuEditor.MousePoint.
			mousePoint = new Point(e.X, e.Y);
			if (dragging)
			{
				DragBar(e);
				return;
			}
			CommandBarItem item = a(e.X, e.Y);
			SetHotItem(item);
			// With a menu open, moving onto another parent button opens its menu. The chevron's
			// command has no subcommands, so it is not a parent and hovering on it does not switch
			// menus.
			if (item != null && childMenu != null && item.Command.IsParent && selectedCommand != item.Command)
				OpenMenu(item);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			// During a drag the hot button is kept even when the mouse leaves the bar.
			if (!dragging)
				SetHotItem(null);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button != MouseButtons.Left)
				return;
			CommandBarItem item = a(e.X, e.Y);
			if (item == null)
			{
				// Pressing in the first 8 pixels of a toolbar starts a drag. Capture keeps mouse
				// messages coming while the pointer leaves the bar.
				bool onGrip = IsVertical ? e.Y < GripWidth : e.X < GripWidth;
				if (onGrip && commandBarType != CommandBarType.Menu)
				{
					dragging = true;
					dragStart = new Point(e.X, e.Y);
					Capture = true;
				}
				return;
			}
			if (!item.Enabled)
				return;
			// Parent buttons and the chevron open their menu on press and raise no Click. Pressing
			// the button whose menu is open closes that menu.
			if (item.Command.IsParent || item == CustomizeItem)
			{
				if (childMenu != null && selectedCommand == item.Command)
					ChildMenu = null;
				else
					OpenMenu(item);
				return;
			}
			pressedItem = item;
			Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// Ending a drag records where the bar now is as its dock location, then calls the
			// row's FullDown.
			if (dragging)
			{
				dragging = false;
				Capture = false;
				SetDockLocation(Location);
				if (subRow != null)
					subRow.FullDown(true);
				return;
			}
			// A click fires only when the release is over the same enabled button. Moving off the
			// button before releasing cancels it.
			CommandBarItem item = pressedItem;
			pressedItem = null;
			Invalidate();
			if (item != null && item == a(e.X, e.Y) && item.Enabled)
				item.Command.PerformOnClick();
		}

		/// <summary>
		/// Moves the bar with the mouse along its row, or to another row or rebar of the form, or moves its floating window.
		/// </summary>
		private void DragBar(MouseEventArgs e)
		{
			UIRebar rebar = DockPanel;
			Point screen = PointToScreen(new Point(e.X, e.Y));
			if (rebar == null)
			{
				// The grip of a floating bar hands the move to its window, which keeps the point it was taken by under
				// the pointer and docks the bar when it is dropped on an edge of the form.
				dragging = false;
				Capture = false;
				if (floatingForm != null)
				{
					// Example: if the grip point was at screen (104,110) and the window at
					// (100,100), the offset is (4,10). With the pointer at (130,115) the window
					// moves to (126,105). The window then takes over the drag and the mouse
					// capture.
					Point held = PointToScreen(dragStart);
					Point offset = new Point(held.X - floatingForm.Left, held.Y - floatingForm.Top);
					floatingForm.Location = new Point(screen.X - offset.X, screen.Y - offset.Y);
					floatingForm.move = new FloatingBarMove(this, ResizeMode.Floating, held, offset);
					floatingForm.resizeMode = ResizeMode.Floating;
					floatingForm.moveStart = held;
					floatingForm.Capture = true;
				}
				return;
			}
			// The rebar's area is widened by one row height on every side. A pointer within that
			// margin, for example 24 pixels beyond the edge, keeps the bar docked.
			Point inRebar = rebar.PointToClient(screen);
			Rectangle zone = rebar.ClientRectangle;
			zone.Inflate(rowHeight, rowHeight);
			if (!zone.Contains(inRebar))
			{
				// Dragged out of the rebar: the bar floats and its window follows the mouse.
				dragging = false;
				Capture = false;
				// The floating location keeps the grip point under the pointer. The DockStyle
				// setter starts the rearrangement. floatingForm is set only by SetFloating, so it
				// is checked afterwards before the window takes over the capture.
				FloatingLocation = new Point(screen.X - dragStart.X, screen.Y - dragStart.Y);
				edi = true;
				DockStyle = BarsDockStyle.Floating;
				if (floatingForm != null)
				{
					floatingForm.move = new FloatingBarMove(this, ResizeMode.Floating, screen, dragStart);
					floatingForm.resizeMode = ResizeMode.Floating;
					floatingForm.moveStart = screen;
					floatingForm.Capture = true;
				}
				return;
			}
			int row = rebar.GetRowIndexAt(inRebar);
			// A bar alone in its row keeps it rather than make a new row of its own (the only bar of a rebar would
			// empty the rebar for a moment and lose the mouse capture); dragged on, it floats.
			if (row != rowIndex && (subRow.BarsCollection.Count > 1 || rebar.a(row, false).Count > 0))
			{
				// The new location is the pointer minus the grip offset, clamped at 0. The
				// location and dock location are set before RowIndex, whose setter rearranges the
				// bars at once unless layout is suspended.
				Point location = new Point(Math.Max(0, inRebar.X - dragStart.X), Math.Max(0, inRebar.Y - dragStart.Y));
				SetDockLocation(location);
				Location = location;
				RowIndex = row;
				return;
			}
			// Within the same row the bar slides along it, clamped at 0. SetLeft and SetTop ask
			// the row to arrange around it.
			if (IsVertical)
				SetTop(Math.Max(0, inRebar.Y - dragStart.Y));
			else
				SetLeft(Math.Max(0, inRebar.X - dragStart.X));
		}

		/// <summary>
		/// Opens the drop-down menu of a button under it.
		/// </summary>
		private void OpenMenu(CommandBarItem item)
		{
			// Closing the previous menu first disposes its popup and clears selectedCommand. The
			// new selection is set next, and childMenu is assigned directly rather than through
			// the setter, so the new selection is not cleared. The popup's settings come from the
			// manager's visual style, or defaults without a manager.
			ChildMenu = null;
			UIPopupSettings settings = commandManager != null ? commandManager.GetPopupSettings(commandManager.VisualStyle) : new UIPopupSettings();
			selectedCommand = item.Command;
			UIContextMenuPopup menu = new UIContextMenuPopup(item.Command.Commands, item, this, settings, true);
			childMenu = menu;
			Invalidate();
			if (IsVertical)
				menu.fru = false;
			// The popup gets the button's top-left corner in screen coordinates.
			menu.b(PointToScreen(item.Bounds.Location));
		}

		protected override AccessibleObject CreateAccessibilityInstance()
		{
			return new UICommandBarAccessibleObject(this);
		}

		#endregion

		#region Menus

		/// <summary>Gets the format styles of the bar's buttons.</summary>
		internal UIStateStyles O()
		{
			// Created on first use and kept.
			if (stateStyles == null)
				stateStyles = new UIStateStyles();
			return stateStyles;
		}

		/// <summary>Gets the view the bar's menus draw their images with.</summary>
		internal View u()
		{
			return commandManager == null ? View.SmallIcons : commandManager.View;
		}

		/// <summary>Gets whether moving from one menu of the bar to the next (left and right keys) applies.</summary>
		internal bool z()
		{
			return commandBarType == CommandBarType.Menu || menuMode;
		}

		/// <summary>Gets whether the menus of the bar follow the mouse.</summary>
		internal bool H()
		{
			return childMenu != null || menuMode;
		}

		/// <summary>Sets whether a button of the bar is held down.</summary>
		internal void d(bool value)
		{
			// Releasing the button also forgets which item was pressed.
			pressed = value;
			if (!value)
				pressedItem = null;
			Invalidate();
		}

		/// <summary>Whether the designer may change the bar's commands: not when it is inherited read-only.</summary>
		internal bool AllowChangeCollectionByUser()
		{
			// A bar not sited in a container may always change. A sited bar without an inheritance
			// service may not.
			if (Container == null)
				return true;
			System.ComponentModel.Design.IInheritanceService inheritance = (System.ComponentModel.Design.IInheritanceService)GetService(typeof(System.ComponentModel.Design.IInheritanceService));
			if (inheritance != null)
				return inheritance.GetInheritanceAttribute(this) != InheritanceAttribute.InheritedReadOnly;
			return false;
		}

		/// <summary>Sets whether the bar is in menu mode (a menu of it open or its buttons keyboard-selected).</summary>
		internal void e(bool value)
		{
			// Leaving menu mode also clears the keyboard-open flag and the hot button.
			menuMode = value;
			if (!value)
			{
				ecf = false;
				SetHotItem(null);
			}
			Invalidate();
		}

		/// <summary>Sets the menu open under a button of the bar (null closes it).</summary>
		internal void a(UIContextMenuPopup menu)
		{
			ChildMenu = menu;
		}

		/// <summary>Selects the button at an index (-1 selects none).</summary>
		internal void g(int index)
		{
			// The index is into the visible buttons, not the commands. An index out of range
			// selects none.
			SetHotItem(index >= 0 && index < items.Count ? items.GetItemAt(index) : null);
		}

		/// <summary>Selects the button of a command (null selects none).</summary>
		internal void g(UICommand command)
		{
			SetHotItem(command == null ? null : items[command]);
		}

		/// <summary>
		/// After the menu of <paramref name="item"/> closed from the keyboard: opens the menu of the next
		/// (<paramref name="next"/>) or previous (<paramref name="previous"/>) button, or keeps the button selected.
		/// </summary>
		internal void a(CommandBarItem item, bool next, bool previous)
		{
			// With no current button, or with neither direction asked for, the bar stays in menu
			// mode only if the button still exists, and that button stays selected.
			CommandBarItem current = item == null ? null : items[item.Command];
			if (current == null || (!next && !previous))
			{
				e(current != null);
				SetHotItem(current);
				return;
			}
			int count = items.Count;
			int index = items.IndexOf(current);
			// The search wraps around the buttons and skips hidden, disabled and separator
			// buttons. The double modulo handles the negative remainder C# gives. Example with 5
			// buttons: next from index 4 gives (5%5+5)%5=0, and previous from 0 gives
			// (-1%5+5)%5=4. If nothing qualifies, nothing changes.
			for (int i = 1; i < count; i++)
			{
				CommandBarItem candidate = items.GetItemAt(((next ? index + i : index - i) % count + count) % count);
				if (candidate.Visible && candidate.Enabled && candidate.Command.CommandType != CommandType.Separator)
				{
					SetHotItem(candidate);
					if (candidate.Command.IsParent)
						OpenMenu(candidate);
					return;
				}
			}
		}

		/// <summary>Makes the bar the floating bar of a command's torn-off menu.</summary>
		internal void a(UICommand command)
		{
			// Each subcommand is added as a new command bound to the original command, so the
			// bar's buttons follow it. Each Add calls OnCommandAdded, which rebuilds the buttons.
			// The title is the command text without its ampersands.
			OwnerCommand = command;
			Text = command.N();
			foreach (UICommand child in command.Commands)
				commands.Add(new UICommand(child.BaseCommand != null ? child.BaseCommand : child));
		}

		/// <summary>
		/// Lays out a button of the bar at (x, y), as the overflow popup shows it; returns its size.
		/// </summary>
		internal Size a(Graphics graphics, CommandBarItem item, int x, int y, StringFormat format, UIFormatStyle style, bool inPopup)
		{
			// The bounds of the item are rewritten for the popup, which is why hidden buttons are
			// separate copies. A separator takes the row height minus 2. Text starts 2 pixels
			// after the image, or half the padding in, and its width never goes below 0.
			Size size = MeasureItem(item.Command);
			if (item.Command.CommandType == CommandType.Separator)
				size = new Size(SeparatorWidth, rowHeight - 2);
			item.Bounds = new Rectangle(x, y, size.Width, size.Height);
			Image image = GetImage(item.Command);
			Size imageSize = ((IContextMenuEditor)this).SmallImageSize;
			item.ImageRectangle = image == null ? Rectangle.Empty : new Rectangle(x + ItemPadding / 2, y + (size.Height - imageSize.Height) / 2, imageSize.Width, imageSize.Height);
			int textLeft = image == null ? x + ItemPadding / 2 : item.ImageRectangle.Right + 2;
			item.TextRectangle = new Rectangle(textLeft, y, Math.Max(0, item.Bounds.Right - textLeft), size.Height);
			return size;
		}

		/// <summary>
		/// Gives the buttons of a row the row's height, keeping their images and texts centred.
		/// </summary>
		internal static void a(int rowHeight, ItemCollection row, TextAlign align)
		{
			foreach (ItemBase item in row)
			{
				// The offset is taken before the height changes. For example, a 22-pixel item in a
				// 30-pixel row moves its image down 4 pixels, while its text rectangle spans the
				// whole row from the item's top.
				int offset = (rowHeight - item.Bounds.Height) / 2;
				item.Bounds.Height = rowHeight;
				item.TextRectangle.Height = rowHeight;
				item.TextRectangle.Y = item.Bounds.Y;
				if (!item.ImageRectangle.IsEmpty)
					item.ImageRectangle.Y += offset;
			}
		}

		/// <summary>
		/// Draws a button of the bar where a popup shows it.
		/// </summary>
		internal void a(Graphics graphics, ThemeRenderer renderer, CommandBarItem item, UIStateStyles styles, StringFormat format, Rectangle clip)
		{
			// Buttons outside the clip are skipped. The others are drawn as on the bar.
			if (!Rectangle.Intersect(clip, item.Bounds).IsEmpty)
				PaintItem(graphics, item);
		}

		#endregion

		#region ICommandCollectionOwner

		UICommandManager ICommandCollectionOwner.GetCommandManager()
		{
			return commandManager;
		}

		bool ICommandCollectionOwner.IsInitializing
		{
			// Without a manager the commands count as initializing.
			get { return commandManager == null || commandManager.IsInitializing; }
		}

		ISite ICommandCollectionOwner.OwnerSite
		{
			get
			{
				if (Site != null)
					return Site;
				return commandManager == null ? null : commandManager.Site;
			}
		}

		ImageList ICommandCollectionOwner.GetImageList(bool smallIcons, UICommand cmd)
		{
			if (commandManager == null)
				return null;
			return smallIcons ? commandManager.ImageList : commandManager.LargeImageList;
		}

		void ICommandCollectionOwner.OnInvalidateCommand()
		{
			// Any change to a command rebuilds all the buttons.
			RecalcBounds();
		}

		void ICommandCollectionOwner.OnCommandAdded(CommandCollectionChangedEventArgs e)
		{
			// A command added at the top level is bound again against the manager. The row is
			// invalidated because the bar's length may have changed.
			if (e.ParentCommand == null && commandManager != null)
				ResolveCommands(commands);
			RecalcBounds();
			if (subRow != null)
				((ICommandBarOwner)subRow).Invalidate();
		}

		void ICommandCollectionOwner.OnCommandRemoved(CommandCollectionChangedEventArgs e)
		{
			RecalcBounds();
			if (subRow != null)
				((ICommandBarOwner)subRow).Invalidate();
		}

		/// <summary>
		/// Clicks on commands with subcommands leave the menus open.
		/// </summary>
		void ICommandCollectionOwner.OnCommandClicked(CommandEventArgs e)
		{
			// A click on a command of a drop-down menu closes the menus of the bar.
			if (!e.Command.IsParent)
				ChildMenu = null;
		}

		/// <summary>
		/// The bar takes no action on these child notifications.
		/// </summary>
		void ICommandCollectionOwner.OnCommandHover(CommandEventArgs e)
		{
		}

		void ICommandCollectionOwner.OnCommandMouseLeave(CommandEventArgs e)
		{
		}

		void ICommandCollectionOwner.OnCommandPopUp(CommandEventArgs e)
		{
		}

		void ICommandCollectionOwner.OnCommandCloseUp(CommandEventArgs e)
		{
		}

		void ICommandCollectionOwner.OnCommandExpanded(CommandEventArgs e)
		{
		}

		void ICommandCollectionOwner.OnCommandCollapsed(CommandEventArgs e)
		{
		}

		void ICommandCollectionOwner.OnCommandControlValueChanged(CommandEventArgs e)
		{
		}

		#endregion

		#region IContextMenuEditor

		Form IContextMenuEditor.FindForm
		{
			get { return FindForm(); }
		}

		Font IContextMenuEditor.Font
		{
			get { return Font; }
		}

		Point IContextMenuEditor.MousePoint
		{
			get { return mousePoint; }
			set { mousePoint = value; }
		}

		bool IContextMenuEditor.ShowToolTips
		{
			get { return commandManager != null && commandManager.ShowToolTipOnMenus; }
		}

		bool IContextMenuEditor.CanUseThemes
		{
			get { return commandManager != null && commandManager.UseThemes && ThemeHelper.b(commandManager.VisualStyle != VisualStyle.Office2003); }
		}

		UICommandManager IContextMenuEditor.CommandManagerOwner
		{
			get { return commandManager; }
		}

		bool IContextMenuEditor.UseSmallImages
		{
			// Small images are used unless the manager shows large icons and has a large image
			// list.
			get { return commandManager == null || commandManager.View != View.LargeIcons || commandManager.LargeImageList == null; }
		}

		UICommandCollection IContextMenuEditor.Commands
		{
			get { return commands; }
		}

		Size IContextMenuEditor.LargeImageSize
		{
			// Without a manager the sizes fall back to 32×32 for large images and 16×16 for small
			// ones.
			get { return commandManager == null ? new Size(32, 32) : commandManager.LargeImageSize; }
		}

		Size IContextMenuEditor.SmallImageSize
		{
			get { return commandManager == null ? new Size(16, 16) : commandManager.SmallImageSize; }
		}

		VisualStyle IContextMenuEditor.RealStyle
		{
			get { return commandManager == null ? VisualStyle.Standard : commandManager.VisualStyle; }
		}

		DropDownAnimation IContextMenuEditor.RealAnimation
		{
			get
			{
				// An animation of Default, or no manager, maps to System.
				if (commandManager == null || commandManager.MenuAnimation == DropDownAnimation.Default)
					return DropDownAnimation.System;
				return commandManager.MenuAnimation;
			}
		}

		ImageList IContextMenuEditor.ImageList(UICommand cmd)
		{
			// The list follows UseSmallImages, so a command's ImageIndex indexes whichever list
			// that picks.
			return ((ICommandCollectionOwner)this).GetImageList(((IContextMenuEditor)this).UseSmallImages, cmd);
		}

		UICommand IContextMenuEditor.SelectedCommand
		{
			get { return selectedCommand; }
			set
			{
				// Repaints so the selected button's sunken state shows.
				selectedCommand = value;
				Invalidate();
			}
		}

		UIContextMenuPopup IContextMenuEditor.ChildMenu
		{
			get { return childMenu; }
			set { ChildMenu = value; }
		}

		private UIContextMenuPopup ChildMenu
		{
			set
			{
				// Setting the same popup is ignored. The old popup is disposed after the field is
				// swapped. selectedCommand is cleared only when an old popup existed. Setting null
				// closes the menu.
				if (childMenu == value)
					return;
				UIContextMenuPopup old = childMenu;
				childMenu = value;
				if (old != null)
				{
					// The popup raises CloseUp of its command as it goes.
					selectedCommand = null;
					old.Dispose();
				}
				Invalidate();
			}
		}

		bool IContextMenuEditor.ShowInfrequentItems
		{
			// The manager's AlwaysShowFullMenus overrides the bar's own setting.
			get { return showInfrequentItems || (commandManager != null && commandManager.AlwaysShowFullMenus); }
			set { showInfrequentItems = value; }
		}

		#endregion

		#region ICommandItemsOwner

		Control ICommandItemsOwner.Control
		{
			get { return this; }
		}

		ItemCollection ICommandItemsOwner.LayoutItems
		{
			get { return items; }
		}

		UICommand ICommandItemsOwner.SelectedCommand
		{
			get { return selectedCommand; }
			set { selectedCommand = value; }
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

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			// Every value is written, defaults included. FloatingSize goes through its getter, so
			// a size derived from the full length is saved as an explicit size.
			writer.AddValue("Key", key);
			writer.AddValue("DockStyle", dockStyle);
			writer.AddValue("RowIndex", rowIndex);
			writer.AddValue("Location", Location);
			writer.AddValue("FloatingLocation", floatingLocation);
			writer.AddValue("FloatingSize", FloatingSize);
			writer.AddValue("Visible", Visible);
		}

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			// Missing entries keep their current values, and Visible defaults to true. The dock
			// style and row are compared with the current ones before being stored, so the dock is
			// marked changed only on a real change. They are then assigned to the fields,
			// bypassing the setters, so no rearrangement starts here. FloatingLocation goes
			// through its setter and moves an open floating window.
			key = (string)JanusLayoutReader.GetPropertyValue(reader, "Key", typeof(string), key);
			BarsDockStyle dock = (BarsDockStyle)JanusLayoutReader.GetPropertyValue(reader, "DockStyle", typeof(BarsDockStyle), dockStyle);
			int row = (int)JanusLayoutReader.GetPropertyValue(reader, "RowIndex", typeof(int), rowIndex);
			Point location = (Point)JanusLayoutReader.GetPropertyValue(reader, "Location", typeof(Point), Location);
			FloatingLocation = (Point)JanusLayoutReader.GetPropertyValue(reader, "FloatingLocation", typeof(Point), floatingLocation);
			floatingSize = (Size)JanusLayoutReader.GetPropertyValue(reader, "FloatingSize", typeof(Size), floatingSize);
			Visible = (bool)JanusLayoutReader.GetPropertyValue(reader, "Visible", typeof(bool), true);
			if (dock != dockStyle || row != rowIndex)
				MarkDockChanged = true;
			dockStyle = dock;
			rowIndex = row;
			initialRowIndex = row;
			SetDockLocation(location);
			Location = location;
		}

		#endregion
	}
}
