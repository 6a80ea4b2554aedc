// Stand-in for the HTTP API that VelraVel's ApiClient calls, for the example and the tests.
// It answers every request with its method, raw URL, headers and body as plain text,
// with status 200 or the number given in a "status" query parameter.
using System;
using System.Net;
using System.Text;
using System.Threading;

namespace VelraVel.Stubs
{
    public static class EchoServer
    {
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8080/";
            Start(prefix);
            Console.WriteLine("Echo server listening on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(string prefix)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            var thread = new Thread(() =>
            {
                while (true)
                {
                    Answer(listener.GetContext());
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return listener;
        }

        private static void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            var text = new StringBuilder(request.HttpMethod + " " + request.RawUrl + "\n");
            foreach (string name in request.Headers.AllKeys)
            {
                text.Append(name + ": " + request.Headers[name] + "\n");
            }
            text.Append("\n");

            string status = request.QueryString["status"];
            context.Response.StatusCode = status == null ? 200 : int.Parse(status);
            context.Response.ContentType = "text/plain; charset=utf-8";
            byte[] head = Encoding.UTF8.GetBytes(text.ToString());
            context.Response.OutputStream.Write(head, 0, head.Length);
            request.InputStream.CopyTo(context.Response.OutputStream);
            context.Response.Close();
        }
    }
}
