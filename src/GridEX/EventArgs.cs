using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.GridEX.Internal;

namespace Janus.Windows.GridEX
{
	public delegate void ColumnActionEventHandler(object sender, ColumnActionEventArgs e);

	/// <summary>
	/// Carries the column an action applies to.
	/// </summary>
	public class ColumnActionEventArgs : EventArgs
	{
		private GridEXColumn column;

		public ColumnActionEventArgs(GridEXColumn column)
		{
			this.column = column;
		}

		public GridEXColumn Column
		{
			get { return this.column; }
		}
	}

	public delegate void ColumnActionCancelEventHandler(object sender, ColumnActionCancelEventArgs e);

	/// <summary>
	/// A column action that a handler can cancel. Cancel starts at the value passed in.
	/// </summary>
	public class ColumnActionCancelEventArgs : CancelEventArgs
	{
		private GridEXColumn column;

		public ColumnActionCancelEventArgs(GridEXColumn column, bool cancel) : base(cancel)
		{
			this.column = column;
		}

		public GridEXColumn Column
		{
			get { return this.column; }
		}
	}

	public delegate void ColumnSetActionCancelEventHandler(object sender, ColumnSetActionCancelEventArgs e);

	/// <summary>
	/// A column set action that a handler can cancel. Cancel starts at the value passed in.
	/// </summary>
	public class ColumnSetActionCancelEventArgs : CancelEventArgs
	{
		private GridEXColumnSet columnSet;

		public ColumnSetActionCancelEventArgs(GridEXColumnSet columnSet, bool cancel) : base(cancel)
		{
			this.columnSet = columnSet;
		}

		public GridEXColumnSet ColumnSet
		{
			get { return this.columnSet; }
		}
	}

	public delegate void CurrentCellChangingEventHandler(object sender, CurrentCellChangingEventArgs e);

	/// <summary>
	/// Carries the cell about to become current. Setting Cancel is the handler's only way to
	/// answer, since Row and Column are read-only.
	/// </summary>
	public class CurrentCellChangingEventArgs : CancelEventArgs
	{
		private GridEXRow row;
		private GridEXColumn column;

		public CurrentCellChangingEventArgs(GridEXRow row, GridEXColumn column, bool cancel) : base(cancel)
		{
			this.row = row;
			this.column = column;
		}

		public GridEXRow Row
		{
			get { return this.row; }
		}

		public GridEXColumn Column
		{
			get { return this.column; }
		}
	}

	public delegate void DropDownHideEventHandler(object sender, DropDownHideEventArgs e);

	/// <summary>
	/// Cancelled is read-only: it reports how the list was closed and cannot change it.
	/// </summary>
	public class DropDownHideEventArgs : EventArgs
	{
		private GridEXColumn column;
		private bool cancelled;

		public DropDownHideEventArgs(GridEXColumn column, bool cancelled)
		{
			this.column = column;
			this.cancelled = cancelled;
		}

		public GridEXColumn Column
		{
			get { return this.column; }
		}

		public bool Cancelled
		{
			get { return this.cancelled; }
		}
	}

	public delegate void EditingCellEventHandler(object sender, EditingCellEventArgs e);

	/// <summary>
	/// Cancel starts false. A handler may replace Value and supply EditControl, which stays null
	/// until set.
	/// </summary>
	public class EditingCellEventArgs : CancelEventArgs
	{
		private GridEXColumn column;
		private object value;
		private Control editControl;

		public EditingCellEventArgs(GridEXColumn column, object value)
		{
			this.column = column;
			this.value = value;
		}

		public GridEXColumn Column
		{
			get { return this.column; }
		}

		public object Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		public Control EditControl
		{
			get { return this.editControl; }
			set { this.editControl = value; }
		}
	}

	public delegate void EndCustomEditEventHandler(object sender, EndCustomEditEventArgs e);

	/// <summary>
	/// CancelUpdate and DataChanged start false and Value starts null. Only the handler sets them.
	/// </summary>
	public class EndCustomEditEventArgs : EventArgs
	{
		private GridEXRow row;
		private GridEXColumn column;
		private Control editControl;
		private Control embeddedControl;
		private bool cancelUpdate;
		private bool dataChanged;
		private object value;

		public EndCustomEditEventArgs(GridEXRow row, GridEXColumn column, Control editControl, Control embeddedControl)
		{
			this.row = row;
			this.column = column;
			this.editControl = editControl;
			this.embeddedControl = embeddedControl;
		}

		public GridEXRow Row
		{
			get { return this.row; }
		}

		public GridEXColumn Column
		{
			get { return this.column; }
		}

		public Control EditControl
		{
			get { return this.editControl; }
		}

		public Control EmbeddedControl
		{
			get { return this.embeddedControl; }
		}

		public bool CancelUpdate
		{
			get { return this.cancelUpdate; }
			set { this.cancelUpdate = value; }
		}

		public bool DataChanged
		{
			get { return this.dataChanged; }
			set { this.dataChanged = value; }
		}

		public object Value
		{
			get { return this.value; }
			set { this.value = value; }
		}
	}

	public delegate void GetChildListEventHandler(object sender, GetChildListEventArgs e);

	/// <summary>
	/// ChildList stays null unless a handler supplies it.
	/// </summary>
	public class GetChildListEventArgs : EventArgs
	{
		private GridEXRow parentRow;
		private GridEXTable table;
		private IList childList;

		public GetChildListEventArgs(GridEXRow parentRow, GridEXTable table)
		{
			this.parentRow = parentRow;
			this.table = table;
		}

		public GridEXRow ParentRow
		{
			get { return this.parentRow; }
		}

		public GridEXTable Table
		{
			get { return this.table; }
		}

		public IList ChildList
		{
			get { return this.childList; }
			set { this.childList = value; }
		}
	}

	public delegate void GetNewRowEventHandler(object sender, GetNewRowEventArgs e);

	/// <summary>
	/// NewRow stays null unless a handler supplies it.
	/// </summary>
	public class GetNewRowEventArgs : EventArgs
	{
		private object newRow;

		public GetNewRowEventArgs()
		{
		}

		public object NewRow
		{
			get { return this.newRow; }
			set { this.newRow = value; }
		}
	}

	public delegate void GroupActionEventHandler(object sender, GroupActionEventArgs e);

	public class GroupActionEventArgs : EventArgs
	{
		private GridEXGroup group;

		public GroupActionEventArgs(GridEXGroup group)
		{
			this.group = group;
		}

		public GridEXGroup Group
		{
			get { return this.group; }
		}
	}

	public delegate void GroupActionCancelEventHandler(object sender, GroupActionCancelEventArgs e);

	public class GroupActionCancelEventArgs : CancelEventArgs
	{
		private GridEXGroup group;

		public GroupActionCancelEventArgs(GridEXGroup group, bool cancel) : base(cancel)
		{
			this.group = group;
		}

		public GridEXGroup Group
		{
			get { return this.group; }
		}
	}

	public delegate void GroupsChangedEventHandler(object sender, GroupsChangedEventArgs e);

	public class GroupsChangedEventArgs : EventArgs
	{
		private GridEXTable table;

		public GroupsChangedEventArgs(GridEXTable table)
		{
			this.table = table;
		}

		public GridEXTable Table
		{
			get { return this.table; }
		}
	}

	public delegate void GroupsChangingEventHandler(object sender, GroupsChangingEventArgs e);

	/// <summary>
	/// Cancel starts false. Only ProposedPosition is writable, so a handler can move the group's
	/// target position.
	/// </summary>
	public class GroupsChangingEventArgs : CancelEventArgs
	{
		private GridEXGroup group;
		private GridEXTable table;
		private GroupChangeAction action;
		private int proposedPosition;

		public GroupsChangingEventArgs(GridEXGroup group, GridEXTable table, GroupChangeAction action, int proposedPosition)
		{
			this.group = group;
			this.table = table;
			this.action = action;
			this.proposedPosition = proposedPosition;
		}

		public GridEXGroup Group
		{
			get { return this.group; }
		}

		public GridEXTable Table
		{
			get { return this.table; }
		}

		public GroupChangeAction Action
		{
			get { return this.action; }
		}

		public int ProposedPosition
		{
			get { return this.proposedPosition; }
			set { this.proposedPosition = value; }
		}
	}

	public delegate void InitCustomEditEventHandler(object sender, InitCustomEditEventArgs e);

	/// <summary>
	/// Value and KeyChar are read-only inputs. EditControl stays null until a handler supplies one.
	/// </summary>
	public class InitCustomEditEventArgs : EventArgs
	{
		private GridEXRow row;
		private GridEXColumn column;
		private GridEXFormatStyle formatStyle;
		private object value;
		private char keyChar;
		private Control editControl;

		public InitCustomEditEventArgs(GridEXRow row, GridEXColumn column, GridEXFormatStyle formatStyle, object value, char keyChar)
		{
			this.row = row;
			this.column = column;
			this.formatStyle = formatStyle;
			this.value = value;
			this.keyChar = keyChar;
		}

		public GridEXRow Row
		{
			get { return this.row; }
		}

		public GridEXColumn Column
		{
			get { return this.column; }
		}

		public GridEXFormatStyle FormatStyle
		{
			get { return this.formatStyle; }
		}

		public object Value
		{
			get { return this.value; }
		}

		public char KeyChar
		{
			get { return this.keyChar; }
		}

		public Control EditControl
		{
			get { return this.editControl; }
			set { this.editControl = value; }
		}
	}

	public delegate void InputMaskErrorEventHandler(object sender, InputMaskErrorEventArgs e);

	/// <summary>
	/// Action starts at the value passed in, and a handler may change it.
	/// </summary>
	public class InputMaskErrorEventArgs : EventArgs
	{
		private GridEXColumn column;
		private string text;
		private InputMaskErrorAction action;

		public InputMaskErrorEventArgs(GridEXColumn column, string text, InputMaskErrorAction action)
		{
			this.column = column;
			this.text = text;
			this.action = action;
		}

		public GridEXColumn Column
		{
			get { return this.column; }
		}

		public string Text
		{
			get { return this.text; }
		}

		public InputMaskErrorAction Action
		{
			get { return this.action; }
			set { this.action = value; }
		}
	}

	public delegate void MovingColumnEventHandler(object sender, MovingColumnEventArgs e);

	/// <summary>
	/// Cancel starts false. A handler may change ProposedPosition.
	/// </summary>
	public class MovingColumnEventArgs : CancelEventArgs
	{
		private GridEXColumn column;
		private int proposedPosition;

		public MovingColumnEventArgs(GridEXColumn column, int proposedPosition)
		{
			this.column = column;
			this.proposedPosition = proposedPosition;
		}

		public GridEXColumn Column
		{
			get { return this.column; }
		}

		public int ProposedPosition
		{
			get { return this.proposedPosition; }
			set { this.proposedPosition = value; }
		}
	}

	public delegate void NotInListEventHandler(object sender, NotInListEventArgs e);

	/// <summary>
	/// Cancel starts at the value passed in. Text is the typed text and is read-only.
	/// </summary>
	public class NotInListEventArgs : CancelEventArgs
	{
		private GridEXColumn column;
		private string text;

		public NotInListEventArgs(GridEXColumn column, string text, bool cancel) : base(cancel)
		{
			this.column = column;
			this.text = text;
		}

		public GridEXColumn Column
		{
			get { return this.column; }
		}

		public string Text
		{
			get { return this.text; }
		}
	}

	public delegate void ParseEditValueEventHandler(object sender, ParseEditValueEventArgs e);

	/// <summary>
	/// Value is the input and is read-only. ConvertedValue starts at the value passed in and may be
	/// replaced. ParseException stays null unless set.
	/// </summary>
	public class ParseEditValueEventArgs : CancelEventArgs
	{
		private GridEXRow row;
		private GridEXColumn column;
		private object convertedValue;
		private object value;
		private Exception parseException;

		public ParseEditValueEventArgs(GridEXRow row, GridEXColumn column, object convertedValue, object value)
		{
			this.row = row;
			this.column = column;
			this.convertedValue = convertedValue;
			this.value = value;
		}

		public GridEXRow Row
		{
			get { return this.row; }
		}

		public GridEXColumn Column
		{
			get { return this.column; }
		}

		public object ConvertedValue
		{
			get { return this.convertedValue; }
			set { this.convertedValue = value; }
		}

		public object Value
		{
			get { return this.value; }
		}

		public Exception ParseException
		{
			get { return this.parseException; }
			set { this.parseException = value; }
		}
	}

	public delegate void RowActionEventHandler(object sender, RowActionEventArgs e);

	public class RowActionEventArgs : EventArgs
	{
		private GridEXRow row;

		public RowActionEventArgs(GridEXRow row)
		{
			this.row = row;
		}

		public GridEXRow Row
		{
			get { return this.row; }
		}
	}

	public delegate void RowActionCancelEventHandler(object sender, RowActionCancelEventArgs e);

	/// <summary>
	/// There is no cancel parameter, so Cancel starts false.
	/// </summary>
	public class RowActionCancelEventArgs : CancelEventArgs
	{
		private GridEXRow row;

		public RowActionCancelEventArgs(GridEXRow row)
		{
			this.row = row;
		}

		public GridEXRow Row
		{
			get { return this.row; }
		}
	}

	public delegate void RowDragEventHandler(object sender, RowDragEventArgs e);

	public class RowDragEventArgs : EventArgs
	{
		private MouseButtons button;

		public RowDragEventArgs(MouseButtons button)
		{
			this.button = button;
		}

		public MouseButtons Button
		{
			get { return this.button; }
		}
	}

	public delegate void RowLoadEventHandler(object sender, RowLoadEventArgs e);

	public class RowLoadEventArgs : EventArgs
	{
		private GridEXRow row;

		public RowLoadEventArgs(GridEXRow row)
		{
			this.row = row;
		}

		public GridEXRow Row
		{
			get { return this.row; }
		}
	}

	public delegate void SizingCardsEventHandler(object sender, SizingCardsEventArgs e);

	/// <summary>
	/// Cancel starts at the value passed in. A handler may change ProposedWidth.
	/// </summary>
	public class SizingCardsEventArgs : CancelEventArgs
	{
		private int proposedWidth;

		public SizingCardsEventArgs(int proposedWidth, bool cancel) : base(cancel)
		{
			this.proposedWidth = proposedWidth;
		}

		public int ProposedWidth
		{
			get { return this.proposedWidth; }
			set { this.proposedWidth = value; }
		}
	}

	public delegate void SizingColumnEventHandler(object sender, SizingColumnEventArgs e);

	/// <summary>
	/// Cancel starts at the value passed in. A handler may change ProposedWidth.
	/// </summary>
	public class SizingColumnEventArgs : CancelEventArgs
	{
		private GridEXColumn column;
		private int proposedWidth;

		public SizingColumnEventArgs(GridEXColumn column, int proposedWidth, bool cancel) : base(cancel)
		{
			this.column = column;
			this.proposedWidth = proposedWidth;
		}

		public GridEXColumn Column
		{
			get { return this.column; }
		}

		public int ProposedWidth
		{
			get { return this.proposedWidth; }
			set { this.proposedWidth = value; }
		}
	}

	public delegate void SizingColumnSetEventHandler(object sender, SizingColumnSetEventArgs e);

	/// <summary>
	/// Cancel starts at the value passed in. A handler may change ProposedWidth.
	/// </summary>
	public class SizingColumnSetEventArgs : CancelEventArgs
	{
		private GridEXColumnSet columnSet;
		private int proposedWidth;

		public SizingColumnSetEventArgs(GridEXColumnSet columnSet, int proposedWidth, bool cancel) : base(cancel)
		{
			this.columnSet = columnSet;
			this.proposedWidth = proposedWidth;
		}

		public GridEXColumnSet ColumnSet
		{
			get { return this.columnSet; }
		}

		public int ProposedWidth
		{
			get { return this.proposedWidth; }
			set { this.proposedWidth = value; }
		}
	}

	public delegate void UpdatingCellEventHandler(object sender, UpdatingCellEventArgs e);

	/// <summary>
	/// Cancel starts false. A handler may replace Value before the cell is updated.
	/// </summary>
	public class UpdatingCellEventArgs : CancelEventArgs
	{
		private GridEXColumn column;
		private Control editControl;
		private object value;

		public UpdatingCellEventArgs(GridEXColumn column, Control editControl, object value)
		{
			this.column = column;
			this.editControl = editControl;
			this.value = value;
		}

		public GridEXColumn Column
		{
			get { return this.column; }
		}

		public Control EditControl
		{
			get { return this.editControl; }
		}

		public object Value
		{
			get { return this.value; }
			set { this.value = value; }
		}
	}

	public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);

	public class ErrorEventArgs : EventArgs
	{
		private Exception exception;
		private string errorMessage;
		private bool displayErrorMessage;

		/// <summary>
		/// exception must not be null: its Message is read here. ErrorMessage starts as that
		/// message and DisplayErrorMessage starts false.
		/// </summary>
		public ErrorEventArgs(Exception exception)
		{
			this.exception = exception;
			this.errorMessage = exception.Message;
		}

		public Exception Exception
		{
			get { return this.exception; }
		}

		public string ErrorMessage
		{
			get { return this.errorMessage; }
			set { this.errorMessage = value; }
		}

		public bool DisplayErrorMessage
		{
			get { return this.displayErrorMessage; }
			set { this.displayErrorMessage = value; }
		}
	}

	public delegate void DrawGridAreaEventHandler(object sender, DrawGridAreaEventArgs e);

	public class DrawGridAreaEventArgs : EventArgs
	{
		private Graphics graphics;
		private Rectangle bounds;
		private Font font;
		private GridEXFormatStyle formatStyle;
		private StringFormat stringFormat;
		private LayoutItem element;
		private GridEXOwnerDrawnArea area;
		private bool handled;
		internal LayoutItemPainter Painter;

		internal DrawGridAreaEventArgs(Graphics graphics, Rectangle bounds, Font font, GridEXFormatStyle formatStyle, StringFormat stringFormat, LayoutItem element, GridEX gridEX)
		{
			this.graphics = graphics;
			this.bounds = bounds;
			this.font = font;
			this.formatStyle = formatStyle;
			this.stringFormat = stringFormat;
			this.element = element;
			// The grid-wide area the element is drawn for (a column's element has none).
			switch (element.ItemType)
			{
				case LayoutItemType.CardCaption: this.area = GridEXOwnerDrawnArea.CardCaption; break;
				case LayoutItemType.GroupByBoxBackground: this.area = GridEXOwnerDrawnArea.GroupByBoxBackground; break;
				case LayoutItemType.GroupByBoxInfo: this.area = GridEXOwnerDrawnArea.GroupByBoxInfoText; break;
				case LayoutItemType.GroupByBoxTableHeader: this.area = GridEXOwnerDrawnArea.GroupByBoxTableInfo; break;
				case LayoutItemType.GroupHeaderRow: this.area = GridEXOwnerDrawnArea.GroupRow; break;
				case LayoutItemType.NewRowSeparator:
				// Both separators report the same shared area.
				case LayoutItemType.TotalRowSeparator: this.area = GridEXOwnerDrawnArea.NewAndTotalRowSeparators; break;
				case LayoutItemType.PreviewRow: this.area = GridEXOwnerDrawnArea.PreviewRows; break;
				case LayoutItemType.RowHeader: this.area = GridEXOwnerDrawnArea.RowHeaders; break;
				case LayoutItemType.TableHeader: this.area = GridEXOwnerDrawnArea.TableHeaders; break;
			}
		}

		/// <summary>
		/// Without an element, Column, FormatStyle and StringFormat are all null.
		/// </summary>
		internal DrawGridAreaEventArgs(Graphics graphics, Rectangle bounds, Font font, GridEX gridEX, GridEXOwnerDrawnArea area)
		{
			this.graphics = graphics;
			this.bounds = bounds;
			this.font = font;
			this.area = area;
		}

		public Graphics Graphics
		{
			get { return this.graphics; }
		}

		public Rectangle Bounds
		{
			get { return this.bounds; }
		}

		public Font Font
		{
			get { return this.font; }
		}

		public GridEXFormatStyle FormatStyle
		{
			get { return this.formatStyle; }
		}

		public StringFormat StringFormat
		{
			get { return this.stringFormat; }
		}

		public GridEXOwnerDrawnArea OwnerDrawnArea
		{
			get { return this.area; }
		}

		public GridEXColumn Column
		{
			get { return this.element == null ? null : this.element.Column; }
		}

		/// <summary>
		/// Starts false and is set only by a handler.
		/// </summary>
		public bool Handled
		{
			get { return this.handled; }
			set { this.handled = value; }
		}
	}

}
