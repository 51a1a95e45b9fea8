/*
 * Lets only one launcher run at a time, and hands over to the Support Center program when that
 * program is already running. OnStartup takes a named system mutex. The first holder either brings
 * the running program's window forward, marks it shown in the registry and ends the process, or
 * continues to normal WPF startup. A second launcher, or any startup exception, shuts the
 * application down.
 */
using System;
using System.Windows;
using Microsoft.Win32;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;


namespace LGSCLauncher
{
    /// <summary>
    /// App.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class App : Application
    {
        const int WM_USER = 0x0400;
        const int WM_WINDOWNORMAL = WM_USER + 86;

        // DllImport 선언
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr FindWindow(string strClassName, string strWindowName);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int SendMessage(Int32 hWnd, uint Msg, Int32 wParam, Int32 lParam);
        Mutex pipMutex;
        /// <summary>
        /// Kept in a field so the mutex taken in OnStartup stays referenced for the life of the
        /// application object.
        /// </summary>
        Mutex newMutex;
        /// <summary>
        /// Returns the first process with the given name, or null when none is running; the loop
        /// returns on its first pass.
        /// </summary>
        public Process IsExistProcess(string processName) 
        { 
            Process[] processes = Process.GetProcessesByName(processName); 

            foreach (Process process in processes) 
            { 
                return process;
            } 

            return null;
        }
        protected override void OnStartup(StartupEventArgs e)
        {
            String HawkeyeMutexName = "LGSCLauncher";
            bool Hawkeyerunning = false;
            try
            {
                
                // The out value is true only when this call created the mutex, which happens for
                // the first launcher; later launchers get false and shut down below.
                newMutex = new Mutex(true, HawkeyeMutexName, out Hawkeyerunning);
                
                if (Hawkeyerunning)
                {
                    IntPtr hndWind = IntPtr.Zero;
                    if (IsExistProcess("SELSALIO Support Center") != null)
                    {
                        hndWind = FindWindow(null, "SELSALIO 상담센터");
                        // The key is opened writable; if it does not exist, Shown is not written.
                        using (RegistryKey Hawkeye = Registry.Users.OpenSubKey(@".DEFAULT\Software\LGE\SELSALIO Support Center\Parameters", true))
                        {
                            if (Hawkeye != null)
                            {
                                Hawkeye.SetValue("Shown", 1, RegistryValueKind.DWord);
                            }
                        }
                        SetForegroundWindow(hndWind);
                        Environment.Exit(0);
                    }
                    else
                    {
                        base.OnStartup(e);
                    }
                }
                else
                {
                    Application.Current.Shutdown();
                }
            }
            catch (Exception)
            {
                Application.Current.Shutdown();
            }            
        }        
    }
}
