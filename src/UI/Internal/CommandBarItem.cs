using System.Windows.Forms;
using System.Drawing;
using Janus.Windows.UI.CommandBars;

namespace Janus.Windows.UI.Internal
{
    /// <summary>
    /// A command-bar item that adds its command, checked, split-button and drop-down state, plus
    /// accessibility data, to the base item.
    /// </summary>
    internal class CommandBarItem : ItemBase
    {
        #region Declarations Variables
        /// <summary>
        /// Indicates the accessible properties for the state of items
        /// </summary>
        AccessibleRole m_AccessibleRole;
        /// <summary>
        /// Stores reference to the command bar
        /// </summary>
        public UICommandBar CommandBar = null;
        /// <summary>
        /// Stores reference to the commands
        /// </summary>
        public UICommand Command = null;
        /// <summary>
        /// Checked state of the items
        /// </summary>
        public bool IsChecked = false;
        /// <summary>
        /// The description starts from the same string helper that the base class uses for Text.
        /// </summary>
        string m_AccessibleDescription =bm.a("");
        bool m_IsRepeatable = false;
        /// <summary>
        /// Display the items in split button mode
        /// </summary>
        public bool IsSplitside = false;
        /// <summary>
        /// Split button rectangles information
        /// </summary>
        public bool IsSplitbutton = false; 
        public Rectangle SplitButtonRectangle = Rectangle.Empty;
        /// <summary>
        /// Drop down mode of the Items
        /// </summary>
        public bool IsDropDown = false;
        public Rectangle DropDownControlRectangle = Rectangle.Empty;
        AccessibleObject m_AccessibilityObject = null;
        // Set on the toolbar buttons a popup shows above its menu items.
        public bool IsToolButton = false;
        // The image rectangle mirrored for right-to-left popups.
        internal Rectangle frd = Rectangle.Empty;
        #endregion


        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandBarItem() : base()
        {
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandBarItem(UICommand command,string text) : base()
        {
            Text=text;
            Command=command;
        }
        #endregion


        #region Public Methods
        /// <summary>
        /// Gets or sets the accessible description
        /// </summary>
        /// <value>The description.</value>
        public string AccessibleDescription
        {
            get	{	return m_AccessibleDescription;	}
			
            set	{	m_AccessibleDescription = value;	}
        }
		/// <summary>
		/// Indicates if a command item can be repeated.
		/// </summary>
		public bool IsRepeatable
		{
			get	{	return m_IsRepeatable;	}
			
			set	{	m_IsRepeatable = value;	}
		}
		/// <summary>
		/// Indicates if a command item is pressurable.
		/// </summary>
		/// <summary>
		/// Gets the text of the command's shortcut, or an empty string.
		/// </summary>
		internal string a()
		{
			if (Command == null || Command.Shortcut == Shortcut.None)
				return bm.a("");
			Keys keys = (Keys)Command.Shortcut;
			return System.ComponentModel.TypeDescriptor.GetConverter(typeof(Keys)).ConvertToString(keys);
		}

		public bool IsPressable
		{
			get
			{
				if (Image!=null) return true;
				// An item with no command and no own image is not pressable.
				if (Command==null) return false;
				if (Command.IsChecked) return true;
				if (Command.Image!=null) return true;
				return false;
			}
		}

		/// <summary>
		/// Gets or sets the accessible role
		/// </summary>
		/// <value>The role.</value>
        public AccessibleRole AccessibleRole
        {
            get	{	return m_AccessibleRole;	}
			
            set	{	m_AccessibleRole = value;	}
        }
		/// <summary>
		/// Gets automation object which defines accessibility state of commands and items
		/// </summary>
		public AccessibleObject  AccessibilityObject
        {
            get
            {
                // Created once on first use and cached; later changes to Collection or Parent do
                // not change the stored owner.
                if (m_AccessibilityObject == null)
                {
                    Control parent = null;
                    // The collection's parent control is preferred over the item's own Parent.
                    if (Collection != null)
                        parent =Collection.Parent;
                    else
                        parent= Parent;
                    m_AccessibilityObject = new CommandItemAccessibleObject(this,parent);
                }
                return m_AccessibilityObject;
            }
            
        }
		#endregion

    }
}
