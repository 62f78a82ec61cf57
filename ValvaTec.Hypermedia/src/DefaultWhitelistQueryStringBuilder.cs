/*
 * Returns the entry point unchanged, so the client id never becomes part of the request URI.
 */
using System;

namespace ValvaTec.Hypermedia
{
    public class DefaultWhitelistQueryStringBuilder : IWhitelistClientQueryStringBuilder
    {
        public Uri Build(Uri entryPoint, string clientId)
        {
            return entryPoint;
        }
    }
}
