/*
 * Dialog hosting a TabPagesEditorControl for one UITab, with OK and Cancel buttons that also set
 * the DialogResult seen by ShowDialog callers.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Janus.Windows.UI.Design
{
	/// <exclude/>
	internal class TabPagesEditorForm : System.Windows.Forms.Form
	{

		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private TabPagesEditorControl pageEditor = null;

		public TabPagesEditorForm(Janus.Windows.UI.Tab.UITab tabControl)
		{
			this.InitializeComponent();
			// Must follow InitializeComponent, which creates pageEditor and hands it null; this
			// call then passes the real tab control.
			pageEditor.a(tabControl);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			pageEditor = new TabPagesEditorControl();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// pageEditor
			// 
			this.pageEditor.Anchor = (((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top) 
				| System.Windows.Forms.AnchorStyles.Right) | System.Windows.Forms.AnchorStyles.Bottom);
			this.pageEditor.Font = new System.Drawing.Font(bm.a("\u000E;257;"), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.pageEditor.Name = bm.a("9566?9.354\n;=?");
			this.pageEditor.Size = new System.Drawing.Size(504, 344);
			this.pageEditor.TabIndex = 0;
			this.pageEditor.a((Janus.Windows.UI.Tab.UITab)null);
			// 
			// okButton
			// 
			this.okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(328, 352);
			this.okButton.Name = bm.a("8.4\u0015\u0011");
			this.okButton.Size = new System.Drawing.Size(80, 24);
			this.okButton.TabIndex = 0;
			this.okButton.Text = bm.a("\u0015\u0011");
			this.okButton.Click += new System.EventHandler(this.OnOkClick);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(416, 352);
			this.cancelButton.Name = bm.a("8.4\u0019;49?6");
			this.cancelButton.Size = new System.Drawing.Size(80, 24);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = bm.a("\u0019;49?6");
			this.cancelButton.Click += new System.EventHandler(this.OnCancelClick);
			// 
			// TabPagesEditorForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(504, 381);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.cancelButton,
																		  this.okButton,
																		  this.pageEditor});
			this.Name = bm.a("\u000E;8\n;=?)\u001E?)3=4?(");
			this.Text = bm.a("\u000E;8\n;=?)\u001E?)3=4?(");

			this.ResumeLayout(false);
		}

		private void OnOkClick(object sender, System.EventArgs e)
		{
            // Calls pageEditor.f before closing; Cancel skips this call.
            pageEditor.f();
			Close();
		}

		private void OnCancelClick(object sender, System.EventArgs e)
		{
			Close();
		}
	}
}
