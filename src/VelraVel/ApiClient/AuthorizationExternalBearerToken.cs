/*
 * Supplies a token obtained elsewhere as a bearer credential. Authenticate does nothing, and
 * Authorize adds an Authorization header carrying "Bearer " and the stored token to each request's
 * client.
 */
using System;
using System.Net;
using System.Net.Http;
using VelraVel.COMModels;

namespace VelraVel.ApiClient
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.Guid("DC2F1767-9635-46D1-BD9F-248E319892E4")]
    public class AuthorizationExternalBearerToken : IAPIAuthentification
    {
        public string Token { get; set; }
        public string AuthServer { get; set; }

        public AuthorizationExternalBearerToken(string token)
        {
            Token = token;
       }

        public void Authenticate(HttpClient client)
        {
         }

        public void Authorize(HttpClient client)
        {
            // HttpRequestHeader.Authorization.ToString() gives the header name "Authorization".
            // Token is read at call time, so changing it affects later requests.
            client.DefaultRequestHeaders.Add(HttpRequestHeader.Authorization.ToString(), "Bearer " + Token);
        }
    }
}
