using System;
using System.IO;

namespace ValvaTec.Updater
{
    /// <summary>
    /// The updater's logger. A message whose level is one of LogLevel's is appended to LogFile
    /// (environment variables such as %TEMP% are expanded) and passed to LogHandler.
    /// ValvaTec.Common.Log is forwarded here by the program.
    /// </summary>
    public static class Log
    {
        [Flags]
        public enum Level
        {
            None    = 0,
            Error   = 1,
            Warning = 2,
            Debug   = 4,
            User    = 8,
            Info    = 16,
            Verbose = 32
        }

        public delegate void Handler(Level level, string context, string message);

        public static Handler LogHandler { get; set; }

        public static Level LogLevel { get; set; } = Level.Error | Level.Warning;

        public static string LogFile { get; set; }

        private static readonly object FileLock = new object();

        /// <summary>"Error,Warning" gives Error | Warning; unknown names are skipped.</summary>
        public static Level LevelFromString(string levels)
        {
            return (Level)ValvaTec.Common.Log.LevelFromString(levels);
        }

        public static void Error(string message, string context = "") { _Log(Level.Error, context, message); }
        public static void Error(Exception e, string context = "") { _Log(Level.Error, context, e?.ToString()); }
        public static void Warning(string message, string context = "") { _Log(Level.Warning, context, message); }
        public static void Warning(Exception e, string context = "") { _Log(Level.Warning, context, e?.ToString()); }
        public static void Info(string message, string context = "") { _Log(Level.Info, context, message); }

        public static void _Log(Level level, string context, string message)
        {
            if ((LogLevel & level) == 0)
            {
                return;
            }

            if (!string.IsNullOrEmpty(LogFile))
            {
                var now = DateTime.Now;
                var line = string.Format("{0}{1:D3} {2} {3} {4}{5}",
                    now.ToString("yy.MM.dd HH:mm:ss."), now.Millisecond, level, context, message, Environment.NewLine);
                try
                {
                    lock (FileLock)
                    {
                        File.AppendAllText(Environment.ExpandEnvironmentVariables(LogFile), line);
                    }
                }
                catch (Exception)
                {
                    // A log file that can't be written must not stop the updater.
                }
            }

            LogHandler?.Invoke(level, context, message);
        }
    }
}
