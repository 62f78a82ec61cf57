/*
 * Sends a JSON string to a URI and returns the outcome as a task.
 */
using System;
using System.Threading.Tasks;

namespace ValvaTec.Hypermedia.WebAccess
{
    public interface IJsonPublisher
    {
        Task<QueryCommandResponse> Publish(Uri url, string json);
    }
}
