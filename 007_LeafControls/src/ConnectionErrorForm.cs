using System;
using System.Drawing;
using System.Windows.Forms;
using RallaLix.Model.utils;
using RallaLix.Model.utils.UI;

namespace Leaf.Controls
{
	/// <summary>
	/// Modal connection error dialog: a caption, the message, an optional detail text below it,
	/// and the buttons OK and Cancel. OK (DialogResult.OK) asks the caller to open the options;
	/// Cancel and Esc only close it.
	/// </summary>
	public class ConnectionErrorForm : BaseMsgForm
	{
		const int detailHeight = 80;

		private TextBox lblMessage;
		private TextBox txtDetail;
		private PictureBox pctrBox;
		private Button btnOK;
		private Button btnCancel;

		public ConnectionErrorForm()
		{
			InitializeComponent();
			this.LoadResources();
			// Holder returned by Show. Its DialogResult is filled only after ShowDialog returns.
			this.dResult = new DialogResultExt<Object>();
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// 27 is Esc: closing without a button makes ShowDialog return Cancel.
			if(e.KeyChar == 27)
				this.Close();
		}

		protected override void Dispose(bool disposing)
		{
			this.btnOK.Click     -= new EventHandler(this.btn_Click);
			this.btnCancel.Click -= new EventHandler(this.btn_Click);
			this.Closed          -= new EventHandler(this.ConnectionErrorForm_Closed);
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblMessage = new System.Windows.Forms.TextBox();
			this.txtDetail = new System.Windows.Forms.TextBox();
			this.pctrBox = new System.Windows.Forms.PictureBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblMessage
			// 
			this.lblMessage.AutoSize = false;
			this.lblMessage.BackColor = System.Drawing.SystemColors.Control;
			this.lblMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lblMessage.Location = new System.Drawing.Point(44, 7);
			this.lblMessage.Multiline = true;
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.ReadOnly = true;
			this.lblMessage.Size = new System.Drawing.Size(200, 56);
			this.lblMessage.TabIndex = 3;
			this.lblMessage.Text = "";
			// 
			// txtDetail
			// 
			this.txtDetail.Location = new System.Drawing.Point(44, 68);
			this.txtDetail.Multiline = true;
			this.txtDetail.Name = "txtDetail";
			this.txtDetail.ReadOnly = true;
			this.txtDetail.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtDetail.Size = new System.Drawing.Size(200, detailHeight);
			this.txtDetail.TabIndex = 4;
			this.txtDetail.Visible = false;
			// 
			// pctrBox
			// 
			this.pctrBox.Location = new System.Drawing.Point(4, 7);
			this.pctrBox.Name = "pctrBox";
			this.pctrBox.Size = new System.Drawing.Size(32, 32);
			this.pctrBox.SizeMode = PictureBoxSizeMode.StretchImage;
			this.pctrBox.TabIndex = 2;
			this.pctrBox.TabStop = false;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(118, 70);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(62, 20);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new EventHandler(this.btn_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(182, 70);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(62, 20);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new EventHandler(this.btn_Click);
			// 
			// ConnectionErrorForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(249, 96);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.txtDetail);
			this.Controls.Add(this.pctrBox);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConnectionErrorForm";
			this.ShowInTaskbar = true;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Closed += new EventHandler(this.ConnectionErrorForm_Closed);
			this.ResumeLayout(false);
		}

		private void LoadResources()
		{
			if (NorvaLor.Properties.Settings.Default != null)
				this.Text = NorvaLor.Properties.Settings.Default.DEFAULT_CAPTION;

			this.Icon = Configuration.Instance.GetIconNewSize(NorvaLor.Resources.logged,
										RallaLix.Model.Properties.Settings.Default.LOGGEDIN_ICON_16);
		}

		/// <summary>
		/// Widens the message and detail boxes to the new width; the form and the buttons shift
		/// right by the same amount. A taller message gets a vertical scroll bar.
		/// </summary>
		protected override void NewSize(Size newSize)
		{
			int dX = newSize.Width - this.lblMessage.Width;
			this.SuspendLayout();

			this.lblMessage.Width = newSize.Width;
			this.txtDetail.Width = newSize.Width;
			if(this.lblMessage.Height < newSize.Height)
				this.lblMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;

			this.Width += dX;
			this.btnOK.Location = new Point(this.btnOK.Location.X + dX, this.btnOK.Location.Y);
			this.btnCancel.Location = new Point(this.btnCancel.Location.X + dX, this.btnCancel.Location.Y);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Shows the detail box under the message; the form grows and the buttons move down by
		/// its height.
		/// </summary>
		private void ShowDetail(string detail)
		{
			int dY = detailHeight + 6;
			this.SuspendLayout();
			this.txtDetail.Text = detail;
			this.txtDetail.Visible = true;
			this.Height += dY;
			this.btnOK.Location = new Point(this.btnOK.Location.X, this.btnOK.Location.Y + dY);
			this.btnCancel.Location = new Point(this.btnCancel.Location.X, this.btnCancel.Location.Y + dY);
			this.ResumeLayout(false);
		}

		private void btn_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void ConnectionErrorForm_Closed(object sender, EventArgs e)
		{
			// The form disposes itself on close, so each instance can be shown only once.
			this.Dispose(true);
		}

		/// <summary>
		/// Data holds the caption, the message and the detail text, in that order; each may be
		/// left out or empty.
		/// </summary>
		public override IDialogResultExt Show(IWin32Window oWner, TypeIcon iCon, params Object[] Data)
		{
			if(Data.Length > 0 && !StringUtils.IsEmpty((String)Data[0]))
				this.Text = (String)Data[0];

			if(Data.Length > 1 && !StringUtils.IsEmpty((String)Data[1]))
			{
				this.ResizeTextControl((String)Data[1], this.lblMessage);
				this.lblMessage.Text = (String)Data[1];
			}

			if(Data.Length > 2 && !StringUtils.IsEmpty((String)Data[2]))
				this.ShowDetail((String)Data[2]);

			Bitmap bmp = null;
			if(iCon.Equals(TypeIcon.Error))
				bmp = NorvaLor.Resources.Message_Window_Error;
			if(iCon.Equals(TypeIcon.Warning))
				bmp = NorvaLor.Resources.Message_Window_Warning;
			if(iCon.Equals(TypeIcon.Info))
				bmp = NorvaLor.Resources.Message_Window_Message;
			if (bmp != null)
				this.pctrBox.Image = bmp;

			// Centers on the owner when it is a visible Form or any window that is not a Form.
			if((oWner != null && (oWner as Form) != null && (oWner as Form).Visible)
				|| (oWner != null && (oWner as Form) == null))
				this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;

			((DialogResultExt<Object>)this.dResult).DialogResult = this.ShowDialog(oWner);
			return this.dResult;
		}
	}
}
