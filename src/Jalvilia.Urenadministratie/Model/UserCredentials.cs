using System;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Model
{
	/// <summary>
	/// Container for user credential details
	/// </summary>
	public class UserCredentials : BaseResult
	{
		public String  ServerVersion { get; set; }
		public String UserGuid { get; set; }
	}
}
