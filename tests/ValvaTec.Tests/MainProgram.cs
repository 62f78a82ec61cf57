extern alias main;
using System.ComponentModel;
using System.Configuration;
using main::ValvaTec;

namespace ValvaTec.Tests
{
    /// <summary>Fresh globals and default user settings for a test of the main program.</summary>
    internal static class MainProgram
    {
        public static AppConfig Fresh()
        {
            // Mono's settings provider does not reset saved values (Settings.Reset), so each is set back here.
            var settings = main::ValvaTec.Properties.Settings.Default;
            foreach (SettingsProperty property in settings.Properties)
            {
                settings[property.Name] = TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString((string)property.DefaultValue);
            }
            settings.Save();
            Global.Config = null;
            Global.Hub = null;
            Global.Model = null;
            Global.Tracker = null;
            Global.Crash = null;
            return Global.Config;
        }
    }
}
