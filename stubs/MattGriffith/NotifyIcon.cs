// Stand-in for MattGriffith's NotifyIcon library (not available as a package): the tray icon
// with only the members the tray program calls, handed on to System.Windows.Forms.NotifyIcon.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MattGriffith.Interop
{
    public enum BalloonIconStyle
    {
        Info = ToolTipIcon.Info
    }
}

namespace MattGriffith.Windows.Forms
{
    public class NotifyIcon : Component
    {
        private readonly System.Windows.Forms.NotifyIcon _icon = new System.Windows.Forms.NotifyIcon();

        public NotifyIcon(IContainer container)
        {
            container.Add(this);
        }

        public event EventHandler DoubleClick
        {
            add { _icon.DoubleClick += value; }
            remove { _icon.DoubleClick -= value; }
        }

        public event MouseEventHandler MouseMove
        {
            add { _icon.MouseMove += value; }
            remove { _icon.MouseMove -= value; }
        }

        public ContextMenu ContextMenu
        {
            get { return _icon.ContextMenu; }
            set { _icon.ContextMenu = value; }
        }

        public Icon Icon
        {
            get { return _icon.Icon; }
            set { _icon.Icon = value; }
        }

        public string Text
        {
            get { return _icon.Text; }
            set { _icon.Text = value; }
        }

        public bool Visible
        {
            get { return _icon.Visible; }
            set { _icon.Visible = value; }
        }

        /// <summary>Hides the window so that only the tray icon shows it.</summary>
        public void MinimizeToTray(IntPtr handle)
        {
            Form form = (Form)Control.FromHandle(handle);
            form.WindowState = FormWindowState.Minimized;
            form.BeginInvoke(new MethodInvoker(form.Hide));
        }

        public void ShowBalloon(MattGriffith.Interop.BalloonIconStyle style, string text, string title)
        {
            _icon.ShowBalloonTip(10000, title, text, (ToolTipIcon)style);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _icon.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
