using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Shell;
using ValvaTec.SDK;

namespace ValvaTec
{
	/// <summary>
	/// Holds the application resources of App.xaml (window style, page templates).
	/// Starts the program: config, single instance, log window, offer window, tray icon, model and
	/// runtime data (the part without windows is ProgramStart), and ends it on CloseProgram.
	/// </summary>
	public partial class App : Application
	{
		private readonly ProgramStart _program = new ProgramStart();
		private SingleInstance _instance;
		private TrayIcon _trayIcon;
		private bool _started;
		private bool _closing;

		private void Application_Startup(object sender, StartupEventArgs e)
		{
			// Any thread's unhandled exception, the UI thread's (--crash) included, ends here.
			AppDomain.CurrentDomain.UnhandledException += (s, a) => _program.WriteCrashReport(a.ExceptionObject as Exception);

			_program.Configure(e.Args);
			if (Global.Config.SingleInstance)
			{
				_instance = new SingleInstance(Brand.SingleInstanceAppId);
				if (!_instance.InitializeAsFirstInstance(_program, e.Args))
				{
					Shutdown();
					return;
				}
			}
			if (Global.Config.DoStop)
			{
				Shutdown();
				return;
			}

			// Requests may come from other threads (a later start's --info and --stop).
			Global.Hub.ShowInfoDialog.Subscribe(m => Dispatcher.Invoke(InfoWindowSingleton.Open));
			Global.Hub.CloseProgram.Subscribe(m => Dispatcher.Invoke(HandleCloseProgram));

			// The log window: shown when ShowLog; its log handler also fills the crash log, and it
			// hands the UI thread's dispatcher to the model.
			new MainWindow();
			_program.UseLogFile();
			if (Global.Config.DoShowHelp)
			{
				_program.ShowHelp();
			}

			ScreenClickTracker.Startup();
			new OfferWindow();
			if (Global.Config.HasTrayIcon)
			{
				_trayIcon = new TrayIcon();
				_trayIcon.Create();
			}
			if (Global.Config.DoAlwaysShowTrayIcon)
			{
				NotifyTrayIcon.SetAlwaysShowIcon();
			}

			_program.Start();
			_started = true;
			Global.Model.Start();

			Every(Global.Config.MaintenanceTimerSec, Global.Tracker.FrequentEvent);
			Every(Global.Config.GcTimerSec, () =>
			{
				if (Process.GetCurrentProcess().PrivateMemorySize64 > Global.Config.GcLimitMB * 1024 * 1024)
				{
					MemoryFootprint.MinimizeFootprint();
				}
			});

			if (Global.Config.DoShowInfo)
			{
				InfoWindowSingleton.Open();
			}
			if (Global.Config.DoCrash)
			{
				throw new Exception("--crash");
			}
		}

		private void Every(double seconds, Action action)
		{
			var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(seconds) };
			timer.Tick += (s, a) => action();
			timer.Start();
		}

		/// <summary>
		/// The windows hear ClosingProgram first; closing the log window asks again, hence the flag.
		/// </summary>
		private void HandleCloseProgram()
		{
			if (_closing)
			{
				return;
			}
			_closing = true;
			Global.Hub.ClosingProgram.Publish(new ClosingProgramNotification());
			Shutdown();
		}

		private void Application_Exit(object sender, ExitEventArgs e)
		{
			if (_started)
			{
				Global.Model.Stop();
				ScreenClickTracker.Shutdown();
				_trayIcon?.Dispose();
				_program.Stop();
			}
			_instance?.Dispose();
		}
	}
}
