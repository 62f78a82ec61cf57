/*
 * Runs a Siren action by posting the serialized data through the publisher and, when the server
 * answers with a Location, fetching that resource through the resolver so the caller gets the
 * resulting state.
 */
using System;
using Newtonsoft.Json;
using ValvaTec.Hypermedia.SirenFragments;

namespace ValvaTec.Hypermedia.WebAccess
{
    public class ActionExecutor
    {
        private readonly ISirenResolver m_Resolver;
        private readonly IJsonPublisher m_Publisher;

        public ActionExecutor(ISirenResolver resolver, IJsonPublisher publisher)
        {
            m_Resolver = resolver;
            m_Publisher = publisher;
        }

        public QueryCommandResponse Execute(SirenFragments.Action action, object data)
        {
            // Json.NET serializes the whole object, e.g. new OfferQuery("x") becomes
            // {"shopUrl":"x"}.
            var model   = JsonConvert.SerializeObject(data);
            var task    = m_Publisher.Publish(action.HRef, model);
            task.Wait();
            var result  = task.Result;

            // A Location replaces the publish response entirely, so its 201 status is not returned
            // to the caller.
            if (result.Location != null)
                return Resolve(result.Location);

            return result;
        }

        private QueryCommandResponse Resolve(Uri url)
        {
            var task = m_Resolver.Resolve(url);
            task.Wait();
            return task.Result;
        }
    }
}
