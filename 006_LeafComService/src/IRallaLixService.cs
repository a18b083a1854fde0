/*
 * Declares a COM-visible dual interface, so COM clients can reach these URL and command members
 * through IDispatch late binding or the vtable.
 */
namespace LeafComService
{
    using System.Windows.Forms;
    using System.EnterpriseServices;
    using System.Runtime.InteropServices;
    using System.Runtime.Remoting;

    /// <summary>
    /// Summary description for RallaLixService.
    /// </summary>
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IRallaLixService
    {
        #region Métodos

        /// <summary>
        /// Member order fixes the vtable layout, so reordering breaks early-bound clients.
        /// </summary>
        void OpenURL(long hwnd, string url);

        object RunCommand(object uri);

        void AsincRunCommand(object uri);

        /// <summary>
        /// COM has no overloading, so the exported name of this overload gets a numeric suffix.
        /// </summary>
        object RunCommand(long hwnd, string uri);

        bool OpenURL(long hwnd, string uri, string username, string password);

        #endregion

        #region Propriedades

        ExtendedDalvaViaServiceDelegate ActiveXDalvaViaServiceEvents { get; }

        #endregion
    }
}
