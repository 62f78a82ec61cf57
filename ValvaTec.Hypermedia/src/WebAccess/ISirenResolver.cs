/*
 * Declares an asynchronous contract for resolving a URL into a QueryCommandResponse.
 */
using System;
using System.Threading.Tasks;
using ValvaTec.Common;

namespace ValvaTec.Hypermedia.WebAccess
{
    public interface ISirenResolver {
        /// <summary>
        /// The response arrives through an awaitable task.
        /// </summary>
        Task<QueryCommandResponse> Resolve(Uri url);
    }
}
