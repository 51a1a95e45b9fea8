/*
 * Handles clicks on the diagnosis result screens by switching which grids are visible, filling
 * result text from resource strings and starting background solve work. The confirm handlers for
 * problems 04 to 06 hide the action grid, navigation and home button and show the find-result
 * grid; the OK and back handlers restore that view. The two solve handlers cover the window with a
 * curtain grid, open a progress popup, then start a worker thread and ProblemSolveTimer. The
 * restart-agreement checkbox handlers turn the self-solve button on and off.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using SELSALIO.Utility;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Resources;
using System.Management;
using System.Text;
using System.IO.Compression;

namespace LG_Support_Center
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The three confirm handlers differ only in the resource key suffix: problem 04 reads
        /// STRING_ADSS_SOLVE_TITLE_04 and the HIGH, MID and LOW description keys ending in _04.
        /// Hiding BTN_HOME8 and the navigation keeps the user on the result grid until
        /// BTN_ADSS_FIND_OK_Click restores them.
        /// </summary>
        private void BTN_ADSS_PROB04_CONFIRM_Click(object sender, RoutedEventArgs e)
        {
            // Dispatcher.Invoke runs the delegate synchronously on the UI thread, and a click
            // handler is already on that thread, so the block runs at once.
            this.Dispatcher.Invoke(delegate()
            {

                GRID_ADSS_ACTION.Visibility = System.Windows.Visibility.Hidden;
                GRID_NAVI_MENU.Visibility = System.Windows.Visibility.Hidden;
                GRID_RESULT_ADSS_FIND_PROB.Visibility = System.Windows.Visibility.Visible;
                BTN_HOME8.Visibility = System.Windows.Visibility.Hidden;

                // ResourceManager.GetString returns null for a missing key, and a null Text shows
                // as empty rather than throwing.
                TXT_RESULT_ADSS_PROB_TITLE.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_TITLE_04");
                TXT_RESULT_ADSS_PROB_DESC01.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_DESC_HIGH_04");
                TXT_RESULT_ADSS_PROB_DESC02.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_DESC_MID_04");
                TXT_RESULT_ADSS_PROB_DESC03.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_DESC_LOW_04");
            });
        }

        /// <summary>
        /// Same layout as problem 04, reading the keys that end in _05.
        /// </summary>
        private void BTN_ADSS_PROB05_CONFIRM_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(delegate()
            {
                GRID_ADSS_ACTION.Visibility = System.Windows.Visibility.Hidden;
                GRID_NAVI_MENU.Visibility = System.Windows.Visibility.Hidden;
                GRID_RESULT_ADSS_FIND_PROB.Visibility = System.Windows.Visibility.Visible;
                BTN_HOME8.Visibility = System.Windows.Visibility.Hidden;

                TXT_RESULT_ADSS_PROB_TITLE.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_TITLE_05");
                TXT_RESULT_ADSS_PROB_DESC01.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_DESC_HIGH_05");
                TXT_RESULT_ADSS_PROB_DESC02.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_DESC_MID_05");
                TXT_RESULT_ADSS_PROB_DESC03.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_DESC_LOW_05");
            });
        }

        /// <summary>
        /// Same layout as problem 04, reading the keys that end in _06.
        /// </summary>
        private void BTN_ADSS_PROB06_CONFIRM_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(delegate()
            {
                GRID_ADSS_ACTION.Visibility = System.Windows.Visibility.Hidden;
                GRID_NAVI_MENU.Visibility = System.Windows.Visibility.Hidden;
                GRID_RESULT_ADSS_FIND_PROB.Visibility = System.Windows.Visibility.Visible;
                BTN_HOME8.Visibility = System.Windows.Visibility.Hidden;

                TXT_RESULT_ADSS_PROB_TITLE.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_TITLE_06");
                TXT_RESULT_ADSS_PROB_DESC01.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_DESC_HIGH_06");
                TXT_RESULT_ADSS_PROB_DESC02.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_DESC_MID_06");
                TXT_RESULT_ADSS_PROB_DESC03.Text = m_ResourceManager.GetString("STRING_ADSS_SOLVE_DESC_LOW_06");
            });
        }

        private void BTN_ADSS_SOLVE_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(delegate()
            {
                // Curtain and popup are shown before the worker starts, so the window is already
                // covered while ThreadSolveProblem runs.
                GRID_BLACK_CURTAIN.Visibility = System.Windows.Visibility.Visible;
                POPUP_PROBLEMS_SOLVING.IsOpen = true;
                // A new Thread is foreground by default, so the process stays alive until
                // ThreadSolveProblem returns even if the window closes.
                System.Threading.Thread t = new System.Threading.Thread(ThreadSolveProblem);
                t.Start();
                ProblemSolveTimer.Start();
            });
        }

        /// <summary>
        /// Exact reverse of the confirm handlers' visibility changes.
        /// </summary>
        private void BTN_ADSS_FIND_OK_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(delegate()
            {
                GRID_ADSS_ACTION.Visibility = System.Windows.Visibility.Visible;
                GRID_NAVI_MENU.Visibility = System.Windows.Visibility.Visible;
                GRID_RESULT_ADSS_FIND_PROB.Visibility = System.Windows.Visibility.Hidden;
                BTN_HOME8.Visibility = System.Windows.Visibility.Visible;
            });
        }

        /// <summary>
        /// Hides both the normal and the self solve-result grids, so one OK handler closes
        /// whichever solve path showed its result.
        /// </summary>
        private void BT_ADSS_SOLVE_OK_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(delegate()
            {
                GRID_ADSS_ACTION.Visibility = System.Windows.Visibility.Visible;
                GRID_NAVI_MENU.Visibility = System.Windows.Visibility.Visible;
                GRID_RESULT_ADSS_SOLVE_PROB.Visibility = System.Windows.Visibility.Hidden;
                GRID_RESULT_ADSS_SELF_SOLVE_PROB.Visibility = System.Windows.Visibility.Hidden;
                BTN_HOME8.Visibility = System.Windows.Visibility.Visible;
            });
        }

        private void BTN_ADSS_SELF_SOLVE_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(delegate()
            {
                GRID_BLACK_CURTAIN.Visibility = System.Windows.Visibility.Visible;
                // BTN_BACK and the DESC4 text are hidden before the work starts, which removes
                // both ways out of the self-solve screen while the popup is open.
                BTN_BACK.Visibility = System.Windows.Visibility.Hidden;
                TXT_RESULT_ADSS_SELF_PROB_DESC4.Visibility = System.Windows.Visibility.Hidden;
                POPUP_PROBLEMS_SOLVING.IsOpen = true;

                System.Threading.Thread t = new System.Threading.Thread(ThreadSelfSolveProblem);
                ProblemSolveTimer.Start();
                // selfSelectNum is boxed and handed to ThreadSelfSolveProblem as its start
                // argument, so the worker sees the value it had at this call. Here the timer
                // starts before the thread, the reverse of BTN_ADSS_SOLVE_Click.
                t.Start(selfSelectNum);
            });
        }

        /// <summary>
        /// Paired with the Unchecked handler below, so after any toggle the self-solve button is
        /// enabled exactly while the box is checked.
        /// </summary>
        private void CKBOX_RESTART_AGREE_Checked(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(delegate()
            {
                BTN_ADSS_SELF_SOLVE.IsEnabled = true;
            });
        }

        /// <summary>
        /// Hides the find, self-find and self-solve result grids together, plus BTN_BACK, returning
        /// to the action view from any self-solve stage.
        /// </summary>
        private void BT_ADSS_SELF_SOLVE_OK_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(delegate()
            {
                GRID_ADSS_ACTION.Visibility = System.Windows.Visibility.Visible;
                GRID_NAVI_MENU.Visibility = System.Windows.Visibility.Visible;
                GRID_RESULT_ADSS_FIND_PROB.Visibility = System.Windows.Visibility.Hidden;  
                GRID_RESULT_ADSS_SELF_FIND_PROB.Visibility = System.Windows.Visibility.Hidden;
                GRID_RESULT_ADSS_SELF_SOLVE_PROB.Visibility = System.Windows.Visibility.Hidden;
                BTN_HOME8.Visibility = System.Windows.Visibility.Visible;
                BTN_BACK.Visibility = System.Windows.Visibility.Hidden;
            });
        }

        /// <summary>
        /// No Dispatcher.Invoke here; it sets the same state directly on the UI thread. Unlike
        /// BT_ADSS_SELF_SOLVE_OK_Click it leaves GRID_RESULT_ADSS_FIND_PROB untouched and also
        /// hides the DESC4 text.
        /// </summary>
        private void BTN_BACK_Click(object sender, RoutedEventArgs e)
        {
            GRID_RESULT_ADSS_SELF_FIND_PROB.Visibility = System.Windows.Visibility.Hidden;
            GRID_RESULT_ADSS_SELF_SOLVE_PROB.Visibility = System.Windows.Visibility.Hidden;
            GRID_ADSS_ACTION.Visibility = System.Windows.Visibility.Visible;
            BTN_HOME8.Visibility = System.Windows.Visibility.Visible;
            GRID_NAVI_MENU.Visibility = System.Windows.Visibility.Visible;
            BTN_BACK.Visibility = System.Windows.Visibility.Hidden;
            TXT_RESULT_ADSS_SELF_PROB_DESC4.Visibility = System.Windows.Visibility.Hidden;
        }

        private void CKBOX_RESTART_AGREE_Unchecked(object sender, RoutedEventArgs e)
        {            
            this.Dispatcher.Invoke(delegate()
            {
                BTN_ADSS_SELF_SOLVE.IsEnabled = false;
            });
        }

        private void TXT_RESULT_ADSS_SELF_PROB_DESC4_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Calls Optimizer.Solution_SettingDisplay directly on the UI thread; this text is
            // hidden when self-solve starts and on back, so it only reacts while visible.
            Optimizer.Solution_SettingDisplay();
        }
    }
}
