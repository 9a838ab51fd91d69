namespace Janus.Windows.ButtonBar
{
	/// <summary>
	/// Represents a set of commands that can be grouped in this control to allow users to navigate the UI.
	/// </summary>
	public partial class ButtonBar : System.Windows.Forms.Control, IButtonBarOwner, System.ComponentModel.ISupportInitialize, Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport, Janus.Windows.Common.IJanusControl
	{
		/// <summary>
		/// Sets which edges gw (top or left scroll button) and gz (bottom or right) draw. Partial
		/// edge sets apply only with ScrollLocation.GroupsLevel and Flat or PopUp groups or an
		/// Office2003 scroll style; every other case draws all four.
		/// </summary>
		private void r()
		{
			Janus.Windows.ButtonBar.VisualStyle scrollStyle = this.GetVisualStyle(Janus.Windows.ButtonBar.ThemedArea.ScrollButton);
			if (this.jw == Janus.Windows.ButtonBar.ButtonBarOrientation.Vertical)
			{
				if (this.hr == Janus.Windows.ButtonBar.ScrollLocation.GroupsLevel)
				{
					if (this.js == Janus.Windows.ButtonBar.GroupAppearance.Flat || this.js == Janus.Windows.ButtonBar.GroupAppearance.PopUp || scrollStyle == Janus.Windows.ButtonBar.VisualStyle.Office2003)
					{
						Janus.Windows.ButtonBar.BorderFlags borders = Janus.Windows.ButtonBar.BorderFlags.Bottom;
						if (this.BorderStyleInternal == Janus.Windows.ButtonBar.BorderStyle.None)
						{
							// A top edge is added only with no control border and gw flush with
							// hu's top.
							if (this.gw.Bounds.Top == this.hu.Top)
							{
								borders |= Janus.Windows.ButtonBar.BorderFlags.Top;
							}
						}

						if (this.BorderStyleInternal != Janus.Windows.ButtonBar.BorderStyle.Flat)
						{
							borders |= Janus.Windows.ButtonBar.BorderFlags.Right;
						}

						if (!this.hw || this.je.Count == 0)
						{
							borders |= Janus.Windows.ButtonBar.BorderFlags.Left;
						}

						this.gw.rq = borders;
						borders = Janus.Windows.ButtonBar.BorderFlags.Top;
						if (this.BorderStyleInternal != Janus.Windows.ButtonBar.BorderStyle.Flat)
						{
							borders |= Janus.Windows.ButtonBar.BorderFlags.Right;
						}

						// gz omits its bottom edge only when it is flush with hu's bottom and the
						// border style is Flat.
						if (this.gz.Bounds.Bottom != this.hu.Bottom)
						{
							borders |= Janus.Windows.ButtonBar.BorderFlags.Bottom;
						}
						else if (this.BorderStyleInternal != Janus.Windows.ButtonBar.BorderStyle.Flat)
						{
							borders |= Janus.Windows.ButtonBar.BorderFlags.Bottom;
						}

						if (!this.hw || this.je.Count == 0)
						{
							borders |= Janus.Windows.ButtonBar.BorderFlags.Left;
						}
						else
						{
							Janus.Windows.ButtonBar.ButtonBarGroup lastGroup = this.GetGroupToCollapse();
							// With visible groups, gz gets a left edge only when jr is the group
							// p() returns.
							if ((object)this.jr == (object)lastGroup)
							{
								borders |= Janus.Windows.ButtonBar.BorderFlags.Left;
							}
						}

						this.gz.rq = borders;
						return;
					}
				}

				this.gz.rq = Janus.Windows.ButtonBar.BorderFlags.All;
				this.gw.rq = Janus.Windows.ButtonBar.BorderFlags.All;
				return;
			}

			if (this.hr == Janus.Windows.ButtonBar.ScrollLocation.GroupsLevel)
			{
				if (this.js == Janus.Windows.ButtonBar.GroupAppearance.Flat || this.js == Janus.Windows.ButtonBar.GroupAppearance.PopUp || scrollStyle == Janus.Windows.ButtonBar.VisualStyle.Office2003)
				{
					Janus.Windows.ButtonBar.BorderFlags borders = Janus.Windows.ButtonBar.BorderFlags.Right;
					if (this.BorderStyleInternal == Janus.Windows.ButtonBar.BorderStyle.None)
					{
						if (this.gw.Bounds.Left == this.hu.Left)
						{
							borders |= Janus.Windows.ButtonBar.BorderFlags.Left;
						}
					}

					if (this.BorderStyleInternal != Janus.Windows.ButtonBar.BorderStyle.Flat)
					{
						borders |= Janus.Windows.ButtonBar.BorderFlags.Top;
					}

					borders |= Janus.Windows.ButtonBar.BorderFlags.Bottom;
					this.gw.rq = borders;
					borders = Janus.Windows.ButtonBar.BorderFlags.Left;
					if (this.BorderStyleInternal != Janus.Windows.ButtonBar.BorderStyle.Flat)
					{
						borders |= Janus.Windows.ButtonBar.BorderFlags.Top;
					}

					// gz omits its right edge only when flush with hu's right edge and the border
					// style is Flat.
					if (this.gz.Bounds.Right != this.hu.Right)
					{
						borders |= Janus.Windows.ButtonBar.BorderFlags.Right;
					}
					else if (this.BorderStyleInternal != Janus.Windows.ButtonBar.BorderStyle.Flat)
					{
						borders |= Janus.Windows.ButtonBar.BorderFlags.Right;
					}

					borders |= Janus.Windows.ButtonBar.BorderFlags.Bottom;
					this.gz.rq = borders;
					return;
				}
			}

			this.gz.rq = Janus.Windows.ButtonBar.BorderFlags.All;
			this.gw.rq = Janus.Windows.ButtonBar.BorderFlags.All;
		}

		private void d(System.Drawing.Graphics graphics, Janus.Windows.ButtonBar.ButtonBarFormatStyle formatStyle)
		{
			try
			{
				this.kr = false;
				int top = this.hu.Top;
				this.hx = false;
				if (this.Orientation == Janus.Windows.ButtonBar.ButtonBarOrientation.Horizontal)
				{
					this.Post(graphics, formatStyle);
					return;
				}

				Janus.Windows.ButtonBar.ButtonBarFormatStyle barStyle = formatStyle.Combine(this.kz);
				int arrowHeight = System.Windows.Forms.SystemInformation.VerticalScrollBarArrowHeight;
				int scrollBarWidth = System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
				if (this.hw && this.jr != null)
				{
					foreach (Janus.Windows.ButtonBar.ButtonBarGroup group in this.je)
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

							System.Drawing.Rectangle groupBounds = new System.Drawing.Rectangle(this.hu.Left, top, this.hu.Width, groupHeight);
							group.Bounds = groupBounds;
							if (group.Container)
							{
								this.hx = true;
								// A container group gets its control on first layout and is bound
								// to this bar and group once. All containers are hidden here; only
								// jr's is shown again, sized to hv.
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
							// not stacked here: hv starts below the selected header and
							// b(graphics, barStyle) handles the rest.
							if (group.Selected && group.Index != this.je.Count - 1)
							{
								this.hv.X = this.hu.Left;
								this.hv.Width = this.hu.Width;
								this.hv.Y = group.Bounds.Bottom;
								this.PostVertical(graphics, barStyle);
								top += groupHeight;
								break;
							}

							top += groupHeight;
						}
						else
						{
							// A hidden group gets empty bounds, so b(x, y) never returns it.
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
					// Without visible headers (hw false) or a selected group, the whole of hu is
					// content and every group gets empty bounds.
					this.hv = this.hu;
					foreach (Janus.Windows.ButtonBar.ButtonBarGroup group in this.je)
					{
						group.Bounds = System.Drawing.Rectangle.Empty;
					}

					this.gz.FormatStyle = barStyle;
					this.gw.FormatStyle = barStyle;
					if (this.hr == Janus.Windows.ButtonBar.ScrollLocation.GroupsLevel)
					{
						this.gw.Location = new System.Drawing.Point(this.hv.Right - scrollBarWidth, this.hv.Top);
						this.gw.Size = new System.Drawing.Size(scrollBarWidth, arrowHeight);
						this.gz.Location = new System.Drawing.Point(this.hv.Right - scrollBarWidth, this.hv.Bottom - arrowHeight);
						this.gz.Size = new System.Drawing.Size(scrollBarWidth, arrowHeight);
					}
					else
					{
						this.gw.Location = new System.Drawing.Point(this.hv.Right - (scrollBarWidth + 5), this.hv.Top + 6);
						this.gw.Size = new System.Drawing.Size(scrollBarWidth, arrowHeight);
						this.gz.Location = new System.Drawing.Point(this.hv.Right - (scrollBarWidth + 5), this.hv.Bottom - (arrowHeight + 5));
						this.gz.Size = new System.Drawing.Size(scrollBarWidth, arrowHeight);
					}

					this.r();
					if (this.jr != null && this.jr.no && (object)this.jr.ContainerControl != null)
					{
						this.jr.ContainerControl.Bounds = this.hv;
						this.jr.ContainerControl.Visible = true;
					}

					return;
				}

				if (this.hr == Janus.Windows.ButtonBar.ScrollLocation.GroupsLevel)
				{
					// In Boundaries mode the scroll buttons are squares as tall as a group header,
					// cut from the header's right end. Example: a 200x24 header becomes 176 wide
					// and gw fills the 24x24 square at its right.
					System.Drawing.Rectangle bounds = this.jr.Bounds;
					int buttonSize = bounds.Height;
					bounds.Width -= buttonSize;
					this.jr.Bounds = bounds;
					this.gw.Location = new System.Drawing.Point(this.jr.Bounds.Right, this.jr.Bounds.Top);
					this.gw.Size = new System.Drawing.Size(buttonSize, buttonSize);
					this.gw.FormatStyle = barStyle.Combine(this.jr.FormatStyle);
					Janus.Windows.ButtonBar.ButtonBarGroup lastGroup = this.GetGroupToCollapse();
					if ((object)this.jr == (object)lastGroup)
					{
						this.kr = true;
						this.hv.X = this.hu.Left;
						this.hv.Width = this.hu.Width;
						this.hv.Y = this.jr.Bounds.Bottom;
						// hv runs from below jr's header to hu's bottom minus one button height,
						// leaving a strip for gz underneath. kr is set only in this layout.
						this.hv.Height = this.hu.Bottom - this.hv.Top - buttonSize;
						this.gz.Location = new System.Drawing.Point(this.gw.Left, this.hv.Bottom);
						this.gz.Size = new System.Drawing.Size(buttonSize, buttonSize);
						this.gz.FormatStyle = this.gw.FormatStyle;
					}
					else
					{
						// Otherwise gz sits at the right end of the header of the group p()
						// returns, narrowed the same way and aligned with hv's bottom.
						bounds = lastGroup.Bounds;
						buttonSize = bounds.Height;
						bounds.Width -= buttonSize;
						lastGroup.Bounds = bounds;
						this.gz.Location = new System.Drawing.Point(lastGroup.Bounds.Right, this.hv.Bottom);
						this.gz.Size = new System.Drawing.Size(buttonSize, buttonSize);
						this.gz.FormatStyle = barStyle.Combine(lastGroup.FormatStyle);
					}
				}
				else
				{
					Janus.Windows.ButtonBar.ButtonBarGroup lastGroup = this.GetGroupToCollapse();
					if ((object)this.jr == (object)lastGroup)
					{
						this.hv.X = this.hu.Left;
						this.hv.Width = this.hu.Width;
						this.hv.Y = top;
						this.hv.Height = this.hu.Bottom - this.hv.Top;
					}

					// Buttons are inset 5 pixels from the right, 6 from the top and 5 from the
					// bottom. Example: with hv.Right = 200 and a 17-pixel scroll bar width, gw's
					// left edge is 178.
					this.gw.Location = new System.Drawing.Point(this.hv.Right - (scrollBarWidth + 5), this.hv.Top + 6);
					this.gw.Size = new System.Drawing.Size(scrollBarWidth, arrowHeight);
					this.gz.Location = new System.Drawing.Point(this.hv.Right - (scrollBarWidth + 5), this.hv.Bottom - (arrowHeight + 5));
					this.gz.Size = new System.Drawing.Size(scrollBarWidth, arrowHeight);
					this.gz.FormatStyle = barStyle;
					this.gw.FormatStyle = barStyle;
				}

				if (this.jr != null && this.jr.no && (object)this.jr.ContainerControl != null)
				{
					this.jr.ContainerControl.Bounds = this.hv;
					this.jr.ContainerControl.Visible = true;
				}

				this.r();
				// d() is called on barStyle only when a(kz) produced a different object; the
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
		/// Hit-tests jr's items, only inside hv. Returns the first match in Items order, or null.
		/// </summary>
		private Janus.Windows.ButtonBar.ButtonBarItem a(int x, int y)
		{
			if (this.jr == null)
			{
				return null;
			}

			if (this.hv.Contains(x, y))
			{
				foreach (Janus.Windows.ButtonBar.ButtonBarItem item in this.jr.Items)
				{
					if (item.Bounds.Contains(x, y))
					{
						return item;
					}

					if (this.jr.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons)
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

		private Janus.Windows.ButtonBar.ButtonBarGroup b(int x, int y)
		{
			foreach (Janus.Windows.ButtonBar.ButtonBarGroup group in this.je)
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
			if (this.io || this.jr.Container && this.ji != null)
			{
				return;
			}

			if (this.jp == Janus.Windows.ButtonBar.DragMode.AutomaticNoMove)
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

			if (this.jw == Janus.Windows.ButtonBar.ButtonBarOrientation.Horizontal && this.jr.View == Janus.Windows.ButtonBar.ButtonBarView.SmallIcons && this.jj != null)
			{
				adjustIndex = false;
				if (this.ji.od < this.jj.od)
				{
					this.jj = this.GetNextVisibleItem(this.jj.od);
				}
			}

			if (this.ji != null)
			{
				this.a(null, (Janus.Windows.ButtonBar.ButtonBarItem)null);
				Janus.Windows.ButtonBar.ButtonBarItem lastItem = this.GetLastVisibleItem(this.jr);
				// Item drops outside hv change nothing.
				if (this.hv.Contains(point))
				{
					Janus.Windows.ButtonBar.ButtonBarItem target = this.a(point.X, point.Y);
					if ((object)target == (object)this.ji)
					{
						return;
					}

					if (target != null)
					{
						int sourceIndex = this.ji.od;
						int topIndex = this.jj.od;
						int targetIndex = target.od;
						Janus.Windows.ButtonBar.ButtonBarGroup sourceGroup = this.ji.oa.a();
						if (targetIndex > sourceIndex)
						{
							if (adjustIndex && (object)target.oa.a() == (object)sourceGroup)
							{
								// Moving an item down within one group: removing it first shifts
								// the target up by one. Example: source 1, target 4; after removal
								// the target sits at 3, and inserting at 3 puts the dragged item
								// just before it.
								targetIndex--;
							}
						}

						sourceGroup.Items.Remove(this.ji);
						if ((object)sourceGroup == (object)this.jr)
						{
							// il set means the drop line sits after the item, so dropping past the
							// last item inserts one slot further.
							if ((object)target == (object)lastItem && adjustIndex != false)
							{
								if (!this.il)
								{
									this.jr.Items.Insert(targetIndex, this.ji);
								}
								else
								{
									this.jr.Items.Insert(targetIndex + 1, this.ji);
								}
							}
							else
							{
								this.jr.Items.Insert(targetIndex, this.ji);
							}

							// Keeps jj on the same visible slot: if the target was jj, the dragged
							// item replaces it at the target's position; if the dragged item was
							// jj, the item now at its old index takes over at the dragged item's
							// position.
							if ((object)target == (object)this.jj)
							{
								this.jj = this.ji;
								if (this.jw == Janus.Windows.ButtonBar.ButtonBarOrientation.Vertical)
								{
									this.jj.h(target.Bounds.Top);
								}
								else
								{
									this.jj.g(target.Bounds.Left);
								}
							}
							else if ((object)this.ji == (object)this.jj)
							{
								this.jj = this.jr.Items[topIndex];
								if (this.jw == Janus.Windows.ButtonBar.ButtonBarOrientation.Vertical)
								{
									this.jj.h(this.ji.Bounds.Top);
								}
								else
								{
									this.jj.g(this.ji.Bounds.Left);
								}
							}
						}
						else
						{
							if (target.od == lastItem.od && this.il)
							{
								this.jr.Items.Insert(targetIndex + 1, this.ji);
								// il is cleared once used for a cross-group drop after the last
								// item.
								this.il = false;
							}
							else
							{
								this.jr.Items.Insert(targetIndex, this.ji);
							}

							if ((object)target == (object)this.jj)
							{
								this.jj = this.jr.Items[topIndex];
								if (this.jw == Janus.Windows.ButtonBar.ButtonBarOrientation.Vertical)
								{
									this.jj.h(target.Bounds.Top);
								}
								else
								{
									this.jj.g(target.Bounds.Left);
								}
							}
						}
					}
					else
					{
						// Dropped on empty space in hv: the item is appended to the end of jr and
						// jj is cleared.
						this.jj = null;
						Janus.Windows.ButtonBar.ButtonBarGroup sourceGroup = this.ji.oa.a();
						sourceGroup.Items.Remove(this.ji);
						this.jr.Items.Add(this.ji);
					}

					if (this.ii != -1)
					{
						this.a(null, (Janus.Windows.ButtonBar.ButtonBarGroup)null);
					}
				}
			}
			else if (this.jn != null)
			{
				Janus.Windows.ButtonBar.ButtonBarGroup targetGroup = this.b(point.X, point.Y);
				if (targetGroup != null)
				{
					bool wasSelected = false;
					int targetIndex = targetGroup.mu;
					if (this.jn.Selected)
					{
						wasSelected = true;
					}

					// nu is cleared around the remove/insert pair and restored after. Selected is
					// captured first and reapplied after insertion.
					this.je.nu = false;
					this.je.Remove(this.jn);
					// The group takes the target's former index whichever way it moves. Example:
					// dragging index 1 onto 3 leaves the old 3 at 2 after removal, so inserting at
					// 3 lands after it; dragging 3 onto 1 lands before it.
					this.je.Insert(targetIndex, this.jn);
					this.je.nu = true;
					if (wasSelected)
					{
						this.jn.Selected = true;
					}

					this.jj = null;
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
				return this.hy;
			}

			set
			{
				// -1, the default, means none; the lookups skip any index outside the image list.
				// Only a real change calls a(false).
				if (this.hy != value)
				{
					this.hy = value;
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
				return this.hz;
			}

			set
			{
				if (this.hz != value)
				{
					this.hz = value;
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
		/// then DefaultGroupImageIndex. Each is used only if it lies within hq's image count, else
		/// the next is tried. -1 when none fits, hq is null or the lookup throws.
		/// </summary>
		private int b(Janus.Windows.ButtonBar.ButtonBarGroup group)
		{
			if ((object)group.Image == null && (object)group.Icon == null)
			{
				try
				{
					if ((object)this.hq != null)
					{
						if (!group.Enabled || !this.Enabled)
						{
							if (group.DisabledImageIndex >= 0 && group.DisabledImageIndex < this.hq.Images.Count)
							{
								return group.DisabledImageIndex;
							}
						}
						else if (group.nb == Janus.Windows.ButtonBar.ItemState.Focus || group.nb == Janus.Windows.ButtonBar.ItemState.SelectedFocus)
						{
							if (group.FocusImageIndex >= 0 && group.FocusImageIndex < this.hq.Images.Count)
							{
								return group.FocusImageIndex;
							}
						}

						if (group.ImageIndex >= 0 && group.ImageIndex < this.hq.Images.Count)
						{
							return group.ImageIndex;
						}

						if (this.hy >= 0 && this.hy < this.hq.Images.Count)
						{
							return this.hy;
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
		/// Same order as b(group), returning the image. A set Image is returned outright; Icon is
		/// not consulted.
		/// </summary>
		private System.Drawing.Image c(Janus.Windows.ButtonBar.ButtonBarGroup group)
		{
			if ((object)group.Image != null)
			{
				return group.Image;
			}

			try
			{
				if ((object)this.hq != null)
				{
					if (!group.Enabled || !this.Enabled)
					{
						if (group.DisabledImageIndex >= 0 && group.DisabledImageIndex < this.hq.Images.Count)
						{
							return this.hq.Images[group.DisabledImageIndex];
						}
					}
					else if (group.nb == Janus.Windows.ButtonBar.ItemState.Focus || group.nb == Janus.Windows.ButtonBar.ItemState.SelectedFocus)
					{
						if (group.FocusImageIndex >= 0 && group.FocusImageIndex < this.hq.Images.Count)
						{
							return this.hq.Images[group.FocusImageIndex];
						}
					}

					if (group.ImageIndex >= 0 && group.ImageIndex < this.hq.Images.Count)
					{
						return this.hq.Images[group.ImageIndex];
					}

					if (this.hy >= 0 && this.hy < this.hq.Images.Count)
					{
						return this.hq.Images[this.hy];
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
		/// Item lookup: disabled means the item, the control or jr is disabled. LargeIcons reads hs
		/// and the LargeImage indexes, falling back to DefaultItemLargeImageIndex; otherwise hq and
		/// the SmallImage indexes with DefaultItemSmallImageIndex. The small disabled index applies
		/// only in SmallIcons view. A null jr ends in the catch and gives -1.
		/// </summary>
		private int b(Janus.Windows.ButtonBar.ButtonBarItem item)
		{
			if ((object)item.Image == null || (object)item.Icon == null)
			{
				try
				{
					if (!item.Enabled || !this.Enabled || !this.jr.Enabled)
					{
						if (this.jr.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons && (object)this.hs != null && item.LargeImageDisabledIndex >= 0 && item.LargeImageDisabledIndex < this.hs.Images.Count)
						{
							return item.LargeImageDisabledIndex;
						}
						else if (this.jr.View == Janus.Windows.ButtonBar.ButtonBarView.SmallIcons && (object)this.hq != null && item.SmallImageDisabledIndex >= 0 && item.SmallImageDisabledIndex < this.hq.Images.Count)
						{
							return item.SmallImageDisabledIndex;
						}
					}
					else if (item.ox == Janus.Windows.ButtonBar.ItemState.Focus || item.ox == Janus.Windows.ButtonBar.ItemState.SelectedFocus)
					{
						if (this.jr.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons)
						{
							if ((object)this.hs != null && item.LargeImageFocusIndex >= 0 && item.LargeImageFocusIndex < this.hs.Images.Count)
							{
								return item.LargeImageFocusIndex;
							}
						}
						else if ((object)this.hq != null && item.SmallImageFocusIndex >= 0 && item.SmallImageFocusIndex < this.hq.Images.Count)
						{
							return item.SmallImageFocusIndex;
						}
					}

					if (this.jr.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons)
					{
						if ((object)this.hs != null)
						{
							if (item.LargeImageIndex >= 0 && item.LargeImageIndex < this.hs.Images.Count)
							{
								return item.LargeImageIndex;
							}

							if (this.ia >= 0 && this.ia < this.hs.Images.Count)
							{
								return this.ia;
							}
						}
					}
					else if ((object)this.hq != null)
					{
						if (item.SmallImageIndex >= 0 && item.SmallImageIndex < this.hq.Images.Count)
						{
							return item.SmallImageIndex;
						}

						if (this.hz >= 0 && this.hz < this.hq.Images.Count)
						{
							return this.hz;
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
		/// Image counterpart of b(item) with the same order; a set Image is returned first.
		/// </summary>
		private System.Drawing.Image c(Janus.Windows.ButtonBar.ButtonBarItem item)
		{
			if ((object)item.Image != null)
			{
				return item.Image;
			}

			try
			{
				if (!item.Enabled || !this.Enabled || !this.jr.Enabled)
				{
					if (this.jr.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons && (object)this.hs != null && item.LargeImageDisabledIndex >= 0 && item.LargeImageDisabledIndex < this.hs.Images.Count)
					{
						return this.hs.Images[item.LargeImageDisabledIndex];
					}
					else if (this.jr.View == Janus.Windows.ButtonBar.ButtonBarView.SmallIcons && (object)this.hq != null && item.SmallImageDisabledIndex >= 0 && item.SmallImageDisabledIndex < this.hq.Images.Count)
					{
						return this.hq.Images[item.SmallImageDisabledIndex];
					}
				}
				else if (item.ox == Janus.Windows.ButtonBar.ItemState.Focus || item.ox == Janus.Windows.ButtonBar.ItemState.SelectedFocus)
				{
					if (this.jr.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons)
					{
						if ((object)this.hs != null && item.LargeImageFocusIndex >= 0 && item.LargeImageFocusIndex < this.hs.Images.Count)
						{
							return this.hs.Images[item.LargeImageFocusIndex];
						}
					}
					else if ((object)this.hq != null && item.SmallImageFocusIndex >= 0 && item.SmallImageFocusIndex < this.hq.Images.Count)
					{
						return this.hq.Images[item.SmallImageFocusIndex];
					}
				}

				if (this.jr.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons)
				{
					if ((object)this.hs != null)
					{
						if (item.LargeImageIndex >= 0 && item.LargeImageIndex < this.hs.Images.Count)
						{
							return this.hs.Images[item.LargeImageIndex];
						}

						if (this.ia >= 0 && this.ia < this.hs.Images.Count)
						{
							return this.hs.Images[this.ia];
						}
					}
				}
				else if ((object)this.hq != null)
				{
					if (item.SmallImageIndex >= 0 && item.SmallImageIndex < this.hq.Images.Count)
					{
						return this.hq.Images[item.SmallImageIndex];
					}

					if (this.hz >= 0 && this.hz < this.hq.Images.Count)
					{
						return this.hq.Images[this.hz];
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
				return this.ib;
			}

			set
			{
				if (!object.Equals(this.ib, value))
				{
					this.ib = value;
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
			return this.ib.Equals(System.Drawing.Color.Red) == false;
		}

		/// <summary>
		/// Draws or erases the drop line for an item drop; index -1 erases. ic holds the line's
		/// current position, -1 for none; ie and ig hold its ends in SmallIcons view.
		/// </summary>
		private void a(System.Drawing.Graphics graphics, int index)
		{
			int position = 0;
			int previousLeft = this.ie;
			bool horizontal = false;
			if (this.jw == Janus.Windows.ButtonBar.ButtonBarOrientation.Horizontal && this.jr.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons)
			{
				horizontal = true;
			}

			// Dropping before jj puts the line 8 pixels inside hv rather than on the item's edge.
			// jj must be set here.
			if (index == this.jj.od && !this.il)
			{
				if (!horizontal)
				{
					position = this.hv.Top + 8;
				}
				else
				{
					position = this.hv.Left + 8;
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
						System.Drawing.Rectangle bounds = this.jr.Items[index].Bounds;
						position = bounds.Top;
						if (this.jr.View == Janus.Windows.ButtonBar.ButtonBarView.SmallIcons)
						{
							this.ie = bounds.Left + 3;
							this.ig = bounds.Right - 3;
							if (this.jw == Janus.Windows.ButtonBar.ButtonBarOrientation.Horizontal)
							{
								position = bounds.Bottom - 3;
							}
						}
					}
					else if (this.jr.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons)
					{
						position = this.jr.Items[index].ItemTextBounds.Bottom;
					}
					else
					{
						System.Drawing.Rectangle bounds = this.jr.Items[index].Bounds;
						position = bounds.Bottom;
						this.ie = bounds.Left + 3;
						this.ig = bounds.Right - 3;
					}
				}
				else if (!this.il)
				{
					if (this.jr.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons)
					{
						position = this.jr.Items[index].ItemTextBounds.Left - 3;
					}
					else
					{
						position = this.jr.Items[index].Bounds.Left - 3;
					}
				}
				else if (this.jr.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons)
				{
					position = this.jr.Items[index].ItemTextBounds.Right;
				}
				else
				{
					position = this.jr.Items[index].Bounds.Right;
				}
			}
			else if (this.ic != -1)
			{
				if (!horizontal)
				{
					// Erases a 20-pixel band starting 8 pixels before the line. ic is clamped
					// first so the band never starts outside hv. Example: ic = hv.Top + 3 becomes
					// hv.Top + 8, invalidating hv.Top to hv.Top + 20.
					if (this.ic - 8 < this.hv.Top)
					{
						this.ic = this.hv.Top + 8;
					}

					this.Invalidate(new System.Drawing.Rectangle(this.hv.Left, this.ic - 8, this.hv.Width, 20));
				}
				else
				{
					if (this.ic - 8 < this.hv.Left)
					{
						this.ic = this.hv.Left + 8;
					}

					this.Invalidate(new System.Drawing.Rectangle(this.ic - 8, this.hv.Top, 20, this.hv.Height));
				}

				this.ic = -1;
				return;
			}

			// Moving a line that is already shown takes two calls: this pass only erases the old
			// line and sets ic to -1, and a later call, finding ic different from the new
			// position, draws it.
			if (this.ic != position || this.ie != previousLeft)
			{
				if (this.ic != -1)
				{
					if (!horizontal)
					{
						if (this.ic - 8 < this.hv.Top)
						{
							this.ic = this.hv.Top + 8;
						}

						this.Invalidate(new System.Drawing.Rectangle(this.hv.Left, this.ic - 8, this.hv.Width, 20));
					}
					else
					{
						if (this.ic - 8 < this.hv.Left)
						{
							this.ic = this.hv.Left + 8;
						}

						this.Invalidate(new System.Drawing.Rectangle(this.ic - 8, this.hv.Top, 20, this.hv.Height));
					}

					this.ic = -1;
					return;
				}

				// A position of 0 means nothing to draw.
				if (position != 0)
				{
					this.ic = position;
					this.PaintDropPoint(graphics, this.ic, false);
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
				System.Drawing.Rectangle bounds = this.je[this.ii].Bounds;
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
				this.ii = group.mu;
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
				bounds = this.jr.Items[this.ih].Bounds;
				if (!this.IsThemedArea(Janus.Windows.ButtonBar.ThemedArea.Items))
				{
					// The highlight is clipped at hv's right edge.
					if (bounds.Right > this.hv.Right)
					{
						bounds.Width = this.hv.Right - bounds.Left;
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
			if (bounds.Right > this.hv.Right)
			{
				bounds.Width = this.hv.Right - bounds.Left;
			}

			this.a(graphics, bounds);
		}

		/// <summary>
		/// Shared highlight brush: the Highlight color at alpha 100 of 255, about 39% opaque.
		/// Created on demand and disposed by t().
		/// </summary>
		internal System.Drawing.Brush s()
		{
			if (this.ij == null)
			{
				this.ij = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(100, System.Drawing.SystemColors.Highlight));
			}

			return this.ij;
		}

		/// <summary>
		/// Resets all drag state and repaints the whole control to clear leftover feedback. jo
		/// returns to Normal unless ho is set.
		/// </summary>
		private void t()
		{
			if (this.ij != null)
			{
				this.ij.Dispose();
				this.ij = null;
			}

			this.il = false;
			this.ii = -1;
			this.ic = -1;
			this.ik = true;
			this.jn = null;
			this.ji = null;
			if (this.jo != null && !this.ho)
			{
				this.jo.ox = Janus.Windows.ButtonBar.ItemState.Normal;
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
				graphics.FillRectangle(this.s(), bounds);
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
			if (this.jp == Janus.Windows.ButtonBar.DragMode.AutomaticNoMove || this.io)
			{
				return;
			}

			// Erases the drop line with a 15-pixel band, narrower than the 20 used in a(graphics,
			// index). The band is vertical in horizontal orientation with LargeIcons, or when
			// i(jr) returns null.
			if (this.ic != -1)
			{
				Janus.Windows.ButtonBar.ButtonBarItem lastItem = this.GetLastVisibleItem(this.jr);
				if (this.jw == Janus.Windows.ButtonBar.ButtonBarOrientation.Horizontal && (this.jr.View == Janus.Windows.ButtonBar.ButtonBarView.LargeIcons || lastItem == null))
				{
					if (this.ic - 8 < this.hv.Left)
					{
						this.ic = this.hv.Left + 8;
					}

					this.Invalidate(new System.Drawing.Rectangle(this.ic - 8, this.hv.Top, 15, this.hv.Height));
				}
				else
				{
					if (this.ic - 8 < this.hv.Top)
					{
						this.ic = this.hv.Top + 8;
					}

					this.Invalidate(new System.Drawing.Rectangle(this.hv.Left, this.ic - 8, this.hv.Width, 15));
				}

				this.ic = -1;
			}

			if (this.ih != -1)
			{
				this.a(null, (Janus.Windows.ButtonBar.ButtonBarItem)null);
			}

			if (this.ii != -1)
			{
				this.a(null, (Janus.Windows.ButtonBar.ButtonBarGroup)null);
			}

			// Only a running gv is stopped and disposed, and its flags and hp are cleared.
			if (this.gv.Enabled)
			{
				this.gv.Stop();
				this.gv.Dispose();
				this.hj = false;
				this.hk = false;
				this.hm = false;
				this.hl = false;
				this.hp = null;
			}
		}

		/// <summary>
		/// Returns 2 within 10 pixels of hv's bottom (or right) edge when gz.c() holds, 1 within 10
		/// pixels of the top (or left) edge when gw.c() holds, else -1. The end edge is tested
		/// first, so in an area 20 pixels tall or less both can match and 2 wins. Example:
		/// hv.Bottom = 300 gives 2 for any y from 290.
		/// </summary>
		private int c(int x, int y)
		{
			if (this.jw == Janus.Windows.ButtonBar.ButtonBarOrientation.Vertical)
			{
				if (y + 10 >= this.hv.Bottom && this.gz.c())
				{
					return 2;
				}

				if (y - 10 <= this.hv.Top && this.gw.c())
				{
					return 1;
				}
			}
			else
			{
				if (x + 10 >= this.hv.Right && this.gz.c())
				{
					return 2;
				}

				if (x - 10 <= this.hv.Left && this.gw.c())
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
