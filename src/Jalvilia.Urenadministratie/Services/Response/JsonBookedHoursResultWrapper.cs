/*
 * A reply whose data section is a list of booked-hours entries, read by BookedHoursService's
 * parser.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Services.Response
{
    [Preserve (AllMembers=true)]
    public class JsonBookedHoursResultWrapper : JsonResultWrapper
    {
        [JsonProperty("data")]
        public List<JsonBookedHoursDataWrapper> Data { get; set; }
    }
}
