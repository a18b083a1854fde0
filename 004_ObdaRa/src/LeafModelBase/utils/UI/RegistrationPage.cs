/*
 * Names two pages, Entry and Register, backed by unsigned values zero and one.
 */
using System.Windows.Forms;
using ObdaRa.utils.UI;
using ObdaRa;
using ObdaRa.Utils;
using LeafModelBase.utils.UI;
namespace LeafModelBase.utils.UI
{
    public enum RegistrationPage : uint
    {
        Entry,
        Register
    }
}
