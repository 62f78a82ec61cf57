/*
 * WebClient whose requests use a set timeout and accept gzip or deflate responses, decompressing
 * them automatically.
 */
using System;
using System.Net;

namespace ValvaTec.Hypermedia
{
    public class WebClientEx : WebClient
    {
        private readonly TimeSpan m_Timeout;

        public WebClientEx( TimeSpan timeout)
        {
            m_Timeout = timeout;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            var httpWebRequest = base.GetWebRequest(address) as HttpWebRequest;

            if(httpWebRequest != null)
            {
                // The timeout is in milliseconds, e.g. five minutes gives 300000; a span beyond
                // int.MaxValue milliseconds makes Convert.ToInt32 throw.
                httpWebRequest.Timeout = Convert.ToInt32(m_Timeout.TotalMilliseconds);
                httpWebRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            }
            return httpWebRequest;
        }
    }
}
