using System;
using System.ComponentModel;

namespace Janus.Windows.UI
{
    public class UIBarsLicenseProvider : System.ComponentModel.LicenseProvider
    {
        static bool hasWarned = false;

        public UIBarsLicenseProvider()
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
            nag.a("Purchase Notice: " + type.Name + bm.a("z954.(56t"));
            hasWarned = true;
        }

        internal static void ThrowBadLicense(Type type, object inst)
        {
            throw new LicenseException(type, inst, "The type " + type.FullName + " is a professional component and requires a purchased license.");
        }

        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            bool isDT = (context.UsageMode == LicenseUsageMode.Designtime);

            // A saved key or a registered key would unlock the suite, but the product key is not
            // part of this source: no key is made here, so every licence is a trial one.
            db rtLicense = null;

            //
            // Actually check for a full license
            //
            if (rtLicense == null)
            {
                rtLicense = new db(this, type, true, isDT);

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

        internal class db : License
        {
            private readonly UIBarsLicenseProvider owner;
            private readonly Type type;
            private readonly dc info;
            private readonly bool designTime;

            internal dc a()
            {
                return info;
            }

            private bool unlocked = true;

            public db(UIBarsLicenseProvider owner, Type type,
                bool trial, bool designTime)
            {
                this.owner = owner;
                this.type = type;
                this.unlocked = !trial;
                this.designTime = designTime;
                if (trial)
                {
                    this.info = new dc(designTime);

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
                    // No key is known for an unlocked licence (see GetLicense).
                    return "";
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
        internal class dc : Janus.Windows.CalendarCombo.CalendarLicenseProvider.LicenseInfo
        {
            internal dc(bool designTime) : base(designTime)
            {
            }
        }
    }
}
