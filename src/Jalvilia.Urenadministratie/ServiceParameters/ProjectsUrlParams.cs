using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.ServiceParameters
{
	/// <summary>
	/// Container for the URL parameters for an URL to get the available projects with
	/// </summary>
	public class ProjectsUrlParams : BaseUrlParams
	{
		public readonly bool IsDivers;
		public readonly string ProjectTypeLabel;
		public readonly string SearchItem;

		public ProjectsUrlParams(string baseUrl, string username, string password, string userGuid, string projTypeLabel, bool isDivers, string searchItem = null)
			: base(baseUrl, isDivers ? "Api/HourRegistration/GetDiversProjects" : "Api/HourRegistration/GetProjects", username, password, userGuid)
		{
			IsDivers = isDivers;
			ProjectTypeLabel = projTypeLabel;
			SearchItem = searchItem;
		}
	}
}
