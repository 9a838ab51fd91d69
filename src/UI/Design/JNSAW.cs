/*
 * Shows the panels of a UIPanelManager as a checkable tree and, on OK, writes each node's check
 * back to its panel, either as AutoHide or as Closed depending on which Show method opened the
 * dialog. Each Show method clears the tree, stores the manager and mode, then shows the form
 * modally. The tree is filled from the manager's panels once the form becomes visible. Checking a
 * node pushes its state down to all descendants and recomputes its ancestors.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI.Dock;

namespace Janus.Windows.UI.Design
{
	/// <exclude/>
	internal class JNSAW : System.Windows.Forms.Form
	{
		/// <summary>
		/// Chooses the panel property the tree edits: true for AutoHide, false for Closed;
		/// FillNodes and ApplyChecks both read it.
		/// </summary>
		private bool editAutoHide = true;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList panelImages;
		private System.Windows.Forms.TreeView panelTree;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private Janus.Windows.UI.Dock.UIPanelManager panelManager;
		/// <summary>
		/// Set while the code itself changes check states, so OnAfterCheck ignores those changes
		/// instead of propagating them again.
		/// </summary>
		private bool updatingChecks = false;

		internal JNSAW()
		{
			this.InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(JNSAW));
			this.panelTree = new System.Windows.Forms.TreeView();
			this.panelImages = new System.Windows.Forms.ImageList(components);
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			SuspendLayout();
			//
			// panelTree
			//
			this.panelTree.Anchor = (((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top) | System.Windows.Forms.AnchorStyles.Right) | System.Windows.Forms.AnchorStyles.Bottom);
			this.panelTree.CheckBoxes = true;
			this.panelTree.ImageList = this.panelImages;
			this.panelTree.Location = new System.Drawing.Point(8, 8);
			this.panelTree.Name = bm.a(".,-\n;4?6)");
			this.panelTree.ShowRootLines = false;
			this.panelTree.Size = new System.Drawing.Size(328, 208);
			this.panelTree.TabIndex = 0;
			this.panelTree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.OnAfterCheck);
			//
			// panelImages
			//
			this.panelImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.panelImages.ImageSize = new System.Drawing.Size(16, 16);
			this.panelImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(""+((char)(7997 ^ 7965)))));
			this.panelImages.TransparentColor = System.Drawing.Color.Transparent;
			//
			// okButton
			//
			this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(168, 224);
			this.okButton.Name = bm.a("8.4\u0015\u0011");
			this.okButton.Size = new System.Drawing.Size(80, 24);
			this.okButton.TabIndex = 1;
			this.okButton.Text = bm.a("\u0015\u0011");
			//
			// cancelButton
			//
			this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(256, 224);
			this.cancelButton.Name = bm.a("8.4\u0019;49?6");
			this.cancelButton.Size = new System.Drawing.Size(80, 24);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = bm.a("\u0019;49?6");
			//
			// JNSAW
			//
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(344, 254);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.cancelButton, this.okButton, this.panelTree});
			this.Font = new System.Drawing.Font(bm.a("\u000E;257;"), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = (System.Drawing.Icon)(resources.GetObject(bm.a("~.23)t\u0013954")));
			this.Name = bm.a("\n;4?6\u000E(??");
			this.Text = bm.a("\n;4?6\u000E(??");
			this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
			ResumeLayout(false);
		}

		internal System.Windows.Forms.DialogResult ShowAutoHideDialog(Janus.Windows.UI.Dock.UIPanelManager panelManager)
		{
			this.Text = "";
			// An empty tree makes OnVisibleChanged rebuild it for this manager and mode when the
			// dialog appears.
			panelTree.Nodes.Clear();
			this.panelManager = panelManager;
			editAutoHide = true;
			if (base.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				ApplyChecks(panelTree.Nodes);
				return System.Windows.Forms.DialogResult.OK;
			}
			return System.Windows.Forms.DialogResult.Cancel;
		}

		internal System.Windows.Forms.DialogResult ShowClosedDialog(Janus.Windows.UI.Dock.UIPanelManager panelManager)
		{
			this.Text = "";
			panelTree.Nodes.Clear();
			this.panelManager = panelManager;
			editAutoHide = false;
			if (base.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				ApplyChecks(panelTree.Nodes);
				return System.Windows.Forms.DialogResult.OK;
			}
			return System.Windows.Forms.DialogResult.Cancel;
		}

		/// <summary>
		/// Depth-first, children before their parent, copying each node's check to the UIPanelBase
		/// held in its Tag.
		/// </summary>
		private void ApplyChecks(System.Windows.Forms.TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				ApplyChecks(node.Nodes);
				UIPanelBase panel = (UIPanelBase) node.Tag;
				if (editAutoHide)
				{
					panel.AutoHide = node.Checked;
				}
				else
				{
					panel.Closed = node.Checked;
				}
			}
		}

		private void FillNodes(System.Windows.Forms.TreeNodeCollection nodes, UIPanelCollection panels)
		{
			foreach (UIPanelBase paneli in panels)
			{
				TreeNode node = new TreeNode(GetPanelText(paneli));
				node.Tag = paneli;
				if (paneli is UIPanelGroup)
				{
					UIPanelGroup group = (UIPanelGroup) paneli;
					node.ImageIndex = 1;
					// In auto-hide mode a static group is listed without its child panels; in
					// closed mode every child is listed.
					if (!group.StaticGroup || !editAutoHide)
					{
						FillNodes(node.Nodes, group.Panels);
					}
				}
				else
				{
					node.ImageIndex = 0;
				}
				if (editAutoHide)
				{
					node.Checked = paneli.AutoHide;
				}
				else
				{
					node.Checked = paneli.Closed;
				}
				node.Expand();
				nodes.Add(node);
			}
		}

		private string GetPanelText(Janus.Windows.UI.Dock.UIPanelBase panel)
		{
			string strText = "";
			// Groups show name and GroupStyle; items with no ParentGroup add their DockState and,
			// when docked, their DockStyle.
			if (panel is Janus.Windows.UI.Dock.UIPanelGroup)
			{
				Janus.Windows.UI.Dock.UIPanelGroup group = (Janus.Windows.UI.Dock.UIPanelGroup) panel;
				strText = panel.Name + bm.a("`z!") + group.GroupStyle;
				if (group.ParentGroup == null)
				{
					strText += bm.a("vz") + group.DockState;
					if (group.DockState == Janus.Windows.UI.Dock.PanelDockState.Docked)
					{
						strText += bm.a("vz") + group.DockStyle;
					}
				}
				strText += bm.a("'");
			}
			else
			{
				strText = panel.Name + bm.a("`z!}") + panel.Text + bm.a("}");
				if (panel.ParentGroup == null)
				{
					strText += bm.a("vz") + panel.DockState;
					if (panel.DockState == Janus.Windows.UI.Dock.PanelDockState.Docked)
					{
						strText += bm.a("vz") + panel.DockStyle;
					}
				}
				strText += bm.a("'");
			}
			return strText;
		}

		private void OnVisibleChanged(object sender, System.EventArgs e)
		{
			if (this.Visible)
			{
				if (panelTree.Nodes.Count == 0)
				{
					// The flag keeps the initial checks from propagating through OnAfterCheck.
					updatingChecks = true;
					FillNodes(panelTree.Nodes, panelManager.Panels);
					updatingChecks = false;
				}
			}
		}

		private void SetChecked(System.Windows.Forms.TreeNodeCollection nodes, bool isChecked)
		{
			foreach (TreeNode node in nodes)
			{
				node.Checked = isChecked;
				SetChecked(node.Nodes, isChecked);
			}
		}

		private void UpdateParentCheck(System.Windows.Forms.TreeNode node)
		{
			if (node != null)
			{
				// A parent is checked only when every child is; the walk then repeats on each
				// ancestor up to the root.
				bool isChecked = true;
				foreach (TreeNode nodei in node.Nodes)
				{
					if (!nodei.Checked)
					{
						isChecked = false;
						break;
					}
				}
				node.Checked = isChecked;
				UpdateParentCheck(node.Parent);
			}
		}

		private void OnAfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if (!updatingChecks)
			{
				// Raising the flag first stops the changes made by SetChecked and
				// UpdateParentCheck from re-entering this handler, e.g. checking a group checks
				// its two panels without two more handler runs.
				updatingChecks = true;
				SetChecked(e.Node.Nodes, e.Node.Checked);
				UpdateParentCheck(e.Node.Parent);
				updatingChecks = false;
			}
		}
	}
}
