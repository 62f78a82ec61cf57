/*
 * Provides a per-machine client id kept as text in a file, creating a new GUID when none can be
 * read. Get reads the file beside the common application data folder first, falls back to the same
 * file name beside the per-user folder, and copies an id found only there to the common location.
 * Writes go only to the common location and are verified by reading the file back. Read errors are
 * ignored; other errors are logged, and Get then returns whatever id it had so far.
 */
using System;
using System.IO;
using System.Web; // HttpContext
using System.Windows.Forms; // Application

namespace ValvaTec.Common
{
    public class PersistentClientId : IUniqueUserId
    {
        // Override the default file name. eg. personal id text file.
        public string Filename { get; set; } = "UniqueId.txt";

        // Update Id. Create file if it dosen't exist.
        public void Set(string id)
        {
            Save(id);
        }

        // Get Id, Create if it and file doesn't exist.
        public string Get()
        {
            // Example: no common file and a user file holding "abc" gives "abc" and writes it to
            // the common file; if that copy fails, the error is logged and "abc" is still
            // returned.
            string id = null;
            var fromProgramDataPath = false;
            var fromUserAppDataPath = false;
            try {
                if (string.IsNullOrEmpty(id))
                {
                    try
                    {
                        id = ProgramDataPath_ReadFile();
                        fromProgramDataPath = !string.IsNullOrEmpty(id);
                    } catch
                    {
                    }
                }

                if (string.IsNullOrEmpty(id))
                {
                    try
                    {
                        id = UserAppDataPath_ReadFile();
                        fromUserAppDataPath = !string.IsNullOrEmpty(id);
                    }
                    catch
                    {
                    }
                }

                if (!string.IsNullOrEmpty(id))
                {
                    if (fromUserAppDataPath && !fromProgramDataPath)
                    {
                        ProgramDataPath_CreateFile(id);
                    }
                }

                if (string.IsNullOrEmpty(id))
                {
                    // If creation throws, the assignment never happens, so Get returns the null or
                    // empty value it had.
                    id = Create();
                }
            }catch (Exception ex) {
                Log.Error(ex, "PersistentClientId.Get");
            }

            return id;
        }


        // Create newone if not exists
        string Create() {
            var id = Guid.NewGuid ().ToString ();
            Save (id);
            return id;
        }

        // Save file .. ProgramDataPath
        void Save(string id) {
            ProgramDataPath_CreateFile (id);
        }

        string ProgramDataPath_FilePath()
        {
            // Application.CommonAppDataPath ends in company, product and version folders; taking
            // its parent drops the version folder, so the same file is found after a version
            // change.
            return Path.Combine (Directory.GetParent (Application.CommonAppDataPath).FullName, Filename);
        }

        string ProgramDataPath_ReadFile()
        {
            var openPath = ProgramDataPath_FilePath ();
            // The text is returned untrimmed, so a trailing newline in the file becomes part of
            // the id.
            var ret = File.ReadAllText (openPath);
            Log.Verbose (string.Format ("{0} reading {1}: {2}", "PersistentClientId", openPath, ret), "ProgramDataPath_ReadFile");
            return ret;
        }

        void ProgramDataPath_CreateFile(string id)
        {
            var openPath = ProgramDataPath_FilePath ();
            Log.Verbose (string.Format ("{0} creating {1}: {2}", "PersistentClientId", openPath, id), "ProgramDataPath_CreateFile");

            // success even if dir doesn't exist.
            File.WriteAllText (openPath, id);

            // Reading back must give exactly the text written; otherwise the write counts as
            // failed and throws.
            if (ProgramDataPath_ReadFile() != id)
            {
                throw new Exception (string.Format("Write/Read check failed: {0}", ProgramDataPath_FilePath()));
            }
        }


        string UserAppDataPath_FilePath()
        {
            // Same parent-folder rule as the common path, applied to the per-user data folder.
            return Path.Combine (Directory.GetParent (Application.UserAppDataPath).FullName, Filename);
        }

        string UserAppDataPath_ReadFile()
        {
            var openPath = UserAppDataPath_FilePath ();
            var ret = File.ReadAllText (openPath);
            Log.Verbose (string.Format ("{0} reading {1}: {2}", "PersistentClientId", openPath, ret), "UserAppDataPath_ReadFile");
            return ret;
        }

        void UserAppDataPath_CreateFile(string id)
        {
            var openPath = UserAppDataPath_FilePath ();
            Log.Verbose (string.Format ("{0} creating {1}: {2}", "PersistentClientId", openPath, id), "UserAppDataPath_CreateFile");

            // success even if dir doesn't exist.
            File.WriteAllText (openPath, id);

            if (UserAppDataPath_ReadFile() != id)
            {
                throw new Exception (string.Format("Write/Read check failed: {0}", UserAppDataPath_FilePath()));
            }
        }
    }
}
