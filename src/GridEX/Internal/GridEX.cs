/*
 * Two internal holders: a button rectangle with state flags and a point hit test, and an image
 * given by list and index or directly.
 */
namespace Janus.Windows.GridEX.Internal
{
    internal struct BaseExpression
    {
        public System.Drawing.Rectangle ButtonRectangle;
        public bool Visible;
        public bool Enabled;
        public bool Hot;
        public bool Pressed;

        /// <summary>
        /// Rectangle.Contains counts the left and top edges as inside, but not the right and
        /// bottom.
        /// </summary>
        public bool Contains(int x, int y)
        {
            return ButtonRectangle.Contains(x, y);
        }
    }

    internal class ImageReference
    {
        internal System.Windows.Forms.ImageList ImageList;
        internal int ImageIndex;
        internal System.Drawing.Image Image;

        internal ImageReference()
        {
        }
    }
}
