/*
 * Holds a network's id, name, auto-connect flag, visibility and current member state. It is built
 * either from raw values or from an INetworkBase, whose constructors chain into the string ones
 * and then copy AutoConnect.
 */
using RallaLix.Model;

namespace LeafClient.ui.helpers
{
    public class NetworkHelper
    {
        /// <summary>
        /// Visible stays true and AutoConnect stays false unless another constructor sets them.
        /// </summary>
        public NetworkHelper(string name, string id, StateMember CurrentState)
        {
            id_ = id;
            name_ = name;
            stMember_ = CurrentState;
        }

        public NetworkHelper(string name, string id, bool visible, StateMember CurrentState)
            : this(name, id, CurrentState)
        {
            visible_ = visible;
        }

        /// <summary>
        /// The network argument must not be null, because NetworkName and NetID are read in the
        /// chained call before this body runs.
        /// </summary>
        public NetworkHelper(INetworkBase network, StateMember CurrentState)
            : this(network.NetworkName, network.NetID, CurrentState)
        {
            autoConnect_ = network.AutoConnect;
        }

        public NetworkHelper(INetworkBase network, bool visible, StateMember CurrentState)
            : this(network.NetworkName, network.NetID, visible, CurrentState)
        {
            autoConnect_ = network.AutoConnect;
        }

        /// <summary>
        /// ID is fixed at construction, while Name, AutoConnect and CurrentState can be changed
        /// later.
        /// </summary>
        public string ID { get { return id_; } }

        public string Name
        {
            get { return name_; }
            set { name_ = value; }
        }

        public bool AutoConnect
        {
            get { return autoConnect_; }
            set { autoConnect_ = value; }
        }

        public StateMember CurrentState
        {
            get { return stMember_; }
            set
            {
                if (stMember_ != value)
                {
                    stMember_ = value;

                }
            } 
        }

        public bool Visible
        {
            get { return visible_; }
        }

        private string id_;
        private string name_;
        private bool autoConnect_;
        private StateMember stMember_;
        /// <summary>
        /// Defaults to true, so the constructors without a visible argument yield visible networks;
        /// Visible has no setter.
        /// </summary>
        private bool visible_=true;
    }
}
