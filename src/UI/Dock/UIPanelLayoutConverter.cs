using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace Janus.Windows.UI.Dock
{
	/// <summary>
	/// Lets generated code create a layout: a UIPanelLayout converts to the constructor call.
	/// </summary>
	internal class UIPanelLayoutConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// Advertising InstanceDescriptor as a target lets designer serialization ask this
		/// converter for a constructor call.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor) && value is UIPanelLayout)
			{
				// The parameterless constructor is described with no arguments and isComplete
				// false, so the serializer still writes the layout's properties after the
				// constructor call.
				ConstructorInfo constructor = typeof(UIPanelLayout).GetConstructor(Type.EmptyTypes);
				return new InstanceDescriptor(constructor, null, false);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
