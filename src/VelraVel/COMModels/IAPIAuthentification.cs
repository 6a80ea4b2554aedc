/*
 * Plugs credentials into ApiClient, which calls Authenticate and then Authorize on each new
 * HttpClient before adding caller headers.
 */
using VelraVel.ApiClient;
using System;
using System.Net.Http;

namespace VelraVel.COMModels
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("E78E9426-6D3C-4409-9661-1A8E35584F02")]
    public interface IAPIAuthentification
    {
        string AuthServer { get; set; }
        void Authenticate(HttpClient client);
        void Authorize(HttpClient client);
    }
}
