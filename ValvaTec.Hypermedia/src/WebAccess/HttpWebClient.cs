/*
 * Base for HTTP clients that hold a shared header set and timeout and run each request on a fresh
 * WebClient. Subclasses pass an operation to ExecuteWebRequest, which builds the client from the
 * headers, runs the operation, and turns a WebException or any other failure into a
 * QueryCommandResponse carrying a Problem instead of throwing. The client is disposed after every
 * call, whether it succeeds or fails.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using ValvaTec.Common;

namespace ValvaTec.Hypermedia.WebAccess
{
    public abstract class HttpWebClient
    {
        private readonly HttpHeaders m_Headers = new HttpHeaders();

        /// <summary>
        /// Every constructor chain passes through here, so Accept and the five-minute timeout are
        /// set before any caller headers are copied.
        /// </summary>
        protected HttpWebClient()
        {
            m_Headers["Accept"] = "application/vnd.siren+json";
            RequestTimeout = TimeSpan.FromMinutes(5);
        }

        /// <summary>
        /// Caller headers are applied after the defaults, so a supplied Accept replaces the Siren
        /// one; null keeps only the defaults.
        /// </summary>
        protected HttpWebClient(HttpHeaders headers) : this()
        {
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    m_Headers[header.Key] = header.Value;
                }
            }
        }

        /// <summary>
        /// Builds a Basic Authorization header from the base64 of user:password; Encoding.ASCII
        /// turns non-ASCII characters into question marks before encoding, and null credentials
        /// throw.
        /// </summary>
        protected HttpWebClient(NetworkCredential credentials, HttpHeaders headers) : this(headers)
        {
            var bytes = Encoding.ASCII.GetBytes(credentials.UserName + ":" + credentials.Password);
            var encodedCredentials = Convert.ToBase64String(bytes);
            m_Headers["Authorization"] = "Basic " + encodedCredentials;
        }

        public HttpHeaders Headers => m_Headers;

        public TimeSpan RequestTimeout { get; set; }

        /// <summary>
        /// A new WebClient is created for each request. Its Accept-Language follows the current
        /// thread's UI culture; the shared Headers are only read, so requests may run at once.
        /// </summary>
        private WebClientEx CreateWebClient()
        {
            var webClient = new WebClientEx(RequestTimeout);

            foreach (var header in Headers)
            {
                webClient.Headers.Add(header.Key, header.Value);
            }
            webClient.Headers["Accept-Language"] = CultureInfo.CurrentUICulture.Name;
            return webClient;
        }

        protected QueryCommandResponse ExecuteWebRequest(Func<WebClient, QueryCommandResponse> operation )
        {
            // Stays Unused unless a failed response carries a status; Unused casts to 306, which
            // then appears as the Problem status.
            var statusCode = HttpStatusCode.Unused;

            var webClient = CreateWebClient();
            try
            {
                return operation(webClient);
            }
            catch(WebException ex)
            {
                statusCode = HttpStatusCode.Unused;
                string content = string.Empty;
                // Response is null for failures without an HTTP answer, such as timeouts or name
                // resolution errors, and the status then stays Unused.
                var webResponse = (HttpWebResponse)ex.Response;
                if (webResponse != null)
                {
                    statusCode = webResponse.StatusCode;

                    using (Stream stream = webResponse.GetResponseStream())
                    {
                        if (stream != null)
                        {
                            content = new StreamReader(stream).ReadToEnd();
                        }
                    }
                }

                // The error body is parsed as a problem document; an empty or non-JSON body still
                // yields a Problem, as its constructor shows.
                var problem = new Problem(content);

                // A status sent by the server wins; otherwise the HTTP code is used, e.g. a 404
                // without a problem body gets Status "404".
                if (string.IsNullOrEmpty(problem.Status))
                    problem.Status = ((int)statusCode).ToString();

                // Title falls back to the WebException message when the body gave none.
                if (string.IsNullOrEmpty(problem.Title))
                    problem.Title = ex.Message;

                return new QueryCommandResponse
                {
                    Info = new HttpInfo
                    {
                        StatusCode = statusCode,
                        Data = content
                    },
                    Problem = problem
                };
            }
            catch (Exception ex)
            {
                // Any other exception, including a parse error thrown inside the operation,
                // becomes a generic problem whose detail is the exception message.
                return new QueryCommandResponse
                {
                    Info = new HttpInfo
                    {
                        StatusCode = statusCode,
                    },
                    Problem = new Problem
                    {
                        Title = "Unexpected Error requesting the resource",
                        Status = ((int)statusCode).ToString(),
                        Detail = ex.Message
                    }
                };
            }
            finally
            {
                // Runs after the return value is computed, so the operation must finish using the
                // client before it returns.
                webClient.Dispose();
            }
        }



    }
}
