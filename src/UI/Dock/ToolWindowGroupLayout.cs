using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI.CommandBars;
using Janus.Windows.UI.Dock;
using Janus.Windows.UI.Dock.Internal;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.Dock
{
	// A PanelGroupLayout that is used instead of the default for when the GroupStyle is ToolWindow
	internal class ToolWindowGroupLayout : PanelGroupLayout
	{
		/// <summary>
		/// This flag is true only while the panel menu is open, so the caption button is painted
		/// pressed.
		/// </summary>
		bool captionButtonPressed;

		internal ToolWindowGroupLayout(UIPanelGroup panelGroup) :
			base(panelGroup)
		{
		}

		// Performs group layout
		// Выполняет макет групп
		internal override void RefreshGroupLayout()
		{
			// Ensure there is an active panel
			// Убеждается что существует активная панель
			if (ff().Count > 0)
			{
				// The active panel falls back to the first panel, and layout is skipped when no
				// active panel exists.
				if (this.a() == null || this.a().Closed)
				{
					a((UIPanelBase)ff()[0]);
				}
			}

			// Make sure that the active panel is on top
			// Убедитесь что активная панель наверху
			if (this.a() != null)
				this.a().BringToFront();
			else
				return;

			// Layout the panels
			// Макетные панели
			Rectangle rect = DisplayRectangle;

			// All panels share the full area; only the front panel is visible, and the menu
			// switches between them.
			foreach (UIPanelBase p in ff())
			{
				p.Bounds = rect;
			}
		}

		// Calculates the minimum size for our group
		// Рассчитывает минимальные размеры для нашей группы
		internal override Size MinimumSize
		{
			get
			{
				// Determine the minimums required by our panels
				// Определяет минимальную размерность требуемую для панелей
				int x = -1;
				int y = -1;

				// An empty group reports -1 by -1; otherwise each axis gets the largest minimum of
				// all panels.
				foreach (UIPanelBase p in ff())
				{
					Size size = p.GetMinimumSize();

					if (y < size.Height)
						y = size.Height;
					
					if (x < size.Width)
						x = size.Width;
				}

				return new System.Drawing.Size(x, y);
			}

		}

		// Calculates the maximum size for our group
		// Рассчитывает максимальные размеры для нашей группы
		internal override Size MaximumSize
		{
			get 
			{
				// Determine the maximums required by our panels
				// Определяет максимальные размеры требуемые для панелей
				int x = 0;
				int y = 0;

				foreach (UIPanelBase p in ff())
				{
					Size size = p.GetMaximumSize();

					// The smallest non-zero maximum is kept; a 0 (unbounded) reached later resets
					// the value to unbounded.
					if (y > size.Height || y == 0 )
						y = size.Height;
					
					if (x > size.Width || x == 0)
						x = size.Width;
				}

				return new System.Drawing.Size(x, y);
			}
		}

		// Reacts on selected panel change
		// Реагирует на выбранное изменение панели
		internal override void OnSelectedPanelChanged(bool activate)
		{
			if (this.a() != null)
			{
				this.a().S();
				this.a().BringToFront();
			}

			this.panelGroup.Invalidate();
			
			base.OnSelectedPanelChanged (activate);
		}

		// Indicates whether the group should be dragged as a whole
		// Указывает следует ли перетаскивать группу целиком
		internal override bool ShouldDragGroup()
		{
			return true;
		}

		// Reacts upon CloseButtonClick events over the group's caption bar
		// Реагирует на события CloseButtonClick над captionbar группы
		internal override bool ProcessCloseButtonClick(UIPanelBase panel)
		{
            this.panelGroup.Closed = true;
			return true;
        }

		// Reacts upon CaptionButtonDown events over the group
		// Реагирует на CaptionButtonDown события мыши происходящее над группой
		internal override bool ProcessCaptionButtonDown(UIPanelBase panel, Rectangle buttonBounds)
        {
            // The caption is repainted before and after the menu call, which shows the button
            // pressed while the menu is open.
            captionButtonPressed = true;

            panel.Invalidate();
			panel.Update();

            ShowPanelMenu(buttonBounds);


            captionButtonPressed = false;

            panel.Invalidate();
			panel.Update();

            return true;
        }

        // Reacts upon CaptionDoubleClick events over the group's caption bar
		// Реагирует на события CaptionDoubleClick над captionbar группы
		internal override bool ProcessCaptionDoubleClick(UIPanelBase panel)
		{
			if (this.panelGroup.E())
			{
				this.panelGroup.DockPanel();
			}
			else
			{
				this.panelGroup.UndockPanel();
			}

			return true;
		}

		// Displays the group selector menu
		// Выводит на экран каталог выбора групп
		void ShowPanelMenu(Rectangle buttonBounds)
		{
			UICommandManager uICommandManager = new UICommandManager();
			UIContextMenu uIContextMenu = new UIContextMenu();
			uICommandManager.ContextMenus.Add(uIContextMenu);
			uICommandManager.SmallImageSize = this.panelGroup.PanelManager.G();

			if (this.panelGroup.PanelManager.UseThemes)
			{
			    uIContextMenu.UseThemes = InheritableBoolean.True;
			}
			else
			{
			    uIContextMenu.UseThemes = InheritableBoolean.False;
			}

            if (this.panelGroup.PanelManager.VisualStyle == PanelVisualStyle.Standard)
            {
                uIContextMenu.VisualStyle = VisualStyle.OfficeXP;
            }
            else
            {
                uIContextMenu.VisualStyle = VisualStyle.Office2003;
            }

			uIContextMenu.CommandClick += new CommandEventHandler(this.OnPanelMenuCommandClick);

			int i = 0;

			foreach (UIPanelBase p in ff())
			{
				UICommand command;

				// Command keys are "_" plus the index, unique within this menu; each panel is
				// found again through Tag.
				command = new UICommand("_" + i);
				i++;

				command.Text = p.Text;
				command.Tag = p;

				ImageInfo imageInfo = p.aj();

                // Icon takes priority over Image, then the image list. The shared ImageList is
                // overwritten per panel, so the last panel's list is the one kept.
                if (imageInfo.icon != null)
                {
                    command.Icon = p.Icon;
                }
                else if (imageInfo.image != null)
                {
                    command.Image = p.Image;
                }
                else 
                {
                    uICommandManager.ImageList = imageInfo.imageList;
                    command.ImageIndex = imageInfo.imageIndex;
                }

				if (p == this.a())
				{
			    command.Checked = InheritableBoolean.True;
				}

				command.Enabled = p.Enabled ? InheritableBoolean.True : InheritableBoolean.False;

				uIContextMenu.Commands.Add(command);
			}

			uIContextMenu.Show(this.a(), new Point(buttonBounds.X, buttonBounds.Bottom + 1));
		}

		// Caption painting override
		// Заголовок переопределения покраски
		internal override bool PaintChildCaptionBar(Graphics g, PanelCaption captionBar)
		{
			if (this.captionButtonPressed)
			{
				captionBar.Draw(g, this.captionButtonPressed);
				return true;
			}
			else
			{
				return false;
			}
		}

		// Reacts upon group selector menu item Click events
		// Реагирует на выбор группы пункта меню
		void OnPanelMenuCommandClick(object sender, CommandEventArgs e)
		{
			UIPanelBase panel = (UIPanelBase)e.Command.Tag;

			a(panel);

			((UIContextMenu)sender).Dispose();
		}

		// Reacts upon AutoHideButtonClick events over the group's caption bar
		// Реагирует на события AutoHideButtonClick над captionbar группы
		internal override bool ProcessAutoHideButtonClick(UIPanelBase panel) 
		{
			if (this.panelGroup.AutoHide == panel.AutoHide)
			{
				this.panelGroup.AutoHide = (!this.panelGroup.AutoHide);
			}
			else
			{
				panel.AutoHide = (!panel.AutoHide);
			}

			if (this.panelGroup.PanelManager != null)
			{
				this.panelGroup.PanelManager.K();
			}

			this.panelGroup.SelectedPanel = panel;
			this.panelGroup.S();

			if (!panel.AutoHide)
			{
				panel.Activate();
			}

			return true;
		}

		// Determines whether the panel selection buttons should be displayed as button controls or as menu items
		// Определяет, следует ли кнопки выбора отображенная в качестве кнопок управления или в качестве элементов меню
		internal override bool TreatChildPanelTextAsButton()
		{
			return true;
		}
	}
}
