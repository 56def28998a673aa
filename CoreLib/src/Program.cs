using System;
using System.Threading;
using System.Windows.Forms;
using CommonLib;
using CommonLib.Monitoring;
using Launcher;

namespace CoreLib
{
    /// <summary>
    /// OstLauncherCore: OstLauncher starts it with its own arguments and /corestart. The splash
    /// runs on its own thread, as in OstLauncher, until the main window sets Hidding.
    /// </summary>
    static class Program
    {
        static frmLoading formLoading;

        [STAThread]
        static void Main(string[] args)
        {
            LauncherConfig config = new LauncherConfig();
            LauncherLog log = new LauncherLog();
            log.PrintLog(null, LogLevel.Info, "+++++ OstLauncherCore {0} +++++", String.Join(" ", args));

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            formLoading = new frmLoading();
            Thread tLoading = new Thread(ShowLoading);
            tLoading.IsBackground = true;
            tLoading.Start();
            while (!formLoading.IsHandleCreated)
                Application.DoEvents();

            Application.Run(new frmMainLauncher(config, log, formLoading, args));
        }

        static void ShowLoading()
        {
            formLoading.Show();
            while (!formLoading.IsDisposed && !formLoading.Hidding)
                Application.DoEvents();
            formLoading.Dispose();
        }
    }
}
