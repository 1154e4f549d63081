/*
 * Describes the user part of the settings JSON for Newtonsoft.Json, mapping each JsonProperty key
 * onto the property below it. Preserve keeps the linker from removing these members.
 */
using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Services.Response
{
	/// <summary>
	/// Class defining what an user JSON setting message contains when serialized
	/// </summary>
	[Preserve(AllMembers = true)]
	public class JsonUserSettingsWrapper
	{
		[JsonProperty("UrenInvoeren")]
		public bool CanEnterHours { get; set; }

		/// <summary>
		/// The four times arrive as strings, unlike the DateTime values in AppSettings, so they
		/// must be converted to fill that model.
		/// </summary>
		[JsonProperty("WerkdagBegintijd")]
		public string WorkdayStartTime { get; set; }

		[JsonProperty("WerkdagEindtijd")]
		public string WorkdayEndTime { get; set; }

		[JsonProperty("PauzeBegintijd")]
		public string LunchBreakStartTime { get; set; }

		[JsonProperty("PauzeEindtijd")]
		public string LunchBreakEndTime { get; set; }

		/// <summary>
		/// One double per weekday, seven in all, matching the DayOfWeek-keyed WorkhoursPerDay
		/// dictionary in AppSettings.
		/// </summary>
		[JsonProperty("UrenMaandag")]
		public double HoursMonday { get; set; }

		[JsonProperty("UrenDinsdag")]
		public double HoursTuesday { get; set; }

		[JsonProperty("UrenWoensdag")]
		public double HoursWednesday { get; set; }

		[JsonProperty("UrenDonderdag")]
		public double HoursThursday { get; set; }

		[JsonProperty("UrenVrijdag")]
		public double HoursFriday { get; set; }

		[JsonProperty("UrenZaterdag")]
		public double HoursSaturday { get; set; }

		[JsonProperty("UrenZondag")]
		public double HoursSunday { get; set; }
	}
}
