using System;
using System.Drawing;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using Janus.Windows.UI;
using Janus.Windows.UI.Dock;
using Janus.Windows.UI.Dock.Internal;

namespace Janus.Windows.UI.Dock
{
	// A PanelGroupLayout that is used when the GroupStyle is VerticalTiles or HorizontalTiles
	internal class TileGroupLayout: PanelGroupLayout, IMessageFilter
	{
		// Group Style
        internal enum TileOrientation
        {
            Vertical,
            Horizontal
        };

        TileOrientation orientation;

		// Description of tiled caption bars and splitters between them
        internal struct SplitterInfo
        {
            internal Rectangle Bounds;
			internal UIPanelBase Panel1;
			internal UIPanelBase Panel2;

            internal SplitterInfo(Rectangle bounds, UIPanelBase panel1, UIPanelBase panel2)
            {
                this.Bounds = bounds;
                this.Panel1 = panel1;
                this.Panel2 = panel2;
            }
        }
			
			// Tiled caption bars and splitters between them
			protected SplitterInfo[] splitters;

		// Variables for managing the splitter dragging operation
        int splitterIndex;
        Rectangle dragBounds;
        Rectangle outlineBounds;
        Point dragStart;
		bool outlineHidden;

		/// <summary>
		/// Starts with no drag in progress (index -1) and no splitter layout computed yet;
		/// splitters stays null until the layout fills it, and every reader checks for null first.
		/// </summary>
		internal TileGroupLayout(UIPanelGroup panelGroup, TileOrientation tileOrientation) :
			base(panelGroup)
		{
			orientation = tileOrientation;
            splitterIndex = -1;
			splitters = null;
		}

        // Checks whether the group should be displayed as floating when dragging
		// Следует ли отображать группу как независающую при ее перетаскивании
        internal override bool ShouldDragGroup()
        {
			// The whole group is dragged only when it floats on its own, holds exactly one panel
			// and the autoHidePanel reference is null; every other tile group lets its panels be dragged one
			// at a time.
			if (ff().Count == 1 && panelGroup.autoHidePanel == null && panelGroup.DockState == PanelDockState.Floating)
                return true;

            return false;
        }

		// Reacts upon Windows messages
		// Реагирует на сообщения ОС Windows
        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            // The filter is installed only while a splitter drag is in progress, so these cases
            // apply only during a drag.
            switch (m.Msg)
            {
                // WM_KEYDOWN: key code 27 is Escape, which cancels the drag so both panels keep
                // their sizes.
                case 0x100:
                    // Cancel splitter dragging on Escape
					// Отменяет операцию перетаскивания сплиттера по нажатию кнопки Escape
                    if ((int)m.WParam == 27)
                        EndSplitterDrag(0, 0, true);
                    break;

                // WM_PAINT: the outline is drawn by inversion, so a repaint underneath would leave
                // it half erased; it is hidden first and MoveOutline draws it again on the next
                // mouse move.
                case 0x0F:
                    // Draw the resize outline on WM_PAINT
                    // Рисует внешний контур изменения размера при WM_PAINT
					HideOutline();        
                    break;

                // Non-client button-down and double-click messages plus right and middle button
                // presses are swallowed (returning true) so they cannot start other actions during
                // the drag.
                case 0x0A2:
                case 0x0A5:
                case 0x0A8:
                case 0x0AC:
                case 0x0205:
                case 0x0208:
                case 0x020C:
                    // Swallow mouse messages
					// Проглатывает сообщения мыши
                    return true;
            }

            // Pass on other messages
			// Передает другие сообщения
            return false;
        }

        // Indicates whether the group style is "vertical"
		// Указывает является ли стиль группы "Вертикальным"
		    bool IsVertical()
        {
            return orientation == TileOrientation.Vertical;
        }

		
		// Indicates whether the associated group accepts other groups
		// Указывает на то будет ли связанная группа принимать в себя другие группы
		internal override bool AcceptsGroups
		{
			get
			{
				return true;
			}
		}

		// Reacts on MouseDown events over the group
		// Реагирует на MouseDown событие мыши происходящее над группой
		internal override bool ProcessMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// The splitter index is recorded here; ProcessMouseMove and ProcessMouseUp use a
				// value other than -1 to tell that a drag is in progress.
				splitterIndex = GetSplitterAt(e.X, e.Y);

				if (splitterIndex != -1)
				{
					BeginSplitterDrag(e.X, e.Y);
					// Returning false marks the press as handled, so the base behaviour is skipped
					// for a press on a splitter.
					return false;
				}
			}

			return true;
		}
		
		// Verifies that the drop info is valid
		// Проверяет что информация по drop операции была действительна
        internal override void ProcessChildDropInfo(PanelDropInfo dropInfo)
        {
            // A drop whose style matches this group's own tiling is merged into this group instead
            // of nesting a new group. The insert index is shifted by the target panel's position
            // x(), so it counts within this group.
            if (dropInfo.dropInGroup && dropInfo.groupStyle == panelGroup.GroupStyle)
            {
                dropInfo.dropInGroup = false;
				dropInfo.index = dropInfo.targetPanel.x() + dropInfo.index;
                dropInfo.targetPanel = panelGroup;
            }
        }

        // Indicates whether the group is displayed as a tab
		// Указывает на то отображается ли группа как вкладка
        internal override bool IsTab
        {
            get
            {
                return false;
            }
        }

        // Indicates whether the group has a caption bar
		// Указывает имеется ли у группы caption bar
        internal override bool HasCaption
        {
            get
            {
                // A caption bar is shown only when D() allows it and more than one panel is tiled;
                // a single panel shows its own caption.
                return panelGroup.D() && ff().Count > 1;
            }
		}

        // Reacts upon MouseMove events over the group
		// Реагирует на MouseMove события мыши над группой
        internal override bool ProcessMouseMove(MouseEventArgs e)
        {
            if (splitterIndex != -1)
            {
                MoveOutline(e.X, e.Y);
                return false;
            }
            else
            {
                return true;
            }
        }

        // Reacts upon MouseUp events over the group
		// Реагирует на MouseUp события мыши над группой
        internal override bool ProcessMouseUp(MouseEventArgs e)
        {
            if (splitterIndex != -1)
            {
                EndSplitterDrag(e.X, e.Y, false);
                return false;
            }
            else
            {
                return true;
            }
        }
		
		// Paints backgrounds of captions
		// Рисование фонов заголовков
        internal override void ProcessPaint(PaintEventArgs e)
        {
            if (splitters != null)
            {
				UIPanelManager uIPanelManager = null;

                if (panelGroup != null)
                    uIPanelManager = panelGroup.PanelManager;

				if (uIPanelManager != null)
                {
                    PanelPainter ps = uIPanelManager.g();
                    foreach (SplitterInfo i in splitters)
                    {
                        // Only the splitter and caption strips are painted here; the panels paint
                        // their own areas.
                        ps.DrawBackground(e.Graphics, i.Bounds);
                    }
                }
            }
        }
		
        // Reacts upon CaptionDoubleClick events over the group's caption bar
		// Реагирует на события CaptionDoubleClick над captionbar группы
        internal override bool ProcessCaptionDoubleClick(UIPanelBase panel)
        {
            return false;
        }

        // Reacts upon panel resize events
		// Реагирует на события изменения размера панели 
        internal override void OnPanelResize(UIPanelBase panel)
        {
            // Verify that we actually contain the panel
			// Проверяет действительно ли содержит эта панель
			if (!ff().Contains(panel))
                return;

			// Exit if we have less than 1 panel
			// Завершает работу если панелей меньше одной
			if (ff().Count < 1)
            {
				RefreshGroupLayout();
                return;
            }

            // Exit if we have no room to work with
			// Завершает работу если нет места для размещения
			Rectangle rectangle = DisplayRectangle;

            if (rectangle.IsEmpty)
                return;

			// Calculate the total of our group's panels dimensions
            // Вычисляет размера всех панелей
			int totalSize = 0;
			foreach (UIPanelBase p in ff())
            {
				// am() is the stored size along the tiling axis, width for vertical tiles and
				// height for horizontal ones. The totals below are computed in these units.
				totalSize += p.am();
            }

            // Determine the total dimension that we expect to calculate at the end
			// Определяет общий размер ожидаемый в конце
            int availableSize = 0;

            // Determine the available display dimension for our panels
			// Определяет доступный размер отображения наших панелей
			if (IsVertical())
            {
                rectangle = DisplayRectangle;
                availableSize = rectangle.Width;
			}
            else
            {
                rectangle = DisplayRectangle;
                availableSize = rectangle.Height;
            }

            // Subtract the size of the splitters between panels from the dimension
			// Вычитает размер разделителей между панелями из всех остальных
			availableSize -= panelGroup.h() * (ff().Count - 1);
			
            // Determine the dimension change that we should apply to the rest of the panels
			// Определяет изменение размерности, которое мы должны применить к остальным панелям
            float ratio = (float)availableSize / ((float)totalSize);
            foreach (UIPanelBase p in ff())
            {
                p.a((int)((float)p.am() * ratio));
            }

            // Apply the rounding error to the panel that was resized manually
			// Применяет ошибку округления после перетаскивания панелей
			totalSize = 0;
            foreach (UIPanelBase p in ff())
            {
                totalSize += p.am();
            }

            // Truncation in the scaling loses a few pixels; the resized panel absorbs the
            // difference so the sizes add up to availableSize exactly.
            if (totalSize != availableSize)
            {
                panel.a((panel.am() - (totalSize - availableSize)));
            }

            // Apply the reverse change to an adjacent panel
			// Выполняет обратное изменение смежной панели
			int panelIndex = ff().IndexOf(panel);
            // First a sizable neighbour (IsSizable()) is looked for, falling
            // back to any neighbour. The neighbour takes the opposite change so only two panels
            // move.
            UIPanelBase adjacentPanel = GetAdjacentPanel(panelIndex, false);

            if (adjacentPanel == null)
            {
                adjacentPanel = GetAdjacentPanel(panelIndex, true);
            }

            if (adjacentPanel == null)
            {
                RefreshGroupLayout();
                return;
            }

            // Refresh the group layout
			// Обновляет макет групп
			int newSize = 0;

            // The panel's current on-screen width or height is taken as the size the user asked
            // for.
            if (IsVertical())
                newSize = panel.Width;
            else
                newSize = panel.Height;

			// The pair's combined size is kept. Example: panel 98 and neighbour 294 make 392; a
			// new width of 150 leaves the neighbour 242.
			totalSize = panel.am() + adjacentPanel.am();
            panel.a(newSize);
            adjacentPanel.a((totalSize - newSize));
            RefreshGroupLayout();
        }

		// Places the tiles side by side (vertical) or one above the other (horizontal), each
		// taking its stored share am() of the room left after the splitters, and records the
		// splitters between neighbours.
		internal override void RefreshGroupLayout()
		{
			System.Collections.ArrayList list = ff();
			Rectangle rect = DisplayRectangle;
			if (list.Count == 0 || rect.Width <= 0 || rect.Height <= 0)
			{
				splitters = null;
				return;
			}

			int splitterSize = panelGroup.h();
			int available = (IsVertical() ? rect.Width : rect.Height) - splitterSize * (list.Count - 1);
			if (available < 0)
				available = 0;

			int total = 0;
			foreach (UIPanelBase p in list)
			{
				if (p.am() <= 0)
					p.a(Math.Max(1, available / list.Count));
				total += p.am();
			}

			SplitterInfo[] newSplitters = new SplitterInfo[list.Count - 1];
			int position = IsVertical() ? rect.X : rect.Y;
			int end = position + available + splitterSize * (list.Count - 1);
			for (int i = 0; i < list.Count; i++)
			{
				UIPanelBase p = (UIPanelBase)list[i];
				int size;
				if (i == list.Count - 1)
					size = end - position;
				else
					size = (int)((long)p.am() * available / total);

				if (IsVertical())
					p.Bounds = new Rectangle(position, rect.Y, size, rect.Height);
				else
					p.Bounds = new Rectangle(rect.X, position, rect.Width, size);
				position += size;

				if (i < list.Count - 1)
				{
					Rectangle bounds;
					if (IsVertical())
						bounds = new Rectangle(position, rect.Y, splitterSize, rect.Height);
					else
						bounds = new Rectangle(rect.X, position, rect.Width, splitterSize);
					newSplitters[i] = new SplitterInfo(bounds, p, (UIPanelBase)list[i + 1]);
					position += splitterSize;
				}
			}
			splitters = newSplitters;
		}

		// Returns an adjacent panel in the group's panels collection
		// Возвращает смежную панель в коллекции панелей группы
        UIPanelBase GetAdjacentPanel(int index, bool anyPanel)
        {
           int found = -1;

            // Panels after index are searched first, then panels before it; the nearest match on
            // either side wins. With anyPanel false, only panels whose IsSizable() is true are counted.
            for (int i = (index + 1); i < this.ff().Count; i++)
            {
                UIPanelBase uIPanelBase = (UIPanelBase)this.ff()[i];

                if ((anyPanel || uIPanelBase.IsSizable()))
                {
                    found = i;
                    break;
                }
            }

            if (found == -1)
            {
                for (int i = (index - 1); i >= 0; i--)
                {
                    UIPanelBase uIPanelBase = (UIPanelBase)this.ff()[i];
                    
					if ((anyPanel || uIPanelBase.IsSizable()))
                    {
                        found = i;
                        break;
                    }
                }
            }

            if (found == -1)
                return null;
            else
                return (UIPanelBase)this.ff()[found];
        }

        // Returns an appropriate width or height value for a panel's size
		// Возвращает размер соответствующие ширину или высоту, размера панели
		int GetDimension(Size size)
        {
            if (IsVertical())
                return size.Width;
            else
                return size.Height;
        }

		// Calculates the minimum size for our group
		// Рассчитывает минимальные размеры для нашей группы
        internal override Size MinimumSize
        {
            get
            {
				// Determine the minimums required by our panels
				// Определяет минимальную размерность требуемую для панелей
                int width = 0;
                // The cross-axis starts at -1 so that an empty group reports -1, while any panel
                // raises it to the largest minimum. The summed axis starts at 0.
                int height = -1;

                if (IsVertical() == false)
                {
                    width = -1;
                    height = 0;
					foreach (UIPanelBase uIPanelBase in ff())
                    {
                        Size minimumSize = uIPanelBase.GetMinimumSize();
                        height += minimumSize.Height;
						if (width < minimumSize.Width)
                            width = minimumSize.Width;
                    }
                }
                else
                {
					foreach (UIPanelBase uIPanelBase in ff())
                    {
                        Size minimumSize = uIPanelBase.GetMinimumSize();
                        width += minimumSize.Width;
						if (height < minimumSize.Height)
                            height = minimumSize.Height;
                    }
                }

				// Add splitters size to the minimums
				// Добавляет размер разделителя к минимумам
				if (IsVertical())
					width += (ff().Count - 1) * panelGroup.h();
				else
					height += (ff().Count - 1) * panelGroup.h();

                // d() is added to the height, apparently for caption space, only when some height
                // minimum exists.
                if (height > 0)
                    height += panelGroup.d();

                return new Size(width, height);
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
                int width = 0;
                int height = 0;

                // A maximum of 0 means unbounded. Once any panel is unbounded in width, the summed
                // width stops growing and the group is taken as unbounded.
                bool sumWidths = ff().Count > 0;
				foreach (UIPanelBase uIPanelBase in ff())
                {
                    Size maximumSize = uIPanelBase.GetMaximumSize();
                    if (sumWidths)
                    {
                        if (maximumSize.Width == 0)
                            sumWidths = false;
                        else
						    width += maximumSize.Width;
                    }
                    // The height becomes the smallest non-zero cap, but a later panel reporting 0
                    // resets it to 0, which means unbounded.
                    if (height > maximumSize.Height || height == 0)
                        height = maximumSize.Height;
                }

                if (sumWidths)
                {
					// Add splitters size to the maximums
				// Добавляет размер разделителя к максимуму
				width += (ff().Count - 1) * panelGroup.h();

                    // When the width sum is abandoned, the splitter and caption allowances are not
                    // added, so width may be a partial sum.
                    if (height > 0)
                        height += panelGroup.d();
                }

                return new Size(width, height);
            }
        }

        // Returns the appropriate cursor for a point over our group
		// Возвращает соответствующий курсор для точки над нашей группой
        internal override Cursor GetCursor(Point pt)
        {
            if (this.splitters != null)
            {
                // Check if the point lies over a splitter
				// Проверяет если точка находится над сплиттером
				int i = GetSplitterAt(pt.X, pt.Y);
                if (i != -1)
                {
                    if (this.IsVertical() == true)
                        return Cursors.VSplit;
                    else
                        return Cursors.HSplit;
                }
            }

            // Otherwise return the original implementation
			// В другом случае, вернуть первоначальную реализацию
			return base.GetCursor(pt);
        }

		// Finds the splitter that lies under a point
		// Ищет разделитель который накладывается на точку
        protected int GetSplitterAt(int x, int y)
        {
            if (splitters != null)
            {
                for (int i = 0; i < splitters.Length; i++)
                {
                    SplitterInfo splitter = splitters[i];

                    if (!splitter.Bounds.Contains(x, y))
                        continue;

                    // A splitter is hit-tested only if both of its neighbouring panels report IsSizable()
                    // as true.
                    if (splitter.Panel1.IsSizable() == false || splitter.Panel2.IsSizable() == false)
                        continue;

                    return i;
                }
            }
            return -1;
        }

		// Called on MouseDown to start the splitter dragging operation
		// Вызванный на MouseDown(движение курсора с какого либо компонента) чтобы начать операцию сплиттера по перетаскиванию
        void BeginSplitterDrag(int x, int y)
        {
            // Determine the location of the current splitter
			// Определяет расположение текущего сплиттера
            splitterIndex = GetSplitterAt(x, y);

            if (splitterIndex == -1)
                return;

            // Get references to the current splitter and its adjacent panels
			// Получает ссылки к текущему сплиттеру и его смежным панелям
			SplitterInfo splitter = splitters[splitterIndex];

            // Calculate the rectangle bounds within which we should drag the splitter
			// Вычисляет ограничения прямоугольника в пределах которого мы должны перетащить сплиттер
			if (IsVertical() == false)
            {
                // Calculate the drag restriction rectangle for a horizontal splitter
				// Вычисляет ограничительный прямоугольник для горизонтального сплиттера
				Rectangle area = new Rectangle(DisplayRectangle.Left, splitter.Panel1.Top, DisplayRectangle.Width, splitter.Panel1.Height + splitter.Panel2.Height);

                Rectangle firstArea = area;

                Size size = splitter.Panel1.GetMaximumSize();
                int maxSize = size.Height;

                if (maxSize > 0 && maxSize < firstArea.Height)
                    firstArea.Height = maxSize;

                size = splitter.Panel1.GetMinimumSize();
                int minSize = size.Height;

                if (minSize > 0)
                {
                    firstArea.Y += minSize;
                    firstArea.Height -= minSize;
                }

                firstArea.Height += splitter.Bounds.Height;
                Rectangle secondArea = area;

                size = splitter.Panel2.GetMaximumSize();
                maxSize = size.Height;

                if (maxSize > 0 && maxSize < secondArea.Height)
                {
                    // Panel2's maximum is measured from the far (bottom) edge, since Panel2 grows
                    // as the splitter moves toward Panel1.
                    secondArea.Y = secondArea.Bottom - maxSize;
                    secondArea.Height = maxSize;
                }

                size = splitter.Panel2.GetMinimumSize();
                minSize = size.Height;

                if (minSize > 0)
                    secondArea.Height -= minSize;

                secondArea.Height += splitter.Bounds.Height;
                // Where the two limits do not overlap, the range collapses to the splitter's
                // current bounds so the splitter cannot move.
                this.dragBounds = Rectangle.Intersect(firstArea, secondArea);
                
				if (this.dragBounds.IsEmpty)
                    this.dragBounds = splitter.Bounds;
            }
            else
            {
                // Calculate the drag restriction rectangle for a vertical splitter
				// Вычисляет ограничительный прямоугольник для вертикального разделителя
				Rectangle area = new Rectangle(splitter.Panel1.Left, DisplayRectangle.Top, splitter.Panel1.Width + splitter.Panel2.Width, DisplayRectangle.Height);

                Rectangle firstArea = area;
                Size size = splitter.Panel1.GetMaximumSize();
                int maxSize = size.Width;

                if (maxSize > 0 && maxSize < firstArea.Width)
                    firstArea.Width = maxSize;

                size = splitter.Panel1.GetMinimumSize();
                int minSize = size.Width;

                if (minSize > 0)
                {
                    firstArea.X += minSize;
                    firstArea.Width -= minSize;
                }

                firstArea.Width += splitter.Bounds.Width;
                Rectangle secondArea = area;

                size = splitter.Panel2.GetMaximumSize();
                maxSize = size.Width;

                if (maxSize > 0 && maxSize < secondArea.Width)
                {
                    secondArea.X = secondArea.Right - maxSize;
                    secondArea.Width = maxSize;
                }

                size = splitter.Panel2.GetMinimumSize();
                minSize = size.Width;

                if (minSize > 0)
                    secondArea.Width -= minSize;

                secondArea.Width += splitter.Bounds.Width;
                this.dragBounds = Rectangle.Intersect(firstArea, secondArea);

                if (this.dragBounds.IsEmpty)
                    this.dragBounds = splitter.Bounds;
            }

            // Convert coordinates to screen scale
			// Конвертирует координаты в масштабе экрана
			this.dragBounds.Location = panelGroup.PointToScreen(this.dragBounds.Location);

            // Draw the initial resize outline
			// Рисует начальный наружный контур для измения размера
			outlineBounds = splitter.Bounds;
            outlineBounds.Location = panelGroup.PointToScreen(outlineBounds.Location);
			// The first inverted draw shows the outline. Drawing the same rectangle again erases
			// it, so every draw must be paired.
			SplitterOutline.a(outlineBounds, panelGroup.h());
            // dragStart is the outline's starting point. EndSplitterDrag measures the size change
            // as the distance the outline moved from here.
            dragStart = outlineBounds.Location;

            // Use this in order to be able to capture Windows messages
			// Используйте это чтобы быть способным снимать сообщения Windows
			SecurityPermission securityPermission = new SecurityPermission(SecurityPermissionFlag.UnmanagedCode);
            securityPermission.Assert();

            try
            {
                // Stick our Windows message filter on to the top of the stack
				// Клей нашего фильтра сообщения Windows на вершину стека
				Application.AddMessageFilter(this);
            }
            finally
            {
                CodeAccessPermission.RevertAssert();
            }
        }

		 Rectangle GetOutlineBounds(int x, int y)
        {
            // Convert coordinates to screen scale
			// Конвертирует координаты в масштабе экрана
            Point point = panelGroup.PointToScreen(new Point(x, y));

            // Calculate new resize outline bounds
			// Вычисляет новые внешние контур ограниченности для изменения размера
            Rectangle rectangle = Rectangle.Empty;

            if (IsVertical() == false)
            {
                // The outline is centred on the cursor along the drag axis and clamped so its full
                // h() thickness stays inside dragBounds.
                int position = point.Y - panelGroup.h() / 2;

                if (position < this.dragBounds.Y)
                    position = this.dragBounds.Y;
                else if ((position + panelGroup.h()) > this.dragBounds.Bottom)
                    position = this.dragBounds.Bottom - panelGroup.h();
                
				rectangle = new Rectangle(this.dragBounds.X, position, this.dragBounds.Width, panelGroup.h());
            }
            else
            {
                int position = point.X - panelGroup.h() / 2;

                if (position < this.dragBounds.Left)
                    position = this.dragBounds.Left;
                else if ((position + panelGroup.h()) > this.dragBounds.Right)
                    position = this.dragBounds.Right - panelGroup.h();
                
				rectangle = new Rectangle(position, this.dragBounds.Y, panelGroup.h(), this.dragBounds.Height);
            }

            // Return calculated rectangle
			// Возвращает вычисленный прямоугольник
			return rectangle;
        }
		
		// Called on MouseMove to modify the current resize outline's location
		// Вызванный на MouseMove чтобы модифицировать текущее расположение изменения размера внешнего контура
        void MoveOutline(int x, int y)
        {
            // Calculate a new resize outline rectangle
			// Вычисляет новый внешний контур для изменения размера прямоугольника
			Rectangle rectangle = GetOutlineBounds(x, y);

            // If the new location is different - adjust the outline
			// Если новое расположение отличается -  корректирует контур
			if (rectangle != this.outlineBounds)
            {
                // The old outline is erased by drawing it again, unless a WM_PAINT already hid it,
                // where a second draw would bring it back.
                if (this.outlineHidden == false)
                    SplitterOutline.a(this.outlineBounds, panelGroup.h());
              
                this.outlineBounds = rectangle;
                SplitterOutline.a(this.outlineBounds, panelGroup.h());
                this.outlineHidden = false;
            }
            else if (this.outlineHidden == true)
            {
                // Draw the resize outline the if only the IsDrawn flag has changed
				// Рисует внешний контур для изменения размера если только флаг Drawn изменился
				SplitterOutline.a(this.outlineBounds, panelGroup.h());
                this.outlineHidden = false;
            }
        }

  
		internal void HideOutline()
        {
            // Redraw the resize outline when it is creased by a window-related operation
			// Перерисовывает контур для изменения размера, когда это сморщено оперированием связанным с окном
			if (this.outlineHidden == false)
            {
                // Notice that, internally, our drawing is inverted
				// Обратите внимание что, во внутренней части, наше рисование перевернуто
				SplitterOutline.a(this.outlineBounds, panelGroup.h());
                this.outlineHidden = true;
            }
        }

		// Called on MouseUp to finish a resize operation
		// Вызванный на MouseUp чтобы закончить операцию изменения размера
        internal void EndSplitterDrag(int x, int y, bool cancel)
        {
            // Erase the resize outline in anticipation of properly redrawing it before we exit
			// Очищать внешний контур для изменения размера в ожидании осмотрительно перерисовывающий это прежде чем мы выйдем
			HideOutline();

            if (cancel == false)
            {
                // Get references to the current splitter and its adjacent panels
				// Получает ссылки к текущему сплиттеру и его смежным панелям
				SplitterInfo splitter = splitters[splitterIndex];              

                // Clear the operation
				// Очищения операции
				if (panelGroup.PanelManager != null)
                    panelGroup.PanelManager.R();

				c();

                // Save the changes and update the layout accordingly
				// Сохраняет изменения и обновляет макет в соответствии с
				if (IsVertical() == false)
                {
                    // Resize the two panels that share the dragged border
					// Изменяет размер двух панелей которые используют перетаскиваемую границу
					int stackIndex = splitter.Panel1.Height;
                    // Panel1 grows by the distance the outline moved and Panel2 shrinks by the
                    // same amount. Example: a move from y=200 to y=230 makes 120/180 become
                    // 150/150.
                    stackIndex += outlineBounds.Y - dragStart.Y;
                    splitter.Panel1.Height = stackIndex;

                    stackIndex = splitter.Panel2.Height;
                    stackIndex += dragStart.Y - outlineBounds.Y;
                    splitter.Panel2.Height = stackIndex;

                    // Resize the panels to reflect our internal changes
						// Изменяет размер панелей чтобы отразить наши внутренние изменения
					foreach (UIPanelBase uIPanelBase in ff())
                    {
                        // Every panel's stored size am() is synced from its actual size, so later
                        // proportional resizing starts from the dragged layout.
                        uIPanelBase.a(uIPanelBase.Height);
                    }
                }
                else
                {
                    // Resize the two panels that share the dragged border
					// Изменяет размер двух панелей которые используют перетаскиваемую границу
					int	stackIndex = splitter.Panel1.Width;
                    stackIndex += outlineBounds.X - dragStart.X;
                    splitter.Panel1.Width = stackIndex;

                    stackIndex = splitter.Panel2.Width;
                    stackIndex += dragStart.X - outlineBounds.X;
                    splitter.Panel2.Width = stackIndex;

                    // Resize the panels to reflect our internal changes
						// Изменяет размер панелей чтобы отразить наши внутренние изменения
					foreach (UIPanelBase uIPanelBase in ff())
                    {
                        uIPanelBase.a(uIPanelBase.Width);
                    }
                }

                b();
          

                RefreshGroupLayout();

                if (panelGroup.PanelManager != null)
                    panelGroup.PanelManager.S();
            }
            else
            {
                // Restore the drag operation cursor
				// Восстанавливает курсор операции перетаскивания
                UIHelper.a(panelGroup, false);
            }

            // Clear state
			// Очищает состояние
			this.dragBounds = Rectangle.Empty;
            this.splitterIndex = -1;

            // Removing the filter needs the same permission as adding it. Errors from the removal
            // are ignored so that the drag state is always reset.
            SecurityPermission securityPermission =
                new SecurityPermission(SecurityPermissionFlag.UnmanagedCode);

            securityPermission.Assert();

            try
            {
                try
                {
                    // Remove our filter from the message queue
					// Удаляет наш фильтр из очереди сообщений
                    Application.RemoveMessageFilter(this);
                }
                catch { }
            }
            finally
            {
                CodeAccessPermission.RevertAssert();
            }

			this.outlineBounds = Rectangle.Empty;
            this.outlineHidden = false;
        }
	}
}
