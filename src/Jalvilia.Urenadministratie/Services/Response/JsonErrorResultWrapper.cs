/*
 * BaseService deserializes into this wrapper only after finding both error markers in the reply
 * text.
 */
using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Services.Response
{
    [Preserve (AllMembers=true)]
    public class JsonErrorResultWrapper : JsonResultWrapper
    {
        [JsonProperty("data")]
        public JsonErrorDataWrapper Data { get; set; }
    }
}
