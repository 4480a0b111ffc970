using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using facebook;
using jabber;
using Quaderia.Client;
using Quaderia.Gui;
using Xunit;

namespace Quaderia.Tests.Client
{
    /// <summary>
    /// More of the client's jobs through Main (see TwoUsers): alerts and the balloon queue, the tray,
    /// the music player's controls, cancelling a download, links, About, the Edit menu, the install
    /// steps and the upgrade check.
    /// </summary>
    [Collection("Facebook stand-in")]
    public class MainJobsMoreTests : TwoUsers
    {
        #region Helpers

        /// <summary>
        /// Gives the message of the alert the tray balloon shows now, or null when none is shown;
        /// queued alerts are not seen here.
        /// </summary>
        static string Balloon(Main main)
        {
            QuaderiaAlert alert = Field<QuaderiaAlert>(main, "m_notifyIconAlert");
            return alert == null ? null : alert.Message;
        }

        /// <summary>
        /// Notes each alert the balloon shows while the window loop runs.
        /// </summary>
        static Timer WatchBalloons(Main main, List<string> shown)
        {
            // Polls every 10 ms rather than hooking an event, so a balloon shown and replaced
            // between two ticks is missed; the caller disposes the returned timer to stop
            // watching.
            Timer watch = new Timer();
            watch.Interval = 10;
            watch.Tick += delegate
            {
                string now = Balloon(main);
                // A message is added only when it differs from the last one noted, so a balloon on
                // screen across many ticks is recorded once; the same message shown twice in a row
                // is also recorded only once.
                if (now != null && (shown.Count == 0 || shown[shown.Count - 1] != now))
                    shown.Add(now);
            };
            watch.Start();
            return watch;
        }

        static void Click(Control root, string link)
        {
            LinkLabel label = Find<LinkLabel>(root, link);
            // Runs the click handlers for the label's first link by raising its protected
            // OnLinkClicked, as a user's click would.
            Raise(label, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(label.Links[0]));
        }

        static void ClickAt(Slider slider, int x)
        {
            // One left click at x, with y 1, in client pixels; callers pass fractions of
            // ClientSize.Width so the click lands at a known share of the bar.
            Raise(slider, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, x, 1, 0));
        }

        static ToolStripItem Menu(Main main, string menu, string item)
        {
            // Looks up a top-level menu by name, then one of its drop-down items; an unknown item
            // name gives null, and the caller's PerformClick then throws.
            return ((ToolStripMenuItem)Item(main, "m_menu", menu)).DropDownItems[item];
        }

        static string[] Opened(string file, int count)
        {
            // Waits for the file named by FakeBrowser to hold exactly count lines. A page opened
            // more often than expected keeps the count off, and the wait fails.
            WaitUntil(() => File.Exists(file) && File.ReadAllLines(file).Length == count, count + " pages opened");
            return File.ReadAllLines(file);
        }

        /// <summary>
        /// Seconds of silence at 128 kbit/s with an ID3v1 title.
        /// </summary>
        static byte[] Song(string title, int seconds)
        {
            // At 128 kbit/s a second is 16000 bytes; for example, 3 seconds gives 48000 bytes of
            // zeros.
            byte[] song = new byte[16000 * seconds];
            // An ID3v1 tag fills the last 128 bytes of the file and starts with TAG, directly
            // followed by the title field.
            System.Text.Encoding.ASCII.GetBytes("TAG" + title).CopyTo(song, song.Length - 128);
            return song;
        }

        /// <summary>
        /// Logs no one in: it only makes an empty config home, shows a new Main, keeps it in
        /// m_mains with the fixture's other windows, and pumps the loop for 200 ms.
        /// </summary>
        Main StartOffline()
        {
            NewHome("");
            Main main = new Main();
            m_mains.Add(main);
            main.Show();
            Pump(200);
            return main;
        }

        static Process StartProgram(string args, string configHome)
        {
            // The path is quoted so spaces in the output folder survive. UseShellExecute must be
            // false for EnvironmentVariables to apply. XDG_CONFIG_HOME points the program's config
            // at the given home.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Quaderia.exe") + "\" " + args);
            start.UseShellExecute = false;
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = configHome;
            return Process.Start(start);
        }

        static int VisibleWindows(string title)
        {
            // xdotool prints the ids of visible windows whose title matches, one per line; the ^
            // and $ anchors keep longer titles from matching.
            ProcessStartInfo start = new ProcessStartInfo("xdotool", "search --onlyvisible --name ^" + title + "$");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            using (Process search = Process.Start(start))
            {
                string found = search.StandardOutput.ReadToEnd();
                // a window going away during the search (a balloon) spoils it
                bool spoilt = search.StandardError.ReadToEnd().Length > 0;
                search.WaitForExit();
                // Any stderr output gives -1, which matches no expected count, so a WaitUntil
                // comparing against it simply tries again.
                return spoilt ? -1 : found.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Length;
            }
        }

        static void RunProgram(string args, string configHome)
        {
            using (Process program = StartProgram(args, configHome))
            {
                // A program still running after WaitMs is killed so the test cannot hang; the
                // assert needs a normal exit with code 0.
                if (!program.WaitForExit(WaitMs))
                    program.Kill();
                Assert.True(program.HasExited && program.ExitCode == 0, "Quaderia " + args + " ended");
            }
        }

        #endregion

        [Fact]
        public void FriendNearAndLeaving_AlertedInTurn_ABalloonClickOpensTheChat()
        {
            Main alice = StartUser("alice", "alice@example.com");
            List<string> shown = new List<string>();
            using (WatchBalloons(alice, shown))
            {
                // Mono shows one balloon a process: Bob's own would close Alice's
                Main bob = StartUser("bob", "bob@example.com", "<alerts_disabled>True</alerts_disabled>");
                // The watcher notes each balloon Alice shows; this first one comes from Bob
                // appearing near her.
                WaitUntil(() => shown.Contains("Your friend Bob Baker is nearby!"), "the friend near alert");

                // Alice in the tray; Bob's quick break alerts her
                Field<ContextMenuStrip>(alice, "m_notifyMenu").Items["m_notifyMinimize"].PerformClick();
                ChatControl toAlice = (ChatControl)bob.SwitchToModeAndOpenTabForPeer(QuaderiaMode.chat, new JID(Alice));
                ((ToolStripDropDownButton)Item(toAlice, "m_chatActions", "m_quickBreakButton")).DropDownItems["m_coffeeBreakButton"].PerformClick();
                // The alert text uses the nickname Alice's roster gives Bob, not the name Bob uses
                // himself.
                string coffee = Node(alice, Bob).Nickname + " wants to grab some coffee.";
                WaitUntil(() => Balloon(alice) == coffee, "the quick break alert");

                // a later alert waits behind it; the click opens Alice's chat with Bob and shows the next
                alice.AddAlert(new QuaderiaAlert("waiting"));
                // Adding an alert while one is shown only queues it, so the balloon still holds
                // the coffee alert.
                Assert.Equal(coffee, Balloon(alice));
                // The tray icon's private balloon-click handler is invoked by reflection with a
                // null sender, acting as a click on the shown balloon.
                object tray = Field<object>(alice, "m_notifyIcon");
                tray.GetType().GetMethod("m_icon_BalloonTipClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(tray, new object[] { null, EventArgs.Empty });
                // The click restores the hidden window, switches it to chat mode, selects Bob's
                // chat tab and moves the queue on to the next alert.
                Assert.True(alice.Visible);
                Assert.Equal(QuaderiaMode.chat, alice.CurrentMode);
                ChatTabsControl aliceChats = Find<ChatTabsControl>(alice, "m_chatTabs");
                Assert.Same(Find<ChatControl>(aliceChats, Bob), aliceChats.SelectedChat);
                Assert.Equal("waiting", Balloon(alice));

                // Bob leaving is shown once that balloon times out
                ChooseStatus(bob, "m_menuStatusOffline");
                WaitUntil(() => shown.Contains("Your friend Bob Baker is no longer nearby."), "the friend left alert");
                // IndexOf finds the first match, so "waiting" must have been noted once and be the
                // second-to-last balloon, just before the last one noted.
                Assert.Equal(shown.Count - 2, shown.IndexOf("waiting"));
            }
        }

        [Fact]
        public void TrayMenu_CloseHidesToTheTray_OpenRestores_ExitEnds()
        {
            Main alice = StartUser("alice", "alice@example.com");
            ToolStripItemCollection tray = Field<ContextMenuStrip>(alice, "m_notifyMenu").Items;

            // Closing hides the window instead of ending it: the form is not disposed and the
            // client stays logged in.
            alice.Close();
            Assert.False(alice.Visible);
            Assert.False(alice.IsDisposed);
            Assert.True(alice.Client.IsAuthenticated);
            // Open is offered only while hidden and Minimize only while shown; Available is
            // checked because Visible also depends on whether the menu itself is open.
            Assert.True(tray["m_notifyOpen"].Available && !tray["m_notifyMinimize"].Available);

            tray["m_notifyOpen"].PerformClick();
            Assert.True(alice.Visible);
            Assert.True(!tray["m_notifyOpen"].Available && tray["m_notifyMinimize"].Available);
            tray["m_notifyMinimize"].PerformClick();
            Assert.False(alice.Visible);
            tray["m_notifyOpen"].PerformClick();

            // Exit really ends the program: the window is disposed and its Server is dropped.
            tray["m_notifyExit"].PerformClick();
            Assert.True(alice.IsDisposed);
            Assert.Null(alice.Server);
        }

        [Fact]
        public void MusicPlayer_NextAtTheEnd_PreviousNextSeekAndVolume()
        {
            // Two 3-second songs in Alice's Music folder, so the first ends quickly and the player
            // moves on by itself.
            string music = Path.Combine(m_tmp, "alice", "Music");
            Directory.CreateDirectory(music);
            File.WriteAllBytes(Path.Combine(music, "one.mp3"), Song("Song One", 3));
            File.WriteAllBytes(Path.Combine(music, "two.mp3"), Song("Song Two", 3));
            Main alice = StartUser("alice", "alice@example.com");
            Main bob = StartUser("bob", "bob@example.com");
            WaitUntil(() => ShownNear(bob, Alice), "Alice near Bob");
            MusicControl list = (MusicControl)bob.SwitchToModeAndOpenTabForPeer(QuaderiaMode.music, new JID(Alice));
            WaitUntil(() => list.Rows.Count == 2, "Alice's music list");
            // The names are read by row position once the list arrives, so the test does not
            // depend on which title sorts first.
            string first = (string)list.Rows[0].Cells[(int)MusicCol.Name].Value;
            string second = (string)list.Rows[1].Cells[(int)MusicCol.Name].Value;
            MusicTabsControl player = Find<MusicTabsControl>(bob, "m_musicTabs");
            SongControl shown = Find<SongControl>(player, "m_song");
            ToolStripItem pause = Item(player, "m_playerActions", "m_pauseButton");

            list.SelectRow(0);
            Item(player, "m_playerActions", "m_playButton").PerformClick();
            Assert.Equal(first, shown.Song);
            // The player advances only when the first song ends; Played above zero shows that the
            // second really started.
            WaitUntil(() => shown.Song == second && shown.Played > 0, "the next song at the end of the first");

            // Previous and Next switch the shown song at once, with no wait.
            Item(player, "m_playerActions", "m_previousButton").PerformClick();
            Assert.Equal(first, shown.Song);
            Item(player, "m_playerActions", "m_nextButton").PerformClick();
            Assert.Equal(second, shown.Song);
            // Pause is enabled only while a song plays, so the test waits for playback before
            // pausing, and the button turning disabled confirms the pause.
            WaitUntil(() => shown.Played > 0 && pause.Enabled, "the second song playing");
            pause.PerformClick();
            WaitUntil(() => !pause.Enabled, "the song paused");

            // a click two thirds along the song's bar
            Slider bar = Find<Slider>(shown, "m_slider");
            // For example, a 300-pixel bar gets its click at x 200, and Played must then come
            // within 0.1 of two thirds of Duration.
            ClickAt(bar, bar.ClientSize.Width * 2 / 3);
            WaitUntil(() => Math.Abs(shown.Played - shown.Duration * 2 / 3) < 0.1, "the seek");

            Slider volume = Find<Slider>(player, "m_volumeSlider");
            // A quarter of the way along the volume bar. The 20 to 30 range gives slack for the
            // pixel-to-value mapping, and the player's volume must then equal the slider's.
            ClickAt(volume, volume.ClientSize.Width / 4);
            Assert.InRange(volume.Value, 20, 30);
            Assert.Equal(volume.Value, Field<WMPLib.WindowsMediaPlayer>(player, "m_player").Volume);
        }

        [Fact]
        public void DownloadInProgress_Canceled_RowSaysSoAndFileRemoved()
        {
            string files = Path.Combine(m_tmp, "alice", "Files");
            Directory.CreateDirectory(files);
            // 128 << 20 is 134217728 bytes, set by SetLength without writing data; the size keeps
            // the transfer running long enough to cancel.
            using (FileStream big = File.Create(Path.Combine(files, "big.bin")))
                big.SetLength(128 << 20);
            Main alice = StartUser("alice", "alice@example.com");
            Main bob = StartUser("bob", "bob@example.com");
            WaitUntil(() => ShownNear(bob, Alice), "Alice near Bob");
            FileControl aliceFiles = (FileControl)bob.SwitchToModeAndOpenTabForPeer(QuaderiaMode.files, new JID(Alice));
            DataGridView grid = Find<DataGridView>(aliceFiles, "m_filesGrid");
            WaitUntil(() => grid.Rows.Count == 1, "Alice's file list");

            // Exactly one row is selected, so the download button fetches only this file.
            grid.ClearSelection();
            grid.Rows[0].Selected = true;
            FileTabsControl bobFiles = Find<FileTabsControl>(bob, "m_fileTabs");
            Item(bobFiles, "m_fileActions", "m_downloadButton").PerformClick();
            DataGridView downloads = Find<DataGridView>(bobFiles, "m_downloadsGrid");
            string local = Path.Combine(m_tmp, "bob", "Downloads", "big.bin");
            // The local file appearing shows the transfer has begun; the third cell of its row
            // then offers Cancel.
            WaitUntil(() => File.Exists(local), "the download started");
            Assert.Equal("Cancel", downloads.Rows[0].Cells[2].Value);

            // Raises the content click for column 2, row 0, as a click on the Cancel cell would.
            Raise(downloads, "OnCellContentClick", new DataGridViewCellEventArgs(2, 0));
            WaitUntil(() => (downloads.Rows[0].Cells[2].Value as string) == "Canceled", "the row canceled");
            // Cancelling deletes the partial file as well as marking the row.
            Assert.False(File.Exists(local));
        }

        [Fact]
        public void ProfileLinks_OpenTheFacebookPagesOfAFriendAndOfSelf()
        {
            Main alice = StartUser("alice", "alice@example.com");
            // FakeBrowser gives the path of a file that gets one line for each page opened.
            string opened = FakeBrowser();
            // Waits until both roster nodes carry their Facebook users before the profile tabs are
            // opened.
            WaitUntil(() => Node(alice, Bob) != null && Node(alice, Bob).FacebookUser != null &&
                Node(alice, Alice) != null && Node(alice, Alice).FacebookUser != null, "the profiles from Facebook");

            // opening a profile opens the Facebook profile page too
            Control bobProfile = alice.SwitchToModeAndOpenTabForPeer(QuaderiaMode.profiles, new JID(Bob));
            Click(bobProfile, "m_name");
            Click(bobProfile, "m_poke");
            Control ownProfile = alice.SwitchToModeAndOpenTabForPeer(QuaderiaMode.profiles, new JID(Alice));
            Click(ownProfile, "m_quickBreak");      // "View Friends" on one's own
            Click(ownProfile, "m_poke");            // "Quaderia Group" on one's own

            // Six pages: opening each profile tab opens that user's profile page, and four link
            // clicks add one page each; Bob's profile page appears twice, once from his tab and
            // once from his name link.
            string[] pages = Opened(opened, 6);
            Assert.Equal(2, Array.FindAll(pages, p => p == FacebookUtils.ProfileURL("1002", ApiKey)).Length);
            Assert.Contains(FacebookUtils.ProfileURL("1001", ApiKey), pages);
            Assert.Contains(FacebookUtils.PokeURL("1002", ApiKey), pages);
            Assert.Contains(FacebookUtils.FriendsURL("1001", ApiKey), pages);
            Assert.Contains(ProfileSummControl.FACEBOOK_QUADERIA_GROUP_URL, pages);
        }

        [Fact]
        public void HelpMenu_LinksOpenInTheBrowser_AboutShowsTheVersion()
        {
            string opened = FakeBrowser();
            Main main = StartOffline();

            Menu(main, "helpToolStripMenuItem", "m_menuFAQ").PerformClick();
            Menu(main, "helpToolStripMenuItem", "m_menuJoinGroup").PerformClick();
            Menu(main, "helpToolStripMenuItem", "m_menuInviteFriends").PerformClick();
            // Three menu clicks give three lines in the fake browser's file.
            string[] pages = Opened(opened, 3);
            Assert.Contains("http://www.peershare.example/help/faq/", pages);
            Assert.Contains(ProfileSummControl.FACEBOOK_QUADERIA_GROUP_URL, pages);
            Assert.Contains(ProfileSummControl.FACEBOOK_INVITE_FRIENDS_URL, pages);

            // the modal box read and closed from the window loop it runs
            string version = null;
            // Clicking About blocks in the box's modal loop, so the version can only be read from
            // a tick running inside that loop; closing the box there lets PerformClick return.
            using (Timer closer = new Timer())
            {
                closer.Interval = 50;
                closer.Tick += delegate
                {
                    // Open forms are copied first, because closing one while enumerating
                    // Application.OpenForms would change the collection.
                    List<Form> open = new List<Form>();
                    foreach (Form f in Application.OpenForms)
                        open.Add(f);
                    foreach (Form f in open)
                    {
                        if (f is AboutBox && f.Visible)
                        {
                            version = Find<Label>(f, "m_version").Text;
                            f.Close();
                        }
                    }
                };
                closer.Start();
                Menu(main, "helpToolStripMenuItem", "m_menuAbout").PerformClick();
            }
            // The label shows the version of the assembly that holds Main, after the word Version.
            Assert.Equal("Version " + typeof(Main).Assembly.GetName().Version, version);
        }

        [Fact]
        public void EditMenu_SelectAllCopyAndPasteOnTheFocusedChatBox()
        {
            Main main = StartOffline();
            main.SwitchToMode(QuaderiaMode.chat);
            // The Edit menu acts on the focused box, here the conversation box of the Everyone
            // tab.
            ChatControl everyone = Find<ChatTabsControl>(main, "m_chatTabs").SelectEveryoneTab(true);
            everyone.ConverseBox.Text = "said before";
            everyone.ConverseBox.Focus();
            // Pumping lets the focus take effect before the menu is used.
            Pump(100);

            Menu(main, "editToolStripMenuItem", "m_menuSelectAll").PerformClick();
            // TrimEnd keeps a trailing line end from failing the comparison.
            Assert.Equal("said before", everyone.ConverseBox.SelectedText.TrimEnd());
            Menu(main, "editToolStripMenuItem", "m_menuCopy").PerformClick();
            Assert.Equal("Copied text to clipboard.", main.StatusLabel.Text);
            // Paste puts the text into the compose box rather than the focused conversation box,
            // and the status line reports each step.
            Menu(main, "editToolStripMenuItem", "m_menuPaste").PerformClick();
            Assert.Equal("said before", everyone.ComposeBox.Text.TrimEnd());
            Assert.Equal("Pasted text from clipboard.", main.StatusLabel.Text);
        }

        [Fact]
        public void InstallThenUninstall_FirewallEntriesAddedAndRemoved_SettingsDeleted()
        {
            // NewHome gives the settings folder; the config home itself is the first recorded
            // home's Dir, which is passed to the program as XDG_CONFIG_HOME.
            string settings = NewHome("");
            string home = m_homes[0].Dir;
            string dir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            // The firewall list is a plain file under the config home, with one path|name line per
            // program.
            string firewall = Path.Combine(home, "WinXPSP2FireWall", "authorized.txt");

            RunProgram("/install", home);
            Assert.Equal(new string[] { Path.Combine(dir, "Quaderia.exe") + "|Quaderia",
                Path.Combine(dir, "Quaderia_mDNSResponder.exe") + "|Quaderia Bonjour Service" }, File.ReadAllLines(firewall));
            // Install also writes the settings file.
            Assert.True(File.Exists(Path.Combine(settings, "settings.xml")));

            RunProgram("/uninstall", home);
            // Uninstall leaves the firewall file in place but empty, and removes the Quaderia
            // folder under the config home.
            Assert.Empty(File.ReadAllLines(firewall));
            Assert.False(Directory.Exists(Path.Combine(home, "Quaderia")));
        }

        [Fact]
        public void MinimizeArgument_ProgramGoesOnlineHiddenInTheTray()
        {
            Main alice = StartUser("alice", "alice@example.com");
            // Alice's window is first seen on screen, which shows that the search works before a
            // count of zero is trusted.
            WaitUntil(() => VisibleWindows("Quaderia") == 1, "Alice's window on the screen");
            // With Alice hidden, only Bob's window could still be counted.
            alice.Hide();
            // Bob runs as a separate process started with /minimize in a config home prepared for
            // him.
            using (Process bob = StartProgram("/minimize", PrepareUser("bob", "bob@example.com")))
            {
                try
                {
                    // no window named Quaderia is left on the screen once Bob is online
                    WaitUntil(() => ShownNear(alice, Bob) && Node(alice, Bob).ImageIndex == RosterTreeEx.IMAGE_ONLINE &&
                        !bob.HasExited && VisibleWindows("Quaderia") == 0, "Bob online and hidden");
                }
                finally
                {
                    // Killed in finally, so a failed wait still ends Bob's process.
                    if (!bob.HasExited)
                        bob.Kill();
                }
            }
        }

        [Fact]
        public void UpgradeCheck_WithNoServer_OffersNothing()
        {
            // With no upgrade server to reach, Run returns false for user 1001.
            Assert.False(new UpgradeCheck().Run("1001"));
        }
    }
}
