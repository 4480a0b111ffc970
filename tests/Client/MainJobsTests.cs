/*
 * Drives the whole client window as a user would: StartUser from the base class gives each user a
 * config home with a Facebook session and shared folders, and returns once that user is online.
 * Controls are reached by name with Find and Item and clicked with PerformClick or the protected
 * handlers. Work from network threads reaches the windows only while the message loop runs, so
 * outcomes are polled with WaitUntil instead of asserted at once.
 */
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
    /// Tests in one xUnit collection never run in parallel, and the base class sets process-wide
    /// environment variables that concurrent tests would overwrite.
    /// </summary>
    [Collection("Facebook stand-in")]
    public class MainJobsTests : TwoUsers
    {
        [Fact]
        public void StartWithFacebookSession_GoesOnlineWithSelfAndFriends_ThenOffline()
        {
            // StartUser returns only once the client is authenticated and the status reads Online,
            // so these checks need no wait.
            Main alice = StartUser("alice", "alice@example.com");

            Assert.Equal(QuaderiaMode.profiles, alice.CurrentMode);
            Assert.True(alice.Server.Running);
            Assert.Equal(Alice, alice.Server.UserJID.Bare);
            // the user and the Facebook friends, with their Facebook profiles
            WaitUntil(() => Node(alice, Alice) != null && Node(alice, Alice).FacebookUser != null &&
                Node(alice, Bob) != null && Node(alice, Bob).FacebookUser != null &&
                Node(alice, "fa_1003@" + Domain) != null, "the roster from Facebook");
            // Roster nodes arrive asynchronously, hence the wait above before any node is
            // dereferenced.
            Assert.True(Node(alice, Alice).IsSelf);
            Assert.Equal("Alice Archer", Node(alice, Alice).Nickname);
            Assert.True(Node(alice, Bob).IsFriend);
            // Bob has no Main running in this test, so he is a friend but not near.
            Assert.False(Node(alice, Bob).IsLocal);
            Assert.Equal("Bob Baker", Node(alice, Bob).FacebookUser.Name);
            // Node returns null when no item node has the JID, so fa_1004 must have no roster
            // entry.
            Assert.Null(Node(alice, "fa_1004@" + Domain));

            ChooseStatus(alice, "m_menuStatusOffline");

            Assert.Equal("Offline", Item(alice, "m_status", "m_statusButton").Text);
            Assert.False(alice.Server.Running);
            // The button text and the server stop follow the click at once; only the client's
            // disconnect needs a wait.
            WaitUntil(() => !alice.Client.IsAuthenticated, "the disconnect");
        }

        [Fact]
        public void TwoUsersNear_ChatOneToOneAndWithEveryone_SeeStatusAndLeaving()
        {
            Main alice = StartUser("alice", "alice@example.com");
            Main bob = StartUser("bob", "bob@example.com");
            // ShownNear needs a local item node under a near group; the test's own Bonjour folder
            // lets two Mains in one process find each other.
            WaitUntil(() => ShownNear(alice, Bob) && ShownNear(bob, Alice), "each near the other");
            Assert.True(Node(bob, Alice).IsFriend);

            // one to one: Alice's chat tab for Bob, Bob's tab for Alice opens with the message
            ChatControl toBob = (ChatControl)alice.SwitchToModeAndOpenTabForPeer(QuaderiaMode.chat, new JID(Bob));
            Assert.Equal(QuaderiaMode.chat, alice.CurrentMode);
            Send(toBob, "hello bob");
            Assert.True(Shows(toBob, "Me: hello bob"));
            ChatTabsControl bobChats = Find<ChatTabsControl>(bob, "m_chatTabs");
            // Bob's tab for Alice is found by the bare JID as control name and may not exist yet;
            // Shows is false on null, so the wait also covers the tab opening.
            WaitUntil(() => Shows(Find<ChatControl>(bobChats, Alice), "hello bob"), "the message in Bob's tab for Alice");
            Assert.False(Shows(bobChats.SelectEveryoneTab(false), "hello bob"));

            // a quick break from Bob's tab shows in Alice's tab for Bob as its picture, not as text
            ChatControl toAlice = Find<ChatControl>(bobChats, Alice);
            ToolStripDropDownButton breaks = (ToolStripDropDownButton)Item(toAlice, "m_chatActions", "m_quickBreakButton");
            breaks.DropDownItems["m_coffeeBreakButton"].PerformClick();
            // The break line starts with Bob's nickname as Alice's roster holds it, so the prefix
            // is read from there.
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
            // Going offline takes Alice out of Bob's near group only: she stays his Facebook
            // friend.
            WaitUntil(() => !ShownNear(bob, Alice), "Alice gone from Bob's people near");
            Assert.True(Node(bob, Alice).IsFriend);
        }

        [Fact]
        public void ProfilesOfPeopleNear_AFriendNoMoreMovesToTheOthersNear()
        {
            Main alice = StartUser("alice", "alice@example.com");
            StartUser("bob", "bob@example.com");
            FlowLayoutPanel profiles = Find<ProfileTabsControl>(alice, "m_profileTabs").SelectEveryoneTab(false);
            // Controls[name] is null for a name not yet present and IndexOf(null) is -1, so until
            // Bob's profile exists at(Bob) is -1 and the order check keeps the wait going.
            Func<string, int> at = name => profiles.Controls.IndexOf(profiles.Controls[name]);
            WaitUntil(() => ShownNear(alice, Bob) && at("m_friendsAroundLabel") < at(Bob) && at(Bob) < at("m_othersAroundLabel"),
                "Bob among Alice's friends near");

            // Alice and Bob friends no more: the roster's next refresh from Facebook (the poller's)
            System.Xml.XmlDocument data = new System.Xml.XmlDocument();
            data.Load(m_dataFile);
            // Dropping Alice's friend element for uid 1002 in this test's own copy of the data
            // file ends the friendship; the refresh is called directly instead of waiting for the
            // poller.
            System.Xml.XmlNode friendship = data.SelectSingleNode("/facebook/user[@id='1001']/friend[@uid='1002']");
            friendship.ParentNode.RemoveChild(friendship);
            data.Save(m_dataFile);
            alice.Roster.RefreshFromFacebook();

            WaitUntil(() => !Node(alice, Bob).IsFriend, "Bob no more Alice's friend");
            // Not waited for: once IsFriend is false, Bob's profile must already sit between the
            // others-near label and the friends label.
            Assert.True(at("m_othersAroundLabel") < at(Bob) && at(Bob) < at("m_friendsLabel"), "Bob among Alice's others near");
        }

        [Fact]
        public void FilesOfPeerNear_ListedSearchedAndDownloaded()
        {
            // Written before Alice starts, so both files are in her share from her first listing.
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
            // Upper-case ALPHA still has to find the lower-case name, and only one of the two
            // files.
            bobFiles.Search("ALPHA");
            DataGridView found = Find<DataGridView>(Find<FileControl>(bobFiles, "m_searchFile"), "m_filesGrid");
            WaitUntil(() => found.Rows.Count == 1, "the search result");
            Assert.Equal("alpha report.txt", found.Rows[0].Cells[0].Value);

            // selected and downloaded into Bob's download folder
            found.ClearSelection();
            found.Rows[0].Selected = true;
            Item(bobFiles, "m_fileActions", "m_downloadButton").PerformClick();
            DataGridView downloads = Find<DataGridView>(bobFiles, "m_downloadsGrid");
            // The download is done when the single row's third cell reads Done!; the file lands in
            // the download_dir that PrepareUser put in Bob's settings.
            WaitUntil(() => downloads.Rows.Count == 1 && (downloads.Rows[0].Cells[2].Value as string) == "Done!", "the download");
            Assert.Equal("alpha content", File.ReadAllText(Path.Combine(m_tmp, "bob", "Downloads", "alpha report.txt")));

            // Alice leaving empties her open tab
            ChooseStatus(alice, "m_menuStatusOffline");
            // The grid found at the start is emptied in place when Alice goes offline.
            WaitUntil(() => grid.Rows.Count == 0, "Alice's files tab emptied");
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
            // Title and artist come from the tag and are shown as soon as play is clicked, before
            // playing starts.
            Assert.Equal("Song Title - Some Band", shown.Song);
            WaitUntil(() => pause.Enabled, "the song playing");
            Assert.InRange(shown.Duration, 9.9, 10.1);

            pause.PerformClick();
            // Paused means pause disabled and stop still enabled; stopping then disables stop as
            // well.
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
            // Saving with a changed port drops the connection at once, as the next check shows,
            // and the client then reconnects by itself.
            options.SaveToConfig(true);
            options.Dispose();

            Assert.False(alice.Client.IsAuthenticated);
            WaitUntil(() => alice.Client.IsAuthenticated && Item(alice, "m_status", "m_statusButton").Text == "Online", "the reconnect");
            // her presence goes out again, for the people near
            WaitUntil(() => Field<object>(alice.Server, "m_clientPresence") != null, "Alice's presence after the reconnect");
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
            // The click handler is raised as the window system would raise it; after it, the
            // Main's Facebook session holds the auth token that the form below posts.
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
            // Carol's login gives uid 1003, the fa_1003 seen in Alice's roster in the first test.
            Assert.Equal("fa_1003@" + Domain, main.Server.UserJID.Bare);
            Assert.Equal(QuaderiaMode.profiles, main.CurrentMode);
        }
    }
}
