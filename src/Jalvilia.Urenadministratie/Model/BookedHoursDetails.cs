/*
 * Holds the full details of one booked hours entry as returned by a web service call: the failure
 * and message flags come from BaseResult, and the task and project are nested as objects.
 */
using System;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Model
{
	/// <summary>
	/// Container for more details of an already booked hours entry
	/// </summary>
	public class BookedHoursDetails : BaseResult
	{
		public int ID { get; set; }
		public string WorkCodeGuid { get; set; }
		public DateTime? BookDate { get; set; }
		public DateTime? StartTime { get; set; }
		public DateTime? StopTime { get; set; }
		public int DurationHours { get; set; }
		public int DurationMinutes { get; set; }
		public string Description { get; set; }
		public int? DistanceKilometers { get; set; }

		public TaskItem Task { get; set; }
		public ProjectItem Project { get; set; }
	}
}
