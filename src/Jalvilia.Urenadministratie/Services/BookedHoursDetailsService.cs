/*
 * Loads one booked-hours registration by its ID and converts the JSON reply into a
 * BookedHoursDetails model. DoRequest fixes JsonBookedHoursDetailsResultWrapper as the response
 * type, GetIntegerUrlParams supplies the ID, and GetParsedResult maps the fields. The booking ends
 * up linked to a task, to a project, or to neither, depending on which nested objects the reply
 * carries.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Jalvilia.Urenadministratie.Model;
using Jalvilia.Urenadministratie.ServiceParameters;
using Jalvilia.Urenadministratie.Services.Response;


namespace Jalvilia.Urenadministratie.Services
{
    public class BookedHoursDetailsService : BaseService
	{
        protected const string UrlParameterBookedHoursID = "urenregistratieID";
            

		public BookedHoursDetailsService(bool deviceIsAndroid) : base(deviceIsAndroid)
		{
		}


        public override async Task<BaseResult> DoRequest(BaseUrlParams urlParams)
        {
            return await DoRequest<JsonBookedHoursDetailsResultWrapper>(urlParams);
        }


        /// <summary>
        /// Only the ID is sent and no base parameters are merged in; urlParams must be a
        /// BookedHoursDetailsUrlParams, since the as-cast gives null otherwise.
        /// </summary>
        protected override Dictionary<string, string> GetIntegerUrlParams(BaseUrlParams urlParams)
        {
            BookedHoursDetailsUrlParams bookedHoursDetailsUrlParams = urlParams as BookedHoursDetailsUrlParams;
            Dictionary<string, string> result = new Dictionary<string, string>();

            result.Add(UrlParameterBookedHoursID, bookedHoursDetailsUrlParams.BookedHoursID);

            return result;
        }


        protected override BaseResult GetParsedResult(JsonResultWrapper jsonResponse)
		{
            JsonBookedHoursDetailsResultWrapper jsonResultWrapper = jsonResponse as JsonBookedHoursDetailsResultWrapper;
            // Null or empty date strings become null instead of being parsed, so BookDate,
            // StartTime and StopTime stay null when the server leaves them blank.
            BookedHoursDetails result = new BookedHoursDetails
            {
                ID = jsonResultWrapper.Data.ID,
                WorkCodeGuid = jsonResultWrapper.Data.WorkCodeGuid,
                BookDate = !string.IsNullOrEmpty(jsonResultWrapper.Data.RegistrationDate) ? (DateTime?)ConvertJsonDate2DateTime(jsonResultWrapper.Data.RegistrationDate) : null,
                StartTime = !string.IsNullOrEmpty(jsonResultWrapper.Data.StartTime) ? (DateTime?)ConvertJsonDate2DateTime(jsonResultWrapper.Data.StartTime) : null,
                StopTime = !string.IsNullOrEmpty(jsonResultWrapper.Data.StopTime) ? (DateTime?)ConvertJsonDate2DateTime(jsonResultWrapper.Data.StopTime) : null,
                DurationHours = (int)jsonResultWrapper.Data.Hours,
                DurationMinutes = (int)jsonResultWrapper.Data.Minutes,
                Description = jsonResultWrapper.Data.Description,
                DistanceKilometers = jsonResultWrapper.Data.Kilometers,
            };
            JsonTasksDataWrapper jsonTasksDataWrapper = jsonResultWrapper.Data.Task;
            JsonProjectsDataWrapper jsonProjectsDataWrapper = jsonResultWrapper.Data.Project;

            // A task wins over a project: when the reply has a task with a non-empty TaskGuid only
            // Task is filled and project data is ignored, while a task object with an empty guid
            // falls through to the project branch.
            if (jsonTasksDataWrapper != null && !string.IsNullOrEmpty(jsonTasksDataWrapper.TaskGuid))
            {
                result.Task = new TaskItem
                {
                    TaskGuid = jsonTasksDataWrapper.TaskGuid,
                    ProjectGuid = jsonTasksDataWrapper.ProjectGuid,
                    WorkCodes = GetWorkCodes(jsonTasksDataWrapper.WorkCodes),
                    Caption = jsonTasksDataWrapper.Caption,
                    CompanyName = jsonTasksDataWrapper.CompanyName,
                    TotalHoursPlanned = jsonTasksDataWrapper.TotalHoursPlanned,
                    TotalHoursBooked = jsonTasksDataWrapper.TotalHoursBooked
                };
            }
            else if (jsonProjectsDataWrapper != null)
            {
                // CompanyGuid is taken from the top-level data, not from the project object, and
                // an empty ProjectGuid makes the company name serve as ProjectName.
                result.Project = new ProjectItem
                {
                    ProjectGuid = jsonProjectsDataWrapper.ProjectGuid,
                    CompanyGuid = jsonResultWrapper.Data.CompanyGuid,
                    WorkCodes = GetWorkCodes(jsonProjectsDataWrapper.WorkCodes),
                    ProjectName = string.IsNullOrEmpty(jsonProjectsDataWrapper.ProjectGuid) ? jsonProjectsDataWrapper.CompanyName : jsonProjectsDataWrapper.ProjectName,
                    ProjectId = jsonProjectsDataWrapper.ProjectId
                };
            }

            return result;
        }
	}
}
