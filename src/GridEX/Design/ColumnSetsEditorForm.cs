using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.GridEX.Design
{
	/// <summary>
	/// The column-set layout dialog: the sets of a table on a ColumnLayoutControl, where their headers and
	/// columns are dragged and sized, and the properties of the set or column selected there.
	/// </summary>
	internal class ColumnSetsEditorForm : Form
	{
		private ColumnLayoutControl columnLayout;
		private PropertyGrid properties;
		private Button okButton;

		internal ColumnSetsEditorForm(GridEX grid, GridEXTable table)
		{
			this.columnLayout = new ColumnLayoutControl();
			this.properties = new PropertyGrid();
			this.okButton = new Button();

			// Docked controls are laid out from the last added to the first. The button and this
			// top strip are placed before the Fill grid takes the rest.
			this.columnLayout.Dock = DockStyle.Top;
			this.columnLayout.Height = 120;
			this.columnLayout.a(new EventHandler(this.columnLayout_SelectedObjectChange));
			this.columnLayout.AddHeaderDragged(new EventHandler(this.columnLayout_HeaderDragged));

			this.properties.Dock = DockStyle.Fill;
			this.properties.PropertyValueChanged += new PropertyValueChangedEventHandler(this.properties_PropertyValueChanged);

			this.okButton.Dock = DockStyle.Bottom;
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Text = bm.a("\u0015\u0011");

			this.Text = table.Caption;
			this.ClientSize = new Size(520, 420);
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.AcceptButton = this.okButton;
			// The Fill control is added first so it is laid out last.
			this.Controls.Add(this.properties);
			this.Controls.Add(this.columnLayout);
			this.Controls.Add(this.okButton);

			this.columnLayout.a(grid, table);
		}

		private void columnLayout_SelectedObjectChange(object sender, EventArgs e)
		{
			this.properties.SelectedObject = this.columnLayout.GetSelectedObject();
		}

		private void columnLayout_HeaderDragged(object sender, EventArgs e)
		{
			// Dragging changes sizes and positions outside the grid, so the shown values are
			// re-read.
			this.properties.Refresh();
		}

		private void properties_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			// Edits in the property grid are reflected back in the column layout.
			this.columnLayout.UpdateLayout();
		}
	}
}
