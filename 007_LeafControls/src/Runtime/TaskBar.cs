using System.Drawing;
using System.Windows.Forms;
using Leaf.Controls.Utils;

namespace Leaf.Runtime
{
    /// <summary>
    /// The taskbar of the primary screen: the edge it sits on and its rectangle are where the
    /// screen's working area leaves room for it. When no room is left (an auto-hidden taskbar or
    /// none), it is taken to be on the bottom edge with no height.
    /// </summary>
    public class TaskBar
    {
        public enum ABEdge
        {
            ABE_LEFT = 0,
            ABE_TOP = 1,
            ABE_RIGHT = 2,
            ABE_BOTTOM = 3
        }

        public const int ABS_AUTOHIDE = 0x1;
        public const int ABS_ALWAYSONTOP = 0x2;

        public struct APPBARDATA
        {
            public ABEdge uEdge;
            public Rect rc;
        }

        /// <summary>
        /// ABS_ALWAYSONTOP when the taskbar takes room from the working area, else ABS_AUTOHIDE.
        /// </summary>
        public static int GetTaskBarState()
        {
            Screen screen = Screen.PrimaryScreen;
            return screen.WorkingArea == screen.Bounds ? ABS_AUTOHIDE : ABS_ALWAYSONTOP;
        }

        public static APPBARDATA GetTaskBarData()
        {
            Rectangle bounds = Screen.PrimaryScreen.Bounds;
            Rectangle work = Screen.PrimaryScreen.WorkingArea;
            APPBARDATA data = new APPBARDATA();
            data.rc.left = bounds.Left;
            data.rc.top = bounds.Top;
            data.rc.right = bounds.Right;
            data.rc.bottom = bounds.Bottom;
            if (work.Top > bounds.Top)
            {
                data.uEdge = ABEdge.ABE_TOP;
                data.rc.bottom = work.Top;
            }
            else if (work.Left > bounds.Left)
            {
                data.uEdge = ABEdge.ABE_LEFT;
                data.rc.right = work.Left;
            }
            else if (work.Right < bounds.Right)
            {
                data.uEdge = ABEdge.ABE_RIGHT;
                data.rc.left = work.Right;
            }
            else
            {
                data.uEdge = ABEdge.ABE_BOTTOM;
                data.rc.top = work.Bottom;
            }
            return data;
        }
    }
}
