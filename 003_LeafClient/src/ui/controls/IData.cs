using RallaLix.Model.Collection;

namespace LeafClient.ui.controls
{
    /// <summary>
    /// What the main window's panel gives its callers: the networks shown, whether an address is a
    /// connected member's, and the progress shown while connecting.
    /// </summary>
    public interface IData
    {
        void EnableProgress();
        void DisableProgress();
        ReadOnlyNetworkCollection Networks { get; }
        bool VerefyConnection(string IP);
    }
}
