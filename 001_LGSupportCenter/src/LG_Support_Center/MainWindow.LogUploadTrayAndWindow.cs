/*
 * Sends a collected log file to remote servers and reports the result by raising StatusEvent with
 * "SEND_FAIL" or "SEND_COMPLETE". It also runs the window's timers, tray icon, window-message hook
 * and dump-folder watcher, and switches which panel is visible. serverUpload picks one of two
 * paths from the file name. A name containing "HDS_LGSC" only posts a JSON record, trying HTTPS
 * first and then plain HTTP. Any other file is announced with a start record, posted as a
 * multipart form (falling back to a url-encoded form built by FormUploadAscii), and confirmed with
 * an end record that carries the server's file id. UI changes go through Dispatcher.Invoke; the
 * tray icon built by makeTrayIcon is shared by the timer ticks and WndProc, and registry values
 * under the product key hold the popup counter and the last upload time.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Security.Cryptography;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using SELSALIO.Utility;
using System.Management;
using System.Resources;
using System.Security;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Drawing;
using System.ServiceProcess;
using System.Windows.Interop;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Serilog;

namespace LG_Support_Center
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Because this is async void, callers cannot await it or catch its exceptions, so
        /// StatusEvent is their only signal. Everything before the first await runs synchronously
        /// on the caller's thread, including the blocking WebClient calls. Exceptions thrown by
        /// statements outside the try blocks escape to the synchronization context instead of
        /// raising SEND_FAIL.
        /// </summary>
        private async void serverUpload(string uploadFile)
        {

            Log.Information("Upload File is " + uploadFile);
            // fileInfo supplies only the file name, whose extension-less form chooses the branch
            // and fills FolderName or LogType. For example, a file named HDS_LGSC_123.zip gives
            // "HDS_LGSC_123", which contains the marker, so only the CS branch runs.
            FileInfo fileInfo = new FileInfo(uploadFile);

            // Only the url-encoded fallback post in the catch block below uses this client; the
            // primary multipart post goes through getPostUploadRequest instead.
            HttpClient httpclient = new HttpClient();
            httpclient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            // response
            SELSALIO.SupportCenter.FileUploadResponse uploadResponse;



            // ware / cs
            if (System.IO.Path.GetFileNameWithoutExtension(fileInfo.Name).Contains("HDS_LGSC") == true)
            {
                // On the CS path only this JSON record is sent; the file's bytes are not posted,
                // and the method returns before reaching the multipart code.
                SELSALIO.SupportCenter.UploadCS constructResult;


                constructResult = new SELSALIO.SupportCenter.UploadCS();

                constructResult.UserNumber = SELSALIO.Utility.pcHWInfo.PCUserName;

                // This is local time; IsoDateTimeConverter writes it as ISO 8601 text in the JSON.
                constructResult.insert_date = DateTime.Now;

                constructResult.CountryCode = SELSALIO.LogController.SystemInfo.GetCountryIso2();

                // This is the same extension-less name that matched the marker, so the server
                // receives the archive's name without its extension.
                constructResult.FolderName = System.IO.Path.GetFileNameWithoutExtension(fileInfo.Name); // 파일명


                //기존 로그 업로드 프로세스가 UploadCS와 통신하도록 변경
                Log.Information("Starting upload with new architecture");

                string responseUri = "https://logupload.example:3322/api/ftpUpload";
                // The JSON is serialized once and reused unchanged by the HTTPS attempt and the
                // HTTP fallback.
                string jsonStr = JsonConvert.SerializeObject(constructResult, new IsoDateTimeConverter());

                // This flag is set only when the HTTPS attempt throws. WebClient also throws on a
                // non-success status code, so an error response triggers the fallback just as a
                // connection failure does.
                bool needToUseHttp = false;

                try
                {
                    // Each attempt builds its own WebClient with the same headers.
                    // UseDefaultCredentials sends the signed-in Windows user's credentials with
                    // the request.
                    var wc = new WebClient();
                    wc.Headers[HttpRequestHeader.ContentType] = "application/json";
                    wc.Headers[HttpRequestHeader.Accept] = "application/json";
                    wc.UseDefaultCredentials = true;

                    // UploadString sends a POST and blocks until the reply arrives. Whatever body
                    // comes back is only logged; it is not parsed or checked.
                    var respWeb = wc.UploadString(responseUri, jsonStr);
                    Log.Information(respWeb);
                }
                catch (Exception e)
                {
                    Log.Error("HTTP 프로그램 실행 - CS 프로세스 에러(https->http:3321)");
                    // The exception is not logged here, only a fixed message; setting the flag is
                    // what moves control to the plain-HTTP retry on the other port.
                    needToUseHttp = true;
                }

                //https가 사용하지 않으는 PC이면 전통적인 방식으로 진행(http 포트3321)
                //https 요청이 실패하여 needToUseHttp가 true인 경우에만 http 로직을 사용.
                if (needToUseHttp)
                {
                    try
                    {
                        var wc = new WebClient();
                        wc.Headers[HttpRequestHeader.ContentType] = "application/json";
                        wc.Headers[HttpRequestHeader.Accept] = "application/json";
                        wc.UseDefaultCredentials = true;

                        // This retries the same JSON at the same API path, over plain HTTP on a
                        // different port.
                        responseUri = "http://logupload.example:3321/api/ftpUpload";
                        var respWeb = wc.UploadString(responseUri, jsonStr);
                        Log.Information(respWeb);
                        Log.Information("HTTP 프로그램 실행 - CS 프로세스 정상 처리(http:3321)");
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, "HTTP 프로그램 실행 - CS 프로세스 에러(http:3321)");
                        // The method fails only when both transports have failed. It raises
                        // SEND_FAIL and returns, so the completion message below never runs.
                        StatusEvent(this, new System.ComponentModel.PropertyChangedEventArgs("SEND_FAIL"));
                        return;
                    }
                }

                // This point is reached after whichever attempt succeeded first, so SEND_COMPLETE
                // means one of the two posts was accepted.
                Log.Information("Upload To Server is completed.");
                StatusEvent(this, new System.ComponentModel.PropertyChangedEventArgs("SEND_COMPLETE"));
                return;
            }



            // For every other file, three steps run in a fixed order: a RefreshProgramState
            // record, the file post, and a StateEnd02 record. Any failure raises SEND_FAIL and
            // returns, so later steps never run and no state change is reported for a file that
            // was not sent.
            SELSALIO.SupportCenter.UploadTotal constructTotalResult;


            constructTotalResult = new SELSALIO.SupportCenter.UploadTotal();

            // LogName receives the machine name and PcName receives the user name; the end record
            // below uses the same pairing, so the two records match.
            constructTotalResult.LogName = SELSALIO.Utility.pcHWInfo.PCName;

            constructTotalResult.PcName = SELSALIO.Utility.pcHWInfo.PCUserName;

            constructTotalResult.LogType = System.IO.Path.GetFileNameWithoutExtension(fileInfo.Name);

            constructTotalResult.Service = SELSALIO.Utility.pcHWInfo.Manufacturer.ToUpper();

            // The e-mail field is built by appending a fixed domain to the Windows user name.
            constructTotalResult.Email = SELSALIO.Utility.pcHWInfo.PCUserName + "@corp.example";

            // The file's creation time is read from disk here and read again for the end record,
            // so both records carry the same timestamp as long as the file is unchanged.
            constructTotalResult.LogCreatedTime = System.IO.File.GetCreationTime(uploadFile);



            string jsonStrtt = JsonConvert.SerializeObject(constructTotalResult, new IsoDateTimeConverter());

            // This logs the creation time together with the full JSON sent as the start record.
            Log.Information(string.Format("StartTime: {0}, {1}", constructTotalResult.LogCreatedTime, jsonStrtt));

            // This is a separate blocking WebClient for the status server; its headers mirror the
            // CS branch.
            var wctt = new WebClient();
            wctt.Headers[HttpRequestHeader.ContentType] = "application/json";
            wctt.Headers[HttpRequestHeader.Accept] = "application/json";
            wctt.UseDefaultCredentials = true;
            string responseBaseUri = "http://203.0.113.10:12098";

            // The start URI is the base plus the ReceiveLGSCInstalLog2 route plus
            // "/RefreshProgramState". The end record below uses the same route with "/StateEnd02".
            string beforeResponseUri = responseBaseUri + "/api/ReceiveLGSCInstalLog2" + "/RefreshProgramState";
            string respWebString;
            try
            {
                // If this status post fails, the file is never uploaded.
                respWebString = wctt.UploadString(beforeResponseUri, jsonStrtt);
            }
            catch (Exception e)
            {
                Log.Error(e, "로그서버 상태 전송 실패");
                StatusEvent(this, new System.ComponentModel.PropertyChangedEventArgs("SEND_FAIL"));
                return;
            }
            Log.Information(respWebString);



            // HTTP POST Request
            HttpContent fileStreamContent = new StreamContent(File.OpenRead(uploadFile));

            // The body holds one part named "upfile" whose filename is the file's name with
            // extension; its content streams from the file opened just above.
            MultipartFormDataContent formData = new MultipartFormDataContent
            {
                { fileStreamContent, "upfile", System.IO.Path.GetFileName(uploadFile) }
            };

            //  Query string parameters
            string ftpUID = "lgscUserIsNotExisted";
            // Trim is used only for the emptiness test; a non-blank setting is passed untrimmed. A
            // blank or whitespace-only setting falls back to the placeholder id.
            if (String.IsNullOrEmpty(Properties.Settings.Default.FtpUserID.Trim()) == false)
            {
                ftpUID = Properties.Settings.Default.FtpUserID;
            }

            // The password follows the same rule: a blank setting sends the placeholder, and a
            // non-blank one is sent as stored.
            string ftpPW = "lgscUserIsNotExisted";
            if (String.IsNullOrEmpty(Properties.Settings.Default.FtpUserPW.Trim()) == false)
            {
                ftpPW = Properties.Settings.Default.FtpUserPW;
            }

            // 서버 업로드 시 URI에 파라미터 추가
            string serverPath = String.Format("{0}?ftp_send_id={1}&ftp_send_pw={2}", Properties.Settings.Default.FtpUploadServer, ftpUID, ftpPW);

            // The Uri is parsed outside any try, so a FtpUploadServer setting that is not an
            // absolute URI throws here before any upload is attempted.
            Uri uri = new Uri(serverPath);

            HttpResponseMessage response;

            try
            {
                // 로그파일 업로드시 OS 버전에 따라 기본 https(443)로 통신할 지, http(80)로 통신할 지 결정
                getPostUploadRequest getRequest = new getPostUploadRequest(serverPath);
                // An exception of any type from the primary post leads to the url-encoded retry
                // below, not directly to SEND_FAIL.
                response = await getRequest.Post(formData);
            }
            catch
            {
                //TLS 에러로 보임.
                Log.Information(String.Format("https 프로토콜 관련 에러로 인하여 TLS변경하여 다시 요청해 봅니다, 대상 서버 : {0}", Properties.Settings.Default.FtpUploadServer));
                // The retry opens a second stream on the same file, because the first one is still
                // owned by formData until it is disposed further down.
                Dictionary<string, HttpContent> data = new Dictionary<string, HttpContent>();
                data.Add("upfile", new StreamContent(File.OpenRead(uploadFile)));

                try
                {
                    // FormUploadAscii reads the whole file into memory and encodes it as Base64
                    // under "upfile". For example, the bytes 01 02 03 become "AQID". The empty
                    // file name means no "filename" field is added.
                    var content = new FormUrlEncodedContent(FormUploadAscii(serverPath, data, ""));

                    // Unlike the awaited primary post, GetAwaiter().GetResult() blocks the current
                    // thread until this fallback post completes.
                    HttpResponseMessage resultPost = httpclient.PostAsync(uri, content).GetAwaiter().GetResult();
                    response = resultPost;
                }
                catch (Exception e)
                {
                    Log.Error(e, "로그서버 업로드 실패");
                    // When the fallback also fails, both file streams are released before
                    // SEND_FAIL, so the file is not left open.
                    data["upfile"].Dispose();
                    formData.Dispose();
                    StatusEvent(this, new System.ComponentModel.PropertyChangedEventArgs("SEND_FAIL"));
                    return;
                }
                // On fallback success only the retry stream is released here; formData is disposed
                // just below on both paths.
                data["upfile"].Dispose();
            }
            // The archive's read stream is closed once posted, so SEND_COMPLETE can remove it.
            formData.Dispose();

            try
            {
                // The body is parsed before the status code is checked. A body that is not JSON
                // ends in SEND_FAIL through the catch, and a JSON error body still fails at the
                // status check.
                string responseContent = await response.Content.ReadAsStringAsync();

                uploadResponse = JsonConvert.DeserializeObject<SELSALIO.SupportCenter.FileUploadResponse>(responseContent);
            }
            catch
            {
                Log.Information("로그서버 업로드 실패");
                StatusEvent(this, new System.ComponentModel.PropertyChangedEventArgs("SEND_FAIL"));
                return;
            }

            // A reply that parses but carries an error status still stops the flow, so the end
            // record is sent only for accepted uploads.
            if (!response.IsSuccessStatusCode)
            {
                Log.Information("로그서버 업로드 실패");
                StatusEvent(this, new System.ComponentModel.PropertyChangedEventArgs("SEND_FAIL"));
                return;
            }

            // The end record repeats the start record's fields and adds the server-assigned
            // FileGuid as LogID and the file name with its extension.
            SELSALIO.SupportCenter.UploadTotal constructEndResult;


            constructEndResult = new SELSALIO.SupportCenter.UploadTotal();

            constructEndResult.LogName = SELSALIO.Utility.pcHWInfo.PCName;

            constructEndResult.PcName = SELSALIO.Utility.pcHWInfo.PCUserName;

            // FileGuid comes from the upload reply parsed above and links this end record to the
            // stored file.
            constructEndResult.LogID = uploadResponse.FileGuid;

            constructEndResult.LogType = System.IO.Path.GetFileNameWithoutExtension(fileInfo.Name);

            constructEndResult.Service = SELSALIO.Utility.pcHWInfo.Manufacturer.ToUpper();

            constructEndResult.Email = SELSALIO.Utility.pcHWInfo.PCUserName + "@corp.example";


            constructEndResult.LogCreatedTime = System.IO.File.GetCreationTime(uploadFile);

            constructEndResult.FileName = fileInfo.Name;



            string jsonEndStr = JsonConvert.SerializeObject(constructEndResult, new IsoDateTimeConverter());

            Log.Information(string.Format("EndTime: {0}, {1}", constructEndResult.LogCreatedTime, jsonEndStr));


            var wcEnd = new WebClient();

            wcEnd.Headers[HttpRequestHeader.ContentType] = "application/json";

            wcEnd.Headers[HttpRequestHeader.Accept] = "application/json";

            wcEnd.UseDefaultCredentials = true;


            // This targets the StateEnd02 endpoint on the same host and route as the start record.
            string tmpResponseUri = "http://203.0.113.10:12098/api/ReceiveLGSCInstalLog2" + "/StateEnd02";


            string respWebEnd;
            try
            {
                // If this final post fails, the upload itself has already succeeded, but the
                // caller still receives SEND_FAIL.
                respWebEnd = wcEnd.UploadString(tmpResponseUri, jsonEndStr);
            }
            catch (Exception e)
            {
                Log.Error(e, "로그서버 상태 전송 실패");
                StatusEvent(this, new System.ComponentModel.PropertyChangedEventArgs("SEND_FAIL"));
                return;
            }

            Log.Information(tmpResponseUri + respWebEnd + "로그서버 업로드 성공");
            // SEND_COMPLETE on this path is raised only after the start record, the file post and
            // the end record have all succeeded.
            StatusEvent(this, new System.ComponentModel.PropertyChangedEventArgs("SEND_COMPLETE"));
        }

        /// <summary>
        /// Form fields for a url-encoded post to url: each part's bytes as ASCII text (Base64), and
        /// fileName, when given, as the "filename" field.
        /// </summary>
        private Dictionary<string, string> FormUploadAscii(string url, Dictionary<string, HttpContent> data, string fileName)
        {
            // Every part is read fully and synchronously into memory before encoding. Passing a
            // data dictionary that already has a "filename" key together with a non-empty fileName
            // makes the later Add throw ArgumentException.
            Log.Information("ASCII form upload to " + url);
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (KeyValuePair<string, HttpContent> part in data)
            {
                // Each part's bytes become one Base64 string under the part's own key, so the form
                // has one field per part.
                form.Add(part.Key, Convert.ToBase64String(part.Value.ReadAsByteArrayAsync().GetAwaiter().GetResult()));
            }
            // An empty or null fileName skips the extra field; serverUpload always passes "", so
            // it never adds one.
            if (!String.IsNullOrEmpty(fileName))
            {
                form.Add("filename", fileName);
            }
            return form;
        }

        /// <summary>
        /// The timer is stopped first so the tick runs only once. The tick then forces the progress
        /// bar to full and replaces the sending panel and overlay with the completion panel.
        /// </summary>
        private void MAXTimer_Tick(object sender, EventArgs e)
        {
            MaxTimer.Stop();
            // Invoke runs the delegate on the window's thread and waits for it, whichever thread
            // raised the tick.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                                delegate
                                {
                                    PROGRESS_SENDING_LOG.Value = PROGRESS_SENDING_LOG.Maximum;
                                    GRID_BLACK_CURTAIN.Visibility = System.Windows.Visibility.Hidden;
                                    POPUP_SENDING_LOG.IsOpen = false;
                                    GRID_COMPLETE_SEND_LOG.Visibility = System.Windows.Visibility.Visible;
                                    GRID_SENDING_LOG.Visibility = System.Windows.Visibility.Hidden;
                                }
                            ));
        }

        /// <summary>
        /// Nothing in this handler stops the timer. WPF's RangeBase coerces Value to Maximum, so
        /// further ticks leave the bar full.
        /// </summary>
        private void ResetTimer_Tick(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                                            new Action(delegate { PROGRESS_RESET.Value += 0.5; }));
        }

        /// <summary>
        /// The check comes before the increment, so the tick that sees 50 stops the timer and still
        /// adds 0.5. Starting from 0, 100 ticks reach 50, and the 101st tick stops the timer and
        /// leaves 50.5 unless Maximum coerces it lower.
        /// </summary>
        private void AutoDiagnoiseTimer_Tick(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                                            new Action(delegate
                                            {
                                                if (PROGRESS_RESET1.Value >= 50)
                                                {
                                                    AutoDiagnoiseTimer.Stop();
                                                }
                                                PROGRESS_RESET1.Value += 0.5;

                                            }));
        }

        /// <summary>
        /// This uses the same stop-then-increment pattern as AutoDiagnoiseTimer_Tick, applied to
        /// PROGRESS_RESET2.
        /// </summary>
        private void ProblemSolveTimer_Tick(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                                            new Action(delegate
                                            {
                                                if (PROGRESS_RESET2.Value >= 50)
                                                {
                                                    ProblemSolveTimer.Stop();
                                                }
                                                PROGRESS_RESET2.Value += 0.5;
                                            }));
        }

        /// <summary>
        /// This is a one-shot tick. It replaces BalloonTipText for good, so later balloons from
        /// PopupAlarmTimer_Tick or WndProc show this period text until makeTrayIcon rebuilds the
        /// icon.
        /// </summary>
        private void PeriodInfoTimer_Tick(object sender, EventArgs e)
        {
            m_notify.BalloonTipText = m_ResourceManager.GetString("STRING_TRAYICON_DESC_PERIOD");
            m_notify.ShowBalloonTip(10000);
            PeriodInfoTimer.Stop();
        }

        /// <summary>
        /// This shows whatever BalloonTipText is current at the time, stopping first so it fires
        /// once.
        /// </summary>
        private void PopupAlarmTimer_Tick(object sender, EventArgs e)
        {
            PopupAlarmTimer.Stop();
            m_notify.ShowBalloonTip(10000);
        }

        /// <summary>
        /// This is a one-shot tick that finds the window titled "LGSCLauncher" and sends it the
        /// same message three times.
        /// </summary>
        private void StartTimer_Tick(object sender, EventArgs e)
        {
            StartTimer.Stop();
            IntPtr handle = FindWindow(null, "LGSCLauncher");
            SendMessage(handle, 1125, 1, 0);
            SendMessage(handle, 1125, 1, 0);
            SendMessage(handle, 1125, 1, 0);
        }

        /// <summary>
        /// This returns to the main screen. It shows GRID_MAIN, its parent grid, the navigation
        /// menu and the home button, hides every other panel and overlay, and disables
        /// BTN_ADSS_SOLVE. Because the work is wrapped in Dispatcher.Invoke, the method can be
        /// called from any thread.
        /// </summary>
        public void BackToHomeGUI()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                                            new Action(delegate
                                            {
                                                WEB_BRWSING_SPACE.Visibility = Visibility.Hidden;
                                                GRID_2nd_PARENT.Visibility = Visibility.Visible;
                                                GRID_MAIN.Visibility = Visibility.Visible;
                                                GRID_SIMPLE_SOLUTION.Visibility = Visibility.Hidden;
                                                GRID_MYPC_INFO.Visibility = Visibility.Hidden;
                                                GRID_REMOTE_RESERVE.Visibility = Visibility.Hidden;
                                                GRID_PC_OPTIMIZE.Visibility = Visibility.Hidden;
                                                GRID_CUSTOMER_VOICE.Visibility = Visibility.Hidden;
                                                GRID_SERVER_FAIL.Visibility = Visibility.Hidden;
                                                GRID_SERVICE_CHECK.Visibility = Visibility.Hidden;
                                                GRID_INTERNET_FAIL.Visibility = Visibility.Hidden;

                                                GRID_REMOTE_SERVICE_START.Visibility = Visibility.Hidden;
                                                GRID_TELEPHONE_RESERVE.Visibility = Visibility.Hidden;
                                                GRID_EMAIL_RESERVE.Visibility = Visibility.Hidden;
                                                GRID_BLACK_CURTAIN.Visibility = Visibility.Hidden;

                                                GRID_DT_SIMPLE_ACTION.Visibility = Visibility.Hidden;
                                                GRID_RESET_COMPLETE.Visibility = Visibility.Hidden;
                                                GRID_COMPLETE_SEND_LOG.Visibility = Visibility.Hidden;
                                                IMG_TITLE_FAQ.Visibility = Visibility.Hidden;
                                                BTN_HOME8.Visibility = Visibility.Visible;
                                                GRID_NAVI_MENU.Visibility = Visibility.Visible;
                                                GRID_WEB_BROWSING_SPACE.Visibility = Visibility.Hidden;
                                                BTN_ADSS_SOLVE.IsEnabled = false;
                                                TXT_RESULT_ADSS_SELF_PROB_DESC4.Visibility = Visibility.Hidden;
                                                // webPage is null until the browser view exists.
                                                // When it does exist, WebSpace navigates to a blank
                                                // page so the previous page is unloaded, and the
                                                // view is hidden.
                                                if (webPage != null)
                                                {
                                                    WebSpace.Navigate("about:blank");
                                                    webPage.Visibility = Visibility.Hidden;
                                                }
                                            }));
        }

        /// <summary>
        /// Returns true when any entry in miniDMPDir was created after the stored LogUploadDate.
        /// For example, a dump created five minutes after the stored time returns true. Every
        /// failure is swallowed and yields false: a missing key (null registryKey), a missing
        /// value, or a date that cannot be parsed.
        /// </summary>
        private bool IsLogNeedToUpload()
        {
            //# 2019-07-05
            //# 로그를 최근에 업로드 했나요?  
            //## 안했다(Yes), BSOD 로그 팝업
            //## 했다(No), BSOD 로그 팝업 X

            RegistryKey registryKey = null;
            try
            {
                // This reads the .DEFAULT user hive, not the current user's hive, and opens it
                // read-only.
                registryKey = Microsoft.Win32.Registry.Users.OpenSubKey(".DEFAULT\\Software\\LGE\\SELSALIO Support Center\\Info", false);
                string value = registryKey.GetValue("LogUploadDate").ToString();

                // Convert.ToDateTime parses the stored text using the current culture.
                DateTime lastLogDateTime = Convert.ToDateTime(value);

                if (Directory.Exists(miniDMPDir))
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(miniDMPDir);
                    // GetFileSystemInfos lists subdirectories as well as files, so a folder
                    // created after the stored time also returns true.
                    FileSystemInfo[] fileList = directoryInfo.GetFileSystemInfos();

                    foreach (FileSystemInfo file in fileList)
                    {
                        DateTime creationTime = file.CreationTime;

                        // The comparison is strict, so an entry created at exactly the stored time
                        // does not count as new.
                        if (DateTime.Compare(creationTime, lastLogDateTime) > 0)
                            return true;
                    }
                }
            }
            catch (Exception ee)
            {
            }
            finally
            {
                // The key is closed on every path, including the early return from inside the
                // loop.
                if (registryKey != null)
                {
                    registryKey.Close();
                }
            }

            // This false is also the result when the dump folder is missing or empty.
            return false;
        }

        /// <summary>
        /// NetworkChange can raise this event outside the UI thread, so every control change is
        /// marshalled through Dispatcher.Invoke.
        /// </summary>
        private void NetworkAvailabilityChangeHandler(object sender, NetworkAvailabilityEventArgs e)
        {
            if (e.IsAvailable) //The network is available.
            {
                this.Dispatcher.Invoke(new Action(delegate ()
                {
                    GRID_INTERNET_FAIL.Visibility = Visibility.Hidden;
                    GRID_2nd_PARENT.Visibility = Visibility.Visible;
                    // The web view is shown again only when the feedback screen or the
                    // remote-reserve panel is on display.
                    if (IMG_IMPROVE_OPINION.IsVisible || GRID_REMOTE_RESERVE.IsVisible)
                    {
                        webPage.Visibility = Visibility.Visible;
                    }
                    IsInternetConnected = true;

                    // This call is already on the dispatcher thread, so the nested Invoke runs
                    // inline. It marks the network check item as passed by hiding its wait image
                    // and confirm button and showing its OK image.
                    Dispatcher.Invoke(new Action(delegate ()
                    {
                        IMAGE_DIAGNOSE_WAIT_05.Visibility = Visibility.Hidden;
                        BTN_ADSS_PROB05_CONFIRM.Visibility = Visibility.Hidden;
                        IMG_ADSS_CHECK05_OK.Visibility = Visibility.Visible;
                    }));
                }));
            }
            else
            {
                // While offline, the internet-fail panel replaces the main parent grid.
                // IsInternetConnected becomes false, so the navigation click handlers call
                // UIBlockInternet instead of switching panels.
                this.Dispatcher.Invoke(new Action(delegate ()
                {
                    if (IMG_IMPROVE_OPINION.IsVisible || GRID_REMOTE_RESERVE.IsVisible)
                    {
                        webPage.Visibility = Visibility.Hidden;
                    }
                    GRID_INTERNET_FAIL.Visibility = Visibility.Visible;
                    GRID_2nd_PARENT.Visibility = Visibility.Hidden;
                    IsInternetConnected = false;
                }));
            }
        }

        /// <summary>
        /// Each call builds a new context menu and a new NotifyIcon. The previous icon is hidden
        /// and disposed first so the tray does not keep two icons. WndProc calls this again on the
        /// taskbar-restart message.
        /// </summary>
        private void makeTrayIcon()
        {
            m_ContextMenu = new System.Windows.Forms.ContextMenu();
            m_MenuProgramExit = new System.Windows.Forms.MenuItem();
            m_MenuShowWindow = new System.Windows.Forms.MenuItem();
            m_MenuProgramInfo = new System.Windows.Forms.MenuItem();
            m_MenuSeparator = new System.Windows.Forms.MenuItem();

            if (m_notify != null)
            {
                m_notify.Visible = false;
                m_notify.Dispose();
            }
            m_notify = new System.Windows.Forms.NotifyIcon();

            //창정보보기
            m_MenuProgramInfo.Index = 0;

            // Menu captions come from m_ResourceManager, so they follow the resource culture.
            m_MenuProgramInfo.Text = m_ResourceManager.GetString("STRING_TRAYICON_TEXT_A");
            m_MenuProgramInfo.Click += new System.EventHandler(MenuStartupInfo_Click);

            // In WinForms menus, a MenuItem whose text is "-" is drawn as a separator line.
            m_MenuSeparator.Index = 1;
            m_MenuSeparator.Text = "-";

            //창열기
            m_MenuShowWindow.Index = 2;

            m_MenuShowWindow.Text = m_ResourceManager.GetString("STRING_TRAYICON_TEXT_B");
            m_MenuShowWindow.Click += new System.EventHandler(ProgramShowWindow_Click);

            m_MenuProgramExit.Index = 3;
            m_MenuProgramExit.Text = m_ResourceManager.GetString("STRING_TRAYICON_TEXT_C");
            m_MenuProgramExit.Click += new System.EventHandler(MenuProgramExit_Click);

            // The items are added in the same order as their Index values.
            m_ContextMenu.MenuItems.Add(m_MenuProgramInfo);
            m_ContextMenu.MenuItems.Add(m_MenuSeparator);
            m_ContextMenu.MenuItems.Add(m_MenuShowWindow);
            m_ContextMenu.MenuItems.Add(m_MenuProgramExit);

            // The privacy-policy text is also set here, so every rebuild reloads it from
            // resources.
            TXT_PRIVACY_POLICY.Text = m_ResourceManager.GetString("STRING_PRIVACY_POLICY");

            System.Drawing.Icon m_Icon = (System.Drawing.Icon)m_ResourceManager.GetObject("LGSupportCenter");
            // The Icon constructor with a size picks the resource icon image closest to the system
            // small-icon size.
            m_notify.Icon = new System.Drawing.Icon(m_Icon, System.Windows.Forms.SystemInformation.SmallIconSize);

            m_notify.Text = m_ResourceManager.GetString("STRING_TITLE");

            m_notify.ContextMenu = m_ContextMenu;
            // Double-clicking the tray icon calls the same handler as the "show window" menu item.
            m_notify.DoubleClick += new System.EventHandler(ProgramShowWindow_Click);

            m_notify.Visible = true; // 인디케이터 아이콘을 시스템 트레이에 넣는다 팝업한다.

            m_notify.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            m_notify.BalloonTipText = m_ResourceManager.GetString("STRING_TRAYICON_DESC");
            m_notify.BalloonTipTitle = m_ResourceManager.GetString("STRING_TITLE");
            m_notify.BalloonTipClicked += new System.EventHandler(m_notify_BalloonTipClicked);

            // CreateSubKey opens the key for writing and creates it if needed. A missing
            // IsPopupOnce value reads as 0, since Convert.ToInt32(null) is 0.
            using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey("Software\\LGE\\SELSALIO Support Center"))
            {
                if (regKey != null)
                {
                    // Trace: a stored 0 becomes 1 and starts PopupAlarmTimer. Later calls show the
                    // balloon immediately only on every hundredth count (100, 200, and so on) and
                    // only while OnceClickPopup is absent.
                    int isPopupOnce = Convert.ToInt32(regKey.GetValue("IsPopupOnce"));
                    isPopupOnce++;
                    if (isPopupOnce == 1)
                    {
                        PopupAlarmTimer.Start();
                    }
                    else if (isPopupOnce > 1 &&
                        regKey.GetValue("OnceClickPopup") == null &&
                        isPopupOnce % 100 == 0)
                    {
                        m_notify.ShowBalloonTip(10000);
                    }
                    // The counter is written back as a DWORD on every call, so rebuilds after a
                    // taskbar restart also advance it.
                    regKey.SetValue("IsPopupOnce", isPopupOnce, Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
        }

        /// <summary>
        /// This is the first point at which the window has an HWND, so the hook is attached here to
        /// receive messages sent to the window.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // Get this window's handle
            var hwndSource = PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource;

            // Add a hook to listen for window messages
            if (hwndSource != null)
            {
                hwndSource.AddHook(WndProc);
            }
        }

        /// <summary>
        /// The method always returns IntPtr.Zero and never sets handled, so every message,
        /// including those acted on here, continues to WPF's default processing. Message 537 is
        /// matched and ignored.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case 537:
                    break;
                // wParam 1 restores and shows the window. wParam 2 shows the balloon only while
                // IsPopupOnce equals 1. Any other wParam is ignored.
                case App.WM_WINDOWNORMAL:
                    switch (wParam.ToInt32())
                    {
                        case 1:
                            // USER1:APP SHOW

                            this.Dispatcher.Invoke(new Action(delegate ()
                            {
                                // The tray icon is made visible again before the window is
                                // restored, and the window is put back in the taskbar.
                                m_notify.Visible = true;
                                this.Visibility = Visibility.Visible;
                                WindowState = WindowState.Normal;
                                ShowInTaskbar = true;
                                if (IMG_IMPROVE_OPINION.IsVisible || GRID_REMOTE_RESERVE.IsVisible)
                                {
                                    webPage.Visibility = Visibility.Visible;
                                }
                                Show();
                            }));
                            break;
                        case 2:
                            // USER2:FORCE ENABLE EVENT FOR ADMIN RIGHTS
                            // ADMIN PERMISSION IS ONLY allowed MESSAGE
                            this.Dispatcher.Invoke(new Action(delegate ()
                            {
                                // The key is opened read-only here; a missing key means no balloon
                                // is shown.
                                using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey("Software\\LGE\\SELSALIO Support Center", false))
                                {
                                    if (regKey != null)
                                    {
                                        int isPopupOnce = Convert.ToInt32(regKey.GetValue("IsPopupOnce"));
                                        if (isPopupOnce == 1)
                                        {
                                            m_notify.ShowBalloonTip(10000);
                                        }
                                    }
                                }
                            }));
                            break;
                    }
                    break;
                default:
                    // s_uTaskbarRestart is a field, not a constant, so C# cannot use it as a case
                    // label; it is compared here instead. When it matches, the tray icon is
                    // rebuilt.
                    if (msg == s_uTaskbarRestart)
                    {
                        makeTrayIcon();
                    }
                    break;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// When the window does not start minimized, StartTimer is started so the launcher is
        /// messaged once. The handler then fills the PC-info fields and the localized popup and
        /// checklist texts. DiskType[0] and DiskSize[0] need at least one entry, or indexing
        /// throws.
        /// </summary>
        private void MainFrm_Loaded(object sender, RoutedEventArgs e)
        {
            //스타트 업 여부로 출력 시간 선정
            if (StartMinimized == false)
            {
                StartTimer.Start();
            }

            TXT_COMP_NAME.Text = SELSALIO.Utility.pcHWInfo.PCName;

            TXT_USER_NAME.Text = pcHWInfo.PCUserName;

            TXT_BIOS_VER.Text = pcHWInfo.BIOSVer;

            TXT_OS_NAME.Text = SELSALIO.Utility.pcHWInfo.OSVer;

            TXT_OS_DETAIL_VER.Text = SELSALIO.Utility.pcHWInfo.OSDetailVer;

            TXT_SYS_MODEL_NAME.Text = pcHWInfo.SystemModelName;

            TXT_MANUFAUTURER.Text = pcHWInfo.Manufacturer;

            TXT_SN_NUM.Text = SELSALIO.Utility.pcHWInfo.SN;

            TXT_CPU_INFO.Text = SELSALIO.Utility.pcHWInfo.CPUInfo;

            TXT_OS_TYPE.Text = SELSALIO.Utility.pcHWInfo.SystemKind;

            TXT_HDD_TYPE.Text = SELSALIO.Utility.pcHWInfo.DiskType[0];

            TXT_DISK_SIZE.Text = SELSALIO.Utility.pcHWInfo.DiskSize[0];

            TXT_RAM.Text = SELSALIO.Utility.pcHWInfo.MemorySize;

            TXT_POPUP_LOG_AGREE_TITLE.Text = m_ResourceManager.GetString("STRING_NOTICE");

            TXT_POPUP_LOG_AGREE_DESC.Text = m_ResourceManager.GetString("STRING_LOG_AGREE");

            TXT_POPUP_LOG_BREAK_DESC.Text = m_ResourceManager.GetString("STRING_LOG_POPUP_NOTICE");

            TXT_POPUP_LOG_BREAK_TITLE.Text = m_ResourceManager.GetString("STRING_NOTICE");

            TXT_POPUP_REMOTE_AGREE_DESC.Text = m_ResourceManager.GetString("STRING_REMOTE_AGREE");

            TXT_POPUP_REMOTE_AGREE_TITLE.Text = m_ResourceManager.GetString("STRING_NOTICE");

            TXT_POPUP_RESET_DESC.Text = m_ResourceManager.GetString("STRING_OPTIMIZE_CONFIRM");

            TXT_POPUP_RESET_TITLE.Text = m_ResourceManager.GetString("STRING_CONFIRM");

            TXT_POPUP_RESET_DESC1.Text = m_ResourceManager.GetString("STRING_RESET_CONFIRM");

            TXT_POPUP_RESET_TITLE1.Text = m_ResourceManager.GetString("STRING_CONFIRM");

            TXT_POPUP_VER.Text = m_ResourceManager.GetString("STRING_VERSION");

            TXT_POPUP_WAITNUM_DESC.Text = m_ResourceManager.GetString("STRING_WAITINGNUM_NOTICE");

            TXT_POPUP_WAITNUM_TITLE.Text = m_ResourceManager.GetString("STRING_NOTICE");

            TXT_POPUP_RESETTING_NOTICE.Text = m_ResourceManager.GetString("STRING_RESETTING_NOTICE");

            TXT_POPUP_RESETING_DESC.Text = m_ResourceManager.GetString("STRING_RESETTING_DESC");

            TXT_AD_CK_01.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_TITLE_01");
            TXT_AD_CK_02.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_TITLE_02");
            TXT_AD_CK_03.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_TITLE_03");
            TXT_AD_CK_04.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_TITLE_04");
            TXT_AD_CK_05.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_TITLE_05");
            TXT_AD_CK_06.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_TITLE_06");

            TXT_SS_CK_01.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_01");
            TXT_SS_CK_02.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_02");
            TXT_SS_CK_03.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_03");
            TXT_SS_CK_04.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_04");
            TXT_SS_CK_05.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_05");
            TXT_SS_CK_06.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_06");
            TXT_SS_CK_07.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_07");
            TXT_SS_CK_08.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_08");

            TXT_RESULT_ADSS_SOLVE_Low.Text = m_ResourceManager.GetString("STRING_RESULT_ADSS_SOLVE_LOW");
            TXT_RESULT_ADSS_SELF_PROB_DESC4.Visibility = Visibility.Hidden;

            LogCollector.WriteUseDate();
        }

        /// <summary>
        /// Returns DateTime.MaxValue when the key is absent. If the key exists but has no UsedDate
        /// value, Convert.ToDateTime(null) returns DateTime.MinValue instead.
        /// </summary>
        public DateTime readUsedDate()
        {
            DateTime usedDate = DateTime.MaxValue;

            using (RegistryKey regKey = Registry.Users.OpenSubKey(".DEFAULT\\Software\\LGE\\SELSALIO Support Center\\Info", false))
            {
                if (regKey != null)
                {
                    // 최초 사용일자 조회
                    usedDate = Convert.ToDateTime(regKey.GetValue("UsedDate"));
                }
            }
            return usedDate;
        }

        /// <summary>
        /// The watcher field is replaced by a new instance. The path must name an existing
        /// directory, or setting Path throws ArgumentException.
        /// </summary>
        public void CreateFileWatcher(string path)
        {
            // Create a new FileSystemWatcher and set its properties.
            watcher = new FileSystemWatcher();
            watcher.Path = path;
            /* Watch for changes in LastWrite times, and the renaming of files or directories;
               a dump that is only read raises nothing. */
            watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite;
            // Only watch dump files.
            watcher.Filter = "*.dmp";

            // Add event handlers.
            watcher.Changed += new FileSystemEventHandler(BSODFileOnChanged);
            // Both Created and Changed open the log notice. Writing one new dump can raise Created
            // followed by several Changed events, and each one calls PopupForLogNotice(true).
            watcher.Created += new FileSystemEventHandler(BSODFileOnCreated);

            // Begin watching.
            watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// FileSystemWatcher raises events on thread-pool threads, so the popup is opened through
        /// the window's dispatcher.
        /// </summary>
        private void BSODFileOnChanged(object source, FileSystemEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(delegate ()
            {
                PopupForLogNotice(true);
            }));
        }

        private void BSODFileOnCreated(object source, FileSystemEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(delegate ()
            {
                PopupForLogNotice(true);
            }));
        }

        private static void OnRenamed(object source, RenamedEventArgs e)
        {
            // Specify what is done when a file is renamed.
            Console.WriteLine("File: {0} renamed to {1}", e.OldFullPath, e.FullPath);
        }

        /// <summary>
        /// The close button hides the window instead of closing it. It first closes the version
        /// popup, then resets the screen to home, hides the web view and frees memory, so the app
        /// stays available from the tray.
        /// </summary>
        private void BTN_EXIT_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(delegate ()
            {
                if (POPUP_VERSION.IsOpen)
                {
                    POPUP_VERSION.StaysOpen = false;
                    POPUP_VERSION.IsOpen = false;
                }
            }));

            BackToHomeGUI();
            Hide();
            if (webPage != null)
            {
                webPage.Visibility = Visibility.Hidden;
            }
            freeUnusedMemory();
        }

        /// <summary>
        /// Dragging is allowed only when no overlay or modal popup is showing, and only inside a
        /// strip 614 wide and 60 high at the window's top-left. For example, a press at (300,30)
        /// drags the window and one at (300,70) does not. The sending-log popup then takes focus
        /// back so it stays in front.
        /// </summary>
        private void MainFrm_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (GRID_BLACK_CURTAIN.Visibility != Visibility.Visible && POPUP_GRID_BLACK.IsOpen == false)
            {
                System.Windows.Point location = e.GetPosition(this);
                if (location.X > 0 && location.X < 614 && location.Y > 0 && location.Y < 60)
                {
                    this.DragMove();
                }
            }

            if (POPUP_SENDING_LOG.IsOpen)
            {
                IntPtr popupHandle = GetHwnd(POPUP_SENDING_LOG);
                SetFocus(popupHandle);
            }
        }

        private void BTN_MIN_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// When offline, UIBlockInternet is called instead of switching panels. When online, the
        /// notebook simple-action panel is shown, the navigation marks simple action as current,
        /// the category tab images are set, and any ADSS result panels are hidden.
        /// </summary>
        private void BTN_SIMPLE_METHOD_Click(object sender, RoutedEventArgs e)
        {
            if (IsInternetConnected == false)
            {
                UIBlockInternet();
                return;
            }
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                    delegate
                    {
                        GRID_MAIN.Visibility = System.Windows.Visibility.Hidden;
                        GRID_SIMPLE_ACTION.Visibility = System.Windows.Visibility.Visible;
                        GRID_ADSS_ACTION.Visibility = System.Windows.Visibility.Hidden;
                        GRID_MYPC_INFO.Visibility = System.Windows.Visibility.Hidden;
                        GRID_REMOTE_RESERVE.Visibility = System.Windows.Visibility.Hidden;
                        GRID_PC_OPTIMIZE.Visibility = System.Windows.Visibility.Hidden;
                        GRID_CUSTOMER_VOICE.Visibility = System.Windows.Visibility.Hidden;
                        GRID_REMOTE_SERVICE_START.Visibility = System.Windows.Visibility.Hidden;
                        GRID_TELEPHONE_RESERVE.Visibility = System.Windows.Visibility.Hidden;
                        GRID_EMAIL_RESERVE.Visibility = System.Windows.Visibility.Hidden;
                        GRID_SIMPLE_SOLUTION.Visibility = System.Windows.Visibility.Visible;
                        GRID_NT_SIMPLE_ACTION.Visibility = System.Windows.Visibility.Visible;
                        GRID_DT_SIMPLE_ACTION.Visibility = System.Windows.Visibility.Hidden;
                        GRID_NT_FAQ_ACTION.Visibility = System.Windows.Visibility.Hidden;
                        GRID_DT_FAQ_ACTION.Visibility = System.Windows.Visibility.Hidden;
                        IMG_TITLE_SIMPLE_ACTION.Visibility = System.Windows.Visibility.Visible;
                        IMG_TITLE_FAQ.Visibility = System.Windows.Visibility.Hidden;
                        BTN_NAVI_SIMPLE_ACTION.Visibility = Visibility.Hidden;
                        IMG_NAVI_SIMPLE_ACTION.Visibility = Visibility.Visible;
                        BTN_NAVI_ADSS.Visibility = Visibility.Visible;
                        IMG_NAVI_SYSTEM_ADSS.Visibility = Visibility.Hidden;
                        IMG_NAVI_FAQ.Visibility = Visibility.Hidden;
                        IMG_NT_CATEGORY.Source = new BitmapImage(new Uri(@"pack://application:,,,/Resources/tab_notebook_nor.png"));
                        IMG_DT_CATEGORY.Source = new BitmapImage(new Uri(@"pack://application:,,,/Resources/tab_desktop_sel.png"));
                        GRID_RESULT_ADSS_FIND_PROB.Visibility = Visibility.Hidden;
                        GRID_RESULT_ADSS_SOLVE_PROB.Visibility = Visibility.Hidden;
                        GRID_RESULT_ADSS_SELF_SOLVE_PROB.Visibility = Visibility.Hidden;
                        GRID_RESULT_ADSS_SELF_FIND_PROB.Visibility = Visibility.Hidden;
                        BTN_ADSS_SOLVE.IsEnabled = false;
                        BTN_BACK.Visibility = Visibility.Hidden;
                        CKBOX_RESTART_AGREE.Visibility = Visibility.Hidden;
                    }));
        }
       
        /// <summary>
        /// Each click toggles the version popup. It opens at the mouse with StaysOpen set to true,
        /// and the next click closes it.
        /// </summary>
        private void BTN_VERSION_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(delegate ()
            {
                if (!POPUP_VERSION.IsOpen)
                {
                    POPUP_VERSION.Placement = System.Windows.Controls.Primitives.PlacementMode.Mouse;

                    POPUP_VERSION.StaysOpen = true;

                    POPUP_VERSION.IsOpen = true;
                }
                else
                {
                    POPUP_VERSION.StaysOpen = false;
                    POPUP_VERSION.IsOpen = false;
                }
            }));
        }

        private void BTN_REMOTE_RESERVE_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// This is blocked while offline. When online, it shows the PC-info panel with the
        /// remote-start subpanel, unchecks the agreement box and clears the waiting number so each
        /// visit starts blank.
        /// </summary>
        private void BTN_REMOTE_SERVICE_START_Click(object sender, RoutedEventArgs e)
        {
            if (IsInternetConnected == false)
            {
                UIBlockInternet();
                return;
            }
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                    delegate
                    {
                        GRID_MAIN.Visibility = System.Windows.Visibility.Hidden;
                        GRID_SIMPLE_SOLUTION.Visibility = System.Windows.Visibility.Hidden;
                        GRID_MYPC_INFO.Visibility = System.Windows.Visibility.Visible;
                        GRID_REMOTE_RESERVE.Visibility = System.Windows.Visibility.Hidden;
                        GRID_PC_OPTIMIZE.Visibility = System.Windows.Visibility.Hidden;
                        GRID_CUSTOMER_VOICE.Visibility = System.Windows.Visibility.Hidden;
                        GRID_REMOTE_SERVICE_START.Visibility = System.Windows.Visibility.Visible;
                        GRID_TELEPHONE_RESERVE.Visibility = System.Windows.Visibility.Hidden;
                        GRID_EMAIL_RESERVE.Visibility = System.Windows.Visibility.Hidden;
                        GRID_MYPC_HW.Visibility = Visibility.Hidden;
                        BTN_NAVI_MYPC_HW.Visibility = Visibility.Visible;
                        BTN_NAVI_REMOTE_START.Visibility = Visibility.Hidden;
                        IMG_REMOTE_START.Visibility = System.Windows.Visibility.Visible;
                        IMG_MYPC_HW.Visibility = Visibility.Hidden;
                        CKBOX_REMOTE_AGREE.IsChecked = false;
                        TXTBOX_WAITING_NUM.Clear();
                    }));
        }

        private void GRID_MYPC_INFO_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
        }

        /// <summary>
        /// The three home buttons all call BackToHomeGUI, so they reset the screen in the same way.
        /// </summary>
        private void BTN_HOME1_Click(object sender, RoutedEventArgs e)
        {
            BackToHomeGUI();
        }

        private void BTN_HOME_Click(object sender, RoutedEventArgs e)
        {
            BackToHomeGUI();
        }

        private void BTN_HOME3_Click(object sender, RoutedEventArgs e)
        {
            BackToHomeGUI();
        }

        /// <summary>
        /// Unlike the simple-method and remote-start buttons, this handler does not check the
        /// connection. It shows the PC-info panel with the hardware subpanel and swaps the
        /// navigation images to match.
        /// </summary>
        private void BTN_SHOW_PC_INFO_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                    delegate
                    {
                        GRID_MAIN.Visibility = System.Windows.Visibility.Hidden;
                        GRID_SIMPLE_SOLUTION.Visibility = System.Windows.Visibility.Hidden;
                        GRID_MYPC_INFO.Visibility = System.Windows.Visibility.Visible;
                        GRID_REMOTE_RESERVE.Visibility = System.Windows.Visibility.Hidden;
                        GRID_PC_OPTIMIZE.Visibility = System.Windows.Visibility.Hidden;
                        GRID_CUSTOMER_VOICE.Visibility = System.Windows.Visibility.Hidden;
                        GRID_REMOTE_SERVICE_START.Visibility = System.Windows.Visibility.Hidden;
                        GRID_TELEPHONE_RESERVE.Visibility = System.Windows.Visibility.Hidden;
                        GRID_EMAIL_RESERVE.Visibility = System.Windows.Visibility.Hidden;

                        GRID_MYPC_HW.Visibility = System.Windows.Visibility.Visible;
                        GRID_REMOTE_SERVICE_START.Visibility = System.Windows.Visibility.Hidden;
                        IMG_REMOTE_START.Visibility = Visibility.Hidden;
                        IMG_MYPC_HW.Visibility = Visibility.Visible;
                        BTN_NAVI_MYPC_HW.Visibility = Visibility.Hidden;
                        BTN_NAVI_REMOTE_START.Visibility = Visibility.Visible;
                    }));
        }
    }
}
