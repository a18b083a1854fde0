/*
 * Shows a modal message dialog with a caption, a read-only message box, an icon image and one
 * button. Show takes the caption and message from its params array and picks the image from the
 * TypeIcon value. It may centre or relabel the button, then runs ShowDialog and stores the result
 * in the dResult object the constructor created. Closing by the button, Escape or the window frame
 * raises Closed, whose handler disposes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using RallaLix.Model.utils.UI;
using RallaLix.Model.Properties;
using RallaLix.Model.utils;
using NorvaLor.Properties;
using NorvaLor;
using Microsoft.Win32;

namespace Leaf.Controls
{
	public class MessageForm : BaseMsgForm
	{
		private TextBox lblMessage;
		private PictureBox pctrBox;
		private Button btnCancel;	

		public MessageForm()
		{						
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.LoadResources();
			// dResult must exist before Show casts it to DialogResultExt<Object> and sets its
			// DialogResult.
			this.dResult = new DialogResultExt<Object>();
		}
		
		protected override void WndProc(ref Message m)
		{
			base.WndProc (ref m);
		}
		
		/// <summary>
		/// KeyPreview is true, so the form sees keys before its controls; character 27 is Escape,
		/// which closes the dialog.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if(e.KeyChar == 27) 
				this.Close();
		}

		protected override void Dispose(bool disposing)
		{			
			// Detaches the handlers attached in InitializeComponent.
			this.btnCancel.Click -= new EventHandler(this.btnCancel_Click);
			this.Closed		     -= new EventHandler(this.MessageForm_Closed);
			base.Dispose (disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ResourceManager resources = new System.Resources.ResourceManager(typeof(MessageForm));
			this.lblMessage = new System.Windows.Forms.TextBox();
			this.pctrBox = new System.Windows.Forms.PictureBox();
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
			this.lblMessage.TabIndex = 6;
			this.lblMessage.Text = "";
			// 
			// pctrBox
			// 
			
			this.pctrBox.Location = new System.Drawing.Point(4, 7);
			this.pctrBox.Name = "pctrBox";
			this.pctrBox.Size = new System.Drawing.Size(32, 32);
			this.pctrBox.SizeMode = PictureBoxSizeMode.StretchImage;
			this.pctrBox.TabIndex = 5;
			this.pctrBox.TabStop = false;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle	 = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location		 = new System.Drawing.Point(181, 68);
			this.btnCancel.Name			 = "btnCancel";
			this.btnCancel.Size			 = new System.Drawing.Size(62, 20);
			this.btnCancel.TabIndex      = 4;
			this.btnCancel.Text		     = "OK";
			this.btnCancel.Click		+= new EventHandler(this.btnCancel_Click);
			
			// 
			// MessageForm
			//
			this.AcceptButton		 = this.btnCancel;
			this.AutoScaleBaseSize	 = new System.Drawing.Size(5, 13);
			this.ClientSize			 = new System.Drawing.Size(249, 96);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.pctrBox);						
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle	 = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview			 = true;			
			this.MaximizeBox		 = false;
			this.MinimizeBox		 = false;			
			this.Name				 = "MessageForm";			
			this.ShowInTaskbar		 = true;
			this.StartPosition		 = System.Windows.Forms.FormStartPosition.CenterScreen;

			this.Closed				+= new EventHandler(this.MessageForm_Closed);
			this.ResumeLayout(false);
		}
		#endregion

		#region "Public Methods"
		private void LoadResources()
		{
			// The caption comes from settings only when Settings.Default is not null; otherwise
			// the form keeps an empty caption.
			if (NorvaLor.Properties.Settings.Default != null)
				this.Text	= NorvaLor.Properties.Settings.Default.DEFAULT_CAPTION;

			this.Icon  = RallaLix.Model.utils.Configuration.Instance.GetIconNewSize(NorvaLor.Resources.logged, 
										  RallaLix.Model.Properties.Settings.Default.LOGGEDIN_ICON_16);
		}
		#endregion

		#region "Overridden Methods"
		protected override void NewSize(Size newSize)
		{
			// With a 200-wide label and newSize.Width 300, dX is 100: the label becomes 300 wide,
			// the form grows by 100 and the button moves to x 281, keeping its gap from the right
			// edge.
			int dX = newSize.Width - this.lblMessage.Width;
            this.SuspendLayout();

			this.lblMessage.Width = newSize.Width;
			// The label height is never changed, so text taller than the label gets a vertical
			// scroll bar instead.
			if(this.lblMessage.Height < newSize.Height)
				this.lblMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;

			this.Width			  += dX;
			this.btnCancel.Location = new Point(181 + dX, 70);
			this.ResumeLayout(false);
		}

		private void CenterButton()
		{
			// Integer halves: a client width of 249 and a button width of 62 give x = 124 − 31 =
			// 93.
			this.btnCancel.Location	= new Point(Convert.ToInt32(this.ClientSize.Width/2) - Convert.ToInt32(this.btnCancel.Size.Width/2), 
				this.btnCancel.Location.Y);
		}

		private void CenterButton(string text)
		{
			Graphics grp = this.btnCancel.CreateGraphics();
            SizeF oSize  = grp.MeasureString(text, this.btnCancel.Font);
			// The button is sized to the measured text plus 6 pixels, then centred the same way as
			// the overload without text.
			this.btnCancel.Width = Convert.ToInt32(oSize.Width) + 6;
			this.btnCancel.Text		= text;
			this.btnCancel.Location	= new Point(Convert.ToInt32(this.ClientSize.Width/2) - Convert.ToInt32(this.btnCancel.Size.Width/2), 
				this.btnCancel.Location.Y);
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void MessageForm_Closed(object sender, EventArgs e)
		{
			this.Dispose(true);
		}

		/// <summary>
		/// Overload of implement BaseMsgForm
		/// </summary>
		/// <param name="oWner">owner window</param>
		/// <param name="iCon">icon type</param>
		/// <param name="Data">caption and message text</param>
		/// <returns>dialog result</returns>
		public override IDialogResultExt Show(IWin32Window oWner, TypeIcon iCon, params Object[] Data)
		{
			// Data[0] is the caption and Data[1] the message; each is applied only when present
			// and not empty, and a non-string element makes the cast throw InvalidCastException.
			if(Data.Length > 0 && !StringUtils.IsEmpty((String)Data[0]))
				this.Text	= (String)Data[0];

			if(Data.Length > 1 && !StringUtils.IsEmpty((String)Data[1])) 
			{
				this.ResizeTextControl((String)Data[1], this.lblMessage);
				this.lblMessage.Text= (String)Data[1];
			}

			Bitmap bmp = null;
			// The checks are independent; Restart reuses the error image and also resizes and
			// relabels the button.
			if(iCon.Equals(TypeIcon.Warning))
				bmp = NorvaLor.Resources.Message_Window_Warning;

			if(iCon.Equals(TypeIcon.InformationIcon))
				bmp = NorvaLor.Resources.Message_Window_Message;

			if(iCon.Equals(TypeIcon.MessageError))
				bmp = NorvaLor.Resources.Message_Window_Error;

			if(iCon.Equals(TypeIcon.Modal)) 
			{
				this.CenterButton();
				bmp = NorvaLor.Resources.PopUp_Window_Picture_leaf;
			}
			if(iCon.Equals(TypeIcon.Restart))
			{
				this.CenterButton(RallaLix.Model.Properties.Settings.Default.RESTART_MSG_BTN_NAME);
				bmp = NorvaLor.Resources.Message_Window_Error;
			}				
			if (bmp	!= null)
				this.pctrBox.Image = bmp;

			// Centres on the owner when the owner is a visible Form or any non-Form window; a null
			// owner or a hidden Form keeps CenterScreen.
			if((oWner != null && (oWner as Form) != null && (oWner as Form).Visible)
				|| (oWner != null && (oWner as Form) == null))
				this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;

			((DialogResultExt<Object>)this.dResult).DialogResult = this.ShowDialog(oWner);
			return this.dResult;
		}
		#endregion
	}		
}
