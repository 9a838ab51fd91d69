using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.ButtonBar
{
    // The parts of the control that the other files call and no file defines.
    public partial class ButtonBar
    {
        // The index of the item whose tool tip shows, -1 for none (iu is the group's).
        private int it = -1;

        /// <summary>
        /// Moves the mouse highlight (focus state) to the item, or clears it for null. The selected item
        /// keeps its selected look.
        /// </summary>
        private void SelectItem(ButtonBarItem item)
        {
            if (ht == item)
            {
                return;
            }
            if (ht != null)
            {
                ht.state = (ht == jo && keepSelection) ? ItemState.Selected : ItemState.Normal;
                Invalidate(Rectangle.Inflate(ht.GetBounds(), 4, 4));
            }
            ht = item;
            if (ht != null)
            {
                ht.state = (ht == jo && keepSelection) ? ItemState.SelectedFocus : ItemState.Focus;
                Invalidate(Rectangle.Inflate(ht.GetBounds(), 4, 4));
            }
        }

        /// <summary>
        /// Unfolds the group with a slide: the present look moves out while the look with the group
        /// selected moves in, from below (or the right) for a later group, from above (or the left) for an earlier one.
        /// </summary>
        private void ScrollToGroup(ButtonBarGroup group)
        {
            int oldIndex = selectedGroup == null ? -1 : selectedGroup.Index;
            if (!IsHandleCreated || !Visible || Width <= 0 || Height <= 0)
            {
                SelectedGroup = group;
                return;
            }
            Rectangle all = new Rectangle(0, 0, Width, Height);
            using (Bitmap before = new Bitmap(Width, Height))
            using (Bitmap after = new Bitmap(Width, Height))
            {
                DrawToBitmap(before, all);
                SelectedGroup = group;
                if (selectedGroup != group)
                {
                    return;
                }
                DrawToBitmap(after, all);
                bool vertical = jw == ButtonBarOrientation.Vertical;
                int size = vertical ? Height : Width;
                int sign = group.Index > oldIndex ? 1 : -1;
                using (Graphics g = CreateGraphics())
                {
                    for (int step = 1; step < 6; step++)
                    {
                        int offset = size * step / 6 * sign;
                        g.DrawImage(before, vertical ? 0 : -offset, vertical ? -offset : 0);
                        g.DrawImage(after, vertical ? 0 : size * sign - offset, vertical ? size * sign - offset : 0);
                        System.Threading.Thread.Sleep(15);
                    }
                }
            }
            Invalidate(true);
            Update();
        }

        /// <summary>
        /// Draws the drop line at the position (a y, or an x in a horizontal large-icon bar), or erases it;
        /// 0 draws nothing. In small icons the line runs from ie to ig.
        /// </summary>
        private void PaintDropPoint(Graphics graphics, int position, bool erase)
        {
            if (position == 0 || selectedGroup == null)
            {
                return;
            }
            Rectangle line;
            if (jw == ButtonBarOrientation.Horizontal && selectedGroup.View == ButtonBarView.LargeIcons)
            {
                line = new Rectangle(position - 1, itemsArea.Top + 2, 2, itemsArea.Height - 4);
            }
            else if (selectedGroup.View == ButtonBarView.SmallIcons && ig > ie)
            {
                line = new Rectangle(ie, position - 1, ig - ie, 2);
            }
            else
            {
                line = new Rectangle(itemsArea.Left + 2, position - 1, itemsArea.Width - 4, 2);
            }
            if (erase || graphics == null)
            {
                Invalidate(Rectangle.Inflate(line, 4, 4));
                return;
            }
            using (SolidBrush brush = new SolidBrush(dropLineColor))
            {
                graphics.FillRectangle(brush, line);
            }
        }

        // The rename box lost the focus: the new text is taken.
        private void d(object sender, EventArgs e)
        {
            TextBoxDone();
        }

        // No drop or hover mark at the start.
        private void v()
        {
            dropLinePosition = -1;
            ih = -1;
            ii = -1;
            it = -1;
            iu = -1;
        }

        // Whether the painting uses the themed (sliced) drawing; without theme support the classic drawing runs.
        private void InitializeBackgroundColor(bool themed)
        {
            VisualStyleInternal = themed;
        }

        // No style rectangle outlives a paint in this control: nothing is left to remove.
        private void RemoveUnusedStyleRectangles()
        {
        }

        private void OnHoverItemFormatStyleChanged()
        {
            Invalidate();
        }
    }
}
