using System;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.ServiceParameters
{
	/// <summary>
	/// Container for the URL parameters for an URL to get the booked hours with
	/// </summary>
	public class BookedHoursUrlParams : BaseUrlParams
	{
		public readonly DateTime FromDate;
		public readonly DateTime UntilDate;

		public BookedHoursUrlParams(string baseUrl, string username, string password, string userGuid, DateTime from, DateTime until)
			: base(baseUrl, "Api/HourRegistration/GetRegistrations", username, password, userGuid)
		{
			FromDate = @from;
			UntilDate = until;
		}
	}
}
