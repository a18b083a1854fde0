using System.Windows.Forms;

using RallaLix.Model.Collection;

namespace LeafClient.ui
{
    /// <summary>
    /// What the network dialog is opened for.
    /// </summary>
    public enum TypeWindow
    {
        AddRemUser,
        CreateNet,
        Property
    }

    /// <summary>
    /// The network dialog (add a member, create a network, a network's properties). Only the
    /// window so far: its pages come with the network jobs.
    /// </summary>
    public class UserForm : Form
    {
        public UserForm(TypeWindow type, string netId, ReadOnlyNetworkCollection networks)
        {
            Text = type == TypeWindow.CreateNet ? "Create Network" : type == TypeWindow.AddRemUser ? "Add Member" : "Network Properties";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
        }
    }
}
