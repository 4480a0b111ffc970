using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Quaderia.Gui
{
    /// <summary>
    /// Owner-drawn TabControl. A tab whose ImageIndex is 0 (the ImageList's close image) carries a
    /// close button at its right, Close_Tab_Small (Close_Tab_Active_Small while the mouse is over it);
    /// clicking it removes the tab. Tabs without that image (ImageIndex -1) are fixed. FlashTab makes a tab blink until
    /// it is selected.
    /// </summary>
    public class TabControlEx : TabControl
    {
        #region Constants

        private const int CLOSE_IMAGE_INDEX = 0;
        private const int CLOSE_MARGIN = 3;
        private const int FLASH_INTERVAL_MS = 500;

        #endregion

        #region Private data

        private List<TabPage> m_flashingTabs;
        private Timer m_flashTimer;
        private bool m_flashOn;
        /// <summary>
        /// The tab whose close image is under the mouse, or -1.
        /// </summary>
        private int m_hotCloseIndex = -1;
        /// <summary>
        /// The tab whose close image took the mouse press; the release closes it only over the same image.
        /// </summary>
        private int m_pressedCloseIndex = -1;

        #endregion

        public TabControlEx()
        {
            m_flashingTabs = new List<TabPage>();
            m_flashTimer = new Timer();
            m_flashTimer.Interval = FLASH_INTERVAL_MS;
            m_flashTimer.Tick += new EventHandler(m_flashTimer_Tick);
            this.DrawMode = TabDrawMode.OwnerDrawFixed;
            // room for the close image beside the text
            this.Padding = new Point(12, 3);
        }

        #region Public methods

        /// <summary>
        /// Blinks the tab until the user selects it; the selected tab is not flashed.
        /// </summary>
        public void FlashTab(TabPage tab)
        {
            if (tab == null || tab == this.SelectedTab || !this.TabPages.Contains(tab))
                return;
            if (!m_flashingTabs.Contains(tab))
                m_flashingTabs.Add(tab);
            if (!m_flashTimer.Enabled)
            {
                m_flashOn = true;
                m_flashTimer.Start();
            }
            this.Invalidate();
        }

        /// <summary>
        /// Where tab index draws its close image; empty when the tab has none.
        /// </summary>
        public Rectangle GetCloseRect(int index)
        {
            if (index < 0 || index >= this.TabPages.Count || this.TabPages[index].ImageIndex != CLOSE_IMAGE_INDEX)
                return Rectangle.Empty;
            Rectangle tabRect = this.GetTabRect(index);
            Size size = CloseImageSize();
            return new Rectangle(tabRect.Right - size.Width - CLOSE_MARGIN, tabRect.Top + (tabRect.Height - size.Height) / 2, size.Width, size.Height);
        }

        #endregion

        #region Private methods

        private Size CloseImageSize()
        {
            if (this.ImageList != null)
                return this.ImageList.ImageSize;
            return GuiResources.Close_Tab_Small.Size;
        }

        /// <summary>
        /// The library's own pair of close images, so the normal and the active one match.
        /// </summary>
        private static Image CloseImage(bool active)
        {
            return active ? GuiResources.Close_Tab_Active_Small : GuiResources.Close_Tab_Small;
        }

        private int CloseIndexAt(Point pt)
        {
            for (int i = 0; i < this.TabPages.Count; i++)
            {
                if (GetCloseRect(i).Contains(pt))
                    return i;
            }
            return -1;
        }

        private void CloseTab(TabPage tab)
        {
            m_flashingTabs.Remove(tab);
            int index = this.TabPages.IndexOf(tab);
            bool wasSelected = (tab == this.SelectedTab);
            this.TabPages.Remove(tab);
            if (wasSelected && this.TabPages.Count > 0)
                this.SelectedIndex = Math.Max(0, Math.Min(index - 1, this.TabPages.Count - 1));
            m_hotCloseIndex = -1;
            this.Invalidate();
        }

        #endregion

        #region Overrides

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= this.TabPages.Count)
                return;

            TabPage tab = this.TabPages[e.Index];
            Rectangle bounds = e.Bounds;
            bool selected = (e.Index == this.SelectedIndex);

            Color back = selected ? SystemColors.Window : SystemColors.Control;
            if (m_flashOn && m_flashingTabs.Contains(tab))
                back = Color.Orange;
            using (Brush brush = new SolidBrush(back))
                e.Graphics.FillRectangle(brush, bounds);

            Rectangle textRect = bounds;
            Rectangle closeRect = GetCloseRect(e.Index);
            if (!closeRect.IsEmpty)
            {
                textRect.Width = closeRect.Left - textRect.Left;
                e.Graphics.DrawImage(CloseImage(e.Index == m_hotCloseIndex), closeRect);
            }
            TextRenderer.DrawText(e.Graphics, tab.Text, this.Font, textRect, SystemColors.ControlText,
                TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);

            base.OnDrawItem(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            int hot = CloseIndexAt(e.Location);
            if (hot != m_hotCloseIndex)
            {
                m_hotCloseIndex = hot;
                this.Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (m_hotCloseIndex != -1)
            {
                m_hotCloseIndex = -1;
                this.Invalidate();
            }
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            m_pressedCloseIndex = (e.Button == MouseButtons.Left) ? CloseIndexAt(e.Location) : -1;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            int pressed = m_pressedCloseIndex;
            m_pressedCloseIndex = -1;
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left && pressed >= 0 && pressed == CloseIndexAt(e.Location))
                CloseTab(this.TabPages[pressed]);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (this.SelectedTab != null && m_flashingTabs.Remove(this.SelectedTab))
                this.Invalidate();
            base.OnSelectedIndexChanged(e);
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            m_flashingTabs.Remove(e.Control as TabPage);
            base.OnControlRemoved(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_flashTimer.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        #region Events

        private void m_flashTimer_Tick(object sender, EventArgs e)
        {
            if (m_flashingTabs.Count == 0)
            {
                m_flashTimer.Stop();
                m_flashOn = false;
            }
            else
                m_flashOn = !m_flashOn;
            this.Invalidate();
        }

        #endregion
    }
}
