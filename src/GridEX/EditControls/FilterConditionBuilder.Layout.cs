using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.EditControls
{
    internal partial class FilterConditionBuilder
    {
        /// <summary>
        /// Lines up the visible value boxes of the condition's row after its operator, gives the nested groups
        /// the width left of this one and places them, and sizes the group to hold them.
        /// </summary>
        private void RecalculateLayout()
        {
            int left = this.andButton.Right + 2;
            foreach (Control control in new Control[] { this.value1, this.value1Column1, this.labAnd, this.value2Button, this.value2, this.value1Column2 })
            {
                if (control.Visible)
                {
                    int border = control is TextBox ? 3 : 0;
                    control.Left = left + border;
                    left = control.Right + border + 2;
                }
            }
            int height = this.isTopGroup ? 24 : 2;
            foreach (Control control in this.Controls)
            {
                if (control is FilterConditionBuilder)
                {
                    control.Width = Math.Max(0, this.Width - this.labColumn.Left);
                }
            }
            this.PositionElements();
            foreach (Control control in this.Controls)
            {
                if (control is FilterConditionBuilder || (control is ValueListButton && control.Tag != null))
                {
                    height = Math.Max(height, control.Bottom);
                }
            }
            height = Math.Max(height + 2, 24);
            this.innerGroupSize = new Size(this.Width, height);
            this.Height = height;
            this.Invalidate();
        }
    }
}
