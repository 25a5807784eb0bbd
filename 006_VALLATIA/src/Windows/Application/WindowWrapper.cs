/*
 * Wraps a raw native window handle as an IWin32Window, so it can serve as a Windows Forms owner.
 */
using System;
using System.Windows.Forms;

namespace VALLATIA.Windows.Application
{
    public class WindowWrapper : IWin32Window
    {
        public WindowWrapper(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }
}
