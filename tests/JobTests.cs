/*
 * Runs the tray program's jobs end to end against a live xlogo window. The constructor polls until
 * a handle appears under (300,250) and records that window's rectangle, which the restore tests
 * compare against after unwrapping. Reflection helpers read private fields and invoke protected
 * mouse handlers, so clicks are faked without real input. Pump drains the message loop before each
 * assertion, and Dispose closes every open form and kills xlogo, so each test gets a fresh window.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Coconut.Tests
{
    /// <summary>
    /// The tray program's jobs on a real X window (xlogo at 200,150), through the USER32.DLL
    /// stand-in; run under an X server (xvfb-run).
    /// </summary>
    public class JobTests : IDisposable
    {
        private readonly Process xlogo_ = Process.Start("xlogo", "-geometry 300x200+200+150");
        private readonly nint hwnd_;
        private readonly User32.RECT rect_;

        public JobTests()
        {
            // Up to 100 tries of 50 ms, about 5 seconds, stopping as soon as a handle is found.
            // xlogo sits at 200,150 with size 300x200, so (300,250) is 100,100 inside it. If no
            // handle is found, hwnd_ stays 0.
            for (int i = 0; i < 100 && hwnd_ == 0; i++)
            {
                Thread.Sleep(50);
                hwnd_ = Util.GetHandleUnderCursor(new Vector2i(300, 250));
            }
            User32.GetWindowRect(hwnd_, out rect_);
        }

        public void Dispose()
        {
            // The forms are copied to a list first because disposing a form removes it from
            // OpenForms, which would otherwise change the collection while it is being enumerated.
            foreach (var form in Application.OpenForms.Cast<Form>().ToList()) form.Dispose();
            xlogo_.Kill();
        }

        private static object Field(object owner, string name)
        {
            // Only non-public instance fields match, so a public or static field of that name is
            // not found here.
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        private static void Call(object owner, string name, params object[] args)
        {
            owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
        }

        private static void Pump()
        {
            // About 200 ms of message processing, long enough for queued form creation, moves and
            // closes to take effect.
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private static void Press<FormT>(int x, int y) where FormT : Form
        {
            Pump();
            // Single throws unless exactly one form of this type is open. This confirms the
            // previous step opened the expected picker.
            var form = Application.OpenForms.OfType<FormT>().Single();
            Call(form, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        private WrappingController Wrap(string dir)
        {
            var info = new WrappingInfo();
            info.target_win.SetWindowInformation(hwnd_);
            // The points are given in reverse. After normalisation the cut-out runs from 20,30 to
            // 120,110, a 100x80 area of the target.
            info.setting.SetCroppingPoints(new Vector2i(120, 110), new Vector2i(20, 30));
            var controller = new WrappingController(ref info, dir);
            Pump();
            return controller;
        }

        [Fact]
        public void StartBuildsTheTrayMenuFromResources()
        {
            var wrapper = new NotifyIconWrapper();
            var menu = (ContextMenuStrip)Field(wrapper, "contextMenuStrip1");

            Assert.Equal(new[] { "About", "Visit homepage", "", "Exit" }, menu.Items.Cast<ToolStripItem>().Select(item => item.Text));
            Assert.Equal("Coconut", ((NotifyIcon)Field(wrapper, "notifyIcon1")).Text);
            wrapper.Dispose();
        }

        [Fact]
        public void LeftClickPicksAWindowAndRectangleAndWrapsItUntilExit()
        {
            var wrapper = new NotifyIconWrapper();
            // A left click on the tray icon starts picking: first a window through
            // MouseFilterForm, then the rectangle through RectDesignatorForm.
            Call(Field(wrapper, "notifyIcon1"), "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            // The cursor is placed over xlogo so the filter form picks that window's handle.
            Cursor.Position = new System.Drawing.Point(300, 250);
            Press<MouseFilterForm>(0, 0);
            Press<RectDesignatorForm>(20, 30);
            Pump();

            // The wrapped window's state is saved under captured/ and named by its handle, as JSON
            // that includes the hwnd.
            string saved = Application.StartupPath + "/captured/" + hwnd_ + ".tmp";
            Assert.NotEqual(0, (long)User32.GetParent(hwnd_));
            Assert.Contains("\"hwnd\":{\"value\":" + hwnd_ + "}", File.ReadAllText(saved));

            // Exit has to undo the wrap: the window is reparented back to the desktop, its
            // original rectangle is restored, and the saved file is deleted.
            MainController.getInstance().Exit();
            User32.GetWindowRect(hwnd_, out User32.RECT rect);
            Assert.Equal(0, (long)User32.GetParent(hwnd_));
            Assert.Equal(rect_, rect);
            Assert.False(File.Exists(saved));
            wrapper.Dispose();
        }

        [Fact]
        public void MovingTheWrappingFormMovesTheCutOut()
        {
            // The unique temp directory ends with a slash because the saved file path is built by
            // plain concatenation.
            var controller = Wrap(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/");
            var wrapping_form = (WrappingForm)Field(controller, "wrapping_form_");
            var masking_form = (Form)Field(controller, "masking_form_");
            var masking_at = masking_form.Location;

            // Moved on the X server, as a window manager would when the user drags the frame.
            var frame = User32.GetAncestor(wrapping_form.Handle, User32.GA_ROOT);
            // SWP_NOSIZE keeps the current size, so the zero width and height are ignored. The
            // frame moves by 30,20.
            User32.SetWindowPos(frame, IntPtr.Zero, wrapping_form.Left + 30, wrapping_form.Top + 20, 0, 0, User32.SWP_NOSIZE);
            Pump();

            var info = (WrappingInfo)Field(controller, "info_");
            var topleft = info.setting.cropping_topleft_on_target;
            // The move is stored as accumulated_transfer, and the masking form follows by the same
            // 30,20.
            Assert.Equal(new Vector2i(30, 20), info.setting.accumulated_transfer);
            Assert.Equal(new System.Drawing.Point(masking_at.X + 30, masking_at.Y + 20), masking_form.Location);

            // Then resized from its right and bottom edges: the cut-out keeps its top-left.
            User32.SetWindowPos(frame, IntPtr.Zero, 0, 0, wrapping_form.Width + 40, wrapping_form.Height + 30, User32.SWP_NOMOVE);
            Pump();
            // A right/bottom resize must leave both the cut-out origin and the stored transfer
            // unchanged.
            Assert.Equal(topleft, info.setting.cropping_topleft_on_target);
            Assert.Equal(new Vector2i(30, 20), info.setting.accumulated_transfer);
            controller.Destroy();
        }

        [Fact]
        public void ClosingTheWrappingFormPutsTheWindowBack()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
            var controller = Wrap(dir);
            string saved = dir + hwnd_ + ".tmp";
            Assert.True(File.Exists(saved));

            ((Form)Field(controller, "wrapping_form_")).Close();
            // The close is processed through the message loop, so the unwrap runs only after
            // pumping.
            Pump();

            User32.GetWindowRect(hwnd_, out User32.RECT rect);
            Assert.Equal(0, (long)User32.GetParent(hwnd_));
            Assert.Equal(rect_, rect);
            Assert.False(File.Exists(saved));
            // After its form closes, the controller reports itself as no longer valid.
            Assert.False(controller.isValid());
        }
    }
}
