using System;
using System.Collections.Generic;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Model
{
	/// <summary>
	/// Container for the configuration settings passed back by the webservice
	/// </summary>
	public class AppSettings : BaseResult
	{
		public bool CanEnterHours { get; set; }

		public DateTime WorkdayStartTime { get; set; }

		public DateTime WorkdayEndTime { get; set; }

		public DateTime LunchBreakStartTime { get; set; }

		public DateTime LunchBreakEndTime { get; set; }

		/// <summary>
		/// The number of working hours per day
		/// </summary>
		public Dictionary<DayOfWeek,double> WorkhoursPerDay { get; set; }

		/// <summary>
		/// Is it possible to book hours for the future, or should we check and throw an error
		/// if someone attempts to do so
		/// </summary>
		public bool CanBookHoursInAdvance { get; set; }

		/// <summary>
		/// Should the user be forced to supply a description with the hours he/she is booking
		/// </summary>
		public bool IsDescriptionCompulsory { get; set; }

		/// <summary>
		/// Show the Projects Finder page to this user?
		/// </summary>
		public bool ShowProjectsFinder { get; set; }

		public AppSettings()
		{
			CanEnterHours = false;
			WorkdayStartTime = new DateTime(1, 1, 1, 9, 0, 0);
			WorkdayEndTime = new DateTime(1, 1, 1, 17, 30, 0);
			LunchBreakStartTime = new DateTime(1, 1, 1, 12, 0, 0);
			LunchBreakEndTime = new DateTime(1, 1, 1, 12, 30, 0);
			WorkhoursPerDay = new Dictionary<DayOfWeek, double>();
			CanBookHoursInAdvance = false;
			IsDescriptionCompulsory = true;
			ShowProjectsFinder = false;
		}
	}
}
