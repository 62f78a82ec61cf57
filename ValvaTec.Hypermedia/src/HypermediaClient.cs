/*
 * Base for query clients: it holds the resolver that fetches Siren documents and, when built with
 * two arguments, a publisher for JSON posts.
 */
using ValvaTec.Hypermedia.WebAccess;

namespace ValvaTec.Hypermedia
{
    public abstract class HypermediaClient
    {
        protected readonly ISirenResolver m_Resolver;
        protected readonly IJsonPublisher m_Publisher;

        /// <summary>
        /// Leaves the publisher null, so a subclass built this way can only resolve documents.
        /// </summary>
        protected HypermediaClient(ISirenResolver resolver)
        {
            m_Resolver = resolver;
        }

        protected HypermediaClient(ISirenResolver resolver,IJsonPublisher publisher)
        {
            m_Resolver = resolver;
            m_Publisher = publisher;
        }
    }
}
