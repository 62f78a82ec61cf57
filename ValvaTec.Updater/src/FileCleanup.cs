/*
 * Removes the program's data folders, named from the assembly company and name, under roaming
 * AppData, local AppData and ProgramData. It also removes local AppData folders whose names begin
 * with an escaped, truncated product name. Each location is handled in its own try/catch, so a
 * failure in one is logged and the next still runs. DeleteProfileFolder guards every deletion: it
 * refuses empty path parts and paths with too few segments, deletes the product folder
 * recursively, and then removes the company folder only if nothing else is left in it. The
 * registry methods do nothing.
 */
using System;
using System.IO;

namespace ValvaTec.Updater
{
    public static class FileCleanup
    {
        /// <summary>
        /// C:\ProgramData\Company\Product splits into four segments and passes this check. A
        /// three-segment path such as C:\Company\Product, whose base is a drive root, is refused.
        /// </summary>
        private const int MinAppDataSegments = 4;

        public static void All()
        {
            AllFilesAndFolders();
            AllRegistryEntries();
        }

        public static void AllRegistryEntries()
        {
            // NOP, here as a reminder and so there is a common interface
            // to clean up registry entries
        }

        public static void AllFilesAndFolders()
        {
            DeleteAppDataFilesAndFolder();
            DeleteLocalAppDataFilesAndFolder();
            DeleteStrongNamedEscapedLocalAppDataFilesAndFolder();
            DeleteProgramDataFilesAndFolder();
        }

        public static void DeleteHKCUEntry()
        {
            // NOP, here as a reminder to implement if we decide to
            // cleanup registry entries
        }

        public static void DeleteAppDataFilesAndFolder()
        {
            try
            {
                DeleteProfileFolder(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    UpdaterConfig.GetAssemblyCompany(),
                    UpdaterConfig.GetAssemblyName());
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        public static void DeleteLocalAppDataFilesAndFolder()
        {
            try
            {
                DeleteProfileFolder(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    UpdaterConfig.GetAssemblyCompany(),
                    UpdaterConfig.GetAssemblyName());
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        /// <summary>
        /// Deletes every folder under LocalAppData\&lt;escaped company&gt; whose name merely starts
        /// with the escaped product text. For example, product "Product Name" matches
        /// Product_Name_abc as well as Product_Name.
        /// </summary>
        public static void DeleteStrongNamedEscapedLocalAppDataFilesAndFolder()
        {
            try
            {
                var appdata = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                // Because the company name is escaped and truncated here, the company folder may
                // differ from the one the other methods use whenever the name has spaces or is
                // longer than 25 characters.
                var company = EscapedTruncatedName(UpdaterConfig.GetAssemblyCompany());
                var product = EscapedTruncatedName(UpdaterConfig.GetAssemblyName());

                var company_appdata = Path.Combine(appdata, company);
                if (Directory.Exists(company_appdata))
                {
                    var dirinfo = new DirectoryInfo(company_appdata);
                    foreach (var sn in dirinfo.GetDirectories())
                    {
                        if (sn.Name.StartsWith(product))
                        {
                            string dir = sn.Name;
                            if (!string.IsNullOrEmpty(dir))
                            {
                                DeleteProfileFolder(
                                appdata,
                                    company,
                                    dir);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        public static void DeleteProgramDataFilesAndFolder()
        {
            try
            {
                DeleteProfileFolder(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    UpdaterConfig.GetAssemblyCompany(),
                    UpdaterConfig.GetAssemblyName());
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        /// <summary>
        /// Returns silently when any part is null or empty, so no deletion path is built from a
        /// partial set of names.
        /// </summary>
        public static void DeleteProfileFolder(string basePath, string company, string product)
        {
            if (string.IsNullOrEmpty(basePath))
            {
                return;
            }
            if (string.IsNullOrEmpty(company))
            {
                return;
            }
            if (string.IsNullOrEmpty(product))
            {
                return;
            }

            //
            // Do our VERY CAREFUL DELETE of files only in our own
            // un-localized data folders
            //
            var company_appdata = Path.Combine(basePath, company);
            var product_appdata = Path.Combine(company_appdata, product);

            // Both slash kinds count as separators, and empty pieces are dropped, so doubled
            // separators do not raise the count.
            var segments = product_appdata.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (segments.Length < MinAppDataSegments)
            {
                Log.Warning(string.Format("Less than {0} segments: {1}", MinAppDataSegments, product_appdata));
                return;
            }

            // The product folder is removed first; the company folder is then removed only if the
            // product folder was its sole content.
            RecursivelyDeleteFolder(product_appdata);

            DeleteFolderIfEmpty(company_appdata);
        }

        /// <summary>
        /// Replaces spaces with underscores and keeps at most 25 characters, so "Some Long Company
        /// Name Incorporated" becomes "Some_Long_Company_Name_In". A null name throws, and the
        /// caller's catch handles it.
        /// </summary>
        private static string EscapedTruncatedName(string name)
        {
            var escaped = name.Replace(" ", "_");
            var len = escaped.Length;
            if (len > 25)
            {
                len = 25;
            }
            return escaped.Substring(0, len);
        }

        /// <summary>
        /// Deletes the files first, then the subfolders depth-first, then the folder itself,
        /// because Directory.Delete without the recursive flag fails on a non-empty folder. A
        /// folder that does not exist is skipped. A file that cannot be deleted throws out to the
        /// caller's catch, and whatever has not been deleted yet stays in place.
        /// </summary>
        private static void RecursivelyDeleteFolder(string dirPath)
        {
            if (Directory.Exists(dirPath))
            {
                var dirinfo = new DirectoryInfo(dirPath);

                // Delete all the files
                foreach (var fileinfo in dirinfo.GetFiles())
                {
                    Log.Info(string.Format("Delete file {0}", fileinfo.FullName));
                    File.Delete(fileinfo.FullName);
                }

                // Recursively delete all the folders
                foreach (var dir in dirinfo.GetDirectories())
                {
                    RecursivelyDeleteFolder(Path.Combine(dirPath, dir.ToString()));
                }

                // Now ourselves
                Log.Info(string.Format("Delete folder {0}", dirPath));
                Directory.Delete(dirPath);
            }
        }

        /// <summary>
        /// The folder is kept whenever it holds any file or subfolder, so sibling content under the
        /// same company survives.
        /// </summary>
        private static void DeleteFolderIfEmpty(string dirPath)
        {
            if (Directory.Exists(dirPath))
            {
                var dirinfo = new DirectoryInfo(dirPath);
                if ((0 == dirinfo.GetFiles().Length)
                    && (0 == dirinfo.GetDirectories().Length))
                {
                    Log.Info(string.Format("{0} is empty: delete it", dirPath));
                    Directory.Delete(dirPath);
                }
                else
                {
                    Log.Info(string.Format("{0} not empty: keep it.", dirPath));
                }
            }
        }
    }
}
