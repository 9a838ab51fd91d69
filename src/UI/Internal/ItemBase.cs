using System;
using System.Windows.Forms;
using System.Drawing;

namespace Janus.Windows.UI.Internal
{
	/// <summary>
	///    Base class of the items.
	/// </summary>
    internal class ItemBase
	{
		/// <summary>
		/// Index of the item within its collection
		/// </summary>
		public int ControlId = -1;
		/// <summary>
		/// Store the current formatting associated with the command
		/// </summary>
        UIFormatStyle _formatStyle = null;
        /// <summary>
        /// Items start visible, enabled and not beginning a group.
        /// </summary>
        bool _visible = true;
		bool _enabled=true;
		bool _beginGroup=false;
		/// <summary>
		/// Collection that holds the item
		/// </summary>
		public ItemCollection Collection=null;
		/// <summary>
		/// If this flag is set to True, it won't respect language settings.
		/// </summary>
		public bool LanguageFixText=false;
		/// <summary>
		/// Gets or sets the Image
		/// </summary>
		public Image Image=null;
		/// <summary>
		/// Indicates the position and dimensions of the image within the item
		/// </summary>
		public Rectangle ImageRectangle=Rectangle.Empty;
		/// <summary>
		/// Indicates the Position and dimensions of the text within the item
		/// </summary>
		public Rectangle TextRectangle=Rectangle.Empty;
		/// <summary>
		/// Gets the Text of the Items
		/// </summary>
		public string Text =bm.a("");
		/// <summary>
		/// Bounding rectangle of the clickable (ie. excluding text or decorations) part of the item
		/// </summary>
		public Rectangle Bounds=Rectangle.Empty; 
		/// <summary>
		/// Store reference to customize bar where the command item is placed
		/// </summary>
		public Control Parent=null;
		/// <summary>
		/// Expanded state is false until set through Expand.
		/// </summary>
		bool m_Expand=false;
		public bool IsHot;

        /// <summary>
        /// Class Constructor
        /// </summary>
		public ItemBase()
		{}
		/// <summary>
		/// Class Constructor
		/// </summary>
		public ItemBase(string text, Control parentControl)
		{
			// Parent is used for repaints only when the item has no collection.
			Parent =parentControl;
			Text=text;
		}

		/// <summary>
		/// Class Constructor
		/// </summary>
		/// <param name="parentControl"></param>
		public ItemBase(Control parentControl)
		{
			Parent=parentControl;
		}

		/// <summary>
		/// Class Constructor
		/// </summary>
		/// <param name="text"></param>
		public ItemBase(string text)
		{
			Text=text;
		}

		/// <summary>
		/// Class Constructor
		/// </summary>
		/// <param name="text"></param>
		/// <param name="bounds"></param>
		public ItemBase(string text, Rectangle bounds)
		{
			Text=text;
			Bounds=bounds;
		}

		/// <summary>
		/// Gets or sets visibility of the Item.
		/// </summary>
		public bool Visible
		{
			get {return _visible;}
			set {_visible=value;}
		}

        /// <summary>
        /// Gets or sets if the control is enabled
        /// </summary>
		public bool Enabled
		{
			get {return _enabled;}
			set
			{
				if (_enabled!=value)
				{
					_enabled=value;
					// Only the item's own bounds are repainted, and only when the item belongs to
					// a collection.
					if (Collection!=null) Collection.InvalidateBounds(Bounds);	
				}
			}
		}

		/// <summary>
		/// Gets the current formatting associated with the command
		/// </summary>
		public UIFormatStyle FormatStyle
		{
			get {return _formatStyle;}
		}

        /// <summary>
        /// Indicates if this Item is a Begin Group for the next Item
        /// </summary>
		public bool BeginGroup
		{
			get {return _beginGroup;}
			set
			{
				if (_beginGroup!=value)
				{
					_beginGroup=value;
					Rectangle invalidRect=Bounds;
					// The repaint area grows by two pixels on each side, since the group separator
					// is drawn just outside the bounds.
					invalidRect.Inflate(2,2);
					// A collection takes priority over Parent; with neither set, the change is
					// stored but nothing is repainted.
					if (Collection!=null) Collection.InvalidateBounds(invalidRect);
                    else if (Parent!=null) Parent.Invalidate(invalidRect);
				}
			}
		}

        /// <summary>
        /// For Control Selector... is expanded or not.
        /// </summary>
		bool m_Pressed=false;

		/// <summary>Gets whether the item is shown.</summary>
		internal bool IsVisible()
		{
			return _visible;
		}

		/// <summary>Gets whether the item is enabled.</summary>
		internal bool IsEnabled()
		{
			return _enabled;
		}

		/// <summary>Gets whether the mouse is over the item.</summary>
		internal bool GetHot()
		{
			return IsHot;
		}

		/// <summary>Sets whether the mouse is over the item, repainting it when that changes.</summary>
		internal void SetHot(bool value)
		{
			if (IsHot!=value)
			{
				IsHot=value;
				if (Collection!=null) Collection.InvalidateBounds(Bounds);
				else if (Parent!=null) Parent.Invalidate(Bounds);
			}
		}

		/// <summary>Gets whether the item is pressed (its button held down or its menu open).</summary>
		internal bool IsPressed()
		{
			return m_Pressed;
		}

		/// <summary>Sets whether the item is pressed, repainting it when that changes.</summary>
		internal void SetPressed(bool value)
		{
			if (m_Pressed!=value)
			{
				m_Pressed=value;
				if (Collection!=null) Collection.InvalidateBounds(Bounds);
				else if (Parent!=null) Parent.Invalidate(Bounds);
			}
		}

		public bool Expand
		{
			get {return m_Expand;}
			set
			{
				if (m_Expand!=value)
				{
					m_Expand = value;
					// Repaints the same way as BeginGroup, through the collection first and then
					// Parent, but without inflating the bounds.
					if (Collection!=null) Collection.InvalidateBounds(Bounds);
					else if (Parent!=null) Parent.Invalidate(Bounds);
				}
			}
		}
	}
}
