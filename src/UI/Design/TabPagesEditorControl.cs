using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI.Tab;

namespace Janus.Windows.UI.Design
{
	/// <summary>
	/// The collection editor of the tab pages dialog: the pages of a UITab in a list with Add and Remove, and the
	/// properties of the selected page. f() hands the added and removed pages to the tab (and to the designer host).
	/// As a pane of the objects editor (JNSAO) it shows the items of a collection of a command or panel manager.
	/// </summary>
	internal class TabPagesEditorControl : System.Windows.Forms.UserControl, IObjectEditorPane
	{
		private UITab tab;
		private ArrayList pages = new ArrayList();
		private System.Windows.Forms.ListBox pageList;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.Button removeButton;
		private System.Windows.Forms.PropertyGrid pageProperties;

		internal TabPagesEditorControl()
		{
			this.pageList = new System.Windows.Forms.ListBox();
			this.addButton = new System.Windows.Forms.Button();
			this.removeButton = new System.Windows.Forms.Button();
			this.pageProperties = new System.Windows.Forms.PropertyGrid();
			this.pageList.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom;
			this.pageList.DisplayMember = "Text";
			this.pageList.SetBounds(0, 0, 200, 312);
			this.pageList.SelectedIndexChanged += new EventHandler(this.OnSelectedPageChanged);
			this.addButton.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
			this.addButton.SetBounds(0, 320, 96, 24);
			this.addButton.Text = "Add";
			this.addButton.Click += new EventHandler(this.OnAddClick);
			this.removeButton.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
			this.removeButton.SetBounds(104, 320, 96, 24);
			this.removeButton.Text = "Remove";
			this.removeButton.Click += new EventHandler(this.OnRemoveClick);
			this.pageProperties.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
			this.pageProperties.SetBounds(208, 0, 296, 344);
			this.Size = new Size(504, 344);
			this.Controls.AddRange(new Control[] { this.pageProperties, this.removeButton, this.addButton, this.pageList });
		}

		internal TabPagesEditorControl(Janus.Windows.UI.CommandBars.UICommandManager manager) : this()
		{
			this.addButton.Visible = false;
			this.removeButton.Visible = false;
		}

		internal TabPagesEditorControl(Janus.Windows.UI.Dock.UIPanelManager manager) : this()
		{
			this.addButton.Visible = false;
			this.removeButton.Visible = false;
		}

		private object selectedObject;

		public event EventHandler DisableCancel;

		public event EventHandler SelectedObjectChanged;

		public event EventHandler RefreshTree;

		public event EventHandler DataChanged;

		public bool CommitChanges()
		{
			return true;
		}

		/// <summary>The manager's site: the pane lists and edits the items in place and needs none of its services.</summary>
		public void SetSite(System.ComponentModel.ISite site)
		{
		}

		/// <summary>The collection whose items the pane lists.</summary>
		public object SelectedObject
		{
			get
			{
				return this.selectedObject;
			}
			set
			{
				this.selectedObject = value;
				this.pageList.Items.Clear();
				if (value is IEnumerable)
				{
					foreach (object item in (IEnumerable)value)
					{
						this.pageList.Items.Add(item);
					}
				}
				if (this.pageList.Items.Count > 0)
				{
					this.pageList.SelectedIndex = 0;
				}
				this.OnSelectedPageChanged(this, EventArgs.Empty);
			}
		}

		public Image ItemImage
		{
			set
			{
			}
		}

		/// <summary>Shows the pages of <paramref name="tabControl"/> (none for null).</summary>
		internal void a(UITab tabControl)
		{
			this.tab = tabControl;
			this.pages.Clear();
			this.pageList.Items.Clear();
			if (this.tab != null)
			{
				foreach (UITabPage page in this.tab.TabPages)
				{
					this.pages.Add(page);
					this.pageList.Items.Add(page);
				}
			}
			if (this.pageList.Items.Count > 0)
			{
				this.pageList.SelectedIndex = 0;
			}
			this.OnSelectedPageChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Applies the edit: the removed pages leave the tab (and the designer's container), the added ones join it.
		/// </summary>
		internal void f()
		{
			if (this.tab == null)
			{
				return;
			}
			IDesignerHost host = this.tab.Site == null ? null : (IDesignerHost)this.tab.Site.GetService(typeof(IDesignerHost));
			foreach (UITabPage page in new ArrayList(this.tab.TabPages))
			{
				if (!this.pages.Contains(page))
				{
					this.tab.TabPages.Remove(page);
					if (host != null)
					{
						host.DestroyComponent(page);
					}
				}
			}
			foreach (UITabPage page in this.pages)
			{
				if (!this.tab.TabPages.Contains(page))
				{
					if (host != null)
					{
						host.Container.Add(page);
					}
					this.tab.TabPages.Add(page);
				}
			}
		}

		private void OnSelectedPageChanged(object sender, EventArgs e)
		{
			this.pageProperties.SelectedObject = this.pageList.SelectedItem;
			this.removeButton.Enabled = this.pageList.SelectedItem != null;
		}

		private void OnAddClick(object sender, EventArgs e)
		{
			UITabPage page = new UITabPage();
			this.pages.Add(page);
			this.pageList.SelectedIndex = this.pageList.Items.Add(page);
		}

		private void OnRemoveClick(object sender, EventArgs e)
		{
			int index = this.pageList.SelectedIndex;
			if (index < 0)
			{
				return;
			}
			this.pages.Remove(this.pageList.SelectedItem);
			this.pageList.Items.RemoveAt(index);
			this.pageList.SelectedIndex = Math.Min(index, this.pageList.Items.Count - 1);
		}
	}
}
