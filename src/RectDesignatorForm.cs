/*
 * A half-transparent topmost overlay that Update_ resizes from the target window's handle on every
 * timer tick. It paints a light rectangle between the fixed first crop point and the current
 * cursor, which previews the area that the next left click will close. Mouse and key presses go to
 * the owner's delegates, and TargetRectSelector reads the click position from them as the second
 * corner.
 */
using System.Windows.Forms;

namespace Coconut
{
    public class RectDesignatorForm : Form
    {
        public delegate void OnMouseEvent(MouseEventArgs e);
        public delegate void OnKeyEvent(KeyEventArgs e);
        private OnMouseEvent on_mouse_event_;
        private OnKeyEvent on_key_event_;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer timer1;
        private System.IntPtr hwnd_ = System.IntPtr.Zero;
        private Vector2i cropping_point_ = new Vector2i();

        /// <summary>
        /// cropping_point is used directly as a client coordinate of this form. Calling Update_ in
        /// the constructor gives the form its size from the handle before it is first shown.
        /// </summary>
        public RectDesignatorForm(System.IntPtr hwnd, Vector2i cropping_point, OnMouseEvent on_mouse_event, OnKeyEvent on_key_event)
        {
            InitializeComponent();

            this.hwnd_ = hwnd;
            this.cropping_point_ = cropping_point;
            this.on_mouse_event_ = on_mouse_event;
            this.on_key_event_ = on_key_event;

            Update_();
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // The cursor is converted to client coordinates so it can be compared with
            // cropping_point_. The size is bottom-right minus top-left, so corners (20,40) and
            // (50,60) give 30 by 20.
            Vector2i cursor_pos = new Vector2i(this.PointToClient(Control.MousePosition));
            Vector2i crop_topleft = Util.ComputeTopLeftPoint(cropping_point_, cursor_pos);
            Vector2i crop_bottomright = Util.ComputeBottomRightPoint(cropping_point_, cursor_pos);
            System.Drawing.Size crop_size = new System.Drawing.Size(crop_bottomright.x - crop_topleft.x, crop_bottomright.y - crop_topleft.y);

            System.Drawing.Rectangle outer = new System.Drawing.Rectangle(0, 0, this.Width, this.Height);
            System.Drawing.Rectangle inner = new System.Drawing.Rectangle(crop_topleft.x, crop_topleft.y, crop_size.Width, crop_size.Height);
            // Peru fills the whole form and AntiqueWhite is then painted over the crop area. At
            // 0.5 opacity the window below shows through both.
            e.Graphics.FillRectangle(System.Drawing.Brushes.Peru, outer);
            e.Graphics.FillRectangle(System.Drawing.Brushes.AntiqueWhite, inner);
        }
        /// <summary>
        /// With a 1 ms interval the timer fires as often as the WinForms timer allows. This keeps
        /// the overlay on the window and the rectangle on the cursor while the mouse moves.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            this.Update_();
        }
        private void Update_()
        {
            Util.ResizeFormFromHandle(hwnd_, this);
            this.Invalidate();
        }
        private void RectDesignatorForm_MouseDown(object sender, MouseEventArgs e)
        {
            // e.X and e.Y are client coordinates of this form, and TargetRectSelector passes them
            // on as the second crop point.
            this.on_mouse_event_(e);
        }
        private void RectDesignatorForm_KeyDown(object sender, KeyEventArgs e)
        {
            this.on_key_event_(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            this.timer1.Enabled = true;
            this.timer1.Interval = 1;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Peru;
            this.ClientSize = new System.Drawing.Size(10, 10);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "RectDesignatorForm";
            this.Opacity = 0.5;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "RectDesignatorForm";
            this.TopMost = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RectDesignatorForm_KeyDown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RectDesignatorForm_MouseDown);
            this.ResumeLayout(false);
        }
    }
}
