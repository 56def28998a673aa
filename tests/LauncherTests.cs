using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// OstLauncher.exe run from a copy of the programs, under Xvfb; its log is logs/launcher_*.
    /// </summary>
    public class LauncherTests
    {
        /// <summary>
        /// With null no config.xml is written and the launcher runs on its defaults; otherwise the
        /// fragment gets an XML declaration and the root element.
        /// </summary>
        static string NewApp(string config)
        {
            string dir = Programs.CopyOfPrograms();
            if (config != null)
                File.WriteAllText(Path.Combine(dir, "config.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<LauncherConfig>" + config + "</LauncherConfig>");
            return dir;
        }

        /// <summary>
        /// Debug on, auto-update on, pointed at the given server, with HTTP authentication off.
        /// </summary>
        static string UpdateFrom(string url)
        {
            return "<EnableDebug>true</EnableDebug><AutoUpdate Enabled=\"true\"><UpdateURL>" + url + "</UpdateURL><NeedHttpAuth>false</NeedHttpAuth></AutoUpdate>";
        }

        static string LauncherLog(string app) => Programs.ReadLogs(Path.Combine(app, "logs"), "launcher_");
        static string CoreLog(string app) => Programs.ReadLogs(Path.Combine(app, "logs"), "core_");

        /// <summary>
        /// Starts the launcher and waits until the core it started has logged its start.
        /// </summary>
        static void LaunchUntilCoreStarts(string app, string args = "")
        {
            try
            {
                Programs.Start(Path.Combine(app, "OstLauncher.exe"), args, app);
                // The core only logs this after the launcher has finished its update stage and
                // started it.
                Programs.WaitFor(() => CoreLog(app).Contains("Main window initialization"), "the core");
            }
            finally
            {
                Programs.KillAll(app);
            }
        }

        /// <summary>
        /// python3's http.server on a free port of 127.0.0.1, serving the folder; its request
        /// log goes to the file named after the folder plus ".log".
        /// </summary>
        static Process Serve(string folder, out string url)
        {
            // Port 0 lets the system choose a free port. The listener is stopped at once so that
            // python can bind the same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            url = "http://127.0.0.1:" + port + "/";
            // exec makes python replace the shell, so killing this Process stops the server
            // itself. http.server logs its requests to stderr, which goes to the folder's .log
            // file.
            var info = new ProcessStartInfo("sh", "-c \"exec python3 -m http.server --bind 127.0.0.1 " + port + " --directory '" + folder + "' 2>'" + folder + ".log'\"") { UseShellExecute = false };
            Process server = Process.Start(info);
            string signature = url + "signature.xml";
            // Polls until signature.xml can be downloaded. Publish must already have run, or every
            // request fails and the wait never succeeds.
            Programs.WaitFor(() => { try { new WebClient().DownloadData(signature); return true; } catch (WebException) { return false; } }, "the update server");
            return server;
        }

        static void Publish(string folder)
        {
            // MakeSignature writes signature.xml into the folder it scans and must exit with 0.
            Assert.Equal(0, Programs.Run(Path.Combine(Programs.Bin, "MakeSignature.exe"), "\"" + folder + "\"", folder).code);
        }

        [Fact]
        public void WithoutCoreTheErrorIsLoggedAndShown()
        {
            string app = NewApp("<AutoUpdate Enabled=\"false\" />");
            // With the core gone, the launcher must report the missing main module.
            File.Delete(Path.Combine(app, "OstLauncherCore.exe"));
            try
            {
                Programs.Start(Path.Combine(app, "OstLauncher.exe"), "", app);
                Programs.WaitFor(() => Programs.WindowShown("OstLauncher critical error!"), "the error box");
                Assert.Contains("Main module '" + Path.Combine(app, "OstLauncherCore.exe") + "' not found!", LauncherLog(app));
            }
            finally
            {
                Programs.KillAll(app);
            }
        }

        [Fact]
        public void CoreStartsWithTheLauncherArgumentsAndCorestart()
        {
            string app = NewApp("<AutoUpdate Enabled=\"false\" />");
            LaunchUntilCoreStarts(app, "one two");
            // The core gets the launcher's own arguments first, then /corestart.
            Assert.Contains("+++++ OstLauncherCore one two /corestart +++++", CoreLog(app));
            Assert.Contains("Starting main module...", LauncherLog(app));
        }

        [Fact]
        public void CoreStartsPastAnOldCoreThatCannotBeKilled()
        {
            string app = NewApp("<AutoUpdate Enabled=\"false\" />");
            string oldCore = Path.Combine(Programs.NewFolder(), "OstLauncherCore");
            // A copy of sleep named OstLauncherCore, so a process with the core's name is already
            // running and owned by root.
            File.Copy("/bin/sleep", oldCore);
            // The old core is root's; the launcher runs as nobody, allowed to see other users'
            // processes but not to kill them, with its folder and the display's cookie its own.
            File.Copy(Environment.GetEnvironmentVariable("XAUTHORITY"), Path.Combine(app, "Xauthority"));
            // nobody must be able to write the logs and updated files in the folder.
            Process.Start("chown", "-R nobody \"" + app + "\"").WaitForExit();
            using (Process old = Process.Start(oldCore, "120"))
            {
                var info = new ProcessStartInfo("setpriv", "--reuid=nobody --regid=nogroup --clear-groups --inh-caps=+sys_ptrace --ambient-caps=+sys_ptrace mono \"" + Path.Combine(app, "OstLauncher.exe") + "\"") { WorkingDirectory = app, UseShellExecute = false };
                // Makes Mono ignore case and backslashes in paths.
                info.EnvironmentVariables["MONO_IOMAP"] = "all";
                info.EnvironmentVariables["HOME"] = app;
                info.EnvironmentVariables["XAUTHORITY"] = Path.Combine(app, "Xauthority");
                try
                {
                    Process.Start(info);
                    Programs.WaitFor(() => CoreLog(app).Contains("Main window initialization"), "the core");
                }
                finally
                {
                    Programs.KillAll(app);
                    // The test runs as root, so it can kill the old core that the launcher could
                    // not.
                    old.Kill();
                }
            }
        }

        [Fact]
        public void UpdateInstallsChangedFilesAndLeavesTheRest()
        {
            string served = Programs.NewFolder();
            Directory.CreateDirectory(Path.Combine(served, "data"));
            File.WriteAllText(Path.Combine(served, "two.txt"), "new two");
            File.WriteAllText(Path.Combine(served, "data", "one.txt"), "new one");
            File.WriteAllText(Path.Combine(served, "data", "same.txt"), "same");
            // bad.txt is signed and then changed, so its served MD5 no longer matches the
            // manifest.
            File.WriteAllText(Path.Combine(served, "bad.txt"), "as signed");
            Publish(served);
            File.WriteAllText(Path.Combine(served, "bad.txt"), "changed after signing");
            using (Process server = Serve(served, out string url))
            {
                string app = NewApp(UpdateFrom(url));
                Directory.CreateDirectory(Path.Combine(app, "data"));
                File.WriteAllText(Path.Combine(app, "two.txt"), "old two");
                File.WriteAllText(Path.Combine(app, "data", "one.txt"), "old one");
                // same.txt already matches, so it must not be downloaded; the request log is
                // checked for this below.
                File.WriteAllText(Path.Combine(app, "data", "same.txt"), "same");

                LaunchUntilCoreStarts(app);
                // The server is stopped here; disposing the Process would not end it.
                server.Kill();

                Assert.Equal("new two", File.ReadAllText(Path.Combine(app, "two.txt")));
                Assert.Equal("new one", File.ReadAllText(Path.Combine(app, "data", "one.txt")));
                // Replaced files keep their old content under update/backup, at the same relative
                // path.
                Assert.Equal("old two", File.ReadAllText(Path.Combine(app, "update", "backup", "two.txt")));
                Assert.Equal("old one", File.ReadAllText(Path.Combine(app, "update", "backup", "data", "one.txt")));
                // bad.txt was not in the app before, and the mismatched download is left
                // uninstalled.
                Assert.False(File.Exists(Path.Combine(app, "bad.txt")));
                Assert.Contains("MD5 mismatch, not installed: bad.txt", LauncherLog(app));
                string requests = File.ReadAllText(served + ".log");
                Assert.Contains("GET /data/one.txt", requests);
                Assert.DoesNotContain("same.txt", requests);
            }
        }

        [Fact]
        public void UpdateOfTheLauncherItselfRestartsIt()
        {
            string served = Programs.NewFolder();
            byte[] launcher = File.ReadAllBytes(Path.Combine(Programs.Bin, "OstLauncher.exe"));
            using (var stream = File.Create(Path.Combine(served, "OstLauncher.exe")))
            {
                stream.Write(launcher, 0, launcher.Length);
                // One extra byte makes the served launcher differ in size and hash from the one
                // that is running.
                stream.WriteByte(0);
            }
            Publish(served);
            using (Process server = Serve(served, out string url))
            {
                string app = NewApp(UpdateFrom(url));
                LaunchUntilCoreStarts(app);
                server.Kill();

                Assert.Equal(launcher.Length + 1, new FileInfo(Path.Combine(app, "OstLauncher.exe")).Length);
                string log = LauncherLog(app);
                Assert.Contains("Updated: OstLauncher.exe", log);
                // Two start banners: the launcher replaced itself and started again.
                Assert.Equal(2, Regex.Matches(log, @"\+\+\+\+\+ OstLauncher v").Count);
            }
        }

        [Fact]
        public void ConfigIsOptionalButMustBeReadable()
        {
            string plain = NewApp(null);
            LaunchUntilCoreStarts(plain);
            // Without config the default update address is used. It cannot be reached here, so a
            // manifest error is logged and the core still starts.
            Assert.Contains("Checking update: https://license.example:4631/softupdate/ostlauncher/stable/signature.xml", LauncherLog(plain));
            Assert.Contains("Update manifest error", LauncherLog(plain));

            string broken = NewApp("<Screen>first</Screen>");
            try
            {
                Programs.Start(Path.Combine(broken, "OstLauncher.exe"), "", broken);
                Programs.WaitFor(() => Programs.WindowShown("OstLauncher"), "the configuration error box");
                // A config that cannot be read stops the launcher before anything is logged; only
                // the box shows the error.
                Assert.Equal("", LauncherLog(broken));
            }
            finally
            {
                Programs.KillAll(broken);
            }
        }
    }
}
