/*
 * Adds an arbitrary object Tag to a WinForms MenuItem so callers can attach their own data to a
 * menu entry.
 */
using System.Windows.Forms;

namespace LeafMessenger.windows.controls
{
    /// <summary>
    /// MenuItemExt
    /// </summary>
    public class MenuItemExt : MenuItem
    {
        private object tag;

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public MenuItemExt()
        {
        }
    }
}
