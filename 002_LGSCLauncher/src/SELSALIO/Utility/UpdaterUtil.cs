/*
 * Supplies a shared helper for folder setup and removal, install and data folder lookup, and
 * dotted version comparison. CompareHawkeyeVersion and CompareEPKVersion share the same logic and
 * return true only when the first version is strictly lower; any parse or length problem yields
 * false. The folder helpers swallow errors, so callers get an empty path or a partly deleted tree
 * rather than an exception.
 */
using System;
using System.IO;
using System.IO.Compression;
using Microsoft.Win32;


namespace SELSALIO.Utility
{
    class UpdaterUtil
    {
        /// <summary>
        /// Created on first access to Instance and reused after that. The class holds no other
        /// state.
        /// </summary>
        private static UpdaterUtil instance = null;
        public UpdaterUtil()
        {

        }
        public static UpdaterUtil Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UpdaterUtil();
                }

                return instance;
            }
        }

        /// <summary>
        /// Recreates the folder empty: an existing one is removed first, with a 500 ms pause before
        /// Create. If deletion fails silently, Create leaves the existing folder and its remaining
        /// contents in place.
        /// </summary>
        public void CreateDirectory(string target_dir)
        {
            //Create DirectoryInfo.
            DirectoryInfo di = new DirectoryInfo(target_dir);

            if(di.Exists == true)
            {
                DeleteDirectory(target_dir);
                System.Threading.Thread.Sleep(500);
            }
            di.Create();
        }

        /// <summary>
        /// Works depth first. Files are reset to Normal attributes so read-only ones can be
        /// deleted, subfolders are emptied recursively, and the folder itself is removed last with
        /// recursive=false, which succeeds only once it is empty. The first failure silently stops
        /// this level.
        /// </summary>
        public void DeleteDirectory(string target_dir)
        {
            try
            {
                if (target_dir == "" || target_dir == null)
                {
                    return;
                }

                string[] files = Directory.GetFiles(target_dir);
                string[] dirs = Directory.GetDirectories(target_dir);

                foreach (string file in files)
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                    File.Delete(file);
                }

                foreach (string dir in dirs)
                {
                    DeleteDirectory(dir);
                }

                Directory.Delete(target_dir, false);
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Returns the InstallDir value, or "" when the key or value is missing or the key cannot
        /// be opened with the requested write-checking access.
        /// </summary>
        public String GetHawkeyeFolder()
        {
            string Hawkeye_path = "";
            try
            {
                RegistryKey reg_key = Registry.LocalMachine.OpenSubKey(@"Software\SELSALIO HomeDrive", RegistryKeyPermissionCheck.ReadWriteSubTree);

                if (reg_key.GetValue("InstallDir") != null)
                {
                    Hawkeye_path = reg_key.GetValue("InstallDir").ToString();
                }

                reg_key.Close();
            }

            catch (Exception e)
            {

            }

            return Hawkeye_path;
        }

        /// <summary>
        /// Builds the path from the common application data folder with a trailing separator, so
        /// file names can be appended directly.
        /// </summary>
        public String GetDBFolder()
        {
            string DB_path = "";
            try
            {
                DB_path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\SELSALIO Software\SELSALIO HomeDrive\";
            }
            catch (Exception e)
            {

            }

            return DB_path;
        }

        /// <summary>
        /// Compares numeric dot-separated parts from the left, over the length of a: "1.2.10"
        /// against "1.3.0" returns true at the second part (2 &lt; 3). Equal versions return false.
        /// If b has fewer parts than a, the index throws and the result is false. If b has more
        /// parts, the extras are ignored, so "1.2" against "1.2.5" is false. Non-numeric parts such
        /// as "NA" also give false.
        /// </summary>
        public bool CompareHawkeyeVersion(string a, string b)
        {
            try
            {
                string[] _a = a.Split('.');
                string[] _b = b.Split('.');

                for (int i = 0; i < _a.Length; i++)
                {
                    int version_a = Int32.Parse(_a[i]);
                    int version_b = Int32.Parse(_b[i]);

                    //a < b ?
                    if (version_a < version_b)
                    {
                        //this_version < new_version
                        return true;
                    }
                    else
                    {
                        //this_version >= new_version
                        if (version_a > version_b)
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                return false;
            }
            

            return false;
        }

        /// <summary>
        /// Same rule as CompareHawkeyeVersion: true only when a is strictly lower.
        /// </summary>
        public bool CompareEPKVersion(string a, string b)
        {
            try
            {
                string[] _a = a.Split('.');
                string[] _b = b.Split('.');

                for (int i = 0; i < _a.Length; i++)
                {
                    int version_a = Int32.Parse(_a[i]);
                    int version_b = Int32.Parse(_b[i]);

                    //a < b ?
                    if (version_a < version_b)
                    {
                        //this_version < new_version
                        return true; //a Compare 성공(a < b)
                    }
                    else
                    {
                        //this_version >= new_version
                        if (version_a > version_b)
                        {
                            return false; // a Compare 실패(a > b)
                        }
                    }
                }
            }
            catch (Exception e)
            {
                return false;
            }
            

            return false;
        }
    }
}
