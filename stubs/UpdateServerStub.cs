// Stand-in for the update server (written with the updater's issue).
using System.Net;

namespace ValvaTec.Stubs
{
    public class UpdateServerStub
    {
        private readonly StubServer m_Server;

        public UpdateServerStub(StubServer server)
        {
            m_Server = server;
        }

        public bool Handle(HttpListenerRequest request, string body, HttpListenerResponse response)
        {
            return false;
        }
    }
}
