/*
 * Contract for turning an entry point and a client id into the URI of a whitelist request.
 */
using System;

namespace ValvaTec.Hypermedia
{
    public interface IWhitelistClientQueryStringBuilder
    {
        Uri Build(Uri entryPoint, string clientId);
    }
}
