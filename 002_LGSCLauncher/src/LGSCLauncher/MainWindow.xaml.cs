/*
 * Runs the update step before starting the Support Center program, then ends itself. On load, or
 * at construction under /autostart with the window hidden, it reads the installed version. With an
 * internet connection it asks the server for update info. The info module's events start the
 * download module, whose completion starts the decompress module, whose success records the new
 * version in the registry. Finding no update, no server or no connection, or finishing extraction,
 * starts LoadingTimer, which launches the program; the three-minute MaxTimer covers outcomes that
 * no handler acts on.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;



using System.Windows.Threading;
using System.Windows.Interop;
using Microsoft.Win32;
using LGSCLauncher.Properties;
using SELSALIO.Utility;
using System.Diagnostics;
using System.Collections.Generic;
using System.ComponentModel;

namespace LGSCLauncher
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    
    public partial class MainWindow : Window
    {
        private networkClientM netManager;
        private UpdaterInfoModule updateInfo;
        private UpdaterDownloadModule downloader;
        private UpdaterDecompressModule Decomp;
        private List<UPDATE_INFO_T> gUpdateInfo;

        private String updateTargetVersion;
        private String currentVersion;
        private String workingDir;
        private DispatcherTimer LoadingTimer = new DispatcherTimer();
        private DispatcherTimer MaxTimer = new DispatcherTimer();
        private DispatcherTimer killTimer = new DispatcherTimer();
        private bool StartMinimized;

        public MainWindow()
        {
            InitializeComponent();
            // LoadingTimer fires three seconds after starting, MaxTimer after three minutes and
            // killTimer after ten seconds; each tick handler stops its own timer first, so each
            // fires once per start.
            LoadingTimer.Interval = new TimeSpan(0, 0, 0, 3);
            LoadingTimer.IsEnabled = false;
            LoadingTimer.Tick += LoadingTimer_Tick;
            MaxTimer.Interval = new TimeSpan(0, 3, 0);
            MaxTimer.IsEnabled = false;
            MaxTimer.Tick += MaxTimer_Tick;
            killTimer.Interval = new TimeSpan(0, 0, 0, 10);
            killTimer.IsEnabled = false;
            killTimer.Tick += killTimer_Tick;
            netManager = new networkClientM();
            updateInfo = new UpdaterInfoModule();
            downloader = new UpdaterDownloadModule();
            Decomp = new UpdaterDecompressModule();
            downloader.EventUpdaterDownloadModule += DownloadCompleteEvent;
            updateInfo.EventUpdaterInfoModule += DownloadVersionInfoEvent;
            Decomp.EventUpdaterDecompressModule += DecompressEvent;
            workingDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "SELSALIO Software", "SELSALIO Support Center");
            String[] arguments = Environment.GetCommandLineArgs();
            if (arguments.Length > 1)
            {
                // Only the first argument is checked, case-insensitively; with /autostart the
                // update check starts here, and MainFrm_Loaded skips it because StartMinimized is
                // set.
                if (arguments[1].ToLower() == "/autostart")
                {
                    StartMinimized = true;
                    this.Hide();
                    updateInfo.GetProgramVersion();
                    if (netManager.isInternetConnectionAPI())
                    {                        
                        // MaxTimer starts before the server request, so the program is launched
                        // after three minutes even if no handled event ever comes back.
                        MaxTimer.Start();                                        
                        updateInfo.StartGetServerInfoThread(false);
                    }
                    else
                    {
                        LoadingTimer.Start();
                    }
                }
            }


        }

        /// <summary>
        /// Raised from the decompress module's worker thread; Decompress_Fail is not handled here,
        /// which leaves the launch to MaxTimer.
        /// </summary>
        private void DecompressEvent(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Decompress_Success")
            {
                RegistryKey HawkeyeParameter = null;
                try
                {
                    HawkeyeParameter = Registry.Users.OpenSubKey(@".DEFAULT\Software\LGE\SELSALIO Support Center\Parameters", true);
                    // The new version is written to the default user's key and then to the
                    // uninstaller entry's DisplayVersion; if the first write fails, the second is
                    // not attempted.
                    HawkeyeParameter.SetValue("Version", updateTargetVersion);
                    currentVersion = updateTargetVersion;
                    HawkeyeParameter.Close();

                    //Uninstaller version update.
                    HawkeyeParameter = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{9B872D6A-B0EE-4EDD-9BA4-A218738CF67B}", true);
                    HawkeyeParameter.SetValue("DisplayVersion", updateTargetVersion);
                    //Uninstaller version update end
                }
                catch (Exception)
                {
                }
                finally
                {
                    // LoadingTimer starts even when a registry key is missing or not writable, so
                    // the program is launched whether or not the version was recorded.
                    if (HawkeyeParameter != null)
                    {
                        HawkeyeParameter.Close();
                    }
                    LoadingTimer.Start();
                    

                }


            }

        }

        private void DownloadCompleteEvent(object sender, PropertyChangedEventArgs e)
        {
            // The name is matched as the download module raises it; extraction then runs on a new
            // thread from the download folder, in list order. Cancel, file size, missing file and
            // timeout outcomes are not handled, so MaxTimer launches the program in those cases.
            if (e.PropertyName == "Download_Complate")
            {
                Decomp.StartDecompressThread(downloader.GetDownloadFolder(), gUpdateInfo);
                this.Dispatcher.Invoke(() =>
                {

                });
            }
        }

        private void DownloadVersionInfoEvent(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "GET_UPDATE_INFO_SUCCESS")
            {
                gUpdateInfo = updateInfo.GetUpdateInfoList();
                // The last entry's version is taken as the version being installed and is written
                // to the registry after extraction succeeds.
                updateTargetVersion = gUpdateInfo[gUpdateInfo.Count - 1].version;

                this.Dispatcher.Invoke(() =>
                {
                    gUpdateInfo = updateInfo.GetUpdateInfoList();
                });
                downloader.StartDownloadThread(gUpdateInfo);
            }
            // NO_UPDATE and Server_Connect_Fail both go straight to launching; Invoke starts the
            // timer on the UI thread that owns it.
            if (e.PropertyName == "NO_UPDATE")
            {
                this.Dispatcher.Invoke(() =>
                {
                    LoadingTimer.Start();
                });

            }
            if (e.PropertyName == "Server_Connect_Fail")
            {
                this.Dispatcher.Invoke(() =>
                {
                    LoadingTimer.Start();
                });
            }
        }

        /// <summary>
        /// Ends the launcher ten seconds after LoadingTimer_Tick has returned.
        /// </summary>
        private void killTimer_Tick(object sender, EventArgs e)
        {
            killTimer.Stop();
            System.Environment.Exit(0);
        }

        /// <summary>
        /// Fallback launch: starts the program as LoadingTimer_Tick does, waits for it to exit,
        /// then ends the launcher directly rather than through killTimer.
        /// </summary>
        private void MaxTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                MaxTimer.Stop();
                ProcessStartInfo StrtInfo = new ProcessStartInfo();
                StrtInfo.WindowStyle = ProcessWindowStyle.Normal;
                StrtInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                StrtInfo.CreateNoWindow = true;
                StrtInfo.FileName = "SELSALIO Support Center.exe";
                if (StartMinimized)
                {
                    StrtInfo.Arguments = "/startminimized"; // program args for minimize
                }
                else
                {
                    StrtInfo.Arguments = null; // program args not for minimize
                }
                Process.Start(StrtInfo).WaitForExit();
                
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                Environment.Exit(0);
            }
            finally
            {
                Environment.Exit(0);
            }
        }

        private void LoadingTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                LoadingTimer.Stop();
                // The Support Center is started once: the three-minute fallback is not left to
                // start it again after this one is closed.
                MaxTimer.Stop();
                ProcessStartInfo StrtInfo = new ProcessStartInfo();
                StrtInfo.WindowStyle = ProcessWindowStyle.Normal;
                // The program is started from the launcher's own directory, with /startminimized
                // passed on when the launcher itself was autostarted.
                StrtInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                StrtInfo.CreateNoWindow = true;
                StrtInfo.FileName = "SELSALIO Support Center.exe";
                if (StartMinimized)
                {
                    StrtInfo.Arguments = "/startminimized"; // program args for minimize
                }
                else
                {
                    StrtInfo.Arguments = null; // program args not for minimize
                }
                // Blocks the UI thread until the started program exits; only then does finally
                // start killTimer. If the start throws, the catch ends the process at once.
                Process.Start(StrtInfo).WaitForExit();
            }
            catch (Exception ex)
            {
                Environment.Exit(0);
            }
            finally
            {
                killTimer.Start();
            }

        }

        /// <summary>
        /// Starts the same check as the /autostart path in the constructor.
        /// </summary>
        private void MainFrm_Loaded(object sender, RoutedEventArgs e)
        {
            if (!StartMinimized) // after initialize, if StartMiimized =true, already do tasks
            {
                updateInfo.GetProgramVersion();
                if (netManager.isInternetConnectionAPI())
                {
                    MaxTimer.Start();
                    updateInfo.StartGetServerInfoThread(false);
                }
                else
                {
                    LoadingTimer.Start();
                }
            }
        }

        
        /// <summary>
        /// The hook can only be added once the window handle exists, which is first true here.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                source.AddHook(WndProc);
            }
        }
        
        /// <summary>
        /// Constant.WM_LGSC with wParam 1 hides the window and ends the launcher; other messages
        /// return zero with handled left false, so WPF still processes them.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case Constant.WM_LGSC:
                    {
                        if ((int)wParam == 1)
                        {
                            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.SystemIdle, new Action(() =>
                            {
                                this.Visibility = Visibility.Hidden;
                            }));                           
                                    Environment.Exit(0);
                        }
                    }
                    break;
            }

            return IntPtr.Zero;
        }
       
        private void LGSCLauncher_Initialized(object sender, EventArgs e)
        {
            
        }
    }
}
