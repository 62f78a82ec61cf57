using System;

namespace ValvaTec.Updater
{
    /// <summary>
    /// The steps that AutoUpdate runs in turn. Each step calls complete or error when it is done,
    /// which may be on another thread.
    /// </summary>
    public interface IUpdateCheckQueryBuilder
    {
        string GetUpdateCheckQuery();
    }

    public interface IUpdateCheckDataProvider
    {
        void GetUpdateCheckData(string url, string query, Action<string> complete, Action error);
    }

    public interface IUpdateCheckResponseParser
    {
        /// <summary>The URL of the file to download, or null when there is no update.</summary>
        string GetDownloadUrl(string data);
    }

    public interface IUpdateDownloadFileProvider
    {
        /// <summary>Downloads url to a local file and hands its path to complete.</summary>
        void GetDownloadedFile(string url, Action<string> complete, Action error);
    }

    public interface IUpdateApplier
    {
        void ApplyUpdate(string filePath, Action complete, Action error);
    }
}
