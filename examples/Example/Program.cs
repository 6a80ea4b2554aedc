/*
 * Drives one ApiClient through each of its call kinds against a server and prints the status code
 * and answer text of each. The server is the first argument, or by default the echo server's own
 * default prefix. One header set and one parameter set are shared by every call. A last request
 * carrying status=404 shows how a failed call throws and leaves its code and message on the
 * client.
 */
using System;
using System.Net;
using VelraVel.ApiClient;
using VelraVel.COMModels;

namespace Example
{
    public class Item : APIJsonBody
    {
        public string Name { get; set; }
        public int Qty { get; set; }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            var client = new ApiClient(new AuthorizationExternalBearerToken("example-token"));
            // Server is set before any call is made, and the first argument overrides the default
            // address.
            client.Server = args.Length > 0 ? args[0] : "http://127.0.0.1:8080/";

            var header = new ApiStandardHeader();
            header.AddHeader("X-Client", "VelraVel example");
            header.AddHeader(HttpRequestHeader.Accept, "text/plain");

            var parameters = new ApiParameters();
            // Path parameters follow the call's path and Url parameters go after a question mark,
            // so Get here asks for /items/42?lang=en.
            parameters.AddParameters(ApiParameterType.Path, "42");
            parameters.AddParameters(ApiParameterType.Url, "lang=en");

            var item = new Item { Name = "pen", Qty = 3 };

            // Arguments are evaluated before Show runs, so the LastHttpCode it prints belongs to
            // the call just made.
            Show(client, "Get", client.Get("/items", header, parameters));
            Show(client, "Post", client.Post("/items", header, parameters, item));
            Show(client, "Put", client.Put("/items", header, parameters, item));
            Show(client, "Patch", client.Patch("/items", header, parameters, item));
            Show(client, "Delete", client.Delete("/items", header, parameters));
            Show(client, "GetStream", client.GetStream("/files", header, parameters));

            var missing = new ApiParameters();
            // The echo server answers with the status given in this query parameter.
            missing.AddParameters(ApiParameterType.Url, "status=404");
            // The client throws for a 404 answer, and the catch prints the code and message it
            // recorded.
            try
            {
                client.Get("/missing", header, missing);
            }
            catch (Exception)
            {
                Console.WriteLine("== Get /missing: " + client.LastHttpCode + ", " + client.LastHttpErrorMessage);
            }
        }

        private static void Show(ApiClient client, string call, string answer)
        {
            Console.WriteLine("== " + call + ": " + client.LastHttpCode);
            Console.WriteLine(answer);
        }
    }
}
