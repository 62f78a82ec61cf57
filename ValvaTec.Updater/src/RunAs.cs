using System.Diagnostics;

namespace ValvaTec.Updater
{
    public static class RunAs
    {
        /// <summary>Starts target with the command line cmdline.</summary>
        public static Process StartProcess(string target, string cmdline)
        {
            Log.Info(string.Format("Start {0} {1}", target, cmdline));
            return Process.Start(target, cmdline);
        }
    }
}
