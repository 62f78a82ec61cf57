using Microsoft.Shell;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValvaTec.Common;
using ValvaTec.Properties;

namespace ValvaTec
{
    /// <summary>
    /// The program's start and end and its answers to the hub requests, all that needs no window.
    /// App (App.xaml.cs) calls it in order and opens the windows itself.
    /// </summary>
    public class ProgramStart : ISingleInstanceApp
    {
        private ConfigRegistryMirror _registry;

        private readonly object _logFileMutex = new object();

        /// <summary>
        /// The command line, then the registry's state when InitializeFromRegistry (its Culture
        /// reaches the service configs through AfterCommandline). --help shows the log.
        /// </summary>
        public void Configure(IList<string> args)
        {
            Global.Config.ParseCommandline(args);
            _registry = new ConfigRegistryMirror(ConfigRegistry.LocalMachine, Global.Config.RegistryCompanyName, Global.Config.RegistryProductName, Global.Config.RegistryConfigKey);
            if (Global.Config.InitializeFromRegistry)
            {
                _registry.GetInitialState();
                Global.Config.AfterCommandline();
            }
            Log.LogLevel = Log.LevelFromString(Global.Config.LogLevels);
            if (Global.Config.DoShowHelp)
            {
                Global.Config.ShowLog = true;
                Log.LogLevel |= Log.Level.Info;
            }
        }

        /// <summary>
        /// Lists the options and every config member with its value into the log (secrets masked
        /// as ParseCommandline does).
        /// </summary>
        public void ShowHelp()
        {
            Log.Info("Commandline arguments:", "ShowHelp");
            Log.Info("--help | Show commandline arguments", "ShowHelp");
            Log.Info("--dev | --prod | --demo | Run in development, production or demo mode", "ShowHelp");
            Log.Info("--info | Open the info window (also of the program already running)", "ShowHelp");
            Log.Info("--stop | End the program (also the one already running)", "ShowHelp");
            Log.Info("--crash | Crash, writing a crash report", "ShowHelp");
            Log.Info("--gc | Minimize the memory footprint", "ShowHelp");
            Log.Info("--alwaysshowtrayicon | Always show the tray icon", "ShowHelp");
            Log.Info("<name=value> | Set config option:", "ShowHelp");
            foreach (var key in Global.Config.GetAll().Keys.Except(new[] { "Mode", "IsInitialized" }))
            {
                Log.Info(string.Format("  {0}={1}", key, AppConfig.IsSecret(key) ? "***" : Global.Config.Get(key)), "ShowHelp");
            }
        }

        /// <summary>
        /// Adds LogFile (%TEMP% and %LOCALAPPDATA% as in the crash report's paths) behind the log
        /// handler set before; the file keeps the newest LogFileLimit lines of the runs before.
        /// </summary>
        public void UseLogFile()
        {
            if (string.IsNullOrEmpty(Global.Config.LogFile))
            {
                return;
            }
            var path = Global.Crash.ReplacePathVars(Global.Config.LogFile);
            if (File.Exists(path))
            {
                var lines = File.ReadAllLines(path);
                File.WriteAllLines(path, lines.Skip(Math.Max(0, lines.Length - (int)Global.Config.LogFileLimit)));
            }
            var handler = Log.LogHandler;
            Log.LogHandler = (level, context, message) =>
            {
                handler?.Invoke(level, context, message);
                try
                {
                    lock (_logFileMutex)
                    {
                        File.AppendAllText(path, string.Format("{0:yy.MM.dd-HH:mm:ss.fff} {1} {2} {3}{4}", DateTime.Now, level, context, message, Environment.NewLine));
                    }
                }
                catch (Exception)
                {
                    // A log file that can't be written must not stop the program.
                }
            };
        }

        /// <summary>
        /// Runtime data (client id, Startup, FirstRun on the first start or Update on a new
        /// version), last run's crash report, the autostart entry, the registry state (now and on
        /// each change) and the answers to the requests.
        /// </summary>
        public void Start()
        {
            if (Global.Config.ClientId == null)
            {
                IUniqueUserId id = Global.Config.UniqueIdSafeName == nameof(DalrotiaRegistryKeyUniqueId) ? new DalrotiaRegistryKeyUniqueId() : new PersistentClientId();
                Global.Config.ClientId = id.Get();
            }
            Global.Config.DalrotiaMixPanelRuntimeDataSinkConfig.DistinctId = Global.Config.ClientId;
            Global.Crash.ClientId = Global.Config.ClientId;
            if (!Global.Config.RuntimeDataEnabled)
            {
                Global.Tracker.Sink = null;
            }

            var version = AppConfig.GetAssemblyVersion();
            if (Global.Config.Version != version)
            {
                Global.Config.PreviousVersion = Global.Config.Version;
                Global.Config.Version = version;
                Global.Config.VersionWasUpdated = true;
            }
            Global.Config.Running = true;

            Global.Tracker.StartupEvent();
            if (Global.Config.FirstStart)
            {
                Global.Config.FirstStart = false;
                Global.Tracker.FirstRunEvent();
            }
            else if (Global.Config.VersionWasUpdated)
            {
                Global.Tracker.UpdateEvent();
            }
            if (Global.Config.SendCrashReportOnStartup)
            {
                SendCrashReport();
            }

            if (Global.Config.SetAutoStart)
            {
                AutoStart.Activate();
            }

            _registry.SetInitialState();
            Global.Hub.ConfigChanged.Subscribe(m => _registry.SetAppConfigValue(m.PropertyName));

            Global.Hub.NavigateOffer.Subscribe(HandleNavigateOffer);
            Global.Hub.ShowProgramHelp.Subscribe(m => BrowserNavigator.Navigate(new Uri(Resources.Program_HelpUrl)));
            Global.Hub.ShowProgramFeedback.Subscribe(m => BrowserNavigator.Navigate(new Uri(Resources.Program_FeedbackUrl)));
            // A click on the tray icon shows its "program is active" balloon, whose click opens help.
            Global.Hub.TrayIconClick.Subscribe(m => Global.Hub.ShowActiveNotification.Publish(new ShowActiveNotificationRequest()));
        }

        /// <summary>
        /// The Shutdown event goes out before Running is cleared; the autostart entry and the
        /// registry state go when configured so.
        /// </summary>
        public void Stop()
        {
            Global.Tracker.ShutdownEvent();
            Global.Config.Running = false;
            if (Global.Config.UnsetAutoStartOnExit)
            {
                AutoStart.Deactivate();
            }
            if (Global.Config.CleanRegistryOnExit)
            {
                _registry.Clean();
            }
        }

        private void HandleNavigateOffer(NavigateOfferRequest m)
        {
            Log.User(m.Url?.AbsoluteUri, "HandleNavigateOffer");
            Global.Tracker.ClickoutEvent(m.Type, m.SavingPercent, m.ShopName, m.Price, m.Currency, m.ItemPosition);
            BrowserNavigator.Navigate(m.Url);
        }

        /// <summary>
        /// A report that a crash left (WriteCrashReport) goes out as a CrashReport event; its folder
        /// is deleted, also when it holds no report file.
        /// </summary>
        public void SendCrashReport()
        {
            var report = Global.Crash.GetNextReport();
            if (report != null)
            {
                var reportFile = Global.Crash.GetReportFilePath(report);
                if (File.Exists(reportFile))
                {
                    Global.Tracker.CrashReportEvent(File.ReadAllText(reportFile));
                }
                Global.Crash.DeleteFolderPath(report);
            }
        }

        public void WriteCrashReport(Exception exception)
        {
            Log.Error(exception, "WriteCrashReport");
            if (Global.Config.CrashReportEnabled)
            {
                Global.Crash.Write(exception);
            }
        }

        /// <summary>
        /// A later start's arguments (SingleInstance): --info opens the info window, --stop ends
        /// this program.
        /// </summary>
        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            if (args.Contains("--info"))
            {
                Global.Hub.ShowInfoDialog.Publish(new ShowInfoDialogRequest());
            }
            if (args.Contains("--stop"))
            {
                Global.Hub.CloseProgram.Publish(new CloseProgramRequest());
            }
            return true;
        }
    }
}
