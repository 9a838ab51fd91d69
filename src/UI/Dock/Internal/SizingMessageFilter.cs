/*
 * Watches the application's message loop while a sizing bar is active and tells the owner to
 * cancel or erase the bar. The constructor hooks the owning form's Deactivate event when a form is
 * found, and Detach unhooks it.
 */
using System;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.UI;
using Janus.Windows.UI.Dock;
using Janus.Windows.UI.Dock.Internal;
using Janus.Windows.UI.Dock.Internal;

namespace Janus.Windows.UI.Dock.Internal
{
	internal class SizingMessageFilter : IMessageFilter
	{
		private ISizingFilterOwner owner;
		private Form form;

		internal SizingMessageFilter(ISizingFilterOwner owner)
		{
			this.owner							= owner;
			if (owner is Control)
			{
				form = UIHelper.a((Control)owner);
				if (form != null)
					form.Deactivate += new EventHandler(this.Form_Deactivate);
			}
		}

		private void Form_Deactivate(object sender, EventArgs e)
		{
			owner.CancelSizing();
		}

		internal void Detach()
		{
			if (form != null)
			{
				// A new delegate over the same instance and method compares equal, so this removes
				// the handler added in the constructor.
				form.Deactivate -= new EventHandler(this.Form_Deactivate);
				form							= null;
			}
		}

        bool IMessageFilter.PreFilterMessage(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                default:
                    {
                        break;
                    }
                // These message codes end sizing through CancelSizing, and the message still goes
                // on to its target.
                case 28:
                case 6:
                    {
                        owner.CancelSizing();
						break;
                    }
                case 256:
                    {
                        // Only key code 27 cancels; other keys pass through.
                        if ((int)m.WParam == 27)
                            owner.CancelSizing();
                        break;
                    }
                case 15:
                    {
                        // The bar is erased before the message is dispatched, and returning false
                        // lets the message continue.
                        owner.EraseSizingBar();
                        break;
                    }
                case 162:
                case 165:
                case 168:
                case 172:
                case 517:
                case 520:
                case 524:
					// Returning true keeps these messages from being dispatched while the filter
					// is installed.
					return true;
            }
            return false;
        }
    }
}
