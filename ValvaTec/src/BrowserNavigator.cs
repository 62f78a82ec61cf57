/*
 * Opens only absolute http or https URLs, and logs any other scheme. For URLs over 2000 characters
 * it first launches the default browser directly. It reads the user's ProgId for the scheme, looks
 * up that ProgId's open command, splits the command with CmdLine2Arglist and puts the URL in place
 * of %1. If that path fails, or the URL is shorter, Process.Start is handed the URL.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ValvaTec
{
    //opening certain urls using process.start() opens a browser but navigates to internet address instead of the url for some reason

    public static class BrowserNavigator
    {
        public static void Navigate(Uri url)
        {
            if (!IsWebUrl(url))
            {
                Log.Error("Unsupported url scheme", "Navigate");
                return;
            }

            // Example: a 2500-character URL takes the registry path, while a 200-character URL
            // goes straight to Process.Start.
            if (url.AbsoluteUri.Length > 2000)
            {
                try
                {
                    OpenUrlWithDefaultBrowser(url);
                    return;
                }
                catch (System.Exception e)
                {
                    Log.Warning(e, "Navigate");
                    //goon
                }
            }

            // Also reached after a failed direct launch, because the catch above only logs.
            Process.Start(url.AbsoluteUri);
        }

        static private bool IsWebUrl(Uri url)
        {
            return url != null && url.IsAbsoluteUri &&
                (string.Equals(url.Scheme, Uri.UriSchemeHttp, StringComparison.OrdinalIgnoreCase) ||
                 string.Equals(url.Scheme, Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase));
        }

        static private void OpenUrlWithDefaultBrowser(Uri url)
        {
            string cmdLine = GetDefaultBrowserCmdLine(url);
            // Throwing here, for a null or empty command, sends Navigate to its Process.Start
            // fallback.
            if(string.IsNullOrEmpty(cmdLine)) throw new Exception("No browser command line");

            var processArgs = CmdLine2Arglist(cmdLine);
            string processPath = processArgs.First();
            // The remaining arguments are rejoined with single spaces, and the outer quotes that
            // CmdLine2Arglist stripped are not added back.
            string processArguments = string.Join(" ", processArgs.Skip(1));

            processArguments = processArguments.Replace("%1", url.AbsoluteUri);

            var p = new Process();
            p.StartInfo.FileName = processPath;
            p.StartInfo.Arguments = processArguments;

            p.Start();
        }

        /// <summary>
        /// Splits at spaces outside double quotes. A quote starts a quoted run, which ends at the
        /// next quote not directly after a backslash. Runs of spaces make no empty arguments, and
        /// Trim removes only leading and trailing quotes. Example: "C:\Program Files\b.exe" -url
        /// "%1" gives C:\Program Files\b.exe, -url and %1.
        /// </summary>
        public static List<string> CmdLine2Arglist(string cmdLine)
        {
            var result = new List<string>();

            string arg = "";
            bool inQuote = false;
            bool backslashEscaping = false;
            foreach (char c in cmdLine)
            {
                if (inQuote)
                {
                    arg += c;
                    if (c == '\\') backslashEscaping = true;
                    else {
                        if (c == '"' && !backslashEscaping) inQuote = false;
                        backslashEscaping = false;
                    }
                }
                else
                {
                    if (c == '\"') inQuote = true;
                    else if (c == ' ')
                    {
                        if (arg.Length > 0)
                        {
                            result.Add(arg.Trim('"'));
                            arg = "";
                        }
                        continue;
                    }
                    arg += c;
                }
            }
            if(arg.Length > 0)
            {
                result.Add(arg.Trim('"'));
                arg = "";
            }

            return result;
        }

        static private string GetDefaultBrowserCmdLine(Uri url)
        {
            string result = "";

            // Any scheme that starts with "https" uses the https association, and every other
            // scheme uses http.
            string schema = "http";
            if (url.Scheme.StartsWith("https")) schema = "https";
            // htmlfile is used when there is no UserChoice key or no ProgId value.
            string urlassociation = "htmlfile";

            using (RegistryKey userChoiceKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\Shell\Associations\UrlAssociations\" + schema + @"\UserChoice", false))
            {
                if (userChoiceKey != null)
                {
                    urlassociation = (string)userChoiceKey.GetValue(@"ProgId", "htmlfile");
                }
            }

            using (RegistryKey cmdKey = Registry.ClassesRoot.OpenSubKey(urlassociation + @"\shell\open\command", false))
            {
                if (cmdKey != null)
                {
                    // Reads the key's default value, which gives null if it is unset. A missing
                    // key leaves the empty string, and the caller rejects both.
                    result = (string)cmdKey.GetValue(null, null);
                }
            }
            return result;
        }

    }
}
