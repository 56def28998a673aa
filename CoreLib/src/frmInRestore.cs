/*
 * Fills one label with the machine name, every IP address of every adapter that networkManagement
 * reports, and the configured support phone, and adds a Close button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;

namespace CoreLib
{
    /// <summary>
    /// Restore window: what support needs to reach this computer - its name, its IP addresses and
    /// the support phone.
    /// </summary>
    public class frmInRestore : Form
    {
        private LauncherConfig Config;
        private Label lblInfo;
        private Button btnClose;

        public frmInRestore(LauncherConfig config)
        {
            Config = config;
            InitializeComponent();
            // Each address goes on its own line under the header; with no adapters or addresses
            // the header stands alone.
            string info = "Computer name:\r\n" + Environment.MachineName + "\r\n\r\nIP adress:";
            foreach (clsAdapter adapter in networkManagement.GetAdaters())
                foreach (string ip in adapter.lstIPAdress)
                    info += "\r\n" + ip;
            lblInfo.Text = info + "\r\n\r\nSupport phone:\r\n" + Config.VisualConfig.PhoneString;
            // The label text and the button face share ColorMain, while the button text stays
            // white.
            lblInfo.ForeColor = btnClose.BackColor = Config.VisualConfig.ColorMain;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.lblInfo = new Label();
            this.btnClose = new Button();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            this.lblInfo.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.lblInfo.Location = new Point(12, 12);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new Size(360, 250);
            // 
            // btnClose
            // 
            this.btnClose.FlatStyle = FlatStyle.Flat;
            this.btnClose.ForeColor = Color.White;
            this.btnClose.Location = new Point(12, 270);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(360, 40);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // frmInRestore
            // 
            this.BackColor = Color.White;
            this.ClientSize = new Size(384, 322);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmInRestore";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Restore mode";
            this.ResumeLayout(false);
        }
    }
}
