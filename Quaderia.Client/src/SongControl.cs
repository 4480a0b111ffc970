/*
 * Shows a song's title, a "(played / duration)" caption and a slider that counts hundredths of a
 * second. Setting Duration rescales the slider's maximum and caches the duration text. Setting
 * Played clamps to that duration, moves the slider and rewrites the caption. When the user picks a
 * point on the slider, it is converted back to seconds and raised as OnSelectedPlayedValue. Set
 * Duration before Played, since Played clamps to and formats with the current duration.
 */
using System;
using System.Windows.Forms;

namespace Quaderia.Client {
    public partial class SongControl : UserControl {
        public event SelectedPlayedValueEventHandler OnSelectedPlayedValue;

        /// <summary>
        /// Defaults to 100 seconds with empty duration text until Duration is set.
        /// </summary>
        double m_duration = 100;
        string m_durationString = "";
        public SongControl() {
            InitializeComponent();
            m_name.Text = "- None -";
            m_desc.Text = "";
        }

        public string Song {
            get { return m_name.Text; }
            set { m_name.Text = value; }
        }

        public double Duration {
            get { return m_duration; }
            set {
                m_duration = value;
                m_durationString = ConvertMinutes(m_duration);
                // Example: 215.3 seconds gives a slider maximum of 21530.
                m_slider.Maximum = (int)Math.Ceiling(m_duration * 100d);
            }
        }

        public double Played {
            get { return m_played; }
            set {
                m_played = value;
                if (m_played > m_duration) { m_played = m_duration; }
                m_slider.Value = (int)Math.Ceiling(m_played * 100d);
                m_desc.Text = "(" + ConvertMinutes(m_played) + " / " + m_durationString + ")";
            }
        }

        public bool SliderEnabled {
            get { return m_slider.SelectEnabled; }
            set { m_slider.SelectEnabled = value; }
        }

        /// <summary>
        /// Rounds up to whole seconds, then splits them: 125.2 gives "02:06"; 3725 gives
        /// "01:02:05", with hours shown only when nonzero.
        /// </summary>
        private static string ConvertMinutes(double timeInSeconds) {
            long seconds = (long)Math.Ceiling(timeInSeconds);
            long minutes = seconds / 60;
            seconds -= (minutes * 60);
            int hours = (int)(minutes / 60);
            minutes -= (hours * 60);

            if (hours > 0) {
                return String.Format("{0:d2}:{1:d2}:{2:d2}", hours, minutes, seconds);
            }
            return String.Format("{0:d2}:{1:d2}", minutes, seconds);
        }

        /// <summary>
        /// Converts hundredths back to seconds (21530 becomes 215.3). The event is raised only when
        /// it has subscribers.
        /// </summary>
        private void m_slider_OnSelectedValue(object sender, int newValue) {
            if (OnSelectedPlayedValue != null) {
                double newPlayed = newValue / 100d;
                OnSelectedPlayedValue(this, newPlayed);
            }
        }

        private double m_played;
    }
}
