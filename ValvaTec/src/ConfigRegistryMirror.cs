/*
 * Copies named application settings between Global.Config and a registry settings key and can
 * delete that key. SetInitialState pushes a fixed set of config values out through the base class
 * SetValue. GetInitialState lists the value names found under SettingsKeyPath in both the 32-bit
 * and the 64-bit LocalMachine views. It then pulls each listed name back into config through the
 * base class GetValue. Clean removes the whole settings subtree. Every operation catches and logs
 * its own exceptions, so none of them throws to the caller.
 */
using Microsoft.Win32;
using ValvaTec.Common;
using System;

namespace ValvaTec
{
    public class ConfigRegistryMirror : ConfigRegistry
    {
        public ConfigRegistryMirror(string regHive, string companyName, string productName, string subKey) :
            base(regHive, companyName, productName, subKey)
        {
        }

        /// <summary>
        /// Reads the config value and writes it under the same name. A failure is logged and
        /// swallowed, so one bad name does not stop the remaining writes in SetInitialState.
        /// </summary>
        public void SetAppConfigValue(string name)
        {
            try
            {
                string data = Global.Config.Get(name);
                SetValue(name, data);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "SetAppConfigValue");
            }
        }


        /// <summary>
        /// Writes eleven names. Each write is independent, so a failing name leaves the others
        /// written.
        /// </summary>
        public void SetInitialState()
        {
            SetAppConfigValue("Culture");

            SetAppConfigValue("Running");

            SetAppConfigValue("Version");
            SetAppConfigValue("PreviousVersion");

            SetAppConfigValue("Paused");
            SetAppConfigValue("PauseStart");
            SetAppConfigValue("PausedPermanently");
            SetAppConfigValue("PausedHalfDay");
            SetAppConfigValue("PausedOneDay");

            SetAppConfigValue("ShowCoupons");
            SetAppConfigValue("ShowSimilarProducts");
        }

        public void Clean()
        {
            try
            {
                RegistryKey reg = Registry.CurrentUser;
                // Only an exact match with the LocalMachine hive name selects LocalMachine. Any
                // other RegHive string falls back to CurrentUser.
                if (RegHive == Registry.LocalMachine.Name)
                {
                    reg = Registry.LocalMachine;
                }
                // DeleteSubKeyTree throws when the key does not exist. That exception lands in the
                // catch below and is only logged.
                reg.DeleteSubKeyTree(SettingsKeyPath);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Clean");
            }
        }

        public void GetAppConfigValue(string name)
        {
            try
            {
                string data = GetValue(name);
                // A missing or empty registry value leaves the current config value in place
                // rather than blanking it.
                if (!string.IsNullOrEmpty(data))
                {
                    Global.Config.Set(name, data);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "GetAppConfigValue");
            }
        }

        /// <summary>
        /// Names are enumerated from the explicit 32-bit and 64-bit views, so keys written under
        /// either view are found. The values themselves are read through GetAppConfigValue, which
        /// uses the base class GetValue. A name present in both views is simply applied twice.
        /// </summary>
        public void GetInitialState()
        {
            // in case config data has been written on a 32-bit OS only
            using (RegistryKey regOS = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (RegistryKey reg = regOS.OpenSubKey(SettingsKeyPath))
            {
                // OpenSubKey returns null when the key is absent in this view, so that view is
                // skipped.
                if (reg != null)
                {
                    foreach (string name in reg.GetValueNames())
                    {
                        GetAppConfigValue(name);
                    }
                }
            }

            // in case config data has been written on a 64-bit OS only
            using (RegistryKey regOS = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (RegistryKey reg = regOS.OpenSubKey(SettingsKeyPath))
            {
                if (reg != null)
                {
                    foreach (string name in reg.GetValueNames())
                    {
                        GetAppConfigValue(name);
                    }
                }
            }
        }
    }
}
