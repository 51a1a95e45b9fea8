/*
 * Switches the main window between its screens. Each click handler hides the other top-level
 * grids, shows its target grid, and sets which tab image and navigation buttons are visible.
 * Handlers for web screens first check IsInternetConnected and call UIBlockInternet instead when
 * offline. Those screens load their page into WebSpace through WebBrowsering, which retries up to
 * three times and uses AsyncWebLoadingCompleted to wait for DocumentCompleted with a timeout and
 * then reveal webPage. The reservation tabs share GRID_REMOTE_RESERVE, the customer-voice tabs
 * toggle between the web space and GRID_SENDING_LOG, and the category handlers read
 * IMG_NAVI_SIMPLE_ACTION to decide which notebook/desktop grid pair to switch.
 */
using System;
using System.IO.Compression;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Security.Principal;
using System.ServiceProcess;
using System.Net.Security;
using WMIConn;

using System.Windows.Media.TextFormatting;
 

namespace LG_Support_Center
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// PC최적화
        /// </summary>
        private void BTN_START_PC_OPTIMIZE_Click(object sender, RoutedEventArgs e)
        {
            // The body runs synchronously through the window Dispatcher at Normal priority. It
            // resets the screen to its before-optimization state: the as-is panel and description
            // show, and every waiting image, checked image and the in-progress background are
            // hidden, so a previous run leaves no marks on screen.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                GRID_MAIN.Visibility = Visibility.Hidden;
                GRID_SIMPLE_SOLUTION.Visibility = Visibility.Hidden;
                GRID_MYPC_INFO.Visibility = Visibility.Hidden;
                GRID_REMOTE_RESERVE.Visibility = Visibility.Hidden;
                GRID_PC_OPTIMIZE.Visibility = Visibility.Visible;
                GRID_CUSTOMER_VOICE.Visibility = Visibility.Hidden;
                GRID_REMOTE_SERVICE_START.Visibility = Visibility.Hidden;
                GRID_TELEPHONE_RESERVE.Visibility = Visibility.Hidden;
                GRID_EMAIL_RESERVE.Visibility = Visibility.Hidden;
                GRID_OPTIMIZE_TOBE.Visibility = Visibility.Hidden;
                GRID_OPTIMIZE_ASIS.Visibility = Visibility.Visible;
                TXT_OPTIMIZE_DESC.Visibility = Visibility.Visible;
                IMG_OPTIMIZING_WAITING.Visibility = Visibility.Hidden;
                PROGRESS_OPTIMIZING.Visibility = Visibility.Hidden;
                IMG_V_CK_TRASH.Visibility = Visibility.Hidden;
                IMG_WAIT_TRASH.Visibility = Visibility.Hidden;
                IMG_V_CK_IE_TEMP.Visibility = Visibility.Hidden;
                IMG_V_CK_MEM_DUMP.Visibility = Visibility.Hidden;
                IMG_V_CK_WIN_TEMP.Visibility = Visibility.Hidden;
                IMG_WAIT_IE_TEMP.Visibility = Visibility.Hidden;
                IMG_WAIT_MEM_DUMP.Visibility = Visibility.Hidden;
                IMG_WAIT_WIN_TEMP.Visibility = Visibility.Hidden;
                IMG_OPTIMIZE_BG_ING.Visibility = Visibility.Hidden;
                IMG_OPTIMIZE_BG.Visibility = Visibility.Visible;
                TXT_TRASH_SIZE.Visibility = Visibility.Visible;
                TXT_IE_TEMP_SIZE.Visibility = Visibility.Visible;
                TXT_MEM_DUMP_SIZE.Visibility = Visibility.Visible;
                TXT_WIN_TEMP_SIZE.Visibility = Visibility.Visible;

                // Each size is read from Optimizer when the screen opens and shown with an MB
                // suffix. Trash and memory-dump sizes are shown as returned, zero included.
                TXT_TRASH_SIZE.Text = Optimizer.GetTrashSize().ToString() + "MB";
                // Internet temp sizes at or below 10 are shown as 0MB: a reading of 8 gives "0MB",
                // while 11 gives "11MB".
                if (Optimizer.GetIETempSize() > 10)
                    TXT_IE_TEMP_SIZE.Text = Optimizer.GetIETempSize().ToString() + "MB";
                else
                    TXT_IE_TEMP_SIZE.Text = "0MB";

                // Windows temp size uses the same floor of 10 as the internet temp size above: 10
                // gives "0MB", 12 gives "12MB".
                if (Optimizer.GetWinTempSize() > 10)
                    TXT_WIN_TEMP_SIZE.Text = Optimizer.GetWinTempSize().ToString() + "MB";
                else
                    TXT_WIN_TEMP_SIZE.Text = "0MB";

                TXT_MEM_DUMP_SIZE.Text = Optimizer.GetMemDumpSize().ToString() + "MB";
            }));
        }
        /// <summary>
        /// 고객의소리(의견&만족도)
        /// </summary>
        private void BTN_USER_OPINION_Click(object sender, RoutedEventArgs e)
        {
            // Without a connection the web page cannot load, so the handler shows the offline
            // block and leaves the current screen unchanged. The other web screens below use the
            // same guard.
            if (!IsInternetConnected)
            {
                UIBlockInternet();
                return;
            }

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                GRID_MAIN.Visibility = Visibility.Hidden;
                GRID_SIMPLE_SOLUTION.Visibility = Visibility.Hidden;
                GRID_MYPC_INFO.Visibility = Visibility.Hidden;
                GRID_REMOTE_RESERVE.Visibility = Visibility.Hidden;
                GRID_PC_OPTIMIZE.Visibility = Visibility.Hidden;
                GRID_CUSTOMER_VOICE.Visibility = Visibility.Visible;
                GRID_REMOTE_SERVICE_START.Visibility = Visibility.Hidden;
                GRID_TELEPHONE_RESERVE.Visibility = Visibility.Hidden;
                GRID_EMAIL_RESERVE.Visibility = Visibility.Hidden;
                // The sending-log grid is hidden so this screen always opens on the
                // improvement-opinion tab, whichever tab was shown on the last visit.
                GRID_SENDING_LOG.Visibility = Visibility.Hidden;

                WEB_BRWSING_SPACE.Visibility = Visibility.Visible;
                IMG_IMPROVE_OPINION.Visibility = Visibility.Visible;
                IMG_SENDING_LOG.Visibility = Visibility.Hidden;
                // The navigation button of the active tab is hidden and the other tab's button
                // shown, so only the tab the user can switch to is clickable.
                BTN_NAVI_IMPROVE_OPINION.Visibility = Visibility.Hidden;
                BTN_NAVI_SENDING_LOG.Visibility = Visibility.Visible;

                // WebBrowsering is async void and is not awaited. It returns at its first await,
                // so this Invoke block finishes before the page arrives, and loading continues on
                // later dispatcher turns.
                WebBrowsering(WebSpace, IMPROVE_OPINION_URL);

            }));
        }
        /// <summary>
        /// 좌측Navi의 Home버튼
        /// </summary>
        private void BTN_HOME4_Click(object sender, RoutedEventArgs e)
        {
            // Every Home button in this file calls BackToHomeGUI, so each screen returns to the
            // same home state.
            BackToHomeGUI();
        }
        /// <summary>
        /// 좌측Navi의 Home버튼
        /// </summary>
        private void BTN_HOME5_Click(object sender, RoutedEventArgs e)
        {
            BackToHomeGUI();
        }
        /// <summary>
        /// 좌측Navi의 Home버튼
        /// </summary>
        private void BTN_HOME6_Click(object sender, RoutedEventArgs e)
        {
            BackToHomeGUI();
        }
        /// <summary>
        /// 좌측Navi의 Home버튼
        /// </summary>
        private void BTN_HOME7_Click(object sender, RoutedEventArgs e)
        {
            BackToHomeGUI();
        }
        /// <summary>
        /// WebBrowsering
        /// </summary>
        private async void WebBrowsering(System.Windows.Forms.WebBrowser targetWebView, string url)
        {
            // There are up to three navigation attempts, and each waits at most
            // WEB_LOADING_TIMEOUT_MS. A page that never loads therefore takes about 45 seconds (3
            // × 15000 ms) before the loop gives up.
            for (int i = 0; i < 3; i++)
            {
                targetWebView.Navigate(url);

                // A loaded page ends the retries. A timeout shows the offline block, counts the
                // failure in NetworkConnectionErrorCount, and lets the next pass navigate again.
                // After three timeouts the counter has grown by 3 and nothing more is tried.
                if (await AsyncWebLoadingCompleted(targetWebView))
                {
                    break;
                } 
                else
                {
                    UIBlockInternet();
                    NetworkConnectionErrorCount++;
                }
            }
        }
        /// <summary>
        /// Waits until the browser has loaded its page and then, while a web screen is still shown,
        /// shows the web page window over the browsing space; false when no page arrives within
        /// WEB_LOADING_TIMEOUT_MS.
        /// </summary>
        private const int WEB_LOADING_TIMEOUT_MS = 15000;
        private async System.Threading.Tasks.Task<bool> AsyncWebLoadingCompleted(System.Windows.Forms.WebBrowser targetWebView)
        {
            // The TaskCompletionSource turns the DocumentCompleted event into a task that can be
            // raced against a timer.
            var loaded = new System.Threading.Tasks.TaskCompletionSource<bool>();
            // TrySetResult is used because DocumentCompleted can fire more than once for one
            // navigation, for example once per frame. A second TrySetResult is ignored, where
            // SetResult would throw.
            System.Windows.Forms.WebBrowserDocumentCompletedEventHandler onCompleted = (s, e) => loaded.TrySetResult(true);
            targetWebView.DocumentCompleted += onCompleted;
            // Whichever task finishes first is returned: the completion task on load, or the 15000
            // ms delay on timeout.
            var finished = await System.Threading.Tasks.Task.WhenAny(loaded.Task, System.Threading.Tasks.Task.Delay(WEB_LOADING_TIMEOUT_MS));
            // The handler is detached in both cases, so repeated calls on the shared browser do
            // not stack handlers or complete an old wait.
            targetWebView.DocumentCompleted -= onCompleted;
            // Comparing the returned task with loaded.Task tells a timeout apart from a load.
            if (finished != loaded.Task)
            {
                return false;
            }
            // IsVisible is true only when the element and all its ancestors are shown. So webPage
            // is revealed only if the user is still on the opinion tab or a reservation screen; if
            // they left during loading, it stays as it was. A null webPage is skipped.
            if (webPage != null && (IMG_IMPROVE_OPINION.IsVisible || GRID_REMOTE_RESERVE.IsVisible))
            {
                webPage.Visibility = Visibility.Visible;
            }
            return true;
        }
        /// <summary>
        ///  원격상담예약 페이지로 이동
        /// </summary>
        private void BTN_REMOTE_RESERVE_Click(object sender, RoutedEventArgs e)
        {
            if (!IsInternetConnected)
            {
                UIBlockInternet();
                return;
            }

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                // The sending-log popup is closed so it does not stay over the reservation page.
                POPUP_SENDING_LOG.IsOpen = false;

                GRID_MAIN.Visibility = Visibility.Hidden;
                GRID_SIMPLE_SOLUTION.Visibility = Visibility.Hidden;
                GRID_MYPC_INFO.Visibility = Visibility.Hidden;
                GRID_REMOTE_RESERVE.Visibility = Visibility.Visible;
                GRID_PC_OPTIMIZE.Visibility = Visibility.Hidden;
                GRID_CUSTOMER_VOICE.Visibility = Visibility.Hidden;
                GRID_REMOTE_SERVICE_START.Visibility = Visibility.Hidden;
                GRID_TELEPHONE_RESERVE.Visibility = Visibility.Hidden;
                GRID_EMAIL_RESERVE.Visibility = Visibility.Hidden;
                WEB_BRWSING_SPACE.Visibility = Visibility.Visible;

                // The load starts before the tab images below are set. Because WebBrowsering
                // returns at its first await, those settings still apply inside this same Invoke
                // block, before any page is shown.
                WebBrowsering(WebSpace, REMOTE_RESERVE_URL);

                // The remote tab is marked active: its image shows and its own navigation button
                // hides, while the phone and email buttons stay available.
                IMG_REMOTE_RESERVE.Visibility = Visibility.Visible;
                IMG_TELE_RESERVE.Visibility = Visibility.Hidden;
                IMG_EMAIL_RESERVE.Visibility = Visibility.Hidden;
                BTN_NAVI_RESERVE_REMOTE.Visibility = Visibility.Hidden;
                BTN_NAVI_RESERVE_PHONE.Visibility = Visibility.Visible;
                BTN_NAVI_EMAIL_CONSULT.Visibility = Visibility.Visible;
            }));
        }
        /// <summary>
        /// 전화상담예약 페이지로 이동
        /// </summary>
        private void BTN_RESERVE_TELEPHONE_Click(object sender, RoutedEventArgs e)
        {
            if (!IsInternetConnected)
            {
                UIBlockInternet();
                return;
            }

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                POPUP_SENDING_LOG.IsOpen = false;

                GRID_MAIN.Visibility = Visibility.Hidden;
                GRID_SIMPLE_SOLUTION.Visibility = Visibility.Hidden;
                GRID_MYPC_INFO.Visibility = Visibility.Hidden;
                // Phone reservation reuses GRID_REMOTE_RESERVE as its container while
                // GRID_TELEPHONE_RESERVE stays hidden. Only the active tab image, the hidden
                // navigation button and the URL differ from the remote reservation screen.
                GRID_REMOTE_RESERVE.Visibility = Visibility.Visible;
                GRID_PC_OPTIMIZE.Visibility = Visibility.Hidden;
                GRID_CUSTOMER_VOICE.Visibility = Visibility.Hidden;
                GRID_REMOTE_SERVICE_START.Visibility = Visibility.Hidden;
                GRID_TELEPHONE_RESERVE.Visibility = Visibility.Hidden;
                GRID_EMAIL_RESERVE.Visibility = Visibility.Hidden;
                
                IMG_REMOTE_RESERVE.Visibility = Visibility.Hidden;
                IMG_TELE_RESERVE.Visibility = Visibility.Visible;
                IMG_EMAIL_RESERVE.Visibility = Visibility.Hidden;
                BTN_NAVI_RESERVE_REMOTE.Visibility = Visibility.Visible;
                BTN_NAVI_RESERVE_PHONE.Visibility = Visibility.Hidden;
                BTN_NAVI_EMAIL_CONSULT.Visibility = Visibility.Visible;

                WEB_BRWSING_SPACE.Visibility = Visibility.Visible;

                WebBrowsering(WebSpace, PHONE_RESERVE_URL);
            }));
        }
        /// <summary>
        /// 이메일상담예약 페이지로 이동
        /// </summary>
        private void BTN_RESERVE_EMAIL_Click(object sender, RoutedEventArgs e)
        {
            if (!IsInternetConnected)
            {
                UIBlockInternet();
                return;
            }

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                POPUP_SENDING_LOG.IsOpen = false;

                GRID_MAIN.Visibility = Visibility.Hidden;
                GRID_SIMPLE_SOLUTION.Visibility = Visibility.Hidden;
                GRID_MYPC_INFO.Visibility = Visibility.Hidden;
                // Email reservation also shows the shared GRID_REMOTE_RESERVE, with the email tab
                // image active and the email navigation button hidden.
                GRID_REMOTE_RESERVE.Visibility = Visibility.Visible;
                GRID_PC_OPTIMIZE.Visibility = Visibility.Hidden;
                GRID_CUSTOMER_VOICE.Visibility = Visibility.Hidden;
                GRID_REMOTE_SERVICE_START.Visibility = Visibility.Hidden;
                GRID_TELEPHONE_RESERVE.Visibility = Visibility.Hidden;
                GRID_EMAIL_RESERVE.Visibility = Visibility.Hidden;
                
                IMG_REMOTE_RESERVE.Visibility = Visibility.Hidden;
                IMG_TELE_RESERVE.Visibility = Visibility.Hidden;
                IMG_EMAIL_RESERVE.Visibility = Visibility.Visible;
                BTN_NAVI_RESERVE_REMOTE.Visibility = Visibility.Visible;
                BTN_NAVI_RESERVE_PHONE.Visibility = Visibility.Visible;
                BTN_NAVI_EMAIL_CONSULT.Visibility = Visibility.Hidden;

                WEB_BRWSING_SPACE.Visibility = Visibility.Visible;

                WebBrowsering(WebSpace, EMAIL_RESERVE_URL);
            }));
        }
        /// <summary>
        /// 좌측Navi의 Home버튼
        /// </summary>
        private void BTN_HOME8_Click(object sender, RoutedEventArgs e)
        {
            BackToHomeGUI();
        }

        private void BTN_VER_POPUP_EXIT1_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                // Both exit buttons of the version popup only close it; nothing else on screen
                // changes.
                POPUP_VERSION.IsOpen = false;
            }));
        }

        private void BTN_VER_POPUP_EXIT2_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                POPUP_VERSION.IsOpen = false;
            }));
        }

        private void BTN_QUES_TIP_REMOTE_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void BTN_QUES_TIP_REMOTE_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void BTN_QUES_TIP_PHONE_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void BTN_QUES_TIP_PHONE_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void BTN_QUES_TIP_EMAIL_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void BTN_QUES_TIP_EMAIL_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// 원격서비스시작 버튼
        /// </summary>
        private void BTN_NAVI_REMOTE_START_Click(object sender, RoutedEventArgs e)
        {
            if (!IsInternetConnected)
            {
                UIBlockInternet();
                return;
            }

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                // The agreement check and waiting number are cleared each time this tab is opened,
                // so every request needs fresh input.
                CKBOX_REMOTE_AGREE.IsChecked = false;
                TXTBOX_WAITING_NUM.Clear();

                // Only the hardware panel and the remote-start panel are swapped here; the
                // surrounding my-PC screen stays as it is.
                GRID_MYPC_HW.Visibility = Visibility.Hidden;
                GRID_REMOTE_SERVICE_START.Visibility = Visibility.Visible;

                BTN_NAVI_REMOTE_START.Visibility = Visibility.Hidden;
                BTN_NAVI_MYPC_HW.Visibility = Visibility.Visible;

                IMG_REMOTE_START.Visibility = Visibility.Visible;
                IMG_MYPC_HW.Visibility = Visibility.Hidden;
            }));
        }
        /// <summary>
        /// 원격서비스 요청 버튼: 동의와 대기번호가 있어야 원격 지원 프로그램을 실행한다.
        /// </summary>
        private void BTN_REQUEST_REMOTE_SERVICE_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                // Comparing with != true also rejects a null, indeterminate state. The agreement
                // is checked first, so when both inputs are missing only the agreement notice
                // opens.
                if (CKBOX_REMOTE_AGREE.IsChecked != true)
                {
                    // The black curtain dims the window behind the notice popup until the notice
                    // is dealt with.
                    GRID_BLACK_CURTAIN.Visibility = Visibility.Visible;
                    POPUP_REMOTE_AGREE_NOTICE.IsOpen = true;
                    return;
                }
                // Whitespace-only input counts as empty: "  " opens the waiting-number notice just
                // like an empty box.
                if (String.IsNullOrWhiteSpace(TXTBOX_WAITING_NUM.Text))
                {
                    GRID_BLACK_CURTAIN.Visibility = Visibility.Visible;
                    POPUP_WAITNUM_NOTICE.IsOpen = true;
                    return;
                }
                // The waiting number is passed exactly as typed in the box.
                NetworkClient.requestRemoteService(TXTBOX_WAITING_NUM.Text);
            }));
        }
        /// <summary>
        /// 내PC하드웨어 버튼
        /// </summary>
        private void BTN_NAVI_MYPC_HW_Click(object sender, RoutedEventArgs e)
        {
            if (!IsInternetConnected)
            {
                UIBlockInternet();
                return;
            }

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                // This reverses BTN_NAVI_REMOTE_START_Click: the hardware panel and its image
                // show, and the remote-start button becomes available again. The agreement and
                // waiting-number fields keep their contents until that tab is reopened.
                GRID_MYPC_HW.Visibility = Visibility.Visible;
                GRID_REMOTE_SERVICE_START.Visibility = Visibility.Hidden;
                
                BTN_NAVI_REMOTE_START.Visibility = Visibility.Visible;
                BTN_NAVI_MYPC_HW.Visibility = Visibility.Hidden;

                IMG_REMOTE_START.Visibility = Visibility.Hidden;
                IMG_MYPC_HW.Visibility = Visibility.Visible;
            }));
        }
        /// <summary>
        /// 고객의소리 개선의견 버튼
        /// </summary>
        private void BTN_NAVI_IMPROVE_OPINION_Click(object sender, RoutedEventArgs e)
        {
            if (!IsInternetConnected)
            {
                UIBlockInternet();
                return;
            }

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                // Switches back from the sending-log tab: the web space returns, both log grids
                // hide, and the opinion page is loaded again from IMPROVE_OPINION_URL.
                IMG_IMPROVE_OPINION.Visibility = Visibility.Visible;
                IMG_SENDING_LOG.Visibility = Visibility.Hidden;
                BTN_NAVI_IMPROVE_OPINION.Visibility = Visibility.Hidden;
                BTN_NAVI_SENDING_LOG.Visibility = Visibility.Visible;

                WEB_BRWSING_SPACE.Visibility = Visibility.Visible;
                GRID_SENDING_LOG.Visibility = Visibility.Hidden;
                GRID_COMPLETE_SEND_LOG.Visibility = Visibility.Hidden;
                WebBrowsering(WebSpace, IMPROVE_OPINION_URL);
            }));
        }
        /// <summary>
        /// 고객의소리 발송내역 버튼
        /// </summary>
        private void BTN_NAVI_SENDING_LOG_Click(object sender, RoutedEventArgs e)
        {
            if (!IsInternetConnected)
            {
                UIBlockInternet();
                return;
            }

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                // Both text boxes are scrolled to the top so each visit starts at the beginning of
                // their text.
                TEXTBOX_SHOW_NECSSARY_NOTICE.ScrollToVerticalOffset(0);
                TEXTBOX_SHOW_TERM.ScrollToVerticalOffset(0);

                IMG_IMPROVE_OPINION.Visibility = Visibility.Hidden;
                IMG_SENDING_LOG.Visibility = Visibility.Visible;
                BTN_NAVI_IMPROVE_OPINION.Visibility = Visibility.Visible;
                BTN_NAVI_SENDING_LOG.Visibility = Visibility.Hidden;

                // The web space is hidden because this tab shows the local content of
                // GRID_SENDING_LOG instead of a web page.
                WEB_BRWSING_SPACE.Visibility = Visibility.Hidden;
                GRID_SENDING_LOG.Visibility = Visibility.Visible;
                



                //imgVwerTerm
                IMG_SHOW_ALL_TERM.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/view_professional_sel.png"));
                
                //imgShowPrivinoti
                IMG_SHOW_NECESSARY_NOTICE.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/mandatory_charging_nor.png"));
                
                //txtShowPrivinoti
                TEXTBOX_SHOW_NECSSARY_NOTICE.Visibility = Visibility.Hidden;
                
                //txtVwerTerm
                TEXTBOX_SHOW_TERM.Visibility = Visibility.Visible;

                // Above, the full-terms text becomes the default tab, the same state
                // IMG_SHOW_ALL_TERM_MouseLeftButtonDown sets. The completion grid is then hidden
                // and the consent box unchecked, so each visit starts a new submission.
                GRID_COMPLETE_SEND_LOG.Visibility = Visibility.Hidden;

                CKBOX_AGREE_PERSONAL.IsChecked = false;

                // 개인정보취급방침 변경 안내  2016-04-21
                webPage.Visibility = Visibility.Hidden;
                // The notice flag is stored under the .DEFAULT user hive, and the key is opened
                // for writing. If the key does not exist, OpenSubKey returns null and no notice is
                // shown.
                using (RegistryKey rkPolNotice = Registry.Users.OpenSubKey(".DEFAULT\\Software\\LGE\\SELSALIO Support Center\\Info", true))
                {
                    if (rkPolNotice != null)
                    {
                        // A missing value means the notice flag was never recorded. It is created
                        // as DWORD 0 and the notice shown at once.
                        if (rkPolNotice.GetValue("CheckPolicy_160418") == null)
                        {
                            rkPolNotice.SetValue("CheckPolicy_160418", 0, RegistryValueKind.DWord);
                            GRID_BLACK_CURTAIN.Visibility = Visibility.Visible;
                            POPUP_PRIVACY_CHANGE_NOTICE.IsOpen = true;
                            POPUP_PRIVACY_CHANGE_NOTICE.StaysOpen = true;
                        }
                        else
                        {
                            // 과거에 체크 되어 있다면 Popup 호출 하지 않음
                            int checkPolState = Convert.ToInt32(rkPolNotice.GetValue("CheckPolicy_160418")); // DWORD값을 String 형으로 변환 할 수 없으므로, Int형으로 변환
                            // A stored 0 shows the notice again on every visit, and any other
                            // value suppresses it; this file only ever writes 0. StaysOpen keeps
                            // the popup open when the user clicks outside it.
                            if (checkPolState == 0)
                            {
                                GRID_BLACK_CURTAIN.Visibility = Visibility.Visible;
                                POPUP_PRIVACY_CHANGE_NOTICE.IsOpen = true;
                                POPUP_PRIVACY_CHANGE_NOTICE.StaysOpen = true;
                            }
                        }
                    }
                }
            }));
        }
        #region 자주 찾는 해결방법 부분중 카테고리 전환 부분
        /// <summary>
        /// Shows the desktop grid of the active section and sets the tab images to the
        /// desktop-state pair (notebook _sel, desktop _nor). This is the reverse of the pair that
        /// IMG_NT_CATEGORY_MouseLeftButtonDown and BTN_FAQ_Click set.
        /// </summary>
        private void IMG_DT_CATEGORY_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                // A visible IMG_NAVI_SIMPLE_ACTION marks the simple-action section as active;
                // otherwise the FAQ section is, as BTN_FAQ_Click sets it. Only that section's
                // notebook/desktop grids are swapped, and the other section's grids keep their
                // state.
                if (IMG_NAVI_SIMPLE_ACTION.Visibility == Visibility.Visible)
                {
                    GRID_NT_SIMPLE_ACTION.Visibility = Visibility.Hidden;
                    GRID_DT_SIMPLE_ACTION.Visibility = Visibility.Visible;
                }
                else
                {
                    GRID_NT_FAQ_ACTION.Visibility = Visibility.Hidden;
                    GRID_DT_FAQ_ACTION.Visibility = Visibility.Visible;
                }

                //noteImg
                IMG_NT_CATEGORY.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/tab_notebook_sel.png"));

                //desktopImg
                IMG_DT_CATEGORY.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/tab_desktop_nor.png"));
            }));
        }

        /// <summary>
        /// Mirrors the desktop handler: it shows the notebook grid of the active section and sets
        /// the notebook-state image pair (notebook _nor, desktop _sel).
        /// </summary>
        private void IMG_NT_CATEGORY_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                if (IMG_NAVI_SIMPLE_ACTION.Visibility == Visibility.Visible)
                {
                    GRID_NT_SIMPLE_ACTION.Visibility = Visibility.Visible;
                    GRID_DT_SIMPLE_ACTION.Visibility = Visibility.Hidden;
                }
                else
                {
                    GRID_NT_FAQ_ACTION.Visibility = Visibility.Visible;
                    GRID_DT_FAQ_ACTION.Visibility = Visibility.Hidden;
                }

                //noteImg
                IMG_NT_CATEGORY.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/tab_notebook_nor.png"));

                //desktopImg
                IMG_DT_CATEGORY.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/tab_desktop_sel.png"));
            }));
        }
        #endregion

        #region 내보내기용 Navi 공통 예약접수신청 소스
        /// <summary>
        /// 공통
        /// 예약접수신청 원격서비스 페이지로 이동
        /// </summary>
        private void BTN_NAVI_RESERVE_REMOTE_Click(object sender, RoutedEventArgs e)
        {
            if (!IsInternetConnected)
            {
                UIBlockInternet();
                return;
            }

            // Switches tabs within the reservation screen. Only the navigation buttons, tab image
            // and page change and the top-level grids are left untouched, so GRID_REMOTE_RESERVE
            // must already be shown.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                BTN_NAVI_RESERVE_REMOTE.Visibility = Visibility.Hidden;
                BTN_NAVI_RESERVE_PHONE.Visibility = Visibility.Visible;
                BTN_NAVI_EMAIL_CONSULT.Visibility = Visibility.Visible;

                IMG_REMOTE_RESERVE.Visibility = Visibility.Visible;
                IMG_TELE_RESERVE.Visibility = Visibility.Hidden;
                IMG_EMAIL_RESERVE.Visibility = Visibility.Hidden;

                WebBrowsering(WebSpace, REMOTE_RESERVE_URL);
            }));
        }
        /// <summary>
        /// 공통
        /// 전화상담예약 페이지로 이동
        /// </summary>
        private void BTN_NAVI_RESERVE_PHONE_Click(object sender, RoutedEventArgs e)
        {
            if(!IsInternetConnected)
            {
                UIBlockInternet();
                return;
            }

            // Same tab switch as the remote handler, with the phone tab active and its own
            // navigation button hidden.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                IMG_REMOTE_RESERVE.Visibility = Visibility.Hidden;
                IMG_TELE_RESERVE.Visibility = Visibility.Visible;
                IMG_EMAIL_RESERVE.Visibility = Visibility.Hidden;
                BTN_NAVI_RESERVE_REMOTE.Visibility = Visibility.Visible;
                BTN_NAVI_RESERVE_PHONE.Visibility = Visibility.Hidden;
                BTN_NAVI_EMAIL_CONSULT.Visibility = Visibility.Visible;

                WebBrowsering(WebSpace, PHONE_RESERVE_URL);
            }));
        }
        /// <summary>
        /// 공통
        /// 이메일상담예약 페이지로 이동
        /// </summary>
        private void BTN_NAVI_EMAIL_CONSULT_Click(object sender, RoutedEventArgs e)
        {
            if (!IsInternetConnected)
            {
                UIBlockInternet();
                return;
            }

            // Same tab switch as the remote handler, with the email tab active and its own
            // navigation button hidden.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                IMG_REMOTE_RESERVE.Visibility = Visibility.Hidden;
                IMG_TELE_RESERVE.Visibility = Visibility.Hidden;
                IMG_EMAIL_RESERVE.Visibility = Visibility.Visible;
                BTN_NAVI_RESERVE_REMOTE.Visibility = Visibility.Visible;
                BTN_NAVI_RESERVE_PHONE.Visibility = Visibility.Visible;
                BTN_NAVI_EMAIL_CONSULT.Visibility = Visibility.Hidden;

                WebBrowsering(WebSpace, EMAIL_RESERVE_URL);
            }));
        }

        /// <summary>
        /// 내보내기용 '처음으로' 소스
        /// </summary>
        private void BTN_BACK_TO_HOME_Click(object sender, RoutedEventArgs e)
        {
            // Returns home the same way as the Home buttons of the left navigation.
            BackToHomeGUI();
        }

        private void BTN_QUES_TIP_REMOTE_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// 원격서비스시작 버튼에서 Mouse가 View영역을 벗어남
        /// </summary>
        private void BTN_REMOTE_RESERVE_MouseLeave(object sender, MouseEventArgs e)
        {
        }
        #endregion
        #region 개인정보 추가개정 이미지 전환
        /// <summary>
        /// Selects the full-terms tab: its image switches to the _sel resource and the notice tab's
        /// to _nor, and only the terms text box is shown.
        /// </summary>
        private void IMG_SHOW_ALL_TERM_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                // ImgVwerTerm
                IMG_SHOW_ALL_TERM.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/view_professional_sel.png"));

                // imgShowPrivinoti
                IMG_SHOW_NECESSARY_NOTICE.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/mandatory_charging_nor.png"));

                // txtShowPrivinoti
                TEXTBOX_SHOW_NECSSARY_NOTICE.Visibility = Visibility.Hidden;

                // txtVwerTerm
                TEXTBOX_SHOW_TERM.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Selects the mandatory-notice tab, the reverse of the full-terms handler: the notice
        /// image takes _sel and only the notice text box is shown.
        /// </summary>
        private void IMG_SHOW_NECESSARY_NOTICE_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                // ImgVwerTerm
                IMG_SHOW_ALL_TERM.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/view_professional_nor.png"));

                // imgShowPrivinoti
                IMG_SHOW_NECESSARY_NOTICE.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/mandatory_charging_sel.png"));

                // txtShowPrivinoti
                TEXTBOX_SHOW_NECSSARY_NOTICE.Visibility = Visibility.Visible;

                // txtVwerTerm
                TEXTBOX_SHOW_TERM.Visibility = Visibility.Hidden;
            }));
        }
        #endregion

        private void BTN_FAQ_Click(object sender, RoutedEventArgs e)
        {
            if (!IsInternetConnected)
            {
                UIBlockInternet();
                return;
            }

            // GRID_SIMPLE_SOLUTION is hidden in the common reset and then made visible again
            // below. The end state is the simple-solution screen in FAQ mode.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                GRID_MAIN.Visibility = Visibility.Hidden;
                GRID_SIMPLE_SOLUTION.Visibility = Visibility.Hidden;
                GRID_MYPC_INFO.Visibility = Visibility.Hidden;
                GRID_REMOTE_RESERVE.Visibility = Visibility.Hidden;
                GRID_PC_OPTIMIZE.Visibility = Visibility.Hidden;
                GRID_CUSTOMER_VOICE.Visibility = Visibility.Hidden;
                GRID_REMOTE_SERVICE_START.Visibility = Visibility.Hidden;
                GRID_TELEPHONE_RESERVE.Visibility = Visibility.Hidden;
                GRID_EMAIL_RESERVE.Visibility = Visibility.Hidden;

                GRID_SIMPLE_SOLUTION.Visibility = Visibility.Visible;

                GRID_NT_SIMPLE_ACTION.Visibility = Visibility.Hidden;
                GRID_DT_SIMPLE_ACTION.Visibility = Visibility.Hidden;
                // FAQ mode opens on the notebook category: only the notebook FAQ grid shows,
                // matching the notebook-state tab images set below, and both simple-action grids
                // are hidden.
                GRID_NT_FAQ_ACTION.Visibility = Visibility.Visible;
                GRID_DT_FAQ_ACTION.Visibility = Visibility.Hidden;

                IMG_TITLE_SIMPLE_ACTION.Visibility = Visibility.Hidden;
                IMG_TITLE_FAQ.Visibility = Visibility.Visible;

                BTN_NAVI_SIMPLE_ACTION.Visibility = Visibility.Visible;

                // Hiding IMG_NAVI_SIMPLE_ACTION makes the category handlers switch the FAQ grids
                // instead of the simple-action grids.
                IMG_NAVI_SIMPLE_ACTION.Visibility = Visibility.Hidden;
                IMG_NAVI_FAQ.Visibility = Visibility.Visible;

                //noteImg
                IMG_NT_CATEGORY.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/tab_notebook_nor.png"));

                //desktopImg
                IMG_DT_CATEGORY.Source = new BitmapImage(new Uri("pack://application:,,,/Resources/tab_desktop_sel.png"));
            }));
        }
    }
}
