using System;
using System.Collections.Generic;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Model
{
	/// <summary>
	/// Container for the booked hours
	/// </summary>
	public class BookedHours : BaseResult
	{
		/// <summary>
		/// Booked hours per day dictionary. Key = Date of the day.
		/// Value = List containing multiple items per day
		/// </summary>
		public Dictionary<DateTime, List<BookedHoursItem>> BookedHoursPerDay { get; set; }
	}

	public class BookedHoursItem
	{
		public int ID { get; set; }
		public string ProjectTitle { get; set; }
		public string Description { get; set; }
		public DateTime? StartTime { get; set; }
		public DateTime? StopTime { get; set; }
		public int DurationHours { get; set; }
		public int DurationMinutes { get; set; }
		public int? DistanceKilometers { get; set; }
	}
}
