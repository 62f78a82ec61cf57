/*
 * Keeps a bounded history of recent log lines and, when Write is given an exception, saves a JSON
 * crash report in a folder named from a path template. Write stores the exception in Error,
 * PropertiesNode builds one JSON section per property, ReplacePathVars resolves the folder
 * template, and CreateReport creates the folder that receives ReportFile. Every section except
 * LogLines checks Error and stays empty until Write has run. GetNextReport and DeleteFolderPath
 * let a caller find a saved report folder under BaseFolder and then remove it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using JsonPath;

namespace ValvaTec
{
    public class CrashReport
    {
        /// <summary>
        /// ReplacePathVars substitutes these tokens in BaseFolder and ReportFolder and keeps all
        /// other text in those paths unchanged.
        /// </summary>
        public const string PathVarLocalAppData = "%LOCALAPPDATA%";
        public const string PathVarTemp = "%TEMP%";
        public const string PathVarTimestamp = "%TIMESTAMP%";

        /// <summary>
        /// Top-level keys of the report JSON, each filled by one section property in
        /// PropertiesNode.
        /// </summary>
        public const string KeyEvent = "Event";
        public const string KeyConfig = "Config";
        public const string KeyInstance = "Instance";
        public const string KeyLogLines = "LogLines";
        public const string KeyExceptionMessages = "ExceptionMessages";
        public const string KeyStackTrace = "StackTrace";
        public const string KeyTargetSite = "TargetSite";
        public const string KeyStackMethods = "StackMethods";

        public const string KeyInstanceClientId = "ClientId";
        public const string KeyInstanceRuntimeSeconds = "RuntimeSeconds";
        public const string KeyInstanceOs = "Os";
        public const string KeyInstanceOsVersion = "OsVersion";
        public const string KeyInstanceAssemblyName = "AssemblyName";
        public const string KeyInstanceAssemblyVersion = "AssemblyVersion";

        public const string KeyEventUnixTime = "UnixTime";
        public const string KeyEventId = "Id";
        public const string KeyEventTimestamp = "Timestamp";
        public const string KeyEventDateTime = "DateTime";

        public const string KeyTargetSiteName = "Name";
        public const string KeyTargetSiteDeclaringType = "DeclaringType";
        public const string KeyTargetSiteModuleName = "ModuleName";

        /// <summary>
        /// Only Write sets this, and the section properties return empty nodes while it is null.
        /// </summary>
        private Exception Error { get; set; }
        /// <summary>
        /// PropertiesNode and AppendLog both lock on this, so a report never reads LogLines while a
        /// line is being added or trimmed.
        /// </summary>
        private readonly object _mutex = new object();

        public string BaseFolder { get; set; } = @"%LOCALAPPDATA%\Crash";
        /// <summary>
        /// The timestamp token makes each resolved folder unique. CreateReport stores the concrete
        /// path back here after resolving it, so later Write calls on the same instance reuse that
        /// folder and overwrite its report file.
        /// </summary>
        public string ReportFolder { get; set; } = @"%LOCALAPPDATA%\Crash\%TIMESTAMP%";
        public string ReportFile { get; set; } = "Report.txt";
        public bool JsonBeautified { get; set; } = true;

        /// <summary>
        /// AppendLog applies the first cap to the log buffer, and the stack lists use the other
        /// two. The stack loops add an entry before checking their cap, so a cap of zero or less
        /// still yields one entry.
        /// </summary>
        public int MaxLogLines { get; set; } = 80;
        public int MaxStackFrames { get; set; } = 200;
        public int MaxStackMethods { get; set; } = 200;

        /// <summary>
        /// Each instance gets a new GUID, reported as the event Id; StartTime likewise defaults to
        /// construction time and is the base for RuntimeSeconds.
        /// </summary>
        public string CrashId { get; set; } = System.Guid.NewGuid().ToString();
        public string ClientId { get; set; } = "";
        public DateTime StartTime { get; set; } = DateTime.UtcNow;
        private List<string> LogLines { get; set; } = new List<string>();

        /// <summary>
        /// Each section is built inside its own TryCatchIgnore. An exception while building one
        /// section, such as a null TargetSite or a null stack trace, only leaves that key out of
        /// the root dictionary, and the rest of the report is still produced.
        /// </summary>
        public JsonPath.Node PropertiesNode
        {
            get
            {
                lock (_mutex)
                {
                    var root = new Node(Node.Type.Dictionary);

                    TryCatchIgnore(() => { root.Dictionary.Add(KeyEvent, EventPropertiesNode); });
                    TryCatchIgnore(() => { root.Dictionary.Add(KeyInstance, InstanceNode); });
                    TryCatchIgnore(() => { root.Dictionary.Add(KeyTargetSite, TargetSiteNode); });
                    TryCatchIgnore(() => { root.Dictionary.Add(KeyExceptionMessages, ExceptionMessagesNode); });
                    TryCatchIgnore(() => { root.Dictionary.Add(KeyStackTrace, StackTraceNode); });
                    TryCatchIgnore(() => { root.Dictionary.Add(KeyLogLines, LogLinesNode); });
                    TryCatchIgnore(() => { root.Dictionary.Add(KeyStackMethods, StackMethodsNode); });
                    TryCatchIgnore(() => { root.Dictionary.Add(KeyConfig, ConfigNode); });

                    return root;
                }
            }
        }

        private void TryCatchIgnore(Action action)
        {
            try
            {
                action();
            }
            catch
            {
            }
        }

        public Node EventPropertiesNode
        {
            get
            {
                var node = new Node(Node.Type.Dictionary);

                if (Error != null)
                {
                    node.Dictionary.Add(KeyEventId, CrashId);
                    var time = DateTime.UtcNow;
                    // Divides the ticks elapsed since the Unix epoch by ticks per second; the
                    // integer division truncates, so a moment 2.9 s past the epoch gives 2.
                    var unixTime = (time.Ticks - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks) / TimeSpan.TicksPerSecond;
                    node.Dictionary.Add(KeyEventUnixTime, unixTime);
                    // Millisecond is appended unpadded, so 7 ms gives a trailing "-7" while 250 ms
                    // gives "-250". The value is UTC, unlike the local-time timestamp in
                    // ReplacePathVars.
                    var timestamp = time.ToString("yyMMdd-HHmmss-") + time.Millisecond;
                    node.Dictionary.Add(KeyEventTimestamp, timestamp);
                    var dateTime = time.ToString(CultureInfo.InvariantCulture);
                    node.Dictionary.Add(KeyEventDateTime, dateTime);
                }

                return node;
            }
        }

        public Node ConfigNode
        {
            get
            {
                var node = new Node(Node.Type.Dictionary);

                if (Error != null)
                {
                    // Config keys named here are left out of the report; every other key from
                    // Global.Config.GetAll is copied with its current value.
                    var exceptConfigKeys = new[]
                    {
                        "Test",
                        "Mode",
                        "Running",
                        "SetAutoStart",
                        "UnsetAutoStartOnExit",
                        "CleanRegistryOnExit",
                        "HasTrayIconMenu",
                        "DebugTrayMenuItems",
                        "HasOfferWindowMinimize",
                        "TrayNotificationDurationSec",
                        "EnableScreenClickCoordinateTransform",
                        "XamlBrandImagePath",
                        "DalrotiaMixPanelRuntimeDataSinkConfig",
                        "CouponCodeClientConfig",
                        "NorderenWhiteList",
                        "NorderenItemSource",
                        "DalrotiaItemSource",
                        "DalrotiaWhitelist",
                        "BrabezaItemSource",
                        "BrabezaWhitelist",
                        "MockItemSource",
                        "MockWhitelist"
                    };

                    foreach (var key in Global.Config.GetAll().Keys.Except(exceptConfigKeys))
                    {
                        node.Dictionary.Add(key, Global.Config.Get(key));
                    }
                }

                return node;
            }
        }

        public Node InstanceNode
        {
            get
            {
                var node = new Node(Node.Type.Dictionary);

                if (Error != null)
                {
                    node.Dictionary.Add(KeyInstanceClientId, ClientId);
                    // Fractional seconds since StartTime, measured when the report is built.
                    var runtimeSeconds = (DateTime.UtcNow - StartTime).TotalSeconds;
                    node.Dictionary.Add(KeyInstanceRuntimeSeconds, runtimeSeconds);

                    node.Dictionary.Add(KeyInstanceOs, "Windows");
                    node.Dictionary.Add(KeyInstanceOsVersion, AppConfig.GetOsVersion());
                    node.Dictionary.Add(KeyInstanceAssemblyName, AppConfig.GetAssemblyName());
                    node.Dictionary.Add(KeyInstanceAssemblyVersion, AppConfig.GetAssemblyVersion());
                }

                return node;
            }
        }

        private Node LogLinesNode
        {
            get
            {
                var node = new Node(Node.Type.List);

                foreach (var line in LogLines)
                {
                    node.AsList.Add(new Node(Node.Type.String, line));
                }

                return node;
            }
        }

        private Node TargetSiteNode
        {
            get
            {
                var node = new Node(Node.Type.Dictionary);

                if (Error != null)
                {
                    // DeclaringType may be null and is passed through as a null string, whereas a
                    // null TargetSite throws here and PropertiesNode drops the section.
                    node.AsDictionary.Add(KeyTargetSiteName, new Node(Node.Type.String, Error.TargetSite.Name));
                    node.AsDictionary.Add(KeyTargetSiteDeclaringType, new Node(Node.Type.String, Error.TargetSite.DeclaringType?.FullName));
                    node.AsDictionary.Add(KeyTargetSiteModuleName, new Node(Node.Type.String, Error.TargetSite.Module.Name));
                }

                return node;
            }
        }

        private Node ExceptionMessagesNode
        {
            get
            {
                var node = new Node(Node.Type.List);

                if (Error != null)
                {
                    foreach (var message in AllExceptionMessages(Error))
                    {
                        node.AsList.Add(new Node(Node.Type.String, message));
                    }
                }

                return node;
            }
        }

        private Node StackTraceNode
        {
            get
            {
                var node = new Node(Node.Type.List);

                if (Error != null)
                {
                    var frames = 0;

                    // Windows line endings are normalised to \n before splitting, so each stack
                    // line becomes one list entry.
                    foreach (var line in Error.StackTrace.Replace(Environment.NewLine, "\n").Split('\n'))
                    {
                        node.AsList.Add(new Node(Node.Type.String, line));

                        frames++;

                        if (frames >= MaxStackFrames)
                        {
                            break;
                        }
                    }
                }

                return node;
            }
        }

        private Node StackMethodsNode
        {
            get
            {
                var node = new Node(Node.Type.List);

                if (Error != null)
                {
                    // Builds the frames from the exception itself and lists method names only,
                    // without types or parameters, so overloads look the same.
                    var trace = new StackTrace(Error);
                    var frames = trace.GetFrames();
                    var methodCount = 0;

                    foreach (var frame in frames)
                    {
                        var method = frame.GetMethod().Name;

                        node.AsList.Add(new Node(Node.Type.String, method));

                        methodCount++;

                        if (methodCount >= MaxStackMethods)
                        {
                            break;
                        }
                    }
                }

                return node;
            }
        }

        /// <summary>
        /// Walks the InnerException chain from outer to inner and skips a message only when it
        /// equals the one just added. Messages A, A, B give [A, B], but A, B, A keep all three.
        /// Because lastMessage starts empty, an empty outermost message is skipped as well.
        /// </summary>
        private static List<string> AllExceptionMessages(Exception self)
        {
            var messages = new List<string>();

            var exception = self;
            var lastMessage = "";

            while (exception != null)
            {
                if (exception.Message != lastMessage)
                {
                    lastMessage = exception.Message;
                    messages.Add(exception.Message);
                }

                exception = exception.InnerException;
            }

            return messages;
        }

        /// <summary>
        /// Removing from the front keeps only the newest MaxLogLines entries: with the default of
        /// 80, adding the 81st line drops the first. A cap of zero or less empties the list after
        /// every call.
        /// </summary>
        public void AppendLog(string line)
        {
            lock (_mutex)
            {
                LogLines.Add(line);

                while (LogLines.Count > MaxLogLines)
                {
                    LogLines.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Error is kept after the call, so later ToJson calls still describe this exception. The
        /// JSON is built before the folder exists, and errors from creating the folder or writing
        /// the file are not caught here, so they reach the caller.
        /// </summary>
        public void Write(Exception exception)
        {
            Error = exception;

            var json = ToJson();
            var path = CreateReport();

            File.WriteAllText(GetReportFilePath(path), json, Encoding.UTF8);
        }

        public string ToJson()
        {
            return PropertiesNode.ToJson(JsonBeautified, JsonBeautified);
        }

        public string ReplacePathVars(string path)
        {
            // Application.LocalUserAppDataPath is a per-user company, product and version folder.
            // Taking its parent drops the version level, so the token resolves to the product
            // folder rather than to the plain LOCALAPPDATA directory.
            var localAppData = Directory.GetParent(Application.LocalUserAppDataPath).FullName;
            path = path.Replace(PathVarLocalAppData, localAppData);

            var temp = Path.GetTempPath();
            path = path.Replace(PathVarTemp, temp);

            var time = DateTime.Now;
            // Local time with milliseconds padded to three digits, giving 17 digits. Each call
            // makes a fresh value, so only the first resolution of a template fixes it.
            var timestamp = time.ToString("yyyyMMddHHmmss") + time.Millisecond.ToString("D3");
            path = path.Replace(PathVarTimestamp, timestamp);
            return path;
        }

        public string GetBaseFolderPath()
        {
            var folderPath = BaseFolder;

            folderPath = ReplacePathVars(folderPath);

            // Storing the resolved path back means later calls find no tokens left and return the
            // same path.
            BaseFolder = folderPath;

            return folderPath;
        }

        public string CreateReport()
        {
            var folderPath = ReportFolder;

            folderPath = ReplacePathVars(folderPath);

            Directory.CreateDirectory(folderPath);

            ReportFolder = folderPath;

            return folderPath;
        }

        public string GetNextReport()
        {
            var path = GetBaseFolderPath();

            if (Directory.Exists(path))
            {
                // Returns whichever subfolder the enumeration yields first, without sorting, and
                // returns null when the base folder is missing or has no subfolders.
                var dirs = Directory.EnumerateDirectories(path);

                if (dirs.Any())
                {
                    return dirs.First();
                }
            }

            return null;
        }

        public string GetReportFilePath(string folderPath)
        {
            return Path.Combine(folderPath, ReportFile);
        }

        public void DeleteFolderPath(string folderPath)
        {
            var path = GetReportFilePath(folderPath);

            if (File.Exists(path))
            {
                File.Delete(path);
            }

            // Directory.Delete without the recursive flag throws if anything other than the report
            // file is still in the folder.
            if (Directory.Exists(folderPath))
            {
                Directory.Delete(folderPath);
            }
        }
    }
}
