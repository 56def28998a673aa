/*
 * Entry point that runs the installer either silently from the command line or through a setup
 * window. It first checks for administrator rights; if they are missing, it relaunches itself
 * elevated with the same arguments and exits. With /install it runs the HTTP, SSL and firewall
 * steps and shows a completion box unless /s is also given. With no arguments it opens frmSetup,
 * sharing the installer and its config; other arguments only log completion.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Security.Principal;
using SetupOstLauncher.Properties;
using CommonLib;

namespace SetupOstLauncher
{
   static class Program
    {
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                PrintLog("+++ Starting OstLauncher Installer +++");
                LauncherInstaller installer = new LauncherInstaller();
                installer.Config = new LauncherConfig();
                // Must be subscribed before any installer call, because printLog is invoked
                // without a null check.
                installer.printLog += PrintLog;

                if (!installer.IsAdministrator())
                {
                    PrintLog("Restarting with administrator rights...");
                    installer.RestartWithAdmin(args);
                    return;
                }

                if (args.Length > 0)
                {
                    if (args.Contains("/install"))
                    {
                        // Each step catches and logs its own errors, so later steps still run when
                        // an earlier one fails.
                        installer.AddHTTPrights();
                        installer.AddSSL();
                        installer.AddFirewallRule();

                        if (!args.Contains("/s"))
                        {
                            Application.EnableVisualStyles();
                            Application.SetCompatibleTextRenderingDefault(false);
                            MessageBox.Show("Installation compete.\r\nDetails in log.", "OstLauncher", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                }
                else
                {
                    PrintLog("Start window mode...");

                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    Application.Run(new frmSetup(installer.Config, installer));
                }
                PrintLog("Process complete");

                // Exits with code 0 whether or not any step logged an error.
                Environment.Exit(0);
            }
            catch (Exception e)
            {
                PrintLog("ERROR: " + e.Message);
                PrintLog("Details:\r\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// Writes to the console and appends a timestamped line to OstLauncherSetup.log in the
        /// current working directory. File errors are swallowed so logging never stops the
        /// installer.
        /// </summary>
        private static void PrintLog(string text)
        {
            Console.WriteLine(text);

            try
            {
                System.IO.File.AppendAllText("OstLauncherSetup.log", string.Format("[{0}] : {1}\r\n", DateTime.Now.ToString(), text));
            }
            catch
            {
            }
        }
    }
}
