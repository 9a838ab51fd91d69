using System;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using Janus.Windows.ButtonBar.Design;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using Janus.Windows.ButtonBar.Internal;
using Microsoft.Win32;
using Janus.Windows.Common.Layouts;
using System.Drawing.Text;

namespace Janus.Windows.ButtonBar
{	
	#region Extended Declarations

	public partial class ButtonBar : Control,
                             IButtonBarOwner,
                             ISupportInitialize,
                             Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport,
                             Janus.Windows.Common.IJanusControl
	{
		/// <summary>
		/// Indicates the default percentage of the <see cref="ButtonBar.BlendColor"/> to use with the <see cref="ButtonBarFormatStyle"/> objects associated with this ButtonBar.
		/// </summary>
		/// <remarks>When changing this property the <see cref="ButtonBar"/> control will be invalidated.</remarks>
		[DefaultValue(0f)]
		[Description("Indicates the default percentage of the BlendColor to use with the ButtonBarFormatStyle objects associated with this ButtonBar.")]
		public float DefaultBlend
		{
			get
			{
				return defaultBlend;
			}

			set
			{
				// The valid range is 0 to 1 inclusive.
				if (value < 0 ||
					value > 1 )
				{
					throw new ArgumentOutOfRangeException();
				}

				// Setting the same value again does not repaint.
				if (value != defaultBlend)
				{
					defaultBlend = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Paint
		/// </summary>
		/// <param name="e">Paint event args</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// An empty clip rectangle has nothing to repaint, so no colours, images or resources
			// are touched.
			if (e.ClipRectangle == Rectangle.Empty)
			{
				return;
			}

            // Background colours are set up again before every paint, depending on whether themedArea is
            // not None and GetSystemSupport returns true.
            if (themedArea != ThemedArea.None &&
                Janus.Windows.ButtonBar.Internal.Office2003Painter.GetSystemSupport(this.VisualStyle == Janus.Windows.ButtonBar.VisualStyle.Office2003))
            {
                this.InitializeBackgroundColor(true);
            }
            else
            {
                this.InitializeBackgroundColor(false);
            }

			// officePainter is built on first use from entries 0 to 3 of themeImages.Images, which must exist.
			// PaintGroup and PaintBarArea build it the same way when it is still null.
			if (officePainter == null && this.ju)
			{
				this.officePainter = new Janus.Windows.ButtonBar.Internal.Office2003Painter(
					this.themeImages.Images[0],
					this.themeImages.Images[1],
					this.themeImages.Images[2],
					this.themeImages.Images[3]
					);
			}

            this.kx = Point.Empty;

			PaintControl(e.Graphics, e.ClipRectangle, true);

			// Cleanup runs once per paint, after the whole bar has been drawn.
			RemoveUnusedStyleRectangles();
			ReleaseCachedDrawing();
		}

		/// <summary>
		/// Resize
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected override void OnResize(EventArgs e)
		{
			// The base method runs first, so Resize handlers run before LoadBounds.
			base.OnResize (e);

			RecreateScrollers(false);
			// Update paints the invalidated area at once instead of waiting for the next paint
			// message.
			Update();
		}

		/// <summary>
		/// Paint background
		/// </summary>
		/// <param name="e">Paint event args</param>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		/// <summary>
		/// Specifies the orientation of the ButtonBar control.
		/// </summary>
		[DefaultValue(typeof(ButtonBarOrientation), "Vertical")]
		[Description("Specifies the orientation of the ButtonBar control.")]
		public ButtonBarOrientation Orientation 
		{
			get
			{
				return jw;
			}

			set
			{
				if (this.jw != value)
				{
					this.jw = value;
					// scrollForwardButton and scrollBackButton both get the new orientation before LoadBounds(true) runs.
					this.scrollForwardButton.SetOrientation(this.jw);
					this.scrollBackButton.SetOrientation(this.jw);
					this.RecreateScrollers(true);
				}
			}
		}

		internal void DrawText(Graphics g, Color color, string text, Font font, StringFormat format, Rectangle bounds, bool disabled, AlphaMode alpha)
		{
			if (disabled)
			{
				// Disabled text is drawn once in GrayText with a fresh brush, which is then
				// disposed, and jx is cleared.
				jx = ButtonBarHelper.GetBrush(SystemColors.GrayText, lf, alpha);

				if (jx != null)
				{
					g.DrawString(text, font, jx, bounds, format);
				}
				
				jx.Dispose();
				jx = null;

				return;
			}

			// The embossing brushes are cached per colour and rebuilt when the colour changes. The
			// disabled path above nulls jx, which forces a rebuild on the next enabled call.
			if (this.jz != color ||
				this.jx == null)
			{
				this.jy = ButtonBarHelper.GetBrush(System.Windows.Forms.ControlPaint.LightLight(color), lf, alpha);
				this.jx = ButtonBarHelper.GetBrush(System.Windows.Forms.ControlPaint.Dark(color, 0f), lf, this.AlphaMode);
				this.jz = color;
			}

			if (!disabled && this.jy != null && this.jx != null)
			{
				// The light copy is drawn first at the given bounds, then the dark copy one pixel
				// up and left, which gives an embossed look. With bounds at (10, 10) the dark text
				// lands at (9, 9), and the light copy shows one pixel below and to the right of
				// it.
				g.DrawString(text, font, this.jy, bounds, format);
				bounds.Offset(-1, -1);
				g.DrawString(text, font, this.jx, bounds, format);
			}
		}

		/// <summary>
		/// Scaling size (16, 16) for the small image view of the groups and items.
		/// </summary>
		[
			Description("Determines the size that images will have when drawing a group or an item in small icons view."),
			Localizable(true)
		]
		public Size SmallImageSize
		{
			get
			{
				return ka;
			}
			set 
			{
				// LoadBounds runs only when the size actually changes.
				if (ka != value)
				{
					ka = value;
					RecreateScrollers(false);
				}
			}
		}

		/// <summary>
		/// Determines if the ImageSize property should be serialized by the CodeDom designer.
		/// </summary>
		public bool ShouldSerializeSmallImageSize()
		{
			// Size.Empty is the default: it is not serialized, and Reset restores it.
			return (! (ka.Equals(Size.Empty)));
		}

		/// <summary>
		/// Resets the ImageSize property to its default value.
		/// </summary>
		public void ResetSmallImageSize()
		{
			this.SmallImageSize = Size.Empty;
		}

		/// <summary>
		/// Scaling size (32, 32) for the large image view of the items.
		/// </summary>
		[
			Description("Determines the size that images will have when drawing an item in large icons view."),
			Localizable(true)
		]
		public Size LargeImageSize
		{
			get
			{
				return largeImageSize;
			}
			set 
			{
				if (largeImageSize != value)
				{
					largeImageSize = value;
					RecreateScrollers(false);
				}
			}
		}

		/// <summary>
		/// Determines if the ImageSize property should be serialized by the CodeDom designer.
		/// </summary>
		public bool ShouldSerializeLargeImageSize()
		{
			return (! (largeImageSize.Equals(Size.Empty)));
		}

		/// <summary>
		/// Resets the ImageSize property to its default value.
		/// </summary>
		public void ResetLargeImageSize()
		{
			this.LargeImageSize = Size.Empty;
		}

		internal void OnDrawBarAreaInternal(DrawButtonBarAreaEventArgs e)
		{
			this.OnDrawButtonBarArea(e);
		}

		private ButtonBarFormatStyle GetPaintStyle(ButtonBarArea area, object areaItem)
		{
			// Layers are combined in a fixed order: the RefreshPaintStyle() result, groupsFormatStyle, the
			// group's FormatStyle, then le on focus. areaItem must be a ButtonBarItem for the Item
			// area and a ButtonBarGroup for every other area, or the cast throws.
			ButtonBarFormatStyle p = createDefaultFormatStyle();

			if (area == ButtonBarArea.GroupHeader)
			{
				ButtonBarGroup g = (ButtonBarGroup)areaItem;

				ButtonBarFormatStyle oFont = null;
				oFont = p.Combine(groupsFormatStyle);
				ButtonBarFormatStyle oGroupStyle = oFont.Combine(g.FormatStyle);

				// The focus layer le is added only when both the control and the group are
				// enabled, so a disabled group under the mouse keeps its normal style.
				bool enabled = Enabled && g.Enabled;
				if (g.state == ItemState.Focus ||
					g.state == ItemState.SelectedFocus)
				{
					if (enabled)
					{
						oGroupStyle = oGroupStyle.Combine(le);
					}
				}

				return oGroupStyle;
			}
			else
			{
				ButtonBarGroup group = null;
				ButtonBarItem item = null; 
				
				if (area == ButtonBarArea.Item)
				{
					item = (ButtonBarItem)areaItem;
					group = item.Group;
				}
				else
				{
					group = (ButtonBarGroup)areaItem;
				}

				ButtonBarFormatStyle oItemTextsFormatStyle = p.Combine(itemsFormatStyle);
				oItemTextsFormatStyle = oItemTextsFormatStyle.Combine(group.ItemsFormatStyle);

				if (area == ButtonBarArea.Item)
				{
					ButtonBarFormatStyle oItemStyle = oItemTextsFormatStyle.Combine(item.FormatStyle);

					// Item layers go in this order: the RefreshPaintStyle() result, itemsFormatStyle, the
					// group's ItemsFormatStyle, the item's FormatStyle, then selectedItemFormatStyle for Selected, hoverItemFormatStyle
					// for Focus, and selectedItemFormatStyle followed by hoverItemFormatStyle for SelectedFocus.
					if (item.state == ItemState.Selected)
					{
						oItemStyle = oItemStyle.Combine(selectedItemFormatStyle);
					}
					else if (item.state == ItemState.Focus)
					{
						oItemStyle = oItemStyle.Combine(hoverItemFormatStyle);
					}
					else if (item.state == ItemState.SelectedFocus)
					{
						oItemStyle = oItemStyle.Combine(selectedItemFormatStyle);
						oItemStyle = oItemStyle.Combine(hoverItemFormatStyle);
					}

					return oItemStyle;
				}
				else
				{
					// GroupBackground and any other non-item area get the items style without
					// per-item or state layers.
					return oItemTextsFormatStyle;
				}
			}
		}

		internal Brush GetBackgroundBrush(ButtonBarArea area, object areaItem)
		{
			// The Group area builds its brush from groupsBackgroundFormatStyle over itemsArea and ignores areaItem. Unmatched
			// areas return null.
			if (area == ButtonBarArea.Group)
			{
				ButtonBarFormatStyle oStyle = new ButtonBarFormatStyle(groupsBackgroundFormatStyle);
				return oStyle.GetBrush(itemsArea);
			}
			else if (area == ButtonBarArea.GroupHeader)
			{
				ButtonBarFormatStyle oStyle = GetPaintStyle(area, areaItem);
				ButtonBarGroup oGroup = (ButtonBarGroup)areaItem;
				if (oStyle != null)
				{
					return oStyle.GetBrush(oGroup.Bounds);	
				}
			}
			else if (area == ButtonBarArea.Item)
			{
				ButtonBarItem oItem = null;
				oItem = (ButtonBarItem)areaItem;
				ButtonBarFormatStyle oStyle = GetPaintStyle(area, areaItem);
				return oStyle.GetBrush(oItem.GetActualBounds());
			}
			else if (area == ButtonBarArea.GroupBackground)
			{
				ButtonBarGroup oGroup = null;
				oGroup = (ButtonBarGroup)areaItem;
				ButtonBarFormatStyle oStyle = GetPaintStyle(area, areaItem);
				return oStyle.GetBrush(itemsArea);
			}

			return null;
		}

		internal Color GetBackColor(ButtonBarArea area, object areaItem)
		{
			// The Group area returns the control's BackColor. Unmatched areas return Color.Empty.
			if (area == ButtonBarArea.Group)
			{
				return BackColor;
			}
			else if (area == ButtonBarArea.GroupHeader)
			{
				ButtonBarFormatStyle oStyle = GetPaintStyle(area, areaItem);
				ButtonBarGroup oGroup = (ButtonBarGroup)areaItem;
				if (oStyle != null)
				{
					return oStyle.BackColor;
				}
			}
			else if (area == ButtonBarArea.Item)
			{
				ButtonBarItem oItem = null;
				oItem = (ButtonBarItem)areaItem;
				ButtonBarFormatStyle oStyle = GetPaintStyle(area, areaItem);
				return oStyle.BackColor;
			}
			else if (area == ButtonBarArea.GroupBackground)
			{
				ButtonBarGroup oGroup = null;
				oGroup = (ButtonBarGroup)areaItem;
				ButtonBarFormatStyle oStyle = GetPaintStyle(area, areaItem);
				return oStyle.BackColor;
			}

			return Color.Empty;
		}

		internal Brush GetForegroundBrush(ButtonBarArea area, object areaItem)
		{
			createDefaultFormatStyle();

			if (area == ButtonBarArea.GroupHeader)
			{
				ButtonBarGroup oGroup = (ButtonBarGroup)areaItem;
				ButtonBarFormatStyle oStyle = GetPaintStyle(area, areaItem);
				return oStyle.GetForeBrush();
			}
			else
			{
				// Every area except GroupHeader is treated as an item, so areaItem must then be a
				// ButtonBarItem.
				ButtonBarItem oItem = (ButtonBarItem)areaItem;
				ButtonBarFormatStyle oStyle = GetPaintStyle(area, areaItem);
				return oStyle.GetForeBrush();
			}
		}

		internal Color GetForeColor(ButtonBarArea area, object areaItem)
		{
			createDefaultFormatStyle();
			
			if (area == ButtonBarArea.GroupHeader)
			{
				ButtonBarGroup oGroup = (ButtonBarGroup)areaItem;
				ButtonBarFormatStyle oStyle = GetPaintStyle(area, areaItem);
				return oStyle.ForeColor;
				
			}
			else 
			{
				ButtonBarItem oItem = (ButtonBarItem)areaItem;
				ButtonBarFormatStyle oStyle = GetPaintStyle(area, areaItem);
				return oStyle.ForeColor;
			}
		}

		internal void PaintAreaInternal(Graphics g, ButtonBarArea area, object areaItem)
		{
			// The Group area repaints the whole client area and returns before any style is built.
			if (area == ButtonBarArea.Group)
			{
				PaintControl(g, ClientRectangle, false);
				return;
			}

			ButtonBarFormatStyle paintStyle = createDefaultFormatStyle();
			
			ButtonBarGroup group = null;
			ButtonBarItem item = null;

			if (area == ButtonBarArea.Item)
			{
				item = (ButtonBarItem)areaItem;
				group = item.Group;
			}
			else
			{
				group = (ButtonBarGroup)areaItem;
			}
			if (area == ButtonBarArea.GroupHeader)
			{
				ButtonBarFormatStyle localPaintStyle = null;
				localPaintStyle = paintStyle.Combine(groupsFormatStyle);
				
				ButtonBarFormatStyle localGroupPaintStyle = localPaintStyle.Combine(group.FormatStyle);
				PaintGroup(g, group, group.Bounds, localGroupPaintStyle, false);
				// Each style combined here is released once the header has been painted.
				localGroupPaintStyle.Dispose();
				localPaintStyle.Dispose();
			}
			else
			{
				ButtonBarFormatStyle itemTextsFormatStyle = paintStyle.Combine(itemsFormatStyle);
				itemTextsFormatStyle = itemTextsFormatStyle.Combine(group.ItemsFormatStyle);

				if (area == ButtonBarArea.GroupBackground)
				{
                    // The caller's clip is saved and restored after painting, so later drawing on
                    // g is not confined to this region.
                    System.Drawing.Region oldRegion = g.Clip;
                    Region rep = new Region(itemsArea);
				    g.Clip = rep;

					if (this.extendBackgroundToEdge)
					{
						// With extendBackgroundToEdge set, the area stretches from itemsArea to the far edge of clientArea. A
						// horizontal bar with itemsArea.Left 0 and clientArea.Right 200 gives a width of 200; a
						// vertical bar with itemsArea.Top 30 and clientArea.Bottom 300 gives a height of 270.
						Rectangle groupRect = itemsArea;

						if (jw == ButtonBarOrientation.Horizontal)
						{
							groupRect.Width = clientArea.Right - itemsArea.Left;
						}
						else
						{
							groupRect.Height = clientArea.Bottom - itemsArea.Top;
						}

						rep.Dispose();
						rep = new Region(groupRect);
						g.Clip = rep;

						PaintBarArea(g, groupRect, itemTextsFormatStyle.GetBrush(groupRect), itemsArea);
					}
					else
					{
						PaintBarArea(g, itemsArea, itemTextsFormatStyle.GetBrush(itemsArea), itemsArea);
					}
					
					g.Clip = oldRegion;
					if (rep != null)
					{
						rep.Dispose();
						rep = null;
					}
				}
				else
				{
					ButtonBarFormatStyle si = itemTextsFormatStyle.Combine(item.FormatStyle);
					// Large icon items are painted at GetActualBounds(). Other views use the
					// overload that takes no bounds.
					if (group.View == ButtonBarView.LargeIcons)
					{
						PaintLargeIconItem(g, item, si, false);
					}
					else
					{
						PaintSmallIconItem(g, item, item.GetActualBounds(), si, false);
					}
					si.Dispose();
				}
				itemTextsFormatStyle.Dispose();
			}

			paintStyle.Dispose();
		}

		private void PaintGroup(Graphics g, ButtonBarGroup group, Rectangle groupRect, ButtonBarFormatStyle groupStyle, bool isGroupNarrow)
		{
			VisualStyle visualStyle = GetVisualStyle(ThemedArea.Groups);
			
			Rectangle textBounds = new Rectangle(
				groupRect.Left + 2,
				groupRect.Top + 2,
				groupRect.Width - 4,
				groupRect.Height - 4
				);

			// Together with the 2-pixel inset above, the text gets 4 pixels on the left and 2 on
			// every other side. For a header at (0, 0, 100, 24), textBounds becomes (4, 2, 94,
			// 20).
			textBounds.X += 2;
			textBounds.Width -= 2;
			bool horizontalText = false;
			
			if (jw == ButtonBarOrientation.Horizontal)
			{
				horizontalText = true;
			}

			bool paintStateFocused = false;
			bool enabledGroup = group.Enabled && Enabled;
			bool paintStateSelected = false;

			float textRotation = 90;

			GroupAppearance localGroupAppearance = groupAppearance;

			ButtonBarFormatStyle stateStyle = groupStyle;
			Rectangle actualTextBounds = Rectangle.Empty;
			
			if (group.state == ItemState.Focus)
			{
				paintStateFocused = true;

				// PopUp headers stay PopUp on hover only in Office2003. Other styles draw the
				// hovered header as Standard.
				if (groupAppearance == GroupAppearance.PopUp &&
					visualStyle != Janus.Windows.ButtonBar.VisualStyle.Office2003)
					localGroupAppearance = GroupAppearance.Standard;

				stateStyle = groupStyle.Combine(le);				
			}
			else if (group.state == ItemState.Selected ||
                     group.state == ItemState.SelectedFocus)
			{
                // Office2003 shows a selected header with the focus look and the le layer. Other
                // styles mark it selected and keep groupStyle.
                if (visualStyle == Janus.Windows.ButtonBar.VisualStyle.Office2003)
                {
                    paintStateFocused = true;

                    stateStyle = groupStyle.Combine(le);
                }
                else
					paintStateSelected = true;
			}

			this.framePainter.SetBackColor(stateStyle.BackColor);
			// The border test below reads as (not focused and PopUp) or Flat or Office2003,
			// because && binds tighter than ||. A focused PopUp header outside Office2003 was
			// already switched to Standard above, so it takes the all-edges branch.
			BorderFlags borderFlagsResult = BorderFlags.None;

			// Determine the correct borders
			if (!paintStateFocused && localGroupAppearance == Janus.Windows.ButtonBar.GroupAppearance.PopUp ||
				localGroupAppearance == Janus.Windows.ButtonBar.GroupAppearance.Flat || visualStyle == Janus.Windows.ButtonBar.VisualStyle.Office2003
				)
			{
				if (jw == ButtonBarOrientation.Vertical)
				{
					if ((group.index == 0) &&
						(BorderStyleInternal == Janus.Windows.ButtonBar.BorderStyle.None))
					{
						borderFlagsResult |= BorderFlags.Top;
					}

					// Should we paint the left?
					if (BorderStyleInternal == Janus.Windows.ButtonBar.BorderStyle.None)
					{
						borderFlagsResult |= BorderFlags.Left;
					}

                    // Determine if the top needs to be painted...
                    if (groupRect.Top == itemsArea.Bottom)
                    {
                        borderFlagsResult |= BorderFlags.Top;
                    }

                    // Determine if the bottom needs to be painted...
					if ((BorderStyleInternal != Janus.Windows.ButtonBar.BorderStyle.Flat &&
						 groupRect.Bottom == clientArea.Bottom) ||
						(groupRect.Bottom != clientArea.Bottom))
					{
						// Taken together this adds the bottom edge unless the header ends exactly
						// at clientArea.Bottom while the effective border style is Flat.
						borderFlagsResult |= BorderFlags.Bottom;
					}
					
					// Determine if the right needs to be painted...
					if ((groupRect.Right != clientArea.Right) ||
						(BorderStyleInternal != Janus.Windows.ButtonBar.BorderStyle.Flat &&
						 visualStyle != Janus.Windows.ButtonBar.VisualStyle.Office2003))
					{
						// The right edge is left off only when the header ends exactly at clientArea.Right
						// and either the border style is Flat or the visual style is Office2003.
						borderFlagsResult |= BorderFlags.Right;
					}
				}
				else
				{
					if (group.index == 0 &&
						(BorderStyleInternal == Janus.Windows.ButtonBar.BorderStyle.None))
					{
						borderFlagsResult |= BorderFlags.Left;
					}

					if (BorderStyleInternal == Janus.Windows.ButtonBar.BorderStyle.None)
					{
						borderFlagsResult |= BorderFlags.Bottom;
					}

					// We need to draw the left border , if we are at the
					// right size of a group
                    if (groupRect.Left == itemsArea.Right)
					{
						borderFlagsResult |= BorderFlags.Left;
					}

					// Right Border
					if ((BorderStyleInternal != Janus.Windows.ButtonBar.BorderStyle.Flat &&
 						 groupRect.Right == clientArea.Right ||
						 groupRect.Right != clientArea.Right)
						)
					{
						// As with the bottom edge of a vertical bar, the right edge is added
						// unless the header ends at clientArea.Right with a Flat effective border.
						borderFlagsResult |= BorderFlags.Right;
					}

					// Top border
					if (groupRect.Top == clientArea.Top &&
						BorderStyle == Janus.Windows.ButtonBar.BorderStyle.None)
					{
						borderFlagsResult |= BorderFlags.Top;
					}
				}

				// With sliced theming officePainter.DrawText draws the whole header further down, so the framePainter
				// background is skipped here. Office2003 always draws with Flat appearance,
				// whatever groupAppearance holds.
				if (!IsThemedArea(ThemedArea.Groups))
				{
					if (visualStyle == Janus.Windows.ButtonBar.VisualStyle.Office2003)
					{
						this.framePainter.DrawBackground(g, 
							groupRect, 
							paintStateFocused,
							paintStateSelected,
							Janus.Windows.ButtonBar.GroupAppearance.Flat, 
							borderFlagsResult, 
							stateStyle);
					}
					else
					{
						this.framePainter.DrawBackground(g, 
							groupRect, 
							paintStateFocused,
							paintStateSelected,
							localGroupAppearance, 
							borderFlagsResult, 
							stateStyle);
					}
				}
			}
			else  // Standard or office Here. Notice we pass all edges in, which will force
				// FramePainter to draw all edges.
			{
				borderFlagsResult = BorderFlags.All;

				if (!IsThemedArea(ThemedArea.Groups))
				{
					this.framePainter.DrawBackground(g, 
						groupRect, 
						paintStateFocused,
						paintStateSelected,
						localGroupAppearance,
						borderFlagsResult,
						stateStyle);
				}
			}

			Image lposSmallImage = GetImage(group);
			if (lposSmallImage != null ||
				group.Icon != null)
			{
				Size nSize = GetSize(group);
				int nIconHeight = nSize.Height;
				int nIconWidth = nSize.Width;

				// Integer division centres the image. A 24-pixel-high header with a 16-pixel image
				// puts the image top 4 pixels below groupRect.Top.
				int nTop = (int)((groupRect.Height - nIconHeight)/2) + groupRect.Top;
				int nLeft = (int)((groupRect.Width - nIconWidth)/2) + groupRect.Left;

				if (group.ImageAlignment == Alignment.Near)
				{
					if (!horizontalText)
					{
						// actualTextBounds holds the image rectangle. In a vertical bar a Near
						// image sits 5 pixels in; the text starts 4 pixels after it and loses the
						// image width plus 9. With a 16-pixel image at Left + 5, the text starts
						// at Left + 25.
						actualTextBounds = new Rectangle(groupRect.Left + 5, nTop, nIconWidth, nIconHeight);
						textBounds.X = actualTextBounds.Right + 4;
						textBounds.Width -= (actualTextBounds.Width + 9);
					}
					else
					{
						// In a horizontal bar the image sits 4 pixels below the top. The text
						// moves below it and loses the image height plus 8.
						actualTextBounds = new Rectangle(nLeft, groupRect.Top + 4, nIconWidth, nIconHeight);
						textBounds.Y = actualTextBounds.Bottom + 4;
						textBounds.Height -= (actualTextBounds.Height + 8);
					}
				}
				else if (group.ImageAlignment == Alignment.Far)
				{
					if (!horizontalText)
					{
						actualTextBounds = new Rectangle(groupRect.Right - nIconWidth - 5, nTop, nIconWidth, nIconHeight);
						textBounds.Width -= actualTextBounds.Width + 9;
					}
					else
					{
						actualTextBounds = new Rectangle(nLeft, groupRect.Bottom - nIconHeight - 4, nIconWidth, nIconHeight);

						if (group.TextAlignment == Alignment.Far)
						{
							textBounds.Height = actualTextBounds.Top - 4;
						}
						textBounds.Height -= (actualTextBounds.Height + 8);
					}
				}
				else
				{
					// Centred images leave textBounds unchanged, so image and text share the same
					// area.
					actualTextBounds = new Rectangle(nLeft, nTop, nIconWidth, nIconHeight);
				}

				// The image is drawn here only without sliced theming. Otherwise it is handed to
				// officePainter.DrawText below together with the text.
				if (!IsThemedArea(ThemedArea.Groups))
				{
					int nTextIndex = GetImageIndex(group);
					DrawingHelper.DrawImage(g, 
										 group.Icon, 
										 lposSmallImage,
										 nTextIndex,
										 this.smallImageList,
										 enabledGroup, 
										 actualTextBounds,
										 groupStyle.BackColor);
				}
			}

			StringFormat oFormat = new StringFormat();

			if (group.TextAlignment == Alignment.Near)
			{
				oFormat.Alignment = StringAlignment.Near;
			}
			else if (group.TextAlignment == Alignment.Far)
			{
				oFormat.Alignment = StringAlignment.Far;
			}
			else 
			{
				oFormat.Alignment = StringAlignment.Center;
			}

			// Don't keep track of the words, and adjust the width of the box to the exact width of the text
			oFormat.FormatFlags |= StringFormatFlags.NoWrap;

			// Center Vertically
			oFormat.LineAlignment |= StringAlignment.Center;

			// Trim horizontally with ...
			oFormat.Trimming = StringTrimming.EllipsisCharacter;

			// If the group is narrow, rotate
			if (horizontalText)
			{
				if (isGroupNarrow)
				{
					// Make vertical
					oFormat.FormatFlags = StringFormatFlags.DirectionVertical;
					// This assignment replaces the NoWrap flag set above rather than adding to it.
					textRotation = 0;

                    if (!IsThemedArea(ThemedArea.Groups))
                    {
                        DrawGroupText(g, group, textBounds, oFormat, stateStyle);
                        return;
                    }                    
                }
			}

			System.Drawing.Font renderFont = stateStyle.GetFont(Font);

			if (IsThemedArea(ThemedArea.Groups))
			{
				if (officePainter == null)
				{
					officePainter = new Janus.Windows.ButtonBar.Internal.Office2003Painter(
						themeImages.Images[0],
						themeImages.Images[1],
						themeImages.Images[2],
						themeImages.Images[3]
						);
				}

				officePainter.DrawText(g,
									   groupRect,
									   actualTextBounds,
									   textBounds,
									   renderFont,
									   group.Text,
									   paintStateFocused,
									   paintStateSelected,
									   lposSmallImage,
									   group.Icon,
									   enabledGroup,
									   oFormat,
									   stateStyle.GetForeBrush(),
									   textRotation,
									   isGroupNarrow,
									   visualStyle,
									   borderFlagsResult
					);

				if (!enabledGroup)
				{
					if (isGroupNarrow)
					{
						// Offsetting by (1, 1) first cancels the (-1, -1) shift inside DrawText,
						// so the dark text sits on the original bounds and the light copy one
						// pixel lower right.
						textBounds.Offset(1, 1);
						DrawText(g, stateStyle.BackColor, group.Text, renderFont, oFormat, textBounds, false, stateStyle.ForeColorAlphaMode);
					}
				}
			}
			else
			{
				// In this branch the method draws text only for narrow groups. A narrow group in a
				// horizontal bar has already returned through DrawVerticalGroupText, so this
				// covers vertical bars.
				if (isGroupNarrow)
                {
                    if (enabledGroup)
                    {
                        if (stateStyle.GetForeBrush() != null)
                        {
                            g.DrawString(group.Text, renderFont, stateStyle.GetForeBrush(), textBounds, oFormat);
                        }
                    }
                    else
					{
						textBounds.Offset(1, 1);

						bool flat = false;
						if (groupAppearance == Janus.Windows.ButtonBar.GroupAppearance.Flat)
							flat = true;

						// flat goes in as the disabled argument. A disabled group with Flat
						// appearance is drawn in GrayText; any other disabled group is embossed
						// from the state back colour.
						this.DrawText(g, stateStyle.BackColor, group.Text, renderFont, oFormat, textBounds, flat, stateStyle.ForeColorAlphaMode);
					}
				}
			}

			oFormat.Dispose();
			oFormat = null;
		}

		private void InvalidateItemImage(ButtonBarItem item)
		{
			// Nothing is invalidated while selectedGroup is null.
			if (selectedGroup != null)
			{
				Invalidate(item.GetActualBounds());
				if (selectedGroup.View == ButtonBarView.LargeIcons)
				{
					// Large icon items also invalidate GetBounds(), not just the image area.
					Invalidate(item.GetBounds());
				}
				// Update repaints at once, so the image change shows immediately.
				Update();
			}
		}

		/// <summary>
		/// Indicates whether the image of the items should be painted with
		/// a shadow when the mouse hovers over them.
		/// </summary>
		[Description("Indicates whether the image of the items should be painted with a shadow when the mouse hovers over them.")]
		[DefaultValue(false)]
		public bool ShadowOnHover
		{
			get
			{
				return ke;
			}
			set
			{
				if (value != ke)
				{
					// Only the flag is stored and no repaint is requested, so the change shows on
					// the next paint.
					ke = value;
				}
			}
		}

		/// <summary>
		/// Finds the <see cref="ButtonBarLayout"/> with the specified key.
		/// </summary>
		/// <param name="key">The key index of the <see cref="ButtonBarLayout"/> to be retrieved.</param>
		/// <returns>The <see cref="ButtonBarLayout"/> at the specified key.</returns>
		public ButtonBarLayout FindLayout(string key)
		{
			return this.FindLayout(Layouts, key);
		}

		private ButtonBarLayout FindLayout(ButtonBarLayoutCollection Layouts, string key)
		{
			foreach (ButtonBarLayout layout in Layouts)
			{
				// Keys match case-insensitively under the invariant culture. The search is depth
				// first, with a layout checked before its children, so with duplicate keys the
				// first one in that order wins. A null key matches only a layout whose Key is
				// null.
				if (string.Compare(layout.Key, key, true, CultureInfo.InvariantCulture) == 0)
				{
					return layout;
				}
				else
				{
					ButtonBarLayout nestedLayout = FindLayout(layout.ChildLayouts, key);
					if (nestedLayout != null)
					{
						return nestedLayout;
					}
				}
			}

			// Returns null when nothing matches, including for an empty collection.
			return null;
		}

		internal void PaintBar(Graphics g, Rectangle paintRectangle, Rectangle innerRectangle)
		{
			// With sliced theming no brush is needed, because PaintBarArea draws from officePainter.
			if (IsThemedArea(ThemedArea.Background))
			{
				PaintBarArea(g, paintRectangle, null, innerRectangle);
			}
			else
			{
				if (selectedGroup == null)
				{
					// Nothing is painted while selectedGroup is null.
					return;
				}

				ButtonBarFormatStyle paintStyle = createDefaultFormatStyle();

                // Layers go in this order: the paint style, GroupsBackgroundFormatStyle, then the
                // selected group's BackgroundFormatStyle.
                ButtonBarFormatStyle groupStyle = paintStyle.Combine(GroupsBackgroundFormatStyle);
                ButtonBarFormatStyle selectedFormatStyle = groupStyle.Combine(SelectedGroup.BackgroundFormatStyle);
                     
			    PaintBarArea(g, paintRectangle, selectedFormatStyle.GetBrush(paintRectangle), innerRectangle);
			}
		}

		private void PaintBarArea(Graphics g, Rectangle paintRectangle, Brush backgroundBrush, Rectangle innerRectangle)
		{ 
			if (IsThemedArea(ThemedArea.Background))
			{
				Rectangle boundsToPaint = System.Drawing.Rectangle.Intersect(innerRectangle, paintRectangle);

				// Nothing is drawn when the inner and paint rectangles do not overlap.
				if (boundsToPaint.Width == 0 || boundsToPaint.Height == 0)
				{
					return;
				}

				if (officePainter == null)
				{
					officePainter = new Janus.Windows.ButtonBar.Internal.Office2003Painter(
						themeImages.Images[0],
						themeImages.Images[1],
						themeImages.Images[2],
						themeImages.Images[3]
						);
				}

				VisualStyle oVisualStyle = this.GetVisualStyle(ThemedArea.Background);
				float rotation = 0;
				if (jw == ButtonBarOrientation.Horizontal)
				{
					// Horizontal bars rotate the themed brush by 90 degrees.
					rotation = 90;
				}
				System.Drawing.Brush textBrush = officePainter.GetBrush(clientArea, oVisualStyle, rotation);

				if (textBrush != null)
				{
					g.FillRectangle(textBrush, boundsToPaint);
					// The themed brush is made on each call and disposed here. The brush passed in
					// for the other branch is not disposed by this method.
					textBrush.Dispose();
					textBrush = null;
				}
			}
			else
			{
				Rectangle boundsToPaint = System.Drawing.Rectangle.Intersect(innerRectangle, paintRectangle);

				if (boundsToPaint.Width == 0 || boundsToPaint.Height == 0)
				{
					return;
				}

				// A null brush skips the fill, but the background image is still drawn.
				if (backgroundBrush != null)
				{
					g.FillRectangle(backgroundBrush, boundsToPaint);	
				}

				Image backgroundImage = EffectiveBackgroundImage;
				ImageDrawMode imageStyle = EffectiveBackgroundImageMode;
				if (backgroundImage != null)
				{
					// The image is placed against the full paintRectangle, so tiles and centring
					// stay aligned whichever part is repainted. Modes other than these three draw
					// no image.
					switch (imageStyle)
					{
						case ImageDrawMode.Centered:
							this.PaintCenteredImage(g, backgroundImage, paintRectangle, boundsToPaint);
							break;							
						case ImageDrawMode.Stretched:
							PaintStrechedImage(g, backgroundImage, paintRectangle, boundsToPaint);
							break;
						case ImageDrawMode.Tiled:
							PaintTiledImage(g, backgroundImage, paintRectangle, boundsToPaint);
							break;
					}

				}
			}
		}

		private void PaintTiledImage(Graphics g, Image tileImage, Rectangle paintRect, Rectangle clipRect)
		{
			int nXStep = paintRect.X;
			int nYStep = paintRect.Y;
			// Rows run top to bottom, each starting again at paintRect.X, and the last tile in a
			// row or column may run past the edge. For a 100-pixel-wide area and a 32-pixel tile,
			// tiles start at 0, 32, 64 and 96. Image width and height must be above zero, or the
			// loops never advance.
			while (nYStep < paintRect.Bottom)
			{
				while (nXStep < paintRect.Right)
				{
					Rectangle r = new Rectangle(
						nXStep,
						nYStep, 
						tileImage.Width,
						tileImage.Height
						);

					g.DrawImage(tileImage, r, 0, 0, tileImage.Width, tileImage.Height, GraphicsUnit.Pixel);

					nXStep += tileImage.Width;
				}

				nXStep = paintRect.X;
				nYStep += tileImage.Height;			
			}
		}

		private void PaintCenteredImage(Graphics g, Image centerImage, Rectangle paintRect, Rectangle clipRect)
		{
			// Integer division centres the image, so a 50-pixel image in a 200-pixel area starts
			// 75 pixels in. A larger image gets a negative offset and overhangs both sides
			// equally.
			int nIX = paintRect.X + (int)((paintRect.Width - centerImage.Width) / 2);
			int nIY = paintRect.Y + (int)((paintRect.Height - centerImage.Height) / 2);

			g.DrawImage(centerImage, new Rectangle(nIX, nIY, centerImage.Width, centerImage.Height), 0, 0, centerImage.Width, centerImage.Height, GraphicsUnit.Pixel);
		}

		private void PaintStrechedImage(Graphics g, Image backgroundImage, Rectangle paintRect, Rectangle clipRect)
		{
			// The whole image is scaled to paintRect without keeping its aspect ratio.
			g.DrawImage(backgroundImage, paintRect, 0, 0, backgroundImage.Width, backgroundImage.Height, GraphicsUnit.Pixel);
		}

		#region Events

		/// <summary>Event fired when a new <see cref="ButtonBarGroup"/> is about to be selected by either a programmatic modification or user interaction.</summary>
		/// <remarks>This event is fired before the <see cref="GroupSelected"/> event.</remarks>
		[Description("Event fired when a new ButtonBarGroup is about to be selected by either a programmatic modification or user interaction.")]
		public event GroupCancelEventHandler SelectingGroup
		{
			add	{ Events.AddHandler(kf, value); }
			remove	{ Events.RemoveHandler(kf, value); }
		}

		/// <summary>Occurs before the <see cref="SelectingGroup"/> event can occur.</summary>
		protected virtual void OnSelectingGroup( GroupCancelEventArgs e ) 
		{
			// e.Cancel is not read here, so the caller must check it after this returns. Overrides
			// of these On methods should call the base method, or attached handlers are not
			// invoked.
			GroupCancelEventHandler handler = (GroupCancelEventHandler) Events[kf];

			if (handler != null) 
			{
				handler(this, e);
			}
		}

		/// <summary>Event fired when a new <see cref="ButtonBarGroup"/> is selected by either a programmatic modification or user interaction.</summary>
		/// <remarks>This event is fired after the <see cref="SelectingGroup"/> event.</remarks>
		[Description("Event fired when a new ButtonBarGroup is selected by either a programmatic modification or user interaction.")]
		public event EventHandler GroupSelected
		{
			add	{ Events.AddHandler(kg, value); }
			remove	{ Events.RemoveHandler(kg, value); }
		}

		/// <summary>Occurs after the <see cref="GroupSelected"/> event.</summary>
		protected virtual void OnGroupSelected( EventArgs e ) 
		{
			EventHandler handler = (EventHandler) Events[kg];

			if (handler != null) 
			{
				handler(this, e);
			}
		}

		/// <summary>Event fired when a new <see cref="ButtonBarItem"/> is about to be selected by either a programmatic modification or user interaction.</summary>
		/// <remarks>This event is fired before the <see cref="ItemSelected"/> event.</remarks>
		[Description("Event fired when a new ButtonBarItem is about to be selected by either a programmatic modification or user interaction.")]
		public event ItemCancelEventHandler SelectingItem
		{
			add	{ Events.AddHandler(kh, value); }
			remove	{ Events.RemoveHandler(kh, value); }
		}

		/// <summary>Occurs before the <see cref="SelectingItem"/> event can occur.</summary>
		protected virtual void OnSelectingItem( ItemCancelEventArgs e ) 
		{
			// e.Cancel is left for the caller to check after this returns.
			ItemCancelEventHandler handler = (ItemCancelEventHandler) Events[kh];

			if (handler != null) 
			{
				handler(this, e);
			}
		}

		/// <summary>Event fired when a new <see cref="ButtonBarItem"/> is selected by either a programmatic modification or user interaction.</summary>
		/// <remarks>This event is fired after the <see cref="SelectingItem"/> event.</remarks>
		[Description("Event fired when a new ButtonBarItem is selected by either a programmatic modification or user interaction.")]
		public event EventHandler ItemSelected
		{
			add	{ Events.AddHandler(ki, value); }
			remove	{ Events.RemoveHandler(ki, value); }
		}

		/// <summary>Occurs after the <see cref="ItemSelected"/> event.</summary>
		protected virtual void OnItemSelected( EventArgs e ) 
		{
			EventHandler handler = (EventHandler) Events[ki];

			if (handler != null) 
			{
				handler(this, e);
			}
		}

		/// <summary>Event fired when the user clicks on a <see cref="ButtonBarItem"/>.</summary>
		/// <example>
		/// This sample demonstrates how to handle the <B>ItemClick</B> event:
		/// <code lang="C#">
		/// this.buttonBar.ItemClick += new Janus.Windows.ButtonBar.ItemEventHandler(this.buttonBar_ItemClick);
		/// 
		/// private void buttonBar_ItemClick(System.Object sender, 
		///                                  Janus.Windows.ButtonBar.ItemEventArgs e)
		/// {
		/// 	MessageBox.Show(e.Item.ToString());
		/// }
		/// </code>
		/// <code lang="VB">
		/// AddHandler Me.MyButtonBar.ItemClick, New GroupEventHandler(AddressOf Me.buttonBar_ItemClick)
		/// 
		/// Private Sub buttonBar_ItemClick(ByVal sender As Object, ByVal e As Janus.Windows.ButtonBar.ItemEventArgs)
		/// 	MessageBox.Show(e.Item.ToString)
		/// End Sub
		/// </code>
		/// </example>
		[Description("Event fired when the user clicks on a ButtonBarItem.")]
		public event ItemEventHandler ItemClick
		{
			add	{ Events.AddHandler(kj, value); }
			remove	{ Events.RemoveHandler(kj, value); }
		}

		/// <summary>Occurs when a new <see cref="ButtonBarItem"/> is clicked by the user.</summary>
		protected virtual void OnItemClick( ItemEventArgs e ) 
		{
			ItemEventHandler handler = (ItemEventHandler) Events[kj];

			if (handler != null) 
			{
				handler(this, e);
			}
		}

		/// <summary>Event fired when the user clicks on a <see cref="ButtonBarGroup"/>.</summary>
		/// <seealso cref="GroupRenamed"/>
		[Description("Event fired when the user clicks on a ButtonBarGroup.")]
		public event GroupEventHandler GroupClick
		{
			add	{ Events.AddHandler(kk, value); }
			remove	{ Events.RemoveHandler(kk, value); }
		}

		/// <summary>Occurs when a new <see cref="ButtonBarGroup"/> is clicked by the user.</summary>
		protected virtual void OnGroupClick( GroupEventArgs e ) 
		{
			GroupEventHandler handler = (GroupEventHandler) Events[kk];

			if (handler != null) 
			{
				handler(this, e);
			}
		}

		/// <summary>Event fired when the user renamed a <see cref="ButtonBarGroup"/>.</summary>
		[Description("Event fired when the user renamed a ButtonBarGroup.")]
		public event GroupEventHandler GroupRenamed
		{
			add	{ Events.AddHandler(kl, value); }
			remove	{ Events.RemoveHandler(kl, value); }
		}

		/// <summary>Forces the control to invoke any event handler attached to this event.</summary>
		/// <remarks>The control normally invokes this method automatically in response to a user event. This method is useful for testing the control.</remarks>
		protected virtual void OnGroupRenamed( GroupEventArgs e ) 
		{
			GroupEventHandler handler = (GroupEventHandler) Events[kl];

			if (handler != null) 
			{
				handler(this, e);
			}
		}

		/// <summary>Event fired when the user renamed a <see cref="ButtonBarItem"/>.</summary>
		/// <example>
		/// This sample demonstrates how to handle the <B>ItemRenamed</B> event:
		/// <code lang="C#">
		/// this.buttonBar.ItemRenamed += new Janus.Windows.ButtonBar.ItemEventHandler(this.buttonBar_ItemRenamed);
		/// 
		/// private void buttonBar_ItemRenamed(System.Object sender, 
		///                                    Janus.Windows.ButtonBar.ItemEventArgs e)
		/// {
		/// 	MessageBox.Show(e.Item.ToString());
		/// }
		/// </code>
		/// <code lang="VB">
		/// AddHandler Me.MyButtonBar.ItemRenamed, New GroupEventHandler(AddressOf Me.buttonBar_ItemRenamed)
		/// 
		/// Private Sub buttonBar_ItemRenamed(ByVal sender As Object, ByVal e As Janus.Windows.ButtonBar.ItemEventArgs)
		/// 	MessageBox.Show(e.Item.ToString)
		/// End Sub
		/// </code>
		/// </example>
		/// <seealso cref="ItemClick"/>
		[Description("Event fired when the user renamed a ButtonBarItem.")]
		public event ItemEventHandler ItemRenamed
		{
			add	{ Events.AddHandler(km, value); }
			remove	{ Events.RemoveHandler(km, value); }
		}

		/// <summary>Forces the control to invoke any event handler attached to this event.</summary>
		/// <remarks>The control normally invokes this method automatically in response to a user event. This method is useful for testing the control.</remarks>
		protected virtual void OnItemRenamed( ItemEventArgs e ) 
		{
			ItemEventHandler handler = (ItemEventHandler) Events[km];

			if (handler != null) 
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Occurs when a button bar area is about to be painted.
		/// </summary>
		public event DrawButtonBarAreaEventHandler DrawButtonBarArea
		{
			add { Events.AddHandler(kn, value); }
			remove { Events.RemoveHandler(kn, value); }
		}

		/// <summary>
		/// Raises the <see cref="DrawButtonBarArea"/> event
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected virtual void OnDrawButtonBarArea(DrawButtonBarAreaEventArgs e)
		{
			Janus.Windows.ButtonBar.DrawButtonBarAreaEventHandler handler = (Janus.Windows.ButtonBar.DrawButtonBarAreaEventHandler)Events[kn];

		    if (handler != null) 
            {
		        handler(this, e);
		    }
		}
        /// <summary>
        /// Occurs after a layout is loaded.
        /// </summary>
		[Description("Occurs after a layout is loaded.")]
		public event EventHandler LayoutLoad
		{
			add { Events.AddHandler(ko, value); }
			remove { Events.RemoveHandler(ko, value); }
		}

		/// <summary>
		/// Raises the <see cref="LayoutLoad"/> event
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected virtual void OnLayoutLoad(EventArgs e)
		{
            EventHandler handler = (EventHandler)Events[ko];

		    if (handler != null) 
            {
		        handler(this, e);
		    }
		}
        /// <summary>
        /// Occurs after the CurrentLayout property has changed.
        /// </summary>
		[Description("Occurs after the CurrentLayout property has changed.")]
        public event EventHandler CurrentLayoutChanged
        {
            add { Events.AddHandler(kp, value); }
            remove { Events.RemoveHandler(kp, value); }
        }

        /// <summary>
        /// Raises the <see cref="CurrentLayoutChanged"/> event
        /// </summary>
        /// <param name="e">EventArgs</param>
	    protected virtual void OnCurrentLayoutChanged(EventArgs e)
	    {
            EventHandler handler = (EventHandler)Events[kp];

            if (handler != null)
            {
                handler(this, e);
            }	
	    }
        /// <summary>
        /// Occurs before the CurrentLayout property changes
        /// </summary>
		[Description("Occurs before the CurrentLayout property changes")]
        public event CancelEventHandler CurrentLayoutChanging
        {
            add { Events.AddHandler(kq, value); }
            remove { Events.RemoveHandler(kq, value); }
        }

	    protected virtual void OnCurrentLayoutChanging(CancelEventArgs e)
	    {
            // e.Cancel is left for the caller to check after this returns.
            CancelEventHandler handler = (CancelEventHandler)Events[kq];

            if (handler != null)
            {
                handler(this, e);
            }	
	    }

		#endregion
	}

	#endregion
}
