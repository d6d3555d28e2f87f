/*
 * Handles the first stage of selection. Every TIMER_DELAY milliseconds Tick_ finds the window
 * under the cursor and hands it to RectVisualizerForm to be outlined, while MouseFilterForm
 * follows the cursor to catch clicks. A left click stops everything and reports the window under
 * the cursor, plus the cursor position relative to that window's top-left corner. A right click or
 * Escape stops without reporting. Finish must run before any report, because it tears down both
 * forms and the timer.
 */
using System.Windows.Forms;

namespace Coconut
{
    internal class TargetWinSelector
    {
        public delegate void OnSelected(System.IntPtr hwnd, Vector2i point);
        private OnSelected on_selected_;

        private RectVisualizerForm rect_vis_form_ = null;
        private MouseFilterForm mouse_filter_form_ = null;

        /// <summary>
        /// A WinForms timer ticks on the UI thread, so Tick_ never runs at the same time as the
        /// forms' mouse or key handlers.
        /// </summary>
        System.Windows.Forms.Timer timer_ = new System.Windows.Forms.Timer();

        public TargetWinSelector(OnSelected on_selected)
        {
            this.on_selected_ = on_selected;
            this.timer_.Interval = Constant.TIMER_DELAY;
            this.timer_.Tick += new System.EventHandler(this.Tick_);
        }
        ~TargetWinSelector()
        {
        }
        public void Run()
        {
            // The timer starts before the forms exist. Tick_ returns early until both references
            // are set.
            this.timer_.Start();

            // This form is created but not shown here. Its own Update_ shows it once it receives a
            // non-zero handle.
            this.rect_vis_form_ = new RectVisualizerForm(new RectVisualizerForm.OnMouseEvent(this.OnMouseDownEvent),
                                                         new RectVisualizerForm.OnKeyEvent(this.OnKeyDownEvent));
            this.mouse_filter_form_ = new MouseFilterForm(new MouseFilterForm.OnMouseEvent(this.OnMouseDownEvent),
                                                          new MouseFilterForm.OnKeyEvent(this.OnKeyDownEvent));
            this.mouse_filter_form_.Show();   // to capture mouse events, show the form
        }
        /// <summary>
        /// A repeat call finds both references null and only stops the timer again.
        /// </summary>
        public void Finish()
        {
            this.timer_.Stop();  // stop watching currently selected window

            if (this.mouse_filter_form_ != null)
            {
                try
                {
                    if (!this.mouse_filter_form_.IsDisposed)
                    {
                        this.mouse_filter_form_.Dispose();
                    }
                }
                catch
                {
                }
                this.mouse_filter_form_ = null;
            }
            if (rect_vis_form_ != null)
            {
                try
                {
                    if (!this.rect_vis_form_.IsDisposed)
                    {
                        this.rect_vis_form_.Dispose();
                    }
                }
                catch
                {
                }
                this.rect_vis_form_ = null;
            }
        }
        public void OnMouseDownEvent(MouseEventArgs e)
        {
            switch (e.Button)
            {
                case MouseButtons.Left:
                    // Finish runs first so that both overlay forms are disposed. The hit test in
                    // ReturnResults_ then finds the real window under the cursor instead of the
                    // filter form.
                    this.Finish();
                    this.ReturnResults_();
                    break;
                case MouseButtons.Right:
                    this.Finish();
                    break;
            }
        }
        public void OnKeyDownEvent(KeyEventArgs e)
        {
            // Escape is the only key handled; every other key is ignored.
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    Finish();
                    break;
            }
        }
        private void ReturnResults_()
        {
            User32.RECT rect;
            Vector2i cursor_pos = Util.GetCursorPosition();
            System.IntPtr hwnd = Util.GetHandleUnderCursor(cursor_pos);
            User32.GetWindowRect(hwnd, out rect);

            // With the cursor at (300,200) and a window whose rectangle starts at (250,150), the
            // point becomes (50,50).
            Vector2i point = new Vector2i(cursor_pos.x - rect.left, cursor_pos.y - rect.top);

            this.on_selected_(hwnd, point);
        }
        private void Tick_(object sender, System.EventArgs e)
        {
            if (rect_vis_form_ == null || mouse_filter_form_ == null) return;

            // The filter form's opacity drops to zero just for the hit test and is then set back
            // to 0.01.
            mouse_filter_form_.Opacity = 0;
            System.IntPtr hwnd_curr = Util.GetHandleUnderCursor(Util.GetCursorPosition());
            mouse_filter_form_.Opacity = 0.01;

            // If the hit lands on either of this selector's own forms, the previous target stays
            // outlined rather than the overlay locking onto itself.
            if (rect_vis_form_.Handle == hwnd_curr || mouse_filter_form_.Handle == hwnd_curr) return;

            rect_vis_form_.UpdateTargetWindowHandle(hwnd_curr);
        }
    }
}
