using System;
using ValvaTec.Stubs;
using Xunit;

namespace ValvaTec.Tests
{
    /// <summary>One stub server for the tests of a collection.</summary>
    public class StubFixture : IDisposable
    {
        public StubServer Server { get; } = new StubServer(StubServer.FreePort()).Start();

        public Uri Url(string path = "") => new Uri(Server.BaseUrl + path);

        public void Dispose() => Server.Dispose();
    }

    [CollectionDefinition("stub")]
    public class StubCollection : ICollectionFixture<StubFixture>
    {
    }
}
