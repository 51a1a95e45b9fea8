/*
 * Extracts a list of downloaded update archives into the installed program folder on a worker
 * thread, reporting the outcome and progress through two events. StartDecompressThread stores the
 * download folder and list, then threadDecompress extracts each archive in list order through
 * Decompress. Decompress refuses entries that would land outside the target folder. The first
 * failing archive deletes the download folder, raises Decompress_Fail and stops the run; otherwise
 * Decompress_Success is raised and the applied-file count becomes readable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;

using System.ComponentModel;

namespace SELSALIO.Utility
{
    internal class UpdaterDecompressModule
    {
        static UpdaterDecompressModule instance;
        /// <summary>
        /// Overwritten in the constructor with a path built from the system's 32-bit Program Files
        /// folder.
        /// </summary>
        private String gTargetInstalledDir = @"C:\Program Files (x86)\SELSALIO Software\SELSALIO Support Center";
        private Thread gDecompressThread;
        List<UPDATE_INFO_T> gUpdateInfo;
        private String gDownloadDir;
        private int gHawkeyeTotalApplyFileNum;
        private bool gDecompressSuccessFlag;
        public event PropertyChangedEventHandler EventUpdaterDecompressModule;
        public event PropertyChangedEventHandler EventUpdaterDecompressProgress;
        private int gTempProgress;

        public UpdaterDecompressModule()
        {
            gTargetInstalledDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "SELSALIO Software", "SELSALIO Support Center");
            gUpdateInfo = new List<UPDATE_INFO_T>();
            gDownloadDir = "";
            gHawkeyeTotalApplyFileNum = 0;
            gDecompressSuccessFlag = false;
        }

        public static UpdaterDecompressModule Instance
        {
            get
            {
                if (instance == null)
                    instance = new UpdaterDecompressModule();

                return instance;
            }
        }

        public void StartDecompressThread(String downloadDir, List<UPDATE_INFO_T> _UpdateInfo)
        {
            try
            {
                gDownloadDir = downloadDir;
                gUpdateInfo = _UpdateInfo;
                gDecompressThread = new Thread(new ThreadStart(threadDecompress));
                gDecompressThread.Start();
            }
            catch (Exception ex)
            {
            }
        }

        public void StopDecompressThread()
        {
            try
            {
                if (gDecompressThread != null)
                {
                    gDecompressThread.Abort();
                }
                Thread.Sleep(500); // waiting for aborted 
            }
            catch (Exception ex)
            {
            }
        }

        private void threadDecompress()
        {
            // With an empty list no archive is touched, yet the flag is set and Decompress_Success
            // is raised with a count of zero.
            if (gUpdateInfo.Count > 0)
            {
                gTempProgress = 0; // To disable the first event
                gHawkeyeTotalApplyFileNum = 0;
                gDecompressSuccessFlag = false;

                for (int i = 0; i < gUpdateInfo.Count; i++)
                {
                    // Built the same way as the path the download module saved the file to.
                    String decompressFile = gDownloadDir + @"\" + gUpdateInfo[i].file;
                    String decompressDir = gTargetInstalledDir;

                    if (!Decompress(decompressFile, decompressDir, i))
                    {
                        // The failed download is dropped; the installed program stays in place.
                        UpdaterUtil.Instance.DeleteDirectory(gDownloadDir);
                        if (EventUpdaterDecompressModule != null)
                        {
                            EventUpdaterDecompressModule.Invoke(EventUpdaterDecompressModule, new PropertyChangedEventArgs("Decompress_Fail"));
                        }
                        return;
                    }
                }
            }

            gDecompressSuccessFlag = true;
            if (EventUpdaterDecompressModule != null)
            {
                EventUpdaterDecompressModule.Invoke(EventUpdaterDecompressModule, new PropertyChangedEventArgs("Decompress_Success"));
            }
        }

        private bool Decompress(String downloadFile, String decompressDir, int currentNum) //This is simple function, not secure
        {
            try
            {
                int zipArchiveFileCount = 0;
                // The trailing backslash keeps the prefix test below from accepting a sibling
                // folder whose name only starts with the target's name, such as "...\Center2".
                String baseDir = Path.GetFullPath(decompressDir);
                if (!baseDir.EndsWith(@"\", StringComparison.Ordinal))
                {
                    baseDir += @"\";
                }
                using (ZipArchive archive = ZipFile.OpenRead(downloadFile))
                {
                    foreach (ZipArchiveEntry file in archive.Entries)
                    {
                        zipArchiveFileCount++;

                        // Forward slashes become backslashes before normalizing, so an entry like
                        // "../x.dll" resolves above the target and the check throws, which the
                        // catch turns into a false return.
                        String extractPath = Path.GetFullPath(Path.Combine(decompressDir, file.FullName).Replace("/", @"\"));
                        if (!extractPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                        {
                            throw new IOException("Archive entry is outside the target directory: " + file.FullName);
                        }

                        // Names ending in a slash are folder entries and only create that
                        // directory.
                        if (file.FullName.EndsWith("/", StringComparison.OrdinalIgnoreCase)
                          || file.FullName.EndsWith(@"\", StringComparison.OrdinalIgnoreCase))
                        {
                            UpdaterUtil.Instance.CreateDirectory(extractPath);
                        }
                        else
                        {
                            // The parent folder comes from the last backslash of the resolved path
                            // and is created if missing; existing files are overwritten.
                            System.IO.DirectoryInfo unzipDestination = new DirectoryInfo(extractPath.Substring(0, extractPath.LastIndexOf(@"\")));

                            if (!unzipDestination.Exists)
                            {
                                unzipDestination.Create();
                            }
                            file.ExtractToFile(extractPath, true);
                            // Each extracted file adds 3 for an APP update and 4 for a DB update;
                            // other sub_type values add nothing. For example, 10 APP files and 2
                            // DB files give 38.
                            if (gUpdateInfo[currentNum].sub_type == "APP")
                            {
                                gHawkeyeTotalApplyFileNum += 3;
                            }
                            else if (gUpdateInfo[currentNum].sub_type == "DB")
                            {
                                gHawkeyeTotalApplyFileNum += 4;
                            }
                        }
                        DecompressProgressChange(zipArchiveFileCount, archive.Entries.Count, currentNum);
                    }
                }
            }
            catch (Exception ex)
            {
                // A refused entry or an unreadable archive ends this archive with false; files
                // already extracted from it stay on disk.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns -1 until a full run has succeeded; each run resets the flag at its start.
        /// </summary>
        public int GetHawkeyeTotalApplyFileNum()
        {
            if (gDecompressSuccessFlag)
            {
                return gHawkeyeTotalApplyFileNum;
            }
            else
            {
                return -1;
            }
        }

        private void DecompressProgressChange(int archiveFileCount, int totalArchiveCount, int currentNum)
        {
            if ((gUpdateInfo.Count > 0) && (totalArchiveCount > 0))
            {
                // Every archive weighs the same: with 2 archives, entry 5 of 10 in the second
                // (currentNum 1) gives 50, then (100 + 50) / 2 = 75. An event fires only when the
                // value changes, and gTempProgress starts at 0, so 0% is never reported.
                int currentUnitFilePercentage = (archiveFileCount * 100) / totalArchiveCount;
                int totalFileCompletePercentage = ((currentNum * 100) + currentUnitFilePercentage) / gUpdateInfo.Count;

                if (gTempProgress != totalFileCompletePercentage)
                {
                    if (EventUpdaterDecompressProgress != null)
                    {
                        EventUpdaterDecompressProgress.Invoke(EventUpdaterDecompressProgress,
                            new PropertyChangedEventArgs(totalFileCompletePercentage.ToString()));
                    }
                    gTempProgress = totalFileCompletePercentage;
                }
            }
        }
    }
}
