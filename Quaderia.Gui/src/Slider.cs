/*
 * Draws a horizontal bar filled in ForeColor in proportion to Value out of Maximum, and can turn a
 * left click into a new Value. The setters keep 0 <= Value <= Maximum at all times, and any change
 * that matters triggers a repaint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Quaderia.Gui
{
    /// <summary>
    /// A thin position bar: BackColor behind, ForeColor filled up to Value of Maximum. While
    /// SelectEnabled, a click picks the value under the mouse and raises OnSelectedValue.
    /// </summary>
    public class Slider : UserControl
    {
        #region Private data

        private int m_maximum = 100;
        private int m_value;
        private bool m_selectEnabled;

        #endregion

        public event SelectedValueEventHandler OnSelectedValue;

        public Slider()
        {
            // Double-buffered user painting avoids flicker, and ResizeRedraw recomputes the fill
            // width whenever the control is resized.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        #region Properties

        [Category("Behavior"), DefaultValue(100)]
        public int Maximum
        {
            get { return m_maximum; }
            set
            {
                // A negative maximum becomes 0, and lowering Maximum below Value pulls Value down
                // so Value never exceeds it.
                m_maximum = Math.Max(0, value);
                if (m_value > m_maximum)
                    m_value = m_maximum;
                this.Invalidate();
            }
        }

        [Category("Behavior"), DefaultValue(0)]
        public int Value
        {
            get { return m_value; }
            set
            {
                // The value is clamped; with Maximum 100, setting 150 gives 100 and setting -5
                // gives 0. An unchanged value returns without a repaint.
                int v = Math.Max(0, Math.Min(value, m_maximum));
                if (v == m_value)
                    return;
                m_value = v;
                this.Invalidate();
            }
        }

        [Category("Behavior"), DefaultValue(false)]
        public bool SelectEnabled
        {
            get { return m_selectEnabled; }
            set { m_selectEnabled = value; }
        }

        #endregion

        #region Overrides

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(this.BackColor);
            // Nothing is filled when Maximum is 0, which also avoids dividing by zero.
            if (m_maximum > 0 && m_value > 0)
            {
                // The long product avoids overflow; a width of 200 with Value 25 of 100 fills
                // 200*25/100 = 50 pixels.
                int width = (int)((long)this.ClientSize.Width * m_value / m_maximum);
                using (Brush brush = new SolidBrush(this.ForeColor))
                    e.Graphics.FillRectangle(brush, 0, 0, width, this.ClientSize.Height);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // The zero-width check guards the division below.
            if (!m_selectEnabled || e.Button != MouseButtons.Left || this.ClientSize.Width <= 0)
                return;

            // The x position is clamped to the client area; a click at x=150 on a 200-pixel bar
            // with Maximum 100 gives 150*100/200 = 75. The event is raised with the clamped value
            // even when it did not change.
            int x = Math.Max(0, Math.Min(e.X, this.ClientSize.Width));
            this.Value = (int)((long)x * m_maximum / this.ClientSize.Width);
            if (OnSelectedValue != null)
                OnSelectedValue(this, m_value);
        }

        #endregion
    }
}
