using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using ValvaTec.Common;
using Xunit;

namespace ValvaTec.Tests
{
    [Collection("stub")]
    public class CommonTests
    {
        private readonly StubFixture m_Stub;

        public CommonTests(StubFixture stub)
        {
            m_Stub = stub;
        }

        /// <summary>
        /// Makes the protected AddEvent and SendPendingEvents callable from the test.
        /// </summary>
        private class Sender : MixPanelClient
        {
            public Sender(ConfigSet config) : base(config) { }
            public void Add(string name) => AddEvent(new DalrotiaMixPanelEventFactory(Config).MakeEvent(name));
            public void Send() => SendPendingEvents();
        }

        [Fact]
        public void AnalyticsBatchesAreDroppedAfterOneAndKeptAfterAnyOtherAnswer()
        {
            var collector = m_Stub.Server.Analytics;
            var token = Guid.NewGuid().ToString();
            var sender = new Sender(new MixPanelClient.ConfigSet { ApiUrl = m_Stub.Url("track").AbsoluteUri, Token = token, Unbuffered = true });
            Func<IEnumerable<string>> received = () => m_Stub.Events(token, 0).Select(e => (string)e["event"]).OrderBy(n => n);
            var refused = new ManualResetEventSlim();
            // This log context marks that the collector's answer to the first batch has arrived.
            Log.LogHandler = (level, context, message) => { if (context == "SendStringComplete") refused.Set(); };
            try
            {
                // Any answer other than the one that drops a batch keeps it, so "A" stays pending
                // for a later send.
                collector.ForcedAnswer = "0";
                sender.Add("A");
                Assert.True(refused.Wait(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                collector.ForcedAnswer = null;
                Log.LogHandler = null;
            }
            sender.Add("B");
            sender.Add("C");
            // A kept batch goes out with a later send, whichever comes after its answer.
            Assert.True(StubFixture.WaitFor(() => { sender.Send(); return received().Count() >= 3; }));
            sender.Add("D");

            Assert.True(StubFixture.WaitFor(() => received().Contains("D")));
            // The exact list shows that "A" arrived after its refusal and that no event was sent
            // twice.
            Assert.Equal(new[] { "A", "B", "C", "D" }, received());
        }

        [Fact]
        public void CouponCodeReachesTheCallbackAndAnErrorBodyGivesNone()
        {
            var client = new CouponCodeClient(new CouponCodeClient.ConfigSet());
            string code = null, unknown = null;
            var done = new ManualResetEvent(false);
            var failed = new ManualResetEventSlim();
            Log.LogHandler = (level, context, message) => { if (context == "RequestCouponCode" && level == Log.Level.Warning) failed.Set(); };
            try
            {
                // This code gets an error body, so its callback must leave unknown null; the
                // warning below marks that it was handled.
                client.RequestCouponCode(m_Stub.Url("couponcode/nothing"), c => unknown = c);
                client.RequestCouponCode(m_Stub.Url("couponcode/c10"), c => { code = c; done.Set(); });
                Assert.True(done.WaitOne(5000) && failed.Wait(5000));
            }
            finally
            {
                Log.LogHandler = null;
            }
            Assert.Equal("FEST10", code);
            Assert.Null(unknown);
        }

        private class Settings : ConfigBase
        {
            public class Inner { public double Rate; }
            public string Name { get; set; }
            public int Count { get; set; }
            public long Big;
            public bool Flag { get; set; }
            public DateTime When { get; set; }
            public Inner Sub { get; set; } = new Inner();
        }

        [Fact]
        public void ConfigSetsAndGetsMembersByName()
        {
            var config = new Settings();

            // Set converts from strings: "yes" reads as true, 8000000000 needs the long field,
            // fields and properties are both reached, and "Sub.Rate" goes through a nested member.
            Assert.True(config.Set("Name", "x") && config.Set("Count", "7") && config.Set("Big", "8000000000")
                        && config.Set("Flag", "yes") && config.Set("When", "2026-01-02") && config.Set("Sub.Rate", "1.5"));
            // An unknown name gives false at the top level and inside a nested path alike.
            Assert.False(config.Set("Missing", "1"));
            Assert.False(config.Set("Sub.Missing.Deeper", "1"));

            Assert.Equal("7", config.Get("Count"));
            Assert.Equal(8000000000L, config.Big);
            Assert.True(config.Flag);
            Assert.Equal(new DateTime(2026, 1, 2), config.When);
            Assert.Equal(1.5, config.Sub.Rate);
            // Get of an unknown name gives an empty string, not null.
            Assert.Equal("", config.Get("Missing"));
            Assert.Equal("x", config.GetAll()["Name"]);
        }

        [Fact]
        public void CurrencyHelperReadsPricesAndPercents()
        {
            double amount;
            string symbol;

            CurrencyHelper.ParsePriceString("1.234,56 €", new CultureInfo("de-DE"), out amount, out symbol);
            Assert.Equal(1234.56, amount, 2);
            Assert.Equal("EUR", CurrencyHelper.GetCurrencyFromSymbol(symbol));

            // A euro price on a US page: the symbol's culture reads the group separator.
            CurrencyHelper.ParsePriceString("1.234,56 €", new CultureInfo("en-US"), out amount, out symbol);
            Assert.Equal(1234.56, amount, 2);

            CurrencyHelper.ParsePriceString("$1,234.56", new CultureInfo("en-US"), out amount, out symbol);
            Assert.Equal(1234.56, amount, 2);
            Assert.Equal("USD", CurrencyHelper.GetCurrencyFromSymbol(symbol));

            CurrencyHelper.ParsePriceString("SFr. 12.50", new CultureInfo("de-CH"), out amount, out symbol);
            Assert.Equal(12.5, amount, 2);
            Assert.Equal("CHF", CurrencyHelper.GetCurrencyFromSymbol(symbol));

            Assert.Equal(12.5, CurrencyHelper.DoubleFromPercentString("-12,5 %"));
            // The sign is dropped (-12,5 % gives 12.5), and text that cannot be read gives 0.
            Assert.Equal(0, CurrencyHelper.DoubleFromPercentString("kein"));
        }

        [Fact]
        public void UrlRegexGivesDomainAndSecondLevel()
        {
            Assert.Equal("shop.example", UrlRegex.ExtractDomainFromRegex("^https?://([^/]*\\.)?shop\\.example/.*"));
            Assert.Equal("bläulich.de", UrlRegex.ExtractDomainFromRegex("^https?://bl\\u00e4ulich\\.de/.*"));
            Assert.Equal("shop.de", UrlRegex.ExtractSecondLevelFromDomain("www.Shop.de"));
            // A two-part suffix such as co.uk keeps three labels.
            Assert.Equal("example.co.uk", UrlRegex.ExtractSecondLevelFromDomain("www.example.co.uk"));
        }

        private class Message : IEventMessage { }

        private class Subscriber : IEventSubscriber<Message>
        {
            private readonly List<string> m_Calls;
            public Subscriber(List<string> calls) { m_Calls = calls; }
            public void OnNotify(Message message) => m_Calls.Add("subscriber");
        }

        [Fact]
        public void EventAggregatorCallsSubscribersOnceInOrderPastAFailingOne()
        {
            var calls = new List<string>();
            var hub = new EventAggregator<Message>();
            Action<Message> first = m => calls.Add("first");
            Action<Message> failing = m => { throw new Exception("boom"); };
            Action<Message> last = m => calls.Add("last");
            var subscriber = new Subscriber(calls);

            hub.Subscribe(first);
            hub.Subscribe(failing);
            hub.Subscribe(first);
            hub.Subscribe(last);
            hub.Subscribe(subscriber);
            hub.Subscribe(subscriber);
            hub.Publish(new Message());
            hub.Unsubscribe(first);
            hub.Publish(new Message());

            // Subscriber objects come before delegates, a handler added twice runs once, the
            // throwing one does not stop the rest, and after Unsubscribe "first" is gone:
            // subscriber, first, last, then subscriber, last.
            Assert.Equal(new[] { "subscriber", "first", "last", "subscriber", "last" }, calls);
        }

        [Fact]
        public void PersistentClientIdIsCreatedReadBackAndCopiedFromTheUserFile()
        {
            var name = Guid.NewGuid() + ".txt";
            // The id files sit in the parent folders of the machine and user app data paths.
            var machineFile = Path.Combine(Directory.GetParent(System.Windows.Forms.Application.CommonAppDataPath).FullName, name);
            var userFile = Path.Combine(Directory.GetParent(System.Windows.Forms.Application.UserAppDataPath).FullName, name);
            var id = new PersistentClientId { Filename = name };
            try
            {
                var created = id.Get();
                // 36 characters is a GUID in its hyphenated 8-4-4-4-12 form.
                Assert.Equal(36, created.Length);
                Assert.Equal(created, id.Get());

                // With the machine file gone, the user file's value is taken and copied back to
                // the machine file.
                File.Delete(machineFile);
                File.WriteAllText(userFile, "from-user");
                Assert.Equal("from-user", id.Get());
                Assert.Equal("from-user", File.ReadAllText(machineFile));
            }
            finally
            {
                File.Delete(machineFile);
                File.Delete(userFile);
            }
        }

        [Fact]
        public void ConfigRegistryWritesAndReadsValues()
        {
            // A GUID subkey keeps each run's values apart.
            var registry = new ConfigRegistry(ConfigRegistry.CurrentUser, "ValvaTecTests", Guid.NewGuid().ToString(), "Config");

            registry.SetValue("Culture", "de-DE");

            Assert.Equal("de-DE", registry.GetValue("Culture"));
            Assert.Equal("", registry.GetValue("Missing"));
        }

        [Fact]
        public void JsonNodeParsesAndWritesBack()
        {
            var json = "{\"a\":[1,2.5,\"x\",true,null],\"b\":{\"c\":\"d\"},\"t\":\"2026-12-14T10:00:00Z\"}";
            var node = new JsonPath.Node(json);

            Assert.Equal(5, node["a"].Count);
            Assert.Equal("2.5", node["a"][1].AsString);
            Assert.Equal("d", (string)node["b"]["c"]);
            Assert.Equal("2026-12-14T10:00:00Z", (string)node["t"]);
            // Indexing a missing path never throws; it chains down to null.
            Assert.Null((string)node["missing"]["deeper"][3]);
            Assert.Empty(node["missing"].AsList);
            Assert.Equal(json, node.ToJson());
            // The formatted output parses back to the same compact JSON.
            Assert.Equal(json, new JsonPath.Node(node.ToJson(true, true)).ToJson());
        }
    }
}
