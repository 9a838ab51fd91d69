namespace Janus.Windows.ButtonBar
{
	/// <summary>
	/// Represents a set of commands that can be grouped in this control to allow users to navigate the UI.
	/// </summary>
	public partial class ButtonBar : System.Windows.Forms.Control, IButtonBarOwner, System.ComponentModel.ISupportInitialize, Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport, Janus.Windows.Common.IJanusControl
	{
		/// <summary>
		/// Sets which edges scrollBackButton (top or left scroll button) and scrollForwardButton (bottom or right) draw. Partial
		/// edge sets apply only with ScrollLocation.GroupsLevel and Flat or PopUp groups or an
		/// Office2003 scroll style; every other case draws all four.
		/// </summary>
		private void SetScrollButtonBorders()
		{
			Janus.Windows.ButtonBar.VisualStyle scrollStyle = this.GetVisualStyle(Janus.Windows.ButtonBar.ThemedArea.ScrollButton);
			if (this.jw == Janus.Windows.ButtonBar.ButtonBarOrientation.Vertical)
			{
				if (this.scrollLocation == Janus.Windows.ButtonBar.ScrollLocation.GroupsLevel)
				{
					if (this.groupAppearance == Janus.Windows.ButtonBar.GroupAppearance.Flat || this.groupAppearance == Janus.Windows.ButtonBar.GroupAppearance.PopUp || scrollStyle == Janus.Windows.ButtonBar.VisualStyle.Office2003)
					{
						Janus.Windows.ButtonBar.BorderFlags borders = Janus.Windows.ButtonBar.BorderFlags.Bottom;
						if (this.BorderStyleInternal == Janus.Windows.ButtonBar.BorderStyle.None)
						{
							// A top edge is added only with no control border and scrollBackButton flush with
							// clientArea's top.
							if (this.scrollBackButton.Bounds.Top == this.clientArea.Top)
							{
								borders |= Janus.Windows.ButtonBar.BorderFlags.Top;
							}
						}

						if (this.BorderStyleInternal != Janus.Windows.ButtonBar.BorderStyle.Flat)
						{
							borders |= Janus.Windows.ButtonBar.BorderFlags.Right;
						}

						if (!this.groupHeadersVisible || this.buttonBarGroups.Count == 0)
						{
							borders |= Janus.Windows.ButtonBar.BorderFlags.Left;
						}

						this.scrollBackButton.rq = borders;
						borders = Janus.Windows.ButtonBar.BorderFlags.Top;
						if (this.BorderStyleInternal != Janus.Windows.ButtonBar.BorderStyle.Flat)
						{
							borders |= Janus.Windows.ButtonBar.BorderFlags.Right;
						}

						// scrollForwardButton omits its bottom edge only when it is flush with clientArea's bottom and the
						// border style is Flat.
						if (this.scrollForwardButton.Bounds.Bottom != this.clientArea.Bottom)
						{
							borders |= Janus.Windows.ButtonBar.BorderFlags.Bottom;
						}
						else if (this.BorderStyleInternal != Janus.Windows.ButtonBar.BorderStyle.Flat)
						{
							borders |= Janus.Windows.ButtonBar.BorderFlags.Bottom;
						}

						if (!this.groupHeadersVisible || this.buttonBarGroups.Count == 0)
						{
							borders |= Janus.Windows.ButtonBar.BorderFlags.Left;
						}
						else
						{
							Janus.Windows.ButtonBar.ButtonBarGroup lastGroup = this.GetGroupToCollapse();
							// With visible groups, scrollForwardButton gets a left edge only when selectedGroup is the group
							// GetGroupToCollapse returns.
							if ((object)this.selectedGroup == (object)lastGroup)
							{
								borders |= Janus.Windows.ButtonBar.BorderFlags.Left;
							}
						}

						this.scrollForwardButton.rq = borders;
						return;
					}
				}

				this.scrollForwardButton.rq = Janus.Windows.ButtonBar.BorderFlags.All;
				this.scrollBackButton.rq = Janus.Windows.ButtonBar.BorderFlags.All;
				return;
			}

			if (this.scrollLocation == Janus.Windows.ButtonBar.ScrollLocation.GroupsLevel)
			{
				if (this.groupAppearance == Janus.Windows.ButtonBar.GroupAppearance.Flat || this.groupAppearance == Janus.Windows.ButtonBar.GroupAppearance.PopUp || scrollStyle == Janus.Windows.ButtonBar.VisualStyle.Office2003)
				{
					Janus.Windows.ButtonBar.BorderFlags borders = Janus.Windows.ButtonBar.BorderFlags.Right;
					if (this.BorderStyleInternal == Janus.Windows.ButtonBar.BorderStyle.None)
					{
						if (this.scrollBackButton.Bounds.Left == this.clientArea.Left)
						{
							borders |= Janus.Windows.ButtonBar.BorderFlags.Left;
						}
					}

					if (this.BorderStyleInternal != Janus.Windows.ButtonBar.BorderStyle.Flat)
					{
						borders |= Janus.Windows.ButtonBar.BorderFlags.Top;
					}

					borders |= Janus.Windows.ButtonBar.BorderFlags.Bottom;
					this.scrollBackButton.rq = borders;
					borders = Janus.Windows.ButtonBar.BorderFlags.Left;
					if (this.BorderStyleInternal != Janus.Windows.ButtonBar.BorderStyle.Flat)
					{
						borders |= Janus.Windows.ButtonBar.BorderFlags.Top;
					}

					// scrollForwardButton omits its right edge only when flush with clientArea's right edge and the border
					// style is Flat.
					if (this.scrollForwardButton.Bounds.Right != this.clientArea.Right)
					{
						borders |= Janus.Windows.ButtonBar.BorderFlags.Right;
					}
					else if (this.BorderStyleInternal != Janus.Windows.ButtonBar.BorderStyle.Flat)
					{
						borders |= Janus.Windows.ButtonBar.BorderFlags.Right;
					}

					borders |= Janus.Windows.ButtonBar.BorderFlags.Bottom;
					this.scrollForwardButton.rq = borders;
					return;
				}
			}

			this.scrollForwardButton.rq = Janus.Windows.ButtonBar.BorderFlags.All;
			this.scrollBackButton.rq = Janus.Windows.ButtonBar.BorderFlags.All;
		}

		private void LayoutGroups(System.Drawing.Graphics graphics, Janus.Windows.ButtonBar.ButtonBarFormatStyle formatStyle)
		{
			try
			{
				this.extendBackgroundToEdge = false;
				int top = this.clientArea.Top;
				this.hx = false;
				if (this.Orientation == Janus.Windows.ButtonBar.ButtonBarOrientation.Horizontal)
				{
					this.Post(graphics, formatStyle);
					return;
				}

				Janus.Windows.ButtonBar.ButtonBarFormatStyle barStyle = formatStyle.Combine(this.groupsFormatStyle);
				int arrowHeight = System.Windows.Forms.SystemInformation.VerticalScrollBarArrowHeight;
				int scrollBarWidth = System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
				if (this.groupHeadersVisible && this.selectedGroup != null)
				{
					foreach (Janus.Windows.ButtonBar.ButtonBarGroup group in this.buttonBarGroups)
					{
						if (group.Visible)
						{
							Janus.Windows.ButtonBar.ButtonBarFormatStyle groupStyle = barStyle.Combine(group.FormatStyle);
							int groupHeight = this.GetHorizontalGroupHeaderHeight(graphics, group, groupStyle);
							// Same rule for the per-group style: d() only when a new object was
							// produced.
							if ((object)groupStyle != (object)barStyle)
							{
								groupStyle.Dispose();
							}

							System.Drawing.Rectangle groupBounds = new System.Drawing.Rectangle(this.clientArea.Left, top, this.clientArea.Width, groupHeight);
							group.Bounds = groupBounds;
							if (group.Container)
							{
								this.hx = true;
								// A container group gets its control on first layout and is bound
								// to this bar and group once. All containers are hidden here; only
								// selectedGroup's is shown again, sized to itemsArea.
								if ((object)group.ContainerControl == null)
								{
									this.SetContainer(group);
								}

								Janus.Windows.ButtonBar.ButtonBarContainerControl container = group.ContainerControl;
								if ((object)container.hostingButtonBar == null)
								{
									container.hostingButtonBar = this;
									container.hostingGroup = group;
								}

								container.Visible = false;
							}

							// Index counts hidden groups too. Groups after the selected one are
							// not stacked here: itemsArea starts below the selected header and
							// b(graphics, barStyle) handles the rest.
							if (group.Selected && group.Index != this.buttonBarGroups.Count - 1)
							{
								this.itemsArea.X = this.clientArea.Left;
								this.itemsArea.Width = this.clientArea.Width;
								this.itemsArea.Y = group.Bounds.Bottom;
								this.PostVertical(graphics, barStyle);
								top += groupHeight;
								break;
							}

							top += groupHeight;
						}
						else
						{
							// A hidden group gets empty bounds, so GroupAt(x, y) never returns it.
							if (group.no && (object)group.ContainerControl != null)
							{
								group.ContainerControl.Visible = false;
							}

							group.Bounds = System.Drawing.Rectangle.Empty;
						}
					}
				}
				else
				{
					// Without visible headers (groupHeadersVisible false) or a selected group, the whole of clientArea is
					// content and every group gets empty bounds.
					this.itemsArea = this.clientArea;
					foreach (Janus.Windows.ButtonBar.ButtonBarGroup group in this.buttonBarGroups)
					{
						group.Bounds = System.Drawing.Rectangle.Empty;
					}

					this.scrollForwardButton.FormatStyle = barStyle;
					this.scrollBackButton.FormatStyle = barStyle;
					if (this.scrollLocation == Janus.Windows.ButtonBar.ScrollLocation.GroupsLevel)
					{
						this.scrollBackButton.Location = new System.Drawing.Point(this.itemsArea.Right - scrollBarWidth, this.itemsArea.Top);
						this.scrollBackButton.Size = new System.Drawing.Size(scrollBarWidth, arrowHeight);
						this.scrollForwardButton.Location = new System.Drawing.Point(this.itemsArea.Right - scrollBarWidth, this.itemsArea.Bottom - arrowHeight);
						this.scrollForwardButton.Size = new System.Drawing.Size(scrollBarWidth, arrowHeight);
					}
					else
					{
						this.scrollBackButton.Location = new System.Drawing.Point(this.itemsArea.Right - (scrollBarWidth + 5), this.itemsArea.Top + 6);
						this.scrollBackButton.Size = new System.Drawing.Size(scrollBarWidth, arrowHeight);
						this.scrollForwardButton.Location = new System.Drawing.Point(this.itemsArea.Right - (scrollBarWidth + 5), this.itemsArea.Bottom - (arrowHeight + 5));
						this.scrollForwardButton.Size = new System.Drawing.Size(scrollBarWidth, arrowHeight);
					}

					this.SetScrollButtonBorders();
					if (this.selectedGroup != null && this.selectedGroup.no && (object)this.selectedGroup.ContainerControl != null)
					{
						this.selectedGroup.ContainerControl.Bounds = this.itemsArea;
						this.selectedGroup.ContainerControl.Visible = true;
					}

					return;
				}

				if (this.scrollLocation == Janus.Windows.ButtonBar.ScrollLocation.GroupsLevel)
				{
					// In Boundaries mode the scroll buttons are squares as tall as a group header,
					// cut from the header's right end. Example: a 200x24 header becomes 176 wide
					// and scrollBackButton fills the 24x24 square at its right.
					System.Drawing.Rectangle bounds = this.selectedGroup.Bounds;
					int buttonSize = bounds.Height;
					bounds.Width -= buttonSize;
					this.selectedGroup.Bounds = bounds;
					this.scrollBackButton.Location = new System.Drawing.Point(this.selectedGroup.Bounds.Right, this.selectedGroup.Bounds.Top);
					this.scrollBackButton.Size = new System.Drawing.Size(buttonSize, buttonSize);
					this.scrollBackButton.FormatStyle = barStyle.Combine(this.selectedGroup.FormatStyle);
					Janus.Windows.ButtonBar.ButtonBarGroup lastGroup = this.GetGroupToCollapse();
					if ((object)this.selectedGroup == (object)lastGroup)
					{
						this.extendBackgroundToEdge = true;
						this.itemsArea.X = this.clientArea.Left;
						this.itemsArea.Width = this.clientArea.Width;
						this.itemsArea.Y = this.selectedGroup.Bounds.Bottom;
						// itemsArea runs from below selectedGroup's header to clientArea's bottom minus one button height,
						// leaving a strip for scrollForwardButton underneath. extendBackgroundToEdge is set only in this layout.
						this.itemsArea.Height = this.clientArea.Bottom - this.itemsArea.Top - buttonSize;
						this.scrollForwardButton.Location = new System.Drawing.Point(this.scrollBackButton.Left, this.itemsArea.Bottom);
						this.scrollForwardButton.Size = new System.Drawing.Size(buttonSize, buttonSize);
						this.scrollForwardButton.FormatStyle = this.scrollBackButton.FormatStyle;
					}
					else
					{
						// Otherwise scrollForwardButton sits at the right end of the header of the group p()
						// returns, narrowed the same way and aligned with itemsArea's bottom.
						bounds = lastGroup.Bounds;
						buttonSize = bounds.Height;
						bounds.Width -= buttonSize;
						lastGroup.Bounds = bounds;
						this.scrollForwardButton.Location = new System.Drawing.Point(lastGroup.Bounds.Right, this.itemsArea.Bottom);
						this.scrollForwardButton.Size = new System.Drawing.Size(buttonSize, buttonSize);
						this.scrollForwardButton.FormatStyle = barStyle.Combine(lastGroup.FormatStyle);
					}
				}
				else
				{
					Janus.Windows.ButtonBar.ButtonBarGroup lastGroup = this.GetGroupToCollapse();
					if ((object)this.selectedGroup == (object)lastGroup)
					{
						this.itemsArea.X = this.clientArea.Left;
						this.itemsArea.Width = this.clientArea.Width;
						this.itemsArea.Y = top;
						this.itemsArea.Height = this.clientArea.Bottom - this.itemsArea.Top;
					}

					// Buttons are inset 5 pixels from the right, 6 from the top and 5 from the
					// bottom. Example: with itemsArea.Right = 200 and a 17-pixel scroll bar width, scrollBackButton's
					// left edge is 178.
					this.scrollBackButton.Location = new System.Drawing.Point(this.itemsArea.Right - (scrollBarWidth + 5), this.itemsArea.Top + 6);
					this.scrollBackButton.Size = new System.Drawing.Size(scrollBarWidth, arrowHeight);
					this.scrollForwardButton.Location = new System.Drawing.Point(this.itemsArea.Right - (scrollBarWidth + 5), this.itemsArea.Bottom - (arrowHeight + 5));
					this.scrollForwardButton.Size = new System.Drawing.Size(scrollBarWidth, arrowHeight);
					this.scrollForwardButton.FormatStyle = barStyle;
					this.scrollBackButton.FormatStyle = barStyle;
				}

				if (this.selectedGroup != null && this.selectedGroup.no && (object)this.selectedGroup.ContainerControl != null)
				{
					this.selectedGroup.ContainerControl.Bounds = this.itemsArea;
					this.selectedGroup.ContainerControl.Visible = true;
				}

				this.SetScrollButtonBorders();
				// d() is called on barStyle only when a(groupsFormatStyle) produced a different object; the
				// caller's formatStyle is left alone.
				if ((object)formatStyle != (object)barStyle)
				{
					barStyle.Dispose();
				}
			}
			catch (System.Exception ex)
			{
				// Any layout failure is shown in a message box instead of propagating.
				System.Windows.Forms.MessageBox.Show(ex.ToString());
			}
		}

		/// <summary>
		/// Hit-tests selectedGroup's items, only inside itemsArea. Returns the first match in Items order, or null.
		/// </summary>
		private Janus.Windows.ButtonBar.ButtonBarItem ButtonBarItemAt(int x, int y)
		{
			if (this.selectedGroup == null)
			{
				return null;
			}

			if (this.itemsArea.Contains(x, y))
			{
				foreach (Janus.Windows.ButtonBar.ButtonBarItem item in this.selectedGroup.Items)
				{
					if (item.Bounds.Contains(x, y))
					{
						return item;
					}

					if (this.selectedGroup.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons)
					{
						System.Drawing.Rectangle largeBounds = item.ItemTextBounds;
						// In LargeIcons view the b() bounds also count, grown by 2 pixels above
						// and below.
						largeBounds.Inflate(0, 2);
						if (largeBounds.Contains(x, y))
						{
							return item;
						}
					}
				}
			}

			return null;
		}

		private Janus.Windows.ButtonBar.ButtonBarGroup GroupAt(int x, int y)
		{
			foreach (Janus.Windows.ButtonBar.ButtonBarGroup group in this.buttonBarGroups)
			{
				if (group.Bounds.Contains(x, y))
				{
					return group;
				}
			}

			return null;
		}

		/// <summary>
		/// Raises the <see cref="System.Windows.Forms.Control.DragDrop"/> event.
		/// </summary>
		protected override void OnDragDrop(System.Windows.Forms.DragEventArgs e)
		{
			base.OnDragDrop(e);
			if (this.io || this.selectedGroup.Container && this.ji != null)
			{
				return;
			}

			if (this.dragMode == Janus.Windows.ButtonBar.DragMode.AutomaticNoMove)
			{
				return;
			}

			// DragEventArgs carries screen coordinates.
			System.Drawing.Point point = new System.Drawing.Point(e.X, e.Y);
			point = this.PointToClient(point);
			bool adjustIndex = true;
			// InvertedRect style and horizontal SmallIcons drops insert at the raw target index,
			// without the downward-move correction.
			if (this.DragStyle == Janus.Windows.ButtonBar.DragStyle.InvertedRect)
			{
				adjustIndex = false;
			}

			if (this.jw == Janus.Windows.ButtonBar.ButtonBarOrientation.Horizontal && this.selectedGroup.View == Janus.Windows.ButtonBar.ButtonBarView.SmallIcons && this.topItem != null)
			{
				adjustIndex = false;
				if (this.ji.od < this.topItem.od)
				{
					this.topItem = this.GetNextVisibleItem(this.topItem.od);
				}
			}

			if (this.ji != null)
			{
				this.a(null, (Janus.Windows.ButtonBar.ButtonBarItem)null);
				Janus.Windows.ButtonBar.ButtonBarItem lastItem = this.GetLastVisibleItem(this.selectedGroup);
				// Item drops outside itemsArea change nothing.
				if (this.itemsArea.Contains(point))
				{
					Janus.Windows.ButtonBar.ButtonBarItem target = this.ButtonBarItemAt(point.X, point.Y);
					if ((object)target == (object)this.ji)
					{
						return;
					}

					if (target != null)
					{
						int sourceIndex = this.ji.od;
						int topIndex = this.topItem.od;
						int targetIndex = target.od;
						Janus.Windows.ButtonBar.ButtonBarGroup sourceGroup = this.ji.collection.GetGroup();
						if (targetIndex > sourceIndex)
						{
							if (adjustIndex && (object)target.collection.GetGroup() == (object)sourceGroup)
							{
								// Moving an item down within one group: removing it first shifts
								// the target up by one. Example: source 1, target 4; after removal
								// the target sits at 3, and inserting at 3 puts the dragged item
								// just before it.
								targetIndex--;
							}
						}

						sourceGroup.Items.Remove(this.ji);
						if ((object)sourceGroup == (object)this.selectedGroup)
						{
							// il set means the drop line sits after the item, so dropping past the
							// last item inserts one slot further.
							if ((object)target == (object)lastItem && adjustIndex != false)
							{
								if (!this.il)
								{
									this.selectedGroup.Items.Insert(targetIndex, this.ji);
								}
								else
								{
									this.selectedGroup.Items.Insert(targetIndex + 1, this.ji);
								}
							}
							else
							{
								this.selectedGroup.Items.Insert(targetIndex, this.ji);
							}

							// Keeps topItem on the same visible slot: if the target was topItem, the dragged
							// item replaces it at the target's position; if the dragged item was
							// topItem, the item now at its old index takes over at the dragged item's
							// position.
							if ((object)target == (object)this.topItem)
							{
								this.topItem = this.ji;
								if (this.jw == Janus.Windows.ButtonBar.ButtonBarOrientation.Vertical)
								{
									this.topItem.h(target.Bounds.Top);
								}
								else
								{
									this.topItem.g(target.Bounds.Left);
								}
							}
							else if ((object)this.ji == (object)this.topItem)
							{
								this.topItem = this.selectedGroup.Items[topIndex];
								if (this.jw == Janus.Windows.ButtonBar.ButtonBarOrientation.Vertical)
								{
									this.topItem.h(this.ji.Bounds.Top);
								}
								else
								{
									this.topItem.g(this.ji.Bounds.Left);
								}
							}
						}
						else
						{
							if (target.od == lastItem.od && this.il)
							{
								this.selectedGroup.Items.Insert(targetIndex + 1, this.ji);
								// il is cleared once used for a cross-group drop after the last
								// item.
								this.il = false;
							}
							else
							{
								this.selectedGroup.Items.Insert(targetIndex, this.ji);
							}

							if ((object)target == (object)this.topItem)
							{
								this.topItem = this.selectedGroup.Items[topIndex];
								if (this.jw == Janus.Windows.ButtonBar.ButtonBarOrientation.Vertical)
								{
									this.topItem.h(target.Bounds.Top);
								}
								else
								{
									this.topItem.g(target.Bounds.Left);
								}
							}
						}
					}
					else
					{
						// Dropped on empty space in itemsArea: the item is appended to the end of selectedGroup and
						// topItem is cleared.
						this.topItem = null;
						Janus.Windows.ButtonBar.ButtonBarGroup sourceGroup = this.ji.collection.GetGroup();
						sourceGroup.Items.Remove(this.ji);
						this.selectedGroup.Items.Add(this.ji);
					}

					if (this.ii != -1)
					{
						this.a(null, (Janus.Windows.ButtonBar.ButtonBarGroup)null);
					}
				}
			}
			else if (this.jn != null)
			{
				Janus.Windows.ButtonBar.ButtonBarGroup targetGroup = this.GroupAt(point.X, point.Y);
				if (targetGroup != null)
				{
					bool wasSelected = false;
					int targetIndex = targetGroup.index;
					if (this.jn.Selected)
					{
						wasSelected = true;
					}

					// nu is cleared around the remove/insert pair and restored after. Selected is
					// captured first and reapplied after insertion.
					this.buttonBarGroups.nu = false;
					this.buttonBarGroups.Remove(this.jn);
					// The group takes the target's former index whichever way it moves. Example:
					// dragging index 1 onto 3 leaves the old 3 at 2 after removal, so inserting at
					// 3 lands after it; dragging 3 onto 1 lands before it.
					this.buttonBarGroups.Insert(targetIndex, this.jn);
					this.buttonBarGroups.nu = true;
					if (wasSelected)
					{
						this.jn.Selected = true;
					}

					this.topItem = null;
				}
			}

			// Update after Invalidate repaints at once, so the new order shows before returning.
			this.Invalidate();
			this.Update();
		}

		/// <summary>
		/// Specifies the default image index of the groups.
		/// </summary>
		[System.ComponentModel.Editor(typeof(Janus.Windows.ButtonBar.Design.SmallImageIndexEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[System.ComponentModel.TypeConverter(typeof(Janus.Windows.ButtonBar.Design.ImageIndexConverter))]
		[System.ComponentModel.DefaultValue(-1)]
		[System.ComponentModel.Description("Specifies the default index value of the image displayed in the groups.")]
		public int DefaultGroupImageIndex
		{
			get
			{
				return this.defaultGroupImageIndex;
			}

			set
			{
				// -1, the default, means none; the lookups skip any index outside the image list.
				// Only a real change calls a(false).
				if (this.defaultGroupImageIndex != value)
				{
					this.defaultGroupImageIndex = value;
					this.RecreateScrollers(false);
				}
			}
		}

		/// <summary>
		/// Specifies the default small image index of the button bar control.
		/// </summary>
		[System.ComponentModel.Editor(typeof(Janus.Windows.ButtonBar.Design.SmallImageIndexEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[System.ComponentModel.TypeConverter(typeof(Janus.Windows.ButtonBar.Design.ImageIndexConverter))]
		[System.ComponentModel.DefaultValue(-1)]
		[System.ComponentModel.Description("Specifies the default image list index value of the image displayed by the items when thy are in small icons view.")]
		public int DefaultItemSmallImageIndex
		{
			get
			{
				return this.defaultItemSmallImageIndex;
			}

			set
			{
				if (this.defaultItemSmallImageIndex != value)
				{
					this.defaultItemSmallImageIndex = value;
					this.RecreateScrollers(false);
				}
			}
		}

		/// <summary>
		/// Specifies the default large image index of the button bar control.
		/// </summary>
		[System.ComponentModel.Editor(typeof(Janus.Windows.ButtonBar.Design.LargeImageIndexEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[System.ComponentModel.TypeConverter(typeof(Janus.Windows.ButtonBar.Design.ImageIndexConverter))]
		[System.ComponentModel.DefaultValue(-1)]
		[System.ComponentModel.Description("Specifies the default image list index value of the image displayed by the items when thy are in large icons view.")]
		public int DefaultItemLargeImageIndex
		{
			get
			{
				return this.ia;
			}

			set
			{
				if (this.ia != value)
				{
					this.ia = value;
					this.RecreateScrollers(false);
				}
			}
		}

		/// <summary>
		/// Image-list index for a group with neither Image nor Icon. Order: DisabledImageIndex when
		/// the group or control is disabled, FocusImageIndex in a focus state, then ImageIndex,
		/// then DefaultGroupImageIndex. Each is used only if it lies within smallImageList's image count, else
		/// the next is tried. -1 when none fits, smallImageList is null or the lookup throws.
		/// </summary>
		private int GetImageIndex(Janus.Windows.ButtonBar.ButtonBarGroup group)
		{
			if ((object)group.Image == null && (object)group.Icon == null)
			{
				try
				{
					if ((object)this.smallImageList != null)
					{
						if (!group.Enabled || !this.Enabled)
						{
							if (group.DisabledImageIndex >= 0 && group.DisabledImageIndex < this.smallImageList.Images.Count)
							{
								return group.DisabledImageIndex;
							}
						}
						else if (group.state == Janus.Windows.ButtonBar.ItemState.Focus || group.state == Janus.Windows.ButtonBar.ItemState.SelectedFocus)
						{
							if (group.FocusImageIndex >= 0 && group.FocusImageIndex < this.smallImageList.Images.Count)
							{
								return group.FocusImageIndex;
							}
						}

						if (group.ImageIndex >= 0 && group.ImageIndex < this.smallImageList.Images.Count)
						{
							return group.ImageIndex;
						}

						if (this.defaultGroupImageIndex >= 0 && this.defaultGroupImageIndex < this.smallImageList.Images.Count)
						{
							return this.defaultGroupImageIndex;
						}
					}
				}
				catch
				{
					return -1;
				}
			}

			return -1;
		}

		/// <summary>
		/// Same order as GetImageIndex(group), returning the image. A set Image is returned outright; Icon is
		/// not consulted.
		/// </summary>
		private System.Drawing.Image GetImage(Janus.Windows.ButtonBar.ButtonBarGroup group)
		{
			if ((object)group.Image != null)
			{
				return group.Image;
			}

			try
			{
				if ((object)this.smallImageList != null)
				{
					if (!group.Enabled || !this.Enabled)
					{
						if (group.DisabledImageIndex >= 0 && group.DisabledImageIndex < this.smallImageList.Images.Count)
						{
							return this.smallImageList.Images[group.DisabledImageIndex];
						}
					}
					else if (group.state == Janus.Windows.ButtonBar.ItemState.Focus || group.state == Janus.Windows.ButtonBar.ItemState.SelectedFocus)
					{
						if (group.FocusImageIndex >= 0 && group.FocusImageIndex < this.smallImageList.Images.Count)
						{
							return this.smallImageList.Images[group.FocusImageIndex];
						}
					}

					if (group.ImageIndex >= 0 && group.ImageIndex < this.smallImageList.Images.Count)
					{
						return this.smallImageList.Images[group.ImageIndex];
					}

					if (this.defaultGroupImageIndex >= 0 && this.defaultGroupImageIndex < this.smallImageList.Images.Count)
					{
						return this.smallImageList.Images[this.defaultGroupImageIndex];
					}
				}
			}
			catch
			{
				return null;
			}

			return null;
		}

		/// <summary>
		/// Item lookup: disabled means the item, the control or selectedGroup is disabled. LargeIcons reads largeImageList
		/// and the LargeImage indexes, falling back to DefaultItemLargeImageIndex; otherwise smallImageList and
		/// the SmallImage indexes with DefaultItemSmallImageIndex. The small disabled index applies
		/// only in SmallIcons view. A null selectedGroup ends in the catch and gives -1.
		/// </summary>
		private int GetImageIndex(Janus.Windows.ButtonBar.ButtonBarItem item)
		{
			if ((object)item.Image == null || (object)item.Icon == null)
			{
				try
				{
					if (!item.Enabled || !this.Enabled || !this.selectedGroup.Enabled)
					{
						if (this.selectedGroup.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons && (object)this.largeImageList != null && item.LargeImageDisabledIndex >= 0 && item.LargeImageDisabledIndex < this.largeImageList.Images.Count)
						{
							return item.LargeImageDisabledIndex;
						}
						else if (this.selectedGroup.View == Janus.Windows.ButtonBar.ButtonBarView.SmallIcons && (object)this.smallImageList != null && item.SmallImageDisabledIndex >= 0 && item.SmallImageDisabledIndex < this.smallImageList.Images.Count)
						{
							return item.SmallImageDisabledIndex;
						}
					}
					else if (item.state == Janus.Windows.ButtonBar.ItemState.Focus || item.state == Janus.Windows.ButtonBar.ItemState.SelectedFocus)
					{
						if (this.selectedGroup.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons)
						{
							if ((object)this.largeImageList != null && item.LargeImageFocusIndex >= 0 && item.LargeImageFocusIndex < this.largeImageList.Images.Count)
							{
								return item.LargeImageFocusIndex;
							}
						}
						else if ((object)this.smallImageList != null && item.SmallImageFocusIndex >= 0 && item.SmallImageFocusIndex < this.smallImageList.Images.Count)
						{
							return item.SmallImageFocusIndex;
						}
					}

					if (this.selectedGroup.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons)
					{
						if ((object)this.largeImageList != null)
						{
							if (item.LargeImageIndex >= 0 && item.LargeImageIndex < this.largeImageList.Images.Count)
							{
								return item.LargeImageIndex;
							}

							if (this.ia >= 0 && this.ia < this.largeImageList.Images.Count)
							{
								return this.ia;
							}
						}
					}
					else if ((object)this.smallImageList != null)
					{
						if (item.SmallImageIndex >= 0 && item.SmallImageIndex < this.smallImageList.Images.Count)
						{
							return item.SmallImageIndex;
						}

						if (this.defaultItemSmallImageIndex >= 0 && this.defaultItemSmallImageIndex < this.smallImageList.Images.Count)
						{
							return this.defaultItemSmallImageIndex;
						}
					}
				}
				catch
				{
					return -1;
				}
			}

			return -1;
		}

		/// <summary>
		/// Image counterpart of GetImageIndex(item) with the same order; a set Image is returned first.
		/// </summary>
		private System.Drawing.Image GetImage(Janus.Windows.ButtonBar.ButtonBarItem item)
		{
			if ((object)item.Image != null)
			{
				return item.Image;
			}

			try
			{
				if (!item.Enabled || !this.Enabled || !this.selectedGroup.Enabled)
				{
					if (this.selectedGroup.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons && (object)this.largeImageList != null && item.LargeImageDisabledIndex >= 0 && item.LargeImageDisabledIndex < this.largeImageList.Images.Count)
					{
						return this.largeImageList.Images[item.LargeImageDisabledIndex];
					}
					else if (this.selectedGroup.View == Janus.Windows.ButtonBar.ButtonBarView.SmallIcons && (object)this.smallImageList != null && item.SmallImageDisabledIndex >= 0 && item.SmallImageDisabledIndex < this.smallImageList.Images.Count)
					{
						return this.smallImageList.Images[item.SmallImageDisabledIndex];
					}
				}
				else if (item.state == Janus.Windows.ButtonBar.ItemState.Focus || item.state == Janus.Windows.ButtonBar.ItemState.SelectedFocus)
				{
					if (this.selectedGroup.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons)
					{
						if ((object)this.largeImageList != null && item.LargeImageFocusIndex >= 0 && item.LargeImageFocusIndex < this.largeImageList.Images.Count)
						{
							return this.largeImageList.Images[item.LargeImageFocusIndex];
						}
					}
					else if ((object)this.smallImageList != null && item.SmallImageFocusIndex >= 0 && item.SmallImageFocusIndex < this.smallImageList.Images.Count)
					{
						return this.smallImageList.Images[item.SmallImageFocusIndex];
					}
				}

				if (this.selectedGroup.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons)
				{
					if ((object)this.largeImageList != null)
					{
						if (item.LargeImageIndex >= 0 && item.LargeImageIndex < this.largeImageList.Images.Count)
						{
							return this.largeImageList.Images[item.LargeImageIndex];
						}

						if (this.ia >= 0 && this.ia < this.largeImageList.Images.Count)
						{
							return this.largeImageList.Images[this.ia];
						}
					}
				}
				else if ((object)this.smallImageList != null)
				{
					if (item.SmallImageIndex >= 0 && item.SmallImageIndex < this.smallImageList.Images.Count)
					{
						return this.smallImageList.Images[item.SmallImageIndex];
					}

					if (this.defaultItemSmallImageIndex >= 0 && this.defaultItemSmallImageIndex < this.smallImageList.Images.Count)
					{
						return this.smallImageList.Images[this.defaultItemSmallImageIndex];
					}
				}
			}
			catch
			{
				return null;
			}

			return null;
		}

		/// <summary>
		/// Specifies the color of the line indicating the drop target.
		/// </summary>
		[System.ComponentModel.Description("Specifies the color of the line indicating the drop target.")]
		public System.Drawing.Color DropLineColor
		{
			get
			{
				return this.dropLineColor;
			}

			set
			{
				if (!object.Equals(this.dropLineColor, value))
				{
					this.dropLineColor = value;
				}
			}
		}

		/// <summary>
		/// Resets the DropLineColor property to its default value.
		/// </summary>
		public void ResetDropLineColor()
		{
			this.DropLineColor = System.Drawing.Color.Red;
		}

		/// <summary>
		/// Determines whether the DropLineColor property should be persisted.
		/// </summary>
		/// <returns>True if the property is not set to its default value, otherwise False.</returns>
		public bool ShouldSerializeDropLineColor()
		{
			// Red is the default, matching ResetDropLineColor; the designer persists the color
			// only when it differs.
			return this.dropLineColor.Equals(System.Drawing.Color.Red) == false;
		}

		/// <summary>
		/// Draws or erases the drop line for an item drop; index -1 erases. dropLinePosition holds the line's
		/// current position, -1 for none; ie and ig hold its ends in SmallIcons view.
		/// </summary>
		private void a(System.Drawing.Graphics graphics, int index)
		{
			int position = 0;
			int previousLeft = this.ie;
			bool horizontal = false;
			if (this.jw == Janus.Windows.ButtonBar.ButtonBarOrientation.Horizontal && this.selectedGroup.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons)
			{
				horizontal = true;
			}

			// Dropping before topItem puts the line 8 pixels inside itemsArea rather than on the item's edge.
			// topItem must be set here.
			if (index == this.topItem.od && !this.il)
			{
				if (!horizontal)
				{
					position = this.itemsArea.Top + 8;
				}
				else
				{
					position = this.itemsArea.Left + 8;
				}
			}
			else if (index != -1)
			{
				if (!horizontal)
				{
					if (!this.il)
					{
						// Before the item the line is at its top. In SmallIcons it is inset 3
						// pixels at each end.
						System.Drawing.Rectangle bounds = this.selectedGroup.Items[index].Bounds;
						position = bounds.Top;
						if (this.selectedGroup.View == Janus.Windows.ButtonBar.ButtonBarView.SmallIcons)
						{
							this.ie = bounds.Left + 3;
							this.ig = bounds.Right - 3;
							if (this.jw == Janus.Windows.ButtonBar.ButtonBarOrientation.Horizontal)
							{
								position = bounds.Bottom - 3;
							}
						}
					}
					else if (this.selectedGroup.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons)
					{
						position = this.selectedGroup.Items[index].ItemTextBounds.Bottom;
					}
					else
					{
						System.Drawing.Rectangle bounds = this.selectedGroup.Items[index].Bounds;
						position = bounds.Bottom;
						this.ie = bounds.Left + 3;
						this.ig = bounds.Right - 3;
					}
				}
				else if (!this.il)
				{
					if (this.selectedGroup.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons)
					{
						position = this.selectedGroup.Items[index].ItemTextBounds.Left - 3;
					}
					else
					{
						position = this.selectedGroup.Items[index].Bounds.Left - 3;
					}
				}
				else if (this.selectedGroup.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons)
				{
					position = this.selectedGroup.Items[index].ItemTextBounds.Right;
				}
				else
				{
					position = this.selectedGroup.Items[index].Bounds.Right;
				}
			}
			else if (this.dropLinePosition != -1)
			{
				if (!horizontal)
				{
					// Erases a 20-pixel band starting 8 pixels before the line. dropLinePosition is clamped
					// first so the band never starts outside itemsArea. Example: dropLinePosition = itemsArea.Top + 3 becomes
					// itemsArea.Top + 8, invalidating itemsArea.Top to itemsArea.Top + 20.
					if (this.dropLinePosition - 8 < this.itemsArea.Top)
					{
						this.dropLinePosition = this.itemsArea.Top + 8;
					}

					this.Invalidate(new System.Drawing.Rectangle(this.itemsArea.Left, this.dropLinePosition - 8, this.itemsArea.Width, 20));
				}
				else
				{
					if (this.dropLinePosition - 8 < this.itemsArea.Left)
					{
						this.dropLinePosition = this.itemsArea.Left + 8;
					}

					this.Invalidate(new System.Drawing.Rectangle(this.dropLinePosition - 8, this.itemsArea.Top, 20, this.itemsArea.Height));
				}

				this.dropLinePosition = -1;
				return;
			}

			// Moving a line that is already shown takes two calls: this pass only erases the old
			// line and sets dropLinePosition to -1, and a later call, finding dropLinePosition different from the new
			// position, draws it.
			if (this.dropLinePosition != position || this.ie != previousLeft)
			{
				if (this.dropLinePosition != -1)
				{
					if (!horizontal)
					{
						if (this.dropLinePosition - 8 < this.itemsArea.Top)
						{
							this.dropLinePosition = this.itemsArea.Top + 8;
						}

						this.Invalidate(new System.Drawing.Rectangle(this.itemsArea.Left, this.dropLinePosition - 8, this.itemsArea.Width, 20));
					}
					else
					{
						if (this.dropLinePosition - 8 < this.itemsArea.Left)
						{
							this.dropLinePosition = this.itemsArea.Left + 8;
						}

						this.Invalidate(new System.Drawing.Rectangle(this.dropLinePosition - 8, this.itemsArea.Top, 20, this.itemsArea.Height));
					}

					this.dropLinePosition = -1;
					return;
				}

				// A position of 0 means nothing to draw.
				if (position != 0)
				{
					this.dropLinePosition = position;
					this.PaintDropPoint(graphics, this.dropLinePosition, false);
				}
			}
		}

		/// <summary>
		/// Moves the group hover highlight: clears the one at index ii, then highlights group, or
		/// none. A temporary Graphics is created and disposed here when none is passed.
		/// </summary>
		private void a(System.Drawing.Graphics graphics, Janus.Windows.ButtonBar.ButtonBarGroup group)
		{
			bool ownsGraphics = false;
			if ((object)graphics == null)
			{
				graphics = this.CreateGraphics();
				ownsGraphics = true;
			}

			if (this.ii != -1)
			{
				System.Drawing.Rectangle bounds = this.buttonBarGroups[this.ii].Bounds;
				if (!this.IsThemedArea(Janus.Windows.ButtonBar.ThemedArea.Groups))
				{
					this.a(graphics, bounds);
				}
				else
				{
					// Themed groups are cleared by repainting rather than inverting.
					this.Invalidate(bounds);
					this.Update();
				}
			}

			if (group == null)
			{
				this.ii = -1;
			}
			else
			{
				this.ii = group.index;
				this.a(graphics, group.Bounds);
			}

			if (ownsGraphics)
			{
				graphics.Dispose();
				graphics = null;
			}
		}

		private void a(System.Drawing.Graphics graphics, Janus.Windows.ButtonBar.ButtonBarItem item)
		{
			System.Drawing.Rectangle bounds;
			if (this.ih != -1)
			{
				bounds = this.selectedGroup.Items[this.ih].Bounds;
				if (!this.IsThemedArea(Janus.Windows.ButtonBar.ThemedArea.Items))
				{
					// The highlight is clipped at itemsArea's right edge.
					if (bounds.Right > this.itemsArea.Right)
					{
						bounds.Width = this.itemsArea.Right - bounds.Left;
					}

					this.a(graphics, bounds);
				}
				else
				{
					this.ih = -1;
					this.Invalidate(bounds);
					this.Update();
				}
			}

			if (item == null)
			{
				this.ih = -1;
				return;
			}

			this.ih = item.od;
			bounds = item.Bounds;
			if (bounds.Right > this.itemsArea.Right)
			{
				bounds.Width = this.itemsArea.Right - bounds.Left;
			}

			this.a(graphics, bounds);
		}

		/// <summary>
		/// Shared highlight brush: the Highlight color at alpha 100 of 255, about 39% opaque.
		/// Created on demand and disposed by ClearIndicators().
		/// </summary>
		internal System.Drawing.Brush GetHighlightBrush()
		{
			if (this.highlightBrush == null)
			{
				this.highlightBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(100, System.Drawing.SystemColors.Highlight));
			}

			return this.highlightBrush;
		}

		/// <summary>
		/// Resets all drag state and repaints the whole control to clear leftover feedback. jo
		/// returns to Normal unless keepSelection is set.
		/// </summary>
		private void ClearIndicators()
		{
			if (this.highlightBrush != null)
			{
				this.highlightBrush.Dispose();
				this.highlightBrush = null;
			}

			this.il = false;
			this.ii = -1;
			this.dropLinePosition = -1;
			this.dragging = true;
			this.jn = null;
			this.ji = null;
			if (this.jo != null && !this.keepSelection)
			{
				this.jo.state = Janus.Windows.ButtonBar.ItemState.Normal;
			}

			this.Invalidate();
		}

		private void a(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds)
		{
			bool ownsGraphics = false;
			if ((object)graphics == null)
			{
				graphics = this.CreateGraphics();
				ownsGraphics = true;
			}

			if (!this.IsThemedArea(Janus.Windows.ButtonBar.ThemedArea.Items))
			{
				// FillReversibleRectangle takes screen coordinates and inverts what is there, so
				// filling the same rectangle again removes the highlight. The unthemed path clears
				// the previous group or item this way.
				bounds.Location = this.PointToScreen(bounds.Location);
				System.Windows.Forms.ControlPaint.FillReversibleRectangle(bounds, System.Drawing.Color.Empty);
			}
			else
			{
				graphics.FillRectangle(this.GetHighlightBrush(), bounds);
			}

			if (ownsGraphics)
			{
				graphics.Dispose();
				graphics = null;
			}
		}

		/// <summary>
		/// Raises the <see cref="System.Windows.Forms.Control.DragLeave"/> event.
		/// </summary>
		protected override void OnDragLeave(System.EventArgs e)
		{
			base.OnDragLeave(e);
			if (this.dragMode == Janus.Windows.ButtonBar.DragMode.AutomaticNoMove || this.io)
			{
				return;
			}

			// Erases the drop line with a 15-pixel band, narrower than the 20 used in a(graphics,
			// index). The band is vertical in horizontal orientation with LargeIcons, or when
			// i(selectedGroup) returns null.
			if (this.dropLinePosition != -1)
			{
				Janus.Windows.ButtonBar.ButtonBarItem lastItem = this.GetLastVisibleItem(this.selectedGroup);
				if (this.jw == Janus.Windows.ButtonBar.ButtonBarOrientation.Horizontal && (this.selectedGroup.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons || lastItem == null))
				{
					if (this.dropLinePosition - 8 < this.itemsArea.Left)
					{
						this.dropLinePosition = this.itemsArea.Left + 8;
					}

					this.Invalidate(new System.Drawing.Rectangle(this.dropLinePosition - 8, this.itemsArea.Top, 15, this.itemsArea.Height));
				}
				else
				{
					if (this.dropLinePosition - 8 < this.itemsArea.Top)
					{
						this.dropLinePosition = this.itemsArea.Top + 8;
					}

					this.Invalidate(new System.Drawing.Rectangle(this.itemsArea.Left, this.dropLinePosition - 8, this.itemsArea.Width, 15));
				}

				this.dropLinePosition = -1;
			}

			if (this.ih != -1)
			{
				this.a(null, (Janus.Windows.ButtonBar.ButtonBarItem)null);
			}

			if (this.ii != -1)
			{
				this.a(null, (Janus.Windows.ButtonBar.ButtonBarGroup)null);
			}

			// Only a running dragTimer is stopped and disposed, and its flags and dragOverGroup are cleared.
			if (this.dragTimer.Enabled)
			{
				this.dragTimer.Stop();
				this.dragTimer.Dispose();
				this.autoScrolling = false;
				this.openGroupPending = false;
				this.autoScrollDown = false;
				this.autoScrollUp = false;
				this.dragOverGroup = null;
			}
		}

		/// <summary>
		/// Returns 2 within 10 pixels of itemsArea's bottom (or right) edge when scrollForwardButton.c() holds, 1 within 10
		/// pixels of the top (or left) edge when scrollBackButton.c() holds, else -1. The end edge is tested
		/// first, so in an area 20 pixels tall or less both can match and 2 wins. Example:
		/// itemsArea.Bottom = 300 gives 2 for any y from 290.
		/// </summary>
		private int GetAutoScrollMode(int x, int y)
		{
			if (this.jw == Janus.Windows.ButtonBar.ButtonBarOrientation.Vertical)
			{
				if (y + 10 >= this.itemsArea.Bottom && this.scrollForwardButton.c())
				{
					return 2;
				}

				if (y - 10 <= this.itemsArea.Top && this.scrollBackButton.c())
				{
					return 1;
				}
			}
			else
			{
				if (x + 10 >= this.itemsArea.Right && this.scrollForwardButton.c())
				{
					return 2;
				}

				if (x - 10 <= this.itemsArea.Left && this.scrollBackButton.c())
				{
					return 1;
				}
			}

			return -1;
		}

		/// <summary>
		/// Raises the <see cref="System.Windows.Forms.Control.DragOver"/> event.
		/// </summary>
		protected override void OnDragOver(System.Windows.Forms.DragEventArgs e)
		{
			// Set before the base call so DragOver handlers see Move as the effect and can still
			// change it.
			e.Effect = System.Windows.Forms.DragDropEffects.Move;
			base.OnDragOver(e);
		}
	}
}
