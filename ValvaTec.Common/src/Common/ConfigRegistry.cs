/*
 * Reads and writes string values in the registry under a hive name, SOFTWARE, the company and the
 * product, plus an optional subkey. Each call rebuilds the full path and logs the name and value.
 */
using Microsoft.Win32;

namespace ValvaTec.Common
{
    public class ConfigRegistry
    { 
        protected readonly string RegHive;
        protected readonly string CompanyName;
        protected readonly string ProductName;
        protected readonly string SubKey;

        public static string CurrentUser
        {
            get { return Registry.CurrentUser.Name; }
        }

        public static string LocalMachine
        {
            get { return Registry.LocalMachine.Name; }
        }

        protected string SettingsKeyPath
        {
            get
            {
                // With company A and product B this gives SOFTWARE\A\B when the subkey is null or
                // empty, and SOFTWARE\A\B\C when the subkey is C.
                return $@"SOFTWARE\{CompanyName}\{ProductName}" + (string.IsNullOrEmpty(SubKey) ? "" : ("\\" + SubKey));
            }
        }

        public ConfigRegistry(string regHive, string companyName, string productName, string subKey)
        {
            RegHive = regHive;
            CompanyName = companyName;
            ProductName = productName;
            SubKey = subKey;
        }

        public void SetValue(string name, string value)
        {
            // Registry.SetValue reads the root key from the path's first segment, so RegHive must
            // be a root name such as the one CurrentUser or LocalMachine returns. It creates the
            // key if it is missing.
            var path = $@"{RegHive}\{SettingsKeyPath}";
            Log.Verbose($"[{path}]{name}={value}", nameof(SetValue));
            Registry.SetValue(path, name, value);
        }

        public string GetValue(string name)
        {
            var path = $@"{RegHive}\{SettingsKeyPath}";
            // Yields null when the key is absent and the empty default when only the name is
            // missing; the as cast also turns non-string values into null.
            var value = Registry.GetValue(path, name, "") as string;
            Log.Verbose($"[{path}]{name}={value}", nameof(GetValue));
            return value;
        }
    }

}
