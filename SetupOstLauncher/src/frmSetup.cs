/*
 * Each button runs one LauncherInstaller step on the UI thread, and every line the installer
 * raises through printLog is appended to the read-only log box. PrintLog checks InvokeRequired
 * and, when it is true, queues itself onto the form's thread before touching txtLog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;

namespace SetupOstLauncher
{
    /// <summary>
    /// Setup window: a button for each installer step, and the installer's log lines below them.
    /// </summary>
    public class frmSetup : Form
    {
        private LauncherInstaller installer;
        private Button btnHttpRights;
        private Button btnSSL;
        private Button btnFirewall;
        private Button btnShell;
        private TextBox txtLog;

        public frmSetup(LauncherConfig config, LauncherInstaller installer)
        {
            this.installer = installer;
            InitializeComponent();
            // Subscribed after InitializeComponent so txtLog exists before the first line can
            // arrive.
            installer.printLog += PrintLog;
        }

        /// <summary>
        /// Steps report from the output threads of the tools they start as well.
        /// </summary>
        private void PrintLog(string text)
        {
            if (InvokeRequired)
                BeginInvoke((MethodInvoker)(() => PrintLog(text)));
            else
                txtLog.AppendText(text + "\r\n");
        }

        private void btnHttpRights_Click(object sender, EventArgs e)
        {
            installer.AddHTTPrights();
        }

        private void btnSSL_Click(object sender, EventArgs e)
        {
            installer.AddSSL();
        }

        private void btnFirewall_Click(object sender, EventArgs e)
        {
            installer.AddFirewallRule();
        }

        private void btnShell_Click(object sender, EventArgs e)
        {
            installer.SetLauncherShell();
        }

        private void InitializeComponent()
        {
            this.btnHttpRights = new Button();
            this.btnSSL = new Button();
            this.btnFirewall = new Button();
            this.btnShell = new Button();
            this.txtLog = new TextBox();
            this.SuspendLayout();
            // 
            // btnHttpRights
            // 
            this.btnHttpRights.Location = new Point(12, 12);
            this.btnHttpRights.Name = "btnHttpRights";
            this.btnHttpRights.Size = new Size(140, 30);
            this.btnHttpRights.TabIndex = 0;
            this.btnHttpRights.Text = "Add HTTP rights";
            this.btnHttpRights.Click += new EventHandler(this.btnHttpRights_Click);
            // 
            // btnSSL
            // 
            this.btnSSL.Location = new Point(158, 12);
            this.btnSSL.Name = "btnSSL";
            this.btnSSL.Size = new Size(140, 30);
            this.btnSSL.TabIndex = 1;
            this.btnSSL.Text = "Add SSL certificate";
            this.btnSSL.Click += new EventHandler(this.btnSSL_Click);
            // 
            // btnFirewall
            // 
            this.btnFirewall.Location = new Point(304, 12);
            this.btnFirewall.Name = "btnFirewall";
            this.btnFirewall.Size = new Size(140, 30);
            this.btnFirewall.TabIndex = 2;
            this.btnFirewall.Text = "Add firewall rule";
            this.btnFirewall.Click += new EventHandler(this.btnFirewall_Click);
            // 
            // btnShell
            // 
            this.btnShell.Location = new Point(450, 12);
            this.btnShell.Name = "btnShell";
            this.btnShell.Size = new Size(160, 30);
            this.btnShell.TabIndex = 3;
            this.btnShell.Text = "Set launcher as shell";
            this.btnShell.Click += new EventHandler(this.btnShell_Click);
            // 
            // txtLog
            // 
            this.txtLog.Location = new Point(12, 50);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = ScrollBars.Vertical;
            this.txtLog.Size = new Size(598, 300);
            this.txtLog.TabIndex = 4;
            // 
            // frmSetup
            // 
            this.ClientSize = new Size(622, 362);
            this.Controls.Add(this.btnHttpRights);
            this.Controls.Add(this.btnSSL);
            this.Controls.Add(this.btnFirewall);
            this.Controls.Add(this.btnShell);
            this.Controls.Add(this.txtLog);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmSetup";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "OstLauncher setup";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
