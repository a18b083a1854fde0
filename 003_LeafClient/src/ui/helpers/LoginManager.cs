using System;
using System.Windows.Forms;
using System.Collections;

using ObdaRa.Utils;
using NorvaLor;
using RallaLix.Model.utils;
using LeafModelBase.utils.UI;
using RallaLix.Model.utils.UI;
using BrinoTro.ui;

namespace LeafClient.ui.helpers
{
	/// <summary>
	/// LoginManager.
	/// </summary>
	public class LoginManager : LoginManagerBase, ILoginManager, IDisposable
	{
        protected LoginForm logindlg;
		protected OptionsForm optionsdlg;

        public LoginManager(IOptions options)
        {
            optionsdlg = new OptionsForm(options);
            // The auto-login flag is read from the registry once here and cached in AutoLogIn; the
            // login dialog starts from that same value.
            logindlg = new LoginForm((AutoLogIn =
                    ((LeafBaseRegistry)((Configuration)Utils.Utils.LeafConfiguration.Instance).LeafRegistry).AutoLogin),
                optionsdlg);

            this.Initialize(((LeafBaseRegistry)((Configuration)Utils.Utils.LeafConfiguration.Instance).LeafRegistry).LastUser,
                DBConnection.Instance.GetUsers());
        }

        /// <summary>
        /// Initializes with user preferences.
        /// </summary>
        /// <param name="lastUser">Last User.</param>
        /// <param name="users">List of all users on the machine.</param>
        public override void Initialize(string lastUser, Hashtable users)
        {
            logindlg.Initialize(lastUser, users);
        }

        /// <summary>
        /// Saves any preferences that user has chosen.
        /// </summary>
        public override void SaveSettings()
        {
            // Both branches test the UserId property, which returns logindlg.UserId, so an empty
            // id saves nothing and leaves the stored users and last user unchanged.
            if (UserId != string.Empty && logindlg.RememberId)
            {
                DBConnection.Instance.SetUser(logindlg.UserId, new PackPswd(logindlg.Password));
                ((LeafBaseRegistry)((Configuration)Utils.Utils.LeafConfiguration.Instance).LeafRegistry).LastUser = logindlg.UserId;
                // The dialog is re-initialized after each change so its user list and last user
                // match what was just stored or removed.
                logindlg.Initialize(((LeafBaseRegistry)((Configuration)Utils.Utils.LeafConfiguration.Instance).LeafRegistry).LastUser,
                    DBConnection.Instance.GetUsers());
            }
            else if (UserId != string.Empty && !logindlg.RememberId)
            {
                // Unchecking "remember" deletes this user from the machine and clears the last
                // user, so the next login starts blank.
                DBConnection.Instance.RemoveUser(logindlg.UserId);
                ((LeafBaseRegistry)((Configuration)Utils.Utils.LeafConfiguration.Instance).LeafRegistry).LastUser = string.Empty;
                logindlg.Initialize(((LeafBaseRegistry)((Configuration)Utils.Utils.LeafConfiguration.Instance).LeafRegistry).LastUser,
                    DBConnection.Instance.GetUsers());
            }
        }

        /// <summary>
        /// Displays Login.
        /// </summary>
        /// <param name="owner">Owning Form.</param>
        public DialogResult ShowLogIn(
            Form owner
            )
        {
            // The dialog is shown again after a log-out; Mono keeps the OK of its last sign-in, so
            // closing it would read as another sign-in.
            logindlg.DialogResult = DialogResult.Cancel;
            DialogResult result = logindlg.ShowDialog(owner);
            // The auto-login choice is written back only when the dialog returns OK; a cancelled
            // login keeps the previous setting.
            if (result == DialogResult.OK)
            {
                ((LeafBaseRegistry)((Configuration)Utils.Utils.LeafConfiguration.Instance).LeafRegistry).AutoLogin = AutoLogIn = logindlg.AutoLogin;
            }
            return result;
        }

        /// <summary>
        /// Closes the login window (as Cancel) for a sign-in that did not come from it.
        /// </summary>
        public void CloseLogIn()
        {
            logindlg.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Displays Options
        /// </summary>
        /// <param name="owner">Owning Form</param>
        /// <param name="tbFocus">Focus to tab page.</param>
        public override DialogResult ShowOptions(
            Form owner,
            TabFocus tbFocus
            )
        {
            return logindlg.ShowOptions(owner, tbFocus);
        }

        /// <summary>
        /// Closes Options.
        /// </summary>
        public override void CloseOptions()
        {
            logindlg.CloseOptions();
        }

        /// <summary>
        /// Registers user on the machine.
        /// </summary>
        /// <param name="userid">User Id.</param>
        /// <param name="fname">First Name.</param>
        /// <param name="lname">Last Name.</param>
        public bool Register(
            string userid,
            string fname,
            string lname
            )
        {
            // An id already stored on the machine counts as registered and returns true without
            // showing the dialog or changing the auto-login setting.
            if (DBConnection.Instance.GetUsers().ContainsKey(userid))
            {
                return true;
            }
            else if (logindlg.Register(userid, fname, lname))
            {
                ((LeafBaseRegistry)((Configuration)Utils.Utils.LeafConfiguration.Instance).LeafRegistry).AutoLogin = AutoLogIn = logindlg.AutoLogin;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets User Id.
        /// </summary>
        public override string UserId
        {
            get { return logindlg.UserId; }
        }

        public override string Password
        {
            get { return logindlg.Password; }
        }

        protected override bool VerifyNetwork()
        {
            // Reachability is checked against the configured config server through the
            // application's proxy setting.
            return RallaLix.Model.utils.HttpUtils.VerifyConnection(
                NorvaLor.Properties.Settings.Default.CONFIG_SERVER, LeafClientApp.Options.WebProxy);
        }

        public  void Dispose()
        {
            // Both dialogs are created in the constructor and owned by this manager, so they are
            // released here before the base class.
            logindlg.Dispose();
            optionsdlg.Dispose();
            base.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
