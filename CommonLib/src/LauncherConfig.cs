using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;

namespace CommonLib
{
    /// <summary>
    /// Settings of the core and the installer, read from config.xml in the program's folder: the
    /// file and root element (LauncherConfig) that OstLauncher's PreConfig reads. A missing file
    /// or element keeps the default.
    /// </summary>
    public class LauncherConfig
    {
        public VisualConfig VisualConfig { get; } = new VisualConfig();
        public bool EnableVisualEffects { get; set; } = true;
        public int ScreenNumber { get; set; } = -1;
        public bool FullScreen { get; set; }
        public bool EnabledRestoreMode { get; set; }
        public bool InRestoreMode { get; set; }
        public bool EnableDebug { get; set; }
        public bool EnablePIN { get; set; }
        public string PIN { get; set; } = "";
        public int HttpPort { get; set; } = 8443;
        /// <summary>
        /// The script LauncherWorker runs, relative to the program's folder.
        /// </summary>
        public string StartScript { get; set; } = "start.cscs";

        public LauncherConfig()
        {
            string file = Path.Combine(Application.StartupPath, "config.xml");
            // Without the file, every property keeps its initializer default.
            if (!File.Exists(file))
                return;
            XElement root = XDocument.Load(file).Root;
            // Gives the element's text, or the fallback when the element is absent. Each fallback
            // is the current default as text, so parsing it reproduces the default.
            string Value(string name, string value) => root.Element(name)?.Value ?? value;

            // bool.Parse accepts True/False in any case. Any other text, including an empty
            // element, throws out of the constructor.
            EnableDebug = bool.Parse(Value("EnableDebug", EnableDebug.ToString()));
            FullScreen = bool.Parse(Value("FullScreen", FullScreen.ToString()));
            // The element is named Screen, not ScreenNumber. The default -1 applies when it is
            // absent.
            ScreenNumber = int.Parse(Value("Screen", ScreenNumber.ToString()));
            EnableVisualEffects = bool.Parse(Value("VisualEffects", EnableVisualEffects.ToString()));
            EnabledRestoreMode = bool.Parse(Value("EnabledRestoreMode", EnabledRestoreMode.ToString()));
            InRestoreMode = bool.Parse(Value("InRestoreMode", InRestoreMode.ToString()));
            EnablePIN = bool.Parse(Value("EnablePIN", EnablePIN.ToString()));
            // An empty <PIN/> gives an empty string, not the default.
            PIN = Value("PIN", PIN);
            HttpPort = int.Parse(Value("HttpPort", HttpPort.ToString()));
            StartScript = Value("StartScript", StartScript);

            VisualConfig.PhoneString = Value("Phone", VisualConfig.PhoneString);
            // FromHtml takes "#RRGGBB" or a colour name. ToHtml of the default round-trips:
            // Color.FromArgb(0, 199, 168) becomes "#00C7A8", and Teal stays "Teal".
            VisualConfig.ColorMain = ColorTranslator.FromHtml(Value("ColorMain", ColorTranslator.ToHtml(VisualConfig.ColorMain)));
            VisualConfig.ColorSecond = ColorTranslator.FromHtml(Value("ColorSecond", ColorTranslator.ToHtml(VisualConfig.ColorSecond)));
            VisualConfig.ColorWarning = ColorTranslator.FromHtml(Value("ColorWarning", ColorTranslator.ToHtml(VisualConfig.ColorWarning)));
            // The logo path is relative to the program folder. A missing image file makes
            // Image.FromFile throw.
            string logo = Value("Logo", null);
            if (logo != null)
                VisualConfig.LogoImage = Image.FromFile(Path.Combine(Application.StartupPath, logo));
        }
    }

    /// <summary>
    /// The main window's look; the defaults are the designer's.
    /// </summary>
    public class VisualConfig
    {
        public string PhoneString { get; set; } = "8 (555) 010-00-00";
        public Color ColorMain { get; set; } = Color.FromArgb(0, 199, 168);
        public Color ColorSecond { get; set; } = Color.Teal;
        public Color ColorWarning { get; set; } = Color.Orange;
        public Image LogoImage { get; set; }
    }
}
