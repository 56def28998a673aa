/*
 * Borderless splash with a centred Loading label and a progress bar docked along its bottom;
 * ProgressValue reads and writes that bar's Value directly.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Launcher
{
    /// <summary>
    /// Splash window of OstLauncher and OstLauncherCore. Its owner pumps its messages until
    /// Hidding is set, then disposes it.
    /// </summary>
    public class frmLoading : Form
    {
        private Label lblLoading;
        private ExtProgressBar progressLoading;

        public frmLoading()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only a flag: nothing in this form reads it.
        /// </summary>
        public bool Hidding { get; set; }

        public int ProgressValue
        {
            get { return progressLoading.Value; }
            set { progressLoading.Value = value; }
        }

        private void InitializeComponent()
        {
            this.lblLoading = new Label();
            this.progressLoading = new ExtProgressBar();
            this.SuspendLayout();
            // 
            // lblLoading
            // 
            this.lblLoading.Dock = DockStyle.Fill;
            this.lblLoading.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.lblLoading.ForeColor = Color.FromArgb(0, 199, 168);
            this.lblLoading.Name = "lblLoading";
            this.lblLoading.Text = "Loading...";
            this.lblLoading.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // progressLoading
            // 
            this.progressLoading.BackColor = Color.White;
            this.progressLoading.Dock = DockStyle.Bottom;
            this.progressLoading.ForeColor = Color.FromArgb(0, 199, 168);
            this.progressLoading.Name = "progressLoading";
            this.progressLoading.Size = new Size(400, 20);
            // 
            // frmLoading
            // 
            this.BackColor = Color.White;
            this.ClientSize = new Size(400, 150);
            this.Controls.Add(this.lblLoading);
            this.Controls.Add(this.progressLoading);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "frmLoading";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Loading";
            this.ResumeLayout(false);
        }
    }
}
