/*
 * Lets COM clients send the main window home: GoBackHome activates the window given to the
 * constructor, then calls its BackToHomeGUI.
 */
using System.Security.Permissions;
using System.Runtime.InteropServices;

namespace LG_Support_Center
{
    [PermissionSetAttribute(SecurityAction.Demand, Name = "FullTrust")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class WebInterface
    {
        private MainWindow webWindow;
        public WebInterface(MainWindow mainWindow)
        {
            webWindow = mainWindow;
        }

        public void GoBackHome()
        {
            webWindow.Activate();
            webWindow.BackToHomeGUI();
        }
    }
}
