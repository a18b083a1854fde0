/*
 * Presents a chat window for one conversation between an owner contact and a partner contact, with
 * a read-only transcript above a splitter and a formatted input box below. Outgoing text goes from
 * Send to the IMWindow parent and is echoed into the transcript through SetText. Incoming text
 * arrives through SetMessage, which marshals onto the UI thread with Invoke. The HistoryForm built
 * in the constructor holds both contacts and records every appended message, so it must exist
 * before the window is shown. Window messages drive setup and teardown: showing the window fills
 * the font combos and enables input, and closing notifies the parent first.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Text;

using RallaLix.Model;
using RallaLix.Model.utils.UI;
using RallaLix.Model.utils;

using NorvaLor;
using LeafMessenger.windows.controls;
using LeafMessenger.tools;

namespace LeafMessenger.windows
{
	public class MessengerForm : Form
	{
		/// <summary>
		/// Minimum client width, kept by every MinimumSize update including the one made when the
		/// splitter moves.
		/// </summary>
		private const int MinWidth = 335;
		/// <summary>
		/// Starting minimum height; splitterBottom_SplitterMoved recomputes the minimum height
		/// after each drag.
		/// </summary>
		private const int DefMinHeight = 232;

		/// <summary>
		/// Mirrors the Activated and Deactivate events and is exposed through IsActive.
		/// </summary>
		private bool isActive = false;
		/// <summary>
		/// When false, the window is shown without activation and repositioned through
		/// SetWindowPosHelper on each WM_SHOWWINDOW.
		/// </summary>
		private bool isBottom = true;

		/// <summary>
		/// Signature matches Enable so that EnableRichBox can pass it to Invoke.
		/// </summary>
		private delegate void EnableDelegate(bool enable);
		/// <summary>
		/// Signature matches SetText so that SetMessage can pass it to Invoke.
		/// </summary>
		private delegate void SendDelegate(IContact cont, string message);

		private IMWindow parent;
		private HistoryForm historyDlg;
		/// <summary>
		/// Network id passed unchanged to parent.Send with every outgoing message.
		/// </summary>
		private string netId = string.Empty;

		#region [      Component Designer variables      ]

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel pnlHolder;
		private System.Windows.Forms.Panel pnlBottom;
		private System.Windows.Forms.Panel pnlTop;
		private System.Windows.Forms.Panel pnlButtons;
		private System.Windows.Forms.Panel pnlBottomTools;
		private System.Windows.Forms.Panel pnlTopTools;
		private System.Windows.Forms.Splitter splitterBottom;
		private System.Windows.Forms.Button btnSend;
		private System.Windows.Forms.ContextMenu tlbMenu;
		private System.Windows.Forms.MenuItem miCon_Font;
		private System.Windows.Forms.MenuItem miCon_Separator1;
		private System.Windows.Forms.MenuItem miCon_Color;
		private System.Windows.Forms.Label lblEmail;
		private System.Windows.Forms.MainMenu mainMenu;
		private MenuItemExt miConvr;
		private MenuItemExt miEdit;
		private MenuItemExt miView;
		private MenuItemExt miSend;
		private MenuItemExt miSeparator1;
		private Leaf.Components.Controls.PanelExt pnlHtxtRead;
		private System.Windows.Forms.RichTextBox txtRead;
		private Leaf.Components.Controls.PanelExt pnlHtxtWrite;
		private System.Windows.Forms.RichTextBox txtWrite;
		private MenuItemExt miExit;
		private MenuItemExt miUndo;
		private MenuItemExt miRedo;
		private MenuItemExt miSeparator2;
		private MenuItemExt miCopy;
		private MenuItemExt miPaste;
		private MenuItemExt miHistory;
		private System.Windows.Forms.ComboBox cbFont;
		private System.Windows.Forms.ComboBox cbFSize;
		private System.Windows.Forms.ToolBar toolBar;
		private System.Windows.Forms.ToolBarButton btnFBold;
		private System.Windows.Forms.ToolBarButton btnFItalic;
		private System.Windows.Forms.ToolBarButton btnFUnderline;
		private System.Windows.Forms.ToolBarButton btnSeparator1;
		private System.Windows.Forms.ToolBarButton btnFColor;
		private System.Windows.Forms.ToolBarButton btnBColor;
		private System.Windows.Forms.ToolBarButton btnSeparator2;
		private System.Windows.Forms.Label lblLastReceivedDate;
		private System.Windows.Forms.ImageList imlTlbBar;
		private System.Windows.Forms.ToolTip toolTip;

		#endregion

		private MessengerForm(IMWindow parent, string netId, IContact contact, IContact owner, bool isBottom)
		{
			// Created before InitializeComponent because LoadWindow and Enable read its Partner
			// and Owner contacts as soon as the window is shown.
			historyDlg = new HistoryForm(contact, owner);
			this.parent = parent;
			this.isBottom = isBottom;
			this.netId = netId;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Runs after InitializeComponent because it sets properties on controls created there.
			InitializeCustom();

			// Adds the toolbar images only after the image list exists, so the ImageIndex values
			// it assigns point at loaded images.
			LoadResources();
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			// Close and end-session messages are handled before base.WndProc, so the parent is
			// told while the form still exists.
			switch (m.Msg)
			{
				case (int)WinMsgs.WM_QUERYENDSESSION:
				case (int)WinMsgs.WM_ENDSESSION:
				case (int)WinMsgs.WM_CLOSE:
					PreCloseForm();
					break;

				case (int)WinMsgs.WM_SHOWWINDOW:
					// Repeats on every WM_SHOWWINDOW, so the font lists are rebuilt and the
					// controls re-enabled each time the window is shown.
					LoadWindow();
					break;
			}
			base.WndProc (ref m);

			// The restore command is checked after base.WndProc, once the window is restored, so
			// focus can move back to the input box.
			switch (m.Msg)
			{
				case (int)WinMsgs.WM_SYSCOMMAND:
					if (m.WParam.ToInt32() == (int)WinMsgs.SC_RESTORE)
					{
						WRestore();
					}
					break;
			}
		}
		protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
		{
			switch (e.KeyChar)
			{
				// ASCII 27 is Escape; KeyPreview is set, so the form sees it even while a child
				// control has focus.
				case (char)27:
					this.Close();
					break;
			}
		}
		protected override void Dispose( bool disposing )
		{
			// Detaches every handler attached in InitializeComponent and the form events before
			// the components are disposed.
			btnSend.Click -= new System.EventHandler(btn_Click);
			splitterBottom.SplitterMoved -= new System.Windows.Forms.SplitterEventHandler(this.splitterBottom_SplitterMoved);
			txtWrite.TextChanged -= new System.EventHandler(txtWrite_TextChanged);
			miSend.Click -= new System.EventHandler(this.menu_Click);
			miExit.Click -= new System.EventHandler(this.menu_Click);
			miHistory.Click -= new System.EventHandler(this.menu_Click);
			miPaste.Click -= new System.EventHandler(this.menu_Click);
			miCopy.Click -= new System.EventHandler(this.menu_Click);
			miUndo.Click -= new System.EventHandler(this.menu_Click);
			cbFSize.SelectedIndexChanged -= new System.EventHandler(this.cbFSize_SelectedIndexChanged);
			cbFont.SelectedIndexChanged -= new System.EventHandler(this.cbFont_SelectedIndexChanged);
			toolBar.ButtonClick -= new System.Windows.Forms.ToolBarButtonClickEventHandler(toolBar_ButtonClick);
			Activated -= new System.EventHandler(MessengerForm_Activated);
			Deactivate -= new System.EventHandler(MessengerForm_Deactivate);

			if( disposing )
			{
				if (components != null) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region [               Windows Form Designer generated code               ]

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MessengerForm));
			this.pnlHolder = new System.Windows.Forms.Panel();
			this.pnlTop = new System.Windows.Forms.Panel();
			this.pnlHtxtRead = new Leaf.Components.Controls.PanelExt();
			this.txtRead = new System.Windows.Forms.RichTextBox();
			this.pnlTopTools = new System.Windows.Forms.Panel();
			this.lblEmail = new System.Windows.Forms.Label();
			this.splitterBottom = new System.Windows.Forms.Splitter();
			this.pnlBottom = new System.Windows.Forms.Panel();
			this.pnlHtxtWrite = new Leaf.Components.Controls.PanelExt();
			this.txtWrite = new System.Windows.Forms.RichTextBox();
			this.pnlButtons = new System.Windows.Forms.Panel();
			this.btnSend = new System.Windows.Forms.Button();
			this.pnlBottomTools = new System.Windows.Forms.Panel();
			this.cbFSize = new System.Windows.Forms.ComboBox();
			this.cbFont = new System.Windows.Forms.ComboBox();
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.btnFBold = new System.Windows.Forms.ToolBarButton();
			this.btnFItalic = new System.Windows.Forms.ToolBarButton();
			this.btnFUnderline = new System.Windows.Forms.ToolBarButton();
			this.btnSeparator1 = new System.Windows.Forms.ToolBarButton();
			this.btnFColor = new System.Windows.Forms.ToolBarButton();
			this.btnBColor = new System.Windows.Forms.ToolBarButton();
			this.btnSeparator2 = new System.Windows.Forms.ToolBarButton();
			this.imlTlbBar = new System.Windows.Forms.ImageList(this.components);
			this.tlbMenu = new System.Windows.Forms.ContextMenu();
			this.miCon_Font = new System.Windows.Forms.MenuItem();
			this.miCon_Separator1 = new System.Windows.Forms.MenuItem();
			this.miCon_Color = new System.Windows.Forms.MenuItem();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.miConvr = new LeafMessenger.windows.controls.MenuItemExt();
			this.miSend = new LeafMessenger.windows.controls.MenuItemExt();
			this.miSeparator1 = new LeafMessenger.windows.controls.MenuItemExt();
			this.miExit = new LeafMessenger.windows.controls.MenuItemExt();
			this.miEdit = new LeafMessenger.windows.controls.MenuItemExt();
			this.miUndo = new LeafMessenger.windows.controls.MenuItemExt();
			this.miRedo = new LeafMessenger.windows.controls.MenuItemExt();
			this.miSeparator2 = new LeafMessenger.windows.controls.MenuItemExt();
			this.miCopy = new LeafMessenger.windows.controls.MenuItemExt();
			this.miPaste = new LeafMessenger.windows.controls.MenuItemExt();
			this.miView = new LeafMessenger.windows.controls.MenuItemExt();
			this.miHistory = new LeafMessenger.windows.controls.MenuItemExt();
			this.lblLastReceivedDate = new System.Windows.Forms.Label();
			this.pnlHolder.SuspendLayout();
			this.pnlTop.SuspendLayout();
			this.pnlHtxtRead.SuspendLayout();
			this.pnlTopTools.SuspendLayout();
			this.pnlBottom.SuspendLayout();
			this.pnlHtxtWrite.SuspendLayout();
			this.pnlButtons.SuspendLayout();
			this.pnlBottomTools.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlHolder
			// 
			this.pnlHolder.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.pnlHolder.Controls.Add(this.pnlTop);
			this.pnlHolder.Controls.Add(this.splitterBottom);
			this.pnlHolder.Controls.Add(this.pnlBottom);
			this.pnlHolder.Location = new System.Drawing.Point(8, 0);
			this.pnlHolder.Name = "pnlHolder";
			this.pnlHolder.Size = new System.Drawing.Size(440, 247);
			this.pnlHolder.TabIndex = 0;
			// 
			// pnlTop
			// 
			this.pnlTop.Controls.Add(this.pnlHtxtRead);
			this.pnlTop.Controls.Add(this.pnlTopTools);
			this.pnlTop.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlTop.Location = new System.Drawing.Point(0, 0);
			this.pnlTop.Name = "pnlTop";
			this.pnlTop.Size = new System.Drawing.Size(440, 140);
			this.pnlTop.TabIndex = 3;
			// 
			// pnlHtxtRead
			// 
			this.pnlHtxtRead.Controls.Add(this.txtRead);
			this.pnlHtxtRead.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlHtxtRead.Location = new System.Drawing.Point(0, 25);
			this.pnlHtxtRead.Name = "pnlHtxtRead";
			this.pnlHtxtRead.Size = new System.Drawing.Size(440, 115);
			this.pnlHtxtRead.TabIndex = 1;
			// 
			// txtRead
			// 
			this.txtRead.BackColor = System.Drawing.SystemColors.Window;
			this.txtRead.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtRead.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtRead.Location = new System.Drawing.Point(0, 0);
			this.txtRead.Name = "txtRead";
			this.txtRead.ReadOnly = true;
			this.txtRead.Size = new System.Drawing.Size(440, 115);
			this.txtRead.TabIndex = 6;
			this.txtRead.Text = "";
			// 
			// pnlTopTools
			// 
			this.pnlTopTools.Controls.Add(this.lblEmail);
			this.pnlTopTools.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlTopTools.Location = new System.Drawing.Point(0, 0);
			this.pnlTopTools.Name = "pnlTopTools";
			this.pnlTopTools.Size = new System.Drawing.Size(440, 25);
			this.pnlTopTools.TabIndex = 0;
			// 
			// lblEmail
			// 
			this.lblEmail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblEmail.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lblEmail.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblEmail.Location = new System.Drawing.Point(2, 4);
			this.lblEmail.Name = "lblEmail";
			this.lblEmail.Size = new System.Drawing.Size(396, 16);
			this.lblEmail.TabIndex = 0;
			this.lblEmail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// splitterBottom
			// 
			this.splitterBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitterBottom.Location = new System.Drawing.Point(0, 140);
			this.splitterBottom.MinExtra = 50;
			this.splitterBottom.MinSize = 100;
			this.splitterBottom.Name = "splitterBottom";
			this.splitterBottom.Size = new System.Drawing.Size(440, 3);
			this.splitterBottom.TabIndex = 2;
			this.splitterBottom.TabStop = false;
			this.splitterBottom.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitterBottom_SplitterMoved);
			// 
			// pnlBottom
			// 
			this.pnlBottom.Controls.Add(this.pnlHtxtWrite);
			this.pnlBottom.Controls.Add(this.pnlButtons);
			this.pnlBottom.Controls.Add(this.pnlBottomTools);
			this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlBottom.Location = new System.Drawing.Point(0, 143);
			this.pnlBottom.Name = "pnlBottom";
			this.pnlBottom.Size = new System.Drawing.Size(440, 104);
			this.pnlBottom.TabIndex = 1;
			// 
			// pnlHtxtWrite
			// 
			this.pnlHtxtWrite.Controls.Add(this.txtWrite);
			this.pnlHtxtWrite.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlHtxtWrite.Location = new System.Drawing.Point(0, 32);
			this.pnlHtxtWrite.Name = "pnlHtxtWrite";
			this.pnlHtxtWrite.Size = new System.Drawing.Size(388, 72);
			this.pnlHtxtWrite.TabIndex = 5;
			// 
			// txtWrite
			// 
			this.txtWrite.BackColor = System.Drawing.SystemColors.Window;
			this.txtWrite.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtWrite.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtWrite.Location = new System.Drawing.Point(0, 0);
			this.txtWrite.MaxLength = 255;
			this.txtWrite.Name = "txtWrite";
			this.txtWrite.Size = new System.Drawing.Size(388, 72);
			this.txtWrite.TabIndex = 2;
			this.txtWrite.Text = "";
			this.txtWrite.TextChanged += new System.EventHandler(this.txtWrite_TextChanged);
			// 
			// pnlButtons
			// 
			this.pnlButtons.BackColor = System.Drawing.SystemColors.Control;
			this.pnlButtons.Controls.Add(this.btnSend);
			this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Right;
			this.pnlButtons.Location = new System.Drawing.Point(388, 32);
			this.pnlButtons.Name = "pnlButtons";
			this.pnlButtons.Size = new System.Drawing.Size(52, 72);
			this.pnlButtons.TabIndex = 4;
			// 
			// btnSend
			// 
			this.btnSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSend.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSend.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.btnSend.Location = new System.Drawing.Point(4, 0);
			this.btnSend.Name = "btnSend";
			this.btnSend.Size = new System.Drawing.Size(48, 36);
			this.btnSend.TabIndex = 2;
			this.btnSend.Text = "Send";
			this.btnSend.Click += new System.EventHandler(this.btn_Click);
			// 
			// pnlBottomTools
			// 
			this.pnlBottomTools.Controls.Add(this.cbFSize);
			this.pnlBottomTools.Controls.Add(this.cbFont);
			this.pnlBottomTools.Controls.Add(this.toolBar);
			this.pnlBottomTools.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlBottomTools.Location = new System.Drawing.Point(0, 0);
			this.pnlBottomTools.Name = "pnlBottomTools";
			this.pnlBottomTools.Size = new System.Drawing.Size(440, 32);
			this.pnlBottomTools.TabIndex = 0;
			// 
			// cbFSize
			// 
			this.cbFSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFSize.Location = new System.Drawing.Point(270, 6);
			this.cbFSize.Name = "cbFSize";
			this.cbFSize.Size = new System.Drawing.Size(40, 21);
			this.cbFSize.TabIndex = 2;
			this.cbFSize.SelectedIndexChanged += new System.EventHandler(this.cbFSize_SelectedIndexChanged);
			// 
			// cbFont
			// 
			this.cbFont.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFont.Location = new System.Drawing.Point(160, 6);
			this.cbFont.Name = "cbFont";
			this.cbFont.Size = new System.Drawing.Size(109, 21);
			this.cbFont.TabIndex = 1;
			this.cbFont.SelectedIndexChanged += new System.EventHandler(this.cbFont_SelectedIndexChanged);
			// 
			// toolBar
			// 
			this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar.AutoSize = false;
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					   this.btnFBold,
																					   this.btnFItalic,
																					   this.btnFUnderline,
																					   this.btnSeparator1,
																					   this.btnFColor,
																					   this.btnBColor,
																					   this.btnSeparator2});
			this.toolBar.ButtonSize = new System.Drawing.Size(24, 24);
			this.toolBar.DropDownArrows = true;
			this.toolBar.ImageList = this.imlTlbBar;
			this.toolBar.Location = new System.Drawing.Point(0, 0);
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.Size = new System.Drawing.Size(440, 30);
			this.toolBar.TabIndex = 3;
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			// 
			// btnFBold
			// 
			this.btnFBold.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.btnFBold.Tag = "btnFBold";
			// 
			// btnFItalic
			// 
			this.btnFItalic.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.btnFItalic.Tag = "btnFItalic";
			// 
			// btnFUnderline
			// 
			this.btnFUnderline.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.btnFUnderline.Tag = "btnFUnderline";
			// 
			// btnSeparator1
			// 
			this.btnSeparator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// btnFColor
			// 
			this.btnFColor.Style = System.Windows.Forms.ToolBarButtonStyle.PushButton;
			this.btnFColor.Tag = "btnFColor";
			// 
			// btnBColor
			// 
			this.btnBColor.Style = System.Windows.Forms.ToolBarButtonStyle.PushButton;
			this.btnBColor.Tag = "btnBColor";
			// 
			// btnSeparator2
			// 
			this.btnSeparator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// miCon_Font
			// 
			this.miCon_Font.Index = -1;
			this.miCon_Font.Text = "";
			// 
			// miCon_Separator1
			// 
			this.miCon_Separator1.Index = -1;
			this.miCon_Separator1.Text = "";
			// 
			// miCon_Color
			// 
			this.miCon_Color.Index = -1;
			this.miCon_Color.Text = "";
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.miConvr,
																					 this.miEdit,
																					 this.miView});
			// 
			// miConvr
			// 
			this.miConvr.Index = 0;
			this.miConvr.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.miSend,
																					this.miSeparator1,
																					this.miExit});
			this.miConvr.Tag = null;
			this.miConvr.Text = "&Conversation";
			// 
			// miSend
			// 
			this.miSend.Index = 0;
			this.miSend.Tag = "miSend";
			this.miSend.Text = "&Send";
			this.miSend.Click += new System.EventHandler(this.menu_Click);
			// 
			// miSeparator1
			// 
			this.miSeparator1.Index = 1;
			this.miSeparator1.Tag = "miSeparator1";
			this.miSeparator1.Text = "-";
			// 
			// miExit
			// 
			this.miExit.Index = 2;
			this.miExit.Tag = "miExit";
			this.miExit.Text = "E&xit";
			this.miExit.Click += new System.EventHandler(this.menu_Click);
			// 
			// miEdit
			// 
			this.miEdit.Index = 1;
			this.miEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				   this.miUndo,
																				   this.miRedo,
																				   this.miSeparator2,
																				   this.miCopy,
																				   this.miPaste});
			this.miEdit.Tag = null;
			this.miEdit.Text = "&Edit";
			// 
			// miUndo
			// 
			this.miUndo.Index = 0;
			this.miUndo.Tag = "miUndo";
			this.miUndo.Text = "&Undo";
			this.miUndo.Click += new System.EventHandler(this.menu_Click);
			// 
			// miRedo
			// 
			this.miRedo.Index = 1;
			this.miRedo.Tag = "miRedo";
			this.miRedo.Text = "&Redo";
			this.miRedo.Click += new System.EventHandler(this.menu_Click);
			// 
			// miSeparator2
			// 
			this.miSeparator2.Index = 2;
			this.miSeparator2.Tag = "miSeparator2";
			this.miSeparator2.Text = "-";
			// 
			// miCopy
			// 
			this.miCopy.Index = 3;
			this.miCopy.Tag = "miCopy";
			this.miCopy.Text = "&Copy";
			this.miCopy.Click += new System.EventHandler(this.menu_Click);
			// 
			// miPaste
			// 
			this.miPaste.Index = 4;
			this.miPaste.Tag = "miPaste";
			this.miPaste.Text = "&Paste";
			this.miPaste.Click += new System.EventHandler(this.menu_Click);
			// 
			// miView
			// 
			this.miView.Index = 2;
			this.miView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				   this.miHistory});
			this.miView.Tag = null;
			this.miView.Text = "&View";
			// 
			// miHistory
			// 
			this.miHistory.Index = 0;
			this.miHistory.Tag = "miHistory";
			this.miHistory.Text = "&History";
			this.miHistory.Click += new System.EventHandler(this.menu_Click);
			// 
			// lblLastReceivedDate
			// 
			this.lblLastReceivedDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblLastReceivedDate.Location = new System.Drawing.Point(6, 249);
			this.lblLastReceivedDate.Name = "lblLastReceivedDate";
			this.lblLastReceivedDate.Size = new System.Drawing.Size(440, 16);
			this.lblLastReceivedDate.TabIndex = 1;
			// 
			// imlTlbBar
			// 
			this.imlTlbBar.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imlTlbBar.ImageSize = new System.Drawing.Size(22, 22);
			this.imlTlbBar.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// MessengerForm
			// 
			this.AcceptButton = this.btnSend;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(456, 267);
			this.Controls.Add(this.lblLastReceivedDate);
			this.Controls.Add(this.pnlHolder);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Menu = this.mainMenu;
			this.TopMost = false;
			this.Name = "MessengerForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Activated += new System.EventHandler(this.MessengerForm_Activated);
			this.Deactivate += new System.EventHandler(this.MessengerForm_Deactivate);
			this.pnlHolder.ResumeLayout(false);
			this.pnlTop.ResumeLayout(false);
			this.pnlHtxtRead.ResumeLayout(false);
			this.pnlTopTools.ResumeLayout(false);
			this.pnlBottom.ResumeLayout(false);
			this.pnlHtxtWrite.ResumeLayout(false);
			this.pnlButtons.ResumeLayout(false);
			this.pnlBottomTools.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void InitializeCustom()
		{
			pnlHtxtRead.LineColorStart = SystemColors.ActiveCaption;
			pnlHtxtRead.LineColorStop = SystemColors.ActiveCaption;
			pnlHtxtRead.PanelType = Leaf.Components.Controls.PanelType.paneltypeSolid;

			pnlHtxtWrite.LineColorStart = SystemColors.ActiveCaption;
			pnlHtxtWrite.LineColorStop = SystemColors.ActiveCaption;
			pnlHtxtWrite.PanelType = Leaf.Components.Controls.PanelType.paneltypeSolid;

			toolTip.ShowAlways = true;
			btnFUnderline.ToolTipText = "Underline (Off)";
			btnFBold.ToolTipText = "Bold (Off)";
			btnFItalic.ToolTipText = "Italic (Off)";
			btnFColor.ToolTipText = "Font color";
			btnBColor.ToolTipText = "Background color";

			this.MinimumSize = new System.Drawing.Size(MinWidth, DefMinHeight);
			this.Size = new Size(464, 322);
		}

		/// <summary>
		/// Keeps the form from shrinking past the point where the splitter would violate MinExtra.
		/// For example, with Height 322, e.Y 140 and MinExtra 50, maxHeight is 90 and the minimum
		/// height becomes 232.
		/// </summary>
		private void splitterBottom_SplitterMoved(object sender, SplitterEventArgs e)
		{
			Splitter spl = (Splitter)sender;
			int maxHeight = e.Y - spl.MinExtra;
			this.MinimumSize = new System.Drawing.Size(MinWidth, this.Height - maxHeight);
		}

		private void txtWrite_TextChanged(object sender, EventArgs e)
		{
			// Sending is allowed only while the input box has text, and this state is kept in sync
			// on both the button and the menu item.
			if (((RichTextBox)sender).Text.Length == 0)
			{
				btnSend.Enabled = false;
				miSend.Enabled = false;
			}
			else
			{
				btnSend.Enabled = true;
				miSend.Enabled = true;
			}
		}

		private void menu_Click(object sender, EventArgs e)
		{
			// Every menu item shares this handler, and it dispatches on the Tag string set in
			// InitializeComponent, so a new item needs a matching Tag and branch.
			if ((string)((MenuItemExt)sender).Tag == "miSend")
			{
				Send();
			}
			if ((string)((MenuItemExt)sender).Tag == "miExit")
			{
				Close();
			}
			if ((string)((MenuItemExt)sender).Tag == "miUndo")
			{
				Undo();
			}
			if ((string)((MenuItemExt)sender).Tag == "miRedo")
			{
				Redo();
			}
			if ((string)((MenuItemExt)sender).Tag == "miCopy")
			{
				Copy();
			}
			if ((string)((MenuItemExt)sender).Tag == "miPaste")
			{
				Paste();
			}
			
			if ((string)((MenuItemExt)sender).Tag == "miHistory")
			{
				ShowHistoryDlg();
			}

			txtWrite.Select();
		}

		private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Dispatches on the button Tag; the background and font colour buttons share
			// ShowColorDlg, with the flag choosing the target.
			if ((String)e.Button.Tag == "btnBColor")
			{
				ShowColorDlg(true);
			}
			if ((String)e.Button.Tag == "btnFColor")
			{
				ShowColorDlg(false);
			}
			if ((String)e.Button.Tag == "btnFBold")
			{
				SetFontStyle(FontStyle.Bold, (ToolBarButton)e.Button);
			}
			if ((String)e.Button.Tag == "btnFUnderline")
			{
				SetFontStyle(FontStyle.Underline, (ToolBarButton)e.Button);
			}
			if ((String)e.Button.Tag == "btnFItalic")
			{
				SetFontStyle(FontStyle.Italic, (ToolBarButton)e.Button);
			}

			txtWrite.Select();
		}

		private void btn_Click(object sender, EventArgs e)
		{
			// Matches on the control Name, so renaming btnSend would silently stop sending.
			if (((Button)sender).Name == "btnSend")
			{
				Send();
			}

			txtWrite.Select();
		}

		private void cbFont_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Acts only when the selected value is a FontFamily, which holds for entries built by
			// UpdateCBF.
			if (cbFont.SelectedItem != null)
			{
				if (cbFont.SelectedItem != (object)string.Empty)
				{
					if (cbFont.SelectedValue is FontFamily)
					{
						SetFont((FontFamily)cbFont.SelectedValue);
					}
				}
			}

			txtWrite.Select();
		}

		private void cbFSize_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (cbFSize.SelectedItem != null)
			{
				if (cbFSize.SelectedItem != (object)string.Empty)
				{
					// Acts only when the bound value is an int, as the entries built by UpdateCBS
					// are; the int is widened to float for the Font constructor.
					if (cbFSize.SelectedValue is int)
					{
						SetFSize(Convert.ToSingle(cbFSize.SelectedValue));
					}
				}
			}
			txtWrite.Select();
		}

		private void MessengerForm_Activated(object sender, EventArgs e)
		{
			txtWrite.Select();
			// Focus moves to the input box every time the form is activated.
			isActive = true;
		}

		private void MessengerForm_Deactivate(object sender, EventArgs e)
		{
			isActive = false;
		}

		private void SetWindowPos()
		{
			if (isBottom == false)
			{
				Win32API.SetWindowPosHelper(this.Handle, (IntPtr)1,
					this.Location.X, this.Location.Y, this.Width, this.Height, 
					Win32API.SWP_NOACTIVATE);
			}
		}

		/// <summary>
		/// Fills the size combo first and the font combo second, then enables the controls and
		/// shows the partner's name.
		/// </summary>
		private void LoadWindow()
		{
			SetWindowPos();
			UpdateCBS();
			UpdateCBF();

			EnableRichBox(true);
			lblEmail.Text = string.Format("{0} {1}",
				historyDlg.Partner.FirstName, historyDlg.Partner.LastName);
			// Repeats the text-length rule from txtWrite_TextChanged, because no TextChanged fires
			// while the box is still empty.
			if (txtWrite.Text.Length == 0)
			{
				btnSend.Enabled = false;
				miSend.Enabled = false;
			}
			else
			{
				btnSend.Enabled = true;
				miSend.Enabled = true;
			}
		}

		private void WRestore()
		{
			txtWrite.Select();
		}

		private void EnableTlbButtons(bool enable)
		{
			foreach (ToolBarButton btn in toolBar.Buttons)
			{
				btn.Enabled = enable;
			}
		}

		/// <summary>
		/// Images are added in this order: bold, italic, underline, font palette, palette. The
		/// ImageIndex values below depend on that order.
		/// </summary>
		private void LoadResources()
		{
			//Tlb images
			imlTlbBar.Images.Add(NorvaLor.Resources.MessageBox_Tool_Bar_FBold);
			imlTlbBar.Images.Add(NorvaLor.Resources.MessageBox_Tool_Bar_FItalic);
			imlTlbBar.Images.Add(NorvaLor.Resources.MessageBox_Tool_Bar_FUnderline);
			imlTlbBar.Images.Add(NorvaLor.Resources.MessageBox_Tool_Bar_FPalette);
			imlTlbBar.Images.Add(NorvaLor.Resources.MessageBox_Tool_Bar_Palette);
			
			btnFBold.ImageIndex = 0;
			btnFItalic.ImageIndex = 1;
			btnFUnderline.ImageIndex = 2;
			btnFColor.ImageIndex = 3;
			btnBColor.ImageIndex = 4;
		}
		
		private void Undo()
		{
			if (txtWrite.CanUndo)
			{
				txtWrite.Undo();
			}
		}
		private void Redo()
		{
			if (txtWrite.CanRedo)
			{
				txtWrite.Redo();
			}
		}
		private void Copy()
		{
			if (txtWrite.SelectionLength > 0)
			{
				txtWrite.Copy();
			}
		}
		private void Paste()
		{
			// Pastes only text data, and clears any selection first so that the pasted text takes
			// its place.
			if (Clipboard.GetDataObject().GetDataPresent(DataFormats.Text))
			{
				if (txtWrite.SelectionLength > 0)
				{
					txtWrite.SelectedText = string.Empty;
				}
				txtWrite.Paste();
			}
		}

		private void SetFSize(float size)
		{
			try
			{
				// Builds the font from the family bound in cbFont, and any exception from the cast
				// or the Font constructor is swallowed.
				txtWrite.Font = new Font((FontFamily)cbFont.SelectedValue, size, txtWrite.Font.Style);
			}
			catch{}
		}

		private void SetFont(FontFamily fntFM)
		{
			try
			{
				txtWrite.Font = new Font(fntFM, Convert.ToSingle(cbFSize.SelectedValue), txtWrite.Font.Style);
			}
			catch{}
		}
		
		private void SetFontStyle(FontStyle fntSt, ToolBarButton btn)
		{
			// Pushed is read as the button state after the click. When it is off, the flag's
			// numeric value is subtracted from the current style; for example, Bold|Italic (3)
			// minus Bold (1) gives Italic (2).
			if (!btn.Pushed)
			{
				int aux = ((int)txtWrite.Font.Style) - ((int)fntSt);
				txtWrite.Font = new Font(txtWrite.Font, (FontStyle)aux);

				if ((String)btn.Tag == "btnFBold")
				{
					btn.ToolTipText = "Bold (Off)";
				}
				if ((String)btn.Tag == "btnFItalic")
				{
					btn.ToolTipText = "Italic (Off)";
				}
				if ((String)btn.Tag == "btnFUnderline")
				{
					btn.ToolTipText = "Underline (Off)";
				}
			}
			else
			{
				// When pushed, the style flag is OR-ed into the current style, and the tooltip
				// reports On.
				txtWrite.Font = new Font(txtWrite.Font, txtWrite.Font.Style | fntSt);
				if ((String)btn.Tag == "btnFBold")
				{
					btn.ToolTipText = "Bold (On)";
				}
				if ((String)btn.Tag == "btnFItalic")
				{
					btn.ToolTipText = "Italic (On)";
				}
				if ((String)btn.Tag == "btnFUnderline")
				{
					btn.ToolTipText = "Underline (On)";
				}
			}
		}

		private void UpdateCBF()
		{
			// Lists every installed font family, bound through the Name and Value members of
			// ComboBoxMember, then selects the family of the current input font.
			FontFamily[] fntF = FontFamily.Families;
			ArrayList arrList = new ArrayList();
			foreach (FontFamily item in fntF)
			{
                arrList.Add(new ComboBoxMember(item.Name, item));
			}
			cbFont.DataSource = arrList;
			cbFont.DisplayMember = "Name";
			cbFont.ValueMember = "Value";
			cbFont.SelectedValue = txtWrite.Font.FontFamily;
		}

		private void UpdateCBS()
		{
			ArrayList arrList = new ArrayList();
            arrList.Add(new ComboBoxMember("8", 8));
            arrList.Add(new ComboBoxMember("9", 9));
            arrList.Add(new ComboBoxMember("10", 10));
            arrList.Add(new ComboBoxMember("11", 11));
            arrList.Add(new ComboBoxMember("12", 12));
            arrList.Add(new ComboBoxMember("14", 14));
            arrList.Add(new ComboBoxMember("16", 16));
            arrList.Add(new ComboBoxMember("18", 18));
            arrList.Add(new ComboBoxMember("20", 20));
            arrList.Add(new ComboBoxMember("22", 22));
            arrList.Add(new ComboBoxMember("24", 24));
            arrList.Add(new ComboBoxMember("26", 26));
            arrList.Add(new ComboBoxMember("28", 28));
            arrList.Add(new ComboBoxMember("36", 36));
			cbFSize.DataSource = arrList;
			cbFSize.DisplayMember = "Name";
			cbFSize.ValueMember = "Value";
			// Selects the entry nearest the current size; for example, 8.25 rounds to 8. Only the
			// fourteen listed sizes from 8 to 36 can match.
			cbFSize.SelectedValue = Convert.ToInt32(Math.Round(txtWrite.Font.Size));
		}

		private void Send()
		{
			// Sends to the partner first, then echoes the same text as the owner's before
			// clearing. SetText must read txtWrite.Text before the Clear call.
			parent.Send(historyDlg.Partner, netId, txtWrite.Text);
			SetText(historyDlg.Owner, txtWrite.Text);
			txtWrite.Clear();
			txtWrite.Select();
		}

		private void ShowFontDlg()
		{
			Utils.controls.FontForm fntDlg = new Utils.controls.FontForm(this);
			fntDlg.ShowColor = true;

			fntDlg.Font = txtWrite.Font;
			fntDlg.Color = txtWrite.ForeColor;
			
			if (fntDlg.ShowDialog() != DialogResult.Cancel)
			{
				txtWrite.Font = fntDlg.Font;
				txtWrite.ForeColor = fntDlg.Color;
			}
		}

		private void ShowColorDlg(bool background)
		{
			// Only an OK result applies the colour. Font colour changes only the input box, while
			// background colour is copied to both boxes.
			Utils.controls.ColorForm colDlg = new Utils.controls.ColorForm(this);
			colDlg.AllowFullOpen = false;
			colDlg.ShowHelp = true;
			if (!background)
			{
				colDlg.Color = txtWrite.ForeColor;
			}
			else
			{
				colDlg.Color = txtWrite.BackColor;
			}
			
			if (colDlg.ShowDialog() == DialogResult.OK)
			{
				if (!background)
				{
					txtWrite.ForeColor = colDlg.Color;
				}
				else
				{
					txtRead.BackColor = txtWrite.BackColor = colDlg.Color;
				}
			}
		}

		private void ShowHistoryDlg()
		{
			historyDlg.ShowDialog(this);
		}

		private void PreCloseForm()
		{
			parent.PreClose(historyDlg.Partner.UserID);
		}

		private void SetText(IContact cont, string text)
		{
			// Null or empty text is ignored and is not added to the transcript or the history.
			if ((text == null) || (text == string.Empty))
			{
				return;
			}
			lock(this)
			{
				try
				{
					// Moves the caret to the end so that every SelectedText assignment below
					// appends.
					txtRead.Select(txtRead.Text.Length, 0);
					Color col = Color.Empty;
					Color colB = Color.Empty;
					Font font = null;
					// A partner message gets a blue header and the transcript's own font and
					// colour, and it stamps the last-received label. An owner message gets a red
					// header and the input box's font and colour.
					if (cont.UserID == historyDlg.Partner.UserID)
					{
						col = Color.Blue;
						colB = txtRead.ForeColor;
						font = txtRead.Font;
						lblLastReceivedDate.Text = string.Format("Last message received on {0} at {1}",System.DateTime.Now.ToShortDateString(),System.DateTime.Now.ToShortTimeString());
					}
					else if (cont.UserID == historyDlg.Owner.UserID)
					{
						col = Color.Red;
						colB = txtWrite.ForeColor;
						font = txtWrite.Font;
					}
					txtRead.SelectionFont = new Font(txtRead.Font, FontStyle.Bold);
					txtRead.SelectionColor = col;
					// The header starts on a new line except for the first message, so the
					// transcript never begins with a blank line.
					if (txtRead.TextLength > 0)
					{
						txtRead.SelectedText = string.Format("{0}{1} : ", Environment.NewLine, cont.UserID);
					}
					else
					{
						txtRead.SelectedText = string.Format("{0} : ", cont.UserID);
					}
					// If the contact matches neither party, font is still null and this line
					// throws. The bold header has already been inserted, and the catch drops the
					// body and the history entry.
					txtRead.SelectionFont = new Font(font, font.Style);
					txtRead.SelectionColor = colB;
					txtRead.SelectedText = string.Format("{0}{1}", Environment.NewLine, text);

					historyDlg.AddToHistory(System.DateTime.Now, cont.UserID, text);

					// Sends WM_VSCROLL to the transcript after every append.
					Win32API.SendMessageHelper(txtRead.Handle, (int)WinMsgs.WM_VSCROLL, 7, 0);

					// Returns focus to the input box only after an echo of the owner's own
					// message.
					if (cont.UserID == historyDlg.Owner.UserID)
					{
						txtWrite.Select();
					}
				}
				catch{}//for auto answer
			}
		}

		private void Enable(bool enable)
		{
			if (!enable)
			{
				//Form disabled
				Text = string.Format("Leaf Chat: {0} - {1}",
					historyDlg.Partner.UserID,
					historyDlg.Owner.UserID);
			}
			else
			{
				//Form enabled
				Text = string.Format("Leaf Chat: {0} - {1}",
					historyDlg.Partner.UserID,
					historyDlg.Owner.UserID);
			}
			// Enables or disables both text boxes, every toolbar button and both font combos
			// together.
			txtRead.Enabled = enable;
			txtWrite.Enabled = enable;
			EnableTlbButtons(enable);
			cbFont.Enabled = enable;
			cbFSize.Enabled = enable;
		}

		public bool IsActive
		{
			get{return isActive;}
		}
		
		#region [            Public Members            ]

		public void SetMessage(IContact cont, string message)
		{
			// Runs SetText on the form's UI thread through Invoke, which blocks the caller until
			// the text is appended; the window handle must already exist.
			SendDelegate sendDg = new SendDelegate(SetText);
			this.Invoke(sendDg, new object[]{cont, message});
		}
		public void EnableRichBox(bool enable)
		{
			// Marshals Enable onto the UI thread in the same way; LoadWindow also calls this from
			// the UI thread.
			EnableDelegate enbDg = new EnableDelegate(Enable);
			this.Invoke(enbDg, new object[]{enable});
		}
		public static Form Show(IMWindow parent, string netId, IContact contact, IContact owner, bool isBottom)
		{
			// Reading Handle creates the native window, so the helper can show it before the form
			// is returned to the caller.
			MessengerForm frmMsg = new MessengerForm(parent, netId, contact, owner, isBottom);
			// A window that is not at the bottom is shown without taking activation; otherwise it
			// is shown normally.
			if (!isBottom)
			{
				Win32API.ShowWindowHelper(frmMsg.Handle, (int)Win32API.ShowWindowCommands.SW_SHOWNOACTIVATE);
			}
			else
			{
				Win32API.ShowWindowHelper(frmMsg.Handle, (int)Win32API.ShowWindowCommands.SW_NORMAL);
			}
			return frmMsg;
		}

		#endregion
	}
}
