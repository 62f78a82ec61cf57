/*
 * Queues analytics events in memory and sends them in batches as an HTTP POST whose body is
 * "data=" followed by Base64 of a JSON list. Adding an event runs a check that sends when the
 * client is unbuffered, the queue has reached the high-water mark, or the minimum interval has
 * passed, and then trims the oldest events beyond the cap. Events stay in the queue while in
 * flight, marked IsSending; the asynchronous completion removes them on success or clears the mark
 * so a later send retries them. The event list is the shared state and every access to it takes
 * its lock, while the clock and HTTP client come from ConfigSet so both can be replaced.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Linq;
using System.Text;
using System.Web;

namespace ValvaTec.Common
{
    public class MixPanelClient
    {
        public class ConfigSet
        {
            // To be set by Common:MixPanelClient user
            public string ApiUrl { get; set; }     // msig api uri.
            public string HttpUserAgent { get; set; }    // "User-Agent" http header. eg "Mozilla/5.0 ..."

            // Auto assigned
            public string DistinctId { get; set; } = ""; 

            // Default value is fine for most users
            public string Token { get; set; } = "";
            public string Language { get; set; } = "";    // eg. "cs" "en-US" etc.
            public string Version { get; set; } = "";   // eg. "2.5"
            public long MaxEvents { set; get; } = 1000;          // Total upper limit for queued events. Events beyond this number will be discarded from front of the queue.
            public long MaxEventsPerBatch { set; get; } = 30;   // The MixPanel API currently rejects batches of more than 30 events.
            public long HighWaterMark { set; get; } = 30;        // When size of event queue reachs this number, transmission is immediately attempted.
            public double MinSendIntervalSec { set; get; } = 57;   // Minimum time to interval to wait before send pending events. This is ignored if events queued reachs a specified number.
            public double ShutdownSleepSec { set; get; } = 2;      // When the program terminates, it takes some time between before the last event is sent.
            public bool Unbuffered { set; get; }        // (Debug) Always Send Every Messages Immediately.
            /// <summary>
            /// Supplies Now() both for the interval check and for stamping the time of each send.
            /// </summary>
            public ITimeSource TimeSource { set; get; } = new UtcTimeSource();
            /// <summary>
            /// Asked for a client once per batch; the default factory returns a new WebClient-based
            /// client on each call.
            /// </summary>
            public IWebClientFactory WebClientFactory { set; get; } = new WebClientFacadeFactory();
        }

        /// <summary>
        /// Settings are read on each add and send, so a change applies from the next check.
        /// </summary>
        public ConfigSet Config { get; set; }
        /// <summary>
        /// Oldest first; holds both waiting and in-flight events and also serves as the lock object
        /// for all queue access.
        /// </summary>
        private readonly EventList _events = new EventList();
        /// <summary>
        /// Starts at construction time, so the first interval-based send is due MinSendIntervalSec
        /// after the client is created; afterwards it is set from TimeSource whenever a send is
        /// started.
        /// </summary>
        private DateTime _lastSend = DateTime.UtcNow;

        public MixPanelClient(ConfigSet config)
        {
            Config = config;
        }

        public class Event
        {
            /// <summary>
            /// Unique within the process because the static counter is bumped atomically; the first
            /// event gets 1. Sending and completion find events by this id, not by list position.
            /// </summary>
            public long Id { get; set; }
            /// <summary>
            /// True while the event belongs to an unfinished batch; SendPendingEvents skips such
            /// events.
            /// </summary>
            public bool IsSending { get; set; }
            public string Name { get; set; }

            /// <summary>
            /// Only values of the types handled in Event2Node reach the server.
            /// </summary>
            public readonly Dictionary<string, object> Properties = new Dictionary<string, object> ();

            public Event(string name)
            {
                Name = name;
                Id = System.Threading.Interlocked.Increment(ref _nextId);
            }
            private static long _nextId;
        }

        protected void AddEvent(Event e)
        {
            lock (_events)
            {
                if (Log.IsVerbose)
                {
                    Log.Verbose(Event2Node(e).ToJson(), "AddEvent");
                }
                _events.Add(e);
            }
            // The queue lock is released before these calls and each takes it again itself.
            // Trimming runs after the send check, so with MaxEvents 1000 a 1001st event drops the
            // oldest one even if it is in flight.
            CheckPendingEvents();
            ManageQueueLength();
        }

        // Send events to server if enough time has passed
        // since last send or if number of queued events is large
        protected void CheckPendingEvents()
        {
            // Elapsed time is measured outside the lock; only the counts need it.
            var elapsed = (Config.TimeSource.Now() - _lastSend).TotalSeconds;
            var intervalIsReady = elapsed >= Config.MinSendIntervalSec;
            bool eventCountIsReady;
            bool hasEvents;

            lock (_events)
            {
                // Count includes in-flight events, so the mark can be reached by events already
                // being sent.
                eventCountIsReady = _events.Count >= Config.HighWaterMark;
                hasEvents = _events.Count > 0;
            }


            // Example with defaults: 10 queued events 20 s after the last send wait; the 30th
            // event, or any event once 57 s have passed, starts a send. _lastSend moves forward
            // even when every queued event is already in flight and nothing new goes out.
            if (hasEvents && (Config.Unbuffered || eventCountIsReady || intervalIsReady))
            {
                _lastSend = Config.TimeSource.Now();
                SendPendingEvents();
            }
        }

        protected JsonPath.Node Event2Node(Event e)
        {
            var eventNode = new JsonPath.Node (JsonPath.Node.Type.Dictionary, null);
            var properties = new JsonPath.Node (JsonPath.Node.Type.Dictionary, null);

            // Null values and values of types other than the six listed are left out without
            // notice.
            foreach (var kv in e.Properties)
            {
                var v = kv.Value;
                if (v == null) continue;
                if (v is Int32)  properties.AsDictionary.Add (kv.Key, (Int32) v);
                if (v is Int64)  properties.AsDictionary.Add (kv.Key, (Int64) v);
                if (v is Single) properties.AsDictionary.Add (kv.Key, (Single)v);
                if (v is Double) properties.AsDictionary.Add (kv.Key, (Double)v);
                if (v is Boolean)properties.AsDictionary.Add (kv.Key, (Boolean)v);
                if (v is String) properties.AsDictionary.Add (kv.Key, (String) v);
            }

            // Produces {"event": name, "properties": {...}}, the shape of each item in a batch.
            eventNode.AsDictionary.Add ("event", e.Name);
            eventNode.AsDictionary.Add ("properties", properties);

            return eventNode;
        }


        private static string Base64Encode(string text)
        {
            // UTF-8 bytes are encoded, so non-ASCII names and values survive.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public interface IWebClientImpl
        {
            /// <summary>
            /// Implementations call complete with the error, the cancel flag, the userData passed
            /// in, and the response text, which is null on error or cancellation.
            /// </summary>
            void SendStringAsync(
                Uri uri, 
                string method, 
                IEnumerable<string> headers, // "User-Agent: ...",
                string body, 
                object userData,
                Action<Exception, bool, object, string> complete);
        }

        public interface IWebClientFactory
        {
            IWebClientImpl Make();
        }

        /// <summary>
        /// Adapts System.Net.WebClient to IWebClientImpl.
        /// </summary>
        private class WebClientFacade : WebClient, IWebClientImpl
        {
            protected override WebRequest GetWebRequest(Uri address)
            {
                return base.GetWebRequest(address) as HttpWebRequest;
            }

            public void SendStringAsync(
                Uri uri, 
                string method, 
                IEnumerable<string> headers, 
                string body,
                object userState,
                Action<Exception, bool, object, string> complete)
            {
                if (headers != null)
                {
                    foreach (var h in headers)
                    {
                        // Each entry is a whole "Name: value" line, the form
                        // WebHeaderCollection.Add(string) accepts.
                        Headers.Add(h);
                    }
                }
                // A handler is attached per call; SendPendingEvents asks the factory for a new
                // client for each batch.
                UploadStringCompleted += (sender, e) =>
                {
                    // On error or cancellation e.Result is not read, because WebClient throws when
                    // Result is accessed after a failed or cancelled upload.
                    if (e.Error != null || e.Cancelled)
                    {
                        if (complete != null)
                        {
                            complete(e.Error, e.Cancelled, e.UserState, null);
                        }
                    }
                    else
                    {
                        if (complete != null)
                        {
                            complete(e.Error, e.Cancelled, e.UserState, e.Result);
                        }
                    }
                };
                // Returns at once; the outcome arrives later through the handler above.
                UploadStringAsync(
                    uri,
                    method,
                    body,
                    userState);
            }
        }

        private class WebClientFacadeFactory : IWebClientFactory
        {
            public IWebClientImpl Make()
            {
                return new WebClientFacade();
            }
        }

        // Send pending events to server
        protected int SendPendingEvents()
        {
            // Stays 0 when nothing is eligible, including when every queued event is already in
            // flight.
            int count = 0;
            lock (_events)
            {
                var eventIds = new EventIdList ();
                var batchData = "";

                // Collect ids of events not being sent, up to the batch limit.
                foreach (var e in _events)
                {
                    // Example with MaxEventsPerBatch 30: 45 idle events give a batch of the first
                    // 30; the next call, with those 30 marked, picks up the remaining 15.
                    if (eventIds.Count >= Config.MaxEventsPerBatch)
                    {
                        break;
                    }
                    if (e.IsSending)
                    {
                        continue;
                    }
                    eventIds.Add (e.Id);
                }

                if (eventIds.Count > 0)
                {
                    var batch = new JsonPath.Node (JsonPath.Node.Type.List, null);
                    foreach (var id in eventIds)
                    {
                        var e = _events.Find (x => x.Id == id);
                        if (e != null)
                        {
                            var en = Event2Node (e);
                            batch.List.Add (en);
                            // Marking here, under the lock, keeps a later call from putting the
                            // same event into a second batch before this one completes.
                            e.IsSending = true;
                        }
                    }
                    batchData = batch.ToJson (true, true);
                }


                // Send the collected events
                if (eventIds.Count > 0)
                {
                    // The logged byte count is of this encoded form, about four thirds of the JSON
                    // length plus the prefix.
                    var body = "data=" + Base64Encode (batchData);
                    var client = Config.WebClientFactory.Make();
                    var headerList = new List<string>();
                    if (!string.IsNullOrEmpty(Config.HttpUserAgent))
                    {
                        headerList.Add(string.Format("User-Agent: {0}", Config.HttpUserAgent));
                    }

                    count = eventIds.Count;
                    Log.Info(string.Format("{0}: Sending {1} events with {2} bytes", "MixPanelClient", eventIds.Count, body.Length), "SendPendingEvents");
                    // The id list travels as userState so the completion knows exactly which
                    // events this batch held; the call is made while the queue lock is still held.
                    client.SendStringAsync(
                        new Uri (Config.ApiUrl), 
                        "POST", 
                        headerList,
                        body,
                        eventIds,
                        SendStringComplete);
                }
            }
            return count;
        }

        class EventList : List<Event> {}
        class EventIdList : List<long>  {}

        /// <summary>
        /// Every failure path throws so the single catch logs it and success stays false; only no
        /// error together with a response body of exactly "1" counts as delivered. A WebException
        /// with an HTTP response is logged by its status code, others by their message.
        /// </summary>
        void SendStringComplete(Exception error, bool cancelled, object userState, string result)
        {
            var success = false;
            try
            {
                if (error != null)
                {
                    var webException = error as WebException;
                    if (webException == null)
                    {
                        throw new Exception(error.Message);
                    }
                    var res = webException.Response as HttpWebResponse;
                    if (res == null)
                    {
                        throw new Exception(error.Message);
                    }
                    if (res.StatusCode != HttpStatusCode.OK)
                    {
                        throw new Exception(string.Format("{0}", res.StatusCode));
                    }
                    throw new Exception("Unknown error");
                }
                if (result != "1")
                {
                    throw new Exception("App level error. Server did not return '1'");
                }
                success = true;
            }
            catch (Exception ex)
            {
                Log.Warning(ex, "SendStringComplete");
            }
            finally
            {
                // Runs whatever happened above: delivered events are removed, and failed ones
                // return to idle so the next send retries them. Ids are looked up again, so events
                // already trimmed from the queue are simply skipped.
                var eventIds = userState as EventIdList;
                if (eventIds != null)
                {
                    if (success)
                    {
                        DiscardEvents(eventIds);
                    }
                    else
                    {
                        RetainEvents(eventIds);
                    }
                }
            }
        }

        void DiscardEvents(IEnumerable<long> ids)
        {
            lock (_events)
            {
                foreach (var id in ids)
                {
                    var e = _events.Find (x => x.Id == id);
                    if (e != null)
                    {
                        _events.Remove (e);
                    }
                }
            }
        }

        void RetainEvents(IEnumerable<long> ids)
        {
            lock (_events)
            {
                foreach (var id in ids)
                {
                    var e = _events.Find (x => x.Id == id);
                    if (e != null)
                    {
                        e.IsSending = false;
                    }
                }
            }
        }

        // Remove old events if number of queued events exceeds the threshold.
        void ManageQueueLength()
        {
            lock (_events)
            {
                // Drops from the front, the oldest end, until Count is at most MaxEvents;
                // in-flight events are removed like any other, and their later completion then
                // finds nothing to change.
                while (_events.Count > Config.MaxEvents)
                {
                    var e = _events [0];
                    if (e != null)
                    {
                        _events.Remove (e);
                    }
                }
            }
        }

        protected void LoadEventsFromPersistentStorage_NotYet()
        {
        }

        protected void SaveEventsToPersistentStorage_NotYet()
        {
        }
    }
}
