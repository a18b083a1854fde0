/*
 * A modal window for viewing the message history between an owner contact and a partner contact,
 * backed by the DBConnection singleton. ShowDialog reads the partner's save-history flag and loads
 * all messages into a three-column list. Menu items and toolbar buttons are matched by their Tag
 * strings and routed to shared filter, delete and save methods. The current filter (fltype) and
 * the IsShowing flag decide how DeleteMessages and AddToHistory behave. AddToHistory can run while
 * the window is closed: it stores the message, and adds a row to the list only while the dialog is
 * showing.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using Leaf.Controls;
using RallaLix.Model;
using RallaLix.Model.utils.UI;
using LeafMessenger.windows.controls;
using NorvaLor;
using ObdaRa.Utils;

namespace LeafMessenger.windows
{
	public class HistoryForm : Form
	{
		private IContact partner;
		private IContact owner;

		/// <summary>
		/// Last filter applied by MessagesFilter; DeleteMessages and AddToHistory read it. None
		/// means nothing is selected and nothing is loaded.
		/// </summary>
		private FilterType fltype = FilterType.All;
		/// <summary>
		/// True from ShowDialog until PreCloseForm runs; only while it is true does AddToHistory
		/// add rows to the visible list.
		/// </summary>
		private bool IsShowing;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.ToolBar toolBar;
		private System.Windows.Forms.Panel pnlMain;
		private System.Windows.Forms.ColumnHeader clmDate;
		private System.Windows.Forms.ColumnHeader clmName;
		private System.Windows.Forms.ColumnHeader clnData;
		private LeafMessenger.windows.controls.MenuItemExt miFile;
		private LeafMessenger.windows.controls.MenuItemExt miTools;
		private LeafMessenger.windows.controls.MenuItemExt miData;
		private LeafMessenger.windows.controls.MenuItemExt miSFExit;
		private LeafMessenger.windows.controls.MenuItemExt miSFSeparator1;
		private LeafMessenger.windows.controls.MenuItemExt miSave;
		private LeafMessenger.windows.controls.MenuItemExt miSaveHistory;
		private LeafMessenger.windows.controls.MenuItemExt miIncoming;
		private LeafMessenger.windows.controls.MenuItemExt miOutgoing;
		private LeafMessenger.windows.controls.MenuItemExt miAllMes;
		private LeafMessenger.windows.controls.MenuItemExt miDelete;
		private LeafMessenger.windows.controls.MenuItemExt miSelDelete;
		private LeafMessenger.windows.controls.MenuItemExt miSFSeparator2;
		private System.Windows.Forms.ToolBarButton tlbbIncoming;
		private System.Windows.Forms.ToolBarButton tlbbOutgoing;
		private System.Windows.Forms.ToolBarButton tlbbAllMes;
		private System.Windows.Forms.ToolBarButton tlbbSeparator;
		private System.Windows.Forms.ToolBarButton tlbbSelDelete;
		private System.Windows.Forms.ToolBarButton tlbbAllDelete;
		private System.Windows.Forms.ContextMenu lvCotextMn;
		private LeafMessenger.windows.controls.MenuItemExt miConDeleteMessage;
		private System.Windows.Forms.ImageList imlTlbBar;
		private System.Windows.Forms.ListView listView;

		public HistoryForm(IContact partner, IContact owner)
		{
			this.partner = partner;
			this.owner = owner;

			// The order matters: the two later calls use controls that InitializeComponent
			// creates.
			InitializeComponent();
			InitializeCustom();
			LoadResources();
		}

		protected override void WndProc(ref Message m)
		{
			// For any of these three window messages, the list and filter state are reset before
			// the base handler processes the message.
			if (m.Msg == 0x0011 || m.Msg == 0x0016 || m.Msg == 0x0010)
			{
				PreCloseForm();
			}
			base.WndProc(ref m);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// KeyPreview is enabled, so Escape reaches the form even when the list view has focus.
			if (e.KeyChar == 27)
			{
				Close();
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Every handler attached in InitializeComponent is detached here before the components
			// are disposed.
			listView.ColumnClick -= listView_ColumnClick;
			miSave.Click -= menu_Click;
			miSFExit.Click -= menu_Click;
			miSaveHistory.Click -= menu_Click;
			miDelete.Click -= menu_Click;
			miAllMes.Click -= menu_Click;
			miOutgoing.Click -= menu_Click;
			miIncoming.Click -= menu_Click;
			toolBar.ButtonClick -= toolBar_ButtonClick;
			miConDeleteMessage.Click -= menu_Click;
			miSelDelete.Click -= menu_Click;
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The Tag strings set here are the keys that menu_Click and toolBar_ButtonClick compare
		/// against, so a renamed Tag must be renamed in both places.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(HistoryForm));
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.miFile = new LeafMessenger.windows.controls.MenuItemExt();
			this.miSave = new LeafMessenger.windows.controls.MenuItemExt();
			this.miSFSeparator1 = new LeafMessenger.windows.controls.MenuItemExt();
			this.miSFExit = new LeafMessenger.windows.controls.MenuItemExt();
			this.miTools = new LeafMessenger.windows.controls.MenuItemExt();
			this.miSaveHistory = new LeafMessenger.windows.controls.MenuItemExt();
			this.miData = new LeafMessenger.windows.controls.MenuItemExt();
			this.miIncoming = new LeafMessenger.windows.controls.MenuItemExt();
			this.miOutgoing = new LeafMessenger.windows.controls.MenuItemExt();
			this.miAllMes = new LeafMessenger.windows.controls.MenuItemExt();
			this.miSFSeparator2 = new LeafMessenger.windows.controls.MenuItemExt();
			this.miSelDelete = new LeafMessenger.windows.controls.MenuItemExt();
			this.miDelete = new LeafMessenger.windows.controls.MenuItemExt();
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.tlbbIncoming = new System.Windows.Forms.ToolBarButton();
			this.tlbbOutgoing = new System.Windows.Forms.ToolBarButton();
			this.tlbbAllMes = new System.Windows.Forms.ToolBarButton();
			this.tlbbSeparator = new System.Windows.Forms.ToolBarButton();
			this.tlbbSelDelete = new System.Windows.Forms.ToolBarButton();
			this.tlbbAllDelete = new System.Windows.Forms.ToolBarButton();
			this.imlTlbBar = new System.Windows.Forms.ImageList(this.components);
			this.pnlMain = new System.Windows.Forms.Panel();
			this.listView = new System.Windows.Forms.ListView();
			this.clmDate = new System.Windows.Forms.ColumnHeader();
			this.clmName = new System.Windows.Forms.ColumnHeader();
			this.clnData = new System.Windows.Forms.ColumnHeader();
			this.lvCotextMn = new System.Windows.Forms.ContextMenu();
			this.miConDeleteMessage = new LeafMessenger.windows.controls.MenuItemExt();
			this.pnlMain.SuspendLayout();
			this.SuspendLayout();

			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.miFile, this.miTools, this.miData });
			// 
			// miFile
			// 
			this.miFile.Index = 0;
			this.miFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.miSave, this.miSFSeparator1, this.miSFExit });
			this.miFile.Tag = null;
			this.miFile.Text = "&File";
			// 
			// miSave
			// 
			this.miSave.Index = 0;
			this.miSave.Tag = "miSave";
			this.miSave.Text = "&Save As...";
			this.miSave.Click += new System.EventHandler(menu_Click);
			// 
			// miSFSeparator1
			// 
			this.miSFSeparator1.Index = 1;
			this.miSFSeparator1.Tag = null;
			this.miSFSeparator1.Text = "-";
			// 
			// miSFExit
			// 
			this.miSFExit.Index = 2;
			this.miSFExit.Tag = "miSFExit";
			this.miSFExit.Text = "E&xit";
			this.miSFExit.Click += new System.EventHandler(menu_Click);
			// 
			// miTools
			// 
			this.miTools.Index = 1;
			this.miTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.miSaveHistory });
			this.miTools.Tag = null;
			this.miTools.Text = "&Tools";
			// 
			// miSaveHistory
			// 
			this.miSaveHistory.Index = 0;
			this.miSaveHistory.Tag = "miSaveHistory";
			this.miSaveHistory.Text = "&Save user's history";
			this.miSaveHistory.Click += new System.EventHandler(menu_Click);
			// 
			// miData
			// 
			this.miData.Index = 2;
			this.miData.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.miIncoming, this.miOutgoing, this.miAllMes, this.miSFSeparator2, this.miSelDelete, this.miDelete });
			this.miData.Tag = null;
			this.miData.Text = "D&ata";
			// 
			// miIncoming
			// 
			this.miIncoming.Index = 0;
			this.miIncoming.Tag = "miIncoming";
			this.miIncoming.Text = "&Incoming";
			this.miIncoming.Click += new System.EventHandler(menu_Click);
			// 
			// miOutgoing
			// 
			this.miOutgoing.Index = 1;
			this.miOutgoing.Tag = "miOutgoing";
			this.miOutgoing.Text = "&Outgoing";
			this.miOutgoing.Click += new System.EventHandler(menu_Click);
			// 
			// miAllMes
			// 
			this.miAllMes.Index = 2;
			this.miAllMes.Tag = "miAllMes";
			this.miAllMes.Text = "&All messages";
			this.miAllMes.Click += new System.EventHandler(menu_Click);
			// 
			// miSFSeparator2
			// 
			this.miSFSeparator2.Index = 3;
			this.miSFSeparator2.Tag = null;
			this.miSFSeparator2.Text = "-";
			// 
			// miSelDelete
			// 
			this.miSelDelete.Index = 4;
			this.miSelDelete.Tag = "miSelDelete";
			this.miSelDelete.Text = "Delete Select messages";
			this.miSelDelete.Click += new System.EventHandler(menu_Click);
			// 
			// miDelete
			// 
			this.miDelete.Index = 5;
			this.miDelete.Tag = "miDelete";
			this.miDelete.Text = "Delete All messages";
			this.miDelete.Click += new System.EventHandler(menu_Click);
			// 
			// toolBar
			// 
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						 this.tlbbIncoming,
																						 this.tlbbOutgoing,
																						 this.tlbbAllMes,
																						 this.tlbbSeparator,
																						 this.tlbbSelDelete,
																						 this.tlbbAllDelete});
			this.toolBar.ButtonSize = new System.Drawing.Size(70, 36);
			this.toolBar.DropDownArrows = true;
			this.toolBar.ImageList = this.imlTlbBar;
			this.toolBar.Location = new System.Drawing.Point(0, 0);
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.Size = new System.Drawing.Size(622, 42);
			this.toolBar.TabIndex = 0;
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			// 
			// tlbbIncoming
			// 
			this.tlbbIncoming.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tlbbIncoming.Tag = "tlbbIncoming";
			this.tlbbIncoming.Text = "Incoming";
			// 
			// tlbbOutgoing
			// 
			this.tlbbOutgoing.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tlbbOutgoing.Tag = "tlbbOutgoing";
			this.tlbbOutgoing.Text = "Outgoing";
			// 
			// tlbbAllMes
			// 
			this.tlbbAllMes.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tlbbAllMes.Tag = "tlbbAllMes";
			this.tlbbAllMes.Text = "All";
			// 
			// tlbbSeparator
			// 
			this.tlbbSeparator.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tlbbSelDelete
			// 
			this.tlbbSelDelete.Tag = "tlbbSelDelete";
			this.tlbbSelDelete.Text = "Delete";
			// 
			// tlbbAllDelete
			// 
			this.tlbbAllDelete.Tag = "tlbbAllDelete";
			this.tlbbAllDelete.Text = "Delete All";
			// 
			// imlTlbBar
			// 
			this.imlTlbBar.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imlTlbBar.ImageSize = new System.Drawing.Size(16, 16);
			this.imlTlbBar.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// pnlMain
			// 
			this.pnlMain.Controls.AddRange(new System.Windows.Forms.Control[] { this.listView });
			this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlMain.DockPadding.Bottom = 5;
			this.pnlMain.DockPadding.Left = 1;
			this.pnlMain.DockPadding.Right = 1;
			this.pnlMain.Location = new System.Drawing.Point(0, 42);
			this.pnlMain.Name = "pnlMain";
			this.pnlMain.Size = new System.Drawing.Size(622, 234);
			this.pnlMain.TabIndex = 1;
			// 
			// listView
			// 
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					 this.clmDate,
																					 this.clmName,
																					 this.clnData});
			this.listView.ContextMenu = this.lvCotextMn;
			this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView.FullRowSelect = true;
			this.listView.Location = new System.Drawing.Point(1, 0);
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(620, 229);
			this.listView.TabIndex = 0;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_ColumnClick);
			// 
			// clmDate
			// 
			this.clmDate.Text = "Date";
			this.clmDate.Width = 120;
			// 
			// clmName
			// 
			this.clmName.Text = "User ID";
			this.clmName.Width = 80;
			// 
			// clnData
			// 
			this.clnData.Text = "Message";
			this.clnData.Width = 415;
			// 
			// lvCotextMn
			// 
			this.lvCotextMn.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.miConDeleteMessage });
			// 
			// miConDeleteMessage
			// 
			this.miConDeleteMessage.Index = 0;
			this.miConDeleteMessage.Tag = "miConDeleteMessage";
			this.miConDeleteMessage.Text = "Delete message";
			this.miConDeleteMessage.Click += new System.EventHandler(menu_Click);
			// 
			// HistoryForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(622, 276);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.pnlMain, this.toolBar });
			this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Menu = this.mainMenu;
			this.MinimumSize = new System.Drawing.Size(440, 215);
			this.Name = "HistoryForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "History";
			this.pnlMain.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void InitializeCustom()
		{
			this.tlbbIncoming.ToolTipText = "Incoming Messages";
			this.tlbbOutgoing.ToolTipText = "Outgoing Messages";
			this.tlbbAllMes.ToolTipText = "All Messages";
		}

		private void listView_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// A new comparer is built for the clicked column index on every header click, and the
			// list is then re-sorted.
			listView.ListViewItemSorter = new ListViewItemComparer(e.Column);
			listView.Sort();
		}

		private void menu_Click(object sender, EventArgs e)
		{
			// Tag is typed as object, so == compares references. A match depends on Tag holding
			// the same interned string literal that is written here.
			if (((MenuItemExt) sender).Tag == "miSave")
			{
				SaveAS();
			}

			if (((MenuItemExt) sender).Tag == "miSFExit")
			{
				// The result ends ShowDialog; the form is only hidden, so the instance and its
				// handlers stay alive for the next ShowDialog.
				DialogResult = DialogResult.Cancel;
				Hide();
			}

			if (((MenuItemExt) sender).Tag == "miSaveHistory")
			{
				if (((MenuItemExt) sender).Checked)
				{
					((MenuItemExt) sender).Checked = false;
					// The history flag is stored per partner. AddToHistory reads it to decide
					// whether a message is kept.
					DBConnection.Instance.SetHistoryFlag(Partner.UserID, false);
				}
				else
				{
					((MenuItemExt) sender).Checked = true;
					DBConnection.Instance.SetHistoryFlag(Partner.UserID, true);
				}
			}

			if (((MenuItemExt) sender).Tag == "miDelete")
			{
				DeleteMessages();
			}

			if (((MenuItemExt) sender).Tag == "miIncoming")
			{
				MessagesFilter(FilterType.Incoming);
			}

			if (((MenuItemExt) sender).Tag == "miOutgoing")
			{
				MessagesFilter(FilterType.Outgoing);
			}

			if (((MenuItemExt) sender).Tag == "miAllMes")
			{
				MessagesFilter(FilterType.All);
			}

			if (((MenuItemExt) sender).Tag == "miConDeleteMessage")
			{
				DeleteMessage();
			}

			if (((MenuItemExt) sender).Tag == "miSelDelete")
			{
				DeleteMessage();
			}

			// Runs after every action, so Save As is enabled only while the list has rows.
			EnableSaveMenu();
		}

		private void toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			if (e.Button.Tag == "tlbbIncoming")
			{
				MessagesFilter(FilterType.Incoming);
			}

			if (e.Button.Tag == "tlbbOutgoing")
			{
				MessagesFilter(FilterType.Outgoing);
			}

			if (e.Button.Tag == "tlbbAllMes")
			{
				MessagesFilter(FilterType.All);
			}

			if (e.Button.Tag == "tlbbSelDelete")
			{
				DeleteMessage();
			}

			if (e.Button.Tag == "tlbbAllDelete")
			{
				DeleteMessages();
			}

			EnableSaveMenu();
		}

		private void LoadResources()
		{
			// The add order sets the image indexes: 0 is all, 1 incoming, 2 outgoing, 3 delete.
			// Both delete buttons use image 3.
			imlTlbBar.Images.Add(Resources.History_Tool_Bar_AllMsg);
			imlTlbBar.Images.Add(Resources.History_Tool_Bar_IncommMsg);
			imlTlbBar.Images.Add(Resources.History_Tool_Bar_OutgnMsg);
			imlTlbBar.Images.Add(Resources.History_Tool_Bar_Delete);

			tlbbAllMes.ImageIndex = 0;
			tlbbIncoming.ImageIndex = 1;
			tlbbOutgoing.ImageIndex = 2;
			tlbbSelDelete.ImageIndex = 3;
			tlbbAllDelete.ImageIndex = 3;
		}

		private void PreCloseForm()
		{
			IsShowing = false;
			listView.Items.Clear();
			// Setting None unpresses every filter control and loads nothing, so the next
			// ShowDialog starts from a clean state.
			MessagesFilter(FilterType.None);
		}

		private void DeleteMessage()
		{
			if (listView.SelectedItems.Count > 0)
			{
				// The selection is copied first because removing items from the list view would
				// change SelectedItems while it is being enumerated.
				ArrayList list = new ArrayList(listView.SelectedItems);

				foreach (ListViewItem item in list)
				{
					// The message is identified by owner, partner and the text in the Date column.
					DBConnection.Instance.RemoveMessage(Owner.UserID, Partner.UserID, item.SubItems[0].Text);
					listView.Items.Remove(item);
				}

				list.Clear();
			}
		}

		private void DeleteMessages()
		{
			// Under the None filter, only the display is cleared; no database rows are removed.
			listView.Items.Clear();

			if (fltype == FilterType.All)
			{
				DBConnection.Instance.RemoveAllMessages(Owner.UserID, Partner.UserID);
				LoadDataToList(fltype);
			}

			if (fltype == FilterType.Incoming)
			{
				// The boolean selects the direction: true removes incoming messages, false removes
				// outgoing ones. The list is then reloaded under the same filter.
				DBConnection.Instance.RemoveAllMessages(Owner.UserID, Partner.UserID, true);
				LoadDataToList(fltype);
			}

			if (fltype == FilterType.Outgoing)
			{
				DBConnection.Instance.RemoveAllMessages(Owner.UserID, Partner.UserID, false);
				LoadDataToList(fltype);
			}
		}

		private void MessagesFilter(FilterType type)
		{
			// Each branch keeps the toolbar's pushed state and the menu's check marks in step,
			// with exactly one of the three on, except under None.
			if (type == FilterType.All)
			{
				tlbbAllMes.Pushed = true;
				miAllMes.Checked = true;
				tlbbOutgoing.Pushed = false;
				miOutgoing.Checked = false;
				tlbbIncoming.Pushed = false;
				miIncoming.Checked = false;

				LoadDataToList(type);
			}
			else if (type == FilterType.None)
			{
				tlbbAllMes.Pushed = false;
				miAllMes.Checked = false;
				tlbbOutgoing.Pushed = false;
				miOutgoing.Checked = false;
				tlbbIncoming.Pushed = false;
				miIncoming.Checked = false;
			}
			else if (type == FilterType.Outgoing)
			{
				tlbbIncoming.Pushed = false;
				miIncoming.Checked = false;
				tlbbAllMes.Pushed = false;
				miAllMes.Checked = false;
				tlbbOutgoing.Pushed = true;
				miOutgoing.Checked = true;


				LoadDataToList(type);
			}
			else if (type == FilterType.Incoming)
			{
				tlbbAllMes.Pushed = false;
				miAllMes.Checked = false;
				tlbbOutgoing.Pushed = false;
				miOutgoing.Checked = false;
				tlbbIncoming.Pushed = true;
				miIncoming.Checked = true;

				LoadDataToList(type);
			}

			// Recorded after loading, so the filter is stored even for None, which loads nothing.
			fltype = type;
		}

		private void LoadDataToList(FilterType type)
		{
			listView.Items.Clear();

			if (type == FilterType.All)
			{
				DataTable tableAll = DBConnection.Instance.GetAllMessages(Owner.UserID, Partner.UserID);

				// A null table leaves the list empty, because it was cleared above.
				if (tableAll == null)
				{
					return;
				}

				foreach (DataRow row in tableAll.Rows)
				{
					// In the combined view, the User ID column shows Partner_ID for incoming rows
					// and User_ID for outgoing rows.
					string userid = ((bool) row["IsIncomming"]) ? row["Partner_ID"].ToString() : row["User_ID"].ToString();

					ListViewItem item = new ListViewItem(new string[] {row["Date"].ToString(), userid, row["Messages"].ToString()});
					listView.Items.AddRange(new ListViewItem[] {item});
				}
			}
			else if (type == FilterType.Outgoing)
			{
				DataTable tableOutgoing = DBConnection.Instance.GetOutMessages(Owner.UserID, Partner.UserID);

				if (tableOutgoing == null)
				{
					return;
				}

				foreach (DataRow row in tableOutgoing.Rows)
				{
					ListViewItem item = new ListViewItem(new string[] {row["Date"].ToString(), row["User_ID"].ToString(), row["Messages"].ToString()});
					listView.Items.AddRange(new ListViewItem[] {item});
				}
			}
			else if (type == FilterType.Incoming)
			{
				DataTable table = DBConnection.Instance.GetInMessages(Owner.UserID, Partner.UserID);

				if (table == null)
				{
					return;
				}

				foreach (DataRow row in table.Rows)
				{
					ListViewItem item = new ListViewItem(new string[] {row["Date"].ToString(), row["Partner_ID"].ToString(), row["Messages"].ToString()});
					listView.Items.AddRange(new ListViewItem[] {item});
				}
			}
		}

		private void SaveAS()
		{
			FileStream fstream = null;
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
			saveFileDialog.FilterIndex = 1;
			saveFileDialog.RestoreDirectory = true;

			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				// OpenFile's stream is cast to FileStream so it can be passed by ref to FillStram,
				// and it is closed here once the writer has flushed.
				if ((fstream = (FileStream) saveFileDialog.OpenFile()) != null)
				{
					FillStram(ref fstream);
					fstream.Close();
				}
			}
		}

		private void FillStram(ref FileStream stream)
		{
			// Truncation stops an overwritten file from keeping any tail longer than the new
			// contents.
			stream.SetLength(0);
			StreamWriter sw = new StreamWriter(stream);
			sw.WriteLine("Date" + ";     " + "User" + ";     " + "Message");

			foreach (ListViewItem item in listView.Items)
			{
				// Rows are written in their current display order, so a column sort carries into
				// the file. Fields are separated by "; ".
				sw.WriteLine(item.SubItems[0].Text + "; " + item.SubItems[1].Text + "; " + item.SubItems[2].Text);
			}

			// The writer is flushed but not closed, so the caller still owns the stream and closes
			// it.
			sw.Flush();
		}

		private void EnableSaveMenu()
		{
			if (listView.Items.Count > 0)
				miSave.Enabled = true;
			else
				miSave.Enabled = false;
		}

		public IContact Partner
		{
			get { return partner; }
		}

		public IContact Owner
		{
			get { return owner; }
		}

		public void AddToHistory(DateTime dateTime, string UserId, string text)
		{
			// If the partner's history flag is off, the message is neither shown nor stored.
			if (!DBConnection.Instance.GetHistoryFlag(Partner.UserID))
				return;

			if (IsShowing)
			{
				// While showing, a row is added only under the All or Incoming filter.
				if (fltype == FilterType.All || fltype == FilterType.Incoming)
				{
					ListViewItem item = new ListViewItem(new string[] {dateTime.ToString(), UserId, text});
					listView.Items.AddRange(new ListViewItem[] {item});
				}
			}

			bool isIncomming = false;

			// A message counts as incoming when its sender ID equals the partner's ID.
			if (UserId == Partner.UserID)
				isIncomming = true;

			bool isBigSize = false;

			// If IsBigDBSize returns false, the message is stored. If it returns true with
			// isBigSize set, a warning is shown and the message is not stored. If it returns true
			// with isBigSize false, nothing happens.
			if (!DBConnection.Instance.IsBigDBSize(ref isBigSize, Owner.UserID))
			{
				DBConnection.Instance.AddMessage(Owner.UserID, Partner.UserID, text, dateTime, isIncomming);
			}
			else if (isBigSize == true)
			{
				new SafetyWindowShower<MessageForm>().Show(
					this,
					TypeIcon.Attention,
					NorvaLor.Properties.Settings.Default.DEFAULT_CAPTION,
					NorvaLor.Properties.Settings.Default.MESSAGE_BIG_DBSIZE
					);
			}

			EnableSaveMenu();
		}

		/// <summary>
		/// This hides Form.ShowDialog without overriding it, so the setup below runs only when the
		/// call is made through a HistoryForm reference.
		/// </summary>
		public DialogResult ShowDialog(IWin32Window owner)
		{
			IsShowing = true;
			miSaveHistory.Checked = DBConnection.Instance.GetHistoryFlag(Partner.UserID);
			// Each showing starts under the All filter and reloads from the database.
			MessagesFilter(FilterType.All);
			EnableSaveMenu();

			return base.ShowDialog(owner);
		}
	}
}
