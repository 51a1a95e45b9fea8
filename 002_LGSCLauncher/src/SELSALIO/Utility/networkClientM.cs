/*
 * Opens a web page, checks connectivity and launches a remote-service helper as separate
 * processes. openWebSite tries three launch methods in turn and returns true at the first that
 * starts without throwing. requestRemoteService starts an elevated, hidden helper and does not
 * wait for it; QuoteArgument shapes the caller-supplied values it passes.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Diagnostics;

namespace SELSALIO.Utility
{
    public class networkClientM
    {
        /// <summary>
        /// Native connectivity query. isInternetConnectionAPI discards the flags written to
        /// Description.
        /// </summary>
        [DllImport("wininet.dll")]

        private extern static bool InternetGetConnectedState(out int Description, int ReservedValue);

        /******************************************************************************************************/

        public bool openWebSite(String urlAddress)
        {
            // First attempt: a fixed browser executable with the URL as its argument. If it cannot
            // be started, control falls through to the next attempt.
            try
            {
                System.Diagnostics.Process.Start("iexplore.exe", urlAddress);
                return true;
            }
            catch (Exception ie)
            {
            }

            try
            {
                // Second attempt: the per-user http open command from the registry, with %1
                // replaced by the URL.
                string urlCommand = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\Classes\http\shell\open\command", "", null) as string;
                if (!String.IsNullOrEmpty(urlCommand))
                {
                    // The command is a program path, quoted or not, followed by its arguments.
                    string command = urlCommand.Replace("%1", urlAddress);
                    // Example: "\"b.exe\" -u %1" splits after the closing quote (index 7) into
                    // program b.exe and arguments "-u url", while unquoted "b.exe %1" splits at
                    // the first space. With no space, or a quote that is never closed, split is 0
                    // or less and the whole command becomes the program.
                    int split = command.StartsWith("\"") ? command.IndexOf('"', 1) + 1 : command.IndexOf(' ');
                    if (split <= 0) split = command.Length;
                    System.Diagnostics.Process.Start(command.Substring(0, split).Trim('"'), command.Substring(split).Trim());
                    return true;
                }

            }
            catch (Exception ie)
            {
            }

            try
            {
                // Last attempt: the shell opens the URL with its default handler.
                System.Diagnostics.Process.Start(urlAddress);
                return true;
            }
            catch (Exception e)
            {
            }
            return false;
        }
        /******************************************************************************************************/
        public bool isInternetConnectionAPI()
        {
            int desc;
            return InternetGetConnectedState(out desc, 0);
        }

        /// <summary>
        /// Starts the helper from the Cnesty folder under the current directory, hidden and with
        /// the runas verb, which needs UseShellExecute. If the helper is missing or elevation is
        /// refused, Start throws and false is returned. True only means the process started.
        /// </summary>
        public bool requestRemoteService(string waitingNum)
        {
            bool result = false;
            string modulePath = Environment.CurrentDirectory + "\\Cnesty";
            try
            {
                System.Diagnostics.Process nHcProc = new System.Diagnostics.Process();
                ProcessStartInfo info = new ProcessStartInfo();
                info.UseShellExecute = true;
                info.CreateNoWindow = true;
                info.WorkingDirectory = modulePath;
                info.WindowStyle = ProcessWindowStyle.Hidden;                
                info.FileName = "nHcService.exe";
                info.Verb = "runas";
                // Fixed leading arguments. The quoted waiting number and user name are appended
                // after the trailing space.
                info.Arguments = "nHcUser.exe 203.0.113.10 1010 ";
                string param = QuoteArgument(waitingNum) + " " + QuoteArgument(Environment.UserName);
                info.Arguments += param;

                nHcProc.StartInfo = info;
                nHcProc.Start();
                
                result = true;

            }
            catch (Exception err) {
                result = false;

            }
            return result;
        }

        /// <summary>
        /// Strips double quotes and trailing backslashes before wrapping, so the value stays one
        /// quoted argument; a trailing backslash would otherwise escape the closing quote. Example:
        /// ab"c\ becomes "abc", and null becomes "".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            string cleaned = (value ?? "").Replace("\"", "").TrimEnd('\\');
            return "\"" + cleaned + "\"";
        }
    }
}
