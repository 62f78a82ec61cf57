/*
 * Fetches a coupon code over HTTP. RequestCouponCode gets a download object from the configured
 * factory, adds optional headers, and starts an async string download. Its completion callback
 * checks the transport error, then the JSON _type, before passing the code field to the caller.
 * ConfigSet defaults to a WebClient-based facade, which can be swapped through IWebClientFactory.
 * The caller's callback runs only on success with a non-empty code; failures are logged as
 * warnings and the callback is not invoked.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace ValvaTec.Common
{
    public class CouponCodeClient
    {
        public ConfigSet Config { get; set; }

        public CouponCodeClient(ConfigSet config)
        {
            Config = config;
        }

        private class WebClientFacadeFactory : IWebClientFactory
        {
            public IWebClientImpl Make()
            {
                return new WebClientFacade();
            }
        }

        private class WebClientFacade : System.Net.WebClient, IWebClientImpl
        {
            /// <summary>
            /// The as cast yields null for any request that is not an HttpWebRequest.
            /// </summary>
            protected override System.Net.WebRequest GetWebRequest(System.Uri address) { return base.GetWebRequest(address) as System.Net.HttpWebRequest; }
            public void GetStringAsync(Uri uri, IEnumerable<string> headers, object userState, Action<System.Exception, bool, object, string> complete)
            {
                if (headers != null)
                {
                    foreach (var hdr in headers)
                    {
                        // Headers.Add(string) takes a whole "Name: value" line, so each entry must
                        // be in that form.
                        Headers.Add(hdr);
                    }
                }

                // Each call adds another handler; RequestCouponCode makes a fresh facade per
                // request, so a single handler is attached.
                DownloadStringCompleted += (sender, e) =>
                {
                    if (e.Error != null || e.Cancelled)
                    {
                        // The result is passed as null here because reading e.Result after an
                        // error or cancellation throws.
                        complete?.Invoke(e.Error, e.Cancelled, e.UserState, null /* result */);
                    }
                    else
                    {
                        complete?.Invoke(e.Error, e.Cancelled, e.UserState, e.Result);
                    }
                };
                DownloadStringAsync(uri, userState);
            }
        }

        public interface IWebClientImpl
        {
            void GetStringAsync(Uri uri, IEnumerable<string> headers, object userData, Action<System.Exception, bool, object, string> complete);
        }
        
        public interface IWebClientFactory
        {
            IWebClientImpl Make();
        }

        public class ConfigSet
        {
            public string Language { get; set; } = "";
            public string ClientName { get; set; } = "";
            public IWebClientFactory WebClientFactory { get; set; } = new WebClientFacadeFactory();
        }

        public void RequestCouponCode(Uri url, Action<string> complete)
        {
            var wcImplFactory = Config.WebClientFactory;
            var wcImpl = wcImplFactory.Make();

            var headers = new List<string>();
            // Both headers are sent only when a client name is set; a language alone adds no
            // header.
            if (!string.IsNullOrEmpty(Config.ClientName))
            {
                headers.Add($"Accept-Language: {Config.Language}");
                headers.Add($"User-Agent: {Config.ClientName}");
            }

            Log.Info($"Requesting coupon code from {url.AbsoluteUri}", nameof(RequestCouponCode));

            wcImpl.GetStringAsync(url, headers, null, (error, cancelled, userState, result) =>
            {
                // Every exception thrown below is caught in this lambda, so success alone decides
                // in the finally block whether the caller hears back.
                bool success = false;
                try
                {
                    if (error != null)
                    {
                        // Only a WebException that carries an HttpWebResponse gives a status code;
                        // any other error is rethrown with its own message.
                        var webResponse = (error as System.Net.WebException)?.Response as System.Net.HttpWebResponse;
                        if (webResponse == null)
                        {
                            // If there is no response return the error message
                            throw new Exception(error.Message);
                        }
                        if (webResponse.StatusCode != HttpStatusCode.OK)
                        {
                            throw new Exception($"{webResponse.StatusCode}");
                        }
                        // Reached only when the error response itself reports 200 OK.
                        throw new Exception("Unknown error");
                    }

                    
                    var jsonObj = new JsonPath.Node(result);
                    // A body with _type Error supplies its own message; any other _type gets the
                    // generic message.
                    if ((string)jsonObj["_type"] != "CouponCodeResult")
                    {
                        if ((string)jsonObj["_type"] == "Error")
                        {
                            throw new Exception((string)jsonObj["message"]);
                        }
                        throw new Exception("App level error. Server did not return _type=CouponCodeResult");
                    }

                    success = true;
                }
                catch (Exception e)
                {
                    Log.Warning(e, nameof(RequestCouponCode));
                }
                finally
                {
                    if (success)
                    {
                        // The result is read again because the first node is scoped to the try
                        // block; an empty code skips the callback.
                        var jsonObj = new JsonPath.Node(result);
                        var code = (string)jsonObj["code"];
                        if (!string.IsNullOrEmpty(code))
                        {
                            complete?.Invoke(code);
                        }
                    }
                }
            });
        }
    }
}
