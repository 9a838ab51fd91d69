using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.Common.Layouts;
using Janus.Windows.GridEX.EditControls;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// A control with its own scroll bars, border and record navigator. The document offsets
	/// (DocumentX, DocumentY) follow the scroll bars; a scroll reaches the control through
	/// OnScrollBarScroll and a size change through OnClientResize.
	/// </summary>
	public class ScrollableBase : Control
	{
		internal HScrollBar hScrollBar;
		internal VScrollBar vScrollBar;
		internal NavigatorHost awr;
		internal ControlStyle axc;
		private ScrollBars scrollBars = ScrollBars.Automatic;
		private bool recordNavigator;
		private BorderStyle borderStyle = BorderStyle.SunkenLight3D;
		private Color flatBorderColor = Color.Empty;
		private ThemedArea themedAreas = ThemedArea.All;
		private VisualStyle visualStyle = VisualStyle.Standard;
		private int documentX;
		private int documentY;
		private bool showHScrollBar;
		private bool showVScrollBar;

		public ScrollableBase()
		{
			this.hScrollBar = new HScrollBar();
			this.vScrollBar = new VScrollBar();
			this.hScrollBar.Visible = false;
			this.vScrollBar.Visible = false;
			this.hScrollBar.Scroll += new ScrollEventHandler(this.HScrollBarScroll);
			this.vScrollBar.Scroll += new ScrollEventHandler(this.VScrollBarScroll);
			this.axc = new ControlStyle(this);
			this.awr = new NavigatorHost(this);
			this.Controls.Add(this.hScrollBar);
			this.Controls.Add(this.vScrollBar);
			base.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
		}

		#region Properties

		[DefaultValue(ScrollBars.Automatic)]
		public ScrollBars ScrollBars
		{
			get { return this.scrollBars; }
			set
			{
				if (this.scrollBars != value)
				{
					this.scrollBars = value;
					this.LayoutScrollBars();
				}
			}
		}

		[DefaultValue(false)]
		public bool RecordNavigator
		{
			get { return this.recordNavigator; }
			set
			{
				if (this.recordNavigator != value)
				{
					this.recordNavigator = value;
					this.LayoutScrollBars();
				}
			}
		}

		[DefaultValue(BorderStyle.SunkenLight3D)]
		public BorderStyle BorderStyle
		{
			get { return this.borderStyle; }
			set
			{
				if (this.borderStyle != value)
				{
					this.borderStyle = value;
					this.Invalidate();
				}
			}
		}

		public Color FlatBorderColor
		{
			get { return this.flatBorderColor; }
			set
			{
				this.flatBorderColor = value;
				this.Invalidate();
			}
		}

		[DefaultValue(ThemedArea.All)]
		public ThemedArea ThemedAreas
		{
			get { return this.themedAreas; }
			set
			{
				if (this.themedAreas != value)
				{
					this.themedAreas = value;
					this.OnThemedAreasChanged();
				}
			}
		}

		[DefaultValue(VisualStyle.Standard)]
		public VisualStyle VisualStyle
		{
			get { return this.visualStyle; }
			set
			{
				if (this.visualStyle != value)
				{
					this.visualStyle = value;
					this.axc.VisualStyle = value;
					this.OnVisualStyleAreaChanged();
				}
			}
		}

		/// <summary>
		/// The horizontal offset of the document shown (a control that scrolls its own way
		/// overrides it; the horizontal bar sets it).
		/// </summary>
		protected virtual int DocumentX
		{
			get { return this.documentX; }
			set
			{
				this.documentX = value;
				if (this.hScrollBar.Visible)
					this.hScrollBar.Value = Math.Max(this.hScrollBar.Minimum, Math.Min(value, this.hScrollBar.Maximum));
			}
		}

		/// <summary>
		/// The vertical offset of the document shown (a control that scrolls its own way
		/// overrides it; the vertical bar sets it).
		/// </summary>
		protected virtual int DocumentY
		{
			get { return this.documentY; }
			set
			{
				this.documentY = value;
				if (this.vScrollBar.Visible)
					this.vScrollBar.Value = Math.Max(this.vScrollBar.Minimum, Math.Min(value, this.vScrollBar.Maximum));
			}
		}

		private VisualStyleAreaList visualStyleAreas = new VisualStyleAreaList();

		/// <summary>
		/// The visual style chosen for each area of the control.
		/// </summary>
		[Browsable(false)]
		internal VisualStyleAreaList VisualStyleAreas
		{
			get { return this.visualStyleAreas; }
		}

		internal bool HScrollBar
		{
			get { return this.showHScrollBar; }
			set
			{
				if (this.showHScrollBar != value)
				{
					this.showHScrollBar = value;
					this.LayoutScrollBars();
				}
			}
		}

		internal bool VScrollBar
		{
			get { return this.showVScrollBar; }
			set
			{
				if (this.showVScrollBar != value)
				{
					this.showVScrollBar = value;
					this.LayoutScrollBars();
				}
			}
		}

		internal int HorizontalScrollSmallChange
		{
			get { return this.hScrollBar.SmallChange; }
			set { this.hScrollBar.SmallChange = Math.Max(1, value); }
		}

		internal int VerticalScrollSmallChange
		{
			get { return this.vScrollBar.SmallChange; }
			set { this.vScrollBar.SmallChange = Math.Max(1, value); }
		}

		#endregion

		#region Scroll bars

		internal void SetHorizontalScrollValues(int minimum, int maximum, int largeChange, int value)
		{
			SetValues(this.hScrollBar, minimum, maximum, largeChange, value);
		}

		internal void SetVerticalScrollValues(int minimum, int maximum, int largeChange, int value)
		{
			SetValues(this.vScrollBar, minimum, maximum, largeChange, value);
			this.documentY = this.vScrollBar.Value;
		}

		private static void SetValues(ScrollBar bar, int minimum, int maximum, int largeChange, int value)
		{
			if (maximum < minimum)
				maximum = minimum;
			bar.Minimum = minimum;
			bar.Maximum = maximum;
			bar.LargeChange = Math.Max(1, largeChange);
			bar.Value = Math.Max(minimum, Math.Min(value, maximum));
		}

		private bool AllowsHorizontal
		{
			get { return this.scrollBars == ScrollBars.Both || this.scrollBars == ScrollBars.Horizontal || this.scrollBars == ScrollBars.Automatic; }
		}

		private bool AllowsVertical
		{
			get { return this.scrollBars == ScrollBars.Both || this.scrollBars == ScrollBars.Vertical || this.scrollBars == ScrollBars.Automatic; }
		}

		/// <summary>
		/// Places the scroll bars and the record navigator along the bottom and right edges.
		/// </summary>
		private void LayoutScrollBars()
		{
			Rectangle r = this.GetBorderlessRectangle();
			bool showH = this.showHScrollBar && this.AllowsHorizontal;
			bool showV = this.showVScrollBar && this.AllowsVertical;
			bool showNavigator = this.recordNavigator;
			int hHeight = SystemInformation.HorizontalScrollBarHeight;
			int vWidth = SystemInformation.VerticalScrollBarWidth;
			int bottom = showH || showNavigator ? r.Bottom - hHeight : r.Bottom;
			int navigatorWidth = showNavigator ? Math.Min(this.awr.PreferredWidth, r.Width / 2) : 0;
			this.awr.SetBounds(new Rectangle(r.Left, bottom, navigatorWidth, hHeight), showNavigator);
			this.hScrollBar.Bounds = new Rectangle(r.Left + navigatorWidth, bottom, r.Width - navigatorWidth - (showV ? vWidth : 0), hHeight);
			this.vScrollBar.Bounds = new Rectangle(r.Right - vWidth, r.Top, vWidth, bottom - r.Top);
			this.hScrollBar.Visible = showH;
			this.vScrollBar.Visible = showV;
		}

		private Rectangle GetBorderlessRectangle()
		{
			Rectangle r = new Rectangle(Point.Empty, this.Size);
			if (this.borderStyle != BorderStyle.None)
				r.Inflate(-this.GetBorderWidth(), -this.GetBorderWidth());
			return r;
		}

		private int GetBorderWidth()
		{
			switch (this.borderStyle)
			{
				case BorderStyle.None:
					return 0;
				case BorderStyle.Raised:
				case BorderStyle.Sunken:
					return 2;
			}
			return 1;
		}

		// The bar takes its new value before the control reads it (a bar sets it only after Scroll).
		private void HScrollBarScroll(object sender, ScrollEventArgs e)
		{
			this.hScrollBar.Value = e.NewValue;
			this.DocumentX = e.NewValue;
			this.OnScrollBarScroll((int)e.Type);
		}

		private void VScrollBarScroll(object sender, ScrollEventArgs e)
		{
			this.vScrollBar.Value = e.NewValue;
			this.documentY = e.NewValue;
			this.DocumentY = e.NewValue;
			// The control takes four codes: a moving thumb comes as a small increment (followed
			// only when it scrolls continuously), the thumb let go as a small decrement.
			ScrollEventType type = e.Type == ScrollEventType.ThumbTrack ? ScrollEventType.SmallIncrement : e.Type == ScrollEventType.ThumbPosition ? ScrollEventType.SmallDecrement : e.Type;
			this.OnScrollBarScroll((int)type);
		}

		#endregion

		#region Drawing and state

		/// <summary>
		/// Draws the control's border over what was painted.
		/// </summary>
		protected void DrawHeader(Graphics graphics)
		{
			Rectangle bounds = new Rectangle(Point.Empty, this.Size);
			if (this.borderStyle == BorderStyle.Flat && !this.flatBorderColor.IsEmpty)
			{
				using (Pen pen = new Pen(this.flatBorderColor))
					graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
				return;
			}
			GridUtilities.DrawBorder(graphics, this.axc, bounds, this.borderStyle);
		}

		/// <summary>
		/// Whether a user works the control (not a designer).
		/// </summary>
		protected bool IsUserEditable()
		{
			return !this.DesignMode;
		}

		/// <summary>
		/// Whether a theme draws the area: no theme is open, so never.
		/// </summary>
		protected bool UseThemes(ThemedArea area)
		{
			return false;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			this.LayoutScrollBars();
			this.OnClientResize();
		}

		/// <summary>
		/// The wheel moves the vertical bar as its arrows would: by the small change, once for
		/// each line the system scrolls per notch.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			int lines = -e.Delta * SystemInformation.MouseWheelScrollLines / 120;
			if (!this.vScrollBar.Visible || lines == 0)
				return;
			// A control that moved the bar itself for this notch (the grid pages its cards) has
			// its document follow the bar, and the bar moves no further.
			if (this.vScrollBar.Value != this.documentY)
			{
				this.documentY = this.vScrollBar.Value;
				this.DocumentY = this.documentY;
				return;
			}
			int last = Math.Max(this.vScrollBar.Minimum, this.vScrollBar.Maximum - this.vScrollBar.LargeChange + 1);
			int value = Math.Max(this.vScrollBar.Minimum, Math.Min(this.vScrollBar.Value + lines * this.vScrollBar.SmallChange, last));
			if (value == this.vScrollBar.Value)
				return;
			this.vScrollBar.Value = value;
			this.documentY = value;
			this.DocumentY = value;
			this.OnScrollBarScroll((int)(lines > 0 ? ScrollEventType.SmallIncrement : ScrollEventType.SmallDecrement));
		}

		protected internal virtual void OnScrollBarScroll(int scrollCode)
		{
		}

		protected virtual void OnClientResize()
		{
		}

		protected internal virtual void OnNavigatorButtonClick(int button)
		{
		}

		protected internal virtual void OnNavigatorMoveToRow(int row)
		{
		}

		protected virtual void OnThemedAreasChanged()
		{
			this.Invalidate();
		}

		protected virtual void OnVisualStyleAreaChanged()
		{
			this.axc.gsk();
			this.Invalidate();
		}

		protected virtual ImageList GetControlImageList()
		{
			return null;
		}

		#endregion
	}

	/// <summary>
	/// The record navigator beside the horizontal scroll bar: it shows the current record and the
	/// record count and moves through the records of its ScrollableBase.
	/// </summary>
	internal class NavigatorHost
	{
		private ScrollableBase owner;
		private NavigatorCtrl navigator;
		private bool individualRowMovement;
		private string recordText = "";
		private string recordSetText = "";

		internal NavigatorHost(ScrollableBase owner)
		{
			this.owner = owner;
		}

		private NavigatorCtrl Navigator
		{
			get
			{
				if (this.navigator == null)
				{
					this.navigator = new NavigatorCtrl();
					this.navigator.SetControlStyle(this.owner.axc);
					this.navigator.Visible = false;
					this.navigator.Height = SystemInformation.HorizontalScrollBarHeight;
					this.navigator.AddButtonClickHandler(new NavigatorButtonEventHandler(this.ButtonClick));
					this.navigator.AddMoveToRowHandler(new EventHandler(this.MoveToRow));
					this.owner.Controls.Add(this.navigator);
				}
				return this.navigator;
			}
		}

		internal int PreferredWidth
		{
			get { return this.Navigator.CalculateRectangles(); }
		}

		internal void SetBounds(Rectangle bounds, bool visible)
		{
			if (!visible && this.navigator == null)
				return;
			this.Navigator.Bounds = bounds;
			this.Navigator.Visible = visible;
		}

		internal bool Enabled
		{
			get { return this.navigator == null || this.navigator.Enabled; }
			set { this.Navigator.Enabled = value; }
		}

		/// <summary>
		/// Sets the record count shown.
		/// </summary>
		internal void a(int count)
		{
			this.Navigator.RowCount = count;
		}

		/// <summary>
		/// Sets the current record shown (-1 for none).
		/// </summary>
		internal void b(int position)
		{
			this.Navigator.CurrentPosition = position;
		}

		/// <summary>
		/// Whether the navigator moves one row at a time (a new or filter row is current).
		/// </summary>
		internal void b(bool individualRowMovement)
		{
			this.individualRowMovement = individualRowMovement;
		}

		/// <summary>
		/// The record count shown.
		/// </summary>
		internal int c()
		{
			return this.navigator == null ? 0 : this.navigator.RowCount;
		}

		internal string RecordText
		{
			get { return this.recordText; }
			set { this.recordText = value == null ? "" : value; }
		}

		internal string RecordSetText
		{
			get { return this.recordSetText; }
			set { this.recordSetText = value == null ? "" : value; }
		}

		private void ButtonClick(object sender, NavigatorButtonEventArgs e)
		{
			this.owner.OnNavigatorButtonClick((int)e.Button);
		}

		private void MoveToRow(object sender, EventArgs e)
		{
			this.owner.OnNavigatorMoveToRow(this.navigator.CurrentPosition);
		}
	}

	/// <summary>
	/// The visual styles set per area of a control (none: every area follows the control's
	/// VisualStyle).
	/// </summary>
	internal class VisualStyleAreaList : IJanusXmlLayoutsSupport
	{
		private System.Collections.Hashtable areas = new System.Collections.Hashtable();

		/// <summary>
		/// Clears the styles set per area.
		/// </summary>
		internal void gsv()
		{
			this.areas.Clear();
		}

		string IJanusXmlLayoutsSupport.Identifier
		{
			get { return null; }
		}

		bool IJanusXmlLayoutsSupport.IsCollection
		{
			get { return false; }
		}

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			this.areas.Clear();
		}

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
		}
	}
}
