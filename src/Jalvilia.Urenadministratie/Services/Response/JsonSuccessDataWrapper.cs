/*
 * A data section carrying a single string under the JSON key response.
 */
using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Services.Response
{
    [Preserve (AllMembers=true)]
    public class JsonSuccessDataWrapper
    {
        [JsonProperty("response")]
        public string Response { get; set; }
    }
}
