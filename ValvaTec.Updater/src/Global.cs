namespace ValvaTec.Updater
{
    /// <summary>
    /// Process-wide instances, each created on first read. Assigning null makes the next read
    /// build a fresh one.
    /// </summary>
    public static class Global
    {
        public static UpdaterConfig Config
        {
            get
            {
                lock (Mutex)
                {
                    return _config ?? (_config = new UpdaterConfig());
                }
            }

            set
            {
                _config = value;
            }
        }

        public static MessageHub Hub
        {
            get
            {
                lock (Mutex)
                {
                    return _hub ?? (_hub = new MessageHub());
                }
            }

            set
            {
                _hub = value;
            }
        }

        private static readonly object Mutex = new object();

        private static UpdaterConfig _config;

        private static MessageHub _hub;
    }
}
