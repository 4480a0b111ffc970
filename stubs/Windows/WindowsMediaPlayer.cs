// Stand-in for Windows Media Player (the WMPLib / AxWMPLib player control the music view plays songs
// with): it fetches the song's URL over HTTP, learns its length from the MP3 frame headers and runs a
// clock over that length; no sound is made. State numbers are Windows Media Player's play states.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;

namespace WMPLib
{
    public delegate void PlayStateChangeEventHandler(object sender, int newState);

    public class WindowsMediaPlayer : Component
    {
        #region Constants

        /// <summary>
        /// Of Windows Media Player's play states, these seven are the only ones this stub ever
        /// sets. Buffering (6), Waiting (7), Reconnecting (11) and the scan states never occur,
        /// because the whole file is fetched before play starts.
        /// </summary>
        public const int STATE_UNDEFINED = 0;
        public const int STATE_STOPPED = 1;
        public const int STATE_PAUSED = 2;
        public const int STATE_PLAYING = 3;
        public const int STATE_MEDIA_ENDED = 8;
        public const int STATE_TRANSITIONING = 9;
        public const int STATE_READY = 10;

        private const int CLOCK_TICK_MS = 250;
        private const int NOMINAL_KBPS = 128;

        #endregion

        #region Private data

        private readonly object m_lock = new object();
        private SynchronizationContext m_context;
        private System.Threading.Timer m_clock;
        private Stopwatch m_playWatch = new Stopwatch();

        private string m_url;
        private int m_openId;
        private bool m_loaded;
        private bool m_playWhenLoaded;
        private double m_duration;
        private double m_basePosition;
        private int m_volume = 50;
        private int m_state = STATE_UNDEFINED;
        private string m_error;

        #endregion

        public event PlayStateChangeEventHandler PlayStateChange;
        public event EventHandler PositionChange;

        public WindowsMediaPlayer()
        {
            m_context = SynchronizationContext.Current;
            m_clock = new System.Threading.Timer(new TimerCallback(m_clock_Tick), null, Timeout.Infinite, Timeout.Infinite);
        }

        public WindowsMediaPlayer(IContainer container) : this()
        {
            if (container != null)
                container.Add(this);
        }

        #region Properties

        public string URL
        {
            get { return m_url; }
            set { Open(value); }
        }

        public double Duration
        {
            get { return m_duration; }
        }

        public double CurrentPosition
        {
            get
            {
                lock (m_lock)
                    return Position();
            }
            set
            {
                lock (m_lock)
                {
                    if (!m_loaded)
                        return;
                    m_basePosition = Math.Max(0, Math.Min(value, m_duration));
                    if (m_playWatch.IsRunning)
                        m_playWatch.Reset();
                    if (m_state == STATE_PLAYING)
                        m_playWatch.Start();
                }
                Raise(PositionChange == null ? null : new SendOrPostCallback(RaisePositionChange), null);
            }
        }

        public int Volume
        {
            get { return m_volume; }
            set { m_volume = Math.Max(0, Math.Min(100, value)); }
        }

        public int PlayState
        {
            get { return m_state; }
        }

        #endregion

        #region Controls

        public void Play()
        {
            lock (m_lock)
            {
                if (!m_loaded)
                {
                    // still fetching: play once it is there
                    m_playWhenLoaded = (m_url != null && m_error == null);
                    return;
                }
                if (m_state == STATE_PLAYING)
                    return;
                if (m_state == STATE_MEDIA_ENDED)
                    m_basePosition = 0;
                m_playWatch.Reset();
                m_playWatch.Start();
                m_clock.Change(CLOCK_TICK_MS, CLOCK_TICK_MS);
            }
            SetState(STATE_PLAYING);
        }

        public void Pause()
        {
            lock (m_lock)
            {
                if (m_state != STATE_PLAYING)
                    return;
                StopClock();
            }
            SetState(STATE_PAUSED);
        }

        public void Stop()
        {
            lock (m_lock)
            {
                m_playWhenLoaded = false;
                if (m_url == null)
                    return;
                StopClock();
                m_basePosition = 0;
            }
            SetState(STATE_STOPPED);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (m_lock)
                {
                    m_openId++;
                    StopClock();
                }
                m_clock.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Caller holds m_lock.
        /// </summary>
        private double Position()
        {
            double pos = m_basePosition + m_playWatch.Elapsed.TotalSeconds;
            return Math.Min(pos, m_duration);
        }

        /// <summary>
        /// Caller holds m_lock. Folds the running time into the base position.
        /// </summary>
        private void StopClock()
        {
            m_basePosition = Position();
            m_playWatch.Reset();
            m_clock.Change(Timeout.Infinite, Timeout.Infinite);
        }

        private void Open(string url)
        {
            int openId;
            lock (m_lock)
            {
                StopClock();
                openId = ++m_openId;
                m_url = (url == null || url == "") ? null : url;
                m_loaded = false;
                // Setting URL always starts play once the file is loaded, like Windows Media
                // Player's default autoStart. There is no setting here to turn that off.
                m_playWhenLoaded = true;
                m_duration = 0;
                m_basePosition = 0;
                m_error = null;
            }
            if (m_url == null)
            {
                SetState(STATE_UNDEFINED);
                return;
            }
            SetState(STATE_TRANSITIONING);
            ThreadPool.QueueUserWorkItem(new WaitCallback(Fetch), new object[] { openId, m_url });
        }

        private void Fetch(object state)
        {
            object[] args = (object[])state;
            int openId = (int)args[0];
            string url = (string)args[1];
            byte[] data = null;
            string error = null;
            try
            {
                // The whole song is downloaded into memory before the state becomes Ready, so
                // nothing plays until the download ends. Windows Media Player instead buffers and
                // plays while it streams.
                using (WebClient client = new WebClient())
                    data = client.DownloadData(url);
            }
            catch (Exception e)
            {
                error = e.Message;
            }

            bool play;
            lock (m_lock)
            {
                if (openId != m_openId)
                    return;     // another song was opened meanwhile
                if (error != null)
                {
                    // A failed fetch is only kept here and the state goes to Stopped. No
                    // MediaError event is raised, unlike Windows Media Player. A later Play does
                    // nothing until URL is set again.
                    m_error = error;
                    m_playWhenLoaded = false;
                }
                else
                {
                    m_duration = EstimateDuration(data);
                    m_loaded = true;
                }
                play = m_playWhenLoaded;
                m_playWhenLoaded = false;
            }
            if (error != null)
            {
                SetState(STATE_STOPPED);
                return;
            }
            SetState(STATE_READY);
            if (play)
                Play();
        }

        private void m_clock_Tick(object state)
        {
            bool ended = false;
            lock (m_lock)
            {
                if (m_state != STATE_PLAYING)
                    return;
                if (Position() >= m_duration)
                {
                    StopClock();
                    m_basePosition = m_duration;
                    ended = true;
                }
            }
            Raise(PositionChange == null ? null : new SendOrPostCallback(RaisePositionChange), null);
            if (ended)
                SetState(STATE_MEDIA_ENDED);
        }

        private void SetState(int newState)
        {
            m_state = newState;
            Raise(new SendOrPostCallback(RaisePlayStateChange), newState);
        }

        private void Raise(SendOrPostCallback callback, object arg)
        {
            if (callback == null)
                return;
            // always posted, so the handlers see the states in order
            if (m_context != null)
                m_context.Post(callback, arg);
            else
                callback(arg);
        }

        private void RaisePlayStateChange(object newState)
        {
            PlayStateChangeEventHandler handler = PlayStateChange;
            if (handler != null)
                handler(this, (int)newState);
        }

        private void RaisePositionChange(object unused)
        {
            EventHandler handler = PositionChange;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion

        #region Duration from MP3 headers

        private static readonly int[] g_bitratesV1L3 = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
        private static readonly int[] g_bitratesV2L3 = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };
        private static readonly int[] g_sampleRatesV1 = { 44100, 48000, 32000 };

        /// <summary>
        /// Seconds of an MP3 (MPEG audio layer III): the Xing/Info frame count when the first frame
        /// has one, else the audio bytes at the first frame's bitrate; bytes at 128 kbps when no frame
        /// is found.
        /// </summary>
        private static double EstimateDuration(byte[] data)
        {
            int start = 0;
            // skip an ID3v2 tag: "ID3", version, flags, syncsafe size
            if (data.Length >= 10 && data[0] == 'I' && data[1] == 'D' && data[2] == '3')
            {
                int size = (data[6] & 0x7F) << 21 | (data[7] & 0x7F) << 14 | (data[8] & 0x7F) << 7 | (data[9] & 0x7F);
                start = 10 + size + (((data[5] & 0x10) != 0) ? 10 : 0);
            }

            for (int i = start; i + 4 <= data.Length; i++)
            {
                if (data[i] != 0xFF || (data[i + 1] & 0xE0) != 0xE0)
                    continue;
                int version = (data[i + 1] >> 3) & 3;   // 3 MPEG1, 2 MPEG2, 0 MPEG2.5
                int layer = (data[i + 1] >> 1) & 3;     // 1 layer III
                int bitrateIdx = data[i + 2] >> 4;
                int rateIdx = (data[i + 2] >> 2) & 3;
                if (version == 1 || layer != 1 || bitrateIdx == 0 || bitrateIdx == 15 || rateIdx == 3)
                    continue;

                bool mpeg1 = (version == 3);
                int kbps = mpeg1 ? g_bitratesV1L3[bitrateIdx] : g_bitratesV2L3[bitrateIdx];
                int sampleRate = g_sampleRatesV1[rateIdx] / (mpeg1 ? 1 : (version == 2 ? 2 : 4));
                int samplesPerFrame = mpeg1 ? 1152 : 576;
                bool mono = ((data[i + 3] >> 6) == 3);

                int xing = i + 4 + (mpeg1 ? (mono ? 17 : 32) : (mono ? 9 : 17));
                if (xing + 12 <= data.Length)
                {
                    string tag = System.Text.Encoding.ASCII.GetString(data, xing, 4);
                    if ((tag == "Xing" || tag == "Info") && (data[xing + 7] & 1) != 0)
                    {
                        long frames = (long)data[xing + 8] << 24 | (long)data[xing + 9] << 16 | (long)data[xing + 10] << 8 | data[xing + 11];
                        return frames * samplesPerFrame / (double)sampleRate;
                    }
                }
                // Without a Xing/Info frame count, the length comes from the first frame's
                // bitrate, not from decoding. So a variable-bitrate file can report a different
                // Duration than Windows Media Player would. Example: 4,000,000 bytes from the
                // frame at 128 kbps give 4,000,000 × 8 / 128,000 = 250 s.
                return (data.Length - i) * 8.0 / (kbps * 1000.0);
            }
            return Math.Max(0, data.Length - start) * 8.0 / (NOMINAL_KBPS * 1000.0);
        }

        #endregion
    }
}
