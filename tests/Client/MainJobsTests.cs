using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using facebook;
using FacebookStandIn;
using jabber;
using Quaderia.Client;
using Quaderia.Gui;
using Xunit;

namespace Quaderia.Tests.Client
{
    /// <summary>
    /// The client's jobs through Main as the program joins the parts, under Xvfb: each user a Main of
    /// its own config home (read at construction) with a Facebook session from the stand-in, its own
    /// local server on free ports logging in to prosody (test.sh), and a Bonjour folder of each test's
    /// own, so that two Mains in this process see each other as near.
    /// </summary>
    [Collection("Facebook stand-in")]
    public class MainJobsTests : IDisposable
    {
        const string ApiKey = "YOUR_FACEBOOK_API_KEY";
        const string Secret = "YOUR_FACEBOOK_SECRET";
        const string Domain = "quaderia.example";
        const string Alice = "fa_1001@" + Domain;
        const string Bob = "fa_1002@" + Domain;
        const int WaitMs = 20000;

        string m_tmp;
        string m_dataFile;
        FacebookServer m_facebook;
        List<ClientConfigHome> m_homes = new List<ClientConfigHome>();
        List<Main> m_mains = new List<Main>();

        public MainJobsTests()
        {
            m_tmp = Path.Combine(Path.GetTempPath(), "main-jobs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_tmp);
            m_dataFile = Path.Combine(m_tmp, "data.xml");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml"), m_dataFile);
            m_facebook = new FacebookServer(m_dataFile, 0);
            m_facebook.Start();
            Environment.SetEnvironmentVariable("QUADERIA_FACEBOOK_API", m_facebook.BaseUrl);
            Environment.SetEnvironmentVariable("QUADERIA_FACEBOOK_WWW", m_facebook.BaseUrl);
            Environment.SetEnvironmentVariable("QUADERIA_BONJOUR_DIR", Path.Combine(m_tmp, "bonjour"));
            Environment.SetEnvironmentVariable("QUADERIA_UPDATE_SERVER", "http://127.0.0.1:" + FreePort());
        }

        public void Dispose()
        {
            // as Main_FormClosing does at a real exit: client and server closed and alert flashing
            // stopped; what the network threads post is handled while the windows are there
            Pump(200);
            foreach (Main main in m_mains)
            {
                main.SwitchToStatus(StatusMode.offline);
                main.Client.Close();
                main.Server.Dispose();
                main.StopAlertFlash();
            }
            Pump(200);
            foreach (Main main in m_mains)
                main.Dispose();
            for (int i = m_homes.Count - 1; i >= 0; i--)
                m_homes[i].Dispose();
            m_facebook.Stop();
            Environment.SetEnvironmentVariable("QUADERIA_FACEBOOK_API", null);
            Environment.SetEnvironmentVariable("QUADERIA_FACEBOOK_WWW", null);
            Environment.SetEnvironmentVariable("QUADERIA_BONJOUR_DIR", null);
            Environment.SetEnvironmentVariable("QUADERIA_UPDATE_SERVER", null);
            try { Directory.Delete(m_tmp, true); }
            catch (Exception) { }
        }

        #region Helpers

        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static void Pump(int ms)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(ms);
            while (DateTime.UtcNow < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Pumps the window loop until the condition holds; fails after the wait.
        /// </summary>
        static void WaitUntil(Func<bool> condition, string what)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(WaitMs);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "waited in vain for " + what);
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// The Facebook login the user does once (login link, login page), as the session it leaves.
        /// </summary>
        FacebookSession FacebookLogin(string email)
        {
            FacebookRestClient client = new FacebookRestClient(ApiKey, Secret, new FacebookSession());
            client.Auth_DoSteps(false);
            using (WebClient browser = new WebClient())
            {
                NameValueCollection form = new NameValueCollection();
                form["api_key"] = ApiKey;
                form["auth_token"] = client.Session.AuthToken;
                form["email"] = email;
                browser.UploadValues(m_facebook.BaseUrl + "/login.php", form);
            }
            client.Session_Ping();
            return client.Session;
        }

        /// <summary>
        /// A fresh config home with settings pointing at this machine (and the given ones); its
        /// Settings folder.
        /// </summary>
        string NewHome(string moreSettings)
        {
            ClientConfigHome home = new ClientConfigHome();
            m_homes.Add(home);
            string settings = Path.Combine(home.Dir, "Quaderia", "Quaderia Client", "Settings");
            Directory.CreateDirectory(settings);
            File.WriteAllText(Path.Combine(settings, "settings.xml"), "<settings>" +
                "<network_host>127.0.0.1</network_host><port>" + FreePort() + "</port>" +
                "<xmpp_port>" + FreePort() + "</xmpp_port><auth_host>127.0.0.1</auth_host>" +
                "<auth_port>5222</auth_port><to>" + Domain + "</to><windows_start>False</windows_start>" +
                moreSettings + "</settings>");
            return settings;
        }

        /// <summary>
        /// A Main of a fresh config home for the user, with a Facebook session and "name/Files" and
        /// "name/Music" shared, shown and left to go online on its own.
        /// </summary>
        Main StartUser(string name, string email)
        {
            FacebookSession session = FacebookLogin(email);
            string files = Path.Combine(m_tmp, name, "Files");
            string music = Path.Combine(m_tmp, name, "Music");
            string downloads = Path.Combine(m_tmp, name, "Downloads");
            Directory.CreateDirectory(files);
            Directory.CreateDirectory(music);
            Directory.CreateDirectory(downloads);
            string settings = NewHome("<user>fa_" + session.UserID + "</user><download_dir>" + downloads + "</download_dir>");
            File.WriteAllText(Path.Combine(settings, "facebook.xml"), "<facebook><secret>" + session.Secret +
                "</secret><uid>" + session.UserID + "</uid><auth_token>" + session.AuthToken +
                "</auth_token><session_key>" + session.SessionKey + "</session_key></facebook>");
            File.WriteAllText(Path.Combine(settings, "fileIncludes.xml"),
                "<includes><enabled>True</enabled><paths><dir>" + files + "</dir></paths></includes>");
            File.WriteAllText(Path.Combine(settings, "musicIncludes.xml"),
                "<includes><enabled>True</enabled><paths><dir>" + music + "</dir></paths></includes>");

            Main main = new Main();
            m_mains.Add(main);
            main.Show();
            WaitUntil(() => main.Client.IsAuthenticated && Item(main, "m_status", "m_statusButton").Text == "Online", name + " online");
            return main;
        }

        static RosterTreeEx.ItemNode Node(Main main, string bareJid)
        {
            foreach (TreeNode n in main.Roster.Nodes.Find(bareJid, true))
            {
                if (n is RosterTreeEx.ItemNode)
                    return (RosterTreeEx.ItemNode)n;
            }
            return null;
        }

        static bool ShownNear(Main main, string bareJid)
        {
            foreach (TreeNode n in main.Roster.Nodes.Find(bareJid, true))
            {
                RosterTreeEx.GroupNode group = n.Parent as RosterTreeEx.GroupNode;
                if (n is RosterTreeEx.ItemNode && ((RosterTreeEx.ItemNode)n).IsLocal && group != null && group.IsNear)
                    return true;
            }
            return false;
        }

        static T Find<T>(Control root, string name) where T : class
        {
            foreach (Control c in root.Controls.Find(name, true))
            {
                if (c is T)
                    return c as T;
            }
            return null;
        }

        /// <summary>
        /// What the window system does on a user's click or on activating the window.
        /// </summary>
        static void Raise(Control c, string onEvent, EventArgs e)
        {
            c.GetType().GetMethod(onEvent, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
                null, new Type[] { e.GetType() }, null).Invoke(c, new object[] { e });
        }

        static ToolStripItem Item(Control root, string strip, string item)
        {
            return Find<ToolStrip>(root, strip).Items.Find(item, true)[0];
        }

        static void ChooseStatus(Main main, string menuItem)
        {
            ToolStripDropDownButton button = (ToolStripDropDownButton)Item(main, "m_status", "m_statusButton");
            button.DropDownItems[menuItem].PerformClick();
        }

        static void Send(ChatControl chat, string text)
        {
            chat.ComposeBox.Text = text;
            Item(chat, "m_chatActions", "m_sendButton").PerformClick();
        }

        static bool Shows(ChatControl chat, string text)
        {
            return chat != null && chat.ConverseBox.Text.Contains(text);
        }

        #endregion

        [Fact]
        public void StartWithFacebookSession_GoesOnlineWithSelfAndFriends_ThenOffline()
        {
            Main alice = StartUser("alice", "alice@example.com");

            Assert.Equal(QuaderiaMode.profiles, alice.CurrentMode);
            Assert.True(alice.Server.Running);
            Assert.Equal(Alice, alice.Server.UserJID.Bare);
            // the user and the Facebook friends, with their Facebook profiles
            WaitUntil(() => Node(alice, Alice) != null && Node(alice, Alice).FacebookUser != null &&
                Node(alice, Bob) != null && Node(alice, Bob).FacebookUser != null &&
                Node(alice, "fa_1003@" + Domain) != null, "the roster from Facebook");
            Assert.True(Node(alice, Alice).IsSelf);
            Assert.Equal("Alice Archer", Node(alice, Alice).Nickname);
            Assert.True(Node(alice, Bob).IsFriend);
            Assert.False(Node(alice, Bob).IsLocal);
            Assert.Equal("Bob Baker", Node(alice, Bob).FacebookUser.Name);
            Assert.Null(Node(alice, "fa_1004@" + Domain));

            ChooseStatus(alice, "m_menuStatusOffline");

            Assert.Equal("Offline", Item(alice, "m_status", "m_statusButton").Text);
            Assert.False(alice.Server.Running);
            WaitUntil(() => !alice.Client.IsAuthenticated, "the disconnect");
        }

        [Fact]
        public void TwoUsersNear_ChatOneToOneAndWithEveryone_SeeStatusAndLeaving()
        {
            Main alice = StartUser("alice", "alice@example.com");
            Main bob = StartUser("bob", "bob@example.com");
            WaitUntil(() => ShownNear(alice, Bob) && ShownNear(bob, Alice), "each near the other");
            Assert.True(Node(bob, Alice).IsFriend);

            // one to one: Alice's chat tab for Bob, Bob's tab for Alice opens with the message
            ChatControl toBob = (ChatControl)alice.SwitchToModeAndOpenTabForPeer(QuaderiaMode.chat, new JID(Bob));
            Assert.Equal(QuaderiaMode.chat, alice.CurrentMode);
            Send(toBob, "hello bob");
            Assert.True(Shows(toBob, "Me: hello bob"));
            ChatTabsControl bobChats = Find<ChatTabsControl>(bob, "m_chatTabs");
            WaitUntil(() => Shows(Find<ChatControl>(bobChats, Alice), "hello bob"), "the message in Bob's tab for Alice");
            Assert.False(Shows(bobChats.SelectEveryoneTab(false), "hello bob"));

            // a quick break from Bob's tab shows in Alice's tab for Bob as its picture, not as text
            ChatControl toAlice = Find<ChatControl>(bobChats, Alice);
            ToolStripDropDownButton breaks = (ToolStripDropDownButton)Item(toAlice, "m_chatActions", "m_quickBreakButton");
            breaks.DropDownItems["m_coffeeBreakButton"].PerformClick();
            string bobName = Node(alice, Bob).Nickname;
            WaitUntil(() => Shows(toBob, bobName + ": "), "the quick break in Alice's tab for Bob");
            Assert.DoesNotContain("coffee", toBob.ConverseBox.Text);

            // everyone near: Bob's message lands in Alice's everyone tab, not in her tab for Bob
            Send(bobChats.SelectEveryoneTab(true), "hello all");
            ChatTabsControl aliceChats = Find<ChatTabsControl>(alice, "m_chatTabs");
            WaitUntil(() => Shows(aliceChats.SelectEveryoneTab(false), "hello all"), "the message in Alice's everyone tab");
            Assert.False(Shows(toBob, "hello all"));

            // Alice's status shows in Bob's roster; going offline she leaves the people near
            ChooseStatus(alice, "m_menuStatusAway");
            Assert.Equal("Away", Item(alice, "m_status", "m_statusButton").Text);
            WaitUntil(() => Node(bob, Alice).ImageIndex == RosterTreeEx.IMAGE_AWAY, "Alice away in Bob's roster");
            ChooseStatus(alice, "m_menuStatusOffline");
            WaitUntil(() => !ShownNear(bob, Alice), "Alice gone from Bob's people near");
            Assert.True(Node(bob, Alice).IsFriend);
        }

        [Fact]
        public void FilesOfPeerNear_ListedSearchedAndDownloaded()
        {
            Directory.CreateDirectory(Path.Combine(m_tmp, "alice", "Files"));
            File.WriteAllText(Path.Combine(m_tmp, "alice", "Files", "alpha report.txt"), "alpha content");
            File.WriteAllText(Path.Combine(m_tmp, "alice", "Files", "beta.txt"), "beta");
            Main alice = StartUser("alice", "alice@example.com");
            Main bob = StartUser("bob", "bob@example.com");
            WaitUntil(() => ShownNear(bob, Alice), "Alice near Bob");

            // Bob's files view of Alice lists her shared files
            FileControl aliceFiles = (FileControl)bob.SwitchToModeAndOpenTabForPeer(QuaderiaMode.files, new JID(Alice));
            DataGridView grid = Find<DataGridView>(aliceFiles, "m_filesGrid");
            WaitUntil(() => grid.Rows.Count == 2, "Alice's file list");

            // a search from her tab asks her only
            FileTabsControl bobFiles = Find<FileTabsControl>(bob, "m_fileTabs");
            bobFiles.Search("ALPHA");
            DataGridView found = Find<DataGridView>(Find<FileControl>(bobFiles, "m_searchFile"), "m_filesGrid");
            WaitUntil(() => found.Rows.Count == 1, "the search result");
            Assert.Equal("alpha report.txt", found.Rows[0].Cells[0].Value);

            // selected and downloaded into Bob's download folder
            found.ClearSelection();
            found.Rows[0].Selected = true;
            Item(bobFiles, "m_fileActions", "m_downloadButton").PerformClick();
            DataGridView downloads = Find<DataGridView>(bobFiles, "m_downloadsGrid");
            WaitUntil(() => downloads.Rows.Count == 1 && (downloads.Rows[0].Cells[2].Value as string) == "Done!", "the download");
            Assert.Equal("alpha content", File.ReadAllText(Path.Combine(m_tmp, "bob", "Downloads", "alpha report.txt")));
        }

        [Fact]
        public void MusicOfPeerNear_ListedPlayedPausedAndStopped()
        {
            // ten seconds at 128 kbit/s with an ID3v1 tag
            byte[] song = new byte[160000];
            byte[] tag = new byte[128];
            System.Text.Encoding.ASCII.GetBytes("TAG").CopyTo(tag, 0);
            System.Text.Encoding.ASCII.GetBytes("Song Title").CopyTo(tag, 3);
            System.Text.Encoding.ASCII.GetBytes("Some Band").CopyTo(tag, 33);
            tag.CopyTo(song, song.Length - 128);
            Directory.CreateDirectory(Path.Combine(m_tmp, "alice", "Music"));
            File.WriteAllBytes(Path.Combine(m_tmp, "alice", "Music", "tagged.mp3"), song);
            Main alice = StartUser("alice", "alice@example.com");
            Main bob = StartUser("bob", "bob@example.com");
            WaitUntil(() => ShownNear(bob, Alice), "Alice near Bob");

            MusicControl aliceMusic = (MusicControl)bob.SwitchToModeAndOpenTabForPeer(QuaderiaMode.music, new JID(Alice));
            WaitUntil(() => aliceMusic.Rows.Count == 1, "Alice's music list");
            MusicTabsControl bobMusic = Find<MusicTabsControl>(bob, "m_musicTabs");
            SongControl shown = Find<SongControl>(bobMusic, "m_song");
            ToolStripItem pause = Item(bobMusic, "m_playerActions", "m_pauseButton");
            ToolStripItem stop = Item(bobMusic, "m_playerActions", "m_stopButton");

            aliceMusic.SelectRow(0);
            Item(bobMusic, "m_playerActions", "m_playButton").PerformClick();
            Assert.Equal("Song Title - Some Band", shown.Song);
            WaitUntil(() => pause.Enabled, "the song playing");
            Assert.InRange(shown.Duration, 9.9, 10.1);

            pause.PerformClick();
            WaitUntil(() => !pause.Enabled && stop.Enabled, "the song paused");
            stop.PerformClick();
            WaitUntil(() => !stop.Enabled, "the song stopped");
        }

        [Fact]
        public void OptionsChangingTheConnection_AreSavedAndReconnect()
        {
            Main alice = StartUser("alice", "alice@example.com");
            int port = FreePort();

            Preferences options = new Preferences();
            options.Init(alice);
            Find<NumericUpDown>(options, "m_port").Value = port;
            options.SaveToConfig(true);
            options.Dispose();

            Assert.False(alice.Client.IsAuthenticated);
            WaitUntil(() => alice.Client.IsAuthenticated && Item(alice, "m_status", "m_statusButton").Text == "Online", "the reconnect");
            Assert.Equal(port, (int)alice.Server["port"]);
            Assert.Equal(port, (int)alice.Client["port"]);
            string saved = File.ReadAllText(Path.Combine(m_homes[0].Dir, "Quaderia", "Quaderia Client", "Settings", "settings.xml"));
            Assert.Contains("<port>" + port + "</port>", saved);
        }

        [Fact]
        public void LoginLink_ThenLoginPageInTheBrowser_GoesOnlineOnReturn()
        {
            // no Facebook session yet
            NewHome("");
            Main main = new Main();
            m_mains.Add(main);
            main.Show();
            WaitUntil(() => main.CurrentMode == QuaderiaMode.login, "the login link");

            LinkLabel link = Find<LinkLabel>(main, "m_loginLink");
            Raise(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0]));
            using (WebClient browser = new WebClient())
            {
                NameValueCollection form = new NameValueCollection();
                form["api_key"] = ApiKey;
                form["auth_token"] = main.FacebookClient.Session.AuthToken;
                form["email"] = "carol@example.com";
                browser.UploadValues(m_facebook.BaseUrl + "/login.php", form);
            }
            // back in the window (Xvfb has no window manager to activate it)
            Raise(main, "OnActivated", EventArgs.Empty);

            WaitUntil(() => main.Client.IsAuthenticated && Item(main, "m_status", "m_statusButton").Text == "Online", "going online");
            Assert.Equal("fa_1003@" + Domain, main.Server.UserJID.Bare);
            Assert.Equal(QuaderiaMode.profiles, main.CurrentMode);
        }
    }
}
