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
        public override async Task<BaseResult> DoRequest(BaseUrlParams urlParams)
        {
            var result = await this.DoRequest<JsonLoginResultWrapper>(urlParams);
            return result;
        }
        protected override Dictionary<string, string> GetTextualUrlParams(BaseUrlParams urlParams)
        {
            var result = new Dictionary<string, string>();
            result.Add(BaseService.UrlParameterUsername, urlParams.Username);
            result.Add(BaseService.UrlParameterPassword, urlParams.Password);
            return result;
        }
        protected override BaseResult GetParsedResult(JsonResultWrapper jsonResponse)
        {
            var loginResult = jsonResponse as JsonLoginResultWrapper;
            var employeeGuid = loginResult.Data.EmployeeGuid;
            var result = new UserCredentials
            {
                ServerVersion = loginResult.Data.Version,
                UserGuid = employeeGuid
            };
            return result;
        }
    }
}
