/*
 * One project entry of the projects reply, as mapped by ProjectsService.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Services.Response
{
    [Preserve (AllMembers=true)]
    public class JsonProjectsDataWrapper
    {
        /// <summary>
        /// When this is empty, ProjectsService names the item after CompanyName instead of
        /// ProjectName.
        /// </summary>
        [JsonProperty("Project_Rg")]
        public string ProjectGuid { get; set; }

        [JsonProperty("Bedrijf_rg")]
        public string CompanyGuid { get; set; }

        /// <summary>
        /// Converted by GetWorkCodes, which needs a non-null list and numeric default flags.
        /// </summary>
        [JsonProperty("Werkcodes")]
        public List<JsonWorkCodeWrapper> WorkCodes { get; set; }

        [JsonProperty("Bedrijfsnaam")]
        public string CompanyName { get; set; }

        [JsonProperty("ProjectType")]
        public string ProjectType { get; set; }

        [JsonProperty("ProjectNaam")]
        public string ProjectName { get; set; }

        [JsonProperty("ProjectId")]
        public string ProjectId { get; set; }
    }
}
