// Stand-in for WinFunctionUtils (the client's Win32 window calls ShowWindow / FlashWindowEx through
// user32.dll): Mono has no user32, so these act through WinForms on windows of this process and never throw.
using System;
using System.Windows.Forms;

namespace Quaderia.ClientGUI
{
    public class WinFunctionUtils
    {
        /// <summary>
        /// Shows and brings forward the window of the given handle when it belongs to this process.
        /// </summary>
        public static void ShowWindow(IntPtr hwnd)
        {
            try
            {
                Form form = Control.FromHandle(hwnd) as Form;
                if (form == null)
                    return;
                form.Show();
                if (form.WindowState == FormWindowState.Minimized)
                    form.WindowState = FormWindowState.Normal;
                form.Activate();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Flashes the form's taskbar button count times on Windows. Mono's WinForms has no taskbar
        /// flashing, so nothing is done.
        /// </summary>
        public static void FlashWindow(Form form, int count)
        {
        }
    }
}
