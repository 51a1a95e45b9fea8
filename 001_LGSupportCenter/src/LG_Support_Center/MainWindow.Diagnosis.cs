/*
 * Event handlers for the main window's diagnosis screen: they switch which grids, images and
 * buttons are visible, fill result pages with localized text, and start the automatic diagnosis.
 * Each handler wraps its body in Dispatcher.Invoke on the window's own dispatcher, so the changes
 * run on the UI thread, and run synchronously when the click is already being handled there. The
 * two entry handlers reset the screen to the automatic-check tab, with every result row showing
 * its wait image. The tab handlers swap the inner grids, the diagnose handler starts a worker
 * thread and a timer, and the solve and confirm handlers fill a result page from numbered resource
 * keys. The shared isNTModel field decides which self-check grid is used and whether a sixth
 * result row exists.
 */
using System;
using System.Text;
using System.Windows;

namespace LG_Support_Center
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Opens the diagnosis screen from the navigation bar on the automatic-check tab, with all
        /// five rows (six when isNTModel is 1) waiting, their confirm buttons and OK marks hidden,
        /// and the solve button disabled.
        /// </summary>
        private void BTN_NAVI_ADSS_Click(object sender, RoutedEventArgs e)
        {
            // Normal priority has no effect when the click arrives on the UI thread, because
            // Invoke then runs the delegate immediately; it only matters if the call comes from
            // another thread.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
            delegate ()
            {
                GRID_MAIN.Visibility = Visibility.Hidden;
                GRID_SIMPLE_ACTION.Visibility = Visibility.Hidden;
                GRID_ADSS_ACTION.Visibility = Visibility.Visible;
                GRID_ADSS_INNER_AD.Visibility = Visibility.Visible;
                GRID_MYPC_INFO.Visibility = Visibility.Hidden;
                GRID_REMOTE_RESERVE.Visibility = Visibility.Hidden;
                GRID_PC_OPTIMIZE.Visibility = Visibility.Hidden;
                GRID_CUSTOMER_VOICE.Visibility = Visibility.Hidden;
                GRID_REMOTE_SERVICE_START.Visibility = Visibility.Hidden;
                GRID_TELEPHONE_RESERVE.Visibility = Visibility.Hidden;
                GRID_EMAIL_RESERVE.Visibility = Visibility.Hidden;

                // The simple-solution grid and the notebook-style simple-action grid are shown
                // whatever isNTModel holds. Only the self-check grids below depend on the model
                // flag.
                GRID_SIMPLE_SOLUTION.Visibility = Visibility.Visible;
                GRID_NT_SIMPLE_ACTION.Visibility = Visibility.Visible;
                GRID_DT_SIMPLE_ACTION.Visibility = Visibility.Hidden;
                GRID_NT_FAQ_ACTION.Visibility = Visibility.Hidden;
                GRID_DT_FAQ_ACTION.Visibility = Visibility.Hidden;
                IMG_TITLE_SIMPLE_ACTION.Visibility = Visibility.Visible;
                IMG_TITLE_FAQ.Visibility = Visibility.Hidden;
                BTN_NAVI_SIMPLE_ACTION.Visibility = Visibility.Visible;
                IMG_NAVI_SIMPLE_ACTION.Visibility = Visibility.Hidden;
                // The navigation image and button swap places: the diagnosis entry shows as a
                // selected image, and its button is hidden so it can't be clicked again while
                // active. The tab handlers test IMG_NAVI_SYSTEM_ADSS later to tell whether this
                // screen is active.
                IMG_NAVI_SYSTEM_ADSS.Visibility = Visibility.Visible;
                BTN_NAVI_ADSS.Visibility = Visibility.Hidden;
                IMG_NAVI_FAQ.Visibility = Visibility.Hidden;
                // Only the self-check grid for the current model is hidden. The other grid keeps
                // whatever visibility it already had, so this relies on it never having been shown
                // for this model.
                if (isNTModel == 1)
                {
                    GRID_ADSS_INNER_SS.Visibility = Visibility.Hidden;
                }
                else
                {
                    GRID_ADSS_INNER_SS_DT.Visibility = Visibility.Hidden;
                }

                // Every row goes back to its wait image, with its confirm button and OK mark
                // hidden, so results from an earlier run don't show before a new diagnosis.
                IMAGE_DIAGNOSE_WAIT_01.Visibility = Visibility.Visible;
                IMAGE_DIAGNOSE_WAIT_02.Visibility = Visibility.Visible;
                IMAGE_DIAGNOSE_WAIT_03.Visibility = Visibility.Visible;
                IMAGE_DIAGNOSE_WAIT_04.Visibility = Visibility.Visible;
                IMAGE_DIAGNOSE_WAIT_05.Visibility = Visibility.Visible;
                BTN_ADSS_PROB01_CONFIRM.Visibility = Visibility.Hidden;
                BTN_ADSS_PROB02_CONFIRM.Visibility = Visibility.Hidden;
                BTN_ADSS_PROB03_CONFIRM.Visibility = Visibility.Hidden;
                BTN_ADSS_PROB04_CONFIRM.Visibility = Visibility.Hidden;
                BTN_ADSS_PROB05_CONFIRM.Visibility = Visibility.Hidden;
                IMG_ADSS_CHECK01_OK.Visibility = Visibility.Hidden;
                IMG_ADSS_CHECK02_OK.Visibility = Visibility.Hidden;
                IMG_ADSS_CHECK03_OK.Visibility = Visibility.Hidden;
                IMG_ADSS_CHECK04_OK.Visibility = Visibility.Hidden;
                IMG_ADSS_CHECK05_OK.Visibility = Visibility.Hidden;
                // A sixth row is reset only when isNTModel is 1; for any other value, rows 06 are
                // left untouched.
                if (isNTModel == 1)
                {
                    IMAGE_DIAGNOSE_WAIT_06.Visibility = Visibility.Visible;
                    BTN_ADSS_PROB06_CONFIRM.Visibility = Visibility.Hidden;
                    IMG_ADSS_CHECK06_OK.Visibility = Visibility.Hidden;
                }
                // The fourth self-solve description line is only made visible by the eighth
                // self-solve handler, so it is hidden again on entry.
                TXT_RESULT_ADSS_SELF_PROB_DESC4.Visibility = Visibility.Hidden;

                // BTN_ADSS_SOLVE is disabled on entry, and none of the handlers here enable it
                // again.
                BTN_ADSS_SOLVE.IsEnabled = false;
                // Pack URIs load images compiled into the application. The "sel" and "nor" pair
                // marks the automatic tab as selected and the self-check tab as not selected.
                IMAGE_MENU_AD.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/auto_check_sel.png"));
                IMAGE_MENU_SS.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/self_check_nor.png"));
            }));
        }

        /// <summary>
        /// Resets the diagnosis screen like BTN_NAVI_ADSS_Click does, and also hides all four
        /// result pages, the back button and the restart checkbox. This makes it the way back from
        /// a result page. Unlike the navigation entry, it leaves BTN_ADSS_SOLVE's enabled state
        /// alone.
        /// </summary>
        private void BTN_ADSS_METHOD_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
            delegate ()
            {
                GRID_MAIN.Visibility = Visibility.Hidden;
                GRID_SIMPLE_ACTION.Visibility = Visibility.Hidden;
                GRID_ADSS_ACTION.Visibility = Visibility.Visible;
                // GRID_SIMPLE_SOLUTION is hidden here and set Visible again a few lines later in
                // the same delegate, so it ends up Visible.
                GRID_SIMPLE_SOLUTION.Visibility = Visibility.Hidden;
                GRID_ADSS_INNER_AD.Visibility = Visibility.Visible;
                GRID_MYPC_INFO.Visibility = Visibility.Hidden;
                GRID_REMOTE_RESERVE.Visibility = Visibility.Hidden;
                GRID_PC_OPTIMIZE.Visibility = Visibility.Hidden;
                GRID_CUSTOMER_VOICE.Visibility = Visibility.Hidden;
                GRID_REMOTE_SERVICE_START.Visibility = Visibility.Hidden;
                GRID_TELEPHONE_RESERVE.Visibility = Visibility.Hidden;
                GRID_EMAIL_RESERVE.Visibility = Visibility.Hidden;

                GRID_SIMPLE_SOLUTION.Visibility = Visibility.Visible;
                GRID_NT_SIMPLE_ACTION.Visibility = Visibility.Visible;
                GRID_DT_SIMPLE_ACTION.Visibility = Visibility.Hidden;
                GRID_NT_FAQ_ACTION.Visibility = Visibility.Hidden;
                GRID_DT_FAQ_ACTION.Visibility = Visibility.Hidden;
                IMG_TITLE_SIMPLE_ACTION.Visibility = Visibility.Visible;
                IMG_TITLE_FAQ.Visibility = Visibility.Hidden;
                BTN_NAVI_SIMPLE_ACTION.Visibility = Visibility.Visible;
                IMG_NAVI_SIMPLE_ACTION.Visibility = Visibility.Hidden;
                IMG_NAVI_SYSTEM_ADSS.Visibility = Visibility.Visible;
                BTN_NAVI_ADSS.Visibility = Visibility.Hidden;
                IMG_NAVI_FAQ.Visibility = Visibility.Hidden;
                // As on navigation entry, only the current model's self-check grid is hidden, so
                // the screen opens on the automatic tab.
                if (isNTModel == 1)
                {
                    GRID_ADSS_INNER_SS.Visibility = Visibility.Hidden;
                }
                else
                {
                    GRID_ADSS_INNER_SS_DT.Visibility = Visibility.Hidden;
                }

                IMAGE_DIAGNOSE_WAIT_01.Visibility = Visibility.Visible;
                IMAGE_DIAGNOSE_WAIT_02.Visibility = Visibility.Visible;
                IMAGE_DIAGNOSE_WAIT_03.Visibility = Visibility.Visible;
                IMAGE_DIAGNOSE_WAIT_04.Visibility = Visibility.Visible;
                IMAGE_DIAGNOSE_WAIT_05.Visibility = Visibility.Visible;
                BTN_ADSS_PROB01_CONFIRM.Visibility = Visibility.Hidden;
                BTN_ADSS_PROB02_CONFIRM.Visibility = Visibility.Hidden;
                BTN_ADSS_PROB03_CONFIRM.Visibility = Visibility.Hidden;
                BTN_ADSS_PROB04_CONFIRM.Visibility = Visibility.Hidden;
                BTN_ADSS_PROB05_CONFIRM.Visibility = Visibility.Hidden;
                IMG_ADSS_CHECK01_OK.Visibility = Visibility.Hidden;
                IMG_ADSS_CHECK02_OK.Visibility = Visibility.Hidden;
                IMG_ADSS_CHECK03_OK.Visibility = Visibility.Hidden;
                IMG_ADSS_CHECK04_OK.Visibility = Visibility.Hidden;
                IMG_ADSS_CHECK05_OK.Visibility = Visibility.Hidden;
                // The sixth row exists only for isNTModel equal to 1, matching the other entry
                // handler.
                if (isNTModel == 1)
                {
                    IMAGE_DIAGNOSE_WAIT_06.Visibility = Visibility.Visible;
                    BTN_ADSS_PROB06_CONFIRM.Visibility = Visibility.Hidden;
                    IMG_ADSS_CHECK06_OK.Visibility = Visibility.Hidden;
                }

                // These four grids are the pages that the solve and confirm handlers below open in
                // place of GRID_ADSS_ACTION. Hiding all of them returns the user to the tab view,
                // whichever page they came from.
                GRID_RESULT_ADSS_FIND_PROB.Visibility = Visibility.Hidden;
                GRID_RESULT_ADSS_SOLVE_PROB.Visibility = Visibility.Hidden;
                GRID_RESULT_ADSS_SELF_SOLVE_PROB.Visibility = Visibility.Hidden;
                GRID_RESULT_ADSS_SELF_FIND_PROB.Visibility = Visibility.Hidden;

                IMAGE_MENU_AD.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/auto_check_sel.png"));
                IMAGE_MENU_SS.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/self_check_nor.png"));

                // The back button and the restart checkbox belong to the result pages; they are
                // hidden so they don't stay over the tab view.
                BTN_BACK.Visibility = Visibility.Hidden;
                CKBOX_RESTART_AGREE.Visibility = Visibility.Hidden;
                TXT_RESULT_ADSS_SELF_PROB_DESC4.Visibility = Visibility.Hidden;
            }));
        }

        /// <summary>
        /// Switches to the self-check tab.
        /// </summary>
        private void IMAGE_MENU_SS_MouseLeftButtonDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
            delegate ()
            {
                // The grids are swapped only while IMG_NAVI_SYSTEM_ADSS is visible, which both
                // entry handlers set. Outside the diagnosis screen, a click only changes the tab
                // images below.
                if (IMG_NAVI_SYSTEM_ADSS.Visibility == Visibility.Visible)
                {
                    GRID_ADSS_INNER_AD.Visibility = Visibility.Hidden;
                    // The self-check content comes in two layouts chosen by isNTModel: value 1
                    // uses GRID_ADSS_INNER_SS, and any other value uses GRID_ADSS_INNER_SS_DT.
                    if (isNTModel == 1)
                    {
                        GRID_ADSS_INNER_SS.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        GRID_ADSS_INNER_SS_DT.Visibility = Visibility.Visible;
                    }
                }

                // The tab images are updated even when the grids were not swapped, so the
                // highlighted tab can differ from the content shown outside this screen.
                IMAGE_MENU_AD.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/auto_check_nor.png"));
                IMAGE_MENU_SS.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/self_check_sel.png"));
            }));
        }

        /// <summary>
        /// Switches back to the automatic-check tab. It mirrors the self-check handler, with the
        /// same visibility guard and model choice.
        /// </summary>
        private void IMAGE_MENU_AD_MouseLeftButtonDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
            delegate ()
            {
                if (IMG_NAVI_SYSTEM_ADSS.Visibility == Visibility.Visible)
                {
                    GRID_ADSS_INNER_AD.Visibility = Visibility.Visible;
                    if (isNTModel == 1)
                    {
                        GRID_ADSS_INNER_SS.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        GRID_ADSS_INNER_SS_DT.Visibility = Visibility.Hidden;
                    }
                }

                // These are the same image pair the entry handlers set, so the highlight matches a
                // freshly opened screen.
                IMAGE_MENU_AD.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/auto_check_sel.png"));
                IMAGE_MENU_SS.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/self_check_nor.png"));
            }));
        }

        /// <summary>
        /// Starts the automatic diagnosis. The window is covered with a dark curtain and a
        /// "diagnosing" popup, then ThreadAutoDiagnoise runs on its own thread while
        /// AutoDiagnoiseTimer runs on the UI side.
        /// </summary>
        private void BTN_ADSS_DIAGNOISE_Click(object sender, RoutedEventArgs e)
        {
            // Invoke without a priority argument uses Send priority. On the UI thread it runs
            // inline, as the other handlers' Invoke calls do.
            this.Dispatcher.Invoke(new Action(
            delegate ()
            {
                // The curtain and popup are shown before the thread starts, so they are already up
                // when the work begins. Nothing here hides them again.
                GRID_BLACK_CURTAIN.Visibility = Visibility.Visible;
                POPUP_DIAGNOSING.IsOpen = true;

                // A Thread created this way is a foreground thread by default, so it keeps the
                // process alive until ThreadAutoDiagnoise returns. The handler doesn't wait for
                // it; the click returns as soon as the timer is started.
                System.Threading.Thread t = new System.Threading.Thread(ThreadAutoDiagnoise);
                t.Start();

                AutoDiagnoiseTimer.Start();
            }));
        }

        /// <summary>
        /// Opens the self-solve page for self-check item 1, in place of the diagnosis tabs and the
        /// navigation menu. Items 1 to 8 share this layout and differ only in the key suffix, the
        /// restart checkbox and the value stored in selfSelectNum.
        /// </summary>
        private void BTN_ADSS_SS_SOLVE_01_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(
            delegate ()
            {
                GRID_ADSS_ACTION.Visibility = Visibility.Hidden;
                GRID_NAVI_MENU.Visibility = Visibility.Hidden;
                GRID_RESULT_ADSS_SELF_FIND_PROB.Visibility = Visibility.Visible;
                // On the result page the home button is hidden and the back button is shown at the
                // end, so the only way out from here is BTN_BACK. BTN_ADSS_METHOD_Click hides that
                // button again.
                BTN_HOME8.Visibility = Visibility.Hidden;

                // Text comes from m_ResourceManager under keys built from a fixed prefix and the
                // two-digit item number: for item 1, the title uses
                // STRING_ADSS_SELF_SOLVE_TITLE_01, and the three lines use the DESC_HIGH_01,
                // DESC_MID_01 and DESC_LOW_01 keys.
                TXT_RESULT_ADSS_SELF_PROB_TITLE.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_01");
                TXT_RESULT_ADSS_SELF_PROB_DESC1.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_HIGH_01");
                TXT_RESULT_ADSS_SELF_PROB_DESC2.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_MID_01");
                TXT_RESULT_ADSS_SELF_PROB_DESC3.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_LOW_01");

                // The restart checkbox is cleared on every open, so an agreement given for one
                // item never carries over to another.
                CKBOX_RESTART_AGREE.IsChecked = false;
                // Item 1 needs no restart agreement: the solve button is usable at once and the
                // checkbox stays hidden.
                BTN_ADSS_SELF_SOLVE.IsEnabled = true;

                CKBOX_RESTART_AGREE.Visibility = Visibility.Hidden;
                // selfSelectNum records which item, from 1 to 8, the page was opened for. It is
                // the only state these handlers leave behind for the solve button to act on.
                selfSelectNum = 1;
                BTN_BACK.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Self-solve page for item 2, using the _02 keys. It needs no restart agreement, like item
        /// 1.
        /// </summary>
        private void BTN_ADSS_SS_SOLVE_02_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(
            delegate ()
            {
                GRID_ADSS_ACTION.Visibility = Visibility.Hidden;
                GRID_NAVI_MENU.Visibility = Visibility.Hidden;
                GRID_RESULT_ADSS_SELF_FIND_PROB.Visibility = Visibility.Visible;
                BTN_HOME8.Visibility = Visibility.Hidden;

                TXT_RESULT_ADSS_SELF_PROB_TITLE.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_02");
                TXT_RESULT_ADSS_SELF_PROB_DESC1.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_HIGH_02");
                TXT_RESULT_ADSS_SELF_PROB_DESC2.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_MID_02");
                TXT_RESULT_ADSS_SELF_PROB_DESC3.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_LOW_02");

                CKBOX_RESTART_AGREE.IsChecked = false;
                BTN_ADSS_SELF_SOLVE.IsEnabled = true;
                CKBOX_RESTART_AGREE.Visibility = Visibility.Hidden;
                // Item 2 is recorded as selfSelectNum 2.
                selfSelectNum = 2;
                BTN_BACK.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Self-solve page for item 3, using the _03 keys. The solve button is enabled at once.
        /// </summary>
        private void BTN_ADSS_SS_SOLVE_03_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(
            delegate ()
            {
                GRID_ADSS_ACTION.Visibility = Visibility.Hidden;
                GRID_NAVI_MENU.Visibility = Visibility.Hidden;
                GRID_RESULT_ADSS_SELF_FIND_PROB.Visibility = Visibility.Visible;
                BTN_HOME8.Visibility = Visibility.Hidden;

                TXT_RESULT_ADSS_SELF_PROB_TITLE.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_03");
                TXT_RESULT_ADSS_SELF_PROB_DESC1.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_HIGH_03");
                TXT_RESULT_ADSS_SELF_PROB_DESC2.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_MID_03");
                TXT_RESULT_ADSS_SELF_PROB_DESC3.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_LOW_03");

                CKBOX_RESTART_AGREE.IsChecked = false;
                BTN_ADSS_SELF_SOLVE.IsEnabled = true;
                CKBOX_RESTART_AGREE.Visibility = Visibility.Hidden;
                // Item 3 is recorded as selfSelectNum 3.
                selfSelectNum = 3;
                BTN_BACK.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Self-solve page for item 4, using the _04 keys. Unlike items 1 to 3, this one asks for a
        /// restart agreement.
        /// </summary>
        private void BTN_ADSS_SS_SOLVE_04_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(
            delegate ()
            {
                GRID_ADSS_ACTION.Visibility = Visibility.Hidden;
                GRID_NAVI_MENU.Visibility = Visibility.Hidden;
                GRID_RESULT_ADSS_SELF_FIND_PROB.Visibility = Visibility.Visible;
                BTN_HOME8.Visibility = Visibility.Hidden;

                TXT_RESULT_ADSS_SELF_PROB_TITLE.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_04");
                TXT_RESULT_ADSS_SELF_PROB_DESC1.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_HIGH_04");
                TXT_RESULT_ADSS_SELF_PROB_DESC2.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_MID_04");
                TXT_RESULT_ADSS_SELF_PROB_DESC3.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_LOW_04");

                CKBOX_RESTART_AGREE.IsChecked = false;
                // The solve button starts disabled and the restart checkbox is shown unchecked.
                // None of the handlers here enable the button, so the page depends on the checkbox
                // being handled elsewhere in the class.
                BTN_ADSS_SELF_SOLVE.IsEnabled = false;
                CKBOX_RESTART_AGREE.Visibility = Visibility.Visible;
                // Item 4 is recorded as selfSelectNum 4.
                selfSelectNum = 4;
                BTN_BACK.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Self-solve page for item 5, using the _05 keys, with the solve button enabled and no
        /// checkbox.
        /// </summary>
        private void BTN_ADSS_SS_SOLVE_05_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(
            delegate ()
            {
                GRID_ADSS_ACTION.Visibility = Visibility.Hidden;
                GRID_NAVI_MENU.Visibility = Visibility.Hidden;
                GRID_RESULT_ADSS_SELF_FIND_PROB.Visibility = Visibility.Visible;
                BTN_HOME8.Visibility = Visibility.Hidden;

                TXT_RESULT_ADSS_SELF_PROB_TITLE.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_05");
                TXT_RESULT_ADSS_SELF_PROB_DESC1.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_HIGH_05");
                TXT_RESULT_ADSS_SELF_PROB_DESC2.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_MID_05");
                TXT_RESULT_ADSS_SELF_PROB_DESC3.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_LOW_05");

                CKBOX_RESTART_AGREE.IsChecked = false;
                BTN_ADSS_SELF_SOLVE.IsEnabled = true;
                CKBOX_RESTART_AGREE.Visibility = Visibility.Hidden;
                selfSelectNum = 5;
                BTN_BACK.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Self-solve page for item 6, using the _06 keys. It is laid out like item 5, with no
        /// restart agreement.
        /// </summary>
        private void BTN_ADSS_SS_SOLVE_06_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(
            delegate ()
            {
                GRID_ADSS_ACTION.Visibility = Visibility.Hidden;
                GRID_NAVI_MENU.Visibility = Visibility.Hidden;
                GRID_RESULT_ADSS_SELF_FIND_PROB.Visibility = Visibility.Visible;
                BTN_HOME8.Visibility = Visibility.Hidden;

                TXT_RESULT_ADSS_SELF_PROB_TITLE.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_06");
                TXT_RESULT_ADSS_SELF_PROB_DESC1.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_HIGH_06");
                TXT_RESULT_ADSS_SELF_PROB_DESC2.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_MID_06");
                TXT_RESULT_ADSS_SELF_PROB_DESC3.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_LOW_06");

                CKBOX_RESTART_AGREE.IsChecked = false;
                BTN_ADSS_SELF_SOLVE.IsEnabled = true;
                CKBOX_RESTART_AGREE.Visibility = Visibility.Hidden;
                // Item 6 is recorded as selfSelectNum 6.
                selfSelectNum = 6;
                BTN_BACK.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Self-solve page for item 7, using the _07 keys, with the solve button usable at once.
        /// </summary>
        private void BTN_ADSS_SS_SOLVE_07_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(
            delegate ()
            {
                GRID_ADSS_ACTION.Visibility = Visibility.Hidden;
                GRID_NAVI_MENU.Visibility = Visibility.Hidden;
                GRID_RESULT_ADSS_SELF_FIND_PROB.Visibility = Visibility.Visible;
                BTN_HOME8.Visibility = Visibility.Hidden;

                TXT_RESULT_ADSS_SELF_PROB_TITLE.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_07");
                TXT_RESULT_ADSS_SELF_PROB_DESC1.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_HIGH_07");
                TXT_RESULT_ADSS_SELF_PROB_DESC2.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_MID_07");
                TXT_RESULT_ADSS_SELF_PROB_DESC3.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_LOW_07");

                CKBOX_RESTART_AGREE.IsChecked = false;
                BTN_ADSS_SELF_SOLVE.IsEnabled = true;
                CKBOX_RESTART_AGREE.Visibility = Visibility.Hidden;
                // Item 7 is recorded as selfSelectNum 7.
                selfSelectNum = 7;
                BTN_BACK.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Self-solve page for item 8, using the _08 keys. Like item 4, it requires the restart
        /// checkbox, and it also shows a fourth description line.
        /// </summary>
        private void BTN_ADSS_SS_SOLVE_08_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(
            delegate ()
            {
                GRID_ADSS_ACTION.Visibility = Visibility.Hidden;
                GRID_NAVI_MENU.Visibility = Visibility.Hidden;
                GRID_RESULT_ADSS_SELF_FIND_PROB.Visibility = Visibility.Visible;
                BTN_HOME8.Visibility = Visibility.Hidden;

                TXT_RESULT_ADSS_SELF_PROB_TITLE.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_TITLE_08");
                TXT_RESULT_ADSS_SELF_PROB_DESC1.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_HIGH_08");
                TXT_RESULT_ADSS_SELF_PROB_DESC2.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_MID_08");
                TXT_RESULT_ADSS_SELF_PROB_DESC3.Text = m_ResourceManager.GetString("STRING_ADSS_SELF_SOLVE_DESC_LOW_08");

                CKBOX_RESTART_AGREE.IsChecked = false;
                // The solve button starts disabled with the checkbox visible and unchecked, the
                // same gating as item 4.
                BTN_ADSS_SELF_SOLVE.IsEnabled = false;
                CKBOX_RESTART_AGREE.Visibility = Visibility.Visible;
                selfSelectNum = 8;
                BTN_BACK.Visibility = Visibility.Visible;
                // This is the only place TXT_RESULT_ADSS_SELF_PROB_DESC4 is made visible. Its text
                // is not set here, and both entry handlers hide it again.
                TXT_RESULT_ADSS_SELF_PROB_DESC4.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// Opens the found-problem page for result row 1 of the automatic diagnosis. That row's
        /// confirm button is hidden by both entry handlers, so it can be clicked only after
        /// something else shows it.
        /// </summary>
        private void BTN_ADSS_PROB01_CONFIRM_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(
            delegate ()
            {
                GRID_ADSS_ACTION.Visibility = Visibility.Hidden;
                GRID_NAVI_MENU.Visibility = Visibility.Hidden;
                GRID_RESULT_ADSS_FIND_PROB.Visibility = Visibility.Visible;
                BTN_HOME8.Visibility = Visibility.Hidden;

                // These keys come from the STRING_ADSS_SOLVE_ family, not the SELF_SOLVE_ family
                // used above. For row 1, the title uses TITLE_01, and the three lines use the
                // DESC_HIGH_01, DESC_MID_01 and DESC_LOW_01 keys.
                TXT_RESULT_ADSS_PROB_TITLE.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_TITLE_01");
                TXT_RESULT_ADSS_PROB_DESC01.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_DESC_HIGH_01");
                TXT_RESULT_ADSS_PROB_DESC02.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_DESC_MID_01");
                TXT_RESULT_ADSS_PROB_DESC03.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_DESC_LOW_01");
            }));
        }

        /// <summary>
        /// Found-problem page for result row 2, using the _02 keys. Unlike the self-solve pages, it
        /// sets no selection number and does not show the back button.
        /// </summary>
        private void BTN_ADSS_PROB02_CONFIRM_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(
            delegate ()
            {
                GRID_ADSS_ACTION.Visibility = Visibility.Hidden;
                GRID_NAVI_MENU.Visibility = Visibility.Hidden;
                GRID_RESULT_ADSS_FIND_PROB.Visibility = Visibility.Visible;
                BTN_HOME8.Visibility = Visibility.Hidden;
                // All three confirm handlers write to the same title and three description blocks,
                // so each click replaces the previous row's text.
                TXT_RESULT_ADSS_PROB_TITLE.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_TITLE_02");
                TXT_RESULT_ADSS_PROB_DESC01.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_DESC_HIGH_02");
                TXT_RESULT_ADSS_PROB_DESC02.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_DESC_MID_02");
                TXT_RESULT_ADSS_PROB_DESC03.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_DESC_LOW_02");
            }));
        }

        /// <summary>
        /// Found-problem page for result row 3, using the _03 keys. It has the same layout as rows
        /// 1 and 2.
        /// </summary>
        private void BTN_ADSS_PROB03_CONFIRM_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(
            delegate ()
            {
                GRID_ADSS_ACTION.Visibility = Visibility.Hidden;
                GRID_NAVI_MENU.Visibility = Visibility.Hidden;
                GRID_RESULT_ADSS_FIND_PROB.Visibility = Visibility.Visible;
                BTN_HOME8.Visibility = Visibility.Hidden;

                // Row 3's text replaces whatever was shown before.
                TXT_RESULT_ADSS_PROB_TITLE.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_TITLE_03");
                TXT_RESULT_ADSS_PROB_DESC01.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_DESC_HIGH_03");
                TXT_RESULT_ADSS_PROB_DESC02.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_DESC_MID_03");
                TXT_RESULT_ADSS_PROB_DESC03.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_DESC_LOW_03");
            }));
        }
    }
}
