/*
 * The outcome of a fetch. Failed starts false, and Message holds the reply body or the failure
 * text.
 */
namespace Jalvilia.Urenadministratie.Services.Response
{
    public class WebServiceResponse
    {
        public WebServiceResponse()
        {
            this.Failed = false;
        }
        public string Message { get; set; }
        public bool Failed { get; set; }
    }
}
