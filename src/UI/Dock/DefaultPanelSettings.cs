using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.Common.Layouts;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.Dock
{
	/// <summary>
	/// Settings every panel of a manager shares: image sizes, caption button images and the
	/// caption, tab and inner-area styles laid over the colour scheme.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class DefaultPanelSettings : IFormatStyleOwner, IJanusXmlLayoutsSupport
	{
		private UIPanelManager manager;

		private Size imageSize;

		private Size largeImageSize;

		private Image closeButtonImage;

		private Image pinButtonImage;

		private Image unpinButtonImage;

		private UIStateStyles tabStateStyles;

		private UIFormatStyle captionFormatStyle;

		private UIFormatStyle activeCaptionFormatStyle;

		private UIFormatStyle darkCaptionFormatStyle;

		private UIFormatStyle lightCaptionFormatStyle;

		private UIFormatStyle innerContainerFormatStyle;
		private UIFormatStyle infoTextFormatStyle;

		internal DefaultPanelSettings(UIPanelManager manager)
		{
			this.manager = manager;
			this.tabStateStyles = new UIStateStyles(this);
			this.captionFormatStyle = new UIFormatStyle(this);
			this.activeCaptionFormatStyle = new UIFormatStyle(this);
			this.darkCaptionFormatStyle = new UIFormatStyle(this);
			this.lightCaptionFormatStyle = new UIFormatStyle(this);
			this.innerContainerFormatStyle = new UIFormatStyle(this);
			this.infoTextFormatStyle = new UIFormatStyle(this);
			this.imageSize = Size.Empty;
			this.largeImageSize = Size.Empty;
		}

		private void OnChanged()
		{
			((IFormatStyleOwner)this.manager).PropertyChange();
		}

		public Size ImageSize
		{
			get
			{
				return this.imageSize;
			}
			set
			{
				this.imageSize = value;
				this.OnChanged();
			}
		}

		public Size LargeImageSize
		{
			get
			{
				return this.largeImageSize;
			}
			set
			{
				this.largeImageSize = value;
				this.OnChanged();
			}
		}

		[DefaultValue(null)]
		public Image CloseButtonImage
		{
			get
			{
				return this.closeButtonImage;
			}
			set
			{
				this.closeButtonImage = value;
				this.OnChanged();
			}
		}

		[DefaultValue(null)]
		public Image PinButtonImage
		{
			get
			{
				return this.pinButtonImage;
			}
			set
			{
				this.pinButtonImage = value;
				this.OnChanged();
			}
		}

		[DefaultValue(null)]
		public Image UnpinButtonImage
		{
			get
			{
				return this.unpinButtonImage;
			}
			set
			{
				this.unpinButtonImage = value;
				this.OnChanged();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIStateStyles TabStateStyles
		{
			get
			{
				return this.tabStateStyles;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIFormatStyle CaptionFormatStyle
		{
			get
			{
				return this.captionFormatStyle;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIFormatStyle ActiveCaptionFormatStyle
		{
			get
			{
				return this.activeCaptionFormatStyle;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIFormatStyle DarkCaptionFormatStyle
		{
			get
			{
				return this.darkCaptionFormatStyle;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIFormatStyle LightCaptionFormatStyle
		{
			get
			{
				return this.lightCaptionFormatStyle;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIFormatStyle InnerContainerFormatStyle
		{
			get
			{
				return this.innerContainerFormatStyle;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIFormatStyle InfoTextFormatStyle
		{
			get
			{
				return this.infoTextFormatStyle;
			}
		}

		public bool ShouldSerialize()
		{
			return !this.imageSize.IsEmpty || !this.largeImageSize.IsEmpty || this.closeButtonImage != null || this.pinButtonImage != null || this.unpinButtonImage != null || this.tabStateStyles.ShouldSerialize() || !this.captionFormatStyle.IsEmpty || !this.activeCaptionFormatStyle.IsEmpty || !this.darkCaptionFormatStyle.IsEmpty || !this.lightCaptionFormatStyle.IsEmpty || !this.innerContainerFormatStyle.IsEmpty || !this.infoTextFormatStyle.IsEmpty;
		}

		public void Reset()
		{
			this.imageSize = Size.Empty;
			this.largeImageSize = Size.Empty;
			this.closeButtonImage = null;
			this.pinButtonImage = null;
			this.unpinButtonImage = null;
			this.tabStateStyles.Reset();
			this.captionFormatStyle.Reset();
			this.activeCaptionFormatStyle.Reset();
			this.darkCaptionFormatStyle.Reset();
			this.lightCaptionFormatStyle.Reset();
			this.innerContainerFormatStyle.Reset();
			this.infoTextFormatStyle.Reset();
		}

		public override string ToString()
		{
			return string.Empty;
		}

		Control IFormatStyleOwner.Owner
		{
			get
			{
				return ((IFormatStyleOwner)this.manager).Owner;
			}
		}

		void IFormatStyleOwner.PropertyChange()
		{
			this.OnChanged();
		}

		string IJanusXmlLayoutsSupport.Identifier
		{
			get
			{
				return null;
			}
		}

		bool IJanusXmlLayoutsSupport.IsCollection
		{
			get
			{
				return false;
			}
		}

		void IJanusXmlLayoutsSupport.Deserialize(JanusLayoutReader reader)
		{
			this.Reset();
			this.imageSize = (Size)JanusLayoutReader.GetPropertyValue(reader, "ImageSize", typeof(Size), Size.Empty);
			this.largeImageSize = (Size)JanusLayoutReader.GetPropertyValue(reader, "LargeImageSize", typeof(Size), Size.Empty);
			this.ReadStyle(reader, "TabStateStyles", this.tabStateStyles);
			this.ReadStyle(reader, "CaptionFormatStyle", this.captionFormatStyle);
			this.ReadStyle(reader, "ActiveCaptionFormatStyle", this.activeCaptionFormatStyle);
			this.ReadStyle(reader, "DarkCaptionFormatStyle", this.darkCaptionFormatStyle);
			this.ReadStyle(reader, "LightCaptionFormatStyle", this.lightCaptionFormatStyle);
			this.ReadStyle(reader, "InnerContainerFormatStyle", this.innerContainerFormatStyle);
			this.ReadStyle(reader, "InfoTextFormatStyle", this.infoTextFormatStyle);
		}

		private void ReadStyle(JanusLayoutReader reader, string key, object style)
		{
			PropertyValue value = reader[key];
			if (value != null)
			{
				value.DeserializeObject(style);
			}
		}

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			if (!this.imageSize.IsEmpty)
			{
				writer.AddValue("ImageSize", this.imageSize);
			}
			if (!this.largeImageSize.IsEmpty)
			{
				writer.AddValue("LargeImageSize", this.largeImageSize);
			}
			if (this.tabStateStyles.ShouldSerialize())
			{
				writer.AddValue("TabStateStyles", this.tabStateStyles);
			}
			this.WriteStyle(writer, "CaptionFormatStyle", this.captionFormatStyle);
			this.WriteStyle(writer, "ActiveCaptionFormatStyle", this.activeCaptionFormatStyle);
			this.WriteStyle(writer, "DarkCaptionFormatStyle", this.darkCaptionFormatStyle);
			this.WriteStyle(writer, "LightCaptionFormatStyle", this.lightCaptionFormatStyle);
			this.WriteStyle(writer, "InnerContainerFormatStyle", this.innerContainerFormatStyle);
			this.WriteStyle(writer, "InfoTextFormatStyle", this.infoTextFormatStyle);
		}

		private void WriteStyle(JanusLayoutWriter writer, string key, UIFormatStyle style)
		{
			if (!style.IsEmpty)
			{
				writer.AddValue(key, style);
			}
		}
	}
}
