/*
 * Downloads the listed update files one after another into a folder under the user's Documents,
 * and reports the result and overall progress through two events. threadStartDownload prepares the
 * folder, starts a watchdog thread and requests the first file. Each completion callback checks
 * the finished file and requests the next, so files arrive strictly in list order. The watchdog
 * and the progress callback share gDownloadTimeoutCount: progress raises it, and the watchdog
 * cancels the transfer when it has not moved for a full timeout period.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading;

namespace SELSALIO.Utility
{
    internal class UpdaterDownloadModule
    {
        static UpdaterDownloadModule instance;
        /// <summary>
        /// 300 seconds without any progress counts as a timeout.
        /// </summary>
        private static int DOWNLOAD_TIMEOUT = 300; // secs

        private WebClient webClient;
        private int gDownloadCurrentNum;
        private List<UPDATE_INFO_T> gUpdateInfo;
        private String gDownloadDir;
        private bool gDownloadTimeoutThreadEnable;
        private int gDownloadTimeoutCount;

        public event PropertyChangedEventHandler EventUpdaterDownloadModule;
        public event PropertyChangedEventHandler EventUpdaterDownloadProgress;
        private int gTempProgress;

        public UpdaterDownloadModule()
        {
            gDownloadDir = "";
            gUpdateInfo = new List<UPDATE_INFO_T>();
            gDownloadTimeoutThreadEnable = false;
        }

        public static UpdaterDownloadModule Instance
        {
            get
            {
                if (instance == null)
                    instance = new UpdaterDownloadModule();

                return instance;
            }
        }

        /// <summary>
        /// Empty until a download run has created the folder.
        /// </summary>
        public String GetDownloadFolder()
        {
            return gDownloadDir;
        }

        private void CreateDownloadFolder()
        {
            string currentUserDocumentPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            currentUserDocumentPath = Path.Combine(currentUserDocumentPath, "SELSALIO Support Center");

            gDownloadDir = currentUserDocumentPath;
            UpdaterUtil.Instance.CreateDirectory(gDownloadDir);
        }

        public void StartDownloadThread(List<UPDATE_INFO_T> _UpdateInfo)
        {
            try
            {
                gUpdateInfo = _UpdateInfo;

                Thread l_download_thread = new Thread(new ThreadStart(threadStartDownload));
                l_download_thread.Start();
            }
            catch (Exception ex)
            {
            }
        }

        public void StopDownloadThread()
        {
            try
            {
                webClient.CancelAsync();
                webClient.Dispose();
                StopDownloadTimeoutThread();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs on its own thread; with gTempProgress at 0, a 0% progress event is not raised.
        /// </summary>
        private void threadStartDownload()
        {
            CreateDownloadFolder();
            gDownloadCurrentNum = 0; // Download the first target number
            gTempProgress = 0; // To disable the first event

            StartDownloadTimeoutThread();
            SingleFileDownload(gDownloadCurrentNum);
        }

        private void SingleFileDownload(int target)
        {
            String downloadFile = gDownloadDir + @"\" + gUpdateInfo[target].file;
            Uri downloadUri = new Uri(gUpdateInfo[target].downloadUrl);
            // The client is kept in the shared field so StopDownloadThread and the watchdog can
            // cancel the current transfer.
            using (webClient = new WebClient())
            {
                webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(DownloadCompleted);
                webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressChanged);

                //Download
                try
                {
                    webClient.DownloadFileAsync(downloadUri, downloadFile);
                }
                catch (Exception ex)
                {
                    // A download that cannot start ends as failed now, not at the timeout.
                    DownloadCompleted(webClient, new AsyncCompletedEventArgs(ex, false, null));
                }
            }
        }

        /// <summary>
        /// When this runs, gDownloadCurrentNum still indexes the file just transferred.
        /// </summary>
        private void DownloadCompleted(object sender, AsyncCompletedEventArgs e) // call in threadStartDownload() by WebClient class
        {
            try
            {
                String downloadFile = gDownloadDir + @"\" + gUpdateInfo[gDownloadCurrentNum].file;

                if (e.Cancelled)
                {
                    StopDownloadTimeoutThread();
                    // Cancellation deletes the whole download folder, including files finished
                    // earlier.
                    if ((new DirectoryInfo(gDownloadDir)).Exists)
                        UpdaterUtil.Instance.DeleteDirectory(gDownloadDir);
                    if (EventUpdaterDownloadModule != null)
                        EventUpdaterDownloadModule.Invoke(EventUpdaterDownloadModule, new PropertyChangedEventArgs("Download_Cancel"));
                    return;
                }
                else if (e.Error == null && File.Exists(downloadFile))
                {
                    FileInfo fi = new FileInfo(downloadFile);
                    // A file counts as downloaded only if it exists and is non-empty; the next
                    // request re-enters this handler when its transfer ends.
                    if (fi.Length != 0)
                    {
                        gDownloadCurrentNum++;
                        if (gDownloadCurrentNum < gUpdateInfo.Count)
                        {
                            SingleFileDownload(gDownloadCurrentNum);
                        }
                        else
                        {
                            StopDownloadTimeoutThread();
                            // The counter is set to the watchdog's end value, so its outer loop
                            // condition is also met.
                            gDownloadTimeoutCount = gUpdateInfo.Count * 100;
                            if (EventUpdaterDownloadModule != null)
                                EventUpdaterDownloadModule.Invoke(EventUpdaterDownloadModule, new PropertyChangedEventArgs("Download_Complate"));
                        }
                    }
                    else
                    {
                        StopDownloadTimeoutThread();
                        if (EventUpdaterDownloadModule != null)
                            EventUpdaterDownloadModule.Invoke(EventUpdaterDownloadModule, new PropertyChangedEventArgs("Download_Filesize_Error"));
                    }
                }
                else
                {
                    // A transfer error and a missing file both raise Download_File_Exist_Error.
                    StopDownloadTimeoutThread();
                    if (EventUpdaterDownloadModule != null)
                        EventUpdaterDownloadModule.Invoke(EventUpdaterDownloadModule, new PropertyChangedEventArgs("Download_File_Exist_Error"));
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void StartDownloadTimeoutThread()
        {
            try
            {
                // The counter is reset before the watchdog starts, so a new run does not inherit
                // the previous end value.
                gDownloadTimeoutThreadEnable = true;
                gDownloadTimeoutCount = 0;
                Thread l_downloadTimeout_thread = new Thread(new ThreadStart(threadDownloadTimeout));
                l_downloadTimeout_thread.Start();
            }
            catch (Exception ex)
            {
            }
        }

        private void StopDownloadTimeoutThread()
        {
            try
            {
                gDownloadTimeoutThreadEnable = false;
            }
            catch (Exception ex)
            {
            }
        }

        private void threadDownloadTimeout()
        {
            try
            {
                // Runs until the counter reaches 100 per file, e.g. 300 for three files. Each pass
                // waits up to DOWNLOAD_TIMEOUT seconds in 3000 sleeps of 100 ms, returning as soon
                // as the watchdog is disabled.
                while ((gDownloadTimeoutCount) < (gUpdateInfo.Count * 100))
                {
                    int l_gdownload_timeout_count = gDownloadTimeoutCount;
                    for (int k = 0; k < (DOWNLOAD_TIMEOUT * 10); k++)
                    {
                        if (!gDownloadTimeoutThreadEnable)
                        {
                            return;
                        }
                        Thread.Sleep(100);
                    }
                    // Any progress during the wait starts a new wait; an unchanged counter cancels
                    // the transfer, raises Download_Timeout_Error and ends the watchdog.
                    if (l_gdownload_timeout_count == gDownloadTimeoutCount)
                    {
                        if (webClient != null)
                        {
                            webClient.CancelAsync();
                            webClient.Dispose();
                        }
                        if (EventUpdaterDownloadModule != null)
                        {
                            EventUpdaterDownloadModule.Invoke(EventUpdaterDownloadModule, new PropertyChangedEventArgs("Download_Timeout_Error"));
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e) // call in threadStartDownload() by WebClient class
        {
            try
            {
                if (gUpdateInfo.Count > 0)
                {
                    // With 3 files, the second file (index 1) at 40% sets the counter to 140 and
                    // reports (100 + 40) / 3 = 46; the event fires only when that integer changes.
                    int current_file = (gDownloadCurrentNum * 100);
                    int total_file_percent = ((current_file) + e.ProgressPercentage) / gUpdateInfo.Count;

                    gDownloadTimeoutCount = (current_file) + e.ProgressPercentage;
                    if (gTempProgress != total_file_percent)
                    {
                        if (EventUpdaterDownloadProgress != null)
                        {
                            EventUpdaterDownloadProgress.Invoke(EventUpdaterDownloadProgress,
                                new PropertyChangedEventArgs(total_file_percent.ToString()));
                        }
                        gTempProgress = total_file_percent;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
