/*
 * Replaces Win32Interop (Methods, Structs, Enums), which NuGet does not serve here: the user32.dll
 * functions, structures and flags that the floating orb calls, at their Win32 values (Windows only).
 */
using System;
using System.Runtime.InteropServices;
using Win32Interop.Enums;
using Win32Interop.Structs;

namespace Win32Interop.Methods
{
    public static class User32
    {
        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(out POINT lpPoint);

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, SWP uFlags);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        public static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);
    }
}

namespace Win32Interop.Structs
{
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int x;
        public int y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}

namespace Win32Interop.Enums
{
    [Flags]
    public enum SWP : uint
    {
        NOSIZE = 0x0001,
        NOMOVE = 0x0002,
        NOREDRAW = 0x0008,
        NOACTIVATE = 0x0010,
        NOOWNERZORDER = 0x0200
    }

    public enum GetWindowLongFlags
    {
        GWL_EXSTYLE = -20
    }

    public enum WindowStylesEx : uint
    {
        WS_EX_TOOLWINDOW = 0x00000080
    }

    public enum SpecialWindowHandles
    {
        HWND_TOPMOST = -1
    }
}
