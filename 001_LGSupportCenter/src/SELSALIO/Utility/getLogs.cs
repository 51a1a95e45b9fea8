/*
 * Builds a support package in a folder under the current directory, named after the model, the
 * serial number and the time. startGetLogFiles checks the name, makes the folder, runs the
 * firmware capture and dxdiag, writes the SystemLog.lgd report, and then starts copyThread on a
 * new thread. It returns either the folder path or a status word. copyThread copies system logs
 * and log folders with WOW64 redirection off, then archives and encrypts the folder and removes
 * the plain copies, raising events as it goes. Callers fill strlogDesc and the two problem dates
 * before the call and subscribe to EventStatusChanged; its handlers run on the worker thread.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Management.Instrumentation;
using System.Runtime.InteropServices;
using System.Diagnostics;

using System.ComponentModel;
using System.Threading;
using System.IO.Compression;
using System.Security.Cryptography;

namespace SELSALIO.Utility
{
    /// <summary>
    /// Gathers hardware details, problem dates, driver list, firmware output and system logs into
    /// one folder, then zips and encrypts it on a worker thread and reports progress through
    /// EventStatusChanged.
    /// </summary>
    class getLogs
    {
        // var
        public string strlogDesc;
        /// <summary>
        /// Written as given into the report; nothing here reads or checks their format.
        /// </summary>
        public string strProbBeginDate;
        public string strProbEndDate;

        // string
        private readonly string LOG_WIN_EVENT_FOLDER = @"winevt\Logs";
        /// <summary>
        /// Event log file names that copyThread joins onto the System32 path and the winevt\Logs
        /// folder.
        /// </summary>
        private readonly string LOG_WIN_SYSTEM_EVENT_FILE = "System.evtx";
        private readonly string LOG_WIN_APP_EVENT_FILE = "Application.evtx";
        private readonly string LOG_WIN_SECURITY_EVENT_FILE = "Security.evtx";
        /// <summary>
        /// Fixed sources that copyThread gathers, built once per instance from the Windows or
        /// Program Files (x86) folder. A source that is missing is just left out, since copyFile
        /// and DirectoryCopy absorb that case.
        /// </summary>
        private readonly string LOG_LGPS_FOLDER_1 = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + "\\LGPS\\lgpslog";
        private readonly string LOG_LGPS_FOLDER_2 = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + "\\lgpslog";
        private readonly string LOG_DNA_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\SELSALIO Software\\SELSALIO DnA Center";
        private readonly string LOG_MINIDUMP_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + "\\Minidump";
        private readonly string LOG_MEMORYDMP_FILE = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + "\\memory.dmp";
        /// <summary>
        /// A fixed drive path, unlike the fields around it that are built from special folders.
        /// </summary>
        private readonly string LOG_INTEL_FOLDER = @"C:\Intel\Logs";
        private readonly string LOG_SYSPREP_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + @"\System32\sysprep";
        private readonly string LOG_PANTHER_FOLDER = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + @"\Panther";
        private readonly string LOG_INTEL_SETUPAPI_DEV = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + @"\inf\setupapi.dev.log";
        private readonly string LOG_INTEL_SETUPAPI_SETUP = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + @"\inf\setupapi.setup.log";
        private readonly string LOG_TDR_DUMP = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + @"\LiveKernelReports\WATCHDOG";
        //lge platform manager logfile path
        private readonly string LOG_PLATFORM_MGR = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + @"\System32\winevt\Logs\PlatformManager.log";
        private readonly string LOG_PLATFORM_MGR_BAK = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + @"\System32\winevt\Logs\PlatformManager.bak";

        private IntPtr wow64Value = IntPtr.Zero;
        /// <summary>
        /// Turns WOW64 file system redirection off or on for the calling thread only, which is why
        /// copyThread toggles it on the same thread that does the copies.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool Wow64EnableWow64FsRedirection(bool Wow64FsEnableRedirection);

        // event
        public event PropertyChangedEventHandler EventStatusChanged;

        // var
        private string createdDirName;

        public getLogs()
        {

        }

        /******************************************
         * 로그를 모을 폴더를 만든다.
        ******************************************/
        public string createDirectory(string dirName)
        {
            // Returns the full path under the process's current directory.
            // Directory.CreateDirectory also succeeds when the folder already exists, so an
            // existing folder of the same name is reused.
            try
            {
                // set create path
                string outputPath = System.IO.Directory.GetCurrentDirectory();
                // No check for invalid characters happens here; startGetLogFiles checks the name
                // before this call.
                outputPath += "\\" + dirName;

                // dir 생성
                DirectoryInfo di = Directory.CreateDirectory(outputPath);
                return outputPath;
            }
            catch (Exception)
            {
                // The exception is dropped; the null return is the only sign of failure.
                return null;
            }
        }

        /******************************************
         * 모인 로그를 Archive로 압축한다.
        ******************************************/
        public void archiveToZip(string sourceDir, string targetZipfile)
        {
            // ZipFile.CreateFromDirectory throws when the target zip already exists, and no
            // exception is handled in this method.
            ZipFile.CreateFromDirectory(sourceDir, targetZipfile);
        }

        public void copyFile(string sourceFile, string targetfile)
        {
            // Overwrites any existing target. A missing source is skipped, and any copy error is
            // swallowed, so callers cannot tell whether the copy happened.
            try
            {
                // source가 file이면  targetPath로 copy 한다. (덮어쓰기)
                if (File.Exists(sourceFile))
                {
                    File.Copy(sourceFile, targetfile, true);
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        /******************************************
         * 디렉터리를 복사한다.
        ******************************************/
        public bool DirectoryCopy(string sourceDir, string targetDir, bool copySubDirs)
        {
            // Get the sub directories for the specified directory.
            DirectoryInfo dir = new DirectoryInfo(sourceDir);

            // Copies this folder's files first, then recurses into each subfolder when copySubDirs
            // is set. The first exception at a level ends that level with false, and anything
            // already copied stays.
            try
            {
                DirectoryInfo[] dirs;
                // A missing source is thrown and caught just below, so it only turns into a false
                // result.
                if (!dir.Exists)
                {
                    throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDir);
                }

                dirs = dir.GetDirectories();
                // If the destination directory doesn't exist, create it.
                if (!Directory.Exists(targetDir))
                {
                    Directory.CreateDirectory(targetDir);
                }

                // Get the files in the directory and copy them to the new location.
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo file in files)
                {
                    string temppath = Path.Combine(targetDir, file.Name);
                    // Overwrite is off: a file already in the target makes CopyTo throw, which
                    // ends this folder's copy with false.
                    file.CopyTo(temppath, false);
                }

                // copy sub directory
                if (copySubDirs)
                {
                    foreach (DirectoryInfo subdir in dirs)
                    {
                        string temppath = Path.Combine(targetDir, subdir.Name);
                        // A failing subfolder returns false from its own call, but that result is
                        // ignored here, and the loop goes on to the next subfolder.
                        DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }


        /******************************************
         * 로그 수집 날짜를 저장한다.
        ******************************************/
        public void WriteLogCollectDate()
        {

            // Stores the current local time, in the current culture's default format, under the
            // Info key of the default user hive. If that key is missing, OpenSubKey returns null,
            // SetValue throws, and the empty catch hides it, so nothing is written.
            RegistryKey regKeyInfo = null;
            try
            {
                regKeyInfo = Registry.Users.OpenSubKey(@".DEFAULT\Software\LGE\SELSALIO Support Center\Info", true);
                DateTime nowD = DateTime.Now;
                regKeyInfo.SetValue("LogUploadDate", nowD.ToString(), RegistryValueKind.String);

            }
            catch (Exception)
            {
            }

            // Closing outside the try releases the key handle whether or not SetValue succeeded.
            if(regKeyInfo != null)
            {
                regKeyInfo.Close();
            }

        }

        /******************************************
         * 사용일을 갱신한다.
        ******************************************/
        public void WriteUseDate()
        {
            // Uses the same key as WriteLogCollectDate but stores only the date as a short date
            // string, so calls made on the same day write the same value.
            RegistryKey regKeyInfo = null;
            try
            {
                regKeyInfo = Registry.Users.OpenSubKey(@".DEFAULT\Software\LGE\SELSALIO Support Center\Info", true);
                DateTime nowD = DateTime.Now.Date;
                regKeyInfo.SetValue("UsedDate", nowD.ToShortDateString(), RegistryValueKind.String);

            }
            catch (Exception)
            {
            }

            if (regKeyInfo != null)
            {
                regKeyInfo.Close();
            }

        }

        /******************************************
         * 로그를 모아 저장한다.
        ******************************************/
        public string startGetLogFiles()
        {
            // One timestamp names the folder and, through its path, the zip later. At seconds
            // resolution, two calls in the same second produce the same name.
            System.DateTime objDateTime = System.DateTime.Now;
            // Make directory name
            string filenameFormat = pcHWInfo.SystemModelName + "_" + pcHWInfo.SN + "_" + objDateTime.ToString("yyyy-MM-dd-HH-mm-ss");

            createdDirName = filenameFormat;

            // Model or serial text can carry path characters; such names are rejected before any
            // folder is made or data is written.
            if (filenameFormat.Contains('\\') || filenameFormat.Contains('/') || filenameFormat.Contains(':') || filenameFormat.Contains('*') || filenameFormat.Contains('?') || filenameFormat.Contains('\"') || filenameFormat.Contains('?') || filenameFormat.Contains('<') || filenameFormat.Contains('>') || filenameFormat.Contains('|'))
            {
                LogWrite.WriteToLog("Log Directory is including wrong character : " + filenameFormat);
                // A status word rather than a path, so callers must tell it apart from a real
                // folder path.
                return "logdirFail";
            }

            // Make directory
            string outdir = createDirectory(createdDirName);

            // write system component ver in txt file form.
            try
            {
                // createDirectory returns null on failure and Directory.Exists(null) is false, so
                // this block is skipped and null is returned at the end.
                if (Directory.Exists(outdir))
                {

                    //firm log
                    getFirmwareLog(outdir);

                    // add Description
                    string srFile = Path.Combine(outdir, "SystemLog.lgd");
                    // The report is started only after getFirmwareLog returns, and that method
                    // waits for each process it starts to exit.
                    StreamWriter sw = null;

                    // The writer is opened outside the inner try, so a failure to open the file
                    // reaches the outer catch; both catches return the same word.
                    sw = new StreamWriter(srFile);
                    try
                    {
                        // System Info
                        sw.WriteLine("Model : " + pcHWInfo.SystemModelName);
                        sw.WriteLine("BIOS : " + pcHWInfo.BIOSVer);
                        sw.WriteLine("CPU : " + pcHWInfo.CPUInfo);

                        // DiskName and DiskSize are read at the same index, so DiskSize needs at
                        // least as many entries as DiskName.
                        for (int i = 0; i < pcHWInfo.DiskName.Length; i++)
                        {
                            sw.WriteLine("DISKNAME : " + pcHWInfo.DiskName[i]);
                            sw.WriteLine("DISKSIZE : " + pcHWInfo.DiskSize[i]);
                        }

                        sw.WriteLine("OS Version : " + pcHWInfo.OSVer + " " + pcHWInfo.SystemKind);
                        sw.WriteLine("Memory : " + pcHWInfo.MemorySize);
                        sw.WriteLine("S/N : " + pcHWInfo.SN);

                        // Probalem Date
                        sw.WriteLine("Beginning Date about problem : " + strProbBeginDate);
                        sw.WriteLine("End Date about problem : " + strProbEndDate);
                        sw.WriteLine("Customer Complain : " + strlogDesc);

                        // get Disk Usage time check added v2.3.0.0
                        string[] diskUsageTimestemp = pcHWInfo.getUsageTime();
                        // Null entries are skipped, so only drives that reported a value get a
                        // PowerOnHours line.
                        for(int i = 0; i < diskUsageTimestemp.Length; i++)
                        {
                            if(diskUsageTimestemp[i] != null)
                            {
                                sw.WriteLine("PowerOnHours : " + diskUsageTimestemp[i]);
                            }
                        }

                        // Driver Info
                        ManagementScope msOS = new ManagementScope(@"\\.\ROOT\cimv2");
                        // Picks signed Plug and Play drivers whose provider name is not Microsoft,
                        // to keep the inbox drivers out of the list.
                        ObjectQuery selQ = new ObjectQuery(
                                @"SELECT * FROM Win32_PnPSignedDriver WHERE DriverProviderName != 'Microsoft'");

                        ManagementObjectSearcher searchProcedure = new ManagementObjectSearcher(msOS, selQ);
                        // Runs the WMI query; the collection is enumerated below, and both WMI
                        // objects are disposed after the loop.
                        ManagementObjectCollection items = searchProcedure.Get();

                        // driver list
                        string driverInfo;
                        sw.WriteLine("============== Below is Driver info installed =================");
                        foreach (ManagementObject item in items)
                        {
                            // remove unneccerary driver info
                            driverInfo = String.Format("Device='{0}',Manufacturer='{1}',DriverVersion='{2}' ",
                                                item["DeviceName"], item["Manufacturer"], item["DriverVersion"]);
                            // Entries without a DeviceName are left out; any other null field
                            // formats as empty text between its quotes.
                            if (item["DeviceName"] != null) sw.WriteLine(driverInfo);
                        }
                        items.Dispose();
                        searchProcedure.Dispose();
                  
                    }
                    catch (Exception)
                    {
                        // A failure while writing the report, the WMI query included, ends the
                        // request here without starting the copy thread; the folder and any
                        // partial report stay on disk.
                        return "CreateDirectoryError";
                    }
                    finally
                    {
                        if (sw != null)
                        {
                            // Runs on every path out of the inner try, so the report file is
                            // closed before the worker thread touches the folder.
                            sw.Close();
                        }
                    }

                    // thread copy log
                    Thread t2 = new Thread(copyThread);
                    // The worker gets the folder path as its object argument. This method returns
                    // without waiting, so callers learn of completion only through
                    // EventStatusChanged. As a foreground thread it keeps the process alive until
                    // the thread ends.
                    t2.Start(outdir);
                }
            }
            catch (Exception)
            {
                // Catches failures outside the report writer, such as the writer's own
                // constructor, and returns the same word as the inner catch.
                return "CreateDirectoryError";
            }

            // On success this is the folder path, which copyThread later deletes once encryption
            // succeeds.
            return outdir;
        }

        /// <summary>
        /// Creates a firmwareLog subfolder, then runs the firmware tool and dxdiag in hidden
        /// windows, waiting for each to exit before going on.
        /// </summary>
        private void getFirmwareLog(string targetDir)
        {
            try
            {
                string targetPath = Path.Combine(targetDir, "firmwareLog");
                if (!Directory.Exists(targetPath))
                {
                    Directory.CreateDirectory(targetPath);
                }
            
                //start firm
                System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo();
                // Checks the OS and not the process, so a 32-bit process on 64-bit Windows still
                // runs the 64-bit tool.
                if (Environment.Is64BitOperatingSystem)
                {
                    psi.FileName = @"FirmwareLogs.exe";
                }
                else
                {
                    psi.FileName = @"FirmwareLogs_x86.exe";
                }
                psi.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                // The folder is quoted so that a path with spaces stays one argument.
                psi.Arguments = "/capturefm \""+ targetPath+ "\"";
                string sysModel =  pcHWInfo.SystemModelName;
                // The firmware capture runs only when the model name contains a hyphen.
                // A missing or failing firmware tool does not keep dxdiag from running.
                if (sysModel.ToUpper().Contains("-")){
                    try { Process.Start(psi).WaitForExit(); } catch { }
                }
                

                //run dxdiag
                psi.FileName = "dxdiag.exe";
                // The same start info is reused; only the file name, window style and arguments
                // are set again, so any other setting carries over.
                psi.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                // dxdiag /t writes its text report to the given file, here dxdiag.lgd in the log
                // folder.
                psi.Arguments = "/t \"" + Path.Combine(targetDir, "dxdiag.lgd") + "\"";
                // If dxdiag cannot start, the empty catch below swallows the error, and
                // startGetLogFiles goes on without a dxdiag report.
                Process.Start(psi).WaitForExit();
            }
            catch
            {

            }
        }


        // thread copy log file to specificed path
        public void copyThread(object directory)
        {
            // Runs on the thread started by startGetLogFiles; the cast expects the folder path
            // string passed to Start.
            string outputPath = (string)directory;

            // With redirection off below, this System path reaches the native event log folder
            // even from a 32-bit process.
            string winPath = Environment.GetFolderPath(Environment.SpecialFolder.System);
            string localP = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            localP = Path.Combine(localP, "CrashDumps");

            // Must come before the copies: with redirection on, a 32-bit process asking for
            // System32 paths is sent to SysWOW64.
            Wow64EnableWow64FsRedirection(false);

            // copy Windows Event Log
            copyFile(Path.Combine(winPath, LOG_WIN_EVENT_FOLDER, LOG_WIN_APP_EVENT_FILE), Path.Combine(outputPath, LOG_WIN_APP_EVENT_FILE));
            // copyFile hides every error, so a log that cannot be read is just missing from the
            // package.
            copyFile(Path.Combine(winPath, LOG_WIN_EVENT_FOLDER, LOG_WIN_SYSTEM_EVENT_FILE), Path.Combine(outputPath, LOG_WIN_SYSTEM_EVENT_FILE));
            copyFile(Path.Combine(winPath, LOG_WIN_EVENT_FOLDER, LOG_WIN_SECURITY_EVENT_FILE), Path.Combine(outputPath, LOG_WIN_SECURITY_EVENT_FILE));

            copyFile(LOG_INTEL_SETUPAPI_DEV, Path.Combine(outputPath, "setupapi.dev.log"));
            copyFile(LOG_INTEL_SETUPAPI_SETUP, Path.Combine(outputPath, "setupapi.setup.log"));

            copyFile(Path.Combine(winPath, LOG_WIN_EVENT_FOLDER, LOG_WIN_SECURITY_EVENT_FILE), Path.Combine(outputPath, LOG_WIN_SECURITY_EVENT_FILE));

            // lge platform manager log
            copyFile(LOG_PLATFORM_MGR, Path.Combine(outputPath, "PlatformManager.log"));
            // The main log and its backup are copied under fixed names at the folder's top level.
            copyFile(LOG_PLATFORM_MGR_BAK, Path.Combine(outputPath, "PlatformManager.bak"));
            
            // tdr dump from LiveKernelReport
            DirectoryCopy(LOG_TDR_DUMP, Path.Combine(outputPath, "WATCHDOG"), true);

            // copy DNACenter Log
            DirectoryCopy(LOG_DNA_FOLDER, Path.Combine(outputPath, "SELSALIO DnA Center"), true);

            // copy intel Log
            DirectoryCopy(LOG_INTEL_FOLDER, Path.Combine(outputPath, "Intel"), true);

            // copy lgps log
            DirectoryCopy(LOG_LGPS_FOLDER_1, Path.Combine(outputPath, "lgps1"), true);
            DirectoryCopy(LOG_LGPS_FOLDER_2, Path.Combine(outputPath, "lgps2"), true);

            // copy sys prep log
            DirectoryCopy(LOG_SYSPREP_FOLDER, Path.Combine(outputPath, "Sysprep"), true);

            DirectoryCopy(LOG_MINIDUMP_FOLDER, Path.Combine(outputPath, "minidump"), true);
            DirectoryCopy(LOG_PANTHER_FOLDER, Path.Combine(outputPath, "Panther"), true);

            // Raised once every copy has been tried, whether or not any copy succeeded. Handlers
            // run on this worker thread, so UI handlers must move back to their own thread
            // themselves.
            this.EventStatusChanged.Invoke(this.EventStatusChanged, new PropertyChangedEventArgs("LOG_COPY_COMPLETE"));

            // archive Zip = creating file closed
            string filename = outputPath.Substring(outputPath.LastIndexOf('\\') + 1, outputPath.Length - outputPath.LastIndexOf('\\') - 1);
            // filename is the last segment of outputPath plus ".zip"; for example, a path ending
            // in \M-1_123_<time> gives M-1_123_<time>.zip.
            filename += ".zip";

            // make encryption filename
            string encryptionFilename = "[AES]" + filename;

            // The plain zip is placed beside the folder, in the current directory, not inside the
            // folder that is being archived.
            string sourceZipName = Path.Combine(System.IO.Directory.GetCurrentDirectory(), filename);
            archiveToZip(outputPath, sourceZipName);

            // encryption; when it fails the send ends as failed, as no archive was written.
            try
            {
                // The encrypted output is named with an "[AES]" prefix on the zip name and passed
                // without a folder.
                Crytography.AES256EncryptFile(sourceZipName, encryptionFilename);
            }
            catch (Exception)
            {
                // On this path, the plain zip and the log folder are left in place, and
                // redirection is not turned back on.
                this.EventStatusChanged.Invoke(this.EventStatusChanged, new PropertyChangedEventArgs("SEND_FAIL"));
                return;
            }

            // The plain zip is removed only after encryption has returned, so only the encrypted
            // file remains.
            File.Delete(sourceZipName);

            // after zip archive finish, delete logfile dir(only zip exist)
            if (Directory.Exists(outputPath))
            {
                // deleteFolder resets attributes first, so read-only files copied from the system
                // do not block the recursive delete.
                deleteFolder(outputPath);
            }

            // Signals that the encrypted archive is ready; it is raised before redirection is
            // restored on the last line.
            this.EventStatusChanged.Invoke(this.EventStatusChanged, new PropertyChangedEventArgs("ZIP_ARCHIVE_COMPLETE"));

            // restore WOW64 file system redirection
            Wow64EnableWow64FsRedirection(true);
        }

        /// <summary>  
        /// 디렉터리에 잠긴 파일도 지우도록 설정 속성을 바꿈  
        /// </summary>  
        /// <param name="parentDirectory">파일, 디렉터리 정보를 가져옴</param>  
        private void ClearReadOnly(DirectoryInfo parentDirectory)
        {
            // Sets Normal on the folder, on each of its files and, through recursion, on each
            // subfolder. An exception stops the walk at that level, so the remaining entries keep
            // their attributes.
            try
            {
                if (parentDirectory != null)
                {
                    parentDirectory.Attributes = FileAttributes.Normal;

                    foreach (FileInfo fi in parentDirectory.GetFiles())
                    {
                        fi.Attributes = FileAttributes.Normal;
                    }

                    foreach (DirectoryInfo di in parentDirectory.GetDirectories())
                    {
                        this.ClearReadOnly(di);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>  
        /// 해당 폴더와 하위 파일을 모두 삭제함.  
        /// </summary>  
        /// <param name="folderName">폴더명</param>  
        private void deleteFolder(string folderName)
        {
            // Errors are swallowed, so a folder that cannot be fully deleted stays on disk without
            // notice.
            try
            {
                if (Directory.Exists(folderName))
                {
                    DirectoryInfo folder = new DirectoryInfo(folderName);
                    this.ClearReadOnly(folder);

                    // The recursive delete removes files and subfolders, and read-only entries
                    // would make it fail; that is why ClearReadOnly runs first.
                    Directory.Delete(folderName, true);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
