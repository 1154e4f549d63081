using System;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.ServiceParameters
{
	/// <summary>
	/// Container for the URL parameters for an URL *to add* hours with
	/// </summary>
	public class AddHoursUrlParams : BaseUrlParams
	{
		const string AddHoursRequestUrl = "Api/HourRegistration/AddHourRegistration";

		public readonly string TaskGuid; 
		public readonly string ProjectGuid; 
		public readonly string WorkCodeGuid; 
		public readonly string CompanyGuid; 
		public readonly DateTime BookDate; 
		public readonly string Description; 
		public readonly TimeSpan StartTime; 
		public readonly TimeSpan StopTime; 
		public readonly string Hours; 
		public readonly string Minutes; 
		public readonly string Kilometers;

		/// <summary>
		/// When hours are to be booked with a start and stop time
		/// </summary>
		public AddHoursUrlParams(string baseUrl, string username, string password, string userGuid, string taskGuid, string projGuid, string workCodeGuid, string companyGuid,
			DateTime bookDate, string description, TimeSpan startTime, TimeSpan stopTime, string kilometers = null)
			: base(baseUrl, AddHoursRequestUrl, username, password, userGuid)
		{
			TaskGuid = taskGuid;
			ProjectGuid = projGuid;
			WorkCodeGuid = workCodeGuid;
			CompanyGuid = companyGuid;
			BookDate = bookDate;
			Description = description;
			StartTime = startTime;
			StopTime = stopTime;
			Hours = "";
			Minutes = "";
			Kilometers = kilometers;
		}

		/// <summary>
		/// When hours are to be booked in the format HOURS:MINUTES
		/// </summary>
		public AddHoursUrlParams(string baseUrl, string username, string password, string userGuid, string taskGuid, string projGuid, string workCodeGuid, string companyGuid,
			DateTime bookDate, string description, string hours, string minutes, string kilometers = null)
			: base(baseUrl, AddHoursRequestUrl, username, password, userGuid)
		{
			TaskGuid = taskGuid;
			ProjectGuid = projGuid;
			WorkCodeGuid = workCodeGuid;
			CompanyGuid = companyGuid;
			BookDate = bookDate;
			Description = description;
			StartTime = new TimeSpan();
			StopTime = new TimeSpan();
			Hours = hours;
			Minutes = minutes;
			Kilometers = kilometers;
		}
	}
}
