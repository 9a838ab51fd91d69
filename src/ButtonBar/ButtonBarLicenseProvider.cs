using System;
using System.ComponentModel;
using Microsoft.Win32;

namespace Janus.Windows.ButtonBar
{
    public class ButtonBarLicenseProvider : System.ComponentModel.LicenseProvider
    {
        static bool hasWarned = false;

        public ButtonBarLicenseProvider()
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

        private string GetKey()
        {
            string s1 = bh.a("-7610)\"<=");
            string s2 = bh.a("3#.(-?><4");
            string s3 = bh.a("02> ;8-+*");
            string s4 = bh.a("10>+61 \"4");
            return s1 + s3 + s2 + s4;
        }

        private string GetRegKey()
        {
            return "Components\\ButtonBar";
        }

        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            bool isDT = (context.UsageMode == LicenseUsageMode.Designtime);

            // Check to see if the LicenseProvider has created a regular license
            // This will not store a trial license.
            //
            bn rtLicense = null;
            if (!isDT)
            {
                string key = context.GetSavedLicenseKey(type, null);
                if ((key != null))
                {
                    if (key == this.GetKey())
                    {
                        rtLicense = new bn(this, type, false, isDT);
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

                if (((regKey != null)) && (regKey.GetValue("") != null) && (GetKey().CompareTo(regKey.GetValue("")) == 0))
                {
                    rtLicense = new bn(this, type, false, isDT);
                }
                else
                {
                    rtLicense = new bn(this, type, true, isDT);
                }

                // only trial licenses need to do extra checks
                if (rtLicense.Unlocked == false)
                {
                    if (isDT)
                    {
                        if (rtLicense.a().EnableRTWarning == true)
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
                        else if (rtLicense.a().IsNew == true)
                        {
                            // show the nag
                            Janus.Windows.CalendarCombo.JNSA nag;
                            nag = new Janus.Windows.CalendarCombo.JNSA();
                            nag.a(rtLicense.a().Message);
                        }
                    }
                    else
                    {
                        // run-time

                        if (rtLicense.a().Expired == false || rtLicense.a().EnableRTWarning == true)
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

        internal class bn : License
        {
            private readonly ButtonBarLicenseProvider owner;
            private readonly Type type;
            private readonly bo info;
            private readonly bool designTime;

            internal bo a()
            {
                return info;
            }

            private bool unlocked = true;

            public bn(ButtonBarLicenseProvider owner, Type type,
                bool trial, bool designTime)
            {
                this.owner = owner;
                this.type = type;
                this.unlocked = !trial;
                this.designTime = designTime;
                if (trial)
                {
                    this.info = new bo(designTime);

                }
            }

            internal bool DesignTime
            {
                get
                {
                    return designTime;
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
                        string s1 = bh.a("-7610)\"<=");
                        string s2 = bh.a("3#.(-?><4");
                        string s3 = bh.a("02> ;8-+*");
                        string s4 = bh.a("10>+61 \"4");
                        return s1 + s3 + s2 + s4;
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
        internal class bo : Janus.Windows.CalendarCombo.CalendarLicenseProvider.LicenseInfo
        {
            internal bo(bool designTime) : base(designTime)
            {
            }
        }
    }
}
