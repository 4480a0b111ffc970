// Stand-in for MattGriffith.Windows.Forms.NotifyIcon (a tray icon library with balloon tips and
// minimize-to-tray); hands on to WinForms' own NotifyIcon.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MattGriffith.Interop
{
    public enum BalloonIconStyle
    {
        None = 0,
        Info = 1,
        Warning = 2,
        Error = 3
    }
}

namespace MattGriffith.Windows.Forms
{
    using MattGriffith.Interop;

    public class NotifyIcon : Component
    {
        #region Private data

        private System.Windows.Forms.NotifyIcon m_icon;
        private System.Windows.Forms.Timer m_balloonTimer;
        /// <summary>
        /// True while a balloon is up; the first of click, hide or timeout clears it, so each
        /// balloon raises exactly one of the three events.
        /// </summary>
        private bool m_balloonShown;

        #endregion

        public event EventHandler BalloonClick;
        public event EventHandler BalloonHide;
        public event EventHandler BalloonTimeout;
        public event EventHandler DoubleClick;

        public NotifyIcon()
        {
            m_icon = new System.Windows.Forms.NotifyIcon();
            m_icon.DoubleClick += new EventHandler(m_icon_DoubleClick);
            m_icon.BalloonTipClicked += new EventHandler(m_icon_BalloonTipClicked);
            m_icon.BalloonTipClosed += new EventHandler(m_icon_BalloonTipClosed);
            m_balloonTimer = new System.Windows.Forms.Timer();
            m_balloonTimer.Tick += new EventHandler(m_balloonTimer_Tick);
        }

        public NotifyIcon(IContainer container) : this()
        {
            if (container != null)
                container.Add(this);
        }

        #region Properties

        public Icon Icon
        {
            get { return m_icon.Icon; }
            set { m_icon.Icon = value; }
        }

        public string Text
        {
            get { return m_icon.Text; }
            // The tray tooltip holds at most 63 characters.
            set { m_icon.Text = (value != null && value.Length > 63) ? value.Substring(0, 63) : value; }
        }

        public bool Visible
        {
            get { return m_icon.Visible; }
            set { m_icon.Visible = value; }
        }

        public ContextMenuStrip ContextMenuStrip
        {
            get { return m_icon.ContextMenuStrip; }
            set { m_icon.ContextMenuStrip = value; }
        }

        #endregion

        #region Methods

        public void ShowBalloon(BalloonIconStyle iconStyle, string text, string title, int timeout)
        {
            ToolTipIcon tipIcon = ToolTipIcon.None;
            switch (iconStyle)
            {
                case BalloonIconStyle.Info: tipIcon = ToolTipIcon.Info; break;
                case BalloonIconStyle.Warning: tipIcon = ToolTipIcon.Warning; break;
                case BalloonIconStyle.Error: tipIcon = ToolTipIcon.Error; break;
            }

            // shown before it counts as up: Mono closes a balloon still up when the next one shows
            m_balloonTimer.Stop();
            try
            {
                m_icon.ShowBalloonTip(timeout, title, text, tipIcon);
            }
            catch (Exception)
            {
                // no tray here: the timer still ends the balloon
            }
            m_balloonShown = true;
            // BalloonTimeout here comes from this timer after timeout milliseconds (at least 1),
            // so it fires on schedule even where no tray shows the balloon.
            m_balloonTimer.Interval = Math.Max(1, timeout);
            m_balloonTimer.Start();
        }

        public void MinimizeToTray(IntPtr handle)
        {
            // Only a form of this process can be hidden: Control.FromHandle gives null for any
            // other window's handle, and then nothing is done.
            Form form = Control.FromHandle(handle) as Form;
            if (form != null)
                form.Hide();
        }

        public void RestoreFromTray(IntPtr handle)
        {
            Quaderia.ClientGUI.WinFunctionUtils.ShowWindow(handle);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_balloonTimer.Dispose();
                m_icon.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Events

        private void EndBalloon(EventHandler handler)
        {
            if (!m_balloonShown)
                return;
            m_balloonShown = false;
            m_balloonTimer.Stop();
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private void m_balloonTimer_Tick(object sender, EventArgs e)
        {
            EndBalloon(BalloonTimeout);
        }

        private void m_icon_BalloonTipClicked(object sender, EventArgs e)
        {
            EndBalloon(BalloonClick);
        }

        private void m_icon_BalloonTipClosed(object sender, EventArgs e)
        {
            EndBalloon(BalloonHide);
        }

        private void m_icon_DoubleClick(object sender, EventArgs e)
        {
            if (DoubleClick != null)
                DoubleClick(this, e);
        }

        #endregion
    }
}
