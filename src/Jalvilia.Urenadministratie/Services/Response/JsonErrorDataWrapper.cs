/*
 * The error section of a reply. BaseService flags a failed login when errorcode is 2 and reports
 * error as the message.
 */
using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Services.Response
{
    [Preserve (AllMembers=true)]
    public class JsonErrorDataWrapper
    {
        [JsonProperty("errorcode")]
        public int ErrorCode { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; }
    }
}
