using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.EditControls
{
    /// <summary>
    /// The buttons of the record navigator, in the order of its button indexes.
    /// </summary>
    internal enum NavigatorButton
    {
        First,
        Previous,
        Next,
        Last,
        NewRecord
    }

    internal delegate void NavigatorButtonEventHandler(object sender, NavigatorButtonEventArgs e);

    internal partial class NavigatorCtrl
    {
        /// <summary>
        /// Lays out, from the reading side: the first text, the first and previous buttons, the
        /// position box, the next and last buttons, the last text, the row count and, when
        /// EnableMoveTo is set, the new record button. Buttons are square, as high as the control.
        /// Returns the width they take.
        /// </summary>
        internal int CalculateRectangles()
        {
            int height = this.Height;
            Font font = CreateCurrentBoxFont();
            Size firstSize = TextRenderer.MeasureText(firstText, font);
            Size lastSize = TextRenderer.MeasureText(lastText, font);
            Size countSize = TextRenderer.MeasureText(Math.Max(rowCount, 1).ToString(System.Globalization.CultureInfo.CurrentCulture), font);
            Size boxSize = TextRenderer.MeasureText(new string('0', Math.Max(rowCount, 1).ToString(System.Globalization.CultureInfo.CurrentCulture).Length + 1), font);
            font.Dispose();

            int x = 0;
            firstButtonRectangle = new Rectangle(x, 0, firstText.Length > 0 ? firstSize.Width : 0, height);
            x = firstButtonRectangle.Right;
            buttons[0].ButtonRectangle = new Rectangle(x, 0, height, height);
            buttons[1].ButtonRectangle = new Rectangle(x + height, 0, height, height);
            x += 2 * height;
            Rectangle boxRectangle = new Rectangle(x + 2, 2, boxSize.Width, Math.Max(0, height - 4));
            x = boxRectangle.Right + 2;
            buttons[2].ButtonRectangle = new Rectangle(x, 0, height, height);
            buttons[3].ButtonRectangle = new Rectangle(x + height, 0, height, height);
            x += 2 * height;
            lastButtonRectangle = new Rectangle(x, 0, lastText.Length > 0 ? lastSize.Width : 0, height);
            x = lastButtonRectangle.Right;
            currentPositionRectangle = new Rectangle(x, 0, countSize.Width, height);
            x = currentPositionRectangle.Right;
            buttons[4].Visible = enableMoveTo;
            buttons[4].ButtonRectangle = new Rectangle(x, 0, enableMoveTo ? height : 0, height);
            x = buttons[4].ButtonRectangle.Right;

            if (RightToLeft == RightToLeft.Yes)
            {
                firstButtonRectangle = Mirror(firstButtonRectangle, x);
                lastButtonRectangle = Mirror(lastButtonRectangle, x);
                currentPositionRectangle = Mirror(currentPositionRectangle, x);
                boxRectangle = Mirror(boxRectangle, x);
                for (int i = 0; i < 5; i++)
                {
                    buttons[i].ButtonRectangle = Mirror(buttons[i].ButtonRectangle, x);
                }
            }
            if (currentPositionBox != null)
            {
                currentPositionBox.Bounds = boxRectangle;
            }
            Invalidate();
            return x;
        }

        private static Rectangle Mirror(Rectangle r, int width)
        {
            return new Rectangle(width - r.Right, r.Y, r.Width, r.Height);
        }
    }
}
