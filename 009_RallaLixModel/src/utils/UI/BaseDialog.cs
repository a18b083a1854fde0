/*
 * Provides a fixed-size OK/Cancel dialog base with a stretched sidebar picture on the left and a
 * content panel on the right, which derived dialogs fill. Form events and button clicks go through
 * private handlers into protected virtual hooks (OnLoad, OnClickOk, OnClickCancel, OnClosing,
 * OnClosed), so subclasses override the hooks rather than subscribe to events. Show runs the form
 * modally and wraps the DialogResult in a DialogResultExt whose extended result is null.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RallaLix.Model.Properties;
using NorvaLor;

namespace RallaLix.Model.utils.UI
{
	/// <summary>
	/// BaseDialog - родительское окно для диалогов приложения
	/// </summary>
	public class BaseDialog : System.Windows.Forms.Form, IBaseWindow
	{
		protected System.Windows.Forms.Button btnCancel;
		protected System.Windows.Forms.Button btnNext;
		protected System.Windows.Forms.GroupBox grpBxMain;
		protected System.Windows.Forms.PictureBox pboxSidebar;
		protected System.Windows.Forms.Panel pnlMain;
		protected System.ComponentModel.Container components;

		public BaseDialog()
		{
			InitializeComponent();
			// LoadResources assigns the sidebar image to pboxSidebar, so it must run after
			// InitializeComponent has created the controls.
			LoadResources();
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc (ref m);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			switch((int)e.KeyChar)
			{
				// Character 27 is Escape; KeyPreview is set to true in InitializeComponent, so the
				// form sees the key even when a child control has focus.
				case (int)27:
					Close();
					break;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnNext = new System.Windows.Forms.Button();
			this.grpBxMain = new System.Windows.Forms.GroupBox();
			this.pboxSidebar = new System.Windows.Forms.PictureBox();
			this.pnlMain = new System.Windows.Forms.Panel();
			this.grpBxMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pboxSidebar)).BeginInit();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.CausesValidation = false;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(345, 276);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(62, 20);
			this.btnCancel.TabIndex = 60;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancelClick);
			// 
			// btnNext
			// 
			this.btnNext.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnNext.Location = new System.Drawing.Point(272, 276);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(62, 20);
			this.btnNext.TabIndex = 50;
			this.btnNext.Text = "OK";
			this.btnNext.Click += new System.EventHandler(this.btnOkClick);
			// 
			// grpBxMain
			// 
			this.grpBxMain.Controls.Add(this.pboxSidebar);
			this.grpBxMain.Controls.Add(this.pnlMain);
			this.grpBxMain.Location = new System.Drawing.Point(-3, -17);
			this.grpBxMain.Name = "grpBxMain";
			this.grpBxMain.Size = new System.Drawing.Size(430, 280);
			this.grpBxMain.TabIndex = 14;
			this.grpBxMain.TabStop = false;
			// 
			// pboxSidebar
			// 
			this.pboxSidebar.BackColor = System.Drawing.SystemColors.Control;
			this.pboxSidebar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pboxSidebar.Location = new System.Drawing.Point(3, 16);
			this.pboxSidebar.Name = "pboxSidebar";
			this.pboxSidebar.Size = new System.Drawing.Size(85, 261);
			this.pboxSidebar.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pboxSidebar.TabIndex = 2;
			this.pboxSidebar.TabStop = false;
			// 
			// pnlMain
			// 
			this.pnlMain.Dock = System.Windows.Forms.DockStyle.Right;
			this.pnlMain.Location = new System.Drawing.Point(88, 16);
			this.pnlMain.Name = "pnlMain";
			this.pnlMain.Size = new System.Drawing.Size(339, 261);
			this.pnlMain.TabIndex = 0;
			// 
			// BaseDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(420, 306);
			this.Controls.Add(this.grpBxMain);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnNext);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BaseDialog";
			this.Load += new System.EventHandler(this.FormLoad);
			this.Closed += new System.EventHandler(this.FormClosed);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormClosing);
			this.grpBxMain.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pboxSidebar)).EndInit();
			this.ResumeLayout(false);

		}



		private void LoadResources()
		{
			pboxSidebar.Image = NorvaLor.Resources.Dialog_Box_Picture_Dialog;

			// The icon is replaced only when the configuration singleton exists; otherwise the
			// form keeps its default icon.
			if (Configuration.Instance!=null)
			{
				this.Icon = Configuration.Instance.GetIconNewSize(NorvaLor.Resources.logged,Settings.Default.LOGGEDIN_ICON_16);
			}
		}

		/// <summary>
		/// Срабатывает при нажатии на кнопку Ok
		/// </summary>
		protected virtual void OnClickOk()
		{
			// The OK button has no DialogResult of its own, so closing a modal form this way makes
			// ShowDialog return Cancel unless an override sets DialogResult before calling this.
			Close ();
		}

		/// <summary>
		/// Срабатывает при нажатии на кнопку Cancel
		/// </summary>
		protected virtual void OnClickCancel()
		{
			Close ();
		}

		/// <summary>
		/// Срабатывает при загрузке окна
		/// </summary>
		protected virtual void OnLoad()
		{
			return;
		}

		/// <summary>
		/// Срабатывает после закрытия окна
		/// </summary>
		protected virtual void OnClosed()
		{
			return;
		}

		/// <summary>
		/// Срабатывает перед закрытием окна
		/// </summary>
		protected virtual bool OnClosing()
		{
			return true;
		}

		private void btnOkClick(object sender, System.EventArgs e)
		{
			OnClickOk();
		}

		private void FormLoad(object sender, System.EventArgs e)
		{
			OnLoad();
		}

		private void btnCancelClick(object sender, System.EventArgs e)
		{
			OnClickCancel();
		}

		private void FormClosed(object sender, System.EventArgs e)
		{
			OnClosed();
		}

		private void FormClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// OnClosing returns true to allow closing, so its negation becomes Cancel; an override
			// that returns false keeps the dialog open, even after OK or Cancel, because both of
			// those call Close.
			e.Cancel = !OnClosing();
		}

		#region IBaseWIndow Members

		/// <summary>
		/// Show Формы
		/// </summary>
		/// <param name="oWner">Владелец окна</param>
		/// <param name="iCon">Тип иконки</param>
		/// <param name="Date">Дополнительные аргументы</param>
		/// <returns>FirstResult - DialogResult 
		/// SecondResult - null</returns>
		public virtual IDialogResultExt Show(System.Windows.Forms.IWin32Window oWner, TypeIcon iCon, params Object[] Date)
		{
			// ShowDialog blocks until the form closes. The iCon and Date arguments are ignored
			// here, and the extended result is always null.
			return new DialogResultExt<Object>(this.ShowDialog(oWner), null);
		}

		private EventHandler safetyWindowEvent;
		public virtual event System.EventHandler SafetyWindowEvent
		{
			add { safetyWindowEvent += value; }
			remove { safetyWindowEvent -= value; }
		}

		#endregion
	}
}
