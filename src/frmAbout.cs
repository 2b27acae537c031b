/*
 * Shows a fixed About screen with an image and two text labels above a single Close button. The
 * form is maximized and has no control box, so Close is the only way to end the modal ShowDialog
 * call made from the main form.
 */
using System;
using System.Windows.Forms;

namespace Dispatcher
{
    public class frmAbout : Form
    {
        private PictureBox pbCarrier;
        private Label lblCompany;
        private Label lblProduct;
        private Button btnClose;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAbout));
            this.pbCarrier = new PictureBox();
            this.lblCompany = new Label();
            this.lblProduct = new Label();
            this.btnClose = new Button();
            this.SuspendLayout();
            // 
            // pbCarrier
            // 
            this.pbCarrier.Image = ((System.Drawing.Image)(resources.GetObject("pbCarrier.Image")));
            this.pbCarrier.Location = new System.Drawing.Point(3, 3);
            this.pbCarrier.Name = "pbCarrier";
            this.pbCarrier.Size = new System.Drawing.Size(224, 166);
            this.pbCarrier.SizeMode = PictureBoxSizeMode.StretchImage;
            // 
            // lblCompany
            // 
            this.lblCompany.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblCompany.Location = new System.Drawing.Point(37, 172);
            this.lblCompany.Name = "lblCompany";
            this.lblCompany.Size = new System.Drawing.Size(143, 20);
            this.lblCompany.Text = "Copyright Belvotix 2010";
            // 
            // lblProduct
            // 
            this.lblProduct.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblProduct.Location = new System.Drawing.Point(37, 192);
            this.lblProduct.Name = "lblProduct";
            this.lblProduct.Size = new System.Drawing.Size(143, 20);
            this.lblProduct.Text = "Dispatcher 1.0";
            this.lblProduct.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(76, 215);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(72, 20);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // frmAbout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(230, 245);
            this.ControlBox = false;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lblProduct);
            this.Controls.Add(this.lblCompany);
            this.Controls.Add(this.pbCarrier);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmAbout";
            this.Text = "About ...";
            this.WindowState = FormWindowState.Maximized;
            this.ResumeLayout(false);
        }

        public frmAbout()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
   }
}
