/*
 * Lazily creates process-wide shared instances behind one lock. Each getter builds its object on
 * first use inside Mutex, so concurrent first callers all receive the same instance. Setters
 * assign the backing field directly. Assigning null makes the next get build a fresh instance.
 */
namespace ValvaTec
{
    public static class Global
    {
        public static AppConfig Config 
        {
            get
            {
                // Initialize runs inside the lock before the instance is returned, so concurrent
                // callers of this getter wait rather than receive an uninitialized config.
                lock (Mutex)
                {
                    if (_config == null)
                    {
                        _config = new AppConfig();
                        _config.Initialize();
                    }
                    return _config;
                }
            }

            set
            {
                _config = value;
            }
        }

        // technically MessageHub is hub of any model and as such the all models will be in the Global class 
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

        public static AppModel Model
        {
            get
            {
                lock (Mutex)
                {
                    return _model ?? (_model = new AppModel());
                }
            }

            set
            {
                _model = value;
            }
        }

        /// <summary>
        /// Built once from config, which decides the sink for the whole process.
        /// </summary>
        public static RuntimeData Tracker 
        {
            get
            {
                lock (Mutex)
                {
                    if (_tracker == null)
                    {
                        IRuntimeDataSink? sink = null;
                        // Reading Config here takes Mutex again on the same thread. Monitor locks
                        // are reentrant, so this does not deadlock.
                        string name = Config.RuntimeDataSinkName;
                        // Only this exact name creates a sink. Any other name, including an empty
                        // one, gives RuntimeData a null sink.
                        if (name == "DalrotiaStyleMixPanelRuntimeDataSink")
                        { 
                            sink = new DalrotiaStyleMixPanelRuntimeDataSink(Config.DalrotiaMixPanelRuntimeDataSinkConfig); 
                        }

                        _tracker = new RuntimeData(sink);
                    }
                    return _tracker;
                }
            }

            set
            {
                _tracker = value;
            }
        }


        public static CrashReport Crash
        {
            get
            {
                lock (Mutex)
                {
                    return _crash ?? (_crash = new CrashReport());
                }
            }

            set
            {
                _crash = value;
            }
        }

        private static readonly object Mutex = new object();

        private static AppConfig? _config;

        private static MessageHub? _hub;

        private static AppModel? _model;

        private static RuntimeData? _tracker;

        private static CrashReport? _crash;
    }
}
