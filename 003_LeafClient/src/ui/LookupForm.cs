/*
 * Runs a contact lookup in a modal dialog and then shows the matches, a "not found" page with a
 * retry button, or a page for entering an email address. Show builds the form and ShowDialog
 * stores the owner as the result receiver and fills lcontact from the search terms. On Load the
 * form registers itself, shows the progress page and queues RunLookUp on the thread pool.
 * RunLookUp calls the service and hands the results to LookUpSuccessful on the UI thread, which
 * fills the list and picks the next page. regPage records that page: btnSelect_Click acts on it,
 * and closing is refused while it is Progress.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using RallaLix.Model.utils;
using RallaLix.Model.utils.UI;

using Leaf.ThreadPool;
using Leaf.Controls;

using Utils;
using LeafClient;
using LeafClient.CalmeTrovc;

using NorvaLor.Properties;

namespace LeafClient.ui {
	/// <summary>
	/// Implements IDependedForm through OnLoad, OnClosed and Exit, which add the form to and remove
	/// it from DependedFormContainer's list.
	/// </summary>
	public class LookupForm : Form, Utils.controls.Helpers.IDependedForm {
		#region controls
		private System.Windows.Forms.ListView lookupList;
		private System.Windows.Forms.ColumnHeader chFirstName;
		private System.Windows.Forms.ColumnHeader chLastName;
		private System.Windows.Forms.ColumnHeader chUser;
		private System.Windows.Forms.ColumnHeader chEmail;
		private System.Windows.Forms.Button btnSelect;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.TabPage tpProgress;
		private System.Windows.Forms.TabPage tpSelect;
		private System.Windows.Forms.TabPage tpSEmail;
		private System.Windows.Forms.Label lbText;
		private System.Windows.Forms.Label lblEmailMessage;
		private System.Windows.Forms.Label lblEmail;
		private System.Windows.Forms.Label lblExplain;
		private System.Windows.Forms.TextBox tbEmail;
		private System.Windows.Forms.ProgressBar prBar;
		private System.Windows.Forms.GroupBox grpBox;

		/// <summary>
		/// Only UpdateTabPage assigns this, after the page's controls are set, so it always names
		/// the visible page.
		/// </summary>
		private LookUpPage regPage; // Current page of the look up tablet

		private RallaLix.Model.utils.UI.TabControlExt tbLookUp;
		private System.Windows.Forms.ColumnHeader chUserSt;
		#endregion // controls

		/// <summary>
		/// The owner passed to ShowDialog; it receives the chosen contact through OnLookup, and its
		/// return value decides the DialogResult.
		/// </summary>
		private ILookupContainer lookUpCont;
		private LookUpType lookupType = LookUpType.UserId;
		/// <summary>
		/// Holds the search criteria, with unused fields set to null; the None and Email pages also
		/// read their texts from it.
		/// </summary>
		private Contact lcontact = new Contact();

		private const int WM_CLOSE = 0x0010;
		private const int WM_QUERYENDSESSION = 0x0011;
		private const int WM_ENDSESSION = 0x0016;
		/// <summary>
		/// SC_CLOSE is compared after masking WParam with 0xFFF0, because Windows uses the low four
		/// bits of a system command internally.
		/// </summary>
		private const int WM_SYSCOMMAND = 0x0112;
		private const int SC_CLOSE = 0xF060;

		private delegate void UIUpdateDelegate(object param);

		public LookupForm() {
			
			InitializeComponent();
		}
		
		/// <summary>
		/// PreCloseForm calls this with true while WM_CLOSE is still being handled, before
		/// base.WndProc runs.
		/// </summary>
		protected override void Dispose(bool disposing) {
			lookupList.SelectedIndexChanged -= new EventHandler(this.lookupList_SelectedIndexChanged);
			btnSelect.Click -= new System.EventHandler(this.btnSelect_Click);
			btnClose.Click -= new System.EventHandler(this.btnClose_Click);
			Load -= new System.EventHandler(LookupResults_Load);

			// It must be placed here, since the form could be closed
			// before the list view has been filled with the data
			if (disposing) lookupList.Items.Clear();
			base.Dispose (disposing);
		}


		/// <summary>
		/// Overrode to catch the cancelbuttonclick flag for preventing of 
		/// the cancel button click if look up isn't complete
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc(ref System.Windows.Forms.Message m) {
			// The title-bar close box and Alt+F4 arrive as WM_SYSCOMMAND/SC_CLOSE; returning
			// without calling base drops the request while the progress page is shown.
			if (m.Msg == WM_SYSCOMMAND &&
				((int)m.WParam & 0xFFF0) == SC_CLOSE &&
				VrfyCancelButtonClick()) return;

			// On close or session end the form is unregistered and disposed first; PreCloseForm
			// swallows any exception so the message still reaches base.
			if (m.Msg == WM_QUERYENDSESSION || 
				m.Msg == WM_ENDSESSION || 
				m.Msg == WM_CLOSE) PreCloseForm();
			
			base.WndProc(ref m);
		}
        /// <summary>
        /// Overrode to close the form on the Escape key
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // KeyPreview is true, so the form sees Escape first; routing it through btnClose_Click
            // keeps the progress-page guard.
            const char chrESC = (char)27;
            if( e.KeyChar.Equals( chrESC ) )
            {
                btnClose_Click(this, e);
            }
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// The tab control sits 24 pixels above the client area with button tabs, so its tab strip
		/// is off-screen and pages change only through UpdateTabPage. chUserSt has width 0 and
		/// holds the user status that btnSelect_Click reads back.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent() 
		{
			this.lookupList = new System.Windows.Forms.ListView();
			this.chFirstName = new System.Windows.Forms.ColumnHeader();
			this.chLastName = new System.Windows.Forms.ColumnHeader();
			this.chUser = new System.Windows.Forms.ColumnHeader();
			this.chEmail = new System.Windows.Forms.ColumnHeader();
			this.btnSelect = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.prBar = new System.Windows.Forms.ProgressBar();
			this.lbText = new System.Windows.Forms.Label();
			this.tbLookUp = new RallaLix.Model.utils.UI.TabControlExt();
			this.tpProgress = new System.Windows.Forms.TabPage();
			this.tpSelect = new System.Windows.Forms.TabPage();
			this.tpSEmail = new System.Windows.Forms.TabPage();
			this.lblExplain = new System.Windows.Forms.Label();
			this.lblEmail = new System.Windows.Forms.Label();
			this.lblEmailMessage = new System.Windows.Forms.Label();
			this.tbEmail = new System.Windows.Forms.TextBox();
			this.grpBox = new System.Windows.Forms.GroupBox();
			this.chUserSt = new System.Windows.Forms.ColumnHeader();
			this.tbLookUp.SuspendLayout();
			this.tpProgress.SuspendLayout();
			this.tpSelect.SuspendLayout();
			this.tpSEmail.SuspendLayout();
			this.SuspendLayout();
			// 
			// lookupList
			// 
			this.lookupList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						 this.chFirstName,
																						 this.chLastName,
																						 this.chUser,
																						 this.chEmail,
																						 this.chUserSt});
			this.lookupList.FullRowSelect = true;
			this.lookupList.Location = new System.Drawing.Point(8, 8);
			this.lookupList.MultiSelect = false;
			this.lookupList.Name = "lookupList";
			this.lookupList.Size = new System.Drawing.Size(400, 120);
			this.lookupList.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.lookupList.TabIndex = 0;
			this.lookupList.View = System.Windows.Forms.View.Details;
			this.lookupList.SelectedIndexChanged += new EventHandler(this.lookupList_SelectedIndexChanged);
			// 
			// chFirstName
			// 
			this.chFirstName.Text = "First name";
			this.chFirstName.Width = 90;
			// 
			// chLastName
			// 
			this.chLastName.Text = "Last name";
			this.chLastName.Width = 90;
			// 
			// chUser
			// 
			this.chUser.Text = "User ID";
			this.chUser.Width = 90;
			// 
			// chEmail
			// 
			this.chEmail.Text = "Email Address";
			this.chEmail.Width = 126;
			// 
			// btnSelect
			// 
			this.btnSelect.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSelect.Location = new System.Drawing.Point(272, 151);
			this.btnSelect.Name = "btnSelect";
			this.btnSelect.Size = new System.Drawing.Size(62, 20);
			this.btnSelect.TabIndex = 1;
			this.btnSelect.Text = "Select";
			this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
			// 
			// btnClose
			// 
			this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnClose.Location = new System.Drawing.Point(336, 151);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(62, 20);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "Cancel";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// prBar
			// 
			this.prBar.Location = new System.Drawing.Point(32, 72);
			this.prBar.Maximum = 8;
			this.prBar.Minimum = 1;
			this.prBar.Name = "prBar";
			this.prBar.Size = new System.Drawing.Size(352, 23);
			this.prBar.Step = 2;
			this.prBar.TabIndex = 3;
			this.prBar.Value = 1;
			// 
			// lbText
			// 
			this.lbText.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lbText.Location = new System.Drawing.Point(32, 16);
			this.lbText.Name = "lbText";
			this.lbText.Size = new System.Drawing.Size(352, 40);
			this.lbText.TabIndex = 4;
			this.lbText.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// tbLookUp
			// 
			this.tbLookUp.Appearance = System.Windows.Forms.TabAppearance.Buttons;
			this.tbLookUp.Controls.Add(this.tpProgress);
			this.tbLookUp.Controls.Add(this.tpSelect);
			this.tbLookUp.Controls.Add(this.tpSEmail);
			this.tbLookUp.Location = new System.Drawing.Point(0, -24);
			this.tbLookUp.Name = "tbLookUp";
			this.tbLookUp.SelectedIndex = 0;
			this.tbLookUp.Size = new System.Drawing.Size(424, 160);
			this.tbLookUp.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
			this.tbLookUp.TabIndex = 5;
			// 
			// tpProgress
			// 
			this.tpProgress.Controls.Add(this.prBar);
			this.tpProgress.Controls.Add(this.lbText);
			this.tpProgress.Location = new System.Drawing.Point(4, 25);
			this.tpProgress.Name = "tpProgress";
			this.tpProgress.Size = new System.Drawing.Size(416, 131);
			this.tpProgress.TabIndex = 0;
			//
			// tpSelect
			//
			this.tpSelect.Controls.Add(this.lookupList);
			this.tpSelect.Location = new System.Drawing.Point(4, 25);
			this.tpSelect.Name = "tpSelect";
			this.tpSelect.Size = new System.Drawing.Size(416, 131);
			this.tpSelect.TabIndex = 1;
			//
			// tpSEmail
			//
			this.tpSEmail.Controls.Add(this.lblExplain);
			this.tpSEmail.Controls.Add(this.lblEmail);
			this.tpSEmail.Controls.Add(this.lblEmailMessage);
			this.tpSEmail.Controls.Add(this.tbEmail);
			this.tpSEmail.Location = new System.Drawing.Point(4, 25);
			this.tpSEmail.Name = "tpSEmail";
			this.tpSEmail.Size = new System.Drawing.Size(416, 131);
			this.tpSEmail.TabIndex = 2;
			// 
			// lblExplain
			// 
			this.lblExplain.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblExplain.Location = new System.Drawing.Point(64, 96);
			this.lblExplain.Name = "lblExplain";
			this.lblExplain.Size = new System.Drawing.Size(328, 16);
			this.lblExplain.TabIndex = 3;
			// 
			// lblEmail
			// 
			this.lblEmail.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblEmail.Location = new System.Drawing.Point(24, 74);
			this.lblEmail.Name = "lblEmail";
			this.lblEmail.Size = new System.Drawing.Size(40, 16);
			this.lblEmail.TabIndex = 2;
			this.lblEmail.Text = "Email: ";
			// 
			// lblEmailMessage
			// 
			this.lblEmailMessage.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblEmailMessage.Location = new System.Drawing.Point(24, 24);
			this.lblEmailMessage.Name = "lblEmailMessage";
			this.lblEmailMessage.Size = new System.Drawing.Size(368, 32);
			this.lblEmailMessage.TabIndex = 1;
			// 
			// tbEmail
			// 
			this.tbEmail.Location = new System.Drawing.Point(64, 72);
			this.tbEmail.Name = "tbEmail";
			this.tbEmail.Size = new System.Drawing.Size(328, 20);
			this.tbEmail.TabIndex = 0;
			this.tbEmail.Text = "";
			// 
			// grpBox
			// 
			this.grpBox.Location = new System.Drawing.Point(1, 134);
			this.grpBox.Name = "grpBox";
			this.grpBox.Size = new System.Drawing.Size(423, 4);
			this.grpBox.TabIndex = 6;
			this.grpBox.TabStop = false;
			// 
			// chUserSt
			// 
			this.chUserSt.Text = "";
			this.chUserSt.Width = 0;
			// 
			// LookupForm
			// 
			this.AcceptButton = this.btnSelect;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(424, 184);
			this.Controls.Add(this.tbLookUp);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnSelect);
			this.Controls.Add(this.grpBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LookupForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Look up results";
			this.Load += new System.EventHandler(LookupResults_Load);
			this.tbLookUp.ResumeLayout(false);
			this.tpProgress.ResumeLayout(false);
			this.tpSelect.ResumeLayout(false);
			this.tpSEmail.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region event handlers
		/// <summary>
		/// Items are highlighted by hand through BackColor; the two checks together cover every
		/// case, and an empty selection resets all rows and disables Select.
		/// </summary>
		private void lookupList_SelectedIndexChanged(object sender, System.EventArgs e) 
		{
			if(lookupList.SelectedIndices.Count > 0){
				SelectItem(lookupList.SelectedIndices[0], true);
				btnSelect.Enabled = true;
			}
			
			if(lookupList.SelectedIndices.Count == 0 ) {

				// Deselect all
				for(int i = 0; i < lookupList.Items.Count;i++) {
					SelectItem(i, false);
				}

				btnSelect.Enabled = false;
			}
		}

		/// <summary>
		/// Does nothing on an empty list; otherwise index must be within Items.
		/// </summary>
		private void SelectItem(int index, bool select) {

			if(lookupList.Items.Count == 0) return;

			if(select == true) {
				lookupList.Items[index].BackColor = SystemColors.Highlight;
			} 
			else lookupList.Items[index].BackColor = SystemColors.Window;
		}

		/// <summary>
		/// The progress page is set before the work is queued, so closing is refused from the
		/// start; RunLookUp then runs off the UI thread.
		/// </summary>
		private void LookupResults_Load(object sender, System.EventArgs e) {

			OnLoad();

			// Puts progress tab
			UpdateTabPage(LookUpPage.Progress);

			LeafThreadPool.QueueUserWorkItem(new WorkItemCallback(this.RunLookUp), null);
		}

		/// <summary>
		/// Refuses to close while regPage is Progress; Escape arrives here as well.
		/// </summary>
		private void btnClose_Click(object sender, System.EventArgs e) {

			if(VrfyCancelButtonClick()) return;

			DialogResult = DialogResult.Cancel;
			
			// Close the form
			this.Close();
		}

		/// <summary>
		/// What the button does depends on the page: Select returns the picked contact, None
		/// (labelled "Look up") asks for a retry, and Email (labelled "Add") returns a contact
		/// built from the typed address.
		/// </summary>
		private void btnSelect_Click(object sender, System.EventArgs e) {
			
			if(regPage == LookUpPage.Select) { // result of look up

				Contact contact = new Contact();

				// SubItems 0 to 4 follow the column order fname, lname, username, email, status
				// that LookUpSuccessful wrote.
				contact.fname = lookupList.SelectedItems[0].SubItems[0].Text;
				contact.lname = lookupList.SelectedItems[0].SubItems[1].Text;
				contact.username = lookupList.SelectedItems[0].SubItems[2].Text;
				contact.email = lookupList.SelectedItems[0].SubItems[3].Text;
				// The status column holds userStatus.ToString(), so Convert.ToInt32 turns it back
				// into the original number.
				contact.userStatus = Convert.ToInt32(lookupList.SelectedItems[0].SubItems[4].Text);

				if(lookUpCont.OnLookup( contact )) {
					DialogResult = DialogResult.OK;
				} else {
					DialogResult = DialogResult.Cancel;
				}

				// Close the form
				this.Close();
			} 
			else if (regPage == LookUpPage.None) { // buton retry look up is pressed
				
				// Retry tells the caller of Show to run the lookup again with a new form.
				DialogResult = DialogResult.Retry;
				this.Close();

			} else if (regPage == LookUpPage.Email) { // button add new contact is pressed

				// On an invalid address the Email page is shown again, which resets tbEmail to
				// lcontact.email and focuses it before the error box appears.
				if(StringUtils.VerifyEmail(tbEmail.Text) == false) {

					// Put email tap
					UpdateTabPage(LookUpPage.Email);

					SafetyWindowShower<MessageForm> msg = new SafetyWindowShower<MessageForm>();

					msg.Show(this,TypeIcon.Error,
						Settings.Default.MSGBOX_CAPTION_VALIDATE,
						string.Format(Settings.Default.REGISTRATION_DLG_ERR_EMAIL_FORMAT,"Email"));
				} else {
					
					// Puts progress tab
					UpdateTabPage(LookUpPage.Progress);

					// Fill the progress bar
					UpdateProgressBar(true);

					// Prepare responce
					Contact contact = new Contact();

					contact.fname = string.Empty;
					contact.lname = string.Empty;
					contact.username = string.Empty;
					contact.email = tbEmail.Text;
					contact.userStatus = 1;

					if(lookUpCont.OnLookup( contact )) {
						DialogResult = DialogResult.OK;
					} else {
						// Unlike the Select path, a refusal here gives Retry rather than Cancel.
						DialogResult = DialogResult.Retry;
					}

					// Close the form
					this.Close();
				}
			}
		}
		#endregion // event handlers

		#region LookupForm helpers
		/// <summary>
		/// Each call builds a new form, so no state carries over between lookups.
		/// </summary>
		public static DialogResult Show(Form owner, string[] search, LookUpType ltp) {
			// Show me :-)
			LookupForm form = new LookupForm();
			return form.ShowDialog(owner, search, ltp);
		}

		/// <summary>
		/// The cast throws if owner does not implement ILookupContainer. FLName reads search[0] and
		/// search[1]; the other types read only search[0].
		/// </summary>
		private DialogResult ShowDialog(Form owner, string[] search, LookUpType ltp) {
			
			// Put the ILookupContainer logic
			lookUpCont = (ILookupContainer)owner;

			// Put the type of lookup
			lookupType = ltp;

			// Define search parameters
			switch(ltp) {
				case LookUpType.UserId :
					lcontact.username = search[0];
					lcontact.fname = null;
					lcontact.lname = null;
					lcontact.email = null;
					break;
				case LookUpType.FLName :
					lcontact.username = null;
					lcontact.fname = search[0];
					lcontact.lname = search[1];
					lcontact.email = null;
					break;
				case LookUpType.Email :
					lcontact.username = null;
					lcontact.fname = null;
					lcontact.lname = null;
					lcontact.email = search[0];
					break;
					
			}

			// Show me :-)
			return base.ShowDialog(owner);
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Returns true if the look up is in progress and the form
		/// must not be closed
		/// </summary>
		/// <returns></returns>
		//---------------------------------------------------------------------------
		private bool VrfyCancelButtonClick() {
			// If the progress bar is visible and the user tries to close it,
			// don't close the form
			if(regPage == LookUpPage.Progress) return true;

			return false;
		}

		/// <summary>
		/// OnClosed removes the form from the depended-forms list before it is disposed.
		/// </summary>
		private void PreCloseForm() {
			try {
				OnClosed();
				Dispose(true);
			} catch {}	
		}

		/// <summary>
		/// Called from the worker thread as well, so the change is marshalled through InvokeHelper.
		/// The bar runs from 1 to 8 with step 2: RunLookUp steps 1→3→5, then full sets 8.
		/// </summary>
		private void UpdateProgressBar(bool full) {

			InvokeHelper.Invoke(this, new DalvaViaMethodInvoker( 
				delegate {

					if(full == false) {
						// Advance the progress bar by one step
						prBar.PerformStep();
					} else prBar.Value = prBar.Maximum;

					prBar.Update();

					return null;
				}
				));
		}
		/// <summary>
		/// Switches a page
		/// </summary>
		/// <param name="newPage">New page</param>
		private void UpdateTabPage(LookUpPage newPage) {

			// Set up UI attributes for a new page by hands
			switch(newPage) {
				// Both buttons are disabled, and btnClose_Click and WndProc refuse to close, until
				// another page replaces this one.
				case LookUpPage.Progress :
				{
					prBar.Value = 1;
					
					this.tbLookUp.SelectedTab = this.tpProgress;

					btnSelect.Enabled = false;
					btnClose.Enabled = false;
					
					lbText.Text = Settings.Default.STRING_HEADBAND_LOOKUP;
				} break;
				case LookUpPage.Select :
				{
					this.tbLookUp.SelectedTab = this.tpSelect;

					// Stays disabled until SelectFirstItem selects a row, which raises
					// SelectedIndexChanged and enables it.
					btnSelect.Enabled = false;
                    
					btnSelect.Text = "Select";

					btnClose.Enabled = true;
					btnClose.Text = "Cancel";
				} break;
				case LookUpPage.Email :
				{
					this.tbLookUp.SelectedTab = this.tpSEmail;
                    
					btnSelect.Enabled = true;
					btnSelect.Text = "Add";
					
					btnClose.Enabled = true;
					btnClose.Text = "Cancel";

					lblEmailMessage.Text = 
						string.Format(Settings.Default.STRING_NONE_LOOKUP_EMAIL, lcontact.email);
					
					lblExplain.Text = 
						Settings.Default.STRING_EXPLAININPUT_LOOKUP;

					tbEmail.Text = lcontact.email;
					tbEmail.Select();
				} break;
				// Reuses the progress tab with the bar hidden to show the "not found" text; email
				// lookups never reach this page.
				case LookUpPage.None :
				{
					this.tbLookUp.SelectedTab = this.tpProgress;

					btnSelect.Enabled = true;
					btnSelect.Text = "Look up";

					btnClose.Enabled = true;
					btnClose.Text = "Cancel";

					prBar.Visible = false;

					if(lookupType == LookUpType.UserId) {
						lbText.Text = 
							string.Format(Settings.Default.STRING_NONE_LOOKUP_USER, lcontact.username);
					} else if (lookupType == LookUpType.FLName) {

						lbText.Text = 
							string.Format(Settings.Default.STRING_NONE_LOOKUP_USER, lcontact.fname + " " + lcontact.lname);
					}

				} break;
				// On an unknown value this throws before regPage changes, so the previous page
				// stays recorded.
				default : 
					throw new IndexOutOfRangeException("Invalid registration page state");
			}

			// Remember the current page
			regPage = newPage;
		}

		/// <summary>
		/// Selects the first item in the lookupList
		/// </summary>
		private void SelectFirstItem() {
			// Select first item
			if(this.lookupList.Items.Count > 0) {
				// Selecting here raises lookupList_SelectedIndexChanged, which highlights the row
				// and enables Select.
				this.lookupList.Items[0].Selected = true;
			}

			lookupList.Refresh();
		}
		#endregion // LookupForm helpers

		#region LookupForm working methods
		/// <summary>
		/// Runs on the UI thread through Invoke from RunLookUp's catch block.
		/// </summary>
		private void ShowMessageWindow(object param) {

			SafetyWindowShower<ConnectionErrorForm> msg = new SafetyWindowShower<ConnectionErrorForm>();
			msg.Show(this,
				TypeIcon.Error,
				Settings.Default.CONNECTION_ERROR_CAPTION,
				Settings.Default.WEB_CONNECTION_ERROR);
		}

		/// <summary>
		/// Runs on a pool thread. Any exception, including the one from P2PLocker.Check, fills the
		/// bar and shows the error box, then OnStopLookUp still runs with whatever al holds, so an
		/// empty list picks the None or Email page.
		/// </summary>
		private object RunLookUp(object state) {

			ArrayList al = new ArrayList(); // this is to pass off the results

			// Try to find user
			try {
				// Update progress bar
				UpdateProgressBar(false);

				// Checks if P2P service is stopped, exception is thrown
				LeafClientApp.Locker.P2PLocker.Check();

				al.AddRange(LeafClientApp.CalmeTroervice.lookupContacts( lcontact ));

				// Update progress bar
				UpdateProgressBar(false);

			} catch(Exception) { 
				UpdateProgressBar(true);

				UIUpdateDelegate del = new UIUpdateDelegate(this.ShowMessageWindow);
				this.Invoke(del, new object [] {null});
			}

			OnStopLookUp(al);
			return null;
		}

		/// <summary>
		/// Runs on the UI thread. Contacts whose username equals the current user's configured name
		/// are skipped, and the passed list is emptied after copying.
		/// </summary>
		private void LookUpSuccessful( object param ) {

			// Fill the progress bar
			UpdateProgressBar( true );

			if( param is ArrayList ) {
				ListViewItem item;
				foreach( Contact contact in ( ArrayList ) param ) {
					if( contact.username != Utils.Utils.LeafConfiguration.Instance.UserSettings.Name ) {
						item = new ListViewItem( 
							new string[] { 
											 contact.fname, 
											 contact.lname, 
											 contact.username, 
											 contact.email, 
											 contact.userStatus.ToString() }, -1 );
						lookupList.Items.AddRange (new ListViewItem[] {	item });
					}
				}
				( ( ArrayList ) param ).Clear();
			}

			if( lookupList.Items.Count > 0 ) {
				UpdateTabPage( LookUpPage.Select );
				SelectFirstItem();
			} 
			else if ( lookupList.Items.Count == 0 && ( lookupType == LookUpType.UserId || lookupType == LookUpType.FLName ) ) {
				UpdateTabPage( LookUpPage.None );
			}
			else if ( lookupList.Items.Count == 0 && lookupType == LookUpType.Email ) {
				UpdateTabPage( LookUpPage.Email );
			}
		}

		/// <summary>
		/// Control.Invoke blocks the worker until LookUpSuccessful finishes on the UI thread.
		/// </summary>
		private void OnStopLookUp(object param) {
			UIUpdateDelegate del = new UIUpdateDelegate(this.LookUpSuccessful );
			this.Invoke(del, new object [] {param});		
		}
		#endregion // LookupForm working methods

		#region LookupForm Interface methods
		/// <summary>
		/// Paired with OnClosed, which PreCloseForm calls when the form closes.
		/// </summary>
		public virtual void OnLoad() {
			Utils.controls.Helpers.DependedFormContainer.Instance.DependedFormsList.Add(this);
		}
		
		public virtual void OnClosed() {
			Utils.controls.Helpers.DependedFormContainer.Instance.DependedFormsList.Remove(this);
		}

		public virtual void Exit() {
			this.Close();
		}
		#endregion // LookupForm Interface methods
	}
}
