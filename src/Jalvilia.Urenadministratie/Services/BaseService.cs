/*
 * Runs the web requests of its subclasses and turns each reply into a result object. A subclass
 * passes its JSON wrapper type to the generic DoRequest. That method gathers URL parameters and
 * headers through overridable hooks, fetches the reply and checks it for a server-reported error.
 * Otherwise it deserializes the reply and hands it to the subclass's GetParsedResult. Failures
 * after the reply arrives come back as a BaseResult with Failed set rather than as exceptions.
 * Static helpers convert dates, times and work codes between the app's types and the service's
 * text.
 */
using Jalvilia.Urenadministratie.Model;
using Jalvilia.Urenadministratie.ServiceParameters;
using Jalvilia.Urenadministratie.Services.Response;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalvilia.Urenadministratie.Services
{
    public abstract class BaseService
    {
        private const int JsonErrorCodeLoginFailed = 2;
        private const string ParseErrorMessage = "Resultaat van web service parsen is mislukt: {0}";
        private const string JsonErrorMessage = "Een fout trad op bij het parsen van JSON data: {0}";
        /// <summary>
        /// Both markers must appear verbatim in the reply text. The error check therefore only
        /// matches JSON written without spaces after the colons.
        /// </summary>
        private const string JsonParameterErrorCode = @"""data"":{""errorcode"":";
        private const string JsonParameterError = @",""error"":""";
        private readonly string PlatformTypeHeaderValue;

        protected const string UrlHeaderClientIdentifier = "x-client-identifier";
        protected const string UrlParameterUsername = "username";
        protected const string UrlParameterPassword = "password";
        protected const string UrlParameterUserGuid = "userGuid";

        protected abstract BaseResult GetParsedResult(JsonResultWrapper jsonResponse);

        public BaseService(bool deviceIsAndroid)
        {
            // GetHeaderKeyValues sends this value as the x-client-identifier header on every
            // request.
            PlatformTypeHeaderValue = deviceIsAndroid ? "JalviLia_android_1" : "JalviLia_ios_1";
        }
        protected static string ConvertDateTime2TextualDate(DateTime date)
        {
            return date.ToString("yyyy-MM-dd");
        }
        protected static string ConvertTimeSpan2TextualTime(TimeSpan time)
        {
            // Gives the zero-padded hours component and the minutes, so 8 hours 5 minutes becomes
            // "08:05".
            return time.ToString(@"hh\:mm");
        }
        /// <summary>
        /// Reads the number between the first "(" and the first ")" as milliseconds after the 1970
        /// reference point, so text such as "(86400000)" gives one day after it. Missing
        /// parentheses or a non-numeric inner text leave default(DateTime).
        /// </summary>
        protected static DateTime ConvertJsonDate2DateTime(string jsonDate)
        {
            DateTime result = default(DateTime);
            int begin = jsonDate.IndexOf("(");
            int end = jsonDate.IndexOf(")");
            if (begin >= 0 && end >= 0 && end > begin)
            {
                string milliSecondsText = jsonDate.Substring(begin + 1, (end - (begin + 1)));
                double milliSeconds = 0;
                if (double.TryParse(milliSecondsText, out milliSeconds))
                {
                    // Add to the reference point
                    result = new DateTime(1970, 1, 1).AddMilliseconds(milliSeconds);
                }
            }
            return result;
        }
        /// <summary>
        /// IsDefaultWorkCode is numeric text: "1" gives true and any other number gives false.
        /// Non-numeric text makes int.Parse throw, and DoRequest reports that as a parse failure.
        /// </summary>
        protected static List<WorkCodeItem> GetWorkCodes(List<JsonWorkCodeWrapper> jsonWorkCodes)
        {
            var result = new List<WorkCodeItem>(jsonWorkCodes.Count);
            foreach (var item in jsonWorkCodes)
            {
                var model = new WorkCodeItem
                {
                    WorkCodeGuid = item.WorkCodeGuid,
                    WorkCodeName = item.WorkCodeName,
                    CanBookTravelDistance = item.CanBookTravelDistance,
                    IsDefaultWorkCode = (int.Parse(item.IsDefaultWorkCode) == 1)
                };
                result.Add(model);
            }
            return result;
        }
        /// <summary>
        /// The parameter hooks and the fetch run outside the try block, so an exception from them
        /// reaches the caller. Only problems after the reply arrives become failed results.
        /// </summary>
        protected async Task<BaseResult> DoRequest<JsonResultType>(BaseUrlParams urlParams)
        {
            BaseResult result = null;
            var textualParams = this.GetTextualUrlParams(urlParams);
            var integerParams = this.GetIntegerUrlParams(urlParams);
            var headerParams = this.GetHeaderKeyValues(urlParams);
            var webResponse = await WebServiceHandler.FetchResponseAsync(urlParams.BaseUrl, urlParams.RequestUrl, textualParams, integerParams, headerParams);
            // A transport failure keeps the handler's message and is never counted as a failed
            // login.
            if (webResponse.Failed == true)
            {
                result = new BaseResult
                {
                    Failed = true,
                    LoginFailed = false,
                    Message = webResponse.Message
                };
            }
            else
            {
                try
                {
                    // This first pass uses the common wrapper only to read TotalNumberOfRecords.
                    // It happens before choosing which type to deserialize into.
                    var defaultResult = JsonConvert.DeserializeObject<JsonResultWrapper>(webResponse.Message);
                    // It's possible that an error occurred e.g. login failed. Check json for errors
                    if (defaultResult.TotalNumberOfRecords == 0 && webResponse.Message.Contains(JsonParameterErrorCode) && webResponse.Message.Contains(JsonParameterError))
                    {
                        // An errorcode equal to JsonErrorCodeLoginFailed (2) marks a failed login.
                        // The server's error text becomes the message.
                        var errorResult = JsonConvert.DeserializeObject<JsonErrorResultWrapper>(webResponse.Message);
                        result = new BaseResult
                        {
                            Failed = true,
                            LoginFailed = (errorResult.Data.ErrorCode == JsonErrorCodeLoginFailed),
                            Message = errorResult.Data.Error
                        };
                    }
                    else
                    {
                        // Deserialized as the subclass's own wrapper type and passed to its
                        // parser. An exception thrown while parsing lands in the catch blocks
                        // below.
                        var jsonResult = JsonConvert.DeserializeObject<JsonResultType>(webResponse.Message) as JsonResultWrapper;
                        result = GetParsedResult(jsonResult);
                    }
                }
                catch (JsonException je)
                {
                    // Json.NET errors get the JSON message. This catch must stay before the
                    // general one, which would otherwise take them.
                    result = new BaseResult
                    {
                        Failed = true,
                        LoginFailed = false,
                        Message = string.Format(JsonErrorMessage, je.Message)
                    };
                }
                catch (Exception e)
                {
                    // Any other exception becomes a parse failure, such as a null or badly
                    // formatted field met by a subclass parser.
                    result = new BaseResult
                    {
                        Failed = true,
                        LoginFailed = false,
                        Message = string.Format(ParseErrorMessage, e.Message)
                    };
                }
            }
            return result;
        }
        public virtual async Task<BaseResult> DoRequest(BaseUrlParams urlParams)
        {
            return await this.DoRequest<JsonResultWrapper>(urlParams);
        }
        protected virtual Dictionary<string, string> GetIntegerUrlParams(BaseUrlParams urlParams)
        {
            // Let child classes decide
            return null;
        }
        /// <summary>
        /// The base parameters are username, password and userGuid. The booked-hours, projects and
        /// tasks services extend this dictionary, while LoginService builds its own without
        /// userGuid.
        /// </summary>
        protected virtual Dictionary<string, string> GetTextualUrlParams(BaseUrlParams urlParams)
        {
            var result = new Dictionary<string, string>();
            result.Add(BaseService.UrlParameterUsername, urlParams.Username);
            result.Add(BaseService.UrlParameterPassword, urlParams.Password);
            result.Add(BaseService.UrlParameterUserGuid, urlParams.UserGuid);
            return result;
        }
        protected virtual Dictionary<string, string> GetHeaderKeyValues(BaseUrlParams urlParams)
        {
            var result = new Dictionary<string, string>();
            result.Add(BaseService.UrlHeaderClientIdentifier, this.PlatformTypeHeaderValue);
            return result;
        }
        /// <summary>
        /// Checks only the base and request URL through the handler, without parameters or headers.
        /// </summary>
        public async Task<bool> IsValidRequest(BaseUrlParams urlParams)
        {
            return await WebServiceHandler.CheckResponseAsync(urlParams.BaseUrl, urlParams.RequestUrl);
        }
    }
}
