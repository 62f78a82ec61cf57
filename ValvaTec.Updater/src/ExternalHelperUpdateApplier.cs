/*
 * Applies an update by launching a helper executable that sits next to the running program. The
 * helper is first copied to a temporary file, renamed to carry the helper's extension, and started
 * with the running program's path and the installer path as arguments. complete is called once the
 * process has started, and error is called on any exception.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace ValvaTec.Updater
{
    public class ExternalHelperUpdateApplier : IUpdateApplier
    {
        public class Settings
        {
            public string UpdateHelperExeName { get; set; } = "Updater.exe";
        }

        public Settings Config { get; set; }

        public ExternalHelperUpdateApplier(Settings config)
        {
            Config = config;
        }

        public void ApplyUpdate(string filePath, Action complete, Action error)
        {
            try
            {
                var curProc = Process.GetCurrentProcess();
                // MainModule.FileName is the full path of the running executable; it is later
                // passed to the helper as TargetPath.
                var appPath = curProc.MainModule.FileName;
                var appDir = Path.GetDirectoryName(appPath);
                var helperExePath = Path.Combine(appDir, Config.UpdateHelperExeName);

                string tempDir = Path.GetTempPath();
                // GetTempFileName creates an empty file and returns its full path, so combining it
                // with tempDir yields that same path.
                var tmp = Path.GetTempFileName();
                var tmpPath = Path.Combine(tempDir, tmp);
                // Overwrite is true because GetTempFileName has already created the target file.
                File.Copy(helperExePath, tmpPath, true);

                var helperPath = tmpPath;
                var helperExt = Path.GetExtension(Config.UpdateHelperExeName);
                if (!string.IsNullOrEmpty(helperExt))
                {
                    // For example, temp file tmp1A.tmp with helper Updater.exe becomes tmp1A.exe
                    // in the temp folder. File.Move throws if that name already exists, which
                    // lands in the catch and calls error.
                    helperPath = Path.Combine(tempDir,
                        Path.GetFileNameWithoutExtension(tmp) + helperExt);
                }
                File.Move(tmpPath, helperPath);

                var helperArgs = string.Format("TargetPath=\"{0}\" InstallerPath=\"{1}\"", appPath, filePath);

                // complete runs as soon as the process is started, not after the helper finishes.
                Process.Start(helperPath, helperArgs);
                complete?.Invoke();
            }
            catch (Exception e)
            {
                Log.Error(e);
                error?.Invoke();
            }
        }
    }
}
