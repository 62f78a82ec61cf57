/*
 * Extracts a download URL from an update check JSON response by joining its server and filename
 * values. It returns null when the response carries an error, lacks either value, or throws while
 * being read.
 */
using System;

namespace ValvaTec.Updater
{
    public class DalrotiaUpdateCheckResponseParser : IUpdateCheckResponseParser
    {
        public string GetDownloadUrl(string data)
        {
            try
            {
                var response = new JsonPath.Node(data);
                var error = response["error"];
                // Any entry at all in the error dictionary counts as a failure, before server and
                // filename are looked at.
                if (0 < error.AsDictionary.Count)
                {
                    return null;
                }

                string server = (string)response["server"];
                string filename = (string)response["filename"];
                // The values are first sought at the top level, then under a nested result object.
                // Both values must be non-empty at the same level.
                if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(filename))
                {
                    var result = response["result"];
                    server = (string)result["server"];
                    filename = (string)result["filename"];

                    if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(filename))
                    {
                        return null;
                    }
                }

                // No separator is inserted between the two parts, so server "dl/" and filename
                // "a.exe" give "dl/a.exe".
                return server + filename;
            }
            catch (Exception e)
            {
                // Any exception during parsing or lookup is logged as a warning and yields a null
                // result.
                Log.Warning(e);
            }

            return null;
        }
    }
}
