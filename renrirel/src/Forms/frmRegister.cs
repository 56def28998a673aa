/*
 * Collects a registration code and passes it, with a null object identifier, to whichever handler
 * is attached to getRegister; a failed answer leaves the dialog open for another try.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using renrirel.Modules;

namespace renrirel.Forms
{
    /// <summary>
    /// Registration dialog: the Register button hands the code to getRegister, shows the answer's
    /// Message, and closes the dialog on a successful answer.
    /// </summary>
    public class frmRegister : Form
    {
        public delegate RegAnswerModel GET_REGISTER(string vCode, string objectIdent);
        public event GET_REGISTER getRegister;

        private Label lblCode;
        private TextBox txtCode;
        private Button btnRegister;
        private Label lblMessage;

        public frmRegister()
        {
            InitializeComponent();
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            // A handler must be attached before the click; with several, only the last one's
            // answer is used.
            RegAnswerModel answer = getRegister(txtCode.Text, null);
            lblMessage.Text = answer.Message;
            if (answer.Success)
                Close();
        }

        private void InitializeComponent()
        {
            this.lblCode = new Label();
            this.txtCode = new TextBox();
            this.btnRegister = new Button();
            this.lblMessage = new Label();
            this.SuspendLayout();
            // 
            // lblCode
            // 
            this.lblCode.AutoSize = true;
            this.lblCode.Location = new Point(12, 15);
            this.lblCode.Name = "lblCode";
            this.lblCode.Text = "Registration code:";
            // 
            // txtCode
            // 
            this.txtCode.Location = new Point(12, 35);
            this.txtCode.Name = "txtCode";
            this.txtCode.Size = new Size(260, 20);
            this.txtCode.TabIndex = 0;
            // 
            // btnRegister
            // 
            this.btnRegister.Location = new Point(12, 65);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new Size(100, 25);
            this.btnRegister.TabIndex = 1;
            this.btnRegister.Text = "Register";
            this.btnRegister.Click += new EventHandler(this.btnRegister_Click);
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new Point(12, 100);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(260, 60);
            // 
            // frmRegister
            // 
            this.AcceptButton = this.btnRegister;
            this.ClientSize = new Size(284, 170);
            this.Controls.Add(this.lblCode);
            this.Controls.Add(this.txtCode);
            this.Controls.Add(this.btnRegister);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmRegister";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Registration";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
