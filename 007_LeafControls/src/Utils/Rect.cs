using System.Runtime.InteropServices;

namespace Leaf.Controls.Utils
{
    /// <summary>
    /// A rectangle by its edges, laid out as the Win32 RECT.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Rect
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
