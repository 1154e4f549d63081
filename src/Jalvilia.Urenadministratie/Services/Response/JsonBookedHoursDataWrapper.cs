/*
 * Maps one booked-hours entry from the service JSON. Preserve keeps its members from being
 * stripped by the linker, so Json.NET can still set them.
 */
using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Services.Response
{
    [Preserve (AllMembers=true)]
    public class JsonBookedHoursDataWrapper
    {
        [JsonProperty("ID")]
        public int ID { get; set; }

        /// <summary>
        /// StartTime, StopTime and RegistrationDate are parsed by ConvertJsonDate2DateTime, which
        /// expects milliseconds inside parentheses.
        /// </summary>
        [JsonProperty("StartTime")]
        public string StartTime { get; set; }

        [JsonProperty("StopTime")]
        public string StopTime { get; set; }

        /// <summary>
        /// Fractional values are truncated to whole numbers when BookedHoursService builds its
        /// items.
        /// </summary>
        [JsonProperty("Hours")]
        public double Hours { get; set; }

        [JsonProperty("Minutes")]
        public double Minutes { get; set; }

        /// <summary>
        /// Nullable, so a JSON null stays null instead of becoming zero.
        /// </summary>
        [JsonProperty("Kilometers")]
        public int? Kilometers { get; set; }

        [JsonProperty("RegistrationDate")]
        public string RegistrationDate { get; set; }

        [JsonProperty("Description")]
        public string Description { get; set; }

        [JsonProperty("ProjectGuid")]
        public string ProjectGuid { get; set; }

        [JsonProperty("ProjectCaption")]
        public string ProjectCaption { get; set; }

        [JsonProperty("TaskGuid")]
        public string TaskGuid { get; set; }

        [JsonProperty("TaskCaption")]
        public string TaskCaption { get; set; }

        [JsonProperty("WorkCodeGuid")]
        public string WorkCodeGuid { get; set; }
    }
}
