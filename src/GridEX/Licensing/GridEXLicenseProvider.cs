using System;
using System.ComponentModel;
using Microsoft.Win32;

namespace Janus.Windows.GridEX
{
    public class GridEXLicenseProvider : System.ComponentModel.LicenseProvider
    {
        static bool hasWarned = false;

        public GridEXLicenseProvider()
        {
        }

        internal static void TestWarn(Type type)
        {
            if (hasWarned)
            {
                return;
            }

            // show the nag
            Janus.Windows.CalendarCombo.JNSA nag;
            nag = new Janus.Windows.CalendarCombo.JNSA();
            nag.a("Purchase Notice: " + type.Name + bh.a("z954.(56t"));
            hasWarned = true;
        }

        internal static void ThrowBadLicense(Type type, object inst)
        {
            throw new LicenseException(type, inst, "The type " + type.FullName + " is a professional component and requires a purchased license.");
        }

        // The grid's key is not in the code and none is made: no saved key or registry value matches.
        internal string GetKey()
        {
            return null;
        }

        private string GetRegKey()
        {
            return "Components\\GridEX";
        }

        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            bool isDT = (context.UsageMode == LicenseUsageMode.Designtime);

            // Check to see if the LicenseProvider has created a regular license
            // This will not store a trial license.
            //
            ci rtLicense = null;
            if (!isDT)
            {
                string key = context.GetSavedLicenseKey(type, null);
                if ((key != null))
                {
                    if (key == this.GetKey())
                    {
                        rtLicense = new ci(this, type, false, isDT);
                    }
                }
            }

            //
            // Actually check for a full license
            //
            if (rtLicense == null)
            {
                RegistryKey regKey = null;
                try
                {
                    regKey = Registry.ClassesRoot.OpenSubKey(bh.a("\u001639?4)?)\u0006") + GetRegKey());
                }
                catch
                {
                }

                if (((regKey != null)) && (regKey.GetValue("") != null) && object.Equals(GetKey(), regKey.GetValue("")))
                {
                    rtLicense = new ci(this, type, false, isDT);
                }
                else
                {
                    rtLicense = new ci(this, type, true, isDT);
                }

                // only trial licenses need to do extra checks
                if (rtLicense.Unlocked == false)
                {
                    if (isDT)
                    {
                        if (rtLicense.Info.EnableRTWarning == true)
                        {
                            // they should throw but aren't allowing it
                            if (!allowExceptions)
                            {
                                rtLicense = null;
                            }
                            else
                            {
                                ThrowBadLicense(type, this);
                            }
                        }
                        else if (rtLicense.Info.IsNew == true)
                        {
                            // show the nag
                            Janus.Windows.CalendarCombo.JNSA nag;
                            nag = new Janus.Windows.CalendarCombo.JNSA();
                            nag.a(rtLicense.Info.Message);
                        }
                    }
                    else
                    {
                        // run-time

                        if (rtLicense.Info.Expired == false || rtLicense.Info.EnableRTWarning == true)
                        {
                            TestWarn(type);
                        }
                    }
                }
            

                // If it's a design time full license
                // then store the the license key in the 
                // SavedLicenseKey
                // it is completely optional, but it avoids probing the 
                // registry in some cases
                if (isDT && rtLicense != null)
                {
                    if (rtLicense.Unlocked == true)
                    {
                        context.SetSavedLicenseKey(type, rtLicense.LicenseKey);
                    }
                }
            }

            return rtLicense;
        }

        internal class ci : License
        {
            private readonly GridEXLicenseProvider owner;
            private readonly LicenseInfo info;
            internal LicenseInfo Info
            {
                get
                {
                    return info;
                }
            }

            private bool unlocked = true;

            public ci(GridEXLicenseProvider owner, Type type,
                bool trial, bool designTime)
            {
                this.owner = owner;
                this.unlocked = !trial;
                if (trial)
                {
                    this.info = new LicenseInfo(designTime);

                }
            }

            public override string LicenseKey
            {
                get
                {
                    if (!Unlocked)
                    {
                        return "";
                    }
                    else
                    {
                        return owner.GetKey();
                    }
                }
            }

            internal bool Unlocked
            {
                get
                {
                    return unlocked;
                }
            }

            public override void Dispose()
            {
            }
        }

        /// <summary>
        /// The trial's days, counted as the calendar's licence counts them.
        /// </summary>
        internal class LicenseInfo : Janus.Windows.CalendarCombo.CalendarLicenseProvider.LicenseInfo
        {
            internal LicenseInfo(bool designTime) : base(designTime)
            {
            }
        }
    }
}
