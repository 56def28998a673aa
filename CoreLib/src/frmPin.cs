/*
 * Shows a touch keypad dialog in which digit buttons append their labels to a masked text box that
 * the caller reads once the dialog closes. The constructor builds the designer layout and then
 * applies the configured key colour. Backspace removes the last character, or closes the dialog
 * when the box is empty. OK, and Enter typed in the box, close the dialog without checking what
 * was entered. No path sets DialogResult, so an empty Text is the only result that differs from an
 * entered code.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;

namespace CoreLib
{
    /// <summary>
    /// Диалоговое окно для ввода ПИН-кода
    /// </summary>
    public class frmPin : Form
    {
        /// <summary>
        /// Read only by SetStyle, so the config passed in and its VisualConfig must be non-null or
        /// the constructor throws there.
        /// </summary>
        private LauncherConfig Config;
        /// <summary>
        /// Owns contextMenuStrip1 and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        private Button btnZero;
        private ContextMenuStrip contextMenuStrip1;
        /// <summary>
        /// Public so the caller can read the entered code after the dialog closes.
        /// </summary>
        public TextBox txtPIN;
        private Button btnOne;
        private Button btnTwo;
        private Button btnThree;
        private Button btnFour;
        private Button btnFive;
        private Button btnSix;
        private Button btnSeven;
        private Button btnEight;
        private Button btnNine;
        private Button btnBackSpace;
        /// <summary>
        /// Its 24pt font is half the size of the 48pt digit keys, which leaves room for the
        /// two-letter label.
        /// </summary>
        private Button btnOK;

        public frmPin(LauncherConfig config)
        {
            this.Config = config;

            InitializeComponent();

            // Must run after InitializeComponent: the buttons exist only from then on, and the
            // designer's fixed colours would otherwise overwrite the configured ones.
            SetStyle();

        }

        private void SetStyle()
        {
            // Every key gets the same configured colour, including Backspace and OK, which the
            // designer paints Teal.
            btnBackSpace.BackColor =
            btnOK.BackColor =
            btnOne.BackColor =
            btnTwo.BackColor =
            btnThree.BackColor =
            btnFour.BackColor =
            btnFive.BackColor =
            btnSix.BackColor =
            btnSeven.BackColor =
            btnEight.BackColor =
            btnNine.BackColor =
            btnZero.BackColor =
            Config.VisualConfig.ColorMain;

        }

        private void btnOne_Click(object sender, EventArgs e)
        {
            // The digit appended is the button's own label, so a key's Text is what enters the
            // code; sender must be a Button.
            txtPIN.Text += (sender as Button).Text;
        }

        /// <summary>
        /// Same as btnOne_Click; the ten digit handlers differ only in which button
        /// InitializeComponent wires them to.
        /// </summary>
        private void btnTwo_Click(object sender, EventArgs e)
        {
            txtPIN.Text += (sender as Button).Text;
        }

        private void btnThree_Click(object sender, EventArgs e)
        {
            txtPIN.Text += (sender as Button).Text;
        }

        private void btnFour_Click(object sender, EventArgs e)
        {
            txtPIN.Text += (sender as Button).Text;
        }

        private void btnFive_Click(object sender, EventArgs e)
        {
            txtPIN.Text += (sender as Button).Text;
        }

        private void btnSix_Click(object sender, EventArgs e)
        {
            txtPIN.Text += (sender as Button).Text;
        }

        private void btnSeven_Click(object sender, EventArgs e)
        {
            txtPIN.Text += (sender as Button).Text;
        }

        private void btnEight_Click(object sender, EventArgs e)
        {
            txtPIN.Text += (sender as Button).Text;
        }

        private void btnNine_Click(object sender, EventArgs e)
        {
            txtPIN.Text += (sender as Button).Text;
        }

        private void btnZero_Click(object sender, EventArgs e)
        {
            txtPIN.Text += (sender as Button).Text;
        }

        private void btnBackSpace_Click(object sender, EventArgs e)
        {
            // On an empty field the key acts as cancel and closes the dialog, leaving Text empty.
            if (txtPIN.Text.Length>0)
            {
                // Drops the last character, e.g. "1234" becomes "123".
                txtPIN.Text = txtPIN.Text.Substring(0,txtPIN.Text.Length-1);
            }
            else 
            {
                // DialogResult is left unchanged here, just as on OK.
                Close();
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }


        private void btnOK_Click(object sender, EventArgs e)
        {
            // Closes with whatever txtPIN holds, including an empty string or a code of any
            // length.
            Close();
        }


        /// <summary>
        /// Only Enter is acted on, and Handled is never set, so any character typed on a keyboard
        /// still reaches the box alongside the keypad digits.
        /// </summary>
        private void txtPIN_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Both arguments are null, so btnOK_Click must not use them.
            if (e.KeyChar == (char)Keys.Enter)
            {
                btnOK_Click(null, null);
            }
        }

        private void frmPin_Load(object sender, EventArgs e)
        {
            // Replaces the designer title with one showing today's date in the current culture's
            // short format.
            this.Text = "Enter PIN (" + DateTime.Now.ToShortDateString() + ")";
        }

        protected override void Dispose(bool disposing)
        {
            // When called from the finalizer, disposing is false and the components are not
            // touched.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a 3x3 grid of 90x80 keys stepped 98 px apart, with Backspace, 0 and OK on the
        /// bottom row and txtPIN masked with '#' across the top. The digit, Backspace and OK
        /// colours set here are replaced by SetStyle afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmPin));
            this.btnOne = new Button();
            this.btnTwo = new Button();
            this.btnThree = new Button();
            this.btnFour = new Button();
            this.btnFive = new Button();
            this.btnSix = new Button();
            this.btnSeven = new Button();
            this.btnEight = new Button();
            this.btnNine = new Button();
            this.btnZero = new Button();
            this.btnBackSpace = new Button();
            this.btnOK = new Button();
            this.txtPIN = new TextBox();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.SuspendLayout();
            // 
            // btnOne
            // 
            this.btnOne.BackColor = Color.FromArgb(0, 199, 168);
            this.btnOne.FlatAppearance.BorderSize = 0;
            this.btnOne.FlatStyle = FlatStyle.Flat;
            this.btnOne.Font = new Font("Microsoft Sans Serif", 48F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.btnOne.ForeColor = Color.White;
            this.btnOne.Location = new Point(12, 100);
            this.btnOne.Margin = new Padding(4, 5, 4, 5);
            this.btnOne.Name = "btnOne";
            this.btnOne.Size = new Size(90, 80);
            this.btnOne.TabIndex = 16;
            this.btnOne.Text = "1";
            this.btnOne.UseVisualStyleBackColor = false;
            this.btnOne.Click += new EventHandler(this.btnOne_Click);
            // 
            // btnTwo
            // 
            this.btnTwo.BackColor = Color.FromArgb(0, 199, 168);
            this.btnTwo.FlatAppearance.BorderSize = 0;
            this.btnTwo.FlatStyle = FlatStyle.Flat;
            this.btnTwo.Font = new Font("Microsoft Sans Serif", 48F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.btnTwo.ForeColor = Color.White;
            this.btnTwo.Location = new Point(110, 100);
            this.btnTwo.Margin = new Padding(4, 5, 4, 5);
            this.btnTwo.Name = "btnTwo";
            this.btnTwo.Size = new Size(90, 80);
            this.btnTwo.TabIndex = 18;
            this.btnTwo.Text = "2";
            this.btnTwo.UseVisualStyleBackColor = false;
            this.btnTwo.Click += new EventHandler(this.btnTwo_Click);
            // 
            // btnThree
            // 
            this.btnThree.BackColor = Color.FromArgb(0, 199, 168);
            this.btnThree.FlatAppearance.BorderSize = 0;
            this.btnThree.FlatStyle = FlatStyle.Flat;
            this.btnThree.Font = new Font("Microsoft Sans Serif", 48F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.btnThree.ForeColor = Color.White;
            this.btnThree.Location = new Point(208, 100);
            this.btnThree.Margin = new Padding(4, 5, 4, 5);
            this.btnThree.Name = "btnThree";
            this.btnThree.Size = new Size(90, 80);
            this.btnThree.TabIndex = 19;
            this.btnThree.Text = "3";
            this.btnThree.UseVisualStyleBackColor = false;
            this.btnThree.Click += new EventHandler(this.btnThree_Click);
            // 
            // btnFour
            // 
            this.btnFour.BackColor = Color.FromArgb(0, 199, 168);
            this.btnFour.FlatAppearance.BorderSize = 0;
            this.btnFour.FlatStyle = FlatStyle.Flat;
            this.btnFour.Font = new Font("Microsoft Sans Serif", 48F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.btnFour.ForeColor = Color.White;
            this.btnFour.Location = new Point(12, 190);
            this.btnFour.Margin = new Padding(4, 5, 4, 5);
            this.btnFour.Name = "btnFour";
            this.btnFour.Size = new Size(90, 80);
            this.btnFour.TabIndex = 20;
            this.btnFour.Text = "4";
            this.btnFour.UseVisualStyleBackColor = false;
            this.btnFour.Click += new EventHandler(this.btnFour_Click);
            // 
            // btnFive
            // 
            this.btnFive.BackColor = Color.FromArgb(0, 199, 168);
            this.btnFive.FlatAppearance.BorderSize = 0;
            this.btnFive.FlatStyle = FlatStyle.Flat;
            this.btnFive.Font = new Font("Microsoft Sans Serif", 48F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.btnFive.ForeColor = Color.White;
            this.btnFive.Location = new Point(110, 190);
            this.btnFive.Margin = new Padding(4, 5, 4, 5);
            this.btnFive.Name = "btnFive";
            this.btnFive.Size = new Size(90, 80);
            this.btnFive.TabIndex = 21;
            this.btnFive.Text = "5";
            this.btnFive.UseVisualStyleBackColor = false;
            this.btnFive.Click += new EventHandler(this.btnFive_Click);
            // 
            // btnSix
            // 
            this.btnSix.BackColor = Color.FromArgb(0, 199, 168);
            this.btnSix.FlatAppearance.BorderSize = 0;
            this.btnSix.FlatStyle = FlatStyle.Flat;
            this.btnSix.Font = new Font("Microsoft Sans Serif", 48F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.btnSix.ForeColor = Color.White;
            this.btnSix.Location = new Point(208, 190);
            this.btnSix.Margin = new Padding(4, 5, 4, 5);
            this.btnSix.Name = "btnSix";
            this.btnSix.Size = new Size(90, 80);
            this.btnSix.TabIndex = 22;
            this.btnSix.Text = "6";
            this.btnSix.UseVisualStyleBackColor = false;
            this.btnSix.Click += new EventHandler(this.btnSix_Click);
            // 
            // btnSeven
            // 
            this.btnSeven.BackColor = Color.FromArgb(0, 199, 168);
            this.btnSeven.FlatAppearance.BorderSize = 0;
            this.btnSeven.FlatStyle = FlatStyle.Flat;
            this.btnSeven.Font = new Font("Microsoft Sans Serif", 48F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.btnSeven.ForeColor = Color.White;
            this.btnSeven.Location = new Point(12, 280);
            this.btnSeven.Margin = new Padding(4, 5, 4, 5);
            this.btnSeven.Name = "btnSeven";
            this.btnSeven.Size = new Size(90, 80);
            this.btnSeven.TabIndex = 23;
            this.btnSeven.Text = "7";
            this.btnSeven.UseVisualStyleBackColor = false;
            this.btnSeven.Click += new EventHandler(this.btnSeven_Click);
            // 
            // btnEight
            // 
            this.btnEight.BackColor = Color.FromArgb(0, 199, 168);
            this.btnEight.FlatAppearance.BorderSize = 0;
            this.btnEight.FlatStyle = FlatStyle.Flat;
            this.btnEight.Font = new Font("Microsoft Sans Serif", 48F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.btnEight.ForeColor = Color.White;
            this.btnEight.Location = new Point(110, 280);
            this.btnEight.Margin = new Padding(4, 5, 4, 5);
            this.btnEight.Name = "btnEight";
            this.btnEight.Size = new Size(90, 80);
            this.btnEight.TabIndex = 24;
            this.btnEight.Text = "8";
            this.btnEight.UseVisualStyleBackColor = false;
            this.btnEight.Click += new EventHandler(this.btnEight_Click);
            // 
            // btnNine
            // 
            this.btnNine.BackColor = Color.FromArgb(0, 199, 168);
            this.btnNine.FlatAppearance.BorderSize = 0;
            this.btnNine.FlatStyle = FlatStyle.Flat;
            this.btnNine.Font = new Font("Microsoft Sans Serif", 48F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.btnNine.ForeColor = Color.White;
            this.btnNine.Location = new Point(208, 280);
            this.btnNine.Margin = new Padding(4, 5, 4, 5);
            this.btnNine.Name = "btnNine";
            this.btnNine.Size = new Size(90, 80);
            this.btnNine.TabIndex = 25;
            this.btnNine.Text = "9";
            this.btnNine.UseVisualStyleBackColor = false;
            this.btnNine.Click += new EventHandler(this.btnNine_Click);
            // 
            // btnZero
            // 
            this.btnZero.BackColor = Color.FromArgb(0, 199, 168);
            this.btnZero.FlatAppearance.BorderSize = 0;
            this.btnZero.FlatStyle = FlatStyle.Flat;
            this.btnZero.Font = new Font("Microsoft Sans Serif", 48F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.btnZero.ForeColor = Color.White;
            this.btnZero.Location = new Point(110, 370);
            this.btnZero.Margin = new Padding(4, 5, 4, 5);
            this.btnZero.Name = "btnZero";
            this.btnZero.Size = new Size(90, 80);
            this.btnZero.TabIndex = 26;
            this.btnZero.Text = "0";
            this.btnZero.UseVisualStyleBackColor = false;
            this.btnZero.Click += new EventHandler(this.btnZero_Click);
            // 
            // btnBackSpace
            // 
            this.btnBackSpace.BackColor = Color.Teal;
            this.btnBackSpace.FlatAppearance.BorderSize = 0;
            this.btnBackSpace.FlatStyle = FlatStyle.Flat;
            this.btnBackSpace.Font = new Font("Microsoft Sans Serif", 48F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.btnBackSpace.ForeColor = Color.White;
            this.btnBackSpace.Image = ((Image)(resources.GetObject("btnBackSpace.Image")));
            this.btnBackSpace.Location = new Point(12, 370);
            this.btnBackSpace.Margin = new Padding(4, 5, 4, 5);
            this.btnBackSpace.Name = "btnBackSpace";
            this.btnBackSpace.Size = new Size(90, 80);
            this.btnBackSpace.TabIndex = 27;
            this.btnBackSpace.UseVisualStyleBackColor = false;
            this.btnBackSpace.Click += new EventHandler(this.btnBackSpace_Click);
            // 
            // btnOK
            // 
            this.btnOK.BackColor = Color.Teal;
            this.btnOK.FlatAppearance.BorderSize = 0;
            this.btnOK.FlatStyle = FlatStyle.Flat;
            this.btnOK.Font = new Font("Microsoft Sans Serif", 24F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.btnOK.ForeColor = Color.White;
            this.btnOK.Location = new Point(208, 370);
            this.btnOK.Margin = new Padding(4, 5, 4, 5);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(90, 80);
            this.btnOK.TabIndex = 28;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // txtPIN
            // 
            this.txtPIN.BackColor = Color.White;
            this.txtPIN.BorderStyle = BorderStyle.FixedSingle;
            this.txtPIN.Font = new Font("Microsoft Sans Serif", 48F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.txtPIN.ForeColor = Color.Silver;
            this.txtPIN.Location = new Point(12, 12);
            this.txtPIN.Name = "txtPIN";
            this.txtPIN.PasswordChar = '#';
            this.txtPIN.Size = new Size(286, 80);
            this.txtPIN.TabIndex = 0;
            this.txtPIN.KeyPress += new KeyPressEventHandler(this.txtPIN_KeyPress);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(61, 4);
            // 
            // frmPin
            // 
            this.AutoScaleDimensions = new SizeF(9F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(310, 464);
            this.ControlBox = false;
            this.Controls.Add(this.txtPIN);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnBackSpace);
            this.Controls.Add(this.btnZero);
            this.Controls.Add(this.btnNine);
            this.Controls.Add(this.btnEight);
            this.Controls.Add(this.btnSeven);
            this.Controls.Add(this.btnSix);
            this.Controls.Add(this.btnFive);
            this.Controls.Add(this.btnFour);
            this.Controls.Add(this.btnThree);
            this.Controls.Add(this.btnTwo);
            this.Controls.Add(this.btnOne);
            this.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Margin = new Padding(4, 5, 4, 5);
            this.Name = "frmPin";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Enter PIN";
            this.Load += new EventHandler(this.frmPin_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }

}
