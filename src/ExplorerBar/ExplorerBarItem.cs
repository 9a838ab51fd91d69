namespace Janus.Windows.ExplorerBar
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Reflection;
    using System.Windows.Forms;
    using Janus.Windows.Common.Layouts;
    using System.Globalization;    
    
    /// <summary>
    /// Represents an item object in the ExplorerBar control.
    /// </summary>
    [TypeConverter(typeof(ExplorerBarItemConverter))]
    [DefaultProperty("Text")]
    public class ExplorerBarItem : PRIREREL, IJanusXmlLayoutsSupport
    {
        string IJanusXmlLayoutsSupport.Identifier { get { return this.Key; } }
        bool IJanusXmlLayoutsSupport.IsCollection { get { return false; } }

        private void LoadObject(JanusLayoutReader reader, string propertyName,
             ExplorerBarFormatStyle ObjectValue)
        {
            ObjectValue.Reset( );
            reader.DeserializeObject(propertyName, ObjectValue);
        }

        void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter info)
        {
            if (this.cursor != null)
                info.AddValue(StringDecoder.Decode("\u0019/()5("), this.cursor);

            if (!this.enabled)
                info.AddValue(StringDecoder.Decode("\u001F4;86?>"), this.enabled);

            if (this.height != -1)
                info.AddValue(StringDecoder.Decode("\u0012?3=2."), this.height);

            if (this.icon != null)
                info.AddValue(StringDecoder.Decode("\u0013954"), this.icon);

            if (this.image != null)
                info.AddValue(StringDecoder.Decode("\u00137;=?"), this.image);

            if (this.imageAlign != Alignment.Near)
                info.AddValue(StringDecoder.Decode("\u00137;=?\u001B63=47?4."), this.imageAlign);

            if (this.key != "")
                info.AddValue(StringDecoder.Decode("\u0011?#"), this.key);

            if (this.imageDisabledIndex != -1)
                info.AddValue(StringDecoder.Decode("\u00137;=?\u001E3);86?>\u00134>?\""), this.imageDisabledIndex);

            if (this.imageFocusIndex != -1)
                info.AddValue(StringDecoder.Decode("\u00137;=?\u001C59/)\u00134>?\""), this.imageFocusIndex);

            if (this.imageIndex != -1)
                info.AddValue(StringDecoder.Decode("\u00137;=?\u00134>?\""), this.imageIndex);

            if (this.itemType != ItemType.LinkButton)
                info.AddValue(StringDecoder.Decode("\u0013.?7\u000E#*?"), this.itemType);

            if (!this.wordWrap)
                info.AddValue(StringDecoder.Decode("\r5(>\r(;*"), this.wordWrap);

            if (this.ShouldSerializeFormatStyle())
                info.AddValue(StringDecoder.Decode("\u001C5(7;.\t.#6?"), this.FormatStyle);

            if (this.isContainer)
                info.AddValue(StringDecoder.Decode("\u001954.;34?("), this.isContainer);

            if (this.containerHeight >= 0)
                info.AddValue(StringDecoder.Decode("\u001954.(56\u0012?3=2."), this.containerHeight);

            if (this.tag != null)
            {
                if (this.tag.GetType() != typeof(string))
                    info.AddValue(StringDecoder.Decode("") + "TagType", this.tag.GetType().FullName);

                if (this.tag.GetType().IsEnum)
                {
                    info.AddValue(StringDecoder.Decode("\u000E;="), this.tag);
                }
                else
                {
                    info.AddValue(StringDecoder.Decode("\u000E;="), this.tag);
                }
            }

            if (this.tagString != "")
                info.AddValue(StringDecoder.Decode("\u000E;=\t.(34="), this.tagString);

            if (this.text != "")
                info.AddValue(StringDecoder.Decode("\u000E?\"."), this.text);

            if (this.textAlign != Alignment.Near)
                info.AddValue(StringDecoder.Decode("\u000E?\".\u001B63=47?4."), this.textAlign);

            if (this.toolTipText != "")
                info.AddValue(StringDecoder.Decode("") + "ToolTipText", this.toolTipText);

            if (!this.visible)
                info.AddValue(StringDecoder.Decode("\u000C3)386?"), this.visible);

            if (this.indent != 0)
                info.AddValue(StringDecoder.Decode("\u00134>?4."), this.indent);
        }

        void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader info)
        {
            this.cursor = (Cursor)JanusLayoutReader.GetPropertyValue(info, StringDecoder.Decode("\u0019/()5("), typeof(Cursor), null);
            this.enabled = (bool)JanusLayoutReader.GetPropertyValue(info, StringDecoder.Decode("\u001F4;86?>"), typeof(bool), true);
            this.height = (int)JanusLayoutReader.GetPropertyValue(info, StringDecoder.Decode("\u0012?3=2."), typeof(int), -1);
            this.icon = (System.Drawing.Icon)JanusLayoutReader.GetPropertyValue(info, StringDecoder.Decode("\u0013954"), typeof(System.Drawing.Icon), null);
            this.indent = (int)JanusLayoutReader.GetPropertyValue(info, StringDecoder.Decode("\u00134>?4."), typeof(int), 0);
            this.image = (Image)JanusLayoutReader.GetPropertyValue(info, StringDecoder.Decode("\u00137;=?"), typeof(Image), null);
            this.imageAlign = (Alignment)JanusLayoutReader.GetPropertyValue(info, StringDecoder.Decode("\u00137;=?\u001B63=47?4."), typeof(Alignment), Alignment.Near);
            this.key = (string)JanusLayoutReader.GetPropertyValue(info, StringDecoder.Decode("\u0011?#"), typeof(string), "");
            this.imageDisabledIndex = (int)JanusLayoutReader.GetPropertyValue(info, StringDecoder.Decode("\u00137;=?\u001E3);86?>\u00134>?\""), typeof(int), -1);
            this.imageFocusIndex = (int)JanusLayoutReader.GetPropertyValue(info, StringDecoder.Decode("\u00137;=?\u001C59/)\u00134>?\""), typeof(int), -1);
            this.imageIndex = (int)JanusLayoutReader.GetPropertyValue(info, StringDecoder.Decode("\u00137;=?\u00134>?\""), typeof(int), -1);
            this.itemType = (ItemType)JanusLayoutReader.GetPropertyValue(info, StringDecoder.Decode("\u0013.?7\u000E#*?"), typeof(ItemType), ItemType.LinkButton);
            this.wordWrap = (bool)JanusLayoutReader.GetPropertyValue(info, StringDecoder.Decode("\r5(>\r(;*"), typeof(bool), true);
            this.LoadObject(info, StringDecoder.Decode("\u001C5(7;.\t.#6?"), this.FormatStyle);
            this.containerHeight = (int)JanusLayoutReader.GetPropertyValue(info, StringDecoder.Decode("\u001954.(56\u0012?3=2."), typeof(int), -1);
            this.Container = (bool)JanusLayoutReader.GetPropertyValue(info, StringDecoder.Decode("\u001954.;34?("), typeof(bool), false);

            string tagValue = (string)JanusLayoutReader.GetPropertyValue(info, StringDecoder.Decode("\u000E;="), typeof(string), null);
            if (tagValue != null)
            {
                string tagTypeName = (string)JanusLayoutReader.GetPropertyValue(info, StringDecoder.Decode("") + "TagType", typeof(string), null);
                if (tagTypeName != null)
                {
                    try
                    {
                        Type tagType = Type.GetType(tagTypeName);
                        this.tag = PropertyValue.ConvertValue(tagValue, tagType);
                    }
                    catch
                    {
                        this.tag = tagValue;
                    }
                }
                else
                {
                    this.tag = tagValue;
                }
            }
            else
            {
                this.tag = null;
            }

            this.tagString = (string)JanusLayoutReader.GetPropertyValue(info, StringDecoder.Decode("\u000E;=\t.(34="), typeof(string), "");
            this.text = (string)JanusLayoutReader.GetPropertyValue(info, StringDecoder.Decode("\u000E?\"."), typeof(string), "");
            this.textAlign = (Alignment)JanusLayoutReader.GetPropertyValue(info, StringDecoder.Decode("\u000E?\".\u001B63=47?4."), typeof(Alignment), Alignment.Near);
            this.toolTipText = (string)JanusLayoutReader.GetPropertyValue(info, StringDecoder.Decode("") + "ToolTipText", typeof(string), "");
            this.visible = (bool)JanusLayoutReader.GetPropertyValue(info, StringDecoder.Decode("\u000C3)386?"), typeof(bool), true);
        }

        /*La coleccion a la que pertenece este item*/
        internal ExplorerBarItemCollection itemCollection = null;

        /*La posicion de este item en la coleccion*/
        internal int index;

        /*La variable key que almacena la clave identificadora del objeto*/
        private string key = string.Empty;

        /*bool que indica si el item esta seleccionado*/
        internal bool selected = false;

        /*indica el nivel de identacion de este item.*/
        private int indent = 0;

        /*Indica al altura de este item*/
        private int height = -1;

        /*Cursor a ser mostrado cuando el mouse esta encima de este elemento.*/
        private Cursor cursor = null;

        /*Tag del elemento en donde se almacena informacion de converion*/
        private object tag = null;

        /*Tag del elemento cuando este es convertido en string*/
        private string tagString = "";

        /*El icono de este item*/
        private System.Drawing.Icon icon = null;

        /*El texto de este item*/
        private string text = string.Empty;

        /*Indica si el texto sera colocado en multiples lineas o no*/
        private bool wordWrap = true;

        /*El texto del ToolTip de este item*/
        private string toolTipText = "";

        /*Indica si debe ser dibujado o no este item*/
        private bool visible = true;

        /*Indica si el item esta enabled o no*/
        private bool enabled = true;

        /*La alineacion de la imagen en el item*/
        private Alignment imageAlign = Alignment.Near;

        /*La alineacion del texto en el item*/
        private Alignment textAlign = Alignment.Near;
        private Rectangle contentRectangle = Rectangle.Empty;
        private int contentLeft = 0;
        private int contentTop = 0;

        private Rectangle itemRectangle = Rectangle.Empty;
        private int itemLeft = 0;
        private int itemTop = 0;
        private int itemWidth = 0;
        private int itemHeight = 0;

        private int left = 0;
        private int top = 0;
        private int width = 0;
        private Rectangle bounds = Rectangle.Empty;
        private ExplorerBarContainerControl container = null;
        internal bool isContainer = false;
        private int containerHeight = -1;

        private Image image = null;

        /*Indice de la imagen cuando el ExplorerBarItem esta deshabilitado*/
        private int imageDisabledIndex = -1;

        /*indice de la imagen seleccionada cuando el ExplorerBarItem enfocus*/
        private int imageSelectedIndex = -1;

        /*indice de la imagen cuando el ExplorerBarItem recibe el focus*/
        private int imageFocusIndex = -1;

        /*El item indica el tipo de objeto que representa este item*/
        private ItemType itemType = ItemType.LinkButton;

        /*Indice de la imagen asigna al control*/
        private int imageIndex = -1;

        /*Let us know if we are in Animation mode!*/
        internal ItemState itemState = ItemState.Normal;

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public ExplorerBarItem()
            : this("")
        {
        }

        /// <summary>
        /// Constructor with text parameter.
        /// </summary>
        /// <param name="text"></param>
        public ExplorerBarItem(string text)
            : this(text, -1)
        {
        }

        /// <summary>
        /// Constructor with text and the type of Item parameters.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="itemType"></param>
        public ExplorerBarItem(string text, ItemType itemType)
        {
            this.text = text;
            this.itemType = itemType;
        }

        /// <summary>
        /// Constructor with text and imageIndex parameters.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="imageIndex"></param>
        public ExplorerBarItem(string text, int imageIndex)
        {
            this.text = text;
            this.textAlign = Alignment.Near;
            this.imageIndex = imageIndex;
        }

        /// <summary>
        /// This property uniquely identifies an item in the <b>ExplorerBarItemCollection</b> object.
        /// </summary>
        [DefaultValue("")]
        [Description("A string that uniquely identifies this ExplorerBarItem in a collection.")]
        public string Key
        {
            get { return this.key; }
            set { this.key = value; }
        }

        /// <summary>
        /// Enables or disables the current selected item on the <b>ExplorerBar</b> control.
        /// </summary>
        /// <remarks>
        /// If the property is set to true and there was a selected item, this item will be deselected and then the
        /// item on which the property was set to true will be selected.
        /// </remarks>
        [DefaultValue(false)]
        public bool Selected
        {
            get
            {
                return this.selected;
            }
            set
            {
                if (this.selected == value)
                    return;

                this.selected = value;

                if (this.ExplorerBar != null)
                {
                    if (value)
                    {
                        this.ExplorerBar.SelectedItem = this;
                    }
                    else
                    {
                        this.ExplorerBar.SelectedItem = null;
                    }
                }
            }
        }

        /// <summary>
        /// The distance to indent the item in pixels. 
        /// </summary>
        [Description("Indicates the distance to indent the item")]
        [DefaultValue(0)]
        public int Indent
        {
            get { return this.indent; }
            set
            {
                if (this.indent != value)
                {
                    this.indent = value;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The height of the the <b>ExplorerBarItem</b> in pixels.
        /// </summary>
        [DefaultValue(-1)]
        [Description("The height of the ExplorerBarItem in pixels.")]
        [Localizable(true)]
        public int Height
        {
            get { return this.height; }
            set
            {
                if (this.height != value)
                {
                    this.height = value;
                    this.InvalidateItems();
                }
            }
        }

        /// <summary>
        /// The Cursor that is to be show upon mouse over the item.
        /// </summary>
        [DefaultValue(null)]
        [Localizable(true)]
        [Description("The cursor that is displayed when the mouse pointer is over the item.")]
        public Cursor Cursor
        {
            get { return this.cursor; }
            set { this.cursor = value; }
        }

        /// <summary>
        /// Contains data to associate with the ExplorerBarItem.
        /// If you want to serialize more complex data use TagString property.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        [Description("Contains data to associate with the ExplorerBarItem.")]
        public object Tag
        {
            get { return this.tag; }
            set { this.tag = value; }
        }

        /// <summary>
        /// Contains data to associate with the ExplorerBarItem.
        /// This data is converted to a string and it its value is store at designtime.
        /// </summary>
        [Description("Contains data to associate with the ExplorerBarItem.")]
        [DefaultValue("")]
        public string TagString
        {
            get { return this.tagString; }
            set { this.tagString = value; }
        }

        internal ExplorerBarItem Clone()
        {
            ExplorerBarItem item = (ExplorerBarItem)this.MemberwiseClone();
            item.itemCollection = null;
            return item;
        }

        /// <summary>
        /// The icon that to be show as the item's icon.
        /// The default is a null value.
        /// </summary>
        [DefaultValue(null)]
        [Localizable(true)]
        [Description("The icon that is displayed on the ExplorerBarItem.")]
        public System.Drawing.Icon Icon
        {
            get { return this.icon; }
            set
            {
                if (this.icon != value)
                {
                    this.icon = value;

                    this.InvalidateItems();
                }
            }
        }

        /// <summary>
        /// Returns/Sets the text that is displayed on this item.
        /// The default is ""(blank string).
        /// </summary>
        [DefaultValue("")]
        [Localizable(true)]
        [Description("The text displayed on the ExplorerBarItem.")]
        public string Text
        {
            get { return this.text; }
            set
            {
                if (value != this.text)
                {
                    this.text = value;
                    this.InvalidateItems();
                }
            }
        }

        /// <summary>
        /// Whether or not this item is wordwrapped or not.
        /// </summary>
        [Description("Indicates whether the item automatically wraps words to the beginning of the next line when necessary.")]
        [DefaultValue(true)]
        public bool WordWrap
        {
            get
            {
                return this.wordWrap;
            }
            set
            {
                if (this.wordWrap != value)
                {
                    this.wordWrap = value;
                    this.Refresh();
                }
            }
        }

        internal bool IsAutoSized()
        {
            return this.autoSized;
        }

        internal void SetAutoSized(bool autoSized)
        {
            this.autoSized = autoSized;
        }
        private bool autoSized = true;

        /// <summary>
        /// The ToolTip to be shown on this item.
        /// The default is ""(blank string).
        /// </summary>
        [DefaultValue("")]
        [Localizable(true)]
        [Description("The text that appears as a ToolTip for the ExplorerBarItem.")]
        public string ToolTipText
        {
            get { return this.toolTipText; }
            set
            {
                if (this.toolTipText != value)
                {
                    this.toolTipText = value;
                }
            }
        }
        
        ///<summary>
        /// Gets the position of this object in the ExplorerBarItemCollection.
        /// </summary>
        [Browsable(false)]
        [Description("Gets the position of the ExplorerBarItem in the ExplorerBarItemCollection.")]
        public int Index
        {
            get { return this.index; }
        }

        /// <summary>
        /// Indicates whether the item is enabled or not.
        /// The default is true.
        /// </summary>
        [Localizable(true)]
        [DefaultValue(true)]
        [Description("Indicates whether the ExplorerBarItem is enabled.")]
        public bool Enabled
        {
            get { return this.enabled; }
            set
            {
                if (this.enabled != value)
                {
                    this.enabled = value;

                    if(this.container != null)
                    {
                        container.Enabled = value;
                    }

                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Whether this item is visible or not.
        /// The default is true.
        /// </summary>
        [DefaultValue(true)]
        [Localizable(true)]
        [Description("Indicates whether the ExplorerBarItem is visible.")]
        public bool Visible
        {
            get { return this.visible; }
            set
            {
                if (this.visible != value)
                {
                    this.visible = value;

                    this.InvalidateItems();
                }
            }
        }

        /// <summary>
        /// Indicates the alignment of this object's image.
        /// The default is Near.
        /// </summary>
        [Description("The alignment of the image in the ExplorerBarItem.")]
        [Localizable(true)]
        [DefaultValue(Alignment.Near)]
        public Alignment ImageAlignment
        {
            get { return this.imageAlign; }
            set
            {
                if (!Enum.IsDefined(typeof(Alignment), value))
                {
                    throw new InvalidEnumArgumentException();
                }

                if (this.imageAlign != value)
                {
                    this.imageAlign = value;

                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Indicates the alignment of this object's text.
        /// The default is Near.
        /// </summary>
        [Description("The alignment of the text in the ExplorerBarItem.")]
        [Localizable(true)]
        [DefaultValue(Alignment.Near)]
        public Alignment TextAlignment
        {
            get
            {
                return this.textAlign;
            }
            set
            {
                if (!Enum.IsDefined(typeof(Alignment), value))
                {
                    throw new InvalidEnumArgumentException();
                }

                if (this.textAlign != value)
                {
                    this.textAlign = value;

                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Returns the bound of the content area, the area where the text and icon are.
        /// </summary>
        internal Rectangle ContentRectangle
        {
            get { return this.contentRectangle; }
            set
            {
                if (this.contentRectangle != value)
                {
                    this.contentRectangle = value;

                    this.SetContentRectanlge();
                }
            }
        }

        /// <summary>
        /// The x,y cord of this object's content rectangle.
        /// </summary>
        private void SetContentRectanlge()
        {
            this.contentLeft = this.contentRectangle.Left;
            this.contentTop = this.contentRectangle.Top;
        }

        /// <summary>
        /// Returns the left(x) cord of this case's content.
        /// </summary>
        internal int ContentLeft
        {
            get { return this.contentLeft; }
            set
            {
                if (this.contentLeft != value)
                {
                    this.contentLeft = value;

                    this.contentRectangle.X = this.contentLeft;
                }
            }
        }

        /// <summary>
        /// Returns the Top(y) cord of this case's content.
        /// </summary>
        internal int ContentTop
        {
            get { return this.contentTop; }
            set
            {
                if (this.contentTop != value)
                {
                    this.contentTop = value;

                    this.contentRectangle.Y = this.contentTop;
                }
            }
        }

        /// <summary>
        /// Returns the bound of the item rectangle, the area of this item.
        /// </summary>
        internal Rectangle ItemRectangle
        {
            get { return this.itemRectangle; }
            set
            {
                if (this.itemRectangle != value)
                {
                    this.itemRectangle = value;

                    this.SetItemRectangle();
                }
            }
        }

        /// <summary>
        /// Internal use only.
        /// </summary>
        private void SetItemRectangle()
        {
            this.itemLeft = this.itemRectangle.X;
            this.itemTop = this.itemRectangle.Y;
            this.itemWidth = this.itemRectangle.Width;
            this.itemHeight = this.itemRectangle.Height;
        }

        /// <summary>
        /// The left(x) cord of this rectangle.
        /// </summary>
        internal int ItemRectangleLeft
        {
            get { return this.itemLeft; }
            set
            {
                if (this.itemLeft != value)
                {
                    this.itemLeft = value;

                    this.itemRectangle.X = this.itemLeft;
                }
            }
        }

        /// <summary>
        /// The Top(y) cord of this rectangle.
        /// </summary>
        internal int ItemRectangleTop
        {
            get { return this.itemTop; }
            set
            {
                if (this.itemTop != value)
                {
                    this.itemTop = value;

                    this.itemRectangle.Y = this.itemTop;
                }
            }
        }

        /// <summary>
        /// The Width of this rectangle.
        /// </summary>
        internal int ItemRectangleWidth
        {
            get { return this.itemWidth; }
            set
            {
                if (this.itemWidth != value)
                {
                    this.itemWidth = value;

                    this.itemRectangle.Width = this.itemWidth;
                }
            }
        }

        /// <summary>
        /// The height of this item.
        /// </summary>
        internal int ItemRectangleHeight
        {
            get { return this.itemHeight; }
            set
            {
                if (this.itemHeight != value)
                {
                    this.itemHeight = value;

                    this.itemRectangle.Height = this.itemHeight;
                }
            }
        }

        /// <summary>
        /// Returns the bound of this item's content.
        /// The actual area background,text,icon is drawn.
        /// </summary>
        internal Rectangle Rectangle
        {
            get { return this.bounds; }
            set
            {
                if (this.bounds != value)
                {
                    this.bounds = value;

                    if (this.container != null)
                    {
                        Rectangle containerBounds = value;

                        if (this.ExplorerBar != null && this.ExplorerBar.IsGroupBorderVisible(this.Group))
                        {
                            containerBounds.X += 1;
                            containerBounds.Width -= 2;
                        }

                        if (!value.IsEmpty)
                            container.Bounds = containerBounds;
                    }

                    this.SetRectangles();
                }
            }
        }

        /// <summary>
        /// Returns the bound of this item.
        /// </summary>
        [Browsable(false)]
        public Rectangle Bounds
        {
            get { return this.bounds; }
        }

        private void SetRectangles()
        {
            this.left = this.bounds.X;
            this.top = this.bounds.Y;
            this.width = this.bounds.Width;
        }

        /// <summary>
        /// Internal use only.
        /// </summary>
        internal int Left
        {
            get { return this.left; }
            set
            {
                if (this.left != value)
                {
                    this.left = value;
                    this.bounds.X = this.left;
                }
            }
        }

        /// <summary>
        /// Internal use only.
        /// </summary>
        internal int Top
        {
            get
            {
                return this.top;
            }
            set
            {
                if (this.top != value)
                {
                    this.top = value;
                    this.bounds.Y = this.top;
                }
            }
        }

        /// <summary>
        /// Internal use only.
        /// </summary>
        internal int Width
        {
            get { return this.width; }
            set
            {
                if (this.width != value)
                {
                    this.width = value;
                    this.bounds.Width = this.width;
                }
            }
        }

        /// <summary>
        /// Returns the ExplorerBarContainerControl associated to this item.
        /// The default is null.
        /// </summary>
        [DefaultValue(null)]
        [Description("The ExplorerBarContainerControl associated to the item acting as container for other controls.")]
        public ExplorerBarContainerControl ContainerControl
        {
            get { return this.container; }
            set
            {
                if (this.container == value)
                    return;

                if (this.isContainer && value == null)
                    this.Container = false;

                this.container = value;

                if (this.itemCollection != null && this.container != null)
                {
                    this.container.owner = this.ExplorerBar;
                    this.container.ownerItem = this;
                }

                this.InvalidateItems();
            }
        }
        
        /// <summary>
        /// Indicates the height of the ExplorerBarContainerControl if this item is a container.
        /// The default is -1.
        /// </summary>
        [DefaultValue(-1)]
        [Description("The height of the ExplorerBarContainerControl in pixels.")]
        [Localizable(true)]
        public int ContainerHeight
        {
            get { return this.containerHeight; }
            set
            {
                if (this.containerHeight != value)
                {
                    this.containerHeight = value;

                    if (this.isContainer)
                        this.InvalidateItems();
                }
            }
        }

        /// <summary>
        /// Indicates whether this item will act as a container for other controls.
        /// The default is false.
        /// </summary>
        [Description("Indicates whether the item should act as a container for other controls.")]
        [DefaultValue(false)]
        public bool Container
        {
            get { return this.isContainer; }
            set
            {
                if (this.isContainer == value)
                    return;

                this.isContainer = value;

                if (this.ExplorerBar != null)
                    this.ExplorerBar.SetItemContainerControl(this);
            }
        }

        /// <summary>
        /// Returns/Sets the image to be drawn on the item.
        /// The default is null(Nothing).
        /// </summary>
        [Localizable(true)]
        [DefaultValue(null)]
        [Description("The image that is displayed on the ExplorerBarItem.")]
		[Editor(typeof(Janus.Windows.ExplorerBar.Design.ImageEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public Image Image
        {
            get { return this.image; }
            set
            {
                if (this.image != value)
                {
                    this.image = value;

                    this.InvalidateItems();
                }
            }
        }
        
        /// <summary>
        /// Indicates the index of the image displayed when this item is disabled.
        /// The default is -1.
        /// </summary>
        [Description("The index value of the image displayed by the ExplorerBarGroup when it is disabled.")]
		[TypeConverter(typeof(Janus.Windows.ExplorerBar.Design.ImageIndexConverter))]
		[Editor(typeof(Janus.Windows.ExplorerBar.Design.ImageIndexEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DefaultValue(-1)]
        public int ImageDisabledIndex
        {
            get { return this.imageDisabledIndex; }
            set
            {
                if (this.imageDisabledIndex != value)
                {
                    this.imageDisabledIndex = value;

                    this.InvalidateItems();
                }
            }
        }
        
        /// <summary>
        /// Indicates the index of the image displayed when this item is selected.
        /// The default is -1.
        /// </summary>
        [DefaultValue(-1)]
        [Description("The index value of the image displayed by the ExplorerBarItem when the item is selected.")]
        [TypeConverter(typeof(Janus.Windows.ExplorerBar.Design.ImageIndexConverter))]
        [Editor(typeof(Janus.Windows.ExplorerBar.Design.ImageIndexEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public int ImageSelectedIndex
        {
            get { return this.imageSelectedIndex; }
            set
            {
                if (this.imageSelectedIndex != value)
                {
                    this.imageSelectedIndex = value;

                    this.InvalidateItems();
                }
            }
        }

        /// <summary>
        /// Indicates the index of the image displayed when the mouse moves over this item.
        /// The default is -1.
        /// </summary>
        [DefaultValue(-1)]
        [Editor(typeof(Janus.Windows.ExplorerBar.Design.ImageIndexEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(Janus.Windows.ExplorerBar.Design.ImageIndexConverter))]
        [Description("The index value of the image displayed by the ExplorerBarItem when the mouse moves over it.")]
        public int ImageFocusIndex
        {
            get { return this.imageFocusIndex; }
            set
            {
                if (this.imageFocusIndex != value)
                {
                    this.imageFocusIndex = value;

                    this.InvalidateItems();
                }
            }
        }

        /// <summary>
        /// The type of itemt object that this ExplorerBarItem represents in the ExplorerBar control.
        /// The default is LinkButton.
        /// </summary>
        [Description("Indicates the type of the item represented by the ExplorerBarItem object in the ExplorerBar control.")]
        [DefaultValue(ItemType.LinkButton)]
        public ItemType ItemType
        {
            get { return this.itemType; }
            set
            {
                if (itemType != value)
                {
                    itemType = value;

                    this.InvalidateItems();
                }
            }
        }

        ///<summary>
        ///Indicates the index of this item's image from the ExplorerBar's ImageList.
        ///The default is -1.
        /// </summary>
        [Editor(typeof(Janus.Windows.ExplorerBar.Design.ImageIndexEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(Janus.Windows.ExplorerBar.Design.ImageIndexConverter))]
        [Description("The index value of the image displayed by the ExplorerBarItem.")]
        [DefaultValue(-1)]
        public int ImageIndex
        {
            get { return this.imageIndex; }
            set
            {
                if (this.imageIndex != value)
                {
                    this.imageIndex = value;

                    this.InvalidateItems();
                }
            }
        }

        private void Refresh()
        {
            if (this.itemCollection != null)
            {
                this.itemCollection.Refresh();
            }
        }

        private void InvalidateItems()
        {
            if (this.itemCollection != null)
            {
                this.itemCollection.InvalidateItems();
            }
        }

        /// <summary>
        /// Raises the ItemClick event.
        /// </summary>
        public void InvokeOnClick()
        {
            if (this.ExplorerBar != null)
            {
                this.ExplorerBar.FireClickEvent(this);
            }
        }

        /// <summary>
        /// Returns the ExplorerBar that this ExplorerBarItem belongs to or null.
        /// </summary>
        [Browsable(false)]
        public ExplorerBar ExplorerBar
        {
            get
            {
                if (this.itemCollection != null)
                    return this.itemCollection.getGroup().ExplorerBar;
                return null;
            }
        }

        /// <summary>
        /// Returns the ExplorerBarGroup that this ExplorerBarItem belongs to or null.
        /// </summary>
        [Browsable(false)]
        public ExplorerBarGroup Group
        {
            get
            {
                if (this.itemCollection != null)
                    return this.itemCollection.getGroup();
                return null;
            }
        }

        private ExplorerBarFormatStyle formatStyle;

        /// <summary>
        /// The ExplorerBarFormatStyle object used to draw this item in the ExplorerBar control.
        /// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
        [Description("The ExplorerBarFormatStyle object used to draw this item in the ExplorerBar control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ExplorerBarFormatStyle FormatStyle
        {
            get
            {
                if (this.formatStyle == null)
                    this.formatStyle = new ExplorerBarFormatStyle(this);
                return this.formatStyle;
            }
        }

        /// <summary>
        /// Resets the FormatStyle property to its default value.
        /// </summary>
        public void ResetFormatStyle()
        {
            if (this.formatStyle != null)
                this.formatStyle.fireChanged = null;

            this.formatStyle = new ExplorerBarFormatStyle(this);
        }

        /// <summary>
        /// Indicates whether the FormatStyle should be serialized.
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeFormatStyle()
        {
            return this.formatStyle != null && !this.formatStyle.IsDefault();
        }
    }

    public class ExplorerBarItemConverter : TypeConverter
    {
        /// <summary>
        /// Checks whether the given value object is valid for this type and for the specified context.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Determina si podemos convertir a una instancia de InstanceDescriptor
            if (destinationType == typeof(InstanceDescriptor))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Convierte a una instancia de InstanceDescriptor
            if (destinationType == typeof(InstanceDescriptor))
            {
                Type t = typeof(ExplorerBarItem);
                Type[] types = new Type[] { };
                ConstructorInfo c = t.GetConstructor(types);
                ConstructorInfo ctor = c;
                object[] args = new object[] { };
                InstanceDescriptor id = new InstanceDescriptor(ctor, args, false);
                return id;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
