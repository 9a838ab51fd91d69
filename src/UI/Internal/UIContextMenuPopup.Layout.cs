using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI.CommandBars;
using View = Janus.Windows.UI.CommandBars.View;

namespace Janus.Windows.UI.Internal
{
	// The rest of the popup menu window: its constructor, the layout of its items and its showing at a point.
	internal partial class UIContextMenuPopup
	{
		// Room at the right of an item for the arrow of a parent command.
		private const int ArrowWidth = 19;

		/// <summary>
		/// Makes the popup of <paramref name="commands"/>, opened from <paramref name="item"/> (null for a context
		/// menu) of <paramref name="owner"/>. <paramref name="topLevel"/> marks a popup that is not a submenu of
		/// another one opened by the mouse: it closes when the application loses the activation and casts a shadow.
		/// </summary>
		internal UIContextMenuPopup(UICommandCollection commands, CommandBarItem item, IContextMenuEditor owner, UIPopupSettings settings, bool topLevel)
		{
			q();
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.Selectable, false);
			ftz = commands;
			frt = item;
			this.owner = owner;
			fsm = settings != null ? settings : new UIPopupSettings();
			ftd = topLevel;
			layoutItems = new ItemCollection(this);
			visualStyle = owner.RealStyle;
			fuh = owner.RealAnimation;
			fug = owner.CanUseThemes;
			ftf = false;
			ftl = owner.UseSmallImages;
			ftc = item != null && item.CommandBar != null && item == item.CommandBar.CustomizeItem;
			if (owner.Font != null)
				Font = owner.Font;
			fss = Size.Empty;
			fsh = Screen.PrimaryScreen.WorkingArea.Height;
			a();
			// A popup is closed (disposed) by its owner; the finalizer must not tear down a window of a closed display.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Lays out the items of the popup: one row per visible command, with a shared image column at the left,
		/// room for the shortcut texts and the arrows of parent commands; the overflow popup of a bar puts the
		/// hidden buttons of its row above them. Sizes the popup to hold them.
		/// </summary>
		internal void a(Graphics graphics, StringFormat format)
		{
			frq = false;
			layoutItems.Clear();
			toolbarButtons = null;
			ftg = false;
			scrollUpButton = null;
			scrollDownButton = null;
			expandButton = null;
			gripItem = null;
			fso = Rectangle.Empty;
			UIFormatStyle baseStyle = new UIFormatStyle(fsm.StateStyles.FormatStyle);
			int imageWidth = visualStyle == VisualStyle.Standard ? 0 : 22;
			int top = 2;
			int width = 0;
			ArrayList items = new ArrayList();
			ArrayList sizes = new ArrayList();
			foreach (UICommand command in ftz)
			{
				if (!command.IsVisible)
					continue;
				if (owner != null && !owner.ShowInfrequentItems && command.V())
					continue;
				CommandBarItem item = new CommandBarItem(command, command.Text);
				item.CommandBar = t();
				item.Enabled = command.IsEnabled;
				item.IsChecked = command.IsChecked;
				Size size = a(graphics, item, command.Text, command, format, baseStyle, ref imageWidth);
				items.Add(item);
				sizes.Add(size);
				if (size.Width > width)
					width = size.Width;
			}
			int shortcutWidth = 0;
			foreach (CommandBarItem item in items)
			{
				string shortcut = item.a();
				if (shortcut.Length > 0)
					shortcutWidth = Math.Max(shortcutWidth, (int)graphics.MeasureString(shortcut, Font).Width + 16);
			}
			int itemWidth = Math.Max(width + shortcutWidth + ArrowWidth, 100);
			int y = top;
			for (int i = 0; i < items.Count; i++)
			{
				CommandBarItem item = (CommandBarItem)items[i];
				Size size = (Size)sizes[i];
				item.Bounds = new Rectangle(2, y, itemWidth, size.Height);
				item.ImageRectangle = new Rectangle(2, y, imageWidth, size.Height);
				int textLeft = 2 + imageWidth + 4;
				item.TextRectangle = new Rectangle(textLeft, y, item.Bounds.Right - ArrowWidth - textLeft, size.Height);
				if (fue)
					item.frd = new Rectangle(item.Bounds.Right - imageWidth, y, imageWidth, size.Height);
				UICommand command = item.Command;
				if (command.Control != null && command.D())
				{
					Control control = command.Control;
					Rectangle controlBounds = new Rectangle(item.TextRectangle.Right - control.Width, y + (size.Height - control.Height) / 2, control.Width, control.Height);
					control.Enabled = item.Enabled;
					if (!Controls.Contains(control))
					{
						control.Resize += new EventHandler(a);
						control.MouseMove += new MouseEventHandler(a);
						control.LostFocus += new EventHandler(c);
						Controls.Add(control);
					}
					control.Bounds = controlBounds;
				}
				layoutItems.Add(item);
				y += size.Height;
			}
			int totalWidth = itemWidth + 4;
			int totalHeight = y + 2;
			fsn = new Rectangle(2, top, imageWidth, y - top);
			if (ftc)
			{
				int toolWidth = totalWidth;
				int toolHeight = a(graphics, ref toolWidth, 0, 0, format);
				totalWidth = Math.Max(totalWidth, toolWidth);
				totalHeight += toolHeight;
				fsn.Y += toolHeight;
			}
			fsq = new Rectangle(0, 0, totalWidth, totalHeight);
			fss = new Size(totalWidth, 0);
			fsl = false;
			Size = fsq.Size;
			baseStyle.hbh();
		}

		/// <summary>
		/// Shows the popup at a screen point (under or beside its parent item, kept on the screen) and runs its
		/// menu loop until it closes.
		/// </summary>
		internal void b(Point location)
		{
			ftj = new Rectangle(location, frt != null ? frt.Bounds.Size : Size.Empty);
			using (StringFormat format = new StringFormat())
			{
				format.FormatFlags |= StringFormatFlags.NoWrap | StringFormatFlags.MeasureTrailingSpaces;
				format.LineAlignment = StringAlignment.Center;
				format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
				// Measured without a window: the popup's window is made once it is placed and visible.
				using (Bitmap measure = new Bitmap(1, 1))
				using (Graphics graphics = Graphics.FromImage(measure))
				{
					a(graphics, format);
				}
			}
			Location = a(Size);
			if (frt != null && frt.Command != null)
				frt.Command.OnPopup();
			if (owner is UIContextMenu)
				((UIContextMenu)owner).OnPopupInternal();
			fsp = true;
			Visible = true;
			CreateControl();
			BringToFront();
			try
			{
				AccessibilityNotifyClients(AccessibleEvents.SystemMenuPopupStart, -1);
			}
			catch
			{
			}
			if (frp)
				g();
			else if (owner is UIContextMenu && ftq >= 0 && ftq < layoutItems.Count)
				b(layoutItems.GetItemAt(ftq));
			PopupMessageLoop.BeginLoop();
			try
			{
				k();
			}
			finally
			{
				PopupMessageLoop.EndLoop();
			}
			if (!IsDisposed)
				p();
		}
	}
}
