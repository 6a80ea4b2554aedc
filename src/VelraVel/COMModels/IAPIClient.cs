/*
 * COM-visible contract for a synchronous REST client. Each verb takes an endpoint with optional
 * headers and parameters and returns the response body as text. The status code and any error
 * message of the latest call stay readable afterwards.
 */
using VelraVel.ApiClient;
using System;

namespace VelraVel.COMModels
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("B2B15636-1D1E-40AB-893B-B62313EDAFEB")]
    public interface IAPIClient
    {
        IAPIAuthentification Authentification { get; set;  }

        int LastHttpCode { get;  }

        string LastHttpErrorMessage { get; }

        string Get(string Endpoint, IAPIHeader Header, IAPIParameters Parameters);
        string Post(string Endpoint, IAPIHeader Header, IAPIParameters Parameters, IAPIBody Body);
        string Put(string Endpoint, IAPIHeader Header, IAPIParameters Parameters, IAPIBody Body);
        string Patch(string Endpoint, IAPIHeader Header, IAPIParameters Parameters, IAPIBody Body);
        string Delete(string Endpoint, IAPIHeader Header, IAPIParameters Parameters);
    }
}
