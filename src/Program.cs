/*
 * Creates the tray icon, runs a message loop with no main form until Application.Exit is called,
 * then disposes the icon.
 */
using System;
using System.Windows.Forms;

namespace Coconut
{
    static class EntryPoint
    {
        /// <summary>
        /// Coconutのエントリポイントです．
        /// </summary>
        [STAThread]
        static void Main()
        {
            NotifyIconWrapper notify_icon_wrapper = new NotifyIconWrapper();

            Application.EnableVisualStyles();
            Application.Run();

            notify_icon_wrapper.Dispose();
        }
    }
}
