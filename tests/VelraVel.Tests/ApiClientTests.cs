/*
 * Runs ApiClient against an in-process echo server and checks the request line, headers and body
 * the client sent, read back from the echoed text. It also checks what LastHttpCode and
 * LastHttpErrorMessage hold afterwards. The server starts once, when the static field is first
 * initialised, on a free loopback port. Every test builds its own client against it. Parameters
 * puts the path segments items and 42 on each call, so expected request lines read like
 * /shop/items/42.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using VelraVel.ApiClient;
using VelraVel.COMModels;
using VelraVel.Stubs;
using Xunit;

namespace Tests
{
    public class Item : APIJsonBody
    {
        public string Name { get; set; }
        public int Qty { get; set; }
    }

    public class ApiClientTests
    {
        /// <summary>
        /// Static, so one listener serves all tests of the class; it is never stopped and answers
        /// on a background thread.
        /// </summary>
        private static readonly string server = StartEchoServer();

        private static string StartEchoServer()
        {
            // Binding to port 0 lets the system choose a free port, and the probe is stopped so
            // HttpListener can then take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string prefix = "http://127.0.0.1:" + port + "/";
            EchoServer.Start(prefix);
            return prefix;
        }

        private static ApiClient NewClient()
        {
            var client = new ApiClient(new AuthorizationExternalBearerToken("secret"));
            client.Server = server;
            return client;
        }

        /// <summary>
        /// Url parts are joined with &amp; in the order given, so a=1 and b=2 give ?a=1&amp;b=2;
        /// with none, no question mark appears.
        /// </summary>
        private static ApiParameters Parameters(params string[] urlParts)
        {
            var parameters = new ApiParameters();
            parameters.AddParameters(ApiParameterType.Path, "items");
            parameters.AddParameters(ApiParameterType.Path, "42");
            foreach (string part in urlParts)
            {
                parameters.AddParameters(ApiParameterType.Url, part);
            }
            return parameters;
        }

        [Fact]
        public void GetBuildsUrlAndSendsHeaders()
        {
            ApiClient client = NewClient();
            var header = new ApiStandardHeader();
            header.AddHeader("X-Client", "tests");
            header.AddHeader(HttpRequestHeader.Accept, "text/plain");
            header.AddHeader(HttpRequestHeader.UserAgent, "tests");

            string answer = client.Get("/shop", header, Parameters("a=1", "b=2"));

            Assert.StartsWith("GET /shop/items/42?a=1&b=2\n", answer);
            Assert.Contains("\nX-Client: tests\n", answer);
            Assert.Contains("\nAccept: text/plain\n", answer);
            Assert.Contains("\nUser-Agent: tests\n", answer);
            // The bearer token passed to the constructor reaches the server as an Authorization
            // header, although the header set never names it.
            Assert.Contains("\nAuthorization: Bearer secret\n", answer);
            Assert.Equal(200, client.LastHttpCode);
        }

        private class BlockedThreadContext : SynchronizationContext
        {
            // Like a UI thread's context: work posted to it waits for the thread, which is blocked in the call.
            public override void Post(SendOrPostCallback callback, object state)
            {
            }
        }

        /// <summary>
        /// If the client continued on the caller's context, its continuation would be posted to
        /// BlockedThreadContext and never run, so the call would hang; the 30 second join turns
        /// that hang into a failed assertion.
        /// </summary>
        [Fact]
        public void CallReturnsOnThreadWithSynchronizationContext()
        {
            string answer = null;
            var caller = new Thread(() =>
            {
                // The context is set on the new thread only, leaving the other tests unaffected.
                SynchronizationContext.SetSynchronizationContext(new BlockedThreadContext());
                answer = NewClient().Get("/shop", null, Parameters());
            });
            // Background, so a hung caller cannot keep the test process alive.
            caller.IsBackground = true;
            caller.Start();

            Assert.True(caller.Join(TimeSpan.FromSeconds(30)));
            Assert.StartsWith("GET /shop/items/42\n", answer);
        }

        [Fact]
        public void DeleteSendsDelete()
        {
            ApiClient client = NewClient();

            string answer = client.Delete("/shop", null, Parameters("a=1"));

            Assert.StartsWith("DELETE /shop/items/42?a=1\n", answer);
            Assert.Equal(200, client.LastHttpCode);
        }

        [Fact]
        public void GetStreamReturnsBody()
        {
            ApiClient client = NewClient();

            string answer = client.GetStream("/files", null, Parameters());

            Assert.StartsWith("GET /files/items/42\n", answer);
            Assert.Equal(200, client.LastHttpCode);
        }

        [Theory]
        [InlineData("POST")]
        [InlineData("PUT")]
        [InlineData("PATCH")]
        public void BodyIsSentAsJson(string method)
        {
            ApiClient client = NewClient();
            var item = new Item { Name = "pen", Qty = 3 };
            string answer = null;
            // All three methods share the same item and query, so the assertions differ only in
            // the method name.
            switch (method)
            {
                case "POST":
                    answer = client.Post("/shop", null, Parameters("a=1"), item);
                    break;
                case "PUT":
                    answer = client.Put("/shop", null, Parameters("a=1"), item);
                    break;
                case "PATCH":
                    answer = client.Patch("/shop", null, Parameters("a=1"), item);
                    break;
            }

            Assert.StartsWith(method + " /shop/items/42?a=1\n", answer);
            Assert.Contains("\nContent-Type: application/json", answer);
            // The echo writes the body after the blank line that ends the headers, so the JSON
            // must be the tail of the text, with Name before Qty.
            Assert.EndsWith("\n\n{\"Name\":\"pen\",\"Qty\":3}", answer);
            Assert.Equal(200, client.LastHttpCode);
        }

        [Fact]
        public void ErrorAnswerThrowsAndIsRecorded()
        {
            ApiClient client = NewClient();

            // Beyond the exception, the next lines check that the failing call still updated the
            // client's last code and message.
            Assert.Throws<HttpRequestException>(() => client.Get("/missing", null, Parameters("status=404")));
            Assert.Equal(404, client.LastHttpCode);
            Assert.Contains("404", client.LastHttpErrorMessage);

            Assert.Throws<HttpRequestException>(() => client.GetStream("/missing", null, Parameters("status=404")));
            Assert.Equal(404, client.LastHttpCode);
            Assert.Contains("404", client.LastHttpErrorMessage);
            // For GetStream the recorded message also holds the echoed request line, so the failed
            // answer's body is kept there.
            Assert.Contains("GET /missing/items/42?status=404\n", client.LastHttpErrorMessage);
        }
    }
}
