/*
 * Changes an existing booking with the same rules as adding one, and also sends the registration
 * ID among the integer parameters. DoRequest expects a JsonSuccessResultWrapper, and the protected
 * overrides hand the parameter sets and the parsed result to the base class. The target is either
 * a company, with project and task sent empty, or a project with an optional task, and the
 * duration is either hours plus minutes or a start and stop time. Both builders test Hours and
 * Minutes the same way, and this logic mirrors AddHoursService, so the two must be kept in step.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Jalvilia.Urenadministratie.Model;
using Jalvilia.Urenadministratie.ServiceParameters;
using Jalvilia.Urenadministratie.Services.Response;


namespace Jalvilia.Urenadministratie.Services
{
    public class EditHoursService : BaseService
	{
        protected const string UrlParameterBookedHoursID = "urenregistratieID";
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


        public EditHoursService(bool deviceIsAndroid) : base(deviceIsAndroid)
        {
        }


        public override async Task<BaseResult> DoRequest(BaseUrlParams urlParams)
        {
            return await DoRequest<JsonSuccessResultWrapper>(urlParams);
        }


        /// <summary>
        /// Adds to the base class's textual parameters, so Dictionary.Add throws on any key the
        /// base already set; urlParams must be an EditHoursUrlParams or the as-cast yields null.
        /// </summary>
        protected override Dictionary<string, string> GetTextualUrlParams(BaseUrlParams urlParams)
        {
            Dictionary<string, string> result = base.GetTextualUrlParams(urlParams);
            EditHoursUrlParams editHoursUrlParams = urlParams as EditHoursUrlParams;

            result.Add(UrlParameterBookDate, ConvertDateTime2TextualDate(editHoursUrlParams.BookDate));
            result.Add(UrlParameterDescription, editHoursUrlParams.Description);
            result.Add(UrlParameterWorkCodeGuid, editHoursUrlParams.WorkCodeGuid);

            // When CompanyGuid is set, ProjectGuid and TaskGuid are replaced by empty strings;
            // otherwise a null or empty TaskGuid is likewise sent as empty.
            if (!string.IsNullOrEmpty(editHoursUrlParams.CompanyGuid))
            {
                result.Add(UrlParameterCompanyGuid, editHoursUrlParams.CompanyGuid);
                result.Add(UrlParameterProjectGuid, "");
                result.Add(UrlParameterTaskGuid, "");
            }
            else
            {
                result.Add(UrlParameterCompanyGuid, "");
                result.Add(UrlParameterProjectGuid, editHoursUrlParams.ProjectGuid);

                if (!string.IsNullOrEmpty(editHoursUrlParams.TaskGuid))
                    result.Add(UrlParameterTaskGuid, editHoursUrlParams.TaskGuid);
                else
                    result.Add(UrlParameterTaskGuid, "");
            }

            // Only when both Hours and Minutes are non-empty are start and stop sent empty;
            // otherwise they carry the formatted times.
            if (!string.IsNullOrEmpty(editHoursUrlParams.Hours) && !string.IsNullOrEmpty(editHoursUrlParams.Minutes))
            {
                result.Add(UrlParameterStartTime, "");
                result.Add(UrlParameterEndTime, "");
            }
            else
            {
                result.Add(UrlParameterStartTime, ConvertTimeSpan2TextualTime(editHoursUrlParams.StartTime));
                result.Add(UrlParameterEndTime, ConvertTimeSpan2TextualTime(editHoursUrlParams.StopTime));
            }

            return result;
        }


        protected override Dictionary<string, string> GetIntegerUrlParams(BaseUrlParams urlParams)
        {
            EditHoursUrlParams editHoursUrlParams = urlParams as EditHoursUrlParams;
            Dictionary<string, string> result = new Dictionary<string, string>();

            // The registration ID identifies which existing booking is changed.
            result.Add(UrlParameterBookedHoursID, editHoursUrlParams.BookedHoursID);

            // Matches the test in GetTextualUrlParams: with Hours "3" and Minutes "", hours and
            // minutes are both sent as "0" and the start and stop times define the duration.
            if (!string.IsNullOrEmpty(editHoursUrlParams.Hours) && !string.IsNullOrEmpty(editHoursUrlParams.Minutes))
            {
                result.Add(UrlParameterHours, editHoursUrlParams.Hours);
                result.Add(UrlParameterMinutes, editHoursUrlParams.Minutes);
            }
            else
            {
                result.Add(UrlParameterHours, "0");
                result.Add(UrlParameterMinutes, "0");
            }

            if (!string.IsNullOrEmpty(editHoursUrlParams.Kilometers))
                result.Add(UrlParameterKilometers, editHoursUrlParams.Kilometers);

            return result;
        }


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
