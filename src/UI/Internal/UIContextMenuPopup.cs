/*
 * Implements a borderless, topmost popup window that lists the commands of a command bar menu, a
 * context menu or a parent command, and links popups into a chain through owner (the parent) and
 * ChildMenu (the child). While a popup is open, k() runs its own Win32 message loop: it inspects
 * each queued mouse and keyboard message and decides whether to swallow it, pass it to a hosted
 * control, move the hot item, open or close a child popup, execute a command, or set ftr to end
 * the loop. Painting reruns the item layout whenever N() has set frq, then draws the background,
 * image area, items, special buttons and border in a look chosen by fug, ftf and visualStyle. Four
 * lazily created timers delay opening (frv) and closing (fry) child popups, repeat scroll or
 * expand actions (frx) and animate the showing of infrequent items (frw), and each one has its own
 * teardown method. Items can also be rearranged by drag and drop, and dragging the grip tears the
 * popup off into a floating command bar.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Security;
using System.Security.Permissions;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Janus.Windows.UI.CommandBars;
using View = Janus.Windows.UI.CommandBars.View;

namespace Janus.Windows.UI.Internal
{
	internal partial class UIContextMenuPopup : Control, IContextMenuEditor, ICommandItemsOwner
	{
		#region Variables

		/// <summary>
		/// When false, a WM_ACTIVATEAPP message reaching WndProc closes the whole popup hierarchy
		/// through p(). When true, that message is swallowed and the popups stay open.
		/// </summary>
		internal bool fro = false;
		/// <summary>
		/// Copied from the selectFirst argument when a parent popup opens this one as a child, and
		/// set by g() when Down reaches the expand button.
		/// </summary>
		internal bool frp = false;
		
        /// <summary>
        /// Layout-pending flag. OnPaint reruns a(Graphics, StringFormat) while it is set, and N()
        /// sets it, so every call to N() leads to a fresh layout on the next paint.
        /// </summary>
        private bool frq = true;

		private Size frr;
		/// <summary>
		/// Screen location handed to the drop shadow on resize. The shadow rectangle is always 4
		/// pixels wider and taller than Bounds.
		/// </summary>
		private Point frs;

		// Stores the active command
		internal CommandBarItem frt;
		// Opens the popup below the command bar
		internal bool fru = true;

		// Timers for showing and hiding popups.
		private Timer frv;
		/// <summary>
		/// Animation timer for showing infrequent items. M() creates it with a 25 ms interval, and
		/// its handler d() then speeds the interval up to 5 ms.
		/// </summary>
		private Timer frw;
		/// <summary>
		/// Repeat timer for scroll and expand buttons, driven through d(int). Its handler e()
		/// repeats the action of the hot button.
		/// </summary>
		private Timer frx;
		/// <summary>
		/// Delay timer that closes a child popup. c(int) starts it only if it does not exist yet,
		/// and A() releases it.
		/// </summary>
		private Timer fry;
		/// <summary>
		/// Component container created by q() and disposed in Dispose when disposing is true.
		/// </summary>
		private System.ComponentModel.IContainer frz;

		/// <summary>
		/// Items laid out in this popup. Navigation treats an item's ControlId as its index in this
		/// collection, so f() and g() step to neighbours by adding or subtracting one.
		/// </summary>
		internal ItemCollection layoutItems;
		/// <summary>
		/// Special buttons, each null when not shown. b(int, int) hit-tests them in a fixed order:
		/// expand, scroll up, scroll down, grip.
		/// </summary>
		private ItemBase scrollUpButton;
		private ItemBase scrollDownButton;
		private ItemBase expandButton;
		private ItemBase gripItem;
		/// <summary>
		/// Progress of the infrequent-items reveal. M() sets it to 1 before an animated reveal and
		/// to -1 for an immediate one, and each animation tick adds fst to it.
		/// </summary>
		private int fsf;
		/// <summary>
		/// Index of the first item scrolled into view. L() decrements it but never below 0, K()
		/// increments it, and f() and g() set it directly when keyboard navigation lands on an item
		/// outside the view.
		/// </summary>
		private int fsg;
		// The maximum height available for the popup.
		private int fsh;
		/// <summary>
		/// True when the popup opened on the opposite side of its anchor: above the bar instead of
		/// below, or to the left instead of to the right. The border painter uses it to pick the
		/// edge where the joining gap line is drawn.
		/// </summary>
		internal bool fsi;
		/// <summary>
		/// Working copy of the anchor rectangle ftj. a(Size) shifts it by header height or by a 3
		/// pixel overlap before it computes the location.
		/// </summary>
		private Rectangle fsj;
		/// <summary>
		/// True while the animated reveal of infrequent items runs. While set, V() items are not
		/// painted, hot styling and hot borders are suppressed, OnMouseMove does nothing, and
		/// a(Size) keeps the current fsi instead of recomputing it.
		/// </summary>
		private bool fsk;
		/// <summary>
		/// K() scrolls down only while this is set.
		/// </summary>
		private bool fsl = false;
		/// <summary>
		/// Settings that supply the state, image area, sidebar and infrequent-item styles. Child
		/// popups get settings derived from it through fsm.a(...).
		/// </summary>
		internal UIPopupSettings fsm;
		/// <summary>
		/// Image area rectangle along the side of the popup. Its width is added to the start of hot
		/// backgrounds and of special-button fills, so they begin beside the image column.
		/// </summary>
		private Rectangle fsn;
		/// <summary>
		/// Sidebar rectangle, painted with SidebarFormatStyle when it is not empty.
		/// </summary>
		private Rectangle fso;
		/// <summary>
		/// Gates OnMouseUp: a left mouse up executes the item under the cursor only while this is
		/// set. While it is false and fsk is set, the hit test in a(NativePoint) extends the popup
		/// bounds 13 pixels downward.
		/// </summary>
		private bool fsp = false;
		/// <summary>
		/// Outer frame rectangle. The background, the border, and the clip for style fills all use
		/// it.
		/// </summary>
		private Rectangle fsq;
		/// <summary>
		/// Drop shadow window. It is created when the popup becomes visible and destroyed when the
		/// popup is hidden or disposed.
		/// </summary>
		private DropShadowWindow fsr;
		/// <summary>
		/// Scroll button size. Its height is subtracted from the maximum height fsh, and its width
		/// insets the drag marker rectangle on both sides.
		/// </summary>
		private Size fss;
		/// <summary>
		/// Step added to fsf on each animation tick. It starts at 65, the first 25 ms tick resets
		/// it to 4, and later ticks triple it.
		/// </summary>
		private int fst = 65;
		/// <summary>
		/// Records the index where f() or g() started when navigation reached an item outside the
		/// scrolled view.
		/// </summary>
		private int fsu;
		/// <summary>
		/// Remembers the command whose hosted control had focus when M() showed infrequent items at
		/// once. The hot item is cleared in that case so focus is not disturbed.
		/// </summary>
		private UICommand fsv;
		/// <summary>
		/// Scroll direction: true after scrolling up (L(), or g() jumping back to an earlier item)
		/// and false after scrolling down (K(), or f() moving the view forward).
		/// </summary>
		private bool fsw;
		/// <summary>
		/// Number of trailing slots that f() treats as beyond the last scrollable item: lastVisible
		/// = Count - 1 - fsx. With 10 items and fsx = 1, lastVisible is 8.
		/// </summary>
		private int fsx = 1;
		
		/// <summary>
		/// Chooses the animated reveal in M(). It is cleared whenever a hosted control is placed
		/// during the tool-button layout, so popups with such controls reveal infrequent items at
		/// once.
		/// </summary>
		private bool fsy = false;
		/// <summary>
		/// When set, the next hot-item change stops the repeat timer, hides the tooltip and clears
		/// this flag. A repeat tick that fires while it is set runs M().
		/// </summary>
		private bool fsz = false;
		/// <summary>
		/// Delay for the pending expand given by ftb. When it is zero or negative, hovering the
		/// expand button starts no timer.
		/// </summary>
		private int fta;
		/// <summary>
		/// Pending expand request. While set, hot-item changes restart the repeat timer with fta.
		/// The flag is cleared when a button becomes hot, when ChildMenu changes, and when the
		/// repeat timer handles it.
		/// </summary>
		private bool ftb = false;
		/// <summary>
		/// Tool-button mode. When set, items are painted by the button-style routine, hit testing
		/// also covers toolbarButtons, measured text gets an extra suffix, the popup right-aligns
		/// with its anchor below a bar, and Up, Down or Right on an enabled parent item open its
		/// child.
		/// </summary>
		internal bool ftc = false;
		/// <summary>
		/// Passed on to every child popup. WndProc handles the activation messages only when it is
		/// set, and the drop shadow is created only when it is set.
		/// </summary>
		private bool ftd;
		/// <summary>
		/// Point where a drag started on the grip, in client coordinates. While it is non-empty and
		/// the left button moves beyond the grip, OnMouseMove tears the popup off. Mouse up and
		/// every button-up message in the loop clear it.
		/// </summary>
		private Point fte;
		/// <summary>
		/// Combined with fug: when both are set, the popup uses the native system-menu look (system
		/// menu colours, flat separators, smaller minimum heights).
		/// </summary>
		private bool ftf;
		/// <summary>
		/// Set when any measured item has an image.
		/// </summary>
		private bool ftg;
		internal bool fth = false;
        /// <summary>
        /// Screen rectangle of the opening bar item. The border painter uses it to draw a line in
        /// the background colour, so the popup appears joined to the bar.
        /// </summary>
        private Rectangle fti;
		// Represents the rectangle of the parent the popup is positioned relative to.
		private Rectangle ftj;
		/// <summary>
		/// Cleared on every key down. When the repeat timer fires with ftb set, M() runs only if
		/// this is set.
		/// </summary>
		private bool ftk;
		/// <summary>
		/// Forces small images even when the owner's view is LargeIcons.
		/// </summary>
		private bool ftl;
        /// <summary>
        /// Height of a drop-down header. It is taken off the available space when the popup opens
        /// above its anchor.
        /// </summary>
        internal int ftm;
		private bool ftn;
		// Indicates that there is mouse over.			
		private bool fto;
		
		/// <summary>
		/// Tracks mouse moves over a window other than a context menu's source control. The first
		/// such move sets it, and every later one is removed from the queue without being
		/// dispatched.
		/// </summary>
		private bool ftp;
        internal int ftq = 0;
        /// <summary>
        /// Loop exit flag for k(). Setting it ends the message loop, and Dispose sets it first
        /// thing so a running loop stops.
        /// </summary>
        private bool ftr = false;
		private UICommand[] fts;
		/// <summary>
		/// One-shot flag: while set, the next click that would close the popup is ignored and the
		/// flag is cleared. Every button-down message clears it.
		/// </summary>
		private bool ftt;
		/// <summary>
		/// Whether the drop mark is drawn after (true) or before the item at ftv.
		/// </summary>
		private bool ftu;
		// Index of the drop mark line for drawing.
		private int ftv = -1;
		/// <summary>
		/// Command marked during drag and drop. It is read by n() and o() and set by b(UICommand).
		/// </summary>
		private UICommand ftw;
		internal bool ftx;
		// Contains the layout of the toolbar buttons if the popup is a tool button popup.
		internal ItemCollection toolbarButtons;
		/// <summary>
		/// Commands shown by this popup. a() and b() attach and detach a repaint handler on each of
		/// them.
		/// </summary>
		private UICommandCollection ftz;
		/// <summary>
		/// Torn-off state. While set with a command manager present, mouse moves pass through
		/// untouched, and Escape removes the floating bar and shows the popup again.
		/// </summary>
		private bool fua;
		/// <summary>
		/// Parent of this popup: a command bar, a context menu or another popup. Most lookups
		/// (command manager, images, sizes) are forwarded to it.
		/// </summary>
		private IContextMenuEditor owner;
		/// <summary>
		/// Backing field of ChildMenu. Always change it through the setter, which disposes the
		/// previous child.
		/// </summary>
		private UIContextMenuPopup fuc;
		private bool fud;
		/// <summary>
		/// Right-to-left flag. When set, check marks are drawn in item.frd instead of the image
		/// rectangle.
		/// </summary>
		private bool fue;
		/// <summary>
		/// Theme renderer. OnPaint creates it for the themed, non-native look and releases it at
		/// the end of the same paint, so outside painting it is null.
		/// </summary>
		private ThemeRenderer fuf;
		
		/// <summary>
		/// Whether themes are used. It is exposed as CanUseThemes and passed to hosted combo
		/// controls and to image drawing.
		/// </summary>
		private bool fug;
		private DropDownAnimation fuh;
		
		/// <summary>
		/// Visual style, exposed as RealStyle. It picks the painting branch and the measured item
		/// heights.
		/// </summary>
		private VisualStyle visualStyle = VisualStyle.Standard;
		// The current selected line in the popup.
		private CommandBarItem fuj;
		/// <summary>
		/// Hot item followed by mouse and keyboard, read through F() and set through
		/// b(CommandBarItem). It is separate from fuj, the item marked pressed while its child
		/// popup is open.
		/// </summary>
		private CommandBarItem fuk;
		
		// Stores the tooltip for the popup.
		private ThemedToolTip ful;
		/// <summary>
		/// Classic WinForms tooltip, used when ThemeHelper.c() is false. Otherwise the themed
		/// tooltip ful is used.
		/// </summary>
		private System.Windows.Forms.ToolTip fum;
		/// <summary>
		/// Special button (scroll, expand or grip) that is currently hot, read through J() and set
		/// through a(ItemBase).
		/// </summary>
		private ItemBase fun;

		#endregion

		/// <summary>
		/// Registers, on each command in ftz, a handler bound to b(object, EventArgs), which calls
		/// N(). A change reported by a command therefore triggers a new layout and repaint. b()
		/// undoes this and is called from Dispose.
		/// </summary>
		private void a()
		{
			foreach (UICommand command in ftz)
			{
				command.a(new EventHandler(b));
			}
		}

		/// <summary>
		/// Detaches the handler that a() attached, using a fresh delegate for the same method so
		/// that removal matches.
		/// </summary>
		private void b()
		{
			foreach (UICommand command in ftz)
			{
				command.b(new EventHandler(b));
			}
		}

		#region IContextMenuEditor Members

		/// <summary>
		/// Forwards to owner without a null check, unlike the size properties below.
		/// </summary>
		Point IContextMenuEditor.MousePoint 
		{
			get
			{
				return owner.MousePoint;
			}
			set
			{
				owner.MousePoint = value;
			}
		}

		/// <summary>
		/// With no owner, the image sizes are Size.Empty. a(View, UICommand) then falls back to the
		/// command's own image sizes.
		/// </summary>
		Size IContextMenuEditor.LargeImageSize
		{
			get
			{
				if (owner != null)
				{
					return owner.LargeImageSize;
				}
				else
				{
					return Size.Empty;
				}
			}
		}

		Size IContextMenuEditor.SmallImageSize
		{
			get
			{
				if (owner != null)
				{
					return owner.SmallImageSize;
				}
				else
				{
					return Size.Empty;
				}
			}
		}

		/// <summary>
		/// With no owner, small images are used.
		/// </summary>
		bool IContextMenuEditor.UseSmallImages
		{
			get
			{
				return owner == null || owner.UseSmallImages;
			}
		}

		Form IContextMenuEditor.FindForm
		{
			get
			{
				return owner.FindForm;
			}
		}

		/// <summary>
		/// Resolved through u(), which asks the owner. Nested popups therefore reach the manager of
		/// the root owner.
		/// </summary>
		UICommandManager IContextMenuEditor.CommandManagerOwner
		{
			get
			{
				return u();
			}
		}

		bool IContextMenuEditor.ShowToolTips
		{
			get
			{
				return G();
			}
		}

		/// <summary>
		/// With no owner, infrequent items count as shown, and the setter does nothing.
		/// </summary>
		bool IContextMenuEditor.ShowInfrequentItems
		{
			get
			{
				if (owner != null)
				{
					return owner.ShowInfrequentItems;
				}
				else
				{
					return true;
				}
			}
			set
			{
				if (owner != null) 
                {
					owner.ShowInfrequentItems = value;
				}
			}
		}

		#endregion

		#region ICommandItemsOwner Members

		Control ICommandItemsOwner.Control
		{
			get
			{
				return this;
			}
		}

		ItemCollection ICommandItemsOwner.LayoutItems
		{
			get
			{
				return layoutItems;
			}
		}

		/// <summary>
		/// Maps to the drag-and-drop marked command ftw, not to the pressed item behind the public
		/// SelectedCommand property.
		/// </summary>
		UICommand ICommandItemsOwner.SelectedCommand
		{
			get
			{
				return n();
			}
			set
			{
				b(value);
			}
		}

		#endregion

		#region Construction & Destruction

		/// <summary>
		/// Tears the popup down in a set order: end the loop, stop timers, restore focus, unhook
		/// hosted controls, destroy the window and shadow, clear the parent's reference to this
		/// popup, then dispose the child chain. Each popup in the chain disposes its own child
		/// through the ChildMenu setter.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			try
			{
				// Accessibility notification that the menu popup ended. Any exception is
				// swallowed, since the handle may already be gone.
				AccessibilityNotifyClients(AccessibleEvents.SystemMenuPopupEnd, 0);
			}
			catch {}
			B();
			// Ends the message loop in k() if it is running, before the rest of the teardown.
			ftr = true;
			H();
			// Calls Y() on the opening command unless the command manager reports eir.
			if (frt != null && frt.Command != null && u() != null && !u().eir)
			{
				frt.Command.Y();
			}
			// If the popup held focus, focus goes back to the parent form of the command manager.
			if (ContainsFocus && u() != null && u().GetParentForm() != null)
			{
				UIHelper.gzu(u().GetParentForm());
			}
			// Removes the handlers that the tool-button layout attached to hosted controls, so
			// they stop forwarding into a disposed popup.
			foreach (Control control in Controls)
			{
				control.Resize -= new EventHandler(a);
				control.MouseMove -= new MouseEventHandler(a);
				control.LostFocus -= new EventHandler(c);
			}

			// The window handle is destroyed before the hosted controls are removed from Controls.
			DestroyHandle();
			Controls.Clear();
			if (fsr != null)
			{
				fsr.DestroyHandle();
				fsr = null;
			}
			// Clears this popup's trace in its owner. A parent popup drops its pressed item; an
			// owner whose SelectedCommand is this popup's opening command has it cleared;
			// otherwise an owning command bar clears the item on its B() object.
			if (owner is UIContextMenuPopup)
			{
				((UIContextMenuPopup) owner).a((CommandBarItem) null);
			}
			else if (frt != null && owner.SelectedCommand == frt.Command)
			{
				owner.SelectedCommand = null;
			}
			else if (owner is UICommandBar)
			{
				if (t().B() != null)
				{
					t().B().b((ItemBase) null);
				}
			}
			// Detaches the command handlers, then releases the open, repeat and close timers.
			b();
			B();
			D();
			A();
			// The setter disposes the child, which recursively disposes any deeper popups.
			if (ChildMenu != null)
			{
				ChildMenu = null;
			}
			if (disposing && frz != null)
			{
				frz.Dispose();
			}
            // Forces the owner's form to repaint right away, so the area the popup covered is
            // redrawn.
            if (owner != null && owner.FindForm != null)
            {
                owner.FindForm.Invalidate();
                owner.FindForm.Update();
            }
		    Events.Dispose();
            base.Dispose(disposing);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Finds a command's image. An image from q() wins; otherwise the owner's image list is
		/// indexed with t() in small view (or when ftl is set) and with x() in other views. An
		/// index outside 0..Count-1 yields null. Example: t() = 3 with 3 images gives null, while
		/// t() = 2 gives the third image.
		/// </summary>
		private Image a(UICommand command)
		{
			if (command.q() != null)
			{
				return command.q();
			}
			ImageList imageList = ImageList(command);
			if (imageList != null)
			{
				if (v() == View.SmallIcons || ftl)
				{
					if (command.t() >= 0 && command.t() < imageList.Images.Count)
					{
						// A failing image lookup returns null instead of throwing.
						try
						{
							return imageList.Images[command.t()];
						}
						catch
						{
							return null;
						}
					}
					else
					{
						return null;
					}
				}
				else
				{
					if (command.x() >= 0 && command.x() < imageList.Images.Count)
					{
						try
						{
							return imageList.Images[command.x()];
						}
						catch
						{
							return null;
						}
					}
					else
					{
						return null;
					}
				}
			}
			return null;
		}
		
	    /// <summary>
	    /// Layers one state style over a copy of the base style. Pressed and hot gives the pressed
	    /// style, pressed alone the selected style, hot alone the hot style, and neither leaves the
	    /// copy unchanged.
	    /// </summary>
	    private UIFormatStyle a(ItemBase button, UIFormatStyle baseStyle)
		{
			UIFormatStyle style = new UIFormatStyle(baseStyle);
			if (button.IsPressed() && button.GetHot())
			{
				style = style.a(fsm.StateStyles.PressedFormatStyle);
			}
			else if (button.IsPressed())
			{
				style = style.a(fsm.StateStyles.SelectedFormatStyle);
			}
			else if (button.GetHot())
			{
				style = style.a(fsm.StateStyles.HotFormatStyle);
			}
			return style;
		}
		
		/// <summary>
		/// Builds an item's style on a copy of baseStyle, in this order: the infrequent style, then
		/// the command's own format, then one state layer (disabled, checked or hot), each followed
		/// by the command's matching override when that override is not empty. applyAll is passed
		/// through to every style merge.
		/// </summary>
		internal UIFormatStyle a(CommandBarItem item, UIFormatStyle baseStyle, bool isDown, bool isHot, bool isInfrequent, bool isChecked, bool applyAll)
		{
			UIFormatStyle style = new UIFormatStyle(baseStyle);
			bool inherit;
			// For infrequent items, the infrequent style is applied with inheritance only in
			// non-Standard styles or when applyAll is set.
			if (isInfrequent)
			{
				inherit = false;
				if (visualStyle != VisualStyle.Standard || applyAll)
				{
					inherit = true;
				}
				style = style.a(fsm.InfrequentItemsFormatStyle, inherit);
			}
			if (!item.Command.O().FormatStyle.IsEmpty)
			{
				style = style.a(item.Command.O().FormatStyle, applyAll);
			}
			// In the plain Standard look without themes, items always count as enabled here, so
			// the disabled style is never layered on. Disabled text there is drawn separately by
			// ControlPaint.DrawStringDisabled.
			bool enabled = ((ItemBase) item).IsEnabled() || (!fug && visualStyle == VisualStyle.Standard);
			if (!enabled)
			{
				style = style.a(fsm.StateStyles.DisabledFormatStyle, applyAll);
				if (!item.Command.O().DisabledFormatStyle.IsEmpty)
				{
					style = style.a(item.Command.O().DisabledFormatStyle, applyAll);
				}
			}
			else if (isChecked)
			{
				// A checked item uses the pressed style when it is hot or is the pressed item fuj,
				// and the selected style otherwise.
				if (isHot || item == fuj)
				{
					style = style.a(fsm.StateStyles.PressedFormatStyle, applyAll);
					if (!item.Command.O().PressedFormatStyle.IsEmpty)
					{
						style = style.a(item.Command.O().PressedFormatStyle, applyAll);
					}
				}
				else
				{
					style = style.a(fsm.StateStyles.SelectedFormatStyle, applyAll);
					if (!item.Command.O().SelectedFormatStyle.IsEmpty)
					{
						style = style.a(item.Command.O().SelectedFormatStyle, applyAll);
					}
				}
			}
			else if (!fsk)
			{
				// Hot styling is skipped while the infrequent items are being animated in.
				if (isDown || isHot)
				{
					style = style.a(fsm.StateStyles.HotFormatStyle, applyAll);
					if (!item.Command.O().HotFormatStyle.IsEmpty)
					{
						style = style.a(item.Command.O().HotFormatStyle, applyAll);
					}
				}
			}
			return style;
		}
		
		/// <summary>
		/// Size of a command's image in the given view. In SmallIcons the order is: owner's small
		/// size if not empty, then p()'s size, then q()'s size, then the image list's ImageSize,
		/// then 16x16. Every other view returns owner.LargeImageSize, and owner must not be null
		/// there.
		/// </summary>
		internal Size a(View view, UICommand command)
		{
			if (view == View.SmallIcons)
			{
				Size size = owner.SmallImageSize;
				if (!size.IsEmpty)
				{
					return owner.SmallImageSize;
				}
				else if (command.p() != null)
				{
					return command.p().Size;
				}
				else if (command.q() != null)
				{
					return command.q().Size;
				}
				else
				{
					ImageList imageList = ImageList(command);
					if (imageList != null)
					{
						return imageList.ImageSize;
					}
					return new Size(16, 16);
				}
			}
			else
			{
				return owner.LargeImageSize;
			}
		}
		
		/// <summary>
		/// Measures one item and returns its size. imageWidth is shared across calls: it grows to
		/// the widest image column seen, and imageless text items add it so their text lines up.
		/// Example in the Standard look with font height 13, text width 60.3 and a 16x16 image:
		/// width 60+4+22 = 86, height 13+2 = 15 and then 18 for the image, then +4 each gives
		/// 90x22, and the 24 minimum gives 90x24.
		/// </summary>
		private Size a(Graphics graphics, CommandBarItem item, string text, UICommand command, StringFormat format, UIFormatStyle baseStyle, ref int imageWidth)
		{
			// Items whose command reports R() have zero width and a fixed height: 8 in the native
			// look, 10 in Standard, 3 otherwise.
			if (command.R())
			{
				if (fug && ftf)
				{
					return new Size(0, 8);
				}
				else
				{
					if (visualStyle == VisualStyle.Standard)
					{
						return new Size(0, 10);
					}
					else
					{
						return new Size(0, 3);
					}
				}
			}
			// In tool-button mode a fixed suffix is appended before measuring, so the width leaves
			// room for it.
			bool hasArrow = ftc;
			if (hasArrow && text.Length > 0)
			{
				text = string.Concat(text, bm.a("z"));
			}
			// Stores the width of the command.
			int width = 0;
			if (text.Length > 0)
			{
				UIFormatStyle style = a(item, baseStyle, item.IsPressed(), item.GetHot(), item.Command.V(), item.Command.IsChecked, true);
				if (item.Command.IsDefault && item.Command.IsEnabled)
				{
					style.FontBold = TriState.True;
				}
				SizeF textSize = graphics.MeasureString(text, style.hbi(Font), 0, format);
				width = (int) textSize.Width + 4;
			}
			int height = (int) Font.GetHeight(graphics);
			// Padding added to the font height: 2 in Standard and 7 in the other styles. The
			// native look adds none.
			if (!fug || !ftf)
			{
				if (visualStyle == VisualStyle.Standard)
				{
					height += 2;
				}
				else
				{
					height += 7;
				}
			}
			// Gap between the image column and the text: 6 pixels in Standard and 8 pixels
			// otherwise.
			int imageGap = 8;
			if (visualStyle == VisualStyle.Standard)
			{
				imageGap = 6;
			}
			// Adds image.
			int imageAreaWidth = 0;
			if (command.p() != null)
			{
				ftg = true;
				Size imageSize = a(v(), command);
				imageAreaWidth = imageSize.Width + imageGap;
				width += imageAreaWidth;
				if (imageSize.Height + 2 > height)
				{
					height = imageSize.Height + 2;
				}
			}
			else
			{
				Image image = a(command);
				if (image != null)
				{
					Size size = a(v(), command);
					ftg = true;
					imageAreaWidth = size.Width + imageGap;
					width += imageAreaWidth;
					if (size.Height + 2 > height)
					{
						height = size.Height + 2;
					}
				}
				else
				{
					// No image: the shared column width is added only for items without a hosted
					// control, or whose control is shown as a colour picker or a control popup.
					if (command.Control == null || command.CommandType == CommandType.ColorPickerCommand || command.CommandType == CommandType.ControlPopup)
					{
						// Adding the image width shared by the popup.
						width += imageWidth;
					}
				}
			}
			// A hosted control shown inline adds its width plus 4, and 17 more for a parent
			// command's arrow. The row grows to the control height plus 2. Combo controls first
			// take the popup's theme settings and update their height.
			if (command.Control != null && command.CommandType != CommandType.ControlPopup && command.CommandType != CommandType.ColorPickerCommand)
			{
				if (command.Control is Janus.Windows.EditControls.UIComboBase)
				{
					Janus.Windows.EditControls.UIComboBase combo = (Janus.Windows.EditControls.UIComboBase) command.Control;
					combo.UseThemes = fug;
					combo.VisualStyle = visualStyle;
					combo.UpdateHeight(graphics);
				}
				if (command.Control.Height + 2 > height)
				{
					height = command.Control.Height + 2;
				}
				width = width + command.Control.Width + 4;
				if (command.IsParent)
				{
					width = width + 17;
				}
			}
			// Only the image column width is reported back, never the full item width.
			if (imageWidth < imageAreaWidth)
			{
				imageWidth = imageAreaWidth;
			}
			// Adds 4 pixels of padding each way, then rounds the height up to an even number.
			// Example: 21 becomes 25, then 26.
			height += 4;
			width += 4;
			if (height % 2 != 0)
			{
				height ++;
			}
			// Minimum heights: the native look takes 2 pixels off and keeps at least 20. The other
			// looks keep at least 24 when ftf is clear and at least 20 when ftf is set.
			if (fug && ftf)
			{
				height -= 2;
				if (height < 20)
				{
					height = 20;
				}
			}
			else
			{			
				// Only heights below 24 are adjusted, so larger heights pass through unchanged.
				if (height < 24)
				{
					if (!ftf)
					{
						height = 24;
					}
					else if (height < 20)
					{
						height = 20;
					}
				}
			}
			return new Size(width, height);
		}
		
		/// <summary>
		/// Recomputes the maximum popup height fsh from the anchor and the screen working area,
		/// then takes off the scroll button height. Example: working area 0..1040 and anchor top
		/// 1000, bottom 1024. Space below is 16 and space above is 1000, so fsh = 1000 - ftm -
		/// fss.Height.
		/// </summary>
		private void c()
		{
			Rectangle workingArea = Screen.GetWorkingArea(fsj);
			// Below = true, the popup will be open below the command bar
			// otherwise it will be opened beside it.
			if (fru)
			{
				// Below a bar, the larger of the two gaps decides the direction. Only the space
				// above loses the header height ftm.
				if (workingArea.Bottom - fsj.Bottom < fsj.Top - workingArea.Top)
				{
					/* The popup will be opened above the command bar.
					 * because it has more space for display.
					 */
					fsh = fsj.Top - workingArea.Top;
					// Subtracting for drop down header command.
					if (ftm > 0)
					{
						fsh -= ftm;
					}
				}
				else
				{
					/* The popup will be opened below the popup command.
					 * because it has more space for display.
					 */
					fsh = workingArea.Bottom - fsj.Bottom;
				}
				// Both the bar case and the beside case leave room for a scroll button.
				fsh -= fss.Height;
			}
			else
			{
				// Beside an item, the full working-area height is available.
				fsh = workingArea.Height;
				fsh -= fss.Height;
			}
		}
		
		/// <summary>
		/// Computes the screen location for a popup of the given size and sets fsi and fsh along
		/// the way. It works on fsj, which is reset from ftj on every call. Below a bar it flips
		/// upward when the popup would leave the bottom and there is more room above. Beside an
		/// item it flips to the left under the same kind of test on the right edge.
		/// </summary>
		private Point a(Size size)
		{
			fsj = ftj;
			Rectangle workingArea = Screen.GetWorkingArea(fsj);
			Point location = fsj.Location;
			// A popup already flipped to the left (beside mode) starts one anchor width further
			// left.
			if (fsi && !fru)
			{
				location.X -= fsj.Width;
			}
			// Tool-button popups below a bar align their right edge with the anchor's right edge,
			// clamped to the working area's left edge.
			if (ftc && fru)
			{
				location.X = fsj.Right - size.Width;
				if (location.X < workingArea.X)
				{
					location.X = workingArea.X;
				}
			}
			if (fru)
			{
				// Checks whether the popup will be open off the boundaries of the screen.
				if (!fsk)
				{
					// fsi is reset and recomputed only when no reveal animation is running. During
					// the animation the side chosen earlier is kept.
					fsi = false;
					// In case the opened popup will be off the bottom screen
					// and it will leave more space in the top then we need to adjust it to open above.
					if (location.Y + size.Height + fsj.Height > workingArea.Bottom && workingArea.Bottom - fsj.Bottom < fsj.Top - workingArea.Top)
					{
						// Example: anchor at Y 1000 with height 24, popup height 300, working
						// bottom 1040. Then 1000 + 300 + 24 = 1324 > 1040, and below (16) < above
						// (1000), so the popup opens above.
						fsi = true;
					}
				}
				// Opening below: the top touches the anchor's bottom, and fsh is the space down to
				// the working-area bottom.
				if (!fsi)
				{
					location.Y = fsj.Bottom;
					// Calculating the maximium height available for the popup.
					fsh = workingArea.Bottom - fsj.Bottom;
					// Menu popups without an opening item move up 3 pixels in the non-Standard
					// styles.
					if (frt == null && visualStyle != VisualStyle.Standard)
					{
						location.Y -= 3;
					}
				}
				else
				{
					// Adjust the popup so touches command bar only.
					if (ftm > 0) 
					{
						// Opening above: the header height moves the anchor up first, then the
						// popup's bottom is placed at the anchor's top.
						fsj.Y -= ftm; 
					}
					location.Y = fsj.Top - size.Height;
					if (location.Y < 0)
					{
						size.Height = location.Y;
						location.Y = 0;
					}
					// Menu popups without an opening item move down 3 pixels in the Standard
					// style.
					if (frt == null && visualStyle == VisualStyle.Standard)
					{
						location.Y = location.Y + 3;
					}
					if (location.Y < workingArea.Top)
					{
						location.Y = workingArea.Top;
					}
					// Calculating the maximium height available for the popup.
					fsh = fsj.Top - workingArea.Top;
				}
				// The right side of the popup is off the screen.
				if (fsj.Left + size.Width > workingArea.Right)
				{
					/* If is a context menu than adjusting its position 
					 * relative to left side popup command.
					 */
					if (owner is UIContextMenu)
					{
						// Too wide for the right edge: context menus move to the left of the
						// anchor, and other popups are pushed back against the working area's
						// right edge.
						location.X = fsj.X - size.Width;
					}
					else
					{
						location.X = workingArea.Right - size.Width;
					}
				}
				// Subtracting the scroll button height.
				fsh -= fss.Height;
			}
			else
			{
				/* If we don't have space on right of the screen 
				 * we need to open to the left.
				 */
				if (!fsk)
				{
					// Checks whether the popup can be open on screen from the right.
					if (location.X + size.Width + fsj.Width > workingArea.Right && workingArea.Right - fsj.Right < fsj.X - workingArea.X)
					{
						// Beside mode flips to the left only when the popup overflows on the right
						// and there is more room on the left than on the right.
						fsi = true;
					}
				}
				if (!fsi)
				{
                    // In the native look, or under a tool-button parent, the anchor's left edge
                    // moves 3 pixels left before the popup is placed at its right edge.
                    if (fug && ftf)
                    {
                        fsj.X -= 3;
                    }
                    else if (owner is UIContextMenuPopup)
					{
						UIContextMenuPopup parent = (UIContextMenuPopup) owner;
						if (parent.ftc)
						{
							fsj.X -= 3;
						}
					}
					// Opens at the anchor's right edge.
					location.X = fsj.Right;
				}
				else
				{
                    if (fug && ftf)
                    {
                        fsj.X += 3;
                    }
				    else if (owner is UIContextMenuPopup)
					{
						UIContextMenuPopup parent = (UIContextMenuPopup) owner;
						if (parent.ftc)
						{
							fsj.X += 3;
						}
					}
					// Opening on the left: the popup's right edge meets the anchor's left edge,
					// with the opposite 3 pixel adjustment, and is clamped to the working area's
					// left edge.
					location.X = fsj.Left - size.Width;
					/* Check is must be off screen to open so we need to adjust
					 * the popup so occupy the secured screen space.
					 */
					if (location.X < workingArea.Left)
					{
						location.X = workingArea.Left;
					}
				}
				// In case the popup is off the bottom screen.
				if (fsj.Top + size.Height > workingArea.Bottom)
				{	
					// A popup that would pass the bottom is lifted so its bottom meets the
					// working-area bottom, and it is never placed above the working-area top.
					location.Y = workingArea.Bottom - size.Height;
				}
				fsh = workingArea.Height;
				if (location.Y < workingArea.Top)
				{
					location.Y = workingArea.Top;
				}
				// Subtracting scroll button height.			
				fsh -= fss.Height;
			}
			return location;
		}

		#endregion

		#region Base Class Members

		/// <summary>
		/// Creates the window as an ownerless popup. Its style bits are replaced rather than
		/// merged, then clipping bits are added. The extended style adds tool-window and topmost.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams ;
				
				// A zero parent keeps the window free of any parent control.
				cp.Parent = IntPtr.Zero;
				cp.Style = unchecked((int) WindowStyle.WS_POPUP); // Remove any other bits from the Window Style.
				cp.Style |= (int)( WindowStyle.WS_CLIPSIBLINGS | WindowStyle.WS_CLIPCHILDREN);
				// Under Mono a popup window only shows when it is visible as it is made.
				if (Visible) cp.Style |= (int) WindowStyle.WS_VISIBLE;
				// The extended styles are added with += rather than |=, so they are meant to be
				// absent from the base value.
				cp.ExStyle += (int) WindowExStyle.WS_EX_TOOLWINDOW;
				cp.ExStyle += (int) WindowExStyle.WS_EX_TOPMOST;
				// The popup window is never activated.
				if (System.Environment.OSVersion.Platform != System.PlatformID.Win32NT)
				{
					cp.ExStyle += 134217728;
				}
				else if (System.Environment.OSVersion.Version.Major > 4)
				{
					cp.ExStyle += 134217728;
				}
							
				return cp;
			}
		}
		
		#endregion
		
		#region Public Methods
		
		/// <summary>
		/// Whether a screen point lies in this popup or in any popup above it in the owner chain,
		/// checked recursively up to the first owner that is not a popup.
		/// </summary>
		private bool a(PopupMessageLoop.NativePoint point)
		{
			Rectangle bounds = Bounds;
			// While the reveal animation runs and fsp is clear, the bounds are extended 13 pixels
			// downward.
			if (!fsp && fsk)
			{
				bounds.Height += 13;
			}
			if (bounds.Contains(point.a, point.b))
			{
				return true;
			}
			if (owner is UIContextMenuPopup)
			{
				return ((UIContextMenuPopup) owner).a(point);
			}
			return false;
		}
		// Returns the popup window under the screen point.
		internal UIContextMenuPopup a(Point screenPoint)
		{
			Rectangle client = ClientRectangle;
			Point clientPoint = PointToClient(screenPoint);
			if (client.Contains(clientPoint))
			{
				return this;
			}
			// When the point misses this popup, the search continues down through the child chain.
			// The result is null when no popup in that chain contains it.
			if (ChildMenu != null)
			{
				return ChildMenu.a(screenPoint);
			}
			return null;
		}
		
		/// <summary>
		/// Handles the Left key. The key message is first taken off the queue so it is not
		/// dispatched. Tool-button popups move the hot item up through f(). Under a command bar the
		/// bar detaches the popup and is called with frt, false and z(). Under a parent popup this
		/// popup closes through the parent's ChildMenu setter. It always returns true.
		/// </summary>
		private bool d()
		{
			PopupMessageLoop.NativeMessage message = default(PopupMessageLoop.NativeMessage);
			// Removes the pending key message; the caller then marks it as handled.
			PopupMessageLoop.GetMessage(ref message, IntPtr.Zero, 0, 0);
			if (toolbarButtons != null && toolbarButtons.Count > 0)
			{
				f();
				return true;
			}
			// The braces below only group the bar calls and add no condition.
			if (owner is UICommandBar)
			{
				UICommandBar commandBar = t();
				{
					commandBar.a((UIContextMenuPopup) null);
					if (commandBar.z())
					{
						commandBar.a(frt, false, true);
					}
					else
					{
						commandBar.a(frt, false, false);
					}
				}
			}
			else if (owner is UIContextMenuPopup)
			{
				((UIContextMenuPopup) owner).ChildMenu = null;
			}
			return true;
		}
		//
		// Summary:
		//     Navigates through the popup with Up key.
		//
		// Returns:
		//     Returns true if is a selectable command found with the Up key.
		private bool e()
		{
			// Up key. In tool-button mode an enabled parent hot item opens its child with the
			// first item selected, after the key message is removed. Everything else is handled by
			// f().
			if (ftc && fuk != null && fuk.Command.IsParent && ((ItemBase) fuk).IsEnabled())
			{
				PopupMessageLoop.NativeMessage message = default(PopupMessageLoop.NativeMessage);
			    PopupMessageLoop.GetMessage(ref message, IntPtr.Zero, 0, 0);
				a(fuk, true);
				return true;
			}
			return f();
		}
		//
		// Summary:
		//     Navigates through the popup with Up key.
		//
		// Returns:
		//     Returns true if is a selectable command found with the Up key.
		private bool f()
		{
			// Moves the hot item to the previous selectable item, wrapping to the last one. Items
			// whose command reports R() are skipped. Example: 5 items with the hot item at
			// ControlId 0 gives start -1, which wraps to 4. It returns true at the first item not
			// reporting R(), whether that item is visible or not.
			int start = -1;
			if (fuk != null)
			{
				start = fuk.ControlId - 1;
			}
			if (layoutItems.Count == 0)
			{
				return false;
			}
			if (start < 0)
			{
				start = layoutItems.Count - 1;
			}
			int lastVisible = layoutItems.Count - 1 - fsx;
			for (int index = start; index >= 0; index--)
			{
				CommandBarItem item = (CommandBarItem) layoutItems[index];
				if (!item.Command.R())
				{
					// The target is outside the scrolled view. The hot item is cleared and the
					// view scrolls instead. Going above fsg scrolls up one item; otherwise fsg
					// jumps to start, capped at lastVisible + 1. The decision uses start, the
					// first index examined.
					if (!((ItemBase) item).IsVisible())
					{
						b((CommandBarItem) null);
						fsu = start;
						if (start < fsg)
						{
							L();
						}
						else
						{
							fsw = false;
							if (start <= lastVisible)
							{
								fsg = start;
							}
							else
							{
								fsg = lastVisible + 1;
							}
							N();
						}
					}
					else
					{
						b(item);
					}
					return true;
				}
			}
			return false;
		}
		//
		// Summary:
		//     Navigates through the popup with Down key.
		//
		// Returns:
		//     Returns true if is a selectable command found with the Down key.
		private bool g()
		{
			// Moves the hot item to the next selectable item and wraps to 0. count leaves out a
			// trailing item that reports R() and adds one slot when the expand button exists.
			// Example: 4 items with the last reporting R() gives count 3, plus the expand slot
			// gives 4. With the hot item at ControlId 2, start is 3 = count - 1, so the infrequent
			// items are shown.
			int start = 0;
			if (fuk != null)
			{
				start = fuk.ControlId + 1;
			}
			bool hasExpandButton = false;
			int count = layoutItems.Count;
			if (count <= 0)
			{
				return false;
			}
			CommandBarItem lastItem = (CommandBarItem) layoutItems[count - 1];
			if (lastItem.Command.R())
			{
				count --;
			}
			// Checks whether the expand button is shown.
			if (expandButton != null)
			{
				count ++;
				hasExpandButton = true;
			}
			if (start > count - 1)
			{
				start = 0;
			}
			for (int index = start; index < count; index++)
			{
				if (start == count - 1)
				{
					// Shows the infrequent items.
					if (hasExpandButton)
					{
						// Reaching the expand slot clears the hot item, sets frp and shows the
						// infrequent items through the owner, then re-lays out.
						fuk = null;
						frp = true;
						if (owner != null)
						{
							owner.ShowInfrequentItems = true;
						}
						N();
						return true;
					}
				}
				CommandBarItem item = (CommandBarItem) layoutItems[index];
				if (!item.Command.R())
				{
					// The next item is outside the view. When start is before fsg the view jumps
					// back to start; otherwise it scrolls down one item.
					if (!((ItemBase) item).IsVisible())
					{
						b((CommandBarItem) null);
						fsu = start;
						if (start < fsg)
						{
							fsw = true;
							fsg = start;
							N();
						}
						else
						{
							K();
						}
					}
					else
					{
						b(item);
					}
					return true;
				}
			}
			return false;
		}
		
		private bool h()
		{
			// Down and Tab share this entry point. In tool-button mode an enabled parent hot item
			// opens its child, and otherwise g() moves down.
			if (ftc && fuk != null && fuk.Command.IsParent && ((ItemBase) fuk).IsEnabled())
			{
				PopupMessageLoop.NativeMessage message = default(PopupMessageLoop.NativeMessage);
				PopupMessageLoop.GetMessage(ref message, IntPtr.Zero, 0, 0);
				a(fuk, true);
				return true;
			}
			return g();
		}
		//
		// Summary:
		//     Navigates to the right side of the popup window.
		//
		// Returns:
		//     Returns true if any selectable command is found on the right.
		private bool i()
		{
			// Handles the Right key only while no child popup is open; with a child it returns
			// false and the key is swallowed by the loop. The key message is removed first.
			if (ChildMenu == null)
			{
				PopupMessageLoop.NativeMessage message = default(PopupMessageLoop.NativeMessage);
				PopupMessageLoop.GetMessage(ref message, IntPtr.Zero, 0, 0);
				// Tool-button popups move down through g(). An enabled parent hot item opens its
				// child with the first item selected.
				if (toolbarButtons != null && toolbarButtons.Count > 0)
				{
					g();
					return true;
				}
				if (F() != null && fuk.Command.IsParent && ((ItemBase) fuk).IsEnabled())
				{
					a(fuk, true);
					return true;
				}
				UICommandBar commandBar = t();
				// A command bar owner is called with frt and true after dropping the popup, but
				// only when z() is true. Otherwise the method returns false.
				if (commandBar != null)
				{
					if (commandBar.z())
					{
						commandBar.a((UIContextMenuPopup) null);
						commandBar.a(frt, true, false);
					}
					else
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}
		// Gets a value indicating whether the handle passed belongs to one of the controls or
		// any of their children
		private bool a(IntPtr handle, Control.ControlCollection controls)
		{
			// Matches either a control's own handle, a window inside it, or the separate drop-down
			// window of a control implementing IDropWindowOwner, or a window inside that. It
			// searches only the direct Controls collection passed in.
			foreach (Control control in controls)
			{
				if (control.Handle == handle)
				{
					return true;
				}
				else if (PopupMessageLoop.IsChild(control.Handle, handle))
				{
					return true;
				}
				else if (control is EditControls.IDropWindowOwner)
				{
					if (((EditControls.IDropWindowOwner) control).DropWindowHandle == handle)
					{
						return true;
					}
					else if (PopupMessageLoop.IsChild(((EditControls.IDropWindowOwner) control).DropWindowHandle, handle))
					{
						return true;
					}
				}
			}
			return false;
		}
		// Returns the command whose control is or contains the control passed.
		private UICommand a(Control control, ref bool isDropWindow)
		{
			// Only commands whose D() is true and that host a control are checked. isDropWindow is
			// set only for an exact match on the drop-down window handle, not for a window inside
			// it.
			foreach (CommandBarItem item in layoutItems)
			{
				UICommand command = item.Command;
				if (command != null && command.D() && command.Control != null)
				{
					if (command.Control == control)
					{
						return command;
					}
					else if (PopupMessageLoop.IsChild(command.Control.Handle, control.Handle))
					{
						return command;
					}
					else if (command.Control is Janus.Windows.EditControls.IDropWindowOwner)
					{
						Janus.Windows.EditControls.IDropWindowOwner dropControl = (Janus.Windows.EditControls.IDropWindowOwner) command.Control;
						if (dropControl.DropWindowHandle == control.Handle)
						{
							isDropWindow = true;
							return command;
						}
						else if (PopupMessageLoop.IsChild(dropControl.DropWindowHandle, control.Handle))
						{
							return command;
						}
					}
				}
			}
			return null;
		}
		// Gets a value indicating whether the handle passed belongs to one of the parent popups.
		private bool a(IntPtr handle)
		{
			// Walks up the chain of parent popups comparing handles. Owners that are not popups
			// end the walk, and this popup's own handle is never tested.
			if (owner is UIContextMenuPopup)
			{
				UIContextMenuPopup parent = (UIContextMenuPopup) owner;
				while (parent != null)
				{
					if (parent.Handle == handle)
					{
						return true;
					}
					else if (parent.owner is UIContextMenuPopup)
					{
						parent = (UIContextMenuPopup) parent.owner;
					}
					else
					{
						parent = null;
					}
				}
			}
			return false;
		}
		// Checks whether the popup belongs to a context menu.
		[System.Runtime.CompilerServices.SpecialName]
		private bool j()
		{
			// True if the owner chain, followed through parent popups, reaches a UIContextMenu. A
			// command bar root, or no owner at all, gives false.
			IContextMenuEditor owner = this.owner;
			while (owner != null)
			{
				if (owner is UIContextMenu)
				{
					return true;
				}
				if (owner is UIContextMenuPopup)
				{
					owner = ((UIContextMenuPopup) owner).owner;
				}
				else
				{
					return false;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Modal message loop that runs until ftr is set. It peeks each message without removing
		/// it, picks an action, and then either removes the message unseen (discard), leaves it
		/// already removed by a branch (handled), or removes and dispatches it normally. A break
		/// out of the switch with neither flag set means the message is dispatched unchanged.
		/// </summary>
		private void k()
		{
			PopupMessageLoop.NativeMessage msg = default(PopupMessageLoop.NativeMessage);
			bool handled = false;
			PopupMessageLoop.NativePoint point = default(PopupMessageLoop.NativePoint);
			bool endMenuMode = false;
			// ftr is checked both in the outer wait loop and in the inner peek loop, so a close
			// takes effect before the next message is touched.
			while (!(ftr))
			{
				if (PopupMessageLoop.WaitMessage())
				{
					while ((!(ftr)) && (PopupMessageLoop.PeekMessage(ref msg, 0, 0, 0, 0)))
					{
						bool discard = false;
						int msgId = msg.giu;
						switch (msgId)
						{
							// WM_MOUSEMOVE: the popup does its own hot tracking here because it is
							// never activated.
							case 512:
							// Passed through unchanged when the popup is torn off, disposed, or
							// the move is addressed to another window.
							if ((((u() != null && fua) || (IsDisposed)) || (msg.a != this.Handle)))
							{
								break;
							}
							Point cursorPosition = System.Windows.Forms.Cursor.Position;
							Point clientPoint = this.PointToClient(cursorPosition);
							Rectangle clientArea = this.ClientRectangle;
							if (clientArea.Contains(clientPoint))
							{
								CommandBarItem hoverItem = this.a(clientPoint.X, clientPoint.Y);
								if (hoverItem != null)
								{
									// Disabled items and items reporting R() are treated as empty
									// space, which clears the hot item.
									if (!((ItemBase) hoverItem).IsEnabled() || hoverItem.Command.R())
									{
										hoverItem = null;
									}
								}
								// Only a change of hot item acts. A new parent item starts the
								// open-delay timer through z(), unless its child is already open.
								if (hoverItem == F())
								{
									break;
								}
								else
								{
									this.b(hoverItem);
									if (hoverItem == null || (ChildMenu != null && ChildMenu.frt == hoverItem))
									{
										break;
									}
									else
									{
										z();
									}
								}
							}
							else 
							{
								// Moves outside the client area matter only for context menus. For
								// menus under a command bar they are passed through.
								if (!(j()))
								{
									break;
								}
								// Control.FromHandle is called under an asserted unmanaged-code
								// permission, and the assert is always reverted in finally.
								SecurityPermission permission = new SecurityPermission(SecurityPermissionFlag.UnmanagedCode);
								permission.Assert();
								Control target = null;
								try
								{
									target = Control.FromHandle(msg.a);
								}
								finally
								{
									CodeAccessPermission.RevertAssert();
								}
								// Moves over any popup window are left alone so the chain keeps
								// its own tracking. Leaving the popup otherwise clears the hot
								// item once, guarded by fto.
								if (target is UIContextMenuPopup)
								{
									break;
								}
								else if (fto)
								{
									this.b((CommandBarItem) null);
									fto = false;
								}
								// Moves over the context menu's source control pass through. Over
								// anything else the first move passes and every later one is
								// discarded.
								UIContextMenu contextMenu = owner as UIContextMenu;
								if (contextMenu == null || (contextMenu.SourceControl == target))
								{
									break;
								}
								else
								{
									if (ftp)                               
                                    {
										discard = true;
									}
									ftp = true;
								}
							}
							break;
							// Win32 button-up and double-click messages for both client and
							// non-client areas.
							case 162:
							case 163:
							case 165:
							case 166:
							case 168:
							case 169:
							case 172:
							case 514:
							case 515:
							case 517:
							case 518:
							case 520:
							case 521:
							case 524:
							fte = Point.Empty;
							// Get the mouse position to save
							Point mousePosition = System.Windows.Forms.Cursor.Position;
						    Rectangle area;
							// Capture is released on button up. An up within 10 pixels of the grip
							// is swallowed, which ends a grip drag without closing the popup.
							if (Capture)
							{
								// Releasing the mouse capture.
								UIHelper.a(this, false);
								if (gripItem != null)
								{
									// Getting the grip area.
									area = gripItem.Bounds;
									area.Inflate(10, 10);
									area.Location = PointToScreen(area.Location);
									if (area.Contains(mousePosition))
									{
										discard = true;
										break;
									}
								}
							}
							point.a = mousePosition.X;
							point.b = mousePosition.Y;
							
							// Messages to the owning command bar pass through, so the bar handles
							// clicks on its own items.
							UICommandBar ownerBar = t();
                            if (ownerBar != null && ownerBar.Handle == msg.a) {
                                break;
                            }
							// The point is outside this popup and all its parents. A click on a
							// hosted command's control keeps the popup open, and a pending ftt
							// also keeps it open once. Otherwise the loop ends, and the message is
							// still dispatched to its target afterwards.
							if (!a(point))
							{
								// Checks whether the message went to a control hosted in the popup.
								if ((a(msg.a, this.Controls)))
								{
									SecurityPermission childPermission = new SecurityPermission(SecurityPermissionFlag.UnmanagedCode);
									childPermission.Assert();
									Control childControl = null;
									try
									{
										childControl = Control.FromHandle(msg.a);
									}
									finally
									{
										CodeAccessPermission.RevertAssert();
									}
									UICommand childCommand = a(childControl, ref ftr);
									if (childCommand != null)
									{
										break;
									}
								}
								// Consumes the one-shot flag set elsewhere, so this single release
								// is ignored.
								if (ftt)
								{
									ftt = false;
									break;
								}
								ftr = true;
							}
							else
							{
								// The point is inside the chain but the message went to another
								// window. Hosted controls and parent popups keep the popup open.
								// Any other known control ends the loop and also ends menu mode
								// after the loop.
								if ((msg.a != Handle))
								{
									if (ftt)
									{
										ftt = false;
										break;
									}
									SecurityPermission ownerPermission = new SecurityPermission(SecurityPermissionFlag.UnmanagedCode);
									ownerPermission.Assert();
									Control ownerControl = null;
									try
									{
										ownerControl = Control.FromHandle(msg.a);
									}
									finally
									{
										CodeAccessPermission.RevertAssert();
									}
									if (ownerControl != null)
									{
										UICommand ownerCommand = a(ownerControl, ref ftr);
										if (ownerCommand != null || a(ownerControl.Handle))
										{
											break;
										}
										// Remembered so that CommandManager.d(null) runs once
										// after the loop has finished.
										endMenuMode = true;
									}
									ftr = true;
								}
							}
							break;
							// Win32 button-down messages for the client and non-client areas. The
							// pending ftt flag is cleared first.
							case 161:
							case 164:
							case 167:
							case 171:
							case 513:
							case 516:
							case 519:
							case 523:
							ftt = false;
							mousePosition = System.Windows.Forms.Cursor.Position;
							point.a = mousePosition.X;
							point.b = mousePosition.Y;
							/* Checks whether the mouse action is performed outside of the popup menu,
							 * if it is test for the parent menu.
							 */
							area = Bounds;
							// The press is outside this popup's bounds. It is ignored if a parent
							// popup contains it, if it falls on the bar item that opened this
							// popup, or if it went to a hosted control.
							if (!(area.Contains(point.a, point.b)))
							{
								if (this.a(point))
								{
									break;
								}
								// Ignores the click on the command that opened the popup.
							    UICommandBar barUnderMouse = t();
                                // Re-pressing the opening bar item is left to the bar, which does
                                // its own toggling.
                                if (barUnderMouse != null) {
                                    Point barPoint = barUnderMouse.PointToClient(new Point(point.a, point.b));
								    CommandBarItem barItem = barUnderMouse.a(barPoint.X, barPoint.Y);
								    if (barItem != null && barItem.Equals(frt)) {
                                        break;
                                    }
                                }
								// Checking whether the click went to a control hosted in the popup.
								if ((a(msg.a, this.Controls)))
								{
									break;
								}
								// The press point is stored on the owner before the whole
								// hierarchy closes through p(), after CommandManager.d(null) has
								// run.
								owner.MousePoint = System.Windows.Forms.Cursor.Position;
								if ((t() != null))
								{
									t().CommandManager.d((UICommandBar) null);
								}
								p();
							}
							else
							{
								// This is a test for the selection of the command in this popup.
								if ((msg.a != this.Handle))
								{
									break;
								}
								// Inside the popup, a press on another selectable item only makes
								// it hot. Pressing the current hot item closes the popup only when
								// that item's hosted control has focus. Execution happens on mouse
								// up.
								Point popupPoint = PointToClient(mousePosition);
								CommandBarItem clickedItem = null;
								Rectangle popupArea = ClientRectangle;
								// The point is inside popup area.
								if (popupArea.Contains(popupPoint))
								{
									clickedItem = this.a(popupPoint.X, popupPoint.Y);
									if (clickedItem != null)
									{
										if (!((ItemBase) clickedItem).IsEnabled() || clickedItem.Command.R())
										{
											clickedItem = null;
										}
									}
								}
								if (clickedItem != F())
								{
									this.b(clickedItem);
									break;
								}
								// Clicking the focused control of the selected command closes the popup.
								if (F() == null || F().Command.Control == null || !F().Command.Control.ContainsFocus)
								{
									// Otherwise the press is dispatched normally.
									break;
								}
								// Reached only when the hot item's hosted control has focus.
								ftr = true;
							}
							break;
							// Win32 key-down and system key-down messages.
							case 256:
							case 260:
							// A system key down closes the popup on Alt and passes through when it
							// is meant for a hosted control. Otherwise it is rewritten in place as
							// an ordinary key down so the switch below handles it.
							if (msgId == 260)
							{
								// The Alt key closes the popup.
								if ((int) msg.b == 18)
								{
									ftr = true;
									discard = true;
									break;
								}
								if (a(msg.a, this.Controls))
								{
									break;
								}
								msg.giu = 256;
							}
							// ftk is cleared on every key down.
							ftk = false;
							// Keys not meant for a hosted control are consumed by the popup.
							// discard is set first, and the branches that remove the message
							// themselves reset it and set handled.
							if (!a(msg.a, this.Controls))
							{
								// Keeping state that keyboard is being used.																
								discard = true;
								// Key codes: 38 Up, 9 Tab, 40 Down, 37 Left, 39 Right, 13 Enter,
								// 27 Escape. Any other key is tried as a mnemonic.
								PopupMessageLoop.NativeMessage removed;
								switch ((int) msg.b)
								{
									// The cursor position is stored on the owner before keyboard
									// navigation, the same as for Tab, Down, Left and Right.
									case 38:
                                    {
                                        // Navigating in the popup with the Up key.
                                        owner.MousePoint = System.Windows.Forms.Cursor.Position;
                                        e();
                                        break;
                                    }
									case 9:
										{
											// Ctrl+Tab removes the message and calls the command
											// manager's G() instead of moving the selection.
											if ((System.Windows.Forms.Control.ModifierKeys) == Keys.Control && (u() != null))
											{
												removed = new PopupMessageLoop.NativeMessage();
												PopupMessageLoop.GetMessage(ref removed, IntPtr.Zero, 0, 0);
												u().G();
												discard = false;
												handled = true;
                                                break;
                                            }
                                            // Navigating in the popup with the Tab key.
                                            owner.MousePoint = System.Windows.Forms.Cursor.Position;
									        h();
                                            break;
									    }
									// Ctrl+Down shows the infrequent items when an expand button
									// exists, and does nothing otherwise.
									case 40:
										if ((System.Windows.Forms.Control.ModifierKeys) == Keys.Control)
										{
											if (expandButton == null)
											{
												break;
											}
											// Showing the infrequent items.
											M();
											break;
										}
                                        // Navigating in the popup with the Down key.
                                        owner.MousePoint = System.Windows.Forms.Cursor.Position;
                                        h();
                                        break;
									// d() always returns true, so Left is always marked handled
									// after d() has removed it.
									case 37:
										// Navigating to the left by pressing Left key.
										owner.MousePoint = System.Windows.Forms.Cursor.Position;
										if (!d())
										{
											break;
										}
										discard = false;
										handled = true;
                                        break;
                                     // Right is marked handled only when i() returns true.
                                     // Otherwise it stays flagged for discard.
                                     case 39:
										// Navigating to the right by pressing Right key.
										owner.MousePoint = System.Windows.Forms.Cursor.Position;
										if (!i())
										{
											break;
										}
										discard = false;
										handled = true;
                                        break;
                                     // Enter with no hot item is discarded. On an enabled item, a
                                     // hosted control in D() mode receives focus, a parent item
                                     // opens its child, and any other item runs its click after
                                     // menu mode ends.
                                     case 13:
                                        if (F() == null)
                                        {
                                            break;
                                        }
                                        // A disabled hot item closes the popup and ends menu mode
                                        // without running anything.
                                        if (((ItemBase) F()).IsEnabled())
                                        {
                                            // Moves the focus to the control of the command.
                                            if ((F().Command.Control != null && F().Command.D()))
                                            {
                                                UIHelper.gzu(F().Command.Control);
                                                break;
                                            }
                                            // Navigates to a Parent command
                                            if (ChildMenu == null && F().Command.IsParent && ((ItemBase) F()).IsEnabled() && !F().Command.R())
                                            {
                                                // The key message is taken off the queue before the
                                                // child opens, so the new popup never sees it.
                                                removed = new PopupMessageLoop.NativeMessage();
                                                PopupMessageLoop.GetMessage(ref removed, IntPtr.Zero, 0, 0);
                                                discard = false;
                                                handled = true;
                                                this.a(F(), true);
                                                break;
                                            }
                                            // Executes the command and closes the popup window.
                                            PopupMessageLoop.NativeMessage executed = new PopupMessageLoop.NativeMessage();
                                            PopupMessageLoop.GetMessage(ref executed, IntPtr.Zero, 0, 0);
                                            discard = false;
                                            handled = true;
                                            // The open timer is stopped before the click runs, so
                                            // no delayed child popup opens afterwards.
                                            B();
                                            F().Command.PerformOnClick();
                                            // Menu mode is over.
                                            if ((t() != null && t().CommandManager != null))
                                            {
                                                t().CommandManager.d((UICommandBar) null);
                                            }
                                            break;
                                        }
                                        // A disabled command closes the popup.
                                        ftr = true;
                                        if ((t() != null))
                                        {
                                            t().CommandManager.d((UICommandBar) null);
                                        }
                                        break;
                                     // Escape has four cases: a torn-off popup removes its
                                     // floating bar and becomes visible again; a menu under a
                                     // command bar resets the bar and closes; a child popup closes
                                     // itself through its parent; any other popup just closes.
                                     case 27:
                                        // Escape for torn-off popups
                                        if (fua && u() != null) {
                                            // Releases capture taken by the floating move before
                                            // the floating bar is removed.
                                            PopupMessageLoop.ReleaseCapture();
                                            UICommandBar tornOffBar = null;
                                            if (frt != null) {
                                                tornOffBar = u().CommandBars.FindByBaseCommand(frt.Command);
                                            }
                                            if (tornOffBar != null) {
                                                u().CommandBars.Remove(tornOffBar);
                                            }
                                            base.Visible = true;
                                            fua = false;
                                            break;
                                        }
                                        // Menubars Escape
                                        if (owner is UICommandBar)
                                        {
                                            // The bar is called with frt, false and false, and its
                                            // ecf flag is cleared before the loop ends.
                                            t().a(frt, false, false);
                                            t().ecf = false;
                                            ftr = true;
                                            break;
                                        }
                                        // Navigating back to parent menu
										UIContextMenuPopup parentPopup;
                                        if (owner is UIContextMenuPopup)
                                        {
                                            parentPopup = (UIContextMenuPopup) owner;
                                            parentPopup.ChildMenu = null;
                                            break;
                                        }
                                        // Escape for Popups.
                                        ftr = true;
                                        break;
                                     // Mnemonic: the key message is removed and its key code is
                                     // cast to a character, which a(char) lowercases and matches.
                                     default:
                                        // Using mnemonic's
                                        PopupMessageLoop.NativeMessage pending = new PopupMessageLoop.NativeMessage();
                                        PopupMessageLoop.GetMessage(ref pending, IntPtr.Zero, 0, 0);
                                        discard = false;
                                        handled = true;
                                        this.a((char)(int) msg.b);
                                        break;
                                }
							}
							else if ((int) msg.b == 13)
							{
                                // Restores the arrow cursor before closing the popup.
								PopupMessageLoop.SetCursor(PopupMessageLoop.LoadCursor(IntPtr.Zero, 32512));
								// Enter typed in a hosted control runs the hot item's command, if
								// there is one, and closes the popup. The message itself was not
								// discarded, so it is still dispatched to the control.
								if (F() != null)
								{
									B();
									F().Command.PerformOnClick();
								}
								ftr = true;
							}
							else if ((int) msg.b == 27)
							{
								// Returns the focus back from edit control to the popup window.
								if (!ContainsFocus)
								{
									// Escape in a hosted control returns focus to the popup only
									// while the popup contains focus. Otherwise it passes through.
									break;
								}
								UIHelper.gzu(this);
							}
							break;
							// Key up.
							case 257:
							case 261:
								{
									// Key ups not meant for a hosted control are swallowed, so
									// keys pressed inside the popup never reach the form.
									if (!a(msg.a, Controls))
									{
										discard = true;
									}
									owner.MousePoint = System.Windows.Forms.Cursor.Position;
								}
								break;
							default:
							break;
						}
						// Discarded messages are removed without translation or dispatch.
						if (discard)
						{
							PopupMessageLoop.NativeMessage skipped;
							skipped = default(PopupMessageLoop.NativeMessage);
							PopupMessageLoop.GetMessage(ref skipped, IntPtr.Zero, 0, 0);
						}
						else
						{
							// handled means the branch already removed the message. The flag is
							// reset for the next message, which would otherwise be skipped.
							if (!(handled))
							{
								if (PopupMessageLoop.GetMessage(ref msg, IntPtr.Zero, 0, 0))
								{
									PopupMessageLoop.TranslateMessage(ref msg);
									// A structured exception thrown during dispatch is swallowed
									// so the loop keeps running.
									try
									{
										PopupMessageLoop.DispatchMessage(ref msg);
									}
									catch (SEHException)
									{
									}
								}
							}
							else
							{
								handled = false;
							}
						}
					}
				}
			}
			// Ends menu mode once, after the loop, when a click outside ended it.
			if (endMenuMode && t() != null)
			{
				t().CommandManager.d((UICommandBar) null);
			}
		}
		// Executes the command represented by its mnemonic.
		private void a(char mnemonic)
		{
			// Mnemonic match, case-insensitive through ToLower on both sides. Only the first
			// enabled command that reports S() and is not a Separator with the same mnemonic acts.
			// Nothing happens while a child popup is open.
			mnemonic = char.ToLower(mnemonic);
			if (ChildMenu == null)
			{
				for (int index = 0; index < layoutItems.Count; index++)
				{
					UICommand command = ((CommandBarItem) layoutItems[index]).Command;
					// Enabled here means both the command and the popup control.
					if ((command.IsEnabled && command.S() && Enabled && (command.CommandType != CommandType.Separator)))
					{
						char commandMnemonic = char.ToLower(command.Mnemonic);
						if (mnemonic == commandMnemonic)
						{
							b(layoutItems[command]);
							// A parent command opens its child with the first item selected. Any
							// other command stops the open timer and runs PerformOnClick.
							if (command.IsParent)
							{
								a(F(), true);
							}
							else
							{
								// Executing the command and closing the main menu and child popups.                         
								B();
								command.PerformOnClick();
							}
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Index of the item where the drop mark is drawn; -1 means no mark.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal int l()
		{
			return ftv;
		}

		/// <summary>
		/// Moves the drop mark. The mark is drawn with reversible (XOR) lines, so the old mark is
		/// erased by drawing it a second time before the new one is drawn. ftv must therefore
		/// always match what is on screen, which is why OnPaint resets it to -1 after a repaint has
		/// cleared the screen.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal void a(int index)
		{
			if (ftv != index)
			{
				Graphics graphics = this.CreateGraphics();
				if (ftv >= 0)
				{
					b(graphics);
				}
				ftv = index;
				if (ftv >= 0)
				{
					b(graphics);
				}
				graphics.Dispose();
				graphics = null;
			}
		}
		// Drag and Drop.
		internal void a(UICommand command, Point screenPoint, UICommandCollection sourceCollection, bool copy)
		{
            // Prevent dragging items on itself.
			if (frt != null && frt.Command == command)
			{
				return;
			}
			// Drop position: the item under the cursor's Y. The lower half of an item means
			// "after". Example: an item with top 60 and height 24 has its midpoint at 72, so Y 75
			// inserts after it.
			Point clientPoint = PointToClient(screenPoint);
			CommandBarItem target = b(clientPoint.Y);
			int index = -1;
			bool after = false;
			if (target != null)
			{
				if (clientPoint.Y > target.Bounds.Top + (target.Bounds.Height / 2))
				{
					after = true;
				}
				else
				{
					after = false;
				}
				// Special case for separators.
				if (target.Command.R())
				{
					// A separator-like item (R() true) is never a drop target. The drop is retried
					// 1 pixel below or above it, recursively.
					if (after)
					{
						clientPoint = PointToScreen(new Point(target.Bounds.X, target.Bounds.Bottom + 1));
						a(command, clientPoint, sourceCollection, copy);
						return;
					}
					else
					{
						clientPoint = PointToScreen(new Point(target.Bounds.X, target.Bounds.Top - 1));
						a(command, clientPoint, sourceCollection, copy);
						return;
					}
				}
				else
				{
					// The target's ControlId becomes the insert index. When the target is null and
					// the point is on the grip, the command goes at index 0.
					index = target.ControlId;
				}
			}
			else if (gripItem != null && gripItem.Bounds.Contains(clientPoint.X, clientPoint.Y))
			{
				index = 0;
				after = false;
			}
			UICommand newCommand = command;
            // A copy is a clone, marked with merge type Add when k() is true on the source
            // command.
            if (copy)
            {
                newCommand = command.Clone();
                if (command.k())
                {
                    newCommand.mergeType = CommandMergeType.Add;
                }
            }
			// Indicates whether the command is in the destination collection.
			bool isOwnCommand = false;
			// isOwnCommand is computed only when the drag came from a collection.
			if (sourceCollection != null)
			{
				isOwnCommand = Commands.Contains(command);
			}
			int oldIndex = -1;
			// Indicates whether the command is one of the command bar commands.
			bool isBarCommand = false;
			// Moving a command that belongs to the owner bar's own Commands makes the bar drop its
			// popup at the end.
			if (!copy && t() != null &&  t().Commands.Contains(command))
			{
				isBarCommand = true;
			}
			if (isOwnCommand && !copy)
			{
				// Getting the command position.
				CommandBarItem existing = layoutItems[command];
				if (existing != null)
				{
					// Dropping a command onto itself, or onto the touching edge of a neighbour,
					// leaves the order unchanged. The mark is cleared and the child closed.
					// Example: a command at 3 dropped before item 4 (index 4, after false) is a
					// no-op.
					if (existing.ControlId == index || (existing.ControlId - 1 == index && after != false) || (existing.ControlId + 1 == index && after == false))
					{
						a(-1);
						ChildMenu = null;
						return;
					}
					oldIndex = existing.ControlId;
				}
			}
			// Moving (not copying) removes the command from its source first.
			if (sourceCollection != null && !copy)
			{
				// For commands where k() is true, the command is removed only when moved inside
				// this collection to an index above 0. Otherwise a clone with merge type Add is
				// inserted, the original's visibility moves to the clone, and the original is
				// hidden.
				if (command.k())
				{
					if (sourceCollection == ftz && index > 0)
					{
						if (ftz.hiddenCommands != null && ftz.hiddenCommands.Contains(command))
						{
							ftz.hiddenCommands.Remove(command);
						}
						sourceCollection.Remove(command);
					}
					else
					{
						newCommand = command.Clone();
						newCommand.mergeType = CommandMergeType.Add;
						InheritableBoolean visibility = command.visible;
						command.Visible = InheritableBoolean.False;
						newCommand.visible = visibility;
						newCommand.b((UICommand) null);
					}
				}
				// Removal from the source is checked again, since the branch above may already
				// have removed it.
				if (sourceCollection.Contains(command))
				{
					sourceCollection.Remove(command);
				}
			}
			// With index -1, nothing is inserted and only the mark and child are cleared.
			if (index >= 0)
			{
				if (after)
				{
					// Drop mode = After.
					index ++;
				}
				// The command was removed before the drop position.
				if (oldIndex >= 0 && oldIndex < index)
				{
					// Removing the command from before the drop point shifts later items up by
					// one. Example: old index 1 and target 4 (after) gives 5, then 4.
					index --;
				}
				// A command with no base command is wrapped in a new UICommand. A command from
				// another manager gets merge type Add and is tied to its manager's Id.
				if (newCommand.BaseCommand == null)
				{
					newCommand = new UICommand(command);
					if (command.CommandManager != null && command.CommandManager != u())
					{
						newCommand.MergeType = CommandMergeType.Add;
						newCommand.a(command.CommandManager.Id, true);
					}
				}
				// After inserting, the command is passed its index, the layout is rerun on a
				// temporary Graphics, and the new command is marked.
				Commands.Insert(index, newCommand);
				newCommand.a(index);
				Graphics graphics = this.CreateGraphics();
				a(graphics);
				graphics.Dispose();
				graphics = null;
				b(newCommand);
			}
			// Ends the drop by removing the mark and closing any child popup.
			a(-1);
			ChildMenu = null;
			if (isBarCommand && t() != null)
			{
				t().a((UIContextMenuPopup) null);
			}
		}
		// Hides the drop mark.
		internal void m()
		{
			// Removes the drop mark from this popup and, recursively, from every popup below it.
			a(-1);
			if (ChildMenu != null)
			{
				ChildMenu.m();
			}
		}
		
		/// <summary>
		/// Drag-over feedback: it clears the marks on the bar and the parent popup, shows the drop
		/// mark at the position a drop would use, and opens the child of a parent item under the
		/// cursor. It uses the same separator and neighbour rules as the drop itself.
		/// </summary>
		internal void b(UICommand command, Point screenPoint, UICommandCollection sourceCollection, bool copy)
		{
			if (t() != null)
			{
				t().g(-1);
			}
			if (owner is UIContextMenuPopup)
			{
				UIContextMenuPopup parent = (UIContextMenuPopup) owner;
				parent.a(-1);
			}
			Point clientPoint = PointToClient(screenPoint);
			CommandBarItem target = b(clientPoint.Y);
			int index = -1;
			bool after = false;
			bool isOwnCommand = false;
			if (sourceCollection != null)
			{
				isOwnCommand = Commands.Contains(command);
			}
			if (target != null)
			{
                // After means the lower half of the target. Example: top 60, height 24, Y 73 is
                // after, since 73 > 72.
                after = clientPoint.Y > target.Bounds.Top + (target.Bounds.Height/2);
				if (target.Command.R())
				{
					if (after)
					{
						clientPoint = PointToScreen(new Point(target.Bounds.X, target.Bounds.Bottom + 1));
						b(command, clientPoint, sourceCollection, copy);
						return;
					}
					else
					{
						clientPoint = PointToScreen(new Point(target.Bounds.X, target.Bounds.Top - 1));
						b(command, clientPoint, sourceCollection, copy);
						return;
					}
				}
				else
				{
					index = target.ControlId;
				}
			}
			else if (gripItem != null && gripItem.Bounds.Contains(clientPoint.X, clientPoint.Y))
			{
				index = 0;
				after = false;
			}
			// When the before/after side changes, the old mark is erased by drawing it again
			// before ftv is reset. Otherwise a(index) would skip the redraw for the same index.
			if (ftu != after)
			{
				if (ftv >= 0)
				{
					Graphics graphics = this.CreateGraphics();
					b(graphics);
					ftv = -1;
					graphics.Dispose();
					graphics = null;
				}
				ftu = after;
			}
			// Dragging a command over its own place or its touching neighbours shows no mark.
			// Hovering over its own item also opens no child.
			if (isOwnCommand && copy == false)
			{
				CommandBarItem existing = layoutItems[command];
				if (existing != null)
				{
					if (existing.ControlId == index || (existing.ControlId - 1 == index && after != false) || (existing.ControlId + 1 == index && after == false))
					{
						index = -1;
					}
					if (existing == target)
					{
						target = null;
					}
				}
			}
			this.a(index);
			// Parent items open their child during the drag, unless the dragged command is that
			// parent or shares its base command, so a menu cannot be dropped into itself.
			if (target != null && target.Command.IsParent && command != target.Command.BaseCommand && command.BaseCommand != target.Command.BaseCommand)
			{
				this.a(target, false);
				return;
			}
			else
			{
				ChildMenu = null;
			}
		}
		// Hide command on drag and drop.
		internal void c(Point screenPoint)
		{
			// Marks the item under the point as the hidden or dragged command, after clearing the
			// bar's mark and any child popup. ftw is cleared first so b(UICommand) always treats
			// it as a change.
			if (t() != null)
			{
				t().g((UICommand) null);
			}
			if (ChildMenu != null)
			{
				ChildMenu = null;
			}
			Point clientPoint = PointToClient(screenPoint);
			CommandBarItem item = b(clientPoint.Y);
			// The command manager is then called with Point.Empty and 0.
			if (item != null && !item.Command.R())
			{
				ftw = null;
				b(item.Command);
				ChildMenu = null;
				u().a(Point.Empty, 0);
			}
		}
		//Simple command drag & drop.
		internal CommandBarItem d(Point screenPoint)
		{
			// Starts dragging the item under the point. The marks in the parent and the child are
			// cleared first, then a CommandDragger is started with the item's screen bounds and
			// this popup's Commands as the source. Items reporting R() cannot be dragged.
			if (owner is UIContextMenuPopup)
			{
				UIContextMenuPopup parent = (UIContextMenuPopup) owner;
				parent.b((UICommand) null);
			}
			if (ChildMenu != null)
			{
				fuc.b((UICommand) null);
			}
			Point clientPoint = PointToClient(screenPoint);
			CommandBarItem item = b(clientPoint.Y);
			if (item != null && !item.Command.R())
			{
				b(item.Command);
				Rectangle bounds = item.Bounds;
				bounds.Location = PointToScreen(bounds.Location);
				// t() must not be null here: the dragger takes the bar's command manager.
				Janus.Windows.UI.CommandBars.CommandDragger dragger = new Janus.Windows.UI.CommandBars.CommandDragger(t().CommandManager, item.Command, Commands, bounds);
				dragger.StartDrag();
				return item;
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Returns the command marked for drag and drop.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public UICommand n()
		{
			return ftw;
		}
		
		/// <summary>
		/// Marks a command for drag and drop. A new mark registers this popup with the bar's
		/// command manager, opens the child of a parent command or closes any child, tells the
		/// manager, and repaints.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public void b(UICommand command)
		{
			if (ftw != command)
			{
				ftw = command;
				if (ftw != null)
				{
					// t() is dereferenced without a null check on this path.
					if (t().CommandManager != null)
					{
						t().CommandManager.a(this);
					}
					// Opens the child popup if is a parent command.
					if (ftw.IsParent && !IsDisposed)
					{
						a(o(), false);
					}
					else
					{
						ChildMenu = null;
					}
				}
				u().b(command);
				Invalidate();
			}
			else if (ftw != null)
			{
				// Setting the same command again toggles its child: an open child closes, and
				// otherwise a parent command's child opens.
				if (fuc != null)
				{
					ChildMenu = null;
					return;
				}
				if (ftw.IsParent)
				{
					a(o(), false);
				}
			}
		}
		//
		// Summary:
		//     Test for selected item.
		//
		// Returns:
		//     The selected CommandBarItem.
		
		[System.Runtime.CompilerServices.SpecialName]
		internal CommandBarItem o()
		{
			// Looks up the item for the marked command, or null when nothing is marked.
			if (ftw != null)
			{
				return layoutItems[ftw];
			}
			return null;
		}

		// Mouse cursor.

		public override Cursor Cursor
		{
			get
			{
				// The grip shows the move cursor. Over an item with its own Cursor, that cursor is
				// used; otherwise the base cursor.
				Point clientPoint = this.PointToClient(System.Windows.Forms.Cursor.Position);
				if (gripItem != null && gripItem.Bounds.Contains(clientPoint))
				{
					return Cursors.SizeAll;
				}
				CommandBarItem item = this.a(clientPoint.X, clientPoint.Y);
				if (item != null && item.Command != null && item.Command.Cursor != null)
				{
					return item.Command.Cursor;
				}
				return base.Cursor;
			}
			set
			{
				base.Cursor = value;
			}
		}

		/// <summary>
		/// Closes the popup opened by the given command. It searches down the child chain until it
		/// finds the popup whose opening item runs that command. A popup with no opening item
		/// closes the whole hierarchy instead.
		/// </summary>
		public void c(UICommand command)
		{
			if (frt != null)
			{
				if (frt.Command == command)
				{
					Dispose();
					return;
				}
				else if (ChildMenu != null)
				{
					ChildMenu.c(command);
					return;
				}
			}
			else
			{
				p();
			}
		}
		// Closes the popup and the whole popup hierarchy.
		public void p()
		{
			// Climbs to the root of the chain and closes from there. A root command bar detaches
			// the popup and is called with e(false). A root context menu clears its menu and turns
			// off full menus.
			if (owner is UICommandBar)
			{
				UICommandBar commandBar = (UICommandBar) owner;
				commandBar.a((UIContextMenuPopup) null);
				commandBar.e(false);
				return;
			}
			if (owner is UIContextMenuPopup)
			{
				((UIContextMenuPopup) owner).p();
				return;
			}
			if (owner is UIContextMenu)
			{
				UIContextMenu contextMenu = (UIContextMenu) owner;
				contextMenu.SetMenu((UIContextMenuPopup) null);
				contextMenu.SetShowFullMenus(false);
				return;
			}
			((UICommandBar) owner).a((UIContextMenuPopup) null);
		}
		
		/// <summary>
		/// Creates the component container that Dispose later releases.
		/// </summary>
		private void q()
		{
			this.frz = new Container ();
		}

		/// <summary>
		/// Resize handler attached to hosted controls: any size change re-lays out the popup.
		/// </summary>
		private void a(Object sender, EventArgs e)
		{
			N();
		}

		/// <summary>
		/// Lays out the hidden items of the owner bar, or of every bar in its sub-row, as rows of
		/// tool buttons at the top of the popup. It then moves the normal items down by the height
		/// used. width is in-out: if an item is wider than the row, width grows and the whole
		/// layout restarts.
		/// </summary>
		internal int a(Graphics graphics, ref int width, int left, int top, StringFormat format)
		{
			// toolbarButtons is rebuilt on every call, including the restart below.
			toolbarButtons = new ItemCollection(this);
			ArrayList bars = new ArrayList();
			// With a sub-row, every bar in that row takes part. Otherwise only the owner bar does.
			if (t().GetSubRow() != null)
			{
				bars = t().GetSubRow().a().a(t().GetSubRow().RowIndex, false);
			}
			else
			{
				bars.Add(t());
			}
			/* Positions the commands in the top left corner,
			 * the extra space is being ignored for easier calculations
			 * that will apply later to all popup positions.
			 */
			int x = left + 1;
			// + 2 is needed for TOP and BOTTOM popup border.
			int y = top + 2;
			int rowHeight = 0;
			int totalHeight = 0;
			// Rows run from left + 1 to width - 2. The 2 pixels leave room for the popup borders
			// on each side.
			int maxRight = width - 2; 
			// Row used only for calculation
			ItemCollection row = new ItemCollection(null);
			UIFormatStyle barStyle = null;
			UIFormatStyle itemStyle = null;
			int position = 0;
			foreach (UICommandBar bar in bars)
			{
				// Only bars that are not fully shown and have hidden items contribute buttons.
				if (!bar.IsFullShown && bar.hiddenItems != null)
				{
					barStyle = bar.O().FormatStyle;
					itemStyle = null;
					for (int index = 0; index < bar.hiddenItems.Count; index++)
					{
						CommandBarItem item = bar.hiddenItems.GetItemAt(index);
						item.SetHot(false);
						item.CommandBar = bar;
						itemStyle = barStyle;
						if (!item.Command.O().FormatStyle.IsEmpty)
						{
							itemStyle = itemStyle.a(item.Command.O().FormatStyle);
						}
						// The bar positions the item at (x, y) and returns its size.
						Size size = bar.a(graphics, item, x, y, format, itemStyle, true);
						// Assures the popup width can fit all commands.
						if (size.Width > maxRight)
						{
                            // Items already inserted are taken back out of layoutItems before the
                            // restart, so they are not inserted twice.
                            width = size.Width + 4;
							// The items laid out so far are laid out again at the new width.
							foreach (ItemBase laidOut in toolbarButtons)
								layoutItems.Remove(laidOut);
							return a(graphics, ref width, left, top, format);
						}
						x += size.Width;
						/* The item has got over the right border - starting
						 * a new row.
						 */ 
						if (x > maxRight)
						{
							// Overflow closes the current row: it is aligned with TextAlign.Right
							// through UICommandBar.a, y moves down by the row height, and index--
							// retries the same item at the start of the next row. Example: width
							// 150 (maxRight 148) and item widths 60, 60, 40. The third item ends
							// at 161, so it moves to row two.
							UICommandBar.a(rowHeight, row, TextAlign.Right);
							row.Clear();
							y += rowHeight;
							x = left + 1;
							totalHeight += rowHeight;
							rowHeight = 0;
							// Reverting
							index--;
						}
						else
						{
							// Calculating the maximum height for the row.
							if (size.Height > rowHeight)
							{
								rowHeight = size.Height;
							}
							item.IsDropDown = item.Command.IsParent;
							// A hosted control is centred in its item's bounds, takes the item's
							// enabled state and the popup font, and is hooked and added only once.
							if (item.Command.Control != null && !((ItemBase) item).IsVisible())
							{
								/* Positioning the control in the middle of 
								 * its available area.
								 */
								Control control = item.Command.Control;
								int controlX = item.Bounds.X + (item.Bounds.Width - control.Width) / 2;
								int controlY = item.Bounds.Y + (item.Bounds.Height - control.Height) / 2;
								Rectangle controlBounds = new Rectangle(controlX, controlY, control.Width, control.Height);
								control.Enabled = ((ItemBase) item).IsEnabled();
								control.Font = Font;
                                if (!(Controls.Contains(control))) {
								    control.Resize += new EventHandler(a);
								    control.MouseMove += new MouseEventHandler(a);
								    control.LostFocus += new EventHandler(c);
								    Controls.Add(control);
                                }
								if (control is Janus.Windows.EditControls.UIFontPicker)
								{
                                    ((Janus.Windows.EditControls.UIFontPicker)  control).UseFontInFontNames = u().UseFontInFontNames;
								}
								// Placing a hosted control turns off the animated reveal of
								// infrequent items.
								fsy = false;
								control.Bounds = controlBounds;
							}
							// Adds the command to calculate the maximum height of the row.
							row.Add((ItemBase) item);
							item.IsToolButton = true;
							toolbarButtons.Add((ItemBase) item);
							layoutItems.Insert(position, (ItemBase) item);
							position ++;
						}
					}
				}
			}
			// Adds the last row. A 5 pixel gap separates the buttons from the menu items whenever
			// any row exists.
			totalHeight += rowHeight;
			UICommandBar.a(rowHeight, row, TextAlign.Right);
			if (totalHeight > 0)
			{
				totalHeight += 5;
			}
			/* Moving the popup commands below the toolbar buttons.
			 */
			foreach (CommandBarItem popupItem in layoutItems)
			{
				// Every item that is not a tool button is moved down by the button area height,
				// together with its text and image rectangles.
				if (!popupItem.IsToolButton)
				{
					popupItem.Bounds.Y += totalHeight;
					popupItem.TextRectangle.Y += totalHeight;
					popupItem.ImageRectangle.Y += totalHeight;
				}
			}
			return totalHeight;
		}
		/// <summary>
		/// Click handler: a command whose Tag is a Form activates that form, under an asserted
		/// all-windows UI permission that is always reverted. Every command ends the popup loop.
		/// </summary>
		private void a(object sender, CommandEventArgs e)
		{
			if (e.Command.Tag != null && e.Command.Tag is Form)
			{
				Form form = (Form) e.Command.Tag;
				UIPermission permission = new UIPermission(UIPermissionWindow.AllWindows);
				permission.Assert();
				try
				{
					form.Activate();
				}
				finally
				{
					CodeAccessPermission.RevertAssert();
				}
			}
			ftr = true;
		}		
		/// <summary>
		/// Builds the same non-wrapping, vertically centred, hotkey-showing format as OnPaint, then
		/// reruns the layout with it.
		/// </summary>
		internal void a(Graphics graphics)
		{
			StringFormat format = new StringFormat();
			format.FormatFlags |= StringFormatFlags.NoWrap;
			format.Alignment = StringAlignment.Near;
			format.LineAlignment = StringAlignment.Center;
			format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
			format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
			this.a(graphics, format);
			format.Dispose();
			format = null;
		}
		
		public UICommandCollection Commands
		{
			get
			{
				return ftz;
			}
		}
		
		/// <summary>
		/// Torn-off flag, set through a(bool) just before the popup becomes a floating bar.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal bool r()
		{
			return fua;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		internal void a(bool value)
		{
			fua = value;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public IContextMenuEditor s()
		{
			return owner;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public void a(IContextMenuEditor owner)
		{
			this.owner = owner;
		}
		
		/// <summary>
		/// Walks parent popups up to the owning command bar. Returns null when the chain ends in a
		/// context menu.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public UICommandBar t()
		{
			if (owner is UICommandBar)
			{
				return ((UICommandBar) owner);
			}
			else if (owner is UIContextMenuPopup)
			{
				return ((UIContextMenuPopup) owner).t();
			}
			return null;
		}
		
		/// <summary>
		/// Command manager of the root owner. It needs a non-null owner.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public UICommandManager u()
		{
			return owner.CommandManagerOwner;
		}
		// Getting the View of the owner command bar or context menu.
		[System.Runtime.CompilerServices.SpecialName]
		internal View v()
		{
			// The owner bar's view wins, then the context menu's view, and SmallIcons is the
			// fallback.
			if (t() != null)
			{
				return t().u();
			}
			if (owner is UIContextMenu)
			{
				return ((UIContextMenu) owner).GetView();
			}
			return View.SmallIcons;
		}

		/// <summary>
		/// Child popup currently open. Setting a different value stops the close timer, clears the
		/// drop mark index and disposes the old child, which disposes its own children in turn.
		/// Setting the same value does nothing.
		/// </summary>
		public UIContextMenuPopup ChildMenu
		{
			get
			{
				return fuc;
			}
			set
			{
				// The drop mark index is reset without being redrawn, since the following
				// Invalidate repaints the popup.
				if (fuc != value)
				{
					A();
					ftv = -1;
					if (fuc != null)
					{
						fuc.Dispose();
					}
					fuc = value;
					ftb = false;
					Invalidate();
				}
			}
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public bool w()
		{
			return fud;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void b(bool value)
		{
			fud = value;
		}

		/// <summary>
		/// Repaint handler that a() attaches to each command.
		/// </summary>
		internal void b(Object sender, EventArgs e)
		{
			N();
		}
		// Returns the command in the popup at the position relative to the popup.
		private CommandBarItem a(int x, int y)
		{
			// Hit test in client coordinates: visible items first, then in tool-button mode the
			// tool buttons. The first match wins.
			foreach (CommandBarItem item in layoutItems)
			{
				if (((ItemBase) item).IsVisible() && item.Bounds.Contains(x, y))
				{
					return item;
				}
			}
			if (ftc && toolbarButtons != null && toolbarButtons.Count > 0)
			{
				foreach (CommandBarItem toolItem in toolbarButtons)
				{
					if (toolItem.Bounds.Contains(x, y))
					{
						return toolItem;
					}
				}
			}
			return null;
		}
		// Returns the command in the popup at the vertical position relative to the popup.
		private CommandBarItem b(int y)
		{
			foreach (CommandBarItem item in layoutItems)
			{
				// Matches by Y alone, since the X tested is the item's own X. A point to the side
				// of all items still finds a row.
				if (((ItemBase) item).IsVisible() && item.Bounds.Contains(item.Bounds.X, y))
				{
					return item;
				}
			}
			return null;
		}
		// Get the scroll button at the position.
		private ItemBase b(int x, int y)
		{
			// Tests the special buttons in order: expand, scroll up, scroll down, grip.
			if (expandButton != null && expandButton.Bounds.Contains(x, y))
			{
				return expandButton;
			}
			else if (scrollUpButton != null && scrollUpButton.Bounds.Contains(x, y))
			{
				return scrollUpButton;
			}
			else if (scrollDownButton != null && scrollDownButton.Bounds.Contains(x, y))
			{
				return scrollDownButton;
			}
			else if (gripItem != null && gripItem.Bounds.Contains(x, y))
			{
				return gripItem;
			}
			return null;
		}

		// Indicates whether the menu is shown in RightToLeft mode.
		[System.Runtime.CompilerServices.SpecialName]
		internal bool x()
		{
			// Right-to-left flag; c(bool) sets it.
			return fue;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void c(bool value)
		{
			fue = value;
		}

		protected override void OnResize(EventArgs e)
		{
			// Keeps the shadow in step with the popup: 4 pixels larger than Bounds, at frs.
			if (fsr != null)
			{
				fsr.a(new Rectangle(frs, new Size(Bounds.Width + 4, Bounds.Height + 4)));
			}
			base.OnResize(e);
		}

		/// <summary>
		/// Mouse moves over a hosted control are translated into this popup's coordinates and
		/// handled as the popup's own.
		/// </summary>
		private void a(Object sender, MouseEventArgs e)
		{
			OnMouseMove(UIHelper.a((Control) sender, this, e));
		}

		/// <summary>
		/// Losing focus makes a hosted combo accept its edited value.
		/// </summary>
		private void c(Object sender, System.EventArgs e)
		{
			if (sender is Janus.Windows.EditControls.UIComboBase)
			{
				((Janus.Windows.EditControls.UIComboBase) sender).OnAcceptChanges(System.EventArgs.Empty);
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
            if (!Visible)
            {
                if (fsr != null)
                {
                    fsr.DestroyHandle();
                    fsr = null;
                }
            }
            else if (fsr == null)
            {
                // A shadow is created only for popups flagged by ftd, in a themed or non-Standard
                // look, and only when ThemeHelper.b() allows it.
                if (ftd && (fug || visualStyle != VisualStyle.Standard))
                {
                    if (ThemeHelper.b())
                    {
                        fsr = new DropShadowWindow();
                        fsr.a(new Rectangle(Location, new Size(Bounds.Width + 4, Bounds.Height + 4)), fug, visualStyle);
                    }
                }
            }    
		}
		// Tears the popup off into a floating command bar.
		private void y()
		{
			// Turns the popup into a floating command bar. It reuses the bar for the opening
			// command's base command or creates and registers one, unhooks hosted controls, hides
			// this popup and starts a floating move at the cursor. frt and gripItem must be set.
			UICommandBar commandBar = u().CommandBars.FindByBaseCommand(frt.Command.BaseCommand);
			foreach (Control control in Controls)
			{
				control.Resize -= new EventHandler(a);
				control.MouseMove -= new MouseEventHandler(a);
				control.LostFocus -= new EventHandler(c);
			}
			// A new bar gets a key from the command manager based on the command's Key.
			if (commandBar == null)
			{
				string barKey = u().a(frt.Command.Key);
                commandBar = new UICommandBar(barKey);
				commandBar.a(frt.Command.BaseCommand);
				u().CommandBars.Add(commandBar);
			}
			// Stops if the bar could not be registered with the manager.
			if (commandBar == null || !u().CommandBars.Contains(commandBar))
			{
				return;
			}
			commandBar.d(false);
			{
				Point cursorPosition = System.Windows.Forms.Cursor.Position;
				commandBar.FloatingLocation = cursorPosition;
				// A bar that has no B() object yet is made floating, which supplies that object
				// for the move below.
				if (commandBar.B() == null)
				{
					commandBar.edi = true;
					commandBar.DockStyle = BarsDockStyle.Floating;
				}
				{
					// The grip area inflated by 10 pixels, in screen coordinates, is handed to the
					// move.
					Rectangle gripBounds = gripItem.Bounds;
					gripBounds.Inflate(10, 10);
					gripBounds.Location = PointToScreen(gripBounds.Location);
					Visible = false;
					commandBar.B().resizeMode = ResizeMode.Floating;
                    UIHelper.a(commandBar.B(), true);
					commandBar.B().moveStart = cursorPosition;
					// Starts moving the floating bar with the mouse.
					commandBar.B().move = new Janus.Windows.UI.CommandBars.FloatingBarMove(commandBar, ResizeMode.Floating, cursorPosition, fte);
					// The grip offset is scaled from popup width to floating bar width. Example:
					// fte.X 50 in a 200 pixel popup with a floating bar 160 wide gives an offset
					// of 40.
					commandBar.B().move.mouseOffset.X = (int) ((fte.X / ((float) Width)) * commandBar.FloatingSize.Width);
					commandBar.B().move.gripBounds = gripBounds;
					commandBar.B().move.sourcePopup = this;
				}
			}
		}

		/// <summary>
		/// Mouse tracking while the popup is not under the message loop's own handling. It is
		/// ignored when the owner bar reports H() false, during the reveal animation, or when the
		/// manager reports eir.
		/// </summary>
		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (t() != null && !t().H())
			{
				return;
			}
			if (fsk)
			{
				return;
			}
			if (t() != null && u().eir)
			{
				return;
			}
			// Dragging popup process.
			if (e.Button == MouseButtons.Left && !(fte.IsEmpty))
			{
				// A left drag that leaves the grip area by more than 10 pixels marks the popup
				// torn off and starts the floating move.
				if (c(e.X, e.Y))
				{
					a(true);
					y();
				}
				return;
			}
			// Hovering keeps the opening command selected in the owner.
			if (frt != null)
			{
				owner.SelectedCommand = frt.Command;
			}
			// Over a special button, the hot item and the pressed item are cleared so only the
			// button shows hot.
			ItemBase scrollButton = b(e.X, e.Y);
			a(scrollButton);
			if (scrollButton != null)
			{
				b((CommandBarItem) null);
				// Checking the case when we hover over the scroll button.
				a((CommandBarItem) null);
				return;
			}
			CommandBarItem item = this.a(e.X, e.Y);
			// Items whose command reports d() false are treated as empty space.
			if (item != null && !item.Command.d())
			{
				item = null;
			}
			if (item != F())
			{
				b(item);
				if (item != null && item.Command != null && item.Command.IsParent)
				{
					// A new parent hot item starts the open delay unless its child is already
					// showing.
					if ((ChildMenu == null || ChildMenu.frt != item))
					{
						z();
					}
				}
			}
		}

		protected override AccessibleObject CreateAccessibilityInstance()
		{
			return new PopupMenuAccessibleObject(this);
		}

		/// <summary>
		/// Double-clicking an enabled parent item runs every enabled, visible, default child
		/// command. The loop does not stop at the first one.
		/// </summary>
		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			Point clientPoint = PointToClient(System.Windows.Forms.Cursor.Position);
			CommandBarItem item = this.a(clientPoint.X, clientPoint.Y);
			if (item != null && ((ItemBase) item).IsEnabled() && item.Command.IsParent)
			{
				// The open timer is stopped before each click so no delayed child opens.
				foreach (UICommand command in item.Command.Commands)
				{
					if (command.IsEnabled && command.IsVisible && command.IsDefault)
					{
						B();
						command.PerformOnClick();
					}
				}
			}
		}
		
		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseUp(e);
			fte = Point.Empty;
			// A left mouse up executes the item under the cursor only when fsp is set and the
			// item's command reports d().
			if (e.Button == MouseButtons.Left && fsp)
			{
				CommandBarItem item = this.a(e.X, e.Y);
				if (item != null && item.Command.d())
				{
					// Parent items execute only when they are tool buttons.
					if (!item.Command.IsParent || (toolbarButtons != null && toolbarButtons.Contains(item)))
					{
						// Menu mode ends before the click. For commands with a manager, the bar's
						// efm flag is set around the click. MdiList popups also end menu mode.
						if (item.Command.CommandManager != null)
						{
							if (t() != null)
							{
								t().efm = true;
								t().CommandManager.d((UICommandBar) null);
							}
						}
						else if (frt != null && frt.Command.CommandType == CommandType.MdiList && t() != null)
						{
							t().CommandManager.d((UICommandBar) null);
						}
						B();
						item.Command.PerformOnClick();
						if (t() != null)
						{
							t().efm = false;
						}
						// A parent tool button closes the whole hierarchy after its click.
						if (item.Command.IsParent)
						{
							p();
						}						
					}
				}
			}
		}
		// Indicates whether the mouse has left the grip area far enough to tear the popup off.
		internal bool c(int x, int y)
		{
            // True when the point is more than 10 pixels outside the grip in any direction.
            // gripItem must not be null.
            Rectangle gripArea = gripItem.Bounds;
			gripArea.Inflate(10, 10);
			if (!gripArea.Contains(x, y))
			{
				return true;
			}
			return false;
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			fto = true;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			// Leaving the popup clears the hot special button, unless the popup is torn off, and
			// always clears the hot item.
			if (J() != null && !fua)
			{
				a((ItemBase) null);
			}
			b((CommandBarItem) null);
		}

		/// <summary>
		/// Brush of the colour blended between the two colours by ratio, made opaque.
		/// </summary>
		private Brush a(Color color1, Color color2, float ratio)
		{
			Color blended = UIHelper.a(color2, color1, ratio);
			SolidBrush brush = UIHelper.a(blended, 255, AlphaMode.Opaque);
			return brush;
		}
		
		/// <summary>
		/// Draws a separator line. Standard draws an etched pair of lines inset 13 pixels; other
		/// styles draw one line from the end of the image column; the native look draws one line at
		/// Y+3 across the item.
		/// </summary>
		private void a(Graphics graphics, CommandBarItem item)
		{
			if (!fug || !ftf)
			{
				if (visualStyle == VisualStyle.Standard)
				{
					graphics.DrawLine(SystemPens.ControlDark, item.Bounds.X + 13, item.Bounds.Y + 5, item.Bounds.Right - 13, item.Bounds.Y + 5);
					graphics.DrawLine(SystemPens.ControlLightLight, item.Bounds.X + 13, item.Bounds.Y + 6, item.Bounds.Right - 13, item.Bounds.Y + 6);
				}
				else
				{
					Pen pen = null;
					if (fug)
					{
						pen = new Pen(fuf.E);
					}
					else
					{
						pen = new Pen(UIHelper.a(SystemColors.ControlDark, SystemColors.Window, 0.7f));
					}
					// Uses the theme renderer's colour when themes are on, and otherwise
					// ControlDark blended 70 percent toward Window.
					graphics.DrawLine(pen, item.Bounds.X + item.ImageRectangle.Width + 8, item.Bounds.Y + 1, item.Bounds.Right, item.Bounds.Y + 1);
					pen.Dispose();
					pen = null;
				}
			}
			else
			{
				Pen pen = new Pen(UIHelper.a(SystemColors.ControlDark, SystemColors.Window, 0.7f));
				graphics.DrawLine(pen, item.Bounds.X + 1, item.Bounds.Y + 3, item.Bounds.Right - 2, item.Bounds.Y + 3);
				pen.Dispose();
				pen = null;
			}		
		}
		
		/// <summary>
		/// Paints an item in tool-button mode. OfficeXP and Office2003 fill a 2 pixel inset
		/// rectangle, with a border when the item is pressed or hot. Standard draws a sunken frame
		/// around a hot item or while a child is open. Then the text and image are drawn.
		/// </summary>
		private void a(Graphics graphics, CommandBarItem item, StringFormat format, UIFormatStyle itemStyle, UIFormatStyle baseStyle)
		{
            UIFormatStyle backStyle = null;

		    Rectangle bounds = item.Bounds;
            // The inset keeps neighbouring buttons visually apart. Standard undoes it below.
            bounds.Inflate(-2, -2);
            Brush brush = null;
			Color borderColor = Color.Empty;
			// While a child popup is open, every button uses the image area style, so the opening
			// button stands out against the child.
			if (RealStyle == VisualStyle.OfficeXP)
			{
				if (fuc != null)
				{
                    backStyle = new UIFormatStyle(fsm.ImageAreaFormatStyle);
				}
				else
				{
					backStyle = a(item, itemStyle, false, false, item.GetHot(), false, false);
				}
				borderColor = ControlPaint.Dark(backStyle.BackColor, 0.4f);
				brush = backStyle.a(bounds);
			}
			else if (RealStyle == VisualStyle.Office2003)
			{
				// With a theme renderer, the border comes from the renderer and the fill from its
				// state brush.
				if (fuf != null)
				{
					borderColor = fuf.fut;
					if (fuc != null)
					{
						Color color = UIHelper.a(fuf.v, fuf.w, 0.8f);
						brush = new SolidBrush(color);
					}
					else
					{
						bool isActive = item == fuj || item.GetHot();
						brush = fuf.a(((ItemBase) item).IsEnabled(), isActive, isActive);
					}
				}
				else
				{
					if (fuc != null)
					{
                        backStyle = new UIFormatStyle(fsm.ImageAreaFormatStyle);
						backStyle.BackColor = backStyle.b();
						backStyle.BackgroundGradientMode = BackgroundGradientMode.Solid;
						backStyle.Blend = -1.0f;
					}
					else
					{
						backStyle = a(item, itemStyle, false, item.GetHot(), false, false, false);
					}
                    borderColor = ControlPaint.Dark(fsm.StateStyles.FormatStyle.BackColor, 0.4f);
					brush = backStyle.a(bounds);
				}
			}
			else
			{
			    backStyle = baseStyle;
				bounds.Inflate(2, 2);
				if (item.GetHot() || fuc != null)
				{
					Color backColor = baseStyle.BackColor;
					UIHelper.a(graphics, backColor, ControlPaint.Dark(backColor, 0f), bounds, BorderStyle.SunkenLight3D);
				}
			}
			if (brush != null)
			{
				graphics.FillRectangle(brush, bounds);
			}
			// The border is drawn only for the pressed or hot item and never in Standard.
			if (item == fuj || item.GetHot())
			{
				if (RealStyle != VisualStyle.Standard)
				{
					Pen pen = new Pen(borderColor);
					UIHelper.a(graphics, pen, bounds);
					pen.Dispose();
					pen = null;
				}
			}
			// Non-Standard looks draw the text with the item style as the base. Standard uses the
			// popup's base style for both arguments.
			if (visualStyle != VisualStyle.Standard)
			{
				this.b(graphics, item, format, itemStyle, itemStyle);
			}
			else
			{
				this.b(graphics, item, format, baseStyle, baseStyle);
			}
			// The temporary style is released with hbh() after use.
			if (backStyle != null)
			{
				backStyle.hbh();
			}
		} 
		
		private void a(Graphics graphics, CommandBarItem item, UIFormatStyle style, bool hasImageArea, UIFormatStyle infrequentStyle)
		{
			// Background for a normal item. The full row is filled when there is no image column
			// or the item is hot or pressed. Otherwise only the text part is filled, and the image
			// column is tinted for infrequent items.
			if (!hasImageArea || item.GetHot() || item.IsPressed())
			{
				Rectangle bounds = item.Bounds;
				/* Identify that the popup has hidden items
				 * and needs special drawing.
				 */
				if (item.IsChecked)
				{
					// Checked rows get a 1 pixel line at the top, darker for V() items, and the
					// fill starts 1 pixel lower.
					Pen linePen;
					if (item.Command.V())
					{
						linePen = SystemPens.ControlDark;
					}
					else
					{
						linePen = SystemPens.ControlLightLight;
					}
					graphics.DrawLine(linePen, bounds.X, bounds.Y, bounds.Right - 1, bounds.Y);
					bounds.Y += 1;
					bounds.Height -= 1;
				}
				// Standard keeps the image column unhighlighted: a hot row with an image starts
				// its fill after the image area, and a checked row without an image starts it
				// after the check area.
				if (visualStyle != VisualStyle.Standard)
				{
					bounds.Inflate(-1, -1);
				}
				else
				{
					bounds.Inflate(-1, 0);
					if (item.GetHot() || item.IsPressed())
					{
						View view = v();
						if (view == View.LargeIcons)
						{
							if (ftl)
							{
								view = View.SmallIcons;
							}
						}
						Image image = UIHelper.GetItemImage(ImageList(item.Command), item, view);
						if (image != null)
						{
							// fsn.Width - 1 overlaps the highlight with the image column by one
							// pixel.
							bounds.X += fsn.Width - 1;
							bounds.Width -= fsn.Width - 1;
						}
						else if (item.Command.IsChecked)
						{
							int checkWidth;
							if (fue)
							{
								checkWidth = item.frd.Width;
							}
							else
							{
								checkWidth = item.ImageRectangle.Width;
							}
							bounds.X += checkWidth - 1;
							bounds.Width -= checkWidth - 1;
						}
					}
				}
				Brush brush = null;
				Pen borderPen = null;
				bool ownsBrush = false;
				// A theme renderer supplies both pen and brush. Only its brush is disposed here;
				// the pen is not.
				if (fuf != null)
				{
					borderPen = fuf.a();
					brush = fuf.a(((ItemBase) item).IsEnabled(), false, item == fuj || item.GetHot());
					if (brush != null)
					{
						graphics.FillRectangle(brush, bounds);
					}
					ownsBrush = true;
				}
				else
				{
					borderPen = new Pen(style.GetAccessibilityColor(item.GetHot() || item.IsPressed(), false));
					UIHelper.a(graphics, style, fsq, bounds);
				}
				if (visualStyle != VisualStyle.Standard)
				{
					if (item.GetHot() || item.IsPressed())
					{
						if (!fsk)
						{
							UIHelper.a(graphics, borderPen, bounds);
						}
					}
				}
				// The pen is disposed only when it was created here, that is when no renderer was
				// used.
				if (borderPen != null && fuf == null)
				{
					borderPen.Dispose();
					borderPen = null;
				}
				if (ownsBrush)
				{
					if (brush != null)
					{
						brush.Dispose();
						brush = null;
					}
				}
			}
			else
			{
				// Rows with an image column that are not hot or pressed: only the text area,
				// extended to the item's right edge, is filled.
				if (fuf == null)
				{
					Rectangle textArea = item.TextRectangle;
					textArea.Width += item.Bounds.Right - item.TextRectangle.Right;
					textArea.Inflate(-1, -1);
					UIHelper.a(graphics, style, fsq, textArea);
					if (item.Command.V())
					{
						if (hasImageArea && visualStyle != VisualStyle.Standard)
						{
							UIHelper.a(graphics, infrequentStyle, fsq, item.ImageRectangle);
						}
					}
				}
				else
				{
					if (item.Command.V())
					{
						if (hasImageArea)
						{
							Brush imageAreaBrush = fuf.a(item.ImageRectangle);
							if (imageAreaBrush != null)
							{
								graphics.FillRectangle(imageAreaBrush, item.ImageRectangle);
								imageAreaBrush.Dispose();
								imageAreaBrush = null;
							}
						}
					}
				}
			}
		}

		private bool a(Graphics graphics, Rectangle clip)
		{
			Brush brush = null;
			// Draws the image area of the popup.
			if (!ftc && fsn.Height > 0 && fsn.Width > 0)
			{
				// Paints the image column and returns true only when a style brush was created for
				// it in a non-Standard look. Tool-button popups and empty columns return false.
				if (visualStyle != VisualStyle.Standard)
				{
					if (fuf != null)
					{
						brush = fuf.a(fsn);
						if (brush != null)
						{
							graphics.FillRectangle(brush, fsn);
						}
					}
					else
					{
						if (visualStyle == VisualStyle.Office2003)
						{
							// Office2003 without a renderer fills the first 24 pixels with the
							// image area style and the rest with its gradient end colour as a
							// solid fill.
							Rectangle area = fsn;
							area.Width = 24;
							brush = fsm.ImageAreaFormatStyle.a(area);
							UIHelper.a(graphics, fsm.ImageAreaFormatStyle, clip, area);
							// Drawing the right empty area.
							if (fsn.Width > 24)
							{
								Brush rightBrush = new SolidBrush(fsm.ImageAreaFormatStyle.BackColorGradient);
								if (rightBrush != null)
								{
									area.X = area.Right;
									area.Width = fsn.Right - area.X;
									graphics.FillRectangle(rightBrush, area);
									rightBrush.Dispose();
									rightBrush = null;
								}
							}
						}
						else
						{
							brush = fsm.ImageAreaFormatStyle.a(fsn);
							UIHelper.a(graphics, fsm.ImageAreaFormatStyle, clip, fsn);
						}
					}
					// The return value tells item painting that the image column is already drawn,
					// so rows keep it visible.
					if (brush != null)
					{
						brush.Dispose();
						brush = null;
						return true;
					}
				}
			}
			return false;
		}
		
		private void a(Graphics graphics, UIFormatStyle baseStyle, StringFormat format, Rectangle clip)
		{
			bool hasImageArea;
			// Normal painting path: image column, then each visible item inside the clip, then
			// grip, expand button and scroll buttons.
			hasImageArea = a(graphics, clip);
			UIFormatStyle infrequentStyle = new UIFormatStyle(fsm.InfrequentItemsFormatStyle);
			foreach (CommandBarItem item in layoutItems)
			{
				if (!item.IsToolButton)
				{
					if (((ItemBase) item).IsVisible())
					{
						// Infrequent items are hidden while they are being expanded.
						if (!fsk || !item.Command.V())
						{
							Rectangle visibleArea = Rectangle.Intersect(clip, item.Bounds);
							if (!visibleArea.IsEmpty)
							{
								// Separator-like items (R() true) use the separator painter,
								// tool-button mode uses the button painter, and the rest get
								// background and then text.
								UIFormatStyle itemStyle = this.a(item, baseStyle, item.IsPressed(), item.GetHot(), item.Command.V(), false, false);
								if (ftc)
								{
									this.a(graphics, item, format, itemStyle, baseStyle);
								}
								else if (item.Command.R())
								{
									this.a(graphics, item);
								}
								else
								{
									this.a(graphics, item, itemStyle, hasImageArea, infrequentStyle);
									this.b(graphics, item, format, itemStyle, baseStyle);
									if (ftc && visualStyle == VisualStyle.OfficeXP)
									{				
										Color backColor = baseStyle.BackColor;
										if (backColor.IsEmpty)
										{
											backColor = SystemColors.Control;
										}
										Pen pen = new Pen(ControlPaint.Dark(backColor, 0.4f));
										pen.Dispose();
										pen = null;
									}
								}
							    itemStyle.hbh();
							}
						}
					}
				}
			}
			// Grip: the theme renderer draws it when present, Standard uses caption colours, and
			// the other styles use the image area style, with a flat tint in Office2003 when it is
			// idle.
			if (gripItem != null)
			{
				Rectangle visibleArea = Rectangle.Intersect(clip, gripItem.Bounds);
				if (!visibleArea.IsEmpty)
				{
					if (fuf != null)
					{
						fuf.a(graphics, gripItem);
					}
					else if (visualStyle == VisualStyle.Standard)
					{
						Rectangle gripBounds = gripItem.Bounds;
						gripBounds.Inflate(-1, -1);
						if (gripItem.GetHot() || gripItem.IsPressed())
						{
							graphics.FillRectangle(SystemBrushes.ActiveCaption, gripBounds);
						}
						else
						{
							graphics.FillRectangle(SystemBrushes.InactiveCaption, gripBounds);
						}
					}
					else
					{
						if (visualStyle == VisualStyle.Office2003 && !gripItem.GetHot() && !gripItem.IsPressed())
						{
                            UIFormatStyle gripStyle = new UIFormatStyle(fsm.ImageAreaFormatStyle);
							if (!gripStyle.BackColorGradient.IsEmpty)
							{
								gripStyle.BackColor = UIHelper.a(SystemColors.Control, SystemColors.Window, 0.87f);
								gripStyle.BackgroundGradientMode = BackgroundGradientMode.Solid;
							}
							this.a(graphics, gripItem, gripStyle, false);
                            gripStyle.hbh();
						}
						else
						{
							UIFormatStyle gripStyle = this.a(gripItem, fsm.ImageAreaFormatStyle);
							this.a(graphics, gripItem, gripStyle, false);
							gripStyle.hbh();
						}
					}
				}
			}
			// Expand button: with a renderer it is drawn as a state fill and a round badge, and
			// otherwise through the button painter.
			if (expandButton != null)
			{
				Rectangle visibleArea = Rectangle.Intersect(clip, expandButton.Bounds);
				if (!visibleArea.IsEmpty)
				{
					if (fuf != null)
					{
						Rectangle buttonBounds = expandButton.Bounds;
						buttonBounds.Inflate(-1, -1);

						Brush brush = fuf.a(true, expandButton.IsPressed(), expandButton.GetHot());
						if (brush != null)
						{
							graphics.FillRectangle(brush, buttonBounds);
							brush.Dispose();
							brush = null;
						}
						if (expandButton.IsPressed() || expandButton.GetHot())
						{
							UIHelper.a(graphics, fuf.a(), buttonBounds);
						}
						// The image name passed here is an empty string.
						Image image = UIHelper.a(bm.a(""));
						buttonBounds.Inflate(0, -1);
						this.a(graphics, buttonBounds, false, image);
					}		
					else
					{
						UIFormatStyle buttonStyle = this.a(expandButton, baseStyle);
                        if (visualStyle == VisualStyle.Standard)
                        {
                            buttonStyle = buttonStyle.a(fsm.InfrequentItemsFormatStyle);
                        }
                        this.a(graphics, expandButton, buttonStyle, hasImageArea);
                        buttonStyle.hbh();
					}			
				}
			}
			// Drawing the bottom scroll button.
			if (scrollDownButton != null)
			{
				Rectangle visibleArea = Rectangle.Intersect(clip, scrollDownButton.Bounds);
				if (!visibleArea.IsEmpty)
				{
					this.a(graphics, scrollDownButton, null, baseStyle.BackColor, Color.Empty, baseStyle.ForeColor, hasImageArea);
				}
			}
			// Drawing the top scroll button.
			if (scrollUpButton != null)
			{
				Rectangle visibleArea = Rectangle.Intersect(clip, scrollUpButton.Bounds);
				if (!visibleArea.IsEmpty)
				{
					this.a(graphics, scrollUpButton, null, baseStyle.BackColor, Color.Empty, baseStyle.ForeColor, hasImageArea);
				}
			}
		    // Releases the cached resources of the shared styles used in this pass.
		    fsm.ImageAreaFormatStyle.hbh();
			infrequentStyle.hbh();
		}
		/// <summary>
		/// Native system-menu painting path: hot rows are filled with the system highlight and
		/// their text uses HighlightText. Other rows use the normal style, and separators use the
		/// flat line.
		/// </summary>
		private void b(Graphics graphics, UIFormatStyle baseStyle, StringFormat format, Rectangle clip)
		{
			UIFormatStyle itemStyle = null;
			// A single highlight style is shared by every hot row and the hot expand button, and
			// released at the end.
			UIFormatStyle highlightStyle = new UIFormatStyle(baseStyle);
			highlightStyle.ForeColor = SystemColors.HighlightText;
            highlightStyle.BackColor = SystemColors.Highlight;
			foreach (CommandBarItem item in layoutItems)
			{
				if (((ItemBase) item).IsVisible())
				{
					// Infrequent items are hidden while they are being expanded.
					if (!fsk || !item.Command.V())
					{
						if (!Rectangle.Intersect(clip, item.Bounds).IsEmpty)
						{
							if (item.Command.R())
							{
								itemStyle = a(item, baseStyle, false, false, false, false, true);
								this.a(graphics, item);
							}
							else
							{
								// Hot or pressed rows skip the style layering and always use the
								// highlight colours.
								if (item.GetHot() || item.IsPressed())
								{
									Rectangle bounds = item.Bounds;
                                    graphics.FillRectangle(SystemBrushes.Highlight, bounds);
									this.b(graphics, item, format, highlightStyle, highlightStyle);
								}
								else
								{
									itemStyle = a(item, baseStyle, item.IsPressed(), item.GetHot(), item.Command.V(), item.Command.IsChecked, true);
									this.b(graphics, item, format, itemStyle, baseStyle);
								}
							}
							if (itemStyle != null)
							{
								itemStyle.hbh();
							}
						}
					}
				}
			}
			// Drawing the expand button.
			if (expandButton != null)
			{
				if (!Rectangle.Intersect(clip, expandButton.Bounds).IsEmpty)
				{
					if (expandButton.GetHot())
					{
						this.a(graphics, expandButton, highlightStyle, false);
					}
					else
					{
						this.a(graphics, expandButton, baseStyle, false);
					}
				}
			}
			// Drawing the bottom scroll button.
			if (scrollDownButton != null)
			{
				if (!Rectangle.Intersect(clip, scrollDownButton.Bounds).IsEmpty)
				{
					this.a(graphics, scrollDownButton, null, baseStyle.BackColor, Color.Empty, baseStyle.ForeColor, false);
				}
			}
			// Drawing the top scroll button.
			if (scrollUpButton != null)
			{
				if (!Rectangle.Intersect(clip, scrollUpButton.Bounds).IsEmpty)
				{
					this.a(graphics, scrollUpButton, null, baseStyle.BackColor, Color.Empty, baseStyle.ForeColor, false);
				}
			}
			// Drawing the grip.
			if (gripItem != null)
			{
				// The grip mark is drawn 40 pixels wide whatever the grip width. Example: a 30
				// pixel grip is inflated by 5 on each side.
				Rectangle gripBounds = gripItem.Bounds;
				// Because its image size can be variable.
				gripBounds.Inflate((40 - gripItem.Bounds.Width) / 2, -1);
				gripBounds.Height -= 1;
				if (gripItem.GetHot() || gripItem.IsPressed())
				{
                    graphics.FillRectangle(SystemBrushes.Highlight, gripItem.Bounds);					
				}
				ThemeRenderer.a(graphics, gripBounds, false);
			}
			highlightStyle.hbh();
		}
		
		private void b(Graphics graphics, Rectangle bounds)
		{
			// Outlines the drag-marked item with a 2 pixel black rectangle, inset on both sides by
			// the scroll button width. Example: fsq 200 wide with fss 10 wide gives X = left + 10
			// and width 180.
			bounds.X = fsq.Left + fss.Width;
			bounds.Width = fsq.Width - fss.Width * 2;
			Pen pen = new Pen(Color.Black, 2);
			UIHelper.a(graphics, pen, bounds);
			pen.Dispose();
			pen = null;
		}
		// Draws the drop mark at the position given by the drop mark index.
		private void b(Graphics graphics)
		{
			// Mark draw position.
			int y = 0;
			// Draws the drop mark as XOR lines in screen coordinates: an I-beam 6 pixels tall at
			// Y, spanning the client width. With no items it sits below the grip. An index past
			// the end uses the last item.
			CommandBarItem item = null;
			// There are no commands.
			if (layoutItems.Count == 0)
			{
				if (gripItem != null)
				{
					y += gripItem.Bounds.Height;
				}
			}
			else if (ftv >= layoutItems.Count)
			{
				item = (CommandBarItem) layoutItems[layoutItems.Count - 1];
			}
			else
			{
				item = (CommandBarItem) layoutItems[ftv];
			}
			CommandBarItem nextItem;
			if (item != null)
			{
				// After mode draws at the top of the next item. Example: ftv 2 with ftu set draws
				// at item 3's top, unless item 3 reports R(). Past the end, or before such an
				// item, it draws at the bottom minus 6.
				if (ftu)
				{
					if (ftv < layoutItems.Count - 1)
					{
						nextItem = (CommandBarItem) layoutItems[ftv + 1];
						if (!nextItem.Command.R())
						{
							y = nextItem.Bounds.Top;
						}
						else
						{
							y = item.Bounds.Bottom - 6;
						}
					}
					else
					{
						y = item.Bounds.Bottom - 6;
					}
				}
				else
				{
					y = item.Bounds.Top;
				}
			}
			Rectangle clientArea = ClientRectangle;
			int x = clientArea.Left + 1;
			clientArea = ClientRectangle;
			int width = clientArea.Width - 3;
			Point screenPoint = PointToScreen(new Point(x, y));
			x = screenPoint.X;
			y = screenPoint.Y;
			// Every line is reversible, so drawing the same mark twice erases it.
			ControlPaint.DrawReversibleLine(new Point(x, y), new Point(x, y + 5), SystemColors.Window);
			ControlPaint.DrawReversibleLine(new Point(x + 1, y + 1), new Point(x + 1, y + 4), SystemColors.Window);
			ControlPaint.DrawReversibleLine(new Point(x + 2, y + 2), new Point(x + width, y + 2), SystemColors.Window);
			ControlPaint.DrawReversibleLine(new Point(x + 2, y + 3), new Point(x + width, y + 3), SystemColors.Window);
			ControlPaint.DrawReversibleLine(new Point(x + width, y), new Point(x + width, y + 5), SystemColors.Window);
			ControlPaint.DrawReversibleLine(new Point(x + width - 1, y + 1), new Point(x + width - 1, y + 4), SystemColors.Window);
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			// A repaint wipes any XOR mark, so the index is reset to match the screen.
			ftv = -1;
			StringFormat format = new StringFormat();
			format.FormatFlags |= StringFormatFlags.NoWrap;
			format.Alignment = StringAlignment.Near;
			format.LineAlignment = StringAlignment.Center;
			format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
			format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
			/* Prepare for redrawing the popup if the size isn't correct 
			 * and the calculation will be applied for drawing.
			 */
			if (frq)
			{
				// Re-lays out when pending, then restores the hot item by command, since layout
				// can replace the item objects.
				UICommand selected = null;
				if (F() != null && F().Command != null)
				{
					selected = fuk.Command;
				}
				this.a(e.Graphics, format);
				if (selected != null)
				{
					this.b(layoutItems[selected]);
				}
			}
			UIFormatStyle style = null;
			// Themes with ftf use system menu colours. Themes without it create a renderer that
			// lives only for this paint. Otherwise the settings' base style is used.
			if (fug)
			{
				if (ftf)
				{
                    style = new UIFormatStyle();
					style.BackColor = SystemColors.Menu;
					style.ForeColor = SystemColors.ControlText;
				}
				else
				{
					if (fuf == null)
					{
						fuf = new ThemeRenderer(bm.a("\u0017?4/"), true);
					}
                    style = new UIFormatStyle(fsm.StateStyles.FormatStyle);
				}
			}	
			else
			{
                style = new UIFormatStyle(fsm.StateStyles.FormatStyle);
			}
			// Setting popup background.
			if (fuf == null)
			{
				UIHelper.a(e.Graphics, style, e.ClipRectangle, fsq);
			}
			else
			{
				fuf.a(e.Graphics, fsq);
			}
			// Sidebar.
			if (!fso.IsEmpty)
			{
				UIFormatStyle sidebarStyle = new UIFormatStyle(fsm.SidebarFormatStyle);
				UIHelper.a(e.Graphics, sidebarStyle, fsq, fso);
				sidebarStyle.hbh();
			}
			// Native Standard theme.
			if (!fug || !ftf)
			{
				// Normal looks draw items then the border. The native look draws items and a
				// ControlDark frame.
				this.a(e.Graphics, style, format, e.ClipRectangle);
				this.a(e.Graphics, style);
			}
			else
			{
				this.b(e.Graphics, style, format, e.ClipRectangle);
				UIHelper.a(e.Graphics, SystemPens.ControlDark, fsq);
			}
			if (ftc)
			{
				// Draws the tool button popup buttons.
				if (toolbarButtons != null && toolbarButtons.Count > 0)
				{
					foreach (CommandBarItem toolItem in toolbarButtons)
					{
						toolItem.CommandBar.a(e.Graphics, fuf, toolItem, toolItem.CommandBar.O(), format, e.ClipRectangle);
					}
				}				
			}		
			// Internal Drag & Drop.			
			if (o() != null)
			{
				this.b(e.Graphics, o().Bounds);
			}
			// The renderer created for this paint is released so none stays alive between paints.
			if (fuf != null)
			{
				fuf.har();
				fuf = null;
			}
            style.hbh();
			// Releases the cached resources of the settings.
			fsm.gxx();
			format.Dispose();
			format = null;
		}
		
		/// <summary>
		/// Border. Non-Standard looks draw a dark rectangle around fsq and then erase the edge
		/// shared with the opening bar item by drawing it in the background colour, so the popup
		/// and the item look joined. Standard draws a two-layer 3D frame.
		/// </summary>
		private void a(Graphics graphics, UIFormatStyle style)
		{
			Color backColor = style.BackColor;
			if (backColor.IsEmpty)
			{
				backColor = SystemColors.Control;
			}
			// A pen borrowed from the renderer must not be disposed, so disposePen tracks
			// ownership.
			bool disposePen = true;
			if (visualStyle != VisualStyle.Standard)
			{
				Pen pen = null;
				if (fuf != null && RealStyle == VisualStyle.Office2003)
				{
					backColor = fuf.u;
					pen = fuf.a();
					disposePen = false;
				}
				else
				{
					pen = new Pen(ControlPaint.Dark(backColor, 0.40f));
				}
				UIHelper.a(graphics, pen, fsq);				
				if (disposePen)
				{
					pen.Dispose();
					pen = null;			
				}
				if (owner is UICommandBar)
				{
					// The joining line is left out for Office2003 tool-button popups.
					if (RealStyle != VisualStyle.Office2003 || !ftc)
					{
						if (fuf != null)
						{
							pen = new Pen(backColor);
						}
						else
						{
							pen = new Pen(style.a());
						}
						Point barLocation = fti.Location;
						barLocation = PointToClient(barLocation);
						// The joining line sits on the edge facing the bar: top or bottom when
						// below or above, and left or right when beside. It is inset 1 pixel at
						// each end.
						if (fru)
						{
							if (!fsi)
							{
								graphics.DrawLine(pen, barLocation.X + 1, fsq.Y, barLocation.X + fti.Width - 2, fsq.Y);
							}
							else
							{
								graphics.DrawLine(pen, barLocation.X + 1, fsq.Bottom - 1, barLocation.X + fti.Width - 2, fsq.Bottom - 1);
							}
						}
						else
						{
							if (!fsi)
							{
								graphics.DrawLine(pen, fsq.X, barLocation.Y + 1, fsq.X, barLocation.Y + fti.Height - 2);
							}
							else
							{
								graphics.DrawLine(pen, fsq.Right - 1, barLocation.Y + 1, fsq.Right - 1, barLocation.Y + fti.Height - 2);
							}
						}
						pen.Dispose();
						pen = null;
					}
				}
				// Child popup of a tool button popup.
				else if (owner is UIContextMenuPopup && visualStyle == VisualStyle.OfficeXP && ((UIContextMenuPopup) owner).ftc && !frt.IsToolButton)
				{
					// OfficeXP child popups of a tool-button popup, opened from a normal item,
					// join the parent with a line in the image area colour.
					pen = new Pen(fsm.ImageAreaFormatStyle.a());
					Point parentLocation = fsj.Location;	
					parentLocation = PointToClient(parentLocation);
					if (!fsi)
					{
						graphics.DrawLine(pen, fsq.X, parentLocation.Y + 1, fsq.X, parentLocation.Y + fsj.Height - 6);
					}
					else
					{
						graphics.DrawLine(pen, fsq.Right - 1, parentLocation.Y + 1, fsq.Right - 1, parentLocation.Y + fsj.Height - 6);
					}
					pen.Dispose();
					pen = null;
				}
			}
			else
			{
				// Standard 3D frame: the outer top-left in the background colour, the outer
				// bottom-right in DarkDark, the inner top-left in LightLight, the inner
				// bottom-right in Dark.
				Rectangle bounds = fsq;
				Pen borderPen = null;
				borderPen = new Pen(backColor);
				graphics.DrawLine(borderPen, bounds.X, bounds.Y, bounds.Right - 1, bounds.Y);
				graphics.DrawLine(borderPen, bounds.X, bounds.Y, bounds.X, bounds.Bottom - 1);
				borderPen.Dispose();
				borderPen = null;
				borderPen = new Pen(ControlPaint.DarkDark(backColor));
				graphics.DrawLine(borderPen, bounds.Right - 1, bounds.Y, bounds.Right - 1, bounds.Bottom - 1);
				graphics.DrawLine(borderPen, bounds.X, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
				borderPen.Dispose();
				borderPen = null;
				bounds.Inflate(-1, -1);
				borderPen = new Pen(ControlPaint.LightLight(backColor));
				graphics.DrawLine(borderPen, bounds.X, bounds.Y, bounds.Right - 1, bounds.Y);
				graphics.DrawLine(borderPen, bounds.X, bounds.Y, bounds.X, bounds.Bottom - 1);
				borderPen.Dispose();
				borderPen = null;
				borderPen = new Pen(ControlPaint.Dark(backColor, 0.0f));
				graphics.DrawLine(borderPen, bounds.Right - 1, bounds.Y, bounds.Right - 1, bounds.Bottom - 1);
				graphics.DrawLine(borderPen, bounds.X, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
				borderPen.Dispose();
				borderPen = null;
			}
		}
		
		private void b(Graphics graphics, CommandBarItem item, StringFormat format, UIFormatStyle style, UIFormatStyle baseStyle)
		{
			if (item.Command.IsDefault && item.Command.IsEnabled)
			{
				style.FontBold = TriState.True;
			}
            // Default commands are drawn in bold when enabled, the same as when they are measured.
            this.a(graphics, item, format, style.hbi(Font), style.ComputedForegroundBrush, baseStyle, style.BackColor, style.ForeColor);
		}
		
		/// <summary>
		/// Background for a check mark or a checked image. It uses the renderer when present, a
		/// style-based frame in the other non-Standard looks, and a sunken Control-coloured frame
		/// in Standard.
		/// </summary>
		private void a(Graphics graphics, CommandBarItem item, Rectangle bounds, UIFormatStyle baseStyle, Color backColor)
		{
			UIFormatStyle checkStyle = null;
			if (visualStyle != VisualStyle.Standard)
			{
				if (fuf != null)
				{
					fuf.a(graphics, bounds, item);
				}
				else
				{
					// The native look passes a null style and lets the helper choose the colours.
					if (!fug || !ftf)
					{
						checkStyle = a(item, baseStyle, true, item.GetHot(), item.Command.V(), true, false);
					}
					UIHelper.a(graphics, bounds, checkStyle, fug && ftf, item.GetHot(), ((ItemBase) item).IsEnabled());
				}
			}		
			else
			{
				if (((ItemBase) item).IsEnabled())
				{
					// In Standard, an enabled check is filled with Control unless the row is hot
					// without being pressed.
					if (!item.GetHot() || item.IsPressed())
					{
						Brush brush = UIHelper.a(SystemColors.Control);
						if (brush != null)
						{
							graphics.FillRectangle(brush, bounds);
							brush.Dispose();
							brush = null;
						}
					}
				}
				UIHelper.a(graphics, SystemColors.Control, SystemColors.ControlDark, bounds, BorderStyle.SunkenLight3D);
			}
			if (checkStyle != null)
			{
				checkStyle.hbh();
			}
		}
		
		private void a(Graphics graphics, CommandBarItem item, StringFormat format, Font font, Brush textBrush, UIFormatStyle baseStyle, Color backColor, Color foreColor)
		{
			// Draws image, text, shortcut text, submenu arrow and check mark for one item. Any
			// exception while drawing is swallowed so one item cannot break the paint.
			try
			{
				Rectangle imageBounds = item.ImageRectangle;
				// Checked rows were shifted down 1 pixel by the background painter, so the image
				// follows.
				if (item.IsChecked)
				{
					imageBounds.Y += 1;
					imageBounds.Height -= 1;
				}
				Size imageSize = Size.Empty;
				bool drawCheck = item.Command.IsChecked;
				if (backColor.IsEmpty)
				{
					backColor = SystemColors.Control;
				}
				Color maskColor;
				ImageAttributes attributes;
				ColorMap colorMap;
				ColorMap[] colorMaps;
				// Images are centred in the image rectangle at the size from a(View, UICommand).
				// Example: a 24 pixel column with a 16 pixel image gives X += 4.
				if (item.Command.p() != null)
				{
					imageSize = this.a(v(), item.Command);
					imageBounds.X += (imageBounds.Width - imageSize.Width) / 2;
					imageBounds.Y += (imageBounds.Height - imageSize.Height) / 2;
					imageBounds.Size = imageSize;
					// In left-to-right layouts a checked command with an image shows the check as
					// a frame behind the image, and no separate check mark is drawn.
					if (drawCheck && fue != true)
					{
						this.a(graphics, item, imageBounds, baseStyle, backColor);
						drawCheck = false;
					}
					maskColor = item.Command.m();
					// A colour picker command recolours its image: every pixel of m()'s colour is
					// remapped to the command's current ControlValue colour.
					if (!(maskColor.IsEmpty) && item.Command.CommandType == CommandType.ColorPickerCommand)
					{
						attributes = new ImageAttributes();
						colorMap = new ColorMap();
						colorMap.NewColor = (Color) item.Command.ControlValue;
						colorMap.OldColor = item.Command.m();
						colorMaps = new ColorMap[1];
						colorMaps[0] = colorMap;
						attributes.SetRemapTable(colorMaps, ColorAdjustType.Bitmap);
						UIHelper.a(graphics, item.Command.p(), null, -1, null, imageBounds, ((ItemBase) item).IsEnabled(), item.GetHot() || item.IsPressed(), false, backColor, visualStyle, fug, attributes);
						attributes.Dispose();
					}
					else
					{
						UIHelper.a(graphics, item.Command.p(), null, -1, null, imageBounds, ((ItemBase) item).IsEnabled(), item.GetHot() || item.IsPressed(), false, backColor, visualStyle, fug, null);
					}
				}
				else
				{
					// Large icon view falls back to small images when ftl is set, as in measuring.
					View view = v();
					if (view == View.LargeIcons)
					{
						if (ftl)
						{
							view = View.SmallIcons;
						}
					}
					ImageList imageList = ImageList(item.Command);
					Image image = UIHelper.GetItemImage(imageList, item, view);
					int imageIndex = UIHelper.a(imageList, item, view);
					if (image != null)
					{
						imageSize = this.a(v(), item.Command);
						imageBounds.X += (imageBounds.Width - imageSize.Width) / 2;
						imageBounds.Y += (imageBounds.Height - imageSize.Height) / 2;
						imageBounds.Size = imageSize;
						// In the plain Standard look the check frame is 2 pixels larger than the
						// image.
						if (drawCheck && fue != true)
						{
							Rectangle checkBounds = imageBounds;
							if (!fug && visualStyle == VisualStyle.Standard)
							{
								checkBounds.Inflate(2, 2);
							}
							this.a(graphics, item, checkBounds, baseStyle, backColor);
							drawCheck = false;
						}
						else if (!fug && item.GetHot())
						{
							if (visualStyle == VisualStyle.Standard)
							{
								Rectangle frameBounds = imageBounds;
                                frameBounds.Inflate(2, 2);
								UIHelper.a(graphics, SystemColors.Control, SystemColors.ControlDark, frameBounds, BorderStyle.RaisedLight3D);
							}
						}
						maskColor = item.Command.m();
						if (!(maskColor.IsEmpty) && item.Command.CommandType == CommandType.ColorPickerCommand)
						{
							ImageAttributes remapAttributes = new ImageAttributes();
							ColorMap remap = new ColorMap();
							remap.NewColor = (Color) item.Command.ControlValue;
							remap.OldColor = item.Command.m();
							ColorMap[] remapTable = new ColorMap[1];
							remapTable[0] = remap;
							remapAttributes.SetRemapTable(remapTable, ColorAdjustType.Bitmap); 	
							UIHelper.a(graphics, null, image, imageIndex, imageList, imageBounds, ((ItemBase) item).IsEnabled(), item.GetHot() || item.IsPressed(), false, backColor, visualStyle, fug, remapAttributes);
							remapAttributes.Dispose();
						}
						else
						{
							UIHelper.a(graphics, null, image, imageIndex, imageList, imageBounds, ((ItemBase) item).IsEnabled(), item.GetHot() || item.IsPressed(), false, backColor, visualStyle, fug, null);
						}
					}
				}
				// Disabled text in Standard: hot or pressed rows use plain GrayText, and others
				// use the embossed disabled style. The second text (item.a()) is drawn
				// right-aligned, and the alignment is put back afterwards.
				if (!((ItemBase) item).IsEnabled() && visualStyle == VisualStyle.Standard)
				{
					if (item.GetHot() || item.IsPressed())
					{
						SolidBrush grayBrush = new SolidBrush(SystemColors.GrayText);
						graphics.DrawString(item.Text, font, grayBrush, item.TextRectangle, format);
						// Compares against a fixed value from bm.a to decide whether there is a
						// second text to draw.
						if (item.a() != bm.a(""))
						{
							format.Alignment = StringAlignment.Far;
							graphics.DrawString(item.a(), font, grayBrush, item.TextRectangle, format);
							format.Alignment = StringAlignment.Near;
						}
						grayBrush.Dispose();
						grayBrush = null;
					}
					else
					{
						ControlPaint.DrawStringDisabled(graphics, item.Text, font, backColor, item.TextRectangle, format);
						if (item.a() != bm.a(""))
						{
							format.Alignment = StringAlignment.Far;
							ControlPaint.DrawStringDisabled(graphics, item.a(), font, backColor, item.TextRectangle, format);
							format.Alignment = StringAlignment.Near;
						}
					}
				}
				else if (textBrush != null)
				{
					// Checked rows shift the text down by 1 pixel to match the background.
					Rectangle textBounds = item.TextRectangle;
					if (item.IsChecked)
					{
						textBounds.Y += 1;
						textBounds.Height -= 1;
					}
					graphics.DrawString(item.Text, font, textBrush, textBounds, format);
					if (item.a() != bm.a(""))
					{
						format.Alignment = StringAlignment.Far;
						graphics.DrawString(item.a(), font, textBrush, textBounds, format);
						format.Alignment = StringAlignment.Near;
					}
				}
				// Drawing the arrow.
				if (item.Command.IsParent)
				{
					Rectangle arrowBounds;
					// Tool-button popups draw a smaller arrow (size 10, via UIHelper.b) and other
					// popups a larger one (17, via UIHelper.a). Both sit in a 17 pixel area at the
					// right edge, 2 pixels further in outside the native look.
					if (ftc)
					{
						if (foreColor == Color.Empty)
						{
							if (!((ItemBase) item).IsEnabled())
							{
								foreColor = SystemColors.ControlDark;
							}
							else
							{
								foreColor = SystemColors.ControlText;
							}
						}
						// An empty foreground colour defaults to ControlDark when disabled and
						// ControlText otherwise.
						if (!fug || !ftf)
						{
							arrowBounds = new Rectangle(item.Bounds.Right - 19, item.Bounds.Y, 17, item.Bounds.Height);
						}
						else
						{
							arrowBounds = new Rectangle(item.Bounds.Right - 17, item.Bounds.Y, 17, item.Bounds.Height);
						}
						if (!((ItemBase) item).IsEnabled() && visualStyle == VisualStyle.Standard)
						{
							if (item.GetHot() || item.IsPressed() || fug)
							{
								Pen arrowPen = new Pen(SystemColors.GrayText);
								UIHelper.b(graphics, 10, arrowBounds, 1, arrowPen);
								arrowPen.Dispose();
								arrowPen = null;
							}
							else
							{
								UIHelper.b(graphics, 10, arrowBounds, 1, backColor);
							}
						}
						else
						{
							Pen arrowPen = new Pen(foreColor);
							UIHelper.b(graphics, 10, arrowBounds, 1, arrowPen);
							arrowPen.Dispose();
							arrowPen = null;
						}
					}
					else
					{
						if (!fug || !ftf)
						{
							arrowBounds = new Rectangle(item.Bounds.Right - 19, item.Bounds.Y, 17, item.Bounds.Height);
						}
						else
						{
							arrowBounds = new Rectangle(item.Bounds.Right - 17, item.Bounds.Y, 17, item.Bounds.Height);
						}
						if (!((ItemBase) item).IsEnabled() && visualStyle == VisualStyle.Standard)
						{
							if (item.GetHot() || item.IsPressed() || fug)
							{
								Pen arrowPen = new Pen(SystemColors.GrayText);
								UIHelper.a(graphics, 17, arrowBounds, 1, arrowPen);
								arrowPen.Dispose();
								arrowPen = null;
							}
							else
							{
								UIHelper.a(graphics, 17, arrowBounds, 1, backColor);
							}
						}
						else
						{
							Pen arrowPen = new Pen(foreColor);
							UIHelper.a(graphics, 17, arrowBounds, 1, arrowPen);
							arrowPen.Dispose();
							arrowPen = null;
						}
					}
				}
				// A check without an image is drawn as a mark: 16x16, or 20x20 in plain Standard,
				// or in large icon view the row's image height, minus 8 when themed or
				// non-Standard. Example: height 40 gives 32x32.
				if (drawCheck)
				{
					imageSize = new Size(16, 16);
					if (!fug && visualStyle == VisualStyle.Standard)
					{
						imageSize = new Size(20, 20);
					}
					if (v() == View.LargeIcons)
					{
						imageSize = new Size(imageBounds.Size.Height, imageBounds.Size.Height);
						if (fug || visualStyle != VisualStyle.Standard)
						{
							imageSize.Height -= 8;
							imageSize.Width -= 8;
						}
					}
					// Right-to-left places the check in item.frd instead of the image rectangle.
					if (fue == true)
					{
						imageBounds = item.frd;
					}
					imageBounds.X += (imageBounds.Width - imageSize.Width) / 2;
					imageBounds.Y += (imageBounds.Height - imageSize.Height) / 2;
					imageBounds.Size = imageSize;
					if (!fug || !ftf)
					{
						this.a(graphics, item, imageBounds, baseStyle, SystemColors.Control);
					}
					Image checkImage = UIHelper.a(bm.a(""));
					if (checkImage != null)
					{
						UIHelper.a(graphics, checkImage, imageBounds, foreColor);
					}
				}
			}
			catch
			{
			}
		}
		
		private void a(Graphics graphics, ItemBase button, UIFormatStyle style, bool hasImageArea)
		{
			Brush brush = style.a(button.Bounds);
			// An empty foreground colour becomes ControlText before drawing.
			if (style.ForeColor.IsEmpty)
			{
				style.ForeColor = SystemColors.ControlText;
			}
			this.a(graphics, button, brush, style.BackColor, style.GetAccessibilityColor(button.GetHot() || button.IsPressed(), false), style.ForeColor, hasImageArea);
		}
		
		/// <summary>
		/// Draws a special button (grip, expand, scroll). Which decoration it gets is chosen by
		/// comparing button.Text against fixed values.
		/// </summary>
		private void a(Graphics graphics, ItemBase button, Brush brush, Color backColor, Color borderColor, Color foreColor, bool hasImageArea)
		{
			Rectangle bounds = button.Bounds;
			Pen pen;
			if (brush != null)
			{
				// The whole button is filled when there is no image column in a non-Standard look,
				// or when it is hot or pressed. A border follows in non-Standard looks unless the
				// reveal animation runs.
				if ((!hasImageArea && visualStyle != VisualStyle.Standard) || button.GetHot() || button.IsPressed())
				{
					bounds.Inflate(-1, -1);
					graphics.FillRectangle(brush, bounds);					
					if (visualStyle != VisualStyle.Standard && (button.GetHot() || button.IsPressed()) && !fsk)
					{
						pen = new Pen(borderColor);
						UIHelper.a(graphics, pen, bounds);
						pen.Dispose();
						pen = null;
					}
				}
				/* Janus popup with an image area:
				 * the button is filled beside the image area.
				 */
				else if (visualStyle != VisualStyle.Standard && !fug)
				{
					// The inset on the next line leaves a 1 pixel gap around the fill.
					bounds.Width -= fsn.Width;
					bounds.X += fsn.Width;
					// Simulates gap between the popup and items.
					bounds.Inflate(-1, -1);
					graphics.FillRectangle(brush, bounds);
				}
			}		
			int lineCount;
			int lineY;
			if (button.Text == bm.a("\u001C65;.34=\u0018;("))
			{
				// Drawing 3 lines in the middle of the button.
				lineCount = 3;
				lineY = bounds.Y + 1;
				if (button.GetHot() || button.IsPressed())
				{
					pen = new Pen(SystemColors.Highlight);
					lineCount = 2;
					lineY += 1;
				}
				else
				{
					Brush lineBrush = new SolidBrush(UIHelper.a(foreColor, backColor, 0.2f));
					pen = new Pen(lineBrush);
					lineBrush.Dispose(); 
					lineBrush = null;
				}
				int lineX;
				// Lines are centred and kept at X 0 or more. Example: X 10 with width 101 gives 10
				// + 34 = 44.
				lineX = bounds.X + (bounds.Width - 33) / 2;
				// Keeps the lines within the button area.
				if (lineX < 0)
				{
					lineX = 0;
				}
				for (int line = 0; line < lineCount; line ++)
				{
					graphics.DrawLine(pen, lineX, lineY, lineX + 33, lineY);
					lineY += 2;
				}
			}
			Image image = null;
			// For this Text value, Standard draws a raised frame when hot, and Office2003 draws
			// the round badge and returns.
			if (button.Text == bm.a("\u00134<(?+/?4.\u0013.?7)\u0018;("))
			{
				if (visualStyle == VisualStyle.Standard)
				{
					if (button.GetHot())
					{
                        if (button.GetHot())
                        {
                            UIHelper.a(graphics, SystemColors.Control, SystemColors.ControlDark, bounds, BorderStyle.RaisedLight3D);
                        }
                    }
				}
				image = UIHelper.a(bm.a(""));
				// Office2003 draws the round badge for this button instead of the plain image.
				if (visualStyle == VisualStyle.Office2003)
				{
					Rectangle ballBounds = button.Bounds;
					ballBounds.Inflate(0, -2);
					this.a(graphics, ballBounds, button.GetHot(), image);
					return;
				}
			}		
			else if (button.Text == bm.a("\u00185..57\u0008?8;("))
			{
				image = UIHelper.a(bm.a(""));
			}
			else if (button.Text == bm.a("\u000E5*\u0008?8;("))
			{
				image = UIHelper.a(bm.a("\u000F*\u001B((5-t87*"));
			}
			// Any image chosen above is drawn over the full button bounds in the foreground
			// colour.
			if (image != null)
			{
				bounds = button.Bounds;
				UIHelper.a(graphics, image, bounds, foreColor);
			}
		}
		
		public void a(Graphics graphics, Rectangle bounds, bool hot, Image image)
		{
			// Draws a round, shaded badge with an optional centred image. Example: 30x20 bounds
			// become a 19x19 square starting 5 pixels in.
			bounds.Height -= 1;
			bounds.X += (bounds.Width - bounds.Height) / 2;
			bounds.Width = bounds.Height;
			GraphicsPath path = new GraphicsPath();
			bounds.Inflate(1, 1);
			path.AddEllipse(bounds);
			SmoothingMode smoothing = graphics.SmoothingMode;
			Color surroundColor;
			if (fuf == null)
			{
				surroundColor = UIHelper.a(fsm.ImageAreaFormatStyle.a(), fsm.ImageAreaFormatStyle.b(), 0.5f);
			}
			else
			{
				surroundColor = UIHelper.a(fuf.v, fuf.w, 0.5f);
			}
			PathGradientBrush gradient = new PathGradientBrush(path);
			// The gradient runs from white at the top-left corner to a colour half way between the
			// image area colours, or the renderer's colours when one exists.
			gradient.CenterPoint = new Point(bounds.X, bounds.Y);
			gradient.SurroundColors = new Color[] {surroundColor};
			gradient.CenterColor = Color.White;
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			bounds.Inflate(-1, -1);
			graphics.FillEllipse(gradient, bounds);
			Pen pen = new Pen(gradient);
			graphics.DrawEllipse(pen, bounds);
			graphics.SmoothingMode = smoothing;
			pen.Dispose();
			pen = null;
			path.Dispose();
			path = null;
			gradient.Dispose();
			gradient = null;
			// The image is centred in the circle, 1 pixel up and left of the circle's true centre
			// after this offset.
			bounds.Offset(1, 1);
			if (image != null)
			{
				System.Drawing.Rectangle imageBounds = new System.Drawing.Rectangle(bounds.Left + (bounds.Width - image.Width) / 2, bounds.Top + (bounds.Height - image.Height) / 2, image.Width, image.Height);
				imageBounds.Offset(-1, 0);
				graphics.DrawImage(image, imageBounds, 0, 0, image.Width, image.Height, System.Drawing.GraphicsUnit.Pixel);
			}
		}

		private void z()
		{
			// Delay before the hot parent item opens its child: 600 ms for tool buttons and 400 ms
			// otherwise. The timer is created once, with the interval fixed at creation, and
			// restarted on each call.
			if (frv == null)
			{
				frv = new Timer();
				// The interval depends on the hot item when the timer is first created, not on
				// later hot items.
				if (toolbarButtons != null && toolbarButtons.Contains(fuk))
				{
					frv.Interval = 600;
				}
				else
				{
					frv.Interval = 400;
				}
				frv.Tick += new EventHandler(g);
			}
			frv.Start();
		}
	
		private void c(int interval)
		{
			// Starts the close delay only if no close timer exists, so repeated calls do not push
			// the close further out.
			if (fry == null)
			{
				fry = new Timer();
				fry.Tick += new EventHandler(f);
				fry.Interval = interval;
				fry.Start();
			}
		}

		private void d(int interval)
		{
			// Restarts the repeat timer with the new interval, reusing it when it exists.
			if (frx == null)
			{
				frx = new Timer();
				frx.Tick += new EventHandler(e);
			}
			else
			{
				frx.Stop();
			}
			frx.Interval = interval;
			frx.Start();
		}

		private void A()
		{
			try
			{
				if (fry != null)
				{
					// Each timer teardown clears its field first, so a re-entrant call sees null.
					// It then stops, unhooks and disposes the timer and swallows any exception.
					Timer timer = fry;
					fry = null;
					timer.Stop();
					if (timer != null)
					{
						timer.Tick -= new EventHandler(f);
						if (timer != null)
						{
							((Component) timer).Dispose();
							timer = null;
						}
					}
				}
			}
			catch
			{
			}
		}
		
		/// <summary>
		/// Stops the open delay, so no child popup opens for the last hot item.
		/// </summary>
		private void B()
		{
			try
			{
				if (frv != null)
				{
					Timer timer = frv;
					frv = null;
					timer.Stop();
					if (timer != null)
					{
						timer.Tick -= new EventHandler(g);
						if (timer != null)
						{
							((Component) timer).Dispose();
							timer = null;
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Releases the reveal animation timer.
		/// </summary>
		private void C()
		{
			if (frw != null)
			{
				try
				{
					Timer timer = frw;
					frw = null;
					timer.Stop();
					timer.Tick -= new EventHandler(d);
					if (timer != null)
					{
						((Component) timer).Dispose();
						timer = null;
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Releases the scroll and expand repeat timer.
		/// </summary>
		private void D()
		{
			if (frx != null)
			{
				try
				{
					Timer timer = frx;
					frx = null;
					timer.Stop();
					timer.Tick -= new EventHandler(e);
					if (timer != null)
					{
						((Component) timer).Dispose();
						timer = null;
					}
				}
				catch
				{
				}
			}
		}
		
    	/// <summary>
    	/// Forwards to the owner, which must not be null.
    	/// </summary>
    	public ImageList ImageList(UICommand cmd)
		{
			return owner.ImageList(cmd);
		}

		public bool CanUseThemes
		{
			get
			{
				return fug;
			}
		}	

		public DropDownAnimation RealAnimation
		{
			get
			{
				return fuh;
			}
		}

		/// <summary>
		/// Exposes the visual style held in visualStyle.
		/// </summary>
		public VisualStyle RealStyle
		{
			get
			{
				return visualStyle;
			}
		}
		
        /// <summary>
        /// The public selection is the pressed item fuj, the one whose child popup is open. It is
        /// not the hot item.
        /// </summary>
        public UICommand SelectedCommand
		{
			get
			{
				if (E() != null)
				{
					return E().Command;
				}
				return null;
			}
			// Setting a command without an item in this popup clears the pressed item.
			set
			{
				a(layoutItems[value]);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public CommandBarItem E()
		{
			return fuj;
		}
	
		[System.Runtime.CompilerServices.SpecialName]
		public void a(CommandBarItem item)
		{
			// Only one item is pressed at a time: the previous one is released before the new one
			// is pressed.
			if (fuj != item)
			{
				if (fuj != null)
				{
					fuj.SetPressed(false);
				}
				fuj = item;
				if (fuj != null)
				{
					// Pressing an item cancels any pending open delay.
					B();
					fuj.SetPressed(true);
				}
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal CommandBarItem F()
		{
			return fuk;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void b(CommandBarItem item)
		{
			// Changes the hot item. It clears pending expand state, hides the tooltip, releases
			// the old item, then sets the new one: tooltip, child-close delay, pressed state,
			// command notification and accessibility focus.
			if (fuk != item)
			{
				// A pending expand from keyboard or timer is dropped on any hot change.
				if (fsz)
				{
					D();
					H();
					fsz = false;
				}
				// A pending hover expand restarts its countdown with fta.
				if (ftb)
				{
					D();
					d(fta);
				}
				if (fuk != null)
				{
					H();
					// While the old hot item's hosted control has focus, the hot item does not
					// change at all, so focus is not taken from the control.
					if (fuk.Command.Control != null && fuk.Command.Control.ContainsFocus)
					{
						return;
					}
					fuk.SetHot(false);
					// Moving to another item cancels the open delay of the old one. ae() is then
					// called on the old item's command.
					if (item != null)
					{
						B();
                    }
					fuk.Command.ae();
				}
				fuk = item;
				if (fuk != null)
				{
					if (fuk.Command.ToolTipText.Length > 0)
					{
						this.a(fuk.Command.ToolTipText);
					}
					// Closing the child popup of another command after a delay.
					if (ChildMenu != null && item != null)
					{
						// With a child open for another item, the child closes after 400 ms,
						// unless it was opened for the same command. Hovering back over the
						// child's item cancels the close.
						if (ChildMenu.frt != item)
						{
							if (fuc.frt != null && fuc.frt.Command != item.Command)
							{
								c(400);
							}
							else
							{
								A();
							}
						}
						else
						{
							A();
						}
					}
					/* Marks the command as pressed when its
					 * child popup is open.
					 */
					if (fuk != E())
					{
						// The new hot item is marked pressed only when the open child belongs to
						// it. Otherwise any pressed mark is cleared.
						if (ChildMenu != null && fuc.frt == fuk)
						{
							a(fuk);
						}
						else
						{
							a((CommandBarItem) null);
						}
					}
					if (fuk.Command != null)
					{
						fuk.Command.ad();
					}
					// Setting the selections in accessible mode.
					fuk.SetHot(true);
					fuk.AccessibleRole = AccessibleRole.MenuItem;
					try
					{
						// Raises an accessibility focus event for the new item's ControlId.
						// Failures are ignored.
						AccessibilityNotifyClients(AccessibleEvents.Focus, fuk.ControlId);
					}
					catch
					{
					}
				}
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		private bool G()
		{
			// Tooltips follow the owner's setting and are off without an owner.
			return owner != null && owner.ShowToolTips;
		}
		
		/// <summary>
		/// Hides both kinds of tooltip and drops them, so the next tooltip is created fresh.
		/// </summary>
		internal void H()
		{			
			if (ful != null)
			{
				ful.o();
				ful = null;
			}
			// Classic tooltip.
			if (fum != null)
			{
				((Component) fum).Dispose();
				fum = null;
			}			
		}
		
		/// <summary>
		/// Shows the manager's expand tooltip text when tooltips are enabled.
		/// </summary>
		internal void I()
		{
			if (G())
			{
				string text = u().BuiltInTexts[CommandsBuiltInText.ExpandToolTipText];
				this.a(text);
			}
		}

		internal void a(string text)
		{
			if (G())
			{
				// When ThemeHelper.c() is true, a themed tooltip is created once with this popup's
				// font and only its text is updated afterwards. Otherwise a classic ToolTip with
				// ShowAlways is used.
				if (ThemeHelper.c())
				{
					if (ful == null)
					{
						ful = new ThemedToolTip(this.Font);
						ful.a(text, this);
					}
					else
					{
						ful.a(text);
					}
				}
				else
				{
					if (fum == null)
					{
						fum = new ToolTip();
						fum.ShowAlways = true;
					}
					fum.SetToolTip(this, text);
				}
			}
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		private ItemBase J()
		{
			return fun;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		private void a(ItemBase button)
		{
			// Changes the hot special button. The old one is released, stops the repeat timer and
			// hides its tooltip.
			if (fun != button)
			{
				if (fun != null)
				{
					fun.SetHot(false);
					D();
					H();
				}
				fun = button;
				if (fun != null)
				{
					ftb = false;
					// Every button except the one matched by this Text value starts the repeat
					// timer: scroll buttons after 100 ms, and the expand button after 750 ms with
					// its tooltip. The matched button only becomes hot.
					if (fun.Text != bm.a("\u001C65;.34=\u0018;("))
					{
						// Scroll buttons react quicker.
						int delay = 100;
						if (fun == expandButton)
						{
							I();
							delay = 750;
							fun.SetHot(true);
							// With fta zero or negative, the expand button becomes hot but starts
							// no timer.
							if (fta <= 0)
							{
								delay = 0;
							}
						}
						if (delay > 0)
						{
							d(delay);
						}
					}
					else
					{
						fun.SetHot(true);
					}
				}
			}
		}
		
		protected override void WndProc(ref Message m)
		{
			// Activation messages are handled only for popups flagged by ftd. Others use the
			// default processing.
			if (ftd)
			{
				switch (m.Msg)
				{
                    case 28:
                        // The application lost the activation.
                        if (!fro)
                        {
                            p();
                        }
                        return;
                    // WM_MOUSEACTIVATE answered with 3 (no activation) keeps the popup from taking
                    // activation on a click.
                    case 33:
                        // The popup is never activated by the mouse.
                        m.Result = (IntPtr) 3;
                        return;
                    // All other messages keep the default behaviour.
                    default:
                        base.WndProc(ref m);
                        return;
                }
			}
			base.WndProc(ref m);
		}

		private void d(Object sender, System.EventArgs e)
		{
			// Speeds up the reveal. The first tick (interval 25) sets a 4 pixel step and a 5 ms
			// interval, and each later tick triples the step. Starting from fsf = 1, the totals
			// are 5, 17, 53, 161.
			if (frw.Interval == 25)
			{
				fst = 4;
				frw.Interval = 5;
			}
			else
			{
				fst *= 3;
			}
			fsf += fst;
			N();
		}

		// Repeats the scroll button action while the mouse is over it.
		private void e(Object sender, System.EventArgs e)
		{
			// Repeat tick: the hot special button's Text picks the action, using the same values
			// the painter checks. The three values lead to M(), K() and L().
			if (fun != null)
			{
				if (fun.Text == bm.a("\u00134<(?+/?4.\u0013.?7)\u0018;("))
				{
					M();
					return;
				}
				if (fun.Text == bm.a("\u00185..57\u0008?8;("))
				{
					K();
					return;
				}
				if (fun.Text == bm.a("\u000E5*\u0008?8;("))
				{
					L();
					return;
				}
			}
			else
			{
				// Without a hot button, pending keyboard or hover expands are handled. A hover
				// expand runs M() only when the keyboard flag ftk is set, and otherwise just shows
				// the expand button hot.
				if (fsz)
				{
					M();
					return;
				}
				if (ftb)
				{
					if (ftk)
					{
						M();
					}
					else
					{
						if (expandButton != null)
						{
							expandButton.SetHot(true);
						}
					}
					ftb = false;
				}
			}
		}

		// Close child popup
		private void f(Object sender, System.EventArgs e)
		{
			// Close-delay tick: the child closes only if the cursor is no longer over it, so
			// moving into the child cancels the close.
			A();
			if (fuc != null)
			{
				Point clientPoint = fuc.PointToClient(System.Windows.Forms.Cursor.Position);
				if (!fuc.ClientRectangle.Contains(clientPoint))
				{
					ChildMenu = null;
				}
			}
		}

		private void g(Object sender, System.EventArgs e)
		{
			B();
			// Open-delay tick: opens the child of the current hot parent item, without selecting
			// its first item, and otherwise closes any child.
			if (fuk != null && fuk.Command.IsParent)
			{
				a(fuk, false);
				return;
			}
			ChildMenu = null;
		}

		internal void a(CommandBarItem item, bool selectFirst)
		{
			// Opens a child popup for an item unless one for the same command is already open. The
			// child gets derived settings, opens beside the item (not below), and is stored in
			// ChildMenu before it is positioned through b(Point) at the item's screen location.
			if (ChildMenu == null || ChildMenu.frt.Command != item.Command)
			{
				// Settings are derived with the command's P() and no state styles.
				UIPopupSettings settings = fsm.a(item.Command.P(), (UIStateStyles) null);
				UIContextMenuPopup popup = new UIContextMenuPopup(item.Command.Commands, item, this, settings, ftd);
				popup.fru = false;
				popup.fsi = false;
				// Assigning ChildMenu disposes any previous child first.
				ChildMenu = popup;
				popup.frp = selectFirst;
				popup.b(PointToScreen(item.Bounds.Location));
			}
		}
		// Opens the popups down to the command passed.
		internal void a(UICommand command, Point location)
		{
			// Opens this popup and then the chain of child popups down to the popup that contains
			// the given command, selecting its first item. ftd is cleared while the intermediate
			// popups open and set again for the popup that holds the command.
			ftd = false;
			this.b(location);
			// Testing if the popup has got the command.
			CommandBarItem item = layoutItems[command];
			if (item != null)
			{
				ftd = true;
				a(item, true);
				return;
			}
			// Testing parent commands.
			foreach (CommandBarItem candidate in layoutItems)
			{
				// When the command is not a direct item, the first parent item whose subtree
				// contains the Key is searched, and the method recurses into a child opened for
				// it.
				if (candidate.Command.R())
				{
					continue;
				}
				if (this.a(command.Key, candidate.Command))
				{
					item = candidate;
					break;
				}
			}
			// If no item leads to the command, only this popup is shown.
			if (item != null)
			{
				UIPopupSettings settings = fsm.a(item.Command.P(), (UIStateStyles) null);
				UIContextMenuPopup popup = new UIContextMenuPopup(item.Command.Commands, item, this, settings, ftd);
				popup.fru = false;
				ChildMenu = popup;
				popup.frp = true;
				popup.a(command, PointToScreen(item.Bounds.Location));
			}
		}
		// Tests the child commands for a matching Key.
		internal bool a(string key, UICommand parent)
		{
			// Searches the whole subtree of parent for a child whose Key matches,
			// case-insensitively with the invariant culture, depth first.
			System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.InvariantCulture;
			foreach (UICommand child in parent.Commands)
			{
				if (String.Compare(key, child.Key, true, culture) == 0)
				{
					return true;
				}
				if (this.a(key, child))
				{
					return true;
				}
			}
			return false;
		}
		// Scroll commands down.
		private void K()
		{
			// Scrolls down one item while fsl allows it. fsw records the direction for the layout.
			if (fsl)
			{
				fsw = false;
				fsg ++;
				N();
			}
		}
		// Scroll commands up
		private void L()
		{
			// Scrolls up one item, stopping at the first.
			if (fsg > 0)
			{
				fsw = true;
				fsg --;
				N();
			}
		}
		// Shows the infrequent items if they are hidden.
		private void M()
		{
			// Shows the infrequent items once. It does nothing when they are already shown or when
			// there is no owner. Any open child closes first, because item positions will change.
			if (owner != null && owner.ShowInfrequentItems == false)
			{
				/* Closing the child popup because the coordinates
				 * will change.
				 */
				if (ChildMenu != null)
				{
					ChildMenu = null;
				}
				// Animated path: fsk hides the infrequent items until the timer reveals them,
				// starting from fsf = 1.
				if (fsy)
				{
					// Animated display of infrequent items.
					fsk = true;
					frw = new Timer();
					frw.Interval = 25;
					frw.Tick += new EventHandler(d);
					if (owner != null)
					{
						owner.ShowInfrequentItems = true;
					}
					// The reveal starts at 1 pixel, and the tick handler grows it.
					fsf = 1;
					frw.Enabled = true;
					N();
					return;
				}
				else
				{
					// Keeps the command whose control has the focus.
					if (fuk != null && fuk.Command.Control != null && fuk.Command.Control.ContainsFocus)
					{
						fsv = fuk.Command;
						fuk = null;
					}
				}
				if (owner != null)
				{
					owner.ShowInfrequentItems = true;
				}
				// Immediate path: fsf = -1 marks a reveal without animation.
				fsf = -1;
				N();
			}
		}
		
		// Popup drawing.
		
        internal void N()
        {
            // Marks the layout as stale, repaints this popup with its hosted controls, and passes
            // the request down the child chain.
            frq = true;
			// Get a Paint event
			Invalidate(true);
			if (ChildMenu != null)
			{
				ChildMenu.N();
			}
        }

		#endregion
	}
}
