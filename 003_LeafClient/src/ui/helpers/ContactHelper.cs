/*
 * Holds one contact's identity, status values and visibility as seen within one network. It can be
 * built from plain fields, an IContactBase, a CalmeTrovc contact, or another helper. Every
 * overload chains to the six-argument constructor, then fills whatever extra fields its source
 * provides. All values are fixed after construction except CurrentState.
 */
using System;
using RallaLix.Model;

namespace LeafClient.ui.helpers
{
    public class ContactHelper
    {
        private StateMember stMember_;
        /// <summary>
        /// Status is set only from an IContactBase source; invite status comes from an IContactBase
        /// or from a CalmeTrovc contact's userStatus via Convert.ToInt32. Otherwise both stay 0.
        /// </summary>
        private int status_;
        private int invstatus_;
        /// <summary>
        /// Every constructor overwrites these empty-string defaults, so a null argument is stored
        /// as null.
        /// </summary>
        private string username_ = string.Empty;
        private string fname_ = string.Empty;
        private string lname_ = string.Empty;
        private string email_ = string.Empty;
        private string netID_ = string.Empty;
        /// <summary>
        /// Only the overloads with a visible argument can create a hidden entry, which
        /// ContactHelperCollection.GetOwner returns as the network's owner.
        /// </summary>
        private bool visible_ = true;

        public ContactHelper(string username, string fname, string lname, string email, string NetworkID,
                                StateMember CurrentState)
        {
            username_ = username;
            fname_ = fname;
            lname_ = lname;
            email_ = email;
            netID_ = NetworkID;
            stMember_ = CurrentState;
        }

        public ContactHelper(string username, string fname, string lname, string email, string NetworkID,
                                StateMember CurrentState, bool visible)
            : this(username, fname, lname, email, NetworkID, CurrentState)
        {
            visible_ = visible;
        }

        public ContactHelper(IContactBase contact, string NetworkID, StateMember CurrentState)
            : this(contact.UserID, contact.FirstName, contact.LastName, contact.Email, NetworkID, CurrentState)
        {
            status_ = contact.Status;
            invstatus_ = contact.InviteStatus;
        }

        public ContactHelper(IContactBase contact, string NetworkID, StateMember CurrentState, bool visible)
            : this(contact, NetworkID, CurrentState)
        {
            visible_ = visible;
        }

        public ContactHelper(LeafClient.CalmeTrovc.Contact contact, string NetworkID, StateMember CurrentState)
            : this(contact.username, contact.fname, contact.lname, contact.email, NetworkID, CurrentState)
        {
            invstatus_ = Convert.ToInt32(contact.userStatus);
        }

        public ContactHelper(LeafClient.CalmeTrovc.Contact contact, string NetworkID, StateMember CurrentState,
                                bool visible)
            : this(contact, NetworkID, CurrentState)
        {
            visible_ = visible;
        }

        /// <summary>
        /// Copies only names and email, with a new network and state; status, invite status and
        /// visibility return to 0, 0 and true.
        /// </summary>
        public ContactHelper(ContactHelper contact, string NetworkID, StateMember CurrentState)
            : this(contact.UserName, contact.FName, contact.LName, contact.Email, NetworkID, CurrentState)
        {
        }

        public bool Visible
        {
            get { return visible_; }
        }

        public int Status
        {
            get { return status_; }
        }

        public int InviteStatus
        {
            get { return invstatus_; }
        }

        public string UserName
        {
            get { return username_; }
        }

        public string LName
        {
            get { return lname_; }
        }

        public string Email
        {
            get { return email_; }
        }

        public string FName
        {
            get { return fname_; }
        }

        public string NetworkID
        {
            get { return netID_; }
        }

        public StateMember CurrentState
        {
            // Assigns only when the value differs, which ends the same as a plain assignment.
            set
            {
                if (stMember_ != value)
                {
                    stMember_ = value;
                }
            }
            get { return stMember_; }
        }
    }
}
