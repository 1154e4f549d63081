/*
 * A reply whose data section is a list of project entries, which ProjectsService groups by company
 * or type.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Services.Response
{
    [Preserve (AllMembers=true)]
    public class JsonProjectsResultWrapper : JsonResultWrapper
    {
        [JsonProperty("data")]
        public List<JsonProjectsDataWrapper> Data { get; set; }
    }
}
