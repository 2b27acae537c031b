/*
 * Collects a shipment label code and a hand-drawn signature, saves the signature as a PNG file
 * named after the label code, and uploads saved files through FTPSend.SendFile. SaveFile and
 * SaveFileAs record the target in the shared fields fileName, path and fullPath. The Send handlers
 * read those fields afterwards: Send uploads fullPath, and Send All scans path for PNG files. Send
 * calls SaveFile first, so it always uploads the file it has just written.
 */
using System;
using System.Windows.Forms;

namespace Dispatcher
{
    public class frmMain : Form
    {
        private MainMenu mainMenu;
        private Signature.Signature signature;
        private TextBox txtShippmentLabel;
        private Button btnSave;
        private Button btnClose;
        private Label lblShippmentLabel;
        private Label lblSignature;
        private Button btnSend;
        private MenuItem miFile;
        private MenuItem miNew;
        private MenuItem miLoad;
        private MenuItem miSave;
        private MenuItem miSaveAs;
        private MenuItem miSend;
        private MenuItem miExit;
        private MenuItem miAbout;
        private MenuItem miSending;
        private string fileName;
        private string path;
        private string fullPath;
        private MenuItem miSendAll;
        private MenuItem miClear;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.mainMenu = new MainMenu();
            this.miFile = new MenuItem();
            this.miNew = new MenuItem();
            this.miLoad = new MenuItem();
            this.miSave = new MenuItem();
            this.miSaveAs = new MenuItem();
            this.miExit = new MenuItem();
            this.miSending = new MenuItem();
            this.miSend = new MenuItem();
            this.miSendAll = new MenuItem();
            this.miAbout = new MenuItem();
            this.signature = new Signature.Signature();
            this.txtShippmentLabel = new TextBox();
            this.btnSave = new Button();
            this.btnClose = new Button();
            this.lblShippmentLabel = new Label();
            this.lblSignature = new Label();
            this.btnSend = new Button();
            this.miClear = new MenuItem();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.miFile);
            this.mainMenu.MenuItems.Add(this.miSending);
            this.mainMenu.MenuItems.Add(this.miAbout);
            // 
            // miFile
            // 
            this.miFile.MenuItems.Add(this.miNew);
            this.miFile.MenuItems.Add(this.miClear);
            this.miFile.MenuItems.Add(this.miLoad);
            this.miFile.MenuItems.Add(this.miSave);
            this.miFile.MenuItems.Add(this.miSaveAs);
            this.miFile.MenuItems.Add(this.miExit);
            this.miFile.Text = "File";
            // 
            // miNew
            // 
            this.miNew.Text = "New";
            this.miNew.Click += new EventHandler(this.miNew_Click);
            // 
            // miLoad
            // 
            this.miLoad.Enabled = false;
            this.miLoad.Text = "Load";
            // 
            // miSave
            // 
            this.miSave.Text = "Save";
            this.miSave.Click += new EventHandler(this.miSave_Click);
            // 
            // miSaveAs
            // 
            this.miSaveAs.Text = "Save as";
            this.miSaveAs.Click += new EventHandler(this.miSaveAs_Click);
            // 
            // miExit
            // 
            this.miExit.Text = "Exit";
            this.miExit.Click += new EventHandler(this.miExit_Click);
            // 
            // miSending
            // 
            this.miSending.MenuItems.Add(this.miSend);
            this.miSending.MenuItems.Add(this.miSendAll);
            this.miSending.Text = "Sending";
            // 
            // miSend
            // 
            this.miSend.Text = "Send";
            this.miSend.Click += new EventHandler(this.btnSend_Click);
            // 
            // miSendAll
            // 
            this.miSendAll.Text = "Send All";
            this.miSendAll.Click += new EventHandler(this.miSendAll_Click);
            // 
            // miAbout
            // 
            this.miAbout.Text = "About";
            this.miAbout.Click += new EventHandler(this.miAbout_Click);
            // 
            // signature
            // 
            this.signature.BackColor = System.Drawing.Color.White;
            this.signature.Location = new System.Drawing.Point(10, 98);
            this.signature.Name = "signature";
            this.signature.ReadOnly = false;
            this.signature.Size = new System.Drawing.Size(211, 110);
            this.signature.TabIndex = 0;
            this.signature.Text = "signature";
            // 
            // txtShippmentLabel
            // 
            this.txtShippmentLabel.Location = new System.Drawing.Point(11, 28);
            this.txtShippmentLabel.Name = "txtShippmentLabel";
            this.txtShippmentLabel.Size = new System.Drawing.Size(210, 23);
            this.txtShippmentLabel.TabIndex = 1;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(10, 214);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(71, 20);
            this.btnSave.TabIndex = 2;
            this.btnSave.Text = "Save";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(152, 214);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(69, 20);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // lblShippmentLabel
            // 
            this.lblShippmentLabel.Location = new System.Drawing.Point(11, 5);
            this.lblShippmentLabel.Name = "lblShippmentLabel";
            this.lblShippmentLabel.Size = new System.Drawing.Size(210, 20);
            this.lblShippmentLabel.Text = " Shippment label code";
            // 
            // lblSignature
            // 
            this.lblSignature.Location = new System.Drawing.Point(11, 75);
            this.lblSignature.Name = "lblSignature";
            this.lblSignature.Size = new System.Drawing.Size(210, 20);
            this.lblSignature.Text = "Signature";
            // 
            // btnSend
            // 
            this.btnSend.Location = new System.Drawing.Point(82, 214);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(69, 20);
            this.btnSend.TabIndex = 6;
            this.btnSend.Text = "Send";
            this.btnSend.Click += new EventHandler(this.btnSend_Click);
            // 
            // miClear
            // 
            this.miClear.Text = "Clear";
            this.miClear.Click += new EventHandler(this.miClear_Click);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.ControlBox = false;
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.lblSignature);
            this.Controls.Add(this.lblShippmentLabel);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.txtShippmentLabel);
            this.Controls.Add(this.signature);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu;
            this.Name = "frmMain";
            this.Text = "Dispatcher";
            this.WindowState = FormWindowState.Maximized;
            this.ResumeLayout(false);
        }

        //constructor
        public frmMain()
        {
            InitializeComponent();
            // Runs once, before the form is shown, so any settings it reads are in place before a
            // Send handler calls FTPSend.SendFile.
            Config.Config.ReadConfig();
        }
        /// <summary>
        /// Exit application
        /// </summary>
        /// <param name="sender"> Button Close </param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Save current bitmap to File
        /// </summary>
        /// <param name="sender"> Button Save </param>
        /// <param name="e"></param>
        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveFile();
        }
        /// <summary>
        /// Automatic saving to default directory using the Label code as filename, if Label code
        /// is empty it uses filemane "signature"
        /// </summary>
        private void SaveFile()
        {
            // The label text is used unchanged as the file name: the label "AB123" gives /My
            // Documents/AB123.png. Every unlabeled save uses the same path, /My
            // Documents/signature.png.
            if (string.IsNullOrEmpty(this.txtShippmentLabel.Text))
            {
                fileName = "signature";
            }
            else
            {
                fileName = this.txtShippmentLabel.Text;
            }
            
            // These values are kept in fields rather than locals because btnSend_Click uploads
            // fullPath and miSendAll_Click scans path.
            path = "/My Documents/";
            fullPath = path + fileName + ".png";
            signature.SaveBitmap(path + fileName + ".png"); 
        }
        /// <summary>
        /// Open a "save as..." dialog, set the default filter to "*.png", set the default filename
        /// to the contents of Label code text; if Label code is empty uses "signature" as filename
        /// </summary>
        private void SaveFileAs()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            
            if (string.IsNullOrEmpty(this.txtShippmentLabel.Text))
            {
                sfd.FileName = "signature";
            }
            else
            {
                sfd.FileName = this.txtShippmentLabel.Text;
            }
            // fileName and path take the suggested values before the dialog opens, so they change
            // even if the user cancels. InitialDirectory is not set here, so path gets its default
            // value; when that is empty, miSendAll_Click falls back to /My Documents/.
            fileName = sfd.FileName;
            path = sfd.InitialDirectory;

            sfd.Filter = "Image File(*.png)|*.png";
            
            // Only OK updates fullPath and writes the bitmap. A cancelled dialog writes nothing
            // and leaves the previous fullPath in place.
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                fullPath = sfd.FileName;
                signature.SaveBitmap(sfd.FileName);
            }
        }
        /// <summary>
        /// Send file to de default ftp server
        /// </summary>
        /// <param name="sender"> Button Send</param>
        /// <param name="e"></param>
        private void btnSend_Click(object sender, EventArgs e)
        {
            // Saving first makes fullPath name the file just written from the current label and
            // signature. SendFile deletes that file after a successful upload.
            SaveFile();
            FTPSend.SendFile(fullPath);
        }
        /// <summary>
        /// Calls saveFile function 
        /// </summary>
        /// <param name="sender"> Menu item Save </param>
        /// <param name="e"></param>
        private void miSave_Click(object sender, EventArgs e)
        {
            SaveFile();
        }
        /// <summary>
        /// Calls saveAs function
        /// </summary>
        /// <param name="sender"> Menu item Save As... </param>
        /// <param name="e"></param>
        private void miSaveAs_Click(object sender, EventArgs e)
        {
            SaveFileAs();
        }
        /// <summary>
        /// calls Close funtion
        /// </summary>
        /// <param name="sender"> Menu item Exit </param>
        /// <param name="e"></param>
        private void miExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Shows the about window
        /// </summary>
        /// <param name="sender"> Menu item About </param>
        /// <param name="e"></param>
        private void miAbout_Click(object sender, EventArgs e)
        {
            frmAbout about = new frmAbout();
            // Blocks until the About form's Close button closes it.
            about.ShowDialog();
        }
        /// <summary>
        /// Send all files on default directory to default ftp server
        /// </summary>
        /// <param name="sender"> Menu item Send All</param>
        /// <param name="e"></param>
        private void miSendAll_Click(object sender, EventArgs e)
        {
            // Uses the directory of the last save, or /My Documents/ if nothing has been saved
            // yet. GetFiles with a pattern lists only matching files at the top level of that
            // directory.
            System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(string.IsNullOrEmpty(path) ? "/My Documents/" : path);
            System.IO.FileInfo[] fileList = di.GetFiles("*.png"); 
            
            // Files are sent one at a time on the UI thread, and each SendFile call shows its own
            // message box, so three files give three boxes. Uploaded files are deleted, so running
            // Send All again retries only the ones that failed.
            for (int i = 0; i < fileList.Length; i++)
            {
                FTPSend.SendFile(fileList[i].FullName);
            }
        }
        /// <summary>
        /// Clears the main window
        /// </summary>
        /// <param name="sender"> Menu item new</param>
        /// <param name="e"></param>
        private void miNew_Click(object sender, EventArgs e)
        {
            Clear();
        }
        /// <summary>
        /// Clears the main window
        /// </summary>
        /// <param name="sender"> Menu item Clear </param>
        /// <param name="e"></param>
        private void miClear_Click(object sender, EventArgs e)
        {
            Clear();
        }
        /// <summary>
        /// clears the main window
        /// </summary>
        private void Clear()
        {
            // Only the inputs are reset; fileName, path and fullPath keep the values from the last
            // save, so Send All still scans that directory.
            txtShippmentLabel.Text = "";
            signature.Clear();
        }        
    }
}
