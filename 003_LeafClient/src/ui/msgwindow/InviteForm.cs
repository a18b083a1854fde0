using System.Text;
using System.Windows.Forms;

using Leaf.Controls;
using RallaLix.Model;
using RallaLix.Model.Collection;
using RallaLix.Model.utils.UI;

namespace LeafClient.ui.msgwindow
{
    /// <summary>
    /// The question whether to join a network the user is invited to, with its members.
    /// </summary>
    public abstract class InviteForm
    {
        public static DialogResult Show(Form owner, string text, string caption, ContactCollection contacts)
        {
            StringBuilder members = new StringBuilder(text);
            foreach (IContactBase contact in contacts)
                members.AppendFormat("\r\n{0} {1} [{2}]", contact.FirstName, contact.LastName, contact.UserID);
            return new SafetyWindowShower<QuestionForm>().Show(owner, TypeIcon.Question, caption, members.ToString()).DialogResult;
        }
    }
}
