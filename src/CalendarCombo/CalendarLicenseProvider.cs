/*
 * Decides whether a component type gets a full or a trial license and shows the purchase notices.
 * GetLicense first accepts a run-time key saved in the license context, then compares the default
 * value of a registry key under HKEY_CLASSES_ROOT with GetKey to pick a full or trial
 * LicenseKeySupported. A trial license carries a LicenseInfo, which reads and rewrites an encoded
 * trial state string in the registry and from it works out the day counts and the warning flag
 * that GetLicense acts on. CreateLicense, CreateInfo and GetRegKey are virtual so that derived
 * providers can supply their own license type, trial state and registry subkey.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Microsoft.Win32;

namespace Janus.Windows.CalendarCombo
{
    public class CalendarLicenseProvider : System.ComponentModel.LicenseProvider
    {
        // The notice shows once for each provider type (the providers derived from this one share the code).
        static readonly ArrayList warned = new ArrayList();

        public CalendarLicenseProvider()
        {
        }

        /// <summary>
        /// Shows the purchase notice at most once per provider type for the life of the process,
        /// because the static warned list is checked and filled with GetType(), not with the
        /// component type passed in.
        /// </summary>
        internal void TestWarn(Type type)
        {
            if (warned.Contains(GetType()))
            {
                return;
            }

            // show the nag
            JNSA nag;
            nag = new JNSA();
            // The component's short name leads the notice text, so two components under the same
            // provider type still produce only one notice.
            nag.a("Purchase Notice: " + type.Name + bh.a("z954.(56t"));
            warned.Add(GetType());
        }


        /// <summary>
        /// Always throws; used by GetLicense when a design-time trial is past its limit and the
        /// caller allows exceptions.
        /// </summary>
        internal static void ThrowBadLicense(Type type, object inst)
        {
            throw new LicenseException(type, inst, "The type " + type.FullName + " is a professional component and requires a purchased license.");
        }

        private string GetKey()
        {
            // The calendar's key: the providers derived from this one have none in the code.
            if (GetType() != typeof(CalendarLicenseProvider))
            {
                return null;
            }
            // The four parts are joined in the order s1, s3, s2, s4, the same order the LicenseKey
            // getter uses, so a key saved from a full license compares equal to this value.
            string s1 = bh.a("-7610)\"<=");
            string s2 = bh.a("3#.(-?><4");
            string s3 = bh.a("02> ;8-+*");
            string s4 = bh.a("10>+61 \"4");
            return s1 + s3 + s2 + s4;
        }

        /// <summary>
        /// Appended to the same registry prefix that LicenseInfo uses; a derived provider overrides
        /// it to point at its own subkey.
        /// </summary>
        internal virtual string GetRegKey()
        {
            return "Components\\Calendar";
        }

        /// <summary>
        /// The result is null only when a design-time trial needs to fail and allowExceptions is
        /// false; otherwise it is a full (Unlocked) license or a trial one, and a trial can also
        /// end in a LicenseException at design time.
        /// </summary>
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            bool isDT = (context.UsageMode == LicenseUsageMode.Designtime);

            // Check to see if the LicenseProvider has created a regular license
            // This will not store a trial license.
            //
            LicenseKeySupported rtLicense = null;
            if (!isDT)
            {
                // The saved key is read only at run time. For derived provider types GetKey
                // returns null, so a saved key never matches here and the registry check below
                // decides.
                string key = context.GetSavedLicenseKey(type, null);
                if ((key != null))
                {
                    if (key == this.GetKey())
                    {
                        rtLicense = CreateLicense(type, false, isDT);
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
                    // Any failure opening the key is swallowed and leaves regKey null, which falls
                    // through to a trial license.
                    regKey = Registry.ClassesRoot.OpenSubKey(bh.a("\u001639?4)?)\u0006") + GetRegKey());
                }
                catch
                {
                }

                // The GetKey() != null test guards the CompareTo call; without a key in the code a
                // derived provider never gets a full license from this comparison.
                if (((regKey != null)) && (regKey.GetValue("") != null) && (GetKey() != null) && (GetKey().CompareTo(regKey.GetValue("")) == 0))
                {
                    rtLicense = CreateLicense(type, false, isDT);
                }
                else
                {
                    rtLicense = CreateLicense(type, true, isDT);
                }

                // only trial licenses need to do extra checks
                if (rtLicense.Unlocked == false)
                {
                    // Info is set only for trial licenses, and this block runs only when Unlocked
                    // is false, so Info is never null here.
                    if (isDT)
                    {
                        // A design-time trial past its limit either throws or, when exceptions are
                        // not allowed, is turned into a null result.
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
                            JNSA nag;
                            nag = new JNSA();
                            // While the trial is still running, the message with the remaining
                            // days is handed to a new JNSA only on the first check of a calendar
                            // day, because IsNew is false once the state has been saved on the
                            // same day.
                            nag.a(rtLicense.Info.Message);
                        }
                    }
                    else
                    {
                        // run-time

                        if (rtLicense.Info.Expired == false || rtLicense.Info.EnableRTWarning == true)
                        {
                            // At run time a notice goes out unless the trial state marks both
                            // Expired as true and EnableRTWarning as false.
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
                        // Only full licenses are saved into the context, so a later run-time check
                        // can match the key without reading the registry.
                        context.SetSavedLicenseKey(type, rtLicense.LicenseKey);
                    }
                }
            }

            return rtLicense;
        }

        // The licence of the product whose provider this is (the providers that use this code make their own type).
        internal virtual LicenseKeySupported CreateLicense(Type type, bool trial, bool designTime)
        {
            // Called with trial set to true whenever the registry comparison fails; the trial flag
            // decides whether the license is unlocked and whether it gets a LicenseInfo.
            return new LicenseKeySupported(this, type, trial, designTime);
        }

        /// <summary>
        /// Invoked only from the LicenseKeySupported constructor for trial licenses, so creating a
        /// trial license always reads and possibly rewrites the registry trial state.
        /// </summary>
        internal virtual LicenseInfo CreateInfo(bool designTime)
        {
            return new LicenseInfo(designTime);
        }

        /// <summary>
        /// The license handed back by GetLicense: unlocked when it is not a trial, and carrying a
        /// LicenseInfo only when it is one.
        /// </summary>
        internal class LicenseKeySupported : License
        {
            private readonly CalendarLicenseProvider owner;
            private readonly Type type;
            private readonly LicenseInfo info;
            private readonly bool designTime;

            internal LicenseInfo Info
            {
                get
                {
                    return info;
                }
            }

            private bool unlocked = true;

            public LicenseKeySupported(CalendarLicenseProvider owner, Type type,
                bool trial, bool designTime)
            {
                this.owner = owner;
                this.type = type;
                // Unlocked is the inverse of trial and never changes afterward.
                this.unlocked = !trial;
                this.designTime = designTime;
                if (trial)
                {
                    this.info = owner.CreateInfo(designTime);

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
                    // A trial license returns an empty key, and GetLicense saves keys only for
                    // unlocked licenses, so a trial key never reaches the license context.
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
        /// Trial state for one license check: the date the trial started (today), the date the
        /// state was last saved, the run-time day count (day) and the design-time elapsed days
        /// (days), plus the flags GetLicense reads.
        /// </summary>
        internal class LicenseInfo
        {
            private readonly bool designTime;
            private bool enableRTWarning;
            private bool expired;
            private DateTime today;
            private DateTime lastSaved;
            private int day;
            private int days;
            private bool isNew = true;

            /// <summary>
            /// Starts every trial as new and unexpired with day at 60, then UpdateNagInfo
            /// overwrites these values from the registry.
            /// </summary>
            internal LicenseInfo(bool designTime)
            {
                this.designTime = designTime;
                this.expired = false;
                this.enableRTWarning = false;
                this.today = DateTime.Today;
                this.lastSaved = DateTime.Today;
                this.day = 60;
                this.UpdateNagInfo();
            }

            /// <summary>
            /// The default value used when the registry key holds no string; UpdateNagInfo compares
            /// a stored value with it ignoring case to recognise a key that has not been set up
            /// yet.
            /// </summary>
            private string LetsGetKickedOut()
            {
                string s1 = bh.a("-+01.(#/4");
                string s2 = bh.a("10>\"42+01");
                string s3 = bh.a(") ;?>16*-");
                string s4 = bh.a(". ;,.*612");
                return s1 + s3 + s2 + s4;
            }
          
            internal string Message
            {
                get
                {
                    // Remaining days are 60 minus each count; for example, day 15 and days 20 read
                    // as 45 run-time days and 40 design-time days.
                    return bh.a("\u00035/z2;,?z") + (60 - this.day) + " run time days. " + (60 - this.days) + " design time days remaining.";
                }
            }

            internal bool DesignTime
            {
                get
                {
                    return designTime;
                }
            }

            internal bool Expired
            {
                get
                {
                    return expired;
                }
            }

            internal bool EnableRTWarning
            {
                get
                {
                    return enableRTWarning;
                }
            }

            internal DateTime Date
            {
                get
                {
                    return today;
                }
            }

            internal DateTime LastSaved
            {
                get
                {
                    return lastSaved;
                }
            }

            internal int Day
            {
                get
                {
                    return day;
                }
            }

            internal bool IsNew
            {
                get
                {
                    return isNew;
                }
            }

            internal int Days
            {
                get
                {
                    return days;
                }
            }

        

            /// <summary>
            /// Reads a 36-character trial state string: the trial start date and the last saved
            /// date sit at two sets of eight scattered positions, the run-time day count at
            /// positions 10 and 23, and the warning flag at position 30.
            /// </summary>
            private void DoNagStuff(string st)
            {
                this.today = DecodeTheDate(st, new int[] { 12, 25, 3, 8, 33, 11, 28, 5 }, 99);
                this.lastSaved = DecodeTheDate(st,new int[]{34, 22,6,4,15,29,19,16},109);
                string s = st.Substring(10, 1) + st.Substring(23, 1);
                char[] rgch = s.ToCharArray();
                // Starts at 61 so that if the digits cannot be read, the count stays above the
                // 60-day limit.
                this.day = 61;
                try
                {
                    int i = (int)rgch[0] - 102;
                    int j = (int)rgch[1] - 102;
                    // Each of the two characters holds a digit plus 102, giving tens and units;
                    // characters 105 and 109 give 3 and 7, so day becomes 37.
                    this.day = i*10 + j;
                }
                catch
                {
                }

                if (st.Substring(30, 1) == bh.a("-"))
                {
                    this.enableRTWarning = false;
                }
                else
                {
                    this.enableRTWarning = true;
                }

                // The state counts as new when it was last saved on an earlier day; this drives
                // both the once-a-day notice and the day count increment below.
                this.isNew = lastSaved != DateTime.Today;

                if (this.enableRTWarning == false)
                {
                    DateTime t = DateTime.Today;
                    TimeSpan tsp = t.Subtract(today);
                    // days is the whole number of days since the trial start date, starting at 61
                    // for the same reason as day.
                    this.days = 61;
                    try
                    {
                        this.days = (int)tsp.TotalDays;
                    }
                    catch
                    {}
 
                    if (this.isNew == true)
                    {
                        // The run-time count goes up by one at most once per calendar day; a
                        // stored 59 saved yesterday becomes 60, still within the limit, and
                        // becomes 61 the next day.
                        this.day = this.day + 1;
                    }

                    if (this.day > 60 || this.days > 60)
                    {
                        this.enableRTWarning = true;
                    }

                }

            }

            /// <summary>
            /// Writes the trial start date into the first set of positions and today into the
            /// second, so the next DecodeTheDate of this string returns today as LastSaved and
            /// IsNew is false for the rest of the day; the string passed in must be long enough for
            /// position 34.
            /// </summary>
            private string EncodeTheDate(string st)
            {

                char[] st2 = st.ToCharArray();

                st2 = EncodeIntoString(st2, today, new int[] { 12, 25, 3, 8, 33, 11, 28, 5 }, 99);
                st2 = EncodeIntoString(st2, DateTime.Today, new int[] { 34, 22, 6, 4, 15, 29, 19, 16 }, 109);

                // Splits day into tens and units; day 37 gives 3 and 7, stored as characters 105
                // and 109.
                int ia = this.day / 10;
                int ib = this.day - ia * 10;

                st2[10] = (char)(ia + 102);
                st2[23] = (char)(ib + 102);

                if (this.enableRTWarning)
                {
                    // EnableRTWarning is written as 'm' and a cleared warning as 'w' at position
                    // 30.
                    st2[30] = 'm';
                }
                else
                {
                    st2[30] = 'w';
                }

                return new string(st2);

            }

            /// <summary>
            /// Picks one character from each spot, subtracts ccx from each to get a digit, and
            /// builds the year from the first four digits, the month from the next two and the day
            /// from the last two. An impossible date falls back to 1/1/1, which puts the trial
            /// start far in the past so the elapsed-day count goes over 60.
            /// </summary>
            private DateTime DecodeTheDate(string st, int[] spots, int ccx)
            {
                string newst = "";

                for (int i = 0; i < spots.Length; i++)
                {
                    newst = newst + st.Substring(spots[i], 1);
                }

                char[] rcg = newst.ToCharArray();

                for (int i = 0; i < rcg.Length; i++)
                {
                    // The same ccx used by EncodeIntoString must be passed here, or the digits
                    // come out shifted.
                    rcg[i] = (char)(rcg[i]- ccx);
                }

                int iyr = 0;
                try
                {
                    int ia = (int)rcg[0];
                    int ib = (int)rcg[1];
                    int ic = (int)rcg[2];
                    int id = (int)rcg[3];
                    iyr = ia * 1000 + ib * 100 + ic * 10 + id;
                }
                catch
                {
                }

                int imn = 0;

                try
                {
                    int ia = (int)rcg[4];
                    int ib = (int)rcg[5];
                    imn = ia * 10 + ib;
                }
                catch
                {
                }

                int idy = 0;

                try
                {
                    int ia = (int)rcg[6];
                    int ib = (int)rcg[7];
                    idy = ia * 10 + ib;
                }
                catch
                {
                }

                try
                {
                    return new DateTime(iyr, imn, idy);
                }
                catch
                {
                    return new DateTime(1, 1, 1);
                }
            }

            /// <summary>
            /// The reverse of DecodeTheDate: formats the date, turns each character into its digit
            /// plus ccx, and writes the first eight characters to the given spots in the array
            /// passed in, which is also the array returned.
            /// </summary>
            private char[] EncodeIntoString(char[] st, DateTime tDate, int[] spots, int ccx)
            {
 
                string myDateString = tDate.ToString(bh.a("####\u0017\u0017>>"));

                char[] myBuffer = myDateString.ToCharArray();

                for (int i = 0; i < myBuffer.Length; i++)
                {
                    // Every character of the formatted date must be a decimal digit, or
                    // Int32.Parse throws.
                    int ix = (int)Int32.Parse(myBuffer[i].ToString());
                    myBuffer[i] = (char)(ix + ccx);
                }

                int l = 0;
                for (int j = 0; j < spots.Length; j++)
                {
                    st[spots[j]] = myBuffer[l];
                    l++;
                }

                return st;
            }

            /// <summary>
            /// Loads the trial state from the registry into this instance and, at design time or
            /// when expired is set, writes the updated encoded state back. No key at run time
            /// leaves the defaults and writes nothing; at design time a missing key or the default
            /// value starts a fresh trial at day 1; a 36-character value is decoded by DoNagStuff.
            /// </summary>
            private void UpdateNagInfo()
            {
                string wVal = "";

                RegistryKey rk = null;
                string dayString = LetsGetKickedOut();
                try
                {
                    // The key is the shared prefix followed by wVal, opened writable so the state
                    // can be saved at the end.
                    rk = Registry.ClassesRoot.OpenSubKey(bh.a("\u001639?4)?)\u0006") + wVal, true);
                }
                catch
                {
                }


                if (rk == null)
                {
 
                    if (this.designTime)
                    {
                        this.enableRTWarning = false;
                        this.today = DateTime.Today;
                        this.lastSaved = DateTime.Today;
                        this.day = 1;
                        this.days = 1;
                        this.isNew = true;
                        this.expired = true;
                    }
                    else
                    {
                        // At run time with no key, expired is false, which makes GetLicense show
                        // the notice and leaves the registry untouched.
                        this.expired = false;
                    }
                }
                else
                {
                    dayString = (string)rk.GetValue("", LetsGetKickedOut());

                    // Any value that is missing or not exactly 36 characters is treated as
                    // tampered or broken and turns the warning on without decoding it.
                    if (((dayString == null)) || (dayString.Length != 36))
                    {
                        this.enableRTWarning = true;
                    }
                    else if (String.Compare(dayString, LetsGetKickedOut(), true) == 0)
                    {
                        this.enableRTWarning = false;
                        this.today = DateTime.Today;
                        this.lastSaved = DateTime.Today;
                        this.day = 1;
                        this.days = 1;
                        this.isNew = true;

                        this.expired = true;
                    }
                    else
                    {
                        this.DoNagStuff(dayString);
                        this.expired = true;
                    }
                }

                // Saving happens only here; expired set to true in each branch above is what asks
                // for the write outside design time.
                if (this.designTime || this.expired)
                {
                    if (rk == null)
                    {
                        // Created only when it could not be opened, so a first design-time use
                        // creates the key that later run-time checks read.
                        rk = Registry.ClassesRoot.CreateSubKey(bh.a("\u001639?4)?)\u0006") + wVal);
                    }
                    if (rk != null)
                    {
                        rk.SetValue(null, this.EncodeTheDate(dayString));
                        rk.Flush();
                        rk.Close();
                    }
                }
            }
        }
    }
}
