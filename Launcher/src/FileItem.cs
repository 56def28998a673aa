/*
 * Describes one file to keep in step with a remote source and performs each step on it. It checks
 * whether the local destination is missing or differs from the expected MD5, downloads into a
 * cache over HTTP(S)/FTP or by plain file copy, and checks the cache. It can also set the current
 * destination aside and copy the cached file into place. Paths, the expected checksum and
 * credentials come in through public fields, and strMovedFile carries the set-aside path from
 * MoveToBackup or AgressiveMove to DeleteMovedFile. The static helpers split paths and URLs and do
 * the actual transfers.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Management;
using System.Security.Cryptography;
using Launcher.modules;

namespace Launcher
{
    public class FileItem
    {
        public string strRemoteFile;
        public string strCacheFile;
        public string strDestinationFile;
        public string strBackupDir;
        public string strSignMD5;
        public string strUser;
        public string strPassword;
        public string strMovedFile;
        /// <summary>
        /// Starts true and is overwritten by each CheckNeedSync call.
        /// </summary>
        public bool bNeedSync = true;

        public FileItem()
        {
        }

       

        /// <summary>
        /// Errors are swallowed, so a file that is still locked stays where it is without
        /// interrupting the caller.
        /// </summary>
        public void DeleteMovedFile()
        {
            try
            {
                File.Delete(strMovedFile);
            }
            catch
            {

            }
        }

        public void CopyToDestination()
        {
            CopyFile(strCacheFile, strDestinationFile);
        }

        public void MoveToBackup()
        {
            // Plain concatenation, so strBackupDir must end in a separator; File.Move fails if
            // that name already exists in the backup directory.
            strMovedFile = strBackupDir + FileItem.GetFileName(strDestinationFile);
            File.Move(strDestinationFile, strMovedFile);
        }

        public void BackupFile(bool bBackupMoved=false)
        {
            string src = "";
            // With true the copy is taken from the .todelete name, so it only works after
            // AgressiveMove has renamed the destination.
            if (bBackupMoved)
                src = strDestinationFile + ".todelete";
            else
                src= strDestinationFile;
            CopyFile(src, strBackupDir + FileItem.GetFileName(strDestinationFile));
        }

        public void AgressiveMove()
        {
            // Renames the destination beside itself; any earlier .todelete left behind is removed
            // first because File.Move will not overwrite.
            strMovedFile = strDestinationFile + ".todelete";
            if (File.Exists(strMovedFile))
            {
                DeleteMovedFile();
            }
            File.Move(strDestinationFile, strMovedFile);

        }

        public void DownloadToCache()
        {
            DownloadFile(strRemoteFile, strCacheFile, strUser, strPassword);
        }

        public bool CheckNeedSync()
        {
            // Sync is needed when the destination is missing or its MD5 differs from strSignMD5.
            bNeedSync = !CheckDestinationExists();
            if (!bNeedSync)
                bNeedSync = !CheckDestinationMD5();
            return bNeedSync;
        }

        public bool CheckDestinationExists()
        {
            return File.Exists(strDestinationFile);
        }

        public bool CheckCacheExists()
        {
            return File.Exists(strCacheFile);
        }

        public bool CheckDestinationMD5()
        {
            return CheckDestinationExists() && CheckFile(strDestinationFile);
        }

        public bool CheckCacheMD5()
        {
            return CheckCacheExists() && CheckFile(strCacheFile);
        }


        private bool CheckFile(string strFileName)
        {
            // Comparison ignores case, so the signature may be given in either hex case.
            return GetMD5Checksum(strFileName).ToLower() == strSignMD5.ToLower();

        }

        string GetMD5Checksum(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                var sha = new MD5CryptoServiceProvider();
                var fdata = new byte[stream.Length];
                // The whole file is hashed from memory; BitConverter yields pairs like AB-CD-...,
                // and removing the dashes leaves 32 uppercase hex digits.
                stream.Read(fdata, 0, (int)stream.Length);
                return BitConverter.ToString(sha.ComputeHash(fdata)).Replace("-", string.Empty);
            }

        }

        public static string GetFileName(string strFullName)
        {
            string strFileName = strFullName.ToLower();
            // The scheme prefix match is case-sensitive; URLs come back lowercased and cut after
            // the last slash, local paths keep their case via Path.GetFileName.
            if (strFullName.IndexOf("http://") == 0 || strFullName.IndexOf("https://") == 0 || strFullName.IndexOf("ftp://") == 0)
            {
                strFileName = strFileName.Substring(strFileName.LastIndexOf("/") + 1);
                return strFileName;
            }
            strFileName = Path.GetFileName(strFullName);
            return strFileName;
        }

        public static string GetDirectoryN(string strFullName)
        {
            string strDirName = strFullName.ToLower();
            // URLs keep their lowercased text up to and including the last slash; local
            // directories get a trailing backslash, so \\srv\share\a.txt gives \\srv\share\.
            if (strFullName.IndexOf("http://") == 0 || strFullName.IndexOf("https://") == 0 || strFullName.IndexOf("ftp://") == 0)
            {
                strDirName = strDirName.Substring(0, strDirName.LastIndexOf("/") + 1);
                return strDirName;
            }
            strDirName = Path.GetDirectoryName(strFullName);
            if (strDirName.Length > 0)
                strDirName = strDirName.Substring(strDirName.Length - 1) == "\\" ? strDirName : strDirName + "\\";
            return strDirName;
        }

        public static bool IsFileWeb(string strFile)
        {
            return strFile.IndexOf("http://") == 0 || strFile.IndexOf("https://") == 0 || strFile.IndexOf("ftp://") == 0;
        }

        public static bool IsFileNET(string strFile)
        {
            // A leading double backslash marks a UNC network path.
            return strFile.IndexOf("\\\\") == 0;
        }

        public static void DownloadFile(string strSrcFile, string strDstFile, string strUser = "", string strPassword = "")
        {
            // The target directory is created first so the copy or download cannot fail on a
            // missing folder.
            if (!Directory.Exists(Path.GetDirectoryName(strDstFile)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(strDstFile));
            }
            if (IsFileWeb(strSrcFile))
            {
                using (WebClient client = new WebClient())
                {
                    // Credentials are attached only when a user name is given.
                    if (strUser != "" && strUser!=null)
                        client.Credentials = new NetworkCredential(strUser, strPassword);

                    // Percent is escaped first so the %2b and %23 added next are not escaped
                    // again; this keeps a literal # from starting a fragment and passes + and %
                    // through as literal characters.
                    Uri srcFile = new Uri(strSrcFile.Replace("%", "%25").Replace("+", "%2b").Replace("#", "%23"));
                    client.Headers["REQUEST"] = UHID.sha256;
                    client.DownloadFile(srcFile, strDstFile);
                }
            }
            else
            {
                // копируем из сетки
                if (strUser != "")
                {
                    string strFolder = FileItem.GetDirectoryN(strSrcFile);
                    if (strUser.IndexOf("\\") > -1)
                    {
                        string[] strDomainAndUserName=strUser.Split('\\');
                        string strUserName = strDomainAndUserName[1];
                        string strDomainName = strDomainAndUserName[0];
                    }
                        File.Copy(strSrcFile, strDstFile, true);
                }
                else
                {
                    File.Copy(strSrcFile, strDstFile, true);
                }
                
            }
        }

        public static void CopyFile(string strSrcFile, string strDstFile)
        {
            if (!Directory.Exists(Path.GetDirectoryName(strDstFile)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(strDstFile));
            }
            // Overwrites an existing destination file.
            File.Copy(strSrcFile, strDstFile, true);
        }

        
    }
}
