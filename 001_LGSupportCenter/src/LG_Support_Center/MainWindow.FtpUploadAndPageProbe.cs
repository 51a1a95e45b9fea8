/*
 * Uploads a collected log package to an FTP host, and probes a web page before showing it. Either
 * step switches the window's grids to an error view when it fails. upload creates a folder for the
 * package on the host and then sends the zip into it. ShowPage fetches the URL once itself and
 * navigates the embedded browser only after a response arrives.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Threading;
using SELSALIO.Utility;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Net;
using Microsoft.Win32;
using System.ServiceProcess;

namespace LG_Support_Center
{
	/// <summary>
	/// MainWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class MainWindow : Window
	{


		private async void upload(string uploadFile)
		{
			string folder;
			string fileName;
			string uploadfolder;
			// Takes the text after the last backslash, so "C:\logs\1234" gives "1234". With no
			// backslash, LastIndexOf returns -1 and the whole string is kept.
			folder = uploadFile.Substring(uploadFile.LastIndexOf('\\') + 1, uploadFile.Length - uploadFile.LastIndexOf('\\') - 1);
			fileName = folder;
			try
			{
				uploadfolder = hostUrl + "/" + folder;
				// Recorded before the directory is created, so it holds the target folder even if
				// creation then fails.
				createdFTPDir = uploadfolder;
				await FTPManager.createDirectory(uploadfolder);
				// The uploaded name comes from the same segment, e.g. "1234" becomes
				// "[AES]1234.zip". The upload is awaited only after the directory call completes.
				fileName = "[AES]" + fileName + ".zip";
				await FTPManager.fileUpload(fileName, uploadfolder);
			}
			catch (Exception ex)
			{

				// 서버로 전송실패

				this.Dispatcher.Invoke(() => {
					// A failure in either step hides the sending overlay and popup and shows only
					// the server-failure grid.
					GRID_BLACK_CURTAIN.Visibility = Visibility.Hidden;
					GRID_SENDING_LOG.Visibility = Visibility.Hidden;
					GRID_SERVER_FAIL.Visibility = Visibility.Visible;
					GRID_INTERNET_FAIL.Visibility = Visibility.Hidden;
					POPUP_SENDING_LOG.IsOpen = false;
				});
			}


		}

		private async void ShowPage(string url, System.Windows.Forms.WebBrowser targetWebView)
		{
			try
			{
				var request = (HttpWebRequest)WebRequest.Create(url);
				request.Timeout = 10000; //10 seconds
				// Timeout does not hold for an async request, so the wait is capped here and the
				// request aborted, which ends it with a WebException.
				var responseTask = request.GetResponseAsync();
				if (await System.Threading.Tasks.Task.WhenAny(responseTask, System.Threading.Tasks.Task.Delay(request.Timeout)) != responseTask)
					request.Abort();
				// HttpWebRequest raises WebException for error status codes as well, so only a
				// successful response reaches navigation. The browser then loads the URL itself in
				// a second request.
				using (var response = await responseTask)
				{
					this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => {
						webPage.Visibility = Visibility.Visible;
						targetWebView.Navigate(url);
					}));
					
				}
			}
			catch (WebException ex)
			{//server error
				// A failed probe, including one ended by the abort above, hides the browsing area
				// and shows the service-check grid instead.
				this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => {
					WEB_BRWSING_SPACE.Visibility = Visibility.Hidden;
					GRID_2nd_PARENT.Visibility = Visibility.Hidden;
					GRID_SERVICE_CHECK.Visibility = Visibility.Visible;
				}));
			}
		}
	}
}
