/*
 * Handles the second stage of selection. It brings the chosen window to the front, lays a
 * RectDesignatorForm over it that starts from the first crop point, and waits for a click. A left
 * click closes the overlay and reports the click position through on_selected_. A right click
 * closes it without reporting, which ends the selection. Key presses do nothing in this stage.
 */
using System.Windows.Forms;

namespace Coconut
{
    internal class TargetRectSelector
    {
        public delegate void OnSelected(Vector2i point);
        private OnSelected on_selected_;  // event delegate
        private RectDesignatorForm rect_dsg_form_ = null;
        private System.IntPtr hwnd_ = System.IntPtr.Zero;
        private Vector2i first_cropping_point_ = new Vector2i();

        public TargetRectSelector(OnSelected on_selected, System.IntPtr hwnd, Vector2i point)
        {
            this.on_selected_ = on_selected;
            this.hwnd_ = hwnd;
            this.first_cropping_point_ = point;
        }
        ~TargetRectSelector()
        {
        }
        public void Run()
        {
            // The target is brought to the front before the topmost overlay is created, so the
            // window shows beneath it while the second corner is picked.
            User32.SetForegroundWindow(hwnd_);
            rect_dsg_form_ = new RectDesignatorForm(hwnd_, first_cropping_point_, new RectDesignatorForm.OnMouseEvent(OnMouseEvent), new RectDesignatorForm.OnKeyEvent(OnKeyEvent));
            rect_dsg_form_.Show();
        }
        /// <summary>
        /// A repeat call finds the reference null and does nothing. Exceptions from Dispose are
        /// swallowed, and the reference is cleared either way.
        /// </summary>
        public void Finish()
        {
            if (rect_dsg_form_ != null)
            {
                try
                {
                    if (!rect_dsg_form_.IsDisposed)
                    {
                        rect_dsg_form_.Dispose();
                    }
                }
                catch
                {
                }
                rect_dsg_form_ = null;
            }
        }
        public void OnMouseEvent(MouseEventArgs e)
        {
            switch (e.Button)
            {
                case MouseButtons.Left:
                    // The overlay is closed before the callback runs, so it is gone before the
                    // wrapping for the window is built.
                    Finish();
                    ReturnResults_(new Vector2i(e.X, e.Y));
                    break;
                case MouseButtons.Right:
                    // on_selected_ is not called here, so TargetSelector produces no WrappingInfo
                    // and MainController adds no controller.
                    Finish();
                    break;
            }
        }
        public void OnKeyEvent(KeyEventArgs e)
        {

        }
        private void ReturnResults_(Vector2i point)
        {
            on_selected_(point);
        }
    }
}
