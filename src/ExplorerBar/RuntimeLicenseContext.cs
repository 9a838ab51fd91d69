namespace Janus.Windows.ExplorerBar
{
	// The run-time licence context checkLicense sets: the saved key is read as CalendarCombo's context reads it.
	internal class RuntimeLicenseContext : Janus.Windows.CalendarCombo.CalendarLicenseContext
	{
	}
}
