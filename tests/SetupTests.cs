/*
 * Runs SetupOstLauncher.exe as a child process with the netsh folder put first on PATH, and reads
 * OstLauncherSetup.log from the working directory. For modes that keep a window open, it waits
 * until the X display lists the window title, reads the log, and then kills the process. The
 * silent install must log three netsh commands and leave the certificate in the LocalMachine My
 * store. The last test drives frmSetup in-process and restores both PATH and the Winlogon key in
 * finally.
 */
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using CommonLib;
using Microsoft.Win32;
using SetupOstLauncher;
using Xunit;

namespace Tests
{
    /// <summary>
    /// SetupOstLauncher.exe as root, with the netsh stand-in of stubs/ on PATH; Mono keeps the
    /// certificate store and the registry in its own folders.
    /// </summary>
    public class SetupTests
    {
        /// <summary>
        /// The stubs folder sits beside the output folder. It is passed as the path argument, which
        /// Programs.Start puts in front of PATH.
        /// </summary>
        static readonly string Netsh = Path.GetFullPath(Path.Combine(Programs.Bin, "..", "stubs", "netsh"));
        const string Winlogon = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon";

        /// <summary>
        /// With untilShown null, the program must exit by itself, and its printed output is joined
        /// with the log so the assertions search both. Otherwise the program stays open on a
        /// window, so the log is read once that title appears. The process is killed in finally,
        /// even on a timeout.
        /// </summary>
        static string Install(string args, string untilShown = null)
        {
            string dir = Programs.NewFolder();
            string exe = Path.Combine(Programs.Bin, "SetupOstLauncher.exe");
            if (untilShown == null)
                return Programs.Run(exe, args, dir, Netsh).output + File.ReadAllText(Path.Combine(dir, "OstLauncherSetup.log"));
            try
            {
                Programs.Start(exe, args, dir, Netsh);
                Programs.WaitFor(() => Programs.WindowShown(untilShown), untilShown);
                return File.ReadAllText(Path.Combine(dir, "OstLauncherSetup.log"));
            }
            finally
            {
                // KillAll looks for the full exe path in mono command lines, so it ends the
                // processes of this program only.
                Programs.KillAll(exe);
            }
        }

        [Fact]
        public void SilentInstallRunsTheStepsAndStoresTheCertificate()
        {
            string log = Install("/install /s");

            Assert.Contains("Adding HTTP rights", log);
            Assert.Contains("Result: netsh http add urlacl url = https://*:8443/ sddl=D:(A;;GA;;;WD)", log);
            // The certhash here is the lowercase form of the thumbprint looked up in the store
            // below.
            Assert.Contains("Result: netsh http add sslcert ipport=0.0.0.0:8443 certhash=6647754e6259691c7e9f9cd20964bc5e383d4641", log);
            Assert.Contains("Result: netsh advfirewall firewall add rule name=OstLauncher web interface dir=in action=allow protocol=TCP localport=8443", log);
            // The match is case-sensitive, so only a lowercase "error" fails the test.
            Assert.DoesNotContain("error", log);
            var store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            store.Open(OpenFlags.ReadOnly);
            Assert.Single(store.Certificates.Find(X509FindType.FindByThumbprint, "6647754E6259691C7E9F9CD20964BC5E383D4641", false));
            store.Close();
        }

        [Fact]
        public void InstallShowsTheCompletionBoxUnlessSilent()
        {
            Assert.Contains("Adding firewall rules", Install("/install", "OstLauncher"));
        }

        [Fact]
        public void OtherArgumentsRunNoStep()
        {
            string log = Install("/other");
            Assert.Contains("Process complete", log);
            Assert.DoesNotContain("Adding", log);
        }

        [Fact]
        public void WithoutArgumentsTheSetupWindowOpens()
        {
            Assert.Contains("Start window mode...", Install("", "OstLauncher setup"));
        }

        [Fact]
        public void SetupWindowButtonsRunTheirSteps()
        {
            string path = System.Environment.GetEnvironmentVariable("PATH");
            // The in-process form runs netsh from this process's own PATH, so the folder is put
            // first here. The original PATH is saved to be put back in finally.
            System.Environment.SetEnvironmentVariable("PATH", Netsh + Path.PathSeparator + path);
            var installer = new LauncherInstaller { Config = new LauncherConfig() };
            try
            {
                using (var setup = new frmSetup(installer.Config, installer))
                {
                    setup.Show();
                    TextBox log = Programs.Field<TextBox>(setup, "txtLog");
                    Programs.Click(setup, "btnHttpRights");
                    Programs.Click(setup, "btnSSL");
                    Programs.Click(setup, "btnFirewall");
                    // Pump keeps processing window messages until all three command lines appear
                    // in the log box, and fails after ten seconds.
                    Programs.Pump(() => log.Text.Contains("netsh http add urlacl") && log.Text.Contains("netsh http add sslcert") && log.Text.Contains("netsh advfirewall"), "the steps' output");

                    // The key is created first because, as the lines below show, the Shell button
                    // reports an error when the Winlogon key is absent.
                    Registry.LocalMachine.CreateSubKey(Winlogon).Close();
                    Programs.Click(setup, "btnShell");
                    Assert.Equal(Path.Combine(Application.StartupPath, "OstLauncher.exe"), Registry.LocalMachine.OpenSubKey(Winlogon).GetValue("Shell"));
                    Assert.EndsWith("OK\r\n", log.Text);

                    // With the key removed, the same button must log an error. Finally then
                    // recreates the key so that it exists again for later runs.
                    Registry.LocalMachine.DeleteSubKeyTree(Winlogon);
                    Programs.Click(setup, "btnShell");
                    Assert.Contains("Error: ", log.Text);
                }
            }
            finally
            {
                Registry.LocalMachine.CreateSubKey(Winlogon).Close();
                System.Environment.SetEnvironmentVariable("PATH", path);
            }
        }
    }
}
