using System;
using Janus.Windows.CalendarCombo;

namespace Janus.Windows.GridEX
{
    /// <summary>
    /// The grid's licence check: the calendar's, under the grid's registry name. Its key is not in the code,
    /// so no saved key or registry value unlocks it.
    /// </summary>
    public class GridEXLicenseProvider : CalendarLicenseProvider
    {
        internal override string GetRegKey()
        {
            return "Components\\GridEX";
        }

        internal override CalendarLicenseProvider.LicenseKeySupported CreateLicense(Type type, bool trial, bool designTime)
        {
            return new ci(this, type, trial, designTime);
        }

        internal class ci : CalendarLicenseProvider.LicenseKeySupported
        {
            public ci(GridEXLicenseProvider owner, Type type, bool trial, bool designTime)
                : base(owner, type, trial, designTime)
            {
            }
        }
    }
}
