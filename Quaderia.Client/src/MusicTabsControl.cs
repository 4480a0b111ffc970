/*
 * Keeps two per-peer song lists filled by XMPP ad-hoc commands, shows them in tabs, and plays a
 * chosen row through the Windows Media Player control. A local peer's presence that carries a new
 * shared-music hash sends a list-music command. Its result updates m_music and rebinds the
 * everyone tab and any open tab for that peer, while search-music results fill m_musicForSearch.
 * Init must run after construction, since every handler uses the Main's Client, Server and Roster.
 * Playback remembers its source list and row, so Previous, Next and the end of a song move through
 * that same list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using jabber;
using jabber.client;
using jabber.connection;
using jabber.protocol.x;
using jabber.protocol.client;
using jabber.protocol.iq;
using Quaderia.Gui;

namespace Quaderia.Client
{
    /// <summary>
    /// The music view: FileTabsControl's twin for the songs the people near by share (everyone, my
    /// music, search results and one tab per peer), with a player below that streams the picked
    /// song from the peer's web server.
    /// </summary>
    public class MusicTabsControl : UserControl
    {
        private IContainer components;

        private Quaderia.Gui.TabControlEx m_tabs;
        private TabPage m_everyTab;
        private Quaderia.Client.MusicControl m_everyMusic;
        private TabPage m_myTab;
        private Quaderia.Client.MusicControl m_myMusic;
        private TabPage m_searchTab;
        private Quaderia.Client.MusicControl m_searchMusic;
        private Panel m_playerPanel;
        private ToolStrip m_playerActions;
        private ToolStripButton m_previousButton;
        private ToolStripButton m_playButton;
        private ToolStripButton m_pauseButton;
        private ToolStripButton m_stopButton;
        private ToolStripButton m_nextButton;
        private ToolStripLabel m_volumeLabel;
        private Panel m_volumePanel;
        private Quaderia.Gui.Slider m_volumeSlider;
        private Quaderia.Client.SongControl m_song;
        private WMPLib.WindowsMediaPlayer m_player;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_tabs = new Quaderia.Gui.TabControlEx();
            this.m_everyTab = new System.Windows.Forms.TabPage();
            this.m_everyMusic = new Quaderia.Client.MusicControl();
            this.m_myTab = new System.Windows.Forms.TabPage();
            this.m_myMusic = new Quaderia.Client.MusicControl();
            this.m_searchTab = new System.Windows.Forms.TabPage();
            this.m_searchMusic = new Quaderia.Client.MusicControl();
            this.m_playerPanel = new System.Windows.Forms.Panel();
            this.m_playerActions = new System.Windows.Forms.ToolStrip();
            this.m_previousButton = new System.Windows.Forms.ToolStripButton();
            this.m_playButton = new System.Windows.Forms.ToolStripButton();
            this.m_pauseButton = new System.Windows.Forms.ToolStripButton();
            this.m_stopButton = new System.Windows.Forms.ToolStripButton();
            this.m_nextButton = new System.Windows.Forms.ToolStripButton();
            this.m_volumeLabel = new System.Windows.Forms.ToolStripLabel();
            this.m_volumePanel = new System.Windows.Forms.Panel();
            this.m_volumeSlider = new Quaderia.Gui.Slider();
            this.m_song = new Quaderia.Client.SongControl();
            this.m_player = new WMPLib.WindowsMediaPlayer(this.components);
            this.m_tabs.SuspendLayout();
            this.m_everyTab.SuspendLayout();
            this.m_myTab.SuspendLayout();
            this.m_searchTab.SuspendLayout();
            this.m_playerPanel.SuspendLayout();
            this.m_playerActions.SuspendLayout();
            this.m_volumePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_tabs
            // 
            this.m_tabs.CausesValidation = false;
            this.m_tabs.Controls.Add(this.m_everyTab);
            this.m_tabs.Controls.Add(this.m_myTab);
            this.m_tabs.Controls.Add(this.m_searchTab);
            this.m_tabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tabs.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.m_tabs.Location = new System.Drawing.Point(0, 0);
            this.m_tabs.Name = "m_tabs";
            this.m_tabs.SelectedIndex = 0;
            this.m_tabs.Size = new System.Drawing.Size(550, 330);
            this.m_tabs.TabIndex = 3;
            // 
            // m_everyTab
            // 
            this.m_everyTab.Controls.Add(this.m_everyMusic);
            this.m_everyTab.Location = new System.Drawing.Point(4, 22);
            this.m_everyTab.Name = "m_everyTab";
            this.m_everyTab.Size = new System.Drawing.Size(542, 304);
            this.m_everyTab.TabIndex = 0;
            this.m_everyTab.Text = "People Near Me";
            this.m_everyTab.UseVisualStyleBackColor = true;
            // 
            // m_everyMusic
            // 
            this.m_everyMusic.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_everyMusic.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_everyMusic.Location = new System.Drawing.Point(0, 0);
            this.m_everyMusic.Name = "m_everyMusic";
            this.m_everyMusic.Size = new System.Drawing.Size(542, 304);
            this.m_everyMusic.TabIndex = 0;
            // 
            // m_myTab
            // 
            this.m_myTab.Controls.Add(this.m_myMusic);
            this.m_myTab.Location = new System.Drawing.Point(4, 22);
            this.m_myTab.Name = "m_myTab";
            this.m_myTab.Size = new System.Drawing.Size(542, 304);
            this.m_myTab.TabIndex = 1;
            this.m_myTab.Text = "My Music";
            this.m_myTab.UseVisualStyleBackColor = true;
            // 
            // m_myMusic
            // 
            this.m_myMusic.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_myMusic.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_myMusic.Location = new System.Drawing.Point(0, 0);
            this.m_myMusic.Name = "m_myMusic";
            this.m_myMusic.Size = new System.Drawing.Size(542, 304);
            this.m_myMusic.TabIndex = 1;
            // 
            // m_searchTab
            // 
            this.m_searchTab.Controls.Add(this.m_searchMusic);
            this.m_searchTab.Location = new System.Drawing.Point(4, 22);
            this.m_searchTab.Name = "m_searchTab";
            this.m_searchTab.Size = new System.Drawing.Size(542, 304);
            this.m_searchTab.TabIndex = 2;
            this.m_searchTab.Text = "Search Results";
            this.m_searchTab.UseVisualStyleBackColor = true;
            // 
            // m_searchMusic
            // 
            this.m_searchMusic.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_searchMusic.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_searchMusic.Location = new System.Drawing.Point(0, 0);
            this.m_searchMusic.Name = "m_searchMusic";
            this.m_searchMusic.Size = new System.Drawing.Size(542, 304);
            this.m_searchMusic.TabIndex = 2;
            // 
            // m_playerPanel
            // 
            this.m_playerPanel.Controls.Add(this.m_song);
            this.m_playerPanel.Controls.Add(this.m_volumePanel);
            this.m_playerPanel.Controls.Add(this.m_playerActions);
            this.m_playerPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_playerPanel.Location = new System.Drawing.Point(0, 330);
            this.m_playerPanel.Name = "m_playerPanel";
            this.m_playerPanel.Size = new System.Drawing.Size(550, 40);
            this.m_playerPanel.TabIndex = 18;
            // 
            // m_playerActions
            // 
            this.m_playerActions.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_playerActions.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_playerActions.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.m_playerActions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_previousButton,
            this.m_playButton,
            this.m_pauseButton,
            this.m_stopButton,
            this.m_nextButton,
            this.m_volumeLabel});
            this.m_playerActions.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.m_playerActions.Location = new System.Drawing.Point(0, 0);
            this.m_playerActions.Name = "m_playerActions";
            this.m_playerActions.Size = new System.Drawing.Size(190, 40);
            this.m_playerActions.TabIndex = 0;
            // 
            // m_previousButton
            // 
            this.m_previousButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_previousButton.Image = global::Quaderia.Client.Properties.Resources.Previous_Song;
            this.m_previousButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_previousButton.Name = "m_previousButton";
            this.m_previousButton.Size = new System.Drawing.Size(28, 37);
            this.m_previousButton.Text = "Previous";
            this.m_previousButton.Click += new System.EventHandler(this.m_previousButton_Click);
            // 
            // m_playButton
            // 
            this.m_playButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_playButton.Image = global::Quaderia.Client.Properties.Resources.Play;
            this.m_playButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_playButton.Name = "m_playButton";
            this.m_playButton.Size = new System.Drawing.Size(28, 37);
            this.m_playButton.Text = "Play";
            this.m_playButton.Click += new System.EventHandler(this.m_playButton_Click);
            // 
            // m_pauseButton
            // 
            this.m_pauseButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_pauseButton.Enabled = false;
            this.m_pauseButton.Image = global::Quaderia.Client.Properties.Resources.Pause;
            this.m_pauseButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_pauseButton.Name = "m_pauseButton";
            this.m_pauseButton.Size = new System.Drawing.Size(28, 37);
            this.m_pauseButton.Text = "Pause";
            this.m_pauseButton.Click += new System.EventHandler(this.m_pauseButton_Click);
            // 
            // m_stopButton
            // 
            this.m_stopButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_stopButton.Enabled = false;
            this.m_stopButton.Image = global::Quaderia.Client.Properties.Resources.Stop;
            this.m_stopButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_stopButton.Name = "m_stopButton";
            this.m_stopButton.Size = new System.Drawing.Size(28, 37);
            this.m_stopButton.Text = "Stop";
            this.m_stopButton.Click += new System.EventHandler(this.m_stopButton_Click);
            // 
            // m_nextButton
            // 
            this.m_nextButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_nextButton.Image = global::Quaderia.Client.Properties.Resources.Next_Song;
            this.m_nextButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_nextButton.Name = "m_nextButton";
            this.m_nextButton.Size = new System.Drawing.Size(28, 37);
            this.m_nextButton.Text = "Next";
            this.m_nextButton.Click += new System.EventHandler(this.m_nextButton_Click);
            // 
            // m_volumeLabel
            // 
            this.m_volumeLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_volumeLabel.Image = global::Quaderia.Client.Properties.Resources.Volume;
            this.m_volumeLabel.Name = "m_volumeLabel";
            this.m_volumeLabel.Size = new System.Drawing.Size(24, 37);
            this.m_volumeLabel.Text = "Volume";
            // 
            // m_volumePanel
            // 
            this.m_volumePanel.Controls.Add(this.m_volumeSlider);
            this.m_volumePanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_volumePanel.Location = new System.Drawing.Point(190, 0);
            this.m_volumePanel.Name = "m_volumePanel";
            this.m_volumePanel.Padding = new System.Windows.Forms.Padding(0, 17, 6, 0);
            this.m_volumePanel.Size = new System.Drawing.Size(76, 40);
            this.m_volumePanel.TabIndex = 1;
            // 
            // m_volumeSlider
            // 
            this.m_volumeSlider.BackColor = System.Drawing.Color.Black;
            this.m_volumeSlider.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_volumeSlider.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_volumeSlider.ForeColor = System.Drawing.Color.RoyalBlue;
            this.m_volumeSlider.Location = new System.Drawing.Point(0, 17);
            this.m_volumeSlider.Maximum = 100;
            this.m_volumeSlider.Name = "m_volumeSlider";
            this.m_volumeSlider.SelectEnabled = true;
            this.m_volumeSlider.Size = new System.Drawing.Size(70, 5);
            this.m_volumeSlider.TabIndex = 0;
            this.m_volumeSlider.Value = 50;
            this.m_volumeSlider.OnSelectedValue += new Quaderia.Gui.SelectedValueEventHandler(this.m_volumeSlider_OnSelectedValue);
            // 
            // m_song
            // 
            this.m_song.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_song.Location = new System.Drawing.Point(266, 0);
            this.m_song.Name = "m_song";
            this.m_song.Size = new System.Drawing.Size(284, 40);
            this.m_song.SliderEnabled = false;
            this.m_song.TabIndex = 2;
            this.m_song.OnSelectedPlayedValue += new Quaderia.Client.SelectedPlayedValueEventHandler(this.m_song_OnSelectedPlayedValue);
            // 
            // m_player
            // 
            this.m_player.PlayStateChange += new WMPLib.PlayStateChangeEventHandler(this.m_player_PlayStateChange);
            this.m_player.PositionChange += new System.EventHandler(this.m_player_PositionChange);
            // 
            // MusicTabsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_tabs);
            this.Controls.Add(this.m_playerPanel);
            this.Name = "MusicTabsControl";
            this.Size = new System.Drawing.Size(550, 370);
            this.m_tabs.ResumeLayout(false);
            this.m_everyTab.ResumeLayout(false);
            this.m_myTab.ResumeLayout(false);
            this.m_searchTab.ResumeLayout(false);
            this.m_playerActions.ResumeLayout(false);
            this.m_playerActions.PerformLayout();
            this.m_volumePanel.ResumeLayout(false);
            this.m_playerPanel.ResumeLayout(false);
            this.m_playerPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        private Main m_parent;
        /// <summary>
        /// Bound to the everyone tab, and through GetForPeer to each peer tab; it also keeps each
        /// peer's last seen shared-music hash.
        /// </summary>
        private ResultsPerPeerList<MusicResultItem> m_music;
        /// <summary>
        /// Filled only by search-music results and cleared at the start of each Search.
        /// </summary>
        private ResultsPerPeerList<MusicResultItem> m_musicForSearch;
        /// <summary>
        /// The tab that was selected when a search began, which picks the IQ's recipient. It is
        /// left as it was when a search starts from the search tab itself, so a repeated search
        /// keeps the earlier scope.
        /// </summary>
        private TabPage m_tabBeingSearched;
        /// <summary>
        /// The list the playing song was picked from and its row there; Previous and Next move
        /// along that list.
        /// </summary>
        private MusicControl m_playingControl;
        /// <summary>
        /// Index into m_playingControl's rows; -1 until the first PlaySong.
        /// </summary>
        private int m_playingRow;

        public MusicTabsControl() : base()
        {
            this.InitializeComponent();

            m_music = new ResultsPerPeerList<MusicResultItem>();
            m_musicForSearch = new ResultsPerPeerList<MusicResultItem>();
            m_playingRow = -1;

            // The search tab stays out of the strip until the first Search adds it back;
            // ImageIndex 0 is the plain-tab image of the ImageList described below.
            m_searchTab.ImageIndex = 0;
            m_tabs.Controls.Remove(m_searchTab);

            // The everyone and search grids are bound once here; later changes rebind them in the
            // IQ handler.
            m_everyMusic.DataSource = m_music;
            m_searchMusic.DataSource = m_musicForSearch;
            // The player starts at the slider's value of 50, out of a maximum of 100.
            m_player.Volume = m_volumeSlider.Value;
        }

        /// <summary>
        /// Must be called before any other member.
        /// </summary>
        public void Init(Main parent)
        {
            m_parent = parent;

            // Each call adds these handlers again, so a second Init would handle every event
            // twice.
            m_parent.Client.OnIQ += new IQHandler(m_jabberClient_OnIQ);
            m_parent.Client.OnPresence += new PresenceHandler(m_jabberClient_OnPresence);
            m_parent.Roster.OnFriendAroundRemoved += new RosterTreeNodeHandler(m_roster_OnFriendAroundRemoved);
            m_parent.Roster.OnOtherAroundRemoved += new RosterTreeNodeHandler(m_roster_OnOtherAroundRemoved);

            // The fixed grids get this control as their owner here; peer tabs get it when they are
            // created.
            m_everyMusic.Init(this);
            m_myMusic.Init(this);
            m_searchMusic.Init(this);
        }

        [Category("Misc"), Description("An ImageList for tabs with two values in it - tab at 0 and tab-selected at 1.")]
        public ImageList ImageList
        {
            get { return m_tabs.ImageList; }
            set { m_tabs.ImageList = value; }
        }

        public MusicControl SelectEveryoneTab(bool switchToTab)
        {
            if (switchToTab)
            {
                m_tabs.SelectTab(m_everyTab);
            }

            return m_everyMusic;
        }

        public MusicControl FindOrGenerateTabForPeer(JID peerJID, string peerDisplay, bool switchToTab, bool createTab)
        {
            TabPage tabForPeer = null;
            // Tabs and their grids are named by the bare JID, so every resource of one peer shares
            // a single tab.
            string name = peerJID.Bare;

            // The user's own JID maps to the fixed "My Music" tab; peer tabs are named by bare JID.
            if (m_parent.Server.UserJID != null && name == m_parent.Server.UserJID.Bare)
            {
                tabForPeer = m_myTab;
            }
            else
            {
                // With false, Find looks only at the tab pages directly under the strip, not at
                // the grids inside them, which carry the same name.
                foreach (Control c in m_tabs.Controls.Find(name, false))
                {
                    tabForPeer = c as TabPage;
                    if (tabForPeer != null)
                    {
                        break;
                    }
                }
            }

            if (createTab && tabForPeer == null)
            {
                tabForPeer = new TabPage(peerDisplay);
                tabForPeer.Name = name;
                tabForPeer.SuspendLayout();
                // The count is taken before the tab is added, e.g. 4 when the three fixed tabs and
                // one peer tab are already present.
                int musicTabIndex = m_tabs.Controls.Count;
                MusicControl musicBox = new MusicControl();
                musicBox.Init(this);
                musicBox.Name = name;
                musicBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                musicBox.Dock = DockStyle.Fill;
                musicBox.Location = new Point(3, 3);
                musicBox.Size = new Size(536, 298);
                musicBox.TabIndex = 0;
                tabForPeer.Controls.Add(musicBox);
                tabForPeer.Location = new Point(4, 23);
                tabForPeer.Size = new Size(542, 304);
                tabForPeer.TabIndex = musicTabIndex;
                tabForPeer.UseVisualStyleBackColor = true;
                tabForPeer.ImageIndex = 0;

                // The grid shows only this peer's part of m_music; list-music results rebind it
                // after UpdateForPeer.
                musicBox.DataSource = m_music.GetForPeer(peerJID);

                tabForPeer.ResumeLayout(false);
                m_tabs.Controls.Add(tabForPeer);
            }

            // With createTab false, a missing tab yields null; the IQ and roster handlers rely on
            // this to skip peers that have no tab.
            if (tabForPeer == null)
            {
                return null;
            }

            if (switchToTab)
            {
                m_tabs.SelectTab(tabForPeer);
            }

            // Each tab holds its grid as its only child.
            return tabForPeer.Controls[0] as MusicControl;
        }

        public void Search(string query)
        {
            // Without an authenticated session nothing is sent and the old results stay.
            if (!m_parent.Client.IsAuthenticated)
            {
                return;
            }

            m_musicForSearch.Clear();

            if (!m_tabs.Controls.Contains(m_searchTab))
            {
                m_tabs.Controls.Add(m_searchTab);
            }

            // As for files: the scope is the tab the search started from.
            if (m_tabs.SelectedTab != m_searchTab)
            {
                m_tabBeingSearched = m_tabs.SelectedTab;
                m_tabs.SelectTab(m_searchTab);
            }

            CommandIQ search = new CommandIQ(m_parent.Client.Document);
            Command comm = (Command)search.Query;
            Data searchRequest = new Data(m_parent.Client.Document);
            comm.AppendChild(searchRequest);

            search.Type = IQType.set;
            comm.Node = "search-music";
            comm.Action = CommandAction.execute;
            searchRequest.Type = XDataType.submit;

            // The query text travels as the value of a single field in the submitted form.
            searchRequest.AddField("search_request", FieldType.boolean, null, query, null);
            // With no To set, the IQ goes to the account's server, which covers the everyone tab.
            // My Music targets the user's own bare JID, and a peer tab targets the bare JID stored
            // as its Name.
            if (m_tabBeingSearched != null && m_tabBeingSearched != m_everyTab)
            {
                if (m_tabBeingSearched == m_myTab)
                {
                    search.To = m_parent.Server.UserJID.Bare;
                }
                else
                {
                    search.To = new JID(m_tabBeingSearched.Name).Bare;
                }
            }

            m_parent.Client.Write(search);
        }

        internal void DownloadMusicList(JID peerJID)
        {
            if (!m_parent.Client.IsAuthenticated)
            {
                return;
            }

            CommandIQ listMusic = new CommandIQ(m_parent.Client.Document);
            Command comm = (Command)listMusic.Query;

            // The full JID from the presence is kept, so the command reaches the resource that
            // announced the hash.
            listMusic.To = peerJID;
            comm.Node = "list-music";
            comm.Action = CommandAction.execute;

            m_parent.Client.Write(listMusic);
        }

        #region Player

        /// <summary>
        /// Streams the song of that row: a relative URL is resolved against the peer's root URL,
        /// and a peer without one is skipped. The player starts once the song is fetched.
        /// </summary>
        internal void PlaySong(MusicControl ctl, int rowIndex)
        {
            // An index that is no longer valid for the list ends the call quietly.
            if (ctl == null || rowIndex < 0 || rowIndex >= ctl.Rows.Count)
            {
                return;
            }

            DataGridViewRow row = ctl.Rows[rowIndex];
            // Cells are read by MusicCol position, so a row of any other width is skipped.
            if (row.Cells.Count != (int)MusicCol.Count)
            {
                return;
            }

            string title = row.Cells[(int)MusicCol.Name].Value as string;
            string artist = row.Cells[(int)MusicCol.Artist].Value as string;
            string url = row.Cells[(int)MusicCol.URL].Value as string;
            JID peer = row.Cells[(int)MusicCol.JID].Value as JID;
            if (url == null || peer == null)
            {
                return;
            }

            if (!url.StartsWith("http://"))
            {
                string rootUrl = m_parent.Server.RootUrlForPeer(peer);
                if (rootUrl == null)
                {
                    return;
                }
                url = rootUrl + url;
            }

            // The position is recorded here, not when playback starts, so Previous and Next work
            // from this row while the song is still loading.
            m_playingControl = ctl;
            m_playingRow = rowIndex;
            ctl.SelectRow(rowIndex);

            // E.g. title "Song" with artist "Band" shows "Song - Band"; a missing or empty artist
            // shows the title alone.
            m_song.Song = (artist == null || artist == "") ? title : title + " - " + artist;
            m_song.Played = 0;
            m_player.URL = url;
        }

        private void PlayNext(int step)
        {
            if (m_playingControl == null)
            {
                return;
            }

            // E.g. at row 0 Previous gives -1 and stops the player, and at the last row Next stops
            // it too, so nothing wraps around.
            int next = m_playingRow + step;
            if (next >= 0 && next < m_playingControl.Rows.Count)
            {
                PlaySong(m_playingControl, next);
            }
            else
            {
                m_player.Stop();
            }
        }

        private void m_playButton_Click(object sender, EventArgs e)
        {
            // Play resumes a paused song; otherwise it plays the song picked in the shown list,
            // or the loaded song again when nothing is picked there.
            if ((WinMediaPlayState)m_player.PlayState == WinMediaPlayState.Paused)
            {
                m_player.Play();
                return;
            }

            MusicControl shown = (m_tabs.SelectedTab != null) ? m_tabs.SelectedTab.Controls[0] as MusicControl : null;
            // A picked row other than the loaded one, or any pick while nothing is loaded, starts
            // that row. Picking the loaded song itself falls through and tells the player to play.
            if (shown != null && shown.SelectedRows.Count > 0 &&
                (shown != m_playingControl || shown.SelectedRows[0].Index != m_playingRow || m_player.URL == null))
            {
                PlaySong(shown, shown.SelectedRows[0].Index);
            }
            else if (m_player.URL != null)
            {
                m_player.Play();
            }
            else if (shown != null && shown.Rows.Count > 0)
            {
                // With nothing picked and nothing loaded, play starts at the first row of the
                // shown list.
                PlaySong(shown, 0);
            }
        }

        private void m_pauseButton_Click(object sender, EventArgs e)
        {
            m_player.Pause();
        }

        private void m_stopButton_Click(object sender, EventArgs e)
        {
            m_player.Stop();
        }

        private void m_previousButton_Click(object sender, EventArgs e)
        {
            PlayNext(-1);
        }

        private void m_nextButton_Click(object sender, EventArgs e)
        {
            PlayNext(1);
        }

        private void m_volumeSlider_OnSelectedValue(object sender, int newValue)
        {
            m_volumeSlider.Value = newValue;
            // The player and the slider share the 0 to 100 range set on the slider.
            m_player.Volume = newValue;
        }

        private void m_song_OnSelectedPlayedValue(object sender, double newPlayed)
        {
            // The song control's value goes straight to the player's CurrentPosition, which is in
            // seconds.
            m_player.CurrentPosition = newPlayed;
        }

        private void m_player_PlayStateChange(object sender, int newState)
        {
            // Player events may arrive off the UI thread; BeginInvoke posts the same handler to
            // that thread before any control is touched.
            if (this.InvokeRequired)
            {
                BeginInvoke(new WMPLib.PlayStateChangeEventHandler(m_player_PlayStateChange), sender, newState);
                return;
            }

            WinMediaPlayState state = (WinMediaPlayState)newState;
            switch (state)
            {
                case WinMediaPlayState.Ready:
                case WinMediaPlayState.Playing:
                    // Duration is read again on Ready and on Playing, so the song slider's scale
                    // matches the media now loaded.
                    m_song.Duration = m_player.Duration;
                    break;
                case WinMediaPlayState.Stopped:
                    m_song.Played = 0;
                    break;
            }

            // Pause works only while playing; Stop and seeking work while playing or paused; every
            // other state disables all three.
            bool playing = (state == WinMediaPlayState.Playing);
            m_pauseButton.Enabled = playing;
            m_stopButton.Enabled = playing || state == WinMediaPlayState.Paused;
            m_song.SliderEnabled = playing || state == WinMediaPlayState.Paused;

            // At the end of a song the next one in the same list plays.
            if (state == WinMediaPlayState.MediaEnded)
            {
                PlayNext(1);
            }
        }

        private void m_player_PositionChange(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new EventHandler(m_player_PositionChange), sender, e);
                return;
            }

            m_song.Played = m_player.CurrentPosition;
        }

        #endregion

        #region Events

        private void m_jabberClient_OnPresence(object sender, Presence pres)
        {
            // Only presences that carry the Quaderia presence element are looked at; all others
            // are ignored.
            if (pres != null && pres["x", "http://quaderia.com/protocol/presence"] is QuaderiaPresence)
            {
                JID from = pres.From;
                QuaderiaPresence state = (QuaderiaPresence)pres["x", "http://quaderia.com/protocol/presence"];
                string hash = state.SharedMusicHash;
                // As for files: only local peers, and only when their shared-music hash changes.
                if (state.Local && hash != m_music.HashForPeer(from))
                {
                    DownloadMusicList(from);
                    // The hash is stored when the request goes out, not when the list arrives, so
                    // a repeated presence with the same hash sends no second request.
                    m_music.SetHashForPeer(from, hash);
                }
            }
        }

        private void m_jabberClient_OnIQ(object sender, IQ iq)
        {
            // Only successful command results are read; requests and errors are ignored.
            if (iq.Query is jabber.protocol.iq.Command && iq.Type == IQType.result)
            {
                jabber.protocol.iq.Command comm = (jabber.protocol.iq.Command)iq.Query;
                Data music = comm["x", "jabber:x:data"] as Data;

                if (music != null)
                {
                    if (comm.Node == "list-music" || comm.Node == "search-music")
                    {
                        JID peerJID = iq.From;
                        string peerName = m_parent.FindNicknameForPeer(peerJID);

                        string peerHash = music.Hash;
                        ResultItem[] peerMusic = music.GetResultItems();

                        if (comm.Node == "list-music")
                        {
                            m_music.UpdateForPeer(peerJID, peerName, peerHash, peerMusic);
                            // Setting null and then the list again makes the grid rebuild from the
                            // updated contents.
                            m_everyMusic.DataSource = null;
                            m_everyMusic.DataSource = m_music;
                            // With createTab false, only a peer tab that is already open is
                            // refreshed; an arriving list opens no tab.
                            MusicControl ctl = FindOrGenerateTabForPeer(peerJID, peerName, false, false);
                            if (ctl != null)
                            {
                                ctl.DataSource = null;
                                ctl.DataSource = m_music.GetForPeer(peerJID);
                            }
                        }
                        else
                        {
                            m_musicForSearch.UpdateForPeer(peerJID, peerName, peerHash, peerMusic);
                            m_searchMusic.DataSource = null;
                            m_searchMusic.DataSource = m_musicForSearch;
                        }
                    }
                }
            }
        }

        private void m_roster_OnFriendAroundRemoved(object sender, RosterTreeEx.ItemNode node)
        {
            // A friend leaving is handled the same way as any other peer leaving.
            this.m_roster_OnOtherAroundRemoved(sender, node);
        }

        private void m_roster_OnOtherAroundRemoved(object sender, RosterTreeEx.ItemNode node)
        {
            // The hash is reset, so the peer's next local presence fetches the list again.
            m_music.UpdateForPeer(node.JID, node.Nickname, null, new ResultItem[0]);
            m_musicForSearch.UpdateForPeer(node.JID, node.Nickname, null, new ResultItem[0]);
            // The peer's tab is bound to the list emptied in place: bind it again, as the list answer does.
            MusicControl ctl = FindOrGenerateTabForPeer(node.JID, node.Nickname, false, false);
            if (ctl != null)
            {
                ctl.DataSource = null;
                ctl.DataSource = m_music.GetForPeer(node.JID);
            }
        }

        #endregion
    }
}
