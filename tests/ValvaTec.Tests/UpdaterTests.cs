using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ValvaTec.Updater;
using Xunit;

namespace ValvaTec.Tests
{
    [Collection("stub")]
    public class UpdaterTests
    {
        private readonly StubFixture m_Stub;

        public UpdaterTests(StubFixture stub)
        {
            m_Stub = stub;
        }

        private UpdaterConfig UseConfig()
        {
            Global.Hub = new MessageHub();
            return Global.Config = new UpdaterConfig
            {
                CheckUrl = m_Stub.Url("update").AbsoluteUri,
                ProductId = 1,
                ProductVersion = "1.0.0.0",
            };
        }

        private static string Script(string body)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".sh");
            File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
            Process.Start("chmod", "+x " + path).WaitForExit();
            return path;
        }

        private static ManualResetEvent ClosesProgram()
        {
            var closed = new ManualResetEvent(false);
            Global.Hub.CloseProgram.Subscribe(m => closed.Set());
            return closed;
        }

        private static void RunUpdate(AutoUpdate.Settings settings)
        {
            var done = new ManualResetEvent(false);
            new AutoUpdate(settings).CheckAndRunUpdate(() => done.Set());
            Assert.True(done.WaitOne(10000));
        }

        private class Recorder : IUpdateDownloadFileProvider, IUpdateApplier
        {
            public readonly List<string> Calls = new List<string>();
            public void GetDownloadedFile(string url, Action<string> complete, Action error) { Calls.Add(url); error(); }
            public void ApplyUpdate(string filePath, Action complete, Action error) { Calls.Add(filePath); complete(); }
        }

        [Fact]
        public void CommandlineSetsOptionsAndMembersAndLogLinesReachTheLogFile()
        {
            var config = new UpdaterConfig();
            Log.LogFile = Path.GetTempFileName();
            Log.LogLevel = Log.LevelFromString("Error,Warning,Info");
            try
            {
                config.ParseCommandline(new[] { "Updater.exe", "--help", "--dev", "ProductId=7", "MixPanelConfig.Token=tok", "NoSuch=1" });

                Assert.True(config.DoShowHelp && config.ShowLog);
                Assert.Equal(UpdaterConfig.RunMode.Development, config.Mode);
                Assert.Equal(7, config.ProductId);
                Assert.Equal("tok", config.MixPanelConfig.Token);
                var log = File.ReadAllText(Log.LogFile);
                Assert.Contains("Info ParseCommandline ProductId=7", log);
                Assert.Contains("Warning ParseCommandline No such option: NoSuch=1", log);
            }
            finally
            {
                Log.LogFile = null;
            }
        }

        [Fact]
        public void NewerVersionIsDownloadedAndHandedToATempCopyOfTheHelperAndTheProgramCloses()
        {
            var args = Path.GetTempFileName();
            var helper = Script($"echo \"$0\" \"$@\" > {args}");
            UseConfig().UpdateHelperExeName = helper;
            var closed = ClosesProgram();

            new UpdaterModel().Start();

            Assert.True(closed.WaitOne(10000));
            Assert.True(StubFixture.WaitFor(() => File.ReadAllText(args).Contains("InstallerPath=")));
            var started = File.ReadAllText(args).Trim().Split(' ');
            Assert.Equal(Path.GetTempPath(), Path.GetDirectoryName(started[0]) + "/");
            Assert.NotEqual(helper, started[0]);
            Assert.EndsWith(".sh", started[0]);
            Assert.Equal("TargetPath=" + Process.GetCurrentProcess().MainModule.FileName, started[1]);
            Assert.StartsWith("InstallerPath=", started[2]);
            Assert.Contains("stub installer 2.0.0.0", File.ReadAllText(started[2].Substring("InstallerPath=".Length)));
        }

        [Theory]
        [InlineData("update", "2.0.0.0")]   // same version: an error object
        [InlineData("nothing", "1.0.0.0")]  // 404
        [InlineData("track", "1.0.0.0")]    // 200 with an empty body (ForcedAnswer below)
        public void NoDownloadWithoutANewerFile(string path, string version)
        {
            var config = UseConfig();
            config.CheckUrl = m_Stub.Url(path).AbsoluteUri;
            config.ProductVersion = version;
            var settings = UpdaterModel.MakeSettings(config);
            var recorder = new Recorder();
            settings.UpdateDownloadFileProvider = recorder;
            m_Stub.Server.Analytics.ForcedAnswer = "";
            try
            {
                RunUpdate(settings);
            }
            finally
            {
                m_Stub.Server.Analytics.ForcedAnswer = null;
            }

            Assert.Empty(recorder.Calls);
        }

        [Fact]
        public void DownloadUrlDownloadsTheGivenFile()
        {
            var config = UseConfig();
            config.DownloadUrl = m_Stub.Url("update/ValvaTecSetup-2.0.0.0.cmd").AbsoluteUri;
            var settings = UpdaterModel.MakeSettings(config);
            var recorder = new Recorder();
            settings.UpdateApplier = recorder;

            RunUpdate(settings);

            var file = recorder.Calls.Single();
            Assert.EndsWith(".cmd", file);
            Assert.Contains("stub installer 2.0.0.0", File.ReadAllText(file));
        }

        [Fact]
        public void InstallerPathRunsTheGivenInstallerAndTheProgramCloses()
        {
            var marker = Path.GetTempFileName();
            File.Delete(marker);
            UseConfig().InstallerPath = Script($"echo installed > {marker}");
            var closed = ClosesProgram();

            new UpdaterModel().Start();

            Assert.True(closed.WaitOne(10000));
            Assert.True(StubFixture.WaitFor(() => File.Exists(marker)));
            Assert.Equal("installed", File.ReadAllText(marker).Trim());
        }

        [Fact]
        public void UninstallSignalSendsOneUninstallEvent()
        {
            var token = Guid.NewGuid().ToString();
            var sender = new DalrotiaStyleMixPanelUninstallSender(new DalrotiaStyleMixPanelUninstallSender.ConfigSet
            {
                ApiUrl = m_Stub.Url("track").AbsoluteUri, Token = token, EventNamePrefix = "Valva ", ShutdownSleepSec = 0.5,
            });

            sender.UninstallEvent();

            Assert.Equal(new[] { "Valva Uninstall" }, m_Stub.Events(token, 1).Select(e => (string)e["event"]));
        }

        [Fact]
        public void FileCleanupDeletesTheProgramFoldersAndKeepsACompanyFolderWithOtherProducts()
        {
            var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var company = UpdaterConfig.GetAssemblyCompany();
            var product = UpdaterConfig.GetAssemblyName();
            var roaming = Path.Combine(root, "config", company);
            var local = Path.Combine(root, "data", company);
            foreach (var file in new[] {
                Path.Combine(roaming, product, "a.txt"), Path.Combine(roaming, "Other", "keep.txt"),
                Path.Combine(local, product, "sub", "b.txt"), Path.Combine(local, product + ".exe_Url_x", "1.0", "user.config") })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, "x");
            }
            var config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            var data = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(root, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(root, "data"));
            try
            {
                FileCleanup.All();
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            }

            Assert.False(Directory.Exists(Path.Combine(roaming, product)));
            Assert.True(File.Exists(Path.Combine(roaming, "Other", "keep.txt")));
            Assert.False(Directory.Exists(local));
        }

        [Fact]
        public void RunAsStartsTargetWithCmdline()
        {
            var output = Path.GetTempFileName();

            RunAs.StartProcess("/bin/sh", $"-c \"echo ran > {output}\"").WaitForExit();

            Assert.Equal("ran", File.ReadAllText(output).Trim());
        }
    }
}
