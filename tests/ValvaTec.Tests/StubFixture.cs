using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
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

        /// <summary>Whether condition became true within ten seconds.</summary>
        public static bool WaitFor(Func<bool> condition)
        {
            var end = DateTime.UtcNow.AddSeconds(10);
            while (!condition() && DateTime.UtcNow < end)
            {
                Thread.Sleep(20);
            }
            return condition();
        }

        /// <summary>The events at the stub collector that carry token, once count of them have come (or ten seconds passed).</summary>
        public List<JObject> Events(string token, int count)
        {
            Func<List<JObject>> mine = () => Server.Analytics.Events.Where(e => (string)e["properties"]["token"] == token).ToList();
            WaitFor(() => mine().Count >= count);
            return mine();
        }
    }

    [CollectionDefinition("stub")]
    public class StubCollection : ICollectionFixture<StubFixture>
    {
    }
}
