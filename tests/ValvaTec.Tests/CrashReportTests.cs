extern alias main;
using System;
using System.IO;
using System.Linq;
using main::ValvaTec;
using main::ValvaTec.SDK;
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

        [Fact]
        public void ACouponClickoutHasNoPriceOrShopAndAPauseTellsItsKind()
        {
            var token = UseCollector();

            Global.Tracker.ClickoutEvent(BestAndOfferLists.OfferType.Coupon, 5, "plus.de", 10, "EUR", 1);
            Global.Tracker.PausedEvent(true, true, false, false, true, true, false);

            var events = m_Stub.Events(token, 2);
            Assert.Equal(new[] { "Clickout", "ClientDeactivated" }, events.Select(e => (string)e["event"]).OrderBy(n => n));
            var clickout = events.Single(e => (string)e["event"] == "Clickout")["properties"];
            Assert.Equal("coupon", (string)clickout["Type"]);
            Assert.Null(clickout["Price"] ?? clickout["Shop Name"] ?? clickout["Currency"] ?? clickout["Saving Percent"]);
            var paused = events.Single(e => (string)e["event"] == "ClientDeactivated")["properties"];
            Assert.Equal("12h", (string)paused["Paused Type"]);
            Assert.False((bool)paused["Activated Items Coupons"]);
        }

        [Fact]
        public void ACrashReportHoldsTheExceptionsTheNewestLogLinesAndTheConfig()
        {
            MainProgram.Fresh();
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
            Assert.Equal(nameof(ACrashReportHoldsTheExceptionsTheNewestLogLinesAndTheConfig), (string)node["TargetSite"]["Name"]);
            Assert.Equal("client-1", (string)node["Instance"]["ClientId"]);
            Assert.Equal("ValvaTec", (string)node["Instance"]["AssemblyName"]);
            Assert.Equal("BrabezaApiGateway", (string)node["Config"]["ItemSourceName"]);
            Directory.Delete(folder, true);
        }
    }
}
