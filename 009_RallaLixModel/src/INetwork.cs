/*
 * Describes a network of contacts: INetworkBase carries its id, name, owner, connection flags,
 * contacts and share types, takes status updates per user id, and round-trips through ToXml and
 * FromXml; INetwork adds a WinForms TreeNodeCollection of child nodes.
 */
namespace RallaLix.Model {
    using RallaLix.Model.Collection;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public interface INetwork : INetworkBase{
        TreeNodeCollection Nodes { get; }
    }
    
    public interface INetworkBase{

        bool IsRanAutoConn { get; set; }
        
        string NetID { get; set; }
        
        string NetworkName { get; set; }
        
        string FullNetworkName { get; }

        string NetworkOwner { get; set; }

        bool P2PConnected { get; set; }

        ContactCollection Contacts { get;  }
        
        List<ShareType> ShareTypes { get;  }

        bool AutoConnect { get; set; }

        void ChangeStatus(string userId, int status, ICollection<IBaseNode> nodes);
        
        void ChangeConnectionStatus(string userId, utils.P2PCONN_STATUS connStatus, string ip);
        
        string ToXml();
        
        void FromXml(string xmlText);
    }
}
