/*
 * Outlines whatever window handle it was last given. On each tick Update_ fits the form over that
 * window and paints a DarkOrange frame, TARGET_WIN_BORDER pixels wide, around a White interior.
 * TransparencyKey makes that interior see-through, so only the half-opaque frame is visible. While
 * the handle is zero the form stays hidden. The handle is set from outside through
 * UpdateTargetWindowHandle, and mouse and key presses are passed to the owner's delegates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Coconut
{
    public class RectVisualizerForm : Form
    {
        public delegate void OnMouseEvent(MouseEventArgs e);
        public delegate void OnKeyEvent(KeyEventArgs e);
        private OnMouseEvent on_mouse_event_;
        private OnKeyEvent on_key_event_;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer timer1;

        private System.IntPtr curr_hwnd_ = System.IntPtr.Zero;
        private System.IntPtr prev_hwnd_ = System.IntPtr.Zero;

        public RectVisualizerForm(OnMouseEvent on_mouse_event, OnKeyEvent on_key_event)
        {
            InitializeComponent();

            this.on_mouse_event_ = on_mouse_event;
            this.on_key_event_ = on_key_event;

            // The handle is still zero here, so this call hides the form. Nothing else shows it
            // until Update_ sees a non-zero handle.
            Update_();
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            System.Drawing.Rectangle outer = new System.Drawing.Rectangle(0, 0, this.Width, this.Height);
            // A 200 by 100 form with a 16-pixel border gets an inner rectangle at (16,16) of size
            // 168 by 68.
            System.Drawing.Rectangle inner = new System.Drawing.Rectangle(Constant.TARGET_WIN_BORDER, Constant.TARGET_WIN_BORDER, this.Width - Constant.TARGET_WIN_BORDER_DBL, this.Height - Constant.TARGET_WIN_BORDER_DBL);
            e.Graphics.FillRectangle(System.Drawing.Brushes.DarkOrange, outer);
            e.Graphics.FillRectangle(System.Drawing.Brushes.White, inner);
        }
        public void UpdateTargetWindowHandle(System.IntPtr hwnd)
        {
            // Only the fields change here; the form moves on the next timer tick.
            this.prev_hwnd_ = this.curr_hwnd_;
            this.curr_hwnd_ = hwnd;
        }
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            this.Update_();
        }
        private void Update_()
        {
            // A non-zero handle both moves the form and makes it visible. The Show call is what
            // first brings this form on screen.
            if (curr_hwnd_ != System.IntPtr.Zero)
            {
                this.Hide();
                Util.ResizeFormFromHandle(curr_hwnd_, this);
                this.Show();
                this.Invalidate();
            }
            else
            {
                this.Hide();
            }
        }
        public System.IntPtr GetTargetWindowHandle()
        {
            return curr_hwnd_;
        }
        private void RectVisualizerForm_MouseDown(object sender, MouseEventArgs e)
        {
            on_mouse_event_(e);
        }
        private void RectVisualizerForm_KeyDown(object sender, KeyEventArgs e)
        {
            on_key_event_(e);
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
            this.BackColor = System.Drawing.Color.DarkOrange;
            this.ClientSize = new System.Drawing.Size(10, 10);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "RectVisualizerForm";
            this.Opacity = 0.5;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "RectVisualizerForm";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.Color.White;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RectVisualizerForm_KeyDown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RectVisualizerForm_MouseDown);
            this.ResumeLayout(false);
        }
    }
}
