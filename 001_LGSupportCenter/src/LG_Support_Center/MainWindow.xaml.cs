/*
 * Drives the main window of a PC support tool. The constructor builds helper objects, reads
 * settings from the registry under HKEY_USERS\.DEFAULT, starts file and registry watchers, and
 * prepares timers, support links and the tray icon. It also decides whether the window starts
 * hidden. Log collection, FTP upload and optimization all report progress through one StatusEvent
 * handler. Another process can ask this window to reappear by setting the registry value "Shown"
 * to 1; the WMI listener catches that change and restores the window. Tray menu items and balloon
 * clicks restore it too, always by marshalling onto the UI thread with Dispatcher.Invoke.
 */
using System;
using System.Text;
using System.Windows;
using System.Reflection;
using System.Windows.Threading;
using SELSALIO.Utility;
using System.IO;
using System.Management;
using System.ServiceProcess;
using Microsoft.Win32;
using System.Resources;
using System.Windows.Media;
using System.Security.Principal;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Diagnostics;
using System.Net.Sockets;
using System.Windows.Input;
using WMIConn;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.IO.Compression;
using Serilog;

namespace LG_Support_Center
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        // The log account comes from the program's config (FtpUserID, FtpUserPW), not from the code.
        private readonly string hostAccount = Properties.Settings.Default.FtpUserID;
        private readonly string password = Properties.Settings.Default.FtpUserPW;

        /// <summary>
        /// Upload target for customer logs. The constructor switches it to a debug target when the
        /// DebugMode registry value is 1.
        /// </summary>
        private string hostUrl = @"ftp://loguser@203.0.113.10/LOG_FROM_CUSTOMER";

        private readonly uint progressRingSize = 30;

        #region Fields
        private ResourceManager m_ResourceManager;
        private pcHWInfo HWInfo;
        private getLogs LogCollector;
        private LogWrite LogTrace;
        private networkClientM NetworkClient;
        private System.Windows.Controls.ToolTip WatingNumTip;
        private pcOptimizeFunc Optimizer;
        private FTPManagement FTPManager;
        private WMIConn.WMIEventHelper WMIEventHelper;
        private System.Windows.Forms.WebBrowser WebSpace;
        private WePageWindow webPage;

        private System.Windows.Forms.NotifyIcon m_notify;
        private System.Windows.Forms.ContextMenu m_ContextMenu;
        private System.Windows.Forms.MenuItem m_MenuProgramInfo;
        private System.Windows.Forms.MenuItem m_MenuSeparator;
        private System.Windows.Forms.MenuItem m_MenuShowWindow;
        private System.Windows.Forms.MenuItem m_MenuProgramExit;

        private DispatcherTimer StartTimer;
        private DispatcherTimer MaxTimer;
        private DispatcherTimer ResetTimer;
        private DispatcherTimer AutoDiagnoiseTimer;
        private DispatcherTimer ProblemSolveTimer;
        private DispatcherTimer PeriodInfoTimer;
        private DispatcherTimer PopupAlarmTimer;

        /// <summary>
        /// Copied from pcHWInfo.GetIsNTModel. A value of 0 selects the layout without PC reset and
        /// without the sixth diagnosis item.
        /// </summary>
        private int isNTModel;
        private bool IsInternetConnected;
        private bool StartMinimized = false;
        private string ProgramVersion;
        private readonly string miniDMPDir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "Minidump");

        private string PHONE_RESERVE_URL;
        private string REMOTE_RESERVE_URL;
        private string EMAIL_RESERVE_URL;
        private string IMPROVE_OPINION_URL;

        private bool checkZoom = false;
        private FileSystemWatcher watcher;
        private string logFilePath;
        private string createdFTPDir;
        private long PreDiskSize;
        private long PostDiskSize;
        private uint AsIsRCnt;
        private uint ToBeRCnt;
        private bool IsProgessingNow = false;
        private int selfSelectNum;
        private int NetworkConnectionErrorCount = 0;
        /// <summary>
        /// Message id returned for "TaskbarCreated". Explorer broadcasts this message when the
        /// taskbar is recreated, so a tray icon can be re-added after an Explorer restart.
        /// </summary>
        private uint s_uTaskbarRestart;
        #endregion

        #region Win32
        /// <summary>
        /// Native imports for message registration, message filtering, working-set trimming, focus
        /// and window messaging.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern uint RegisterWindowMessage(string lpString);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool ChangeWindowMessageFilter(uint msg, uint flags);

        [DllImport("psapi.dll")]
        private static extern bool EmptyWorkingSet(IntPtr hProcess);

        [DllImport("user32.dll")]
        private static extern IntPtr SetFocus(IntPtr hWnd);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr FindWindow(string strClassName, string strWindowName);

        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);
        #endregion

        #region Constructor
        public MainWindow()
        {
            InitializeComponent();
            // Registered before the message filter below, which needs the id.
            s_uTaskbarRestart = RegisterWindowMessage("TaskbarCreated");
            m_ResourceManager = new ResourceManager("LG_Support_Center.Properties.Resources", Assembly.GetExecutingAssembly());

            Title = m_ResourceManager.GetString("STRING_TITLE");
            HWInfo = new pcHWInfo(@".DEFAULT\Software\LGE\SELSALIO Support Center\Info");
            LogCollector = new getLogs();
            LogTrace = new LogWrite("LGSCLog.lgd");
            // Serilog's lines go to the same trace listeners as LogWrite (LGSCLog.lgd).
            Log.Logger = new LoggerConfiguration().WriteTo.Trace().CreateLogger();
            NetworkClient = new networkClientM();
            WatingNumTip = new System.Windows.Controls.ToolTip();
            Optimizer = new pcOptimizeFunc();
            // The FTP manager receives the progress bar itself, so upload progress is drawn
            // without going through this class.
            FTPManager = new FTPManagement(this.hostAccount, this.password, PROGRESS_SENDING_LOG);
            WMIEventHelper = new WMIConn.WMIEventHelper();
            WebSpace = new System.Windows.Forms.WebBrowser();
            WebSpace.DocumentCompleted += webSpace_DocumentCompleted;

            // Flag 1 adds the message to this process's window-message filter, so the message can
            // be received from lower-integrity processes. The same is done for the TaskbarCreated
            // id on the next line.
            ChangeWindowMessageFilter(0x0556, 1);
            ChangeWindowMessageFilter(this.s_uTaskbarRestart, 1);

            // Watches the Parameters key for created, deleted or modified values. Each
            // notification reaches OnRegistryEventCatched, which checks only the "Shown" value.
            WMIEventHelper.InitListenWMIRegistryEvent("HKEY_USERS", @".DEFAULT\\Software\\LGE\\SELSALIO Support Center\\Parameters\\", null, RegEventType.Deleted | RegEventType.Created | RegEventType.Modified);
            WMIEventHelper.OnRegChangeNotify += new WMIConn.WMIEventHelper.WMIEventNotificationEventHandler(OnRegistryEventCatched);

            isNTModel = pcHWInfo.GetIsNTModel;

            // On GetIsNTModel == 0, the reset grid, the standard diagnosis grid and every control
            // of the sixth diagnosis row are hidden. The alternate diagnosis grid is shown in
            // their place.
            if (pcHWInfo.GetIsNTModel == 0)
            {
                GRID_PC_RESET.Visibility = Visibility.Hidden;
                GRID_ADSS_INNER_SS.Visibility = Visibility.Hidden;
                GRID_ADSS_INNER_SS_DT.Visibility = Visibility.Visible;

                IMAGE_LASTLINE.Visibility = Visibility.Hidden;
                TXT_FRONT_REDBOX_Copy12.Visibility = Visibility.Hidden;
                BTN_ADSS_PROB06_CONFIRM.Visibility = Visibility.Hidden;
                TXT_AD_CK_06.Visibility = Visibility.Hidden;
                IMAGE_DIAGNOSE_WAIT_06.Visibility = Visibility.Hidden;
            }
            else
            {
                GRID_ADSS_INNER_SS.Visibility = Visibility.Visible;
                GRID_ADSS_INNER_SS_DT.Visibility = Visibility.Hidden;
            }

            //UI호출
            BackToHomeGUI();
            // If the Parameters key or its Version value is missing, the exception is caught. The
            // version text and the upload target then keep their earlier values. The key is opened
            // writable but is only read here.
            RegistryKey keyProgram = null;
            try
            {
                keyProgram = Registry.Users.OpenSubKey(@".DEFAULT\Software\LGE\SELSALIO Support Center\Parameters", true);
                ProgramVersion = keyProgram.GetValue("Version").ToString();
                TXT_PRG_VERSION.Text = ProgramVersion;

                int nDebugMode = Convert.ToInt32(keyProgram.GetValue("DebugMode"));
                // Convert.ToInt32 of a missing value gives 0, so only an explicit 1 switches to
                // the debug upload folder.
                if (nDebugMode == 1)
                {
                    hostUrl = @"ftp://loguser@203.0.113.10/DEBUG_TEST";
                }
            }
            catch (Exception) { }
            finally
            {
                if (keyProgram != null)
                    keyProgram.Close();
            }

            NetworkChange.NetworkAvailabilityChanged += NetworkAvailabilityChangeHandler;

            // The Minidump folder is watched only if it exists. The Windows folder is always
            // watched.
            if (Directory.Exists(miniDMPDir)) { CreateFileWatcher(miniDMPDir); }
            CreateFileWatcher(@"C:\Windows");
            // The three workers share one handler, so status text and progress from any of them
            // land in the same place.
            LogCollector.EventStatusChanged += StatusEvent;
            FTPManager.EventStatusChanged += StatusEvent;
            Optimizer.EventStatusChanged += StatusEvent;

            POPUP_START_SETTING.Opened += StartSettingPopUpOpenEvent;
            POPUP_START_SETTING.Closed += StartSettingPopUpCloseEvent;

            // Support-page links carry the model name, serial number, BIOS version and OS detail
            // as query parameters, taken once at start-up from pcHWInfo.
            PHONE_RESERVE_URL = "https://service.example/pcsvc/CounselAgreeFormCmd.laf?svcTy=C&modelCd=" + pcHWInfo.SystemModelName + "&ProductNo=" + pcHWInfo.SN + "&biosVer=" + pcHWInfo.BIOSVer + "&os="+pcHWInfo.OSDetailVer;
            REMOTE_RESERVE_URL = "https://service.example/pcsvc/RemoteAgreeFormCmd.laf?svcTy=E&modelCd=" + pcHWInfo.SystemModelName + "&ProductNo=" + pcHWInfo.SN + "&biosVer=" + pcHWInfo.BIOSVer + "&os=" + pcHWInfo.OSDetailVer;
            EMAIL_RESERVE_URL = "https://service.example/pcsvc/QnaAgreeCmd.laf?modelCd=" + pcHWInfo.SystemModelName + "&ProductNo=" + pcHWInfo.SN + "&biosVer=" + pcHWInfo.BIOSVer + "&os=" + pcHWInfo.OSDetailVer;
            IMPROVE_OPINION_URL = "https://service.example/pcsvc/ImproveAgreeCmd.laf?modelCd=" + pcHWInfo.SystemModelName + "&ProductNo=" + pcHWInfo.SN + "&biosVer=" + pcHWInfo.BIOSVer + "&os=" + pcHWInfo.OSDetailVer;

            #region 주기적인 타이머 실행
            // Every timer is created disabled. Only PeriodInfoTimer may be started in this
            // constructor, by the usage-date check below.
            StartTimer = new DispatcherTimer();
            StartTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            StartTimer.IsEnabled = false;
            StartTimer.Tick += StartTimer_Tick;

            MaxTimer = new DispatcherTimer();
            // TimeSpan(days, hours, minutes, seconds) = 5 minutes.
            MaxTimer.Interval = new TimeSpan(0, 0, 5, 0);
            MaxTimer.IsEnabled = false;
            MaxTimer.Tick += MAXTimer_Tick;

            ResetTimer = new DispatcherTimer();
            // 25 ms. The reset, diagnosis and problem-solve timers tick fast, 25 to 40 ms, which
            // suits step-by-step UI animation or polling.
            ResetTimer.Interval = new TimeSpan(0, 0, 0, 0, 25);
            ResetTimer.IsEnabled = false;
            ResetTimer.Tick += ResetTimer_Tick;


            AutoDiagnoiseTimer = new DispatcherTimer();
            AutoDiagnoiseTimer.Interval = new TimeSpan(0, 0, 0, 0, 40);
            AutoDiagnoiseTimer.IsEnabled = false;
            AutoDiagnoiseTimer.Tick += AutoDiagnoiseTimer_Tick;

            ProblemSolveTimer = new DispatcherTimer();
            ProblemSolveTimer.Interval = new TimeSpan(0, 0, 0, 0, 40);
            ProblemSolveTimer.IsEnabled = false;
            ProblemSolveTimer.Tick += ProblemSolveTimer_Tick;

            PeriodInfoTimer = new DispatcherTimer();
            // TimeSpan(0, 3, 0, 0) is 3 hours, not 3 minutes, because the first argument is days.
            PeriodInfoTimer.Interval = new TimeSpan(0, 3, 0, 0);
            PeriodInfoTimer.IsEnabled = false;
            PeriodInfoTimer.Tick += PeriodInfoTimer_Tick;

            PopupAlarmTimer = new DispatcherTimer();
            // The three-argument form is hours, minutes, seconds, so this is 1 minute 40 seconds,
            // or 100 s.
            PopupAlarmTimer.Interval = new TimeSpan(0, 1, 40);
            PopupAlarmTimer.IsEnabled = false;
            PopupAlarmTimer.Tick += PopupAlarmTimer_Tick;
            #endregion

            //트레이 아이콘 구성
            makeTrayIcon();

            // Runs synchronously, because the constructor is already on the UI thread. The
            // crash-log notice therefore opens before the window is first shown.
            this.Dispatcher.Invoke(() =>
            {
                if (IsLogNeedToUpload())
                {
                    PopupForLogNotice(true);
                }
            });

            // Cached once here. webSpace_DocumentCompleted zooms the page only while this flag is
            // true.
            if (NetworkClient.isInternetConnectionAPI())
            {
                IsInternetConnected = true;
            }
            else
            {
                IsInternetConnected = false;
            }

            String[] arg = System.Environment.GetCommandLineArgs();

            // The argument is compared case-insensitively. In minimized mode the window is hidden
            // before first display, and the launcher process is ended through
            // Optimizer.KillProcess.
            if (arg.Length > 1 && arg[1].ToLower() == "/startminimized")
            {
                StartMinimized = true;
                this.Visibility = Visibility.Hidden;
                this.Hide();

                Optimizer.KillProcess("LGSCLauncher");
            }

            RegistryKey keyInfo = null;
            try
            {
                keyInfo = Microsoft.Win32.Registry.Users.OpenSubKey(@".DEFAULT\Software\LGE\SELSALIO Support Center\Info", true);

                // First run stores today's date as a short date string. Later runs compare it with
                // today. For example, a date stored 100 days ago gives 100 > 90 and starts the
                // 3-hour PeriodInfoTimer, while exactly 90 days does not.
                if (keyInfo.GetValue("UsedDate") == null)
                {
                    DateTime now = DateTime.Now;
                    DateTime standDate = now.Date;

                    keyInfo.SetValue("UsedDate", standDate.ToShortDateString(), RegistryValueKind.String);

                }
                else
                {
                    DateTime UsedDate = readUsedDate();

                    TimeSpan diffMonth = DateTime.Now.Date.Subtract(UsedDate);
                    if (diffMonth.TotalDays > 90)
                    {
                        PeriodInfoTimer.Start();
                    }
                }
            }
            finally
            {
                if( keyInfo != null)
                    keyInfo.Dispose();
            };
        }
        #endregion

        /// <summary>
        /// Call this only while the popup is open. PresentationSource.FromVisual returns null for a
        /// child that has no presentation source yet, and the cast result is then used without a
        /// check.
        /// </summary>
        public IntPtr GetHwnd(Popup popup)
        {
            var hwnd = (HwndSource)PresentationSource.FromVisual((Visual)popup.Child);
            return hwnd.Handle;
        }

        /// <summary>
        /// Adds or removes the PopupAlarm.exe autostart entry under the machine-wide Run key, based
        /// on the per-user IsPopupOnce value. If IsPopupOnce is greater than 0, the entry is
        /// removed. Otherwise it is added, but only if absent, so an existing path is never
        /// overwritten. Writing under HKLM requires write access to that key.
        /// </summary>
        public void RegisterPopupAlarmProgram()
        {
            bool IsPopupAlarm = false;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\LGE\SELSALIO Support Center", false))
            {
                if (key != null)
                {
                    
                    int nIsPopupOnce = Convert.ToInt32(key.GetValue("IsPopupOnce"));                    
                    
                    if(nIsPopupOnce > 0)
                    {
                        IsPopupAlarm = true;
                    }
                    
                }
            }


                //Startup Key - X32
                using (RegistryKey AutoStartKey32 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
            {
                if(IsPopupAlarm == true)
                {
                    if (AutoStartKey32.GetValue("LGSCPopupAlarm") != null)
                    {
                        AutoStartKey32.DeleteValue("LGSCPopupAlarm");
                    }
                }
                else
                {
                    if (AutoStartKey32.GetValue("LGSCPopupAlarm") == null)
                    {
                        string strPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), @"SELSALIO Software\SELSALIO Support Center\PopupAlarm.exe");
                        AutoStartKey32.SetValue("LGSCPopupAlarm", strPath, RegistryValueKind.String);
                    }
                }
            }
        }

        #region 시스템 이벤트
        /// <summary>
        /// WMI raises this event off the UI thread, so all window work is marshalled through the
        /// Dispatcher. Only a "Shown" value of 1 restores the window and the tray icon. Resetting
        /// "Shown" to 0 afterwards makes the next write of 1 a fresh request instead of a repeat.
        /// </summary>
        public void OnRegistryEventCatched(EventArgs e)
        {
            WMIRegistryChangeNotificationEventArgs v_Args = (WMIRegistryChangeNotificationEventArgs)e;

            if (v_Args.Changed == true)
            {
                this.Dispatcher.Invoke(() =>
                {
                    using (RegistryKey keyuser = Microsoft.Win32.Registry.Users.OpenSubKey(@".DEFAULT\Software\LGE\SELSALIO Support Center\Parameters", true))
                    {
                        if (keyuser != null)
                        {
                            int nShown = Convert.ToInt32(keyuser.GetValue("Shown"));

                            if (nShown == 1)
                            {

                                m_notify.Visible = true;

                                this.Visibility = Visibility.Visible;
                                this.WindowState = WindowState.Normal;
                                this.ShowInTaskbar = true;

                                // The web page is hosted in a separate window, so it must be made
                                // visible again whenever a web-backed screen (improvement opinion
                                // or remote reservation) is the current one.
                                if (IMG_IMPROVE_OPINION.IsVisible || GRID_REMOTE_RESERVE.IsVisible)
                                {
                                    webPage.Visibility = Visibility.Visible;
                                }
                                this.Show();
                                keyuser.SetValue("Shown", 0, RegistryValueKind.DWord);
                            }
                        }
                    }

                });
            }
        }
        #endregion

        #region 메모리 해제
        private void freeUnusedMemory()
        {
            // Trims the working set of every process named "SELSALIO Support Center", this
            // instance included.
            foreach (var process in Process.GetProcesses())
            {
                if (process.ProcessName == "SELSALIO Support Center")
                {
                    EmptyWorkingSet(process.Handle);
                }
                // Every Process object from GetProcesses is disposed, matched or not, to release
                // its handle.
                process.Dispose();
            }
        }
        #endregion 

        /// <summary>
        ///  WebBrowser가 로딩이 완료될 때 호출됩니다.
        /// </summary>
        private void webSpace_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // The zoom runs at most once per session. checkZoom is set after the first pass that
            // meets the conditions, even at 96 DPI where nothing is sent. The DPI is 96 × the
            // device transform scale: 125% scaling gives 120 and one zoom-in, 150% gives 144 and
            // two, anything higher gives three.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
            {
                // DPI가 96보다 클 때 한번만 확대
                if (checkZoom == false && IsInternetConnected == true && webPage.IsVisible == true)
                {
                    LogWrite.WriteToLog("[CALL] webSpace_DocumentCompleted Func");

                    PresentationSource source = PresentationSource.FromVisual(GRID_2nd_PARENT);
                    double nowDpiValue = 96.0 * source.CompositionTarget.TransformToDevice.M11;

                    LogWrite.WriteToLog("DPI Value : " + nowDpiValue.ToString());

                    // SendKeys goes to the focused control, so the browser must have focus before
                    // Ctrl+Plus is sent.
                    WebSpace.Focus();

                    if (nowDpiValue > 96)
                    {
                        if (nowDpiValue <= 120)
                        {
                            LogWrite.WriteToLog("In DPI <=120");
                            System.Windows.Forms.SendKeys.SendWait("^{+}");
                        }
                        else if (nowDpiValue <= 144)
                        {
                            LogWrite.WriteToLog("In DPI <=144");
                            System.Windows.Forms.SendKeys.SendWait("^{+}");
                            System.Windows.Forms.SendKeys.SendWait("^{+}");
                        }
                        else
                        {
                            LogWrite.WriteToLog("In DPI > 144 ");
                            System.Windows.Forms.SendKeys.SendWait("^{+}");
                            System.Windows.Forms.SendKeys.SendWait("^{+}");
                            System.Windows.Forms.SendKeys.SendWait("^{+}");
                        }
                    }

                    checkZoom = true;
                }
            }));
        }

        #region 윈도우 상태 체크
        private enum TaskBarLocation { TOP, BOTTOM, LEFT, RIGHT }

        /// <summary>
        /// A working area as wide as the screen means a horizontal taskbar: top if the working area
        /// starts below 0, otherwise bottom. A narrower working area means a vertical taskbar: left
        /// if it starts right of 0, otherwise right. With no taskbar space taken, the result is
        /// BOTTOM.
        /// </summary>
        private TaskBarLocation GetTaskBarLocation()
        {
            TaskBarLocation location = TaskBarLocation.BOTTOM;

            if (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width ==
               System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width)
            {
                if (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Top > 0)
                    location = TaskBarLocation.TOP;
            }

            else if (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Left > 0)
                location = TaskBarLocation.LEFT;
            else
                location = TaskBarLocation.RIGHT;

            return location;
        }
        #endregion

        #region 로그 팝업 관련...
        private void PopupForLogNotice(Boolean _isopen)
        {
            // 현재 작업표시줄의 위치를 확인하여 알림창의 위치를 조정
            TaskBarLocation tBarPos = GetTaskBarLocation();

            // For bottom or right taskbars, the notice is pinned near the lower-right corner of
            // the working area. For example, a 1920×1040 working area gives an offset of (1618,
            // 898). For top or left taskbars, the offsets are the full working-area size.
            if (tBarPos == TaskBarLocation.BOTTOM || tBarPos == TaskBarLocation.RIGHT)
            {
                POPUP_LOG_BREAKING.Placement = PlacementMode.Absolute;
                POPUP_LOG_BREAKING.HorizontalOffset = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - 302;
                POPUP_LOG_BREAKING.VerticalOffset = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - 142;
            }
            else
            {
                POPUP_LOG_BREAKING.Placement = PlacementMode.Absolute;
                POPUP_LOG_BREAKING.HorizontalOffset = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;
                POPUP_LOG_BREAKING.VerticalOffset = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;
            }

            POPUP_LOG_BREAKING.IsOpen = _isopen;
        }

        // The crash-log notice leads to the sending-log tab, as the customer-voice and sending-log
        // buttons do, with the window shown, or just closes.
        private void BTN_LOG_BREAK_SEND_Click(object sender, RoutedEventArgs e)
        {
            PopupForLogNotice(false);
            this.Show();
            this.WindowState = WindowState.Normal;
            BTN_USER_OPINION_Click(sender, e);
            BTN_NAVI_SENDING_LOG_Click(sender, e);
        }

        private void BTN_LOG_BREAK_CLOSE_Click(object sender, RoutedEventArgs e)
        {
            PopupForLogNotice(false);
        }

        /// <summary>
        /// Opening clears both dates and the description and shows the dark curtain. Closing hides
        /// both. IsOpen is set before GetHwnd, because the handle exists only once the popup is
        /// open. SetFocus then gives the popup keyboard input.
        /// </summary>
        private void PopupForLogDesc(Boolean _isopen)
        {

            if (_isopen)
            {
                GRID_BLACK_CURTAIN.Visibility = Visibility.Visible;
                POPUP_LOG_DESCRIPTION.Visibility = Visibility.Visible;
                LOG_DATE_BEGINDATE.SelectedDate = null;
                LOG_DATE_ENDDATE.SelectedDate = null;
                TEXTBOX_LOG_DESC.Clear();
            }
            else
            {
                GRID_BLACK_CURTAIN.Visibility = Visibility.Hidden;
                POPUP_LOG_DESCRIPTION.Visibility = Visibility.Hidden;
            }
            POPUP_LOG_DESCRIPTION.Placement = PlacementMode.Center;
            POPUP_LOG_DESCRIPTION.IsOpen = _isopen;

            if (_isopen)
            {
                IntPtr handle = GetHwnd(POPUP_LOG_DESCRIPTION);
                SetFocus(handle);
            }
        }

        /// <summary>
        /// Read again on every open, so the checkbox reflects the file as it is at that moment.
        /// </summary>
        private void StartSettingPopUpOpenEvent(object sender, EventArgs e)
        {
            // 시작 프로그램 등록 여부는 설치 폴더의 SCStart.xml 파일 존재 여부로 판단한다.
            string filename = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), @"SELSALIO Software\SELSALIO Support Center\SCStart.xml");

            if (File.Exists(filename))
            {
                CKBOX_START_SETTING.IsChecked = true;
            }
            else
            {
                CKBOX_START_SETTING.IsChecked = false;
            }
        }

        /// <summary>
        /// Removes the curtain that MenuStartupInfo_Click shows when the web page is not on screen.
        /// </summary>
        private void StartSettingPopUpCloseEvent(object sender, EventArgs e)
        {
            GRID_BLACK_CURTAIN.Visibility = Visibility.Hidden;
        }

        #region menustrip 이벤트
        /// <summary>
        /// Hide followed by Show brings an already visible window to the front. When a web-backed
        /// screen is showing, the window goes topmost and the dimming popup is used instead of the
        /// in-window curtain.
        /// </summary>
        private void MenuStartupInfo_Click(object Sender, EventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                this.Hide();
                this.Show();
                this.Visibility = Visibility.Visible;
                this.WindowState = WindowState.Normal;

                if (this.IMG_IMPROVE_OPINION.IsVisible || this.GRID_REMOTE_RESERVE.IsVisible)
                {
                    this.Topmost = true;
                    webPage.Visibility = Visibility.Visible;
                    POPUP_GRID_BLACK.IsOpen = true;
                }
                else
                {
                    GRID_BLACK_CURTAIN.Visibility = Visibility.Visible;
                }
                POPUP_START_SETTING.IsOpen = true;
            });
        }

        /// <summary>
        /// The tray icon is hidden before disposal so it does not linger in the notification area
        /// after exit. Setting the fields to null keeps a repeated call from disposing them twice.
        /// </summary>
        private void MenuProgramExit_Click(object Sender, EventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
            {
                if (m_notify != null)
                {
                    m_notify.Visible = false;
                    m_notify.Dispose();
                    m_notify = null;
                }
               
                if (watcher != null)
                {
                    watcher.Dispose();
                    watcher = null;
                }

                this.Close();
            }));
        }
        #endregion

        #region 알림창 이벤트
        /// <summary>
        /// Restores the window from the balloon. OnceClickPopup is written as 1 only the first
        /// time, so the value records that the balloon was clicked at least once.
        /// </summary>
        private void m_notify_BalloonTipClicked(object Sender, EventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
           {
               Opacity = 100;
               this.ShowInTaskbar = true;
               this.WindowState = WindowState.Normal;

               this.Show();

               if (IMG_IMPROVE_OPINION.IsVisible || GRID_REMOTE_RESERVE.IsVisible)
               {
                   webPage.Visibility = Visibility.Visible;
               }
               

               using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"Software\LGE\SELSALIO Support Center"))
               {
                   if (regKey.GetValue("OnceClickPopup") == null)
                   {
                       regKey.SetValue("OnceClickPopup", 1, RegistryValueKind.DWord);
                   }
               }
           }));
        }

        private void ProgramShowWindow_Click(object Sender, EventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
           {
               this.WindowState = WindowState.Normal;
               this.Show();

               if (IMG_IMPROVE_OPINION.IsVisible || GRID_REMOTE_RESERVE.IsVisible)
               {
                   webPage.Visibility = Visibility.Visible;
               }
           }));
        }

        /// <summary>
        /// Invoke blocks the calling worker until the increment is applied, so successive calls add
        /// to the bar in order.
        /// </summary>
        private void UpdateProgress(int addVal)
        {
            this.Dispatcher.Invoke(() =>
            {
                this.PROGRESS_SENDING_LOG.Value += addVal;
            });
        }

        /// <summary>
        /// Swaps the main content grid for the no-internet grid.
        /// </summary>
        private void UIBlockInternet()
        {
            this.Dispatcher.Invoke(() =>
            {
                GRID_INTERNET_FAIL.Visibility = Visibility.Visible;
                GRID_2nd_PARENT.Visibility = Visibility.Hidden;
            });
        }
        #endregion
        #endregion
    }
}
