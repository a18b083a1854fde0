/*
 * Runs a modal licensing dialog with two hidden tab pages: a start page where the user picks the
 * trial or enters a four-part key and a serial number, and a progress page that shows verification
 * status. Show takes a login manager, a task delegate and a parameter container, prefills the
 * inputs and blocks in ShowDialog. Validating copies the input into the container and starts the
 * delegate asynchronously. Ready collects its result on the callback thread and marshals it to
 * ShowResult on the UI thread, which moves the form to its End or Error state through
 * UpdateTabPage. The isAliveTask flag, set only in the Progress state, blocks closing while
 * verification runs, and dResult carries the outcome back to the caller.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.Net;

using RallaLix.Model.utils;
using RallaLix.Model.utils.UI;

using NorvaLor.Properties;

using Leaf.Controls;

using ObdaRa.Licensing;
using ObdaRa.Utils;

namespace ObdaRa.utils.UI
{
	/// <summary>
	/// Summary description for LicensingForm.
	/// </summary>
	public class LicensingForm : BaseDialog
	{
        /// <summary>
        /// Default MaxLength of each key box. It is restored by SetDefaultTxtBoxMaxLength because
        /// the fill helpers overwrite MaxLength with the length of pasted or stored parts.
        /// </summary>
        private const int dfltMaxLength = 5;
        private TabControlExt tcLicensing;
        private System.Windows.Forms.TabPage tcpStart;
        private System.Windows.Forms.Label lblCaption;
        private System.Windows.Forms.GroupBox grbLicensing;
        private System.Windows.Forms.TextBox txtbLicKey4;
        private System.Windows.Forms.TextBox txtbLicKey3;
        private System.Windows.Forms.TextBox txtbLicKey2;
        private System.Windows.Forms.TextBox txtbLicKey1;
        private System.Windows.Forms.Label lblLicKey;
        private System.Windows.Forms.Button btnBuy;
        private System.Windows.Forms.TabPage tcpProgress;
        private System.Windows.Forms.ProgressBar pbarVerification;
        private System.Windows.Forms.Label lblVerification;
        /// <summary>
        /// Key boxes in key order. Index 0 to 3 matches the start index used by FillLicKeys and the
        /// order in which GetKey concatenates them.
        /// </summary>
        private TextBox[] textBoxContainer = new TextBox[4];

        /// <summary>
        /// Verification work started with BeginInvoke. It receives tParam and returns either a
        /// ParamContainer or a string, as ShowResult expects.
        /// </summary>
        private TaskDelegate task;
        private ParamContainer tParam;
        private RadioButton rdbMain;
        private RadioButton rdbTrial;

        private Label lblSerialNum;
        private TextBox txtbSerialNum;

        /// <summary>
        /// True only between entering the Progress state and reaching End or Error. While true, the
        /// window close command and both button handlers refuse to hide the form.
        /// </summary>
        private bool isAliveTask;
        private ILoginManager logManager;

        /// <summary>
        /// Outcome returned by Show. OnLoad sets its result to No, a server error sets Cancel, and
        /// the Ok button sets Yes.
        /// </summary>
        private DialogResultExt<ParamContainer> dResult;
              
        public LicensingForm()
        {
            InitializeComponent();

            // Fills the array in the same order as the four boxes on screen, so pasted and stored
            // key parts land left to right.
            textBoxContainer[0] = txtbLicKey1;
            textBoxContainer[1] = txtbLicKey2;
            textBoxContainer[2] = txtbLicKey3;
            textBoxContainer[3] = txtbLicKey4;

            dResult = new DialogResultExt<ParamContainer>();
        }

		#region Overridden area

        protected override void Dispose(bool disposing)
        {
            // Drops the box array before the designer components are disposed. Any later call that
            // walks textBoxContainer would fail.
            textBoxContainer = null;

            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The tab strip uses flat buttons with a 0 by 1 item size, so its headers stay out of
        /// sight and pages change only through UpdateTabPage. btnCancel gets DialogResult None, so
        /// clicking it does not close the form by itself. That button serves as the forward action,
        /// while btnNext serves as Quit or Back.
        /// </summary>
        private void InitializeComponent()
        {
            this.tcLicensing = new TabControlExt();
            this.tcpStart = new System.Windows.Forms.TabPage();
            this.lblCaption = new System.Windows.Forms.Label();
            this.grbLicensing = new System.Windows.Forms.GroupBox();
            this.txtbSerialNum = new System.Windows.Forms.TextBox();
            this.lblSerialNum = new System.Windows.Forms.Label();
            this.txtbLicKey4 = new System.Windows.Forms.TextBox();
            this.txtbLicKey3 = new System.Windows.Forms.TextBox();
            this.txtbLicKey2 = new System.Windows.Forms.TextBox();
            this.txtbLicKey1 = new System.Windows.Forms.TextBox();
            this.lblLicKey = new System.Windows.Forms.Label();
            this.rdbMain = new System.Windows.Forms.RadioButton();
            this.rdbTrial = new System.Windows.Forms.RadioButton();
            this.btnBuy = new System.Windows.Forms.Button();
            this.tcpProgress = new System.Windows.Forms.TabPage();
            this.pbarVerification = new System.Windows.Forms.ProgressBar();
            this.lblVerification = new System.Windows.Forms.Label();
            this.grpBxMain.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.tcLicensing.SuspendLayout();
            this.tcpStart.SuspendLayout();
            this.grbLicensing.SuspendLayout();
            this.tcpProgress.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Next >>";
            // 
            // btnNext
            // 
            this.btnNext.Name = "btnNext";
            this.btnNext.TabIndex = 8;
            this.btnNext.Text = "Quit";
            // 
            // grpBxMain
            // 
            this.grpBxMain.Name = "grpBxMain";
            // 
            // pboxSidebar
            // 
            this.pboxSidebar.Name = "pboxSidebar";
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.tcLicensing);
            this.pnlMain.Name = "pnlMain";
            // 
            // tcLicensing
            // 
            this.tcLicensing.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.tcLicensing.Controls.Add(this.tcpStart);
            this.tcLicensing.Controls.Add(this.tcpProgress);
            this.tcLicensing.Dock = System.Windows.Forms.DockStyle.Right;
            this.tcLicensing.ItemSize = new System.Drawing.Size(0, 1);
            this.tcLicensing.Location = new System.Drawing.Point(0, 0);
            this.tcLicensing.Name = "tcLicensing";
            this.tcLicensing.SelectedIndex = 0;
            this.tcLicensing.Size = new System.Drawing.Size(339, 261);
            this.tcLicensing.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tcLicensing.TabIndex = 0;
            // 
            // tcpStart
            // 
            this.tcpStart.Controls.Add(this.lblCaption);
            this.tcpStart.Controls.Add(this.grbLicensing);
            this.tcpStart.Location = new System.Drawing.Point(4, 5);
            this.tcpStart.Name = "tcpStart";
            this.tcpStart.Size = new System.Drawing.Size(331, 252);
            this.tcpStart.TabIndex = 0;
            // 
            // lblCaption
            // 
            this.lblCaption.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblCaption.Location = new System.Drawing.Point(21, 10);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(288, 40);
            this.lblCaption.TabIndex = 9;
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // grbLicensing
            // 
            this.grbLicensing.Controls.Add(this.txtbSerialNum);
            this.grbLicensing.Controls.Add(this.lblSerialNum);
            this.grbLicensing.Controls.Add(this.txtbLicKey4);
            this.grbLicensing.Controls.Add(this.txtbLicKey3);
            this.grbLicensing.Controls.Add(this.txtbLicKey2);
            this.grbLicensing.Controls.Add(this.txtbLicKey1);
            this.grbLicensing.Controls.Add(this.lblLicKey);
            this.grbLicensing.Controls.Add(this.rdbMain);
            this.grbLicensing.Controls.Add(this.rdbTrial);
            this.grbLicensing.Controls.Add(this.btnBuy);
            this.grbLicensing.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grbLicensing.Location = new System.Drawing.Point(22, 56);
            this.grbLicensing.Name = "grbLicensing";
            this.grbLicensing.Size = new System.Drawing.Size(288, 184);
            this.grbLicensing.TabIndex = 3;
            this.grbLicensing.TabStop = false;
            this.grbLicensing.Text = "Licensing";
            // 
            // txtbSerialNum
            // 
            this.txtbSerialNum.Location = new System.Drawing.Point(91, 103);
            this.txtbSerialNum.MaxLength = 10;
            this.txtbSerialNum.Name = "txtbSerialNum";
            this.txtbSerialNum.Size = new System.Drawing.Size(160, 20);
            this.txtbSerialNum.TabIndex = 3;
            this.txtbSerialNum.Text = "";
            // 
            // lblSerialNum
            // 
            this.lblSerialNum.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblSerialNum.Location = new System.Drawing.Point(16, 104);
            this.lblSerialNum.Name = "lblSerialNum";
            this.lblSerialNum.Size = new System.Drawing.Size(72, 16);
            this.lblSerialNum.TabIndex = 10;
            this.lblSerialNum.Text = "Serial number:";
            // 
            // txtbLicKey4
            // 
            this.txtbLicKey4.Location = new System.Drawing.Point(204, 152);
            this.txtbLicKey4.MaxLength = 5;
            this.txtbLicKey4.Name = "txtbLicKey4";
            this.txtbLicKey4.Size = new System.Drawing.Size(48, 20);
            this.txtbLicKey4.TabIndex = 7;
            this.txtbLicKey4.Text = "";
            this.txtbLicKey4.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtbLicKey_KeyDown);
            // 
            // txtbLicKey3
            // 
            this.txtbLicKey3.Location = new System.Drawing.Point(148, 152);
            this.txtbLicKey3.MaxLength = 5;
            this.txtbLicKey3.Name = "txtbLicKey3";
            this.txtbLicKey3.Size = new System.Drawing.Size(48, 20);
            this.txtbLicKey3.TabIndex = 6;
            this.txtbLicKey3.Text = "";
            this.txtbLicKey3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtbLicKey_KeyDown);
            // 
            // txtbLicKey2
            // 
            this.txtbLicKey2.Location = new System.Drawing.Point(92, 152);
            this.txtbLicKey2.MaxLength = 5;
            this.txtbLicKey2.Name = "txtbLicKey2";
            this.txtbLicKey2.Size = new System.Drawing.Size(48, 20);
            this.txtbLicKey2.TabIndex = 5;
            this.txtbLicKey2.Text = "";
            this.txtbLicKey2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtbLicKey_KeyDown);
            // 
            // txtbLicKey1
            // 
            this.txtbLicKey1.Location = new System.Drawing.Point(36, 152);
            this.txtbLicKey1.MaxLength = 5;
            this.txtbLicKey1.Name = "txtbLicKey1";
            this.txtbLicKey1.Size = new System.Drawing.Size(48, 20);
            this.txtbLicKey1.TabIndex = 4;
            this.txtbLicKey1.Text = "";
            this.txtbLicKey1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtbLicKey_KeyDown);
            // 
            // lblLicKey
            // 
            this.lblLicKey.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblLicKey.Location = new System.Drawing.Point(16, 129);
            this.lblLicKey.Name = "lblLicKey";
            this.lblLicKey.Size = new System.Drawing.Size(64, 16);
            this.lblLicKey.TabIndex = 9;
            this.lblLicKey.Text = "License key:";
            // 
            // rdbMain
            // 
            this.rdbMain.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rdbMain.Location = new System.Drawing.Point(16, 80);
            this.rdbMain.Name = "rdbMain";
            this.rdbMain.Size = new System.Drawing.Size(205, 16);
            this.rdbMain.TabIndex = 2;
            this.rdbMain.Text = "I have a license key for this product";
            // 
            // rdbTrial
            // 
            this.rdbTrial.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rdbTrial.Location = new System.Drawing.Point(16, 56);
            this.rdbTrial.Name = "rdbTrial";
            this.rdbTrial.Size = new System.Drawing.Size(157, 18);
            this.rdbTrial.TabIndex = 1;
            this.rdbTrial.Text = "Continue to use trial version";
            this.rdbTrial.CheckedChanged += new System.EventHandler(this.rdbTrial_CheckedChanged);
            // 
            // btnBuy
            // 
            this.btnBuy.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnBuy.Location = new System.Drawing.Point(16, 25);
            this.btnBuy.Name = "btnBuy";
            this.btnBuy.Size = new System.Drawing.Size(62, 20);
            this.btnBuy.TabIndex = 0;
            this.btnBuy.Text = "Buy Now";
            this.btnBuy.Click += new System.EventHandler(this.btnBuy_Click);
            // 
            // tcpProgress
            // 
            this.tcpProgress.Controls.Add(this.pbarVerification);
            this.tcpProgress.Controls.Add(this.lblVerification);
            this.tcpProgress.Location = new System.Drawing.Point(4, 5);
            this.tcpProgress.Name = "tcpProgress";
            this.tcpProgress.Size = new System.Drawing.Size(331, 252);
            this.tcpProgress.TabIndex = 1;
            // 
            // pbarVerification
            // 
            this.pbarVerification.Location = new System.Drawing.Point(35, 88);
            this.pbarVerification.Maximum = 5;
            this.pbarVerification.Minimum = 1;
            this.pbarVerification.Name = "pbarVerification";
            this.pbarVerification.Size = new System.Drawing.Size(264, 20);
            this.pbarVerification.Step = 2;
            this.pbarVerification.TabIndex = 3;
            this.pbarVerification.Value = 1;
            // 
            // lblVerification
            // 
            this.lblVerification.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblVerification.Location = new System.Drawing.Point(34, 16);
            this.lblVerification.Name = "lblVerification";
            this.lblVerification.Size = new System.Drawing.Size(274, 64);
            this.lblVerification.TabIndex = 2;
            this.lblVerification.Text = "Please wait, while we verify your licensing.";
            this.lblVerification.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // LicensingForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(420, 306);
            this.Name = "LicensingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Licensing";
            this.grpBxMain.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            this.tcLicensing.ResumeLayout(false);
            this.tcpStart.ResumeLayout(false);
            this.grbLicensing.ResumeLayout(false);
            this.tcpProgress.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        
        public DialogResultExt<ParamContainer> DialogResultExt
        {
            get { return dResult; }
        }

        /// <summary>
        /// Expects Date[0] to be an ILoginManager, Date[1] a TaskDelegate and Date[2] a
        /// ParamContainer. A different order or count fails the casts before the form appears.
        /// </summary>
        public override IDialogResultExt Show(IWin32Window oWner, TypeIcon iCon, params object[] Date)
        {
            this.logManager = (ILoginManager)Date[0];
            this.task = (TaskDelegate)Date[1];
            tParam = (ParamContainer)Date[2];

            // Clears any key left from an earlier showing and restores MaxLength 5 before the
            // prefill below may change it.
            SetDefaultTxtBoxMaxLength();

            lblCaption.Text = tParam.Message;

            // With OnlyMain set, the trial option is disabled. If no main licensing exists either,
            // neither radio button is checked by this method.
            if (tParam.OnlyMain)
            {
                rdbTrial.Checked = false;
                rdbTrial.Enabled = false;
            }

            // An existing paid licensing prefills its key, split by FillLicKeys, and its id, and
            // selects the key option.
            if (this.tParam.LicContainer.CurrentLicensing != null && this.tParam.LicContainer.CurrentLicensing.IsMain)
            {
                FillLicKeys(0, tParam.LicContainer.CurrentLicensing.Key);
                FillSerialNumber(this.tParam.LicContainer.CurrentLicensing.Id);

                this.rdbTrial.Checked = false;
                this.rdbMain.Checked = true;
            }
            else if (!this.tParam.OnlyMain)
            {
                this.rdbTrial.Checked = true;
                this.rdbMain.Checked = false;
            }

            // Centers over the owner only when it is a visible Form. Otherwise the designer's
            // CenterScreen stays.
            if (oWner != null && oWner is System.Windows.Forms.Form
                              && ((Form)oWner).Visible)
                this.StartPosition = FormStartPosition.CenterParent;

            // Blocks until the form is hidden by OnClickOk or OnClickCancel, so dResult already
            // holds the final outcome when returned.
            base.ShowDialog(oWner);

            return dResult;
        }

		#endregion

		#region Global variables and Properties
    
        /// <summary>
        /// Catches the window close command (WM_SYSCOMMAND with SC_CLOSE, low four bits masked off)
        /// and swallows it while verification is running. Otherwise the message goes to the base
        /// handler.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if ( m.Msg == 0x112 )  	    // WM_SYSCOMMAND
            {
                if ( ((int)m.WParam & 0xFFF0) == 0xF060 ) // SC_CLOSE
                {
                    if (VrfyCancelButtonClick())
                        return;  
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// The Escape character acts like btnNext, so it goes back from the Error page or quits
        /// elsewhere.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar == '\x1b')
            {
                OnClickOk();
            }
        }

        protected override void OnClickOk()
        {
            // The button text stands for the state: "<< Back" is set only by the Error state.
            if (btnNext.Text == "<< Back")
            {
                UpdateTabPage(States.Start);
            }
            else
            {
                if (!VrfyCancelButtonClick())
                {
                    // Quitting copies the stored result, No unless verification changed it, into
                    // the form's DialogResult before hiding.
                    this.DialogResult = dResult.DialogResult;
                    this.Hide();
                }
            }
        }

        protected override void OnClickCancel()
        {
            // Starts verification only from the start page. On the progress page this same button
            // is Ok or Cancel and closes the dialog.
            if (task != null && this.tcLicensing.SelectedTab == tcpStart)
            {
                // Both checks pass at once when the trial is selected, because they only inspect
                // the inputs for a paid key.
                if (ValidateLicensKey() == false || ValidateSerialNum() == false)
                    return;

                // The Progress state is entered before the work starts, so isAliveTask is already
                // true when Ready can run.
                UpdateTabPage(States.Progress);
              
                try
                {
                    tParam.CreateTrial = this.rdbTrial.Checked;

                    if (!tParam.CreateTrial)
                    {
                        tParam.InPutKey = GetKey();
                        // GetId converts the serial text to an int. Text that is not a number
                        // throws here and ends in the catch below.
                        tParam.InPutId = GetId();
                    }

                    // The progress bar starts at 1 with step 2, so it shows 3 while waiting. End
                    // and Error then set it to its maximum of 5.
                    this.pbarVerification.PerformStep();

                    // Ready runs on the callback thread once the task finishes and receives the
                    // delegate back through AsyncState to call EndInvoke.
                    task.BeginInvoke(tParam, new AsyncCallback(Ready), task);
                }
                catch
                {
                    // Any failure while preparing or starting the task reports Cancel with no
                    // extended result and shows the Error page with its default text.
                    dResult.DialogResult = DialogResult.Cancel;
                    dResult.ExtendedResult = null;

                    UpdateTabPage(States.Error);
                }
            }
            else
            {
                // Yes only from the End page ("Ok"); leaving the Error page keeps the result already stored.
                if (btnCancel.Text == "Ok")
                    dResult.DialogResult = DialogResult.Yes;

                // Hiding returns control to Show after the ShowDialog call.
                if (!VrfyCancelButtonClick())
                {
                    this.DialogResult = dResult.DialogResult;
                    this.Hide();
                }
            }
        }

        protected override void OnLoad()
        {
            dResult.DialogResult = DialogResult.No;

            UpdateTabPage(States.Start);
        }
        
        protected override void OnClosed()
        {
            this.task = null; // Annule la reference vers les fonctions parametrees.
        }

        private bool VrfyCancelButtonClick()
        {
            if (isAliveTask)
                // If it is still being processed.
                return true;

            return false;
        }

        /// <summary>
        /// Resets both inputs to empty. Key boxes go back to MaxLength 5, the serial box keeps its
        /// designer limit of 10.
        /// </summary>
        private void SetDefaultTxtBoxMaxLength()
        {
            txtbSerialNum.Text = String.Empty;

            for (int k = 0; k < textBoxContainer.Length; k++)
            {
                textBoxContainer[k].Text = String.Empty;
                textBoxContainer[k].MaxLength = dfltMaxLength;
            }
        }

        /// <summary>
        /// A key containing '-' is split into parts, and part j goes to box j starting at index.
        /// Pasting "AAAAA-BBBBB-CCCCC-DDDDD" into box 2 sets box 2 to CCCCC and box 3 to DDDDD. A
        /// key without '-' is cut into equal slices by FillAsOneString.
        /// </summary>
        private void FillLicKeys(int index, string data)
        {
            if (index >= 0 && data.IsEmpty() == false)
            {
                string[] locPart = ProcessData(data);

                if (locPart.Length == 1)
                    FillAsOneString(index, locPart[0]);
                else
                {
                    for (int j = index; j < textBoxContainer.Length; j++)
                    {
                        if (j < locPart.Length)
                            FillAsManyStrings(j, locPart[j]);
                    }
                }
            }
        }

        private void FillSerialNumber(int id)
        {
            this.txtbSerialNum.Text = id.ToString();
        }

        /// <summary>
        /// Returns the substring clipped to the end of data, or empty when the start lies past it.
        /// For a 12-character string, start 10 and length 5 yield 2 characters.
        /// </summary>
        private string GetStringPart(int stIndex, int length, string data)
        {
            if (data != null && data.Length > 0 && data.Length > stIndex)
            {
                if (stIndex + length > data.Length)
                    length = data.Length - stIndex;

                return data.Substring(stIndex, length);
            }
            else
                return String.Empty;
        }

        private string[] ProcessData(string data)
        {
            return data.Split(new char[] { '-' });
        }

        /// <summary>
        /// Each slice length is the total length divided by four, whatever index is. With 20
        /// characters and index 0, each box gets 5. With index 2, boxes 2 and 3 get characters 0 to
        /// 9. Characters past length/4 times the number of filled boxes are not placed.
        /// </summary>
        private void FillAsOneString(int index, string data)
        {
            int len = data.Length / textBoxContainer.Length;
            int startIndex = 0;

            for (int i = index; i < textBoxContainer.Length; i++)
            {
                textBoxContainer[i].MaxLength = len;
                textBoxContainer[i].Text = GetStringPart(startIndex, textBoxContainer[i].MaxLength, data);
                startIndex += textBoxContainer[i].MaxLength;
            }
        }

        private void FillAsManyStrings(int index, string data)
        {
            // MaxLength follows the part length so a part longer than 5 characters fits in its
            // box.
            textBoxContainer[index].MaxLength = data.Length;
            textBoxContainer[index].Text = data;
        }

		#endregion

		#region General code area

        /// <summary>
        /// Runs on the UI thread through Invoke. A ParamContainer leaves DialogResult at its
        /// current value and picks End or an invalid-key message by IsMain. A string is treated as
        /// an error text. Exceptions raised here are discarded.
        /// </summary>
        private void ShowResult(Object result)
        {
            try
            {
                string res = String.Empty;

                if (result is ParamContainer)
                {
                    dResult.ExtendedResult = (ParamContainer)result;

                    //Output
                    Licensing.Licensing currLicensing = dResult.ExtendedResult.LicContainer.CurrentLicensing;

                    if (!currLicensing.IsValid)
                    {
                        if (currLicensing.IsMain)
                            res = Settings.Default.LICENSING_KEY_PAID_INVALID;
                        else
                            res = Settings.Default.LICENSING_KEY_TRIAL_INVALID;

                        UpdateTabPage(States.Error, res);
                    }
                    else
                        UpdateTabPage(States.End);
                }
                else if (result is String)
                {
                    dResult.ExtendedResult = null;
                    dResult.DialogResult = DialogResult.Cancel;

                    res = String.Format("{0}, Error explanation: {1}", Settings.Default.LICENSING_SERVER_ERROR_MSG, result);

                    UpdateTabPage(States.Error, res);

                   // After showing the error, a connection error window offers the login manager's
                   // options on the database connection tab when answered with OK.
                   SafetyWindowShower<ConnectionErrorForm> cef = new SafetyWindowShower<ConnectionErrorForm>();

                   if (cef.Show(this, TypeIcon.Critical,
                       Settings.Default.CONNECTION_ERROR_CAPTION,
                       Settings.Default.NET_CONNECTION_ERROR).DialogResult == DialogResult.OK)
                      
                       logManager.ShowOptions(this, TabFocus.DbConnection);

                }// else if - end
            }
            catch 
            { 
            }
        }    

        /// <summary>
        /// Only thread abort and web exceptions are turned into string results for ShowResult.
        /// Invoke is needed because this callback does not run on the form's thread.
        /// </summary>
        private void Ready(IAsyncResult ar)
        {
            try
            {
                TaskDelegate taskDelegate = (TaskDelegate) ar.AsyncState;

                Object result = taskDelegate.EndInvoke(ar);

                this.Invoke(new ResultDelegate(this.ShowResult), result);
            }
            catch (System.Threading.ThreadAbortException tAX)            
            {
                this.Invoke(new ResultDelegate(this.ShowResult), tAX.Message);
            }
            catch (WebException wX)
            {
               this.Invoke(new ResultDelegate(this.ShowResult), wX.Message);
            }
        }

        private void UpdateTabPage(States state)
        {
            UpdateTabPage(state, String.Empty);
        }

        /// <summary>
        /// An empty message selects the state's default text from Settings. Only Start and Error
        /// leave btnNext enabled, and only Progress disables btnCancel.
        /// </summary>
        private void UpdateTabPage(States state, string lblmessage)
        {
            switch (state)
            {
                case States.Start:
                    // Resets the bar to 1, so a retry after Back starts the 1, 3, 5 sequence
                    // again.
                    this.pbarVerification.Value = this.pbarVerification.Minimum;
                    this.tcLicensing.SelectedTab = tcpStart;

                    this.btnNext.Text = "Quit";
                    this.btnNext.Enabled = true;

                    this.btnCancel.Text = "Validate";
                    this.btnCancel.Select();
                    break;

                case States.Progress:
                    isAliveTask = true;

                    if (lblmessage.IsEmpty())
                        this.lblVerification.Text = Settings.Default.LICENSING_PROC;
                    else
                        this.lblVerification.Text = lblmessage;

                    this.tcLicensing.SelectedTab = tcpProgress;

                    this.btnNext.Text = "Quit";
                    this.btnNext.Enabled = false;
                    
                    this.btnCancel.Text = "Validate";
                    this.btnCancel.Enabled = false;
                    break;

                case States.End:
                    isAliveTask = false;

                    this.pbarVerification.Value = this.pbarVerification.Maximum;

                    if (lblmessage.IsEmpty())
                        this.lblVerification.Text = Settings.Default.LICENSING_PROC_SUCCESSFUL;
                    else
                        this.lblVerification.Text = lblmessage;

                    this.tcLicensing.SelectedTab = tcpProgress;

                    this.btnNext.Text = "Quit";
                    this.btnNext.Enabled = false;

                    this.btnCancel.Text = "Ok";
                    this.btnCancel.Enabled = true;
                    this.btnCancel.Select();
                    break;

                case States.Error:
                    isAliveTask = false;

                    this.pbarVerification.Value = this.pbarVerification.Maximum;

                    if (lblmessage.IsEmpty())
                        this.lblVerification.Text = Settings.Default.LICENSING_KEY_PAID_EXPIRED;
                    else
                        this.lblVerification.Text = lblmessage;

                    this.tcLicensing.SelectedTab = tcpProgress;

                    this.btnNext.Text = "<< Back";
                    this.btnNext.Enabled = true;

                    this.btnCancel.Text = "Cancel";
                    this.btnCancel.Enabled = true;

                    this.btnNext.Select();
                    break;
            }//switch - end
        }

        /// <summary>
        /// Joins the four boxes without separators, so a key shown as four parts of 5 characters
        /// becomes one 20-character string.
        /// </summary>
        private string GetKey()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(this.txtbLicKey1.Text);
            sb.Append(this.txtbLicKey2.Text);
            sb.Append(this.txtbLicKey3.Text);
            sb.Append(this.txtbLicKey4.Text);

            return sb.ToString();
        }

        private int GetId()
        {
           return  Convert.ToInt32(this.txtbSerialNum.Text);
        }

        /// <summary>
        /// Applies only to a paid key: every one of the four boxes must be non-empty, and the
        /// message names the key label.
        /// </summary>
        private bool ValidateLicensKey()
        {
            bool isOK = true;
            
            if (!this.rdbTrial.Checked)
            {
                foreach (TextBox txb in textBoxContainer)
                    if (txb.Text.IsEmpty())
                        isOK = false;

                if (isOK == false)
                    new SafetyWindowShower<MessageForm>().Show(this, TypeIcon.Critical,
                        Settings.Default.MSGBOX_CAPTION_VALIDATE,
                        String.Format(Settings.Default.ERR_TB_FIELD, this.lblLicKey.Text));
            }

            return isOK;
        }

        private bool ValidateSerialNum()
        {
            bool isOk = true;

            if (!this.rdbTrial.Checked)
            {
                if (this.txtbSerialNum.Text.IsEmpty())
                    isOk = false;

                if (isOk == false)
                    new SafetyWindowShower<MessageForm>().Show(this, TypeIcon.Critical,
                            Settings.Default.MSGBOX_CAPTION_VALIDATE,
                            String.Format(Settings.Default.ERR_TB_FIELD, this.lblSerialNum.Text));
            }

            return isOk;
        }
    
        /// <summary>
        /// Handles Ctrl+V in any key box. Clipboard text is spread from the box's own position
        /// onward, using the box name to pick the start index.
        /// </summary>
        private void txtbLicKey_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.Control == true && e.KeyCode == System.Windows.Forms.Keys.V)
            {
                System.Windows.Forms.IDataObject idt = System.Windows.Forms.Clipboard.GetDataObject();
                
                if (idt.GetDataPresent(System.Windows.Forms.DataFormats.Text))
                {
                    string text = (string)idt.GetData(typeof(System.String));

                    TextBox temp = (TextBox)sender;

                    switch (temp.Name)
                    {
                        case "txtbLicKey1":
                            FillLicKeys(0, text);
                            break;
                        case "txtbLicKey2":
                            FillLicKeys(1, text);
                            break;
                        case "txtbLicKey3":
                            FillLicKeys(2, text);
                            break;
                        case "txtbLicKey4":
                            FillLicKeys(3, text);
                            break;
                    }
                    e.Handled = true;
                }
            }
        }

        private void btnBuy_Click(object sender, System.EventArgs e)
        {
            string errMsg = String.Empty;

            LeafBaseConfiguration.Instance.StartProcess(Settings.Default.LINK_GET_LICENSING, out errMsg);
        }

        /// <summary>
        /// Wired only to rdbTrial. Choosing the key option unchecks the trial, which re-enables the
        /// serial box and all four key boxes.
        /// </summary>
        private void rdbTrial_CheckedChanged(object sender, System.EventArgs e)
        {
           RadioButton rbd = (RadioButton)sender;

            if (rbd.Checked == true)
            {
                this.txtbSerialNum.Enabled = false;

                foreach (TextBox txtb in textBoxContainer)
                    txtb.Enabled = false;
            }
            else
            {
                txtbSerialNum.Enabled = true;

                foreach (TextBox txtb in textBoxContainer)
                    txtb.Enabled = true;
            }
        }
       
		#endregion
	}
}
