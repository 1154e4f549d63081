/*
 * The global settings section. AppSettingsService copies its three booleans unchanged into
 * AppSettings, and a missing key leaves a flag false.
 */
using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Services.Response
{
    [Preserve (AllMembers=true)]
    public class JsonGlobalSettingsWrapper
    {
        [JsonProperty("UrenboekenVooruit")]
        public bool CanBookHoursInAdvance { get; set; }

        [JsonProperty("OmschrijvingVerplicht")]
        public bool IsDescriptionCompulsory { get; set; }

        [JsonProperty("ToonProjectenZoeker")]
        public bool ShowProjectsFinder { get; set; }
    }
}
