using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.GridEX;

namespace Janus.Windows.GridEX.EditControls
{
	/// <summary>
	/// A combo whose drop-down is a grid (DropDownList) bound to DataSource: the row picked there gives Value
	/// (its ValueMember field), and the combo shows the DisplayMember field of the row whose value it holds.
	/// </summary>
	internal class MultiColumnCombo : ComboBase
	{
		private GridEXDropDown dropDownList;

		private ToolStripDropDown popup;

		private GridEXLayout designTimeLayout;

		private object dataSource;

		private string displayMember = "";

		private string valueMember = "";

		private object value;

		private Color flatBorderColor = SystemColors.ControlDark;

		private ImageVerticalAlignment imageVerticalAlignment = ImageVerticalAlignment.Center;

		private ControlStyle controlStyle;

		public event EventHandler ValueChanged;

		public event EventHandler DropDown;

		public MultiColumnCombo()
		{
			this.controlStyle = new ControlStyle(this);
		}

		public object DataSource
		{
			get { return this.dataSource; }
			set
			{
				this.dataSource = value;
				if (this.dropDownList != null)
				{
					this.Bind();
				}
				this.ShowValue();
			}
		}

		public string DisplayMember
		{
			get { return this.displayMember; }
			set { this.displayMember = value == null ? "" : value; this.ShowValue(); }
		}

		public string ValueMember
		{
			get { return this.valueMember; }
			set { this.valueMember = value == null ? "" : value; }
		}

		public GridEXLayout DesignTimeLayout
		{
			get { return this.designTimeLayout; }
			set { this.designTimeLayout = value; }
		}

		public Color FlatBorderColor
		{
			get { return this.flatBorderColor; }
			set { this.flatBorderColor = value; }
		}

		public ImageVerticalAlignment ImageVerticalAlignment
		{
			get { return this.imageVerticalAlignment; }
			set { this.imageVerticalAlignment = value; }
		}

		public ControlStyle ControlStyle
		{
			get { return this.controlStyle; }
		}

		/// <summary>
		/// The grid that drops down, made and bound to DataSource when first asked for.
		/// </summary>
		public GridEXDropDown DropDownList
		{
			get
			{
				if (this.dropDownList == null)
				{
					this.dropDownList = new GridEXDropDown();
					this.dropDownList.GroupByBoxVisible = false;
					this.dropDownList.Font = this.Font;
					// An empty layout (the builder's are lost) leaves the grid the structure of its list.
					if (this.designTimeLayout != null && this.designTimeLayout.LayoutString.Length > 0)
					{
						this.dropDownList.DesignTimeLayout = this.designTimeLayout;
					}
					this.dropDownList.MouseUp += new MouseEventHandler(this.DropDownList_MouseUp);
					ToolStripControlHost host = new ToolStripControlHost(this.dropDownList);
					host.AutoSize = false;
					host.Margin = Padding.Empty;
					host.Padding = Padding.Empty;
					this.popup = new ToolStripDropDown();
					this.popup.Padding = Padding.Empty;
					this.popup.Items.Add(host);
					this.popup.Closed += new ToolStripDropDownClosedEventHandler(this.Popup_Closed);
					this.Bind();
				}
				return this.dropDownList;
			}
		}

		/// <summary>
		/// The ValueMember field of the row picked last; setting it shows that row's DisplayMember field.
		/// </summary>
		public object Value
		{
			get { return this.value; }
			set
			{
				if (!object.Equals(this.value, value))
				{
					this.value = value;
					this.ShowValue();
					if (this.ValueChanged != null)
					{
						this.ValueChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		private void Bind()
		{
			this.dropDownList.SetDataBinding(this.dataSource, "");
			this.dropDownList.RetrieveStructure();
		}

		private IList Items
		{
			get
			{
				IList list = this.dataSource == null ? null : ListBindingHelper.GetList(this.dataSource) as IList;
				return list == null ? new object[0] : list;
			}
		}

		/// <summary>
		/// The member field of a row of the list. A member that names no field of it (the builder names its
		/// fields in hidden text, which is not decoded) takes the value and text of a value list item, as the
		/// grid's value lists do, else the row itself.
		/// </summary>
		private static object Field(object item, string member, bool text)
		{
			PropertyDescriptor property = item == null ? null : TypeDescriptor.GetProperties(item).Find(member, true);
			if (property != null)
			{
				return property.GetValue(item);
			}
			GridEXValueListItem listItem = item as GridEXValueListItem;
			if (listItem != null)
			{
				return text ? listItem.Text : listItem.Value;
			}
			return text ? Convert.ToString(item) : item;
		}

		private int IndexOfValue()
		{
			IList items = this.Items;
			for (int i = 0; i < items.Count; i++)
			{
				if (object.Equals(Field(items[i], this.valueMember, false), this.value))
				{
					return i;
				}
			}
			return -1;
		}

		private void ShowValue()
		{
			int index = this.IndexOfValue();
			this.Text = index < 0 ? "" : Convert.ToString(Field(this.Items[index], this.displayMember, true));
			this.Invalidate();
		}

		protected internal override void OnDropControl(bool mouseCapture)
		{
			base.OnDropControl(mouseCapture);
			GridEXDropDown grid = this.DropDownList;
			if (this.DropDown != null)
			{
				this.DropDown(this, EventArgs.Empty);
			}
			int index = this.IndexOfValue();
			if (index >= 0)
			{
				grid.MoveTo(index);
			}
			int width = 0;
			if (grid.RootTable != null)
			{
				foreach (GridEXColumn column in grid.RootTable.Columns)
				{
					width += column.Visible ? column.Width : 0;
				}
			}
			grid.Size = new Size(Math.Max(this.Width, width + SystemInformation.VerticalScrollBarWidth + 4), 150);
			this.popup.Items[0].Size = grid.Size;
			this.popup.Show(this, new Point(0, this.Height));
			grid.Focus();
		}

		protected override void OnHideDroppedControl(bool cancel)
		{
			base.OnHideDroppedControl(cancel);
			if (this.popup != null)
			{
				this.popup.Close();
			}
		}

		/// <summary>
		/// A click in the drop-down takes its current row as the value and closes it.
		/// </summary>
		private void DropDownList_MouseUp(object sender, MouseEventArgs e)
		{
			GridEXRow row = this.dropDownList.GetRow();
			if (e.Button == MouseButtons.Left && row != null && row.RowType == RowType.Record)
			{
				this.Value = Field(row.DataRow, this.valueMember, false);
			}
			this.DroppedDown = false;
		}

		private void Popup_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			this.DroppedDown = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.popup != null)
			{
				this.popup.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
