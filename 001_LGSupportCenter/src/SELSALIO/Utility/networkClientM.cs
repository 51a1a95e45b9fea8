/*
 * Wraps Windows helpers for opening a URL in a browser, asking WinINet whether the machine is
 * online, and launching an elevated remote-support process. openWebSite falls back through several
 * launch methods and returns true at the first one that starts without throwing.
 * requestRemoteService picks its client executable from the OS major version that pcHWInfo
 * exposes. Until a pcHWInfo has been constructed, that version is empty and the non-10 executable
 * is chosen.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;

namespace SELSALIO.Utility
{
	public class networkClientM
	{
		[DllImport("wininet.dll")]
		 private static extern bool InternetGetConnectedState(out int Description, int ReservedValue);
		 /// <summary>
		 /// Returns the first running process with the given name, or null when none exists.
		 /// </summary>
		 private static System.Diagnostics.Process IsExistProcess(string processName)
		{
			System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName(processName);
			foreach (System.Diagnostics.Process p in processes)
			{
				return p;
			}
			return null;
		}
		 public bool openWebSite(string urlAddress)
		{
			try	//레지스트리에 등록된 프로그램 중 오픈
			{
				string registryKeyPath = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\Classes\http\shell\open\command", "", null) as string;
				// When no default http handler is registered, the method skips to the direct
				// iexplore.exe attempt below.
				if (!string.IsNullOrEmpty(registryKeyPath) )//등록된 브라우저 확인 및 chrome 호출
				{
					if (registryKeyPath.Contains("chrome"))
					{
						Process.Start(new ProcessStartInfo
						{
							FileName = "chrome.exe",
							WindowStyle = ProcessWindowStyle.Maximized,
							Arguments = urlAddress
						});
					}
					else if( IsExistProcess("iexplore") == null)
					{
						Process.Start(new ProcessStartInfo
						{
							FileName = "iexplore.exe",
							WindowStyle = ProcessWindowStyle.Maximized,
							Arguments = urlAddress
						});
					}
					else
					{
						Process.Start(urlAddress);
					}
					return true;
				}
			}
			catch (Exception e)
			{
				LogWrite.WriteToLog(false, "[openWebSite]" + e.ToString());
			}

			// Reached when the registry value is missing or any launch above threw. Failures here
			// are not logged.
			try //iexplorer 호출
			{
				Process.Start("iexplore.exe", urlAddress);
				return true;
			}
			catch (Exception e)
			{
			}
			
			try //오픈시도
			{
				Process.Start(urlAddress);
				return true;
			}
			catch (Exception e) 
			{
				LogWrite.WriteToLog(false, "[openWebSite]" + e.ToString());
			}
			return false;
		}
		 public bool isInternetConnectionAPI()	//상단 API 포함한 인터넷 연결 확인
		{
			if (InternetGetConnectedState(out int Desc, 0))
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		 public bool requestRemoteService(string waitingNum)
		{
			bool invokeTag = false;
			string servicePath = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
			servicePath = System.IO.Path.Combine(servicePath, @"SELSALIO Software\SELSALIO Support Center\Cnesty");
			
			string osDetailVersionReady = pcHWInfo.OSDetailVer;
			// Version text such as "10.0.19045" splits to major "10", which selects the
			// nHcUser10.exe argument.
			string[] osDetailVersionDivided = osDetailVersionReady.Split('.');
			string majorVersion = osDetailVersionDivided[0].Trim();


			try
			{
				Process proc = new Process();
				ProcessStartInfo info = new ProcessStartInfo();
				info.UseShellExecute = true;
				info.CreateNoWindow = true;
				info.WorkingDirectory = servicePath;
				info.WindowStyle = ProcessWindowStyle.Hidden;
				info.FileName = "nHcService.exe";
				// The runas verb relies on UseShellExecute, set above, and requests elevation. If
				// the user declines the prompt, Start throws and the method returns false.
				info.Verb = "runas";
				if (majorVersion == "10")
				{
					info.Arguments = "nHcUser10.exe " + "203.0.113.10 1010 ";
				}
				else
				{
					info.Arguments = "nHcUser.exe " + "203.0.113.10 1010 ";
				}
				// The arguments end with the waiting number and the current Windows user name,
				// separated by spaces.
				string subWaitingNum = waitingNum + " " + Environment.UserName;
				info.Arguments += subWaitingNum;

				proc.StartInfo = info;

				proc.Start();
				proc.Dispose();
				invokeTag = true;
			}
			catch(Exception e)
			{
				LogWrite.WriteToLog(false, "[requestRemoteService]" + e.ToString());
				invokeTag = false;
			}

			return invokeTag;
		}

	}
}
