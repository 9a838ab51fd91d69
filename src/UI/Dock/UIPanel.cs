using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI.Dock.Internal;

namespace Janus.Windows.UI.Dock
{
	/// <summary>
	/// A docking panel: a caption over an inner container that holds the user's controls.
	/// </summary>
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class UIPanel : UIPanelBase
	{
		private UIPanelInnerContainer innerContainer;

		private PanelInnerAreaStyle innerAreaStyle = PanelInnerAreaStyle.ContainerPanel;

		public UIPanel()
		{
			this.innerContainer = new UIPanelInnerContainer();
			this.innerContainer.Panel = this;
			this.Controls.Add(this.innerContainer);
			this.Size = new Size(200, 200);
		}

		public UIPanel(Guid id) : this()
		{
			this.Id = id;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public UIPanelInnerContainer InnerContainer
		{
			get
			{
				return this.innerContainer;
			}
		}

		/// <summary>
		/// Sited, the inner container joins the same container under the panel's name and the suffix the manager
		/// gives it, so its designer takes the controls dropped on the panel. While a designer loads, the
		/// container comes from the loaded code instead (see OnControlAdded).
		/// </summary>
		public override ISite Site
		{
			get
			{
				return base.Site;
			}
			set
			{
				base.Site = value;
				IDesignerHost host = value == null ? null : (IDesignerHost)value.GetService(typeof(IDesignerHost));
				if (value != null && value.Container != null && this.innerContainer.Site == null && (host == null || !host.Loading))
				{
					try
					{
						value.Container.Add(this.innerContainer, value.Name + bm.a("\u001954.;34?("));
					}
					catch
					{
						value.Container.Add(this.innerContainer);
					}
				}
			}
		}

		/// <summary>
		/// The inner container that the designer's code adds to the panel takes the place of the panel's own.
		/// </summary>
		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			UIPanelInnerContainer given = e.Control as UIPanelInnerContainer;
			if (given != null && given != this.innerContainer && this.innerContainer.Site == null)
			{
				this.Controls.Remove(this.innerContainer);
				this.innerContainer.Dispose();
				this.innerContainer = given;
				given.Panel = this;
			}
		}

		[DefaultValue(PanelInnerAreaStyle.ContainerPanel)]
		public PanelInnerAreaStyle InnerAreaStyle
		{
			get
			{
				return this.innerAreaStyle;
			}
			set
			{
				this.innerAreaStyle = value;
				this.innerContainer.Invalidate();
			}
		}

		internal PanelInnerAreaStyle b()
		{
			return this.innerAreaStyle;
		}

		/// <summary>
		/// The inner container tells when the focus enters or leaves it.
		/// </summary>
		internal void b(bool focused)
		{
			if (focused)
			{
				if (!this.IsActive)
				{
					this.Activate();
				}
			}
			this.Invalidate();
		}

		internal UIFormatStyle c()
		{
			if (this.PanelManager == null)
			{
				UIFormatStyle style = new UIFormatStyle();
				style.BackColor = SystemColors.Control;
				return style;
			}
			return this.PanelManager.o();
		}

		internal override bool D()
		{
			if (!this.CaptionVisible)
			{
				return false;
			}
			UIPanelGroup group = this.ParentGroup;
			if (group != null && this.autoHidePanel == null && group.ah() != null && group.ah().IsTab && !group.ah().TreatChildPanelTextAsButton())
			{
				return false;
			}
			return true;
		}

		internal override void FocusPanel()
		{
			if (this.innerContainer.Controls.Count > 0)
			{
				this.innerContainer.SelectNextControl(null, true, true, true, true);
			}
			if (!this.ContainsFocus)
			{
				this.Focus();
			}
		}

		internal override void LayoutContent()
		{
			Rectangle rect = this.GetInnerRectangle();
			if (rect.Width > 2 && rect.Height > 2 && this.ParentGroup == null && this.DockState == PanelDockState.Docked)
			{
				rect.Inflate(-1, -1);
			}
			if (this.innerContainer.Bounds != rect)
			{
				this.innerContainer.Bounds = rect;
			}
		}

		internal override void PaintContent(PaintEventArgs e, PanelPainter painter)
		{
			Rectangle rect = this.GetInnerRectangle();
			if (rect.Width > 2 && rect.Height > 2 && this.ParentGroup == null && this.DockState == PanelDockState.Docked)
			{
				painter.DrawPanelBorder(e.Graphics, this, rect);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.innerContainer != null)
			{
				this.innerContainer.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
