/*
 * The data section of the login reply. LoginService maps version to ServerVersion and employeeGuid
 * to UserGuid.
 */
using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Services.Response
{
    [Preserve (AllMembers=true)]
    public class JsonLoginDataWrapper
    {
        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("employeeGuid")]
        public string EmployeeGuid { get; set; }
    }
}
