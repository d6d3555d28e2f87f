/*
 * MainController is created lazily as a single shared instance. On creation it starts a companion
 * executable from the startup folder and passes it this process's id and the capture folder.
 * StartSelection runs a TargetSelector, whose callback OnSelected turns each finished selection
 * into a WrappingController kept in a list. Exit destroys every kept controller before ending the
 * message loop. Constant holds the margins, sizes, timer interval and paths that the selector and
 * forms share.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;  // for Process Class
using System.IO;  // for File
using System.Windows.Forms;  // for Application Class

namespace Coconut
{
    /// <summary>
    /// These are mutable static fields. TARGET_WIN_BORDER_DBL is computed once when the type
    /// initializes, so a later change to TARGET_WIN_BORDER does not update it.
    /// </summary>
    public static class Constant
    {
        static public int MARGIN_TARGET_WIN = 4;
        static public int MARGIN_TARGET_WIN_BOTTOM = 28;
        static public int MARGIN_WWIN = 32;
        static public int MIN_WIDTH_WWIN = 64;
        static public int MIN_HEIGHT_WWIN = 8;
        static public double MAX_OPACITY_WWIN = 1.0;
        static public double MIN_OPACITY_WWIN = 0.0;
        /// <summary>
        /// Used in milliseconds as the interval of the window-picking timer in TargetWinSelector.
        /// </summary>
        static public int TIMER_DELAY = 10;
        static public int STRING_BUFFER_SIZE = 256;
        static public int TARGET_WIN_BORDER = 16;
        static public int TARGET_WIN_BORDER_DBL = TARGET_WIN_BORDER*2;
        static public string TARGET_WIN_INFO_SAVEDIR = "captured/";
        static public string JUICE_EXENAME = "NanaWatcher.exe";
    };

    internal class MainController
    {
        public enum Result
        {
            OK,
            UNKNOWN_ERROR
        };

        private List<WrappingController> wrapping_controllers_ = new List<WrappingController>();
        /// <summary>
        /// Built as startup path plus "/" plus "captured/", so the path ends in a slash. It is
        /// given to the companion process and to every WrappingController.
        /// </summary>
        private string target_win_info_dirpath_ = Application.StartupPath + "/" + Constant.TARGET_WIN_INFO_SAVEDIR;

        private static MainController instance_;
        /// <summary>
        /// The first call constructs the instance and launches the companion process. Every later
        /// call returns that same object.
        /// </summary>
        public static MainController getInstance()
        {
            if (instance_ == null)
            {
                instance_ = new MainController();
            }
            return instance_;
        }
        private MainController() 
        {
            // Launch "Nana Watcher"
            Process process_coconut = System.Diagnostics.Process.GetCurrentProcess();
            string app_juice_fullpath = Application.StartupPath + "/" + Constant.JUICE_EXENAME;
            if (File.Exists(app_juice_fullpath))
            {
                // For process id 1234 this yields 1234 "<dir>". The quotes keep a folder path that
                // contains spaces together as one argument.
                string args = string.Format("{0} \"{1}\"", process_coconut.Id, target_win_info_dirpath_);
                System.Diagnostics.Process.Start(app_juice_fullpath, args);
            }
            // This only releases this object's handle to the current process; the process keeps
            // running.
            process_coconut.Close();
            process_coconut.Dispose();
        }

        public Result StartSelection()
        {
            TargetSelector target_selector = new TargetSelector(this.OnSelected);
            // Run only starts the window-picking stage and returns at once. OnSelected is called
            // later, after both clicks, so OK here means the selection started, not that it
            // finished.
            target_selector.Run();

            return Result.OK;
        }
        public Result OnSelected(WrappingInfo info)
        {
            WrappingController wrapping_controller = new WrappingController(ref info, target_win_info_dirpath_);
            // Each completed selection adds a new controller, and nothing checks whether that
            // window is already wrapped.
            wrapping_controllers_.Add(wrapping_controller);
            return Result.OK;
        }
        public Result ShowAboutDialog()
        {
            string caption = Properties.Resources.AppName + " " + Properties.Resources.Version;
            MessageBox.Show(Properties.Resources.Copyright, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return Result.OK;
        }
        public Result VisitWebPage()
        {
            // Mono does not hand a URL to the desktop's opener by itself, so it is named there.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start("xdg-open", Properties.Resources.WebPageURL);
            else
                Process.Start(Properties.Resources.WebPageURL);
            return Result.OK;
        }
        public Result Exit()
        {
            // The controllers are destroyed first, then Application.Exit ends the Application.Run
            // loop in Main.
            foreach (WrappingController wrapping_controller in wrapping_controllers_)
            {
                wrapping_controller.Destroy();
            }
            Application.Exit();
            return Result.OK;
        }
    }
}
