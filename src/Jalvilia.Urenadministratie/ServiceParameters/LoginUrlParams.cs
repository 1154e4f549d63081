using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.ServiceParameters
{
	/// <summary>
	/// container for the URL parameters for an URL login request
	/// </summary>
	public class LoginUrlParams: BaseUrlParams
	{
		public LoginUrlParams(string baseUrl, string username, string password)
			: base(baseUrl, "Api/UserValidation/MakeHourRegistrations", username, password, null)
		{
		}
	}
}
