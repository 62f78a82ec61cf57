// Stand-in for the analytics collector: a POST to /track with the form body "data=" + Base64 of a
// JSON list of events. The events are kept in Events and the answer is "1"; a body that can't be
// decoded gets "0".
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace ValvaTec.Stubs
{
    public class AnalyticsStub
    {
        private readonly List<JObject> m_Events = new List<JObject>();

        /// <summary>A copy of the events received so far, in the order they came.</summary>
        public List<JObject> Events
        {
            get { lock (m_Events) { return new List<JObject>(m_Events); } }
        }

        /// <summary>How many batches reached the stub.</summary>
        public int Batches { get; private set; }

        /// <summary>When set, every batch gets this answer instead of "1" and is not kept.</summary>
        public string ForcedAnswer { get; set; }

        public bool Handle(HttpListenerRequest request, string body, HttpListenerResponse response)
        {
            if (!request.Url.AbsolutePath.EndsWith("/track"))
            {
                return false;
            }
            Batches++;
            if (ForcedAnswer != null)
            {
                StubServer.Write(response, 200, "text/plain", ForcedAnswer);
                return true;
            }
            try
            {
                // The client sends the Base64 as it is, so a "+" in it stays a "+" (no form decoding).
                var data = Uri.UnescapeDataString(body.Substring(body.IndexOf("data=", StringComparison.Ordinal) + 5));
                var batch = JArray.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(data)));
                lock (m_Events)
                {
                    foreach (JObject e in batch)
                    {
                        m_Events.Add(e);
                    }
                }
                StubServer.Write(response, 200, "text/plain", "1");
            }
            catch (Exception)
            {
                StubServer.Write(response, 200, "text/plain", "0");
            }
            return true;
        }
    }
}
