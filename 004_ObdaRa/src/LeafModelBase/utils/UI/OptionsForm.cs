/*
 * Shows a three-tab options dialog that reads settings from an IOptions object and the
 * LeafBaseRegistry, lets the user edit them, and writes them back. OnLoad fills the three combo
 * lists first, then LoadOptions copies the stored values into the controls, then CheckCHBoxState
 * sets which controls are enabled. OK runs ValidtePort on the forwarding port before SaveOptions
 * writes every control back and persists it. The Tag on chBoxFRWRD is shared state: it is false
 * while values are loaded, which stops the port-forwarding warning from appearing.
 */
using System;
using System.Drawing;
using System.ServiceProcess;
using System.Windows.Forms;
using Leaf.Controls;
using RallaLix.Model.utils;
using NorvaLor.Properties;
using RallaLix.Model.utils.UI;
using ObdaRa.Utils;

namespace LeafModelBase.utils.UI
{
	/// <summary>
	/// Summary description for OptionsForm.
	/// </summary>
	public class OptionsForm : BaseDialog
	{
		#region Constants
		
		/// <summary>
		/// Holds the message id that the static constructor gets from RegisterWindowMessage, which
		/// returns the same id for the same string in every process of the session.
		/// </summary>
		protected static uint wm_pswd_changed;

		#endregion
		#region Members

		protected System.Windows.Forms.TabPage tbpAppSett;

		protected System.Windows.Forms.GroupBox grbChilde3;
		protected System.Windows.Forms.CheckBox chbEnableLog;
		protected System.Windows.Forms.ComboBox cbPriority;
		protected System.Windows.Forms.Label lblPriority;
		protected System.Windows.Forms.TabPage tbpConnSett;
		protected System.Windows.Forms.GroupBox grbPStngs;
		protected System.Windows.Forms.Button btnServer;
		protected System.Windows.Forms.CheckBox chbManually;
		protected System.Windows.Forms.CheckBox chbAutoDetect;
		protected System.Windows.Forms.CheckBox chBoxFRWRD;
		protected System.Windows.Forms.GroupBox grbChilde5;
		protected System.Windows.Forms.TextBox txtPort;
		protected System.Windows.Forms.Label lblPort;
		protected System.Windows.Forms.ComboBox cbProtocol;
		protected System.Windows.Forms.Label lblProtocol;
		protected System.Windows.Forms.GroupBox grbChilde2;
		protected System.Windows.Forms.ComboBox cbNumR;
		protected System.Windows.Forms.Label lblNmrt;
		protected System.Windows.Forms.TabPage tbpPlugIn;
		protected System.Windows.Forms.GroupBox grbChilde1;
		protected System.Windows.Forms.TabControl tcOptions;
		protected System.Windows.Forms.GroupBox grbDesktopSharing;
		protected System.Windows.Forms.TextBox txtRDCPort;
        protected System.Windows.Forms.Label lblRDCPort;
		protected System.Windows.Forms.CheckBox chbEnableEncr;
		private GroupBox grbViewSettings;
		private CheckBox chbEnbNotification;
		protected System.Windows.Forms.CheckBox chbEnableFireWall;
        /// <summary>
        /// Both the source and the target of the settings; LoadOptions skips the IOptions fields
        /// when it is null.
        /// </summary>
        protected IOptions options;

        #region --------- added related to ENH_0000097: allow the server/client to disable the Reuse Connection Method function---------
        private CheckBox chbRescanDevLst;
        private CheckBox chbReuseConnMthd;
        #endregion

		#endregion

        
		#region Construction/Destruction

		public OptionsForm() : base()
        {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            
            // Instance is checked for null before IsFreeVersion is called; in the free version the
            // plugin tab is taken out of the tab control.
            if (ObdaRa.Utils.LeafBaseConfiguration.Instance != null &&
                ObdaRa.Utils.LeafBaseConfiguration.Instance.IsFreeVersion())
            {
                tcOptions.Controls.Remove(tbpPlugIn);
            }
            
        }

        public OptionsForm(IOptions options)
            : this()
        {
            // Stored only; nothing reads it until OnLoad, which runs after the constructor chain
            // has built every control.
            this.options = options;
        }

		static OptionsForm()
        {
			wm_pswd_changed = Win32API.RegisterWindowMessage("LNRDC.Update.Password");
		}

		protected override void WndProc(ref Message m)
        {
			base.WndProc (ref m);
		}

		
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Character 27 is Escape: the form is left as Cancel does.
            if (e.KeyChar == 27)
            {
                // Setting DialogResult ends a modal ShowDialog, and Hide also covers a modeless
                // show; the base OnKeyPress is not called.
                DialogResult = DialogResult.Cancel;
                Hide();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);

        }

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.tbpAppSett = new System.Windows.Forms.TabPage();
            this.grbChilde3 = new System.Windows.Forms.GroupBox();
            this.grbViewSettings = new System.Windows.Forms.GroupBox();
            this.chbEnbNotification = new System.Windows.Forms.CheckBox();
            this.chbEnableFireWall = new System.Windows.Forms.CheckBox();
            this.chbEnableLog = new System.Windows.Forms.CheckBox();
            this.cbPriority = new System.Windows.Forms.ComboBox();
            this.lblPriority = new System.Windows.Forms.Label();
            this.tbpConnSett = new System.Windows.Forms.TabPage();
            this.grbPStngs = new System.Windows.Forms.GroupBox();
            this.btnServer = new System.Windows.Forms.Button();
            this.chbManually = new System.Windows.Forms.CheckBox();
            this.chbAutoDetect = new System.Windows.Forms.CheckBox();
            this.chBoxFRWRD = new System.Windows.Forms.CheckBox();
            this.grbChilde5 = new System.Windows.Forms.GroupBox();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.lblPort = new System.Windows.Forms.Label();
            this.cbProtocol = new System.Windows.Forms.ComboBox();
            this.lblProtocol = new System.Windows.Forms.Label();
            this.grbChilde2 = new System.Windows.Forms.GroupBox();
            this.chbEnableEncr = new System.Windows.Forms.CheckBox();
            this.cbNumR = new System.Windows.Forms.ComboBox();
            this.lblNmrt = new System.Windows.Forms.Label();
            this.tbpPlugIn = new System.Windows.Forms.TabPage();
            this.grbDesktopSharing = new System.Windows.Forms.GroupBox();
            this.txtRDCPort = new System.Windows.Forms.TextBox();
            this.lblRDCPort = new System.Windows.Forms.Label();
            this.grbChilde1 = new System.Windows.Forms.GroupBox();
            this.tcOptions = new System.Windows.Forms.TabControl();
            this.chbRescanDevLst = new System.Windows.Forms.CheckBox();
            this.chbReuseConnMthd = new System.Windows.Forms.CheckBox();
            this.grpBxMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pboxSidebar)).BeginInit();
            this.pnlMain.SuspendLayout();
            this.tbpAppSett.SuspendLayout();
            this.grbChilde3.SuspendLayout();
            this.grbViewSettings.SuspendLayout();
            this.tbpConnSett.SuspendLayout();
            this.grbPStngs.SuspendLayout();
            this.grbChilde5.SuspendLayout();
            this.grbChilde2.SuspendLayout();
            this.tbpPlugIn.SuspendLayout();
            this.grbDesktopSharing.SuspendLayout();
            this.tcOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.tcOptions);
            // 
            // tbpAppSett
            // 
            this.tbpAppSett.Controls.Add(this.grbChilde3);
            this.tbpAppSett.Location = new System.Drawing.Point(4, 24);
            this.tbpAppSett.Name = "tbpAppSett";
            this.tbpAppSett.Size = new System.Drawing.Size(334, 202);
            this.tbpAppSett.TabIndex = 2;
            this.tbpAppSett.Text = "Application settings";
            this.tbpAppSett.Validating += new System.ComponentModel.CancelEventHandler(this.tbpAppSett_Validating);
            // 
            // grbChilde3
            // 
            this.grbChilde3.Controls.Add(this.chbReuseConnMthd);
            this.grbChilde3.Controls.Add(this.chbRescanDevLst);
            this.grbChilde3.Controls.Add(this.grbViewSettings);
            this.grbChilde3.Controls.Add(this.chbEnableFireWall);
            this.grbChilde3.Controls.Add(this.chbEnableLog);
            this.grbChilde3.Controls.Add(this.cbPriority);
            this.grbChilde3.Controls.Add(this.lblPriority);
            this.grbChilde3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grbChilde3.Location = new System.Drawing.Point(16, 8);
            this.grbChilde3.Name = "grbChilde3";
            this.grbChilde3.Size = new System.Drawing.Size(304, 184);
            this.grbChilde3.TabIndex = 2;
            this.grbChilde3.TabStop = false;
            // 
            // grbViewSettings
            // 
            this.grbViewSettings.Controls.Add(this.chbEnbNotification);
            this.grbViewSettings.Location = new System.Drawing.Point(17, 13);
            this.grbViewSettings.Name = "grbViewSettings";
            this.grbViewSettings.Size = new System.Drawing.Size(270, 53);
            this.grbViewSettings.TabIndex = 7;
            this.grbViewSettings.TabStop = false;
            this.grbViewSettings.Text = "View Settings";
            // 
            // chbEnbNotification
            // 
            this.chbEnbNotification.AutoSize = true;
            this.chbEnbNotification.Location = new System.Drawing.Point(24, 23);
            this.chbEnbNotification.Name = "chbEnbNotification";
            this.chbEnbNotification.Size = new System.Drawing.Size(115, 17);
            this.chbEnbNotification.TabIndex = 0;
            this.chbEnbNotification.Text = "Enable Notification";
            this.chbEnbNotification.UseVisualStyleBackColor = true;
            // 
            // chbEnableFireWall
            // 
            this.chbEnableFireWall.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chbEnableFireWall.Location = new System.Drawing.Point(17, 107);
            this.chbEnableFireWall.Name = "chbEnableFireWall";
            this.chbEnableFireWall.Size = new System.Drawing.Size(104, 16);
            this.chbEnableFireWall.TabIndex = 2;
            this.chbEnableFireWall.Text = "Enable firewall";
            // 
            // chbEnableLog
            // 
            this.chbEnableLog.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chbEnableLog.Location = new System.Drawing.Point(17, 132);
            this.chbEnableLog.Name = "chbEnableLog";
            this.chbEnableLog.Size = new System.Drawing.Size(104, 16);
            this.chbEnableLog.TabIndex = 3;
            this.chbEnableLog.Text = "Enable Log File";
            // 
            // cbPriority
            // 
            this.cbPriority.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPriority.ItemHeight = 13;
            this.cbPriority.Location = new System.Drawing.Point(72, 75);
            this.cbPriority.Name = "cbPriority";
            this.cbPriority.Size = new System.Drawing.Size(158, 21);
            this.cbPriority.TabIndex = 1;
            this.cbPriority.SelectedIndexChanged += new System.EventHandler(this.cb_SelectedIndexChanged);
            // 
            // lblPriority
            // 
            this.lblPriority.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblPriority.Location = new System.Drawing.Point(16, 79);
            this.lblPriority.Name = "lblPriority";
            this.lblPriority.Size = new System.Drawing.Size(42, 16);
            this.lblPriority.TabIndex = 6;
            this.lblPriority.Text = "Priority :";
            // 
            // tbpConnSett
            // 
            this.tbpConnSett.Controls.Add(this.grbPStngs);
            this.tbpConnSett.Controls.Add(this.chBoxFRWRD);
            this.tbpConnSett.Controls.Add(this.grbChilde5);
            this.tbpConnSett.Controls.Add(this.grbChilde2);
            this.tbpConnSett.Location = new System.Drawing.Point(4, 24);
            this.tbpConnSett.Name = "tbpConnSett";
            this.tbpConnSett.Size = new System.Drawing.Size(334, 202);
            this.tbpConnSett.TabIndex = 1;
            this.tbpConnSett.Text = "Connection settings";
            this.tbpConnSett.Visible = false;
            this.tbpConnSett.Validating += new System.ComponentModel.CancelEventHandler(this.tbpConnSett_Validating);
            // 
            // grbPStngs
            // 
            this.grbPStngs.Controls.Add(this.btnServer);
            this.grbPStngs.Controls.Add(this.chbManually);
            this.grbPStngs.Controls.Add(this.chbAutoDetect);
            this.grbPStngs.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grbPStngs.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.grbPStngs.Location = new System.Drawing.Point(32, 104);
            this.grbPStngs.Name = "grbPStngs";
            this.grbPStngs.Size = new System.Drawing.Size(272, 80);
            this.grbPStngs.TabIndex = 22;
            this.grbPStngs.TabStop = false;
            this.grbPStngs.Text = "Proxy Settings";
            // 
            // btnServer
            // 
            this.btnServer.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnServer.Location = new System.Drawing.Point(192, 49);
            this.btnServer.Name = "btnServer";
            this.btnServer.Size = new System.Drawing.Size(72, 20);
            this.btnServer.TabIndex = 35;
            this.btnServer.Text = "Advanced";
            this.btnServer.Click += new System.EventHandler(this.btnServer_Click);
            // 
            // chbManually
            // 
            this.chbManually.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chbManually.Location = new System.Drawing.Point(8, 49);
            this.chbManually.Name = "chbManually";
            this.chbManually.Size = new System.Drawing.Size(152, 16);
            this.chbManually.TabIndex = 34;
            this.chbManually.Tag = "";
            this.chbManually.Text = "Manually Set Proxy Server ";
            this.chbManually.CheckedChanged += new System.EventHandler(this.chbManually_CheckedChanged);
            // 
            // chbAutoDetect
            // 
            this.chbAutoDetect.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chbAutoDetect.Location = new System.Drawing.Point(8, 24);
            this.chbAutoDetect.Name = "chbAutoDetect";
            this.chbAutoDetect.Size = new System.Drawing.Size(184, 16);
            this.chbAutoDetect.TabIndex = 33;
            this.chbAutoDetect.Tag = "";
            this.chbAutoDetect.Text = "Enable Automatic Proxy Detection";
            // 
            // chBoxFRWRD
            // 
            this.chBoxFRWRD.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chBoxFRWRD.ForeColor = System.Drawing.Color.RoyalBlue;
            this.chBoxFRWRD.Location = new System.Drawing.Point(41, 47);
            this.chBoxFRWRD.Name = "chBoxFRWRD";
            this.chBoxFRWRD.Size = new System.Drawing.Size(128, 16);
            this.chBoxFRWRD.TabIndex = 21;
            this.chBoxFRWRD.Tag = true;
            this.chBoxFRWRD.Text = "Enable port forwarding";
            this.chBoxFRWRD.CheckedChanged += new System.EventHandler(this.chBoxFRWRD_CheckedChanged);
            // 
            // grbChilde5
            // 
            this.grbChilde5.Controls.Add(this.txtPort);
            this.grbChilde5.Controls.Add(this.lblPort);
            this.grbChilde5.Controls.Add(this.cbProtocol);
            this.grbChilde5.Controls.Add(this.lblProtocol);
            this.grbChilde5.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grbChilde5.Location = new System.Drawing.Point(32, 48);
            this.grbChilde5.Name = "grbChilde5";
            this.grbChilde5.Size = new System.Drawing.Size(272, 55);
            this.grbChilde5.TabIndex = 21;
            this.grbChilde5.TabStop = false;
            // 
            // txtPort
            // 
            this.txtPort.Location = new System.Drawing.Point(168, 24);
            this.txtPort.MaxLength = 5;
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(56, 20);
            this.txtPort.TabIndex = 23;
            this.txtPort.Tag = "Forward Port";
            this.txtPort.Text = "6300";
            // 
            // lblPort
            // 
            this.lblPort.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblPort.Location = new System.Drawing.Point(136, 27);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(32, 16);
            this.lblPort.TabIndex = 22;
            this.lblPort.Text = "Port :";
            // 
            // cbProtocol
            // 
            this.cbProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbProtocol.ItemHeight = 13;
            this.cbProtocol.Location = new System.Drawing.Point(64, 24);
            this.cbProtocol.Name = "cbProtocol";
            this.cbProtocol.Size = new System.Drawing.Size(48, 21);
            this.cbProtocol.TabIndex = 22;
            // 
            // lblProtocol
            // 
            this.lblProtocol.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblProtocol.Location = new System.Drawing.Point(16, 27);
            this.lblProtocol.Name = "lblProtocol";
            this.lblProtocol.Size = new System.Drawing.Size(48, 16);
            this.lblProtocol.TabIndex = 20;
            this.lblProtocol.Text = "Protocol :";
            // 
            // grbChilde2
            // 
            this.grbChilde2.Controls.Add(this.chbEnableEncr);
            this.grbChilde2.Controls.Add(this.cbNumR);
            this.grbChilde2.Controls.Add(this.lblNmrt);
            this.grbChilde2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grbChilde2.Location = new System.Drawing.Point(16, 8);
            this.grbChilde2.Name = "grbChilde2";
            this.grbChilde2.Size = new System.Drawing.Size(304, 184);
            this.grbChilde2.TabIndex = 1;
            this.grbChilde2.TabStop = false;
            // 
            // chbEnableEncr
            // 
            this.chbEnableEncr.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chbEnableEncr.Location = new System.Drawing.Point(168, 16);
            this.chbEnableEncr.Name = "chbEnableEncr";
            this.chbEnableEncr.Size = new System.Drawing.Size(112, 16);
            this.chbEnableEncr.TabIndex = 35;
            this.chbEnableEncr.Tag = "";
            this.chbEnableEncr.Text = "Enable Encryption";
            // 
            // cbNumR
            // 
            this.cbNumR.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbNumR.ItemHeight = 13;
            this.cbNumR.Location = new System.Drawing.Point(106, 12);
            this.cbNumR.Name = "cbNumR";
            this.cbNumR.Size = new System.Drawing.Size(48, 21);
            this.cbNumR.TabIndex = 12;
            this.cbNumR.SelectedIndexChanged += new System.EventHandler(this.cb_SelectedIndexChanged);
            // 
            // lblNmrt
            // 
            this.lblNmrt.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblNmrt.Location = new System.Drawing.Point(18, 15);
            this.lblNmrt.Name = "lblNmrt";
            this.lblNmrt.Size = new System.Drawing.Size(90, 16);
            this.lblNmrt.TabIndex = 6;
            this.lblNmrt.Text = "Number of retries :";
            // 
            // tbpPlugIn
            // 
            this.tbpPlugIn.Controls.Add(this.grbDesktopSharing);
            this.tbpPlugIn.Controls.Add(this.grbChilde1);
            this.tbpPlugIn.Location = new System.Drawing.Point(4, 24);
            this.tbpPlugIn.Name = "tbpPlugIn";
            this.tbpPlugIn.Size = new System.Drawing.Size(334, 202);
            this.tbpPlugIn.TabIndex = 0;
            this.tbpPlugIn.Text = "Plugin Settings";
            // 
            // grbDesktopSharing
            // 
            this.grbDesktopSharing.Controls.Add(this.txtRDCPort);
            this.grbDesktopSharing.Controls.Add(this.lblRDCPort);
            this.grbDesktopSharing.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grbDesktopSharing.Location = new System.Drawing.Point(36, 24);
            this.grbDesktopSharing.Name = "grbDesktopSharing";
            this.grbDesktopSharing.Size = new System.Drawing.Size(263, 71);
            this.grbDesktopSharing.TabIndex = 52;
            this.grbDesktopSharing.TabStop = false;
            this.grbDesktopSharing.Text = "Desktop Sharing";
            // 
            // txtRDCPort
            // 
            this.txtRDCPort.BackColor = System.Drawing.SystemColors.Control;
            this.txtRDCPort.Enabled = false;
            this.txtRDCPort.Location = new System.Drawing.Point(88, 26);
            this.txtRDCPort.Name = "txtRDCPort";
            this.txtRDCPort.Size = new System.Drawing.Size(158, 20);
            this.txtRDCPort.TabIndex = 52;
            // 
            // lblRDCPort
            // 
            this.lblRDCPort.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblRDCPort.Location = new System.Drawing.Point(13, 27);
            this.lblRDCPort.Name = "lblRDCPort";
            this.lblRDCPort.Size = new System.Drawing.Size(72, 16);
            this.lblRDCPort.TabIndex = 51;
            this.lblRDCPort.Text = "RDC Port :";
            // 
            // grbChilde1
            // 
            this.grbChilde1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grbChilde1.Location = new System.Drawing.Point(16, 8);
            this.grbChilde1.Name = "grbChilde1";
            this.grbChilde1.Size = new System.Drawing.Size(304, 184);
            this.grbChilde1.TabIndex = 0;
            this.grbChilde1.TabStop = false;
            // 
            // tcOptions
            // 
            this.tcOptions.Controls.Add(this.tbpAppSett);
            this.tcOptions.Controls.Add(this.tbpConnSett);
            this.tcOptions.Controls.Add(this.tbpPlugIn);
            this.tcOptions.ItemSize = new System.Drawing.Size(58, 20);
            this.tcOptions.Location = new System.Drawing.Point(-4, 35);
            this.tcOptions.Name = "tcOptions";
            this.tcOptions.SelectedIndex = 0;
            this.tcOptions.Size = new System.Drawing.Size(342, 230);
            this.tcOptions.TabIndex = 13;
            // 
            // chbRescanDevLst
            // 
            this.chbRescanDevLst.AutoSize = true;
            this.chbRescanDevLst.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chbRescanDevLst.Location = new System.Drawing.Point(17, 157);
            this.chbRescanDevLst.Name = "chbRescanDevLst";
            this.chbRescanDevLst.Size = new System.Drawing.Size(119, 18);
            this.chbRescanDevLst.TabIndex = 8;
            this.chbRescanDevLst.Text = "Rescan device list";
            this.chbRescanDevLst.UseVisualStyleBackColor = true;
            // 
            // chbReuseConnMthd
            // 
            this.chbReuseConnMthd.AutoSize = true;
            this.chbReuseConnMthd.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chbReuseConnMthd.Location = new System.Drawing.Point(137, 106);
            this.chbReuseConnMthd.Name = "chbReuseConnMthd";
            this.chbReuseConnMthd.Size = new System.Drawing.Size(157, 18);
            this.chbReuseConnMthd.TabIndex = 9;
            this.chbReuseConnMthd.Text = "Reuse connection method";
            this.chbReuseConnMthd.UseVisualStyleBackColor = true;
            // 
            // OptionsForm
            // 
            this.AcceptButton = this.btnNext;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(420, 306);
            this.Name = "OptionsForm";
            this.Text = "Options";
            this.grpBxMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pboxSidebar)).EndInit();
            this.pnlMain.ResumeLayout(false);
            this.tbpAppSett.ResumeLayout(false);
            this.grbChilde3.ResumeLayout(false);
            this.grbChilde3.PerformLayout();
            this.grbViewSettings.ResumeLayout(false);
            this.grbViewSettings.PerformLayout();
            this.tbpConnSett.ResumeLayout(false);
            this.grbPStngs.ResumeLayout(false);
            this.grbChilde5.ResumeLayout(false);
            this.grbChilde5.PerformLayout();
            this.grbChilde2.ResumeLayout(false);
            this.tbpPlugIn.ResumeLayout(false);
            this.grbDesktopSharing.ResumeLayout(false);
            this.grbDesktopSharing.PerformLayout();
            this.tcOptions.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		#region Methods
		/// <summary>
		/// Fills the retry list with pairs 1 to 6, each stored as a string, so the values that
		/// LoadOptions assigns must be the same strings.
		/// </summary>
		protected virtual void UpdateCBNR()
        {
			System.Collections.ArrayList arList = new System.Collections.ArrayList();
			arList.Add(new ComboBoxMember("1", "1"));
			arList.Add(new ComboBoxMember("2", "2"));
			arList.Add(new ComboBoxMember("3", "3"));
			arList.Add(new ComboBoxMember("4", "4"));
			arList.Add(new ComboBoxMember("5", "5"));
			arList.Add(new ComboBoxMember("6", "6"));

			cbNumR.DataSource = arList;
			cbNumR.DisplayMember = "Name";
			cbNumR.ValueMember = "Value";

			// This default is replaced by options.Retries_Num when LoadOptions runs after it.
			cbNumR.SelectedValue = "4";
		}


		/// <summary>
        /// Fills the priority list, from Idle up to RealTime.
        /// </summary>
        protected virtual void UpdateCBPr()
        {
			System.Collections.ArrayList arList = new System.Collections.ArrayList();
			arList.Add(new ComboBoxMember("Idle", "Idle"));
            arList.Add(new ComboBoxMember("Normal", "Normal"));
            arList.Add(new ComboBoxMember("High", "High"));
            arList.Add(new ComboBoxMember("RealTime", "RealTime"));
			
			cbPriority.DataSource = arList;
			cbPriority.DisplayMember = "Name";
			cbPriority.ValueMember = "Value";

            // High is the default
            cbPriority.SelectedValue = "High";
        }


		/// <summary>
		/// TCP is the only entry and no SelectedValue is set, so the binding selects it as the
		/// first item.
		/// </summary>
		protected virtual void UpdateCBPrt()
        {
			System.Collections.ArrayList arList = new System.Collections.ArrayList();
			arList.Add(new ComboBoxMember("TCP", "TCP"));

			cbProtocol.DataSource = arList;
			cbProtocol.DisplayMember = "Name";
			cbProtocol.ValueMember = "Value";
		}


		/// <summary>
		/// Needed after loading: the CheckedChanged handlers run only when a value changes, so a
		/// checkbox that stays false would otherwise leave its controls enabled.
		/// </summary>
		protected virtual void CheckCHBoxState()
        {
			txtPort.Enabled = cbProtocol.Enabled = chBoxFRWRD.Checked;
			btnServer.Enabled = chbManually.Checked;
		}


        /// <summary>
        /// The source argument is not used; the only check is the forwarding port.
        /// </summary>
        protected virtual bool ValidateInput(Control source)
        {
			bool validate = ValidtePort(txtPort, chBoxFRWRD.Checked);
			return validate;
		}


		/// <summary>
		/// Returns true when forwarding is off or the text is empty. Otherwise Convert.ToInt32 must
		/// give a value from 0 to 65535: "6300" passes, "70000" fails the range test, and "abc"
		/// throws FormatException, which the catch turns into false. Each failure shows an error
		/// that names the field by txtBox.Tag.
		/// </summary>
		protected virtual bool ValidtePort(TextBox txtBox, bool enable)
        {
			bool validate = true;
			if (!enable)
            {
				return validate;
			}
			else
            {
				try
                {
					if (txtBox.Text == string.Empty)
						return validate;
					else
                    {
						int port = System.Convert.ToInt32(txtBox.Text);
						if (port < 0 || port > 65535)
							validate = false;

					} 
				}
				catch
				{
					validate = false;
				}
			}

			if (!validate)
            {
				new SafetyWindowShower<MessageForm>().Show(this, TypeIcon.ERR, 
                            Settings.Default.MSGBOX_CAPTION_VALIDATE, string.Format(Settings.Default.ERROR_VALUE, (string)txtBox.Tag));
			}

			return validate;
		}


        protected virtual void LoadOptions()
        {
            if (options != null)
            {
                cbNumR.SelectedValue = options.Retries_Num;
                // With Tag set to false, the CheckedChanged handler enables the port fields but
                // shows no warning while the stored value is applied; Tag is set back to true so
                // that later clicks by the user show the warning.
                chBoxFRWRD.Tag = false;
                chBoxFRWRD.Checked = options.Port_frwrd;
                chBoxFRWRD.Tag = true;
                cbProtocol.SelectedValue = options.Protocol;
                txtPort.Text = options.Port;
                cbPriority.SelectedValue = options.Priority;
                chbAutoDetect.Checked = options.AutoDetect;
                chbManually.Checked = options.ManuallyDetect;
                chbEnableFireWall.Checked = options.EnableFireWall;
                chbEnbNotification.Checked = options.EnableNotificatioin;
                chbReuseConnMthd.Checked = options.EnableReuseConn;
                chbRescanDevLst.Checked = options.EnableRescanDevLst;
                // Encryption is loaded only when its checkbox is enabled, and SaveOptions uses the
                // same test.
                if (chbEnableEncr.Enabled)
                {
                    chbEnableEncr.Checked = options.Encryption;
                }
            }

            // The log flag and the RDC port come from the registry object cast to
            // LeafBaseRegistry, not from options.
            if (LeafBaseConfiguration.Instance.LeafRegistry != null)
            {
                chbEnableLog.Checked = ((NorvaLor.LeafBaseRegistry)LeafBaseConfiguration.Instance.LeafRegistry).EnableLogFile;
                txtRDCPort.Text = ((NorvaLor.LeafBaseRegistry)LeafBaseConfiguration.Instance.LeafRegistry).RDCServerPort.ToString();
            }
        }

		/// <summary>
		/// Copies each control into options in order. Any exception stops the copying and is
		/// swallowed; for example, a null SelectedValue makes ToString throw. The finally block
		/// still calls options.SaveOptions, so the fields set before the failure are saved and the
		/// rest keep their old values. txtRDCPort is disabled in the designer and is never written
		/// back.
		/// </summary>
		protected virtual void SaveOptions()
        {
			try
			{
				options.Retries_Num = cbNumR.SelectedValue.ToString();
				options.Port_frwrd = chBoxFRWRD.Checked;
				options.Protocol = cbProtocol.SelectedValue.ToString();
				options.Port = txtPort.Text;
				options.Priority = cbPriority.SelectedValue.ToString();
				options.AutoDetect = chbAutoDetect.Checked;
				options.ManuallyDetect = chbManually.Checked;
                options.EnableReuseConn = chbReuseConnMthd.Checked;
                options.EnableRescanDevLst = chbRescanDevLst.Checked;
				if (chbEnableEncr.Enabled)
				{
					options.Encryption = chbEnableEncr.Checked;
				}

                if (LeafBaseConfiguration.Instance.LeafRegistry != null)
                {
                    ((NorvaLor.LeafBaseRegistry)LeafBaseConfiguration.Instance.LeafRegistry).EnableLogFile = chbEnableLog.Checked;
                }

                options.EnableFireWall = chbEnableFireWall.Checked;
				options.EnableNotificatioin = chbEnbNotification.Checked;
			}
			catch {}
			finally
			{
				options.SaveOptions();
			}
		}


		#endregion

		#region Handlers

        protected override void OnClickOk()
        {
			// When the port is invalid, ValidtePort has already shown the error and the dialog
			// stays open with nothing saved.
			if (!ValidateInput(null))
				return;
			SaveOptions();
			DialogResult = DialogResult.OK;
			Hide();
		}

		protected override void OnClickCancel()
        {
			DialogResult = DialogResult.Cancel;
			Hide();
		}


		protected override void OnLoad()
        {
			base.OnLoad ();
			
			// The lists must be bound before LoadOptions, because SelectedValue can only match
			// items that already exist.
			UpdateCBNR ();
			UpdateCBPr ();
			UpdateCBPrt ();

			LoadOptions();
			CheckCHBoxState();

			TopMost = false;
		}


        /// <summary>
        /// The warning appears only when the box becomes checked and Tag is true; a null or false
        /// Tag suppresses it. The port field and protocol list follow the checked state either way.
        /// </summary>
        protected virtual void chBoxFRWRD_CheckedChanged(object sender, System.EventArgs e)
        {
			if ( ((CheckBox)sender).Checked && ((CheckBox)sender).Tag != null && ((bool)((CheckBox)sender).Tag))
			{
				new SafetyWindowShower<MessageForm>().Show(this, TypeIcon.ERR, 
                    Settings.Default.DEFAULT_CAPTION, Settings.Default.ENABLE_PORT_FORWARDING);
			}
			txtPort.Enabled = cbProtocol.Enabled = ((CheckBox)sender).Checked;					
		}
			

		/// <summary>
		/// An empty virtual handler shared by the retry and priority lists.
		/// </summary>
		protected virtual void cb_SelectedIndexChanged(object sender, System.EventArgs e)
        {
		}


		protected virtual void btnServer_Click(object sender, System.EventArgs e)
        {
			// The server dialog edits the same options instance, and the using block disposes it
			// after its modal run ends.
			using (ServerSettings dialog = new ServerSettings( options ))
			{
				dialog.ShowDialog(this);
			}
		}


		protected virtual void chbManually_CheckedChanged(object sender, System.EventArgs e)
        {
			btnServer.Enabled = ((CheckBox)sender).Checked;
		}

		protected virtual void tbpAppSett_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
			// Both tabs run the same port check, so focus cannot leave either tab while forwarding
			// is on and the port is invalid.
			e.Cancel = !ValidtePort(txtPort, chBoxFRWRD.Checked);
		}

		protected virtual void tbpConnSett_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
			e.Cancel = !ValidtePort(txtPort, chBoxFRWRD.Checked);
		}

		#endregion

		#region Public 
        /// <summary>
        /// Selects the tab named by tbFocus; any other value leaves the current tab. The dialog is
        /// centred on the screen when there is no owner and on the owner otherwise.
        /// </summary>
        public virtual DialogResult ShowDialog(IWin32Window owner, TabFocus tbFocus)
        {
			if (tbFocus == TabFocus.AppSett)
            {
				tcOptions.SelectedTab = tbpAppSett;
			}
			if (tbFocus == TabFocus.ConnSett)
            {
				tcOptions.SelectedTab = tbpConnSett; 
			}
			if (tbFocus == TabFocus.PlugIn)
            {
				tcOptions.SelectedTab = tbpPlugIn;
			}

			if (owner == null)
            {
				this.StartPosition = FormStartPosition.CenterScreen;
				return ShowDialog();
			}
			else
            {
				this.StartPosition = FormStartPosition.CenterParent;
				return ShowDialog(owner);
			}
		}

		#endregion
	}
}
