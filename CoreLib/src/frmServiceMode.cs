/*
 * Gives three buttons: each logs a Command-level line and then calls StartScript or StopScript on
 * the main window it was given, or closes the dialog. No script state is kept here, so the buttons
 * can be pressed in any order and any number of times.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;
using CommonLib.Monitoring;

namespace CoreLib
{
    /// <summary>
    /// Service window: starts and stops the main window's script.
    /// </summary>
    public class frmServiceMode : Form
    {
        private LauncherConfig Config;
        private LauncherLog Log;
        private frmMainLauncher mainWindow;
        private Button btnStartScript;
        private Button btnStopScript;
        private Button btnClose;

        public frmServiceMode(LauncherConfig config, LauncherLog log, frmMainLauncher window)
        {
            Config = config;
            Log = log;
            mainWindow = window;
            InitializeComponent();
            // Runs after InitializeComponent, which creates the buttons; all three faces take
            // ColorMain under their white text.
            btnStartScript.BackColor = btnStopScript.BackColor = btnClose.BackColor = Config.VisualConfig.ColorMain;
        }

        private void btnStartScript_Click(object sender, EventArgs e)
        {
            Log.PrintLog(this, LogLevel.Command, "Service window: start script");
            // Called directly on the UI thread, unlike LauncherWorker, which queues StopScript
            // with BeginInvoke.
            mainWindow.StartScript();
        }

        private void btnStopScript_Click(object sender, EventArgs e)
        {
            Log.PrintLog(this, LogLevel.Command, "Service window: stop script");
            mainWindow.StopScript();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Log.PrintLog(this, LogLevel.Command, "Service window: close");
            Close();
        }

        private void InitializeComponent()
        {
            this.btnStartScript = new Button();
            this.btnStopScript = new Button();
            this.btnClose = new Button();
            this.SuspendLayout();
            // 
            // btnStartScript
            // 
            this.btnStartScript.FlatStyle = FlatStyle.Flat;
            this.btnStartScript.ForeColor = Color.White;
            this.btnStartScript.Location = new Point(12, 12);
            this.btnStartScript.Name = "btnStartScript";
            this.btnStartScript.Size = new Size(200, 40);
            this.btnStartScript.TabIndex = 0;
            this.btnStartScript.Text = "Start script";
            this.btnStartScript.Click += new EventHandler(this.btnStartScript_Click);
            // 
            // btnStopScript
            // 
            this.btnStopScript.FlatStyle = FlatStyle.Flat;
            this.btnStopScript.ForeColor = Color.White;
            this.btnStopScript.Location = new Point(12, 58);
            this.btnStopScript.Name = "btnStopScript";
            this.btnStopScript.Size = new Size(200, 40);
            this.btnStopScript.TabIndex = 1;
            this.btnStopScript.Text = "Stop script";
            this.btnStopScript.Click += new EventHandler(this.btnStopScript_Click);
            // 
            // btnClose
            // 
            this.btnClose.FlatStyle = FlatStyle.Flat;
            this.btnClose.ForeColor = Color.White;
            this.btnClose.Location = new Point(12, 104);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(200, 40);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // frmServiceMode
            // 
            this.BackColor = Color.White;
            this.ClientSize = new Size(224, 156);
            this.Controls.Add(this.btnStartScript);
            this.Controls.Add(this.btnStopScript);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmServiceMode";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Service mode";
            this.ResumeLayout(false);
        }
    }
}
