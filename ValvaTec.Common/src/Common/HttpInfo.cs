/*
 * Holds an HTTP status, response text and a from-cache flag, defaulting to Unused, empty and
 * false.
 */
using System;
using System.Net;

namespace ValvaTec.Common
{
    public class HttpInfo
    {
        public HttpStatusCode StatusCode { get; set; } = HttpStatusCode.Unused;
        public string Data { get; set; } = String.Empty;
        public bool FromCache { get; set; } = false;
    }
}
