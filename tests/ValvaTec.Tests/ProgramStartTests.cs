extern alias main;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using main::Microsoft.Shell;
using main::ValvaTec;
using main::ValvaTec.Properties;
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

        private static string TempFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N"))).FullName;
        }

        private static List<string> Names(List<JObject> events) => events.Select(e => (string)e["event"]).OrderBy(n => n).ToList();

        [Fact]
        public void ClickoutHelpAndFeedbackOpenTheirPagesInTheBrowserOnAFirstRun()
        {
            const string userChoice = @"SOFTWARE\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice";
            var folder = TempFolder();
            var opened = Path.Combine(folder, "opened.txt");
            var browser = Path.Combine(folder, "browser.sh");
            File.WriteAllText(browser, "echo \"$1\" >> " + opened + "\n");
            // The default browser as Windows registers it, in Mono's registry.
            using (var key = Registry.CurrentUser.CreateSubKey(userChoice)) key.SetValue("ProgId", "ValvaTecTestBrowser");
            using (var key = Registry.ClassesRoot.CreateSubKey(@"ValvaTecTestBrowser\shell\open\command")) key.SetValue(null, "\"/bin/sh\" \"" + browser + "\" \"%1\"");
            // Mono's Process.Start(url) runs the program at the URL's path under a PATH folder.
            string help = Resources.Program_HelpUrl, feedback = Resources.Program_FeedbackUrl, path = Environment.GetEnvironmentVariable("PATH");
            foreach (var page in new[] { help, feedback })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(folder + "/" + page));
                File.WriteAllText(folder + "/" + page, "#!/bin/sh\necho " + page + " >> " + opened + "\n");
            }
            Process.Start("chmod", "-R +x " + folder).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", folder + ":" + path);
            try
            {
                MainProgram.Fresh();
                var program = Started();
                // A link this long goes to the browser's command line, a short one to Process.Start.
                var url = new Uri("http://shop.example/offer/" + new string('a', 2000));
                Global.Hub.NavigateOffer.Publish(new NavigateOfferRequest(url, BestAndOfferLists.OfferType.PriceComparison, 6.11, "plus.de", 88.95, "EUR", 3));
                Global.Hub.ShowProgramHelp.Publish(new ShowProgramHelpRequest());
                Global.Hub.ShowProgramFeedback.Publish(new ShowProgramFeedbackRequest());

                var events = m_Stub.Events(m_Token, 3);
                Assert.Equal(new[] { "Clickout", "FirstRun", "Start" }, Names(events));
                var clickout = events.Single(e => (string)e["event"] == "Clickout")["properties"];
                Assert.Equal(new object[] { "pricecomparison", "plus.de", 88.95, "EUR", 6.11, 3 }, new object[] { (string)clickout["Type"],
                    (string)clickout["Shop Name"], (double)clickout["Price"], (string)clickout["Currency"], (double)clickout["Saving Percent"], (int)clickout["Item Position"] });
                Assert.True(StubFixture.WaitFor(() => File.Exists(opened) && File.ReadAllText(opened).Count(c => c == '\n') == 3));
                Assert.Equal(new[] { url.AbsoluteUri, help, feedback }.OrderBy(u => u), File.ReadAllLines(opened).OrderBy(u => u));
                program.Stop();
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Registry.CurrentUser.DeleteSubKeyTree(userChoice);
                Registry.ClassesRoot.DeleteSubKeyTree("ValvaTecTestBrowser");
            }
        }

        [Fact]
        public void ACouponClickSetsTheCurrentCouponCode()
        {
            MainProgram.Fresh();
            Assert.NotNull(Global.Model);

            Global.Hub.CouponClick.Publish(new CouponClickRequest("Gutscheincode", "10 % Rabatt", null, m_Stub.Url("couponcode/c10")));

            Assert.Equal("Gutscheincode", Global.Model.CurrentCouponCode.Title);
            Assert.Equal(m_Stub.Url("couponcode/c10"), Global.Model.CurrentCouponCode.CodeUrl);
        }

        [Fact]
        public void ACrashReportIsSentOnTheNextStartAndDeletedAndANewVersionSendsUpdate()
        {
            MainProgram.Fresh();
            var folder = TempFolder();
            Global.Crash = new CrashReport { BaseFolder = folder, ReportFolder = Path.Combine(folder, "%TIMESTAMP%"), MaxLogLines = 6 };
            for (var i = 0; i < 8; i++)
            {
                Global.Crash.AppendLog("line " + i);
            }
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

            // The next start, after a run of version 0.9.
            var config = MainProgram.Fresh();
            config.FirstStart = false;
            config.Version = "0.9";
            config.DalrotiaMixPanelRuntimeDataSinkConfig.MaxCrashReportListLinesByAttribute["LogLines"] = 4;
            Global.Crash = new CrashReport { BaseFolder = folder };
            Started().Stop();

            var events = m_Stub.Events(m_Token, 4);
            Assert.Equal(new[] { "CrashReport", "Quit", "Start", "Update Success" }, Names(events));
            Assert.Equal("0.9", (string)events.Single(e => (string)e["event"] == "Update Success")["properties"]["Client Previous Version"]);
            var sent = events.Single(e => (string)e["event"] == "CrashReport")["properties"];
            Assert.Equal(crashId, (string)sent["Event Id"]);
            Assert.Equal("boom", (string)sent["ExceptionMessages 000"]);
            Assert.Equal(new[] { "line 2", "line 3", "... 2 lines removed ...", "line 6", "line 7", null },
                Enumerable.Range(0, 6).Select(i => (string)sent["LogLines " + i.ToString("D3")]));
            Assert.Empty(Directory.GetDirectories(folder));

            // A report folder without its Report.txt: the start goes on, sends no report and deletes the folder.
            Directory.CreateDirectory(Path.Combine(folder, "00000000000000000"));
            MainProgram.Fresh();
            Global.Crash = new CrashReport { BaseFolder = folder };
            Started().Stop();
            Assert.Single(Names(m_Stub.Events(m_Token, 6)), "CrashReport");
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
