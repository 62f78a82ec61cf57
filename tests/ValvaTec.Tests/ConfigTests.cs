extern alias main;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using main::ValvaTec;
using ValvaTec.Common;
using Xunit;

namespace ValvaTec.Tests
{
    [Collection("stub")]
    public class ConfigTests
    {
        [Fact]
        public void SettingsPagePauseOptionsSetOnePauseKindAndActiveClearsThem()
        {
            var config = MainProgram.Fresh();
            var changed = new List<string>();
            Global.Hub.ConfigChanged.Subscribe(m => changed.Add(m.PropertyName));
            // Its constructor asks WPF's DesignerProperties, which Mono lacks; the options are its setters.
            var page = (SettingsPageViewModel)FormatterServices.GetUninitializedObject(typeof(SettingsPageViewModel));

            page.IsActiveState12H = true;
            Assert.True(config.Paused && config.PausedHalfDay);
            // PauseStart is set to the current UTC time.
            Assert.InRange(config.PauseStart, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
            page.IsActiveState24H = true;
            // Choosing a pause kind clears the one chosen before.
            Assert.True(config.Paused && config.PausedOneDay && !config.PausedHalfDay);
            page.IsActiveStateInactive = true;
            Assert.True(config.Paused && config.PausedPermanently && !config.PausedOneDay);
            Assert.Contains("Paused", changed);

            page.IsActiveStateActive = true;
            Assert.False(config.Paused || config.PausedPermanently || config.PausedHalfDay || config.PausedOneDay);
            // Going active resets PauseStart to the default DateTime.
            Assert.Equal(new DateTime(), config.PauseStart);

            page.IsShowCoupons = true;
            page.IsShowCoupons = false;
            Assert.False(config.ShowCoupons);
            // The option is also written to the application settings.
            Assert.False(main::ValvaTec.Properties.Settings.Default.ShowCoupons);
        }

        [Fact]
        public void CommandlineSetsOptionsAndMembersAndBuildsTheServiceConfigs()
        {
            var config = MainProgram.Fresh();
            var lines = new List<string>();
            Log.LogLevel = Log.Level.Error | Log.Level.Warning | Log.Level.Info;
            Log.LogHandler = (level, context, message) => { if (context == "ParseCommandline") lines.Add(message); };
            try
            {
                config.ParseCommandline(new[] { "--help", "--info", "--stop", "--crash", "--alwaysshowtrayicon", "--gc",
                    "HistoryMaxLength=5", "DalrotiaMixPanelRuntimeDataSinkConfig.Token=tok", "DalrotiaApiKey=secret",
                    "DalrotiaApiUrl=http://localhost:8765/other/", "ClientId=_empty_", "Culture=de-DE", "NoSuch=1", "Key=" });

                Assert.True(config.DoShowHelp && config.DoShowInfo && config.DoStop && config.DoCrash && config.DoAlwaysShowTrayIcon);
                Assert.Equal(5, config.HistoryMaxLength);
                Assert.Equal("tok", config.DalrotiaMixPanelRuntimeDataSinkConfig.Token);
                Assert.Equal("", config.ClientId);
                // Culture is passed on to the Language of each service config.
                Assert.Equal("de-DE", config.DalrotiaMixPanelRuntimeDataSinkConfig.Language);
                Assert.Equal("de-DE", config.CouponCodeClientConfig.Language);
                Assert.Equal(new Uri("http://localhost:8765/other/"), config.DalrotiaItemSource.OfferApiUrl);
                Assert.Equal(new Uri("https://api.valvatec.example/brabeza/"), config.BrabezaWhitelist.WhitelistApiUrl);
                Assert.IsType<DalrotiaOfferQueryClientQueryStringBuilder>(config.DalrotiaItemSource.QueryStringBuilder);
                // The API key's value is masked in the log and never printed.
                Assert.Contains("DalrotiaApiKey=***", lines);
                Assert.Contains("No such option: NoSuch=1", lines);
                Assert.DoesNotContain(lines, l => l.Contains("secret"));
            }
            finally
            {
                Log.LogHandler = null;
                Log.LogLevel = Log.Level.Error | Log.Level.Warning;
            }

            config = MainProgram.Fresh();
            config.ParseCommandline(new string[0]);
            // Without a Culture option the current UI culture is used.
            Assert.Equal(CultureInfo.CurrentUICulture.Name, config.Culture);
        }

        [Fact]
        public void HistorySuspendsAPageForItsDurationAndKeepsTheNewest()
        {
            var config = MainProgram.Fresh();
            var history = new History();
            Uri a = new Uri("http://shop.example/a"), b = new Uri("http://shop.example/b"), c = new Uri("http://shop.example/c"), d = new Uri("http://shop.example/d");

            history.Suspend(a);
            Assert.True(history.IsSuspended(a));
            Assert.False(history.IsSuspended(b));
            history.Resume(a);
            Assert.False(history.IsSuspended(a));

            // Fractional seconds are accepted: 0.1 s is past after the 200 ms sleep.
            config.Set("HistorySuspendUrlDurationSec", "0.1");
            history.Suspend(a);
            Thread.Sleep(200);
            Assert.False(history.IsSuspended(a));

            config.Set("HistorySuspendUrlDurationSec", "3600");
            config.Set("HistoryMaxLength", "2");
            foreach (var url in new[] { a, b, c, d })
            {
                history.Suspend(url);
                // The sleep gives each suspension a distinct time; with HistoryMaxLength 2 only
                // the newest two, c and d, remain.
                Thread.Sleep(20);
            }
            Assert.False(history.IsSuspended(a) || history.IsSuspended(b));
            Assert.True(history.IsSuspended(c) && history.IsSuspended(d));
        }
    }
}
