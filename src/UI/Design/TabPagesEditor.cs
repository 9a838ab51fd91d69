/*
 * Property editor that opens a modal form for a UITab's pages through the Windows Forms editor
 * service, wrapping the edit in a designer transaction. OK commits the transaction and any other
 * result cancels it, so the host treats the edit as one step.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Janus.Windows.UI.Design
{
	public class TabPagesEditor : System.Drawing.Design.UITypeEditor
	{
		private IWindowsFormsEditorService editorService = null;

		public TabPagesEditor()
		{
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a context instance, a provider or an editor service, no form is shown and
			// the value is returned as it came.
			if (context != null && context.Instance != null && provider != null)
			{
				editorService = (IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));
				if (editorService != null)
				{
					IDesignerHost host = (IDesignerHost)provider.GetService(typeof(IDesignerHost));
					DesignerTransaction transaction = null;
					if (host != null)
					{
						transaction = host.CreateTransaction(bm.a("\u001F>3.z\u000E;8\n;=?)"));
					}
					TabPagesEditorForm frm = new TabPagesEditorForm((Janus.Windows.UI.Tab.UITab)context.Instance);
					if (editorService.ShowDialog(frm) == System.Windows.Forms.DialogResult.OK)
					{
						if (transaction != null)
						{
							transaction.Commit();
						}
					}
					else if (transaction != null)
					{
						transaction.Cancel();
					}
				}
			}
			// The incoming value is returned unchanged whatever the dialog result.
			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
			{
				return UITypeEditorEditStyle.Modal;
			}
			return base.GetEditStyle (context);
		}
	}
}
