/*
 * Downloads the update manifest, with credentials when needAuth is set, and for each listed file
 * derives its remote, cache, destination and backup paths before asking its FileItem whether it
 * needs syncing. A file that does is downloaded to the cache, checked against its MD5, and only
 * then put over the existing file. Progress and log lines leave only through the ChangeProgress
 * and PrintLog events, and StartUpdateTimer repeats the whole check on a timer.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Launcher.modules;

namespace Launcher
{
    /// <summary>
    /// Auto-update: reads the manifest (signature.xml, as MakeSignature writes it) at the update
    /// URL and brings each listed file in the launcher's folder up to date through its FileItem.
    /// </summary>
    public class StartUpdater
    {
        public delegate void PRINT_LOG(string text);
        public delegate void CHANGE_PROGRESS(int progress);
        public event PRINT_LOG PrintLog;
        public event CHANGE_PROGRESS ChangeProgress;

        /// <summary>
        /// True once the launcher's own exe has been replaced.
        /// </summary>
        public bool MainModuleUpdated { get; private set; }

        string updateFolder;
        string signatureUrl;
        bool backup;
        bool needAuth;
        string user;
        string password;
        bool debug;
        /// <summary>
        /// Kept in a field so the timer stays referenced and isn't collected while the updater
        /// lives.
        /// </summary>
        System.Threading.Timer updateTimer;
        static readonly TimeSpan updatePeriod = TimeSpan.FromMinutes(30);

        public StartUpdater(string updateFolder, string signatureUrl, bool backup, bool needAuth, string user, string password, bool debug)
        {
            this.updateFolder = updateFolder;
            this.signatureUrl = signatureUrl;
            this.backup = backup;
            this.needAuth = needAuth;
            this.user = user;
            this.password = password;
            this.debug = debug;
        }

        public void Start()
        {
            Signature signature;
            Log("Checking update: " + signatureUrl);
            try
            {
                using (MyWebClient client = new MyWebClient())
                {
                    if (needAuth)
                        client.Credentials = new NetworkCredential(user, password);
                    // Any download or deserialization failure ends the run here, before a single
                    // file is touched.
                    using (MemoryStream manifest = new MemoryStream(client.DownloadData(signatureUrl)))
                        signature = (Signature)new XmlSerializer(typeof(Signature)).Deserialize(manifest);
                }
            }
            catch (Exception ex)
            {
                Log("Update manifest error: " + ex.Message);
                return;
            }

            // Entries are paths below the manifest's folder, such as \bin\a.dll.
            string remoteFolder = signatureUrl.Substring(0, signatureUrl.LastIndexOf('/') + 1);
            int handled = 0;
            foreach (clsSignFile signFile in signature.lstFiles)
            {
                // Example: entry \bin\a.dll becomes bin/a.dll; with a manifest URL ending
                // /upd/signature.xml the remote file ends /upd/bin/a.dll, and the backup folder is
                // backup\bin\ under updateFolder.
                string name = signFile.strFileName.Replace('\\', '/').TrimStart('/');
                FileItem item = signFile.fileItem;
                item.strRemoteFile = remoteFolder + name;
                item.strCacheFile = Path.Combine(updateFolder, "cache", name);
                item.strDestinationFile = Path.Combine(Application.StartupPath, name);
                item.strBackupDir = Path.Combine(updateFolder, "backup", Path.GetDirectoryName(name)) + Path.DirectorySeparatorChar;
                item.strSignMD5 = signFile.strHash;
                if (needAuth)
                {
                    item.strUser = user;
                    item.strPassword = password;
                }
                // A failure on one file is recorded on its manifest entry and logged, and the loop
                // goes on to the next file.
                try
                {
                    if (!item.CheckNeedSync())
                    {
                        if (debug) Log("Up to date: " + name);
                    }
                    else
                    {
                        UpdateFile(item, name);
                    }
                }
                catch (Exception ex)
                {
                    signFile.bError = true;
                    signFile.strLastError = ex.Message;
                    Log(String.Format("Update of {0} failed: {1}", name, ex.Message));
                    if (debug) Log(ex.StackTrace);
                }
                handled++;
                // Integer division caps progress at 90: with four files it reports 22, 45, 67, 90;
                // an empty list reports nothing.
                ChangeProgress?.Invoke(handled * 90 / signature.lstFiles.Count);
            }
            Log("Update check complete");
        }

        void UpdateFile(FileItem item, string name)
        {
            if (debug) Log("Downloading: " + item.strRemoteFile);
            item.DownloadToCache();
            // On an MD5 mismatch the destination is never touched, so a bad download can't replace
            // a working file.
            if (!item.CheckCacheMD5())
            {
                Log("MD5 mismatch, not installed: " + name);
                return;
            }
            // A running exe can't be overwritten, but it can be renamed out of the way.
            if (item.CheckDestinationExists())
            {
                item.AgressiveMove();
                if (backup)
                    item.BackupFile(true);
            }
            item.CopyToDestination();
            item.DeleteMovedFile();
            Log("Updated: " + name);
            // Full paths are compared case-insensitively, so a relative or differently cased entry
            // still counts as the running exe.
            if (String.Equals(Path.GetFullPath(item.strDestinationFile), Path.GetFullPath(Application.ExecutablePath), StringComparison.OrdinalIgnoreCase))
                MainModuleUpdated = true;
        }

        public void StartUpdateTimer()
        {
            // The first check runs one period (30 minutes) after this call, then every period, on
            // a thread-pool thread, so event handlers must marshal to the UI themselves.
            updateTimer = new System.Threading.Timer(state => Start(), null, updatePeriod, updatePeriod);
        }

        void Log(string text)
        {
            PrintLog?.Invoke(text);
        }
    }
}
