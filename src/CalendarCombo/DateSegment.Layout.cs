using System;
using System.Drawing;

namespace Janus.Windows.CalendarCombo
{
    internal partial class DateSegment
    {
        /// <summary>
        /// Lays the portion out at x: its bounds take the measured width of its text for the
        /// date (at most width) and the given height; bounds.Y is kept.
        /// </summary>
        public void DrawString(Graphics e, Font f, int width, int height, int x, DateTime dt)
        {
            string text = this.GetText(dt, false);
            int w = (int) Math.Ceiling(e.MeasureString(text, f, new PointF(0, 0), this.textFormat).Width);

            if (w > width)
            {
                w = Math.Max(0, width);
            }

            bounds = new Rectangle(x, bounds.Y, w, height);
        }
    }
}
