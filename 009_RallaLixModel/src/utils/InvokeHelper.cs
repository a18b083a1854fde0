/*
 * Runs the delegate through Control.Invoke when the control needs marshalling to its UI thread,
 * otherwise directly; a null control runs it directly.
 */
using System.Windows.Forms;

namespace RallaLix.Model.utils
{
    public static class InvokeHelper
    {
        public static object Invoke(Control control, DalvaViaMethodInvoker del)
        {
            if (control != null && control.InvokeRequired)
            {
                return control.Invoke(del, null);
            }

            return del();
        }
    }
}
