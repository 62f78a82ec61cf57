/*
 * Map from header name to value; keys compare case-sensitively, so accept and Accept are separate
 * entries.
 */
using System.Collections.Generic;

namespace ValvaTec.Hypermedia.WebAccess
{
    public class HttpHeaders : Dictionary<string, string>
    {
    }
}
