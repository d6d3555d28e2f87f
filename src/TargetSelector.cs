/*
 * Joins the two selection stages. TargetWinSelector supplies a window and a first point, and
 * OnWindowChosen stores them and starts TargetRectSelector. OnRectangleDesignated then combines
 * the handle and both points into a WrappingInfo for MainController's callback. The reference to
 * each stage is dropped once its callback arrives. If either stage is cancelled its callback never
 * fires, and on_selected_ is never called.
 */
using System.Windows.Forms;

namespace Coconut
{
    internal class TargetSelector
    {
        // Selection results
        private System.IntPtr hwnd_ = System.IntPtr.Zero;
        private Vector2i first_cropping_point_ = new Vector2i();

        public delegate MainController.Result OnSelected(WrappingInfo info);
        private OnSelected on_selected_;  // event delegate
        private TargetWinSelector win_selector_;
        private TargetRectSelector rect_selector_;

        public TargetSelector(OnSelected on_selected)
        {
            this.on_selected_ = on_selected;
        }
        public void Run()
        {
            this.win_selector_ = new TargetWinSelector(new TargetWinSelector.OnSelected(this.OnWindowChosen));
            this.win_selector_.Run();
        }
        public void OnWindowChosen(System.IntPtr hwnd, Vector2i first_cropping_point)
        {
            this.hwnd_ = hwnd;
            this.first_cropping_point_ = first_cropping_point;
            // The window stage has already disposed its forms in Finish before calling back, so
            // dropping the reference here ends it.
            this.win_selector_ = null;

            this.rect_selector_ = new TargetRectSelector(new TargetRectSelector.OnSelected(this.OnRectangleDesignated), hwnd, first_cropping_point);
            this.rect_selector_.Run();
        }
        public void OnRectangleDesignated(Vector2i second_cropping_point)
        {
            this.rect_selector_ = null;

            WrappingInfo info = new WrappingInfo();
            // The window's rectangle, parent and maximized state are read now, after the second
            // click, not when the window was first chosen.
            info.target_win.SetWindowInformation(hwnd_);
            info.setting.SetCroppingPoints(this.first_cropping_point_, second_cropping_point);

            on_selected_(info);
        }
    }
}
