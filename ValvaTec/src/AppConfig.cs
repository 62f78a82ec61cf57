namespace ValvaTec
{
   using ValvaTec.Common;
   using ValvaTec.Hypermedia.WebAccess;
   using ValvaTec.Hypermedia;
   using System;
   using System.Collections.Generic;
   using System.IO;
   using System.Linq;
   using System.Diagnostics;
   using System.Reflection;
   using System.Net;
   using ValvaTec.Properties;
   using System.Globalization;

   public class AppConfig : ConfigBase
   {
      /// <summary>
      ///   The possible modes of the Savings Advisor application
      ///
      ///   development: Configuration file overlays live inside the project, local to the machine (on purpose) 
      ///   test:        Configuration file overlays live on the ENG staging server
      ///   staging:     Configuration file overlays live on the ADS staging server
      ///   production:  Configuration file overlays are the Dalrotia defaults
      /// </summary>
      public enum RunMode
      {
         Development,
         Test,
         Staging,
         Demo,
         Production,
      }

      public static class ItemSourceNames
      {
         public static string DalrotiaApiGateway { get; set; } = "DalrotiaApiGateway";
         public static string BrabezaApiGateway { get; set; } = "BrabezaApiGateway";
         public static string MockApiGateway { get; set; } = "MockApiGateway";
         public static string Ciuvo { get; set; } = "Ciuvo";
         public static string Test { get; set; } = "Test";
      }

      /// <summary>
      ///   The defaults, in one place: the brand's values and what the jobs need (timers, fades,
      ///   History limits, pause durations). Initialize, the registry and the command line
      ///   override them; the persisted ones live in Properties.Settings.
      /// </summary>
      public AppConfig()
      {
         // brand
         TrayPositionOffsetX = Brand.TrayPositionOffsetX;
         HasTrayIcon = Brand.HasTrayIcon;
         HasImageTitle = Brand.HasImageTitle;
         UrlDetectorRespectDalrotiaShoppingExtension = Brand.UrlDetectorRespectDalrotiaShoppingExtension;
         RegistryCompanyName = Brand.RegistryCompanyName;
         RegistryProductName = Brand.RegistryProductName;
         RegistryConfigKey = "Config";
         ItemSourceName = Brand.ItemSourceName;
         UniqueIdSafeName = Brand.UniqueIdSafeName;
         RuntimeDataSinkName = Brand.RuntimeDataSinkName;

         // program
         LogLevels = "Error,Warning";
         LogFileLimit = 10000;
         SingleInstance = true;
         HasTrayIconMenu = true;
         HasOfferWindowMinimize = true;
         CrashReportEnabled = true;
         SendCrashReportOnStartup = true;
         RuntimeDataEnabled = true;
         ShowPriceComparison = true;
         UseTls12 = true;
         XamlBrandImagePath = "pack://application:,,,/ValvaTec;component/src/Resources/Images/";

         // timers
         GcLimitMB = 200;
         GcTimerSec = 300;
         MaintenanceTimerSec = 60;
         DailyTimerSec = 24 * 3600;
         UrlDetectorInitialDelaySec = 1;
         UrlDetectorConsecutiveIntervalSec = 1;
         UrlDetectorRespectPrivateBrowsing = true;
         UrlDetectorCheckDalrotiaShoppingExtensionIntervalSec = 60;
         UrlDetectorBenchmarkIterations = 100;

         // offer window, tray icon, code window, tutorial
         NoContentFadeDelaySec = 5;
         InactivityFadeDelaySec = 15;
         FadeOutDurationSec = 0.5;
         SlideInDurationSec = 0.3;
         IconTimerIntervalSec = 0.1;
         CodeWindowAutoCloseSec = 3;
         PostClickoutUrlIntervalSec = 1;
         TrayNotificationDurationSec = 5;
         OfferWindowMaxHeightAsFractionOfScreen = 0.8;
         OfferWindowMaxHeightSmallerThanScreenBy = 100;
         MaxTutorialDurationSec = 60;

         // History and pauses
         HistoryMaxLength = 100;
         HistorySuspendUrlDurationSec = 3600;
         PauseHalfDaySec = 12 * 3600;
         PausedOneDaySec = 24 * 3600;

         // services: the analytics collector and the coupon-code client
         DalrotiaMixPanelRuntimeDataSinkConfig = new DalrotiaStyleMixPanelRuntimeDataSink.ConfigSet
         {
            ApiUrl = "https://analytics.valvatec.example/track",
            HttpUserAgent = GetAssemblyNameVersion(),
            Token = Brand.DalrotiaMixPanelToken,
            EventNamePrefix = Brand.DalrotiaMixPanelEventNamePrefix,
            Version = GetAssemblyVersion()
         };
         CouponCodeClientConfig = new CouponCodeClient.ConfigSet { ClientName = GetAssemblyNameVersion() };
      }

      public RunMode Mode { get; set; }
      public bool IsInitialized { get; set; }

      /// <summary>
      ///   Overview of options
      /// </summary>
      public bool DoShowHelp { get; set; }

      /// <summary>
      ///   Gets/sets the AboutCalmeVik show button flag.
      /// </summary>
      public bool DoShowInfo { get; set; }

      /// <summary>
      ///   always show tray icon
      /// </summary>
      public bool DoAlwaysShowTrayIcon { get; set; }

      /// <summary>
      ///   Gets the stop process switch; i.e. end monitoring.
      /// </summary>
      public bool DoStop { get; set; }

      /// <summary>
      ///   Crash the application miserabily. For debugging purposes.
      /// </summary>
      public bool DoCrash { get; set; }

      /// <summary>
      ///   show some offers
      /// </summary>
      public bool DoShowOffers { get; set; }

      /// <summary>
      ///   EngTest flag
      /// </summary>
      public bool Test { get; set; }

      /// <summary>
      ///   log levels
      /// </summary>
      public string LogLevels { get; set; }

      /// <summary>
      ///   do show log and all that
      /// </summary>
      public bool ShowLog { get; set; }

      /// <summary>
      ///   path to log file
      /// </summary>
      public string LogFile { get; set; }

      /// <summary>
      ///   limit of lines in log file
      /// </summary>
      public long LogFileLimit { get; set; }

      /// <summary>
      /// The value is stored in user settings, so it survives restarts. It is saved and published
      /// only when it actually changes, which avoids redundant writes and change notifications.
      /// </summary>
      public bool Running
      {
         get { return Properties.Settings.Default.Running; }
         set
         {
            if (value != Properties.Settings.Default.Running)
            {
               Properties.Settings.Default.Running = value;
               Save();
               OnPropertyChanged("Running");
            }
         }
      }

      /// <summary>
      /// Unlike Running, this saves on every assignment, even when the value is unchanged.
      /// </summary>
      public bool FirstStart
      {
         get { return Properties.Settings.Default.FirstStart; }
         set
         {
            Properties.Settings.Default.FirstStart = value;
            Save();
         }
      }

      public bool FirstRequest
      {
         get { return Properties.Settings.Default.FirstRequest; }
         set
         {
            Properties.Settings.Default.FirstRequest = value;
            Save();
         }
      }

      public string Version
      {
         get { return Properties.Settings.Default.Version; }
         set
         {
            if (value != Properties.Settings.Default.Version)
            {
               Properties.Settings.Default.Version = value;
               // Subscribers are notified before the value is saved, so a failure in Save comes
               // after the notification has already gone out.
               OnPropertyChanged("Version");
               Save();
            }
         }
      }

      public string PreviousVersion
      {
         get { return Properties.Settings.Default.PreviousVersion; }
         set
         {
            if (value != Properties.Settings.Default.PreviousVersion)
            {
               Properties.Settings.Default.PreviousVersion = value;
               OnPropertyChanged("PreviousVersion");
               Save();
            }
         }
      }

      public bool VersionWasUpdated { get; set; }

      /// <summary>
      ///    single instance flag
      /// </summary>
      public bool SingleInstance { get; set; }

      /// <summary>
      /// Culture as string
      /// </summary>
      public string Culture
      {
         get { return Properties.Settings.Default.Culture; }
         set
         {
            Properties.Settings.Default.Culture = value;
            Save();
         }
      }

      /// <summary>
      ///    Fork process to prepare for late tray icon startup
      ///    (This is the case with current realmode apps which stay in system tray)
      ///    Only useful on first run, when app has to be setup. After that, it is not needed 
      ///    and entems in a split second where the process is not called SavingsAdvisor but 
      ///    something different and does not react to inof window anymore (to close that app).
      /// </summary>
      public bool ForkAndSetAlwaysShowTrayIconOnFirstStart { get; set; }

      /// <summary>
      ///   close program after showing info window
      /// </summary>
      public bool CloseProgramWhenInfoWindowClosed { get; set; }

      /// <summary>
      ///   Fill properties from registry entry of Dalrotia RealMode
      /// </summary>
      public bool InitializeFromRegistry { get; set; }

      /// <summary>
      ///   windows launch on system start
      /// </summary>
      public bool SetAutoStart
      {
         get { return Properties.Settings.Default.SetAutoStart; }
         set
         {
            Properties.Settings.Default.SetAutoStart = value;
            Save();
         }
      }

      /// <summary>
      ///   windows launch on exit
      /// </summary>
      public bool UnsetAutoStartOnExit { get; set; }

      /// <summary>
      ///   send crash report to CAL
      /// </summary>
      public bool CrashReportEnabled { get; set; }

      /// <summary>
      ///   send crash the when user wants to
      /// </summary>
      public bool SendCrashReportOnStartup { get; set; }

      /// <summary>
      ///   Clean UUID from registry on exit. 
      /// </summary>
      public bool CleanRegistryOnExit { get; set; }

      /// <summary>
      ///    Memory Limit in MB Kilobyte with threshold in Megabyte
      /// </summary>
      public double GcLimitMB { get; set; }

      /// <summary>
      ///    After how many seconds should Garbage Collector be run
      /// </summary>
      public double GcTimerSec { get; set; }

      /// <summary>
      ///    After how many seconds shold self-maintenance be called. Lowest is 1 minute (60 seconds).
      /// </summary>
      public double MaintenanceTimerSec { get; set; }

      /// <summary>
      ///    After how many seconds daily jobs should be run.
      /// </summary>
      public double DailyTimerSec { get; set; }

      /// <summary>
      ///    What is the minimal number of seconds delay between consecutive url detection attempts?
      /// </summary>
      public double UrlDetectorInitialDelaySec { get; set; }

      /// <summary>
      ///    What is the number of seconds delay between first url detection and
      ///    first time after that? 
      ///    This is not currently used, becaused detection in active window is run
      ///    inconsecutive seconds, so after success - exactly one second -, and
      ///    if window it not detected - exactly two seconds. Then twice that for each 
      ///    consecutive error. Makes it 1, 2, 4, 8, .. seconds delay.
      /// </summary>
      public double UrlDetectorConsecutiveIntervalSec { get; set; }

      /// <summary>
      ///   Detect private browsing mode and do not try to find URL
      /// </summary>
      public bool UrlDetectorRespectPrivateBrowsing { get; set; }

      /// <summary>
      ///   Detect presence of Dalrotia Shopping Extension and do not try to find URL
      /// </summary>
      public bool UrlDetectorRespectDalrotiaShoppingExtension { get; set; }

      /// <summary>
      /// Period of seconds to check if Dalrotia Shopping Extension is present
      /// </summary>
      public double UrlDetectorCheckDalrotiaShoppingExtensionIntervalSec { get; set; }

      /// <summary>
      ///   During the companion integration tests, we see a specific scenario that we should
      ///   better catch: having 2 URLs available, and none being the activeWindow exactly,
      ///   at the latter's focus. In such a scenario, the current code flow makes SA infinitely
      ///   switch URL (using milestone), depending on the Milestone horizon set.
      /// </summary>
      public bool UrlDetectorStickWithFirstBrowserWindow { get; set; }

      /// <summary>
      ///   Number of iterations to run the UrlDetectorBenchmark
      /// </summary>
      public int UrlDetectorBenchmarkIterations { get; set; }

      /// <summary>
      ///    Use tray icon
      /// </summary>
      public bool HasTrayIcon { get; set; }

      /// <summary>
      ///    Use tray icon menu
      /// </summary>
      public bool HasTrayIconMenu { get; set; }

      /// <summary>
      ///    Show debug menu and debugging things on tray icon
      /// </summary>
      public bool DebugTrayMenuItems { get; set; }

      /// <summary>
      ///    Show and use minimize button in the popup window
      /// </summary>
      public bool HasOfferWindowMinimize { get; set; }


      /// <summary>
      ///    Name of ItemSource to load
      /// </summary>
      public string ItemSourceName { get; set; }


      /// <summary>
      ///    the unique Id passphrase. This is a safe string. It will also be propagated
      ///    upwards: <see cref="AppLink.UniqueId"/>
      /// </summary>
      public string UniqueIdSafeName { get; set; }

      /// <summary>
      /// Product ID
      /// </summary>
      public string ProductId { get; set; }

      /// <summary>
      /// Parent Product ID
      /// </summary>
      public string ParentProduct
      {
         get { return Properties.Settings.Default.ParentProduct; }
         set
         {
            Properties.Settings.Default.ParentProduct = value;
            Save();
         }
      }

      /// <summary>
      /// Client ID
      /// </summary>
      public string ClientId { get; set; }


      /// <summary>
      ///    Show tutorial balloons on startup
      /// </summary>
      /// 
      public bool ShowTutorial
      {
         get { return Properties.Settings.Default.ShowTutorial; }
         set
         {
            Properties.Settings.Default.ShowTutorial = value;
            Save();
         }
      }

      /// <summary>
      ///    The text encoded list of comma separated balloon names plus ':' plus the balloon position.
      /// </summary>
      public string SeenTutorialBalloons
      {
         get { return Properties.Settings.Default.SeenTutorialBalloons; }
         set
         {
            Properties.Settings.Default.SeenTutorialBalloons = value;
            Save();
         }
      }


      /// <summary>
      ///    Sustain sends newly replaced tutorial balloons that often for a given period
      /// </summary>  
      public double MaxTutorialDurationSec { get; set; }


      /// <summary>
      ///   The registry path key Company name for Settings Advisor
      ///   Registry key where the main registry entry for this software is found,
      ///   read from Dalrotia RealMode configuration (read-only, write credentials are Dalrotia RealMode)
      /// </summary>
      public string RegistryCompanyName { get; set; }

      /// <summary>
      ///   The registry path key Product name for Settings Advisor
      /// </summary>
      public string RegistryProductName { get; set; }

      /// <summary>
      ///   The registry path key Config name for Settings Advisor
      /// </summary>
      public string RegistryConfigKey { get; set; }

      /// <summary>
      ///    how long the offer window is shown without additional offer result replies from the API before it will fade out
      /// </summary>
      public double NoContentFadeDelaySec { get; set; }


      /// <summary>
      ///    how long the offer window is shown without human mouse interactions before it will fade out
      /// </summary>
      public double InactivityFadeDelaySec { get; set; }

      /// <summary>
      ///    how long it takes to fade out
      /// </summary>
      public double FadeOutDurationSec { get; set; }

      /// <summary>
      ///    how long slide in takes
      /// </summary>
      public double SlideInDurationSec { get; set; }

      /// <summary>
      ///    how often animated tray icon is updated
      /// </summary>
      public double IconTimerIntervalSec { get; set; }

      /// <summary>
      ///   CodeWindow auto close timeout
      /// </summary>
      public double CodeWindowAutoCloseSec { get; set; }

      /// <summary>
      ///   give the active window some time before issueing web clickout command to forge URL
      /// </summary>
      public double PostClickoutUrlIntervalSec { get; set; }

      /// <summary>
      ///    duration before tray icon notice dissappears - the tray icon itself has no duration property
      /// </summary>
      public double TrayNotificationDurationSec { get; set; }

      /// <summary>
      ///    the distance from display bottom to tray icon either managed automatically, 
      ///    or hardcoded here.
      /// </summary>
      public double TrayPositionOffsetX { get; set; }

      /// <summary>
      ///    the distance from display bottom to tray icon either managed automatically, 
      ///    or hardcoded here.
      /// </summary>
      public double TrayPositionOffsetY { get; set; }

      /// <summary>
      ///    scroll window to last clicked offer (no)
      /// </summary>
      public bool EnableScreenClick { get; set; }

      /// <summary>
      ///    on screen-click offer so scroll to it in window (no)
      /// </summary>
      public bool EnableScreenClickCoordinateTransform { get; set; }

      /// <summary>
      ///    how tall can the offer window get - it always has a scrollbar and never spans over the entire desktop height
      /// </summary>
      public double OfferWindowMaxHeightAsFractionOfScreen { get; set; }

      /// <summary>
      ///    offer window will be never visible taller than thios property value
      /// </summary>
      public double OfferWindowMaxHeightSmallerThanScreenBy { get; set; }

      #region History

      /// <summary>
      ///    read-only config from history singleton
      /// </summary>
      public int HistoryMaxLength { get; internal set; }

      /// <summary>
      ///    read-only config from history singleton
      /// </summary>
      public double HistorySuspendUrlDurationSec { get; internal set; }

      #endregion

      #region Ssl/Tls related switches

      /// <summary>
      ///   use TLS v 1.2
      /// </summary>
      public bool UseTls12 { get; internal set; }

      /// <summary>
      ///   use this to ignore SSL certificate invalidation
      /// </summary>
      public bool IgnoreInvalidSslCertificate { get; internal set; }

      #endregion

      /// <summary>
      ///   Path of logo image.
      /// </summary>
      public string XamlBrandImagePath { get; set; }

      /// <summary>
      ///    Use the slightly transparent colored gradient behind the title line
      /// </summary>
      public bool HasImageTitle { get; set; }

      #region RuntimeData config

      /// <summary>
      ///   Use runtime data sink (MixPanel). To use it, the sink has to be registered 
      ///   using attribute [RuntimeDataSink(Name="whatever",Tag="unique")]. If there are 
      ///   multiple instances, than Tag also has to be set to a value that is associated 
      ///   with a given sink instance
      /// </summary>
      public bool RuntimeDataEnabled { get; set; }

      /// <summary>
      ///   Name of runtime data sink to instantiate
      /// </summary>
      public string RuntimeDataSinkName { get; set; }

      /// <summary>
      ///   Aviras MixPanel stype runtime data sink config
      /// </summary>
      public DalrotiaStyleMixPanelRuntimeDataSink.ConfigSet DalrotiaMixPanelRuntimeDataSinkConfig { get; set; }

      /// <summary>
      ///   config set of the CouponcodeClient
      /// </summary>
      public CouponCodeClient.ConfigSet CouponCodeClientConfig { get; set; }
      #endregion

      /// <summary>
      ///   Savings Advisor is in temporary paused mode by a RealMode client interface action.
      ///   Setting the Running to false should be the SECOND action, first ist stop process
      ///   and publish any pending runtime data!
      /// </summary>
      public bool Paused
      {
         // Paused is the master flag. Clearing it also clears all three pause kinds and resets
         // PauseStart to DateTime.MinValue, which then means "no pause running".
         get { return Properties.Settings.Default.Paused; }
         set
         {
            if (value != Properties.Settings.Default.Paused)
            {
               Properties.Settings.Default.Paused = value;
               // Setting the sub-flags to false here never re-enters this setter, because their
               // side effects only run when they are set to true.
               if (value == false)
               {
                  PausedPermanently = false;
                  PausedHalfDay     = false;
                  PausedOneDay      = false;
                  PauseStart        = new DateTime();
               }
               Save();
               OnPropertyChanged("Paused");
            }
         }
      }

      /// <summary>
      ///   Savings Advisor is in PausedPermanently mode by a RealMode client interface action.
      /// </summary>
      public bool PausedPermanently
      {
         get { return Properties.Settings.Default.PausedPermanently; }
         set
         {
            if (value != Properties.Settings.Default.PausedPermanently)
            {
               Properties.Settings.Default.PausedPermanently = value;
               // Choosing a pause kind sets Paused, clears the other two kinds and stamps
               // PauseStart in UTC. At most one kind is true after any of these setters. Setting a
               // kind back to false leaves Paused as it is, so only Paused = false fully resumes.
               if (value == true)
               {
                  // Paused is already true at this point if it was set before, so its setter does
                  // nothing and cannot clear this flag again.
                  Paused       = true;
                  PausedHalfDay = false;
                  PausedOneDay  = false;
                  // PauseStart is in UTC, so elapsed-pause checks must compare against
                  // DateTime.UtcNow, not local time.
                  PauseStart    = DateTime.UtcNow;
               }
               Save();
               OnPropertyChanged("PausedPermanently");
            }
         }
      }

      /// <summary>
      ///   Savings Advisor is in PausedHalfDay mode by a RealMode client interface action.
      /// </summary>
      public bool PausedHalfDay
      {
         get { return Properties.Settings.Default.PausedHalfDay; }
         set
         {
            if (value != Properties.Settings.Default.PausedHalfDay)
            {
               Properties.Settings.Default.PausedHalfDay = value;
               if (value == true)
               {
                  Paused         = true;
                  PausedPermanently = false;
                  PausedOneDay   = false;
                  PauseStart     = DateTime.UtcNow;
               }
               Save();
               OnPropertyChanged("PausedHalfDay");
            }
         }
      }

      /// <summary>
      ///   Savings Advisor is in PausedOneDay mode by a RealMode client interface action.
      /// </summary>
      public bool PausedOneDay
      {
         get { return Properties.Settings.Default.PausedOneDay; }
         set
         {
            if (value != Properties.Settings.Default.PausedOneDay)
            {
               Properties.Settings.Default.PausedOneDay = value;
               if (value == true)
               {
                  Paused         = true;
                  PausedPermanently = false;
                  PausedHalfDay  = false;
                  PauseStart     = DateTime.UtcNow;
               }
               Save();
               OnPropertyChanged("PausedOneDay");
            }
         }
      }

      /// <summary>
      ///   Time when any of the above <see cref="Paused"/> property has been set
      /// </summary>
      public DateTime PauseStart
      {
         get { return Properties.Settings.Default.PauseStart; }
         set
         {
            // Saved and published only on change. Assigning the same timestamp twice produces one
            // notification.
            if (value != Properties.Settings.Default.PauseStart)
            {
               Properties.Settings.Default.PauseStart = value;
               Save();
               OnPropertyChanged("PauseStart");
            }
         }
      }

      /// <summary>
      ///   Pauses Advisor for HalfDay
      /// </summary>
      public int PauseHalfDaySec { get; set; }

      /// <summary>
      ///   Pauses Advisor for OneDay
      /// </summary>
      public int PausedOneDaySec { get; set; }

      /// <summary>
      ///    show price comparison window on add click from api
      /// </summary>
      public bool ShowPriceComparison { get; set; }

      /// <summary>
      ///   Show <see cref="SimilarProducts"/> view when clicking on offer link
      /// </summary>
      public bool ShowSimilarProducts
      {
         get { return Properties.Settings.Default.ShowSimilarProducts; }
         set
         {
            if (value != Properties.Settings.Default.ShowSimilarProducts)
            {
               Properties.Settings.Default.ShowSimilarProducts = value;
               Save();
               OnPropertyChanged("ShowSimilarProducts");
            }
         }
      }

      /// <summary>
      ///   Show <see cref="Coupons"/> when clicking on offer link
      /// </summary>
      public bool ShowCoupons
      {
         get { return Properties.Settings.Default.ShowCoupons; }
         set
         {
            if (value != Properties.Settings.Default.ShowCoupons)
            {
               Properties.Settings.Default.ShowCoupons = value;
               Save();
               OnPropertyChanged("ShowCoupons");
            }
         }
      }

      /// <summary>
      ///    Ciuvo fake SDK ItemSource configuration
      /// </summary>
      public ValvaTec.SDK.CiuvoWhiteList.Settings CiuvoWhiteList { get; set; }

      public ValvaTec.SDK.CiuvoItemSource.Settings CiuvoItemSource { get; set; }

      /// <summary>
      ///    If set, Dalrotia API ItemSource will load the cache from the index.json
      ///    given in this path, in order to not query the API remotely.
      /// </summary>
      public string DalrotiaItemSourcePreFillCacheIndex { get; set; }

      /// <summary>
      ///    URL of Dalrotia API
      /// </summary>
      public string DalrotiaApiUrl
      {
         get { return Properties.Settings.Default.DalrotiaApiUrl; }
         set
         {
            // Saved only on change. Note that this only updates the stored value; the client
            // configs use it the next time AfterCommandline rebuilds them.
            if (value != Properties.Settings.Default.DalrotiaApiUrl)
            {
               Properties.Settings.Default.DalrotiaApiUrl = value;
               Save();
            }
         }
      }

      /// <summary>
      ///    Aviras API key. Do not log!
      /// </summary>
      public string DalrotiaApiKey
      {
         get { return Properties.Settings.Default.DalrotiaApiKey; }
         set
         {
            if (value != Properties.Settings.Default.DalrotiaApiKey)
            {
               Properties.Settings.Default.DalrotiaApiKey = value;
               Save();
            }
         }
      }

      /// <summary>
      ///    each product (set SourceName as product in un6j.config) has own client ID
      /// </summary>
      public string DalrotiaApiClient { get; set; }


      /// <summary>
      ///    config for dalrotia ItemSource
      /// </summary>
      public ValvaTec.SDK.ItemSource.ConfigSet DalrotiaItemSource { get; set; }


      /// <summary>
      ///    config for dalrotia Whitelist
      /// </summary>
      public ValvaTec.SDK.WhiteList.ConfigSet  DalrotiaWhitelist { get; set; }



      /// <summary>
      ///    If set, Brabeza API ItemSource will load the cache from the index.json
      ///    given in this path, in order to not query the API remotely.
      /// </summary>
      public string BrabezaItemSourcePreFillCacheIndex { get; set; }

      /// <summary>
      ///    URL of Brabeza offer api - do not change here, override using un6j.config
      /// </summary>
      public string BrabezaOfferApiUrl
      {
         get { return Properties.Settings.Default.BrabezaOfferApiUrl; }
         set
         {
            if (value != Properties.Settings.Default.BrabezaOfferApiUrl)
            {
               Properties.Settings.Default.BrabezaOfferApiUrl = value;
               Save();
            }
         }
      }

      /// <summary>
      ///    Solutes API user name
      /// </summary>
      public string BrabezaOfferApiUser
      {
         get { return Properties.Settings.Default.BrabezaOfferApiUser; }
         set
         {
            if (value != Properties.Settings.Default.BrabezaOfferApiUser)
            {
               Properties.Settings.Default.BrabezaOfferApiUser = value;
               Save();
            }
         }
      }

      /// <summary>
      ///    Solutes API password. Do not log!
      /// </summary>
      public string BrabezaOfferApiPassword
      {
         get { return Properties.Settings.Default.BrabezaOfferApiPassword; }
         set
         {
            if (value != Properties.Settings.Default.BrabezaOfferApiPassword)
            {
               Properties.Settings.Default.BrabezaOfferApiPassword = value;
               Save();
            }
         }
      }



      /// <summary>
      ///    URL of Brabeza whitelist api - do not change here, override using un6j.config
      /// </summary>
      public string BrabezaWhitelistApiUrl
      {
         get { return Properties.Settings.Default.BrabezaWhitelistApiUrl; }
         set
         {
            if (value != Properties.Settings.Default.BrabezaWhitelistApiUrl)
            {
               Properties.Settings.Default.BrabezaWhitelistApiUrl = value;
               Save();
            }
         }
      }

      /// <summary>
      ///    Solutes API user name
      /// </summary>
      public string BrabezaWhitelistApiUser
      {
         get { return Properties.Settings.Default.BrabezaWhitelistApiUser; }
         set
         {
            if (value != Properties.Settings.Default.BrabezaWhitelistApiUser)
            {
               Properties.Settings.Default.BrabezaWhitelistApiUser = value;
               Save();
            }
         }
      }

      /// <summary>
      ///    Solutes API password. Do not log!
      /// </summary>
      public string BrabezaWhitelistApiPassword
      {
         get { return Properties.Settings.Default.BrabezaWhitelistApiPassword; }
         set
         {
            if (value != Properties.Settings.Default.BrabezaWhitelistApiPassword)
            {
               Properties.Settings.Default.BrabezaWhitelistApiPassword = value;
               Save();
            }
         }
      }


      /// <summary>
      ///    config for brabeza api ItemSource
      /// </summary>
      public ValvaTec.SDK.ItemSource.ConfigSet BrabezaItemSource { get; set; }


      /// <summary>
      ///    config for brabeza api whitelist client
      /// </summary>
      public ValvaTec.SDK.WhiteList.ConfigSet BrabezaWhitelist { get; set; }



      /// <summary>
      ///    config for mock api ItemSource
      /// </summary>
      public ValvaTec.SDK.ItemSource.ConfigSet MockItemSource { get; set; }


      /// <summary>
      ///    config for mock api whitelist client
      /// </summary>
      public ValvaTec.SDK.WhiteList.ConfigSet MockWhitelist { get; set; }



      /// <summary>
      /// Runs only once per instance. The flag is set before any other work, so if a later step
      /// throws, the instance still counts as initialized and a second call does nothing.
      /// </summary>
      public void Initialize()
      {
         if (IsInitialized)
         {
            return;
         }

         IsInitialized = true;

         bool fromRunningExecutable = false;
         Mode = fromRunningExecutable ? RunMode.Development : RunMode.Production;


         // Each flag group re-reads the full command line, and later checks override earlier ones.
         // If several are given, --demo/--ciuvo beats --prod/--production/--release, which beats
         // --dev/--debug.
         if (Environment.GetCommandLineArgs().Intersect(new List<string> { "--dev", "--debug" }).Any())
         {
            Mode = AppConfig.RunMode.Development;
         }
         if (Environment.GetCommandLineArgs().Intersect(new List<string> { "--prod", "--production", "--release" }).Any())
         {
            Mode = AppConfig.RunMode.Production;
         }
         if (Environment.GetCommandLineArgs().Intersect(new List<string> { "--demo", "--ciuvo" }).Any())
         {
            Mode = AppConfig.RunMode.Demo;
         }


         //Assign human readable program product name/version from AssemblyInfo.cs

         if (string.IsNullOrEmpty(ProductId))
         {
            // An explicitly configured ProductId is kept. Only a null or empty one gets the
            // "ProductName/FileVersion" string of this assembly.
            ProductId = GetAssemblyNameVersion();
         }


         // Test and Staging have no case here, so they keep whatever values were set before.
         // Production only sets logging and leaves ShowLog, tray and item source settings
         // untouched.
         switch (Mode)
         {
         case RunMode.Development:
            LogLevels    = "Error,Warning,Debug,User,Info,Verbose";
            LogFile      = "%TEMP%ngsa.log";
            ShowLog      = true;

            ItemSourceName = "Test";
            DebugTrayMenuItems   = true;
            // This requires DalrotiaMixPanelRuntimeDataSinkConfig to be non-null before Initialize
            // runs in Development mode, otherwise this line throws.
            DalrotiaMixPanelRuntimeDataSinkConfig.Token = "YOUR_MIXPANEL_TOKEN";

            UrlDetectorStickWithFirstBrowserWindow = true;
            break;

         case RunMode.Demo:
            LogLevels     = "Error,Warning";
            ShowLog       = false;
            DebugTrayMenuItems = true;
            HasTrayIcon   = true;
            // Demo mode selects the item source by name, so the name must match what the item
            // source loader looks up.
            ItemSourceName = "Ciuvo";
            break;

         case RunMode.Production:
            LogLevels    = "Error,Warning,Debug,User,Info,Verbose";
            LogFile      = "%TEMP%ngsa.log";
            break;
         }
      }


      /// <summary>
      ///    Apps name and version e.g. "Savings Advisor/1.0.3-relase.dll"
      ///    Either you take the application caller and gete the title of the executable,
      ///    or you set Savings Advisor as name explicitly. For the latter we take this method first.
      /// </summary>
      public static string GetAssemblyNameVersion()
      {
         return string.Format("{0}/{1}", GetAssemblyName(), GetAssemblyVersion());
      }

      public static string GetAssemblyName()
      {
         Assembly a = Assembly.GetExecutingAssembly();
         // If Location were null, an empty name is returned, so the product string then starts
         // with "/".
         if (a.Location != null)
         {
            FileVersionInfo fs = FileVersionInfo.GetVersionInfo(a.Location);
            return fs.ProductName;
         }
         return "";
      }

      public static string GetAssemblyVersion()
      {
         Assembly a = Assembly.GetExecutingAssembly();
         if (a.Location != null)
         {
            FileVersionInfo fs = FileVersionInfo.GetVersionInfo(a.Location);
            return fs.FileVersion;
         }
         return "";
      }


      public static string GetOsVersion()
      {
         var os = Environment.OSVersion;
         return string.Format("{0}.{1}.{2}.{3}", os.Version.Major,os.Version.Minor, 0, 0);
      }


      /// <summary>
      ///   Secrecy is decided by the option name alone, case-insensitively: any key containing
      ///   "Password" or "ApiKey" is a secret.
      /// </summary>
      public static bool IsSecret(string key)
      {
         return key.IndexOf("Password", StringComparison.OrdinalIgnoreCase) >= 0
                || key.IndexOf("ApiKey", StringComparison.OrdinalIgnoreCase) >= 0;
      }

      /// <summary>
      ///   Parses commandline option:=value pairs.
      /// </summary>
      /// <param name="args">command line options</param>
      public void ParseCommandline(IList<string> args)
      {
         // Arguments are consumed in order, one at a time. When an option appears twice, the later
         // value is the one left set.
         var options = new Queue<string>(args);

         while (options.Count > 0)
         {
            string option = options.Dequeue();

            switch (option)
            {
            case "-?":
            case "/?":
            case "--help":
               this.DoShowHelp = true;
               break;
            case "--info":
               this.DoShowInfo = true;
               break;
            case "--crash":
               this.DoCrash = true;
               break;
            case "--stop":
               this.DoStop = true;
               break;
            case "--alwaysshowtrayicon":
               this.DoAlwaysShowTrayIcon = true;
               break;
            // This runs immediately while parsing, not after all options are read, so its effect
            // depends on where --gc sits among the arguments.
            case "--gc":
               ValvaTec.SDK.MemoryFootprint.MinimizeFootprint();
               break;
            default:
               // The string is split only at the first '=', so "Key=a=b" gives the key "Key" and
               // the value "a=b". Because empty parts are dropped, "Key=" and "=value" give one
               // token each and are ignored without a log entry.
               string[] tokens = option.Split(new char[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries);
               if (tokens.Length == 2)
               {
                  try
                  {
                     // A secret key (IsSecret) has its value masked, and for unknown secret keys
                     // only the key is logged, never the full argument.
                     bool isSecret = IsSecret(tokens[0]);
                     // Set returns false for names it does not know, which is logged as a warning
                     // instead of failing. Conversion errors from Set are caught below, so one bad
                     // option does not stop the remaining ones.
                     if (this.Set(tokens[0], tokens[1]))
                        Log.Info(string.Format("{0}={1}", tokens[0], isSecret ? "***" : tokens[1]), "ParseCommandline");
                     else
                        Log.Warning(string.Format("No such option: {0}", isSecret ? tokens[0] : option), "ParseCommandline");
                  }
                  catch (Exception ex)
                  {
                     Log.Warning(ex, "ParseCommandline");
                  }
               }
               break;
            }
         }

         // This always runs, even with an empty argument list, because the service client configs
         // below are only built there.
         AfterCommandline();
      }





      /// <summary>
      ///   Fixes up settings
      /// </summary>
      public void AfterCommandline()
      {
         // The symbolic names are matched case-insensitively and replaced by a concrete culture
         // name, for example "CurrentUICulture" becomes "de-DE" on a German UI. Because the
         // Culture setter saves, the resolved name is persisted and the keyword is not seen again
         // on the next start. Culture must not be null here, or ToLower throws.
         if (this.Culture.ToLower() == "CurrentUICulture".ToLower())
         {
            this.Culture = CultureInfo.CurrentUICulture.Name;
         }
         else if (this.Culture.ToLower() == "InstalledUICulture".ToLower())
         {
            this.Culture = CultureInfo.InstalledUICulture.Name;
         }
         else if (this.Culture.ToLower() == "CurrentCulture".ToLower())
         {
            this.Culture = CultureInfo.CurrentCulture.Name;
         }

         // "_empty_" lets the command line or config set ClientId to an empty string, which the
         // option=value parser cannot express because empty values are dropped.
         if (!string.IsNullOrEmpty(this.ClientId) && this.ClientId == "_empty_")
         {
            this.ClientId = "";
         }

         // init some member class values that are here on the AppConfig level     
         if (this.DalrotiaMixPanelRuntimeDataSinkConfig != null)
            this.DalrotiaMixPanelRuntimeDataSinkConfig.Language = this.Culture;

         if (this.CouponCodeClientConfig != null)
            this.CouponCodeClientConfig.Language = this.Culture;               


         //
         //   Setup real Dalrotia SDK itemsource config
         //
         this.DalrotiaItemSource = new ValvaTec.SDK.ItemSource.ConfigSet();
         // new Uri throws if DalrotiaApiUrl is null or not an absolute URI. The same base URL
         // serves both the offer source and the whitelist.
         this.DalrotiaItemSource.OfferApiUrl = new Uri(this.DalrotiaApiUrl);
         // The item source and the whitelist each get their own RequestCache, so entries cached or
         // pre-filled for one are not visible to the other.
         this.DalrotiaItemSource.Resolver = new SirenHttpResolver(new RequestCache(), new ValvaTecDefaultHeader()
            .With("User-Agent", AppConfig.GetAssemblyNameVersion()));
         // Dalrotia authenticates through the query string, built from the client id, the API key
         // and the file version. Brabeza below uses HTTP credentials instead.
         this.DalrotiaItemSource.QueryStringBuilder = new DalrotiaOfferQueryClientQueryStringBuilder(this.DalrotiaApiClient, this.DalrotiaApiKey, AppConfig.GetAssemblyVersion());

         this.DalrotiaWhitelist = new ValvaTec.SDK.WhiteList.ConfigSet();
         this.DalrotiaWhitelist.WhitelistApiUrl = new Uri(this.DalrotiaApiUrl);
         this.DalrotiaWhitelist.Resolver = new SirenHttpResolver(new RequestCache(), new ValvaTecDefaultHeader()
            .With("User-Agent", AppConfig.GetAssemblyNameVersion()));
         this.DalrotiaWhitelist.QueryStringBuilder = new DalrotiaWhitelistClientQueryStringBuilder(this.DalrotiaApiClient, this.DalrotiaApiKey, AppConfig.GetAssemblyVersion());


         //
         //   Setup real Brabeza SDK itemsource config
         //
         this.BrabezaItemSource = new ValvaTec.SDK.ItemSource.ConfigSet();
         // Like the Dalrotia URL, this must be an absolute URI or construction throws.
         this.BrabezaItemSource.OfferApiUrl = new Uri(this.BrabezaOfferApiUrl);
         // The Brabeza resolvers send no User-Agent override, unlike the Dalrotia ones above.
         this.BrabezaItemSource.Resolver = new SirenHttpResolver(
            new RequestCache(),
            new NetworkCredential(this.BrabezaOfferApiUser, this.BrabezaOfferApiPassword),
            new ValvaTecDefaultHeader());
         this.BrabezaItemSource.QueryStringBuilder = new BrabezaOfferQueryClientQueryStringBuilder();

         this.BrabezaWhitelist = new ValvaTec.SDK.WhiteList.ConfigSet();
         this.BrabezaWhitelist.WhitelistApiUrl = new Uri(this.BrabezaWhitelistApiUrl);
         this.BrabezaWhitelist.Resolver = new SirenHttpResolver(
            new RequestCache(),
            new NetworkCredential(this.BrabezaWhitelistApiUser, this.BrabezaWhitelistApiPassword),
            new ValvaTecDefaultHeader());
         this.BrabezaWhitelist.QueryStringBuilder = new BrabezaWhitelistClientQueryStringBuilder();





         //
         //  The item sources have an option to pre-fill the cache with a given preset
         //  of json data, for avoiding the API roundtrip upon the same data beyond
         //  that point, i.e. always in the scope of the planned testcase.
         //
         
         // this pre-fetches Dalrotia offer gateway json from a local cache index
         if (!string.IsNullOrEmpty(this.DalrotiaItemSourcePreFillCacheIndex)
             && this.DalrotiaItemSource.Resolver is SirenHttpResolver)
         {
            // The cache belongs to the resolver that was just built, so only this item source sees
            // the pre-filled responses. The Dalrotia whitelist does not.
            var cache = (this.DalrotiaItemSource.Resolver as SirenHttpResolver).Cache;

            // parse index.json file  
            string cacheFolder = Path.GetDirectoryName(this.DalrotiaItemSourcePreFillCacheIndex);
            // A missing or unreadable index file, or a missing body file, throws out of
            // AfterCommandline. Nothing here catches it.
            var index = new JsonPath.Node(File.ReadAllText(this.DalrotiaItemSourcePreFillCacheIndex));

            var entries = index["entries"];
            for (int i = 0; i < entries.Count; i++)
            {
               // Each entry must have request.url and response.body.file. The url is used as the
               // cache key exactly as written, so it has to match the request URI the resolver
               // later builds.
               var url  = entries[i]["request"]["url"];
               var file = entries[i]["response"]["body"]["file"];

               // we do not check the signature here, becaused the 'file' node is just
               // a reference - and it may be the GET query response or POST query response or a cache
               // of original siren HAL server response. the contianer item (index[i]) will check 
               // the signature .. the caller using data .. 
               // 
               string data = File.ReadAllText(Path.Combine(cacheFolder,(string)file));
               // Pre-filled entries expire after one hour, after which requests go to the live API
               // again.
               cache.SetIntoCache(new Uri((string)url), data, TimeSpan.FromHours(1));
            }
         }





         // this pre-fetches Brabeza offer gateway json from a local cache index
         if (!string.IsNullOrEmpty(this.BrabezaItemSourcePreFillCacheIndex)
             && this.BrabezaItemSource.Resolver is SirenHttpResolver)
         {
            // This mirrors the Dalrotia block above and fills only the Brabeza offer source cache,
            // not the Brabeza whitelist cache.
            var cache = (this.BrabezaItemSource.Resolver as SirenHttpResolver).Cache;

            // parse index.json file  
            string cacheFolder = Path.GetDirectoryName(this.BrabezaItemSourcePreFillCacheIndex);
            var index = new JsonPath.Node(File.ReadAllText(this.BrabezaItemSourcePreFillCacheIndex));

            var entries = index["entries"];
            for (int i = 0; i < entries.Count; i++)
            {
               var url  = entries[i]["request"]["url"];
               var file = entries[i]["response"]["body"]["file"];

               // we do not check the signature here, becaused the 'file' node is just
               // a reference - and it may be the GET query response or POST query response or a cache
               // of original siren HAL server response. the contianer item (index[i]) will check 
               // the signature .. the caller using data .. 
               // 
               string data = File.ReadAllText(Path.Combine(cacheFolder,(string)file));
               // The same one-hour lifetime applies here as for the Dalrotia pre-fill.
               cache.SetIntoCache(new Uri((string)url), data, TimeSpan.FromHours(1));
            }
         }
      }


      /// <summary>
      /// This writes all user settings at once, not just the property being set, so every
      /// persisting setter also flushes any other pending changes.
      /// </summary>
      public void Save()
      {
         ValvaTec.Properties.Settings.Default.Save();
      }

      /// <summary>
      /// Changes are published as a property name on the global hub, so subscribers must read the
      /// new value from the config themselves.
      /// </summary>
      public void OnPropertyChanged(string propertyName)
      {
         Global.Hub.ConfigChanged.Publish(new ConfigChangedNotification(propertyName));
      }

   }
}
