using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Drawing.Imaging;
#if !REMOTING
#endif
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml.Serialization;
using Janus.Windows.ButtonBar.Design;
using Janus.Windows.ButtonBar.Internal;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.ButtonBar
{
	/// <summary>
	/// Represents a control that displays and manages a list of buttons.
	/// </summary>
	public partial class ButtonBar : Control, IButtonBarOwner, ISupportInitialize, IJanusXmlLayoutsSupport, IJanusControl
	{
		private void DragFlowMove(int x, int y)
		{
			if (dragMode == DragMode.AutomaticNoMove || io)
			{
				return;
			}
			Point p = new Point(x, y);
			if (!itemsArea.Contains(p))
			{
				if (autoScrolling && dragTimer.Enabled)
				{
					dragTimer.Stop();
					dragTimer.Dispose();
					autoScrolling = false;
					openGroupPending = false;
					autoScrollDown = false;
					autoScrollUp = false;
					dragOverGroup = null;
				}
				ButtonBarGroup groupAtPoint = GroupAt(p.X, p.Y);
				Graphics g = CreateGraphics();
				a(g, (ButtonBarItem)null);
				if (ji != null && dragMode == DragMode.Automatic)
				{
					if (groupAtPoint != selectedGroup && groupAtPoint != null)
					{
						if (ii != groupAtPoint.index)
						{
							a(g, groupAtPoint);
						}
						dragTimer.Interval = 400;
						dragOverGroup = groupAtPoint;
						openGroupPending = true;
						dragTimer.Start();
					}
				}
				else if (jn != null && jn != groupAtPoint && groupAtPoint != null)
				{
					if(groupAtPoint.index != ii)
					{
						a(g, groupAtPoint);
					}
				}
				else if (jn == groupAtPoint && ii != -1)
				{
					a(g, (ButtonBarGroup)null);
				}
				g.Dispose();
				g = null;
			}
			else
			{
				if (ji != null && !selectedGroup.Container)
				{
					if (dragTimer.Enabled && openGroupPending)
					{
						a((Graphics)null, (ButtonBarItem)null);
						dragTimer.Stop();
						dragTimer.Dispose();
						autoScrolling = false;
						openGroupPending = false;
						autoScrollDown = false;
						autoScrollUp = false;
						dragOverGroup = null;
					}
					int y2 = GetAutoScrollMode(p.X, p.Y);
					if (y2 == 2)
					{
						if (!dragTimer.Enabled)
						{
							a((Graphics)null, (ButtonBarItem)null);
							dragTimer.Interval = 100;
							autoScrollDown = true;
							autoScrolling = true;
							dragTimer.Start();
						}
					}
					else if (y2 == 1)
					{
						if (!dragTimer.Enabled)
						{
							a((Graphics)null, (ButtonBarItem)null);
							dragTimer.Interval = 100;
							autoScrollUp = true;
							autoScrolling = true;
							dragTimer.Start();
						}
					}
					else
					{
						if (dragTimer.Enabled)
						{
							autoScrolling = false;
							openGroupPending = false;
							autoScrollDown = false;
							autoScrollUp = false;
							dragTimer.Stop();
							dragTimer.Dispose();
						}
					}

					ButtonBarItem hoverItem = this.ButtonBarItemAt(p.X, p.Y);
					ButtonBarItem lastItemMatch = GetLastVisibleItem(selectedGroup);
					if (hoverItem == null && lastItemMatch != null)
					{
						hoverItem = lastItemMatch;

						Rectangle r;
						if (jw == ButtonBarOrientation.Vertical)
						{
							int yPos = p.Y;
							r = hoverItem.ItemTextBounds;
							if (yPos < r.Bottom)
							{
								hoverItem = null;
							}	
						}
						else
						{
							r = hoverItem.ItemTextBounds;
							int Right = r.Right;
							if (selectedGroup.View == ButtonBarView.SmallIcons)
							{
								r = hoverItem.Bounds;
								Right = r.Right;									
							}
							
							if (p.X < Right)
							{
								hoverItem = null;
							}
						}
					}

					Graphics g = CreateGraphics();
					if (ii != selectedGroup.index)
					{
						a(g, selectedGroup);
					}
					if (hoverItem != null && hoverItem != ji)
					{
						Rectangle r = hoverItem.ItemTextBounds;
						int location = r.Bottom;
						if (selectedGroup.View == ButtonBarView.SmallIcons || selectionArea == SelectionArea.FullItem)
						{
							r = hoverItem.Bounds;
							location = r.Bottom;
						}
						if (dragStyle == DragStyle.InvertedRect)
						{
							if (hoverItem.od != ih)
							{
								a(g, hoverItem);
							}
						}
						else if (location <= itemsArea.Bottom)
						{
							int newInsertionPoint = hoverItem.od;
							if (newInsertionPoint != ji.od + 1 ||
								selectedGroup != ji.collection.GetGroup())
							{
								if (hoverItem == lastItemMatch)
								{
									if (jw == ButtonBarOrientation.Vertical)
									{
										r = hoverItem.Bounds;
										int halfHeight = (location - r.Top) / 2;
										int yPos = p.Y;
										r = hoverItem.Bounds;
										if (yPos <= r.Top + halfHeight)
										{
											il = false;
											a(g, newInsertionPoint);
										}
										else
										{
											il = true;
											a(g, newInsertionPoint);
										}
									}
									else
									{
										r = hoverItem.Bounds;
										int halfWidth = r.Width / 2;

										int xPos = p.X;
										r = hoverItem.Bounds;
										if (xPos <= r.Left + halfWidth)
										{
											il = false;
											a(g, newInsertionPoint);
										}
										else
										{
											il = true;
											a(g, newInsertionPoint);
										}
									}
								}
								else
								{
									il = false;
									a(g, newInsertionPoint);
								}
							}
							else if (newInsertionPoint == lastItemMatch.od)
							{
								il = true;
								a(g, newInsertionPoint);
							}
							else if (dropLinePosition != -1)
							{
								a(g, -1);
							}
						}
					}
					else
					{
						if (lastItemMatch == null)
						{
							PaintDropPoint(g, 0, false);
						}
						else if (this.DragStyle == DragStyle.DropLine)
						{
							a(g, -1);
						}
						if (this.DragStyle == DragStyle.InvertedRect)
						{
							a(g, (ButtonBarItem)null);
						}
					}
					g.Dispose();
				}
				else if (ii != -1)
				{
					a((Graphics)null, (ButtonBarGroup)null);
				}
			}
		}

		private bool DragFlowCloseToOrigin(int x, int y)
		{
			Size dragSize = SystemInformation.DragSize;
			Rectangle dragRect = new Rectangle(mouseDownPoint.X - dragSize.Width,mouseDownPoint.Y - dragSize.Height,dragSize.Width * 2,dragSize.Height * 2);
			if (!dragRect.Contains(x, y))
			{
				return true;
			}
			return false;
		}

		protected override void OnDragEnter(DragEventArgs e)
		{
			e.Effect = DragDropEffects.Move;
			base.OnDragEnter (e);
		}

		protected override void OnQueryContinueDrag(QueryContinueDragEventArgs e)
		{
			if (e.Action != DragAction.Continue && ji != null)
			{
				if (ji != jo || !keepSelection)
				{
					ji.state = ItemState.Normal;
				}
				pressedItem = null;
				return;
			}
			else
			{
				base.OnQueryContinueDrag(e);
				Point p = Cursor.Position;
				p = PointToClient(p);
				DragFlowMove(p.X, p.Y);

				if (dragging)
				{
					e.Action = DragAction.Cancel;
				}
				else if (e.EscapePressed)
				{
					if (dropLinePosition != -1)
					{
						a((Graphics)null, -1);
					}
					if (ih != -1)
					{
						a((Graphics)null, (ButtonBarItem)null);
					}

					if (ii != -1)
					{
						a((Graphics)null, (ButtonBarGroup)null);
					}

					e.Action = DragAction.Cancel;
				}
			}
		}
		
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			SelectItem(null);
			this.CurrentGroup = null;
		}

		private void AssignHoverTip(string Tip)
		{
			Form form = null;
			bool flag;

			UIPermission permission = new UIPermission(UIPermissionWindow.AllWindows);
			permission.Assert();
			try
			{
				form = this.FindForm();
			}
			finally
			{
				CodeAccessPermission.RevertAssert();
			}

			if (form == null || form.ContainsFocus)
			{
				flag = ShowToolTips;
				if (flag)
				{
					if (im != null)
					{
						this.im.Dispose();
						this.im = null;
					}

					// Create new tip

					im = new ToolTip();
					im.SetToolTip(this, Tip);
				}
			}	
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			if (Enabled)
			{
				scrollForwardButton.a(this.iq);
				scrollBackButton.a(this.ip);
			}
			else
			{
				this.iq = scrollForwardButton.c();
				this.ip = scrollBackButton.c();
				scrollForwardButton.a(false);
				scrollBackButton.a(false);
			}
			RecreateScrollers(false);
		}

		/// <summary>Indicates whether a ToolTip is shown when the mouse passes over a group or item.</summary>
		[Description("Indicates whether a ToolTip is shown when the mouse passes over a group or item.")]
		[DefaultValue(true)]
		public bool ShowToolTips
		{
			get { return showToolTips; }
			set { showToolTips = value; }
		}

		private void SetCurrentCursor(Cursor cursor)
		{
			if (cursor == null)
			{
				if (iv != null)
				{
					this.Cursor = iv;
					iv = null;
				}
			}
			else if (cursor != Cursor)
			{
				if (iv == null)
				{
					iv = Cursor;
				}
				this.Cursor = cursor;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (e.Button == MouseButtons.Left && mouseDownPoint != Point.Empty && dragMode != DragMode.AutomaticNoMove)
			{
				if (DragFlowCloseToOrigin(Cursor.Position.X, Cursor.Position.Y))
				{
					if (ji != null)
					{
						bool b = AllowDrop;
						ButtonBarHelper.SetAllowDrop(this, true);
						this.DoDragDrop(ji, DragDropEffects.All);
						this.ClearIndicators();
						ButtonBarHelper.SetAllowDrop(this, b);
						mouseDownPoint = Point.Empty;
						dragging = false;
					}
					else if (jn != null && allowGroupDrag)
					{
						bool b = AllowDrop;
						ButtonBarHelper.SetAllowDrop(this, true);
						this.DoDragDrop(jn, DragDropEffects.All);
						this.ClearIndicators();
						ButtonBarHelper.SetAllowDrop(this, b);
						mouseDownPoint = Point.Empty;
						dragging = false;
					}
				}
			}
			else
			{
				if (itemsArea.Contains(e.X, e.Y))
				{
					ButtonBarItem hoverItem = ButtonBarItemAt(e.X, e.Y);
					CurrentGroup = null;
					if (hoverItem != null && (e.Button != MouseButtons.Left || hoverItem == ji) && hoverItem.Enabled && SelectedGroup.Enabled)
					{
						SetCurrentCursor(hoverItem.Cursor);
						if (hoverItem.ToolTipText != string.Empty && it != hoverItem.od)
						{
							it = hoverItem.od;
							AssignHoverTip(hoverItem.ToolTipText);
						}
						else if (it != hoverItem.od && im != null)
						{
							im.Dispose();
							im = null;
							it = -1;
							iu = -1;
						}
						SelectItem(hoverItem);
					}
					else
					{
						SetCurrentCursor(null);
						if (im != null)
						{
							im.Dispose();
							im = null;
							it = -1;
							iu = -1;
						}
						SelectItem(null);
					}
				}
				else
				{
					ButtonBarGroup hoverGroup = GroupAt(e.X, e.Y);
					if (hoverGroup != null && (e.Button != MouseButtons.Left || hoverGroup == jn) && hoverGroup.Enabled)
					{
						SetCurrentCursor(hoverGroup.Cursor);
						if (hoverGroup.ToolTipText != string.Empty && iu != hoverGroup.index)
						{
							iu = hoverGroup.index;
							AssignHoverTip(hoverGroup.ToolTipText);
						}
						else if (iu != hoverGroup.index && im != null)
						{
							im.Dispose();
							im = null;
							it = -1;
							iu = -1;
						}

						CurrentGroup = hoverGroup;
					}
					else
					{						
						SetCurrentCursor(null);
						if (im != null)
						{
							im.Dispose();
							im = null;
							it = -1;
							iu = -1;
						}
						CurrentGroup = null;
					}
					SelectItem(null);
				}
			}
		}

		/// <summary>Indicates whether the user can drag groups to change their position in the ButtonBar.</summary>
		[Description("Indicates whether the user can drag groups to change their position in the ButtonBar.")]
		[DefaultValue(true)]
		public bool AllowDragGroups
		{
			get { return allowGroupDrag; }
			set { allowGroupDrag = value; }
		}

		/// <summary>
		/// Puts the specified item into rename mode.
		/// </summary>
		/// <param name="item">The item to rename.</param>
		public void RenameItem(ButtonBarItem item)
		{
			this.Update();
			if (Controls.Contains(this.editBox))
			{
				this.TextBoxDone();
			}

			if (item == null)
			{
				return;
			}

			this.editBox.Tag = item;
			this.editBox.Text = item.Text;
			Rectangle r = item.ItemTextBounds;
			if (selectedGroup.View == ButtonBarView.SmallIcons)
			{
				r = item.Bounds;
			}
			else if (selectionArea == SelectionArea.FullItem)
			{
				r.Height += 6;
			}

			r.Inflate(-2, -2);
			this.editBox.Bounds = r;
			this.editBox.SelectionStart = item.Text.Length;
			this.editBox.ScrollToCaret();
			Controls.Add(this.editBox);
			ButtonBarHelper.FocusControl(this.editBox);
		}

		/// <summary>
		/// Puts the specified group into rename mode.
		/// </summary>
		/// <param name="group">The group to rename.</param>
		public void RenameGroup(ButtonBarGroup group)
		{
			this.Update();
			if (Controls.Contains(this.editBox))
			{
				this.TextBoxDone();
			}

			if (group == null)
			{
				return;
			}

			this.editBox.Tag = group;
			this.editBox.Text = group.Text;
			Rectangle r = group.Bounds;
			r.Inflate(-2, -2);
			this.editBox.Bounds = r;
			this.editBox.SelectionStart = group.Text.Length;
			this.editBox.ScrollToCaret();
			Controls.Add(this.editBox);
			ButtonBarHelper.FocusControl(this.editBox);
		}
		
		protected override void OnLeave(EventArgs e)
		{
			this.TextBoxDone();
			base.OnLeave(e);
		}

		private bool TextBoxDone()
		{
			if (this.editBox.Tag != null)
			{
				if (this.editBox.Tag.GetType() == typeof(ButtonBarItem))
				{
					ButtonBarItem item = (ButtonBarItem) this.editBox.Tag;
					if (this.editBox.Text != null)
					{
						item.Text = this.editBox.Text;
						OnItemRenamed(new ItemEventArgs(item));
					}
					if (Controls.Contains(this.editBox))
					{
						this.editBox.Tag = null;
						Controls.Remove(this.editBox);
						return true;
					}
				}
				else if (this.editBox.Tag.GetType() == typeof(ButtonBarGroup))
				{
					ButtonBarGroup group = (ButtonBarGroup) this.editBox.Tag;
					if (group.Text != this.editBox.Text)
					{
						group.Text = this.editBox.Text;
						OnGroupRenamed(new GroupEventArgs(group));
					}
					if (Controls.Contains(this.editBox))
					{
						this.editBox.Tag = null;
						Controls.Remove(this.editBox);
						return true;
					}
				}
				this.editBox.Tag = null;
			}
			return false;
		}

		protected override bool ProcessDialogKey(Keys key)
		{
			if (key == Keys.Return)
			{
				if (this.TextBoxDone())
				{
					return true;
				}
			}
			else if (key == Keys.Escape)
			{
				this.editBox.Tag = null;
				if (Controls.Contains(this.editBox))
				{
					Controls.Remove(this.editBox);
					return true;
				}
			}
			return base.ProcessDialogKey(key);
		}

		private ButtonBarFormatStyle FlattenFormatStyle(ButtonBarGroup group)
		{
			ButtonBarFormatStyle defaultStyle = createDefaultFormatStyle();
			ButtonBarFormatStyle controlStyle = defaultStyle.Combine(groupsFormatStyle);
			ButtonBarFormatStyle groupStyle = controlStyle.Combine(group.FormatStyle);
			if (controlStyle != groupStyle)
			{
				controlStyle.Dispose();
			}
			if (defaultStyle != groupStyle)
			{
				defaultStyle.Dispose();
			}
			return groupStyle;
		}

		private void Scroll(int direction)
		{
			if (this.Created)
			{
				if (base.ClientRectangle.Width > 0)
				{
					if (base.ClientRectangle.Height > 0)
					{
						if (direction < 0)
						{
							if (this.scrollForwardButton != null && this.scrollForwardButton.Visible && this.scrollForwardButton.c())
							{
								ScrollDown();
							}
						}
						else if (direction > 0)
						{
							if (this.scrollBackButton != null && this.scrollBackButton.Visible && this.scrollBackButton.c())
							{
								ScrollUp();
							}
						}
					}
				}
			}
		}

		protected override void WndProc(ref Message msg)
		{
			const int WM_MOUSEWHEEL = 522;
			if (msg.Msg == WM_MOUSEWHEEL)
			{
				// important to us is the high word.
				int direction = (short)((msg.WParam.ToInt64() >> 16) & 0xFFFF) / 120;

				Scroll(direction);
				return;
			}
			base.WndProc (ref msg);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			RecreateScrollers(false);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			ButtonBarHelper.FocusControl(this);
			TextBoxDone();
			mouseDownPoint = Cursor.Position;
			if (e.Button == MouseButtons.Left)
			{
				if (itemsArea.Contains(e.X, e.Y))
				{
					ButtonBarItem clickedItem = ButtonBarItemAt(e.X, e.Y);
					if (clickedItem != null && clickedItem.Enabled && SelectedGroup.Enabled)
					{
						SelectItem(null);
						clickedItem.state = ItemState.SelectedFocus;
						pressedItem = clickedItem;
						SelectItem(clickedItem);
						ji = clickedItem;
					}
				}
				else
				{
					ButtonBarGroup hoverGroup = GroupAt(e.X, e.Y);
					if (hoverGroup != null && hoverGroup.Enabled)
					{
						hoverGroup.state = ItemState.Selected;
						jm = hoverGroup;
						Invalidate(hoverGroup.Bounds);
						ji = null;
						jn = hoverGroup;
					}
				}
			}
		}

		internal bool IsDefinedArea(OwnerDrawnArea area)
		{
			if ((ownerDrawnArea & area) != 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>Gets or sets a value specifying which area of a ButtonBar control needs to be drawn manually.</summary>
		[Description("Gets or sets a value specifying which area of a ButtonBar control needs to be drawn manually.")]
		[Editor(typeof(FlagsEnumEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(FlagsEnumConverter))]
		[DefaultValue(OwnerDrawnArea.None)]
		public OwnerDrawnArea OwnerDrawnArea
		{
			get { return ownerDrawnArea; }
			set { ownerDrawnArea = value; }
		}

		/// <summary>Gets or sets a value specifying which parts of the ButtonBar will be drawn using Windows XP Visual Styles.</summary>
		[Description("Gets or sets a value specifying which parts of the ButtonBar will be drawn using Windows XP Visual Styles.")]
		[Editor(typeof(FlagsEnumEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(FlagsEnumConverter))]
		[DefaultValue(ThemedArea.All)]
		public ThemedArea ThemedAreas
		{
			get { return themedArea; }
			set
			{
				if (themedArea != value)
				{
					if ((themedArea & ThemedArea.AnyHeader) != (value & ThemedArea.AnyHeader))
					{
						RecreateScrollers(false);
					}
					themedArea = value;
					Invalidate();
				}
			}
		}

		internal bool PopupHasClosed(long j)
		{
			DateTime d = DateTime.Now;
			long k = d.Ticks - j;
			if (k >= 150000)
			{
				return true;
			}
			return false;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			mouseDownPoint = Point.Empty;
			if (itemsArea.Contains(e.X, e.Y))
			{
				ButtonBarItem clickedItem = ButtonBarItemAt(e.X, e.Y);
				if (clickedItem != null)
				{
					if (clickedItem == pressedItem)
					{
						ItemEventArgs ea = new ItemEventArgs(clickedItem);
						SelectedItem = clickedItem;
						pressedItem = null;
						OnItemClick(ea);
						Invalidate();
					}
					else if (pressedItem != null)
					{
						pressedItem.state = ItemState.Normal;
						InvalidateItemImage(pressedItem);
						pressedItem = null;
					}
				}
				else if (pressedItem != null)
				{
					pressedItem.state = ItemState.Normal;
					InvalidateItemImage(pressedItem);
					pressedItem = null;
				}
			}
			else
			{
				ButtonBarGroup mouseUpGroup = GroupAt(e.X, e.Y);
				if (mouseUpGroup != null)
				{
					if (mouseUpGroup.state == ItemState.Selected)
					{
						GroupEventArgs ea = new GroupEventArgs(mouseUpGroup);
						OnGroupClick(ea);
						mouseUpGroup.state = ItemState.Normal;
						Invalidate(mouseUpGroup.Bounds);
						Update();
						if (mouseUpGroup != this.SelectedGroup)
						{
							topItem = null;
							SelectItem(null);
							if (!hx && itemsArea.Height > 0
								&& itemsArea.Width > 0 && unfoldEffect == UnfoldEffect.Automatic)
							{
								ScrollToGroup(mouseUpGroup);
							}
							else
							{
								SelectedGroup = mouseUpGroup;
							}
						}
					}
				}
			}	
        
			jn = null;
			ji = null;
			if (jo != null && jo.state != ItemState.Normal && !keepSelection)
			{
				SelectItem(jo);
				SelectItem(null);
			}
		}

		internal void OnItemClickHandler(ButtonBarItem item)
		{
			ItemEventArgs ea = new ItemEventArgs(item);
			OnItemClick(ea);
		}

		/// <summary>
		/// Represents a collection of groups in a ButtonBar control.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ButtonBarGroupCollection Groups
		{
			get { return buttonBarGroups; }
		}

		internal void BindGroups(ButtonBarGroupCollection groupCollection)
		{
			buttonBarGroups = groupCollection;
			RecreateScrollers(true);
		}

		internal void InvalidateDesignMode()
		{
			groupsLayoutApplied = false;
			Invalidate();
		}

		internal void SetContainer(ButtonBarGroup group)
		{
			if (!group.Container)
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
					ButtonBarContainerControl containerControl = new ButtonBarContainerControl(this, group);
					group.ContainerControl = containerControl;
					containerControl.repaintBackground = false;
					containerControl.Bounds = Rectangle.Empty;
					containerControl.repaintBackground = true;
					if (base.Container != null)
					{
						base.Container.Add(containerControl);
					}
					base.Controls.Add(containerControl);
				}
				else if (group.ContainerControl.hostingGroup == null)
				{
					group.ContainerControl.hostingGroup = group;
					group.ContainerControl.hostingButtonBar = this;
				}
			}
			RecreateScrollers(true);
		}

		internal void RecreateScrollers(bool clearFocus)
		{
			SelectItem(null);
			if (clearFocus)
			{
				topItem = null;
			}
			groupsLayoutApplied = false;
			selectedGroupLayoutApplied = false;

			Invalidate(base.ClientRectangle, true);
		}

		internal new void Refresh()
		{
			base.Invalidate();
		}
		
		/// <summary>The color of the border of the control and headers when its border style is flat.</summary>
		[Description("The color of the border of the control and headers when its border style is flat.")]
		public Color FlatBorderColor
		{
			get { return flatBorderColor; }
			set
			{
				if (flatBorderColor != value)
				{
					flatBorderColor = value;
					framePainter.i(value);
					if (scrollBackButton != null)
					{
						scrollBackButton.ro.i(value);
						scrollBackButton.Invalidate();
					}
					if (scrollForwardButton != null)
					{
						scrollForwardButton.ro.i(value);
						scrollForwardButton.Invalidate();
					}
					Invalidate(base.ClientRectangle);
				}
			}
		}

		/// <exclude />
		public bool ShouldSerializeFlatBorderColor()
		{
			return (!this.flatBorderColor.Equals(SystemColors.ControlDark));
		}

		/// <exclude />
		public void ResetFlatBorderColor()
		{
			this.FlatBorderColor = SystemColors.ControlDark;
		}

		private ButtonBarGroup CurrentGroup
		{
			get { return jm; }
			set
			{
				if (jm != value)
				{
					if (jm != null)
					{
						jm.state = ItemState.Normal;
						Invalidate(jm.Bounds);
					}
					jm = value;
					if (jm != null)
					{
						if (jm.state != ItemState.Selected)
						{
							jm.state = ItemState.Focus;
						}

						Invalidate(jm.Bounds);
					}
				}
			}
		}

		private ButtonBarItem SelectedItemInternal
		{
			get { return jo; }
		}

		/// <summary>
		/// Gets or sets the currently selected item.
		/// </summary>
		[Description("The ButtonBarItem object currently selected.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ButtonBarItem SelectedItem
		{
			get { return jo; }
			set
			{
				if (jo != value)
				{
					ItemCancelEventArgs ea = new ItemCancelEventArgs(value);
					OnSelectingItem(ea);
					if (ea.Cancel)
					{
						if (value != null)
						{
							value.state = ItemState.Normal;
							value.a(false);
						}
						Invalidate(); // to undo the "focus" visual change
						return;
					}

					if (jo != null)
					{
						jo.state = ItemState.Normal;
						jo.a(false);
						Invalidate(System.Drawing.Rectangle.Inflate(jo.Bounds, 4, 4));
						Update();
					}

					jo = value;

					if (jo != null)
					{
						jo.a(true);
					}

					EventArgs e = new EventArgs();
					OnItemSelected(e);

					if (jo != null)
					{
						if (jo.collection.GetGroup() != selectedGroup)
						{
							SelectedGroup = jo.collection.GetGroup();
							this.Update();
						}
						if (keepSelection)
						{
							jo.state = ItemState.Selected;
						}
						EnsureVisible(jo);
					}
					Invalidate();
				}
			}
		}

		/// <summary>
		/// The drag mode of a ButtonBar button items.
		/// </summary>
		[DefaultValue(DragMode.Automatic)]
		public DragMode DragMode
		{
			get { return dragMode; }
			set { dragMode = value; }
		}

		/// <summary>
		/// Ensures that a <see cref="ButtonBarItem"/> is visible inside the <see cref="ButtonBar"/>.
		/// </summary>
		/// <param name="item"></param>
		public void EnsureVisible(ButtonBarItem item)
		{
			if (!base.Visible || !item.Visible || item.ButtonBar != this || !item.Group.Visible)
			{
				return;
			}
			if (this.SelectedGroup == null)
			{
				Update();
				if (this.SelectedGroup == null)
				{
					return;
				}
			}
			if (this.SelectedGroup != item.Group)
			{
				SelectedGroup = item.Group;
				this.Update();
			}
			if (this.jw == ButtonBarOrientation.Vertical)
			{
				while (item.g() > this.itemsArea.Bottom)
				{
					ScrollDown();
				}

				while (item.Bounds.Top < this.itemsArea.Top)
				{

					ScrollUp();
				}
			}

			else // Horizontal
			{
				while (item.Bounds.Right > this.itemsArea.Right)
				{
					ScrollDown();
				}
				while (item.Bounds.Left < this.itemsArea.Left)
				{
					ScrollUp();
				}
			}
			this.Invalidate();
		}

		/// <summary>
		/// Gets or sets the currently selected group.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Description("The ButtonBarGroup object currently selected.")]
		public ButtonBarGroup SelectedGroup
		{
			get { return selectedGroup; }
			set
			{
				if (value != selectedGroup)
				{
					if (value == null && this.buttonBarGroups.Count > 0)
					{
						throw new ArgumentNullException();
					}
					GroupCancelEventArgs ea = new GroupCancelEventArgs(value);
					OnSelectingGroup(ea);
					if (ea.Cancel)
					{
						this.jq = false;
						return;
					}
					this.jq = true;
					if (SelectedGroup != null)
					{
						SelectedGroup.a(false);
					}
					this.selectedGroup = value;

					EventArgs e = new EventArgs();

					if (this.SelectedGroup != null)
					{
						this.SelectedGroup.a(true);
					}

					this.SelectItem(null);
					this.topItem = null;
					this.OnGroupSelected(e);

					if (this.SelectedGroup != null && !this.SelectedGroup.Visible)
					{
						this.SetSelectedGroup(this.SelectedGroup, false);
					}

					this.RecreateScrollers(true);
				}
			}
		}

		/// <summary>
		/// Determines the appearance of the groups in the buttonbar.
		/// </summary>
		[Description("Determines the appearance of the groups' headers in the ButtonBar.")]
		[DefaultValue(GroupAppearance.Light3D)]
		public GroupAppearance GroupAppearance
		{
			get { return groupAppearance; }
			set
			{
				if (groupAppearance != value)
				{
					groupAppearance = value;
					if (this.scrollForwardButton != null)
					{
						this.scrollForwardButton.b(value);
					}
					if (this.scrollBackButton != null)
					{
						this.scrollBackButton.b(value);
					}
					this.RecreateScrollers(false);
				}
			}
		}

		internal BorderStyle BorderStyleInternal
		{
			get
			{
				if (this.BorderStyle == Janus.Windows.ButtonBar.BorderStyle.None)
				{
					return this.BorderStyle;
				}
				if (this.GetVisualStyle(ThemedArea.Border) == VisualStyle.Office2003)
				{
					return Janus.Windows.ButtonBar.BorderStyle.Flat;
				}
				return this.BorderStyle;
			}
		}

		/// <summary>
		/// The button bar's border style.
		/// </summary>
		[DefaultValue(BorderStyle.Light3D)]
		[Description("The ButtonBar's border style.")]
		public BorderStyle BorderStyle
		{
			get { return borderStyle; }
			set
			{
				if (borderStyle != value)
				{
					borderStyle = value;
					if (this.scrollForwardButton != null)
					{
						this.scrollForwardButton.a(value);
					}
					if (this.scrollBackButton != null)
					{
						this.scrollBackButton.a(value);
					}
					this.RecreateScrollers(false);
				}
			}
		}

		private Image EffectiveBackgroundImage
		{
			get
			{
				if (selectedGroup != null && selectedGroup.BackgroundImage != null)
				{
					return selectedGroup.BackgroundImage;
				}
				// Then fallback to the buttonbar's background image
				if (this.BackgroundImage != null)
				{
					return this.BackgroundImage;
				}
				return null;
			}
		}

		private ImageDrawMode EffectiveBackgroundImageMode
		{
			get
			{
				if (selectedGroup != null && this.SelectedGroup.BackgroundImage != null)
				{
					return selectedGroup.BackGroundImageDrawMode;
				}
				// Fallback to the buttonbar
				return this.backgroundImageDrawMode;
			}
		}

		internal bool IsThemedArea(ThemedArea area)
		{
			if (ju && (this.themedArea & area) != 0)
			{
				return true;
			}
			return false;
		}

		private bool VisualStyleInternal
		{
			get { return ju; }
			set
			{
				if (this.ju != value)
				{
					this.ju = value;
					this.RecreateScrollers(false);
				}
			}
		}
	}
}
