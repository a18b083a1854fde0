/*
 * Drives a ToastForm popup for tray notifications and a MouseDoubleClickManager that opens the
 * popup on a single click. Notifications are keyed by a marker string. Adding one shows the popup
 * when the toast accepts it and the popup is neither open nor disposed. The owner form must
 * implement IComponents; its container hosts the click manager, and both constructors create that
 * manager through Initialize.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using RallaLix.Model.utils;

using Leaf.Controls.Utils;
using Leaf.Controls.NotifyFrame;

namespace Leaf.Controls 
{
	/// <summary>
	/// Summary description for SystemTrayNotificationManager.
	/// </summary>
	public class SystemTrayNotificationManager : IDisposable
	{
		/// <summary>
		/// Each of these events forwards subscriptions straight to the toast form; this class keeps
		/// no handler list of its own.
		/// </summary>
		public event MouseEventHandler NotifyItemClicked
		{
			add { notifywindow.NotifyItemClicked += value; }
			remove { notifywindow.NotifyItemClicked -= value; }
		}

		public event MouseEventHandler NotifyItemActivated
		{
			add { notifywindow.NotifyItemActivated += value; }
			remove { notifywindow.NotifyItemActivated -= value; }
		}

		public event EventHandler NotifyItemDeactivated
		{
			add { notifywindow.NotifyItemDeactivated += value; }
			remove { notifywindow.NotifyItemDeactivated -= value; }
		}

		public event EventHandler<NotifyItemActivatingEventArgs> NotifyItemActivating
		{
			add { notifywindow.NotifyItemActivating += value; }
			remove { notifywindow.NotifyItemActivating -= value; }
		}

		public event EventHandler<NotifyItemDeactivatingEventArgs> NotifyItemDeactivating
		{
			add { notifywindow.NotifyItemDeactivating += value; }
			remove { notifywindow.NotifyItemDeactivating -= value; }
		}
		
		protected ToastForm notifywindow;
		protected MouseDoubleClickManager dcManager;

		
		public SystemTrayNotificationManager(Form oWner)
		{
			this.notifywindow = new ToastForm(oWner);
			// The cast throws InvalidCastException if the owner does not implement IComponents.
			Initialize(((IComponents)oWner).Components);
		}
		
		public SystemTrayNotificationManager(Form oWner, int lifetime)
		{
			this.notifywindow = new ToastForm(oWner, lifetime);
			Initialize(((IComponents)oWner).Components);
		}

		public void Show()
		{
			// This only clears the double-click flag; the popup itself opens on the next click
			// reported by dcManager.
			this.DoubleClick = false;
		}
		public void AddNotification(string marker, string notification)
		{
			if(StringUtils.IsEmpty(marker)) return;
			if(StringUtils.IsEmpty(notification)) return;
			
			// The toast decides whether the new entry warrants showing; empty markers or texts are
			// dropped before this call.
			bool canShow = notifywindow.AddNotification(marker, notification);
			
			if(canShow && (!notifywindow.IsOpened && !notifywindow.IsDisposed))
			{
				notifywindow.Show();
			}
		}
			
		public void RemoveNotification(string marker)
		{
			if(StringUtils.IsEmpty(marker)) return;
			
			notifywindow.RemoveNotification(marker);
		}
		
		public void ClearNotifications()
		{
			notifywindow.ClearNotifications();
		}
		
		public void Close()
		{
			// Hides rather than disposes, so a later AddNotification or click can reopen the
			// popup.
			notifywindow.Hide();
		}

		public bool DoubleClick
		{
			// dcManager exists only after Initialize, which both constructors call.
			get { return dcManager.DoubleClick; }
			set { dcManager.DoubleClick = value; }
		}
		
		#region IToastForm
		
		public bool EnableNotification
		{
			get { return notifywindow.EnableNotification; }
			set { notifywindow.EnableNotification = value; }
		}
		
		public Color HeaderStartColor
		{
			get { return notifywindow.HeaderStartColor; }
			set { notifywindow.HeaderStartColor = value; }
		}

		public Color HeaderEndColor
		{
			get { return notifywindow.HeaderEndColor; }
			set { notifywindow.HeaderEndColor = value; }
		}
		
		#endregion
		
		
		#region IDisposable Members

		public void Dispose()
		{
			notifywindow.Dispose();
			dcManager.Dispose();
		}

		#endregion
		
		#region Init/Cleanup
		
		public void Initialize(System.ComponentModel.IContainer container)
		{
			this.dcManager = new MouseDoubleClickManager(container);
			this.dcManager.Click += new EventHandler(dcManager_Click);
		}
		
		#endregion
		
		#region Events

		protected void dcManager_Click(object sender, EventArgs e)
		{
			// A single click opens the popup only while DoubleClick is false.
			if(!notifywindow.IsOpened && !notifywindow.IsDisposed && !this.DoubleClick)
			{
				notifywindow.Show();
			}
		}

		#endregion

	}
}
