/*
 * Bundles the values for a request to the EditHourRegistration endpoint. The base URL, credentials
 * and user guid go to BaseUrlParams together with the fixed request path. One constructor takes a
 * start and stop time. Another takes hours and minutes as strings. A third sets only the base
 * values and leaves every field here at its default: null strings, DateTime.MinValue and a zero
 * TimeSpan. All fields are readonly, so an instance cannot change once built.
 */
using System;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.ServiceParameters
{
	/// <summary>
	/// Container for the URL parameters for an URL *to edit* hours with
	/// </summary>
	public class EditHoursUrlParams : BaseUrlParams
	{
		const string EditHoursRequestUrl = "Api/HourRegistration/EditHourRegistration";

		/// <summary>
		/// Names the existing registration the edit applies to; the remaining fields hold the
		/// values sent with it.
		/// </summary>
		public readonly string BookedHoursID; 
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
		public EditHoursUrlParams(string baseUrl, string username, string password, string userGuid, string bookedHoursID, string taskGuid,
			string projGuid, string workCodeGuid, string companyGuid, DateTime bookDate, string description, TimeSpan startTime, TimeSpan stopTime,
			string kilometers = null)
			: base(baseUrl, EditHoursRequestUrl, username, password, userGuid)
		{
			BookedHoursID = bookedHoursID;
			TaskGuid = taskGuid;
			ProjectGuid = projGuid;
			WorkCodeGuid = workCodeGuid;
			CompanyGuid = companyGuid;
			BookDate = bookDate;
			Description = description;
			StartTime = startTime;
			StopTime = stopTime;
			// In start/stop mode both duration strings are set to empty, not left null.
			Hours = "";
			Minutes = "";
			Kilometers = kilometers;
		}

		/// <summary>
		/// When hours are to be booked in the format HOURS:MINUTES
		/// </summary>
		public EditHoursUrlParams(string baseUrl, string username, string password, string userGuid, string bookedHoursID, string taskGuid, 
			string projGuid, string workCodeGuid, string companyGuid, DateTime bookDate, string description, string hours, string minutes,
			string kilometers = null)
			: base(baseUrl, EditHoursRequestUrl, username, password, userGuid)
		{
			BookedHoursID = bookedHoursID;
			TaskGuid = taskGuid;
			ProjectGuid = projGuid;
			WorkCodeGuid = workCodeGuid;
			CompanyGuid = companyGuid;
			BookDate = bookDate;
			Description = description;
			// new TimeSpan() is zero, so in hours-and-minutes mode both times are 00:00.
			StartTime = new TimeSpan();
			StopTime = new TimeSpan();
			Hours = hours;
			Minutes = minutes;
			Kilometers = kilometers;
		}

		public EditHoursUrlParams(string baseUrl, string username, string password, string userGuid)
			: base(baseUrl, EditHoursRequestUrl, username, password, userGuid)
		{
		}
	}
}
