using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Leaf.Controls
{
    /// <summary>
    /// The window styles before and after a change, as WM_STYLECHANGING passes them in lParam.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct STYLESTRUCT
    {
        public int styleOld;
        public int styleNew;
    }

    /// <summary>
    /// A form that lends its component container, so that helpers such as the notification
    /// manager's click timer are disposed with it.
    /// </summary>
    public interface IComponents
    {
        IContainer Components { get; }
    }
}
