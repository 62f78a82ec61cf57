using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using ValvaTec.Common;

namespace ValvaTec.Updater
{
    /// <summary>
    /// The updater's settings. Every public property can be set on the command line as Name=value
    /// (MixPanelConfig.Token=... for the nested ones).
    /// </summary>
    public class UpdaterConfig : ConfigBase
    {
        public enum RunMode
        {
            Development,
            Production,
        }

        public RunMode Mode { get; set; }

        // What to do
        public bool DoShowHelp { get; set; }
        /// <summary>
        /// The only action on by default; DoUpdate=false turns it off.
        /// </summary>
        public bool DoUpdate { get; set; } = true;
        public bool DoRunAs { get; set; }
        public bool DoUninstallNavigate { get; set; }
        public bool DoUninstallSignal { get; set; }
        public bool DoFileCleanup { get; set; }
        public bool KeepRunning { get; set; }

        // Log
        public bool ShowLog { get; set; }
        public string LogFile { get; set; }
        public string LogLevels { get; set; }

        // Culture, from the main program's registry key or the command line
        public string Culture { get; set; } = "";
        public bool InitializeFromRegistry { get; set; } = true;
        public string RegistryCompanyName { get; set; } = "calmevik";
        public string RegistryProductName { get; set; } = "SmartShopper";
        public string RegistryConfigKey { get; set; } = "Config";

        // Client id: "DalrotiaRegistryKeyIdExtractor" or else the PersistentClientId
        public string UniqueIdSafeName { get; set; } = "PersistentClientId";
        public string ClientId { get; set; } = "";

        // Update check (DoUpdate)
        public string CheckUrl { get; set; } = "https://update.valvatec.example/update";
        public int ProductId { get; set; } = 1;
        /// <summary>
        /// "" when the executing assembly has no file location, for example when it is loaded from
        /// bytes.
        /// </summary>
        public string ProductVersion { get; set; } = GetAssemblyVersion();
        public string LicenseNumber { get; set; } = "";
        public string OsVersion { get; set; } = string.Format("{0}.{1}.0.0", Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor);
        public string HttpUserAgent { get; set; } = string.Format("{0}/{1}", GetAssemblyName(), GetAssemblyVersion());
        public string UpdateHelperExeName { get; set; } = "Updater.exe";
        /// <summary>Downloads this file instead of asking CheckUrl.</summary>
        public string DownloadUrl { get; set; } = "";
        /// <summary>Given to the helper: the installer to run.</summary>
        public string InstallerPath { get; set; } = "";
        /// <summary>Given to the helper: the program that started it.</summary>
        public string TargetPath { get; set; } = "";

        // RunAs (DoRunAs)
        public string Target { get; set; } = "";
        public string Cmdline { get; set; } = "";

        // Uninstall event (DoUninstallSignal)
        public DalrotiaStyleMixPanelUninstallSender.ConfigSet MixPanelConfig { get; set; } =
            new DalrotiaStyleMixPanelUninstallSender.ConfigSet { ApiUrl = "https://analytics.valvatec.example/track", Token = "YOUR_MIXPANEL_TOKEN", Version = GetAssemblyVersion() };

        /// <summary>
        /// Production settings are in place before ParseCommandline runs, so --dev or Name=value
        /// can override them.
        /// </summary>
        public UpdaterConfig()
        {
            SetMode(RunMode.Production);
        }

        /// <summary>
        /// Only the fields named here are reset, so ShowLog stays true after "--dev --prod".
        /// </summary>
        private void SetMode(RunMode mode)
        {
            Mode = mode;
            switch (Mode)
            {
            case RunMode.Development:
                LogLevels = "Error,Warning,Debug,User,Info,Verbose";
                LogFile = "%TEMP%\\ValvaTec.Updater.log";
                ShowLog = true;
                break;

            case RunMode.Production:
                LogLevels = "Error,Warning,Info";
                LogFile = "%TEMP%\\ValvaTec.Updater.log";
                break;
            }
        }

        /// <summary>
        ///   Parses commandline options: --help, --dev, --prod and name=value pairs, in order.
        /// </summary>
        public void ParseCommandline(IList<string> args)
        {
            // Options apply in order and the later one wins. "LogLevels=Error --dev" ends with the
            // Development levels.
            var options = new Queue<string>(args);

            while (options.Count > 0)
            {
                string option = options.Dequeue();

                // Matching is case-sensitive. "--DEV" falls to the default branch and, having no
                // '=', is ignored without a warning.
                switch (option)
                {
                case "-?":
                case "/?":
                case "--help":
                    this.DoShowHelp = true;
                    break;
                case "--dev":
                    SetMode(RunMode.Development);
                    break;
                case "--prod":
                    SetMode(RunMode.Production);
                    break;
                default:
                    // Split at the first '=' only, so "Key=a=b" sets Key to "a=b".
                    string[] tokens = option.Split(new char[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries);
                    // Empty entries are removed, so "Key=" and "=value" each give one token and
                    // are skipped silently. A setting can't be emptied from the command line.
                    if (tokens.Length == 2)
                    {
                        try
                        {
                            if (this.Set(tokens[0], tokens[1]))
                                Log.Info(string.Format("{0}={1}", tokens[0], tokens[1]), "ParseCommandline");
                            else
                                Log.Warning(string.Format("No such option: {0}", option), "ParseCommandline");
                        }
                        catch (Exception ex)
                        {
                            // An exception from Set is logged as a warning, and the remaining
                            // options are still parsed.
                            Log.Warning(ex, "ParseCommandline");
                        }
                    }
                    break;
                }
            }
        }

        public static string GetAssemblyCompany()
        {
            return GetVersionInfo()?.CompanyName ?? "";
        }

        public static string GetAssemblyName()
        {
            return GetVersionInfo()?.ProductName ?? "";
        }

        private static string GetAssemblyVersion()
        {
            return GetVersionInfo()?.FileVersion ?? "";
        }

        private static FileVersionInfo GetVersionInfo()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // An assembly without a file location gives null here, and the getters above then give
            // "".
            return string.IsNullOrEmpty(assembly.Location) ? null : FileVersionInfo.GetVersionInfo(assembly.Location);
        }
    }
}
