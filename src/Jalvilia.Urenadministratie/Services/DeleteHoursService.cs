/*
 * Deletes one booked-hours registration: its ID is the only parameter, and a successful reply
 * becomes a BaseResult carrying the server's response text.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Jalvilia.Urenadministratie.Model;
using Jalvilia.Urenadministratie.ServiceParameters;
using Jalvilia.Urenadministratie.Services.Response;


namespace Jalvilia.Urenadministratie.Services
{
    public class DeleteHoursService : BaseService
	{
        /// <summary>
        /// The delete call names the ID registrationID, unlike the urenregistratieID key used by
        /// the details and edit services.
        /// </summary>
        protected const string UrlParameterBookedHoursID = "registrationID";


        public DeleteHoursService(bool deviceIsAndroid) : base(deviceIsAndroid)
        {
        }


        public override async Task<BaseResult> DoRequest(BaseUrlParams urlParams)
        {
            return await DoRequest<JsonSuccessResultWrapper>(urlParams);
        }


        protected override Dictionary<string, string> GetIntegerUrlParams(BaseUrlParams urlParams)
        {
            DeleteHoursUrlParams deleteHoursUrlParams = urlParams as DeleteHoursUrlParams;
            Dictionary<string, string> result = new Dictionary<string, string>();

            result.Add(UrlParameterBookedHoursID, deleteHoursUrlParams.BookedHoursID);

            return result;
        }


        protected override BaseResult GetParsedResult(JsonResultWrapper jsonResponse)
        {
            // jsonResponse must be the JsonSuccessResultWrapper requested in DoRequest; the result
            // is always marked as not failed.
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
