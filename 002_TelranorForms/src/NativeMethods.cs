using System;
using System.Runtime.InteropServices;

namespace Telranor.Forms
{
    /// <summary>
    /// The window message another process sends to have a form file opened here.
    /// </summary>
    internal static class NativeMethods
    {
        public const int WM_COPYDATA = 0x004A;

        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }
    }
}
