using System;
using Janus.Windows.CalendarCombo;

namespace Janus.Windows.ExplorerBar
{
    /// <summary>
    /// The explorer bar's licence check: the calendar's, under the explorer bar's registry name. Its key is not
    /// in the code, so no saved key or registry value unlocks it.
    /// </summary>
    public class ExplorerBarLicenseProvider : CalendarLicenseProvider
    {
        internal override string GetRegKey()
        {
            return "Components\\ExplorerBar";
        }

        internal override CalendarLicenseProvider.LicenseKeySupported CreateLicense(Type type, bool trial, bool designTime)
        {
            return new LicenseExtenderAttribute(this, type, trial, designTime);
        }

        internal class LicenseExtenderAttribute : CalendarLicenseProvider.LicenseKeySupported
        {
            public LicenseExtenderAttribute(ExplorerBarLicenseProvider owner, Type type, bool trial, bool designTime)
                : base(owner, type, trial, designTime)
            {
            }
        }
    }
}
