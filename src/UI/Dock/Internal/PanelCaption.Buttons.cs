using System;
using System.Drawing;

namespace Janus.Windows.UI.Dock.Internal
{
	internal partial class PanelCaption
	{
		private const int ButtonSize = 16;

		/// <summary>
		/// Creates the caption buttons, owned by the panel so they repaint it.
		/// </summary>
		private void CreateButtons()
		{
			this.closeButton = this.CreateButton(PanelButtonType.CloseButton);
			this.autoHideButton = this.CreateButton(PanelButtonType.AutoHideButton);
		}

		private CaptionButton CreateButton(PanelButtonType type)
		{
			CaptionButton button = new CaptionButton();
			button.buttonType = type;
			button.owner = this.panel;
			return button;
		}

		/// <summary>
		/// Places the buttons at the right end of the caption: close outermost, then auto-hide,
		/// then the selector; a button the panel does not show is dropped.
		/// </summary>
		internal void LayoutButtons()
		{
			this.closeButton = this.panel.ShowCloseButton() ? (this.closeButton ?? this.CreateButton(PanelButtonType.CloseButton)) : null;
			this.autoHideButton = this.panel.ShowAutoHideButton() ? (this.autoHideButton ?? this.CreateButton(PanelButtonType.AutoHideButton)) : null;
			this.selectorButton = this.panel.ShowSelectorButton() ? (this.selectorButton ?? this.CreateButton(PanelButtonType.CaptionButton)) : null;
			if (this.bounds.IsEmpty)
			{
				return;
			}
			int x = this.bounds.Right - 2;
			int y = this.bounds.Y + (this.bounds.Height - ButtonSize) / 2;
			CaptionButton[] order = new CaptionButton[] { this.closeButton, this.autoHideButton, this.selectorButton };
			foreach (CaptionButton button in order)
			{
				if (button == this.selectorButton && button != null)
				{
					// The panel menu button holds the caption text, so it takes the rest of the caption.
					button.bounds = Rectangle.FromLTRB(this.bounds.X + 2, y, x, y + ButtonSize);
				}
				else if (button != null)
				{
					x -= ButtonSize;
					button.bounds = new Rectangle(x, y, ButtonSize, ButtonSize);
					x -= 1;
				}
			}
		}
	}
}
