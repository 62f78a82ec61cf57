extern alias main;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using main::ValvaTec;
using Xunit;

namespace ValvaTec.Tests
{
    /// <summary>WinForms: needs an X display (xvfb-run).</summary>
    [Collection("stub")]
    public class TrayIconTests
    {
        [Fact]
        public void MenuClicksChangeTheConfigAndPublishTheirRequests()
        {
            var config = MainProgram.Fresh();
            config.DebugTrayMenuItems = true;
            var requests = new List<string>();
            Global.Hub.ShowProgramHelp.Subscribe(m => requests.Add("help"));
            Global.Hub.ShowInfoDialog.Subscribe(m => requests.Add("info"));
            Global.Hub.CloseProgram.Subscribe(m => requests.Add("close"));
            Global.Hub.TrayIconLogVisibility.Subscribe(m => requests.Add("log " + m.Visible));

            using (var tray = new TrayIcon())
            {
                tray.Create();
                var menu = (ContextMenu)typeof(TrayIcon).GetField("_contextMenu", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tray);
                MenuItem Item(string text) => menu.MenuItems.Cast<MenuItem>().Single(m => m.Text == text);

                Assert.True(Item("Show coupons").Checked && !Item("Pause").Checked);
                Item("Show coupons").PerformClick();
                Item("Pause").PerformClick();
                Assert.False(config.ShowCoupons || Item("Show coupons").Checked);
                Assert.True(config.Paused && Item("Pause").Checked);

                config.ShowSimilarProducts = false;
                config.Paused = false;
                Assert.False(Item("Show similar products").Checked || Item("Pause").Checked);

                foreach (var text in new[] { "Help", "Info", "Quit", "Log window" })
                {
                    Item(text).PerformClick();
                }
                Assert.Equal(new[] { "help", "info", "close", "log True" }, requests);
            }
        }
    }
}
