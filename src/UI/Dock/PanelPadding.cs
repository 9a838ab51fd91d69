using System;
using System.ComponentModel;
using Janus.Windows.Common.Layouts;
using Janus.Windows.UI.Internal;

namespace Janus.Windows.UI.Dock
{
	/// <summary>
	/// Padding on the four edges; its owner is told of each change.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class PanelPadding : IJanusXmlLayoutsSupport
	{
		private IFormatStyleOwner owner;

		private int defaultLeft;

		private int defaultTop;

		private int defaultRight;

		private int defaultBottom;

		private int left;

		private int top;

		private int right;

		private int bottom;

		/// <summary>
		/// The constructor values are also the defaults: ShouldSerialize compares against them and
		/// Reset restores them.
		/// </summary>
		internal PanelPadding(IFormatStyleOwner owner, int left, int top, int right, int bottom)
		{
			this.owner = owner;
			this.defaultLeft = left;
			this.defaultTop = top;
			this.defaultRight = right;
			this.defaultBottom = bottom;
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}

		/// <summary>
		/// With no owner, changes are only stored.
		/// </summary>
		private void OnChanged()
		{
			if (this.owner != null)
			{
				this.owner.PropertyChange();
			}
		}

		public int Left
		{
			get
			{
				return this.left;
			}
			set
			{
				// Assigning an equal value does not notify the owner. The other edges behave the
				// same.
				if (this.left != value)
				{
					this.left = value;
					this.OnChanged();
				}
			}
		}

		public int Top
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
					this.OnChanged();
				}
			}
		}

		public int Right
		{
			get
			{
				return this.right;
			}
			set
			{
				if (this.right != value)
				{
					this.right = value;
					this.OnChanged();
				}
			}
		}

		public int Bottom
		{
			get
			{
				return this.bottom;
			}
			set
			{
				if (this.bottom != value)
				{
					this.bottom = value;
					this.OnChanged();
				}
			}
		}

		public bool ShouldSerialize()
		{
			// True as soon as any one edge differs from its default.
			return this.left != this.defaultLeft || this.top != this.defaultTop || this.right != this.defaultRight || this.bottom != this.defaultBottom;
		}

		public void Reset()
		{
			this.left = this.defaultLeft;
			this.top = this.defaultTop;
			this.right = this.defaultRight;
			this.bottom = this.defaultBottom;
			// Reset notifies the owner even when every edge already had its default.
			this.OnChanged();
		}

		public override string ToString()
		{
			// Padding of zero on all edges gives "0; 0; 0; 0".
			return this.left + "; " + this.top + "; " + this.right + "; " + this.bottom;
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
			// The fields are written directly, so loading a layout does not notify the owner. The
			// defaults are passed as the fallback values.
			this.left = (int)JanusLayoutReader.GetPropertyValue(reader, "Left", typeof(int), this.defaultLeft);
			this.top = (int)JanusLayoutReader.GetPropertyValue(reader, "Top", typeof(int), this.defaultTop);
			this.right = (int)JanusLayoutReader.GetPropertyValue(reader, "Right", typeof(int), this.defaultRight);
			this.bottom = (int)JanusLayoutReader.GetPropertyValue(reader, "Bottom", typeof(int), this.defaultBottom);
		}

		void IJanusXmlLayoutsSupport.Serialize(JanusLayoutWriter writer)
		{
			writer.AddValue("Left", this.left);
			writer.AddValue("Top", this.top);
			writer.AddValue("Right", this.right);
			writer.AddValue("Bottom", this.bottom);
		}
	}
}
