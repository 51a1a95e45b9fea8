using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Threading;

namespace LG_Support_Center
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        // @brief find Window Class Name
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr FindWindow(string strClassName, string strWindowName);

        // @brief set foreground window of argument Handle
        [DllImport("user32.dll")]
        public static extern Boolean SetForegroundWindow(IntPtr hWnd);

        // @brief send windows api 'WM_USER'
        // WM_USER==0x0400 => define system use
        const int WM_USER = 0x0400;

        /// <summary>
        /// Message number is 0x0400 + 0x015E = 0x055E; the running window must handle this same
        /// value.
        /// </summary>
        internal const int WM_WINDOWNORMAL = (WM_USER + 0x015E);

        // @brief send message between window api
        // _hWnd : send message handle
        // _Msg : message value
        // _wParam : first arg
        // _lParam : second arg
        [DllImport("user32.dll")]
        public static extern int SendMessage(int _hWnd, UInt32 _Msg, int _wParam, int _lParam);

        /// <summary>
        /// Kept in a field so the owned mutex stays alive for the life of the process; a collected
        /// local could release it and let a second instance start.
        /// </summary>
        Mutex newMutex;     // @brief execution control

        bool is64bitOS = false;     // @brief s/w is running on os info

        protected override void OnStartup(StartupEventArgs e)
        {

            if (Environment.Is64BitOperatingSystem)
            {
                is64bitOS = true;
            }
            else
            {
                is64bitOS = false;
            }
            // @brief declare and save Key Value of this Mutex 
            const string mutexKey = "SELSALIO Support Center";

            // @brief if a Mutex of this key does not exist,  this is false
            bool cMutex;

            // --------------------------------------------------------------------
            //  main execution,
            // --------------------------------------------------------------------
            {
                // Creating a named mutex can throw, for example when access is denied; such a
                // start then ends with code 1.
                try
                {
                    // @brief get mutex information 
                    newMutex = new Mutex(true, mutexKey, out cMutex);

                    // cMutex is true only when this call created the mutex, so only the first
                    // instance goes on to start up.
                    if (cMutex)
                        base.OnStartup(e);
                    else
                    {
                        // @brief if a Mutex of this key does exist...
                        // @        bring to front your application window
                        int WindowHandle = (int)FindWindow(null, "SELSALIO 상담센터");
                        // FindWindow gives zero when no window has that title; the second instance
                        // still exits without sending anything.
                        if (WindowHandle != 0)
                        {
                            SendMessage(WindowHandle, WM_WINDOWNORMAL, 1, 0);
                            SetForegroundWindow((IntPtr)WindowHandle);
                        }
                        // A duplicate launch exits with code 0, so it is not reported as an error.
                        Environment.Exit(0);
                    }
                }
                catch (Exception e1)
                {
                    // A failed start ends with an error code, not as a success.
                    Environment.Exit(1);
                }



            }



        }



    }

}
