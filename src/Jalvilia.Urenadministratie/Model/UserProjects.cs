/*
 * Carries the result of a projects request: BaseResult's failure flags plus lists of ProjectItem
 * grouped under string keys.
 */
using System.Collections.Generic;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Model
{
	/// <summary>
	/// contains the data the GetProject web service call
	/// </summary>
	public class UserProjects : BaseResult
	{
		public Dictionary<string, List<ProjectItem>> ProjectsPerCompanyOrType { get; set; }

		public UserProjects()
		{
			// Starts as an empty dictionary, so a new instance can be read or filled without a
			// null check.
			ProjectsPerCompanyOrType = new Dictionary<string, List<ProjectItem>>();
		}
	}

	public class ProjectItem
	{
		public string ProjectGuid { get; set; }
		public string CompanyGuid { get; set; }
		public List<WorkCodeItem> WorkCodes { get; set; }
		public string ProjectName { get; set; }
		public string ProjectId { get; set; }
	}
}
