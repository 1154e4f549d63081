/*
 * A booked-hours entry extended with company fields and nested task and project objects. The
 * nested objects reuse the task and project JSON types.
 */
using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Services.Response
{
    [Preserve (AllMembers=true)]
    public class JsonBookedHoursDetailsDataWrapper : JsonBookedHoursDataWrapper
    {
        [JsonProperty("Bedrijf_rg")]
        public string CompanyGuid { get; set; }

        [JsonProperty("Bedrijfsnaam")]
        public string CompanyName { get; set; }

        [JsonProperty("Task")]
        public JsonTasksDataWrapper Task { get; set; }

        [JsonProperty("Project")]
        public JsonProjectsDataWrapper Project { get; set; }
    }
}
