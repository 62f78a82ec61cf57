/*
 * Runs one update pass as a chain of callbacks: build a check query, fetch the check response,
 * parse a download URL, download the file, then apply it. Each stage is a pluggable interface held
 * in Settings, and each stage's completion callback starts the next one. A pass can also start
 * part-way when the global config already supplies an installer path or a download URL. Error
 * callbacks end the chain by invoking the Done action stored at the start. A failure thrown while
 * handing a downloaded file to the applier instead asks the program to close.
 */
using System;
using System.Windows;

namespace ValvaTec.Updater
{
    public class AutoUpdate
    {
        public class Settings
        {
            public IUpdateCheckQueryBuilder UpdateCheckQueryBuilder { get; set; }
            public IUpdateCheckDataProvider UpdateCheckDataProvider { get; set; }
            public IUpdateCheckResponseParser UpdateCheckResponseParser { get; set; }
            public IUpdateDownloadFileProvider UpdateDownloadFileProvider { get; set; }
            public IUpdateApplier UpdateApplier { get; set; }
        }

        public Settings Config { get; set; }
        public Action Done { get; set; }

        public AutoUpdate(Settings config)
        {
            Config = config;
        }

        /// <summary>
        /// Done is stored first so every later stage and every error path can reach it. The
        /// starting point is chosen in this order: an installer path skips straight to applying, a
        /// download URL skips to downloading, and otherwise a full update check runs.
        /// </summary>
        public void CheckAndRunUpdate(Action done)
        {
            Done = done;
            try
            {
                if (!string.IsNullOrEmpty(Global.Config.InstallerPath))
                {
                    Config.UpdateApplier?
                        .ApplyUpdate(Global.Config.InstallerPath,
                        ApplyUpdateComplete,
                        ApplyUpdateError);
                }
                else if (!string.IsNullOrEmpty(Global.Config.DownloadUrl))
                {
                    Config.UpdateDownloadFileProvider?
                        .GetDownloadedFile(Global.Config.DownloadUrl,
                        GetDownloadedFileComplete,
                        GetDownloadedFileError);
                }
                else
                {
                    // The query builder is called without a null check, so a missing builder
                    // throws into the catch below, which logs the error and calls Done.
                    string query = Config.UpdateCheckQueryBuilder.GetUpdateCheckQuery();
                    Config.UpdateCheckDataProvider?
                        .GetUpdateCheckData(Global.Config.CheckUrl,
                        query,
                        GetUpdateCheckDataComplete,
                        GetUpdateCheckDataError);
                }
            }
            catch (Exception e)
            {
                Log.Error(string.Format("{0}", e.Message));

                Done?.Invoke();
            }
        }

        private void GetUpdateCheckDataError()
        {
            Done?.Invoke();
        }

        /// <summary>
        /// Receives the raw check response text. A null or empty parsed URL means there is nothing
        /// to download, and the pass ends there.
        /// </summary>
        private void GetUpdateCheckDataComplete(string data)
        {
            try
            {
                string url = Config.UpdateCheckResponseParser.GetDownloadUrl(data);
                if (string.IsNullOrEmpty(url))
                {
                    Log.Info("No download URL: done.");
                    Done?.Invoke();
                    return;
                }

                Config.UpdateDownloadFileProvider?
                    .GetDownloadedFile(url,
                    GetDownloadedFileComplete,
                    GetDownloadedFileError);
            }
            catch (Exception e)
            {
                Log.Error(string.Format("{0}", e.Message));
                Done?.Invoke();
            }
        }

        private void GetDownloadedFileError()
        {
            Done?.Invoke();
        }

        /// <summary>
        /// Hands the downloaded file path to the applier, whose own complete and error callbacks
        /// finish the pass.
        /// </summary>
        private void GetDownloadedFileComplete(string filePath)
        {
            try
            {
                Config.UpdateApplier?
                    .ApplyUpdate(filePath,
                    ApplyUpdateComplete,
                    ApplyUpdateError);
            }
            catch (Exception e)
            {
                // Unlike the other stages, an exception here publishes a close request rather than
                // calling Done.
                Log.Error(e);
                Global.Hub.CloseProgram.Publish(new CloseProgramRequest());
            }
        }

        private void ApplyUpdateError()
        {
            Done?.Invoke();
        }

        private void ApplyUpdateComplete()
        {
            Done?.Invoke();
        }
    }
}
