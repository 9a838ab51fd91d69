using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI.Design
{
	/// <summary>
	/// The editor pane of the objects editor (JNSAO) for one object: its properties in a property grid, changed in
	/// place; a collection shows its items in a list and the properties of the selected item.
	/// </summary>
	internal class ObjectEditorPane : System.Windows.Forms.UserControl, IObjectEditorPane
	{
		private object selectedObject;
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.ListBox itemList;
		private System.Windows.Forms.PropertyGrid grid;

		internal ObjectEditorPane()
		{
			this.titleLabel = new System.Windows.Forms.Label();
			this.itemList = new System.Windows.Forms.ListBox();
			this.grid = new System.Windows.Forms.PropertyGrid();
			this.titleLabel.Dock = DockStyle.Top;
			this.titleLabel.Height = 24;
			this.titleLabel.ImageAlign = ContentAlignment.MiddleLeft;
			this.titleLabel.TextAlign = ContentAlignment.MiddleLeft;
			this.itemList.Dock = DockStyle.Left;
			this.itemList.Width = 160;
			this.itemList.Visible = false;
			this.itemList.SelectedIndexChanged += new EventHandler(this.OnSelectedItemChanged);
			this.grid.Dock = DockStyle.Fill;
			this.grid.PropertyValueChanged += new PropertyValueChangedEventHandler(this.OnPropertyValueChanged);
			this.Size = new Size(452, 384);
			this.Controls.AddRange(new Control[] { this.grid, this.itemList, this.titleLabel });
		}

		public event EventHandler DisableCancel;

		public event EventHandler SelectedObjectChanged;

		public event EventHandler RefreshTree;

		public event EventHandler DataChanged;

		public bool CommitChanges()
		{
			return true;
		}

		/// <summary>
		/// The manager's site: not handed to the property grid, whose disposal would then remove the manager's
		/// site from the designer's container; the grid edits the objects in place.
		/// </summary>
		public void SetSite(ISite site)
		{
		}

		public object SelectedObject
		{
			get
			{
				return this.selectedObject;
			}
			set
			{
				this.selectedObject = value;
				this.ShowObject(value);
			}
		}

		public Image ItemImage
		{
			set
			{
				this.titleLabel.Image = value;
			}
		}

		/// <summary>Shows <paramref name="value"/> (the items of a collection in the list).</summary>
		internal virtual void ShowObject(object value)
		{
			this.itemList.Items.Clear();
			this.itemList.Visible = value is ICollection;
			if (value is ICollection)
			{
				this.titleLabel.Text = value.GetType().Name;
				foreach (object item in (ICollection)value)
				{
					this.itemList.Items.Add(item);
				}
				if (this.itemList.Items.Count > 0)
				{
					this.itemList.SelectedIndex = 0;
				}
				else
				{
					this.grid.SelectedObject = null;
				}
			}
			else
			{
				this.titleLabel.Text = value == null ? "" : value.GetType().Name;
				this.grid.SelectedObject = value;
			}
		}

		private void OnSelectedItemChanged(object sender, EventArgs e)
		{
			this.grid.SelectedObject = this.itemList.SelectedItem;
		}

		private void OnPropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			if (this.DataChanged != null)
			{
				this.DataChanged(this, EventArgs.Empty);
			}
			if (this.RefreshTree != null)
			{
				this.RefreshTree(this, EventArgs.Empty);
			}
		}
	}
}
