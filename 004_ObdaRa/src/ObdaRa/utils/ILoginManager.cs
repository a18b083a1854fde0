/*
 * Describes a disposable login component that is initialized with a last user and a user table,
 * shows log-in and options dialogs, and exposes the entered credentials.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using ObdaRa.Licensing;
using RallaLix.Model.utils.UI;
using ObdaRa.Utils;

namespace ObdaRa.Utils
{
    public interface ILoginManager : IDisposable
    {
        void Initialize(string lastUser, Hashtable users);
        void SaveSettings();
        DialogResult ShowLogIn(Form owner);
        DialogResult ShowOptions(Form parent, TabFocus tbFocus);
        string UserId { get; }
        string Password { get; }
    }
}
