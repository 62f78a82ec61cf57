/*
 * Resolves a URI to a parsed Siren document on a thread-pool task. The JSON is served from the
 * request cache when present; otherwise it is downloaded and cached for the max-age the server
 * states. Download and parse run inside ExecuteWebRequest, so HTTP errors and parse failures come
 * back as a response with a Problem and no Siren.
 */
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using ValvaTec.Common;


namespace ValvaTec.Hypermedia.WebAccess
{
    public class SirenHttpResolver: HttpWebClient, ISirenResolver
    {
        private readonly IRequestCache m_Cache;

        public IRequestCache Cache => m_Cache;

        public SirenHttpResolver(IRequestCache cache)
        {
            m_Cache = cache;
        }

        public SirenHttpResolver(IRequestCache cache,HttpHeaders headers) : base(headers)
        {
            m_Cache = cache;
        }

        public SirenHttpResolver(IRequestCache cache,NetworkCredential credentials,HttpHeaders headers):base(credentials,headers)
        {
            m_Cache = cache;
        }

        public Task<QueryCommandResponse> Resolve(Uri url)
        {
            var result = new Task<QueryCommandResponse>(() =>
            {
                return ExecuteWebRequest(webClient =>
                {
                    // Parsing happens inside the operation, so a malformed body is also caught by
                    // ExecuteWebRequest.
                    var data = GetFromCacheOrDownload(url, webClient);
                    return new QueryCommandResponse
                    {
                        Siren = new Siren(data.Data),
                        Info = data.Info
                    };
                });
            }, TaskCreationOptions.PreferFairness);
            result.Start(TaskScheduler.Default);
            return result;
        }

        private DownloadResult GetFromCacheOrDownload(Uri url, WebClient webClient)
        {
            string sirenJson;
            if(m_Cache.TryGetFromCache(url, out sirenJson))
            {
                // A cache hit sets FromCache and no status code, since no request was made.
                return new DownloadResult
                {
                    Data = sirenJson,
                    Info = new HttpInfo
                    {
                        FromCache = true,
                        Data = sirenJson
                    }
                };
            }

            webClient.Encoding = Encoding.UTF8;
            sirenJson = webClient.DownloadString(url);
            // Only a successful download gets here; a WebException from DownloadString skips
            // caching.
            TrySetIntoCache(url, webClient, sirenJson);
            

            return new DownloadResult
            {
                Data = sirenJson,
                Info = new HttpInfo
                {
                    FromCache = false,
                    StatusCode = HttpStatusCode.OK,
                    Data = sirenJson
                }
            };
        }

        private void TrySetIntoCache(Uri url, WebClient webClient, string sirenJson)
        {
            // Splits on '=', so "max-age=60" caches for 60 seconds and so does "public,
            // max-age=60", while "no-cache" or "max-age=60, private" fail the parse and nothing is
            // cached.
            var cacheControlResponse = webClient.ResponseHeaders["Cache-Control"]?.Split('=');
            int cacheTime;
            if ( cacheControlResponse != null && 
                 cacheControlResponse.Length >= 2 && 
                 (int.TryParse(cacheControlResponse[1].Trim(), out cacheTime)))
            {
                m_Cache.SetIntoCache(url,sirenJson,TimeSpan.FromSeconds(cacheTime));
            }
        }

        /// <summary>
        /// Pairs the body text with its HTTP info for Resolve.
        /// </summary>
        private class DownloadResult
        {
            public string Data { get; set; }
            public HttpInfo Info { get; set; }
        }
    }
}
