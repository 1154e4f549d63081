using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Services.Response
{
	/// <summary>
	/// Wrapper class for a JSON login request. This class is needed due to the way the JSON reply is being serialized
	/// </summary>
	[Preserve(AllMembers = true)]
	public class JsonLoginResultWrapper : JsonResultWrapper
	{
		[JsonProperty("data")]
		public JsonLoginDataWrapper Data { get; set; }
	}
}
