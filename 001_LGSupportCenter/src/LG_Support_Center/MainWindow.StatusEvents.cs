/*
 * StatusEvent turns status names raised by background work (log zipping and upload, PC cleanup,
 * reset, fault diagnosis and self-repair) into changes on this window. Each case hands its work to
 * the UI thread with Dispatcher.Invoke, so the thread that raised the event waits until that work,
 * including any Thread.Sleep in it, has finished. The cases share window state: logFilePath and
 * createdFTPDir for the upload, the four timers that each case stops when its job ends,
 * PreDiskSize and PostDiskSize for the cleanup result, and isNTModel for the battery item. Order
 * matters in two chains: ZIP_ARCHIVE_COMPLETE starts serverUpload, and SEND_COMPLETE or SEND_FAIL
 * rebuilds the same archive name to delete it; the per-item *_NG and *_OK events set the confirm
 * buttons that AUTODIAGNOISE_COMPLETE later reads to enable BTN_ADSS_SOLVE.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.Resources;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;


namespace LG_Support_Center
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Handles PropertyChanged by name only; sender and any property values are not read.
        /// Because Dispatcher.Invoke is synchronous, the raiser is held for the whole UI update,
        /// and a case that sleeps or polls also delays the next status the raiser would send.
        /// </summary>
        private void StatusEvent(object sender, PropertyChangedEventArgs e)
        {
            // An exception in a case stops that case at the failing step, and the empty catch
            // below keeps it from reaching the raiser, so later steps of that case (for example
            // the re-enabling of buttons) simply do not happen.
            try //이벤트 핸들러 UI접근문제로 인한 예외 처리
            {

                // Names are matched exactly and case-sensitively; a name with no case, or a null
                // name, leaves the window unchanged.
                switch (e.PropertyName)
                {
                    case "ZIP_ARCHIVE_COMPLETE":
                        // The wait loop below runs on the UI thread, so the window neither
                        // repaints nor takes input until the folder is gone.
                        Dispatcher.Invoke(() =>
                        {
                            // Polls every 500 ms with no upper bound on the number of checks; the
                            // loop only ends when the folder at logFilePath has been removed.
                            while (Directory.Exists(logFilePath) == true)
                            {
                                Thread.Sleep(500);
                            }

                            // The upload starts only after the loop exits, that is, once the
                            // folder at logFilePath no longer exists. What is sent is the
                            // encrypted archive "[AES]" + last segment + ".zip" in the working
                            // folder, the name that upload() and SEND_COMPLETE derive.
                            serverUpload("[AES]" + logFilePath.Substring(logFilePath.LastIndexOf('\\') + 1) + ".zip");
                        });
                        break;


                    case "LOG_COPY_COMPLETE":
                        Dispatcher.Invoke(() =>
                        {
                            //1 - 폴더복사(로그수집도구) 종료 이벤트
                        });
                        break;


                    // Successful upload: closes the sending screen, shows the completion screen
                    // and deletes the local encrypted archive.
                    case "SEND_COMPLETE":
                        Dispatcher.Invoke(() =>
                        {
                            // MaxTimer is stopped first so it cannot fire after the send has
                            // already been reported.
                            MaxTimer.Stop();
                            // The collection date is written only on this path; SEND_FAIL does not
                            // call WriteLogCollectDate.
                            LogCollector.WriteLogCollectDate();

                            GRID_BLACK_CURTAIN.Visibility = Visibility.Hidden;
                            GRID_SENDING_LOG.Visibility = Visibility.Hidden;

                            POPUP_SENDING_LOG.IsOpen = false;
                            GRID_COMPLETE_SEND_LOG.Visibility = Visibility.Visible;
                            // The server-fail grid is hidden as well, so a failure shown by an
                            // earlier SEND_FAIL does not stay on screen next to the completion
                            // grid.
                            GRID_SERVER_FAIL.Visibility = Visibility.Hidden;

                            // Takes the text after the last backslash. Example: logFilePath
                            // "C:\Logs\PC01" has its last '\' at index 7, so Substring(8, 12 - 7 -
                            // 1) gives "PC01" and removeFile becomes "[AES]PC01.zip". With no
                            // backslash LastIndexOf is -1 and the whole path is used. The result
                            // is a bare name, so File.Exists and File.Delete resolve it against
                            // the process's current directory.
                            string removeFile = logFilePath.Substring(logFilePath.LastIndexOf('\\') + 1, logFilePath.Length - logFilePath.LastIndexOf('\\') - 1);
                            removeFile = "[AES]" + removeFile + ".zip";
                            try
                            {
                                // Counts attempts: removeCnt is 1 on the first pass and the loop
                                // repeats while the file still exists and removeCnt is at most 5,
                                // so there are at most 6 passes, each followed by a 200 ms sleep
                                // on the UI thread (up to 1.2 s).
                                int removeCnt = 0;
                                do
                                {
                                    removeCnt++;
                                    if (File.Exists(@removeFile) == true)
                                    {
                                        // If File.Delete throws, the loop ends at once and control
                                        // goes to the catch below; the retries only cover the case
                                        // where the file still exists after a delete that did not
                                        // throw.
                                        File.Delete(@removeFile);
                                    }

                                    Thread.Sleep(200);
                                } while (File.Exists(removeFile) == true && removeCnt <= 5);
                            }
                            catch (Exception exc)
                            {
                                // The exception is only written to the console; the screen changes
                                // made above stay in place and the user sees the completion screen
                                // either way.
                                System.Console.WriteLine(exc.ToString());
                            }


                        });
                        break;


                    // The four cleanup steps each set an absolute progress value: trash 25, IE
                    // temp 50, memory 75, Windows temp 100. The bar shows whichever event arrived
                    // last, so it follows the order in which the events are raised.
                    case "DEL_IE_TEMP_COMPLETE":
                        Dispatcher.Invoke(() =>
                        {
                            PROGRESS_OPTIMIZING.Value = 50;
                            IMG_WAIT_IE_TEMP.Visibility = Visibility.Hidden;
                            IMG_V_CK_IE_TEMP.Visibility = Visibility.Visible;
                            // This sleep blocks the UI thread, so the new check icon is drawn only
                            // after it ends; its effect is to hold the raising thread for 200 ms
                            // before the event call returns.
                            Thread.Sleep(200);
                        });
                        break;


                    case "DEL_WIN_TEMP_COMPLETE":
                        Dispatcher.Invoke(() =>
                        {
                            PROGRESS_OPTIMIZING.Value = 100;
                            IMG_WAIT_WIN_TEMP.Visibility = Visibility.Hidden;
                            IMG_V_CK_WIN_TEMP.Visibility = Visibility.Visible;
                            Thread.Sleep(200);
                        });
                        break;


                    //초기화 타이머 처리
                    case "RESET_COMPLETE":
                        // Reset finished: stops the reset timer, closes the progress popup and
                        // shows the reset-complete grid.
                        Dispatcher.Invoke(() =>
                        {
                            ResetTimer.Stop();
                            // Setting Maximum and then 0 within the same Invoke means no frame is
                            // drawn in between; the bar ends at 0, ready for the next run.
                            PROGRESS_RESET.Value = PROGRESS_RESET.Maximum;
                            POPUP_RESETTING.IsOpen = false;
                            GRID_BLACK_CURTAIN.Visibility = Visibility.Hidden;
                            GRID_RESET_COMPLETE.Visibility = Visibility.Visible;
                            GRID_OPTIMIZING.Visibility = Visibility.Hidden;
                            PROGRESS_RESET.Value = 0;
                            // The busy flag is cleared last, after every screen change for the
                            // reset has been made.
                            IsProgessingNow = false;
                        });
                        break;

                    //고장진단 (자동진단 시 예외 처리)
                    case "AUTODIAGNOISE_COMPLETE":
                        Dispatcher.Invoke(() =>
                        {
                            // Diagnosis finished: stops its timer, closes the diagnosing popup and
                            // resets PROGRESS_RESET1 to 0 in the same way as the reset case.
                            AutoDiagnoiseTimer.Stop();
                            PROGRESS_RESET1.Value = PROGRESS_RESET1.Maximum;
                            POPUP_DIAGNOSING.IsOpen = false;
                            GRID_BLACK_CURTAIN.Visibility = Visibility.Hidden;
                            PROGRESS_RESET1.Value = 0;

                            // The solve button is enabled when at least one confirm button of
                            // items 01 to 05 is showing; those are set Visible by the *_NG cases
                            // below. IsVisible is also false when a parent element is hidden, so
                            // an item set Visible inside a hidden container does not count. Item
                            // 06 (battery) is not part of this check.
                            if (BTN_ADSS_PROB01_CONFIRM.IsVisible == true ||
                            BTN_ADSS_PROB02_CONFIRM.IsVisible == true ||
                            BTN_ADSS_PROB03_CONFIRM.IsVisible == true ||
                            BTN_ADSS_PROB04_CONFIRM.IsVisible == true ||
                            BTN_ADSS_PROB05_CONFIRM.IsVisible == true)
                            {
                                BTN_ADSS_SOLVE.IsEnabled = true;
                            }
                            else
                            {
                                BTN_ADSS_SOLVE.IsEnabled = false;
                            }
                        });
                        break;


                    //고장해결 타이머
                    case "ADSS_SOLVE_COMPLETE":
                        Dispatcher.Invoke(() =>
                        {
                            // Repair finished: besides closing the popup and resetting the bar, it
                            // disables the solve button, swaps the action grid for the result grid
                            // and hides the home button and the navigation menu.
                            ProblemSolveTimer.Stop();
                            PROGRESS_RESET2.Value = PROGRESS_RESET2.Maximum;
                            POPUP_PROBLEMS_SOLVING.IsOpen = false;
                            GRID_BLACK_CURTAIN.Visibility = Visibility.Hidden;
                            PROGRESS_RESET2.Value = 0;
                            BTN_ADSS_SOLVE.IsEnabled = false;
                            GRID_ADSS_ACTION.Visibility = Visibility.Hidden;
                            GRID_RESULT_ADSS_SOLVE_PROB.Visibility = Visibility.Visible;
                            BTN_HOME8.Visibility = Visibility.Hidden;
                            GRID_NAVI_MENU.Visibility = Visibility.Hidden;
                        });
                        break;


                    //고장진단 시작프로그램
                    case "STARTPROGRAM_COUNT_NG":
                        // Each diagnosis item has an NG/OK pair: both hide the item's waiting
                        // image; NG shows its confirm button and hides its OK check, OK does the
                        // reverse. Item 02 is start programs, 01 service programs, 03 internet
                        // connection, 04 speed, 05 connection drops, 06 battery.
                        Dispatcher.Invoke(() =>
                        {
                            //항목 안내문구 보이지 않게 처리하자.
                            IMAGE_DIAGNOSE_WAIT_02.Visibility = Visibility.Hidden;
                            // A Visible confirm button here is what later lets
                            // AUTODIAGNOISE_COMPLETE enable BTN_ADSS_SOLVE.
                            BTN_ADSS_PROB02_CONFIRM.Visibility = Visibility.Visible;
                            IMG_ADSS_CHECK02_OK.Visibility = Visibility.Hidden;
                        });
                        break;


                    case "STARTPROGRAM_COUNT_OK":
                        // Hides the confirm button again, so an earlier NG for the same item no
                        // longer counts towards enabling the solve button.
                        Dispatcher.Invoke(() =>
                        {
                            IMAGE_DIAGNOSE_WAIT_02.Visibility = Visibility.Hidden;
                            BTN_ADSS_PROB02_CONFIRM.Visibility = Visibility.Hidden;
                            IMG_ADSS_CHECK02_OK.Visibility = Visibility.Visible;
                        });
                        break;


                    //고장진단 서비스 프로그램
                    case "SERVICEPROGRAM_COUNT_NG":
                        // Item 01 follows the same NG pattern as item 02.
                        Dispatcher.Invoke(() =>
                        {
                            //항목 안내문구 보이지 않게 처리하자.
                            IMAGE_DIAGNOSE_WAIT_01.Visibility = Visibility.Hidden;
                            BTN_ADSS_PROB01_CONFIRM.Visibility = Visibility.Visible;
                            IMG_ADSS_CHECK01_OK.Visibility = Visibility.Hidden;
                        });
                        break;


                    case "SERVICEPROGRAM_COUNT_OK":
                        // Item 01 OK clears its confirm button and shows the check.
                        Dispatcher.Invoke(() =>
                        {
                            IMAGE_DIAGNOSE_WAIT_01.Visibility = Visibility.Hidden;
                            BTN_ADSS_PROB01_CONFIRM.Visibility = Visibility.Hidden;
                            IMG_ADSS_CHECK01_OK.Visibility = Visibility.Visible;
                        });
                        break;


                    //고장진단 인터넷 연결 문제
                    case "NETWORK_CONNECT_PROBLEM_NG":
                        // Item 03 NG shows its confirm button.
                        Dispatcher.Invoke(() =>
                        {
                            //항목 안내문구 보이지 않게 처리하자.
                            IMAGE_DIAGNOSE_WAIT_03.Visibility = Visibility.Hidden;
                            BTN_ADSS_PROB03_CONFIRM.Visibility = Visibility.Visible;
                            IMG_ADSS_CHECK03_OK.Visibility = Visibility.Hidden;
                        });
                        break;


                    case "NETWORK_CONNECT_PROBLEM_OK":
                        // Item 03 OK shows its check and hides its confirm button.
                        Dispatcher.Invoke(() =>
                        {
                            IMAGE_DIAGNOSE_WAIT_03.Visibility = Visibility.Hidden;
                            BTN_ADSS_PROB03_CONFIRM.Visibility = Visibility.Hidden;
                            IMG_ADSS_CHECK03_OK.Visibility = Visibility.Visible;
                        });
                        break;


                    //고장진단 다운로드 또는 업로드 속도 
                    case "NETWORK_SPEED_NG":
                        // Item 04 NG shows its confirm button.
                        Dispatcher.Invoke(() =>
                        {
                            IMAGE_DIAGNOSE_WAIT_04.Visibility = Visibility.Hidden;
                            BTN_ADSS_PROB04_CONFIRM.Visibility = Visibility.Visible;
                            IMG_ADSS_CHECK04_OK.Visibility = Visibility.Hidden;
                        });
                        break;


                    case "NETWORK_SPEED_OK":
                        // Item 04 OK shows its check and hides its confirm button.
                        Dispatcher.Invoke(() =>
                        {
                            IMAGE_DIAGNOSE_WAIT_04.Visibility = Visibility.Hidden;
                            BTN_ADSS_PROB04_CONFIRM.Visibility = Visibility.Hidden;
                            IMG_ADSS_CHECK04_OK.Visibility = Visibility.Visible;
                        });
                        break;


                    //고장진단 네트워크 끊김
                    case "NETWORK_BREAK_NG":
                        // Item 05 NG shows its confirm button.
                        Dispatcher.Invoke(() =>
                        {
                            IMAGE_DIAGNOSE_WAIT_05.Visibility = Visibility.Hidden;
                            BTN_ADSS_PROB05_CONFIRM.Visibility = Visibility.Visible;
                            IMG_ADSS_CHECK05_OK.Visibility = Visibility.Hidden;
                        });
                        break;


                    case "NETWORK_BREAK_OK":
                        // Item 05 OK shows its check and hides its confirm button.
                        Dispatcher.Invoke(() =>
                        {
                            IMAGE_DIAGNOSE_WAIT_05.Visibility = Visibility.Hidden;
                            BTN_ADSS_PROB05_CONFIRM.Visibility = Visibility.Hidden;
                            IMG_ADSS_CHECK05_OK.Visibility = Visibility.Visible;
                        });
                        break;


                    //고장진단 배터리 성능 불량
                    case "BATTERY_CAPACITY_NG":
                        Dispatcher.Invoke(() =>
                        {
                            // The battery item is updated only when isNTModel is 1; for any other
                            // value the event is accepted but item 06 keeps its waiting image.
                            if (isNTModel == 1)
                            {
                                IMAGE_DIAGNOSE_WAIT_06.Visibility = Visibility.Hidden;
                                BTN_ADSS_PROB06_CONFIRM.Visibility = Visibility.Visible;
                                IMG_ADSS_CHECK06_OK.Visibility = Visibility.Hidden;
                            }
                        });
                        break;


                    case "BATTERY_CAPACITY_OK":
                        Dispatcher.Invoke(() =>
                        {
                            // Same isNTModel gate as the NG case, so the OK check also appears
                            // only when isNTModel is 1.
                            if (isNTModel == 1)
                            {
                                IMAGE_DIAGNOSE_WAIT_06.Visibility = Visibility.Hidden;
                                BTN_ADSS_PROB06_CONFIRM.Visibility = Visibility.Hidden;
                                IMG_ADSS_CHECK06_OK.Visibility = Visibility.Visible;
                            }
                        });
                        break;


                    case "DEL_MEMORY_COMPLETE":
                        Dispatcher.Invoke(() =>
                        {
                            // Memory dump step sets the bar to 75 (see the IE temp case for the
                            // full set of values).
                            PROGRESS_OPTIMIZING.Value = 75;
                            IMG_WAIT_MEM_DUMP.Visibility = Visibility.Hidden;
                            IMG_V_CK_MEM_DUMP.Visibility = Visibility.Visible;
                            Thread.Sleep(200);
                        });
                        break;


                    case "DEL_TRASHBIN_COMPLETE":
                        Dispatcher.Invoke(() =>
                        {
                            // Trash step sets the bar to 25.
                            PROGRESS_OPTIMIZING.Value = 25;
                            IMG_WAIT_TRASH.Visibility = Visibility.Hidden;
                            IMG_V_CK_TRASH.Visibility = Visibility.Visible;
                            Thread.Sleep(200);
                        });
                        break;


                    case "SELF_SOLVE_BATTERY_STATUS_OK":
                        Dispatcher.Invoke(() =>
                        {
                            // The SELF_SOLVE_*_OK cases all run the same closing sequence and
                            // differ only in the resource keys for title and description; the
                            // suffix is 01, 02, 03, 05, 06, 07 or 08 by case.
                            // ResourceManager.GetString returns null for a missing key, which
                            // leaves the text block empty.
                            ProblemSolveTimer.Stop();
                            PROGRESS_RESET2.Value = PROGRESS_RESET2.Maximum;
                            POPUP_PROBLEMS_SOLVING.IsOpen = false;
                            GRID_BLACK_CURTAIN.Visibility = Visibility.Hidden;
                            PROGRESS_RESET2.Value = 0;
                            GRID_RESULT_ADSS_SELF_SOLVE_PROB.Visibility = Visibility.Visible;
                            // The self-solve result grid replaces the self-find grid, so the user
                            // moves from the list of found problems to the result.
                            GRID_RESULT_ADSS_SELF_FIND_PROB.Visibility = Visibility.Hidden;
                            GRID_ADSS_ACTION.Visibility = Visibility.Hidden;
                            BTN_HOME8.Visibility = Visibility.Hidden;
                            GRID_NAVI_MENU.Visibility = Visibility.Hidden;
                            TXT_RESULT_ADSS_SELF_SOLVE_TITLE.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_01");
                            TXT_RESULT_ADSS_SELF_SOLVE_DESC.Text = m_ResourceManager.GetString("STRING_SELF_SOLVE_DESC_HIGH_01");
                        });
                        break;


                    case "SELF_SOLVE_STORERESET_OK":
                        Dispatcher.Invoke(() =>
                        {
                            // Store reset result, keys with suffix 02.
                            ProblemSolveTimer.Stop();
                            PROGRESS_RESET2.Value = PROGRESS_RESET2.Maximum;
                            POPUP_PROBLEMS_SOLVING.IsOpen = false;
                            GRID_BLACK_CURTAIN.Visibility = Visibility.Hidden;
                            PROGRESS_RESET2.Value = 0;
                            GRID_RESULT_ADSS_SELF_SOLVE_PROB.Visibility = Visibility.Visible;
                            GRID_RESULT_ADSS_SELF_FIND_PROB.Visibility = Visibility.Hidden;
                            GRID_ADSS_ACTION.Visibility = Visibility.Hidden;
                            BTN_HOME8.Visibility = Visibility.Hidden;
                            GRID_NAVI_MENU.Visibility = Visibility.Hidden;
                            TXT_RESULT_ADSS_SELF_SOLVE_TITLE.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_02");
                            TXT_RESULT_ADSS_SELF_SOLVE_DESC.Text = m_ResourceManager.GetString("STRING_SELF_SOLVE_DESC_HIGH_02");
                        });
                        break;


                    case "SELF_SOLVE_SHOW_ICON_OK":
                        Dispatcher.Invoke(() =>
                        {
                            // Icon display result, keys with suffix 03.
                            ProblemSolveTimer.Stop();
                            PROGRESS_RESET2.Value = PROGRESS_RESET2.Maximum;
                            POPUP_PROBLEMS_SOLVING.IsOpen = false;
                            GRID_BLACK_CURTAIN.Visibility = Visibility.Hidden;
                            PROGRESS_RESET2.Value = 0;
                            GRID_RESULT_ADSS_SELF_SOLVE_PROB.Visibility = Visibility.Visible;
                            GRID_RESULT_ADSS_SELF_FIND_PROB.Visibility = Visibility.Hidden;
                            GRID_ADSS_ACTION.Visibility = Visibility.Hidden;
                            BTN_HOME8.Visibility = Visibility.Hidden;
                            GRID_NAVI_MENU.Visibility = Visibility.Hidden;
                            TXT_RESULT_ADSS_SELF_SOLVE_TITLE.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_03");
                            TXT_RESULT_ADSS_SELF_SOLVE_DESC.Text = m_ResourceManager.GetString("STRING_SELF_SOLVE_DESC_HIGH_03");
                        });
                        break;


                    case "SELF_SOLVE_CTFMON_OK":
                        Dispatcher.Invoke(() =>
                        {
                            // Keys with suffix 05.
                            ProblemSolveTimer.Stop();
                            PROGRESS_RESET2.Value = PROGRESS_RESET2.Maximum;
                            POPUP_PROBLEMS_SOLVING.IsOpen = false;
                            GRID_BLACK_CURTAIN.Visibility = Visibility.Hidden;
                            PROGRESS_RESET2.Value = 0;
                            GRID_RESULT_ADSS_SELF_SOLVE_PROB.Visibility = Visibility.Visible;
                            GRID_RESULT_ADSS_SELF_FIND_PROB.Visibility = Visibility.Hidden;
                            GRID_ADSS_ACTION.Visibility = Visibility.Hidden;
                            BTN_HOME8.Visibility = Visibility.Hidden;
                            GRID_NAVI_MENU.Visibility = Visibility.Hidden;
                            TXT_RESULT_ADSS_SELF_SOLVE_TITLE.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_05");
                            TXT_RESULT_ADSS_SELF_SOLVE_DESC.Text = m_ResourceManager.GetString("STRING_SELF_SOLVE_DESC_HIGH_05");
                        });
                        break;


                    case "SELF_SOLVE_DPST_OFF_OK":
                        Dispatcher.Invoke(() =>
                        {
                            // Keys with suffix 06.
                            ProblemSolveTimer.Stop();
                            PROGRESS_RESET2.Value = PROGRESS_RESET2.Maximum;
                            POPUP_PROBLEMS_SOLVING.IsOpen = false;
                            GRID_BLACK_CURTAIN.Visibility = Visibility.Hidden;
                            PROGRESS_RESET2.Value = 0;
                            GRID_RESULT_ADSS_SELF_SOLVE_PROB.Visibility = Visibility.Visible;
                            GRID_RESULT_ADSS_SELF_FIND_PROB.Visibility = Visibility.Hidden;
                            GRID_ADSS_ACTION.Visibility = Visibility.Hidden;
                            BTN_HOME8.Visibility = Visibility.Hidden;
                            GRID_NAVI_MENU.Visibility = Visibility.Hidden;
                            TXT_RESULT_ADSS_SELF_SOLVE_TITLE.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_06");
                            TXT_RESULT_ADSS_SELF_SOLVE_DESC.Text = m_ResourceManager.GetString("STRING_SELF_SOLVE_DESC_HIGH_06");
                        });
                        break;


                    case "SELF_SOLVE_READERMODE_OFF_OK":
                        Dispatcher.Invoke(() =>
                        {
                            // Keys with suffix 07.
                            ProblemSolveTimer.Stop();
                            PROGRESS_RESET2.Value = PROGRESS_RESET2.Maximum;
                            POPUP_PROBLEMS_SOLVING.IsOpen = false;
                            GRID_BLACK_CURTAIN.Visibility = Visibility.Hidden;
                            PROGRESS_RESET2.Value = 0;
                            GRID_RESULT_ADSS_SELF_SOLVE_PROB.Visibility = Visibility.Visible;
                            GRID_RESULT_ADSS_SELF_FIND_PROB.Visibility = Visibility.Hidden;
                            GRID_ADSS_ACTION.Visibility = Visibility.Hidden;
                            BTN_HOME8.Visibility = Visibility.Hidden;
                            GRID_NAVI_MENU.Visibility = Visibility.Hidden;
                            TXT_RESULT_ADSS_SELF_SOLVE_TITLE.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_07");
                            TXT_RESULT_ADSS_SELF_SOLVE_DESC.Text = m_ResourceManager.GetString("STRING_SELF_SOLVE_DESC_HIGH_07");
                        });
                        break;


                    case "SELF_SOLVE_DPI_OK":
                        Dispatcher.Invoke(() =>
                        {
                            // Keys with suffix 08.
                            ProblemSolveTimer.Stop();
                            PROGRESS_RESET2.Value = PROGRESS_RESET2.Maximum;
                            POPUP_PROBLEMS_SOLVING.IsOpen = false;
                            GRID_BLACK_CURTAIN.Visibility = Visibility.Hidden;
                            PROGRESS_RESET2.Value = 0;
                            GRID_RESULT_ADSS_SELF_SOLVE_PROB.Visibility = Visibility.Visible;
                            GRID_RESULT_ADSS_SELF_FIND_PROB.Visibility = Visibility.Hidden;
                            GRID_ADSS_ACTION.Visibility = Visibility.Hidden;
                            BTN_HOME8.Visibility = Visibility.Hidden;
                            GRID_NAVI_MENU.Visibility = Visibility.Hidden;
                            TXT_RESULT_ADSS_SELF_SOLVE_TITLE.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_08");
                            TXT_RESULT_ADSS_SELF_SOLVE_DESC.Text = m_ResourceManager.GetString("STRING_SELF_SOLVE_DESC_HIGH_08");
                        });
                        break;


                    //PC 최적화 실행
                    case "OPTIMIZE_COMPLETE":
                        Dispatcher.Invoke(() =>
                        {
                            // Free space is read again after cleanup; PreDiskSize, the value
                            // before cleanup, is set outside this handler. The display code below
                            // treats the value as megabytes.
                            PostDiskSize = GetDiskFreeSpace(); /* After Disk Size Update */
                            // Ring segments are first scaled to the free share of the disk.
                            // Example, if progressRingSize were 20: 50000 MB free of 250000 MB
                            // gives 50000 * 20 / 250000 = 4.
                            ToBeRCnt = (uint)(PostDiskSize * progressRingSize / GetDiskSpace());

                            // Bonus segments by space gained: under 100 MB adds 0, under 500 adds
                            // 1, under 1000 adds 2, under 5000 adds 3, under 10000 adds 4,
                            // otherwise 5. A zero or negative gain falls into the first branch.
                            // Continuing the example, 700 MB gained gives 4 + 2 = 6.
                            long sizeDiff = PostDiskSize - PreDiskSize;

                            if (sizeDiff < 100)
                            {
                                ToBeRCnt += 0;
                            }
                            else if (sizeDiff < 500)
                            {
                                ToBeRCnt += 1;
                            }
                            else if (sizeDiff < 1000)
                            {
                                ToBeRCnt += 2;
                            }
                            else if (sizeDiff < 5000)
                            {
                                ToBeRCnt += 3;
                            }
                            else if (sizeDiff < 10000)
                            {
                                ToBeRCnt += 4;
                            }
                            else
                            {
                                ToBeRCnt += 5;
                            }

                            // Clamped so the count never exceeds the number of segments in the
                            // ring.
                            if (ToBeRCnt > progressRingSize)
                            {
                                ToBeRCnt = progressRingSize;
                            }

                            // The loop starts at 1 and stops before ToBeRCnt, so a count of 6 adds
                            // five images, green_1.png to green_5.png, and a count of 0 or 1 adds
                            // none.
                            for (int i = 1; i < ToBeRCnt; i++)
                            {
                                Image green_gage = new Image();

                                string strFullPath = @"pack://application:,,,/Resources/" + "green_";
                                strFullPath += i.ToString();
                                strFullPath += ".png";

                                green_gage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(strFullPath));
                                green_gage.Width = 108;
                                green_gage.Height = 108;

                                // The images are added to the grid without row or column settings,
                                // so all of them overlay one another in the same 108 by 108 area.
                                GRID_OPTIMIZE_TOBE_GRAPH.Children.Add(green_gage);
                            }

                            // More than three digits means at least 1000 MB, which is shown in
                            // gigabytes with one decimal: 2048 becomes "2.0GB", while 950 is shown
                            // as "950MB".
                            if (PostDiskSize.ToString().Length > 3)
                            {
                                float TobeDiskFloat = PostDiskSize / 1024f;
                                TXT_OPTIMIZE_POST_SIZE.Text = string.Format("{0:F1}GB", TobeDiskFloat);
                                TXT_OPTIMIZE_POST_SIZE_BELOW.Text = string.Format("{0:F1}GB", TobeDiskFloat);
                            }
                            else
                            {
                                TXT_OPTIMIZE_POST_SIZE.Text = PostDiskSize.ToString() + "MB";
                                TXT_OPTIMIZE_POST_SIZE_BELOW.Text = PostDiskSize.ToString() + "MB";
                            }

                            // Switches from the before view to the after view, brings back the
                            // reset and optimize buttons, removes their dimmed images and resets
                            // the cleanup bar to 0 for the next run.
                            GRID_OPTIMIZE_ASIS.Visibility = Visibility.Hidden;
                            GRID_OPTIMIZE_TOBE.Visibility = Visibility.Visible;
                            IMG_RESET_PC_DIM.Visibility = Visibility.Hidden;
                            BTN_START_PC_RESET.Visibility = Visibility.Visible;
                            BTN_START_OPTIMIZE.Visibility = Visibility.Visible;
                            IMG_OPTIMIZE_START_DIM.Visibility = Visibility.Hidden;
                            BTN_START_OPTIMIZE.IsEnabled = true;
                            PROGRESS_OPTIMIZING.Value = 0;
                        });
                        break;



                    // Failed upload: unlike SEND_COMPLETE it shows the server-fail grid, hides the
                    // internet-fail grid and does not write the collection date.
                    case "SEND_FAIL":
                        Dispatcher.Invoke(() =>
                        {
                            MaxTimer.Stop();
                            GRID_BLACK_CURTAIN.Visibility = Visibility.Hidden;
                            GRID_SENDING_LOG.Visibility = Visibility.Hidden;
                            GRID_SERVER_FAIL.Visibility = Visibility.Visible;
                            GRID_INTERNET_FAIL.Visibility = Visibility.Hidden;
                            
                            POPUP_SENDING_LOG.IsOpen = false;

                            // Rebuilds the same "[AES]" + name + ".zip" archive name as in
                            // SEND_COMPLETE, relative to the current directory.
                            string removeFile = logFilePath.Substring(logFilePath.LastIndexOf('\\') + 1, logFilePath.Length - logFilePath.LastIndexOf('\\') - 1);
                            removeFile = "[AES]" + removeFile + ".zip";
                            try
                            {
                                // Same count as in SEND_COMPLETE: at most 6 passes with a 200 ms
                                // sleep on the UI thread after each.
                                int removeCnt = 0;
                                do
                                {
                                    removeCnt++;
                                    if (File.Exists(@removeFile) == true)
                                    {
                                        File.Delete(@removeFile);
                                    }
                                    // The server folder is deleted again on every retry, up to 6
                                    // times, as well as the local file. An exception here also
                                    // ends the retries and is only written to the console.
                                    // Only a send through FTP has made a server folder.
                                    if (createdFTPDir != null)
                                        FTPManager.DeleteDirectory(createdFTPDir);
                                    Thread.Sleep(200);
                                } while (File.Exists(removeFile) == true && removeCnt <= 5);
                            }
                            catch (Exception exc)
                            {
                                // As in SEND_COMPLETE, the failure is only printed; the fail
                                // screen shown above stays in place.
                                System.Console.WriteLine(exc.ToString());
                            }
                        });
                        break;

                }
            }
            catch (Exception)
            {
            }
        }
    }
}
