using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs the built programs under Mono from a copy of the output folder, and drives forms
    /// in-process.
    /// </summary>
    static class Programs
    {
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ost-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// A folder holding the programs and their libraries, as they are installed.
        /// </summary>
        public static string CopyOfPrograms()
        {
            string dir = NewFolder();
            foreach (string file in Directory.GetFiles(Bin).Where(f => !Path.GetFileName(f).StartsWith("xunit") && !Path.GetFileName(f).StartsWith("Tests.")))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            return dir;
        }

        /// <summary>
        /// Starts a program that runs on by itself; only Run reads what it prints, since a pipe
        /// that nobody holds breaks the program's console.
        /// </summary>
        public static Process Start(string exe, string args, string workDir, string path = null, bool redirect = false)
        {
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + args)
            {
                WorkingDirectory = workDir,
                UseShellExecute = false,
                RedirectStandardOutput = redirect,
                RedirectStandardInput = redirect,
                RedirectStandardError = redirect,
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            if (path != null)
                info.EnvironmentVariables["PATH"] = path + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");
            return Process.Start(info);
        }

        /// <summary>
        /// Runs a console program to its end: exit code and what it printed.
        /// </summary>
        public static (int code, string output) Run(string exe, string args, string workDir, string path = null)
        {
            using (Process process = Start(exe, args, workDir, path, true))
            {
                process.StandardInput.WriteLine();
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(60000), exe + " did not end");
                return (process.ExitCode, output);
            }
        }

        public static void KillAll(string name)
        {
            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    if (process.ProcessName.StartsWith("mono") && File.ReadAllText("/proc/" + process.Id + "/cmdline").Contains(name))
                        process.Kill();
                }
                catch (Exception) { }
            }
        }

        public static void WaitFor(Func<bool> done, string what, int seconds = 30)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); !done(); Thread.Sleep(200))
                Assert.True(DateTime.Now < end, "Timed out waiting for " + what);
        }

        /// <summary>
        /// The text of every file in the folder whose name starts so, or "" when there is none.
        /// </summary>
        public static string ReadLogs(string dir, string prefix)
        {
            if (!Directory.Exists(dir))
                return "";
            return string.Concat(Directory.GetFiles(dir, prefix + "*").Select(f =>
            {
                using (var reader = new StreamReader(new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    return reader.ReadToEnd();
            }));
        }

        /// <summary>
        /// Whether the X display shows a top-level window with this title.
        /// </summary>
        public static bool WindowShown(string title)
        {
            var info = new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(info))
                return process.StandardOutput.ReadToEnd().Contains("\"" + title + "\"");
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public static void Click(Form form, string button)
        {
            Field<Button>(form, button).PerformClick();
        }

        public static void Pump(Func<bool> done, string what, int seconds = 10)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); !done(); Thread.Sleep(20))
            {
                Assert.True(DateTime.Now < end, "Timed out waiting for " + what);
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Acts on the first visible form of type T once it opens, inside the modal loop that
        /// opens it.
        /// </summary>
        public static void When<T>(Action<T> act) where T : Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                timer.Dispose();
                act(form);
            };
            timer.Start();
        }
    }
}
