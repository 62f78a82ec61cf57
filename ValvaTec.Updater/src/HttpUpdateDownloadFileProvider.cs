using System;
using System.IO;
using System.Net;

namespace ValvaTec.Updater
{
    /// <summary>
    /// Downloads the update to a new file in the temp folder. The file keeps the extension of the
    /// URL's file name, so a downloaded installer can be started.
    /// </summary>
    public class HttpUpdateDownloadFileProvider : IUpdateDownloadFileProvider
    {
        public string HttpUserAgent { get; set; }

        public void GetDownloadedFile(string url, Action<string> complete, Action error)
        {
            var uri = new Uri(url);
            var filePath = Path.Combine(Path.GetTempPath(),
                Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + Path.GetExtension(uri.LocalPath));

            var client = new WebClient();
            if (!string.IsNullOrEmpty(HttpUserAgent))
            {
                client.Headers.Add(HttpRequestHeader.UserAgent, HttpUserAgent);
            }

            client.DownloadFileCompleted += (sender, e) =>
            {
                client.Dispose();
                if (e.Error != null || e.Cancelled)
                {
                    Log.Warning(string.Format("Download of {0} failed: {1}", url, e.Error?.Message));
                    error?.Invoke();
                    return;
                }

                Log.Info(string.Format("Downloaded {0} to {1}", url, filePath));
                complete?.Invoke(filePath);
            };

            Log.Info(string.Format("Download {0}", url));
            client.DownloadFileAsync(uri, filePath);
        }
    }
}
