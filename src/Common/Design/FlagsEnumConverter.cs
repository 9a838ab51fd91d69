using System;
using System.ComponentModel;

namespace Janus.Windows.Common
{
    /// <summary>
    /// Converts a flags enumeration to and from its comma-separated text for the PropertyGrid and the designer.
    /// </summary>
    public class FlagsEnumConverter : EnumConverter
    {
        public FlagsEnumConverter(Type type) : base(type)
        {
        }
    }
}

namespace Janus.Windows.Common.Design
{
}

namespace Janus.Windows.Common.Design.Editors
{
}
