extern alias main;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using main::Microsoft.Shell;
using main::ValvaTec;
using main::ValvaTec.SDK;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using ValvaTec.Common;
using Xunit;

namespace ValvaTec.Tests
{
    /// <summary>The program's start without its windows (ProgramStart, SingleInstance), as App runs it.</summary>
    [Collection("stub")]
    public class ProgramStartTests : IDisposable
    {
        private const string RegistryKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\ValvaTec\Tests\Config";
        private readonly StubFixture m_Stub;
        private readonly string m_Token = System.Guid.NewGuid().ToString();

        public ProgramStartTests(StubFixture stub)
        {
            m_Stub = stub;
        }

        public void Dispose()
        {
            Log.LogHandler = null;
            Log.LogLevel = Log.Level.Error | Log.Level.Warning;
        }

        /// <summary>The command line of a start: registry state under a test key, analytics posted at once to the stub collector.</summary>
        private List<string> Options(params string[] options)
        {
            return new[] { "ClientId=client-1", "SetAutoStart=false", "CleanRegistryOnExit=true", "RegistryCompanyName=ValvaTec", "RegistryProductName=Tests",
                "DalrotiaMixPanelRuntimeDataSinkConfig.ApiUrl=" + m_Stub.Url("track"), "DalrotiaMixPanelRuntimeDataSinkConfig.Token=" + m_Token,
                "DalrotiaMixPanelRuntimeDataSinkConfig.Unbuffered=true", "DalrotiaMixPanelRuntimeDataSinkConfig.ShutdownSleepSec=0" }.Concat(options).ToList();
        }

        private ProgramStart Started(params string[] options)
        {
            var program = new ProgramStart();
            program.Configure(Options(options));
            program.Start();
            return program;
        }

        private List<JToken> Sent(string name)
        {
            Func<List<JToken>> mine = () => m_Stub.Server.Analytics.Events.Where(e => (string)e["properties"]["token"] == m_Token && (string)e["event"] == name).Select(e => e["properties"]).ToList();
            for (var i = 0; i < 100 && mine().Count == 0; i++)
            {
                Thread.Sleep(50);
            }
            return mine();
        }

        private static string TempFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N"))).FullName;
        }

        [Fact]
        public void ClickoutSendsItsEventAndOpensTheOfferWithTheDefaultBrowser()
        {
            const string userChoice = @"SOFTWARE\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice";
            var opened = Path.Combine(TempFolder(), "opened.txt");
            var browser = Path.Combine(Path.GetDirectoryName(opened), "browser.sh");
            File.WriteAllText(browser, "echo \"$1\" > " + opened + "\n");
            // The default browser as Windows registers it, in Mono's registry.
            using (var key = Registry.CurrentUser.CreateSubKey(userChoice)) key.SetValue("ProgId", "ValvaTecTestBrowser");
            using (var key = Registry.ClassesRoot.CreateSubKey(@"ValvaTecTestBrowser\shell\open\command")) key.SetValue(null, "\"/bin/sh\" \"" + browser + "\" \"%1\"");
            try
            {
                MainProgram.Fresh();
                var program = Started();
                // A link this long goes to the browser's command line (a short one to Process.Start, which opens no URL under Mono).
                var url = new Uri("http://shop.example/offer/" + new string('a', 2000));
                Global.Hub.NavigateOffer.Publish(new NavigateOfferRequest(url, BestAndOfferLists.OfferType.SimilarProduct, 0, "plus.de", 49.9, "EUR", 3));

                var clickout = Sent("Clickout").Single();
                Assert.Equal("similarproduct", (string)clickout["Type"]);
                Assert.Equal("plus.de", (string)clickout["Shop Name"]);
                Assert.Equal(3, (int)clickout["Item Position"]);
                for (var i = 0; i < 100 && !File.Exists(opened); i++)
                {
                    Thread.Sleep(50);
                }
                Assert.Equal(url.AbsoluteUri, File.ReadAllText(opened).Trim());
                program.Stop();
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(userChoice);
                Registry.ClassesRoot.DeleteSubKeyTree("ValvaTecTestBrowser");
            }
        }

        [Fact]
        public void ACouponClickSetsTheCouponWhoseCodeComesFromItsCodeUrl()
        {
            MainProgram.Fresh();
            Assert.NotNull(Global.Model);

            Global.Hub.CouponClick.Publish(new CouponClickRequest("Gutscheincode", "10 % Rabatt", null, m_Stub.Url("couponcode/c10")));
            var coupon = Global.Model.CurrentCouponCode;
            Assert.Equal("Gutscheincode", coupon.Title);

            // As the code window's page fetches it.
            string code = null;
            var done = new ManualResetEventSlim();
            new CouponCodeClient(Global.Config.CouponCodeClientConfig).RequestCouponCode(coupon.CodeUrl, c => { code = c; done.Set(); });
            Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal("FEST10", code);
        }

        [Fact]
        public void ACrashReportIsSentOnTheNextStartAndDeleted()
        {
            MainProgram.Fresh();
            var folder = TempFolder();
            Global.Crash = new CrashReport { BaseFolder = folder, ReportFolder = Path.Combine(folder, "%TIMESTAMP%") };
            try
            {
                throw new InvalidOperationException("boom");
            }
            catch (Exception e)
            {
                new ProgramStart().WriteCrashReport(e);
            }
            var crashId = Global.Crash.CrashId;
            Assert.Single(Directory.GetDirectories(folder));

            MainProgram.Fresh();
            Global.Crash = new CrashReport { BaseFolder = folder };
            Started().Stop();

            var sent = Sent("CrashReport").Single();
            Assert.Equal(crashId, (string)sent["Event Id"]);
            Assert.Equal("boom", (string)sent["ExceptionMessages 000"]);
            Assert.Empty(Directory.GetDirectories(folder));
        }

        [Fact]
        public void TheRegistryHoldsTheStateFromStartOnAndIsReadBackAndCleanedOnExit()
        {
            MainProgram.Fresh();
            Started();
            Assert.Equal("True", Registry.GetValue(RegistryKey, "Running", null));
            Assert.Equal("False", Registry.GetValue(RegistryKey, "PausedHalfDay", null));
            Global.Config.PausedHalfDay = true;
            Assert.Equal("True", Registry.GetValue(RegistryKey, "PausedHalfDay", null));

            var config = MainProgram.Fresh();
            var program = new ProgramStart();
            program.Configure(Options("InitializeFromRegistry=true"));
            Assert.True(config.Paused && config.PausedHalfDay);

            program.Stop();
            Assert.Null(Registry.GetValue(RegistryKey, "Running", null));
        }

        [Fact]
        public void ASecondStartHandsInfoAndStopToTheFirst()
        {
            MainProgram.Fresh();
            var requests = new List<string>();
            var done = new ManualResetEventSlim();
            Global.Hub.ShowInfoDialog.Subscribe(m => requests.Add("info"));
            Global.Hub.CloseProgram.Subscribe(m => { requests.Add("stop"); done.Set(); });
            var id = System.Guid.NewGuid().ToString();

            using (var first = new SingleInstance(id))
            using (var second = new SingleInstance(id))
            {
                Assert.True(first.InitializeAsFirstInstance(new ProgramStart(), new string[0]));
                Assert.False(second.InitializeAsFirstInstance(new ProgramStart(), new[] { "--info", "--stop" }));
                Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
            }
            Assert.Equal(new[] { "info", "stop" }, requests);
        }

        [Fact]
        public void HelpListsTheOptionsAndTheConfigMembersWithSecretsMasked()
        {
            MainProgram.Fresh();
            var program = new ProgramStart();
            program.Configure(new[] { "--help", "DalrotiaApiKey=secret" });
            var lines = new List<string>();
            Log.LogHandler = (level, context, message) => lines.Add(message);

            program.ShowHelp();
            Assert.True(Global.Config.ShowLog);
            Assert.Contains("--stop | End the program (also the one already running)", lines);
            Assert.Contains("  HistoryMaxLength=100", lines);
            Assert.Contains("  DalrotiaApiKey=***", lines);
            Assert.DoesNotContain(lines, l => l.Contains("secret"));
        }
    }
}
