using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Janus.Windows.ButtonBar
{
	/// <summary>
	/// ButtonBar enables you to create an expanding or collapsible button bar control,
	/// like those found in Microsoft Outlook. Inside it, you can place a number of groups
	/// that contain smaller buttons and controls.
	/// </summary>
	public partial class ButtonBar : Control, System.ComponentModel.ISupportInitialize, Janus.Windows.Common.IJanusControl, Janus.Windows.Common.Layouts.IJanusXmlLayoutsSupport
	{
		#region Miscellaneous
		/// <summary>
		/// Keys into the control's Events list. Each one is matched by object identity, so every
		/// event needs its own instance.
		/// </summary>
		private static readonly object EventItemClick = new object();
		private static readonly object EventGroupFocusItemClick = new object();
		private static readonly object EventItemSelecting = new object();
		private static readonly object EventDrawButtonBarGroup = new object();
		private static readonly object EventDrawButtonBarArea = new object();
		private static readonly object EventDrawnButtonBarArea = new object();
		private static readonly object EventGroupExpandedCollapsed = new object();
		private static readonly object EventGroupCollapsed = new object();
		private static readonly object EventGroupExpanded = new object();
		private static readonly object EventGroupExpanding = new object();
		private static readonly object EventGroupCollapsing = new object();
		private static readonly object EventMouseDown = new object();
		private static readonly object EventUpdated = new object();
		#endregion
    
        #region SelectedItemFormatStyle
        /// <summary>
        /// The designer finds ShouldSerialize&lt;Property&gt; and Reset&lt;Property&gt; by name, so
        /// renaming these breaks serialization and the Reset command.
        /// </summary>
        public bool ShouldSerializeSelectedItemFormatStyle()
        {
            return this.selectedItemFormatStyle.ShouldSerialize();
        }

        public void ResetSelectedItemFormatStyle()
        {
            // Reset and repaint only when the style differs from its defaults, so resetting an
            // unchanged style costs no redraw.
            if (this.selectedItemFormatStyle.ShouldSerialize())
            {
                this.selectedItemFormatStyle.Reset();
                this.Invalidate();
            }
        }
        #endregion

        #region HoverItemFormatStyle
        /// <summary>
        /// Content visibility makes the designer write out the style's members. The property is
        /// get-only, so the style object itself is never replaced.
        /// </summary>
        [DescriptionAttribute("The ButtonBarFormatStyle object used to draw the items in the ButtonBar control when the mouse is over them.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public ButtonBarFormatStyle HoverItemFormatStyle
        {
            get
            {
                return this.hoverItemFormatStyle;
            }
        }

        public bool ShouldSerializeHoverItemFormatStyle()
        {
            return this.hoverItemFormatStyle.ShouldSerialize();
        }

        public void ResetHoverItemFormatStyle()
        {
            if (this.hoverItemFormatStyle.ShouldSerialize())
            {
                this.hoverItemFormatStyle.Reset();
                this.OnHoverItemFormatStyleChanged();
            }
        }
        #endregion

        #region HoverGroupFormatStyle
        [DescriptionAttribute("The ButtonBarFormatStyle object used to draw the groups' header in the ButtonBar control when the mouse is over them.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public ButtonBarFormatStyle HoverGroupFormatStyle
        {
            get
            {
                return this.le;
            }
        }

        public bool ShouldSerializeHoverGroupFormatStyle()
        {
            return this.le.ShouldSerialize();
        }

        public void ResetHoverGroupFormatStyle()
        {
            if (this.le.ShouldSerialize())
            {
                this.le.Reset();
                // Invalidate(true) also repaints child controls, not only the control's own
                // surface.
                this.Invalidate(true);
            }
        }
        #endregion

        internal ButtonBarFormatStyle createDefaultFormatStyle()
        {
            ButtonBarFormatStyle formatStyle = new ButtonBarFormatStyle();
            // The style is a new instance on each call. The control's current BackColor and
            // ForeColor are assigned after Apply, so the returned style carries them.
            formatStyle.Apply(this.lf, this.EffectiveBackColorAlphaMode, this.EffectiveForeColorAlphaMode);
            formatStyle.BackColor = this.BackColor;
            formatStyle.ForeColor = this.ForeColor;
            return formatStyle;
        }

        #region Alpha
        [DefaultValue(-1)]
        [Description("Specifies the level of alpha (transparency) used to draw the objects in the ButtonBar control.")]
        public int Alpha
        {
            get
            {
                return this.lf;
            }
            set
            {
                // Valid range is -1 to 255. The upper bound is the largest 8-bit colour channel
                // value, and -1 is the default.
                if (value < -1 || value > 255) { throw new ArgumentOutOfRangeException(); }
                // An equal value causes no repaint.
                if (value != this.lf)
                {
                    this.lf = value;
                    this.Invalidate();
                }
            }
        }
        #endregion

        #region AlphaMode
        [DefaultValue(AlphaMode.Opaque)]
        [Description("Specifies the level of alpha to use in the ButtonBar control.")]
        public AlphaMode AlphaMode
        {
            get
            {
                return this.alphaMode;
            }
            set
            {
                if (!Enum.IsDefined(typeof(AlphaMode), value)) { throw new InvalidEnumArgumentException(); }
                // UseAlpha is refused here because AlphaMode is the value that BackColorAlphaMode
                // and ForeColorAlphaMode fall back to when they are UseAlpha.
                if (value == AlphaMode.Empty) { throw new ArgumentException(); }
                if (this.alphaMode != value)
                {
                    this.alphaMode = value;
                    this.Invalidate();
                }
            }
        }
        #endregion

        #region BackColorAlphaMode
        [DefaultValue(AlphaMode.Empty)]
        [Description("Specifies the level of alpha (transparency) to use in the background.")]
        public AlphaMode BackColorAlphaMode
        {
            get
            {
                return this.backColorAlphaMode;
            }
            set
            {
                if (!Enum.IsDefined(typeof(AlphaMode), value))
                {
                    throw new InvalidEnumArgumentException();
                }
                if (value != this.backColorAlphaMode)
                {
                    this.backColorAlphaMode = value;
                    this.Invalidate();
                }
            }
        }
        #endregion

        private void _configureItemStyle(object sender, EventArgs ev)
        {
        }

        #region ForeColorAlphaMode
        [DefaultValue(AlphaMode.Empty)]
        [Description("Specifyies the level of alpha (transparency) to use in the foreground.")]
        public AlphaMode ForeColorAlphaMode
        {
            get
            {
                return this.foreColorAlphaMode;
            }
            set
            {
                if (!Enum.IsDefined(typeof(AlphaMode), value)) { throw new InvalidEnumArgumentException(); }
                if (this.foreColorAlphaMode != value)
                {
                    this.foreColorAlphaMode = value;
                    this.Invalidate();
                }
            }
        }
        #endregion

        #region Private helper properties
        /// <summary>
        /// Gets a value indicating the BackColorAlphaMode that is effectively used to draw the 
        /// background.
        /// </summary>
        private AlphaMode EffectiveBackColorAlphaMode
        {
            get
            {
                // UseAlpha means "inherit": the shared AlphaMode is used instead. For example, backColorAlphaMode
                // = UseAlpha with alphaMode = Opaque gives Opaque, while backColorAlphaMode = Opaque always gives Opaque
                // whatever alphaMode is.
                return (this.backColorAlphaMode == AlphaMode.Empty) ? this.alphaMode : this.backColorAlphaMode;
            }
        }

        /// <summary>
        /// Gets a value indicating the ForeColorAlphaMode that is effectively used to draw the 
        /// items and the group captions.
        /// </summary>
        private AlphaMode EffectiveForeColorAlphaMode
        {
            get
            {
                // Same fallback rule as the background: a ForeColorAlphaMode of UseAlpha resolves
                // to AlphaMode.
                return (this.foreColorAlphaMode == AlphaMode.Empty) ? this.alphaMode : this.foreColorAlphaMode;
            }
        }
        #endregion
	}

	/// <summary>
	/// ButtonBarContainerControl is a class that inherits from Panel. 
	/// It is used to host additional controls on each group.
	/// </summary>
	[Designer(typeof(Janus.Windows.ButtonBar.Design.ContainerDesigner))]
	[ToolboxItem(false)]
	public class ButtonBarContainerControl : System.Windows.Forms.Panel
	{
		//member variables
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// These are set only by the internal constructor. A container made with the public
		/// constructor has both null, which is why the painting and resize code checks them.
		/// </summary>
		internal ButtonBar hostingButtonBar = null;
		internal ButtonBarGroup hostingGroup = null;
		internal bool repaintBackground = true; // Component internal use only
        internal bool IsResizeBlocked = false; // Component internal use only

        // Component internal use only
		internal Brush backgroundBrush = null; // bg brush for drawings 

        /// <summary>
        /// Default constructor
        /// </summary>
        public ButtonBarContainerControl()
        {
            // With UserPaint, DoubleBuffer and AllPaintingInWmPaint, all drawing happens in
            // OnPaint into one buffer, which limits flicker. ResizeRedraw repaints the whole
            // client area on every resize, because the background is drawn across ClientRectangle.
            this.SetStyle(ControlStyles.ContainerControl, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);
    		this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);  
       
			//initializeComponents
			this.InitializeComponent();
		}
        /// <summary>
        /// Chains to the default constructor so the styles and components exist before the owner
        /// and group are stored.
        /// </summary>
        internal ButtonBarContainerControl(ButtonBar owner, ButtonBarGroup group) : this()
		{

			//assignments
			hostingButtonBar = owner;
			hostingGroup = group;
		}

		#region Public properties
		/// <summary>
		/// Gets a value indicating the ButtonBar associated with the current instance.
		/// </summary>
		public ButtonBar ButtonBar
		{
			get
			{
				return hostingButtonBar;
			}
		}
		/// <summary>
		/// Gets a value indicating the ButtonBarGroup associated with the current instance.
		/// </summary>
		public ButtonBarGroup Group
		{
			get
			{
				return hostingGroup;
			}
		}
		#endregion

		#region Member overrides

        protected override void OnResize (EventArgs e)
        {
            base.OnResize (e);
     
            if (this.repaintBackground && hostingGroup != null)
            {
                bool collapsed = hostingGroup.Selected;
            }
        }


        /// <summary>
		/// Overridden. Nulls the event to prevent Windows from erasing the background when resizing
		/// the container control.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			//eat event
		}
        
		/// <summary>
		/// Overridden. Paints the background of the button bar using painting settings from the ButtonBarGroupStyle.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
            bool handled  = false;
			//do painting using group settings
            if (this.hostingButtonBar != null)
            {
				// The owner-draw handler gets the first chance to paint. If it sets Handled, the
				// default background is skipped.
				if (hostingButtonBar.IsDefinedArea(OwnerDrawnArea.GroupBackground))
				{
					DrawButtonBarAreaEventArgs cde = new DrawButtonBarAreaEventArgs(e.Graphics, hostingButtonBar,ButtonBarArea.GroupBackground, hostingButtonBar.createDefaultFormatStyle(), hostingGroup );
					hostingButtonBar.OnDrawBarAreaInternal(cde);
                    handled = cde.Handled;
                }
	
                // The default drawing covers the full client rectangle, limited to the clip
                // rectangle of this paint pass.
                if (!handled)
			        hostingButtonBar.PaintBar(e.Graphics, this.ClientRectangle,e.ClipRectangle);
            }
		}

		/// <summary>
		/// Overridden. Disposes the managed resources.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Before disposal, the group stops being marked as a container and the owning bar
			// updates its scroll bar.
			if (hostingGroup != null)
			{
				if (hostingGroup.Container)
				{
					hostingGroup.Container = false;
                    hostingButtonBar.RecreateScrollers(true);
 				}
			}

            // Focus is moved to the next control in the bar while this container still exists, so
            // focus is not left on a disposed control.
            if (this.ContainsFocus)
            {
                ButtonBarServices.DoFocusNext(this.hostingButtonBar);
            }
			if (disposing)
			{
				if (components != null)
                { 
                    components.Dispose();
                }
			}

			// Base disposal runs last, after the group and focus have been released.
			base.Dispose(disposing);
		}
        #endregion
        
		#region Private routines

		/// <summary>
		/// Initializes the component.
		/// </summary>
		private void InitializeComponent()
		{
			//List of All Components
            components = new System.ComponentModel.Container();
		}
		#endregion
    }
}
