using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.ServiceParameters
{
	/// <summary>
	/// Container for the URL parameters for an URL to get the booked hours' details
	/// </summary>
	public class BookedHoursDetailsUrlParams : BaseUrlParams
	{
		const string BookedHoursDetailsRequestUrl = "Api/HourRegistration/GetHourRegistrationDetails";

		public readonly string BookedHoursID;

		public BookedHoursDetailsUrlParams(string baseUrl, string username, string password, string userGuid, string bookedHoursID)
			: base(baseUrl, BookedHoursDetailsRequestUrl, username, password, userGuid)
		{
			BookedHoursID = bookedHoursID;
		}
	}
}
