/*
 * Sends HTTP requests synchronously for COM callers. Each public verb method blocks on an
 * asynchronous helper that creates a new HttpClient, runs the authentication object, adds the
 * caller's headers, and builds the address as server + endpoint + path segments + query string.
 * The response body comes back as text. The status code and error message of the latest call are
 * kept in LastHttpCode and LastHttpErrorMessage; these are shared by every call on the instance,
 * and each request resets them first. A non-success status records the error message and rethrows
 * the HttpRequestException.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using VelraVel.COMModels;

namespace VelraVel.ApiClient
{
    /// <summary>
    /// Get starts at 1, so Post to Delete are 2 to 5; any other value falls to the default case,
    /// sends nothing and yields an empty string.
    /// </summary>
    public enum TypeHttpRequest
    {
        Get = 1,Post,Put,Patch,Delete
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.Guid("BAB438CF-07CE-4777-8D5D-540B32863252")]
    public class ApiClient : IAPIClient
    {
        // Serveur URL
        private string server = "";

        public string Server
        {
            get
            {
                return server;
            }

            set
            {
                server = value.TrimEnd('/', '\\');
            }
        }

        public IAPIAuthentification Authentification { get; set; }

        public int LastHttpCode { get; set; }

        /// <summary>
        /// Through IAPIClient this property is read-only; the public property on the class also has
        /// a setter.
        /// </summary>
        int IAPIClient.LastHttpCode
        {
            get
            {
                return LastHttpCode;
            }
        }

        public string LastHttpErrorMessage { get; set; }

        string IAPIClient.LastHttpErrorMessage
        {
            get
            {
                return LastHttpErrorMessage;
            }
        }

        /// <summary>
        /// auth may be null; Authenticate and Authorize then do nothing, and requests go out
        /// without credentials.
        /// </summary>
        public ApiClient(IAPIAuthentification auth) 
        {
            Authentification = auth;
        }

        /// <summary>
        /// Adds each header to DefaultRequestHeaders of the per-request client, so headers do not
        /// carry over between calls. Content headers such as Content-Type are rejected by
        /// HttpRequestHeaders.Add with InvalidOperationException.
        /// </summary>
        private void SetClientHeader(HttpClient apiClient, IAPIHeader requestHeader)
        {
            if (requestHeader != null)
            {
                foreach(ApiHeader header in requestHeader.Headers)
                {
                    apiClient.DefaultRequestHeaders.Add(header.Name, header.Value);
                }
            }
        }

        /// <summary>
        /// Builds the query string from Url-type entries in list order: the first gets '?' and each
        /// later one '&amp;'; e.g. "a=1" then "b=2" give "?a=1&amp;b=2". Values are appended as
        /// given, without escaping. Returns "" when Parameters is null or has no Url entries.
        /// </summary>
        private string GetUrlParameters(IAPIParameters Parameters)
        {

            string param = "";
            if (Parameters != null)
            {
                // The foreach casts each IAPIParameter to APIParameter, so an entry of another
                // implementing class throws InvalidCastException.
                foreach (APIParameter Parameter in Parameters.Parameters)
                {
                    if (Parameter.Type.Equals(ApiParameterType.Url))
                    {
                        if (param.Equals(""))
                        {
                            param = "?" + Parameter.Parameter;
                        }
                        else
                        {
                            param = param + "&" + Parameter.Parameter;
                        }
                    }
                }
            }
            return param;
        }

        /// <summary>
        /// A null body yields null content, so the request is sent without content. Otherwise the
        /// body's ToString is sent as UTF-8 with the application/json type.
        /// </summary>
        private HttpContent GetBodyContent(IAPIBody Body)
        {
            if (Body == null)
            {
                return null;
            }
            return new StringContent(Body.ToString(), Encoding.UTF8, ContentType.Application.JSON);
        }

        /// <summary>
        /// Builds path segments from Path-type entries in list order, each prefixed with '/'; e.g.
        /// "users" then "42" give "/users/42". This text goes between the endpoint and the query
        /// string and is not escaped.
        /// </summary>
        private string GetEndpointPath(IAPIParameters Parameters)
        {
            string param = "";
            if (Parameters != null)
            {
                foreach (APIParameter Parameter in Parameters.Parameters)
                {
                    if (Parameter.Type.Equals(ApiParameterType.Path))
                    {
                        if (param.Equals(""))
                        {
                            param = "/" + Parameter.Parameter;
                        }
                        else
                        {
                            param = param + "/" +  Parameter.Parameter;
                        }
                    }
                }
            }
            return param;
        }

        /// <summary>
        /// Runs before Authorize on every request; both hooks receive the same fresh HttpClient.
        /// </summary>
        private void Authenticate(HttpClient apiClient)
        {
            if (Authentification != null)
            {
                Authentification.Authenticate(apiClient);
            }
        }

        private void Authorize(HttpClient apiClient)
        {
            if (Authentification != null)
            {
                Authentification.Authorize(apiClient);
            }
        }

        /// <summary>
        /// Shared by all verb methods except GetStream. Authentication and headers are applied
        /// before the switch, so they apply to every verb.
        /// </summary>
        private async Task<string> SendRequest(TypeHttpRequest Method, string Endpoint, 
            IAPIHeader Header, IAPIParameters Parameters, IAPIBody Body)
        {
            using (var httpClient = new HttpClient())
            {
                // The reset comes first, so an empty or failed call never leaves the previous
                // call's code or message behind.
                LastHttpCode = 0;
                LastHttpErrorMessage = "";
                Authenticate(httpClient);
                Authorize(httpClient);
                // Caller headers are added after the authentication hooks have set theirs.
                SetClientHeader(httpClient, Header);
                // Stays null when Method matches no case, so the method returns "" and
                // LastHttpCode stays 0.
                HttpResponseMessage response = null;

                switch (Method)
                {
                    case TypeHttpRequest.Get:
                        // ConfigureAwait(false) lets the continuation resume off the caller's
                        // context. The public methods block on this task, and resuming on a
                        // blocked single-threaded context would deadlock.
                        response = await httpClient.GetAsync(Server + Endpoint + GetEndpointPath(Parameters) + GetUrlParameters(Parameters)).ConfigureAwait(false);
                        break;

                    case TypeHttpRequest.Post:
                        response = await httpClient.PostAsync(Server + Endpoint + GetEndpointPath(Parameters) + GetUrlParameters(Parameters), GetBodyContent(Body)).ConfigureAwait(false);
                        break;

                    case TypeHttpRequest.Put:
                        response = await httpClient.PutAsync(Server + Endpoint + GetEndpointPath(Parameters) + GetUrlParameters(Parameters), GetBodyContent(Body)).ConfigureAwait(false);
                        break;

                    case TypeHttpRequest.Patch:
                        // PATCH is sent with SendAsync and a hand-built HttpRequestMessage that
                        // carries the body as its content.
                        response = await httpClient.SendAsync(new HttpRequestMessage(new HttpMethod("PATCH"), Server + Endpoint + GetEndpointPath(Parameters) + GetUrlParameters(Parameters)) { Content = GetBodyContent(Body) }).ConfigureAwait(false);
                        break;

                    case TypeHttpRequest.Delete:
                        response = await httpClient.DeleteAsync(Server + Endpoint + GetEndpointPath(Parameters) + GetUrlParameters(Parameters)).ConfigureAwait(false);
                        break;

                    default:
                        break;
                }
                string message = "";
               
                if (response != null)
                {
                    // The code is recorded and the body read before the success check, so
                    // LastHttpCode holds the status even when an exception follows.
                    LastHttpCode = (int)response.StatusCode;
                    message = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    try
                    {
                        // Throws for any status outside 200-299. The message is stored and the
                        // same exception is rethrown with throw;, so the body read above is not
                        // returned in that case.
                        response.EnsureSuccessStatusCode();
                    }
                    catch (HttpRequestException exception)
                    {
                        LastHttpErrorMessage = exception.Message;
                        throw;
                    }
                }
                return message;
            }
        }

        /// <summary>
        /// Follows the same sequence as SendRequest and also reads the response as a string. The
        /// difference is that on failure LastHttpErrorMessage holds the exception message, then
        /// CRLF, then the response body text.
        /// </summary>
        private async Task<string> SendStreamRequest(TypeHttpRequest Method, string Endpoint,
            IAPIHeader Header, IAPIParameters Parameters, IAPIBody Body)
        {
            using (var httpClient = new HttpClient())
            {
                LastHttpCode = 0;
                LastHttpErrorMessage = "";
                Authenticate(httpClient);
                Authorize(httpClient);
                SetClientHeader(httpClient, Header);
                HttpResponseMessage response = null;
                switch (Method)
                {
                    case TypeHttpRequest.Get:
                        response = await httpClient.GetAsync(Server + Endpoint + GetEndpointPath(Parameters) + GetUrlParameters(Parameters)).ConfigureAwait(false);
                        break;

                    case TypeHttpRequest.Post:
                        response = await httpClient.PostAsync(Server + Endpoint + GetEndpointPath(Parameters) + GetUrlParameters(Parameters), null).ConfigureAwait(false);
                        break;

                    case TypeHttpRequest.Put:
                        response = await httpClient.PutAsync(Server + Endpoint + GetEndpointPath(Parameters) + GetUrlParameters(Parameters), null).ConfigureAwait(false);
                        break;

                    case TypeHttpRequest.Patch:
                        throw new NotImplementedException();

                    case TypeHttpRequest.Delete:
                        response = await httpClient.DeleteAsync(Server + Endpoint + GetEndpointPath(Parameters) + GetUrlParameters(Parameters)).ConfigureAwait(false);
                        break;

                    default:
                        break;
                }

                string message = "";

                if (response != null)
                {
                    LastHttpCode = (int)response.StatusCode;
                    message = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    try
                    {
                        response.EnsureSuccessStatusCode();
                    }
                    catch (HttpRequestException exception)
                    {
                        LastHttpErrorMessage = exception.Message + "\r\n" + message;
                        throw;
                    }

                }
                return message;
            }
        }
        /// <summary>
        /// Blocks until the request completes. GetAwaiter().GetResult() rethrows the original
        /// exception, such as HttpRequestException, rather than wrapping it in AggregateException.
        /// </summary>
        public string Get(string Endpoint, IAPIHeader Header, IAPIParameters Parameters)
        {
            return SendRequest(TypeHttpRequest.Get, Endpoint, Header, Parameters, null).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Body may be null; the POST is then sent without content.
        /// </summary>
        public string Post(string Endpoint, IAPIHeader Header, IAPIParameters Parameters, IAPIBody Body)
        {
            return SendRequest(TypeHttpRequest.Post, Endpoint, Header, Parameters, Body).GetAwaiter().GetResult();
        }

        public string Put(string Endpoint, IAPIHeader Header, IAPIParameters Parameters, IAPIBody Body)
        {
            return SendRequest(TypeHttpRequest.Put, Endpoint, Header, Parameters, Body).GetAwaiter().GetResult();
        }

        public string Patch(string Endpoint, IAPIHeader Header, IAPIParameters Parameters, IAPIBody Body)
        {
            return SendRequest(TypeHttpRequest.Patch, Endpoint, Header, Parameters, Body).GetAwaiter().GetResult();
        }

        public string Delete(string Endpoint, IAPIHeader Header, IAPIParameters Parameters)
        {
            return SendRequest(TypeHttpRequest.Delete, Endpoint, Header, Parameters, null).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Not declared on IAPIClient, so COM callers reach it only through the class's AutoDual
        /// interface.
        /// </summary>
        public string GetStream(string Endpoint, IAPIHeader Header, IAPIParameters Parameters)
        {
            return SendStreamRequest(TypeHttpRequest.Get, Endpoint, Header, Parameters, null).GetAwaiter().GetResult();
        }
    }

    /// <summary>
    /// MIME type constants; GetBodyContent uses Application.JSON for every body.
    /// </summary>
    public static class ContentType
    {
        static public class Application
        {
            public const string JSON = "application/json";
            public const string XML = "application/xml";
            public const string PDF = "application/pdf";
            public const string FormUrlEncode = "application/x-www-form-urlencoded";
        }

        static public class Text
        {
            public const string Plain = "text/plain";
            public const string Html = "text/html";
            public const string css = "text/css";
            public const string javascript = "text/javascript";
        }
    }
}
