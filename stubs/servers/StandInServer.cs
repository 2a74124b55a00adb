// Shared HTTP listener of the stand-in servers (SfExpressServer, AddressServer): 127.0.0.1, a free port, one request at a time.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandInServers
{
    public abstract class StandInServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();

        /// <summary>Base address, e.g. http://127.0.0.1:40123</summary>
        public string Url { get; }

        protected StandInServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>Answers one request: the response body (JSON); may set the status code.</summary>
        protected abstract string Answer(HttpListenerRequest request, string body, HttpListenerResponse response);

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch (Exception) { return; }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                byte[] answer = Encoding.UTF8.GetBytes(Answer(context.Request, body, context.Response));
                context.Response.ContentType = "application/json;charset=utf-8";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        public void Dispose() { listener.Close(); }
    }
}
