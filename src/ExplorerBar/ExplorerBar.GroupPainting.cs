/*
 * Paints the group headers of the ExplorerBar control and animates a group body as it opens or
 * closes, and also holds a few appearance properties. DrawGroup paints one header: it lays out the
 * caption, image and button rectangles, then either paints its own header body and buttons or
 * hands the background to the themed path, and draws text, image and a focus cue. DrawExpandButton
 * and DrawCloseButton share one pattern: they choose a frame by header visual style and theme,
 * then recolour a black glyph through RemapRender. RenderExpandedEffect captures the area below a
 * group into bitmaps and slides it 15 px per frame, timed by HasElapsed, which shares the
 * countdown field ze with it.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml.Serialization;

using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.ExplorerBar.Design;

namespace Janus.Windows.ExplorerBar
{
	/// <summary>
	/// Displays a collection of user interface items, which may include links,
	/// shortcuts, and folders.
	/// </summary>
	public partial class ExplorerBar : Control, IJanusXmlLayoutsSupport
	{
		#region Drawing support
		/// <summary>
		/// Draws the image centred in location, mapping only exact opaque black pixels to
		/// newForeColor, so one black glyph can appear in any text colour. Centring uses integer
		/// division: a 9 px glyph in a 16 px box starts (16 - 9) / 2 = 3 px in. The image is drawn
		/// at its own pixel size and is not stretched to location.
		/// </summary>
		private void RemapRender(Graphics graphics, Image image, Rectangle location, Color newForeColor)
		{
			ImageAttributes attr = new ImageAttributes();
			ColorMap colorMap = new ColorMap();
			colorMap.NewColor = newForeColor;
			colorMap.OldColor = Color.Black;
			ColorMap[] map = new ColorMap[1];
			map[0] = colorMap;
			attr.SetRemapTable(map);
			Rectangle destRect = new Rectangle(location.Left + (location.Width - image.Width) / 2, location.Top + (location.Height - image.Height) / 2, image.Width, image.Height);
			graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attr);
		}
	
		/// <summary>
		/// Office2003 headers, or headers without a theme, get a frame and a recoloured glyph.
		/// Themed headers in other styles leave the whole button to vStyle.
		/// </summary>
		private void DrawCloseButton(Graphics graphics, ExplorerBarGroup group, ExplorerBarFormatStyle style)
		{
			// Enabled needs both the group and the control to be enabled, and the result is used
			// both for the glyph colour and for the vStyle calls.
			bool mouseDown = group.MouseDown;
			bool enabled = group.Enabled && base.Enabled;
			// Nothing is drawn when the button is hidden or its bounds were never set and are
			// still empty.
			if (group.ShowCloseButton && group.CloseButtonBounds != Rectangle.Empty)
			{
				bool visualStyle = isThemedArea(ThemedArea.GroupHeader);
				VisualStyle groupHeaderVisualStyle = GetVisualStyleByArea(ExplorerArea.GroupHeader);
				// Office2003 headers take this branch whether themed or not, while other styles
				// take it only when the header area is unthemed.
				if (!visualStyle || groupHeaderVisualStyle == VisualStyle.Office2003)
				{
					if (groupHeaderVisualStyle == VisualStyle.Office2003)
					{
						if (visualStyle)
							this.vStyle.DrawButtonBackground(graphics, group.CloseButtonBounds, mouseDown, enabled);
						else
						{
							// Unthemed Office2003 buttons have no resting frame; only a pressed
							// button gets the computed pressed fill and a highlight border.
							if (mouseDown)
							{
								Brush brush = new SolidBrush(GetPressedColor());
								graphics.FillRectangle(brush, group.CloseButtonBounds);
								BorderPainter.a(graphics, System.Drawing.SystemPens.Highlight, group.CloseButtonBounds);
								brush.Dispose();
								brush = null;
							}
						}
					}
					else
						BorderPainter.a(graphics, group.CloseButtonBounds, mouseDown, style, false);


					Image img = imageList.Images[2];
					// Enabled special groups switch the glyph to ControlText while pressed, other
					// enabled cases use the style fore colour, and a disabled button uses
					// GrayText.
					if (enabled)
					{
						if (mouseDown && group.SpecialGroup)
							this.RemapRender(graphics, img, group.CloseButtonBounds, SystemColors.ControlText);
						else
							this.RemapRender(graphics, img, group.CloseButtonBounds, style.ForeColor);
					}
					else
						this.RemapRender(graphics, img, group.CloseButtonBounds, SystemColors.GrayText);
				}
				else
					this.vStyle.DrawCloseButton(graphics, group.CloseButtonBounds, group.SpecialGroup, mouseDown, enabled);
			}
		}

		#region GetPressedColor
		/// <summary>
		/// Computes the fill of a pressed unthemed Office2003 button from the Control, Highlight
		/// and Window system colours. avg is the mean of the RGB channels scaled to 0..1; when it
		/// reaches 0.85 the colour is recomputed with Black and a factor of 1 - (avg - 0.45), so an
		/// avg of 0.9 gives 0.55, and a brighter result lowers the factor further.
		/// </summary>
		private Color GetPressedColor()
		{
			Color bodyColor = BorderPainter.a(SystemColors.Control, SystemColors.Highlight, 0.1f);
			Color pressedColor = BorderPainter.a(bodyColor, SystemColors.Window, 0.33f);
			float avg = (pressedColor.R + pressedColor.G + pressedColor.B) / 3f / 255f;
			if (avg >= 0.85f)
			{
				float delta = avg - 0.45f;
				return BorderPainter.a(BorderPainter.a(bodyColor, Color.Black, 1f - delta), SystemColors.Window, 0.33f);
			}
			return pressedColor;
		}
		#endregion

		/// <summary>
		/// mouseDown comes from the caller, not the group: DrawGroup passes whether the header is
		/// focused, and RenderExpandedEffect passes true. The expanded argument picks the glyph
		/// direction and can differ from group.Expanded while the effect runs.
		/// </summary>
		private void DrawExpandButton(Graphics graphics, ExplorerBarGroup group, bool mouseDown, ExplorerBarFormatStyle style, bool expanded)
		{
			bool enabled = group.Enabled && base.Enabled;
			if (group.Expandable && group.ExpandButtonBounds != Rectangle.Empty)
			{
				Image expandButtonImage = null;
				// A custom image comes from ya by ExpandButtonImageIndex when expanded and by
				// CollapsedButtonImageIndex when not. A -1 index, a null ya, an index out of range
				// or a failing lookup leaves the image null, and the built-in glyphs are used
				// instead.
				if (expanded && group.ExpandButtonImageIndex != -1)
				{
					try
					{
						if (ya != null && group.ExpandButtonImageIndex >= 0 && group.ExpandButtonImageIndex < ya.Images.Count)
						{
							expandButtonImage = ya.Images[group.ExpandButtonImageIndex];
						}
					}
					catch {}
				}
				else if (!expanded && group.CollapsedButtonImageIndex != -1)
				{
					try
					{
						if (ya != null && group.CollapsedButtonImageIndex >= 0 && group.CollapsedButtonImageIndex < ya.Images.Count)
						{
							expandButtonImage = ya.Images[group.CollapsedButtonImageIndex];
						}
					}
					catch {}
				}

				if (expandButtonImage != null)
				{
					// Source and destination rectangles have the same size, so the custom image is
					// drawn 1:1 from its top-left corner and is cropped to the button, not scaled.
					graphics.DrawImage(expandButtonImage, group.ExpandButtonBounds, 0, 0, group.ExpandButtonBounds.Width, group.ExpandButtonBounds.Height, GraphicsUnit.Pixel);
				}
				else
				{
					VisualStyle groupHeaderVisualStyle = GetVisualStyleByArea(ExplorerArea.GroupHeader);
					bool visualStyle = isThemedArea(ThemedArea.GroupHeader);
					// The frame is chosen exactly as in DrawCloseButton: Office2003 headers and
					// unthemed headers are framed here, and other themed headers go to
					// vStyle.DrawExpandButton.
					if (!visualStyle || groupHeaderVisualStyle == VisualStyle.Office2003)
					{
						if (groupHeaderVisualStyle == VisualStyle.Office2003)
						{
							if (visualStyle)
								this.vStyle.DrawButtonBackground(graphics, group.ExpandButtonBounds, mouseDown, enabled);
							else
							{
								if (mouseDown)
								{
									Brush brush = new SolidBrush(GetPressedColor());
									graphics.FillRectangle(brush, group.ExpandButtonBounds);
									BorderPainter.a(graphics, System.Drawing.SystemPens.Highlight, group.ExpandButtonBounds);
									brush.Dispose();
									brush = null;
								}
							}
						}
						else
							BorderPainter.a(graphics, group.ExpandButtonBounds, mouseDown, style, false);


						Image img = null;
						// Index 1 of imageList is drawn while expanded and index 0 otherwise. A
						// failed lookup leaves img null, so no glyph appears even though the frame
						// is already drawn.
						if (expanded)
						{
							try
							{
								img = this.imageList.Images[1];
							}
							catch {}
						}
						else
						{
							try
							{
								img = this.imageList.Images[0];
							}
							catch {}
						}

						if (img != null)
						{
							if (enabled)
							{
								// For Office2003 special groups the glyph uses ControlText when
								// unthemed or pressed, and the style colour only for a themed
								// button at rest; every other enabled case uses the style colour.
								if (group.SpecialGroup && groupHeaderVisualStyle == VisualStyle.Office2003)
								{
									if (!visualStyle || mouseDown)
										this.RemapRender(graphics, img, group.ExpandButtonBounds, SystemColors.ControlText);
									else
										this.RemapRender(graphics, img, group.ExpandButtonBounds, style.ForeColor);
								}
								else
									this.RemapRender(graphics, img, group.ExpandButtonBounds, style.ForeColor);
							}
							else
								this.RemapRender(graphics, img, group.ExpandButtonBounds, SystemColors.GrayText);
						}
					}
					else
						this.vStyle.DrawExpandButton(graphics, group.ExpandButtonBounds, group.SpecialGroup, expanded, mouseDown, enabled);
				}
			}
		}
	
		/// <summary>Overridden BackColor</summary>
		[
		EditorBrowsable(EditorBrowsableState.Never),
		Browsable(false),
		Description("The background color for the control.")
		]
		public override Color BackColor
		{
			// The attributes hide BackColor from the property grid and IntelliSense; get and set
			// pass straight through to the base control.
			get { return base.BackColor; }
			set { base.BackColor = value; }
		}

		/// <summary>
		/// Determines which predefined background is used to draw an area when using Windows XP Visual Styles.
		/// </summary>
		[DefaultValue(BackgroundThemeStyle.Plain), Description("Determines which predefined background is used to draw an area when using Windows XP Visual Styles.")]
		public BackgroundThemeStyle BackgroundThemeStyle
		{
			get { return this.za; }
			set 
			{
				// Default is rejected with ArgumentException, so this setter never stores it in
				// za; only a real change repaints the control and its children.
				if (value  == BackgroundThemeStyle.Default)
					throw new ArgumentException();

				if (this.za != value)
				{
					this.za = value;
					base.Invalidate(true);
				}
			}
		}

		#region ShouldSerialize
		/// <summary>
		/// Indicates that the serialization process should serialize the 
		/// BackColor property.
		/// </summary>
		/// <returns>True if the BackColor should be serialized.</returns>
		public bool ShouldSerializeBackColor()
		{
			// BackColor is serialized only when it differs from SystemColors.Window, which is also
			// what ResetBackColor restores, so the two methods must agree on that default.
			return !this.BackColor.Equals(System.Drawing.SystemColors.Window);
		}

		/// <summary>
		/// Reset a color to its initial value.
		/// </summary>
		public override void ResetBackColor()
		{
			this.BackColor = System.Drawing.SystemColors.Window;
		}
		#endregion

		#region DrawHeaderBody
		private void DrawHeaderBody(Graphics graphics, System.Drawing.Rectangle bounds, ExplorerBarFormatStyle style)
		{
			// Fills and outlines the header shape built by BorderPainter.a from bounds, the corner
			// setting and a radius; an empty or negative size returns before any brush or path is
			// made.
			if (bounds.Width <= 0 || bounds.Height <= 0) return;
			Brush baseBrush = style.GetOutlookBarBackRectangle(bounds);

			VisualStyle groupHeaderVisualStyle = GetVisualStyleByArea(ExplorerArea.GroupHeader);
			// The corner radius is 4 for Office2003 headers and 2 otherwise.
			int r = 2;
			if (groupHeaderVisualStyle == VisualStyle.Office2003)
				r = 4;

			// A Default corner setting resolves to rounded left corners for Office2003 and to
			// square corners otherwise; explicit settings are used as they are.
			HeaderRoundCorners effectiveRoundCorners = this.headerRoundedCorners;
			if (effectiveRoundCorners == HeaderRoundCorners.Default)
			{
				if (groupHeaderVisualStyle == VisualStyle.Office2003)											
					effectiveRoundCorners = HeaderRoundCorners.Left;
				else
					effectiveRoundCorners = HeaderRoundCorners.None;
			}
			System.Drawing.Drawing2D.GraphicsPath path = BorderPainter.a(bounds, effectiveRoundCorners, r);
			if (baseBrush != null)
				graphics.FillPath(baseBrush, path);
			System.Drawing.Drawing2D.SmoothingMode oldcmode = graphics.SmoothingMode;
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			// The outline pen is built from the fill brush, or from a transparent brush when the
			// style gives none, so the outline matches the fill.
			Pen pen = new Pen(baseBrush ?? Brushes.Transparent);
			graphics.DrawPath(pen, path);

			// For Office2003 the pen is widened to 4 before the diagonal strokes across the
			// rounded corners; with r = 4 and bounds at the origin, the left stroke runs from (1,
			// 4) to (4, 1).
			if (groupHeaderVisualStyle == VisualStyle.Office2003)
				pen.Width = 4f;

			if (effectiveRoundCorners == HeaderRoundCorners.Left || effectiveRoundCorners == HeaderRoundCorners.Both)			
				graphics.DrawLine(pen, bounds.Left  + 1, bounds.Top + r, bounds.Left + r, bounds.Top + 1);

			if (effectiveRoundCorners == HeaderRoundCorners.Right || effectiveRoundCorners == HeaderRoundCorners.Both)			
				graphics.DrawLine(pen, bounds.Right - r - 1, bounds.Top + 1, bounds.Right - 2, bounds.Top + r);

			pen.Dispose();
			pen = null;
			// SmoothingMode is restored so later drawing on the same Graphics is not antialiased.
			graphics.SmoothingMode = oldcmode;
			path.Dispose();
			path = null;
		}
		#endregion

		#region
		/// <summary>
		/// Swaps Near and Far when RightToLeft is Yes, so alignment follows the reading direction;
		/// Center and other values pass through unchanged.
		/// </summary>
		private Alignment CalculateAlignment(Alignment align)
		{
			if (this.RightToLeft == RightToLeft.Yes)
			{
				if (align == Alignment.Far)
					align = Alignment.Near;
				else if (align == Alignment.Near)
					align = Alignment.Far;
			}
			return align;
		}
		#endregion

		/// <summary>
		/// Groups with ShowGroupCaption off draw nothing. When graphics is null, a Graphics is made
		/// from the control and disposed at the end. The expanded argument gates only the caption
		/// text.
		/// </summary>
		private void DrawGroup(Graphics graphics, ExplorerBarGroup group, System.Drawing.Rectangle groupRect, ExplorerBarFormatStyle style, bool expanded)
		{
			if (!group.ShowGroupCaption) return;
			System.Drawing.Rectangle captionBounds = groupRect;
			bool releaseGraphics = false;
			bool visualStyle = isThemedArea(ThemedArea.GroupHeader);
			// The caption loses the width of the buttons. Example: width 200 with a 16 px expand
			// button and a 16 px close button gives 200 - 16 - (16 + 4) = 164, and with
			// CloseButtonPosition Left X moves right by 36; the later Inflate(-2, -2) leaves 160.
			if (group.Expandable)
			{
				if (group.c().Height > 0 && group.ExpandButtonBounds != Rectangle.Empty)
				{							
					captionBounds.Width -= group.ExpandButtonBounds.Width;
					if (group.ShowCloseButton)
						captionBounds.Width -= group.CloseButtonBounds.Width + 4;
					if (group.CloseButtonPosition == Position.Left)
					{
						captionBounds.X += group.ExpandButtonBounds.Width;
						if (group.ShowCloseButton)
							captionBounds.X += group.CloseButtonBounds.Width + 4;
					}
				}
				else
				{
					if (group.ShowCloseButton && group.CloseButtonBounds != Rectangle.Empty)
					{
						captionBounds.Width -= group.CloseButtonBounds.Width;
						if (group.CloseButtonPosition == Position.Left)
							captionBounds.X += group.CloseButtonBounds.Width;
					}
					// The cleared ExpandButtonBounds is stored on the group, so DrawExpandButton
					// then skips the button and Far image placement treats it as absent.
					group.ExpandButtonBounds = Rectangle.Empty;
				}
			}
			else
			{
				// Groups that cannot expand reserve only the close button width, with no 4 px gap,
				// and their expand bounds are cleared as well.
				if (group.ShowCloseButton && group.CloseButtonBounds != Rectangle.Empty)
				{					
					captionBounds.Width -= group.CloseButtonBounds.Width;
					if (group.CloseButtonPosition == Position.Left)
						captionBounds.X += group.CloseButtonBounds.Width;
				}
				group.ExpandButtonBounds = Rectangle.Empty;
			}

	  		captionBounds.Inflate(-2, -2);
			if (graphics == null)
			{
				graphics = base.CreateGraphics();
				releaseGraphics = true;
			}
	
			bool enabled = base.Enabled && group.Enabled;
			bool groupSelected = false;
				
			ExplorerBarFormatStyle newStyle = style.Merge(group.FormatStyle);
			// A focused, enabled group swaps in the hot style, hoverSpecialGroupFormatStyle for special groups and hoverGroupFormatStyle for
			// others. The themed Item foreground also gets underlined.
			if (group.State == ItemState.Focus || group.State == ItemState.SelectedFocus)
			{
				if (enabled)
				{
					// groupSelected is later passed as the pressed flag for both buttons and as
					// the selected state of the themed background. The hover style is merged into
					// style, so group.FormatStyle is not applied while the group is focused.
					groupSelected = true;
					if (group.SpecialGroup)
						newStyle = style.Merge(hoverSpecialGroupFormatStyle);
					else
						newStyle = style.Merge(hoverGroupFormatStyle);

					if (newStyle.ForegroundThemeStyle  == ForegroundThemeStyle.Default)
						newStyle.ForegroundThemeStyle = this.zj;

					if (visualStyle && newStyle.ForegroundThemeStyle == ForegroundThemeStyle.Item)
						newStyle.FontUnderline = TriState.True;
				}
			}

			// Unthemed headers, and themed ones whose style asks for no background, get their body
			// and buttons painted here before the image and text; the themed branch paints the
			// buttons after its own background instead.
			if (!visualStyle || (newStyle.BackgroundThemeStyle == BackgroundThemeStyle.None))
			{
				this.DrawHeaderBody(graphics, groupRect, newStyle);
				if (group.Expandable)
					this.DrawExpandButton(graphics, group, groupSelected, newStyle, group.Expanded);
				
				if (group.ShowCloseButton)
					this.DrawCloseButton(graphics, group, newStyle);
			}
				
			Image currentImage = this.GetGroupImage(group);
			System.Drawing.Rectangle imageRectangle = Rectangle.Empty;
			// An icon takes precedence over an image in both the unthemed and the themed branch.
			if (currentImage != null || group.Icon != null)
			{
				// The rectangle ends up with the size's Width across and its Height down, and the
				// vertical placement uses the Height. A 25 px header with a 16 px image puts the
				// image at Top + 4; a header no taller than the image puts it 2 px above the
				// bottom.
				System.Drawing.Size optimumImageSize = this.getItemImageSize(group);
				int optimumImageWidth = optimumImageSize.Height;
				int optimumImageHeight = optimumImageSize.Width;
				int currentTop = 0;
				if (groupRect.Height > optimumImageWidth)
					currentTop = (groupRect.Height - optimumImageWidth) / 2 + groupRect.Top;
				else
					currentTop = groupRect.Bottom - 2 - optimumImageWidth;
				int currentleft = groupRect.Left + (groupRect.Width - optimumImageHeight) / 2;
				Alignment align = this.CalculateAlignment(group.ImageAlignment);
				// Near images sit 5 px from the left edge, or past ButtonSize + 8 when the buttons
				// are on the left, and the caption starts 6 px after them. Far images sit 5 px
				// from the right edge or 5 px left of a right-side expand button, and the caption
				// narrows by their width + 9. Centred images leave the caption as it is.
				if (align == Alignment.Near)
				{
					if (group.Expandable && group.CloseButtonPosition == Position.Left)
						imageRectangle = new System.Drawing.Rectangle(groupRect.Left + group.ButtonSize + 8, currentTop, optimumImageHeight, optimumImageWidth);
					else
						imageRectangle = new System.Drawing.Rectangle(groupRect.Left + 5, currentTop, optimumImageHeight, optimumImageWidth);
											
					captionBounds.X = imageRectangle.Right + 6;
					captionBounds.Width -= imageRectangle.Width + 6;
				}
				else if (align == Alignment.Far)
				{
					if (!group.Expandable || group.ExpandButtonBounds == Rectangle.Empty || group.CloseButtonPosition == Position.Left)						
						imageRectangle = new System.Drawing.Rectangle(groupRect.Right - optimumImageHeight - 5, currentTop, optimumImageHeight, optimumImageWidth);
					else
						imageRectangle = new System.Drawing.Rectangle(group.ExpandButtonBounds.Left - optimumImageHeight - 5, currentTop, optimumImageHeight, optimumImageWidth);
					captionBounds.Width -= imageRectangle.Width + 9;
				}
				else
				{
					imageRectangle = new System.Drawing.Rectangle(currentleft, currentTop, optimumImageHeight, optimumImageWidth);
				}

				
				// The unthemed branch draws the image here; the themed branch draws it after the
				// background so the background does not cover it.
				if (!visualStyle)
				{
					if (group.Icon != null)
					{
						if (enabled)
							graphics.DrawIcon(group.Icon, imageRectangle);
						else
						{
							// A disabled icon is turned into a bitmap at the rectangle size
							// because DrawImageDisabled takes an Image, and the copy is disposed
							// right after.
							System.Drawing.Bitmap imageCopy = new Bitmap(group.Icon.ToBitmap(), imageRectangle.Size);
							ControlPaint.DrawImageDisabled(graphics, imageCopy, imageRectangle.X, imageRectangle.Y, newStyle.BackColor);
							imageCopy.Dispose();
							imageCopy = null;
						}
					}
					else
					{

						if (enabled)
						{
							// An enabled image is drawn from ya at the group's image index when
							// that index is in range; otherwise currentImage is drawn scaled into
							// the rectangle. Disabled images always use currentImage.
							int imgIndex = this.GetGroupImageIndex(group);
							if (imgIndex >= 0 && ya != null && imgIndex < ya.Images.Count)
							{
								ya.Draw(graphics, imageRectangle.X, imageRectangle.Y, imageRectangle.Width, imageRectangle.Height, imgIndex);;
							}
							else
								graphics.DrawImage(currentImage, imageRectangle);
						}
						else
							ControlPaint.DrawImageDisabled(graphics, currentImage, imageRectangle.X, imageRectangle.Y, newStyle.BackColor);
					}
				}
			}

			// Text stays on one line, is centred vertically and ends in an ellipsis when cut; an
			// ampersand shows as a mnemonic underline only when useMnemonic is set.
			StringFormat textFormat = new StringFormat();
			if (this.useMnemonic)
				textFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
			else
				textFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;

			Alignment textAlignment = this.CalculateAlignment(group.TextAlignment);
			if (textAlignment == Alignment.Near)
				textFormat.Alignment = StringAlignment.Near;
			else if (textAlignment == Alignment.Far)
				textFormat.Alignment = StringAlignment.Far;
			else
				textFormat.Alignment = StringAlignment.Center;

			textFormat.FormatFlags = textFormat.FormatFlags | StringFormatFlags.NoWrap;
			textFormat.LineAlignment = textFormat.LineAlignment | StringAlignment.Center;
			textFormat.Trimming = StringTrimming.EllipsisCharacter;
			Font font = newStyle.GetFont(this.Font);
			// Tab stops are four times the font size, so a 9 pt font gives stops 36 units apart.
			int tabWidth = (int)(font.Size * 4);
			textFormat.SetTabStops(0f, new float[] {tabWidth});

			// A Default foreground theme style falls back to the value held in zj.
			if (newStyle.ForegroundThemeStyle == ForegroundThemeStyle.Default)
				newStyle.ForegroundThemeStyle = this.zj;

			if (!visualStyle)
			{
				if (expanded)
				{
					if (enabled)
					{
						if (newStyle.GetForeBrush() != null)
							graphics.DrawString(group.Text, font, newStyle.GetForeBrush(), captionBounds, textFormat);
					}
					else
					{
						// Disabled text is shifted one pixel right and down and drawn through
						// DrawString with its last argument true.
						captionBounds.Offset(1, 1);
						this.DrawString(graphics, newStyle.ForeColorAlphaMode, group.Text, font, textFormat, captionBounds, true);
					}
				} 
			}
			else
			{
				// The themed background covers the whole header and is drawn selected when
				// focused; text, buttons and image follow on top. DrawExpandButton is called even
				// for groups that cannot expand, because it checks Expandable itself.
				this.DrawBackground(graphics, newStyle.BackgroundThemeStyle, groupRect, groupRect, ExplorerArea.GroupHeader, groupSelected, false, enabled, group.Expandable);
				if (expanded)
				{
					// With a foreground theme the text goes through DrawStringCore; a None theme
					// falls back to plain brush drawing, as in the unthemed branch.
					if (newStyle.ForegroundThemeStyle != ForegroundThemeStyle.None)
						this.DrawStringCore(graphics, group.Text, font, newStyle.ForegroundThemeStyle, captionBounds, ExplorerArea.GroupHeader, textFormat, groupSelected, enabled);
					else
					{
						if (enabled)
						{
							if (newStyle.GetForeBrush() != null)
								graphics.DrawString(group.Text, font, newStyle.GetForeBrush(), captionBounds, textFormat);
						}
						else
						{
							captionBounds.Offset(1, 1);
							this.DrawString(graphics, newStyle.ForeColorAlphaMode, group.Text, font, textFormat, captionBounds, true);
						}
					}
				} 
				this.DrawExpandButton(graphics, group, groupSelected, newStyle, group.Expanded);
			
				if (group.ShowCloseButton)
					this.DrawCloseButton(graphics, group, newStyle);


				if (group.Icon != null)
				{
					if (enabled)
						graphics.DrawIcon(group.Icon, imageRectangle);
					else
					{
						System.Drawing.Bitmap imageCopy = new Bitmap(group.Icon.ToBitmap(), imageRectangle.Size);
						ControlPaint.DrawImageDisabled(graphics, imageCopy, imageRectangle.X, imageRectangle.Y, newStyle.BackColor);
						imageCopy.Dispose();
						imageCopy = null;
					}
				}
				else if (currentImage != null)
				{
					if (enabled)
					{
						int imgIndex = this.GetGroupImageIndex(group);
						if (imgIndex >= 0 && ya != null && imgIndex < ya.Images.Count)
						{
							ya.Draw(graphics, imageRectangle.X, imageRectangle.Y, imageRectangle.Width, imageRectangle.Height, imgIndex);;
						}
						else
							graphics.DrawImage(currentImage, imageRectangle);
					}
					else
						ControlPaint.DrawImageDisabled(graphics, currentImage, imageRectangle.X, imageRectangle.Y, newStyle.BackColor);
				}
			} 
			
			// The focus cue is a dotted rectangle 2 px inside the header. It is drawn only for the
			// group held in focusedGroup, while the control contains focus and xh is set.
			if (this.ShowFocusRectangle && this.ContainsFocus && group == this.focusedGroup && this.xh)
			{
				Pen pen = new Pen(System.Drawing.SystemColors.ControlText);
				pen.DashStyle = DashStyle.Dot;
				System.Drawing.Rectangle rectangle1 = groupRect;
				rectangle1.Inflate(-2, -2);
				BorderPainter.a(graphics, pen, rectangle1);
				pen.Dispose();
				pen = null;
			}

			// textFormat and newStyle are disposed here, and the Graphics only when this method
			// created it.
			textFormat.Dispose();
			textFormat = null;
			newStyle.Dispose();

			if (releaseGraphics)
			{
				graphics.Dispose();
				graphics = null;
			}
		}
		#endregion

		#region Rendering
		/// <summary>
		/// Animates the area below a group, moving it up when group.Expanded is false and down when
		/// it is true, and blocks until the last frame. The area is captured into backBuffer; each
		/// frame repaints the background into paintBuffer, draws the strip at a new Y and copies
		/// paintBuffer to the screen. ze is reset to 50 ms for HasElapsed, and zd is set while the
		/// effect runs; each return path in this method clears it.
		/// </summary>
		private void RenderExpandedEffect(ExplorerBarGroup group)
		{
			this.ze = 50;
			this.zd = true;
			DateTime timeOfDay = DateTime.Now;
			long begin = timeOfDay.Ticks;
			ExplorerBarFormatStyle defaultFormatStyle = this.CreateControlFormatStyle();
			this.BeginEffect();
			System.Drawing.Bitmap backBuffer = null;
			bool focusChange = false;
			System.Drawing.Rectangle invalidRect;
			// When yw is 1 the repainted strip spans the full width of clientRectangle. Otherwise it only spans
			// the caption width.
			if (this.yw != 1)
				invalidRect = 
					new System.Drawing.Rectangle(group.c().Left, group.c().Bottom, group.c().Width, this.clientRectangle.Bottom + group.d().Height);
			else
				invalidRect = 
					new System.Drawing.Rectangle(this.clientRectangle.Left, group.c().Bottom, this.clientRectangle.Width, this.clientRectangle.Bottom + group.d().Height);

			System.Drawing.Region invalidRegion = new System.Drawing.Region(invalidRect);
			Graphics bg = null;
			Graphics pg = null;
			System.Drawing.Bitmap paintBuffer = null;
			System.Drawing.Rectangle bodyPaintRectangle = this.clientRectangle;
			Brush fore = null;
			// formGraphics draws the buttons and is later clipped to the invalid strip;
			// backGraphics, clipped to clientRectangle, receives each finished frame.
			Graphics formGraphics = base.CreateGraphics();
			Graphics backGraphics = base.CreateGraphics();
			backGraphics.Clip = new System.Drawing.Region(this.clientRectangle);
			this.ResetGroupCaptionExtendedRects();
			bool repeat = true;
			int yDelta = 0;
			// VisualStyleClasses is built from the three glyphs: collapsed, expanded and close.
			if (this.zo && this.vStyle == null)
				this.vStyle = new VisualStyleClasses(imageList.Images[0], imageList.Images[1], imageList.Images[2]);
			ExplorerBarFormatStyle groupTextStyle;
			ExplorerBarFormatStyle groupBodyStyle;
			// The body style lays the hover style over the text style, and both buttons are drawn
			// with it in their pressed state.
			if (group.SpecialGroup)
			{
				groupTextStyle = defaultFormatStyle.Merge(specialGroupsFormatStyle);
				groupBodyStyle = groupTextStyle.Merge(hoverSpecialGroupFormatStyle);
			}
			else
			{
				groupTextStyle = defaultFormatStyle.Merge(groupsFormatStyle);
				groupBodyStyle = groupTextStyle.Merge(hoverGroupFormatStyle);
			}
			if (this.isThemedArea(ThemedArea.Background))
			{
				if (this.vStyle == null)
					this.vStyle = new VisualStyleClasses(imageList.Images[0], imageList.Images[1], imageList.Images[2]);
			}
			// When the group is not expanded, the buttons are drawn pressed with the expanded
			// glyph, and IsBodyStillVisible stays true until the last frame.
			if (!group.Expanded)
			{
				group.IsBodyStillVisible = true;
				this.DrawExpandButton(formGraphics, group, true, groupBodyStyle, true);

				if (group.ShowCloseButton)
					this.DrawCloseButton(formGraphics, group, groupBodyStyle);

				Region buffer = new Region(invalidRect);
				// The method returns before any buffer is made when clientRectangle has no width or no height.
				if (this.clientRectangle.Width <= 0 || this.clientRectangle.Height <= 0)
				{
					group.IsBodyStillVisible = false;
					this.zd = false;
					return;
				}
				// Both bitmaps are the client size plus the height of group.d(), so the strip can
				// move that far without leaving the bitmap.
				backBuffer = new System.Drawing.Bitmap(this.clientRectangle.Width, this.clientRectangle.Height + group.d().Height, formGraphics);
				paintBuffer = new System.Drawing.Bitmap(this.clientRectangle.Width, this.clientRectangle.Height + group.d().Height, formGraphics);
				bg = System.Drawing.Graphics.FromImage(backBuffer);
				pg = System.Drawing.Graphics.FromImage(paintBuffer);
				System.Drawing.Rectangle fill = new System.Drawing.Rectangle(0, 0, this.clientRectangle.Width, this.clientRectangle.Bottom + group.d().Height);
				this.drawBackground(pg, this.clientRectangle);
				fore = new SolidBrush(System.Drawing.Color.Transparent);
				bg.FillRectangle(fore, this.clientRectangle);
				fore.Dispose();
				fore = null;
				bg.Clip = buffer;
				this.drawBackground(bg, fill);
				this.drawBackground(pg, fill);
				if (this.zg == Effect.None)
					this.drawBackground(bg, group.d(), 190);
	
				formGraphics.Clip = invalidRegion;
				pg.Clip = invalidRegion;
				System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(base.ClientRectangle.Left, group.c().Bottom, base.ClientRectangle.Width, backBuffer.Height);
				// The loop polls HasElapsed without sleeping, and each tick moves the strip up 15
				// px. With a group.d() height of 100, the test yDelta + 15 >= 100 first holds at
				// yDelta 90, the seventh frame, and frame gaps of 50, 45 and so on down to 20 ms
				// add up to about 245 ms.
				while (repeat)
				{
					if (this.HasElapsed(begin))
					{
						timeOfDay = DateTime.Now;
						begin = timeOfDay.Ticks;
						destRect.Y -= 15;
						if (yDelta + 15 >= group.d().Height)
						{
							group.IsBodyStillVisible = false;
							// The last frame snaps to the end position instead of moving by a full
							// 15 px step.
							destRect.Y = group.c().Bottom - group.d().Height + 1;
							repeat = false;
						}
						yDelta += 15;
						this.drawBackground(pg, bodyPaintRectangle);
						pg.DrawImage(backBuffer, destRect, destRect.Left, group.c().Bottom, destRect.Width, destRect.Height, GraphicsUnit.Pixel);
						backGraphics.DrawImageUnscaled(paintBuffer, 0, 0);
					}
				}
				// clientRectangle has to lose the body height before PaintBody, which lays out the remaining
				// area at its collapsed size.
				this.clientRectangle.Height -= group.d().Height;
				group.IsBodyStillVisible = false;
				this.zd = false;
				// LayoutGroups, Invalidate and Update then repaint everything at the new layout
				// before the method goes on.
				this.LayoutGroups(formGraphics, defaultFormatStyle);
				base.Invalidate(true);
				base.Update();
				
				buffer.Dispose();
				buffer = null;
			}
			else
			{
				// LayoutGroups runs first so the new layout is known. If it makes the vertical
				// scroll bar appear, the bar is hidden during the effect, xu is set, and
				// focusChange makes the end call clearListBox instead of a plain Invalidate.
				bool original = this.verticalScrollBar.Visible;
				this.LayoutGroups(formGraphics, defaultFormatStyle);
				bool scrollVisible = this.verticalScrollBar.Visible;
				if (scrollVisible != original && scrollVisible)
				{
					this.verticalScrollBar.Visible = false;
					this.xu = true;
					focusChange = true;
				}
				// Here the buttons are drawn pressed with the collapsed glyph, since expanded is
				// passed as false.
				this.DrawExpandButton(formGraphics, group, true, groupBodyStyle, false);
				if (group.ShowCloseButton)
					this.DrawCloseButton(formGraphics, group, groupBodyStyle);

				System.Drawing.Rectangle bufferBounds;
				if (this.yw == 1)
					bufferBounds = new System.Drawing.Rectangle(0, group.c().Bottom, base.ClientRectangle.Width, this.clientRectangle.Height + group.d().Bottom);
				else
					bufferBounds = new System.Drawing.Rectangle(group.c().Left, group.c().Bottom, group.c().Width, this.clientRectangle.Height + group.d().Bottom);
				System.Drawing.Region bufferRegion = new System.Drawing.Region(bufferBounds);
				if (this.clientRectangle.Width <= 0 || this.clientRectangle.Height <= 0)
				{
					this.zd = false;
					return;
				}
				// The strip starts the height of group.d() above group.c().Bottom and moves down
				// 15 px per tick until it rests at group.c().Bottom.
				int startY = group.c().Bottom - group.d().Height;
				backBuffer = new System.Drawing.Bitmap(this.clientRectangle.Width, this.clientRectangle.Height + group.d().Bottom, formGraphics);
				bg = System.Drawing.Graphics.FromImage(backBuffer);
				paintBuffer = new System.Drawing.Bitmap(this.clientRectangle.Width, this.clientRectangle.Height + group.d().Bottom, formGraphics);
				pg = System.Drawing.Graphics.FromImage(paintBuffer);
				System.Drawing.Rectangle paintBounds = new System.Drawing.Rectangle(0, 0, base.ClientRectangle.Width, this.clientRectangle.Height + group.d().Bottom);
				bg.Clip = bufferRegion;
				fore = new SolidBrush(System.Drawing.Color.Transparent);
				bg.FillRectangle(fore, paintBounds);
				this.drawBackground(bg, paintBounds);
				this.drawBackground(pg, paintBounds);
				fore.Dispose();
				fore = null;
				if (this.zg == Effect.None)
					this.drawBackground(bg, group.d(), 190);
				
				formGraphics.Clip = invalidRegion;
				pg.Clip = invalidRegion;
				System.Drawing.Rectangle destRect = new System.Drawing.Rectangle(base.ClientRectangle.Left, startY, base.ClientRectangle.Width, backBuffer.Height);
				while (repeat)
				{
					if (this.HasElapsed(begin))
					{
						timeOfDay = DateTime.Now;
						begin = timeOfDay.Ticks;
						destRect.Y += 15;
						if (yDelta + 15 >= group.d().Height)
						{
							destRect.Y = startY + group.d().Height;
							repeat = false;
						}
						yDelta += 15;
						this.drawBackground(pg, bodyPaintRectangle);
						pg.DrawImage(backBuffer, destRect, destRect.Left, group.c().Bottom, destRect.Width, destRect.Height, GraphicsUnit.Pixel);
						backGraphics.DrawImageUnscaled(paintBuffer, 0, 0);
					}
				}
				this.zd = false;
				// The scroll bar visibility found by LayoutGroups is restored after the last
				// frame.
				this.verticalScrollBar.Visible = scrollVisible;
				this.clientRectangle.Height -= group.d().Height;
				if (focusChange)
				{
					this.clearListBox();
				}
				else
					base.Invalidate(true);
				
				base.Update();
				bufferRegion.Dispose();
				bufferRegion = null;
			}
			invalidRegion.Dispose();
			invalidRegion = null;
			if (backBuffer != null)
			{
				backBuffer.Dispose();
				backBuffer = null;
			}
			if (bg != null)
			{
				bg.Dispose();
				bg = null;
			}
			if (formGraphics != null)
			{
				formGraphics.Dispose();
				formGraphics = null;
			}
			backGraphics.Dispose();
			if (pg != null)
			{
				pg.Dispose();
				paintBuffer.Dispose();
			}
			// Styles are compared by reference, so one is disposed only if it is a different
			// object from the style it was merged from.
			if (groupBodyStyle != groupTextStyle)
				groupBodyStyle.Dispose();
			if (groupTextStyle != defaultFormatStyle)
				groupTextStyle.Dispose();
			
		}

		/// <summary>
		/// Returns true once ze milliseconds have passed since begin; DateTime ticks are 100 ns, so
		/// 10000 ticks make 1 ms. Each true result shortens the next wait by 5 ms, so gaps run 50,
		/// 45, 40 ms and so on, and from the eleventh frame ze is zero or less and every call
		/// returns true.
		/// </summary>
		internal bool HasElapsed(long begin)
		{
			DateTime timeOfDay = DateTime.Now;
			long elapsed = timeOfDay.Ticks - begin;
			if (elapsed >= this.ze * 10000L)
			{
				this.ze -= 5;
				return true;
			}
			return false;
		}
		#endregion

		/// <summary>
		/// Indicates whether a border is drawn around a group.
		/// </summary>
		[DefaultValue(true), Description("Indicates whether a border is drawn around a group.")]
		public bool ShowGroupBorder
		{
			// ShowGroupBorder is stored in zf; a change calls clearListBox when yt is set and
			// otherwise only repaints.
			get { return this.zf; }
			set 
			{
				if (zf != value)
				{
					this.zf = value;
					if (this.yt)
						this.clearListBox();
					else
						base.Invalidate(true);
				}
			}
		}

		/// <summary>
		/// Indicates which effect to use when groups are expanded/collapsed.
		/// </summary>
		[DefaultValue(Effect.None), Description("Indicates which effect to use when groups are expanded/collapsed.")]
		public Effect Effect
		{
			// Effect is stored in zg with no repaint; in this file it is read only to decide on
			// the extra drawBackground call when the value is None.
			get { return this.zg; }
			set { this.zg = value; }
		}

		/// <summary>
		/// Specifies the default image list index value of the image displayed in the items.
		/// </summary>
		[DefaultValue(-1), Description("Specifies the default image list index value of the image displayed in the items.")]
		public int DefaultItemImageIndex
		{
			// Setting the same value does nothing; a change calls clearListBox.
			get { return this.zh; } 
			set 
			{
				if (this.zh != value)
				{
					this.zh = value;
					this.clearListBox();
				}
			}
		}

		/// <summary>
		/// Specifies the default image list index value of the image displayed in the groups.
		/// </summary>
		[DefaultValue(-1), Description("Specifies the default image list index value of the image displayed in the groups.")]
		public int DefaultGroupImageIndex
		{
			// As with the item default, only a change calls clearListBox.
			get { return this.zi; } 
			set 
			{
				if (this.zi != value)
				{
					this.zi = value;
					this.clearListBox();
				}
			}
		}
	}
}
