using System;
using System.Diagnostics;

namespace ValvaTec.Updater
{
    /// <summary>
    /// Applies the update when the updater runs as the helper (InstallerPath given): starts the
    /// installer.
    /// </summary>
    public class InstallerUpdateApplier : IUpdateApplier
    {
        public void ApplyUpdate(string filePath, Action complete, Action error)
        {
            try
            {
                Log.Info(string.Format("Run installer {0}", filePath));
                Process.Start(filePath);
            }
            catch (Exception e)
            {
                Log.Error(e);
                error?.Invoke();
                return;
            }

            complete?.Invoke();
        }
    }
}
