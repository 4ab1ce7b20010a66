/*
 * Wraps user32 calls for posting window messages and registering a named message id.
 */
using System;
using System.Runtime.InteropServices;

namespace dravafen.hand.ui.win;

internal class NativeMethods
{
    public const Int32 HWND_BROADCAST = 0xffff;
    /// <summary>
    /// The same string yields the same id across processes.
    /// </summary>
    public static readonly Int32 WM_SHOWME = RegisterWindowMessage("WM_SHOWME");

    [DllImport("user32")]
    public static extern bool PostMessage(IntPtr hwnd, Int32 msg, IntPtr wparam, IntPtr lparam);

    [DllImport("user32")]
    public static extern Int32 RegisterWindowMessage(string message);
}
