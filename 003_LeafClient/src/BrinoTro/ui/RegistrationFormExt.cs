using System;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Web.Services.Protocols;
using System.Windows.Forms;

using Leaf.Controls;
using LeafClient;
using LeafClient.CalmeTrovc;
using LeafModelBase.utils.UI;
using NorvaLor.Properties;
using ObdaRa.Utils;
using RallaLix.Model.utils;
using RallaLix.Model.utils.UI;

namespace BrinoTro.ui
{
    /// <summary>
    /// "Get a new account": the new user's id, names, password and e-mail are checked here, then
    /// signed up with the datastore. A user signed up is remembered on this machine with the
    /// password, so the login window offers it.
    /// </summary>
    public class RegistrationFormExt : Form
    {
        /// <summary>
        /// Anchored at both ends, so the whole text must match: "jo.doe_2" passes, while "jo doe"
        /// (space) and "jo-doe" fail. An empty string also fails, though ValidateInput reports
        /// empty fields first with their own message.
        /// </summary>
        private static readonly Regex NameFormat = new Regex(@"^[A-Za-z0-9_.]+$");
        /// <summary>
        /// The same characters as NameFormat, at least 6 of them: "abc12" fails and "abc123"
        /// passes. There is no upper limit.
        /// </summary>
        private static readonly Regex PasswordFormat = new Regex(@"^[A-Za-z0-9_.]{6,}$");

        private Label lblUserId;
        private TextBox tbUserId;
        private Label lblExplain;
        private Label lblFirstName;
        private TextBox tbFirstName;
        private Label lblLastName;
        private TextBox tbLastName;
        private Label lblPassword;
        private TextBox tbPassword;
        private Label lblRePassword;
        private TextBox tbRePassword;
        private Label lblEmail;
        private TextBox tbEmail;
        private Label lblState;
        private Button btnRegister;
        private Button btnCancel;

        private IOptions options;
        /// <summary>
        /// Stays None until a sign-up is tried. It keeps the last outcome across retries, and
        /// Register reads it after the dialog closes.
        /// </summary>
        private RegState regState = RegState.None;

        public RegistrationFormExt(IOptions options)
        {
            this.options = options;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblUserId = new Label();
            this.tbUserId = new TextBox();
            this.lblExplain = new Label();
            this.lblFirstName = new Label();
            this.tbFirstName = new TextBox();
            this.lblLastName = new Label();
            this.tbLastName = new TextBox();
            this.lblPassword = new Label();
            this.tbPassword = new TextBox();
            this.lblRePassword = new Label();
            this.tbRePassword = new TextBox();
            this.lblEmail = new Label();
            this.tbEmail = new TextBox();
            this.lblState = new Label();
            this.btnRegister = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            Label[] labels = { lblUserId, lblFirstName, lblLastName, lblPassword, lblRePassword, lblEmail };
            TextBox[] boxes = { tbUserId, tbFirstName, tbLastName, tbPassword, tbRePassword, tbEmail };
            string[] names = { "tbUserId", "tbFirstName", "tbLastName", "tbPassword", "tbRePassword", "tbEmail" };
            string[] texts = { "User ID:", "First name:", "Last name:", "Password:", "Re-enter password:", "E-mail:" };
            int y = 12;
            for (int i = 0; i < boxes.Length; i++)
            {
                labels[i].Location = new Point(8, y + 3);
                labels[i].Size = new Size(110, 14);
                labels[i].Text = texts[i];
                boxes[i].Location = new Point(120, y);
                boxes[i].Size = new Size(170, 20);
                boxes[i].Name = names[i];
                boxes[i].TabIndex = i;
                // The field's name for the messages about it.
                boxes[i].Tag = texts[i].TrimEnd(':');
                this.Controls.Add(labels[i]);
                this.Controls.Add(boxes[i]);
                y += (i == 0) ? 56 : 28;
            }
            this.tbPassword.PasswordChar = '*';
            this.tbRePassword.PasswordChar = '*';
            this.lblExplain.Location = new Point(120, 34);
            this.lblExplain.Size = new Size(175, 28);
            this.lblExplain.Text = Settings.Default.REGISTRATION_DLG_EXPLAIN_FORMAT_USERID;
            this.lblState.Location = new Point(8, y + 4);
            this.lblState.Size = new Size(284, 32);
            this.lblState.Name = "lblState";
            this.btnRegister.Location = new Point(134, y + 42);
            this.btnRegister.Size = new Size(75, 23);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Text = "&Register";
            this.btnRegister.TabIndex = boxes.Length;
            this.btnRegister.Click += new EventHandler(this.btnRegister_Click);
            this.btnCancel.Location = new Point(215, y + 42);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Cancel";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.Controls.Add(this.lblExplain);
            this.Controls.Add(this.lblState);
            this.Controls.Add(this.btnRegister);
            this.Controls.Add(this.btnCancel);

            this.AcceptButton = this.btnRegister;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(300, y + 76);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RegistrationFormExt";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Get a new account";
            this.ResumeLayout(false);
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            if (!ValidateInput())
                return;

            lblState.Text = Settings.Default.REGISTERING;
            // SignUp blocks the UI thread, so the label is painted now; otherwise the message loop
            // would show "registering" only after the reply.
            lblState.Refresh();
            Cursor = Cursors.WaitCursor;
            regState = SignUp();
            Cursor = Cursors.Default;

            switch (regState)
            {
                case RegState.Complete:
                    // The account is remembered only when the datastore created it. Password is
                    // read from the box while the dialog is still open.
                    DBConnection.Instance.SetUser(UserId, new PackPswd(Password));
                    lblState.Text = Settings.Default.REGISTRATION_COMPLETE_TEXT;
                    // Setting DialogResult closes the modal dialog. Every other outcome leaves it
                    // open so the user can try again.
                    DialogResult = DialogResult.OK;
                    break;
                case RegState.UserExists:
                    lblState.Text = Settings.Default.REGISTRATION_ERROR_MESSAGE;
                    // The id is taken, so the caret goes back to it for another choice.
                    tbUserId.Select();
                    break;
                case RegState.ConnectError:
                    lblState.Text = Settings.Default.REGISTRATION_CONNECTERROR_TEXT;
                    break;
                default:
                    lblState.Text = Settings.Default.ERR_SRVR_REG;
                    break;
            }
        }

        private RegState SignUp()
        {
            Contact contact = new Contact();
            contact.username = UserId;
            contact.fname = tbFirstName.Text;
            contact.lname = tbLastName.Text;
            contact.email = tbEmail.Text;
            try
            {
                CalmeTroervice service = new CalmeTroervice();
                service.Proxy = options.WebProxy;
                // false means only that the id is taken. Transport and server failures arrive as
                // the exceptions below.
                return service.signup(contact, Password) ? RegState.Complete : RegState.UserExists;
            }
            catch (WebException ex)
            {
                // The request did not get through (network, proxy or timeout). Exceptions other
                // than these two propagate out of the click handler.
                Configuration.Instance.ToConsole("Signing up failed: {0}", ex.Message);
                return RegState.ConnectError;
            }
            catch (SoapException ex)
            {
                // The server answered with a SOAP fault, which is reported separately from the
                // taken-id case.
                Configuration.Instance.ToConsole("Signing up failed: {0}", ex.Message);
                return RegState.ServerError;
            }
        }

        /// <summary>
        /// Every field filled in; the id and the names of letters, digits, _ and . only; the
        /// password of those and at least 6 long, entered twice alike; an e-mail address as
        /// StringUtils.VerifyEmail takes it. The first field that fails is named in a message and
        /// selected.
        /// </summary>
        private bool ValidateInput()
        {
            string error = null;
            TextBox field = null;
            // The checks run in field order and stop at the first failure, so only one message is
            // shown. An empty field is checked before its format, so it gets its own message.
            if (tbUserId.Text.Length == 0) { field = tbUserId; error = Settings.Default.ERR_TB_USERNAME; }
            else if (!NameFormat.IsMatch(tbUserId.Text)) { field = tbUserId; error = string.Format(Settings.Default.REGISTRATION_DLG_ERR_USER_FORMAT, tbUserId.Tag); }
            else if (tbFirstName.Text.Length == 0) { field = tbFirstName; error = Settings.Default.ERR_TB_FIRSTNAME; }
            else if (!NameFormat.IsMatch(tbFirstName.Text)) { field = tbFirstName; error = string.Format(Settings.Default.REGISTRATION_DLG_ERR_USER_FORMAT, tbFirstName.Tag); }
            else if (tbLastName.Text.Length == 0) { field = tbLastName; error = Settings.Default.ERR_TB_LASTNAME; }
            else if (!NameFormat.IsMatch(tbLastName.Text)) { field = tbLastName; error = string.Format(Settings.Default.REGISTRATION_DLG_ERR_USER_FORMAT, tbLastName.Tag); }
            else if (tbPassword.Text.Length == 0) { field = tbPassword; error = Settings.Default.ERR_TB_PASSWORD; }
            else if (!PasswordFormat.IsMatch(tbPassword.Text)) { field = tbPassword; error = string.Format(Settings.Default.REGISTRATION_DLG_ERR_PASSWORD_FORMAT, tbPassword.Tag); }
            else if (tbRePassword.Text.Length == 0) { field = tbRePassword; error = Settings.Default.ERR_TB_REENTERPASSWORD; }
            else if (tbRePassword.Text != tbPassword.Text) { field = tbRePassword; error = Settings.Default.ERR_PASSWORDS; }
            else if (tbEmail.Text.Length == 0) { field = tbEmail; error = Settings.Default.ERR_TB_EMAIL; }
            else if (!StringUtils.VerifyEmail(tbEmail.Text)) { field = tbEmail; error = string.Format(Settings.Default.REGISTRATION_DLG_ERR_EMAIL_FORMAT, tbEmail.Tag); }

            if (error == null)
                return true;
            new SafetyWindowShower<MessageForm>().Show(this, TypeIcon.Error, Settings.Default.MSGBOX_CAPTION_VALIDATE, error);
            // field is set in every branch that sets error, so it is never null here.
            field.Select();
            return false;
        }

        /// <summary>
        /// The registration window filled in with the id and names given; true when the user
        /// signed up.
        /// </summary>
        public bool Register(string userid, string fname, string lname)
        {
            tbUserId.Text = userid;
            tbFirstName.Text = fname;
            tbLastName.Text = lname;
            // Cancel and Escape close the dialog with DialogResult.Cancel. OK is set only after a
            // Complete sign-up, so both checks agree.
            return ShowDialog() == DialogResult.OK && regState == RegState.Complete;
        }

        public RegState RegistrationState
        {
            get { return regState; }
        }

        public string UserId
        {
            get { return tbUserId.Text; }
        }

        public string Password
        {
            get { return tbPassword.Text; }
        }
    }
}
