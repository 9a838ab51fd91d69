using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Janus.Windows.GridEX;

namespace Janus.Windows.GridEX.Internal
{
	/// <summary>
	/// Field/Property custom sort
	/// </summary>
	internal class SortedItemCollection : CollectionBase
	{
		internal SortedItemCollection()
		{
		}

		#region Sort

		// a comparer object to help in the sort
		private IComparer comparer;
		
		internal IComparer Comparer
		{
			get { return comparer; }
			set { comparer = value; }
		}
		
		// Places the input object in the sorted position
		internal void InsertSorted(object value)
		{
			if (GridUtilities.IsNullOrDBNull(value))
				return;
			
			// -1 means an equal item is already present, so duplicates under the current comparer
			// are never added and fail without an error.
			int position = GetInsertPosition(value);
			if (position > - 1)
			{
				// insert the object
				if (position == Count)
					InnerList.Add(value);
				else
					InnerList.Insert(position, value);
			}
		}

		/// <summary>
		/// Returns the item equal to value, or null. The binary search depends on the list being
		/// sorted by the current comparer and direction.
		/// </summary>
		internal object Find(object value)
		{
			if (Count == 0)
				return null;

			int position = IndexOfEqual(value);
			if (position != - 1 && position < Count)
				return this[position];
			return null;
		}

		private int IndexOfEqual(object value)
		{
			int low = 0;
			int high = Count - 1;
			while (low <= high)
			{
				int middle = low + (high - low) / 2;
				int result = CompareItems(value, this[middle]);
				if (result == 0)
					return middle;
				if (result > 0)
					low = middle + 1;
				else
					high = middle - 1;
			}
			return - 1;
		}
		
		private int GetInsertPosition(object value)
		{
			if (Count == 0)
				return 0;
			else
				return SearchPosition(value, 0, Count - 1);
		}

		/// <summary>
		/// Binary search over the inclusive range [low, high], returning the index where value
		/// belongs or -1 on an exact match. The list must already be in the order produced by
		/// CompareItems; a change to Comparer or Descending after items are added leaves the list
		/// out of order.
		/// </summary>
		private int SearchPosition(object value, int low, int high)
		{
			// the comparers return -1 if input1 < input2
			// return 1 if input1 > input2
			// return 0 if input1 == input2
			int result;
			if (high <= low)
			{
				result = CompareItems(value, this[low]);

				// greater than the object at the position
				if (result > 0)
					return low + 1;
				// less than the object at the position
				else if (result < 0)
					return low;
				// equal objects are not inserted
				else
					return - 1;
			}
			else if (high == low + 1)
			{
				result = CompareItems(value, this[low]);

				if (result > 0)
					return SearchPosition(value, high, high);
				else if (result < 0)
					return low;
				else
					return - 1;
			}
			else
			{
				// Written this way rather than (low + high) / 2 so that the sum cannot overflow.
				// For low 4 and high 9, middle is 6.
				int middle = low + (high - low) / 2;
				result = CompareItems(value, this[middle]);

				// Both halves keep middle, because middle is already known not to equal value but
				// may still be the boundary of the insert position.
				if (result > 0)
					return SearchPosition(value, middle, high);
				else if (result < 0)
					return SearchPosition(value, low, middle);
				else
					return - 1;
			}
		}
		
		internal int CompareItems(object x, object y)
		{
			// The descending flag is applied inside the shared comparison, so the search and
			// insert logic never reverses anything itself.
			return GridUtilities.CompareValues(x, y, comparer, descending);
		}
		
		///////////// Reverse Sort ////////////

		// boolean indicates if the collection should be sorted in reverse
		// default is false
		private bool descending = false;

		internal bool Descending
		{
			get { return descending; }
			set { descending = value; }
		}
		
		/// <summary>
		/// The binary search algorithm needs to access any arbitrary member. Since it is 
		/// not possible via the foreach loop, we need access via a list as below
		/// </summary>
		public object this[int index]
		{
			get { return InnerList[index]; }
		}

		#endregion
	}

	/// <summary>
	/// An Outlook comparer to sort dates range wise
	/// </summary>
	internal class OutlookDateComparer : IComparer
	{
		// Typical length of this is the distinct ranges of dates (23 in this case).
		DateRangeInfo[] ranges;
		GridEX grid;
		DateTime baseDate;

		internal OutlookDateComparer(GridEX grid)
		{
			this.grid = grid;
			baseDate = DateTime.Today;
			BuildRanges(null);
		}
		
		/// <summary>
		/// Changing the base date rebuilds every range, because all boundaries are derived from it.
		/// </summary>
		internal DateTime BaseDate
		{
			get { return baseDate; }
			set
			{
				baseDate = value;
				BuildRanges(null);
			}
		}
		
		#region DateRangeData

		/// <summary>
		/// currently the specific ranges are defined below.
		/// </summary>
		private string GetRangeText(int index)
		{
			int rangeIndex = index;
			GridEXBuiltInText text;

			switch (rangeIndex)
			{
				case 1:
					text = GridEXBuiltInText.OutlookDateOlder;
					break;
				case 2:
					text = GridEXBuiltInText.OutlookDateLastMonth;
					break;
				case 3:
					text = GridEXBuiltInText.OutlookDateEarlierThisMonth;
					break;
				case 4:
					text = GridEXBuiltInText.OutlookDateThreeWeeksAgo;
					break;
				case 5:
					text = GridEXBuiltInText.OutlookDateTwoWeeksAgo;
					break;
				case 6:
					text = GridEXBuiltInText.OutlookDateLastWeek;
					break;
				case 17:
					text = GridEXBuiltInText.OutlookDateNextWeek;
					break;
				case 18:
					text = GridEXBuiltInText.OutlookDateTwoWeeksAway;
					break;
				case 19:
					text = GridEXBuiltInText.OutlookDateThreeWeeksAway;
					break;
				case 20:
					text = GridEXBuiltInText.OutlookDateLaterThisMonth;
					break;
				case 21:
					text = GridEXBuiltInText.OutlookDateNextMonth;
					break;
				case 22:
					text = GridEXBuiltInText.OutlookDateBeyondNextMonth;
					break;
				case 8:
					text = GridEXBuiltInText.OutlookDateToday;
					break;
				case 7:
					text = GridEXBuiltInText.OutlookDateYesterday;
					break;
				case 16:
					text = GridEXBuiltInText.OutlookDateTomorrow;
					break;
				default:
					text = GridEXBuiltInText.OutlookDateEmpty;
					break;
			}
			
			return grid.builtInTexts[text];
		}

		#endregion

		/// <summary>
		/// Some slots are set to Empty instead of being removed, so the index of every group stays
		/// fixed. Empty ranges never match, because Contains returns false for that type.
		/// </summary>
		private void BuildRanges(object nullValue)
		{
			ranges = new DateRangeInfo[23];
			
			Calendar calendar = CultureInfo.CurrentCulture.Calendar;
			DateTimeFormatInfo format = CultureInfo.CurrentCulture.DateTimeFormat;
			
			DateTime today = BaseDate;
			DateTime weekStart = GetWeekStart(calendar, format, today);
			DateTime weekEnd = GetWeekEnd(calendar, format, today);
			
			ranges[0] = new DateRangeInfo(nullValue, DateRangeType.NullDate, GetRangeText(0));
			
			DateTime start = GetMonthStart(today.AddMonths(- 1));
			ranges[1] = new DateRangeInfo(start, start, DateRangeType.LessThanMinimum, GetRangeText(1));
			
			DateTime end = GetMonthEnd(calendar, start);
			ranges[2] = new DateRangeInfo(start, end, DateRangeType.DateRange, GetRangeText(2));
			
			start = calendar.AddWeeks(weekStart, - 3);
			
			// If the week three weeks back starts after the first of this month, the days between
			// them form "earlier this month". Otherwise last month is cut to end the day before
			// that week, so the two groups do not overlap.
			if (start > GetMonthStart(today))
				ranges[3] = new DateRangeInfo(GetMonthStart(today), start.AddDays(- 1), DateRangeType.DateRange, GetRangeText(3));
			else
			{
				ranges[2].end = start.AddDays(- 1);
				// add an empty item
				ranges[3] = new DateRangeInfo(null, DateRangeType.Empty, bk.a(""));
			}
			
			end = GetWeekEnd(calendar, format, start);
			ranges[4] = new DateRangeInfo(start, end, DateRangeType.DateRange, GetRangeText(4));

			start = end.AddDays(1);
			end = GetWeekEnd(calendar, format, start);
			ranges[5] = new DateRangeInfo(start, end, DateRangeType.DateRange, GetRangeText(5));
			
			start = end.AddDays(1);
			end = GetWeekEnd(calendar, format, start);
			ranges[6] = new DateRangeInfo(start, end, DateRangeType.DateRange, GetRangeText(6));
			
			// Yesterday and tomorrow first get their own slots (7 and 16). If either falls inside
			// the current week, the loop below marks that slot Empty and moves the label into the
			// week's day slot.
			start = today.AddDays(- 1);
			ranges[7] = new DateRangeInfo(start, start, DateRangeType.DateRange, GetRangeText(7));
			
			// add an empty item for appropriate sorting order in the collection
			ranges[8] = new DateRangeInfo(null, DateRangeType.Empty, bk.a(""));
			
			start = today.AddDays(1);
			ranges[16] = new DateRangeInfo(start, start, DateRangeType.DateRange, GetRangeText(16));
			
			start = weekStart;
			// Slots 9 to 15 hold the seven days of the current week, from weekStart to weekEnd
			// inclusive. Each is named after its weekday unless it is yesterday, today or
			// tomorrow.
			int index = 9;
			for (; start <= weekEnd; start = start.AddDays(1))
			{
				if (start == ranges[7].start)
				{
					ranges[7].rangeType = DateRangeType.Empty;
					ranges[index] = new DateRangeInfo(start, start, DateRangeType.DateRange, GetRangeText(7));
				}
				else if (start == today)
					ranges[index] = new DateRangeInfo(start, start, DateRangeType.DateRange, GetRangeText(8));
				else if (start == ranges[16].start)
				{
					ranges[16].rangeType = DateRangeType.Empty;
					ranges[index] = new DateRangeInfo(start, start, DateRangeType.DateRange, GetRangeText(16));
				}
				else
				{
					string dayName = format.GetDayName(calendar.GetDayOfWeek(start));
					ranges[index] = new DateRangeInfo(start, start, DateRangeType.DateRange, dayName);
				}
				index++;
			}
			
			start = weekEnd.AddDays(1);
			end = GetWeekEnd(calendar, format, start);
			ranges[17] = new DateRangeInfo(start, end, DateRangeType.DateRange, GetRangeText(17));
			
			start = end.AddDays(1);
			end = GetWeekEnd(calendar, format, start);
			ranges[18] = new DateRangeInfo(start, end, DateRangeType.DateRange, GetRangeText(18));
			
			start = end.AddDays(1);
			end = GetWeekEnd(calendar, format, start);
			ranges[19] = new DateRangeInfo(start, end, DateRangeType.DateRange, GetRangeText(19));
			
			// If the third week ahead already reaches past the end of this month, "later this
			// month" is left empty and "next month" begins the day after that week. It can then
			// run into the following calendar month.
			if (end < GetMonthEnd(calendar, today))
			{
				ranges[20] = new DateRangeInfo(end.AddDays(1), GetMonthEnd(calendar, today), DateRangeType.DateRange, GetRangeText(20));
				start = GetMonthStart(today.AddMonths(1));
			}
			else
			{
				ranges[20] = new DateRangeInfo(null, DateRangeType.Empty, bk.a(""));
				start = end.AddDays(1);
			}
			
			end = GetMonthEnd(calendar, start);
			// next month
			ranges[21] = new DateRangeInfo(start, end, DateRangeType.DateRange, GetRangeText(21));
			
			// Beyond next month
			ranges[22] = new DateRangeInfo(end, end, DateRangeType.GreaterThanMaximum, GetRangeText(22));
		}
		
		/// <summary>
		/// The first range that matches wins, so overlapping boundaries resolve to the lower index.
		/// A value that matches nothing falls back to 0, the null group.
		/// </summary>
		private int GetRangeIndex(object value)
		{
			for (int index = 0; index < ranges.Length; index++)
			{
				DateRangeInfo range = ranges[index];
				if (range.Contains(value))
					return index;
			}
			
			return 0;
		}
		
		int IComparer.Compare(object x, object y)
		{
			return GetRangeIndex(x).CompareTo(GetRangeIndex(y));
		}
		
		// finds the start date of the week in which 'date' passed lives in
		// according to specified culture
		private DateTime GetWeekStart(Calendar calendar, DateTimeFormatInfo format, DateTime date)
		{
			int dayOfWeek = (int)calendar.GetDayOfWeek(date);
			int offset;
			
			offset = (int) format.FirstDayOfWeek - dayOfWeek;
			
			if (offset > 0)
				offset -= 7;
			
			return date.AddDays(offset);
		}

		// finds the end date of the week in which 'date' passed lives in
		// according to specified culture
		private DateTime GetWeekEnd(Calendar calendar, DateTimeFormatInfo format, DateTime date)
		{
			return GetWeekStart(calendar, format, date).AddDays(6);
		}
		
		// finds the start date of the month in which 'date' passed lives in
		private DateTime GetMonthStart(DateTime date)
		{
			return new DateTime(date.Year, date.Month, 1);
		}
		
		// finds the end date of the month in which 'date' passed lives in
		// according to specified calendar
		private DateTime GetMonthEnd(Calendar calendar, DateTime date)
		{
			// Keeps the time of day at midnight. Range checks add a day to the end value so that
			// any time on that last day still counts.
			return new DateTime(date.Year, date.Month, calendar.GetDaysInMonth(date.Year, date.Month));
		}

		internal string GetRangeName(object value)
		{
			int index = GetRangeIndex(value);
			return ranges[index].name;
		}

		#region des
		
		// the data structure
		internal class DateRangeInfo
		{
			internal object nullValue;
			internal DateTime start;
			internal DateTime end;

			// name of the object to be displayed
			internal string name;
			
			// state object
			internal DateRangeType rangeType;
			
			internal DateRangeInfo(DateTime min, DateTime max, DateRangeType rangeType, string name)
			{
				start = min;
				end = max;
				this.name = name;
				this.rangeType = rangeType;
			}
			
			internal DateRangeInfo(object nullValue, DateRangeType rangeType, string name)
			{
				this.nullValue = nullValue;
				this.name = name;
				this.rangeType = rangeType;
			}

			internal bool Contains(object value)
			{
				if (rangeType == DateRangeType.NullDate)
				{
					// Reference equality against nullValue, so only that same object, null or
					// DBNull counts as the null group.
					if (value == null || value == DBNull.Value || value == nullValue)
						return true;
					else
						return false;
				}

				DateTime date;

				if ((value is DateTime))
				{
					date = (DateTime)value;
				}
				else
					return false;

				switch (rangeType)
				{
					case DateRangeType.LessThanMinimum:
						// Only dates before the first day of last month count as "older".
						return date < start;
					case DateRangeType.GreaterThanMaximum:
						return date >= end;
					case DateRangeType.DateRange:
						// The end date is inclusive by day: a value at 23:59 on end matches,
						// because the test is against midnight of the next day.
						DateTime next = end.AddDays(1);
						return date >= start && date < next;
					default:
						return false;
				}
			}
		}
		
		internal enum DateRangeType : int
		{
			NullDate, DateRange, LessThanMinimum, GreaterThanMaximum, Empty
		}

		#endregion
	}

	// this is the class which keeps the cell information of a table
	// it has information on column, row, colspan and rowspan
	// This is a reference type
	internal class TableCell
	{
		// col position
		internal int col;
		// row position
		internal int row;
		// colspan
		internal int colSpan;
		// rowspan
		internal int rowSpan;

		// the column of the cell
		internal GridEXColumn column;
		
		internal TableCell(GridEXColumn column, int row, int col)
			: this(column, row, col, 1, 1)
		{
		}
		
		internal TableCell(GridEXColumn column, int row, int col, int rowSpan, int colSpan)
		{
			this.column = column;
			this.col = col;
			this.row = row;
			this.rowSpan = rowSpan;
			this.colSpan = colSpan;
		}
	}

	// this class stores an two dim array of type TableCell
	internal partial class TableLayout
	{
		private int widthOffset;
		private int cellCount;
		
		private GridEXColumnSet[] columnSets;
		private TableCell[,] cells;
		
		// column sets make no sense for child tables
		internal TableLayout[] childLayouts;

		///<summary>
		/// each columns size
		///</summary>
		private int[] columnWidths = new int[]{100};
		
		// Row position of the header to be printed
		internal int headerRow = 1;
		
		internal TableLayout()
		{
		}
		
		internal TableLayout(GridEXTable table)
		{
			if (table.CellLayoutMode == CellLayoutMode.UseColumns)
				BuildColumnLayout(table);
			else
				BuildColumnSetLayout(table);
		}
		
		#region ColumnSetLayout
		
		// when the mode of the layout is CellLayoutMode.UseColumnSets
		private void BuildColumnSetLayout(GridEXTable table)
		{
			GridEXColumnSet[] sets = new GridEXColumnSet[table.ColumnSets.Count];
			int columnCount = 0;
			
			foreach (GridEXColumnSet set in table.ColumnSets)
			{
				// Each set is placed by its own cut value rather than in enumeration order, so
				// these values must be distinct and within 0 to Count-1.
				sets[set.cut] = set;
				
				if (set.Visible)
				{
					columnCount = columnCount + set.ColumnCount;
				}
			}
			
			Allocate(table.ColumnSetRowCount, columnCount);
			
			int position = 0;
			
			for (int setIndex = 0; setIndex < sets.Length; setIndex++)
			{
				GridEXColumnSet columnSet = sets[setIndex];
				
				if (columnSet.Visible)
				{
					// include the column set only if it is visible
					// for each column in the columnset
					for (int columnIndex = 0; columnIndex < columnSet.ColumnCount; columnIndex++)
					{
						columnSets[position + columnIndex] = columnSet;
						columnWidths[position + columnIndex] = columnSet.GetColumnWidth(columnIndex);
						for (int rowIndex = 0; rowIndex < table.ColumnSetRowCount; rowIndex++)
						{
							GridEXColumn column = columnSet[rowIndex, columnIndex];
							
							if (column != null)
							{
								if (column.PrintMode == ColumnPrintMode.ColumnVisibility && column.Visible || column.PrintMode == ColumnPrintMode.PrintAlways)
								{
									// A slot is already filled when a span from an earlier column
									// or row covers it, so that column is not added a second time.
									if (this[rowIndex, position + columnIndex] == null)
									{
										TableCell cell = new TableCell(column, rowIndex, position + columnIndex, column.m, column.l);
										AddCell(cell);
									}
								}
							}
						}
					}
					position = position + columnSet.ColumnCount;
				}
			}
		}
		#endregion
		
		#region GridLayout
		
		private void BuildColumnLayout(GridEXTable table)
		{
			GridEXColumn[] columns = new GridEXColumn[table.Columns.Count];
			int columnCount = 0;
			
			// find out if the user wants to hide a column in print
			foreach (GridEXColumn column in table.Columns)
			{
				// Columns are placed by crh rather than in enumeration order. Only columns that
				// print count toward the allocated width.
				columns[column.Position] = column;
				if ((column.PrintMode == ColumnPrintMode.ColumnVisibility && column.Visible) || column.PrintMode == ColumnPrintMode.PrintAlways)
					columnCount++;
			}
			
			Allocate(1, columnCount);
			
			int position = 0;
			for (int index = 0; index < columns.Length; index++)
			{
				GridEXColumn column = columns[index];
				
				if ((column.PrintMode == ColumnPrintMode.ColumnVisibility && column.Visible) || column.PrintMode == ColumnPrintMode.PrintAlways)
				{
				
					TableCell cell = new TableCell(column, 0, position);
					columnWidths[position] = column.Width;
					AddCell(cell);
					position++;
				}
			}
		}

		#endregion
		
		#region Member func
		
		// returns the number of columns of the table scanned in the class
		internal int ColumnCount
		{
			get
			{
				if (cells != null)
					return cells.GetLength(1);
				else
					return 0;
			}
		}
		
		// access the element in the array
		internal TableCell this[int row, int column]
		{
			get { return cells[row, column]; }
		}
		
		// return the columnset
		internal GridEXColumnSet GetColumnSet(int column)
		{
			return columnSets[column];
		}
		
		private void Allocate(int rows, int columns)
		{
			cells = new TableCell[rows, columns];
			columnWidths = new int[columns];
			columnSets = new GridEXColumnSet[columns];
		}
		
		/// <summary>
		/// Every slot the cell spans holds the same reference. Other methods use reference equality
		/// between neighbouring slots to detect spans. A span that runs past the allocated rows or
		/// columns throws.
		/// </summary>
		private void AddCell(TableCell cell)
		{
			for (int row = cell.row; row < cell.row + cell.rowSpan; row++)
			{
				for (int col = cell.col; col < cell.col + cell.colSpan; col++)
				{
					cells[row, col] = cell;
				}
			}
			cellCount++;
		}
		
		// returns the total width of the table combining all the columns
		// in the table array
		internal int TotalWidth
		{
			get { return widthOffset + GetColumnsWidth(0, cells.GetLength(1) - 1); }
		}
		
		internal int GetColumnsWidth(int first, int last)
		{
			int width = 0;
			for (int index = first; index <= last; index++)
			{
				width += columnWidths[index];
			}
			return width;
		}

		internal void AdjustColumnWidths(int cellSpacing, bool adjust)
		{
			FitColumns(cellSpacing, GetColumnsWidth(0, ColumnCount - 1) + cellSpacing, adjust);
		}
		
		/// <summary>
		/// A column is a boundary when no row has one cell continuing into the next column. The
		/// last column always qualifies.
		/// </summary>
		private bool IsColumnBoundary(int column)
		{
			// When column span is present and exists 
			// there must be one which does not have span leading into the next col
			if (column == cells.GetLength(1) - 1)
				return true;
			
			int row = 0;
			
			for (row = 0; row < cells.GetLength(0); row++)
			{
				if (cells[row, column] == cells[row, column + 1])
					return false;
			}
			
			return true;
		}

		// the function returns the sum of all the columns that span a certain column set
		internal int GetColumnSetWidth(GridEXColumnSet columnSet)
		{
			int width = 0;
			
			for (int index = 0; index < cells.GetLength(1); index++)
			{
				// add only in case they are of same type
				if (columnSets[index] == columnSet)
					width = width + columnWidths[index];
			}
			
			return width;
		}
		#endregion
	}

	/// <summary>
	///  this class pages the data in the table according to the current table layout.
	/// </summary>
	internal class TablePager
	{
		internal LayoutRowList pages;

		private int left;
		
		/// <summary>
		/// The height of the print area
		/// </summary>
		private int pageHeight;
		
		private int top;
		
		private int usedHeight = 0;
		
		/// <summary>
		/// number of rows in the table
		/// </summary>
		private int rowCount = 1;

		internal TablePager(Rectangle marginBounds, float scale)
		{
			// Print margins are divided by scale to get layout units. For example, a height of
			// 1000 at scale 1.25 gives a page height of 800.
			pageHeight = (int) (marginBounds.Height / scale);
			
			left = (int) (marginBounds.Left / scale);
			top = (int) (marginBounds.Top / scale);
			
			pages = new LayoutRowList();
		}
		
		#region Getter/Setter Members

		// returns the no of rows of the table in the page
		public int RowCount
		{
			get { return rowCount; }
		}
		
		internal int AvailableHeight
		{
			get { return pageHeight - usedHeight; }
		}

		/// <summary>
		/// The y the next line prints at.
		/// </summary>
		internal int Top
		{
			get { return top + usedHeight; }
		}

		#endregion

		/// <summary>
		/// Takes a printed line of the given height onto the page.
		/// </summary>
		internal void AddLine(int height)
		{
			usedHeight += height;
			rowCount++;
		}
	}

	/// <summary>
	///  this class pages the cards according to the current table layout.
	/// </summary>
	internal class CardPager
	{
		internal CardList pages;

		// the height of the print area
		private int pageHeight;
		
		// the space between the two cards in the container
		private int cardSpacing;
		
		// the number of the columns to be printed
		private int cardColumns;
		
		// current X position
		private int currentX;
		
		// the y position of the column header
		private int headerTop;
		
		// current Y position
		private int currentY;
		
		private int cardIndex = 0;

		internal CardPager(int cardColumns, int cardSpacing, Rectangle marginBounds, float scale)
		{
			pageHeight = (int) (marginBounds.Height / scale);
			
			currentX = marginBounds.Left;
			headerTop = marginBounds.Top;
			
			currentY = marginBounds.Top;
			pages = new CardList();

			this.cardColumns = cardColumns;
			this.cardSpacing = cardSpacing;
		}

		/// <summary>
		/// Places the card under the last one, or at the top of the next card column when it does not fit there;
		/// false when the page's card columns are full.
		/// </summary>
		internal bool AddCard(LayoutCard card)
		{
			int column = cardIndex == 0 ? 0 : pages.GetItem(cardIndex - 1).CardColumn;
			if (currentY > headerTop && currentY + card.GetHeight() > headerTop + pageHeight)
			{
				column++;
				currentX += card.GetWidth() + cardSpacing;
				currentY = headerTop;
			}
			if (column == cardColumns)
				return false;
			card.CardColumn = column;
			card.Location = new Point(currentX, currentY);
			pages.Add(card);
			cardIndex++;
			currentY += card.GetHeight() + cardSpacing;
			return true;
		}
	}

	/// <summary>
	/// Comparer class which uses the hierarchy levels to compare
	/// </summary>
	internal class HierarchyLevelComparer : IComparer
	{
		internal HierarchyLevelComparer()
		{
		}
		
		/// <summary>
		/// Deeper hierarchy levels sort first, because the level comparison is negated. For levels
		/// 2 and 1, the result is -1, so level 2 comes first. Records on the same level are ordered
		/// by ascending bwe.
		/// </summary>
		int IComparer.Compare(object x, object y)
		{
			int first = ((InternalRow)x).TreeLevel;
			int second = ((InternalRow)y).TreeLevel;
			int result = - first.CompareTo(second);
			
			if (result == 0)
			{
				first = ((InternalRow)x).Position;
				second = ((InternalRow)y).Position;
				return first.CompareTo(second);
			}
			else
				return result;
		}
	}
}
