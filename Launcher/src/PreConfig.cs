/*
 * Holds the launcher's start-up settings: LoadConfig deserializes config.xml from the executable's
 * folder into LauncherPreConfigXML, and the properties expose those values. Derived paths are
 * filled on first read and cached. Relative log, cache and backup paths are resolved against the
 * application folder, given a trailing backslash and created on disk. A missing config file keeps
 * the defaults from the XML classes' field initializers, while a file that fails to load ends the
 * process. Because the path properties cache their first result, they should be read after
 * LoadConfig.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using System.Security.Cryptography;

namespace Launcher
{
    public class PreConfig
    {
        /// <summary>
        /// Starts with the built-in defaults and is replaced wholesale by LoadConfigXML when
        /// config.xml exists.
        /// </summary>
        LauncherPreConfigXML launcherConfig = new LauncherPreConfigXML();

        string appInfo=null;
        string copyright=null;
        string configFile = null;
        /// <summary>
        /// Cached results of the lazily computed path properties; null means not yet computed.
        /// </summary>
        string logPath = null, cachePath = null, backupPath = null, appPath=null;
        public string LogFile
        {
            get
            {
                // A new log name each day, made of launcher_ and the day.month.year date.
                return LogPath + "launcher_" + DateTime.Now.ToString("dd.MM.yyyy") + ".log";
            }
        }
        public string AppInfo
        {
            get
            {
                if (appInfo == null)
                {
                    appInfo = Application.ProductName + " v" + Application.ProductVersion + " " + Copyright;
                }
                return appInfo;
            }
        }
        public string Copyright
        {
            get
            {
                if (copyright == null)
                {
                    copyright = GetCopyright();
                }
                return copyright;
            }
        }

        public string ConfigFile
        {
            get
            {
                if (configFile == null)
                {
                    configFile = AppPath + "config.xml";
                }
                return configFile;
            }
        }

        public bool RunAsAdmin
        {
            get
            {
                return launcherConfig.runAsAdmin;
            }
        }
        public bool EnableDebug
        {
            get
            {
                return launcherConfig.enableDebug;
            }
        }

        public string LicenseHost
        {
            get
            {
                return launcherConfig.licenseConfig.licenseServer;
            }
        }

        public bool FullScreen
        {
            get
            {
                return launcherConfig.fullScreen;
            }
        }

        public int ScreenNumber
        {
            get
            {
                return launcherConfig.screenNumber;
            }
        }
        
        public string LogPath
        {
            get
            {
                if (logPath == null)
                {
                    logPath = PreparePath(launcherConfig.pathConfig.logPath, @"logs\");
                }

                return logPath;
            }
        }

        public string CachePath
        {
            get
            {
                if (cachePath == null)
                {
                    cachePath = PreparePath(launcherConfig.pathConfig.cachePath, @"cache\");
                }

                return cachePath;
            }
        }

        public string BackupPath
        {
            get
            {
                if (backupPath == null)
                {
                    backupPath = PreparePath(launcherConfig.pathConfig.backupPath, @"backup\");
                }

                return backupPath;
            }
        }

        public string AppPath
        {
            get
            {
                if (appPath == null)
                {
                    
                    appPath = Application.StartupPath;
                    // Appends a backslash unless StartupPath already ends with one, so file names
                    // can be concatenated directly.
                    appPath = appPath.Substring(appPath.Length - 1, 1) == "\\" ? appPath : appPath + "\\";
                }
                return appPath;
            }
        }
        public string AppExeFile
        {
            get
            {
                return Application.ExecutablePath;
            }
        }

        public bool EnableUpdate
        {
            get
            {
                return launcherConfig.autoUpdate.enableUpdate;
            }
        }
        public string UpdateURL
        {
            get
            {
                // Relative resolution appends signature.xml when the configured URL ends in a
                // slash; without that slash the URL's last segment is replaced instead.
                return new Uri(new Uri(launcherConfig.autoUpdate.updateURL), new Uri("signature.xml", UriKind.Relative)).ToString();
            }
        }
        public bool UpdateNeedAuth
        {
            get
            {
                return launcherConfig.autoUpdate.needAuth;
            }
        }
        public string UpdateUser
        {
            get
            {
                return launcherConfig.autoUpdate.updateServerUser;
            }
        }
        public string UpdatePassword
        {
            get
            {
                return launcherConfig.autoUpdate.updateServerPassword;
            }
        }
        
        
       

        

        /// <summary>
        /// Returns the first AssemblyCopyrightAttribute on the executing assembly, or an empty
        /// string when it has none.
        /// </summary>
        string GetCopyright()
        {

            object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(false);

            foreach (object attribute in attributes)
            {
                if (attribute.GetType() == typeof(System.Reflection.AssemblyCopyrightAttribute))
                {
                    return ((System.Reflection.AssemblyCopyrightAttribute)attribute).Copyright;
                }
            }
            return string.Empty;
        }

        public void LoadConfig()
        {
            try
            {
                LoadConfigXML();
            }
            catch (Exception ex)
            {
                // Any read or parse error is shown to the user and the process exits with code 0.
                MessageBox.Show("Configuration loading error!" +
                    "\r\nProgram aborted.\r\n\r\n " + ex.Message,
                                    "OstLauncher", MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                Environment.Exit(0);

            }
        }
        /// <summary>
        /// Resolves the configured path, falling back to defaultPath when it is empty, then ensures
        /// it ends in a backslash and creates the directory if needed, e.g. logs becomes the app
        /// folder plus logs\.
        /// </summary>
        string PreparePath(string path, string defaultPath)
        {
            string strPath = path;
            strPath = GetNormalPath(strPath, defaultPath);
            strPath = strPath.Substring(strPath.Length - 1, 1) == "\\" ? strPath : strPath + "\\";
            if (!Directory.Exists(strPath))
            {
                Directory.CreateDirectory(strPath);
            }
            return strPath;
        }

        string GetNormalPath(string path, string defaultPath)
        {
            string strPath = path;
            if (strPath == "")
            {
                strPath = defaultPath;
            }
            // A path counts as absolute only when it is longer than three characters and its
            // second character is a colon, as in C:\Data; anything else, including UNC paths, is
            // prefixed with appPath.
            if (strPath.Length > 3)
            {
                if (strPath.Substring(1, 1) != ":")
                {
                    // Reads the appPath field rather than the AppPath property, so AppPath must
                    // have been evaluated first; LoadConfigXML does this via ConfigFile.
                    strPath = appPath + strPath;
                }
            }
            else
            {
                strPath = appPath + strPath;
            }
            return strPath;
        }
        /// <summary>
        /// Same absolute-path test as GetNormalPath, but relative names are resolved against
        /// defaultPath, which gets a trailing backslash and must be non-empty.
        /// </summary>
        public string GetNormalPathFile(string path, string defaultPath)
        {
            string strPath = path;

            defaultPath = defaultPath.Substring(defaultPath.Length - 1, 1) == "\\" ? defaultPath : defaultPath + "\\";
            if (strPath.Length > 3)
            {
                if (strPath.Substring(1, 1) != ":")
                {
                    strPath = defaultPath + strPath;
                }
            }
            else
            {
                strPath = defaultPath + strPath;
            }
            return strPath;
        }

        void LoadConfigXML()
        {
            // A missing file is not an error: the defaults in launcherConfig stay in force.
            if (!File.Exists(ConfigFile))
            {
                return;
            }
            XmlSerializer ser = new XmlSerializer(typeof(LauncherPreConfigXML));
            // The whole file is read as UTF-8 text and deserialized from memory.
            StringReader reader = new StringReader(File.ReadAllText(ConfigFile, Encoding.GetEncoding("utf-8")));
            this.launcherConfig = (LauncherPreConfigXML)ser.Deserialize(reader);
        }
    }

    /// <summary>
    /// Root of the config.xml schema, read with root element LauncherConfig; each field initializer
    /// is the value used when its element is absent from the file.
    /// </summary>
    [Serializable]
    [XmlType("LauncherConfig")]
    public class LauncherPreConfigXML
    {
        [XmlElement("RunAsAdmin")]
        public bool runAsAdmin = false;
        [XmlElement("EnableDebug")]
        public bool enableDebug = false;
        [XmlElement("FullScreen")]
        public bool fullScreen = false;
        [XmlElement("LogLevel")]
        public int logLevel = 2;
        [XmlElement("Screen")]
        public int screenNumber = -1;
        [XmlElement("VisualEffects")]
        public bool enableVisualEffects = true;
        
        [XmlElement("LicenseConfig")]
        public LicenseConfig licenseConfig = new LicenseConfig();
        [XmlElement("PathConfig")]
        public PathConfig pathConfig = new PathConfig();
        [XmlElement("AutoUpdate")]
        public AutoUpdate autoUpdate = new AutoUpdate();
        
    }
    public class LicenseConfig
    {
        [XmlElement("LicenseServer")]
        public string licenseServer = "license.example:4631";
    }
    /// <summary>
    /// Defaults are bare folder names, which PreparePath turns into subfolders of the application
    /// directory.
    /// </summary>
    public class PathConfig
    {
        [XmlElement("LogPath")]
        public string logPath = "logs";
        [XmlElement("CachePath")]
        public string cachePath = "cache";
        [XmlElement("BackupPath")]
        public string backupPath = "backup";
    }
    public class AutoUpdate
    {
        /// <summary>
        /// Read from an Enabled attribute on the AutoUpdate element rather than a child element.
        /// </summary>
        [XmlAttribute("Enabled")]
        public bool enableUpdate = true;
        [XmlElement("UpdateURL")]
        public string updateURL = "https://license.example:4631/softupdate/ostlauncher/stable/";
        [XmlElement("NeedHttpAuth")]
        public bool needAuth = true;
        [XmlElement("User")]
        public string updateServerUser = "update";
        [XmlElement("Password")]
        public string updateServerPassword = "<UPDATE_PASSWORD>";

        
    }
}
