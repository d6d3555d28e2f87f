/*
 * Puts the application's tray icon and its context menu in place and routes their clicks to the
 * MainController singleton. Getting the singleton in the constructor is what first creates
 * MainController and launches its companion process. Menu texts come from resources and are set
 * after InitializeComponent, along with the click handlers. A left click on the icon starts window
 * selection.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Coconut
{
    public class NotifyIconWrapper : Component
    {
        private MainController controller_;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAbout;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemExit;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemVisitHomepage;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;

        public NotifyIconWrapper()
        {
            InitializeComponent();
            // This is the first call to getInstance during startup, so the companion executable is
            // launched here, before Application.Run.
            this.controller_ = MainController.getInstance();

            this.toolStripMenuItemAbout.Text = Properties.Resources.NotifyIcon_About;
            this.toolStripMenuItemExit.Text = Properties.Resources.NotifyIcon_Exit;
            this.toolStripMenuItemVisitHomepage.Text = Properties.Resources.NotifyIcon_VisitHomepage;
            // The handlers are attached here, not in InitializeComponent, so each menu item gets
            // exactly one Click handler.
            this.toolStripMenuItemAbout.Click += new System.EventHandler(this.toolStripMenuItemAbout_Click);
            this.toolStripMenuItemExit.Click += new System.EventHandler(this.toolStripMenuItemExit_Click);
            this.toolStripMenuItemVisitHomepage.Click += new System.EventHandler(this.toolStripMenuItemVisitHomepage_Click);
        }

        private void toolStripMenuItemExit_Click(object sender, EventArgs e)
        {
            // Exit calls Application.Exit, which returns control to Main after Application.Run;
            // Main then disposes this wrapper.
            this.controller_.Exit();
        }

        private void toolStripMenuItemAbout_Click(object sender, EventArgs e)
        {
            this.controller_.ShowAboutDialog();
        }

        private void toolStripMenuItemVisitHomepage_Click(object sender, EventArgs e)
        {
            this.controller_.VisitWebPage();
        }

        /// <summary>
        /// Only the left button starts selection; the right one leaves the context menu to open.
        /// </summary>
        private void notifyIcon1_MouseClick(object sender, MouseEventArgs e)
        {
            // The middle button and any other button fall through and do nothing.
            switch (e.Button)
            {
                case MouseButtons.Left:
                    controller_.StartSelection();
                    break;
            }
        }

        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // A still visible icon would be taken off the tray again by its finalizer at
                // shutdown, after the tray connection is gone.
                notifyIcon1.Visible = false;
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The icon and the menu strip are created into the components container so that Dispose
        /// frees them together. The icon is made visible here, so it appears as soon as the wrapper
        /// is constructed.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotifyIconWrapper));
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemVisitHomepage = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItemExit = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = Properties.Resources.AppName;
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemAbout,
            this.toolStripMenuItemVisitHomepage,
            this.toolStripSeparator1,
            this.toolStripMenuItemExit});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(68, 76);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // toolStripMenuItemAbout
            // 
            this.toolStripMenuItemAbout.Name = "toolStripMenuItemAbout";
            this.toolStripMenuItemAbout.Size = new System.Drawing.Size(67, 22);
            // 
            // toolStripMenuItemVisitHomepage
            // 
            this.toolStripMenuItemVisitHomepage.Name = "toolStripMenuItemVisitHomepage";
            this.toolStripMenuItemVisitHomepage.Size = new System.Drawing.Size(67, 22);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(64, 6);
            // 
            // toolStripMenuItemExit
            // 
            this.toolStripMenuItemExit.Name = "toolStripMenuItemExit";
            this.toolStripMenuItemExit.Size = new System.Drawing.Size(67, 22);
            this.contextMenuStrip1.ResumeLayout(false);
        }
    }
}
