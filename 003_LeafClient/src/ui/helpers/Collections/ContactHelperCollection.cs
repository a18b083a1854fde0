/*
 * Stores ContactHelper entries, each tied to a network by NetworkID. Adds lookups by user name and
 * network, removal of all of a network's contacts, an owner lookup through the hidden entry, and
 * counts by state or invite status. Searches walk the collection in order and return the first
 * match's position, or -1.
 */
using RallaLix.Model.Collection;
using RallaLix.Model;
using System;

namespace LeafClient.ui.helpers.Collections
{
    [Serializable]
    public class ContactHelperCollection : BaseCollection<ContactHelper>
    {
        public ContactHelperCollection():base()
        {

        }

        public void AddRange(ContactHelper[] obj) 
        {
            for (int i = 0; i < obj.Length; i++)
            {
                base.Add(obj[i]);
            }
        }

        /// <summary>
        /// Each pass calls IndexOf with an empty user name, so matching is by network only, and
        /// removes that first match. The loop ends when nothing matches or the collection is empty,
        /// leaving no contact of that network.
        /// </summary>
        public void Remove(string networkId)
        {
            while (base.Count > 0)
            {
                int i = IndexOf(String.Empty, networkId);
                if (i != -1)
                {
                    base.RemoveAt(i);
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the contact if it's visible=false 
        /// remark: one contact with visible=false can be in the collection only
        /// </summary>
        /// <param name="networkID"></param>
        /// <returns>returns null if none is found</returns>
        public ContactHelper GetOwner(string networkID) 
        {
            foreach(ContactHelper ch in this)
            {
                if (ch.NetworkID == networkID && !ch.Visible)
                {
                    return ch;
                }
            }
            return null;
        }

        /// <summary>
        /// Hides the base IndexOf and matches the user name alone, so a user in several networks
        /// gives its first position.
        /// </summary>
        public new int IndexOf(string username)
        {
            int i = 0;
            foreach (ContactHelper ch in this)
            {
                if (ch.UserName.Equals(username))
                {
                    return i;
                }
                i++;
            }
            return -1;
        }	// end IndexOf

        /// <summary>
        /// A null or empty user name switches to a match on network only; otherwise both user name
        /// and network must be equal.
        /// </summary>
        public int IndexOf(string username, string networkID)
        {
            int i = 0;

            if (username != null && username != String.Empty)
            {
                foreach (ContactHelper n in this)
                {
                    if (n.UserName == username && n.NetworkID == networkID)
                    {
                        return i;
                    }
                    i++;
                }
            }
            else
            {
                foreach (ContactHelper n in this)
                {
                    if (n.NetworkID.Equals(networkID))
                    {
                        return i;
                    }
                    i++;
                }
            }
            return -1;
        }	// end IndexOf

        /// <summary>
        /// Counts across all networks; the three-argument overload below narrows the same state
        /// count to one network.
        /// </summary>
        public int Count(StateMember stMem)
        {
            int i = 0;
            foreach (ContactHelper ch in this)
            {
                if (ch.CurrentState == stMem)
                {
                    i++;
                }
            }
            return i;
        }

        /// <summary>
        /// Compares the raw invite status integer, not a StateMember.
        /// </summary>
        public int Count(int inviteState)
        {
            int i = 0;
            foreach (ContactHelper ch in this)
            {
                if (ch.InviteStatus == inviteState)
                {
                    i++;
                }
            }
            return i;
        }

        public int Count(string netID, StateMember stMem)
        {
            int i = 0;
            foreach (ContactHelper ch in this)
            {
                if (ch.NetworkID == netID && ch.CurrentState == stMem)
                {
                    i++;
                }
            }
            return i;
        }
    }
}
