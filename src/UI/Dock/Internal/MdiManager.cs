using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Common.Layouts;

namespace Janus.Windows.UI.Dock.Internal
{
	/// <summary>
	/// The tabbed Mdi engine of a manager whose container is an Mdi form: every Mdi child gets a
	/// tab in a tab group; groups are created on demand and go away when they empty.
	/// </summary>
	internal class MdiManager : IJanusXmlLayoutsSupport
	{
		private UIPanelManager manager;

		private Form mdiForm;

		private ArrayList groups;

		private UIMdiTabGroup currentGroup;

		private MdiClient client;

		internal MdiManager(UIPanelManager manager, Form mdiForm)
		{
			this.manager = manager;
			this.mdiForm = mdiForm;
			this.groups = new ArrayList();
			this.mdiForm.MdiChildActivate += new EventHandler(this.OnMdiChildActivate);
			foreach (Control control in this.mdiForm.Controls)
			{
				if (control is MdiClient)
				{
					this.client = (MdiClient)control;
					this.client.Resize += new EventHandler(this.OnClientResize);
				}
			}
			foreach (Form child in this.mdiForm.MdiChildren)
			{
				this.AddChild(child, this.GetTargetGroup());
			}
			this.OnMdiChildActivate(this, EventArgs.Empty);
		}

		internal Form MdiForm
		{
			get
			{
				return this.mdiForm;
			}
		}

		internal ArrayList Groups
		{
			get
			{
				return this.groups;
			}
		}

		/// <summary>
		/// The group of the active child (the first group when none is active).
		/// </summary>
		internal UIMdiTabGroup CurrentGroup
		{
			get
			{
				if (this.currentGroup != null && this.groups.Contains(this.currentGroup))
				{
					return this.currentGroup;
				}
				if (this.groups.Count > 0)
				{
					return (UIMdiTabGroup)this.groups[0];
				}
				return null;
			}
		}

		private UIMdiTabGroup GetTargetGroup()
		{
			UIMdiTabGroup group = this.CurrentGroup;
			if (group == null)
			{
				group = this.CreateGroup();
			}
			return group;
		}

		private UIMdiTabGroup CreateGroup()
		{
			UIMdiTabGroup group = new UIMdiTabGroup(this.manager, this);
			this.groups.Add(group);
			this.mdiForm.Controls.Add(group);
			group.BringToFront();
			return group;
		}

		private UIMdiTabGroup FindGroup(Form form)
		{
			foreach (UIMdiTabGroup group in this.groups)
			{
				if (group.FindTab(form) != null)
				{
					return group;
				}
			}
			return null;
		}

		private UIMdiChildTab AddChild(Form child, UIMdiTabGroup group)
		{
			UIMdiChildTab tab = new UIMdiChildTab(group, child);
			this.manager.a(tab);
			group.Add(tab);
			child.FormClosed += new FormClosedEventHandler(this.OnChildClosed);
			this.manager.g(tab);
			return tab;
		}

		private void OnMdiChildActivate(object sender, EventArgs e)
		{
			Form child = this.mdiForm.ActiveMdiChild;
			if (child == null)
			{
				return;
			}
			UIMdiTabGroup group = this.FindGroup(child);
			UIMdiChildTab tab;
			if (group == null)
			{
				group = this.GetTargetGroup();
				tab = this.AddChild(child, group);
			}
			else
			{
				tab = group.FindTab(child);
			}
			this.currentGroup = group;
			group.SetSelectedTab(tab);
			this.LayoutGroups();
		}

		private void OnClientResize(object sender, EventArgs e)
		{
			this.LayoutGroups();
		}

		/// <summary>
		/// A lone group's strip docks over the maximized forms. Two or more groups tile the Mdi area, side by side
		/// (Vertical) or one above the other (Horizontal) as GroupOrientation says; each group's strip stands at the
		/// top of its part and its forms fill the rest.
		/// </summary>
		private void LayoutGroups()
		{
			int count = this.groups.Count;
			foreach (UIMdiTabGroup group in this.groups)
			{
				group.Dock = count > 1 ? DockStyle.None : DockStyle.Top;
			}
			Form active = this.mdiForm.ActiveMdiChild;
			if (count < 2 || this.client == null)
			{
				if (active != null && active.WindowState != FormWindowState.Maximized)
				{
					active.WindowState = FormWindowState.Maximized;
				}
				return;
			}
			this.mdiForm.PerformLayout();
			Rectangle area = this.client.ClientRectangle;
			bool vertical = this.manager.TabbedMdiSettings.GroupOrientation == MdiGroupOrientation.Vertical;
			for (int i = 0; i < count; i++)
			{
				UIMdiTabGroup group = (UIMdiTabGroup)this.groups[i];
				Rectangle part = vertical ? Rectangle.FromLTRB(area.Width * i / count, 0, area.Width * (i + 1) / count, area.Height) : Rectangle.FromLTRB(0, area.Height * i / count, area.Width, area.Height * (i + 1) / count);
				group.Bounds = this.mdiForm.RectangleToClient(this.client.RectangleToScreen(new Rectangle(part.X, part.Y, part.Width, group.Height)));
				part.Y += group.Height;
				part.Height -= group.Height;
				foreach (UIMdiChildTab tab in group.MdiTabs)
				{
					tab.Form.WindowState = FormWindowState.Normal;
					tab.Form.Bounds = part;
				}
				// The form in view is the group's highest among the Mdi children (the first of the client's controls).
				foreach (Control child in this.client.Controls)
				{
					if (group.FindTab(child as Form) != null)
					{
						group.SetSelectedTab(group.FindTab((Form)child));
						break;
					}
				}
			}
		}

		private void OnChildClosed(object sender, FormClosedEventArgs e)
		{
			Form child = (Form)sender;
			child.FormClosed -= new FormClosedEventHandler(this.OnChildClosed);
			UIMdiTabGroup group = this.FindGroup(child);
			if (group != null)
			{
				this.RemoveTab(group.FindTab(child));
			}
		}

		internal void RemoveTab(UIMdiChildTab tab)
		{
			if (tab == null)
			{
				return;
			}
			UIMdiTabGroup group = tab.TabGroup;
			if (group == null || !group.Contains(tab))
			{
				return;
			}
			group.Remove(tab);
			if (group.MdiTabs.Length == 0)
			{
				this.DestroyGroup(group);
				this.LayoutGroups();
			}
		}

		private void DestroyGroup(UIMdiTabGroup group)
		{
			this.groups.Remove(group);
			if (this.currentGroup == group)
			{
				this.currentGroup = null;
			}
			this.mdiForm.Controls.Remove(group);
			this.manager.a(group);
			group.Dispose();
		}

		/// <summary>
		/// Moves the form's tab to a new group of its own.
		/// </summary>
		internal void a(Form form)
		{
			if (form == null)
			{
				return;
			}
			UIMdiTabGroup oldGroup = this.FindGroup(form);
			if (oldGroup == null)
			{
				return;
			}
			UIMdiChildTab tab = oldGroup.FindTab(form);
			UIMdiTabGroup group = this.CreateGroup();
			oldGroup.Remove(tab);
			group.Add(tab);
			this.currentGroup = group;
			group.SetSelectedTab(tab);
			if (oldGroup.MdiTabs.Length == 0)
			{
				this.DestroyGroup(oldGroup);
			}
			else if (oldGroup.SelectedTab == null)
			{
				oldGroup.SetSelectedTab(oldGroup.MdiTabs[0]);
			}
			this.manager.a(group, tab);
			this.LayoutGroups();
		}

		/// <summary>
		/// The colours or settings changed: the strips lay out and repaint, and the groups tile again.
		/// </summary>
		internal void d()
		{
			foreach (UIMdiTabGroup group in this.groups)
			{
				group.RefreshTabs();
			}
			this.LayoutGroups();
		}

		/// <summary>
		/// Detaches from the Mdi form and removes the strips.
		/// </summary>
		internal void gya()
		{
			this.mdiForm.MdiChildActivate -= new EventHandler(this.OnMdiChildActivate);
			if (this.client != null)
			{
				this.client.Resize -= new EventHandler(this.OnClientResize);
			}
			foreach (UIMdiTabGroup group in (ArrayList)this.groups.Clone())
			{
				foreach (UIMdiChildTab tab in group.MdiTabs)
				{
					if (tab.Form != null)
					{
						tab.Form.FormClosed -= new FormClosedEventHandler(this.OnChildClosed);
					}
				}
				this.mdiForm.Controls.Remove(group);
				group.Dispose();
			}
			this.groups.Clear();
			this.currentGroup = null;
		}

		string IJanusXmlLayoutsSupport.Identifier
		{
			get
			{
				return null;
			}
		}

		bool IJanusXmlLayoutsSupport.IsCollection
		{
			get
			{
				return false;
			}
		}

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			for (int i = 0; i < this.groups.Count; i++)
			{
				UIMdiTabGroup group = (UIMdiTabGroup)this.groups[i];
				UIMdiChildTab[] tabs = group.MdiTabs;
				string names = group.Key;
				foreach (UIMdiChildTab tab in tabs)
				{
					names += "|" + tab.FormName;
				}
				writer.AddValue("Group" + i, names);
			}
		}

		/// <summary>
		/// Rebuilds the groups: each stored tab asks the program for its form (RestoreMdiChildForm).
		/// </summary>
		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			int i = 0;
			PropertyValue value = reader["Group" + i];
			while (value != null)
			{
				string[] names = ((string)value.GetValue(typeof(string))).Split('|');
				UIMdiTabGroup group = null;
				for (int j = 1; j < names.Length; j++)
				{
					UIMdiChildTab tab = new UIMdiChildTab(null, null);
					tab.SetFormName(names[j]);
					if (this.manager.f(tab))
					{
						UIMdiTabGroup oldGroup = this.FindGroup(tab.Form);
						if (oldGroup != null)
						{
							UIMdiChildTab oldTab = oldGroup.FindTab(tab.Form);
							oldGroup.Remove(oldTab);
							if (oldGroup.MdiTabs.Length == 0)
							{
								this.DestroyGroup(oldGroup);
							}
						}
						else
						{
							tab.Form.FormClosed += new FormClosedEventHandler(this.OnChildClosed);
						}
						if (group == null)
						{
							group = this.CreateGroup();
							group.Key = names[0];
						}
						group.Add(tab);
					}
				}
				i++;
				value = reader["Group" + i];
			}
			this.LayoutGroups();
		}
	}
}
