using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace CommonLib.Monitoring
{
    public enum LogLevel { Info, Warning, Command }

    public enum EventType { Info }

    /// <summary>
    /// The core's log: the lines its window shows (LogText), the current state with the history
    /// of states, the progress, and a log file per day in the program's logs folder. Safe to call
    /// from any thread.
    /// </summary>
    public class LauncherLog
    {
        readonly object sync = new object();
        readonly StringBuilder logText = new StringBuilder();
        readonly StringBuilder allStates = new StringBuilder();
        string state = "";

        public string LogFile
        {
            get { return Path.Combine(Application.StartupPath, "logs", "core_" + DateTime.Now.ToString("dd.MM.yyyy") + ".log"); }
        }

        public string LogText
        {
            get { lock (sync) return logText.ToString(); }
        }

        /// <summary>
        /// Every state set, oldest first, each with the time it was set.
        /// </summary>
        public string AllStates
        {
            get { lock (sync) return allStates.ToString(); }
        }

        public string State
        {
            get { return state; }
            set
            {
                lock (sync)
                {
                    state = value;
                    allStates.AppendFormat("{0:HH:mm:ss} {1}\r\n", DateTime.Now, value);
                }
            }
        }

        /// <summary>
        /// Negative when there is no progress to show.
        /// </summary>
        public int Progress { get; set; } = -1;
        public int MaxProgress { get; set; } = 100;

        public void PrintLog(object sender, LogLevel level, string format, params object[] args)
        {
            string text = args.Length > 0 ? String.Format(format, args) : format;
            string line = String.Format("[{0:dd.MM.yyyy HH:mm:ss}] {1}: {2}\r\n", DateTime.Now, level, text);
            lock (sync)
            {
                logText.Append(line);
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
                    File.AppendAllText(LogFile, line, Encoding.UTF8);
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
            }
        }

        public void AddEvent(EventType type, string text, DateTime time)
        {
            PrintLog(null, LogLevel.Info, "Event {0} at {1:dd.MM.yyyy HH:mm:ss}: {2}", type, time, text);
        }
    }
}
