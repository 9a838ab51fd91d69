/*
 * Paints the explorer bar control and resolves the styles, brushes and colours used to draw it.
 * OnPaint decides whether visual styles apply, paints or owner-draws the background, calls
 * PaintGroups while clipped to the client area, restores the clip and then draws the border, which
 * narrows the shared clientRectangle field. Format styles for headers and items are built by
 * merging the control style with role, group, item and hover styles, and DrawItem uses them to lay
 * out and paint an item's icon, background, text and focus rectangle. The shared vStyle helper is
 * created on demand by whichever routine needs it and disposed at the end of each OnPaint. Also
 * holds state-dependent icon lookup, cancellable group expand and collapse, and point hit-testing
 * over items.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.ExplorerBar.Design;
using Janus.Windows.Common.Layouts;


namespace Janus.Windows.ExplorerBar {
	public partial class ExplorerBar : System.Windows.Forms.Control, IJanusXmlLayoutsSupport, System.ComponentModel.ISupportInitialize, IJanusControl {
		
		/// <summary>
		/// Fallback foreground style that DrawItem substitutes whenever a merged item style leaves
		/// ForegroundThemeStyle at None. None itself is rejected with ArgumentException. A change
		/// repaints the control and its children through Invalidate(true).
		/// </summary>
		[Description("Determines which predefined foreground is as the default used to draw an area when using themes.")]
		[DefaultValue(ForegroundThemeStyle.Item)]
		public ForegroundThemeStyle DefaultForegroundThemeStlye {
			get { return zj; }
			set {
				if (zj != value) {
					if (value == ForegroundThemeStyle.None)
						throw new ArgumentException();
					zj = value;
					Invalidate(true);
				}
			}
		}

		#region Private Methods

		/// <summary>
		/// Mirrors GetIconImage but returns a position in ya.Images, or -1. It yields a position
		/// only when the item has neither Image nor Icon, so an explicit Image or Icon always gives
		/// -1. The item's state picks one preferred index, tried in the order disabled, selected,
		/// focused. If that index is out of range, ImageIndex is tried, then zh. Example: a focused
		/// item with ImageFocusIndex 7 and ya holding 5 images falls through to ImageIndex. An
		/// exception also yields -1.
		/// </summary>
		private int GetIconImageIndex(ExplorerBarItem item) {
			if (item.ItemType != ItemType.Item)
				return -1;

			if (item.Image == null && item.Icon == null)
				try {
					if (ya != null) {
						if (!item.Enabled || !base.Enabled || !item.Group.Enabled) {
							if (item.ImageDisabledIndex >= 0 && item.ImageDisabledIndex < ya.Images.Count)
								return item.ImageDisabledIndex;
						} else if (item == selectedItem) {
							if (item.ImageSelectedIndex >= 0 && item.ImageSelectedIndex < ya.Images.Count)
								return item.ImageSelectedIndex;
						} else if (item.itemState == ItemState.Focus || item.itemState == ItemState.SelectedFocus) {
							if (item.ImageFocusIndex >= 0 && item.ImageFocusIndex < ya.Images.Count)
								return item.ImageFocusIndex;
						}
						if (item.ImageIndex >= 0 && item.ImageIndex < ya.Images.Count)
							return item.ImageIndex;
						if (zh >= 0 && zh < ya.Images.Count)
							return zh;
					}
				} catch {
					return -1;
				}
			return -1;
		}

		/// <summary>
		/// Returns the image drawn for an item of type Item. An explicit Image wins; otherwise the
		/// same state-ordered index lookup as GetIconImageIndex is done into ya.Images. An item
		/// with only an Icon still goes through this lookup. Other item types, a null ya, no valid
		/// index or an exception all give null.
		/// </summary>
		private Image GetIconImage(ExplorerBarItem item) {
			if (item.ItemType != ItemType.Item)
				return null;

			if (item.Image != null)
				return item.Image;

			try {
				if (ya != null) {
					// Only one state-specific index is tried. A disabled item that is also
					// selected uses ImageDisabledIndex and never ImageSelectedIndex.
					if (!item.Enabled || !base.Enabled || !item.Group.Enabled) {
						if (item.ImageDisabledIndex >= 0 && item.ImageDisabledIndex < ya.Images.Count)
							return ya.Images[item.ImageDisabledIndex];
					} else if (item == selectedItem) {
						if (item.ImageSelectedIndex >= 0 && item.ImageSelectedIndex < ya.Images.Count)
							return ya.Images[item.ImageSelectedIndex];
					} else if (item.itemState == ItemState.Focus || item.itemState == ItemState.SelectedFocus) {
						if (item.ImageFocusIndex >= 0 && item.ImageFocusIndex < ya.Images.Count)
							return ya.Images[item.ImageFocusIndex];
					}
					if (item.ImageIndex >= 0 && item.ImageIndex < ya.Images.Count)
						return ya.Images[item.ImageIndex];
					if (zh >= 0 && zh < ya.Images.Count)
						return ya.Images[zh];
				}
			} catch {
				return null;
			}
			return null;
		}

		/// <summary>
		/// Draws text with the theme foreground for the given area's visual style. Both header
		/// styles delegate to vStyle, with a flag set only for special headers. Item uses the
		/// Office2003 item colour, or vStyle's focus-dependent brush, or DrawString's gray brush
		/// when disabled. Any other ForegroundThemeStyle value draws nothing. vStyle is
		/// dereferenced, so it must exist on entry.
		/// </summary>
		private void DrawStringCore(Graphics gfx, string text, Font font, ForegroundThemeStyle foregroundThemeStyle, Rectangle layout, ExplorerArea explorerArea, StringFormat format, bool focus, bool enabled) {
			Brush brush = null;
			VisualStyle currentVisualStyle = GetVisualStyleByArea(explorerArea);

			switch (foregroundThemeStyle) {
				case ForegroundThemeStyle.GroupHeader:
					vStyle.DrawStringCore(gfx, font, text, currentVisualStyle, false, layout, format, focus, enabled);
					break;
				case ForegroundThemeStyle.SpecialGroupHeader:
					vStyle.DrawStringCore(gfx, font, text, currentVisualStyle, true, layout, format, focus, enabled);
					break;
				case ForegroundThemeStyle.Item:
					if (enabled) {
						if (currentVisualStyle == Janus.Windows.ExplorerBar.VisualStyle.Office2003)
							brush = new SolidBrush(vStyle.Office2003ItemForeColor);
						else
							brush = vStyle.GetItemForeColorBrush(focus);

						if (brush != null)
							gfx.DrawString(text, font, brush, layout, format);

					} else {
						DrawString(gfx, AlphaMode.Opaque, text, font, format, layout, true);
					}
					break;
			}


			// Disposes only the brush obtained in this method. Header styles draw through vStyle and
			// leave brush null.
			if (brush != null) {
				brush.Dispose();
				brush = null;
			}
		}

		/// <summary>
		/// Maps an area to its own setting in VisualStyleAreas. Areas not listed, and any area set
		/// to Default, fall back to the control's VisualStyle. Example: with GroupHeaderStyle
		/// Default and VisualStyle Office2003, GroupHeader yields Office2003.
		/// </summary>
		private VisualStyle GetVisualStyleByArea(ExplorerArea area) {
			VisualStyle currentVisualStyle = VisualStyle.Default;
			switch (area) {
				case ExplorerArea.Background:
					currentVisualStyle = this.VisualStyleAreas.BackgroundStyle;
					break;
				case ExplorerArea.GroupHeader:
					currentVisualStyle = this.VisualStyleAreas.GroupHeaderStyle;
					break;
				case ExplorerArea.Items:
					currentVisualStyle = this.VisualStyleAreas.ItemsStyle;
					break;
				case ExplorerArea.Border:
					currentVisualStyle = this.VisualStyleAreas.BorderStyle;
					break;
				case ExplorerArea.HoverItem:
					currentVisualStyle = this.VisualStyleAreas.HoverItemStyle;
					break;
				case ExplorerArea.SelectedItem:
					currentVisualStyle = this.VisualStyleAreas.SelectedItemStyle;
					break;
			}
			if (currentVisualStyle == VisualStyle.Default)
				currentVisualStyle = this.VisualStyle;
			return currentVisualStyle;
		}

		/// <summary>
		/// Paints a themed background through vStyle and returns early for an empty layout. For
		/// item backgrounds, DrawItem passes the group's d() rectangle as totalBounds and the item
		/// bounds as layout. Items pass their hot and selected state. GroupHeaderInverted uses
		/// focused, hot and enabled and ignores the area's visual style.
		/// </summary>
		internal void DrawBackground(Graphics gfx, BackgroundThemeStyle backgroundThemeStyle, Rectangle totalBounds, Rectangle layout, ExplorerArea explorerArea, bool hot, bool selected, bool enabled, bool focused) {
			VisualStyle currentVisualStyle = this.GetVisualStyleByArea(explorerArea);
			if (layout.Width <= 0 || layout.Height <= 0)
				return;

			switch (backgroundThemeStyle) {
				case BackgroundThemeStyle.ControlBackground:
					vStyle.DrawBackground(gfx, totalBounds, layout, currentVisualStyle);
					break;
				case BackgroundThemeStyle.Items:
					vStyle.DrawBackground(gfx, totalBounds, layout, currentVisualStyle, hot, selected);
					break;
				case BackgroundThemeStyle.GroupHeader:
				case BackgroundThemeStyle.SpecialGroupHeader:
					// Default corners resolve by style: Office2003 rounds only the left side and
					// every other style rounds both. Header drawing uses totalBounds only; layout
					// serves just the empty check above.
					HeaderRoundCorners roundCorners = headerRoundedCorners;
					if (headerRoundedCorners == HeaderRoundCorners.Default) {
						if (currentVisualStyle == VisualStyle.Office2003)
							roundCorners = HeaderRoundCorners.Left;
						else
							roundCorners = HeaderRoundCorners.Both;
					}

					if (backgroundThemeStyle == BackgroundThemeStyle.SpecialGroupHeader)
						vStyle.DrawHeader(gfx, totalBounds, true, currentVisualStyle, roundCorners);
					else
						vStyle.DrawHeader(gfx, totalBounds, false, currentVisualStyle, roundCorners);
					break;
				case BackgroundThemeStyle.GroupHeaderInverted:
					vStyle.DrawHeader(gfx, totalBounds, false, focused, hot, enabled);
					break;
			};
		}

		/// <summary>
		/// Paints one item in stages. It lays out the text and icon rectangles, resolves hover and
		/// selection styles, fills the background and draws the icon, greyed when disabled. It then
		/// draws the text with an optional dotted focus rectangle, plus a separator line under
		/// Office2003. itemStyle is disposed at the end, and when no hover or selection merge took
		/// place it is the very style passed in.
		/// </summary>
		private void DrawItem(Graphics gfx, ExplorerBarItem item, Rectangle bounds, ExplorerBarFormatStyle style, bool focus) {
			StringFormat format = new StringFormat();
			if (useMnemonic)
				format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;

			// The item bounds shrink by one pixel on each side. The text rectangle then starts 2
			// pixels further in, plus item.Indent.
			bounds.Inflate(-1, 0);
			Rectangle rct = bounds;
			Rectangle icon = bounds;

			rct.X += 2;
			rct.Width -= 2;

			if (item.Indent != 0) {
				rct.X += item.Indent;
				rct.Width -= item.Indent;
			}

			int iconHeight = 0;
			int iconWidth = 0;
			Size imageSize = Size.Empty;
			bool isHover = false, isSelected = false;
			bool useVisualStyles = isThemedArea(ThemedArea.Items);
			ExplorerBarFormatStyle itemStyle = style;

			Image iconImage = GetIconImage(item);
			TriState oldUnderline = style.FontUnderline;
			// An item counts as enabled only when the item, the control and its group are all
			// enabled. This single test chooses disabled images, text and hover handling below.
			bool itemEnabled = item.Enabled && base.Enabled && item.Group.Enabled;
			int iconX = 0;
			int imageX = bounds.X;
			Alignment textAlign = CalculateAlignment(item.TextAlignment);
			Alignment imageAlign = CalculateAlignment(item.ImageAlignment);

			if (item.ItemType == ItemType.Item) {
				if (iconImage != null || item.Icon != null) {
					imageSize = getItemImageSize(item);
					iconHeight = imageSize.Height;
					iconWidth = imageSize.Width;
					int iconY = 0;
					// The icon is centred vertically when it fits; otherwise it is bottom-aligned
					// 2 pixels above bounds.Bottom. Example: bounds.Top 100, height 24 and a
					// 16-pixel icon give iconY 104.
					if (bounds.Height > iconHeight)
						iconY = ((bounds.Height - iconHeight) / 2) + bounds.Top;
					else
						iconY = bounds.Bottom - 2 - iconHeight;

					// Near places the icon 5 pixels plus the indent from the left, and near text
					// then starts 4 pixels past the icon. Far places it 5 pixels from the right,
					// and far text loses the icon width plus 9. Any other value centres it.
					// Example: bounds.Left 10, indent 0 and a 16-pixel icon give an icon spanning
					// 15 to 31 and text X 35.
					if (imageAlign == Alignment.Near) {
						icon = new Rectangle(bounds.Left + 5 + item.Indent, iconY, iconWidth, iconHeight);
						if (textAlign == Alignment.Near) {
							rct.X = icon.Right + 4;
							rct.Width -= icon.Width + 9;
						}
					} else if (imageAlign == Alignment.Far) {
						icon = new Rectangle(bounds.Right - iconWidth - 5, iconY, iconWidth, iconHeight);
						if (textAlign == Alignment.Far) {
							rct.Width -= icon.Width + 9;
						}
					} else {
						int imageCenter = bounds.Left + item.Indent + (bounds.Width - iconWidth) / 2;
						icon = new Rectangle(imageCenter, iconY, iconWidth, iconHeight);
					}

					// These icon edges are kept so the focus rectangle can be positioned and
					// widened later.
					imageX = icon.Left;
					iconX = icon.Right;
				}

				// The hover merge applies only in the Focus state, not SelectedFocus. When themed
				// with the Item foreground and a non-Office2003 hover style, an unset underline
				// becomes True.
				if (itemEnabled) {
					if (item.itemState == ItemState.Focus) {
						itemStyle = style.Merge(hoverItemFormatStyle);
						if (itemStyle.ForegroundThemeStyle == ForegroundThemeStyle.None)
							itemStyle.ForegroundThemeStyle = zj;

						if (useVisualStyles && itemStyle.ForegroundThemeStyle == ForegroundThemeStyle.Item && GetVisualStyleByArea(ExplorerArea.HoverItem) != Janus.Windows.ExplorerBar.VisualStyle.Office2003 && itemStyle.FontUnderline == TriState.Empty)
							itemStyle.FontUnderline = TriState.True;

						isHover = true;
					}

					// Selection replaces the hover merge: it merges selectedItemFormatStyle into the base style, not
					// into the hovered one. isHover stays true, so hover cues passed to the theme
					// still apply.
					if ((keepSelection && item == selectedItem) || (item == yg && item.itemState == ItemState.Focus)) {
						itemStyle = style.Merge(selectedItemFormatStyle);
						if (itemStyle.ForegroundThemeStyle == ForegroundThemeStyle.None)
							itemStyle.ForegroundThemeStyle = zj;
						isSelected = true;
					}
				}
			}

			// Separators, descriptions and disabled items reach this fallback too, since the
			// earlier substitutions run only for enabled items.
			if (itemStyle.ForegroundThemeStyle == ForegroundThemeStyle.None)
				itemStyle.ForegroundThemeStyle = zj;

			// The unthemed path fills with the style's back brush. Under Office2003 the brush is
			// sized to the group's d() rectangle instead of the item. Hover or selection then also
			// calls BorderPainter.a with the Highlight pen.
			if (!useVisualStyles) {
				Rectangle relativeBounds = bounds;
				VisualStyle itemsVisualStyle = this.GetVisualStyleByArea(ExplorerArea.Items);
				if (itemsVisualStyle == Janus.Windows.ExplorerBar.VisualStyle.Office2003)
					relativeBounds = item.Group.d();

				if (itemStyle.BackBrush(bounds) != null) {
					gfx.FillRectangle(itemStyle.BackBrush(relativeBounds), bounds);
					if ((isHover || isSelected) && GetVisualStyleByArea(ExplorerArea.HoverItem) == Janus.Windows.ExplorerBar.VisualStyle.Office2003)
						BorderPainter.a(gfx, SystemPens.Highlight, bounds);
				}
			} else {
				// Themed path: an Items background is laid out against the group's d() rectangle
				// but painted only inside the item bounds. Other background styles use the item
				// bounds for both.
				Rectangle layoutRectangle = bounds;
				if (itemStyle.BackgroundThemeStyle == BackgroundThemeStyle.Items)
					layoutRectangle = item.Group.d();
				DrawBackground(gfx, itemStyle.BackgroundThemeStyle, layoutRectangle, bounds, ExplorerArea.Items, isHover, isSelected, itemEnabled, false);
			}

			// An Icon takes priority over the image. When disabled, an icon or image is scaled
			// into a temporary bitmap, drawn with ControlPaint.DrawImageDisabled over the style's
			// back colour, and the bitmap is then disposed.
			if (item.Icon != null && item.ItemType == ItemType.Item) {
				if (itemEnabled)
					gfx.DrawIcon(item.Icon, icon);
				else {
					Bitmap bitmap = new Bitmap(item.Icon.ToBitmap(), icon.Size);
					ControlPaint.DrawImageDisabled(gfx, bitmap, icon.X, icon.Y, itemStyle.BackColor);
					bitmap.Dispose();
					bitmap = null;
				}
			} else if (iconImage != null) {
				if (itemEnabled) {
					// When the image came from ya, ya.Draw renders it by index at the icon size.
					// An explicit Image gives index -1 and is drawn with DrawImage instead.
					int icoInd = GetIconImageIndex(item);
					if (icoInd >= 0 && ya != null && icoInd < ya.Images.Count)
						ya.Draw(gfx, icon.X, icon.Y, icon.Width, icon.Height, icoInd);
					else
						gfx.DrawImage(iconImage, icon);
				} else {
					Bitmap bitmap = new Bitmap(iconImage, icon.Size);
					ControlPaint.DrawImageDisabled(gfx, bitmap, icon.X, icon.Y, itemStyle.BackColor);
					bitmap.Dispose();
					bitmap = null;
				}
			}


			// For far or centred text, iconX moves to the right edge so the focus rectangle can
			// stretch to it.
			if (textAlign == Alignment.Near) {
				format.Alignment = StringAlignment.Near;
			}
			else if (textAlign == Alignment.Far) {
				format.Alignment = StringAlignment.Far;
				iconX = bounds.Right;
			}
			else {
				format.Alignment = StringAlignment.Center;
				iconX = bounds.Right;
			}

			format.LineAlignment = StringAlignment.Center;

			Font font = itemStyle.GetFont(this.Font);

			format.Trimming = StringTrimming.EllipsisCharacter;
			format.FormatFlags |= StringFormatFlags.LineLimit;
			format.FormatFlags |= StringFormatFlags.FitBlackBox;

			// Tab stops are four times the font size, truncated. A size of 8.25 gives 33.
			int textSpacing = (int)(font.Size * 4.0f);
			format.SetTabStops(0, new float[] { textSpacing });

			// Items that are not auto-sized stay on one line; auto-sized items may wrap within
			// rct.
			if (!item.IsAutoSized())
				format.FormatFlags |= StringFormatFlags.NoWrap;

			// Text is drawn only when focus is true. The item loop in the private DrawBackground
			// passes true and DrawArea passes false, so DrawArea repaints background and icon
			// without text.
			if (item.ItemType != ItemType.Separator) {
				if (focus) {
					if (itemEnabled) {
						Brush brush = null;
						// Unthemed, or with no theme foreground, the style's own fore brush is
						// used. Themed descriptions take the group header foreground. Other items
						// take the resolved itemStyle foreground, with isHover as the focus cue.
						if (!useVisualStyles || itemStyle.ForegroundThemeStyle == ForegroundThemeStyle.None) {
							brush = itemStyle.GetForeBrush();
							if (brush != null)
								gfx.DrawString(item.Text, font, brush, rct, format);
						} else {
							if (item.ItemType == ItemType.Description) {
								// Render group description with group's header appearance.
                DrawStringCore(gfx, item.Text, font, ForegroundThemeStyle.GroupHeader, rct, ExplorerArea.Items, format, isHover, true);
							} else {
                // Render item with specified appearance.
                DrawStringCore(gfx, item.Text, font, itemStyle.ForegroundThemeStyle, rct, ExplorerArea.Items, format, isHover, true);
							}
						}
						// The dotted rectangle is drawn only for the focused item while the
						// control contains focus and xh is set. Its width is the measured text
						// width plus the gap from the item's left edge to the text. Near text
						// starts at bounds.X + 2, far text moves left so the text fits, and
						// centred text uses the whole item bounds. It may then widen to iconX, and
						// it is inset by one pixel.
						if (this.ShowFocusRectangle && this.ContainsFocus && item == focusedItem && xh) {
							Pen pen = new Pen(SystemColors.ControlText);
							SizeF sizef = gfx.MeasureString(item.Text, font, 0, format);
							int textWidth = (int)sizef.Width;
							Rectangle rectangle1 = item.Bounds;

							rectangle1.Width = textWidth + (rct.Left - item.Bounds.Left);
							rectangle1.X = imageX;

							if (textAlign == Alignment.Near) {
								rectangle1.X = bounds.X + 2;
							}	else if (textAlign == Alignment.Far) {
								int far = rct.Right - textWidth;
								if (far < rectangle1.X)
									rectangle1.X = far;
							} else {
								rectangle1 = item.Bounds;
							}
							if (iconX > rectangle1.Right) {
								rectangle1.Width = iconX - rectangle1.Left;
							}
							
							rectangle1.Inflate(-1, -1);
							pen.DashStyle = DashStyle.Dot;
							BorderPainter.a(gfx, pen, rectangle1);
							pen.Dispose();
							pen = null;
						}
					} else {
						// Disabled text is drawn one pixel down and right. Unthemed items use
						// DrawString's gray brush; themed items go through DrawStringCore with
						// enabled false.
						rct.Offset(1, 1);
						if (!useVisualStyles || itemStyle.ForegroundThemeStyle == ForegroundThemeStyle.None) {
							DrawString(gfx, itemStyle.ForeColorAlphaMode, item.Text, font, format, rct, true);
						}	else {
							DrawStringCore(gfx, item.Text, font, itemStyle.ForegroundThemeStyle, rct, ExplorerArea.Items, format, isHover, false);
						}
					}
				}

			}

			// Separators draw no text. Only under Office2003 do they get a line at mid-height, 8
			// pixels in from each side.
			if (item.ItemType == ItemType.Separator && GetVisualStyleByArea(ExplorerArea.Items) == Janus.Windows.ExplorerBar.VisualStyle.Office2003) {
				int ax = item.Bounds.Left + 8;
				int ay = item.Bounds.Top + item.Bounds.Height / 2;
				gfx.DrawLine(SystemPens.ControlLightLight, ax, ay, ax + item.Bounds.Width - 16, ay);
			}

			// itemStyle's underline is reset to the value read from style before itemStyle is
			// disposed.
			itemStyle.FontUnderline = oldUnderline;
			itemStyle.Dispose();
			format.Dispose();
			format = null;
		}

		internal void RaiseDrawExplorerBarAreaEvent(DrawExplorerBarAreaEventArgs arg) {
			this.OnDrawExplorerBarArea(arg);
		}

		/// <summary>
		/// Returns the merged style for an area; the comments below give the merge order. Hover
		/// layers apply in both the Focus and SelectedFocus states when enabled. item must be an
		/// ExplorerBarGroup for GroupHeader and any other non-Items area, and an ExplorerBarItem
		/// for Items; any other type throws InvalidCastException at the cast.
		/// </summary>
		private ExplorerBarFormatStyle GetFormatStyle(ExplorerArea area, object item) {
			ExplorerBarFormatStyle parentStyle = CreateControlFormatStyle();
			ExplorerBarFormatStyle groupStyle;

			// Header style merges, in order: parent, role (specialGroupsFormatStyle for special groups, groupsFormatStyle otherwise),
			// the group's own style, then hoverGroupFormatStyle or hoverSpecialGroupFormatStyle when the header is focused and enabled.
			if (area == ExplorerArea.GroupHeader) {
				ExplorerBarGroup group = (ExplorerBarGroup)item;
				ExplorerBarFormatStyle roleStyle = null;
				if (group.SpecialGroup)
					roleStyle = parentStyle.Merge(specialGroupsFormatStyle);
				else
					roleStyle = parentStyle.Merge(groupsFormatStyle);
				groupStyle = roleStyle.Merge(group.FormatStyle);


				bool groupEnabled = base.Enabled && group.Enabled;
				if (group.State == ItemState.Focus || group.State == ItemState.SelectedFocus) {
					if (groupEnabled) {
						if (group.SpecialGroup)
							groupStyle = groupStyle.Merge(hoverSpecialGroupFormatStyle);
						else
							groupStyle = groupStyle.Merge(hoverGroupFormatStyle);
					}
				}
				return groupStyle;
			}

			ExplorerBarGroup itemGroup = null;
			ExplorerBarItem explorerBarItem = null;

			if (area == ExplorerArea.Items) {
				explorerBarItem = ((ExplorerBarItem)item);
				itemGroup = explorerBarItem.Group;
			}	else {
				itemGroup = ((ExplorerBarGroup)item);
			}

			// Item style merges, in order: parent, itemsFormatStyle, the group's items style, the item's style,
			// then hoverItemFormatStyle when the item is focused and enabled. For other areas item must be a group.
			ExplorerBarFormatStyle roleStyle2 = parentStyle.Merge(itemsFormatStyle);
			roleStyle2 = roleStyle2.Merge(itemGroup.ItemsFormatStyle);

			if (area == ExplorerArea.Items) {
				roleStyle2 = roleStyle2.Merge(explorerBarItem.FormatStyle);

				bool itemEnabled = base.Enabled && itemGroup.Enabled && explorerBarItem.Enabled;
				if (explorerBarItem.itemState == ItemState.Focus || explorerBarItem.itemState == ItemState.SelectedFocus) {
					if (itemEnabled)
						roleStyle2 = roleStyle2.Merge(hoverItemFormatStyle);
				}

				return roleStyle2;
			}

			return roleStyle2;
		}

		/// <summary>
		/// Background returns a new SolidBrush of BackColor. Other brushes come from the merged
		/// style's BackBrush, sized to the group's c() rectangle for headers, the item bounds for
		/// items and the group's d() rectangle for other areas. The method returns null itself only
		/// when the header style is null.
		/// </summary>
		internal System.Drawing.Brush GetBrush(ExplorerArea area, object item) {
			if (area == ExplorerArea.Background)
				return new SolidBrush(this.BackColor);
			else if (area == ExplorerArea.GroupHeader) {
				ExplorerBarFormatStyle decoration = GetFormatStyle(area, item);
				ExplorerBarGroup group = (ExplorerBarGroup)item;
				if (decoration != null)
					return decoration.BackBrush(group.c());
			} else {
				ExplorerBarGroup itemGroup = null;
				ExplorerBarItem explorerBarItem = null;

				if (area == ExplorerArea.Items) {
					explorerBarItem = ((ExplorerBarItem)item);
					ExplorerBarFormatStyle decoration = GetFormatStyle(area, item);
					return decoration.BackBrush(explorerBarItem.Bounds);
				} else {
					itemGroup = ((ExplorerBarGroup)item);
					ExplorerBarFormatStyle decoration = GetFormatStyle(area, item);
					return decoration.BackBrush(itemGroup.d());
				}
			}

			return null;
		}

		/// <summary>
		/// Uses the same dispatch as GetBrush but returns the merged style's back colour.
		/// Color.Empty is reached only for a null header style.
		/// </summary>
		internal Color GetBackColor(ExplorerArea area, object item) {
			if (area == ExplorerArea.Background)
				return this.BackColor;
			else if (area == ExplorerArea.GroupHeader) {
				ExplorerBarFormatStyle decoration = GetFormatStyle(area, item);
				ExplorerBarGroup group = (ExplorerBarGroup)item;
				if (decoration != null)
					return decoration.BackColor;
			} else {
				ExplorerBarGroup itemGroup = null;
				ExplorerBarItem explorerBarItem = null;

				if (area == ExplorerArea.Items) {
					explorerBarItem = ((ExplorerBarItem)item);
					ExplorerBarFormatStyle decoration = GetFormatStyle(area, item);
					return decoration.BackColor;
				} else {
					itemGroup = ((ExplorerBarGroup)item);
					ExplorerBarFormatStyle decoration = GetFormatStyle(area, item);
					return decoration.BackColor;
				}
			}

			return Color.Empty;
		}

		/// <summary>
		/// item must be an ExplorerBarItem for every area except GroupHeader. Separators return
		/// null rather than a brush.
		/// </summary>
		internal System.Drawing.Brush BeginGradientBrush(ExplorerArea area, object item) {
			ExplorerBarFormatStyle parentStyle = CreateControlFormatStyle();
			if (area == ExplorerArea.GroupHeader) {
				ExplorerBarGroup group = (ExplorerBarGroup)item;
				ExplorerBarFormatStyle decora = GetFormatStyle(area, item);
				return decora.BeginGradientBrush();
			} else {
				ExplorerBarItem explorerBarItem = ((ExplorerBarItem)item);
				if (explorerBarItem.ItemType == ItemType.Separator)
					return null;
				ExplorerBarFormatStyle decoration = GetFormatStyle(area, item);
				return decoration.BeginGradientBrush();
			}
		}

		/// <summary>
		/// Same area rules as BeginGradientBrush. Separators return Color.Empty.
		/// </summary>
		internal Color GetForeColor(ExplorerArea area, object item) {
			ExplorerBarFormatStyle parentStyle = CreateControlFormatStyle();
			if (area == ExplorerArea.GroupHeader) {
				ExplorerBarGroup group = (ExplorerBarGroup)item;
				ExplorerBarFormatStyle decoration = GetFormatStyle(area, item);
				return decoration.ForeColor;
			} else {
				ExplorerBarItem explorerBarItem = ((ExplorerBarItem)item);
				if (explorerBarItem.ItemType == ItemType.Separator)
					return Color.Empty;
				ExplorerBarFormatStyle decoration = GetFormatStyle(area, item);
				return decoration.ForeColor;
			}
		}

		/// <summary>
		/// Repaints a single area outside the normal paint loop. Background reuses drawBackground
		/// over the whole client rectangle. A header rebuilds the role and group style without
		/// hover layers and passes it to DrawGroup. For Items, item is an ExplorerBarItem, and its
		/// group's whole items background and watermark are repainted.
		/// </summary>
		internal void DrawArea(Graphics gfx, ExplorerArea area, object item) {
			if (area == ExplorerArea.Background) {
				drawBackground(gfx, this.ClientRectangle, ClientRectangle, true);
			} else {
				ExplorerBarFormatStyle parentStyle = CreateControlFormatStyle();
				ExplorerBarGroup itemGroup = null;
				ExplorerBarItem explorerBarItem = null;

				if (area == ExplorerArea.Items) {
					explorerBarItem = ((ExplorerBarItem)item);
					itemGroup = explorerBarItem.Group;
				}	else {
					itemGroup = ((ExplorerBarGroup)item);
				}

				if (area == ExplorerArea.GroupHeader) {
					ExplorerBarFormatStyle roleStyle = null;
					if (itemGroup.SpecialGroup)
						roleStyle = parentStyle.Merge(specialGroupsFormatStyle);
					else
						roleStyle = parentStyle.Merge(groupsFormatStyle);
					ExplorerBarFormatStyle groupStyle = roleStyle.Merge(itemGroup.FormatStyle);
					DrawGroup(gfx, itemGroup, itemGroup.c(), groupStyle, false);
					groupStyle.Dispose();
					roleStyle.Dispose();
				}	else {
					ExplorerBarFormatStyle roleStyle = parentStyle.Merge(itemsFormatStyle);
					roleStyle = roleStyle.Merge(itemGroup.ItemsFormatStyle);
					if (area == ExplorerArea.Items) {
						// Unthemed groups fill with roleStyle's back brush sized to d(); themed
						// groups use vStyle's items brush.
						if (!isThemedArea(ThemedArea.Items))
							drawItemsBackground(gfx, itemGroup, itemGroup.d(), roleStyle.BackBrush(itemGroup.d()), itemGroup.d());
						else {
							// vStyle may be null outside OnPaint, so it is created here on demand.
							if (vStyle == null)
								vStyle = new VisualStyleClasses(imageList.Images[0], imageList.Images[1], imageList.Images[2]);
							
              drawItemsBackground(gfx, itemGroup, itemGroup.d(), vStyle.GetItemsBackBrush(), itemGroup.d());
						}
						itemGroup.WatermarkImage.Draw(gfx, itemGroup.d());
					}	else {
						ExplorerBarFormatStyle decoration = roleStyle.Merge(explorerBarItem.FormatStyle);
						DrawItem(gfx, explorerBarItem, explorerBarItem.Bounds, decoration, false);
						decoration.Dispose();
					}
					roleStyle.Dispose();
				}
				parentStyle.Dispose();
			}
		}

		/// <summary>
		/// Paints each visible, non-container item of the group whose bounds meet the part of
		/// bounds inside the group's d() rectangle, with drawing clipped to d(). Each item gets a
		/// copy of decoration merged with its own style. If Item is owner-drawn, the event is
		/// raised first and Handled suppresses DrawItem. decoration is disposed here and the
		/// previous clip restored, except when the control has no groups, which returns before any
		/// of this.
		/// </summary>
		private void DrawBackground(Graphics gfx, ExplorerBarGroup itemGroup, Rectangle bounds, ExplorerBarFormatStyle decoration, Color gradBgColor) {
			if (this.Groups.Count <= 0)
				return;
			bool handled = false;
			Rectangle intersect = Rectangle.Intersect(bounds, itemGroup.d());
			bool doOwnerDraw = this.isOwnerDrawnArea(OwnerDrawnArea.Item);

			Region oldClip = gfx.Clip;
			
			Region drawableRegion = new Region(itemGroup.d());
			gfx.Clip = drawableRegion;

			foreach (ExplorerBarItem item in itemGroup.Items) {
				if (item.Visible && !item.Container) {
					if (!Rectangle.Intersect(intersect, item.Bounds).IsEmpty) {
						ExplorerBarFormatStyle localDecoration = new ExplorerBarFormatStyle(decoration);
						localDecoration = localDecoration.Merge(item.FormatStyle);

						if (doOwnerDraw) {
							DrawExplorerBarAreaEventArgs args = new DrawExplorerBarAreaEventArgs(gfx, this, ExplorerBarArea.Items, item.Bounds, item);
							OnDrawExplorerBarArea(args);
							handled = args.Handled;
						}
						if (!handled)
							DrawItem(gfx, item, item.Bounds, localDecoration, true);

						localDecoration.Dispose();
					}
				}
			}		

			decoration.Dispose();
			drawableRegion.Dispose();
			drawableRegion = null;
			gfx.Clip = oldClip;
		}

		/// <summary>
		/// Draws text with the zn brush, which is created on the first call from GrayText, zz and
		/// the given alpha, then reused on later calls.
		/// </summary>
		internal void DrawString(Graphics gfx, AlphaMode alpha, string text, Font font, StringFormat format, Rectangle layout, bool useForeColor) {
			if (zn == null)
				zn = BorderPainter.GetGDIBrush(SystemColors.GrayText, zz, alpha);
			
			if (zn != null)
				gfx.DrawString(text, font, zn, layout, format);
		}

		#endregion

		/// <summary>
		/// isOwnerDrawnArea reads these flags. OnPaint checks Background and the item loop checks
		/// Item before raising DrawExplorerBarArea. Setting the value does not repaint.
		/// </summary>
		[DefaultValue(OwnerDrawnArea.None)]
		[Description("Gets or sets a value specifying which area of a ExplorerBar control needs to be drawn manually.")]
		[Editor(typeof(Janus.Windows.CalendarCombo.FlagsEnumEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(FlagsEnumConverter))]
		public OwnerDrawnArea OwnerDrawnArea {
			get { return zl; }
			set { zl = value; }
		}

		/// <summary>
		/// A change tells ScrollBarStyle whether the ScrollBar flag is set and repaints. With None,
		/// FigureRelatedThemeFunctions turns UseVisualStyles off on the next paint.
		/// </summary>
		[DefaultValue(ThemedArea.All)]
		[Description("Specifies which parts of the ExplorerBar will be drawn using Windows XP Visual Styles.")]
		[Editor(typeof(Janus.Windows.CalendarCombo.FlagsEnumEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(FlagsEnumConverter))]
		public ThemedArea ThemedAreas {
			get { return zm; }
			set {
				if (zm != value) {
					zm = value;
					if ((zm & ThemedArea.ScrollBar) != 0)
						this.ScrollBarStyle.GetValueFromRenderer(true);
					else
						this.ScrollBarStyle.GetValueFromRenderer(false);
					Invalidate(true);
				}
			}
		}

		/// <summary>
		/// FigureRelatedThemeFunctions sets this at the start of every OnPaint. A real change calls
		/// clearListBox.
		/// </summary>
		private bool UseVisualStyles {
			get { return zo; }
			set {
				if (zo != value) {
					zo = value;
					clearListBox();
				}
			}
		}

		/// <summary>
		/// The order matters. The theme decision and vStyle come first because background and group
		/// painting use them. Groups paint clipped to the client area. The clip is restored before
		/// DrawBorder, and vStyle is disposed last.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			ExplorerBarFormatStyle parentStyle = this.CreateControlFormatStyle();
			FigureRelatedThemeFunctions();
			if (vStyle == null && zo)
				vStyle = new VisualStyleClasses(imageList.Images[0], imageList.Images[1], imageList.Images[2]);
			
			Region clip = e.Graphics.Clip;
			// clientRectangle is reset to the client area on each paint. DrawBorder later narrows it to the
			// area inside the border.
			clientRectangle = base.ClientRectangle;

			// Draw Background
			bool handled = false;
			// When Background is owner-drawn, a handler that sets Handled replaces the default
			// background.
			if (this.isOwnerDrawnArea(OwnerDrawnArea.Background)) {
				DrawExplorerBarAreaEventArgs args = new DrawExplorerBarAreaEventArgs(e.Graphics, this, ExplorerBarArea.Background, clientRectangle, null);
				OnDrawExplorerBarArea(args);
				handled = args.Handled;
			}

			if (!handled)
				drawBackground(e.Graphics, clientRectangle, e.ClipRectangle, true);

			Region backgroundRegion = new Region(clientRectangle);
			e.Graphics.Clip = backgroundRegion;

			// Draw Groups
			PaintGroups(e.Graphics, e.ClipRectangle);

			backgroundRegion.Dispose();
			backgroundRegion = null;
			e.Graphics.Clip = clip;

			// Draw Border
			DrawBorder(e.Graphics);
			parentStyle.Dispose();
			// vStyle is released at the end of each paint. Helpers that run outside OnPaint create it
			// again when they find it null.
			if (vStyle != null) {
				vStyle.Dispose();
				vStyle = null;
			}

			base.OnPaint(e);
		}

		/// <summary>
		/// Draws the border and stores the rectangle BorderPainter.a returns in clientRectangle.
		/// With no border, clientRectangle is left as is. Unthemed borders use BackColor and
		/// flatBorderColor. An Office2003 border style, set directly or reached through Default,
		/// uses one light pen. Other themed borders make two passes, the second inside the
		/// rectangle returned by the first.
		/// </summary>
		internal void DrawBorder(Graphics gfx) {
			if (GetBorderStyle == BorderStyle.None)
				return;

			ExplorerBarFormatStyle decora = CreateControlFormatStyle();

			if (!isThemedArea(ThemedArea.Border)) {
				Color paintColor = BackColor;
				clientRectangle = BorderPainter.a(gfx, paintColor, flatBorderColor, this.ClientRectangle, GetBorderStyle);
			} else {
				if (vStyle == null)
					vStyle = new VisualStyleClasses(imageList.Images[0], imageList.Images[1], imageList.Images[2]);

				if (VisualStyleAreas.BorderStyle == Janus.Windows.ExplorerBar.VisualStyle.Office2003 || (this.VisualStyleAreas.BorderStyle == VisualStyle.Default && this.VisualStyle == VisualStyle.Office2003)) {
					Pen borderPen = new Pen(vStyle.Office2003_Border_Light);
					clientRectangle = BorderPainter.a(gfx, borderPen, this.ClientRectangle);
					borderPen.Dispose();
					borderPen = null;
				} else {
					clientRectangle = BorderPainter.a(gfx, vStyle.GetThemeColor(), this.ClientRectangle);
					clientRectangle = BorderPainter.a(gfx, SystemPens.ControlLightLight, clientRectangle);
				}
			}
		}

		/// <summary>
		/// Visual styles are used when any area is themed and VisualStyleClasses reports them
		/// available. The call passes whether the control's VisualStyle is Office2003.
		/// </summary>
		private void FigureRelatedThemeFunctions() {
			if (zm != ThemedArea.None && VisualStyleClasses.VisualStylesAvailable(this.VisualStyle == Janus.Windows.ExplorerBar.VisualStyle.Office2003))
				this.UseVisualStyles = true;
			else
				this.UseVisualStyles = false;
		}

		#region Expand/Collapse

		/// <summary>
		/// Raises Collapsing or Expanding depending on the current Expanded value, and stops if a
		/// handler sets Cancel. Otherwise it passes the negation of expandedState to SetExpanded.
		/// clearListBox runs when zg is Effect.None, in design mode, or when yt or zc is set;
		/// otherwise RenderExpandedEffect runs, but only for groups with items. Expanded or
		/// Collapsed is then raised according to the new value.
		/// </summary>
		internal void ExpandGroup(ExplorerBarGroup group) {
			GroupCancelEventArgs args = new GroupCancelEventArgs(group);
			bool oldState = !group.expandedState;

			if (group.Expanded)
				OnGroupCollapsing(args);
			else
				OnGroupExpanding(args);

			if (!args.Cancel) {
				GroupEventArgs groupArgs = new GroupEventArgs(group);
				group.SetExpanded(oldState);

				if (zg == Effect.None || this.DesignMode || yt || zc)
					clearListBox();
				else if (group.Items.Count > 0)
					RenderExpandedEffect(group);

				if (group.Expanded)
					OnGroupExpanded(groupArgs);
				else
					OnGroupCollapsed(groupArgs);
			}
		}

		#endregion

		#region Hit Testing

		/// <summary>
		/// Returns the first visible item, in a visible group of xp, whose bounds contain the
		/// point, searched in collection order. Overlapping bounds therefore resolve to the earlier
		/// item, and null means no item was hit.
		/// </summary>
		private ExplorerBarItem ItemFromPoint(int x, int y) {
			Point pt = new Point(x, y);
			if (xp.Count > 0) {
				foreach (ExplorerBarGroup group in xp) {
					if (group.Visible) {
						foreach (ExplorerBarItem item in group.Items) {
							if (item.Visible) {
								Rectangle rect = item.Bounds;

								if (rect.Contains(pt))
									return item;
							}
						}
					}
				}
			}
			return null;
		}
		#endregion

		/// <summary>
		/// Clears both the hovered item and the hovered group once the pointer leaves, after the
		/// base class has raised MouseLeave.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e) {
			base.OnMouseLeave(e);

			HoveringExplorerBarItemField_Set(null);
			HoveringGroup_Set(null);
		}
	}
}
