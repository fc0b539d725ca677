using System.Windows.Input;

namespace Telranor.Forms
{
    /// <summary>
    /// The wait cursor shown while a form loads; cursors are created on the main thread.
    /// </summary>
    internal static class CursorHelper
    {
        public static Cursor WaitCursor { get; private set; }

        public static void Initialize()
        {
            WaitCursor = Cursors.Wait;
        }
    }
}
