using System;
using Janus.Windows.CalendarCombo;

namespace Janus.Windows.UI
{
    /// <summary>
    /// The UI bars' licence check: the calendar's. Their key is not in the code, so no saved key or registry
    /// value unlocks them.
    /// </summary>
    public class UIBarsLicenseProvider : CalendarLicenseProvider
    {
        internal override CalendarLicenseProvider.LicenseKeySupported CreateLicense(Type type, bool trial, bool designTime)
        {
            return new db(this, type, trial, designTime);
        }

        internal override CalendarLicenseProvider.LicenseInfo CreateInfo(bool designTime)
        {
            return new dc(designTime);
        }

        internal class db : CalendarLicenseProvider.LicenseKeySupported
        {
            public db(UIBarsLicenseProvider owner, Type type, bool trial, bool designTime)
                : base(owner, type, trial, designTime)
            {
            }

            internal dc a()
            {
                return (dc)Info;
            }
        }

        internal class dc : CalendarLicenseProvider.LicenseInfo
        {
            internal dc(bool designTime) : base(designTime)
            {
            }
        }
    }
}
