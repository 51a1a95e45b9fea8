/*
 * Uploads local files and whole directory trees to an FTP server through FtpWebRequest, creates
 * and removes remote directories, and reports each outcome through EventStatusChanged with the
 * property name "SEND_FAIL" or "SEND_COMPLETE". fileUpload calls uploadData up to ten times, and
 * recursiveUpload walks a local tree, uploading each folder's files and then creating each
 * subdirectory remotely before recursing into it. Every operation reuses the same request,
 * response and stream fields, so concurrent calls on one instance would overwrite each other's
 * state. uploadData also moves the supplied ProgressBar in kilobyte units.
 */
using System;
using System.Net;
using System.IO;
using System.Threading.Tasks; 
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using System.Management;

namespace SELSALIO.Utility
{
    class FTPManagement
    {
        /// <summary>
        /// Bytes per read from the local file, also used as the FileStream's internal buffer size.
        /// </summary>
        private const int bufferLength = 2048;
        private string hostAccount;
        private string password;
        /// <summary>
        /// These request, response and stream fields are replaced by each operation rather than
        /// owned by one call.
        /// </summary>
        private FtpWebRequest ftpClient;
        private WebResponse ftpResponse;
        private FtpWebResponse ftpwebresponse;
        private FileStream localFileStream;
        private Stream ftpStream;
        
        private byte[] byteBuffer;
        private int byteSent;
        private ProgressBar progressBar;
        /// <summary>
        /// The account and password are attached to every request; progressStatus is the bar that
        /// fileUpload and recursiveUpload pass to uploadData.
        /// </summary>
        public FTPManagement(String id, String pass, ProgressBar progressStatus)
        {
            this.hostAccount = id;
            this.password = pass;
            this.progressBar = progressStatus;
        }
        /// <summary>
        /// Closes a directory response left open if an operation stopped between receiving and
        /// closing it.
        /// </summary>
        ~FTPManagement()
        {
            if (ftpResponse != null)
                ftpResponse.Close();
            ftpClient = null;
        }


        public event PropertyChangedEventHandler EventStatusChanged;

        public async Task<Boolean> fileUpload(String filePath, String uploadPath)
        {
            int uploadRetry = 0;
            bool fileUploadCheck = false;

            try
            {
                do
                {
                    // A failed attempt has already raised SEND_FAIL inside uploadData, so a file
                    // that succeeds on a retry produces one or more SEND_FAIL events followed by
                    // SEND_COMPLETE.
                    fileUploadCheck = await uploadData(filePath, uploadPath + "/" + Path.GetFileName(filePath), progressBar);
                    uploadRetry++;
                    LogWrite.WriteToLog("[FUNC] Fileupload , count : " + uploadRetry);
                } while (fileUploadCheck == false && uploadRetry < 10);

            }
            catch (WebException ex)
            {
                EventStatusChanged(EventStatusChanged, new PropertyChangedEventArgs("SEND_FAIL"));
                return false;
            }
            return fileUploadCheck;
        }

        /// <summary>
        /// Each file is tried once with no retry, and a failure only turns the result false without
        /// stopping the remaining files or folders.
        /// </summary>
        public async Task<Boolean> recursiveUpload(String dirPath, String uploadPath)
        {
            bool uploaded = true;
            try
            {
                String[] files = Directory.GetFiles(dirPath, "*.*");
                String[] dirs = Directory.GetDirectories(dirPath);

                foreach (String file in files)
                {
                    if (await uploadData(file, uploadPath + "/" + Path.GetFileName(file), progressBar) == false)
                        uploaded = false;
                }

                foreach (String dir in dirs)
                {
                    // createDirectory handles its own WebException, for example when the folder
                    // already exists, so the recursion below still runs.
                    await createDirectory(uploadPath + "/" + Path.GetFileName(dir));
                    if (await recursiveUpload(dir, uploadPath + "/" + Path.GetFileName(dir)) == false)
                        uploaded = false;
                }

            }
            catch (WebException ex)
            {
                EventStatusChanged(EventStatusChanged, new PropertyChangedEventArgs("SEND_FAIL"));
                return false;
            }
            return uploaded;
        }

        /// <summary>
        /// newDirectory must be a full FTP URI; the response is closed at once because only success
        /// or failure matters.
        /// </summary>
        public async Task createDirectory(String newDirectory)
        {
            try
            {
                ftpClient = null;
                ftpClient = (FtpWebRequest)WebRequest.Create(newDirectory);
                ftpClient.Credentials = new NetworkCredential(hostAccount, password);
                ftpClient.UseBinary = true;
                ftpClient.KeepAlive = true;
                ftpClient.UsePassive = true;
                ftpClient.Method = WebRequestMethods.Ftp.MakeDirectory;
                ftpResponse = await ftpClient.GetResponseAsync();
                ftpClient = null;
                ftpResponse.Close();
                ftpResponse = null;

            }
            catch (WebException e)
            {
                LogWrite.WriteToLog("[FUNC] createDirectory in FTPManagemet");
                LogWrite.WriteToLog("Status code : " + (e.Response as FtpWebResponse)?.StatusCode);
                LogWrite.WriteToLog(e.ToString());
                ftpClient = null;
                if (ftpResponse != null)
                    ftpResponse.Close();
                ftpResponse = null;
                EventStatusChanged(EventStatusChanged, new PropertyChangedEventArgs("SEND_FAIL"));

            }

        }

        /// <summary>
        /// Being async void, callers cannot await completion or observe exceptions other than the
        /// WebException handled here.
        /// </summary>
        public async void DeleteDirectory(String newDirectory)
        {
            try
            {
                ftpClient = null;
                ftpClient = (FtpWebRequest)WebRequest.Create(newDirectory);
                ftpClient.Credentials = new NetworkCredential(hostAccount, password);
                ftpClient.UseBinary = true;
                ftpClient.KeepAlive = true;
                ftpClient.UsePassive = true;
                ftpClient.Method = WebRequestMethods.Ftp.RemoveDirectory;
                ftpResponse = await ftpClient.GetResponseAsync();
                ftpClient = null;
                ftpResponse.Close();
                ftpResponse = null;
                return;
            }
            catch (WebException e)
            {
                LogWrite.WriteToLog("[FUNC] RemoveDirectory in FTPManagemet");
                LogWrite.WriteToLog("Status code : " + (e.Response as FtpWebResponse)?.StatusCode);
                LogWrite.WriteToLog(e.ToString());
                ftpClient = null;
                if (ftpResponse != null)
                    ftpResponse.Close();
                ftpResponse = null;
                EventStatusChanged(EventStatusChanged, new PropertyChangedEventArgs("SEND_FAIL"));

            }
        }
        /// <summary>
        /// A successful upload raises SEND_COMPLETE and returns true. A WebException or IOException
        /// (such as a locked local file) raises SEND_FAIL and returns false, and other exception
        /// types propagate to the caller.
        /// </summary>
        public async Task<Boolean> uploadData(String localFile, String remoteFile, ProgressBar progressBar)
        {
            LogWrite.WriteToLog("[LOG]uploadData");
            // This local variable shadows the ftpResponse field, so the finalizer never sees the
            // upload response.
            FtpWebResponse ftpResponse = null;
            try
            {
                ftpClient = null;
                ftpClient = (FtpWebRequest)WebRequest.Create(remoteFile);
                ftpClient.Credentials = new NetworkCredential(hostAccount, password);
                ftpClient.UseBinary = true;
                ftpClient.KeepAlive = true;
                ftpClient.UsePassive = true;
                ftpClient.Method = WebRequestMethods.Ftp.UploadFile;

                ftpStream = await ftpClient.GetRequestStreamAsync();

                // FileShare.None makes the open fail with an IOException when another process has
                // the file open, which the catch below turns into SEND_FAIL.
                localFileStream = new FileStream(localFile, FileMode.Open, FileAccess.Read, FileShare.None, bufferLength, FileOptions.Asynchronous);

                byteBuffer = new byte[bufferLength];
                // The first chunk is read before the loop, so an empty file writes nothing and
                // goes straight to the server response.
                byteSent = await localFileStream.ReadAsync(byteBuffer, 0, bufferLength);
                progressBar.Value = 0;
                // Maximum is in whole kilobytes, for example 5000 bytes gives 4.
                progressBar.Maximum = (int)(localFileStream.Length / 1024);
                while (byteSent != 0)
                {
                    await ftpStream.WriteAsync(byteBuffer, 0, byteSent);
                    byteSent = await localFileStream.ReadAsync(byteBuffer, 0, bufferLength);
                    // The increment comes from the chunk just read, and a chunk under 1024 bytes
                    // adds nothing; for 5000 bytes the value goes 2, 2, 2 as 2048, 904 and 0 bytes
                    // are read, and it is clamped at Maximum.
                    if (progressBar.Value + byteSent / 1024 <= progressBar.Maximum)
                        progressBar.Value += (byteSent / 1024);
                    else
                        progressBar.Value = progressBar.Maximum;
                }
                // The request stream is closed first; the server's answer to the upload comes after.
                ftpStream.Close();
                // Blocks until the server reports the result of the completed transfer.
                ftpResponse = (FtpWebResponse)ftpClient.GetResponse();

            }
            catch (Exception e) when (e is WebException || e is IOException)
            {
                LogWrite.WriteToLog("[FUNC] uploadData in FTPManagemet class");
                LogWrite.WriteToLog("Status code : " + ((e as WebException)?.Response as FtpWebResponse)?.StatusCode);
                LogWrite.WriteToLog(e.ToString());
                EventStatusChanged(EventStatusChanged, new PropertyChangedEventArgs("SEND_FAIL"));
                ftpResponse?.Close();
                localFileStream?.Close();
                ftpStream?.Close();
                ftpClient = null;

                return false;
            }
            // On success the response, the local file and the request stream are all closed before
            // SEND_COMPLETE is raised.
            ftpResponse.Close();
            localFileStream.Close();
            ftpStream.Close();
            ftpClient = null;

            EventStatusChanged(EventStatusChanged, new PropertyChangedEventArgs("SEND_COMPLETE"));
            return true;
        }
    }
}
