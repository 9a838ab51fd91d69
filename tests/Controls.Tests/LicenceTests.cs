using System;
using System.ComponentModel;
using System.Reflection;
using Janus.Windows.CalendarCombo;
using Xunit;

namespace Controls.Tests
{
    public class LicenceTests
    {
        // A run-time context that hands every type the given saved key.
        private class SavedKey : LicenseContext
        {
            private readonly string key;
            public SavedKey(string key) { this.key = key; }
            public override string GetSavedLicenseKey(Type type, Assembly resourceAssembly) { return key; }
        }

        /// <summary>
        /// Swaps the process-wide LicenseManager context so the provider reads the given key as if
        /// it were saved at run time. The finally block puts the old context back, so no other test
        /// sees the key.
        /// </summary>
        private static License Validate(Type type, string key)
        {
            LicenseContext old = LicenseManager.CurrentContext;
            LicenseManager.CurrentContext = new SavedKey(key);
            try
            {
                return Notices.Dismissing(() => LicenseManager.Validate(type, new object()));
            }
            finally
            {
                LicenseManager.CurrentContext = old;
            }
        }

        [Theory]
        [InlineData(typeof(Janus.Windows.ButtonBar.ButtonBar))]
        [InlineData(typeof(Janus.Windows.ExplorerBar.ExplorerBar))]
        public void TheCalendarsKeySavedForAnotherProductGivesATrialLicence(Type control)
        {
            // GetKey is a non-public instance method, so it is reached by reflection. Renaming it
            // or making it static breaks this test.
            string key = (string)typeof(CalendarLicenseProvider).GetMethod("GetKey", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(new CalendarLicenseProvider(), null);
            Assert.Equal(key, Validate(typeof(CalendarCombo), key).LicenseKey);   // the calendar's own check takes it
            Assert.Equal("", Validate(control, key).LicenseKey);                   // a trial licence has no key
        }
    }
}
