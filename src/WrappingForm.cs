/*
 * A frame form whose blue background is also its transparency key, so its client area is
 * see-through and only the border shows. It reports each move and resize to delegates given at
 * construction, as a Vector2i difference from the last known position or size. It also passes
 * FormClosing on to the unload delegate. SetSize and SetPosition set the baseline directly, and
 * init must run last, since move and size events are ignored until it does.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Coconut
{
    public class WrappingForm : System.Windows.Forms.Form
    {
        // ウィンドウ変化時に使う奴
        public delegate void OnResized( Vector2i delta_size );
        public delegate void OnTransfered( Vector2i delta_pos );
        public delegate void OnUnload();

        public WrappingForm( OnUnload on_unload, OnResized on_size_changed, OnTransfered on_location_changed )
        {
            InitializeComponent();

            // コールバック登録
            on_unload_ = on_unload;
            on_size_changed_ = on_size_changed;
            on_location_changed_ = on_location_changed;
        }

        /// <summary>
        /// Records the current position and outer size as the baseline, then sends zero deltas,
        /// move before size, so the controller lays out its forms once.
        /// </summary>
        public void init()
        {
            // キャプチャして移動できないので、最初の位置を記録
            prev_form_pos_.x = Left;
            prev_form_pos_.y = Top;

            // ディレイがあるから、これからでも十分イけると信じて...
            prev_client_area_size_.x = Bounds.Width;
            prev_client_area_size_.y = Bounds.Height;

            // 一回ダミー入力でリサイズ
            var dummy = new Vector2i( 0, 0 );
            on_location_changed_( dummy );
            on_size_changed_( dummy );

            // ここまでは、変更コールバックに引っかかると正常動作しないので、、、
            init_done_ = true;
        }

        public void SetPosition( int x, int y )
        {
            // ここだけは強制自動補正...
            var point = PointToClient( new Point( 0, 0 ) );
            // PointToClient of the screen origin is minus the client area's screen position, so
            // this subtracts the border offset. With Left 100, the client origin at 108 and x 50,
            // Left becomes 42 and the client area starts at 50.
            Left = prev_form_pos_.x = x + Left + point.X;
            Top = prev_form_pos_.y = y + Top + point.Y;
        }

        public void SetSize( int w, int h )
        {
            // ここだけは強制自動補正...
            var touch = new Size( w, h );
            // The requested size is raised to the minimums, so SetSize(10, 10) still gives at
            // least MIN_WIDTH_WWIN by MIN_HEIGHT_WWIN.
            touch.Width = Math.Max( w, Constant.MIN_WIDTH_WWIN );
            touch.Height = Math.Max( h, Constant.MIN_HEIGHT_WWIN );

            prev_client_area_size_.x = touch.Width;
            prev_client_area_size_.y = touch.Height;

            ClientSize = touch;
        }

        private void WrappingForm_LocationChanged( object sender, EventArgs e )
        {
            if( !init_done_ )
            { return; }

            // 現在の位置を取得
            var cur_form_pos = new Vector2i( Left, Top );

            // 差分をコールバックで共有
            var delta_pos = cur_form_pos - prev_form_pos_;
            // The delta covers the move since the last event, not since init; the baseline is then
            // advanced to the new position.
            on_location_changed_( delta_pos );

            // 現在の位置を次に備えて更新...
            prev_form_pos_.x = Left;
            prev_form_pos_.y = Top;
        }

        private void WrappingForm_SizeChanged( object sender, EventArgs e )
        {
            if( !init_done_ )
            { return; }

            // 現在のクライアント領域サイズを取得
            var cur_client_size = new Vector2i( Bounds.Width, Bounds.Height );

            // 差分をコールバックで共有
            var delta_size = cur_client_size - prev_client_area_size_;
            on_size_changed_( delta_size );

            // 現在の位置を次に備えて更新...
            prev_client_area_size_.x = Bounds.Width;
            prev_client_area_size_.y = Bounds.Height;
        }

        #region FORCED THROUGH
        private void WrappingForm_FormClosing( object sender, System.Windows.Forms.FormClosingEventArgs e )
        { on_unload_(); }
        #endregion

        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            { components.Dispose(); }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            SuspendLayout();

            AutoScaleDimensions = new SizeF( 6F, 12F );
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Blue;
            ClientSize = new Size( 284, 261 );
            MaximizeBox = false;
            Name = "WrappingForm";
            Text = "WrappingForm";
            TransparencyKey = Color.Blue;
            FormClosing += new FormClosingEventHandler( WrappingForm_FormClosing );
            LocationChanged += new EventHandler( WrappingForm_LocationChanged );
            SizeChanged += new EventHandler( WrappingForm_SizeChanged );

            ResumeLayout( false );
        }

        // コールバック
        private OnUnload on_unload_;
        private OnResized on_size_changed_;
        private OnTransfered on_location_changed_;

        private bool init_done_ = false;
        private System.ComponentModel.IContainer components = null;

        private Vector2i prev_form_pos_ = new Vector2i();
        private Vector2i prev_client_area_size_ = new Vector2i();
    }
}
