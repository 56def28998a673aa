using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CommonLib;
using CommonLib.Monitoring;
using CoreLib;
using Launcher;
using Xunit;

namespace Tests
{
    /// <summary>
    /// OstLauncherCore.exe run from a copy of the programs, and its main window driven in-process.
    /// </summary>
    public class CoreTests
    {
        /// <summary>
        /// Copies the programs to a fresh folder, wraps the config fragment in the root element,
        /// writes start.cscs, and runs the core with /corestart. It returns once the core log holds
        /// the awaited text, and hands back the folder so the logs and files stay readable.
        /// </summary>
        static string RunCoreUntil(string config, string script, string logged)
        {
            string app = Programs.CopyOfPrograms();
            File.WriteAllText(Path.Combine(app, "config.xml"), "<LauncherConfig>" + config + "</LauncherConfig>");
            File.WriteAllText(Path.Combine(app, "start.cscs"), script);
            try
            {
                Programs.Start(Path.Combine(app, "OstLauncherCore.exe"), "/corestart", app);
                Programs.WaitFor(() => Programs.ReadLogs(Path.Combine(app, "logs"), "core_").Contains(logged), logged);
                return app;
            }
            finally
            {
                // Runs even when the wait times out, so no core is left running from the copy; the
                // folder itself is kept for the assertions.
                Programs.KillAll(app);
            }
        }

        [Fact]
        public void StartScriptRunsAfterTheCountdown()
        {
            // Waiting for "Script stopped" means both commands have finished before their files
            // are checked. The first script line is a comment the script must skip.
            string app = RunCoreUntil("",
                "// two programs\ntouch first.txt\nsh -c \"echo second > second.txt\"\n", "Script stopped");

            string log = Programs.ReadLogs(Path.Combine(app, "logs"), "core_");
            // The countdown line has to be logged before the script starts.
            Assert.True(log.IndexOf("Start after: 3 sec.") < log.IndexOf("Start script running"));
            Assert.Contains("Start script finished", log);
            Assert.True(File.Exists(Path.Combine(app, "first.txt")));
            Assert.Equal("second", File.ReadAllText(Path.Combine(app, "second.txt")).Trim());
        }

        [Fact]
        public void MissingStartScriptIsLogged()
        {
            // The empty config in the test above runs start.cscs, while this one points
            // StartScript at a file never written; the error has to name its full path inside the
            // app folder.
            string app = RunCoreUntil("<StartScript>missing.cscs</StartScript>", "", "Script stopped");
            Assert.Matches("Start script error: .*" + Regex.Escape(Path.Combine(app, "missing.cscs")), Programs.ReadLogs(Path.Combine(app, "logs"), "core_"));
        }

        /// <summary>
        /// The main window over its splash, as OstLauncherCore's Main makes them, once the splash
        /// is told to hide.
        /// </summary>
        static frmMainLauncher ShowMain(LauncherConfig config, LauncherLog log)
        {
            // The interpreter is a shared singleton, so its Working flag is reset before each
            // window; an earlier test may have left it set.
            CSCS_lib.Interpreter.Instance.Working = false;
            var splash = new frmLoading();
            // Reading Handle creates the splash's native window before the main window is given
            // the splash.
            IntPtr handle = splash.Handle;
            var main = new frmMainLauncher(config, log, splash, new string[0]);
            main.Show();
            // Pumps messages until the splash sets its Hidding flag; until then the main window is
            // not settled.
            Programs.Pump(() => splash.Hidding, "the splash to hide");
            return main;
        }

        [Fact]
        public void MainWindowShowsTheConfigAndClosesCleanlyWithoutHotkeys()
        {
            var config = new LauncherConfig { EnableDebug = true, InRestoreMode = true, EnabledRestoreMode = true, EnableVisualEffects = false };
            config.VisualConfig.PhoneString = "8 (555) 123-45-67";
            config.VisualConfig.ColorMain = Color.Navy;
            var log = new LauncherLog();
            frmMainLauncher main = ShowMain(config, log);

            Assert.Equal("8 (555) 123-45-67", Programs.Field<Label>(main, "lblPhone").Text);
            Assert.Equal(Color.Navy, Programs.Field<TextBox>(main, "txtLog").BackColor);
            // Restore mode comes first and debug mode second, each ending in CRLF.
            Assert.Equal("< Recover mode >\r\nDebug Mode!\r\n", Programs.Field<Label>(main, "lblMode").Text);
            Assert.True(Programs.Field<Button>(main, "btnRestoreMode").Visible);
            // The clock is filled by a timer, so messages are pumped until today's date appears.
            Programs.Pump(() => Programs.Field<Label>(main, "lblTime").Text.Contains(DateTime.Now.ToShortDateString()), "the clock");
            Programs.Pump(() => Programs.Field<TextBox>(main, "txtStates").Text.Contains("Script started"), "the states panel");
            // The hotkeys cannot be registered here; the failure goes to txtLog instead of
            // stopping the window.
            Assert.Contains("Hotkey register error", Programs.Field<TextBox>(main, "txtLog").Text);

            main.Close();
            // Close() gives CloseReason.UserClosing, which the main window writes to its log.
            Assert.Contains("Main window closing", log.LogText);
            Assert.Contains("Reason: UserClosing", log.LogText);
        }

        [Fact]
        public void ServiceWindowOpensOnlyWithTheRightPin()
        {
            var config = new LauncherConfig { EnablePIN = true, PIN = "1234", EnableVisualEffects = false };
            var log = new LauncherLog();
            frmMainLauncher main = ShowMain(config, log);
            bool serviceOpened = false;
            // Handlers are set before the click that opens the form, because the dialog runs
            // inside that click.
            Programs.When<frmServiceMode>(form => serviceOpened = true);

            Programs.When<frmPin>(pin =>
            {
                // Digits and backspace build the text step by step: "1", "12", "1", "15".
                foreach (string key in new[] { "btnOne", "btnTwo", "btnBackSpace", "btnFive" })
                    Programs.Click(pin, key);
                Assert.Equal("15", pin.txtPIN.Text);
                // Enter in the PIN box submits. Its handler is private, so it is called by
                // reflection; "15" is not "1234", so the wrong-PIN path runs.
                typeof(frmPin).GetMethod("txtPIN_KeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pin, new object[] { null, new KeyPressEventArgs('\r') });
            });
            Programs.Click(main, "btnHelper");
            Assert.Contains("Wrong PIN entry for the service window", log.LogText);
            Assert.False(serviceOpened);

            Programs.When<frmPin>(pin =>
            {
                // The second attempt gives the right PIN and submits with the OK button instead.
                pin.txtPIN.Text = "1234";
                Programs.Click(pin, "btnOK");
            });
            Programs.When<frmServiceMode>(service =>
            {
                Programs.Click(service, "btnStopScript");
                // Stopping the script turns off the main window's countdown timer, and starting it
                // turns the timer back on.
                Programs.Pump(() => !main.timerStart.Enabled, "the countdown to stop");
                Programs.Click(service, "btnStartScript");
                Programs.Pump(() => main.timerStart.Enabled, "the countdown to start");
                Programs.Click(service, "btnClose");
            });
            Programs.Click(main, "btnHelper");
            main.Close();

            string text = log.LogText;
            int stop = text.IndexOf("Service window: stop script");
            // "Service window: stop script" must be present and past the log's start, and "Script
            // stopped" must come after it.
            Assert.True(stop > 0 && text.IndexOf("Script stopped") > stop);
            Assert.True(text.IndexOf("Script started", stop) > stop);
            Assert.Contains("Service window closed", text);
        }

        [Fact]
        public void RestoreWindowShowsComputerAddressesAndPhone()
        {
            var config = new LauncherConfig { EnabledRestoreMode = true, EnableVisualEffects = false };
            frmMainLauncher main = ShowMain(config, new LauncherLog());
            string shown = null;
            Programs.When<frmInRestore>(restore =>
            {
                shown = Programs.Field<Label>(restore, "lblInfo").Text;
                restore.Close();
            });

            Programs.Click(main, "btnRestoreMode");
            main.Close();

            Assert.Contains(Environment.MachineName, shown);
            // The first adapter that has any IP address; its first address has to appear in the
            // restore window.
            Assert.Contains(networkManagement.GetAdaters().Find(a => a.lstIPAdress.Count > 0).lstIPAdress[0], shown);
            // PhoneString is not set in this config, so this is LauncherConfig's default.
            Assert.Contains("8 (555) 010-00-00", shown);
        }
    }
}
