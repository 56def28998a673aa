/*
 * Runs the configured start script once on a background thread, then queues the main window's
 * StopScript whether the script finished or threw. Init must set the window before the script
 * ends, because the thread reads that field only at its last step.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CommonLib;
using CommonLib.Monitoring;
using CSCS_lib;

namespace CoreLib
{
    /// <summary>
    /// Runs the start script named in the configuration on a background thread, then hands back to
    /// the main window, whose StopScript ends the working state.
    /// </summary>
    public class LauncherWorker
    {
        LauncherConfig Config;
        LauncherLog Log;
        frmMainLauncher window;

        public LauncherWorker(LauncherConfig config, LauncherLog log)
        {
            Config = config;
            Log = log;
        }

        public void Init(frmMainLauncher window)
        {
            this.window = window;
        }

        public void Start()
        {
            // Path.Combine returns Config.StartScript unchanged when it is an absolute path; a
            // relative name resolves against the exe's folder.
            string script = Path.Combine(Application.StartupPath, Config.StartScript);
            Thread worker = new Thread(() =>
            {
                try
                {
                    Log.PrintLog(this, LogLevel.Info, "Start script running: {0}", script);
                    Interpreter.Instance.Process(File.ReadAllText(script));
                    Log.PrintLog(this, LogLevel.Info, "Start script finished");
                }
                catch (Exception ex)
                {
                    Log.PrintLog(this, LogLevel.Warning, "Start script error: {0}", ex.Message);
                }
                // BeginInvoke runs StopScript on the window's own thread, as WinForms controls
                // require.
                window.BeginInvoke((MethodInvoker)window.StopScript);
            });
            worker.IsBackground = true;
            worker.Start();
        }
    }
}
