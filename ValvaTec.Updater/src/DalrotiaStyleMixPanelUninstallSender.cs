/*
 * Sends a single uninstall analytics event through the inherited MixPanel client, naming it with a
 * configurable prefix, then blocks the calling thread for a configured time after sending.
 */
using ValvaTec.Common;

namespace ValvaTec.Updater
{
    public class DalrotiaStyleMixPanelUninstallSender : MixPanelClient
    {
        readonly DalrotiaMixPanelEventFactory _eventFactory;

        public new class ConfigSet : MixPanelClient.ConfigSet
        {
            public string EventNamePrefix { get; set; } = "";
        }

        public ConfigSet Config { get; set; }

        public DalrotiaStyleMixPanelUninstallSender(ConfigSet config)
            : base(config)
        {
            Config = config;

            _eventFactory = new DalrotiaMixPanelEventFactory(config);
        }

        public void UninstallEvent()
        {
            var e = _eventFactory.MakeEvent(Config.EventNamePrefix + "Uninstall");
            AddEvent(e);

            SendPendingEvents();

            // ShutdownSleepSec is given in seconds and converted to whole milliseconds; for
            // example, 1.5 becomes 1500.
            var sleep_ms = (int)(Config.ShutdownSleepSec * 1000.0);
            System.Threading.Thread.Sleep(sleep_ms);
        }
    }
}
