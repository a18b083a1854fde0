using MivoRia.p2p.Share;
using RallaLix.Model;
using RallaLix.Model.utils.UI;
using ObdaRa.Utils;

namespace LeafShareContainer.ui {
    /// <summary>
    /// The members allowed the network's Windows Media share, which the VPN rules serve.
    /// </summary>
    public class VPNEditor : XBoxWMediaEditor {
        /// <summary>
        /// Shows the editor without an owner window.
        /// </summary>
        public static void Run(INetwork network) {
            new VPNEditor().Show(null, TypeIcon.folder, network);
        }

        protected override int EditedShareType {
            get { return ShareBase.VPN_SHARE; }
        }

        protected override string ShareName {
            get { return DEFAULTSHARENAME.VPN; }
        }

        protected override string Description {
            get { return "VPN"; }
        }

        protected override MivoRia.p2p.Share.Share NewShare() {
            return new WindowsMediaShare();
        }

        protected override void SetRule(string userId, bool enable, IShareBase share) {
            SCManager.SetVpnRule(userId, this.selectNetwork.NetID, enable, true);
        }
    }
}
