/*
 * Base form for share editors. It registers itself in DependedFormContainer through OnLoad and
 * removes itself through OnClosed. GetRulesForUsers turns an old and a new user list into a table
 * of rules to grant or revoke. SendNotify sends share-change notices through
 * SCManager.ShareManager to contacts that have an IP. WndProc calls PreCloseForm on three listed
 * window messages, so the form also leaves the container when the system closes it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Windows.Forms;
using RallaLix.Model.Collection;
using RallaLix.Model.utils;
using RallaLix.Model.utils.UI;
using Utils.controls.Helpers;

namespace LeafShareContainer.ui
{
	/// <summary>
	/// Summary description for BaseShareEditorForm.
	/// </summary>
	public class BaseShareEditorForm : System.Windows.Forms.Form, IDependedForm, IBaseWindow
	{
		/// <summary>
		/// Must be set before either SendNotify overload runs, because both read its NetID and the
		/// first also reads its Contacts.
		/// </summary>
		public RallaLix.Model.INetwork	selectNetwork;

		#region Public methods

		public virtual void PreCloseForm()
		{
			OnClosed();
		}


		public virtual ArrayList GetStringArray(ICollection coll)
		{
			ArrayList nameChanged = new ArrayList();
            
            // Each item must be a ListViewItem with at least three subitems; only the text at
            // index 2 is collected.
            foreach (ListViewItem item in coll)
			{
				nameChanged.Add(item.SubItems[2].Text);
			}
		
			return nameChanged;
		}


		/// <summary>
		/// Users only in oldRules map to false, users only in newRules map to true, and users in
		/// both lists are left out. For example, old {a,b} and new {b,c} give {a:false, c:true}. A
		/// user listed twice in one list and absent from the other makes Hashtable.Add throw.
		/// </summary>
		public virtual Hashtable GetRulesForUsers(ICollection oldRules, ICollection newRules)
		{
			bool found = false;
			Hashtable hash = new Hashtable();

			foreach(object user in oldRules)
			{
				found = false;
				foreach(object id in newRules)
				{
					if((string)user == (string)id)
					{
						found = true;
					}
				}

				if(!found)
				{
					hash.Add(user, false);
				}
			}

			foreach(object user in newRules)
			{
				found = false;
				foreach(object id in oldRules)
				{
					if((string)id == (string)user )
					{
						found = true;
					}
				}

				if(!found)
				{
					hash.Add(user, true);
				}
			}
			
			return hash;
		}


		public virtual void SendNotify(ICollection users)
		{
			foreach(string user in users)
			{
				foreach(RallaLix.Model.IContact remoteUser in selectNetwork.Contacts)
				{
					if((remoteUser.UserID == user) && (remoteUser.IP != string.Empty))
					{
						// Requires SCManager.Initialize to have run, since ShareManager is null
						// before then.
						SCManager.ShareManager.SendNotification(remoteUser.IP, selectNetwork.NetID);
					}
				}
			}
		}


		public virtual void SendNotify(ContactCollection contacts)
		{
			foreach(RallaLix.Model.IContact remoteUser in contacts)
			{
				if(remoteUser.IP != string.Empty)
				{
					SCManager.ShareManager.SendNotification(remoteUser.IP, selectNetwork.NetID);
				}
			}
		}

		#endregion

		#region Protected methods

		public virtual void btnClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}


		protected override void WndProc(ref Message m)
		{
            // PreCloseForm runs before base handling, so the form leaves the container before the
            // message is processed.
            if(m.Msg == 0x0011 || m.Msg ==0x0016 || m.Msg == 0x0010)
                PreCloseForm();
			base.WndProc (ref m);
		}


		protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar == (int)Keys.Escape)
				Close();
		}
		#endregion

        #region IDependedForm Members

        public virtual void OnLoad()
        {
            DependedFormContainer.Instance.DependedFormsList.Add(this);
        }

        public virtual void OnClosed()
        {
            DependedFormContainer.Instance.DependedFormsList.Remove(this);
        }

        #endregion

        public virtual event EventHandler SafetyWindowEvent;

        public virtual void Exit()
        {
            this.Close();
        }

        public virtual IDialogResultExt Show(IWin32Window oWner, TypeIcon iCon, params object[] data)
        {
            throw new NotSupportedException();
        }
    }
}
