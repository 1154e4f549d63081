using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.ServiceParameters
{
	/// <summary>
	/// Container for the URL parameters for an URL *to delete* hours with
	/// </summary>
	public class DeleteHoursUrlParams : BaseUrlParams
	{
		const string DeleteHoursRequestUrl = "Api/HourRegistration/DeleteHourRegistration";

		public readonly string BookedHoursID;

		/// <summary>
		/// To delete a registration
		/// </summary>
		public DeleteHoursUrlParams(string baseUrl, string username, string password, string userGuid, string bookedHoursID)
			: base(baseUrl, DeleteHoursRequestUrl, username, password, userGuid)
		{
			BookedHoursID = bookedHoursID;
		}

		public DeleteHoursUrlParams(string baseUrl, string username, string password, string userGuid)
			: base(baseUrl, DeleteHoursRequestUrl, username, password, userGuid)
		{
		}
	}
}
