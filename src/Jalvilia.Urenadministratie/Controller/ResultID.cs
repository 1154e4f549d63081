using Jalvilia.Urenadministratie.Manager;

namespace Jalvilia.Urenadministratie.Controller
{
	/// <summary>
	/// Keys of the result dictionaries that HoursRegistrationManager hands back
	/// </summary>
	public enum ResultID
	{
		ID_AppSettings = HoursRegistrationManager.AppSettingsResultId,
		ID_BookedHours = HoursRegistrationManager.BookedHoursResultId,
		ID_BookedHoursDetails = HoursRegistrationManager.BookedHoursResultId
	}
}
