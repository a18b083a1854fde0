/*
 * A modal proxy dialog that loads HTTP, secure, Socks4 and Socks5 proxy addresses and ports, plus
 * optional credentials, from an IOptions object when the form loads. Pressing OK validates the
 * ports, writes the values back and hides the form with DialogResult.OK. An invalid port shows an
 * error and keeps the dialog open. The options object must be passed through the second
 * constructor, because loading and saving both use it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RallaLix.Model.utils;
using RallaLix.Model.utils.UI;
using Leaf.Controls;
using ObdaRa.Utils;
using NorvaLor.Properties;
namespace LeafModelBase.utils.UI
{
	public class ServerSettings : System.Windows.Forms.Form
	{
		protected Button btnCancel;
		protected Button btnNext;
		protected GroupBox grbServers;
		protected Label lblHttp;
		protected TextBox txtHttp;
		protected TextBox txtHttps;
		protected Label lblHttps;
		protected Label lblSocks;
		protected Label lblType;
		protected Label lblAdr;
		protected Label blbPort;
		protected TextBox txtHttpPort;
		protected TextBox txtHttpsPort;
		protected Label lblSocks5;
		protected TextBox txtSocks4Port;
		protected TextBox txtSocks4;
		protected TextBox txtSocks5Port;
		protected TextBox txtSocks5;
		protected GroupBox grbAccount;
		protected Label lblPassword;
		protected TextBox tbPassword;
		protected Label lblUserName;
		protected TextBox tbUserName;
		protected CheckBox chbAth;
		protected System.ComponentModel.Container components = null;
		/// <summary>
		/// Set only by the second constructor. With the parameterless one it stays null, and
		/// LoadSetting would throw on load.
		/// </summary>
		protected IOptions options;
		public ServerSettings()
		{
			InitializeComponent();
		}

		public ServerSettings(IOptions options)
			:this()
		{
			this.options = options;
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// KeyPreview is true, so an Escape typed in any child control reaches here.
			if (e.KeyChar == (char) Keys.Escape)
			{
				this.DialogResult = DialogResult.Cancel;
				this.Hide();
			}
		}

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

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof (ServerSettings));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnNext = new System.Windows.Forms.Button();
			this.grbServers = new System.Windows.Forms.GroupBox();
			this.txtSocks5Port = new System.Windows.Forms.TextBox();
			this.lblSocks5 = new System.Windows.Forms.Label();
			this.txtSocks5 = new System.Windows.Forms.TextBox();
			this.txtSocks4Port = new System.Windows.Forms.TextBox();
			this.txtHttpsPort = new System.Windows.Forms.TextBox();
			this.txtHttpPort = new System.Windows.Forms.TextBox();
			this.blbPort = new System.Windows.Forms.Label();
			this.lblAdr = new System.Windows.Forms.Label();
			this.lblType = new System.Windows.Forms.Label();
			this.lblSocks = new System.Windows.Forms.Label();
			this.txtHttps = new System.Windows.Forms.TextBox();
			this.lblHttps = new System.Windows.Forms.Label();
			this.txtHttp = new System.Windows.Forms.TextBox();
			this.lblHttp = new System.Windows.Forms.Label();
			this.txtSocks4 = new System.Windows.Forms.TextBox();
			this.grbAccount = new System.Windows.Forms.GroupBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.tbPassword = new System.Windows.Forms.TextBox();
			this.lblUserName = new System.Windows.Forms.Label();
			this.tbUserName = new System.Windows.Forms.TextBox();
			this.chbAth = new System.Windows.Forms.CheckBox();
			this.grbServers.SuspendLayout();
			this.grbAccount.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.CausesValidation = false;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(248, 294);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(62, 20);
			this.btnCancel.TabIndex = 10;
			this.btnCancel.Text = "Cancel";
			// 
			// btnNext
			// 
			this.btnNext.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnNext.Location = new System.Drawing.Point(176, 294);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(62, 20);
			this.btnNext.TabIndex = 9;
			this.btnNext.Text = "OK";
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// grbServers
			// 
			this.grbServers.Controls.AddRange(new System.Windows.Forms.Control[] {this.txtSocks5Port,
				this.lblSocks5,
				this.txtSocks5,
				this.txtSocks4Port,
				this.txtHttpsPort,
				this.txtHttpPort,
				this.blbPort,
				this.lblAdr,
				this.lblType,
				this.lblSocks,
				this.txtHttps,
				this.lblHttps,
				this.txtHttp,
				this.lblHttp,
				this.txtSocks4});
			this.grbServers.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grbServers.Location = new System.Drawing.Point(17, 12);
			this.grbServers.Name = "grbServers";
			this.grbServers.Size = new System.Drawing.Size(296, 180);
			this.grbServers.TabIndex = 17;
			this.grbServers.TabStop = false;
			this.grbServers.Text = "Servers";
			// 
			// txtSocks5Port
			// 
			this.txtSocks5Port.Location = new System.Drawing.Point(192, 141);
			this.txtSocks5Port.Name = "txtSocks5Port";
			this.txtSocks5Port.Size = new System.Drawing.Size(73, 20);
			this.txtSocks5Port.TabIndex = 8;
			this.txtSocks5Port.Tag = "Socks5 port";
			this.txtSocks5Port.Text = "";
			// 
			// lblSocks5
			// 
			this.lblSocks5.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblSocks5.Location = new System.Drawing.Point(32, 143);
			this.lblSocks5.Name = "lblSocks5";
			this.lblSocks5.Size = new System.Drawing.Size(40, 16);
			this.lblSocks5.TabIndex = 12;
			this.lblSocks5.Text = "Socks5:";
			// 
			// txtSocks5
			// 
			this.txtSocks5.Location = new System.Drawing.Point(88, 141);
			this.txtSocks5.Name = "txtSocks5";
			this.txtSocks5.Size = new System.Drawing.Size(80, 20);
			this.txtSocks5.TabIndex = 7;
			this.txtSocks5.Text = "";
			// 
			// txtSocks4Port
			// 
			this.txtSocks4Port.Location = new System.Drawing.Point(192, 112);
			this.txtSocks4Port.Name = "txtSocks4Port";
			this.txtSocks4Port.Size = new System.Drawing.Size(73, 20);
			this.txtSocks4Port.TabIndex = 6;
			this.txtSocks4Port.Tag = "Socks4 port";
			this.txtSocks4Port.Text = "";
			// 
			// txtHttpsPort
			// 
			this.txtHttpsPort.Location = new System.Drawing.Point(192, 85);
			this.txtHttpsPort.Name = "txtHttpsPort";
			this.txtHttpsPort.Size = new System.Drawing.Size(73, 20);
			this.txtHttpsPort.TabIndex = 4;
			this.txtHttpsPort.Tag = "Secure port";
			this.txtHttpsPort.Text = "";
			// 
			// txtHttpPort
			// 
			this.txtHttpPort.Location = new System.Drawing.Point(192, 57);
			this.txtHttpPort.Name = "txtHttpPort";
			this.txtHttpPort.Size = new System.Drawing.Size(72, 20);
			this.txtHttpPort.TabIndex = 2;
			this.txtHttpPort.Tag = "Http port";
			this.txtHttpPort.Text = "";
			// 
			// blbPort
			// 
			this.blbPort.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.blbPort.Location = new System.Drawing.Point(216, 24);
			this.blbPort.Name = "blbPort";
			this.blbPort.Size = new System.Drawing.Size(22, 16);
			this.blbPort.TabIndex = 8;
			this.blbPort.Text = "Port";
			// 
			// lblAdr
			// 
			this.lblAdr.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblAdr.Location = new System.Drawing.Point(108, 24);
			this.lblAdr.Name = "lblAdr";
			this.lblAdr.Size = new System.Drawing.Size(40, 16);
			this.lblAdr.TabIndex = 7;
			this.lblAdr.Text = "Address";
			// 
			// lblType
			// 
			this.lblType.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblType.Location = new System.Drawing.Point(33, 24);
			this.lblType.Name = "lblType";
			this.lblType.Size = new System.Drawing.Size(40, 16);
			this.lblType.TabIndex = 6;
			this.lblType.Text = "Type";
			// 
			// lblSocks
			// 
			this.lblSocks.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblSocks.Location = new System.Drawing.Point(32, 115);
			this.lblSocks.Name = "lblSocks";
			this.lblSocks.Size = new System.Drawing.Size(40, 16);
			this.lblSocks.TabIndex = 4;
			this.lblSocks.Text = "Socks4:";
			// 
			// txtHttps
			// 
			this.txtHttps.Location = new System.Drawing.Point(88, 85);
			this.txtHttps.Name = "txtHttps";
			this.txtHttps.Size = new System.Drawing.Size(80, 20);
			this.txtHttps.TabIndex = 3;
			this.txtHttps.Text = "";
			// 
			// lblHttps
			// 
			this.lblHttps.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblHttps.Location = new System.Drawing.Point(32, 87);
			this.lblHttps.Name = "lblHttps";
			this.lblHttps.Size = new System.Drawing.Size(48, 16);
			this.lblHttps.TabIndex = 2;
			this.lblHttps.Text = "Secure:";
			// 
			// txtHttp
			// 
			this.txtHttp.Location = new System.Drawing.Point(88, 57);
			this.txtHttp.Name = "txtHttp";
			this.txtHttp.Size = new System.Drawing.Size(80, 20);
			this.txtHttp.TabIndex = 1;
			this.txtHttp.Text = "";
			// 
			// lblHttp
			// 
			this.lblHttp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblHttp.Location = new System.Drawing.Point(32, 60);
			this.lblHttp.Name = "lblHttp";
			this.lblHttp.Size = new System.Drawing.Size(40, 16);
			this.lblHttp.TabIndex = 0;
			this.lblHttp.Text = "HTTP:";
			// 
			// txtSocks4
			// 
			this.txtSocks4.Location = new System.Drawing.Point(88, 112);
			this.txtSocks4.Name = "txtSocks4";
			this.txtSocks4.Size = new System.Drawing.Size(80, 20);
			this.txtSocks4.TabIndex = 5;
			this.txtSocks4.Text = "";
			// 
			// grbAccount
			// 
			this.grbAccount.Controls.AddRange(new System.Windows.Forms.Control[] {this.lblPassword,
				this.tbPassword,
				this.lblUserName,
				this.tbUserName});
			this.grbAccount.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.grbAccount.Location = new System.Drawing.Point(17, 195);
			this.grbAccount.Name = "grbAccount";
			this.grbAccount.Size = new System.Drawing.Size(296, 88);
			this.grbAccount.TabIndex = 24;
			this.grbAccount.TabStop = false;
			// 
			// lblPassword
			// 
			this.lblPassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblPassword.Location = new System.Drawing.Point(16, 53);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(64, 13);
			this.lblPassword.TabIndex = 25;
			this.lblPassword.Text = "Password:";
			// 
			// tbPassword
			// 
			this.tbPassword.Location = new System.Drawing.Point(128, 51);
			this.tbPassword.Name = "tbPassword";
			this.tbPassword.PasswordChar = '*';
			this.tbPassword.Size = new System.Drawing.Size(152, 20);
			this.tbPassword.TabIndex = 24;
			this.tbPassword.Text = "";
			// 
			// lblUserName
			// 
			this.lblUserName.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblUserName.Location = new System.Drawing.Point(16, 26);
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.Size = new System.Drawing.Size(64, 16);
			this.lblUserName.TabIndex = 23;
			this.lblUserName.Text = "User Name:";
			// 
			// tbUserName
			// 
			this.tbUserName.Location = new System.Drawing.Point(128, 22);
			this.tbUserName.Name = "tbUserName";
			this.tbUserName.Size = new System.Drawing.Size(152, 20);
			this.tbUserName.TabIndex = 22;
			this.tbUserName.Text = "";
			// 
			// chbAth
			// 
			this.chbAth.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chbAth.Location = new System.Drawing.Point(25, 194);
			this.chbAth.Name = "chbAth";
			this.chbAth.Size = new System.Drawing.Size(151, 16);
			this.chbAth.TabIndex = 35;
			this.chbAth.Tag = "";
			this.chbAth.Text = "Authentication Required";
			this.chbAth.CheckedChanged += new System.EventHandler(this.chbAth_CheckedChanged);
			// 
			// ServerSettings
			// 
			this.AcceptButton = this.btnNext;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(330, 327);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.chbAth,
				this.grbAccount,
				this.grbServers,
				this.btnCancel,
				this.btnNext});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ServerSettings";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Proxy settings";
			this.Load += new System.EventHandler(this.PAccountForm_Load);
			this.grbServers.ResumeLayout(false);
			this.grbAccount.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private bool ValidateInput()
		{
			// Uses &= rather than && so that every port is checked and each invalid one shows its
			// own message.
			bool bret = ValidtePort(txtHttpPort);
			bret &= ValidtePort(txtHttpsPort);
			bret &= ValidtePort(txtSocks4Port);
			bret &= ValidtePort(txtSocks5Port);
			return bret;
		}

		private bool ValidtePort(TextBox txtBox)
		{
			bool bret = true;
			int num;
			try
			{
				// An empty port is accepted and leaves that proxy unset.
				if (txtBox.Text == string.Empty)
					return true;
				// Non-numeric text, or text outside the Int32 range, throws and is treated as
				// invalid. For example, "8080" passes and "70000" fails the range check.
				num = Convert.ToInt32(txtBox.Text);
				if (num < 0 || num > 65535)
					bret = false;
			}
			catch
			{
				bret = false;
			}
			// The box's Tag names the field in the message, such as "Http port".
			if (!bret)
				new SafetyWindowShower<MessageForm>().Show(this,
					TypeIcon.MsgBoxError,
					Settings.Default.MSGBOX_CAPTION_VALIDATE,
					string.Format(Settings.Default.ERROR_VALUE, txtBox.Tag));
			return bret;
		}

		private void LoadSetting()
		{
			txtHttp.Text = GetProxy(ProxyType.Http)[0];
			txtHttpPort.Text = GetProxy(ProxyType.Http)[1];
			txtHttps.Text = GetProxy(ProxyType.Https)[0];
			txtHttpsPort.Text = GetProxy(ProxyType.Https)[1];
			txtSocks4.Text = GetProxy(ProxyType.Socks4)[0];
			txtSocks4Port.Text = GetProxy(ProxyType.Socks4)[1];
			txtSocks5.Text = GetProxy(ProxyType.Socks5)[0];
			txtSocks5Port.Text = GetProxy(ProxyType.Socks5)[1];
			// When neither Socks4 nor Socks5 has an address, the generic Socks entry is shown in
			// the Socks4 fields instead.
			if (txtSocks4.Text == string.Empty && txtSocks5.Text == string.Empty)
			{
				txtSocks4.Text = GetProxy(ProxyType.Socks)[0];
				txtSocks4Port.Text = GetProxy(ProxyType.Socks)[1];
			}
			tbUserName.Text = options.ProxyUser;
			tbPassword.Text = options.ProxyPassword;
			// The chained assignment keeps the account group enabled exactly when authentication
			// is checked.
			grbAccount.Enabled = chbAth.Checked = options.EnableProxyAccount;
		}

		private void SaveSettings()
		{
			// An exception from any setter is caught silently. Assignments after it are skipped,
			// and btnNext_Click still sets OK.
			try
			{
				options.HttpProxyAddress = txtHttp.Text;
				options.HttpProxyPort = txtHttpPort.Text;
				options.HttpsProxyAddress = txtHttps.Text;
				options.HttpsProxyPort = txtHttpsPort.Text;
				options.Socks4ProxyAddress = txtSocks4.Text;
				options.Socks4ProxyPort = txtSocks4Port.Text;
				options.Socks5ProxyAddress = txtSocks5.Text;
				options.Socks5ProxyPort = txtSocks5Port.Text;
				options.ProxyUser = tbUserName.Text;
				options.ProxyPassword = tbPassword.Text;
				options.EnableProxyAccount = chbAth.Checked;
			}
			catch
			{
			}
		}

		private string[] GetProxy(ProxyType type)
		{
			// Results with fewer than two entries become two empty strings, so callers can always
			// index [0] for the address and [1] for the port.
			string[] ret = options.GetUserProxySettings(type);
			if (ret.Length > 1)
				return ret;
			return new string[] {string.Empty, string.Empty};
		}

		private void btnNext_Click(object sender, System.EventArgs e)
		{
			// Nothing is saved unless every port passes.
			if (!ValidateInput())
				return;
			SaveSettings();
			this.DialogResult = DialogResult.OK;
			this.Hide();
		}

		private void PAccountForm_Load(object sender, System.EventArgs e)
		{
			LoadSetting();
		}

		private void chbAth_CheckedChanged(object sender, System.EventArgs e)
		{
			// Keeps the credential fields usable only while authentication is checked.
			grbAccount.Enabled = ((CheckBox) sender).Checked;
		}
	}
}
