extern alias main;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using main::ValvaTec;
using main::ValvaTec.SDK;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ValvaTec.Tests
{
    [Collection("stub")]
    public class CrashReportTests
    {
        private readonly StubFixture m_Stub;

        public CrashReportTests(StubFixture stub)
        {
            m_Stub = stub;
        }

        /// <summary>The analytics sink of Global.Tracker, posting each event at once to the stub collector.</summary>
        private string UseCollector()
        {
            var sink = MainProgram.Fresh().DalrotiaMixPanelRuntimeDataSinkConfig;
            sink.ApiUrl = m_Stub.Url("track").AbsoluteUri;
            sink.Token = System.Guid.NewGuid().ToString();
            sink.Unbuffered = true;
            return sink.Token;
        }

        private List<JObject> Received(string token, int count)
        {
            Func<List<JObject>> mine = () => m_Stub.Server.Analytics.Events.Where(e => (string)e["properties"]["token"] == token).ToList();
            for (var i = 0; i < 100 && mine().Count < count; i++)
            {
                Thread.Sleep(50);
            }
            return mine();
        }

        [Fact]
        public void EventsReachTheCollectorWithTheirProperties()
        {
            var token = UseCollector();

            Global.Tracker.StartupEvent();
            Global.Tracker.ClickoutEvent(BestAndOfferLists.OfferType.PriceComparison, 6.11, "plus.de", 88.95, "EUR", 2);
            Global.Tracker.ClickoutEvent(BestAndOfferLists.OfferType.Coupon, 0, "", 0, "", 1);
            Global.Tracker.PausedEvent(true, true, false, false, true, true, false);
            Global.Tracker.WhitelistLoadedEvent(120, 200, 42);

            var events = Received(token, 5);
            Assert.Equal(new[] { "Clickout", "Clickout", "ClientDeactivated", "Start", "Whitelist Loaded" }, events.Select(e => (string)e["event"]).OrderBy(n => n));
            var clickouts = events.Where(e => (string)e["event"] == "Clickout").Select(e => e["properties"]).OrderBy(p => (int)p["Item Position"]).ToList();
            Assert.Equal("coupon", (string)clickouts[0]["Type"]);
            Assert.Null(clickouts[0]["Price"]);
            Assert.Equal("pricecomparison", (string)clickouts[1]["Type"]);
            Assert.Equal(88.95, (double)clickouts[1]["Price"]);
            Assert.Equal("EUR", (string)clickouts[1]["Currency"]);
            Assert.Equal(6.11, (double)clickouts[1]["Saving Percent"]);
            var paused = events.Single(e => (string)e["event"] == "ClientDeactivated")["properties"];
            Assert.Equal("12h", (string)paused["Paused Type"]);
            Assert.False((bool)paused["Activated Items Coupons"]);
            Assert.Equal(42, (int)events.Single(e => (string)e["event"] == "Whitelist Loaded")["properties"]["Entry Count"]);
        }

        [Fact]
        public void ACrashIsWrittenToItsReportFileThenSentAndDeleted()
        {
            var token = UseCollector();
            Global.Config.DalrotiaMixPanelRuntimeDataSinkConfig.MaxCrashReportListLinesByAttribute["LogLines"] = 4;
            Global.Config.DalrotiaApiKey = "secret-key";
            var folder = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N"));
            var crash = new CrashReport { BaseFolder = folder, ReportFolder = Path.Combine(folder, "%TIMESTAMP%"), ClientId = "client-1", MaxLogLines = 6 };
            for (var i = 0; i < 8; i++)
            {
                crash.AppendLog("line " + i);
            }

            try
            {
                throw new InvalidOperationException("outer", new ArgumentException("inner"));
            }
            catch (Exception e)
            {
                crash.Write(e);
            }

            var report = crash.GetNextReport();
            var json = File.ReadAllText(crash.GetReportFilePath(report));
            var node = new JsonPath.Node(json);
            Assert.Equal(crash.CrashId, (string)node["Event"]["Id"]);
            Assert.Equal(new[] { "outer", "inner" }, node["ExceptionMessages"].AsList.Select(n => n.AsString));
            Assert.Equal(new[] { "line 2", "line 3", "line 4", "line 5", "line 6", "line 7" }, node["LogLines"].AsList.Select(n => n.AsString));
            Assert.Equal(nameof(ACrashIsWrittenToItsReportFileThenSentAndDeleted), (string)node["TargetSite"]["Name"]);
            Assert.Equal("client-1", (string)node["Instance"]["ClientId"]);
            Assert.Equal("ValvaTec", (string)node["Instance"]["AssemblyName"]);
            Assert.Equal("BrabezaApiGateway", (string)node["Config"]["ItemSourceName"]);
            Assert.DoesNotContain("secret-key", json);

            Global.Tracker.CrashReportEvent(json);
            crash.DeleteFolderPath(report);
            Assert.Null(crash.GetNextReport());

            var sent = Received(token, 1).Single()["properties"];
            Assert.Equal(crash.CrashId, (string)sent["Event Id"]);
            Assert.Equal("outer", (string)sent["ExceptionMessages 000"]);
            Assert.Equal(new[] { "line 2", "line 3", "... 2 lines removed ...", "line 6", "line 7" },
                Enumerable.Range(0, 5).Select(i => (string)sent["LogLines " + i.ToString("D3")]));
            Assert.Null(sent["LogLines 005"]);
        }
    }
}
