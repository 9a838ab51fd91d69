using System;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.GridEX;

namespace Janus.Windows.GridEX.EditControls
{
	/// <summary>
	/// A button showing the selected item of its value list: a click (or Space) selects the next item, after
	/// the last the first. A header button shows its item in bold.
	/// </summary>
	internal class ValueListButton : Control
	{
		private object[] valueList;

		private int selectedIndex = -1;

		private bool header;

		private bool hot;

		private ControlStyle controlStyle;

		public event EventHandler ValueChanged;

		public ValueListButton()
		{
			base.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw, true);
			this.controlStyle = new ControlStyle(this);
		}

		public object[] ValueList
		{
			get { return this.valueList; }
			set
			{
				this.valueList = value;
				// A new list clears the selection without raising ValueChanged.
				this.selectedIndex = -1;
				this.Text = "";
			}
		}

		public int SelectedIndex
		{
			get { return this.selectedIndex; }
			set
			{
				// An index past the end, or any index while there is no list, becomes -1 (no
				// selection).
				if (this.valueList == null || value >= this.valueList.Length)
				{
					value = -1;
				}
				if (value != this.selectedIndex)
				{
					this.selectedIndex = value;
					// No selection gives a null item, which shows as empty text.
					this.Text = Convert.ToString(this.SelectedItem);
					if (this.ValueChanged != null)
					{
						this.ValueChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		public object SelectedItem
		{
			get { return this.selectedIndex < 0 ? null : this.valueList[this.selectedIndex]; }
			// An item that is not in the list gets -1 from IndexOf, which clears the selection.
			set { this.SelectedIndex = this.valueList == null ? -1 : Array.IndexOf(this.valueList, value); }
		}

		public bool Header
		{
			get { return this.header; }
			set { this.header = value; this.Invalidate(); }
		}

		public ControlStyle ControlStyle
		{
			get { return this.controlStyle; }
		}

		private void SelectNext()
		{
			if (this.valueList != null && this.valueList.Length > 0)
			{
				// Wraps round: with three items, index 2 goes to 0. No selection (-1) also goes to
				// 0. An empty or missing list leaves the selection unchanged.
				this.SelectedIndex = (this.selectedIndex + 1) % this.valueList.Length;
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Takes focus on a press, so Space then cycles this button and the frame is drawn hot.
			this.Focus();
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			this.SelectNext();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.Space)
			{
				this.SelectNext();
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			this.Invalidate();
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			this.hot = true;
			this.Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			this.hot = false;
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Drawn hot while the mouse is over it or while it has focus.
			this.controlStyle.PaintButton(e.Graphics, this.ClientRectangle, this.hot || this.Focused, false);
			// A bold or regular copy of Font is made on each paint and disposed once the text is
			// drawn.
			using (Font font = new Font(this.Font, this.header ? FontStyle.Bold : FontStyle.Regular))
			{
				TextRenderer.DrawText(e.Graphics, this.Text, font, this.ClientRectangle, this.Enabled ? this.ForeColor : SystemColors.GrayText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
			}
		}
	}
}
