using System;
using System.Linq;

namespace ValvaTec.Common
{
    /// <summary>
    /// The program's logger. A message is passed to LogHandler when its level is one of LogLevel's.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Each level is its own bit, so LogLevel can hold any set of them. None (0) matches no
        /// message.
        /// </summary>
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

        /// <summary>
        /// By default only Error and Warning messages reach LogHandler.
        /// </summary>
        public static Level LogLevel { get; set; } = Level.Error | Level.Warning;

        public static bool IsVerbose => (LogLevel & Level.Verbose) != 0;

        /// <summary>"Error,Warning" gives Error | Warning; unknown names are skipped.</summary>
        public static Level LevelFromString(string levels)
        {
            var result = Level.None;
            // A null or empty string gives None. Enum.TryParse also accepts numbers, so "3" adds
            // Error | Warning even though it is not a name.
            foreach (var name in (levels ?? "").Split(',').Select(x => x.Trim()))
            {
                Level level;
                if (Enum.TryParse(name, true, out level))
                {
                    result |= level;
                }
            }
            return result;
        }

        public static void Error(string message, string context = "") { Write(Level.Error, context, message); }
        public static void Error(Exception e, string context = "") { Write(Level.Error, context, e?.ToString()); }
        public static void Warning(string message, string context = "") { Write(Level.Warning, context, message); }
        public static void Warning(Exception e, string context = "") { Write(Level.Warning, context, e?.ToString()); }
        public static void Info(string message, string context = "") { Write(Level.Info, context, message); }
        public static void User(string message, string context = "") { Write(Level.User, context, message); }
        public static void Verbose(string message, string context = "") { Write(Level.Verbose, context, message); }

        private static void Write(Level level, string context, string message)
        {
            if ((LogLevel & level) != 0)
            {
                // With no handler set, a message that passes the level check is dropped.
                LogHandler?.Invoke(level, context, message);
            }
        }
    }
}
