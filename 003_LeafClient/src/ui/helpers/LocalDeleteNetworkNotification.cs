/*
 * Adds nothing; it inherits id, type, username and network, but has no member property.
 */
using LeafClient.CalmeTrovc;

namespace LeafClient.ui.helpers
{
    public class LocalDeleteNetworkNotification : DeleteNetworkNotification
    {
       
    }
}
