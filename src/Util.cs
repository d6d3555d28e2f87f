/*
 * Small helpers shared by the wrapping code: reading the cursor position, finding the top-level
 * window under a point, matching a form's bounds to a window rectangle, ordering two corner
 * points, and an exclusive range test.
 */
using System.Windows.Forms;
namespace Coconut
{
    public static class Util
    {
        // マウスカーソルの位置を取得する
        public static Vector2i GetCursorPosition()
        {
            var m_position = System.Windows.Forms.Cursor.Position;
            return new Vector2i( m_position.X , m_position.Y );
        }

        // 与えられた座標にあるウィンドウのHandleを取得する
        public static System.IntPtr GetHandleUnderCursor( Vector2i position )
        {
            // User32.POINTへ変換
            var position_win = User32.ConvertPoint2POINT( position );

            // ウィンドウを取得し、その最上位を探す
            var hwnd = User32.WindowFromPoint( position_win );
            // WindowFromPoint can return a child control, so GA_ROOT climbs to the top-level
            // window that contains it.
            return User32.GetAncestor( hwnd, User32.GA_ROOT );
        }

        // ハンドルからフォームのサイズを取得する
        public static void ResizeFormFromHandle( System.IntPtr hwnd , Form form )
        {
            User32.RECT rect;

            // ハンドルのウィンドウ矩形を取得
            User32.GetWindowRect( hwnd, out rect );

            // Vectorに変換
            var wsize = User32.ComputeSizeFromRECT( rect );
            // The form takes the window's outer size and its top-left screen corner.
            form.Width = wsize.x;
            form.Height = wsize.y;
            form.Top = rect.top;
            form.Left = rect.left;
        }

        // p1, p2から左上の座標を求める
        public static Vector2i ComputeTopLeftPoint( Vector2i p1, Vector2i p2 )
        {
            var ret_pos = p1;
            // Each axis is chosen separately: p1 (5, 20) and p2 (10, 3) give (5, 3), and
            // ComputeBottomRightPoint would give (10, 20).
            if( p1.x > p2.x )
                ret_pos.x = p2.x;
            if( p1.y > p2.y )
                ret_pos.y = p2.y;
            return ret_pos;
        }

        // p1, p2から右下の座標を求める
        public static Vector2i ComputeBottomRightPoint( Vector2i p1, Vector2i p2 )
        {
            Vector2i ret_pos = p1;
            if( p1.x < p2.x )
                ret_pos.x = p2.x;
            if( p1.y < p2.y )
                ret_pos.y = p2.y;
            return ret_pos;
        }

        // valが(min_val, max_val)に収まっているか判定
        public static bool IsInRange<ValueT>( ValueT val, ValueT min_val, ValueT max_val ) where ValueT : System.IComparable
        {
            // Both ends are excluded: IsInRange(5, 5, 10) is false, IsInRange(6, 5, 10) is true.
            return ( val.CompareTo( min_val ) > 0 && max_val.CompareTo( val ) > 0 );
        }
    }
}
