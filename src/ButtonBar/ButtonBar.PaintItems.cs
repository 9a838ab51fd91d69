/*
 * Paints the control's background, border, group headers and the selected group's items, and keeps
 * item bounds and the two scroll buttons in step with that painting. PaintControl is the entry
 * point. It fills the background and works out clientArea inside the border. It then lays out the
 * groups and the selected group's content while their layout flags are unset, calls PaintItemsArea
 * and PaintGroupHeaders, and draws the border over them last. Format styles are layered with
 * Combine, from a parent style through group or item styles to hover and selected styles, and the
 * paint loops dispose a combined style when it differs from the style it was built from.
 * OnDrawButtonBarArea runs before each default painter for owner-drawn areas, and a true Handled
 * skips the default painting.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Janus.Windows.Common;
using System.Drawing.Imaging;


namespace Janus.Windows.ButtonBar
{
	public partial class ButtonBar : System.Windows.Forms.Control, IButtonBarOwner, System.ComponentModel.ISupportInitialize, Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport, Janus.Windows.Common.IJanusControl
	{	
		/// <summary>
		/// Returns at once when groupHeadersVisible is false. Each visible group is styled by the
		/// parent style combined with groupsFormatStyle and then with the group's own FormatStyle.
		/// When OwnerDrawnArea.GroupHeader is defined, the DrawButtonBarAreaEventArgs result
		/// decides whether PaintGroup still draws the header.
		/// </summary>
		private void PaintGroupHeaders( Graphics graphics, Rectangle clipRectangle, ButtonBarFormatStyle parentStyle)
		{
			if( ! groupHeadersVisible)
				return;
			
			bool handled = false;
			bool doDrawGroupHeader = this.IsDefinedArea( OwnerDrawnArea.GroupHeader);
			ButtonBarFormatStyle groupsStyle = parentStyle.Combine( groupsFormatStyle);
			
			foreach( ButtonBarGroup group in buttonBarGroups)
				if( group.Visible)
				{
					Rectangle intersection = Rectangle.Intersect( clipRectangle, group.Bounds);
					// Only groups that overlap the clip with positive width and height are
					// repainted. For example, clip (0,0,100,50) and group bounds (0,60,100,24)
					// give an empty intersection, so that group is skipped.
					if( intersection.Width > 0 && intersection.Height > 0)
					{
						ButtonBarFormatStyle style = groupsStyle.Combine( group.FormatStyle);
						
						if( doDrawGroupHeader)
						{
							DrawButtonBarAreaEventArgs d = new DrawButtonBarAreaEventArgs( graphics, this, ButtonBarArea.GroupHeader, group.Bounds, group);
							this.OnDrawButtonBarArea( d);
							
							handled = d.Handled;
						}
						
						if( ! handled)
							this.PaintGroup( graphics, group, group.Bounds, style, true);
						
						// The reference check keeps groupsStyle alive for the remaining groups
						// when Combine returned it unchanged.
						if( style != groupsStyle)
							style.Dispose();
					}
				}
			
			// parentStyle belongs to the caller, so only a distinct combined style is released
			// here.
			if( groupsStyle != parentStyle)
				groupsStyle.Dispose();
		}
		
		/// <summary>
		/// Paints the selected group's background and its visible items. The Graphics clip is
		/// narrowed to itemsArea and restored at the end. SmallIcons views draw with
		/// PaintSmallIconItem, and any other view draws with PaintLargeIconItem. Invisible items
		/// have Bounds, ItemTextBounds and FullBounds reset to Rectangle.Empty. The method assumes
		/// SelectedGroup is set whenever Groups is not empty.
		/// </summary>
		private void PaintItemsArea( Graphics graphics, Rectangle clipRectangle, ButtonBarFormatStyle parentStyle)
		{
			if( Groups.Count <= 0)
				return;

			// The current clip is kept so it can be put back after painting under the narrower
			// itemsArea clip.
			Region OriginalRegion = graphics.Clip;
			
			Region itemsRegion = new Region( itemsArea);
			graphics.Clip = itemsRegion;
			
			bool doDrawGroupsBackground = this.IsDefinedArea( OwnerDrawnArea.GroupBackground);
			bool doDrawItems = this.IsDefinedArea( OwnerDrawnArea.Items);
			bool handled = false;
			
			// The background style is layered as parent, then groupsBackgroundFormatStyle, then
			// the selected group's BackgroundFormatStyle.
			ButtonBarFormatStyle backgroundStyle = parentStyle.Combine( groupsBackgroundFormatStyle);
			backgroundStyle = backgroundStyle.Combine( SelectedGroup.BackgroundFormatStyle);
			
			// borderStyle is a copy of itemsFormatStyle, so filling in an empty ForeColor from
			// parentStyle leaves the public ItemsFormatStyle untouched.
			ButtonBarFormatStyle borderStyle = new ButtonBarFormatStyle( itemsFormatStyle);
			Color borderStyleForeColor = borderStyle.ForeColor;
			if( borderStyleForeColor.IsEmpty)
				borderStyle.ForeColor = parentStyle.ForeColor;
			
			ButtonBarFormatStyle itemsStyle = borderStyle.Combine( SelectedGroup.ItemsFormatStyle);
			
			// With extendBackgroundToEdge, the background runs from the start of itemsArea to the
			// client edge along the bar. For example, Horizontal with itemsArea.Left 10 and
			// clientArea.Right 120 gives a width of 110.
			if( extendBackgroundToEdge)
			{
				Rectangle layoutAreaRectangle = itemsArea;
				if( jw == ButtonBarOrientation.Horizontal)
					layoutAreaRectangle.Width = clientArea.Right - itemsArea.Left;
				else
					layoutAreaRectangle.Height = clientArea.Bottom - itemsArea.Top;
				
				itemsRegion.Dispose();
				itemsRegion = new Region( layoutAreaRectangle);
				graphics.Clip = itemsRegion;
				
				if( doDrawGroupsBackground)
				{
					DrawButtonBarAreaEventArgs d = new DrawButtonBarAreaEventArgs( graphics, this, ButtonBarArea.GroupBackground, layoutAreaRectangle, null);
					this.OnDrawButtonBarArea( d);
					
					handled = d.Handled;
				}
				
				if( ! handled)
					this.PaintBarArea( graphics, layoutAreaRectangle, backgroundStyle.GetBrush( layoutAreaRectangle), clipRectangle);
				
				itemsRegion.Dispose();
				itemsRegion = new Region( itemsArea);
				graphics.Clip = itemsRegion;
			}
			else
			{
				if( doDrawGroupsBackground)
				{
					DrawButtonBarAreaEventArgs d = new DrawButtonBarAreaEventArgs( graphics, this, ButtonBarArea.GroupBackground, itemsArea, null);
					this.OnDrawButtonBarArea( d);
					
					handled = d.Handled;
				}
				
				if( ! handled)
					this.PaintBarArea( graphics, itemsArea, backgroundStyle.GetBrush( itemsArea), clipRectangle);
			}
			
			// handled is cleared so that a Handled result for the background does not also
			// suppress item painting.
			handled = false;
			
			// Items are tested against the part of the invalid rectangle that lies inside
			// itemsArea.
			Rectangle clipBounds = Rectangle.Intersect( clipRectangle, itemsArea);
			
			if( selectedGroup.View == ButtonBarView.SmallIcons)
			{
				foreach( ButtonBarItem item in selectedGroup.Items)
				{
					if( item.Visible)
					{
						// In SmallIcons view, text lies inside item.Bounds, so only Bounds is
						// tested.
						Rectangle intersect = Rectangle.Intersect( clipBounds, item.Bounds);
						
						if( ! intersect.IsEmpty)
						{
							ButtonBarFormatStyle style = itemsStyle.Combine( item.FormatStyle);
							
							if( doDrawItems)
							{
								DrawButtonBarAreaEventArgs d = new DrawButtonBarAreaEventArgs( graphics, this, ButtonBarArea.Item, item.Bounds, item);
								this.OnDrawButtonBarArea( d);
								
								handled = d.Handled;
							}
							
							if( ! handled)
								this.PaintSmallIconItem( graphics, item, item.Bounds, style, true);
							
							if( style != itemsStyle)
								style.Dispose();
						}
					}
					else
					{
						// Hidden items lose all three rectangles, so they cover no area until a
						// later layout assigns new ones.
						item.Bounds = Rectangle.Empty;
						item.ItemTextBounds = Rectangle.Empty;
						item.FullBounds = Rectangle.Empty;
					}
				}
			}
			else
			{
				foreach( ButtonBarItem item in selectedGroup.Items)
				{
					if( item.Visible)
					{
						// Large-icon labels sit in ItemTextBounds apart from the icon, so the
						// union of both is tested. For example, icon (20,10,32,32) and text
						// (0,44,72,30) give the union (0,10,72,64).
						if( ! Rectangle.Intersect( clipBounds, Rectangle.Union( item.Bounds, item.ItemTextBounds)).IsEmpty)
						{
							ButtonBarFormatStyle style = itemsStyle.Combine( item.FormatStyle);
							
							if( doDrawItems)
							{
								DrawButtonBarAreaEventArgs d = new DrawButtonBarAreaEventArgs( graphics, this, ButtonBarArea.Item, item.Bounds, item);
								this.OnDrawButtonBarArea( d);
								
								handled = d.Handled;
							}
							
							if( ! handled)
								this.PaintLargeIconItem( graphics, item, style, true);
							
							if( style != itemsStyle)
								style.Dispose();
						}
					}
					else
					{
						item.Bounds = Rectangle.Empty;
						item.ItemTextBounds = Rectangle.Empty;
						item.FullBounds = Rectangle.Empty;
					}
				}
			}
			
			// Derived styles are disposed in reverse order of creation, and each one only when it
			// is a distinct object.
			if( itemsStyle != borderStyle)
				itemsStyle.Dispose();
			if( borderStyle != parentStyle)
				borderStyle.Dispose();
			
			// The saved clip is restored before the items region is released.
			graphics.Clip = OriginalRegion;
			itemsRegion.Dispose();
			itemsRegion = null;
		}
		
		/// <summary>
		/// Returns the first visible item in the order of Items, or null for a null group or a
		/// group with no visible items.
		/// </summary>
		private ButtonBarItem GetFirstVisibleItem( ButtonBarGroup group)
		{
			if( group == null)
				return null;
			
			foreach( ButtonBarItem item in group.Items)
				if( item.Visible)
					return item;
			
			return null;
		}
		
		/// <summary>
		/// Scans from the last index down to 0 and returns the first visible item found, or null.
		/// </summary>
		private ButtonBarItem GetLastVisibleItem( ButtonBarGroup group)
		{
			if( group == null)
				return null;
			
			for( int i = group.Items.Count - 1; i >= 0; i-- )
			{
				ButtonBarItem item = group.Items[i];
				if( item.Visible)
					return item;
			}
			
			return null;
		}
		
		/// <summary>
		/// Always searches selectedGroup, starting after startIndex. For example, with startIndex
		/// 2, item 3 hidden and item 4 visible, it returns item 4. It returns null when the scan
		/// runs off the end.
		/// </summary>
		private ButtonBarItem GetNextVisibleItem( int startIndex)
		{
			ButtonBarGroup group = selectedGroup;
			
			if( group == null)
				return null;
			
			for( int i = startIndex + 1; i < (group.Items.Count); i++)
			{
				ButtonBarItem item = group.Items[i];
				if( item.Visible)
					return item;
			}
			
			return null;
		}
		
		/// <summary>
		/// Scans selectedGroup backwards from startIndex - 1. A startIndex of 0 runs no iterations
		/// and returns null.
		/// </summary>
		private ButtonBarItem GetPreviousVisibleItem( int startIndex)
		{
			ButtonBarGroup group = selectedGroup;
			
			if( group == null)
				return null;
			
			for( int i = startIndex - 1; i >= 0; i--)
			{
				ButtonBarItem item = group.Items[i];
				if( item.Visible)
					return item;
			}
			
			return null;
		}
		
		/// <summary>
		/// Decides the state of scrollBackButton and scrollForwardButton by passing true or false
		/// to their a member. It compares topItem and the first and last visible items of
		/// selectedGroup against itemsArea along the axis chosen by jw. It relies on item bounds
		/// from the latest layout, so it runs after PaintGroupContent in PaintControl.
		/// </summary>
		private void UpdateScrollButtons()
		{
			ButtonBarItem firstVisibleItemInGroup = GetFirstVisibleItem( selectedGroup);
			ButtonBarItem lastVisibleItemInGroup = GetLastVisibleItem( selectedGroup);

			if( jw == ButtonBarOrientation.Vertical)
			{
				// An items area with no height gives false to both buttons, and the method stops
				// there.
				if( itemsArea.Height <= 0 )
				{
					scrollBackButton.a(false);
					scrollForwardButton.a(false);
					return;
				}
				
				// Back gets false when there is no topItem or no visible item, or when topItem
				// matches the first visible item by od and its top is not above itemsArea.Top. For
				// example, a topItem whose Bounds.Top is itemsArea.Top - 8 gives true.
				if( topItem == null || firstVisibleItemInGroup == null)
					scrollBackButton.a( false);
				else if( topItem.od == firstVisibleItemInGroup.od && topItem.Bounds.Top >= itemsArea.Top)
					scrollBackButton.a( false);
				else
					scrollBackButton.a( true);

				// In LargeIcons view the label hangs below the icon, so ItemTextBounds.Bottom is
				// the measure. For example, with itemsArea.Bottom 300 and a last label bottom of
				// 340, forward gets true unless topItem is already the last item. Other views
				// compare Bounds.Bottom instead.
				if( selectedGroup != null && lastVisibleItemInGroup != null)
					if( selectedGroup.View == ButtonBarView.LargeIcons)
					{
						if( topItem == null)
							scrollForwardButton.a( false);
						else if( lastVisibleItemInGroup.ItemTextBounds.Bottom <= itemsArea.Bottom || topItem.od == lastVisibleItemInGroup.od)
							scrollForwardButton.a( false);
						else
							scrollForwardButton.a( true);
					}
					else if( lastVisibleItemInGroup.Bounds.Bottom <= itemsArea.Bottom)
						scrollForwardButton.a( false);
					else
						scrollForwardButton.a( true);
				else
					scrollForwardButton.a( false);
			}
			else
			{
				// Horizontal bars repeat the same checks with widths and left or right edges.
				if( itemsArea.Width <= 0 )
				{
					scrollBackButton.a(false);
					scrollForwardButton.a(false);
					return;
				}
				
				if( topItem == null || firstVisibleItemInGroup == null)
					scrollBackButton.a( false);
				else if( topItem.od == firstVisibleItemInGroup.od && topItem.Bounds.Left >= itemsArea.Left)
					scrollBackButton.a( false);
				else
					scrollBackButton.a( true);

				if( selectedGroup != null && selectedGroup.Items.Count > 0)
				{
					ButtonBarItem lastItemInGroup = GetLastVisibleItem( selectedGroup);
					
					// Forward gets false when the last visible item's right edge plus 10 still
					// fits, when that item is topItem, when topItem is null, or when it shares
					// topItem's Left. For example, Right 195 against itemsArea.Right 210 gives 205
					// <= 210, so false.
					if( lastItemInGroup != null)
						if( lastItemInGroup.Bounds.Right + 10 <= itemsArea.Right || topItem == lastItemInGroup)
							scrollForwardButton.a( false);
						else if( topItem == null)
							scrollForwardButton.a( false);
						else if( lastItemInGroup.Bounds.Left != topItem.Bounds.Left)
							scrollForwardButton.a( true);
						else
							scrollForwardButton.a( false);
					else
						scrollForwardButton.a( false);
				}
				else
					scrollForwardButton.a( false);
			}
		}
		
		/// <summary>
		/// The preset is reapplied only when the style's AppliedVisualStyle differs.
		/// VisualStyle.Office2003 maps to ButtonBarStyle.Office2003, and every other value maps to
		/// ButtonBarStyle.Office2000.
		/// </summary>
		private void ApplyVisualStyle( ButtonBarFormatStyle style, VisualStyle visualStyle)
		{
			if( style.AppliedVisualStyle != visualStyle)
			{
				if( visualStyle == VisualStyle.Office2003)
					style.ApplyStyle( ButtonBarStyle.Office2003);
				else
					style.ApplyStyle( ButtonBarStyle.Office2000);
			}
		}
		
		/// <summary>
		/// A Border change only recreates the scrollers and returns. Background updates the groups
		/// background style alone. Groups updates the group and hover-group styles and recreates
		/// the scrollers. Items updates the hover, selected and items styles.
		/// </summary>
		internal void OnThemedAreaChanged( ThemedArea area)
		{
			if( area == ThemedArea.Border)			
			{		
				this.RecreateScrollers( false);
				return;
			}
			
			// The style is resolved per area, so an area left at Default follows the control's
			// VisualStyle.
			VisualStyle visualStyle = this.GetVisualStyle( area);
			
			switch( area )
			{
				case ThemedArea.Background:
					this.ApplyVisualStyle( GroupsBackgroundFormatStyle, visualStyle);
					break;
					
				case ThemedArea.Groups:
					this.ApplyVisualStyle( GroupsFormatStyle, visualStyle);
					this.ApplyVisualStyle( HoverGroupFormatStyle, visualStyle);
					
					this.RecreateScrollers( false);
					break;
					
				case ThemedArea.Items:
					this.ApplyVisualStyle( HoverItemFormatStyle, visualStyle);
					this.ApplyVisualStyle( SelectedItemFormatStyle, visualStyle);
					
					this.ApplyVisualStyle( ItemsFormatStyle, visualStyle);
					break;

				case ThemedArea.Border:
					this.RecreateScrollers( false);
					break;
			}
		}
		
		/// <summary>
		/// clientArea is reassigned several times. It is first the inner rectangle inside the
		/// border, used for layout and items, then it is reset to ClientRectangle for the border
		/// pass, and finally it takes the rectangle returned by the border painter. Layout runs
		/// only while groupsLayoutApplied or selectedGroupLayoutApplied is false, so clearing those
		/// flags forces relayout on the next paint. With doPaintBackground false, the background
		/// and border are still drawn but the layout, items and headers are not.
		/// </summary>
		private void PaintControl( Graphics graphics, Rectangle clipRectangle, bool doPaintBackground)
		{
			ButtonBarFormatStyle formatStyle = createDefaultFormatStyle();
			
			Rectangle clientRectangle = ClientRectangle;
			
			VisualStyle visualStyle = this.GetVisualStyle( ThemedArea.Background);
			
			if( this.IsThemedArea( ThemedArea.Background))
			{
				// officePainter is created on first use from the first four themeImages entries,
				// so that list needs at least four images.
				if( officePainter == null)
					officePainter = new Janus.Windows.ButtonBar.Internal.Office2003Painter( themeImages.Images[0], themeImages.Images[1], themeImages.Images[2], themeImages.Images[3]);
				
				float angle = 0f;
				// GetBrush receives an angle of 90 for a Horizontal bar and 0 otherwise.
				if( jw == ButtonBarOrientation.Horizontal)
					angle = 90f;
					
				Brush backgroundBrush = officePainter.GetBrush( ClientRectangle, visualStyle, angle);
				
				if( backgroundBrush != null)
				{
					// The brush is built for the whole ClientRectangle but fills only the clip, so
					// the pattern lines up whichever part is repainted.
					graphics.FillRectangle( backgroundBrush, clipRectangle);
					backgroundBrush.Dispose();
					backgroundBrush = null;
				}
			}
			else
			{
				// A copy is made so that defaulting an empty BackColor to the control's BackColor
				// does not change GroupsBackgroundFormatStyle itself.
				ButtonBarFormatStyle backgroundStyle = new ButtonBarFormatStyle( GroupsBackgroundFormatStyle);
				
				Color backColorTemp =backgroundStyle.BackColor;
				if( backColorTemp.IsEmpty)
					backgroundStyle.BackColor = this.BackColor;
				
				Brush styleBrush = backgroundStyle.GetBrush( ClientRectangle);
				
				if( styleBrush != null)
				{					
					graphics.FillRectangle( styleBrush, clipRectangle);
					
					backgroundStyle.Dispose();
				}
			}
			
			clientArea = clientRectangle;
			
			newBorderStyle borderStyle = newBorderStyle.SunkenLight3D;

			if( this.IsThemedArea( ThemedArea.Border) && BorderStyleInternal != Janus.Windows.ButtonBar.BorderStyle.None)
			{
				if( officePainter == null)
					officePainter = new Janus.Windows.ButtonBar.Internal.Office2003Painter( themeImages.Images[0], themeImages.Images[1], themeImages.Images[2], themeImages.Images[3]);
				// A themed border takes one pixel on each side. For example, (0,0,200,400) becomes
				// (1,1,198,398).
				clientRectangle.Inflate( -1, -1);
			}
			else
			{
				if( BorderStyleInternal == Janus.Windows.ButtonBar.BorderStyle.Standard)
					borderStyle = newBorderStyle.Sunken;
				else if( BorderStyleInternal == Janus.Windows.ButtonBar.BorderStyle.Flat)
					borderStyle = newBorderStyle.Flat;
				
				if( BorderStyleInternal != Janus.Windows.ButtonBar.BorderStyle.None)
				{					
					framePainter.BackColor = BackColor;
					framePainter.BorderColor = flatBorderColor;
					// framePainter.Paint returns the rectangle inside the frame it draws, which
					// becomes the client area for layout.
					clientRectangle = framePainter.Paint( graphics, framePainter, ClientRectangle, borderStyle);
				}
			}
			
			clientArea = clientRectangle;
			
			if( doPaintBackground)
			{
				if( ! groupsLayoutApplied)
				{
					this.LayoutGroups( graphics, formatStyle);
					groupsLayoutApplied = true;
				}
				
				if( ! selectedGroupLayoutApplied)
				{
					this.PaintGroupContent( graphics, this.selectedGroup, formatStyle);
					selectedGroupLayoutApplied = true;
					UpdateScrollButtons();
				}
				
				// A group whose Container is true gets no item painting here.
				if( this.selectedGroup != null && ! this.selectedGroup.Container)
					PaintItemsArea( graphics, clipRectangle, formatStyle);
				
				PaintGroupHeaders( graphics, clipRectangle, formatStyle);
			}
			
			// The border pass measures from the full client rectangle again, not from the inner
			// one.
			clientRectangle = ClientRectangle;
			clientArea = clientRectangle;
			
			if( this.IsThemedArea( ThemedArea.Border) && BorderStyleInternal != Janus.Windows.ButtonBar.BorderStyle.None)
			{
				if( this.GetVisualStyle( ThemedArea.Border) == Janus.Windows.ButtonBar.VisualStyle.Office2003)
				{
					// The pen built from officePainter.BorderColor is created and disposed within
					// this branch.
					Pen ss = new Pen( officePainter.BorderColor);
				
					clientRectangle = DrawingHelper.DrawBorder( graphics, ss, clientRectangle);
					
					ss.Dispose();
					ss = null;
				}
				else
					clientRectangle = DrawingHelper.DrawBorder( graphics, officePainter.GetBorderPen(), clientRectangle);
			}
			else if(  BorderStyleInternal != Janus.Windows.ButtonBar.BorderStyle.None)
			{
				framePainter.BackColor = BackColor;
				framePainter.BorderColor = flatBorderColor;
				clientRectangle = framePainter.Paint( graphics, framePainter, ClientRectangle, borderStyle);
			}
			
			clientArea = clientRectangle;
			formatStyle.Dispose();
		}

		[DefaultValue(ImageDrawMode.Stretched),
		Description("Specifies how the background image of the ButtonBar is drawn.")]
		public ImageDrawMode BackgroundImageDrawMode
		{
			get
			{
				return backgroundImageDrawMode;
			}
			set
			{
				// Values outside ImageDrawMode throw. A change invalidates only itemsArea.
				if( ! Enum.IsDefined( typeof( ImageDrawMode), value))
					throw new InvalidEnumArgumentException();
				
				if( value != backgroundImageDrawMode)
				{
					backgroundImageDrawMode = value;
					
					this.Invalidate( itemsArea);
				}
			}
		}
		
		[DefaultValue(SelectionArea.Image),
		Description("Specifies which part of the ButtonBarItem objects will be selected when the mouse pointer moves over them.")]
		public SelectionArea SelectionArea
		{
			get
			{
				return selectionArea;
			}
			set
			{
				// A change rebuilds the scrollers, because the selection area alters the highlight
				// and image rectangles used when items are painted.
				if( this.selectionArea != value)
				{
					this.selectionArea = value;
					
					this.RecreateScrollers(false);
				}
			}
		}

		/// <summary>
		/// Takes the per-area choice from VisualStyleAreas. An area not listed, or one set to
		/// Default, falls back to the control's VisualStyle. For example, ItemsStyle Default with
		/// VisualStyle Office2003 gives Office2003.
		/// </summary>
		internal VisualStyle GetVisualStyle( ThemedArea area)
		{
			VisualStyle visualStyle = Janus.Windows.ButtonBar.VisualStyle.Default;
			
			switch( area )
			{
				case ThemedArea.Background:
					visualStyle = VisualStyleAreas.BackgroundStyle;
					break;
					
				case ThemedArea.Border:
					visualStyle = VisualStyleAreas.ControlBorderStyle;
					break;
					
				case ThemedArea.Groups:
					visualStyle = VisualStyleAreas.GroupsStyle;
					break;
					
				case ThemedArea.Items:
					visualStyle = VisualStyleAreas.ItemsStyle;
					break;
			}
			if( visualStyle == Janus.Windows.ButtonBar.VisualStyle.Default)
				visualStyle = this.VisualStyle;
			
			return visualStyle;
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content),
		Description("Returns the ButtonBarAreasStyle object used to specify the Style for the areas in the ButtonBar control.")]
		public ButtonBarVisualStyleAreas VisualStyleAreas
		{
			get
			{
				return visualStyleAreas;
			}
		}
		
		[DefaultValue(VisualStyle.Standard),
		Description("Specifies the the appearance for the ButtonBar control.")]
		public VisualStyle VisualStyle
		{
			get
			{
				return kv;
			}
			set
			{
				if( ! Enum.IsDefined( typeof( VisualStyle), value))
					throw new InvalidEnumArgumentException();
				
				// Default is normalized to Standard, so the setter never stores Default.
				if( value == Janus.Windows.ButtonBar.VisualStyle.Default )
					value = Janus.Windows.ButtonBar.VisualStyle.Standard;
				
				if( kv != value)
				{
					kv = value;
					
					// Office2003 pushes its preset into the selected-item, hover-item and groups
					// styles and le. Any other style uses buttonBarStyle, which is moved off
					// Office2003 to Office2000 first.
					if( kv == Janus.Windows.ButtonBar.VisualStyle.Office2003)
					{
						SelectedItemFormatStyle.ApplyStyle( ButtonBarStyle.Office2003);
						HoverItemFormatStyle.ApplyStyle( ButtonBarStyle.Office2003);
						GroupsFormatStyle.ApplyStyle( ButtonBarStyle.Office2003);
						
						le.ApplyStyle( ButtonBarStyle.Office2003);
					}
					else
					{
						if( buttonBarStyle == ButtonBarStyle.Office2003)
							buttonBarStyle = ButtonBarStyle.Office2000;
						
						SelectedItemFormatStyle.ApplyStyle( buttonBarStyle);
						HoverItemFormatStyle.ApplyStyle( buttonBarStyle);
						GroupsFormatStyle.ApplyStyle( buttonBarStyle);
						
						le.ApplyStyle( buttonBarStyle);
					}
					
					this.RecreateScrollers( false);
				}
			}
		}
		
		[DefaultValue(ItemAppearance.PopUp),
		Description("Indicates the appearance of the ButtonBarItem objects in the ButtonBar control.")]
		public ItemAppearance ItemAppearance
		{
			get
			{
				return itemAppearance;
			}
			set
			{
				if( itemAppearance != value)
				{
					itemAppearance = value;
					
					// Any change repaints the whole control.
					this.Invalidate();
				}
			}
		}
		
		/// <summary>
		/// The item state picks the style and flags. Selected gives the selected style, a pressed
		/// look and doDrawPicture. Focus gives the hover style and doDrawText. SelectedFocus gives
		/// both. State styles apply only while the item, the control and the selected group are all
		/// enabled. The backdrop comes from framePainter when the Items area is not themed, from
		/// officePainter for Office2003 (only when hot or pressed), or from ThemedItemPainter.
		/// </summary>
		private void PaintLargeIconItem( Graphics graphics, ButtonBarItem item, ButtonBarFormatStyle formatStyle, bool drawContent)
		{
			bool doDrawPicture = false;
			bool doDrawText = false;
			bool drawDown = false;

			bool doPaintBackground = this.IsThemedArea( ThemedArea.Items);
			bool active = item.Enabled && Enabled && selectedGroup.Enabled;
			
			VisualStyle visualStyle = this.GetVisualStyle( ThemedArea.Items);

			GroupAppearance appearance = GroupAppearance.Flat;
			
			Rectangle itemBounds = item.Bounds;
			
			Rectangle imageRectangle = itemBounds;
			
			bool doDrawContent = true;

			// FullItem makes the image rectangle the item's FullBounds. Otherwise the image
			// rectangle is Bounds inset by 2, so (10,10,36,36) becomes (12,12,32,32).
			if( selectionArea == SelectionArea.FullItem)
				imageRectangle = item.FullBounds;
			else
				imageRectangle.Inflate( -2, -2);
			
			ButtonBarFormatStyle style = formatStyle;
			
			if( item.state == ItemState.Selected && active)
			{
				style = formatStyle.Combine(selectedItemFormatStyle);
				drawDown = true;

				doDrawPicture = true;
			}
			else if( item.state == ItemState.Focus && active)
			{
				style = formatStyle.Combine(hoverItemFormatStyle);
				
				doDrawText = true;
			}
			else if( item.state == ItemState.SelectedFocus)
				if( active)
				{
					ButtonBarFormatStyle temp1 = formatStyle.Combine(selectedItemFormatStyle);
					style = temp1.Combine( hoverItemFormatStyle);
					
					// The intermediate selected style is released once the hover layer has been
					// combined onto it.
					if( temp1 != style)
						temp1.Dispose();
						
					doDrawPicture = true;
					
					drawDown = true;
					doDrawText = true;
				}
			
			// The PopUp frame is used only while the item is hot or pressed. Otherwise the frame
			// stays Flat.
			if( doDrawPicture || doDrawText)
				if( itemAppearance == ItemAppearance.PopUp)
					appearance = GroupAppearance.PopUp;

			if( ! doPaintBackground)
			{
				// An empty style BackColor falls back to the groups background color with
				// FlatBorderColor. A set BackColor uses SystemColors.Highlight for the border. If
				// the border color is still empty, the control's BackColor is used.
				if( style.BackColor.IsEmpty)
				{
					framePainter.BackColor = GroupsBackgroundFormatStyle.BackColor;
					framePainter.BorderColor = FlatBorderColor;
				}
				else
				{
					framePainter.BackColor = style.BackColor; 
					framePainter.BorderColor = SystemColors.Highlight;
				}
			
				if( framePainter.BorderColor.IsEmpty)
				{
					framePainter.BackColor = BackColor;
					framePainter.BorderColor = FlatBorderColor;	
				}
			
				framePainter.Paint( graphics, itemBounds, doDrawText, drawDown, appearance, style);
			}
			else if( visualStyle == Janus.Windows.ButtonBar.VisualStyle.Office2003)
			{
				if( doDrawText || doDrawPicture)
				{
					if( officePainter == null)
						officePainter = new Janus.Windows.ButtonBar.Internal.Office2003Painter( themeImages.Images[0], themeImages.Images[1], themeImages.Images[2], themeImages.Images[3]);
					
					officePainter.PaintItem( graphics, itemBounds, doDrawText, doDrawPicture);
				}
			}
			else
			{
                Janus.Windows.ButtonBar.Internal.ThemedItemPainter.PaintItem( graphics, itemBounds, doDrawText, doDrawPicture, active, item.ItemWidth);
			}
			
			if( doDrawPicture)
			{
				// A pressed item's image moves 1 pixel right and down for PopUp or themed
				// backgrounds.
				if( appearance == GroupAppearance.PopUp || doPaintBackground)
					imageRectangle.Offset( 1, 1);
			}
			
			Image image = GetImage( item);
			
			// When the item is hot, active and ke is true, the image is drawn without the image
			// list or enabled state. Otherwise it is drawn through largeImageList with the item's
			// index and active flag.
			if( doDrawText && active && ke)
				DrawingHelper.DrawImage( graphics, item.Icon, image, imageRectangle);
			else
			{
				int imageIndex = this.GetImageIndex( item);
				
				DrawingHelper.DrawImage( graphics, item.Icon, image, imageIndex, largeImageList, active, imageRectangle, formatStyle.BackColor);
			}
			
			if( doDrawContent)
				if( drawContent)
					this.DrawLargeIconText( graphics, item, style, visualStyle);
			
			if( style != formatStyle)
				style.Dispose();
		}
		
		/// <summary>
		/// Disabled groups are drawn by DrawText, offset by one pixel, with transparency forced for
		/// a Flat groupAppearance. Enabled groups are drawn with the fore brush when one exists.
		/// stringFormat is disposed here, so the caller must not use it afterwards.
		/// </summary>
		private void DrawGroupText( Graphics graphics, ButtonBarGroup group, Rectangle location, StringFormat stringFormat, ButtonBarFormatStyle formatStyle)
		{
			stringFormat.LineAlignment = StringAlignment.Center;
			
			Font font = formatStyle.GetFont( this.Font);
			
			if( ! group.Enabled)
			{
				location.Offset(1, 1);
				
				bool forceTransparent = false;
				if( groupAppearance == Janus.Windows.ButtonBar.GroupAppearance.Flat)
					forceTransparent = true;
				
				this.DrawText( graphics, formatStyle.BackColor, group.Text, font, stringFormat, location, forceTransparent, formatStyle.ForeColorAlphaMode);
			}
			else if( formatStyle.GetForeBrush() != null)
				graphics.DrawString( group.Text, font, formatStyle.GetForeBrush(), location, stringFormat);
	
            stringFormat.Dispose();
            stringFormat = null;
        }
		
		/// <summary>
		/// The label is centered, cut with an ellipsis, and limited to whole lines by LineLimit. It
		/// is drawn transparent for Flat items or Office2003. When the item, the control or the
		/// selected group is disabled, it is drawn in GrayText offset by one pixel.
		/// </summary>
		private void DrawLargeIconText( Graphics graphics, ButtonBarItem item, ButtonBarFormatStyle formatStyle, VisualStyle visualStyle)
		{
			bool transparent = false;
			if( itemAppearance == ItemAppearance.Flat || visualStyle == Janus.Windows.ButtonBar.VisualStyle.Office2003)
				transparent = true;
			
			Rectangle location = item.ItemTextBounds;
			
			StringFormat stringFormat = new StringFormat();
			
			Font font = formatStyle.GetFont( this.Font);
			
			stringFormat.Alignment = StringAlignment.Center;
			
			stringFormat.Trimming = StringTrimming.EllipsisCharacter;
			stringFormat.FormatFlags |= StringFormatFlags.LineLimit;
			stringFormat.FormatFlags |= StringFormatFlags.FitBlackBox;
			
			if( ! item.Enabled || ! Enabled || ! selectedGroup.Enabled)
			{
				location.Offset(1, 1);
				
				this.DrawText( graphics, SystemColors.GrayText, item.Text, font, stringFormat, location, transparent, formatStyle.ForeColorAlphaMode);
			}
			else if( formatStyle.GetForeBrush() != null)
				graphics.DrawString( item.Text, font, formatStyle.GetForeBrush(), location, stringFormat);

            stringFormat.Dispose();
            stringFormat = null;
        }

		/// <summary>
		/// Reapplies each state style's current preset after the system palette changes, then
		/// invalidates the control and its child controls.
		/// </summary>
		protected override void OnSystemColorsChanged(EventArgs e)
		{
			base.OnSystemColorsChanged (e);
			
			HoverGroupFormatStyle.ApplyStyle( le.CurrentStyle);
			HoverItemFormatStyle.ApplyStyle( HoverItemFormatStyle.CurrentStyle);
			SelectedItemFormatStyle.ApplyStyle( SelectedItemFormatStyle.CurrentStyle);
			
			this.Invalidate( true);
		}
		
		/// <summary>
		/// Places the picture and text inside imageArea by the item's ImageAlignment and
		/// TextAlignment, paints the state backdrop, then draws the image and single-line text.
		/// Unlike the large-icon painter, state styles apply even when the item is inactive.
		/// </summary>
		private void PaintSmallIconItem( Graphics graphics, ButtonBarItem item, Rectangle imageArea, ButtonBarFormatStyle formatStyle, bool drawContent)
		{
			StringFormat stringFormat = new StringFormat();
			
			// On a horizontal bar the item is cut at itemsArea.Right. For example, X 150 and width
			// 100 with Right 220 give a width of 70.
			if( jw == ButtonBarOrientation.Horizontal && imageArea.Right > itemsArea.Right)
				imageArea.Width = itemsArea.Right - imageArea.X;
			
			Rectangle textRectangle = imageArea;
			Rectangle pictureRectangle = imageArea;
			
			textRectangle.X += 2;
			textRectangle.Width -= 2;
			
			Image image = GetImage( item);
			
			bool doDrawPicture = false;
			GroupAppearance appearance = GroupAppearance.Flat;
			
			bool drawUp = false;
			bool drawDown = false;

			bool doPaintBackground = this.IsThemedArea( ThemedArea.Items);
			bool active = item.Enabled && Enabled && selectedGroup.Enabled;
			
			Size imageSize = this.GetSize( item);
			int height = imageSize.Height;
			int width = imageSize.Width;
			
			VisualStyle visualStyle = this.GetVisualStyle( ThemedArea.Items);
			
			if( item.ImageAlignment == Alignment.Near)
			{
				// A Near image sits 5 pixels in and 2 pixels down. Near text starts 4 pixels after
				// the image and loses image width + 9 pixels. For example, imageArea (0,0,120,22)
				// with a 16-pixel image gives picture (5,2,16,16) and text X 25 with width 93.
				pictureRectangle = new Rectangle( imageArea.Left + 5, imageArea.Top + 2, width, height);
				
				if( item.TextAlignment == Alignment.Near)
				{
					textRectangle.X = pictureRectangle.Right + 4;
					textRectangle.Width -= pictureRectangle.Width + 9;
				}
			}
			else if( item.ImageAlignment == Alignment.Far)
			{
				// A Far image ends 5 pixels before the right edge. Far text keeps its X and loses
				// the same image width + 9 pixels.
				pictureRectangle = new Rectangle( imageArea.Right - width - 5, imageArea.Top + 2, width, height);
				
				if( item.TextAlignment == Alignment.Far)
					textRectangle.Width -= pictureRectangle.Width + 9;
			}
			else
			{
				// A centered image uses x = Left + (Width - width) / 2. For example, width 120
				// with a 16-pixel image gives x 52.
				int x = imageArea.Left + (imageArea.Width - width) / 2;
				pictureRectangle = new Rectangle( x, imageArea.Top + 2, width, height);
			}
			
			// With SelectionArea.Image, the highlight shrinks to the picture, grown by 2 on each
			// side and 2 pixels taller. For example, (5,2,16,16) becomes (3,0,20,22).
			if( selectionArea == SelectionArea.Image)
			{
				imageArea = pictureRectangle;
				imageArea.Inflate( 2, 2);
				imageArea.Height += 2;
			}
			
			ButtonBarFormatStyle style = formatStyle;
			
			if( item.state == ItemState.Selected)
			{
				style = formatStyle.Combine(selectedItemFormatStyle);
				drawDown = true;

				doDrawPicture = true;
				
				doDrawPicture = true;
				drawDown = true;
			}
			else if( item.state == ItemState.Focus)
			{
				style = formatStyle.Combine(hoverItemFormatStyle);
				
				drawUp = true;
			}
			else if( item.state == ItemState.SelectedFocus)
			{
				ButtonBarFormatStyle style1 = formatStyle.Combine(selectedItemFormatStyle);
				
				style = style1.Combine(hoverItemFormatStyle);
				if( style1 != style)
					style1.Dispose();
				
				doDrawPicture = true;
				
				drawUp = true;
				drawDown = true;
			}
			
			if( drawUp || doDrawPicture)
				if( itemAppearance == ItemAppearance.PopUp)
					appearance = GroupAppearance.PopUp;

			// Uses the same backdrop color fallback as the large-icon painter.
			if( ! doPaintBackground)
			{
				Color temp1 = style.BackColor;
				if( ! temp1.IsEmpty)
				{	
					framePainter.BackColor = style.BackColor;
					framePainter.BorderColor = SystemColors.Highlight;
				}
				else
				{
					framePainter.BackColor = GroupsBackgroundFormatStyle.BackColor;
					framePainter.BorderColor = FlatBorderColor;
				}			
			
				Color temp2 = framePainter.BorderColor;
				if( temp2.IsEmpty)
				{
					framePainter.BackColor = BackColor;
					framePainter.BorderColor = FlatBorderColor;
				}
				
				framePainter.Paint( graphics, imageArea, drawUp, drawDown, appearance, style);
			}
			else if( visualStyle == Janus.Windows.ButtonBar.VisualStyle.Office2003)
			{
				if( drawUp || doDrawPicture)
				{

                    if( officePainter == null)
						officePainter = new Janus.Windows.ButtonBar.Internal.Office2003Painter( themeImages.Images[0], themeImages.Images[1], themeImages.Images[2], themeImages.Images[3]);
					
					officePainter.PaintItem( graphics, imageArea, drawUp, doDrawPicture);
				}
			}
			else
			{
				Janus.Windows.ButtonBar.Internal.ThemedItemPainter.PaintItem( graphics, imageArea, drawUp, drawDown, active, item.ItemWidth);
			}
			
			if( doDrawPicture)
			{
				// The pressed shift moves the picture, and also the text when the whole item is
				// the selection area.
				if( ItemAppearance == ItemAppearance.PopUp || doPaintBackground)
				{
					pictureRectangle.Offset( 1, 1);
					if( selectionArea == SelectionArea.FullItem)
						textRectangle.Offset( 1, 1);
				}
			}
			
			// A hot, active item with ke true gets one more pixel of offset and the plain image
			// overload. Otherwise smallImageList is used when set, or index -1 with no list.
			if( active && drawUp && ke)
			{
				pictureRectangle.Offset( 1, 1);
				DrawingHelper.DrawImage( graphics, item.Icon, image, pictureRectangle);
			}
			else if(  (this.smallImageList != null))
			{
				int imageIndex = this.GetImageIndex( item);
				
				DrawingHelper.DrawImage( graphics, item.Icon, image, imageIndex, smallImageList, active, pictureRectangle, formatStyle.BackColor);
			}
			else
				DrawingHelper.DrawImage( graphics, item.Icon, image, - 1, null, active, pictureRectangle, formatStyle.BackColor);
			
			if( item.TextAlignment == Alignment.Near)
				stringFormat.Alignment = StringAlignment.Near;
			else if( item.TextAlignment == Alignment.Far)
				stringFormat.Alignment = StringAlignment.Far;
			else
				stringFormat.Alignment = StringAlignment.Center;
			
			stringFormat.LineAlignment = StringAlignment.Center;
			
			Font font = style.GetFont( this.Font);
			
			// NoWrap with EllipsisCharacter keeps the label on one line and trims it to fit.
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;
			stringFormat.Trimming = StringTrimming.EllipsisCharacter;
			
			if( drawContent)
				if( active)
				{
					if( style.GetForeBrush() != null)
						graphics.DrawString( item.Text, font, style.GetForeBrush(), textRectangle, stringFormat);
				}
				else
				{
					// Inactive text is offset by one pixel and drawn by DrawText with the base
					// style's BackColor rather than the state style's.
					textRectangle.Offset(1, 1);
					
					bool forceTransparent = false;
					if( itemAppearance == Janus.Windows.ButtonBar.ItemAppearance.Flat || visualStyle == Janus.Windows.ButtonBar.VisualStyle.Office2003)
						forceTransparent = true;
					
					this.DrawText( graphics, formatStyle.BackColor, item.Text, font, stringFormat, textRectangle, forceTransparent, formatStyle.ForeColorAlphaMode);
				}
			
			stringFormat.Dispose();
			stringFormat = null;
		}
	
        [Description("The color that blends with the BackColor and BackColorGradient properties of the ButtonBarFormatStyle when its Blend or BlendGradient properties are not zero.")]
        public Color BlendColor
        {
			get
			{
				return blendColor;
			}
			set
			{
				// Compared with Equals, so setting the same color does not repaint.
				if( ! blendColor.Equals( value))
				{
					blendColor = value;
					this.Invalidate();
				}
			}
		}
		
		/// <summary>
		/// The designer finds Reset and ShouldSerialize methods by name, and SystemColors.Window is
		/// the value treated as the default here.
		/// </summary>
		public void ResetBlendColor()
		{
			this.BlendColor = SystemColors.Window;
		}
		
		public bool ShouldSerializeBlendColor()
		{
			return ! blendColor.Equals( SystemColors.Window);
		}
		
		ButtonBar IButtonBarOwner.ButtonBar
		{
			get
			{
				return this;
			}
		}

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter)),
		Description("The ButtonBarFormatStyle object used to draw the groups' header in the ButtonBar control.")]
		public ButtonBarFormatStyle GroupsFormatStyle
		{
			get
			{
				return groupsFormatStyle;
			}

		}
		
		/// <summary>
		/// The nested style decides for itself whether it holds non-default values worth
		/// serializing.
		/// </summary>
		public bool ShouldSerializeGroupsFormatStyle()
		{
			return groupsFormatStyle.ShouldSerialize();
		}
		
		public void ResetGroupsFormatStyle()
		{
			// Resets only a modified style. The groups and items styles rebuild the scrollers on
			// reset, while the background style only invalidates.
			if( groupsFormatStyle.ShouldSerialize())
			{
				groupsFormatStyle.Reset();
				
				this.RecreateScrollers( false);
			}
		}
		
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content),
		TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter)),
		Description("The ButtonBarFormatStyle object used to draw the groups' background in the ButtonBar control.")]
		public ButtonBarFormatStyle GroupsBackgroundFormatStyle
		{
			get
			{
				return groupsBackgroundFormatStyle;
			}
		}
		
		public bool ShouldSerializeGroupsBackgroundFormatStyle()
		{
			return groupsBackgroundFormatStyle.ShouldSerialize();
		}
		
		public void ResetGroupsBackgroundFormatStyle()
		{
			if( groupsBackgroundFormatStyle.ShouldSerialize())
			{
				groupsBackgroundFormatStyle.Reset();
				
				this.Invalidate();
			}
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content),
		TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter)),
		Description("The ButtonBarFormatStyle object used to draw the items in the ButtonBar control.")]
		public ButtonBarFormatStyle ItemsFormatStyle
		{
			get
			{
				return itemsFormatStyle;
			}
		}
		
		public bool ShouldSerializeItemsFormatStyle()
		{
			return itemsFormatStyle.ShouldSerialize();
		}
		
		public void ResetItemsFormatStyle()
		{
			if( itemsFormatStyle.ShouldSerialize())
			{
				itemsFormatStyle.Reset();
				
				this.RecreateScrollers(false);
			}
		}
		
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content),
		TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter)),
		Description("The ButtonBarFormatStyle object used to draw the selected item in the ButtonBar.")]
		public ButtonBarFormatStyle SelectedItemFormatStyle
		{
			get
			{
				return selectedItemFormatStyle;
			}
		}
	}
}
