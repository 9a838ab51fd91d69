/*
 * Design-time support for a rebar control: it can be selected but not moved or resized, draws no
 * grid, and offers one verb that opens a layout form for the UIRebar's CommandManager. When that
 * form ends with OK, the designer reports a component change so the host records the edit.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Janus.Windows.UI.CommandBars;

namespace Janus.Windows.UI.Design
{
	/// <exclude/>
	public class RebarDesigner : ParentControlDesigner
	{
		public RebarDesigner()
		{
		}

		public override SelectionRules SelectionRules
		{
			get
			{
				return SelectionRules.Visible;
			}
		}

		public override DesignerVerbCollection Verbs
		{
			get
			{
				return new DesignerVerbCollection(new DesignerVerb[] { new DesignerVerb("Rebar Layout...", new EventHandler(this.OnRebarLayout)) });
			}
		}

		private void OnRebarLayout(object sender, EventArgs e)
		{
			if (this.Control is Janus.Windows.UI.CommandBars.UIRebar)
			{
				RebarLayoutForm frmRebarLayout = new RebarLayoutForm();
				frmRebarLayout.a(((Janus.Windows.UI.CommandBars.UIRebar) this.Control).CommandManager);
				// The result is read from the form after the call returns; any result other than
				// OK leaves the designer untouched.
				if (frmRebarLayout.DialogResult == System.Windows.Forms.DialogResult.OK)
				{
					RaiseLayoutChanged();
				}
			}
		}

		private void RaiseLayoutChanged()
		{
			PropertyDescriptor prop = System.ComponentModel.TypeDescriptor.GetProperties(this.Component)[bm.a("\t3.?")];
			this.RaiseComponentChanging(prop);
			this.RaiseComponentChanged(prop, null, this.Component.Site);
		}

		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize(component);
			this.DrawGrid = false;
		}
	}
}
