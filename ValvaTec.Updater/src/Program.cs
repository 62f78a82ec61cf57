/*
 * Provides the entry point and startup sequence of the updater. Startup configures both loggers
 * from the global config, optionally reads the culture from the machine registry, applies
 * command-line values over it and reapplies the log settings. It then sets the thread culture,
 * picks a client id and subscribes to close requests. After that it either hands control to
 * UpdaterModel for an update, or runs the requested one-shot actions in order: run-as, goodbye
 * page, uninstall event, file cleanup. Unless KeepRunning is set, those actions end with a close
 * request, which HandleCloseProgram turns into a shutdown on the UI thread.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace ValvaTec.Updater
{
    public partial class App : Application
    {
        [STAThread]
        public static void Main()
        {
            var app = new App();
            app.InitializeComponent();
            app.Run();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Log.LogFile = Global.Config.LogFile;
            Log.LogLevel = Log.LevelFromString(Global.Config.LogLevels);

            Log.Info("-----------------------------------------------");
            // Each argument is wrapped in brackets so that empty values and embedded spaces stay
            // visible in the log.
            Log.Info(string.Join(" ", Environment.GetCommandLineArgs().Select(x => $"[{x}]")));

            ValvaTec.Common.Log.LogLevel = ValvaTec.Common.Log.LevelFromString(Global.Config.LogLevels);
            // Messages from the ValvaTec.Common logger are forwarded into this program's Log by
            // converting the level through its name.
            ValvaTec.Common.Log.LogHandler =
                delegate (ValvaTec.Common.Log.Level level, string context, string message)
                {
                    Log._Log(Log.LevelFromString(level.ToString()), context, message);
                };

            if (Global.Config.InitializeFromRegistry)
            {
                var cr = new ValvaTec.Common.ConfigRegistry(
                    ValvaTec.Common.ConfigRegistry.LocalMachine,
                    Global.Config.RegistryCompanyName,
                    Global.Config.RegistryProductName,
                    Global.Config.RegistryConfigKey);
                // The registry culture replaces the configured one only when it is non-empty.
                var culture = cr.GetValue("Culture");
                if (!string.IsNullOrEmpty(culture))
                {
                    Global.Config.Culture = culture;
                }
            }

            var args = Environment.GetCommandLineArgs().ToList();
            // Parsing the command line after the registry read lets a command-line culture or any
            // other option override earlier values.
            Global.Config.ParseCommandline(args);

            // If a command line option had a log file name then
            // use the command line value over anything set above.
            Log.LogFile = Global.Config.LogFile;
            Log.LogLevel = Log.LevelFromString(Global.Config.LogLevels);
            ValvaTec.Common.Log.LogLevel = ValvaTec.Common.Log.LevelFromString(Global.Config.LogLevels);

            //
            // Normally, WPF uses the system thread UI culture, however we want
            // to allow the updater popup window to use the same culture and
            // language as the program.
            //
            var culture_info = System.Globalization.CultureInfo.InvariantCulture;
#pragma warning disable CS0168
            // An unrecognised culture name throws; the exception is swallowed and the invariant
            // culture is kept.
            try
            {
                if (!string.IsNullOrEmpty(Global.Config.Culture))
                {
                    culture_info = new System.Globalization.CultureInfo(Global.Config.Culture);
                }
            }
            catch (Exception ex)
            {
                // Unable to set the culture with an exception, ignore the culture value
            }
#pragma warning restore CS0168

            System.Threading.Thread.CurrentThread.CurrentCulture = culture_info;
            System.Threading.Thread.CurrentThread.CurrentUICulture = culture_info;
            // Setting the process-wide defaults as well as the current thread gives threads
            // started later the same culture.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = culture_info;
            System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = culture_info;

            // Help turns off the update and turns on ShowLog. It then lists every config key
            // except Debug and Mode together with its current value.
            if (Global.Config.DoShowHelp)
            {
                Global.Config.DoShowHelp = false;
                Global.Config.ShowLog = true;
                Global.Config.DoUpdate = false;
                Log.Info("Commandline arguments:");
                Log.Info("--help | Show commandline arguments");
                Log.Info("--dev | Run in development mode");
                Log.Info("--prod | Run in production mode");
                Log.Info("<name=value> | Set config option:");
                var exclude = new string[] { "Debug", "Mode" };
                foreach (var key in Global.Config.GetAll().Keys.Except(exclude))
                {
                    Log.Info(string.Format("  {0}={1}", key, Global.Config.Get(key)));
                }
            }

            {
                string id_safe_name = Global.Config.UniqueIdSafeName;
                // Only this exact configuration value selects the registry-based id; any other
                // value uses the persistent client id.
                if (id_safe_name == "DalrotiaRegistryKeyIdExtractor")
                {
                    Global.Config.ClientId = new DalrotiaRegistryKeyIdExtractor().GetId();
                }
                else
                {
                    Global.Config.ClientId = new ValvaTec.Common.PersistentClientId().Get();
                }

                // The subscription is made before any action runs, so a close published by the
                // update chain or by the steps below is handled.
                Global.Hub.CloseProgram.Subscribe(HandleCloseProgram);

                if (Global.Config.DoUpdate)
                {
                    // Start it all guy
                    var updaterModel = new UpdaterModel();
                    updaterModel.Start();
                    // Returning here skips the one-shot actions and the final close request.
                    return;
                }

                if (Global.Config.DoRunAs && !string.IsNullOrEmpty(Global.Config.Target))
                {
                    // Run-as happens only when a target is given; Cmdline is passed along with it.
                    RunAs.StartProcess(Global.Config.Target, Global.Config.Cmdline);
                }

                if (Global.Config.DoUninstallNavigate)
                {
                    var goodbyeurl = ValvaTec.Updater.Properties.Resources.Program_GoodbyeUrl;
                    if (!string.IsNullOrEmpty(goodbyeurl))
                    {
                        System.Diagnostics.Process.Start(goodbyeurl);
                    }
                }

                if (Global.Config.DoUninstallSignal)
                {
                    // An empty analytics language and distinct id are filled from the culture and
                    // the client id. Without a token, no event is sent.
                    if (string.IsNullOrEmpty(Global.Config.MixPanelConfig.Language))
                    {
                        Global.Config.MixPanelConfig.Language = Global.Config.Culture;
                    }
                    if (string.IsNullOrEmpty(Global.Config.MixPanelConfig.DistinctId))
                    {
                        Global.Config.MixPanelConfig.DistinctId = Global.Config.ClientId;
                    }

                    if (!string.IsNullOrEmpty(Global.Config.MixPanelConfig.Token))
                    {
                        var uis = new DalrotiaStyleMixPanelUninstallSender(Global.Config.MixPanelConfig);
                        uis.UninstallEvent();
                    }
                }

                if (Global.Config.DoFileCleanup)
                {
                    FileCleanup.All();
                }


                if (!Global.Config.KeepRunning)
                {
                    Global.Hub.CloseProgram.Publish(new CloseProgramRequest());
                }
            }
        }

        private bool InvokeRequired
        {
            get { return null == Dispatcher.FromThread(Thread.CurrentThread); }
        }

        private delegate void HandleCloseProgramDelegate(CloseProgramRequest m);
        private void HandleCloseProgram(CloseProgramRequest m)
        {
            // Close requests can be published from callbacks such as AutoUpdate's download
            // completion, so the shutdown is forwarded to the application dispatcher when this is
            // called off a dispatcher thread.
            if (InvokeRequired)
            {
                Dispatcher.Invoke(new HandleCloseProgramDelegate(HandleCloseProgram), m);
                return;
            }

            Application.Current.Shutdown();
        }
    }
}
