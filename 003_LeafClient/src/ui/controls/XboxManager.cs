/*
 * Applies and checks Xbox sharing rules for the users of one network, working only on shares whose
 * ShareType is 2. Remote shares come through GetRemoteShares, which filters the manager's result.
 * Local shares come from GetLocalShare, called with type 2. Rules are written through SetXBoxRule
 * for the owner, for one given user, or for each user keyed in a share's ExtContacts. The
 * notification and reset methods change or read ExtContacts, where a null value makes an entry
 * skipped by the loops here. Owner-only paths compare NetworkOwner with the configured user name.
 */
using System.Collections;
using RallaLix.Model;
using RallaLix.Model.Collection;

namespace LeafClient.ui.controls
{
    public class XboxManager
    {
        /// <summary>
        /// Stays null after the parameterless constructor, yet every other method reads it, so only
        /// instances built with a network can be used.
        /// </summary>
        private INetwork network = null;

        public XboxManager() {          
        }

        public XboxManager(INetwork network)
        {
            this.network = network;            
        }

        /// <summary>
        /// Runs once per remote type-2 share; with no such shares no rule is set.
        /// </summary>
        public void EnableXboxShareForCreater(bool enable)
        {
            foreach (IShareBase shareItem in GetRemoteShares())
            {
                LeafShareContainer.SCManager.SetXBoxRule(network.NetworkOwner,
                                                         network.NetID,
                                                         enable,
                                                         false,            //valid just for coordinator
                                                         shareItem);
            }       
        }

        /// <summary>
        /// Same as the creator case, but for any user id and with the caller's indirection flag
        /// passed through.
        /// </summary>
        public void EnableXboxShareForMember(string userId, bool enable, bool indirection)
        {
            foreach (IShareBase shareItem in GetRemoteShares())
            {                
                LeafShareContainer.SCManager.SetXBoxRule(userId,
                                                         network.NetID,
                                                         enable,
                                                         indirection,            //valid just for coordinator
                                                         shareItem);  
            }           
        }

        public void EnableXboxShareForMembers(bool enable)
        {
            foreach (IShareBase shareItem in GetRemoteShares())
            {
                // ExtContacts keys are user ids; entries with a null value and the entry named
                // after the local configured user are skipped, so the local user gets no rule
                // here.
                foreach (DictionaryEntry entry in shareItem.ExtContacts)
                {
                    if (entry.Value != null && (string)entry.Key != Utils.Utils.LeafConfiguration.Instance.UserSettings.Name)
                        LeafShareContainer.SCManager.SetXBoxRule((string)entry.Key,
                                                                 network.NetID,
                                                                 enable,
                                                                 false,            //valid just for coordinator
                                                                 shareItem);   
                }
            }
        }

        public void DisableXboxShareForMembers() {
            // Works from the manager's user list rather than the shares, disabling every listed
            // user, owner included, with a null share.
            ArrayList userList = LeafShareContainer.SCManager.GetUserList(network.NetID);
            foreach (string user in userList)
            {                
                LeafShareContainer.SCManager.SetXBoxRule(user, network.NetID, false, true, null);
            }
        }

        public void VerifyListUser() {
            ArrayList userList = null;
            // For each remote share the user list is fetched again and compared with that share's
            // Contacts. With two shares, a user missing from either one is disabled.
            foreach (IShareBase shareItem in GetRemoteShares())
            {
                userList = LeafShareContainer.SCManager.GetUserList(network.NetID);
                foreach (string userX in userList)
                {
                    // do not remove for the creater
                    if (userX == network.NetworkOwner) continue;

                    //try to find the user in contacts
                    bool found = false;
                    foreach (string cit in shareItem.Contacts)
                    {
                        // The loop does not stop on a match; found only records that the user
                        // appeared at least once.
                        if (userX == cit) found = true;                        
                    }
                    if (!found)
                        LeafShareContainer.SCManager.SetXBoxRule(userX, network.NetID, false, true, null);
                }
            }
        }    
        
        public ShareCollection GetRemoteShares()
        {
            ShareCollection sharesRet = new ShareCollection();
            ShareCollection shares = LeafShareContainer.SCManager.GetRemoteShares(network.NetworkOwner, network.NetID);
            foreach (IShareBase share in shares)
            {
                // Only type 2 is kept; the filtered count, net id and owner are then logged.
                if (share.ShareType == 2)
                    sharesRet.Add(share);
            }
            ((RallaLix.Model.utils.Configuration)Utils.Utils.LeafConfiguration.Instance).ToConsole("+++++++++GetRemoteShare({1}, {2}) for type 2 returned following count shares {0}", new string[] { sharesRet.Count.ToString(), network.NetID, network.NetworkOwner });
            return sharesRet;
        }       

        public ShareCollection GetLocalShares()
        { 
            return LeafShareContainer.SCManager.GetLocalShare(network.NetID, 2);
        }        

        public bool VrfyConnectBetweenUsers()
        {
            // Returns false as soon as a non-null ExtContacts entry matches a network contact
            // whose virtual connection flag is false; returns true otherwise, including when there
            // are no shares or contacts.
            foreach (IShareBase shareItem in GetRemoteShares())
            {                
                foreach (DictionaryEntry entry in shareItem.ExtContacts)
                {
                    foreach (IContact contact in network.Contacts)
                    {
                        if ((string)entry.Key == contact.UserID &&
                            entry.Value != null &&
                            (contact.VirtualConn.IsVirtualConn == false))
                            return false;
                    }
                }
            }
            return true;
        }

        #region indications methods
        public void OnNotifyAllXboxMembers(string userId, bool isConn)
        {
            // A matching contact is notified once per local share that lists it, so one present in
            // two shares gets two calls.
            foreach (IShareBase shareItem in GetLocalShares())
            {
                foreach (DictionaryEntry entry in shareItem.ExtContacts)
                {
                    foreach (IContact cit in network.Contacts)
                    {
                        // The user the event is about is not notified, nor are entries whose value
                        // is null.
                        if ((string)entry.Key != userId &&
                            entry.Value != null &&
                            cit.UserID == (string)entry.Key)
                        {
                            LeafShareContainer.SCManager.NotifyFromXbox(cit.IP, network.NetID, userId, isConn);
                            ((RallaLix.Model.utils.Configuration)Utils.Utils.LeafConfiguration.Instance).ToConsole("++++++++Notify other user: {0}+++++++", new string[] { cit.UserID });
                        }
                    }
                }
            }
        }

        public void Notifyp2pDosconnected(string userId)
        {
            // Only the owner side acts. Setting the entry to null first makes
            // OnNotifyAllXboxMembers skip the disconnected user before the others are told of it
            // with false.
            if (network.NetworkOwner == Utils.Utils.LeafConfiguration.Instance.UserSettings.Name)
            {               
                foreach (IShareBase shareItem in GetLocalShares())
                {
                    shareItem.ExtContacts[userId] = null;
                }    
                OnNotifyAllXboxMembers(userId, false);
            }            
        }        
        #endregion        

        #region connect/disconect

        public void ResetLocalShareSettings()
        {
            if (network.NetworkOwner == Utils.Utils.LeafConfiguration.Instance.UserSettings.Name)
            {
                foreach (IShareBase shareItem in GetLocalShares())
                {
                    // Iterates a copy, so the loop runs over a snapshot of Contacts taken before
                    // any entries are set to null.
                    foreach (string user in new ArrayList(shareItem.Contacts))
                    {
                        shareItem.ExtContacts[user] = null;
                    }
                }
            }
        }

        public void ResetRemoteShareSettings(string userId)
        {
            // Acts only on a member machine, and only when the user who left is the owner; then
            // every remote share's ExtContacts is emptied.
            if (network.NetworkOwner != Utils.Utils.LeafConfiguration.Instance.UserSettings.Name &&
                userId == network.NetworkOwner)
                foreach (IShareBase shareItem in GetRemoteShares())
                    shareItem.ExtContacts.Clear();
        }        
        #endregion        
    }
}
