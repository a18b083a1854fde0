using MivoRia.p2p.Share;
using NorvaLor;
using RallaLix.Model;
using ObdaRa.Utils;

namespace LeafShareContainer.ui {
    /// <summary>
    /// The members allowed the network's remote desktop share; its rules are for the RDC server
    /// port.
    /// </summary>
    public class VNCEditor : XBoxWMediaEditor {
        protected override int EditedShareType {
            get { return ShareBase.VNC_SHARE; }
        }

        protected override string ShareName {
            get { return DEFAULTSHARENAME.VNC; }
        }

        protected override string Description {
            get { return "Remote Desktop"; }
        }

        protected override MivoRia.p2p.Share.Share NewShare() {
            return new RDCShare();
        }

        protected override void SetRule(string userId, bool enable, IShareBase share) {
            SCManager.SetVNCRule(userId, ((LeafBaseRegistry)LeafBaseConfiguration.Instance.LeafRegistry).RDCServerPort, this.selectNetwork.NetID, enable, true);
        }
    }
}
