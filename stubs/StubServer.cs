// Stand-in for the servers that ValvaTec talks to and that can't be had here: one HTTP listener on
// 127.0.0.1 that serves the offer API (OfferApiStub), the coupon-code service (CouponCodeStub), the
// analytics collector (AnalyticsStub) and the update server (UpdateServerStub). Its data is the
// catalogue file beside it. Run: mono ValvaTec.Stubs.exe PORT [catalogue.json]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace ValvaTec.Stubs
{
    public class StubServer : IDisposable
    {
        public delegate bool Handler(HttpListenerRequest request, string body, HttpListenerResponse response);

        private readonly HttpListener m_Listener = new HttpListener();
        private readonly List<Handler> m_Handlers = new List<Handler>();

        public int Port { get; }
        public string BaseUrl => $"http://127.0.0.1:{Port}/";
        public JObject Catalogue { get; }
        public OfferApiStub OfferApi { get; }
        public CouponCodeStub CouponCode { get; }
        public AnalyticsStub Analytics { get; }
        public UpdateServerStub UpdateServer { get; }

        public StubServer(int port, string cataloguePath = null)
        {
            Port = port;
            cataloguePath = cataloguePath ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalogue.json");
            Catalogue = JObject.Parse(File.ReadAllText(cataloguePath));
            OfferApi = new OfferApiStub(this);
            CouponCode = new CouponCodeStub(this);
            Analytics = new AnalyticsStub();
            UpdateServer = new UpdateServerStub(this);
            m_Handlers.Add(OfferApi.Handle);
            m_Handlers.Add(CouponCode.Handle);
            m_Handlers.Add(Analytics.Handle);
            m_Handlers.Add(UpdateServer.Handle);
            m_Listener.Prefixes.Add(BaseUrl);
        }

        /// <summary>A free port on 127.0.0.1, for tests that start their own server.</summary>
        public static int FreePort()
        {
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public StubServer Start()
        {
            m_Listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            return this;
        }

        private void Serve()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        Answer(context);
                    }
                    catch (Exception)
                    {
                        // The client hung up before its answer was written: the answer is dropped.
                    }
                });
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                var handled = false;
                foreach (var handler in m_Handlers)
                {
                    if (handler(context.Request, body, response))
                    {
                        handled = true;
                        break;
                    }
                }
                if (!handled && context.Request.Url.AbsolutePath == "/")
                {
                    Write(response, 200, "text/plain", "ValvaTec stub server: offer API, coupon codes, analytics, updates");
                }
                else if (!handled)
                {
                    Problem(response, 404, "Not Found", context.Request.Url.AbsolutePath);
                }
            }
            catch (Exception e)
            {
                Problem(response, 500, "Internal Server Error", e.Message);
            }
            finally
            {
                response.Close();
            }
        }

        public static void Write(HttpListenerResponse response, int status, string contentType, string text)
        {
            Write(response, status, contentType, Encoding.UTF8.GetBytes(text));
        }

        public static void Write(HttpListenerResponse response, int status, string contentType, byte[] data)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
        }

        public static void Problem(HttpListenerResponse response, int status, string title, string detail)
        {
            var problem = new JObject { ["title"] = title, ["status"] = status, ["detail"] = detail };
            Write(response, status, "application/problem+json", problem.ToString());
        }

        public void Dispose()
        {
            m_Listener.Close();
        }

        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            using (var server = new StubServer(port, args.Length > 1 ? args[1] : null).Start())
            {
                Console.WriteLine($"Stub server on {server.BaseUrl}; Ctrl+C ends it.");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
