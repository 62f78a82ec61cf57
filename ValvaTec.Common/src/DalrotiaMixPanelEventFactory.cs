/*
 * Builds MixPanel events with a caller-given name, stamping each with the configured distinct id,
 * token, language and version, plus the current UTC time.
 */
using System;

namespace ValvaTec
{
    public class DalrotiaMixPanelEventFactory
    {
        public ValvaTec.Common.MixPanelClient.ConfigSet Config { get; set; }

        public DalrotiaMixPanelEventFactory(ValvaTec.Common.MixPanelClient.ConfigSet config)
        {
            Config = config;
        }

        public ValvaTec.Common.MixPanelClient.Event MakeEvent(string name)
        {
            var evt = new ValvaTec.Common.MixPanelClient.Event(name) { Properties = {
                ["distinct_id"] = Config.DistinctId,
                ["token"] = Config.Token,
                ["Client Language"] = Config.Language,
                ["Client Version"] = Config.Version
            } };

            // Ticks are 100 ns, so the division truncates to whole seconds: 15,000,000 ticks past
            // the epoch gives 1.
            long secondsSinceEpoch = (DateTime.UtcNow.Ticks - new DateTime(1970, 1, 1).Ticks) / TimeSpan.TicksPerSecond;
            evt.Properties["time"] = secondsSinceEpoch;

            return evt;
        }
    }
}
