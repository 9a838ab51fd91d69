using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI.Dock
{
	/// <summary>
	/// The tab that stands for an Mdi child form in a tab group.
	/// </summary>
	public class UIMdiChildTab
	{
		private UIMdiTabGroup group;

		private Form form;

		private string text = string.Empty;

		private Image image;

		private string formName = string.Empty;

		internal UIMdiChildTab(UIMdiTabGroup group, Form form)
		{
			this.group = group;
			this.a(form);
		}

		public Form Form
		{
			get
			{
				return this.form;
			}
		}

		public UIMdiTabGroup TabGroup
		{
			get
			{
				return this.group;
			}
		}

		public string Text
		{
			get
			{
				if (this.form != null)
				{
					return this.form.Text;
				}
				return this.text;
			}
			set
			{
				this.text = value;
				if (this.group != null)
				{
					this.group.Invalidate();
				}
			}
		}

		public Image Image
		{
			get
			{
				return this.image;
			}
			set
			{
				this.image = value;
				if (this.group != null)
				{
					this.group.Invalidate();
				}
			}
		}

		/// <summary>
		/// The name of the form, kept so a layout can ask for the form again.
		/// </summary>
		public string FormName
		{
			get
			{
				if (this.form != null)
				{
					return this.form.Name;
				}
				return this.formName;
			}
		}

		internal void SetGroup(UIMdiTabGroup group)
		{
			this.group = group;
		}

		internal void SetFormName(string name)
		{
			this.formName = name;
		}

		/// <summary>
		/// Ties the tab to its form.
		/// </summary>
		internal void a(Form form)
		{
			if (this.form != null)
			{
				this.form.TextChanged -= new EventHandler(this.OnFormTextChanged);
			}
			this.form = form;
			if (this.form != null)
			{
				this.text = form.Text;
				this.form.TextChanged += new EventHandler(this.OnFormTextChanged);
			}
		}

		private void OnFormTextChanged(object sender, EventArgs e)
		{
			if (this.group != null)
			{
				this.group.RefreshTabs();
			}
		}

		public void Select()
		{
			if (this.group != null)
			{
				this.group.SelectTab(this);
			}
		}

		public override string ToString()
		{
			return this.Text;
		}
	}
}
