using System;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI;
using Janus.Windows.UI.Dock;
using Janus.Windows.UI.Dock.Internal;

namespace Janus.Windows.UI.Dock
{
	// A PanelGroupLayout that is used instead of the default for when the GroupStyle is TabbedDocument
	internal class TabbedDocumentGroupLayout : PanelGroupLayout
	{
		// Variables for managing the tab strip
		PanelButtonCollection tabStrip;
		PanelButton pressedTab;
		Rectangle pressedTabBounds;
		UIPanelBase hotPanel;

		internal TabbedDocumentGroupLayout(UIPanelGroup panelGroup) :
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
				// The active panel is replaced by the first panel when it is missing, closed or
				// now belongs to another group.
				if (this.a() == null || this.a().Closed || this.a().ParentGroup != this.panelGroup)
				{
					a((UIPanelBase)ff()[0]);
				}
			}

			// Make sure that the active panel is on top
			// Убедитесь что активная панель наверху
			if (this.a() != null)
				this.a().BringToFront();

			int height = 0;

			// Configure the tab strip
			// Настраивает вкладку полосы
			if (ff().Count > 1 && this.panelGroup.ae() == null)
			{
				// Generate the tabs for our panels
				// Генерирует закладки для наших панелей
				tabStrip = new PanelButtonCollection();

                for (int i = 0; i < ff().Count; i++)
				{
					PanelButton tab;

					// The tab strip is rebuilt on every layout, copying hot and selected flags
					// from the current state.
					tab = new PanelButton((UIPanelBase)ff()[i]);
					if (tab.Panel == hotPanel)
						tab.hot = true;

					if (tab.Panel == panelGroup.SelectedPanel)
						tab.pressed = true;

					tabStrip.Add(tab);
				}

				// Measure the tabs
				// Измеряет закладки
				Graphics graphics = this.panelGroup.CreateGraphics();
				Size size = tabStrip.Measure(graphics, this.panelGroup.Font, 1);
				graphics.Dispose();
                // The extra pixel leaves a one-pixel gap above the tabs; the panels are shrunk by
                // this full height below.
                height = size.Height + 1;

				Rectangle displayRectangle;

				// Position the tab strip at the bottom of our display area
				// Положение вкладки полосы в нижней части области отображения
				displayRectangle = DisplayRectangle;
				displayRectangle.Y = displayRectangle.Bottom - height;
				displayRectangle.Height = height;
				tabStrip.Bounds = displayRectangle;
                tabStrip.a(size, displayRectangle.Size);
            }
            else
            {
           		tabStrip = null;
            }

			// Layout the panels
			// Макетные панели
			Rectangle rect = DisplayRectangle;
			rect.Height -= height;

			// All panels get the same bounds and are stacked; only the panel brought to the front
			// is visible.
			foreach (UIPanelBase p in ff())
			{
				p.Bounds = rect;
			}

		}

		// Returns the border edges that should be drawn for a child panel
		// Возвращает границы, которые следует рисовать для дочерней панели
        internal override BorderEdges GetChildPanelEdges(UIPanelBase panel)
        {
            if (!(panel.AutoHide))
            {
                if (this.panelGroup.ad())
					return BorderEdges.None;
                
                if (this.tabStrip == null)
                    return base.GetChildPanelEdges(panel);
                else
                    return BorderEdges.Left | BorderEdges.Top | BorderEdges.Right;
            }
            else
            {
                return base.GetChildPanelEdges(panel);
            }
        }

		// Attempt to locate a tab for a given point
		// Попытка определить вкладку для которой указала точка 
		internal PanelButton GetTabAt(int x, int y)
		{
			if (this.tabStrip != null)
			{
				foreach (PanelButton tab in this.tabStrip)
				{
					Rectangle tabRect = tab.Bounds;
					tabRect.Offset(this.tabStrip.Bounds.Location);

					if (tabRect.Contains(x, y))
					{
						return tab;
					}
				}
			}

			return null;
		}

		// Calculates the minimum size for our group
		// Рассчитывает минимальные размеры для нашей группы
		internal override Size MinimumSize
		{
			get
			{
				// Starting values of -1 make an empty group report -1 in both directions; the
				// largest minimum wins.
				int x = -1;
				int y = -1;

				foreach (UIPanelBase p in ff())
				{
					Size size = p.GetMinimumSize();

					if (y < size.Height)
						y = size.Height;
					
					if (x < size.Width)
						x = size.Width;
				}

                if (this.tabStrip != null)
                    y += this.tabStrip.Bounds.Height;

				return new System.Drawing.Size(x, y);
			}

		}

		// Calculates the maximum size for our group
		// Рассчитывает максимальные размеры для нашей группы
		internal override Size MaximumSize
		{
			get 
			{
				int x = 0;
				int y = 0;

				foreach (UIPanelBase p in ff())
				{
					Size size = p.GetMaximumSize();

					// The smallest non-zero maximum wins, but a later 0 (unbounded) resets the
					// value to 0. The tab height is added only to a limited height.
					if (y > size.Height || y == 0 )
						y = size.Height;
					
					if (x > size.Width || x == 0)
						x = size.Width;
				}

                if (y > 0 && this.tabStrip != null)
                    y += this.tabStrip.Bounds.Height;

				return new System.Drawing.Size(x, y);
			}
		}

		// Attempts to identify the panel under a point in order to determine where we should dock another one
		// Попытки определить панель под точкой, чтобы определить, где мы должны пристыковать другую
		internal override PanelDropInfo GetDropInfo(UIPanelBase panel, Point screenPoint)
        {
			if (this.tabStrip != null)
			{
				Point p = this.panelGroup.PointToClient(screenPoint);

				if (this.tabStrip.Bounds.Contains(p))
				{
					Janus.Windows.UI.Dock.Internal.PanelDropInfo dropInfo = new Janus.Windows.UI.Dock.Internal.PanelDropInfo();
					dropInfo.dropInGroup = false;
					dropInfo.targetPanel = this.panelGroup;
					dropInfo.bounds = ((UIPanelBase)ff()[0]).Bounds;
					dropInfo.bounds.Location = this.panelGroup.PointToScreen(dropInfo.bounds.Location);
					dropInfo.previewBounds = Rectangle.Empty;

					// A point at or left of b() is an insert before the first tab; the marker is
					// shown over tab 0.
					if (p.X <= this.tabStrip.Padding)
					{
						dropInfo.index = 0;
						dropInfo.previewBounds = this.tabStrip[0].Bounds;
					}
					else
					{
						PanelButton tab = this.GetTabAt(p.X, p.Y);

						if (tab != null)
						{
							dropInfo.index = tab.Panel.x();

							// When the panel is moved within the same group from a lower index,
							// its removal shifts later indices down by one; the +1 makes up for
							// that.
							if (panel.ParentGroup == this.panelGroup && panel.x() < dropInfo.index)
								dropInfo.index += 1;

							dropInfo.previewBounds = tab.Bounds;
						}
						else
						{
							// A point past the last tab appends the panel. For a foreign panel,
							// the marker is moved just beyond the last tab.
							dropInfo.index = this.panelGroup.Panels.Count;

							Rectangle rect = this.tabStrip[this.tabStrip.Count - 1].Bounds;
							if (panel.ParentGroup != this.panelGroup)
								rect.X = rect.Right;

							dropInfo.previewBounds = rect;
						}
					}

					dropInfo.previewBounds.Offset(this.tabStrip.Bounds.Location);
					dropInfo.previewBounds.Location = this.panelGroup.PointToScreen(dropInfo.previewBounds.Location);

					// The marker is clipped to the width of the panel area and pushed back inside
					// its right edge.
					if (dropInfo.previewBounds.Width > dropInfo.bounds.Width)
						dropInfo.previewBounds.Width = dropInfo.bounds.Width;

					if (dropInfo.previewBounds.Right > dropInfo.bounds.Right)
						dropInfo.previewBounds.X = dropInfo.bounds.Right - dropInfo.previewBounds.Width;

					return dropInfo;
				}
			}

			return null;
		}

		// Calculates the bounds for a "new tab" indicator
		// Вычисляет границы для «новую вкладку» индикатор
        internal override Rectangle GetNewTabBounds()
        {
            if (this.tabStrip != null)
            {
                Rectangle rect = this.tabStrip[this.tabStrip.Count - 1].Bounds;
                rect.X = rect.Right;

                // When no room is left after the last tab, a half-width marker is placed flush
                // with the strip's right edge.
                if (rect.Right > this.tabStrip.Bounds.Right)
                {
                    rect.Width /= 2;
                    rect.X = this.tabStrip.Bounds.Right - rect.Width;
                }

                rect.Offset(this.tabStrip.Bounds.Location);       

                if ((this.panelGroup != null))
                    rect.Location = this.panelGroup.PointToScreen(rect.Location);

                return rect;
            }

            return Rectangle.Empty;
        }

		// Reacts upon MouseDown events over the group
		// Реагирует на MouseDown событие мыши происходящее над группой
		internal override bool ProcessMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				PanelButton tab = this.GetTabAt(e.X, e.Y);

				if (tab != null)
				{
					if (tab.Panel != null)
						if (tab.Panel.Enabled)
						{
							// Activate the panel associated with the tab
							// Активирует панель связанную с вкладкой
							this.a(tab.Panel);
							// Ensure that it is active
							// Удостоверяется в том, что это активно
							this.a().Activate();

							// Allow dragging
							// Разрешает перетаскивание
							if (this.panelGroup.StaticGroup == false)
							{
								// Convert tab coordinates to screen relative values
								// Конвертирует координаты вкладки в относительные выражения по отношению к экрану
								this.pressedTab = tab;
								// The pressed tab's bounds are kept in group coordinates. Leaving
								// them with the button still held starts a panel drag in
								// ProcessMouseMove.
								this.pressedTabBounds = this.pressedTab.Bounds;
								this.pressedTabBounds.Offset(this.tabStrip.Bounds.Location);
							}
						}
				}
			}

			return true;
		}

		// Reacts upon MouseMove events over the group
		// Реагирует на MouseMove события мыши над группой
		internal override bool ProcessMouseMove(MouseEventArgs e)
		{
			// Check if the mouse has been released and if so - reset
			// Проверяет был ли мышь отпущена и если да - сбрасывает
			if (this.pressedTab != null)
			{
				if (this.pressedTabBounds.Contains(e.X, e.Y) == false)
				{
					// Notify the panel that the drag operation should start

					UIPanelBase panel = this.pressedTab.Panel;

                    // The press is cleared before the drag starts, so the drag can start only once
                    // per press.
                    this.pressedTab = null;

					if (panel.O())
						this.panelGroup.PanelManager.a(panel, 0, 0);
				}
			}
			else if (e.Button == MouseButtons.None)
			{
				// Hover tracking runs only with no button held. The group repaints only when the
				// hot panel actually changes.
				PanelButton hoverTab = this.GetTabAt(e.X, e.Y);

				if (hoverTab == null)
				{
					if (this.hotPanel != null)
					{
						this.hotPanel = null;
						this.panelGroup.S();
					}
				}
				else if (this.hotPanel != hoverTab.Panel)
				{
					this.hotPanel = hoverTab.Panel;
					this.panelGroup.S();
				}
			}

			return true;
		}

		// Reacts upon MouseUp events over the group
		// Реагирует на MouseUp события мыши над группой
		internal override bool ProcessMouseUp(MouseEventArgs e)
		{
			// Check if the drag operation was canceled
			// Проверяет была ли операция перетаскивания отменена
			if (this.pressedTab != null)
			{
				// Reset
				// Сбрасывает
				this.pressedTab = null;
			}

			return true;
		}

		// Paints tabs
		// Покраска вкладок
		internal override void ProcessPaint(PaintEventArgs e)
		{
            if (this.tabStrip != null)
            {
                PanelPainter painter;

                painter = panelGroup.PanelManager.g();

				// This dereferences SelectedPanel without a null check, so a tab strip is expected
				// to exist only while a panel is selected.
				painter.DrawTabStrip(e.Graphics, this.tabStrip.Bounds, this.panelGroup.PanelManager.i(), this.panelGroup.SelectedPanel.ac(), Janus.Windows.UI.Dock.PanelDockStyle.Bottom);

				PanelButton tabActive = null;

                foreach (PanelButton tab in this.tabStrip)
				{
					if (this.a() == tab.Panel)
					{
						tabActive = tab;
					}
					else
					{
						this.DrawTab(e.Graphics, painter, tab);
					}
				}

				// Ensure that the active tab has been drawn
				// Убеждается, что активная вкладка была нарисована
				if (tabActive != null)
				{
                // The active tab is drawn last so it paints over its neighbours.
                this.DrawTab(e.Graphics, painter, tabActive);
				}
            }
		}

		// Draws a tab
		// Рисует вкладку
		void DrawTab(Graphics g, PanelPainter painter, PanelButton tab)
		{
			Rectangle bounds = tab.Bounds;
			Rectangle bounds2 = this.tabStrip.Bounds;

			bounds.Offset(bounds2.Location);

			// Determine tab state
			// Определяет состояние вкладки
			ButtonState state = ButtonState.Normal;

			if (this.a() == tab.Panel)
			{
				if (tab.hot)
				{
				    state = ButtonState.Pressed;
				}
				else
				{
					state = ButtonState.Selected;
				}
			}
			else if (tab.hot)
			{
				state = ButtonState.Hot;
			}

			// Disabled overrides every other state, even for the active tab.
			if (!tab.Panel.Enabled)
			{
				state = ButtonState.Disabled;
			}

			UIFormatStyle s = tab.Panel.a(state);

			// Draw the tab
			// Рисует вкладку
			painter.DrawTabHorizontal(g, tab.Panel, s, state, bounds);

		}

	



		// Reacts on selected panel change
		// Реагирует на выбранное изменение панели
		internal override void OnSelectedPanelChanged(bool activate)
		{
			if (this.a() != null)
			{
				this.a().BringToFront();
			}

            this.panelGroup.Invalidate();
            RefreshGroupLayout();
            
			base.OnSelectedPanelChanged(activate);
		}

		// Indicates whether the group should be dragged as a whole
		// Указывает следует ли перетаскивать группу целиком
		internal override bool ShouldDragGroup()
		{
            return true;
		}

		// Verifies that the drop info is valid
		// Проверяет что информация по drop операции была действительна
        internal override void ProcessChildDropInfo(PanelDropInfo dropInfo)
        {
            if (dropInfo.dropInGroup == true)
            {
				// Only vertical tiles and horizontal tabbed documents keep their nested style. Any
				// other style is turned into a new tab appended at the end.
				if (dropInfo.groupStyle != PanelGroupStyle.VerticalTiles && (int)dropInfo.groupStyle != (int)PanelGroupStyle.HorizontalTabbedDocuments)
                {
                    dropInfo.dropInGroup = false;
					dropInfo.index = this.ff().Count;
                }

                dropInfo.targetPanel = this.panelGroup;
            }
        }

		// Reacts upon CloseButtonClick events over the group's caption bar
		// Реагирует на события CloseButtonClick над captionbar группы
		internal override bool ProcessCloseButtonClick(UIPanelBase panel)
		{
			if (this.panelGroup.E())
			{
				this.panelGroup.Closed = true;
				return true;
			}

			return false;
		}

        // Reacts upon AutoHideButtonClick events over the group's caption bar
		// Реагирует на события AutoHideButtonClick над captionbar группы
		internal override bool ProcessAutoHideButtonClick(UIPanelBase panel) 
		{
			// When the group and panel share the AutoHide state the whole group toggles; otherwise
			// only the panel does, which brings it back into line with the group.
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

		// Reacts upon CaptionDoubleClick events over the group's caption bar
		// Реагирует на события CaptionDoubleClick над captionbar группы
		internal override bool ProcessDoubleClick()
		{
			// Convert the cursor location to group-client coordinates
			// Конвертирует курсор области к группе – клиента координат
			if (!this.panelGroup.StaticGroup)
			{
				Point p = this.panelGroup.PointToClient(Cursor.Position);

				PanelButton tab = this.GetTabAt(p.X, p.Y);

				if (tab != null)
				{
					if (tab.Panel != null)
					{
						// A double click toggles the dock state only for panels set to
						// ToggleDockState.
						if (tab.Panel.k() == CaptionDoubleClickAction.ToggleDockState)
						{
							if (tab.Panel.E())
							{
								tab.Panel.DockPanel();
							}
							else
							{
								tab.Panel.UndockPanel();
							}
						}
					}
				}
			}

			return false;
		}

	}
}
