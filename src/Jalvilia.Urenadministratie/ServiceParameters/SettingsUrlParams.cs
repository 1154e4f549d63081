using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.ServiceParameters
{
	/// <summary>
	/// Container for the URL parameters for an URL to retrieve the user's settings with
	/// </summary>
	public class SettingsUrlParams : BaseUrlParams
	{
		public SettingsUrlParams(string baseUrl, string username, string password, string userGuid)
			: base(baseUrl, "Api/HourRegistration/GetUserSettings", username, password, userGuid)
		{
		}
	}
}
