/*
 * Embeds a chosen target window in a frame that shows only a cropped part of it. Create reparents
 * the target into a screen-sized internal form and places that form inside a masking form at the
 * crop's screen position. It then puts a WrappingForm on top, whose moves and resizes come back as
 * OnLocationChanged and OnSizeChanged calls. Those callbacks update the crop offsets in the shared
 * WrappingInfo and reposition the masking and internal forms, while a timer fades the frame by
 * cursor distance and copies the target's title onto it. Destroy reverses all of this, and isValid
 * lets Create and Destroy each run once per wrap.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using Newtonsoft.Json;

namespace Coconut
{
    internal class WrappingController
    {
    /* パブリック関数定義 */
    #region
        public WrappingController( ref WrappingInfo info, string target_win_info_dirpath )
        {
            Create( ref info, target_win_info_dirpath );
        }

        ~WrappingController()
        {
            Destroy();
        }

        public bool isValid()
        {
            // Destroy nulls wrapping_form_, so after it this turns false and Create may run again
            // on the same instance.
            return ( wrapping_form_ != null && info_ != null );
        }

        public Result Create( ref WrappingInfo info, string target_win_info_dirpath )
        {
            if( isValid() )
            { return Result.ALREADY_DONE; }

            // 引数の関係上、参照値に保管
            info_ = info;

            // 時限的に使用するフォーム
            internal_fullscreen_form_ = new AlmostTransparentForm();
            internal_fullscreen_form_.Width = Screen.PrimaryScreen.Bounds.Width;
            internal_fullscreen_form_.Height = Screen.PrimaryScreen.Bounds.Height;
            // A top-level form cannot be added to another control's Controls, so this must be
            // false before the Controls.Add below.
            internal_fullscreen_form_.TopLevel = false; // まぁ使われていない気がするけど一応

            // マスキング領域の準備...
            var client_size = info_.setting.GetCroppingSize();
            // The sum of the crop offset inside the target, the target's top-left and the
            // accumulated frame moves, as computed in WrappingInfo.
            var cropping_topleft = info_.GetCroppingTopLeftOnScreen();

            // マスキングフォーム
            masking_form_ = new AlmostTransparentForm();

            // 作成 -> 表示でないと正しく表示されないので注意（いい加減統合したけどもう直さん
            masking_form_.Controls.Add( internal_fullscreen_form_ );
            masking_form_.Show();

            // マスキング領域の位置調整
            masking_form_.Left = cropping_topleft.x;
            masking_form_.Top = cropping_topleft.y;
            masking_form_.TopMost = true;

            // マスキングフォームは一旦非表示
            masking_form_.Hide();

            // ターゲットウィンドウが適切な場所にくるようにマスキングフォームを親子関係＋マスキング領域外に塗装
            User32.SetParent( info.target_win.hwnd, internal_fullscreen_form_.Handle );
            // Now a child of the full-screen form, the target is positioned in that form's client
            // coordinates rather than in screen coordinates.
            var winpos = info_.target_win.GetTopLeft();

            User32.SetWindowPos(
            info.target_win.hwnd, System.IntPtr.Zero,
            winpos.x, winpos.y, 0, 0,
            User32.SWP_NOSIZE | User32.SWP_NOREDRAW | User32.SWP_NOACTIVATE | User32.SWP_NOCOPYBITS | User32.SWP_NOSENDCHANGING | User32.SWP_NOZORDER );

            // ターゲットウィンドウがZoombed状態なら元に戻す
            if( info.target_win.was_zoomed )
            { User32.ShowWindow( info.target_win.hwnd, User32.SW_MAXIMIZE ); }

            // ラッピングフォームを生成
            wrapping_form_ = new WrappingForm(
                new WrappingForm.OnUnload( OnUnload ),
                new WrappingForm.OnResized( OnSizeChanged ),
                new WrappingForm.OnTransfered( OnLocationChanged )
            );

            // ラッピングフォームforDEBUG
            wrapping_form_.Closed += Destory_EventHandle;

            // バックスクリーンを表示
            wrapping_form_.Show();
            // Both calls run after Show, when the form's frame exists for SetPosition to measure
            // its border against.
            wrapping_form_.SetSize( client_size.x, client_size.y );
            wrapping_form_.SetPosition( cropping_topleft.x, cropping_topleft.y );
            wrapping_form_.TopMost = true;

            // 作れたマスキングフォームをラッピングフォームにセットする
            masking_form_.Owner = wrapping_form_;

            // 時限的に全面を覆い尽くすコトで最背面でのMoveを回避（強引に解決した感じ...(;ﾟ∀ﾟ)
            internal_fullscreen_form_.Show();

            // マスキングフォームを表示
            masking_form_.Show( wrapping_form_ );

            masking_form_.Activate();

            // タイマーを使って管理するらしい...
            timer_.Interval = Constant.TIMER_DELAY;
            // This Timer is the Windows Forms one, so Tick_ runs on the UI thread and may touch
            // the forms directly.
            timer_.Tick += Tick_;

            // ここでタイマーからコールバック登録してストップしてた処理を開始
            timer_.Start();

            // 再リサイズ＆座標調整
            wrapping_form_.init();

            // 作れたタイミングで情報を保存^^
            try
            {
                System.IO.Directory.CreateDirectory( target_win_info_dirpath );
                // The directory string is used as given, so it needs a trailing separator for the
                // file to land inside it; a handle value of 1234 gives that prefix plus 1234.tmp.
                target_win_info_path_ = target_win_info_dirpath + info_.target_win.hwnd +
                ".tmp";

                var sw = new System.IO.StreamWriter( target_win_info_path_ );
                // The file exists only while the wrap lasts: Destroy deletes it, and any write
                // error here is swallowed.
                sw.Write( Newtonsoft.Json.JsonConvert.SerializeObject( info_.target_win ) );
                sw.Close();
            }
            catch( Exception )
            {
                // 保存に失敗しても続行
            }

            return Result.OK;
        }

        public Result Destroy()
        {
            if( !isValid() )
            { return Result.ALREADY_DONE; }

            // Create で始めたタイマーを止める
            timer_.Stop();
            // Create adds Tick_ each time it runs, so removing it here keeps a later Create from
            // attaching it twice.
            timer_.Tick -= Tick_;

            // ラッピングフォームを不可視化
            wrapping_form_.TopMost = false;
            wrapping_form_.Hide();

            // 親子関係を切る
            User32.SetParent( info_.target_win.hwnd, info_.target_win.hwnd_parent );

            // With the original parent restored, the saved rect's top-left puts the target back
            // where it was recorded.
            User32.SetWindowPos(
            info_.target_win.hwnd, System.IntPtr.Zero,
            info_.target_win.rect.left, info_.target_win.rect.top, 0, 0,
            User32.SWP_NOSIZE | User32.SWP_NOREDRAW | User32.SWP_NOACTIVATE | User32.SWP_NOCOPYBITS | User32.SWP_NOSENDCHANGING | User32.SWP_NOZORDER );

            // ターゲットウィンドウがZoombed状態なら元に戻すし
            if( info_.target_win.was_zoomed )
            { User32.ShowWindow( info_.target_win.hwnd, User32.SW_MAXIMIZE ); }

            // ついでにフォーカスを送る
            User32.SetForegroundWindow( info_.target_win.hwnd );

            // 時限的なフォームの破棄
            if( internal_fullscreen_form_ != null )
            {
                // The target was handed back to its own parent above; disposing this form while
                // the target was still its child would destroy the target too, since destroying a
                // window destroys its children.
                internal_fullscreen_form_.Dispose();
                internal_fullscreen_form_ = null;
            }

            // マスキングフォームを破棄
            if( masking_form_ != null )
            {
                masking_form_.Dispose();
                masking_form_ = null;
            }

            // フォームを破棄
            if( wrapping_form_ != null )
            {
                wrapping_form_.Dispose();
                wrapping_form_ = null;
            }

            // 保存したハンドル情報を削除
            try
            { System.IO.File.Delete( target_win_info_path_ ); }
            catch( Exception )
            {
                // 一時情報の削除設定に失敗しても続行
            }

            return Result.OK;
        }


        // 破棄時にコール
        public void OnUnload()
        {
            // Wired to the wrapping form's FormClosing; if the wrap is already torn down, Destroy
            // just returns ALREADY_DONE.
            Destroy();
        }

        // 座標移動検知時にコール
        public void OnLocationChanged( Vector2i delta_pos )
        {
            // latest_transfer holds a move that comes with a resize, as from the left or top edge,
            // so that OnSizeChanged can fold it into the crop edges; a plain drag leaves none there.
            // accumulated_transfer adds up every move.
            info_.setting.latest_transfer = wrapping_form_.Size != wrapping_size_ ? delta_pos.Clone() : new Vector2i( 0, 0 );
            info_.setting.accumulated_transfer =
                info_.setting.accumulated_transfer + delta_pos;

            // Positionが使えないので、座標取得->移動に
            var pos = wrapping_form_.PointToScreen( wrapping_form_.ClientRectangle.Location );

            // マスキングフォームの座標調整
            masking_form_.Left = pos.X;
            // The client-area origin is used so the masking form lines up with the inside of the
            // frame, not its outer border.
            masking_form_.Top = pos.Y;
        }

        // サイズ変更検知時にコール
        public void OnSizeChanged( Vector2i delta_size )
        {
            // Dragging the left edge 10 pixels left arrives as a move of (-10, 0) and then a size
            // change of (10, 0). The top-left crop edge moves by -10, the bottom-right by 10 - 10
            // = 0, and the -10 is taken back out of accumulated_transfer. The crop grows leftward
            // while its screen offset stays put. This relies on the move arriving before the size
            // change.
            info_.setting.cropping_topleft_on_target += info_.setting.latest_transfer;
            info_.setting.cropping_bottomright_on_target += delta_size + info_.setting.latest_transfer;
            info_.setting.accumulated_transfer -= info_.setting.latest_transfer;
            info_.setting.latest_transfer = new Vector2i( 0, 0 );
            // Stored so the next OnLocationChanged can tell a move that comes with a resize from a
            // plain drag.
            wrapping_size_ = wrapping_form_.Size;

            // 最近版ではバックスクリーンのクライアントサイズと同等
            var client_size = info_.setting.GetCroppingSize();

            // 大きさ調整
            if( client_size.x < Constant.MIN_WIDTH_WWIN )
            { client_size.x = Constant.MIN_WIDTH_WWIN; }
            if( client_size.y < Constant.MIN_HEIGHT_WWIN )
            { client_size.y = Constant.MIN_HEIGHT_WWIN; }
            // The masking form's client area is never smaller than the minimum that
            // WrappingForm.SetSize itself enforces.
            masking_form_.ClientSize = new System.Drawing.Size( client_size.x, client_size.y );

            // リサイズしたので、誤差修正ってゆーか...
            var target_size = info_.target_win.GetSize();
            // The frame may not grow beyond the target window's size.
            wrapping_form_.MaximumSize = new System.Drawing.Size( target_size.x, target_size.y );

            // Target位置ガイドウィンドウの座標調整
            var pos = info_.setting.accumulated_transfer - new Vector2i( masking_form_.Left, masking_form_.Top );
            // Positions the internal form, in the masking form's client coordinates, at the
            // accumulated move minus the masking form's screen position.
            internal_fullscreen_form_.Left = pos.x;
            internal_fullscreen_form_.Top = pos.y;
        }

        // forDEBUG
        void Destory_EventHandle( object sender , EventArgs e )
        {
            // Attached to Closed; if OnUnload has already torn down the wrap, Destroy returns
            // ALREADY_DONE here.
            Destroy();
        }
    #endregion


        // 処理が一段落するごとにコールされるらしい
        void Tick_( object sender, EventArgs e )
        {
            // Destroy stops the timer before it clears the forms; this guard keeps any tick that
            // still comes from touching a null form.
            if( wrapping_form_ == null )
            { return; }

            // マウスカーソルが枠内にあれば、ターゲットも可視化
            var m_pos = Util.GetCursorPosition();
            // The cursor is measured from the frame's outer top-left; the frame is opaque only
            // while x lies strictly between -MARGIN_WWIN and Width + MARGIN_WWIN and y likewise
            // for Height.
            var rwindow_m_pos = new Vector2i(
                m_pos.x - wrapping_form_.Left,
                m_pos.y - wrapping_form_.Top );

            // 枠付近にマウスカーソルがあれば可視化
            if( Util.IsInRange<int>( rwindow_m_pos.x, -Constant.MARGIN_WWIN, wrapping_form_.Width + Constant.MARGIN_WWIN ) &&
                Util.IsInRange<int>( rwindow_m_pos.y, -Constant.MARGIN_WWIN, wrapping_form_.Height + Constant.MARGIN_WWIN ) )
            { wrapping_form_.Opacity = Constant.MAX_OPACITY_WWIN; }
            else
            { wrapping_form_.Opacity = Constant.MIN_OPACITY_WWIN; }

            // ハッキリとは理解してないけど、文字列バッファをよーいするのが必要なのかも...
            var buffer = new System.Text.StringBuilder( Constant.STRING_BUFFER_SIZE );

            // バッファへウィンドウタイトルを取得
            User32.GetWindowText( info_.target_win.hwnd, buffer, Constant.STRING_BUFFER_SIZE );
            // ターゲットウィンドウのタイトルをラッピングフォームへ
            wrapping_form_.Text = buffer.ToString();
        }

        public enum Result
        {
            OK = 0,
            ALREADY_DONE = 1,
            UNKNOWN_ERROR = 2
        };

    /* プライベートメンバ */
        private Timer timer_ = new Timer();
        /// <summary>
        /// WrappingInfo is a class, so this is the caller's own object, and crop changes made by
        /// the callbacks are visible to whoever passed it in.
        /// </summary>
        private WrappingInfo info_ = null;
        private WrappingForm wrapping_form_ = null;
        private AlmostTransparentForm masking_form_ = null;
        /// <summary>
        /// Screen-sized child of the masking form that hosts the target window.
        /// </summary>
        private AlmostTransparentForm internal_fullscreen_form_ = null;
        // 最後のOnSizeChanged時点のラッピングフォームのサイズ
        private System.Drawing.Size wrapping_size_;

        // ラッピング状態のウィンドウ情報の一時保管場所
        private string target_win_info_path_ = "";
    }
}
