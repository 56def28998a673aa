/*
 * Prepares a Windows machine so a launcher can serve HTTPS on Config.HttpPort, and can make
 * OstLauncher.exe the Winlogon shell. Each HTTP, SSL and firewall step starts netsh (or
 * httpcfg.exe from the startup folder when the OS major version is 5 or lower) as a hidden child
 * process. It waits for that process and passes each non-empty output line to printLog. Config and
 * a printLog subscriber must be set before these methods are called, because both are used
 * directly. A SystemException is caught inside each method and reported through printLog rather
 * than rethrown.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;
using SetupOstLauncher.Properties;
using CommonLib.Monitoring;
using CommonLib;

namespace SetupOstLauncher
{
    public class LauncherInstaller
    {
        /// <summary>
        /// Supplies HttpPort, which is placed into every netsh or httpcfg command line.
        /// </summary>
        public LauncherConfig Config;

        public delegate void PRINT_LOG(string text);
        /// <summary>
        /// The only output channel: status messages, errors and child-process output all go through
        /// it.
        /// </summary>
        public event PRINT_LOG printLog;

        public LauncherLog Log;

        /// <summary>
        /// Points the Winlogon Shell value at OstLauncher.exe in the application's startup folder.
        /// </summary>
        public bool SetLauncherShell()
        {
            return SetShell(Path.Combine(Application.StartupPath, "OstLauncher.exe"));
        }

        /// <summary>
        /// OpenSubKey returns null when the key is missing, so the resulting NullReferenceException
        /// lands in the SystemException catch and the method returns false. Missing rights to write
        /// the key also end there.
        /// </summary>
        private bool SetShell(string shell)
        {
            string RegKeyPath = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon";
            
            try
            {
                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegKeyPath, true);
                rk.SetValue("Shell", shell);
                rk.Close();
                printLog("OK");
                return true;
            }
            catch (SystemException ex)
            {
                printLog("Error: " + ex.Message);
                return false;
            }
        }

        public bool IsAdministrator()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Relaunches this executable with the "runas" verb to ask for elevation, passing the
        /// arguments joined with spaces. For example, {"/install","/s"} becomes "/install /s ".
        /// </summary>
        public void RestartWithAdmin(string[] Args)
        {
            ProcessStartInfo ProcInfo = new ProcessStartInfo();
            ProcInfo.Verb = "runas";
            ProcInfo.FileName = Application.ExecutablePath;
            string argStr = "";
            foreach (string arg in Args) argStr = argStr + arg + " ";
            ProcInfo.Arguments = argStr;
            try
            {
                System.Diagnostics.Process.Start(ProcInfo);
            }
            catch (System.ComponentModel.Win32Exception) { }

            // Always ends the current process with code 0, so callers never run past this call.
            Environment.Exit(0);
        }

        public void AddFirewallRule()
        {
            try
            {
                var OsVer = System.Environment.OSVersion;
                // The advfirewall context needs major version 6 or later, so older systems return
                // here without logging.
                if (OsVer.Version.Major <= 5) { return; }

                printLog("Adding firewall rules");
                string ArgFormat = "advfirewall firewall add rule name=\"{0}\" dir={1} action={2} protocol={3} localport={4}";
                string Name = "OstLauncher web interface";
                string Direction = "in";
                string Action = "allow";
                string Protocol = "TCP";
                Int32 Port = Config.HttpPort;

                // With HttpPort 8443 the arguments become: advfirewall firewall add rule
                // name="OstLauncher web interface" dir=in action=allow protocol=TCP
                // localport=8443.
                ArgFormat = String.Format(ArgFormat, Name, Direction, Action, Protocol, Port);
                ProcessStartInfo ProcInfo = new ProcessStartInfo("netsh.exe", ArgFormat);
                ProcInfo.WindowStyle = ProcessWindowStyle.Hidden;
                ProcInfo.RedirectStandardOutput = true;
                // UseShellExecute must be false for RedirectStandardOutput to work; output is
                // decoded with code page 866.
                ProcInfo.UseShellExecute = false;
                ProcInfo.StandardOutputEncoding = Encoding.GetEncoding(866);
                ProcInfo.CreateNoWindow = true;
                System.Diagnostics.Process proc = new System.Diagnostics.Process();
                proc.StartInfo = ProcInfo;
                // The handler is attached before Start, and BeginOutputReadLine begins the
                // asynchronous reads. WaitForExit blocks until the tool ends; the exit code is not
                // checked, so results show only through logged output.
                proc.OutputDataReceived += new DataReceivedEventHandler(ConsoleOutputHandler);
                proc.Start();
                proc.BeginOutputReadLine();
                proc.WaitForExit();
            }
            catch (SystemException ex)
            {
                printLog("Adding firewall rules error: " + ex.Message);
                printLog(String.Format("Details: \r\n Source:{0} \r\n StackTrace: \r\n{1}", ex.Source.ToString(), ex.StackTrace));
            }
        }

        /// <summary>
        /// Reserves the https URL prefix on Config.HttpPort for any host name, with an SDDL that
        /// grants generic-all access to Everyone (WD).
        /// </summary>
        public void AddHTTPrights()
        {
            printLog("Adding HTTP rights");
            try
            {
                ProcessStartInfo ProcInfo = null;
                var OsVer = System.Environment.OSVersion;
                if (OsVer.Version.Major > 5)
                {
                    ProcInfo = new ProcessStartInfo("netsh.exe", "http add urlacl url = https://*:" + Config.HttpPort + "/ sddl=D:(A;;GA;;;WD)");
                }
                else
                {
                    // Systems with major version 5 or lower use httpcfg.exe, which is expected in
                    // the application's startup folder.
                    ProcInfo = new ProcessStartInfo(Application.StartupPath + @"\" + "httpcfg.exe", "set urlacl /u https://*:" + Config.HttpPort + "/ /a \"D: (A; ; GA; ; ; WD)\"");
                }

                ProcInfo.WindowStyle = ProcessWindowStyle.Hidden;
                ProcInfo.RedirectStandardOutput = true;
                ProcInfo.UseShellExecute = false;
                ProcInfo.StandardOutputEncoding = Encoding.GetEncoding(866);
                ProcInfo.CreateNoWindow = true;
                System.Diagnostics.Process proc = new System.Diagnostics.Process();
                proc.StartInfo = ProcInfo;
                proc.OutputDataReceived += new DataReceivedEventHandler(ConsoleOutputHandler);
                proc.Start();
                proc.BeginOutputReadLine();
                proc.WaitForExit();
            }
            catch (SystemException e)
            {
                printLog("Adding HTTP rights error (possible need administartive rights): " + e.Message);
                printLog(String.Format("Details: \r\n Source:{0} \r\n StackTrace: \r\n{1}", e.Source.ToString(), e.StackTrace));
            }
        }

        /// <summary>
        /// Runs two independent steps: a failure to import the certificate is logged, and the port
        /// binding is still attempted afterwards.
        /// </summary>
        public void AddSSL()
        {
            // Add SSL certificate to the store
            try
            {
                // Loads the embedded PFX bytes. MachineKeySet and PersistKeySet keep the private
                // key in the machine key store after this object is gone, which the later HTTP
                // binding needs.
                var cert = new X509Certificate2(Resources.appwatrcher_cert, "<certificate-password>", X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
                X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
                store.Open(OpenFlags.ReadWrite);
                store.Add(cert);
                store.Close();
            }
            catch (SystemException e)
            {
                printLog("Adding SSL certificate error: " + e.Message);
                printLog(String.Format("Details: \r\n Source:{0} \r\n StackTrace: \r\n{1}", e.Source.ToString(), e.StackTrace));
            }

            //Adding SSL context
            printLog("Adding SSL information");
            try
            {
                // netsh expects appid as a GUID inside braces, so the string is wrapped in { }
                // below.
                string AssGuid = System.Reflection.Assembly.GetExecutingAssembly().GetType().GUID.ToString();

                ProcessStartInfo ProcInfo = null;
                var OsVer = System.Environment.OSVersion;
                if (OsVer.Version.Major > 5)
                {
                    // The binding names the certificate only by the hash given here, not by
                    // cert.Thumbprint, so this hash must be the embedded certificate's thumbprint.
                    ProcInfo = new ProcessStartInfo("netsh.exe", "http add sslcert ipport=0.0.0.0:" + Config.HttpPort + " certhash=6647754e6259691c7e9f9cd20964bc5e383d4641 appid={" + AssGuid + "}");
                }
                else
                {
                    ProcInfo = new ProcessStartInfo(Application.StartupPath + @"\" + "httpcfg.exe", "set ssl /i 0.0.0.0:" + Config.HttpPort + " /h 6647754e6259691c7e9f9cd20964bc5e383d4641");
                }

                ProcInfo.WindowStyle = ProcessWindowStyle.Hidden;
                ProcInfo.RedirectStandardOutput = true;
                ProcInfo.UseShellExecute = false;
                ProcInfo.StandardOutputEncoding = Encoding.GetEncoding(866);
                ProcInfo.CreateNoWindow = true;
                System.Diagnostics.Process proc = new System.Diagnostics.Process();
                proc.StartInfo = ProcInfo;
                proc.OutputDataReceived += new DataReceivedEventHandler(ConsoleOutputHandler);
                proc.Start();
                proc.BeginOutputReadLine();
                proc.WaitForExit();
            }
            catch (SystemException e)
            {
                printLog("Adding SSL information error (possible need administartive rights): " + e.Message);
                printLog(String.Format("Details: \r\n Source:{0} \r\n StackTrace: \r\n{1}", e.Source.ToString(), e.StackTrace));
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so printLog handlers are invoked off the caller's thread.
        /// Null Data marks end of stream and is skipped with empty lines.
        /// </summary>
        private void ConsoleOutputHandler(object sendingProcess, DataReceivedEventArgs recieved)
        {
            if (!String.IsNullOrEmpty(recieved.Data))
            {
                printLog("Result: " + recieved.Data);
            }
        }
    }
}
