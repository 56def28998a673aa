/*
 * Starts the launcher: it loads the config, shows a loading splash on its own thread, stops other
 * launcher and core processes, and runs the updater if enabled. It then starts OstLauncherCore.exe
 * with the launcher's arguments plus /corestart, and exits. The static fields are shared between
 * the main thread and the splash thread. Progress changes reach the form through BeginInvoke. The
 * config has to be loaded first, because the log path, the update settings and the splash's screen
 * settings all come from it. Once MainModuleLoaded is set, logging and progress updates stop.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Threading;
using System.Diagnostics.Eventing.Reader;
using System.Reflection;

namespace Launcher
{
    static class Program
    {
        /// <summary>
        /// Created on the main thread, but shown and pumped on the splash thread, so other code
        /// changes it only through BeginInvoke.
        /// </summary>
        static frmLoading formLoading;
        static PreConfig Config;
        /// <summary>
        /// Once true, PrintLog, PrintCriticalLog and SetProgress return at once.
        /// </summary>
        static bool MainModuleLoaded = false;
        static StartUpdater startUpdater;

        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string startCore = Path.Combine(Application.StartupPath, "OstLauncherCore.exe");

            // Loaded before the first PrintLog, which writes to Config.LogFile.
            Config = new PreConfig();
            Config.LoadConfig();
            PrintLog(String.Format("+++++ {0} +++++", Config.AppInfo));

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Returns only after the splash window's handle exists, so later BeginInvoke calls
            // have a window to post to.
            StartLoading();
            KillOtherInstance();

            if (Config.EnableUpdate)
                CheckUpdate();

            SetProgress(100);

            try
            {
                PrintLog("Starting main module...");
                if (!File.Exists(startCore))
                {
                    PrintLog(String.Format("Main module '{0}' not found!", startCore));
                    throw new Exception("Main module not found!");
                }
                // Set before the core starts. From here on a failure is shown only in the message
                // box below and is not written to the log.
                MainModuleLoaded = true;
                // Launcher arguments are forwarded joined by single spaces, those with a space in
                // quotes, with /corestart appended last.
                ProcessStartInfo pi = new ProcessStartInfo(startCore, String.Join(" ", args.Select(a => a.Contains(" ") ? "\"" + a + "\"" : a)) + " /corestart");
                // The "runas" verb asks the shell to start the core elevated.
                if (Config.RunAsAdmin)
                    pi.Verb = "runas";
                Process core = new Process();
                core.StartInfo = pi;
                core.Start();
                // Keeps the splash up for two seconds after the core is started.
                Thread.Sleep(2000);
                StopLoading();
            }
            catch (Exception ex)
            {
                StopLoading();
                MessageBox.Show(String.Format("Critical error:\r\n{0}", ex.Message), "OstLauncher critical error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs on both success and failure, and ends the process with code 0, which also
                // ends the splash thread.
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Builds the updater over the "update" folder next to the executable and routes its log
        /// and progress events into this class. It calls Start, then sets progress to 95. If the
        /// main module was updated, the launcher restarts itself and this instance exits; otherwise
        /// the updater's timer is started.
        /// </summary>
        static void CheckUpdate()
        {
            startUpdater = new StartUpdater(Path.Combine(Application.StartupPath, "update"), Config.UpdateURL, true, Config.UpdateNeedAuth, Config.UpdateUser, Config.UpdatePassword, Config.EnableDebug);
            startUpdater.PrintLog += PrintLog;
            startUpdater.ChangeProgress += SetProgress;
            startUpdater.Start();
            SetProgress(95);
            if (startUpdater.MainModuleUpdated)
            {
                Application.Restart();
                Environment.Exit(0);
            }
            startUpdater.StartUpdateTimer();
        }

        static void PrintLog(String message)
        {
            if (MainModuleLoaded)
                return;

            try
            {
                // Level 1. Milliseconds are right-aligned to width 3, so 7 ms gives "[<time>.  7]
                // 1: text".
                string messageLog = String.Format("[{0}.{1,3}] {2}: {3}", DateTime.Now, DateTime.Now.Millisecond, 1, message);
                File.AppendAllText(Config.LogFile, messageLog + "\r\n", Encoding.GetEncoding("utf-8"));
            }
            catch (Exception ex)
            {
                // A failed write goes to the critical log, first the exception message and then
                // its stack trace.
                PrintCriticalLog(String.Format("Critical error: {1}\r\n      during writing message: {0}", message, ex.Message));
                PrintCriticalLog(String.Format("Error details: \r\n{0}", ex.StackTrace));
            }
        }

        static void PrintCriticalLog(String logMessage)
        {
            if (MainModuleLoaded)
                return;

            try
            {
                // Same layout as PrintLog, with level -1.
                string message = String.Format("[{0}.{1,3}] {2}: {3}", DateTime.Now, DateTime.Now.Millisecond, -1, logMessage);
                // AppPath is joined to the file name without a separator, so it must end with one
                // for the file to land inside that folder.
                File.AppendAllText(Config.AppPath + "critcal.log", message + "\r\n", Encoding.GetEncoding("utf-8"));
            }
            catch (Exception ex)
            {
                // Last resort when even the critical log cannot be written.
                MessageBox.Show("Log critical error: \r\n" + ex.Message, "OstLauncher critial error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Steps the progress bar from 0 to 99 with 10 ms pauses, about one second in all.
        /// </summary>
        static void TestLoadPause()
        {
            for (int i = 0; i < 100; i++)
            {
                SetProgress(i);
                Thread.Sleep(10);
            }
        }

        static void StartLoading()
        {
            formLoading = new frmLoading();
            // The splash gets its own thread and message loop, so it stays responsive while the
            // main thread blocks on killing processes and updating.
            Thread tLoading = new Thread(ShowLoading);
            tLoading.Start();
            // Pumps the main thread's messages until the splash thread's Show has created the
            // handle.
            while (!formLoading.IsHandleCreated)
                Application.DoEvents();
        }

        static void SetProgress(int progress)
        {
            if (MainModuleLoaded )
                return;
            // Posts the change to the form's thread and returns without waiting for it.
            formLoading.BeginInvoke(new MethodInvoker(delegate
            {
                formLoading.ProgressValue = progress;
            }));
        }

        static void StopLoading()
        {
            // StopLoading may run from the catch block, so it tolerates a form that is missing or
            // already disposed.
            if (formLoading == null)
                return;
            if (formLoading.IsDisposed)
                return;
            formLoading.BeginInvoke(new MethodInvoker(delegate
            {
                // Setting Hidding ends the pump loop in ShowLoading.
                formLoading.Hidding = true;
            }));
        }

        /// <summary>
        /// Body of the splash thread. A ScreenNumber outside 0 to the screen count minus one, such
        /// as -1, or 2 on a machine with two screens, leaves the default location.
        /// </summary>
        static void ShowLoading()
        {
            Screen[] screens = Screen.AllScreens;
            if (Config.ScreenNumber >= 0 && Config.ScreenNumber < screens.Length)
                formLoading.Location = screens[Config.ScreenNumber].Bounds.Location;
            if (Config.FullScreen)
            {
                formLoading.FormBorderStyle = FormBorderStyle.None;
                formLoading.WindowState = FormWindowState.Maximized;
            }
            formLoading.TopMost = true;

            formLoading.Show();
            // This loop is the splash thread's message pump; it runs until StopLoading sets
            // Hidding or the form is disposed.
            while (formLoading != null && !formLoading.IsDisposed && !formLoading.Hidding)
                Application.DoEvents();
            // The splash stays for two more seconds before it drops TopMost and is disposed. Main
            // calls Environment.Exit right after StopLoading, so that ends the process whether or
            // not this pause has finished.
            Thread.Sleep(2000);
            formLoading.TopMost = false;
            formLoading.Dispose();
        }

        /// <summary>
        /// Kills every OstLauncherCore process, then every OstLauncher process except this one,
        /// repeating each pass until it kills none. A process whose Kill fails, such as with access
        /// denied or an already exited process, is passed over.
        /// </summary>
        static void KillOtherInstance()
        {

            Process currentProcess = Process.GetCurrentProcess();
            try
            {
                Boolean needLoop;
                do
                {
                    // Names are matched without the .exe extension.
                    Process[] localByName = Process.GetProcessesByName("OstLauncherCore");
                    needLoop = false;
                    foreach (Process nextProcess in localByName)
                    {
                        // The Id check keeps this process from being killed.
                        if (nextProcess.Id != currentProcess.Id)
                        {
                            try
                            {
                                nextProcess.Kill();
                                needLoop = true;
                            }
                            catch (SystemException) { }
                        }
                    }
                    // Pumps the main thread's messages between passes.
                    Application.DoEvents();
                }
                while (needLoop == true);
                Application.DoEvents();
                do
                {
                    // This instance matches by name too, so it is skipped only by the Id check.
                    Process[] localByName = Process.GetProcessesByName("OstLauncher");
                    needLoop = false;
                    foreach (Process nextProcess in localByName)
                    {
                        if (nextProcess.Id != currentProcess.Id)
                        {
                            try
                            {
                                nextProcess.Kill();
                                needLoop = true;
                            }
                            catch (SystemException) { }
                        }
                    }
                    Application.DoEvents();
                }
                while (needLoop == true);
            }
            catch (System.Exception) { }
        }

    }
}
