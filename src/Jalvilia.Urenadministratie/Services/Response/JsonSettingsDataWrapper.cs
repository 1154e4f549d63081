using Newtonsoft.Json;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Services.Response
{
	/// <summary>
	/// Class defining what a settings JSON message contains when serialized
	/// </summary>
	[Preserve(AllMembers = true)]
	public class JsonSettingsDataWrapper
	{
		[JsonProperty("UserSettings")]
		public JsonUserSettingsWrapper UserSettings { get; set; }

		[JsonProperty("GlobalSettings")]
		public JsonGlobalSettingsWrapper GlobalSettings { get; set; }
	}
}
