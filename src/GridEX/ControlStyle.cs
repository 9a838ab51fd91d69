using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX
{
	/// <summary>
	/// How buttons, borders and drop-downs of a control (or of the grid's cell editors) are drawn:
	/// the pens and brushes of the classic look and the visual style the owner asks for.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class ControlStyle : Component
	{
		internal Control ccn;
		private ButtonAppearance buttonAppearance = ButtonAppearance.Regular;
		private VisualStyle visualStyle = VisualStyle.Standard;
		private VisualStyleManager visualStyleManager;
		private Pen lightLightPen;
		private Pen lightPen;
		private Pen darkPen;
		private Pen darkDarkPen;
		private Pen borderPen;
		private Brush foreBrush;
		private Brush background;

		public ControlStyle()
		{
			this.visualStyleManager = new VisualStyleManager(this);
		}

		internal ControlStyle(Control owner) : this()
		{
			this.ccn = owner;
		}

		public ButtonAppearance ButtonAppearance
		{
			get { return this.buttonAppearance; }
			set { this.buttonAppearance = value; this.Changed(); }
		}

		public VisualStyle VisualStyle
		{
			get { return this.visualStyle; }
			set { this.visualStyle = value; this.Changed(); }
		}

		internal VisualStyleManager VisualStyleManager
		{
			get { return this.visualStyleManager; }
		}

		internal Color WindowColor
		{
			get { return SystemColors.Window; }
		}

		internal Color WindowTextColor
		{
			get { return SystemColors.WindowText; }
		}

		internal Brush ForeBrush
		{
			get
			{
				if (this.foreBrush == null)
					this.foreBrush = new SolidBrush(SystemColors.ControlText);
				return this.foreBrush;
			}
		}

		internal Brush Background
		{
			get
			{
				if (this.background == null)
					this.background = new SolidBrush(SystemColors.Control);
				return this.background;
			}
		}

		/// <summary>
		/// The pen of the lightest 3D edge.
		/// </summary>
		internal Pen c()
		{
			if (this.lightLightPen == null)
				this.lightLightPen = new Pen(SystemColors.ControlLightLight);
			return this.lightLightPen;
		}

		/// <summary>
		/// The pen of the light 3D edge.
		/// </summary>
		internal Pen d()
		{
			if (this.lightPen == null)
				this.lightPen = new Pen(SystemColors.ControlLight);
			return this.lightPen;
		}

		/// <summary>
		/// The pen of the dark 3D edge.
		/// </summary>
		internal Pen e()
		{
			if (this.darkPen == null)
				this.darkPen = new Pen(SystemColors.ControlDark);
			return this.darkPen;
		}

		/// <summary>
		/// The pen of the darkest 3D edge.
		/// </summary>
		internal Pen f()
		{
			if (this.darkDarkPen == null)
				this.darkDarkPen = new Pen(SystemColors.ControlDarkDark);
			return this.darkDarkPen;
		}

		internal Pen GetBorderPen()
		{
			if (this.borderPen == null)
				this.borderPen = new Pen(this.visualStyleManager.GetVisualStyleInfo().VSM.GetColor(GridColors.ControlBorder));
			return this.borderPen;
		}

		public void Reset()
		{
			this.buttonAppearance = ButtonAppearance.Regular;
			this.visualStyle = VisualStyle.Standard;
			this.Changed();
		}

		/// <summary>
		/// Drops the pens and brushes made for drawing after the system colours or theme changed.
		/// </summary>
		internal void gsk()
		{
			foreach (IDisposable d in new IDisposable[] { this.lightLightPen, this.lightPen, this.darkPen, this.darkDarkPen, this.borderPen, this.foreBrush, this.background })
			{
				if (d != null)
					d.Dispose();
			}
			this.lightLightPen = null;
			this.lightPen = null;
			this.darkPen = null;
			this.darkDarkPen = null;
			this.borderPen = null;
			this.foreBrush = null;
			this.background = null;
		}

		private void Changed()
		{
			this.gsk();
			if (this.ccn != null)
				this.ccn.Invalidate();
		}

		internal void PaintButton(Graphics g, Rectangle r, bool hot, bool pressed)
		{
			if (this.buttonAppearance == ButtonAppearance.Regular)
			{
				ControlPaint.DrawButton(g, r, pressed ? ButtonState.Pushed : ButtonState.Normal);
				return;
			}
			g.FillRectangle(this.Background, r);
			if (this.buttonAppearance == ButtonAppearance.Flat || hot || pressed)
				ControlPaint.DrawBorder3D(g, r, pressed ? Border3DStyle.SunkenOuter : Border3DStyle.RaisedInner);
		}

		/// <summary>
		/// Draws a button with an arrow to the end of a list: a bar and a triangle pointing left
		/// (direction 1) or right (-1).
		/// </summary>
		internal void DrawButtonMark(Graphics g, Rectangle r, int direction, bool pressed, bool hot, bool enabled)
		{
			this.PaintButton(g, r, hot, pressed);
			Brush brush = enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText;
			int cx = r.Left + r.Width / 2;
			int cy = r.Top + r.Height / 2;
			Point[] arrow = direction > 0
				? new Point[] { new Point(cx + 2, cy - 4), new Point(cx + 2, cy + 4), new Point(cx - 2, cy) }
				: new Point[] { new Point(cx - 2, cy - 4), new Point(cx - 2, cy + 4), new Point(cx + 2, cy) };
			g.FillPolygon(brush, arrow);
			int bar = direction > 0 ? cx - 4 : cx + 3;
			g.FillRectangle(brush, bar, cy - 4, 2, 9);
		}

		/// <summary>
		/// Draws a button with a single arrow pointing left (direction 1) or right (-1).
		/// </summary>
		internal void DrawButtonSingleLineMark(Graphics g, Rectangle r, int direction, bool pressed, bool hot, bool enabled)
		{
			this.PaintButton(g, r, hot, pressed);
			Brush brush = enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText;
			int cx = r.Left + r.Width / 2;
			int cy = r.Top + r.Height / 2;
			Point[] arrow = direction > 0
				? new Point[] { new Point(cx + 2, cy - 4), new Point(cx + 2, cy + 4), new Point(cx - 2, cy) }
				: new Point[] { new Point(cx - 2, cy - 4), new Point(cx - 2, cy + 4), new Point(cx + 2, cy) };
			g.FillPolygon(brush, arrow);
		}

		internal void DrawButtonEllipsis(Graphics g, Rectangle r, bool pressed, bool hot, bool enabled)
		{
			this.PaintButton(g, r, hot, pressed);
			Brush brush = enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText;
			int cy = r.Top + r.Height / 2;
			int x = r.Left + r.Width / 2 - 4;
			for (int i = 0; i < 3; i++)
				g.FillRectangle(brush, x + i * 3, cy, 2, 2);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				this.gsk();
			base.Dispose(disposing);
		}
	}
}
