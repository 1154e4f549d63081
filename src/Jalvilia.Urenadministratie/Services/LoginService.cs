/*
 * Logs a user in with username and password. It returns the server version and the user's GUID as
 * UserCredentials.
 */
using Jalvilia.Urenadministratie.Model;
using Jalvilia.Urenadministratie.ServiceParameters;
using Jalvilia.Urenadministratie.Services.Response;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalvilia.Urenadministratie.Services
{
    public class LoginService : BaseService
    {
        public LoginService(bool deviceIsAndroid)
            : base(deviceIsAndroid)
        {
        }
        /// <summary>
        /// Deserializes into the login wrapper so GetParsedResult can read its data section.
        /// </summary>
        public override async Task<BaseResult> DoRequest(BaseUrlParams urlParams)
        {
            return await this.DoRequest<JsonLoginResultWrapper>(urlParams);
        }
        /// <summary>
        /// Builds its own dictionary instead of extending the base one, so no userGuid is sent. The
        /// GUID is what this call returns.
        /// </summary>
        protected override Dictionary<string, string> GetTextualUrlParams(BaseUrlParams urlParams)
        {
            var result = new Dictionary<string, string>();
            result.Add(BaseService.UrlParameterUsername, urlParams.Username);
            result.Add(BaseService.UrlParameterPassword, urlParams.Password);
            return result;
        }
        protected override BaseResult GetParsedResult(JsonResultWrapper jsonResponse)
        {
            // The version becomes ServerVersion and the employeeGuid becomes UserGuid.
            var loginResult = jsonResponse as JsonLoginResultWrapper;
            return new UserCredentials
            {
                ServerVersion = loginResult.Data.Version,
                UserGuid = loginResult.Data.EmployeeGuid
            };
        }
    }
}
