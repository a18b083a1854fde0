/*
 * Serializable connection record with a virtual flag and state, task and status values;
 * SetConnState sits alongside the ConnState setter.
 */
namespace RallaLix.Model {

    using System.Runtime.Serialization;
    using RallaLix.Model.utils;

    public interface IVirtualP2PConn : ISerializable {

        bool IsVirtualConn { get; set; }

        P2PCONN_STATE ConnState { get; set; }

        P2PCONN_TASK ConnTask { get; set; }

        P2PCONN_STATUS ConnStatus { get; set; }

        void SetConnState(P2PCONN_STATE connstate);
    }
}
