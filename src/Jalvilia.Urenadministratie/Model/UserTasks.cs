using System.Collections.Generic;
using Xamarin.Forms.Internals;

namespace Jalvilia.Urenadministratie.Model
{
	/// <summary>
	/// Contains the data passed back by the GetJobs web service call
	/// </summary>
	public class UserTasks : BaseResult
	{
		/// <summary>
		/// A dictionary of the tasks per project, string key is the projectGuid and value the task
		/// </summary>
		public Dictionary<string, List<TaskItem>> TasksPerProject { get; set; }

		public UserTasks()
		{
			TasksPerProject = new Dictionary<string, List<TaskItem>>();
		}
	}

	public class TaskItem
	{
		public string TaskGuid { get; set; }
		public string ProjectGuid { get; set; }
		public List<WorkCodeItem> WorkCodes { get; set; }
		public string CompanyName { get; set; }
		public string Caption { get; set; }
		public double TotalHoursPlanned { get; set; }
		public double TotalHoursBooked { get; set; }
	}
}
