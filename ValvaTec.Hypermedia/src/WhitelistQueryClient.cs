/*
 * Fetches a client's whitelist: the builder turns the entry point and client id into a URI, which
 * is resolved synchronously into a WhitelistQueryResult.
 */
using System;
using ValvaTec.Hypermedia.WebAccess;

namespace ValvaTec.Hypermedia
{
    public class WhitelistQueryClient : HypermediaClient
    {
        private readonly IWhitelistClientQueryStringBuilder m_Builder;
        private readonly Uri m_EntryPoint;

       
        /// <summary>
        /// With the default builder the client id is not added, so every client requests the entry
        /// point itself.
        /// </summary>
        public WhitelistQueryClient(ISirenResolver resolver, Uri entryPoint) : this (resolver, new DefaultWhitelistQueryStringBuilder(), entryPoint)
        {
            m_EntryPoint = entryPoint;
        }
        
        public WhitelistQueryClient(ISirenResolver resolver, IWhitelistClientQueryStringBuilder builder, Uri entryPoint) : base (resolver)
        {
            m_Builder = builder;
            m_EntryPoint = entryPoint;
        }

        public WhitelistQueryResult GetAll(string clientId)
        {
            var uri = m_Builder.Build(m_EntryPoint, clientId);
            // Throws ProblemException when the request fails or the response cannot be wrapped.
            return uri.Resolve(m_Resolver, s => new WhitelistQueryResult(s));
        }
    }
}
