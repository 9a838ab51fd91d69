/*
 * Represents one tab of a tab strip: it keeps the UITabPage it stands for, the side of the strip
 * it sits on, its checked and selected flags and its close-box and 3D options, and it builds its
 * accessibility object on first use. HitTest decides whether a point falls on the tab, counting
 * the slanted edge of the 3D look. PerformPaint picks two colors from the format style, the theme
 * renderer and the highlight state, builds a closed outline for the tab's side, fills it with a
 * gradient and strokes it. Both read Bounds, so it must be set first.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Janus.Windows.Common;
using Janus.Windows.UI.Tab;

namespace Janus.Windows.UI.Internal
{
    internal class TabItem : ItemBase
    {
        #region Constructors
        /// <summary>
        /// Class Constructor 
        /// </summary>
        public TabItem() : base()
        {
        }

        /// <summary>
        /// Class Constructor
        /// </summary>
        public TabItem(Control parentControl) : base()
        {
            // Sets only Parent; Text and TabAlignment keep their defaults and no tab page is
            // attached.
            Parent =parentControl;
        }

        /// <summary>
        /// Class Constructor
        /// </summary>
        public TabItem(string text, UITabPage tabPage, TabStripAlignment tabAlignment) : base()
        {
            // Parent stays null here, so ItemBase's repaint calls reach nothing until the item is
            // added to an ItemCollection.
            Text=text;
            Tab=tabPage;
            TabAlignment = tabAlignment;
        }
        #endregion
		
        private UITabPage _Tab = null;

        private AccessibleObject _tabAccessibilityObject = null;

        /// <summary>
        /// Checked state of the Tab. 
        /// </summary>
       public bool IsChecked=false;
       /// <summary>
       /// Set from outside. HitTest and PerformPaint read it to choose where the separator sits and
       /// whether the 3D slant spans the full tab height or only 5 pixels.
       /// </summary>
       public bool _selected = false;

        #region Private variables

        /// <summary>
        /// Indicates whether the tab allows close button.
        /// </summary>
        bool _tabCloseBox = false;
        /// <summary>
        /// Indicates whether the tab uses 3D visuals
        /// </summary>
        bool _tabVisualStyle3D = true; 
        
        /// <summary>
        /// Indicates whether the tab has a seperator.
        /// </summary>
		public bool TabSeperator = false;
        /// <summary>
        /// Indicates where the seperator should be drawn.
        /// </summary>
		public TabStripAlignment TabAlignment = TabStripAlignment.Bottom;

	    /// <summary>
	    /// Indicates the actual order of the item.
	    /// </summary>
	    public int SelectedOrder = -1;
        #endregion

        #region TabItem Methods

         /// <summary>
         /// Gets the tab managed by this item
         /// </summary>
         public UITabPage Tab
         {
             get	{	return _Tab;	}
			
             set	{	_Tab = value;	}
         }

        /// <summary>
        /// Gets automation object which defines accessibility state of commands and items
        /// </summary>
        public AccessibleObject TabAccessibilityObject
        {
            get
            {
                if (_tabAccessibilityObject == null)
                    _tabAccessibilityObject = new TabItemAccessibleObject(this);
                return _tabAccessibilityObject;
            }
            
        }
        /// <summary>
        ///  Checks if the passed coordinates coincide with the tab.
        /// </summary>
        public bool HitTest(int x, int y, bool selected)
        {
            // When selected is false, this is a plain test against Bounds. Otherwise the tab is
            // split into a separator strip and a body r1, and the strip is tested by its shape.
            if (selected)
            {
                Rectangle r1 = Rectangle.Empty;
                int separatorWidth=0;
                switch (TabAlignment)
                {
                    case TabStripAlignment.Bottom:
                    case TabStripAlignment.Top:
                        // In 3D the separator is as wide as the tab is tall, which makes a
                        // 45-degree slant; otherwise it is 5 pixels wide.
                        separatorWidth = Bounds.Height;
                        if (!this.TabVisualStyle3D)
                            separatorWidth =5;

                        Rectangle separator;
                        // Since selected is true here, this reduces to _selected && !IsChecked. In
                        // that case the separator lies left of Bounds and all of Bounds is body;
                        // otherwise the separator is the first separatorWidth pixels inside
                        // Bounds.
                        if ( _selected && !(IsChecked && selected) )
                        {
                            separator = new Rectangle(Bounds.X-separatorWidth,Bounds.Y,separatorWidth,Bounds.Height); 
                            r1 = Bounds;
                        }
                        else
                        {
                            separator = new Rectangle(Bounds.X,Bounds.Y,separatorWidth,Bounds.Height);
                            r1 = new Rectangle(Bounds.X+separatorWidth,Bounds.Y,Bounds.Width -separatorWidth,Bounds.Height);
                        }
                        if (!this.TabVisualStyle3D)
                        {
                            if (separator.Contains(x,y)) return true;
                        }
                        else if (x>= separator.Left && x<=separator.Right)
                            if (TabAlignment == TabStripAlignment.Top)
                            {
                                // The point hits when its offset from the separator's left edge
                                // plus its depth below the tab's top reaches the height. Example:
                                // separator X 100, Bounds Y 0, height 20; the point (105,10) gives
                                // 15 and misses, while (105,16) gives 21 and hits.
                                if (x-separator.X+ (y-(Bounds.Y))>=separator.Height) return true;
                            }
                            else
                            {
                                // This mirrors the Top case, with depth measured up from
                                // Bounds.Bottom, so the hit area lies above and right of the
                                // diagonal.
                                if (x-separator.X+ (Bounds.Bottom-y)>=Bounds.Height) return true;
                            }
                        break;
                    case TabStripAlignment.Left:
                    case TabStripAlignment.Right:
                        separatorWidth = Bounds.Width;
                        if (!this.TabVisualStyle3D)
                            separatorWidth =5;

                        // Because && binds tighter than || and selected is true, this is
                        // !_selected || IsChecked. In that case the separator is the first
                        // separatorWidth rows inside Bounds; otherwise it sits just above Bounds.
                        if (!_selected || IsChecked && selected )
                        {
                            separator = new Rectangle(Bounds.X,Bounds.Y,Bounds.Width,separatorWidth); 
                            r1 = new Rectangle(Bounds.X,Bounds.Y+separatorWidth,Bounds.Width,Bounds.Height - separatorWidth);
                        }
                        else
                        {
                            separator = new Rectangle(Bounds.X,Bounds.Y-separatorWidth,Bounds.Width, separatorWidth);
                            r1 = Bounds;
                        }
                        if (!this.TabVisualStyle3D)
                        {
                            if (separator.Contains(x,y)) return true;
                        }
                        else if (y>= separator.Top && y<=separator.Bottom)
                            if (TabAlignment ==TabStripAlignment.Left)
                            {
                                // The same sum rule turned on its side: the offset down from the
                                // separator's top plus the offset right from Bounds.X must reach
                                // Bounds.Width.
                                if (y-separator.Y+ (x-(Bounds.X))>=Bounds.Width) return true;
                            }
                            else
                            {
                                // For Right alignment the horizontal offset is taken from
                                // Bounds.Right, mirroring the Left case.
                                if (y-separator.Top+ (Bounds.Right-x)>=Bounds.Width) return true;
                            }
                        break;
                }
                // For any alignment without a case, r1 stays Empty and never contains the point.
                if (r1.Contains(x,y)) return true;
             
            }
            else
            {
                if (Bounds.Contains(x,y)) return true;
            }
            return false;
        }

        /// <summary>
        /// Indicates whether the tab allows close button.
        /// </summary>
        public bool TabCloseBox
        {
            get	
            {	
                return _tabCloseBox;
            }
            set	
            {	
                _tabCloseBox = value;
            }
        }

        /// <summary>
        /// Indicates whether the tab uses 3D visuals
        /// </summary>
        public bool TabVisualStyle3D
        {
            get	
            {	
                return _tabVisualStyle3D;
            }
            set	
            {	
                _tabVisualStyle3D = value;	
            }
        }
        #endregion

	    /// <summary>
        /// Peforms the paint action on a single Tag Item.
        /// </summary>
	    public void PerformPaint(Graphics g, TabStripAlignment tabStripAlignment,Color borderColor, UIFormatStyle formatStyle, Color backColor, ThemeRenderer tabVisualStyle, bool selected, bool highlighted)
	    {
	        // An empty or negative size draws nothing; a gradient brush cannot be built over an
	        // empty rectangle.
	        if (Bounds.Width <= 0 || Bounds.Height <= 0) return;
	        Color c2;
	        // c1 and c2 are the two ends of the fill gradient; c1 starts as formatStyle.a(), and
	        // the branches below may replace either one.
	        Color c1 = formatStyle.a();
            // A highlighted tab with a theme renderer takes both colors from the renderer's fux
            // and fuy and ignores the format style.
            if (highlighted  && tabVisualStyle!= null)
            {
                c2 = tabVisualStyle.fux;
                c1 = tabVisualStyle.fuy;
            }
            else
            {
                // When the format style gives no color, the fallback is backColor without a
                // renderer and the renderer's F with one.
                if (c1.IsEmpty)
                {
                    if (tabVisualStyle == null) c1 = backColor;
                    else c1 = tabVisualStyle.F;
                }
                // When highlighted without a renderer, c2 keeps the base color and c1 becomes
                // BackColorGradient if that is set; an unset gradient gives a flat fill.
                if (highlighted)
                {
                    c2 = c1;
                    if (formatStyle.BackColorGradient.IsEmpty)
                        c1 = c2;
                    else
                        c1 = formatStyle.BackColorGradient;
                }
                else
                {
                    // When not highlighted, c2 is UIHelper.a of c1, SystemColors.Window and 0.3. A
                    // Solid mode copies c2 into c1 so both ends match; otherwise c1 becomes
                    // formatStyle.b() only when a gradient color is set.
                    c2 = UIHelper.a(c1,SystemColors.Window,0.3f);
                    if (formatStyle.BackgroundGradientMode != BackgroundGradientMode.Solid)
                    {
                        if (!formatStyle.BackColorGradient.IsEmpty)
                            c1 = formatStyle.b();
                    }
                    else
                        c1 = c2;
                }
            }
	        Brush b = null;
            Pen blackPen;
            // The outline pen comes from the renderer's a() when there is a renderer, and is
            // otherwise a new pen in borderColor.
            if (tabVisualStyle != null)
                blackPen = tabVisualStyle.a();
            else
                blackPen =new Pen(borderColor);
            // The caller's smoothing mode is saved here and restored after the antialiased stroke
            // at the end.
            SmoothingMode smm = g.SmoothingMode;
			GraphicsPath outline = new GraphicsPath();
	        // Rectangle is a struct, so the pixel shifts below change only the drawn shape, not
	        // the item's Bounds.
	        Rectangle cur_bounds = this.Bounds;
	        TabStripAlignment tsa = tabStripAlignment;
	        switch (tsa)
	        {
	            case TabStripAlignment.Top:
	                int top_radius;
	                // The slant's base x is Left plus Height for a 3D tab that is not _selected or
	                // has a close box, and Left plus 5 otherwise, then one less. Example: Left 100
	                // and Height 20 give 119.
	                if (this.TabVisualStyle3D)
	                    if (!_selected || this.TabCloseBox)
	                        top_radius = cur_bounds.Left + cur_bounds.Height;
	                    else
	                        top_radius = cur_bounds.Left + 5;
	                else
	                    top_radius = cur_bounds.Left + 5;
                    top_radius--;

                    
                    // A selected tab is drawn one pixel taller, reaching one row further down.
                    if (selected) cur_bounds.Height += 1;
			        // The path runs along the top edge, cuts the top-right corner over 2 pixels
			        // and goes down the right side.
			        outline.AddLine(top_radius,cur_bounds.Top,cur_bounds.Right -3,cur_bounds.Top);
			        outline.AddLine(cur_bounds.Right-3,cur_bounds.Top,cur_bounds.Right-1,cur_bounds.Top+2);
			        outline.AddLine(cur_bounds.Right-1,cur_bounds.Top+2,cur_bounds.Right-1,cur_bounds.Bottom);
                    // With a close box, or when the tab is selected in 3D, a long slant runs from
                    // x = top_radius - Height at the bottom up to (top_radius - 5, Top + 3); with
                    // 119 and 20 that is from x 99 to x 114. Otherwise the left edge is vertical
                    // at top_radius - 5.
                    if (this.TabCloseBox || selected && this.TabVisualStyle3D)
                    {
                        outline.AddLine(cur_bounds.Right-1,cur_bounds.Bottom,top_radius-cur_bounds.Height,cur_bounds.Bottom);
                        outline.AddLine(top_radius - cur_bounds.Height,cur_bounds.Bottom-1 ,top_radius - 5,cur_bounds.Top +3);
                        outline.AddLine(top_radius - 5,cur_bounds.Top+3,top_radius,cur_bounds.Top);
                    }
                    else
                    {
                        outline.AddLine(cur_bounds.Right-1,cur_bounds.Bottom,top_radius - 5,cur_bounds.Bottom);
                        outline.AddLine(top_radius - 5,cur_bounds.Bottom,top_radius - 5,cur_bounds.Top+3);
                        outline.AddLine(top_radius - 5,cur_bounds.Top+3,top_radius,cur_bounds.Top);
                    }
			        // The gradient runs from c2 at the top, which is the outer edge, to c1 at the
			        // bottom. This case leaves the fill to the shared code after the switch.
			        b = new System.Drawing.Drawing2D.LinearGradientBrush(outline.GetBounds(),c2,c1, LinearGradientMode.Vertical);
                    break;
                case TabStripAlignment.Bottom:
                    // Bottom tabs shift up one pixel, and y, their last row, is the outer edge; a
                    // selected tab grows one more pixel upward. The path mirrors the Top case
                    // vertically.
                    cur_bounds.Y -=1;
                    int radius;
                    int y;

                    if (this.TabVisualStyle3D)
                        if (!_selected || this.TabCloseBox)
                            radius = cur_bounds.Left + cur_bounds.Height;
                        else
                            radius = cur_bounds.Left + 5;
                    else
                        radius =cur_bounds.Left + 5;
                    y = cur_bounds.Bottom - 1;
                    radius--;

                    if (selected) 
					{	
						cur_bounds.Y  -=1;
						cur_bounds.Height +=1;
					}
						
			        outline.AddLine(radius,y,cur_bounds.Right -3,y);
			        outline.AddLine(cur_bounds.Right-3,y,cur_bounds.Right-1,y-2);
			        outline.AddLine(cur_bounds.Right-1,y-2,cur_bounds.Right-1,cur_bounds.Top);
                    if (this.TabCloseBox || selected && this.TabVisualStyle3D)
                    {
                        outline.AddLine(cur_bounds.Right-1,cur_bounds.Top,radius - cur_bounds.Height,cur_bounds.Top);
                        outline.AddLine(radius - cur_bounds.Height,cur_bounds.Top +1,radius - 5,y -3);
                        outline.AddLine(radius - 5,y -3,radius,y);
                    }
                    else
                    {
                        outline.AddLine(cur_bounds.Right-1,cur_bounds.Top,radius - 5,cur_bounds.Top);
                        outline.AddLine(radius - 5,cur_bounds.Top,radius - 5,y-3);
                        outline.AddLine(radius - 5,y-3,radius,y);
                    }
                    // The gradient rectangle grows one pixel upward, and the -90 degree angle puts
                    // c2 at the bottom outer edge and c1 at the top.
                    RectangleF rq = outline.GetBounds();
                    rq.Y -=  1;
                    rq.Height +=1;
			        b = new System.Drawing.Drawing2D.LinearGradientBrush(rq,c2,c1, -90.0f);
			        g.FillPath(b,outline);
                    break;
                case TabStripAlignment.Left:
                    int bottom_radius;
                    // Left tabs apply the same base rule on the vertical axis: Top plus Width, or
                    // Top plus 5, then one less.
                    if (this.TabVisualStyle3D)
                        if (!_selected || this.TabCloseBox)
                            bottom_radius = cur_bounds.Top + cur_bounds.Width;
                        else
                            bottom_radius = cur_bounds.Top + 5;
                    else
                        bottom_radius = cur_bounds.Top + 5;
                    bottom_radius--;


                    if (selected) cur_bounds.Width += 1;
			        // The outer edge is the left side. The path goes down it, cuts the bottom-left
			        // corner, runs along the bottom, and then the branches below climb the right
			        // side to the slant at the top.
			        outline.AddLine(cur_bounds.Left,bottom_radius,cur_bounds.Left,cur_bounds.Bottom-3);
			        outline.AddLine(cur_bounds.Left,cur_bounds.Bottom-3,cur_bounds.Left+2,cur_bounds.Bottom-1);
			        outline.AddLine(cur_bounds.Left+2,cur_bounds.Bottom-1,cur_bounds.Right,cur_bounds.Bottom-1);
                    if (this.TabCloseBox || selected && this.TabVisualStyle3D)
                    {
                        outline.AddLine(cur_bounds.Right,cur_bounds.Bottom,cur_bounds.Right,bottom_radius - cur_bounds.Width);
                        outline.AddLine(cur_bounds.Right,bottom_radius - cur_bounds.Width,cur_bounds.Left+3,bottom_radius - 5);
                        outline.AddLine(cur_bounds.Left+3,bottom_radius - 5,cur_bounds.Left,bottom_radius);
                    }
                    else
                    {
                        outline.AddLine(cur_bounds.Right,cur_bounds.Bottom,cur_bounds.Right,bottom_radius - 5);
                        outline.AddLine(cur_bounds.Right,bottom_radius - 5,cur_bounds.Left+3,bottom_radius - 5);
                        outline.AddLine(cur_bounds.Left+3,bottom_radius - 5,cur_bounds.Left,bottom_radius);
                    }
			        // At 180 degrees the gradient runs right to left, so c1 sits at the right and
			        // c2 at the outer left edge.
			        b = new System.Drawing.Drawing2D.LinearGradientBrush(outline.GetBounds(),c1,c2, 180.0f);
			        g.FillPath(b,outline);
                    break;
                case TabStripAlignment.Right:
                    // Right tabs shift one pixel left, and x, their last column, is the outer
                    // edge; a selected tab moves one more pixel left and grows by one.
                    cur_bounds.X -=1;
                    int x = cur_bounds.Right - 1;
                    if (this.TabVisualStyle3D)
                        if (!_selected || this.TabCloseBox)
                            bottom_radius = cur_bounds.Top + cur_bounds.Width;
                        else
                            bottom_radius = cur_bounds.Top + 5;
                    else
                        bottom_radius = cur_bounds.Top + 5;
                    bottom_radius--;
                    if (selected) 
					{	
						cur_bounds.X -=1;
						cur_bounds.Width +=1;
					}
						
			        outline.AddLine(x,bottom_radius,x,cur_bounds.Bottom-3);
			        outline.AddLine(x,cur_bounds.Bottom-3,x-2,cur_bounds.Bottom-1);
			        outline.AddLine(x-2,cur_bounds.Bottom-1,cur_bounds.Left,cur_bounds.Bottom-1);
                    if (this.TabCloseBox || selected && this.TabVisualStyle3D)
                    {
                        outline.AddLine(cur_bounds.Left,cur_bounds.Bottom,cur_bounds.Left,bottom_radius - cur_bounds.Width);
                        outline.AddLine(cur_bounds.Left,bottom_radius - cur_bounds.Width,x-3,bottom_radius - 5);
                        outline.AddLine(x-3,bottom_radius - 5,x,bottom_radius);
                    }
                    else
                    {
                        outline.AddLine(cur_bounds.Left,cur_bounds.Bottom,cur_bounds.Left,bottom_radius - 5);
                        outline.AddLine(cur_bounds.Left,bottom_radius - 5,x-3,bottom_radius - 5);
                        outline.AddLine(x-3,bottom_radius - 5,x,bottom_radius);
                    }
                    RectangleF rr = outline.GetBounds();
                    rr.X -=  1;
                    rr.Width +=1;
			        // The rectangle grows one pixel left, and the 180-degree gradient puts c2 at
			        // the right outer edge and c1 at the left.
			        b = new System.Drawing.Drawing2D.LinearGradientBrush(rr,c2,c1, 180.0f);
			        g.FillPath(b,outline);
                    break;
            }

            // Every case reaches here: the path is filled with the chosen brush and its outline is
            // stroked with antialiasing before the saved smoothing mode is restored.
            g.FillPath(b,outline);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.DrawPath(blackPen,outline);
            g.SmoothingMode = smm;
        }
    }
}
