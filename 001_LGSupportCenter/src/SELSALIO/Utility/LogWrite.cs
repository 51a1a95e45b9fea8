/*
 * Sends timestamped log lines through the process-wide Trace listeners to a text file in the
 * current directory and to the console. Creating an instance adds both listeners and turns on
 * auto-flush, so the static WriteToLog methods reach the file only while such an instance is open.
 * CloseLog takes the listeners off again and closes them.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;


namespace SELSALIO.Utility
{
    public class LogWrite
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool AllocConsole();
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FreeConsole();

        /// <summary>
        /// Kept so that CloseLog removes exactly these two listeners from the shared
        /// Trace.Listeners collection.
        /// </summary>
        private TextWriterTraceListener fileListener;
        private ConsoleTraceListener consoleListener;

        /// <summary>
        /// File.CreateText truncates an existing file of the same name, so each new instance starts
        /// an empty log.
        /// </summary>
        public LogWrite(string LogFileName)
        {
            string logFilePath = Path.Combine(System.Environment.CurrentDirectory, LogFileName);
            //Add File Listener to catch the Trace
            fileListener = new TextWriterTraceListener(File.CreateText(logFilePath));
            consoleListener = new ConsoleTraceListener();
            Trace.Listeners.Add(fileListener);
            Trace.Listeners.Add(consoleListener);
            // Each WriteLine reaches the file at once instead of waiting in a buffer until close.
            Trace.AutoFlush = true; //Set Auto Flush            
        }

        public void CloseLog()
        {
            // Detaches the console, then removes and closes this logger's listeners and its file.
            FreeConsole();
            Trace.Listeners.Remove(fileListener);
            Trace.Listeners.Remove(consoleListener);
            fileListener.Close();
            consoleListener.Close();
        }

        /// <summary>
        /// Prefixes local time and a tag; for example, (false, "copy") writes "&lt;time&gt; :
        /// [FAIL] copy".
        /// </summary>
        public static void WriteToLog(bool isSuccess, string str)
        {
            if (isSuccess)
            {
                Trace.WriteLine(DateTime.Now.ToString() + " : [SUCCESS] " + str);
            }
            else
            {
                Trace.WriteLine(DateTime.Now.ToString() + " : [FAIL] " + str);
            }
        }

        /// <summary>
        /// Same format as the overload above, with no status tag between the time and the text.
        /// </summary>
        public static void WriteToLog(string str)
        {
            Trace.WriteLine(DateTime.Now.ToString() + " : " + str);
        }
    }
}
