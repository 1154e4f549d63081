using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Services.Response
{
	/// <summary>
	/// Class defining what a work code JSON message contains when serialized
	/// </summary>
	[Preserve (AllMembers = true)]
	public class JsonWorkCodeWrapper
	{
		[JsonProperty("Werkcode_rg")]
		public string WorkCodeGuid { get; set; }

		[JsonProperty ("WerkcodeNaam")]
		public string WorkCodeName { get; set; }

		[JsonProperty("KmBoeken")]
		public bool CanBookTravelDistance { get; set; }

		[JsonProperty ("DefaultWC")]
		public string IsDefaultWorkCode { get; set; }
	}
}
