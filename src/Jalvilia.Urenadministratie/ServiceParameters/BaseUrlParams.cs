using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.ServiceParameters
{
	/// <summary>
	/// Container for the base URL parameters, which are common to all URL calls
	/// </summary>
	public class BaseUrlParams
	{
		public readonly string BaseUrl;
		public readonly string RequestUrl;
		public readonly string Username;
		public readonly string Password;
		public readonly string UserGuid;


		public BaseUrlParams(string baseUrl, string reqUrl, string username, string password, string userGuid)
		{
			BaseUrl = baseUrl;
			RequestUrl = reqUrl;
			Username = username;
			Password = password;
			UserGuid = userGuid;
		}
	}
}
