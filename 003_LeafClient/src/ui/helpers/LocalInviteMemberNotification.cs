/*
 * Declares no members and relies on the inherited notification and network member properties.
 */
using LeafClient.CalmeTrovc;

namespace LeafClient.ui.helpers
{
    public class LocalInviteMemberNotification : DeleteNetworkMemberNotification
    { 
    }
}
