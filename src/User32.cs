/*
 * Declares the user32.dll functions the program calls to find, reparent, move, show and read
 * windows. It also defines the POINT and RECT structs these functions exchange, the flag and
 * message values passed to them, and small converters from RECT to a Rectangle or a Vector2i size.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace Coconut
{
    public static class User32
    {
        /// <summary>
        /// Returns the deepest window at a screen point, which may be a child control; Util climbs
        /// from it to the top-level window with GetAncestor.
        /// </summary>
        [DllImport ("USER32.DLL", EntryPoint = "WindowFromPoint", CharSet = CharSet.Auto)]
        public static extern IntPtr WindowFromPoint (User32.POINT Point);

        /// <summary>
        /// Fills lpRect with the window's outer bounds in screen coordinates, frame and title bar
        /// included.
        /// </summary>
        [DllImport ("USER32.DLL", EntryPoint = "GetWindowRect", CharSet = CharSet.Auto)]
        public static extern bool GetWindowRect (IntPtr hWnd, out User32.RECT lpRect);

        [DllImport ("USER32.DLL", EntryPoint = "ScreenToClient", CharSet = CharSet.Auto)]
        public static extern bool ScreenToClient (IntPtr hWnd, out User32.POINT lpPoint);

        [DllImport ("USER32.DLL", EntryPoint = "IsZoomed", CharSet = CharSet.Auto)]
        public static extern bool IsZoomed (IntPtr hWnd);

        /// <summary>
        /// Returns the previous parent, which the controller does not keep; Destroy restores a
        /// parent saved in the target window info instead.
        /// </summary>
        [DllImport ("USER32.DLL", EntryPoint = "SetParent", CharSet = CharSet.Auto)]
        public static extern IntPtr SetParent (IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport ("USER32.DLL", EntryPoint = "GetParent", CharSet = CharSet.Auto)]
        public static extern IntPtr GetParent (IntPtr hWnd);

        [DllImport ("USER32.DLL", EntryPoint = "GetAncestor", CharSet = CharSet.Auto)]
        public static extern IntPtr GetAncestor (IntPtr hWnd, uint gaFlags);

        /// <summary>
        /// With SWP_NOSIZE the cx and cy arguments are ignored, and with SWP_NOZORDER so is
        /// hWndInsertAfter, which is why callers pass zeros there.
        /// </summary>
        [DllImport ("USER32.DLL", EntryPoint = "SetWindowPos", CharSet = CharSet.Auto)]
        public static extern bool SetWindowPos (IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        [DllImport ("USER32.DLL", EntryPoint = "SetForegroundWindow", CharSet = CharSet.Auto)]
        public static extern bool SetForegroundWindow (IntPtr hWnd);

        [DllImport ("USER32.DLL", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage (IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport ("USER32.DLL", EntryPoint = "ReleaseCapture", CharSet = CharSet.Auto)]
        public static extern bool ReleaseCapture ();

        [DllImport ("USER32.DLL", EntryPoint = "ShowWindow", CharSet = CharSet.Auto)]
        public static extern bool ShowWindow (System.IntPtr hWnd, uint nCmdShow);

        [DllImport ("USER32.DLL", EntryPoint = "GetWindow", CharSet = CharSet.Auto)]
        public static extern IntPtr GetWindow (IntPtr hWnd, uint uCmd);

        /// <summary>
        /// Copies at most nMaxCount minus one characters plus a terminator into the builder, whose
        /// capacity must be at least nMaxCount, and returns the copied length.
        /// </summary>
        [DllImport ("USER32.DLL", EntryPoint = "GetWindowText", CharSet = CharSet.Auto)]
        public static extern int GetWindowText (IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        public struct POINT
        {
            public POINT(int _x, int _y)
            {
                x = _x;
                y = _y;
            }
            public int x;
            public int y;
        }

        /// <summary>
        /// right and bottom are exclusive edges, so width is right minus left; the four fields keep
        /// the Win32 order for marshaling.
        /// </summary>
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        // 引数:http://msdn.microsoft.com/ja-jp/library/cc852844.aspx
        public static uint GA_PARENT = 1;
        /// <summary>
        /// GA_ROOT follows the parent chain up to the top-level window; GA_ROOTOWNER also follows
        /// owners.
        /// </summary>
        public static uint GA_ROOT = 2;
        public static uint GA_ROOTOWNER = 3;

        // 引数:http://msdn.microsoft.com/ja-jp/library/cc429058.aspx
        public static uint GW_HWNDNEXT = 2;
        public static uint GW_HWNDPREV = 3;

        // 引数:http://msdn.microsoft.com/ja-jp/library/cc441318.aspx
        public static uint SWP_NOSIZE = 0x0001;
        /// <summary>
        /// These SWP values are single bits combined with bitwise OR; SWP_NOSIZE | SWP_NOMOVE, for
        /// example, is 0x0003.
        /// </summary>
        public static uint SWP_NOMOVE = 0x0002;
        public static uint SWP_NOZORDER = 0x0004;
        public static uint SWP_NOREDRAW = 0x0008;
        public static uint SWP_NOACTIVATE = 0x0010;
        public static uint SWP_NOCOPYBITS = 0x0100;
        public static uint SWP_NOSENDCHANGING = 0x0400;

        // 引数:http://msdn.microsoft.com/ja-jp/library/cc921679.aspx
        public static uint HT_CAPTION = 2;

        // 引数:http://msdn.microsoft.com/ja-jp/library/cc917894.aspx
        public static uint WM_NCLBUTTONDOWN = 0xA1;

        // 引数:http://msdn.microsoft.com/ja-jp/library/cc429646.aspx
        public static uint SW_MAXIMIZE = 3;

        // Win32に渡す時用のPOINT構造体
        public static POINT ConvertPoint2POINT(Vector2i vector2i)
        { return new POINT(vector2i.x, vector2i.y); }

        // ユーティリティの中でもAPIに関するユーティリティ...
        public static Rectangle ConvertRECT2Rectangle(RECT rect)
        { return new Rectangle(rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top); }
        /// <summary>
        /// For left 100, top 50, right 400 and bottom 250 this gives a size of 300 by 200.
        /// </summary>
        public static Vector2i ComputeSizeFromRECT(RECT rect)
        { return new Vector2i(rect.right - rect.left, rect.bottom - rect.top); }

        
    }
}
