/*
 * A MenuItem with an added Tag property holding any object.
 */
using System.Windows.Forms;

namespace Leaf.Controls.Utils
{
    public class MenuItemExt : MenuItem{
        object tag;

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }
    }
}
