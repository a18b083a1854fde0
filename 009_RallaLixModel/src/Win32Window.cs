/*
 * Wraps a raw window handle so it can be passed wherever WinForms expects an IWin32Window owner.
 * The handle is zero by default and can be replaced later through the Handle setter.
 */
using System;
using System.Windows.Forms;

namespace RallaLix.Model
{
    [Serializable]
    public class Win32Window : IWin32Window
    {
        private IntPtr handle;

        public Win32Window()
        {
            this.handle = IntPtr.Zero;
        }

        public Win32Window(IntPtr hWnd)
        {
            this.handle = hWnd;
        }

        public IntPtr Handle
        {
            set
            {
                try
                {
                    this.handle = value;
                }
                catch
                {
                }
            }
            get
            {
                return handle;
            }
        }
    }
}
