/*
 * Fetches the tasks a user can book on a given date and groups them by project type. The booking
 * date and two fixed flags are added to the base credentials. GetParsedResult copies each returned
 * task into a TaskItem filed under its ProjectType. urlParams must be TasksUrlParams; otherwise
 * the cast yields null and the request throws before any fetch.
 */
using Jalvilia.Urenadministratie.Model;
using Jalvilia.Urenadministratie.ServiceParameters;
using Jalvilia.Urenadministratie.Services.Response;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalvilia.Urenadministratie.Services
{
    public class TasksService : BaseService
    {
        protected const string UrlParameterDate = "datum";
        protected const string UrlParameterAllTasks = "alleTaken";
        protected const string UrlParameterTasksInWeek = "takenInWeek";

        public TasksService(bool deviceIsAndroid)
            : base(deviceIsAndroid)
        {
        }
        public override async Task<BaseResult> DoRequest(BaseUrlParams urlParams)
        {
            return await this.DoRequest<JsonTasksResultWrapper>(urlParams);
        }
        protected override Dictionary<string, string> GetTextualUrlParams(BaseUrlParams urlParams)
        {
            var result = base.GetTextualUrlParams(urlParams);
            var tasksUrlParams = urlParams as TasksUrlParams;
            // The date goes as yyyy-MM-dd text under datum. The alleTaken and takenInWeek flags
            // are always sent as "true" and "false".
            result.Add(TasksService.UrlParameterDate, BaseService.ConvertDateTime2TextualDate(tasksUrlParams.BookDate));
            result.Add(TasksService.UrlParameterAllTasks, "true");
            result.Add(TasksService.UrlParameterTasksInWeek, "false");
            return result;
        }
        protected override BaseResult GetParsedResult(JsonResultWrapper jsonResponse)
        {
            var tasksResult = jsonResponse as JsonTasksResultWrapper;
            var tasksPerProject = new Dictionary<string, List<TaskItem>>();
            foreach (var taskData in tasksResult.Data)
            {
                // The planned and booked totals are 0 when the JSON held null for them.
                var taskItem = new TaskItem
                {
                    TaskGuid = taskData.TaskGuid,
                    ProjectGuid = taskData.ProjectGuid,
                    WorkCodes = BaseService.GetWorkCodes(taskData.WorkCodes),
                    Caption = taskData.Caption,
                    CompanyName = taskData.CompanyName,
                    TotalHoursPlanned = taskData.TotalHoursPlanned,
                    TotalHoursBooked = taskData.TotalHoursBooked
                };
                // Entries sharing a ProjectType land in one list in reply order. A null
                // ProjectType makes the lookup throw, which the base reports as a parse failure.
                var taskKey = taskData.ProjectType;
                if (tasksPerProject.ContainsKey(taskKey))
                {
                    tasksPerProject[taskKey].Add(taskItem);
                }
                else
                {
                    var newTasksCollection = new List<TaskItem>();
                    newTasksCollection.Add(taskItem);
                    tasksPerProject.Add(taskData.ProjectType, newTasksCollection);
                }
            }
            return new UserTasks { TasksPerProject = tasksPerProject };
        }
    }
}
