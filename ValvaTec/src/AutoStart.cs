/*
 * Registers or removes the running executable under the current user's Run key, so Windows starts
 * it at sign-in. Activate writes a value named after the assembly's product name, holding the
 * quoted executable path. Deactivate deletes the value with that same name. Either one logs any
 * exception instead of throwing it.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Reflection;


namespace ValvaTec
{
    public class AutoStart
    {
        private const string RegKey = "HKEY_CURRENT_USER";
        private const string RunKeyName = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        private const string RunKeyPath = RegKey + @"\" + RunKeyName;

        public static void Activate()
        {
            try
            {
                // Registry.SetValue takes a root-prefixed path and creates the Run key if it does
                // not exist yet.
                Registry.SetValue(AutoStart.RunKeyPath, AutoStart.GetEntryNameForRunKey(), AutoStart.GetRestartCommandlineForRunKey());
            }
            catch (Exception e)
            {
                Log.Error(e,"Activate");
            }
        }

        public static void Deactivate()
        {
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(RunKeyName, true))
                {
                    // The one-argument DeleteValue throws when the value is absent, so
                    // deactivating twice ends in a logged error.
                    rk?.DeleteValue(AutoStart.GetEntryNameForRunKey());
                }
            }
            catch (Exception e)
            {
                Log.Error(e,"Deactivate");
            }       
        }

        private static string GetEntryNameForRunKey()
        {
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductName;
        }

        private static string GetRestartCommandlineForRunKey()
        {
            // The quotes keep a path that contains spaces together as a single command.
            return "\"" + Process.GetCurrentProcess().MainModule.FileName + "\"";
        }
    }
}
