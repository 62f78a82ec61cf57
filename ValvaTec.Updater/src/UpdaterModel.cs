namespace ValvaTec.Updater
{
    /// <summary>
    /// Runs the update (DoUpdate) with the settings from Global.Config. When it is done the program
    /// closes, unless KeepRunning.
    /// </summary>
    public class UpdaterModel
    {
        public void Start()
        {
            var update = new AutoUpdate(MakeSettings(Global.Config));
            update.CheckAndRunUpdate(Done);
        }

        public static AutoUpdate.Settings MakeSettings(UpdaterConfig config)
        {
            return new AutoUpdate.Settings
            {
                UpdateCheckQueryBuilder = new DalrotiaUpdateCheckQueryBuilder
                {
                    ProductId = config.ProductId,
                    ProductVersion = config.ProductVersion,
                    ProductLanguage = config.Culture,
                    LicenseNumber = config.LicenseNumber,
                    OsVersion = config.OsVersion,
                },
                UpdateCheckDataProvider = new HttpUpdateCheckDataProvider { HttpUserAgent = config.HttpUserAgent },
                UpdateCheckResponseParser = new DalrotiaUpdateCheckResponseParser(),
                UpdateDownloadFileProvider = new HttpUpdateDownloadFileProvider { HttpUserAgent = config.HttpUserAgent },
                // As the helper (InstallerPath given) it runs the installer; otherwise it hands the
                // download to a temp copy of the helper.
                UpdateApplier = string.IsNullOrEmpty(config.InstallerPath)
                    ? new ExternalHelperUpdateApplier(new ExternalHelperUpdateApplier.Settings { UpdateHelperExeName = config.UpdateHelperExeName })
                    : (IUpdateApplier)new InstallerUpdateApplier(),
            };
        }

        private void Done()
        {
            Log.Info("Update done.");
            if (!Global.Config.KeepRunning)
            {
                Global.Hub.CloseProgram.Publish(new CloseProgramRequest());
            }
        }
    }
}
