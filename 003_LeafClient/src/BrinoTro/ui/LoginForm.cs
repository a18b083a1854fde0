/*
 * Login dialog that collects a user ID and password and returns DialogResult.OK only when Connect
 * is pressed with a non-empty ID. Before showing it, the caller normally calls Initialize with the
 * last user and a table of saved accounts. Each combo entry carries its stored password, so
 * choosing or typing a known ID fills the password box. Afterwards the caller reads UserId,
 * Password, AutoLogin and RememberId. Two links open registration or the forgot-password page, and
 * a failed registration mail opens the options form passed to the constructor.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using ObdaRa.Utils;
using LeafModelBase.utils.UI;
using BrinoTroApp = LeafClient.LeafClientApp;
using RallaLix.Model.utils.UI;
using RallaLix.Model.utils;
using Leaf.Controls;
using NorvaLor;
using NorvaLor.Properties;

namespace BrinoTro.ui
{
	public class LoginForm : Form
	{
		private System.ComponentModel.Container components;

		private System.Windows.Forms.ComboBox cbUserName;
		private System.Windows.Forms.TextBox tbPassword;
		private System.Windows.Forms.Label lblUserName;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.Label lblHeading;
		private System.Windows.Forms.CheckBox chkAutoLogin;
        private System.Windows.Forms.CheckBox chkRememberID;
		private System.Windows.Forms.Button btnConnect;
		private System.Windows.Forms.PictureBox pctHeading;
		private System.Windows.Forms.LinkLabel lnklblForgotPass;
		private System.Windows.Forms.LinkLabel lnklblNewUser;

		private bool rememberID;

		private OptionsForm optionsform;
        private string lastUser = string.Empty;
		private string password = string.Empty;
		
		#region ctor
		public LoginForm() 
		{
            this.InitializeComponent();
            this.LoadResources();
            // Starts as Cancel, so hiding with Escape or closing the window reports Cancel; only
            // btnConnect_Click sets OK.
            this.DialogResult = DialogResult.Cancel;
		}

		public LoginForm(bool Autologin, OptionsForm options) : this()
		{
			optionsform = options;
			chkAutoLogin.Checked = Autologin; 
		}
		#endregion

		#region protected methods
		/// <summary>
		/// KeyPreview is set in InitializeComponent, so Escape reaches the form even while a child
		/// control has focus.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if(e.KeyChar == (char)Keys.Escape)
				Hide();
		}

		protected override void Dispose( bool disposing )
		{
			// Unbinds the combo's list before its controls are disposed.
			cbUserName.DataSource = null;

			if (disposing && components != null)
				components.Dispose();
			
			base.Dispose(disposing);
		}
		#endregion

		#region private func
		private void InitializeComponent()
		{
			this.lblUserName = new System.Windows.Forms.Label();
			this.cbUserName = new System.Windows.Forms.ComboBox();
			this.tbPassword = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.chkAutoLogin = new System.Windows.Forms.CheckBox();
			this.btnConnect = new System.Windows.Forms.Button();
			this.pctHeading = new System.Windows.Forms.PictureBox();
			this.lblHeading = new System.Windows.Forms.Label();
			this.chkRememberID = new System.Windows.Forms.CheckBox();
			this.lnklblForgotPass = new System.Windows.Forms.LinkLabel();
			this.lnklblNewUser = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// lblUserName
			// 
			this.lblUserName.BackColor = System.Drawing.SystemColors.Control;
			this.lblUserName.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblUserName.Location = new System.Drawing.Point(8, 60);
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.Size = new System.Drawing.Size(56, 14);
			this.lblUserName.TabIndex = 35;
			this.lblUserName.Text = "User ID:";
			this.lblUserName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cbUserName
			// 
			this.cbUserName.Location = new System.Drawing.Point(72, 56);
			this.cbUserName.Name = "cbUserName";
			this.cbUserName.Size = new System.Drawing.Size(173, 21);
			this.cbUserName.TabIndex = 1;
			this.cbUserName.TextChanged += new System.EventHandler(this.cbUserName_TextChanged);
			this.cbUserName.SelectedIndexChanged += new System.EventHandler(this.cbUserName_SelectedIndexChanged);
			// 
			// tbPassword
			// 
			this.tbPassword.Location = new System.Drawing.Point(72, 84);
			this.tbPassword.Name = "tbPassword";
			this.tbPassword.PasswordChar = '*';
			this.tbPassword.Size = new System.Drawing.Size(173, 20);
			this.tbPassword.TabIndex = 2;
			this.tbPassword.Text = "";
			// 
			// lblPassword
			// 
			this.lblPassword.BackColor = System.Drawing.SystemColors.Control;
			this.lblPassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblPassword.Location = new System.Drawing.Point(8, 87);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(56, 16);
			this.lblPassword.TabIndex = 34;
			this.lblPassword.Text = "Password:";
			this.lblPassword.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// chkAutoLogin
			// 
			this.chkAutoLogin.BackColor = System.Drawing.SystemColors.Control;
			this.chkAutoLogin.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAutoLogin.Location = new System.Drawing.Point(72, 131);
			this.chkAutoLogin.Name = "chkAutoLogin";
			this.chkAutoLogin.Size = new System.Drawing.Size(173, 21);
			this.chkAutoLogin.TabIndex = 4;
			this.chkAutoLogin.Text = "Log me in automatically";
			// 
			// btnConnect
			// 
			this.btnConnect.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnConnect.Location = new System.Drawing.Point(76, 160);
			this.btnConnect.Name = "btnConnect";
			this.btnConnect.Size = new System.Drawing.Size(106, 23);
			this.btnConnect.TabIndex = 5;
			this.btnConnect.Text = "Get Connected";
			this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
			// 
			// pctHeading
			// 
			this.pctHeading.BackColor = System.Drawing.Color.Transparent;
			this.pctHeading.Location = new System.Drawing.Point(8, 8);
			this.pctHeading.Name = "pctHeading";
			this.pctHeading.Size = new System.Drawing.Size(36, 36);
			this.pctHeading.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pctHeading.TabIndex = 41;
			this.pctHeading.TabStop = false;
			// 
			// lblHeading
			// 
			this.lblHeading.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblHeading.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblHeading.Location = new System.Drawing.Point(56, 19);
			this.lblHeading.Name = "lblHeading";
			this.lblHeading.Size = new System.Drawing.Size(200, 16);
			this.lblHeading.TabIndex = 43;
			this.lblHeading.Text = "Log in to Tarnwick Connect";
			this.lblHeading.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// chkRememberID
			// 
			this.chkRememberID.BackColor = System.Drawing.SystemColors.Control;
			this.chkRememberID.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkRememberID.Location = new System.Drawing.Point(72, 111);
			this.chkRememberID.Name = "chkRememberID";
			this.chkRememberID.Size = new System.Drawing.Size(184, 21);
			this.chkRememberID.TabIndex = 3;
			this.chkRememberID.Text = "Remember my ID && password";
			// 
			// lnklblForgotPass
			// 
			this.lnklblForgotPass.AutoSize = true;
			this.lnklblForgotPass.BackColor = System.Drawing.Color.Transparent;
			this.lnklblForgotPass.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lnklblForgotPass.Location = new System.Drawing.Point(8, 211);
			this.lnklblForgotPass.Name = "lnklblForgotPass";
			this.lnklblForgotPass.Size = new System.Drawing.Size(88, 16);
			this.lnklblForgotPass.TabIndex = 7;
			this.lnklblForgotPass.TabStop = true;
			this.lnklblForgotPass.Text = "Forgot password";
			this.lnklblForgotPass.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnklblForgotPass.VisitedLinkColor = System.Drawing.SystemColors.HotTrack;
			this.lnklblForgotPass.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnklblNewUser_LinkClicked);
			// 
			// lnklblNewUser
			// 
			this.lnklblNewUser.AutoSize = true;
			this.lnklblNewUser.BackColor = System.Drawing.Color.Transparent;
			this.lnklblNewUser.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lnklblNewUser.LinkArea = new System.Windows.Forms.LinkArea(0, 17);
			this.lnklblNewUser.Location = new System.Drawing.Point(8, 192);
			this.lnklblNewUser.Name = "lnklblNewUser";
			this.lnklblNewUser.Size = new System.Drawing.Size(98, 16);
			this.lnklblNewUser.TabIndex = 6;
			this.lnklblNewUser.TabStop = true;
			this.lnklblNewUser.Text = "Get a new account";
			this.lnklblNewUser.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lnklblNewUser.VisitedLinkColor = System.Drawing.SystemColors.HotTrack;
			this.lnklblNewUser.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnklblNewUser_LinkClicked);
			// 
			// LoginForm
			// 
			this.AcceptButton = this.btnConnect;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(258, 238);
			this.Controls.Add(this.lnklblForgotPass);
			this.Controls.Add(this.tbPassword);
			this.Controls.Add(this.lnklblNewUser);
			this.Controls.Add(this.chkRememberID);
			this.Controls.Add(this.lblHeading);
			this.Controls.Add(this.pctHeading);
			this.Controls.Add(this.lblUserName);
			this.Controls.Add(this.cbUserName);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.chkAutoLogin);
			this.Controls.Add(this.btnConnect);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LoginForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Login to Tarnwick Connect";
			this.Load += new System.EventHandler(this.LoginForm_Load);
			this.Closed += new System.EventHandler(this.LoginForm_Closed);
			this.ResumeLayout(false);

		}

		#region Event Handleres
		private void btnConnect_Click(object sender, System.EventArgs e)
		{
			// Only the user ID must be non-empty; the password is accepted as entered.
			if( ValidateInput(cbUserName.Text, "User Name") )
			{
                lastUser = this.cbUserName.Text;
				password = tbPassword.Text;		
				DialogResult = DialogResult.OK;
				Hide();
			}
		}

		private void lnklblNewUser_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Both link labels share this handler, and the sender's Name picks the branch.
			if( ((LinkLabel)sender).Name == "lnklblNewUser")
			{
				using( RegistrationFormExt registration = new RegistrationFormExt(BrinoTroApp.Options) )
				{
					DialogResult result = registration.ShowDialog(this);
					// On a mail-notification failure the options dialog opens on the Notifications
					// tab and the user list is not rebuilt.
					if(registration.RegistrationState == RegState.MailNotificationFailture)
					{
						this.ShowOptions(this, TabFocus.Notifications);
					}else
					{
						if(result==DialogResult.OK)
							Initialize(registration.UserId, DBConnection.Instance.GetUsers());	
					}
				}
				this.cbUserName.Select();
			} 
			if( ((LinkLabel)sender).Name == "lnklblForgotPass" )
			{
				StartProcess();
			}
		}

		/// <summary>
		/// Any typed text clears the password unless it matches an entry's Name. Because the loop
		/// does not break, the last matching entry's Tag wins.
		/// </summary>
		private void cbUserName_TextChanged(object sender, System.EventArgs e)
		{
			tbPassword.Text = string.Empty;
			foreach(ComboBoxMember member in cbUserName.Items)
			{
				if(member.Name == cbUserName.Text)
					tbPassword.Text = member.Tag.ToString();
			}
		}

		private void cbUserName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Choosing index 0, the blank entry Initialize adds, leaves the password empty.
			tbPassword.Text = string.Empty;
			if(cbUserName.SelectedIndex > -1)
			{
				ComboBoxMember member = (ComboBoxMember)cbUserName.Items[cbUserName.SelectedIndex];
				tbPassword.Text = member.Tag.ToString();
			}
		}

		private void LoginForm_Load(object sender, System.EventArgs e)
		{
			this.UpdateUserChBox();			
		}

		private void LoginForm_Closed(object sender, System.EventArgs e)
		{
		}
		#endregion

		private void UpdateUserChBox()
		{
			if( !StringUtils.IsEmpty(lastUser) )
				cbUserName.Text = lastUser;
			this.cbUserName.Select();
		}

		private void StartProcess()
		{						   
			string Error = string.Empty;

			// If the first launcher reports failure, Process.Start opens the same link; an
			// exception from it is ignored, so the click then does nothing visible.
			if( !Configuration.Instance.StartIExplorer(Settings.Default.LINK_FORGOT_PASSWORD, out Error) )
			{		
				try
				{
					System.Diagnostics.Process.Start(Settings.Default.LINK_FORGOT_PASSWORD);
				}catch
				{
				}
			}
		}

		private bool ValidateInput(string validateText, string nameField)
		{
			if( StringUtils.IsEmpty(validateText) )
			{
				SafetyWindowShower<MessageForm> shower = new SafetyWindowShower<MessageForm>();
				shower.Show(this, TypeIcon.Error, new object[] {Settings.Default.CAPTION_TB_ID_OR_PASSWORD, Settings.Default.ERR_TB_ID_OR_PASSWORD});
				cbUserName.Select();
				return false;
			}
			return true;
		}

		private void LoadResources()
		{
			// When the resource is null, the picture box keeps no image.
			Bitmap bit = Resources.PopUp_Window_Picture_leaf;
			if(bit!=null)
				pctHeading.Image = bit;
		}
		#endregion

		#region public members
		public string UserId
		{
			get{return cbUserName.Text;}
		}

		public string Password
		{
			get{return this.tbPassword.Text;}
		}

		public bool AutoLogin
		{
			get{return chkAutoLogin.Checked;}
		}

		public bool RememberId
		{
			get{return chkRememberID.Checked;}
		}

		/// <summary>
		/// Builds the list as a blank entry followed by one entry per table key, with Value set to
		/// the key and Tag to its stored password, in Hashtable order. For example, users {"ann":
		/// pack "x"} with lstUser "ann" gives ["", "ann"]; selecting "ann" fills the password with
		/// "x".
		/// </summary>
		public void Initialize(string lstUser, Hashtable users)
		{
			ArrayList combos = new ArrayList();
			combos.Add(new ComboBoxMember(string.Empty, string.Empty, string.Empty));
			foreach(DictionaryEntry entry in users)
			{
				PackPswd pack = (PackPswd)entry.Value; 
				combos.Add(new ComboBoxMember((string)entry.Key, entry.Key, pack.Pswd));					
			}
			try
			{
				// Clears the old binding before the new list is attached, ignoring any exception.
				cbUserName.DataSource = null;
			}catch{}
			if(combos.Count>0)
			{
				cbUserName.DataSource = combos;
				cbUserName.DisplayMember = "Name";
				cbUserName.ValueMember = "Value";
			}
			// Selecting by value raises SelectedIndexChanged, which fills the password; an ID with
			// no matching entry leaves the selection unchanged.
			cbUserName.SelectedValue = lstUser;
			chkRememberID.Checked = true;
		}

		/// <summary>
		/// Needs the two-argument constructor, because the parameterless one leaves optionsform
		/// null.
		/// </summary>
		public DialogResult ShowOptions(Form parent, TabFocus tbFocus)
		{
			return optionsform.ShowDialog(parent, tbFocus);
		}

		public void CloseOptions()
		{
			optionsform.Hide();
		}

		/// <summary>
		/// Registers without showing the dialog. On success it rebinds the list and stores the new
		/// ID in lastUser, so UpdateUserChBox puts it in the combo when the form loads.
		/// </summary>
		public bool Register(string userid, string fname, string lname)
		{
			using( RegistrationFormExt registration = new RegistrationFormExt(BrinoTroApp.Options) )
			{
				if(registration.Register(userid, fname, lname))
				{
					Initialize(registration.UserId, DBConnection.Instance.GetUsers());
					this.lastUser = registration.UserId;
					this.password = registration.Password;
					return true;
				}
				else return false;
			}
		}
		#endregion
    }
}
