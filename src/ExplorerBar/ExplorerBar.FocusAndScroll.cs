/*
 * Manages scrolling, keyboard focus, embedded container controls and mnemonic keys for the
 * ExplorerBar's groups and items. The vertical scroll bar's Value counts 8-pixel steps and is
 * mirrored in scrollPosition. vScroll_Scroll and VScrollBarEx_VisibleChanged shift the stored
 * rectangles of visible groups, and of items in expanded groups, in place without a full relayout,
 * while EnsureVisible changes scrollPosition and calls clearListBox instead. ProcessDialogKey
 * sends Tab and arrow keys to SelectNextControl and SelectPreviousControl. These two read
 * focusedItem and focusedGroup, step through a focused container's own child controls first, and
 * then move focus by calling HoveringItem_Set or SelectedGroupField_Set. Container controls are
 * created or disposed to match each item's or group's Container flag, and their Enter and Leave
 * handlers are attached and detached as they join or leave Controls.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Security;
using System.Security.Permissions;
using Janus.Windows.ExplorerBar.Design;
using Janus.Windows.UI.Tab;
using Janus.Windows.Common.Layouts;
using Janus.Windows.Common;

namespace Janus.Windows.ExplorerBar
{
	/// <summary>
	/// Provides a Vista/Mail office user interface component with collapsed/expanded groups, with items that have icons and sub-texts and where the collapsed section can contain highlighted text to reflect status or count.
	/// </summary>
	/// <remarks>
	/// ExplorerBar is a multiple groups of items control. It inherits a very flexible look from the <see cref="Janus.Windows.UI.Tab.UITab"/>. The control contains items that can be bundled inside collapsible panels/groups. Each group has a header that contains the same information that a <see cref="Janus.Windows.UI.Tab.UITabPage"/> would display.
	/// </remarks>
	public partial class ExplorerBar : System.Windows.Forms.Control, Janus.Windows.UI.ICustomThemeProvider, ISupportInitialize, IJanusXmlLayoutsSupport, IJanusControl
	{
		#region Properties

		/// <summary>
		/// The designer finds ShouldSerialize and Reset methods by their names for the
		/// SelectedItemFormatStyle property; both hand the work to the style object itself.
		/// </summary>
		public bool ShouldSerializeSelectedItemFormatStyle()
		{
			return selectedItemFormatStyle.ShouldSerialize();
		}

		public void ResetSelectedItemFormatStyle()
		{
			selectedItemFormatStyle.Reset();
		}

		/// <summary>
		/// Returns the ExplorerBarFormatStyle object used to draw the items in the ExplorerBar control when the mouse is over them.
		/// </summary>
		[
		Description("Returns the ExplorerBarFormatStyle object used to draw the items in the ExplorerBar control when the mouse is over them."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		TypeConverter(typeof(ExpandableObjectConverter))
		]
		public ExplorerBarFormatStyle HoverItemFormatStyle
		{
			// There is no setter; because serialization visibility is Content, the designer writes
			// the members of this same object rather than assigning a new one.
			get { return hoverItemFormatStyle; }
		}

		/// <summary>
		/// Serialization is emitted only when the style object reports that it differs from its
		/// defaults.
		/// </summary>
		public bool ShouldSerializeHoverItemFormatStyle()
		{
			return hoverItemFormatStyle.ShouldSerialize();
		}

		public void ResetHoverItemFormatStyle()
		{
			hoverItemFormatStyle.Reset();
		}

		/// <summary>
		/// Returns the ExplorerBarFormatStyle object used to draw the groups' header in the ExplorerBar control when the mouse is over them.
		/// </summary>
		[
		Description("Returns the ExplorerBarFormatStyle object used to draw the groups' header in the ExplorerBar control when the mouse is over them."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		TypeConverter(typeof(ExpandableObjectConverter))
		]
		public ExplorerBarFormatStyle HoverGroupFormatStyle
		{
			get { return hoverGroupFormatStyle; }
		}

		/// <summary>
		/// Reset is delegated to the style object, so the property keeps the same instance before
		/// and after a reset.
		/// </summary>
		public void ResetHoverGroupFormatStyle()
		{
			hoverGroupFormatStyle.Reset();
		}

		public bool ShouldSerializeHoverGroupFormatStyle()
		{
			return hoverGroupFormatStyle.ShouldSerialize();
		}

		/// <summary>
		/// Returns the ExplorerBarFormatStyle object used to draw the header of ExplorerBarGroup marked as special when the mouse is over them.
		/// </summary>
		[
		Description("Returns the ExplorerBarFormatStyle object used to draw the header of ExplorerBarGroup marked as special when the mouse is over them."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		TypeConverter(typeof(ExpandableObjectConverter))
		]
		public ExplorerBarFormatStyle HoverSpecialGroupFormatStyle
		{
			// The special-group hover style follows the same get-only, ShouldSerialize and Reset
			// pattern as the other format styles.
			get { return hoverSpecialGroupFormatStyle; }
		}

		public void ResetHoverSpecialGroupFormatStyle()
		{
			hoverSpecialGroupFormatStyle.Reset();
		}

		public bool ShouldSerializeHoverSpecialGroupFormatStyle()
		{
			return hoverSpecialGroupFormatStyle.ShouldSerialize();
		}

		/// <summary>
		/// The space, in pixels, between columns of groups.
		/// </summary>
		[
		DefaultValue(10), 
		Description("The space, in pixels, between columns of groups.")
		]
		public int ColumnSeparation
		{
			get { return yo; }
			// Assigning the current value does nothing; a new value triggers clearListBox only
			// while yw is greater than 1, unlike the other spacing setters, which always do.
			set 
			{ 
				if (yo != value)
				{
					yo = value;
					if (yw > 1) clearListBox();
				}
			}
		}

		/// <summary>
		/// The vertical space, in pixels, between groups.
		/// </summary>
		[
		DefaultValue(10), 
		Description("The vertical space, in pixels, between groups.")
		]
		public int GroupSeparation
		{
			get { return yp; }
			set
			{
				// Any changed value, negative included, is stored without validation and forces
				// clearListBox so the layout is rebuilt with the new gap.
				if (yp != value) 
				{
					yp = value;
					clearListBox();
				}
			}
		}

		/// <summary>
		/// The left margin for the ExplorerBar control.
		/// </summary>
		[
		DefaultValue(6), 
		Description("The left margin for the ExplorerBar control.")
		]
		public int LeftMargin
		{
			get { return yq; }
			set
			{
				// The margin setters share one pattern: equal values are ignored, and a change is
				// followed by clearListBox.
				if (yq != value) 
				{
					yq = value; 
					clearListBox();
				}
			}
		}

		/// <summary>
		/// The left right for the ExplorerBar control.
		/// </summary>
		[
		DefaultValue(6), 
		Description("The left right for the ExplorerBar control.")
		]
		public int RightMargin
		{
			get { return yr; }
			set
			{
				if (yr != value) 
				{ 
					yr = value; 
					clearListBox();
				}
			}
		}

		/// <summary>
		/// The top margin for the ExplorerBar control.
		/// </summary>
		[
		DefaultValue(6), 
		Description("The top margin for the ExplorerBar control.")
		]
		public int TopMargin
		{
			get { return ys; }
			set
			{
				if (ys != value) 
				{ 
					ys = value; 
					clearListBox();
				}
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Mouse events arriving from the scroll bar carry coordinates relative to the bar, so the
		/// cursor's screen position is converted to this control's client space and the event is
		/// replayed through the control's own OnMouseDown.
		/// </summary>
		private void VScrollBarEx_MouseDown(object sender, MouseEventArgs e)
		{
			Point mouseOnScreen = System.Windows.Forms.Cursor.Position;
			mouseOnScreen = PointToClient(mouseOnScreen);
			MouseEventArgs n = new MouseEventArgs(
				e.Button,
				e.Clicks,
				mouseOnScreen.X,
				mouseOnScreen.Y,
				e.Delta
				);			
			this.OnMouseDown(n);
		}

		/// <summary>
		/// Same conversion as VScrollBarEx_MouseDown, but the rebuilt event goes to OnMouseUp.
		/// </summary>
		private void VScrollBarEx_MouseUp(object sender, MouseEventArgs e)
		{
			Point mouseOnScreen = System.Windows.Forms.Cursor.Position;
			mouseOnScreen = PointToClient(mouseOnScreen);
			MouseEventArgs n = new MouseEventArgs(
				e.Button,
				e.Clicks,
				mouseOnScreen.X,
				mouseOnScreen.Y,
				e.Delta
				);			
			this.OnMouseUp(n);
		}

		/// <summary>
		/// Same conversion again, replayed through OnMouseMove, so hover tracking keeps working
		/// while the pointer is over the bar.
		/// </summary>
		private void VScrollBarEx_MouseMove(object sender, MouseEventArgs e)
		{
			Point mouseOnScreen = System.Windows.Forms.Cursor.Position;
			mouseOnScreen = PointToClient(mouseOnScreen);
			MouseEventArgs n = new MouseEventArgs(
				e.Button,
				e.Clicks,
				mouseOnScreen.X,
				mouseOnScreen.Y,
				e.Delta
				);			
			this.OnMouseMove(n);

		}

		private void VScrollBarEx_VisibleChanged(object sender, EventArgs e)
		{
			int offset = 0;
			int offset2 = 0;

			// When verticalScrollBar appears, every visible header, panel and expanded item narrows by its width;
			// when it hides, they widen by it. With a 17-pixel bar, a 200-pixel header becomes
			// 183.
			if (verticalScrollBar.Visible)
				offset -= verticalScrollBar.Width;
			else
				offset += verticalScrollBar.Width;

			// Under RightToLeft, X moves as well: a rectangle at X = 0 moves to X = 17 when a
			// 17-pixel bar appears, and back to 0 when it hides.
			if (RightToLeft == RightToLeft.Yes)
			{
				if (verticalScrollBar.Visible)
					offset2 += verticalScrollBar.Width;
				else
					offset2 -= verticalScrollBar.Width;
			}

			foreach (ExplorerBarGroup group in Groups)
			{
				if (group.Visible)
				{
					Rectangle r = group.c();

					r.Width += offset;

					r.X += offset2;

					group.c(r);

					// Items in collapsed groups, and hidden items, keep their old rectangles; only
					// expanded, visible items are adjusted.
					foreach (ExplorerBarItem item in group.Items)
					{
						if (group.Expanded && item.Visible)
						{
							r = item.Bounds;

							r.Width += offset;

							r.X += offset2;

							item.Rectangle = r;
						}
					}

					r = group.d();

					r.Width += offset;

					r.X += offset2;

					group.d(r);
				}
			}
			// Passing true repaints child controls as well as this control.
			Invalidate(true);
		}

		#endregion

		/// <summary>
		/// The rectangle tested against the bottom edge comes from group.d(), falling back to
		/// group.c() when that is empty; the top test always uses group.c().
		/// </summary>
		public void EnsureVisible(ExplorerBarGroup group) 
		{
			// Update() is called first unless xu is set, so the rectangles read below come after
			// any pending processing.
			if (!xu) 
			{
				Update();
			}

			
			Rectangle b = group.d();
			if (b.IsEmpty)
			{
				b = group.c();
			}
				
			// Scrolls up in 8-pixel steps, the same unit vScroll_Scroll uses. A header 20 pixels
			// above clientRectangle.Top takes 3 steps (24 pixels), so scrollPosition drops by 3. The top check wins over
			// the bottom check when both apply.
			if (group.c().Y < clientRectangle.Top && scrollPosition > 0) 
			{
				int top = group.c().Y;
				// find how many pixels must be scrolled
				int bounds = scrollPosition;
				while (top < clientRectangle.Top  || scrollPosition == 0)
				{
					top+= 8;
					bounds--;
				}

				// set bounds
				scrollPosition = bounds;
				//Update bounds and repaint control
				clearListBox();
			} 
			else if(b.Bottom > clientRectangle.Bottom)
			{
				// Scrolls down the same way: a bottom edge 10 pixels past clientRectangle.Bottom takes 2 steps,
				// so scrollPosition grows by 2.
				int bottom = b.Bottom;
				// find how many pixels must be scrolled
				int bounds = scrollPosition;
				// The step count is capped at verticalScrollBar.Maximum, so a group taller than
				// the view stops scrolling at the end of the range.
				while (bottom > clientRectangle.Bottom && bounds < verticalScrollBar.Maximum) 
				{
					bottom -= 8;
					bounds++;
				}

				// set bounds
				scrollPosition = bounds;
				//Update bounds and repaint control
				clearListBox();
			}
		}

		/// <summary>
		/// If the item's group is collapsed, it is expanded and Update() runs again, so item.Bounds
		/// is read only after the expansion.
		/// </summary>
		public void EnsureVisible(ExplorerBarItem item) 
		{
			if (!xu) 
			{
				Update();
			}

            if (item.Group != null && !item.Group.Expanded)
            {
                item.Group.Expanded = true;
                Update();
            }

			// Only item.Bounds is used for both edges; an item 5 pixels above the top takes one
			// 8-pixel step, so the value drops by 1.
			if (item.Bounds.Y < clientRectangle.Top && scrollPosition > 0) 
			{
				int top = item.Bounds.Y;
				// find how many pixels must be scrolled
				int value = scrollPosition;
				while (top < clientRectangle.Top || scrollPosition == 0)
				{
					top+= 8;
					value--;
				}

				// set bounds
				scrollPosition = value;
				//Update bounds and repaint control
				clearListBox();
			} 
			else if(item.Bounds.Bottom > clientRectangle.Bottom)
			{
				// An item whose bottom is 30 pixels past the client bottom takes 4 steps (32
				// pixels), so the value grows by 4, unless Maximum is reached first.
				int bottom = item.Bounds.Bottom;
				// find how many pixels must be scrolled
				int value = scrollPosition;
				while (bottom > clientRectangle.Bottom && value < verticalScrollBar.Maximum) 
				{
					bottom-= 8;
					value++;
				}

				// set bounds
				scrollPosition = value;
				//Update bounds and repaint control
				clearListBox();
			}
		}

		#region Scroll Bar


		/// <summary>
		/// Only the sign of movement matters, so a wheel turn of several notches still moves the
		/// bar by one unit.
		/// </summary>
		private void DoScroll(int movement)
		{
			if (Created)
			{
				if (ClientRectangle.Width > 0)
				{
					if (ClientRectangle.Height > 0)
					{
						// A negative movement raises verticalScrollBar.Value and a positive one lowers it, by
						// exactly one unit per call. Nothing happens before the handle exists or
						// while the client area has no size.
						if (movement < 0)
						{
							if (verticalScrollBar.Visible)
								verticalScrollBar.Value = verticalScrollBar.Value + 1;
						} 
						else if (movement > 0)
						{
							if (verticalScrollBar.Visible)
								verticalScrollBar.Value = verticalScrollBar.Value - 1;
						}
					}
				}
			}
		}

		protected override void WndProc(ref Message msg)
		{
			// The message's high word of WParam is divided by 120 with integer division, for
			// example 0x00780000 gives 120 / 120 = 1 and a high word of -120 gives -1; a delta
			// below 120 in size gives 0, which DoScroll ignores.
			if ( msg.Msg == 0x020A )
			{ 
				int movement = (int)(long)msg.WParam / 65536 / 120;
				this.DoScroll(movement);
			} 
			else 
			{
				// The wheel message handled above is not passed to base.WndProc, so the base class
				// does not process it.
				base.WndProc (ref msg);
			}
		}

		private void vScroll_Scroll(object sender, System.EventArgs e)
		{
			// One unit of verticalScrollBar.Value is 8 pixels. Going from scrollPosition = 3 to a value of 5 gives delta =
			// -16, so every visible header, panel and item moves up 16 pixels. delta must be
			// computed before scrollPosition is overwritten.
			int delta = (scrollPosition - verticalScrollBar.Value) * 8;
			// Only visible groups are moved, and within them only items of expanded groups, the
			// same set VScrollBarEx_VisibleChanged adjusts.
			scrollPosition = verticalScrollBar.Value;
			foreach (ExplorerBarGroup group in Groups)
			{
				if (group.Visible)
				{
					Rectangle r = group.c();

					r.Y += delta;

					group.c(r);

					foreach (ExplorerBarItem item in group.Items)
					{
						if (group.Expanded && item.Visible)
						{
							r = item.Bounds;

							r.Y += delta;

							item.Rectangle = r;
						}
					}

					r = group.d();

					r.Y += delta;

					group.d(r);
				}
			}
			Invalidate(true);
		}
		#endregion

		#region Internal stuff 

		/// <summary>
		/// Paints the rectangle returned by group.d() with the system control brush.
		/// </summary>
		internal void DrawGroupPadding(Graphics g, ExplorerBarGroup group)
		{
			g.FillRectangle(SystemBrushes.Control, group.d());
		}

		/// <summary>
		/// Keeps the item's ContainerControl in step with its Container flag: a false flag disposes
		/// and clears any existing control, and a true flag creates one if none exists.
		/// </summary>
		internal void SetItemContainerControl(ExplorerBarItem item)
		{
			if (item.Container == false)
			{
				if (item.ContainerControl != null)
				{
					item.ContainerControl.Dispose();
					item.ContainerControl = null;
				}
			}
			else
			{
				if (item.ContainerControl == null)
				{
					// The new control receives this bar and the item; Bounds are cleared while
					// AutoSizeHeight is off, and AutoSizeHeight is switched back on afterwards.
					ExplorerBarContainerControl ec = new ExplorerBarContainerControl(this, item);
					item.ContainerControl = ec;
					ec.AutoSizeHeight = false;
					ec.Bounds = Rectangle.Empty;
					ec.AutoSizeHeight = true;
					// Container is the component container this control is sited in, if any;
					// adding ec there registers it alongside the bar.
					if (Container != null)
						Container.Add(ec);
					// Adding ec to Controls raises OnControlAdded, which attaches the Enter and
					// Leave handlers.
					Controls.Add(ec);
				}
				else if (item.ContainerControl.ownerItem == null)
				{
					// An existing control with no owner item is attached again to this item and
					// bar rather than being replaced.
					item.ContainerControl.ownerItem = item;
					item.ContainerControl.owner = this;
				}
			}
		}

		/// <summary>
		/// Focus entering an embedded control makes its item the hover item, or its group the
		/// selected group, so keyboard navigation continues from there.
		/// </summary>
		private void ContainerControl_Enter(object sender, EventArgs e)
		{
			ExplorerBarContainerControl ec = sender as ExplorerBarContainerControl;
			if (ec.Item != null)
				HoveringItem_Set(ec.Item);
			else if (ec.Group != null)
				SelectedGroupField_Set(ec.Group);
			this.xh = true;
		}

		private void ContainerControl_Leave(object sender, EventArgs e)
		{
			// Leaving clears the hover item only when the control belongs to the selected item,
			// and clears the group only when focusedGroup is this control's ownerGroup.
			ExplorerBarContainerControl ec = sender as ExplorerBarContainerControl;
			if (ec.Item != null)
			{
				if (ec.Item == SelectedItem)
					HoveringItem_Set(null);
			}
			else if (ec.Group != null)
			{
				if (focusedGroup == ec.ownerGroup)
					SelectedGroupField_Set(null);
			}
		}

		/// <summary>
		/// Works like SetItemContainerControl for a group, but ends with clearListBox on every
		/// call, whether or not anything changed.
		/// </summary>
		internal void SetGroupContainerControl(ExplorerBarGroup group)
		{
			if (group.Container == false)
			{
				if (group.ContainerControl != null)
				{
					group.ContainerControl.Dispose();
					group.ContainerControl = null;
				}
			} 
			else 
			{
				if (group.ContainerControl == null)
				{
					ExplorerBarContainerControl ec = new ExplorerBarContainerControl(this, group);
					group.ContainerControl = ec;
					ec.AutoSizeHeight = false;
					ec.Bounds = Rectangle.Empty;
					ec.AutoSizeHeight = true;
					if (Container != null)
						Container.Add(ec);
					Controls.Add(ec);
				}
				else if (group.ContainerControl.ownerGroup == null)
				{
					group.ContainerControl.ownerGroup = group;
					group.ContainerControl.owner = this;
				}
			}				
			clearListBox();
		}

		/// <summary>
		/// Moves focus backward and returns true when something took it. A focused container first
		/// tries to move among its own child controls, starting from the deepest active control of
		/// the parent form.
		/// </summary>
		private bool SelectPreviousControl(bool loop)
		{
			this.xh = true;
			int endIndex = -1;
			ExplorerBarGroup endGroup = null;

			if (focusedItem != null)
			{
				// Container with focus?
				if (this.SelectedItem.ContainerControl != null)
				{
					Control aCtrl = GetActiveControlChildren(ParentForm.ActiveControl);
					bool isIn = SelectedItem.ContainerControl.SelectNextControl(aCtrl, false, true, true, false);
					if (isIn)
						return true;
				}
			
				// endIndex is the position just before the focused item; when a group header is
				// focused it stays -1, so no items of that group are scanned.
				endGroup = focusedItem.Group;
				endIndex = focusedItem.Index - 1;
			}
			else if (focusedGroup != null)
			{
				endGroup = focusedGroup;
				// Container with focus?
				if (this.SelectedGroup.ContainerControl != null)
				{
					Control aCtrl = GetActiveControlChildren(ParentForm.ActiveControl);
					bool isIn = SelectedGroup.ContainerControl.SelectNextControl(aCtrl, false, true, true, false);
					if (isIn)
						return true;
				}
			}
			else 
				return false;

			if (endGroup != null)
			{
				if (endGroup.Expanded)
				{
					for (int i = endIndex; i >= 0; i--)
					{
						ExplorerBarItem item = endGroup.Items[i];
						// Eligible targets are items of type Item or container items, and they
						// must also be enabled and visible.
						if ((item.ItemType == ItemType.Item) || item.Container)
						{
							if (item.Enabled && item.Visible)
							{
								HoveringItem_Set(item);
								return true;
							}
						}
					}

					// When an item had focus and no earlier item qualifies, the focus moves up to
					// the item's own group header. For example, focus on item 0 of group 1 moves
					// to group 1's header.
					if (focusedGroup == null)
					{
						SelectedGroupField_Set(endGroup);
						return true;
					}
				}

				// Earlier groups are searched from nearest to farthest; an expanded group gives
				// its last eligible item, otherwise its header.
				for (int i = endGroup.Index - 1 ; i >= 0 ; i--)
				{
					ExplorerBarGroup group = Groups[i];

					if (group.Visible && group.Enabled)
					{
						if (group.Expanded)
						{
							for (int j = group.Items.Count - 1 ; j >= 0 ; j--)
							{
								ExplorerBarItem item = group.Items[j];
								if (item.Container || item.ItemType == ItemType.Item)
								{
									
									if (item.Enabled && item.Visible)
									{
										HoveringItem_Set(item);
										return true;
									}
								}
							}
						}
						SelectedGroupField_Set(group);
						return true;					
					}
				}

				if (loop)
				{					
					// When wrapping, the search starts at the last group and runs down to endGroup
					// itself, inclusive.
					for (int i = Groups.Count - 1; i >= endGroup.Index; i--)
					{
						ExplorerBarGroup group = Groups[i];
						
						if (group.Visible && group.Enabled)
						{
                            if (group.Expanded)
                            {
                                for (int j = group.Items.Count - 1; j >= 0; j--)
                                {
                                    ExplorerBarItem item = group.Items[j];
									if (item.Container || item.ItemType == ItemType.Item)
									{								
										if (item.Enabled && item.Visible)
										{
											HoveringItem_Set(item);
											return true;
										}
									}
								}
							}
							SelectedGroupField_Set(group);
							return true;					
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Moves focus forward and returns true when something took it. A focused container first
		/// tries to advance among its own child controls.
		/// </summary>
		private bool SelectNextControl(bool loop)
		{
			this.xh = true;
			int startIndex = 0;
			ExplorerBarGroup startGroup = null;

			if (focusedItem != null)
			{
				// Container with focus?
				if (this.SelectedItem.ContainerControl != null)
				{
					Control aCtrl = GetActiveControlChildren(ParentForm.ActiveControl);
					bool isIn = SelectedItem.ContainerControl.SelectNextControl(aCtrl, true, true, true, false);
					if (isIn)
						return true;
				}

				startGroup = focusedItem.Group;
				// startIndex is one past the focused item; when a header is focused it stays 0, so
				// an expanded group's first eligible item comes next.
				startIndex = focusedItem.Index + 1;
			}
			else if (focusedGroup != null)
			{
				startGroup = focusedGroup;
				// Container with focus?
				if (this.SelectedGroup.ContainerControl != null)
				{
					Control aCtrl = GetActiveControlChildren(ParentForm.ActiveControl);
					bool isIn = SelectedGroup.ContainerControl.SelectNextControl(aCtrl, true, true, true, false);
					if (isIn)
						return true;
				}
			}
			else
				return false;

			if (startGroup != null)
			{
				if (startGroup.Expanded)
				{
					for (int i = startIndex; i < startGroup.Items.Count; i++)
					{
						ExplorerBarItem item = startGroup.Items[i];
						if (item.Container || item.ItemType == ItemType.Item )
						{
							if (item.Enabled && item.Visible)
							{
								HoveringItem_Set(item);
								return true;
							}
						}
					}

				}
					
				// Moving forward past a group's items lands on the next visible, enabled group's
				// header, not its items. For example, from the last item of group 1 focus goes to
				// group 2's header.
				for (int i = startGroup.Index + 1 ; i < Groups.Count ; i++)
				{
					ExplorerBarGroup aGroup = Groups[i];

					if (aGroup.Visible && aGroup.Enabled)
					{
						SelectedGroupField_Set(aGroup);
						return true;					
					}
				}

				if (loop)
				{					
					// Wrapping restarts at group 0 and stops before startGroup.
					for (int i = 0; i < startGroup.Index; i++)
					{
						ExplorerBarGroup aGroup = Groups[i];
						
						if (aGroup.Visible && aGroup.Enabled)
						{
							SelectedGroupField_Set(aGroup);
							return true;					
						}
					}
				}
			}
			
			return false;
		}

		protected override bool IsInputKey(Keys keyData)
		{
			// While a group is selected, arrow keys are not input keys, so they reach
			// ProcessDialogKey and drive group and item navigation.
			if (this.SelectedGroup != null)
			{
				switch (keyData)
				{
					case Keys.Left :
					case Keys.Up:
					case Keys.Right:
					case Keys.Down:
						return false;
				}
			}
			return base.IsInputKey (keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown (e);
			if (e.Handled) return;

			switch (e.KeyData)
			{
				// PageUp and PageDown move the bar by LargeChange, and vScroll_Scroll then shifts
				// the layout.
				case Keys.PageUp:
					if (this.verticalScrollBar != null && this.verticalScrollBar.Visible)
						this.verticalScrollBar.Value -= this.verticalScrollBar.LargeChange;
					break;

				case Keys.PageDown:
					if (this.verticalScrollBar != null && this.verticalScrollBar.Visible)
						this.verticalScrollBar.Value += this.verticalScrollBar.LargeChange;
					break;

				case Keys.Enter:
				case Keys.Space:
					// Enter or Space clicks the focused item and, independently, toggles the
					// focused group when it is expandable, enabled and shows its caption; both can
					// happen in one key press.
					if (focusedItem != null)
					{
						ItemEventArgs g = new ItemEventArgs(this.focusedItem);
						OnItemClick(g);
					}
					if (this.focusedGroup != null)
					{
						if (this.focusedGroup.Expandable && this.focusedGroup.Enabled && this.focusedGroup.ShowGroupCaption)
						{
							this.focusedGroup.Expanded = !this.focusedGroup.Expanded;
						}
					}
					break;
			}
		}

		/// <summary>
		/// Follows the ActiveControl chain through nested container controls and returns the
		/// deepest one; it stops at a container with no active control, and a null argument returns
		/// null.
		/// </summary>
		private Control GetActiveControlChildren(Control ctrl)
		{
			Control retVal = ctrl;
			while (retVal is IContainerControl)
			{
				if (((IContainerControl)retVal).ActiveControl == null)
					break;
				else
					retVal = ((IContainerControl)retVal).ActiveControl;
			}
			return retVal;
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Keys are handled here only while focus is inside this control or its children;
			// otherwise the base class handles them.
			if (this.ContainsFocus)
			{
				switch (keyData)
				{
					case Keys.Right:						
					case Keys.Tab:
						// The modifier must be exactly Shift; Right and Tab move without wrapping
						// at either end.
						if (Control.ModifierKeys == Keys.Shift)
						{
							if (SelectPreviousControl(false))
								return true;
						}
						else
						{
							if (SelectNextControl(false))
								return true;
						}
						break;

					// Down and Up wrap around the group list, unlike Tab, Right and Ctrl+Left.
					case Keys.Down:
						if (SelectNextControl(true))
							return true;
						break;

					case Keys.Up:
						if (SelectPreviousControl(true))
							return true;
						break;
					case Keys.Left | Keys.Control :
						if (SelectPreviousControl(false))
							return true;
						break;

				}
			}
			
			return base.ProcessDialogKey (keyData);
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved (e);
			// The exact type is compared, so controls derived from ExplorerBarContainerControl are
			// not handled here.
			if (e.Control.GetType() == typeof(ExplorerBarContainerControl))
			{
				ExplorerBarContainerControl ec = (ExplorerBarContainerControl)e.Control;
				ec.Enter -= new EventHandler(this.ContainerControl_Enter);
				ec.Leave -= new EventHandler(this.ContainerControl_Leave);
				// Removing a container control from Controls clears its owner's Container flag,
				// checking the group before the item, so the flag never claims a control that is
				// gone.
				if (ec.ownerGroup != null && ec.ownerGroup.Container)
				{
					ec.ownerGroup.Container = false;
					clearListBox();
				} 
				else if (ec.ownerItem != null && ec.ownerItem.Container)
				{
					ec.ownerItem.Container = false;
					clearListBox();
				}
			}
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus (e);
			// xh is cleared, and the bar repaints only when a group is selected.
			xh = false;
			if (SelectedGroup != null)
				this.Invalidate();
		}

		protected override void OnRightToLeftChanged(EventArgs e)
		{
			foreach (ExplorerBarGroup group in Groups)
			{
				// Each group's c() rectangle is emptied before clearListBox, so the layout is
				// rebuilt for the new direction instead of reusing old positions.
				group.c(Rectangle.Empty);
			}
			clearListBox();
			base.OnRightToLeftChanged (e);
		}

		

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus (e);
			if (SelectedGroup != null)
				this.Invalidate();
		}

		#endregion

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged (e);
			// The AllWindows assert lets FindForm run without a permission demand on callers
			// further up the stack; RevertAssert in finally removes it even if FindForm throws.
			UIPermission uiPermission = new UIPermission(UIPermissionWindow.AllWindows);
			uiPermission.Assert();
			try
			{
				this.SetParentForm(this.FindForm());
			}
			finally
			{
				CodeAccessPermission.RevertAssert();
			}
		}

		/// <summary>
		/// Returns the form stored by SetParentForm when there is one; otherwise it calls FindForm
		/// under the same assert, without storing the result.
		/// </summary>
		private System.Windows.Forms.Form ParentForm
		{
			get
			{
				Form ret;
				if (this.yu == null)
				{
					UIPermission uiPermission = new UIPermission(UIPermissionWindow.AllWindows);
					uiPermission.Assert();
					try
					{
						ret = this.FindForm();
					}
					finally
					{
						CodeAccessPermission.RevertAssert();
					}
				}
				else
					return this.yu;
				
				return ret;
			}
		}

		private void ParentForm_ActiveChange(object sender, System.EventArgs e)
		{
			if (SelectedGroup != null)
				this.Invalidate();
		}

		private void SetParentForm(System.Windows.Forms.Form value)
		{
			// Reassigning the same form is ignored, so handlers are never attached twice; the old
			// form's Activated and Deactivate handlers are removed before the field changes.
			if (this.yu != value)
			{
				if (this.yu != null)
				{
					this.yu.Activated -= new System.EventHandler(this.ParentForm_ActiveChange);
					this.yu.Deactivate -= new System.EventHandler(this.ParentForm_ActiveChange);
				}
				
				this.yu = value;
				
				if (this.yu != null)
				{
					this.yu.Activated += new System.EventHandler(this.ParentForm_ActiveChange);
					this.yu.Deactivate += new System.EventHandler(this.ParentForm_ActiveChange);
				}
			}
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded (e);
			// Enter and Leave are attached here for every container control added, matching the
			// removal in OnControlRemoved.
			if (e.Control.GetType() == typeof(ExplorerBarContainerControl))
			{
				ExplorerBarContainerControl ec = (ExplorerBarContainerControl)e.Control;
				ec.Enter += new EventHandler(this.ContainerControl_Enter);
				ec.Leave += new EventHandler(this.ContainerControl_Leave);
			}
		}

		#region ProcessMnemonic

		/// <summary>
		/// Any '&amp;' counts, including a doubled "&amp;&amp;".
		/// </summary>
		private bool HasMnemonic(string text)
		{
			int mnemonicIdx = text.IndexOf('&');
			if (mnemonicIdx != -1) 
				return true; 
			else return false; 
		}
		
		/// <summary>
		/// Returns the character after the first '&amp;', so "Fi&amp;le" gives 'l' and
		/// "A&amp;&amp;B" gives '&amp;'; when there is no '&amp;', or it is the last character, '0'
		/// is returned.
		/// </summary>
		private char GetMnemonic(string text)
		{
			int mnemmonicIdx = text.IndexOf('&');
			char key = '0';

			if (mnemmonicIdx != -1 && mnemmonicIdx < (text.Length-1)) 
				key = text[(mnemmonicIdx+1)]; 
			
			return key;
		}

		protected override bool ProcessMnemonic(char charCode)
		{
			// Groups are scanned in order and the first match wins; both characters are lowered,
			// so matching ignores case.
			if (Enabled && Visible)
			{
				foreach (ExplorerBarGroup g in Groups) 
				{
					if ((g.Visible) && g.Enabled)
					{
						if ((g.ShowGroupCaption)) 
						{
							if (HasMnemonic(g.Text)) 
							{ 
								char key = char.ToLower(GetMnemonic(g.Text));
								if (char.ToLower(charCode) == key) 
								{ 
									GroupEventArgs ga = new GroupEventArgs(g);
									// A matching caption toggles the group only when it is
									// expandable, but OnGroupClick is raised either way.
									if( g.Expandable) 
										g.Expanded = !g.Expanded;
									OnGroupClick(ga); 
									return true;
								}
							}
						}
						
						// Items are checked even when their group is collapsed or its caption is
						// hidden, as long as the group itself is visible and enabled.
						foreach (ExplorerBarItem item in g.Items)
						{
							if ((item.Enabled) && item.Visible && HasMnemonic(item.Text)) 
							{
								char key = char.ToLower(GetMnemonic(item.Text));
								if (char.ToLower(charCode) == key) 
								{ 
									ItemEventArgs ia = new ItemEventArgs(item);
									OnItemClick(ia);  
									return true;
								}
							}
						}
					}
				}

			}

			return base.ProcessMnemonic (charCode);
		}

		#endregion
	}
}
