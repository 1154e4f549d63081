/*
 * Sends form-encoded POST requests over HTTPS and reports the outcome as a WebServiceResponse
 * instead of throwing. FetchResponseAsync returns the reply body as Message, or sets Failed with a
 * readable message when anything goes wrong; CheckResponseAsync only tells whether an empty POST
 * succeeds. Each call creates and disposes its own HttpClient, so no state is shared between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

using Jalvilia.Urenadministratie.Services.Response;


namespace Jalvilia.Urenadministratie.Services
{
    public static class WebServiceHandler
	{
        public static async Task<WebServiceResponse> FetchResponseAsync(string baseUrl, string reqUrl, Dictionary<string, string> urlStringValues, 
            Dictionary<string, string> urlIntValues = null, Dictionary<string, string> headerKeyValues = null)
		{
			WebServiceResponse result = new WebServiceResponse();

			try
			{
                using (HttpClient client = new HttpClient())
                { 
                    string baseSSLUrl = baseUrl;

                    if (!baseSSLUrl.StartsWith("https://"))
                    {
                        if (baseSSLUrl.StartsWith("http://"))
                            baseSSLUrl = baseSSLUrl.Replace("http://", "https://");
                        else
                            baseSSLUrl = string.Format("https://{0}", baseSSLUrl);
                    }

                    // An unparsable address makes the Uri constructor throw UriFormatException, a
                    // FormatException, which the first catch turns into the wrong-format message.
                    client.BaseAddress = new Uri(baseSSLUrl);

                    // add possible key values to the header
                    if (headerKeyValues != null)
                    {
                        foreach (KeyValuePair<string, string> keyValue in headerKeyValues)
                            client.DefaultRequestHeaders.Add(keyValue.Key, keyValue.Value);
                    }

                    // urlStringValues must not be null, since a null dictionary makes this
                    // constructor throw and the general catch reports it.
                    HttpContent content = new FormUrlEncodedContent(urlStringValues);

                    // Integer parameters are appended to the query string without URL encoding:
                    // reqUrl "add" with hours=1 and minutes=30 becomes "add/?hours=1&minutes=30".
                    if (urlIntValues != null)
                    {
                        string intParameters = "";

                        foreach (KeyValuePair<string, string> keyValue in urlIntValues)
                        {
                            if (!string.IsNullOrEmpty(intParameters))
                                intParameters += "&";

                            intParameters = string.Format("{0}{1}={2}", intParameters, keyValue.Key, keyValue.Value);
                        }

                        reqUrl = string.Format("{0}/?{1}", reqUrl, intParameters);
                    }

                    HttpResponseMessage response = await client.PostAsync(reqUrl, content);
                    // A non-success status throws HttpRequestException here, which the general
                    // catch reports with its message.
                    response.EnsureSuccessStatusCode();

                    result.Message = await response.Content.ReadAsStringAsync();
                }
			}
			catch (FormatException)
			{
				result.Failed = true;
				result.Message = string.Format("Verbinding mislukt - Ingevoerde webservice adres is onjuist (verkeerde formaat)");
			}
			catch (WebException webEx)
			{
				result.Failed = true;

                string message = "Er kan geen verbinding worden gemaakt met het opgegeven webservice adres";

                // Maps a few WebException statuses to specific messages; any other status keeps
                // the generic no-connection text.
                if (webEx.Status == WebExceptionStatus.ConnectFailure)
                    message = "Verbinding mislukt - Geen contact kunnen leggen met de webservice";
                else if (webEx.Status == WebExceptionStatus.MessageLengthLimitExceeded)
                    message = "Verbinding mislukt - Bericht is te lang om verstuurd te worden naar of ontvangen te worden van de webservice";
                else if (webEx.Status == WebExceptionStatus.Pending)
                    message = "Verbinding mislukt - Bezig met wachten om webservice te kunnen bereiken";
                else if (webEx.Status == WebExceptionStatus.RequestCanceled)
                    message = "Verbinding mislukt - Request is geannuleerd";
                else if (webEx.Status == WebExceptionStatus.SendFailure)
                    message = "Verbinding mislukt - Complete bericht kan niet verstuurd worden naar de webservice";

                result.Message = message;
			}
			catch (Exception ex)
			{
				result.Failed = true;
				result.Message = string.Format("Verbinding mislukt - {0}", ex.Message);
			}

			return result;
		}


        /// <summary>
        /// Returns true only when an empty POST to reqUrl on the HTTPS-forced base address answers
        /// with a success status; any exception, including a malformed address, yields false.
        /// </summary>
        public static async Task<bool> CheckResponseAsync(string baseUrl, string reqUrl)
        {
            bool result = false;

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    string baseSSLUrl = baseUrl;

                    if (!baseSSLUrl.StartsWith("https://"))
                    {
                        if (baseSSLUrl.StartsWith("http://"))
                            baseSSLUrl = baseSSLUrl.Replace("http://", "https://");
                        else
                            baseSSLUrl = string.Format("https://{0}", baseSSLUrl);
                    }

                    client.BaseAddress = new Uri(baseSSLUrl);

                    HttpResponseMessage response = await client.PostAsync(reqUrl, new StringContent(""));
                    result = response.IsSuccessStatusCode;
                }
            }
            catch (Exception)
            {
            }

            return result;
        }
	}
}
