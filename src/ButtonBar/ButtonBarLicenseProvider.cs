using System;
using Janus.Windows.CalendarCombo;

namespace Janus.Windows.ButtonBar
{
    /// <summary>
    /// The button bar's licence check: the calendar's, under the button bar's registry name. Its key is not
    /// in the code, so no saved key or registry value unlocks it.
    /// </summary>
    public class ButtonBarLicenseProvider : CalendarLicenseProvider
    {
        internal override string GetRegKey()
        {
            return "Components\\ButtonBar";
        }

        internal override CalendarLicenseProvider.LicenseKeySupported CreateLicense(Type type, bool trial, bool designTime)
        {
            return new bn(this, type, trial, designTime);
        }

        internal override CalendarLicenseProvider.LicenseInfo CreateInfo(bool designTime)
        {
            return new bo(designTime);
        }

        internal class bn : CalendarLicenseProvider.LicenseKeySupported
        {
            public bn(ButtonBarLicenseProvider owner, Type type, bool trial, bool designTime)
                : base(owner, type, trial, designTime)
            {
            }

            internal bo a()
            {
                return (bo)Info;
            }
        }

        internal class bo : CalendarLicenseProvider.LicenseInfo
        {
            internal bo(bool designTime) : base(designTime)
            {
            }
        }
    }
}
