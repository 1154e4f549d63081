/*
 * A reply whose data section is a single detailed booked-hours entry rather than a list.
 */
using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Services.Response
{
    [Preserve (AllMembers=true)]
    public class JsonBookedHoursDetailsResultWrapper : JsonResultWrapper
    {
        [JsonProperty("data")]
        public JsonBookedHoursDetailsDataWrapper Data { get; set; }
    }
}
