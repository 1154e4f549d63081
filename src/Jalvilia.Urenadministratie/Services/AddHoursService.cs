/*
 * Adds an hours booking through the web service: DoRequest names JsonSuccessResultWrapper as the
 * response type, and the protected overrides supply the parameter sets and the parsed result to
 * the base class. A booking targets either a company, with project and task sent empty, or a
 * project with an optional task. The duration is either hours plus minutes or a start and stop
 * time, and both parameter builders apply the same test so they never disagree.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Jalvilia.Urenadministratie.Model;
using Jalvilia.Urenadministratie.ServiceParameters;
using Jalvilia.Urenadministratie.Services.Response;


namespace Jalvilia.Urenadministratie.Services
{
    public class AddHoursService : BaseService
	{
        protected const string UrlParameterTaskGuid = "taskGuid";
        protected const string UrlParameterProjectGuid = "projectGuid";
        protected const string UrlParameterWorkCodeGuid = "workCodeGuid";
        protected const string UrlParameterCompanyGuid = "bedrijfRef";
        protected const string UrlParameterBookDate = "boekDatum";
        protected const string UrlParameterStartTime = "startTime";
        protected const string UrlParameterEndTime = "stopTime";
        protected const string UrlParameterDescription = "description";
        protected const string UrlParameterHours = "hours";
        protected const string UrlParameterMinutes = "minutes";
        protected const string UrlParameterKilometers = "kilometers";


        public AddHoursService(bool deviceIsAndroid) : base(deviceIsAndroid)
        {
        }


        public override async Task<BaseResult> DoRequest(BaseUrlParams urlParams)
        {
            return await DoRequest<JsonSuccessResultWrapper>(urlParams);
        }


        /// <summary>
        /// Adds to the base class's textual parameters, so Dictionary.Add throws if the base
        /// already used any of these keys; urlParams must be an AddHoursUrlParams, since the
        /// as-cast gives null for any other type.
        /// </summary>
        protected override Dictionary<string, string> GetTextualUrlParams(BaseUrlParams urlParams)
        {
            Dictionary<string, string> result = base.GetTextualUrlParams(urlParams);
            AddHoursUrlParams addHoursUrlParams = urlParams as AddHoursUrlParams;

            result.Add(UrlParameterBookDate, ConvertDateTime2TextualDate(addHoursUrlParams.BookDate));
            result.Add(UrlParameterDescription, addHoursUrlParams.Description);
            result.Add(UrlParameterWorkCodeGuid, addHoursUrlParams.WorkCodeGuid);

            // A set CompanyGuid wins: ProjectGuid and TaskGuid are then sent as empty strings
            // whatever they hold.
            if (!string.IsNullOrEmpty(addHoursUrlParams.CompanyGuid))
            {
                result.Add(UrlParameterCompanyGuid, addHoursUrlParams.CompanyGuid);
                result.Add(UrlParameterProjectGuid, "");
                result.Add(UrlParameterTaskGuid, "");
            }
            else
            {
                result.Add(UrlParameterCompanyGuid, "");
                result.Add(UrlParameterProjectGuid, addHoursUrlParams.ProjectGuid);

                if (!string.IsNullOrEmpty(addHoursUrlParams.TaskGuid))
                    result.Add(UrlParameterTaskGuid, addHoursUrlParams.TaskGuid);
                else
                    result.Add(UrlParameterTaskGuid, "");
            }

            // Both Hours and Minutes must be non-empty for an hours-plus-minutes duration; Hours
            // "2" with Minutes "" falls to the else branch and sends the formatted start and stop
            // times instead.
            if (!string.IsNullOrEmpty(addHoursUrlParams.Hours) && !string.IsNullOrEmpty(addHoursUrlParams.Minutes))
            {
                result.Add(UrlParameterStartTime, "");
                result.Add(UrlParameterEndTime, "");
            }
            else
            {
                result.Add(UrlParameterStartTime, ConvertTimeSpan2TextualTime(addHoursUrlParams.StartTime));
                result.Add(UrlParameterEndTime, ConvertTimeSpan2TextualTime(addHoursUrlParams.StopTime));
            }

            return result;
        }


        /// <summary>
        /// Built from scratch without base parameters, using the same test as GetTextualUrlParams:
        /// Hours "1" and Minutes "30" give hours=1 and minutes=30, while if either is empty both
        /// are sent as "0".
        /// </summary>
        protected override Dictionary<string, string> GetIntegerUrlParams(BaseUrlParams urlParams)
        {
            AddHoursUrlParams addHoursUrlParams = urlParams as AddHoursUrlParams;
            Dictionary<string, string> result = new Dictionary<string, string>();
            
            if (!string.IsNullOrEmpty(addHoursUrlParams.Hours) && !string.IsNullOrEmpty(addHoursUrlParams.Minutes))
            {
                result.Add(UrlParameterHours, addHoursUrlParams.Hours);
                result.Add(UrlParameterMinutes, addHoursUrlParams.Minutes);
            }
            else
            {
                result.Add(UrlParameterHours, "0");
                result.Add(UrlParameterMinutes, "0");
            }

            // An empty Kilometers value is left out rather than sent as zero.
            if (!string.IsNullOrEmpty(addHoursUrlParams.Kilometers))
                result.Add(UrlParameterKilometers, addHoursUrlParams.Kilometers);

            return result;
        }


        /// <summary>
        /// Always reports success with the server's response text; jsonResponse must be the
        /// JsonSuccessResultWrapper requested in DoRequest.
        /// </summary>
        protected override BaseResult GetParsedResult(JsonResultWrapper jsonResponse)
        {
            JsonSuccessResultWrapper jsonResultWrapper = jsonResponse as JsonSuccessResultWrapper;

            return new BaseResult
            {
                Failed = false,
                LoginFailed = false,
                Message = jsonResultWrapper.Data.Response
            };
        }
    }
}
