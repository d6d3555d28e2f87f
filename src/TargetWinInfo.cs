/*
 * Records a window handle together with its parent, its screen rectangle and whether it was
 * maximized. A non-zero handle counts as valid. SetWindowInformation fills the fields only while
 * the handle is zero, and Clear resets just the handle so they can be filled again.
 */
namespace Coconut
{

    internal class TargetWinInfo
    {
        public System.IntPtr hwnd { get; set; }
        public System.IntPtr hwnd_parent { get; set; }
        public User32.RECT rect { get; set; }
        public bool was_zoomed { get; set; }   // is window maximized?

        public TargetWinInfo()
        {
            // DO NOTHING
        }
        public TargetWinInfo(TargetWinInfo info)
        {
            this.hwnd = info.hwnd;
            this.hwnd_parent = info.hwnd_parent;
            this.rect = info.rect;
            this.was_zoomed = info.was_zoomed;
        }
        public bool IsValid()
        {
            if (this.hwnd != System.IntPtr.Zero) return true;
            else return false;
        }
        public void Clear()
        {
            this.hwnd = System.IntPtr.Zero;
        }
        /// <summary>
        /// When the info is already valid this returns false and changes nothing. After Clear, the
        /// old parent, rectangle and flag remain until this runs again.
        /// </summary>
        public bool SetWindowInformation(System.IntPtr _hwnd)
        {
            if (IsValid()) return false;
            this.hwnd = _hwnd;
            this.hwnd_parent = User32.GetParent(hwnd);
            this.was_zoomed = User32.IsZoomed(hwnd);

            User32.RECT rect;
            User32.GetWindowRect(this.hwnd, out rect);
            this.rect = rect;

            return true;
        }
        public Vector2i GetTopLeft()
        {
            return new Vector2i(this.rect.left, this.rect.top);
        }
        public Vector2i GetSize()
        {
            // A rectangle from (10,20) to (110,70) gives a size of 100 by 50.
            return new Vector2i(this.rect.right - this.rect.left, this.rect.bottom - this.rect.top);
        }
    }
}
