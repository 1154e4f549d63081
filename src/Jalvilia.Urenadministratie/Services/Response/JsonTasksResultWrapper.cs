/*
 * A reply whose data section is a list of task entries, read by TasksService's parser.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Services.Response
{
    [Preserve (AllMembers=true)]
    public class JsonTasksResultWrapper : JsonResultWrapper
    {
        [JsonProperty("data")]
        public List<JsonTasksDataWrapper> Data { get; set; }
    }
}
