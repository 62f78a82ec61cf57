namespace ValvaTec.Properties {
    /// <summary>
    ///   The user settings that AppConfig reads and writes (written by hand, no Settings.settings).
    ///   The API addresses default to placeholder hosts; Name=value on the command line points
    ///   them at the stand-in server (stubs/).
    /// </summary>
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized marks this same instance as synchronized and returns it. The cast therefore
        /// holds, and every caller shares one locked instance.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// The indexer string must equal the property name. Settings are found by reflection under
        /// that name, and a mismatch throws SettingsPropertyNotFoundException.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Running {
            get {
                // When nothing is stored, the DefaultSettingValue text is converted to the
                // property's type. "False" therefore reads as false, and the cast unboxes it.
                return ((bool)(this["Running"]));
            }
            // This changes the value in memory only. It is kept for the next run only after
            // Save().
            set {
                this["Running"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FirstStart {
            get {
                return ((bool)(this["FirstStart"]));
            }
            set {
                this["FirstStart"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FirstRequest {
            get {
                return ((bool)(this["FirstRequest"]));
            }
            set {
                this["FirstRequest"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Version {
            get {
                return ((string)(this["Version"]));
            }
            set {
                this["Version"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PreviousVersion {
            get {
                return ((string)(this["PreviousVersion"]));
            }
            set {
                this["PreviousVersion"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CurrentUICulture")]
        public string Culture {
            get {
                return ((string)(this["Culture"]));
            }
            set {
                this["Culture"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SetAutoStart {
            get {
                return ((bool)(this["SetAutoStart"]));
            }
            set {
                this["SetAutoStart"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ParentProduct {
            get {
                return ((string)(this["ParentProduct"]));
            }
            set {
                this["ParentProduct"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowTutorial {
            get {
                return ((bool)(this["ShowTutorial"]));
            }
            set {
                this["ShowTutorial"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SeenTutorialBalloons {
            get {
                return ((string)(this["SeenTutorialBalloons"]));
            }
            set {
                this["SeenTutorialBalloons"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Paused {
            get {
                return ((bool)(this["Paused"]));
            }
            set {
                this["Paused"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PausedPermanently {
            get {
                return ((bool)(this["PausedPermanently"]));
            }
            set {
                this["PausedPermanently"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PausedHalfDay {
            get {
                return ((bool)(this["PausedHalfDay"]));
            }
            set {
                this["PausedHalfDay"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool PausedOneDay {
            get {
                return ((bool)(this["PausedOneDay"]));
            }
            set {
                this["PausedOneDay"] = value;
            }
        }
        
        /// <summary>
        /// The default text is read with the invariant culture as month/day/year. It gives
        /// DateTime.MinValue with Kind Unspecified.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("01/01/0001 00:00:00")]
        public global::System.DateTime PauseStart {
            get {
                return ((global::System.DateTime)(this["PauseStart"]));
            }
            set {
                this["PauseStart"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowSimilarProducts {
            get {
                return ((bool)(this["ShowSimilarProducts"]));
            }
            set {
                this["ShowSimilarProducts"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowCoupons {
            get {
                return ((bool)(this["ShowCoupons"]));
            }
            set {
                this["ShowCoupons"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://api.valvatec.example/dalrotia/")]
        public string DalrotiaApiUrl {
            get {
                return ((string)(this["DalrotiaApiUrl"]));
            }
            set {
                this["DalrotiaApiUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DalrotiaApiKey {
            get {
                return ((string)(this["DalrotiaApiKey"]));
            }
            set {
                this["DalrotiaApiKey"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://api.valvatec.example/brabeza/")]
        public string BrabezaOfferApiUrl {
            get {
                return ((string)(this["BrabezaOfferApiUrl"]));
            }
            set {
                this["BrabezaOfferApiUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string BrabezaOfferApiUser {
            get {
                return ((string)(this["BrabezaOfferApiUser"]));
            }
            set {
                this["BrabezaOfferApiUser"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string BrabezaOfferApiPassword {
            get {
                return ((string)(this["BrabezaOfferApiPassword"]));
            }
            set {
                this["BrabezaOfferApiPassword"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to the same address as BrabezaOfferApiUrl but is a separate setting, so each
        /// can be pointed elsewhere.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://api.valvatec.example/brabeza/")]
        public string BrabezaWhitelistApiUrl {
            get {
                return ((string)(this["BrabezaWhitelistApiUrl"]));
            }
            set {
                this["BrabezaWhitelistApiUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string BrabezaWhitelistApiUser {
            get {
                return ((string)(this["BrabezaWhitelistApiUser"]));
            }
            set {
                this["BrabezaWhitelistApiUser"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string BrabezaWhitelistApiPassword {
            get {
                return ((string)(this["BrabezaWhitelistApiPassword"]));
            }
            set {
                this["BrabezaWhitelistApiPassword"] = value;
            }
        }
    }
}
