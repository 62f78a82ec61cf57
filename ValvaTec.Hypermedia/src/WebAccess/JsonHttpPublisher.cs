/*
 * Posts JSON through a fresh WebClient on a thread-pool task and reports only whether the server
 * returned a Location header; failures come back as a Problem from ExecuteWebRequest.
 */
using System;
using System.Net;
using System.Threading.Tasks;

namespace ValvaTec.Hypermedia.WebAccess
{
    public class JsonHttpPublisher : HttpWebClient, IJsonPublisher
    {
        public JsonHttpPublisher(Uri baseAddress)
        {
        }

        public JsonHttpPublisher(Uri baseAddress, HttpHeaders headers) : base(headers)
        {
        }

        public JsonHttpPublisher(Uri baseAddress, NetworkCredential credentials, HttpHeaders headers) : base(credentials, headers)
        {
        }

        public Task<QueryCommandResponse> Publish(Uri url, string json)
        {
            // The task is created cold and then started on the default scheduler, so the caller
            // receives it already running.
            var result = new Task<QueryCommandResponse>(() =>
            {
                return ExecuteWebRequest(webClient=>
                {
                    // WebClient.UploadString with a Uri sends a POST; the response body is
                    // discarded.
                    webClient.UploadString(url, json);

                    var locationResponse = webClient.ResponseHeaders["Location"];
                    // With a Location the status is reported as 201 Created, and a value like
                    // /orders/7 stays a relative Uri; without one it is reported as 200 OK.
                    if (locationResponse != null)
                    {
                        return new QueryCommandResponse
                        {
                            Location = new Uri(locationResponse, UriKind.RelativeOrAbsolute),
                            Info = new ValvaTec.Common.HttpInfo { StatusCode = HttpStatusCode.Created }
                        };
                    }
                    return new QueryCommandResponse { Info = new ValvaTec.Common.HttpInfo { StatusCode = HttpStatusCode.OK } };
                });
            }, TaskCreationOptions.PreferFairness);
            result.Start(TaskScheduler.Default);
            return result;
        }
    }
}
