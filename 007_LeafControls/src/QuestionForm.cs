/*
 * A modal Yes/No question dialog. Show reads the caption, message and optional button captions
 * from Data by position, picks an icon from TypeIcon, then runs ShowDialog and wraps the result in
 * the DialogResultExt held in dResult. Long button captions go through DisplaceButton, which
 * widens both buttons and keeps them right-aligned. The Closed handler calls Dispose(true), so a
 * form that has been shown and closed is already disposed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

using RallaLix.Model.utils;
using RallaLix.Model.utils.UI;

namespace Leaf.Controls
{
	/// <summary>
	/// Summary description for QuestionForm.
	/// </summary>
	public sealed class QuestionForm : BaseMsgForm
	{
		const int			maxHeightWindow = 128;
		const int			maxWidthWindow = 650;
		
		private System.Windows.Forms.Button btnYes;
		private System.Windows.Forms.PictureBox pctrBox;
		private System.Windows.Forms.Button btnNo;
		/// <summary>
		/// A borderless, read-only, multiline TextBox shows the message, so a long text can scroll
		/// once NewSize turns on its vertical scrollbar.
		/// </summary>
		private TextBox							lblMessage;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		public QuestionForm()
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();
			// Runs after InitializeComponent because it replaces the designer caption "Leaf" and
			// sets the window icon.
			this.LoadResources();
			
			// Show casts dResult back to DialogResultExt<object>, so it must hold that exact type.
			this.dResult = new DialogResultExt<object>();
		}
		
		#region Windows API
		protected override void WndProc(ref Message m)
		{			
			base.WndProc (ref m);
		}

		#endregion
		
		protected override void OnKeyPress (KeyPressEventArgs e)
		{
			// KeyPreview is set in the designer, so Escape reaches the form even while a button
			// has focus. Closing a modal form this way, with no button DialogResult, makes
			// ShowDialog return Cancel.
			if((int)e.KeyChar == (int)Keys.Escape)
				this.Close();
		}
    
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			this.Closed -= new System.EventHandler(this.QuestionForm_Closed);
			this.btnYes.Click -= new EventHandler(this.btn_Click);
			this.btnNo.Click -= new EventHandler(this.btn_Click);

			if(disposing && this.components != null)
				this.components.Dispose();
				
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(QuestionForm));
            this.btnYes = new System.Windows.Forms.Button();
            this.pctrBox = new System.Windows.Forms.PictureBox();
            this.btnNo = new System.Windows.Forms.Button();
            this.lblMessage = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnYes
            // 
            this.btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnYes.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnYes.Location = new System.Drawing.Point(118, 70);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(62, 20);
            this.btnYes.TabIndex = 10;
            this.btnYes.Text = "Yes";
            this.btnYes.Click += new System.EventHandler(this.btn_Click);
            // 
            // pctrBox
            // 
            this.pctrBox.Location = new System.Drawing.Point(8, 7);
            this.pctrBox.Name = "pctrBox";
            this.pctrBox.Size = new System.Drawing.Size(32, 32);
            this.pctrBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pctrBox.TabIndex = 9;
            this.pctrBox.TabStop = false;
            // 
            // btnNo
            // 
            this.btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnNo.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnNo.Location = new System.Drawing.Point(182, 70);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(62, 20);
            this.btnNo.TabIndex = 8;
            this.btnNo.Text = "No";
            this.btnNo.Click += new System.EventHandler(this.btn_Click);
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
            this.lblMessage.TabIndex = 11;
            this.lblMessage.Text = "";
            // 
            // QuestionForm
            // 
            this.AcceptButton = this.btnYes;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(249, 96);
            this.ControlBox = false;
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.pctrBox);
            this.Controls.Add(this.btnNo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.Name = "QuestionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Leaf";
            this.ShowInTaskbar = true;
            this.Closed += new System.EventHandler(this.QuestionForm_Closed);
            this.ResumeLayout(false);

		}
		#endregion
		
		/// <summary>
		/// The caption comes from settings when they are available; the icon is fetched at the
		/// configured logged-in size.
		/// </summary>
		private void LoadResources()
		{
			if (NorvaLor.Properties.Settings.Default != null)
				this.Text = NorvaLor.Properties.Settings.Default.DEFAULT_CAPTION;
				
			System.Drawing.Icon loggedIcon = Configuration.Instance.GetIconNewSize(NorvaLor.Resources.logged, RallaLix.Model.Properties.Settings.Default.LOGGEDIN_ICON_16);
			this.Icon = loggedIcon;
							
		}
		
		protected override void NewSize(Size newSize)
		{
			// The width gain is measured against the message box's current width before anything
			// changes. Example: box 200, requested 350 gives a delta of 150, so the buttons move
			// to 268 and 332.
			int delta = newSize.Width - lblMessage.Width;
			this.SuspendLayout();
			
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			// Restoring the designer size first makes the delta apply to the base layout rather
			// than to an earlier resize.
			this.ClientSize = new System.Drawing.Size(249, 96);
			
			lblMessage.Width = newSize.Width;
			// The dialog height is never changed; a message taller than the box gets a scrollbar
			// instead.
			if (lblMessage.Height < newSize.Height)
				lblMessage.ScrollBars = ScrollBars.Vertical;
			
			this.Width += delta;
			
			this.btnNo.Location = new System.Drawing.Point(182 + delta, 70);
			this.btnYes.Location = new System.Drawing.Point(118 + delta, 70);
			this.ResumeLayout(false);
		}
		
		
		/// <summary>
		/// Gives both buttons the width of the wider measured caption plus 6, then shifts them so
		/// the right edge of No and the gap between them stay put. Example: widths 62 to 86 (growth
		/// 24): No moves 182 to 158, keeping its right edge at 244. Yes moves 118 to 94, then to
		/// 70, leaving a 2-pixel gap.
		/// </summary>
		private void DisplaceButton(string yestxt, string notxt)
		{
			Graphics grfx_y = this.btnYes.CreateGraphics();
			Graphics grfx_n = this.btnNo.CreateGraphics();
			
			Size szYes = this.btnYes.Size;
			SizeF socia = (SizeF)this.btnNo.Size;
			// Captions are measured with each button's own font.
			SizeF strSz_y = grfx_y.MeasureString(yestxt, this.btnYes.Font);
			SizeF strSz_n = grfx_n.MeasureString(notxt, this.btnNo.Font);
			
			this.btnYes.Text = yestxt;
			this.btnNo.Text = notxt;

			if(strSz_y.Width >= strSz_n.Width)
			{
				// displace the buttons and resize.
				this.btnYes.Width = Convert.ToInt32(strSz_y.Width)+6;
				this.btnNo.Width = Convert.ToInt32(strSz_y.Width)+6;
				
				this.btnNo.Location = new System.Drawing.Point(this.btnNo.Location.X + (int)((float)socia.Width - this.btnNo.Size.Width),this.btnNo.Location.Y);
				this.btnYes.Location = new System.Drawing.Point(this.btnYes.Location.X + (int)((float)socia.Width - this.btnNo.Size.Width),this.btnYes.Location.Y);
				
				this.btnYes.Location = new System.Drawing.Point(this.btnYes.Location.X + (szYes.Width - this.btnYes.Size.Width),this.btnYes.Location.Y);
			}

			// Equal widths are handled by the first branch, so exactly one branch runs.
			if(strSz_y.Width < strSz_n.Width)
			{
				// displace the buttons and resize.
				this.btnYes.Width = Convert.ToInt32(strSz_n.Width)+6;
				this.btnNo.Width = Convert.ToInt32(strSz_n.Width)+6;
				
				this.btnNo.Location = new System.Drawing.Point(this.btnNo.Location.X + (int)((float)socia.Width - this.btnNo.Size.Width),this.btnNo.Location.Y);
				this.btnYes.Location = new System.Drawing.Point(this.btnYes.Location.X + (int)((float)socia.Width - this.btnNo.Size.Width),this.btnYes.Location.Y);
				
				this.btnYes.Location = new System.Drawing.Point(this.btnYes.Location.X + (szYes.Width - this.btnYes.Size.Width),this.btnYes.Location.Y);
			}
		}
		
		#region Events
		private void btn_Click(object sender, System.EventArgs e)
		{
			// Each button has a DialogResult set in the designer, so ShowDialog returns Yes or No.
			this.Close();
		}

		private void QuestionForm_Closed(object sender, System.EventArgs e)
		{
			Dispose(true);
		}

		#endregion
		
		public override IDialogResultExt Show(IWin32Window oWner, TypeIcon iCon, params object[] Data)
		{
			// Data layout: [0] caption, [1] message, [2] and [3] Yes/No captions. Empty entries
			// keep the defaults.
			if(Data.Length > 0 && !StringUtils.IsEmpty((string)Data[0]))
				this.Text = (string)Data[0];
				
			if(Data.Length > 1 && !StringUtils.IsEmpty((string)Data[1]))
			{
				ResizeTextControl((string)Data[1], this.lblMessage);
				this.lblMessage.Text = (string)Data[1];
			}
							
			Bitmap icon = null;
			// Any other icon type leaves the picture box unchanged.
			if(iCon.Equals(TypeIcon.Question))
				icon = NorvaLor.Resources.Message_Window_Question;
			if(iCon.Equals(TypeIcon.Error))
				icon = NorvaLor.Resources.Message_Window_Error;
			if(iCon.Equals(TypeIcon.Info))
				icon = NorvaLor.Resources.Message_Window_Message;
			
			if(icon != null)
				this.pctrBox.Image = icon;
											
			// The button captions are applied only when both are present and non-empty.
			if(Data.Length > 3 && !StringUtils.IsEmpty((string)Data[2]) && !StringUtils.IsEmpty((string)Data[3]))
				DisplaceButton((string)Data[2], (string)Data[3]);
			
			// Centers on the owner when it is a visible Form or any non-Form window; otherwise the
			// designer's CenterScreen is kept.
			if((oWner != null && oWner is Form && ((Form)oWner).Visible) || (oWner != null && !(oWner is Form)))
				this.StartPosition = FormStartPosition.CenterParent;

			((DialogResultExt<object>)this.dResult).DialogResult = this.ShowDialog(oWner);
			
			return (DialogResultExt<object>)this.dResult;
		}
		

	}
}
