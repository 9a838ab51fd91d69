/*
 * A Panel hosted inside an ExplorerBar that carries child controls for either a group's item area
 * or a single item. The internal constructors set owner and either ownerGroup or ownerItem.
 * Painting is delegated to the owner: OnPaint has it apply the format style, lets owner-drawn
 * handlers take over, and otherwise draws a themed or plain items background plus the group's
 * watermark. OnResize feeds the height back to the owning group, and Dispose unlinks from the
 * group and returns focus to the owner.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.ExplorerBar.Design;

namespace Janus.Windows.ExplorerBar
{
    /// <summary>
    /// Kept out of the toolbox and given ContainerDesigner for design-time editing.
    /// </summary>
    [Serializable, ToolboxItem(false), Designer(typeof(ContainerDesigner))]
    public class ExplorerBarContainerControl : Panel
    {
        #region Class Members

        private IContainer components = null;

        internal ExplorerBar owner = null;

        internal ExplorerBarGroup ownerGroup = null;
        
        internal ExplorerBarItem ownerItem = null;

        /// <summary>
        /// When true, OnResize copies the panel height into the owning group's ContainerHeight.
        /// </summary>
        internal bool AutoSizeHeight = true;

        /// <summary>
        /// Assigned through ActualStyle_Set. OnPaint reads it and disposes it after each paint.
        /// </summary>
        private ExplorerBarFormatStyle style = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves owner null, so OnPaint draws nothing until an owner is assigned.
        /// </summary>
        public ExplorerBarContainerControl()
        {
            InitializeComponent();
            base.SetStyle(ControlStyles.ContainerControl, true);
            base.SetStyle(ControlStyles.ResizeRedraw, true);
            base.SetStyle(ControlStyles.UserPaint, true);
            base.SetStyle(ControlStyles.DoubleBuffer, true);
            base.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        }

        /// <summary>
        /// The SetStyle flags give double-buffered user painting that redraws on resize.
        /// </summary>
        internal ExplorerBarContainerControl(ExplorerBar owner, ExplorerBarGroup group)
        {
            base.SetStyle(ControlStyles.ContainerControl, true);
            base.SetStyle(ControlStyles.ResizeRedraw, true);
            base.SetStyle(ControlStyles.UserPaint, true);
            base.SetStyle(ControlStyles.DoubleBuffer, true);
            base.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            InitializeComponent();

            this.owner = owner;
            this.ownerGroup = group;
        }

        internal ExplorerBarContainerControl(ExplorerBar owner, ExplorerBarItem item)
        {
            base.SetStyle(ControlStyles.ContainerControl, true);
            base.SetStyle(ControlStyles.ResizeRedraw, true);
            base.SetStyle(ControlStyles.UserPaint, true);
            base.SetStyle(ControlStyles.DoubleBuffer, true);
            base.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            InitializeComponent();

            this.owner = owner;
            this.ownerItem = item;
        }

        #endregion

        #region Properties

        [Browsable(false)]
        public ExplorerBar ExplorerBar
        {
            get { return this.owner; }
        }

        [Browsable(false)]
        public ExplorerBarGroup Group
        {
            // An item container reports its item's group, so both kinds of container resolve to a
            // group.
            get 
            {
                if (this.ownerItem != null)
                {
                    return this.ownerItem.Group;
                }

                return this.ownerGroup;
            }
        }

        [Browsable(false)]
        public ExplorerBarItem Item
        {
            get { return this.ownerItem; }
        }

        #endregion

        #region Overridable method

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Applies only to a visible group container with _IsOOB set. One pixel is added when
            // the owner's ValidateScrollBarRequired returns true. Example: a Height of 120 gives
            // ContainerHeight 120, or 121 when the check is true.
            if (this.AutoSizeHeight && this.ownerGroup != null && this.ownerGroup._IsOOB && this.ownerGroup.Visible)
            {
                if (this.owner.ValidateScrollBarRequired(this.ownerGroup) == false)
                {
                    this.ownerGroup.ContainerHeight = this.Height;
                }
                else
                {
                    this.ownerGroup.ContainerHeight = this.Height + 1;
                }                

                this.owner.clearListBox();
            }

            // Always repaints, so the background is redrawn at the new size.
            base.Invalidate();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // We don't need to paint the back ground as OnPaint will override it.
        }

        internal ExplorerBarFormatStyle ActualStyle()
        {
            return this.style;
        }

        internal void ActualStyle_Set(ExplorerBarFormatStyle value)
        {
            this.style = value;
        }
        
        protected override void OnPaint(PaintEventArgs e)
        {
            bool handled = false;

            if (this.owner != null)
            {
                // Runs before style is read below.
                this.owner.ApplyContainerFormatStyle(this, this.Group, this.ownerItem);

                if (this.ownerGroup != null)
                {
                    // Call override if necessary.
                    if (this.owner.isOwnerDrawnArea(OwnerDrawnArea.Item))
                    {
                        DrawExplorerBarAreaEventArgs e2 = new DrawExplorerBarAreaEventArgs(e.Graphics, this.owner, ExplorerBarArea.Items, this.ownerGroup.d(), this.ownerGroup);
                        this.owner.RaiseDrawExplorerBarAreaEvent(e2);
                        handled = e2.Handled;
                    }

                    if (!handled)
                    {                        
                        bool enabled = owner.Enabled && ownerGroup.Enabled;

                        // Inherit is resolved to the owner's BackgroundThemeStyle on this style
                        // instance before the drawing path is chosen.
                        if (style.BackgroundThemeStyle == BackgroundThemeStyle.Inherit)
                            style.BackgroundThemeStyle = this.owner.BackgroundThemeStyle;

                        // The plain brush path is used when the items area is not themed or the
                        // theme style is None, and the back alpha is forced to Opaque.
                        if (this.owner.isThemedArea(ThemedArea.Items) == false || style.BackgroundThemeStyle == BackgroundThemeStyle.None)
                        {
                            style.BackColorAlphaMode = AlphaMode.Opaque;
                            this.owner.drawItemsBackground(e.Graphics, this.ownerGroup, base.ClientRectangle, 
                                style.BackBrush(base.ClientRectangle), e.ClipRectangle);
                        }
                        else
                        {
                            this.owner.DrawBackground(e.Graphics, style.BackgroundThemeStyle, base.ClientRectangle, base.ClientRectangle, ExplorerArea.Items, false, false, enabled, false);
                        }

                        // Draw the items area watermark image of the ExplorerBarGroup.
                        this.ownerGroup.WatermarkImage.Draw(e.Graphics, base.ClientRectangle);
                    }
                }
                else if (this.ownerItem != null)
                {
                    if (this.owner.isOwnerDrawnArea(OwnerDrawnArea.Item))
                    {
                        DrawExplorerBarAreaEventArgs e2 = new DrawExplorerBarAreaEventArgs(e.Graphics, this.owner, ExplorerBarArea.Items, this.Item.Bounds, this.Group);
                        this.owner.RaiseDrawExplorerBarAreaEvent(e2);
                        handled = e2.Handled;
                    }

                    if (!handled)
                    {
                        bool enabled = owner.Enabled && ownerItem.Enabled && 
                            this.Group.Enabled;
                        // Starts from the rectangle given by Group.d(), shifted into this panel's
                        // coordinates, so the background and watermark line up with the rest of
                        // the group. Example: d().Y = 200 and item Bounds.Y = 260 gives Y = -60,
                        // with X fixed at -1.
                        Rectangle itemsBounds = this.Group.d();
                        itemsBounds.Y -= this.ownerItem.Bounds.Y;
                        itemsBounds.X = -1;

                        if (style.BackgroundThemeStyle == BackgroundThemeStyle.Inherit)
                            style.BackgroundThemeStyle = this.owner.BackgroundThemeStyle;

                        if (this.owner.isThemedArea(ThemedArea.Items) == false || style.BackgroundThemeStyle == BackgroundThemeStyle.None)
                        {
                            style.BackColorAlphaMode = AlphaMode.Opaque;
                            this.owner.drawItemsBackground(e.Graphics, this.Group, itemsBounds, style.BackBrush(itemsBounds), e.ClipRectangle);
                        }
                        else
                        {
                            this.owner.DrawBackground(e.Graphics, style.BackgroundThemeStyle, itemsBounds,  base.ClientRectangle, ExplorerArea.Items, false, false, enabled, false);                            
                        }

                        // Draw the items area watermark image of the ExplorerBarGroup.
                        this.Group.WatermarkImage.Draw(e.Graphics, itemsBounds);
                    }
                }

                // The style is disposed after every paint, and the owner's paintStyle is disposed
                // and cleared.
                if (this.style != null)
                {
                    this.style.Dispose();
                }

                if (this.owner.paintStyle != null)
                {
                    this.owner.paintStyle.Dispose();
                    this.owner.paintStyle = null;
                }
            }
        }

        /// <summary>
        /// A group container whose group still has Container set clears the group's link to it, has
        /// the owner call SetGroupContainerControl and Update, and drops the reference. Focus held
        /// inside the panel moves to the owner before owner is cleared.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.ownerGroup != null && this.ownerGroup.Container == true)
            {
                this.ownerGroup.containerControl = null;
                this.ownerGroup.Container = false;
                this.owner.SetGroupContainerControl(this.ownerGroup);
                this.owner.Update();
                this.ownerGroup = null;
            }

            if ( base.ContainsFocus )
            {
                TabStops.SelectControl((Control)this.owner);
            }

            this.owner = null;

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);            
        }

        #endregion

        #region Inner elements

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
