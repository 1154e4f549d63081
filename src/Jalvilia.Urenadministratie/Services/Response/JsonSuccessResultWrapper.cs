/*
 * A reply wrapper whose data section is one object holding a response string.
 */
using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Services.Response
{
    [Preserve (AllMembers=true)]
    public class JsonSuccessResultWrapper : JsonResultWrapper
    {
        [JsonProperty("data")]
        public JsonSuccessDataWrapper Data { get; set; }
    }
}
