using System.Windows.Forms;
using LeafModelBase.Model;
using ObdaRa.UI;
using LeafModelBase.Common;
using ObdaRa.utils.UI;
using ObdaRa;
using ObdaRa.Utils;
using ObdaRa.UI;
using LeafModelBase.utils.UI;
using LnControls;
using LnControls.UI;
namespace LeafModelBase.utils.UI
{
    /// <summary>
    /// None is 0, the default for an unset field, so it means no registration result yet rather
    /// than success.
    /// </summary>
    public enum RegState
    {
        None,
        Complete,
        ServerError,
        ConnectError,
        UserExists
    }
}
