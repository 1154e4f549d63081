using System;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.ServiceParameters
{
	/// <summary>
	/// Container for the URL parameters for an URL to get the available tasks with
	/// </summary>
	public class TasksUrlParams : BaseUrlParams
	{
		public readonly DateTime BookDate;

		public TasksUrlParams(string baseUrl, string username, string password, string userGuid, DateTime bookDate)
			: base(baseUrl, "Api/HourRegistration/GetJobs", username, password, userGuid)
		{
			BookDate = bookDate;
		}
	}
}
