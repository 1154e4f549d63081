/*
 * One task entry of the tasks reply. TasksService copies these fields into a TaskItem and groups
 * it by ProjectType.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Services.Response
{
    [Preserve (AllMembers=true)]
    public class JsonTasksDataWrapper
    {
        [JsonProperty("Taak_rg")]
        public string TaskGuid { get; set; }

        [JsonProperty("Project_rg")]
        public string ProjectGuid { get; set; }

        [JsonProperty("Werkcodes")]
        public List<JsonWorkCodeWrapper> WorkCodes { get; set; }

        [JsonProperty("Caption")]
        public string Caption { get; set; }

        [JsonProperty("Bedrijfsnaam")]
        public string CompanyName { get; set; }

        [JsonProperty("ProjectType")]
        public string ProjectType { get; set; }

        /// <summary>
        /// Ignoring null means a JSON null leaves the property at its default of 0 instead of
        /// failing, since a double cannot hold null.
        /// </summary>
        [JsonProperty("TotUrenGepland", NullValueHandling=NullValueHandling.Ignore)]
        public double TotalHoursPlanned { get; set; }

        [JsonProperty("TotUrenGeboekt", NullValueHandling=NullValueHandling.Ignore)]
        public double TotalHoursBooked { get; set; }
    }
}
