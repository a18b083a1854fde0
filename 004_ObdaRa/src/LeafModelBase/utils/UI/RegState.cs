/*
 * Names the outcomes of a registration attempt: complete, server, connection, existing-user and
 * mail-notification failures.
 */
using System.Windows.Forms;
using ObdaRa.utils.UI;
using ObdaRa;
using ObdaRa.Utils;
using LeafModelBase.utils.UI;
namespace LeafModelBase.utils.UI
{
    public enum RegState
    {
        None,
        Complete,
        ServerError,
        ConnectError,
        UserExists,
        MailNotificationFailture
    }
}
