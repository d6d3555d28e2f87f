/*
 * A 5 by 5 topmost form at 0.01 opacity is moved under the cursor on every timer tick. Clicks and
 * key presses therefore land on it instead of the window below, and it hands them to the two
 * delegates given at construction. ShowWithoutActivation keeps showing it from taking focus away
 * from the current window.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Coconut
{
    public class MouseFilterForm : Form
    {
        public delegate void OnMouseEvent(MouseEventArgs e);
        public delegate void OnKeyEvent(KeyEventArgs e);
        private OnMouseEvent on_mouse_event_;
        private OnKeyEvent on_key_event_;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer timer1;

        public MouseFilterForm(OnMouseEvent on_mouse_event, OnKeyEvent on_key_event)
        {
            InitializeComponent();
            this.on_mouse_event_ = on_mouse_event;
            this.on_key_event_ = on_key_event;
        }
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            Point mouse_pos = Control.MousePosition;
            // The 2-pixel offset puts the cursor at the centre of the 5 by 5 client area. A cursor
            // at (100,50) moves the form to (98,48).
            this.Left = mouse_pos.X - 2;
            this.Top = mouse_pos.Y - 2;
        }
        private void MouseFilterForm_MouseDown(object sender, MouseEventArgs e)
        {
            // The delegate is called without a null check, so the constructor needs a non-null
            // handler.
            this.on_mouse_event_(e);
        }
        private void MouseFilterForm_KeyDown(object sender, KeyEventArgs e)
        {
            this.on_key_event_(e);
        }
        protected override bool ShowWithoutActivation
        {
            get { return true; }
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
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(5, 5);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(5, 5);
            this.MinimumSize = new System.Drawing.Size(5, 5);
            this.Name = "MouseFilterForm";
            this.Opacity = 0.01;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "s";
            this.TopMost = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MouseFilterForm_KeyDown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MouseFilterForm_MouseDown);
            this.ResumeLayout(false);
        }
    }
}
