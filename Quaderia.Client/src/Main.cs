/*
 * Hosts the client's main window, which owns the Jabber client, a local Jabber server, a Facebook
 * REST client and poller, and a right-hand pane that switches among chat, music, files, profiles,
 * debug and login views. Two routines drive it. SwitchToMode chooses which pane and toolbar
 * buttons are shown. SwitchToStatus checks the Facebook session, connects if needed, and then
 * either sends presence or disconnects. Startup runs the constructor, then Main_Shown (setup
 * wizard, upgrade check, auto-connect); a successful login then lands in
 * m_jabberClient_OnAuthenticate, which goes to profiles, sends online presence and starts polling.
 * Alerts may arrive on any thread; they are marshalled to the UI thread and queued, shown one at a
 * time as tray balloons, while a timer flashes the tray icon or chat button.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using facebook;
using jabber.client;
using jabber.protocol.client;
using jabber.protocol.iq;
using jabber.protocol.x;
using MattGriffith.Interop;
using MattGriffith.Windows.Forms;
using Microsoft.Win32;
using Quaderia.ClientGUI;
using Quaderia.Gui;
using Quaderia.JabberBonjour;

namespace Quaderia.Client
{
    public partial class Main : Form
    {
        #region Constants

        /// <summary>
        /// How long, in milliseconds, each alert balloon is asked to stay up; ShowNextBalloonMsg
        /// passes it to ShowBalloon.
        /// </summary>
        private const int NOTIFY_ALERT_TIMEOUT_MS = 5000;

        #endregion

        #region Private data

        /// <summary>
        /// Both start as unknown so that the first SwitchToMode and SwitchToStatus calls in the
        /// constructor are not skipped by their same-value early return.
        /// </summary>
        private QuaderiaMode m_currMode = QuaderiaMode.unknown;
        private StatusMode m_currStatusMode = StatusMode.unknown;

        /// <summary>
        /// Started by Connect when not already running, stopped by Disconnect, and disposed then
        /// set to null in Main_FormClosing; code that touches it after close must tolerate null.
        /// </summary>
        private JabberBonjourServer m_jabberServer;
        private FacebookRestClient m_facebookClient;
        private FacebookPoller m_facebookPoller;
        private UpgradeCheck m_upgradeCheck;

        private QuaderiaConfig m_config;
        /// <summary>
        /// Set only by exit_Click; while false, a user close in Main_FormClosing becomes a minimize
        /// to tray instead of a shutdown.
        /// </summary>
        private bool m_forceExit;
        /// <summary>
        /// Set once the login link has started the Facebook auth steps; Main_Activated clears it
        /// and resumes when the user comes back to this window.
        /// </summary>
        private bool m_requestingFacebookAuth;
        /// <summary>
        /// Keeps the /minimize command-line switch from hiding the window again on later
        /// re-authentications after a reconnect.
        /// </summary>
        private bool m_didAutoMinimize;

        /// <summary>
        /// Base tooltip captured from the designer, so each status change rebuilds the text from it
        /// instead of appending to the previous suffix, e.g. "Quaderia - Away" rather than
        /// "Quaderia - Online - Away".
        /// </summary>
        private string m_notifyIconText;
        /// <summary>
        /// Alert currently shown in a balloon, or null when none is up; ShowNextBalloonMsg dequeues
        /// only while this is null, so alerts display one at a time in arrival order.
        /// </summary>
        private QuaderiaAlert m_notifyIconAlert;
        private Queue<QuaderiaAlert> m_notifyIconAlertQueue;

        /// <summary>
        /// Hint text for the current search mode. The hint is drawn in gray, and gray fore colour
        /// is the only thing PerformCurrentSearch and m_search_Enter use to tell the hint from real
        /// input.
        /// </summary>
        private string m_searchBlankText;
        /// <summary>
        /// Set on Enter when the box already holds real text, so the Click that follows selects
        /// everything instead of just placing the caret.
        /// </summary>
        private bool m_searchSelectAll;

        /// <summary>
        /// Ticks every 500 ms while an alert is flashing; the timer object also serves as the lock
        /// shared by StartAlertFlash, StopAlertFlash and the tick handler.
        /// </summary>
        private System.Threading.Timer m_alertFlashTimer;
        /// <summary>
        /// Tray icon swapped out during a flash; non-null means the alternate icon is currently
        /// showing and must be put back when flashing stops.
        /// </summary>
        private Icon m_iconFlashSavedIcon;

        #endregion

        /// <summary>
        /// Builds the designer UI, then wires helpers in a fixed order. Config exists before the
        /// Facebook client, which takes the saved session, and before the server, which takes web
        /// settings. OnChange is hooked before Load, so any change event raised while loading finds
        /// client and server already built. It ends in profiles mode and offline.
        /// </summary>
        public Main()
        {
            InitializeComponent();
            this.Icon = Properties.Resources.Quaderia;
            m_notifyIcon.Icon = Properties.Resources.Offline;
            m_notifyIconText = m_notifyIcon.Text;
            // Opens the tray menu up and to the left of the point where it is invoked.
            m_notifyMenu.DefaultDropDownDirection = ToolStripDropDownDirection.AboveLeft;

            // In the designer the rest is skipped, so no server, timer, config or network client
            // is created there.
            if (this.DesignMode)
                return;

            // set up tab controls
            m_chatTabs.Init(this);
            m_musicTabs.Init(this);
            m_fileTabs.Init(this);
            m_profileTabs.Init(this);
            // The close-tab image becomes index 0 of the image list shared by all four tab
            // controls.
            m_tabImages.Images.Add(Quaderia.Client.Properties.Resources.Close_Tab_Small);

            // set up roster tree icons
            m_rosterImages.Images.Add(Quaderia.Client.Properties.Resources.Peer_Expanded);
            m_rosterImages.Images.Add(Quaderia.Client.Properties.Resources.Peer_Collapsed);
            m_rosterImages.Images.Add(Quaderia.Client.Properties.Resources.Peer_Offline);
            m_rosterImages.Images.Add(Quaderia.Client.Properties.Resources.Peer_Online);
            m_rosterImages.Images.Add(Quaderia.Client.Properties.Resources.Peer_Away);
            m_rosterImages.Images.Add(Quaderia.Client.Properties.Resources.Peer_Extended_Away);
            m_rosterImages.Images.Add(Quaderia.Client.Properties.Resources.Peer_Busy);
            m_rosterImages.Images.Add(Quaderia.Client.Properties.Resources.Peer_Chat);

            m_upgradeCheck = new UpgradeCheck();
            m_config = new QuaderiaConfig();
            m_config.OnChange += new EventHandler(m_config_OnChange);

            // The REST client starts from the Facebook session stored in config, so a saved login
            // is reused without asking again.
            m_facebookClient = new FacebookRestClient("YOUR_FACEBOOK_API_KEY", "YOUR_FACEBOOK_SECRET", m_config.FacebookSession);
            m_facebookPoller = new FacebookPoller(this);

            m_jabberServer = new JabberBonjourServer();
            // Web content is served from the Published folder under the root config directory;
            // these three settings are stored before Init so Init sees them.
            m_jabberServer["web_path"] = QuaderiaConfig.RootConfigDir + "Published";
            m_jabberServer["web_includes"] = m_config.Includes;
            m_jabberServer["web_user_profile"] = m_config.UserProfile;
            m_jabberServer.Init();

            m_notifyIconAlert = null;
            m_notifyIconAlertQueue = new Queue<QuaderiaAlert>();

            m_notifyIcon.BalloonClick += new EventHandler(m_notifyIcon_BalloonClick);
            m_notifyIcon.BalloonHide += new EventHandler(m_notifyIcon_BalloonHide);
            m_notifyIcon.BalloonTimeout += new EventHandler(m_notifyIcon_BalloonTimeout);

            // A static system event, so suspend and resume reach SwitchToStatus as offline and
            // online for as long as this form lives.
            SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);

            m_roster.FacebookClient = m_facebookClient;
            // Created disarmed (due time and period both Infinite); StartAlertFlash arms it. Its
            // callback runs on a thread-pool thread, which is why m_timer_FlashAlert re-invokes
            // itself on the UI thread.
            m_alertFlashTimer = new System.Threading.Timer(new System.Threading.TimerCallback(m_timer_FlashAlert), null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            m_config.Load();

            // make debug invisible
            toolStripSeparator14.Visible = false;
            m_menuDebug.Visible = false;

            // enter profiles mode, offline
            SwitchToMode(QuaderiaMode.profiles);
            SwitchToStatus(StatusMode.offline);
        }

        #region 'Accessor's

        /// <summary>
        /// These accessors expose the shared client, server, config and UI pieces to code that
        /// holds this form, such as the tab controls and dialogs handed this form through Init.
        /// </summary>
        internal JabberClient Client
        {
            get { return m_jabberClient; }
        }
 
        internal JabberBonjourServer Server
        {
            get { return m_jabberServer; }
        }

        internal FacebookRestClient FacebookClient
        {
            get { return m_facebookClient; }
        }

        internal ToolStripLabel StatusLabel
        {
            get { return m_statusLabel; }
        }

        internal QuaderiaConfig Config
        {
            get { return m_config; }
        }

        internal QuaderiaMode CurrentMode
        {
            get { return m_currMode; }
        }

        internal RosterTreeEx Roster
        {
            get { return m_roster; }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Searches the whole roster tree for nodes whose key is the bare JID and returns the
        /// nickname of the first item node whose bare JID matches; the type and JID checks skip
        /// group nodes or other nodes that share the key. When the peer is not on the roster it
        /// falls back to the JID's user part.
        /// </summary>
        internal string FindNicknameForPeer(jabber.JID peerJID)
        {
            foreach (TreeNode node in m_roster.Nodes.Find(peerJID.Bare, true))
            {
                if (node is RosterTreeEx.ItemNode)
                {
                    RosterTreeEx.ItemNode itemNode = (RosterTreeEx.ItemNode)node;
                    if (itemNode.JID.Bare == peerJID.Bare)
                        return itemNode.Nickname;
                }
            }

            return peerJID.User;
        }

        /// <summary>
        /// Uses the same lookup as FindNicknameForPeer but opens a tab; when the peer is not on the
        /// roster it returns null and leaves the mode unchanged.
        /// </summary>
        internal Control SwitchToModeAndOpenTabForPeer(QuaderiaMode mode, jabber.JID peerJID)
        {
            foreach (TreeNode node in m_roster.Nodes.Find(peerJID.Bare, true))
            {
                if (node is RosterTreeEx.ItemNode)
                {
                    RosterTreeEx.ItemNode itemNode = (RosterTreeEx.ItemNode)node;
                    if (itemNode.JID.Bare == peerJID.Bare)
                        return OpenTabForPeer(mode, itemNode);
                }
            }
            return null;
        }

        internal void OpenApplication()
        {
            // Lets other code restore the window from the tray with the same path as the tray
            // menu's Open item.
            open_Click(this, new EventArgs());
        }

        /// <summary>
        /// The taskbar flash happens only when the window is shown but not focused. The timer is
        /// armed with due time 0 and period 500, so the first tick comes at once; calling again
        /// while already flashing just restarts the cycle.
        /// </summary>
        internal void StartAlertFlash()
        {
            if (this.Visible && !this.ContainsFocus)
                WinFunctionUtils.FlashWindow(this, 15);

            lock (m_alertFlashTimer)
                m_alertFlashTimer.Change(0, 500);
        }

        /// <summary>
        /// Disarms the timer, restores the tray icon if a tick left the alternate one showing, and
        /// resets the chat button to checked only in chat mode, undoing any toggle a tick left
        /// behind.
        /// </summary>
        internal void StopAlertFlash()
        {
            lock (m_alertFlashTimer)
            {
                m_alertFlashTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                if (m_iconFlashSavedIcon != null)
                {
                    m_notifyIcon.Icon = m_iconFlashSavedIcon;
                    m_iconFlashSavedIcon = null;
                }
                m_chatButton.Checked = (m_currMode == QuaderiaMode.chat);
            }
        }

        private delegate void AddAlertCallback(QuaderiaAlert alert);
        /// <summary>
        /// Can be called from any thread: off the UI thread it re-invokes itself synchronously and
        /// drops the alert if the form is already disposed. On the UI thread it queues the alert
        /// and shows it at once if no balloon is currently up.
        /// </summary>
        internal void AddAlert(QuaderiaAlert alert)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    Invoke(new AddAlertCallback(AddAlert), alert);
                }
                catch (ObjectDisposedException)
                {
                }
                return;
            }

            m_notifyIconAlertQueue.Enqueue(alert);
            ShowNextBalloonMsg();
        }

        internal void HandleFacebookException(FacebookException e)
        {
            // An expired or unauthorized session sends the user to the login pane, and a
            // too-many-calls error is dropped silently; every other code shows a message box
            // naming the code.
            if (e.Code == FacebookErrorCode.Session_NeedsAuth ||
                e.Code == FacebookErrorCode.Session_Expired)
            {
                SwitchToMode(QuaderiaMode.login);
                return;
            }
            else if (e.Code == FacebookErrorCode.API_TooManyCalls)
                return;

            string userMsg = string.Format("A request to Facebook failed.  Please exit and restart Quaderia in a few minutes.  ({0})", e.Code.ToString());
            MessageBox.Show(userMsg, "Facebook Error");
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Shows the preferences modally and writes them to config only on OK; the result is
        /// returned so Connect can skip connecting when the user cancels.
        /// </summary>
        private DialogResult ShowPreferenceDialog()
        {
            DialogResult dialogResult;
            Preferences preferences = new Preferences();
            preferences.Init(this);
            dialogResult = preferences.ShowDialog();
            if (dialogResult == DialogResult.OK)
                preferences.SaveToConfig(true);
            return dialogResult;
        }

        /// <summary>
        /// Asks for credentials first when the password is not remembered or is null or empty, and
        /// cancelling that dialog skips connecting. Otherwise the local server is started if it is
        /// not running, then the client connects; success is reported later through
        /// m_jabberClient_OnAuthenticate.
        /// </summary>
        private void Connect()
        {
            bool doConnect = true;

            // If we aren't remembering password, or we don't have one, ask first
            if (!m_config.GetBoolean("remember_password", true) || m_config.GetString("password") == null ||
                m_config.GetString("password") == "")
                doConnect = (ShowPreferenceDialog() == DialogResult.OK);

            if (doConnect)
            {
                // If we aren't currently running, start the server
                if (!m_jabberServer.Running)
                    m_jabberServer.Start();
                m_jabberClient.Connect();
            }
        }

        /// <summary>
        /// Returns whether the local server was running beforehand; m_config_OnChange uses that to
        /// reconnect only if the user was connected. It closes the client, stops the server only if
        /// running, and always stops the Facebook poller.
        /// </summary>
        private bool Disconnect()
        {
            bool ret = false;
            if (m_jabberServer != null)
                ret = m_jabberServer.Running;

            if (m_jabberClient != null)
                m_jabberClient.Close();
            if (m_jabberServer != null)
            {
                if (ret == true)
                    m_jabberServer.Stop();
            }

            m_facebookPoller.Stop();
            return ret;
        }

        /// <summary>
        /// Switches mode first so the target tab control is visible, then selects the everyone tab
        /// when itemNode is null, or finds or creates a tab for that peer. Debug and login still
        /// switch the pane but return null.
        /// </summary>
        private Control OpenTabForPeer(QuaderiaMode mode, RosterTreeEx.ItemNode itemNode)
        {
            SwitchToMode(mode);
            switch (mode)
            {
                case QuaderiaMode.chat:
                    if (itemNode == null)
                        return m_chatTabs.SelectEveryoneTab(true);
                    else
                        return m_chatTabs.FindOrGenerateTabForPeer(itemNode.JID, itemNode.Nickname, true);

                case QuaderiaMode.music:
                    if (itemNode == null)
                        return m_musicTabs.SelectEveryoneTab(true);
                    else
                        return m_musicTabs.FindOrGenerateTabForPeer(itemNode.JID, itemNode.Nickname, true, true);

                case QuaderiaMode.files:
                    if (itemNode == null)
                        return m_fileTabs.SelectEveryoneTab(true);
                    else
                        return m_fileTabs.FindOrGenerateTabForPeer(itemNode.JID, itemNode.Nickname, true, true);

                case QuaderiaMode.profiles:
                    if (itemNode == null)
                        return m_profileTabs.SelectEveryoneTab(true);
                    else
                        return m_profileTabs.FindOrGenerateTabForPeer(itemNode.JID, itemNode.Nickname, true);
            }
            return null;
        }

        #region SwitchToMode
        private delegate void SwitchToModeCallback(QuaderiaMode mode);
        /// <summary>
        /// The early return for an unchanged mode comes before the thread check, so a repeat call
        /// does nothing from any thread. Off the UI thread it re-enters through Invoke, dropping
        /// the call if the form is disposed. It hides every pane and clears every button, then
        /// shows only the pieces for the new mode, and records m_currMode last.
        /// </summary>
        internal void SwitchToMode(QuaderiaMode mode)
        {
            if (m_currMode == mode)
                return;

            if (this.InvokeRequired)
            {
                try
                {
                    Invoke(new SwitchToModeCallback(SwitchToMode), mode);
                }
                catch (ObjectDisposedException)
                {
                }
                return;
            }

            // Layout is suspended so the hide-everything then show-one pass lays out once instead
            // of after each change.
            SuspendLayout();

            // first hide everything and reset buttons
            m_chatTabs.Hide();
            m_musicTabs.Hide();
            m_fileTabs.Hide();
            m_profileTabs.Hide();
            m_debug.Hide();
            m_loginLink.Hide();
            m_chatButton.Checked = false;
            m_musicButton.Checked = false;
            m_filesButton.Checked = false;
            m_profilesButton.Checked = false;
            m_joinGroupButton.Visible = false;
            m_inviteFriendsButton.Visible = false;

            // Search is hidden by default; only files and music turn it back on, each with its own
            // hint.
            m_search.Visible = false;
            m_searchButton.Visible = false;
            m_searchLabel.Visible = false;

            switch (mode)
            {
                case QuaderiaMode.chat:
                    m_chatTabs.Show();
                    m_chatTabs.Focus();
                    m_chatButton.Checked = true;
                    m_joinGroupButton.Visible = true;
                    m_inviteFriendsButton.Visible = true;
                    break;

                case QuaderiaMode.files:
                    m_fileTabs.Show();
                    m_fileTabs.Focus();
                    m_filesButton.Checked = true;

                    // make search available
                    m_search.Visible = true;
                    m_searchButton.Visible = true;
                    m_searchLabel.Visible = true;
                    // Putting the gray hint back discards any query typed in the previous mode,
                    // since gray is what marks the box as empty.
                    m_search.ForeColor = SystemColors.GrayText;
                    m_search.Text = m_searchBlankText = "Type a partial file name";
                    break;

                case QuaderiaMode.music:
                    m_musicTabs.Show();
                    m_musicTabs.Focus();
                    m_musicButton.Checked = true;

                    // make search available
                    m_search.Visible = true;
                    m_searchButton.Visible = true;
                    m_searchLabel.Visible = true;
                    m_search.ForeColor = SystemColors.GrayText;
                    m_search.Text = m_searchBlankText = "Type a song name, artist, etc.";
                    break;

                case QuaderiaMode.profiles:
                    m_profileTabs.Show();
                    m_profileTabs.Focus();
                    m_profilesButton.Checked = true;
                    m_joinGroupButton.Visible = true;
                    m_inviteFriendsButton.Visible = true;
                    break;

                case QuaderiaMode.debug:
                    m_debug.Show();
                    m_debug.Focus();
                    break;

                case QuaderiaMode.login:
                    m_loginLink.Show();
                    m_loginLink.Focus();
                    break;
            }
            ResumeLayout();

            m_currMode = mode;
        }
        #endregion

        #region SwitchToStatus
        private delegate void SwitchToStatusCallback(StatusMode mode);
        /// <summary>
        /// Any status other than offline first pings Facebook and updates the configured user name
        /// to the one derived from the session; a Facebook or network failure aborts with the
        /// status unchanged. If the client is not yet authenticated it calls Connect and returns
        /// without recording the status; m_jabberClient_OnAuthenticate later resets the status to
        /// unknown and calls here again with online, and the presence is sent then.
        /// </summary>
        internal void SwitchToStatus(StatusMode mode)
        {
            if (m_currStatusMode == mode)
                return;
            
            if (this.InvokeRequired)
            {
                try
                {
                    Invoke(new SwitchToStatusCallback(SwitchToStatus), mode);
                }
                catch (ObjectDisposedException)
                {
                }
                return;
            }

            if (mode != StatusMode.offline)
            {
                try
                {
                    // verify facebook connection
                    m_facebookClient.Session_Ping();

                    // fix our user name
                    string savedUser = m_config.GetString("user");
                    // The user name is derived from the session's Facebook user ID, and config is
                    // written only when it differs from what is saved.
                    string newUser = RosterTreeEx.ConstructJIDFromFacebook(m_facebookClient.Session.UserID).User;
                    if (!savedUser.Equals(newUser))
                        m_config["user"] = newUser;
                }
                catch (FacebookException e)
                {
                    this.HandleFacebookException(e);
                    return;
                }
                catch (System.Net.WebException)
                {
                    // network error
                    return;
                }

                if (!m_jabberClient.IsAuthenticated)
                {
                    // no network connection so even though we've switched to online mode
                    // we need to Connect
                    Connect();
                    return;
                }
            }

            // After the switch, the status button, tray tooltip and tray icon all mirror the
            // chosen menu item.
            ToolStripMenuItem newSelectedStatusMenu = null;

            switch (mode)
            {
                case StatusMode.online:
                    newSelectedStatusMenu = m_menuStatusOnline;
                    // PresenceType.available tells SendPresence to leave the type unset, so a plain
                    // available presence goes out.
                    SendPresence(PresenceType.available, null, null, 0);
                    break;
                case StatusMode.chatty:
                    newSelectedStatusMenu = m_menuStatusChatty;
                    SendPresence(PresenceType.available, "Not Busy", "chat", 0);
                    break;
                case StatusMode.away:
                    newSelectedStatusMenu = m_menuStatusAway;
                    SendPresence(PresenceType.available, "Away", "away", 0);
                    break;
                case StatusMode.dnd:
                    newSelectedStatusMenu = m_menuStatusDND;
                    SendPresence(PresenceType.available, "Do Not Disturb", "dnd", 0);
                    break;
                case StatusMode.invisible:
                    newSelectedStatusMenu = m_menuStatusInvisible;
                    // Invisible sends an invisible-typed presence that still carries Away text and
                    // the away show value.
                    SendPresence(PresenceType.invisible, "Away", "away", 0);
                    break;
                case StatusMode.offline:
                    newSelectedStatusMenu = m_menuStatusOffline;
                    // Going offline skips the Facebook ping and the authentication check above and
                    // goes straight to Disconnect.
                    Disconnect();
                    break;
            }

            if (newSelectedStatusMenu != null)
            {
                m_statusButton.Image = newSelectedStatusMenu.Image;
                m_statusButton.Text = newSelectedStatusMenu.Text;
                // For example, choosing Do Not Disturb gives the tooltip "Quaderia - Do Not
                // Disturb".
                m_notifyIcon.Text = m_notifyIconText + " - " + newSelectedStatusMenu.Text;
                if (newSelectedStatusMenu == m_menuStatusOffline)
                    m_notifyIcon.Icon = Properties.Resources.Offline;
                else
                    m_notifyIcon.Icon = Properties.Resources.Online;
            }
            // Recorded on every path that reaches here, including offline when there was nothing
            // to close.
            m_currStatusMode = mode;
        }
        #endregion

        #region SendPresence
        /// <summary>
        /// Does nothing before authentication, so a status chosen earlier reaches peers only when
        /// SwitchToStatus runs again after login. Null status or show leaves that element out, and
        /// the priority is always written as text, e.g. 0 becomes "0".
        /// </summary>
        private void SendPresence(PresenceType t, string status, string show, int priority)
        {
            if (!m_jabberClient.IsAuthenticated)
                return;
            Presence p = new Presence(m_jabberClient.Document);
            if (status != null)
                p.Status = status;
            if (t != PresenceType.available)
                p.Type = t;
            if (show != null)
                p.Show = show;
            p.Priority = priority.ToString();
            // Each presence carries an QuaderiaPresence child with Version "1" and Local false,
            // alongside the standard status, show and priority.
            QuaderiaPresence rp = new QuaderiaPresence(p.OwnerDocument);
            rp.Version = "1";
            rp.Local = false;
            p.AppendChild(rp);
            m_jabberClient.Write(p);
        }
        #endregion

        /// <summary>
        /// Gray text means the hint is showing, so the query sent is the empty string rather than
        /// the hint; only files and music modes search, and any other mode does nothing.
        /// </summary>
        private void PerformCurrentSearch()
        {
            string queryStr = (m_search.ForeColor == SystemColors.GrayText) ? "" : m_search.Text;
            switch (m_currMode)
            {
                case QuaderiaMode.files:
                    m_fileTabs.Search(queryStr);
                    break;
                case QuaderiaMode.music:
                    m_musicTabs.Search(queryStr);
                    break;
            }
        }

        private void UpdateMoveToGroupList()
        {
            m_rosterMenuMoveToGroup.DropDownItems.Clear();
        }

        #endregion

        #region Events

        #region Menu

        private void options_Click(object sender, EventArgs e)
        {
            ShowPreferenceDialog();
        }

        private void open_Click(object sender, EventArgs e)
        {
            // After restoring, Main_Resize swaps the tray menu from Open to Close to match the
            // window's new visibility.
            m_notifyIcon.RestoreFromTray(this.Handle);
            Main_Resize(sender, e);
        }

        private void minimize_Click(object sender, EventArgs e)
        {
            m_notifyIcon.MinimizeToTray(this.Handle);
            Main_Resize(sender, e);
        }

        private void exit_Click(object sender, EventArgs e)
        {
            // Setting the flag first lets Main_FormClosing run its full cleanup instead of
            // cancelling the close.
            m_forceExit = true;
            Application.Exit();
        }

        private void undo_Click(object sender, EventArgs e)
        {
            // Edit commands act only in chat mode and only on the selected chat tab; with no tab
            // selected they do nothing.
            if (m_currMode != QuaderiaMode.chat)
                return;

            ChatControl chatControl = m_chatTabs.SelectedChat;
            if (chatControl != null)
            {
                chatControl.ComposeBox.Undo();
                chatControl.ComposeBox.Select();
            }
        }

        private void redo_Click(object sender, EventArgs e)
        {
            if (m_currMode != QuaderiaMode.chat)
                return;

            ChatControl chatControl = m_chatTabs.SelectedChat;
            if (chatControl != null)
            {
                chatControl.ComposeBox.Redo();
                chatControl.ComposeBox.Select();
            }
        }

        private void copy_Click(object sender, EventArgs e)
        {
            if (m_currMode != QuaderiaMode.chat)
                return;

            ChatControl chatControl = m_chatTabs.SelectedChat;
            if (chatControl != null)
            {
                chatControl.SelectedRichTextBox.Copy();
                m_statusLabel.Text = "Copied text to clipboard.";
            }
        }

        private void cut_Click(object sender, EventArgs e)
        {
            if (m_currMode != QuaderiaMode.chat)
                return;

            ChatControl chatControl = m_chatTabs.SelectedChat;
            if (chatControl != null)
            {
                // Only the compose box is edited here, so Cut removes text there; in any other box
                // of the chat it copies instead and shows the same status message.
                RichTextBox box = chatControl.SelectedRichTextBox;
                if (box == chatControl.ComposeBox)
                    box.Cut();
                else
                    box.Copy();
                m_statusLabel.Text = "Copied text to clipboard.";
            }
        }

        private void paste_Click(object sender, EventArgs e)
        {
            if (m_currMode != QuaderiaMode.chat)
                return;

            ChatControl chatControl = m_chatTabs.SelectedChat;
            if (chatControl != null)
            {
                // Paste always goes into the compose box, whichever box of the chat has focus, and
                // focus moves there afterwards.
                chatControl.ComposeBox.Paste();
                chatControl.ComposeBox.Select();
                m_statusLabel.Text = "Pasted text from clipboard.";
            }
        }

        private void selectAll_Click(object sender, EventArgs e)
        {
            if (m_currMode != QuaderiaMode.chat)
                return;

            ChatControl chatControl = m_chatTabs.SelectedChat;
            if (chatControl != null)
                chatControl.SelectedRichTextBox.SelectAll();
        }

        private void about_Click(object sender, EventArgs e)
        {
            AboutBox aboutBox = new AboutBox();
            aboutBox.ShowDialog();
        }

        private void faq_Click(object sender, EventArgs e)
        {
            // Opens the help page in the browser.
            FacebookUtils.LaunchBrowser("http://www.peershare.example/help/faq/");
        }

        private void joinGroup_Click(object sender, EventArgs e)
        {
            FacebookUtils.LaunchBrowser(ProfileSummControl.FACEBOOK_QUADERIA_GROUP_URL);
        }

        private void inviteFriends_Click(object sender, EventArgs e)
        {
            FacebookUtils.LaunchBrowser(ProfileSummControl.FACEBOOK_INVITE_FRIENDS_URL);
        }

        private void statusOnline_Click(object sender, EventArgs e)
        {
            // Menu, status bar and tray items all route here; in the File menu, Connect shares
            // this online handler and Disconnect shares the offline one.
            SwitchToStatus(StatusMode.online);
        }

        private void statusChatty_Click(object sender, EventArgs e)
        {
            SwitchToStatus(StatusMode.chatty);
        }

        private void statusAway_Click(object sender, EventArgs e)
        {
            SwitchToStatus(StatusMode.away);
        }

        private void statusDND_Click(object sender, EventArgs e)
        {
            SwitchToStatus(StatusMode.dnd);
        }

        private void statusInvisible_Click(object sender, EventArgs e)
        {
            SwitchToStatus(StatusMode.invisible);
        }

        private void statusOffline_Click(object sender, EventArgs e)
        {
            SwitchToStatus(StatusMode.offline);
        }

        private void debug_Click(object sender, EventArgs e)
        {
            SwitchToMode(QuaderiaMode.debug);
        }

        #endregion

        #region Main

        private void Main_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs once, at the first display. With no settings file it shows the setup wizard, and
        /// cancelling the wizard exits. It then runs the upgrade check with the saved Facebook user
        /// ID, and finally login_start (default true) chooses between going online and showing the
        /// login pane.
        /// </summary>
        private void Main_Shown(object sender, EventArgs e)
        {
            // Mono raises Resize while the form is still hidden: set the tray menu for the shown window.
            Main_Resize(sender, e);

            // bring up setup wizard if we need to configure defaults

            bool configFileExists = System.IO.File.Exists(QuaderiaConfig.RootConfigDir + "Settings\\settings.xml");
            if (configFileExists == false)
            {
                InitialWizard initWiz = new InitialWizard();
                initWiz.Config = m_config;
                initWiz.ShowDialog();

                if (initWiz.WizardWasCanceled)
                {
                    // Application.Exit closes the form with a reason other than a user close, so
                    // Main_FormClosing does not turn it into a tray minimize; the return keeps the
                    // upgrade check and connect from running during shutdown.
                    Application.Exit();
                    return;
                }
            }

            // update?
            bool exitingForUpgrade = m_upgradeCheck.Run(m_config.FacebookSession.UserID);
            // When the upgrade check ends this copy, the automatic connect below is skipped for
            // this start.
            if (exitingForUpgrade)
                return;

            // connect to Jabber server?
            bool connect = m_config.GetBoolean("login_start", true);
            if (connect)
                this.SwitchToStatus(StatusMode.online);
            else
                this.SwitchToMode(QuaderiaMode.login);
        }

        private void Main_Deactivate(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// After the user returns from the browser login, it shows profiles if already
        /// authenticated, or else retries going online, which pings Facebook again with the new
        /// session.
        /// </summary>
        private void Main_Activated(object sender, EventArgs e)
        {
            if (m_requestingFacebookAuth)
            {
                m_requestingFacebookAuth = false;
                if (m_jabberClient.IsAuthenticated)
                    this.SwitchToMode(QuaderiaMode.profiles);
                else
                    this.SwitchToStatus(StatusMode.online);
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Publishes the native window handle through Program.g_sharedMemory as soon as the
            // handle exists.
            Program.g_sharedMemory.WriteHandle(this.Handle);
        }

        private void Main_Resize(object sender, EventArgs e)
        {
            // The tray menu offers Open when hidden and Close when shown. The handler is called right
            // after tray minimize and restore, so it reads the new state.
            bool hidden = !this.Visible;
            m_notifyOpen.Visible = hidden;
            m_notifyMinimize.Visible = !hidden;
        }

        /// <summary>
        /// A user close, such as the title-bar button, hides to the tray unless Exit set
        /// m_forceExit; any other close reason falls through to cleanup. Disconnect runs before the
        /// server is nulled because it reads the server's Running state, and the Facebook session
        /// is saved last.
        /// </summary>
        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!m_forceExit && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                minimize_Click(sender, e);
                return;
            }
            this.Disconnect();
            m_jabberServer.Dispose();
            // With the server null, m_config_OnChange skips all reconnect logic for any config
            // change raised during or after shutdown.
            m_jabberServer = null;
            this.StopAlertFlash();

            m_config.SaveFacebookSession();
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // On suspend it goes offline; on resume it goes online again, which repeats the
            // Facebook ping and reconnects through Connect.
            if (e.Mode == PowerModes.Suspend)
            {
                this.SwitchToStatus(StatusMode.offline);
            }
            else if (e.Mode == PowerModes.Resume)
            {
                this.SwitchToStatus(StatusMode.online);
                return;
            }
        }

        #endregion

        #region Timers

        private delegate void FlashAlertCallback(Object state);
        /// <summary>
        /// Each tick toggles one thing. When the window is hidden it swaps the tray icon, e.g. tick
        /// 1 saves the Online icon and shows the app icon, and tick 2 at 500 ms restores it. When
        /// the window is visible but not in chat mode it toggles the chat button. Once the window
        /// is visible in chat mode it stops flashing.
        /// </summary>
        private void m_timer_FlashAlert(Object state)
        {
            if (this.InvokeRequired)
            {
                try
                {
                    Invoke(new FlashAlertCallback(m_timer_FlashAlert), state);
                }
                catch (ObjectDisposedException)
                {
                }
                return;
            }

            // This is the same lock taken by StartAlertFlash and StopAlertFlash, so a stop cannot
            // interleave with a swap and lose the saved icon. StopAlertFlash is called while
            // holding it, which works because Monitor locks can be re-entered by the same thread.
            lock (m_alertFlashTimer)
            {
                if (!this.Visible)
                {
                    if (m_iconFlashSavedIcon != null)
                    {
                        m_notifyIcon.Icon = m_iconFlashSavedIcon;
                        m_iconFlashSavedIcon = null;
                    }
                    else
                    {
                        m_iconFlashSavedIcon = m_notifyIcon.Icon;
                        m_notifyIcon.Icon = Properties.Resources.Quaderia;
                    }
                }
                else if (m_currMode != QuaderiaMode.chat)
                    m_chatButton.Checked = !m_chatButton.Checked;
                else
                    this.StopAlertFlash();
            }
        }

        #endregion

        #region Networking

        /// <summary>
        /// Compares nine settings with what the client and server currently hold; if any differs,
        /// it disconnects, applies all the new values, and reconnects only if the server had been
        /// running. Missing ports read as 0 and plaintext defaults to true.
        /// </summary>
        private void m_config_OnChange(object sender, EventArgs e)
        {
            if (m_jabberClient != null && m_jabberServer != null)
            {
                string newNetworkHost = m_config.GetString("network_host");
                string newAuthHost = m_config.GetString("auth_host");
                string newTo = m_config.GetString("to");
                int newPort = m_config.GetInt32("port", 0);
                int newAuthPort = m_config.GetInt32("auth_port", 0);
                int newXmppPort = m_config.GetInt32("xmpp_port", 0);
                string newUser = m_config.GetString("user");
                string newPassword = m_config.GetString("password");
                bool newPlaintext = m_config.GetBoolean("plaintext", true);

                string currNetworkHost = m_jabberClient["network_host"] as string;
                string currAuthHost = m_jabberServer["auth_host"] as string;
                string currTo = m_jabberClient["to"] as string;
                // These casts assume the client and server indexers hold int and bool values for
                // these keys.
                int currPort = (int)m_jabberClient["port"];
                int currAuthPort = (int)m_jabberServer["auth_port"];
                int currXmppPort = (int)m_jabberServer["xmpp_port"];
                string currUser = m_jabberClient["user"] as string;
                string currPassword = m_jabberClient["password"] as string;
                bool currPlaintext = (bool)m_jabberClient["plaintext"];

                if (newNetworkHost != currNetworkHost || newAuthHost != currAuthHost || newTo != currTo ||
                    newPort != currPort || newAuthPort != currAuthPort || newXmppPort != currXmppPort ||
                    newUser != currUser || newPassword != currPassword || newPlaintext != currPlaintext)
                {
                    bool reconnect = Disconnect();

                    m_jabberClient["network_host"] = newNetworkHost;
                    m_jabberClient["to"] = newTo;
                    m_jabberClient["port"] = newPort;
                    m_jabberClient["user"] = newUser;
                    m_jabberClient["password"] = newPassword;
                    m_jabberClient["plaintext"] = newPlaintext;

                    // The server's Server property takes the same "to" value the client is given.
                    m_jabberServer.Server = newTo;
                    m_jabberServer["auth_host"] = newAuthHost;
                    m_jabberServer["auth_port"] = newAuthPort;
                    m_jabberServer["port"] = newPort;
                    m_jabberServer["xmpp_port"] = newXmppPort;

                    if (reconnect)
                        Connect();
                }
            }
        }

        #endregion

        #region Mode switching

        private void m_chatButton_Click(object sender, EventArgs e)
        {
            SwitchToMode(QuaderiaMode.chat);
        }

        private void m_musicButton_Click(object sender, EventArgs e)
        {
            SwitchToMode(QuaderiaMode.music);
        }

        private void m_filesButton_Click(object sender, EventArgs e)
        {
            SwitchToMode(QuaderiaMode.files);
        }

        private void m_profilesButton_Click(object sender, EventArgs e)
        {
            SwitchToMode(QuaderiaMode.profiles);
        }

        #endregion

        #region m_jabberClient

        private void m_jabberClient_OnStreamInit(object sender, jabber.protocol.ElementStream stream)
        {
            // Runs each time a stream starts, so ServerFactory is registered again on the new
            // stream after every reconnect.
            stream.AddFactory(new ServerFactory());
        }

        private void m_jabberClient_OnAuthenticate(object sender)
        {
            SwitchToMode(QuaderiaMode.profiles);
            m_currStatusMode = StatusMode.unknown; // also after a reconnect, when the status is still online
            SwitchToStatus(StatusMode.online);
            m_facebookPoller.Start();

            // /minimize is honored only on the first successful authentication; later logins leave
            // the window as it is.
            if (!m_didAutoMinimize)
            {
                string[] args = System.Environment.GetCommandLineArgs();
                foreach (string s in args)
                {
                    if (s == "/minimize")
                    {
                        minimize_Click(sender, new EventArgs());
                        m_didAutoMinimize = true;
                        break;
                    }
                }
            }
        }

        private void m_jabberClient_OnAuthError(object sender, IQ iq)
        {
            // Shows the full text of the failing IQ in the message.
            MessageBox.Show("Login to the server failed: " + iq.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #endregion


        #region Search

        private void m_splitContainer_DoubleClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The first focus while the hint is showing clears the box and switches to normal text
        /// colour; if real text is already there, it arms select-all for the click that gave it
        /// focus.
        /// </summary>
        private void m_search_Enter(object sender, EventArgs e)
        {
            m_searchSelectAll = false;

            if (m_search.ForeColor == SystemColors.GrayText)
            {
                m_search.ForeColor = SystemColors.WindowText;
                m_search.Text = "";
            }
            else
                m_searchSelectAll = true;
        }

        private void m_search_Click(object sender, EventArgs e)
        {
            if (m_searchSelectAll)
            {
                m_search.SelectAll();
                m_searchSelectAll = false;
            }
        }

        private void m_search_Leave(object sender, EventArgs e)
        {
            // An emptied box gets the gray hint back, which PerformCurrentSearch then reads as an
            // empty query.
            if (m_search.Text == "")
            {
                m_search.ForeColor = SystemColors.GrayText;
                m_search.Text = m_searchBlankText;
            }
        }

        private void m_notifyIcon_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking the tray icon toggles between restoring and hiding to the tray.
            if (!this.Visible)
                open_Click(sender, e);
            else
                minimize_Click(sender, e);
        }

        private void m_search_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only the Enter key searches, and only once authenticated; the Go button path has no
            // authentication check.
            if (e.KeyChar != (char)Keys.Enter)
                return;
            if (!m_jabberClient.IsAuthenticated)
                return;
            this.PerformCurrentSearch();
        }

        private void m_searchButton_Click(object sender, EventArgs e)
        {
            this.PerformCurrentSearch();
        }

        #endregion

        #region Roster node events
        /// <summary>
        /// A right-click selects the node first, so the menu handlers, which read SelectedNode, act
        /// on it. Item nodes get the peer menu with music and files enabled only for local peers,
        /// group nodes get the group menu, and other nodes get no menu.
        /// </summary>
        private void m_roster_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                m_roster.SelectedNode = e.Node;
                if (e.Node is RosterTreeEx.ItemNode)
                {
                    RosterTreeEx.ItemNode itemNode = (RosterTreeEx.ItemNode)e.Node;

                    // build up the move to group sub menu
                    UpdateMoveToGroupList();

                    // enable and disable certain menus
                    m_rosterMenuMusic.Enabled = itemNode.IsLocal;
                    m_rosterMenuFiles.Enabled = itemNode.IsLocal;

                    // show menu
                    m_rosterMenu.Show(m_roster, new System.Drawing.Point(e.X, e.Y));
                }
                else if (e.Node is RosterTreeEx.GroupNode)
                    m_rosterGroupMenu.Show(m_roster, new System.Drawing.Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// Opens a tab in the current mode, with two exceptions: profiles mode always opens chat,
        /// and music or files for a non-local peer fall back to chat, matching the context menu
        /// where those entries are disabled for such peers. Debug, login and unknown modes ignore
        /// the double-click.
        /// </summary>
        private void m_roster_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            RosterTreeEx.ItemNode itemNode = e.Node as RosterTreeEx.ItemNode;
            if (itemNode == null)
                return;

            if (m_currMode == QuaderiaMode.debug || m_currMode == QuaderiaMode.login || m_currMode == QuaderiaMode.unknown)
                return;

            QuaderiaMode mode = m_currMode;
            if (mode == QuaderiaMode.profiles || (!itemNode.IsLocal && (mode == QuaderiaMode.music || mode == QuaderiaMode.files)))
                mode = QuaderiaMode.chat;

            OpenTabForPeer(mode, itemNode);
        }

        private void m_rosterMenuChat_Click(object sender, EventArgs e)
        {
            RosterTreeEx.ItemNode itemNode = m_roster.SelectedNode as RosterTreeEx.ItemNode;
            if (itemNode == null)
                return;

            OpenTabForPeer(QuaderiaMode.chat, itemNode);
        }

        private void m_rosterMenuMusic_Click(object sender, EventArgs e)
        {
            RosterTreeEx.ItemNode itemNode = m_roster.SelectedNode as RosterTreeEx.ItemNode;
            if (itemNode == null)
                return;

            OpenTabForPeer(QuaderiaMode.music, itemNode);
        }

        private void m_rosterMenuFiles_Click(object sender, EventArgs e)
        {
            RosterTreeEx.ItemNode itemNode = m_roster.SelectedNode as RosterTreeEx.ItemNode;
            if (itemNode == null)
                return;

            OpenTabForPeer(QuaderiaMode.files, itemNode);
        }

        private void m_rosterMenuProfile_Click(object sender, EventArgs e)
        {
            RosterTreeEx.ItemNode itemNode = m_roster.SelectedNode as RosterTreeEx.ItemNode;
            if (itemNode == null)
                return;

            OpenTabForPeer(QuaderiaMode.profiles, itemNode);
        }

        private void m_rosterMenuRename_Click(object sender, EventArgs e)
        {
            RosterTreeEx.ItemNode itemNode = m_roster.SelectedNode as RosterTreeEx.ItemNode;
            if (itemNode == null)
                return;

            // AllowNextEdit lets the tree accept the label edit that BeginNicknameEdit starts.
            m_roster.AllowNextEdit = true;
            itemNode.BeginNicknameEdit();
        }

        private void m_rosterMenuRemove_Click(object sender, EventArgs e)
        {
            RosterTreeEx.ItemNode itemNode = m_roster.SelectedNode as RosterTreeEx.ItemNode;
            if (itemNode == null)
                return;
            // Removal is delegated to the roster tree for the selected item node.
            m_roster.RemoveFriend(itemNode);
        }

        private void m_rosterMenuMoveToGroup_Click(object sender, EventArgs e)
        {
            // The clicked submenu item's Tag carries the target group node; if the sender,
            // selection or tag is of another type, nothing happens.
            ToolStripMenuItem groupMenu = sender as ToolStripMenuItem;
            if (groupMenu == null)
                return;

            RosterTreeEx.ItemNode itemNode = m_roster.SelectedNode as RosterTreeEx.ItemNode;
            RosterTreeEx.GroupNode groupNode = groupMenu.Tag as RosterTreeEx.GroupNode;

            if (itemNode == null || groupNode == null)
                return;

            m_roster.MoveToGroup(itemNode, groupNode.GroupName, groupNode.IsUnfiled);
        }

        /// <summary>
        /// Moves the selected peer into a new group named in the dialog, always as a named group
        /// rather than the unfiled one; cancelling leaves it unchanged.
        /// </summary>
        private void m_rosterMenuCreateGroup_Click(object sender, EventArgs e)
        {
            RosterTreeEx.ItemNode itemNode = m_roster.SelectedNode as RosterTreeEx.ItemNode;
            if (itemNode == null)
                return;

            // display create group dialog
            NewGroup newGroup = new NewGroup();
            if (newGroup.ShowDialog() == DialogResult.OK)
                m_roster.MoveToGroup(itemNode, newGroup.GroupName, false);
        }

        private void m_rosterGroupMenuChat_Click(object sender, EventArgs e)
        {
            // Opens the everyone chat tab; the selected group node is not passed on.
            OpenTabForPeer(QuaderiaMode.chat, null);
        }

        private void m_rosterGroupMenuRename_Click(object sender, EventArgs e)
        {
            RosterTreeEx.GroupNode groupNode = m_roster.SelectedNode as RosterTreeEx.GroupNode;
            if (groupNode == null)
                return;

            m_roster.AllowNextEdit = true;
            groupNode.BeginGroupNameEdit();
        }

        #endregion 

        #region m_notifyIcon

        /// <summary>
        /// A click runs the alert's action, then advances the queue exactly as a timeout does.
        /// </summary>
        private void m_notifyIcon_BalloonClick(object sender, EventArgs e)
        {
            if (m_notifyIconAlert != null)
                m_notifyIconAlert.ExecuteAction();
            m_notifyIcon_BalloonTimeout(sender, e);
        }

        private void m_notifyIcon_BalloonHide(object sender, EventArgs e)
        {
            // A hidden balloon is treated as timed out, so the queue keeps moving.
            m_notifyIcon_BalloonTimeout(sender, e);
        }

        private void m_notifyIcon_BalloonTimeout(object sender, EventArgs e)
        {
            m_notifyIconAlert = null;
            ShowNextBalloonMsg();
        }

        /// <summary>
        /// Shows a balloon only when none is up. For example, with three alerts queued, the first
        /// shows now and each timeout, hide or click shows the next. A null alert that was queued
        /// leaves the slot empty, and the queue then waits for the next AddAlert.
        /// </summary>
        private void ShowNextBalloonMsg()
        {
            if ((m_notifyIconAlert == null) && m_notifyIconAlertQueue.Count > 0)
            {
                m_notifyIconAlert = m_notifyIconAlertQueue.Dequeue();
                if (m_notifyIconAlert != null)
                    m_notifyIcon.ShowBalloon(BalloonIconStyle.Info, m_notifyIconAlert.Message, "Quaderia Alert", NOTIFY_ALERT_TIMEOUT_MS);
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Starts the Facebook auth steps, which the link text says open a web browser. The flag is
        /// set only when this returns without an exception, so Main_Activated resumes only after a
        /// successful start; a network error is ignored.
        /// </summary>
        private void m_loginLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                m_facebookClient.Auth_DoSteps(true);
                m_requestingFacebookAuth = true;
            }
            catch (FacebookException err)
            {
                this.HandleFacebookException(err);
            }
            catch (System.Net.WebException)
            {
                // network error
            }
        }
    }
}
