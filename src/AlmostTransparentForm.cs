/*
 * Builds a 100 by 100 pixel form in InitializeComponent, which the constructor calls once. The
 * components container is never created, so Dispose only reaches the base form's own disposal.
 */
using System.Windows.Forms;

namespace Coconut
{
    /// <summary>
    /// Borderless white form with no taskbar entry or icon and no behaviour of its own.
    /// </summary>
    public class AlmostTransparentForm : Form
    {
        private System.ComponentModel.IContainer components = null;

        public AlmostTransparentForm()
        {
            InitializeComponent();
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
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(100, 100);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "AlmostTransparentForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "AlmostTransparentForm";
            this.ResumeLayout(false);
        }
    }
}
