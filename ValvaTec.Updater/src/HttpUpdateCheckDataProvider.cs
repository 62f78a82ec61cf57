/*
 * Posts the update check query as a JSON body to the check URL using RestSharp and reports the
 * outcome through callbacks. The request runs asynchronously, so complete or error is invoked
 * later from RestSharp's response callback, which may run on another thread. Only a 200 response
 * with non-empty content reaches complete. Any other status, an empty body, or an exception inside
 * the handler is logged and goes to error.
 */
using System;

using ValvaTec.Common;
using RestSharp;

namespace ValvaTec.Updater
{
    public class HttpUpdateCheckDataProvider : IUpdateCheckDataProvider
    {
        public string HttpUserAgent { get; set; }

        public void GetUpdateCheckData(string url, string query, Action<string> complete, Action error)
        {
            var client = new RestSharp.RestClient(url);
            var request = new RestSharp.RestRequest(RestSharp.Method.POST);
            // For a request body parameter, the content type is given as the parameter name, and
            // the query string is sent as it is.
            request.AddParameter("application/json; charset=utf-8", query, RestSharp.ParameterType.RequestBody);
            request.RequestFormat = RestSharp.DataFormat.Json;

            // Without a configured agent, RestSharp's default user agent is kept.
            if (!string.IsNullOrEmpty(HttpUserAgent))
            {
                client.UserAgent = HttpUserAgent;
            }

            Log.Info(string.Format("{0}", url));
            Log.Info(string.Format("Query: {0}", query.EscapeLF()));

            client.ExecuteAsync(request, response =>
            {
                try
                {
                    if (response.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        // A non-OK response with a body has that body logged on one line, with
                        // carriage returns removed and line feeds shown as \n, before error is
                        // called.
                        if (response.ContentLength > 0)
                        {
                            Log.Warning(string.Format("{0} {1} {2} {3}",
                                (int)response.StatusCode,
                                response.StatusCode,
                                response.Content.Replace("\r", "").Replace("\n", "\\n"),
                                response.ErrorMessage));
                            error?.Invoke();
                            return;
                        }

                        Log.Warning(string.Format("{0} {1} {2}",
                            (int)response.StatusCode,
                            response.StatusCode,
                            response.ErrorMessage));
                        error?.Invoke();
                        return;
                    }

                    // Only OK responses reach this point; an OK response with empty content still
                    // counts as a failure.
                    var data = response.Content;
                    if (string.IsNullOrEmpty(data))
                    {
                        Log.Warning(string.Format("No data received {0} {1} {2}",
                            (int)response.StatusCode,
                            response.StatusCode,
                            response.ErrorMessage));
                        error?.Invoke();
                        return;
                    }

                    Log.Info(string.Format("Result: {0}", data.EscapeLF()));

                    complete?.Invoke(data);
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                    error?.Invoke();
                }
            });
        }
    }
}
