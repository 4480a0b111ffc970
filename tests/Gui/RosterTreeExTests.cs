using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using facebook;
using FacebookStandIn;
using jabber;
using jabber.client;
using jabber.protocol.client;
using jabber.protocol.iq;
using jabber.protocol.x;
using Quaderia.Gui;
using Xunit;

namespace Quaderia.Tests.Gui
{
    /// <summary>
    /// RosterTreeEx logged in as fa_1001 (Alice) on the prosody of tools/prosody.sh, with the Facebook
    /// stand-in: Bob (1002) and Carol (1003) are her friends, Dave (1004) is not.
    /// </summary>
    [Collection("Facebook stand-in")]
    public class RosterTreeExTests : IDisposable
    {
        const string ApiKey = "YOUR_FACEBOOK_API_KEY";
        const string Secret = "YOUR_FACEBOOK_SECRET";
        const string Domain = "quaderia.example";
        const string Password = "DEFAULT_PASSWORD_PLACEHOLDER";

        string m_dataFile;
        FacebookServer m_facebook;
        Form m_form;
        /// <summary>
        /// Holds every client made by NewClient, the tree's own included, so Dispose can close all
        /// of them.
        /// </summary>
        List<JabberClient> m_clients = new List<JabberClient>();

        public RosterTreeExTests()
        {
            m_dataFile = Path.GetTempFileName();
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml"), m_dataFile, true);
            m_facebook = new FacebookServer(m_dataFile, 0);
            m_facebook.Start();
            Environment.SetEnvironmentVariable("QUADERIA_FACEBOOK_API", m_facebook.BaseUrl);
            Environment.SetEnvironmentVariable("QUADERIA_FACEBOOK_WWW", m_facebook.BaseUrl);
            // The shown form becomes the InvokeControl of every client. WaitFor calls
            // Application.DoEvents so that client work posted to it runs on this thread.
            m_form = new Form();
            m_form.Show();
        }

        public void Dispose()
        {
            // the tree leaves the clients first, so their disconnects find no window
            m_form.Dispose();
            foreach (JabberClient c in m_clients)
                c.Close();
            // The server stops and the temp data file is deleted only after all clients are
            // closed.
            m_facebook.Stop();
            Environment.SetEnvironmentVariable("QUADERIA_FACEBOOK_API", null);
            Environment.SetEnvironmentVariable("QUADERIA_FACEBOOK_WWW", null);
            File.Delete(m_dataFile);
        }

        /// <summary>
        /// Main's Facebook login: token, the login page, Session_Ping.
        /// </summary>
        FacebookRestClient LoginToFacebook(string email)
        {
            FacebookRestClient client = new FacebookRestClient(ApiKey, Secret, new FacebookSession());
            // Unlike Login in the client tests, this does not fetch the login page: posting the
            // form with the token is enough before Session_Ping.
            client.Auth_DoSteps(true);
            using (WebClient browser = new WebClient())
            {
                NameValueCollection form = new NameValueCollection();
                form["api_key"] = ApiKey;
                form["auth_token"] = client.Session.AuthToken;
                form["email"] = email;
                browser.UploadValues(m_facebook.BaseUrl + "/login.php", form);
            }
            client.Session_Ping();
            return client;
        }

        JabberClient NewClient(string user, bool autoPresence)
        {
            JabberClient c = new JabberClient();
            c.User = user;
            c.Password = Password;
            c.Server = Domain;
            // The socket goes to the local machine, while Server keeps the domain that the JIDs
            // use.
            c.NetworkHost = "127.0.0.1";
            c.Port = 5222;
            c.PlaintextAuth = true;
            c.AutoPresence = autoPresence;
            // "GuiTest" plus the first 8 of the 32 digits of a new Guid gives each connection its
            // own resource, so repeated logins of the same user do not replace each other.
            c.Resource = "GuiTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
            c.InvokeControl = m_form;
            // ServerFactory is added on every stream so that the parser builds typed elements such
            // as QuaderiaPresence instead of plain XmlElements.
            c.OnStreamInit += delegate(object sender, jabber.protocol.ElementStream stream) { stream.AddFactory(new ServerFactory()); };
            m_clients.Add(c);
            return c;
        }

        static void WaitFor(Func<bool> condition, string what)
        {
            // Checks the condition about every 10 ms for up to 15 s, then throws TimeoutException
            // naming what was awaited. DoEvents runs the queued client events that the condition
            // depends on.
            DateTime end = DateTime.UtcNow.AddSeconds(15);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("waiting for " + what);
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        JabberClient ConnectPeer(string user)
        {
            // Peers have AutoPresence off, so they announce nothing on login; every presence the
            // tree sees from them is sent by SendPresence.
            JabberClient peer = NewClient(user, false);
            peer.Connect();
            WaitFor(delegate { return peer.IsAuthenticated; }, user + " login");
            return peer;
        }

        static void SendPresence(JabberClient peer, bool available, bool withLocalMark)
        {
            Presence p = new Presence(peer.Document);
            // The presence is directed only at fa_1001, the user the tree is logged in as.
            p.To = new JID("fa_1001", Domain, null);
            if (!available)
                p.Type = PresenceType.unavailable;
            if (withLocalMark)
            {
                // The QuaderiaPresence child with Local set is what the tests rely on to get a
                // peer shown in the near group.
                QuaderiaPresence qp = new QuaderiaPresence(peer.Document);
                qp.Version = "1";
                qp.Local = true;
                p.AppendChild(qp);
            }
            peer.Write(p);
        }

        static RosterTreeEx.ItemNode Find(RosterTreeEx tree, string user)
        {
            // Nodes.Find matches node names on all levels, with the bare user@domain as the key.
            // Several nodes may match, and the first ItemNode is returned, or null if there is
            // none.
            foreach (TreeNode n in tree.Nodes.Find(user + "@" + Domain, true))
            {
                if (n is RosterTreeEx.ItemNode)
                    return (RosterTreeEx.ItemNode)n;
            }
            return null;
        }

        static bool ShownNear(RosterTreeEx tree, string user)
        {
            foreach (TreeNode n in tree.Nodes.Find(user + "@" + Domain, true))
            {
                // True if any node with that JID hangs directly under a GroupNode whose IsNear is
                // set.
                RosterTreeEx.GroupNode g = n.Parent as RosterTreeEx.GroupNode;
                if (g != null && g.IsNear)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A tree wired as Main.Designer wires it, logged in to jabber and Facebook, friends read.
        /// </summary>
        RosterTreeEx LoginTree(string user, string email, List<string> events)
        {
            RosterTreeEx tree = new RosterTreeEx();
            m_form.Controls.Add(tree);
            JabberClient client = NewClient(user, true);
            RosterManager rosterManager = new RosterManager();
            PresenceManager presenceManager = new PresenceManager();
            tree.Client = client;
            tree.RosterManager = rosterManager;
            tree.PresenceManager = presenceManager;
            rosterManager.Client = client;
            presenceManager.Client = client;
            // The FacebookClient is set before Connect, so it is in place when the first roster
            // items arrive.
            tree.FacebookClient = LoginToFacebook(email);

            // Each handler appends one short line such as "added fa_1002" or "friend near" with a
            // display name, and the tests later search these lines with Contains.
            tree.OnItemNodeAdded += delegate(object s, RosterTreeEx.ItemNode n) { events.Add("added " + n.JID.User); };
            tree.OnItemNodeRemoved += delegate(object s, RosterTreeEx.ItemNode n) { events.Add("removed " + n.JID.User); };
            tree.OnFriendAroundAdded += delegate(object s, RosterTreeEx.ItemNode n) { events.Add("friend near " + n.FacebookUser.Name); };
            tree.OnFriendAroundRemoved += delegate(object s, RosterTreeEx.ItemNode n) { events.Add("friend left " + n.JID.User); };
            tree.OnOtherAroundRemoved += delegate(object s, RosterTreeEx.ItemNode n) { events.Add("other left " + n.JID.User); };

            bool rosterIn = false;
            // OnRosterEnd reports that the whole roster has arrived. Waiting for that and for the
            // user's own node means RefreshFromFacebook reads friends against a complete tree.
            rosterManager.OnRosterEnd += delegate(object s) { rosterIn = true; };
            client.Connect();
            WaitFor(delegate { return rosterIn && Find(tree, user) != null; }, "the user's node and roster");
            tree.RefreshFromFacebook();
            return tree;
        }

        [Fact]
        public void ShowsFriendsAndNearPeersAndReportsTheirComingAndGoing()
        {
            List<string> events = new List<string>();
            RosterTreeEx tree = LoginTree("fa_1001", "alice@example.com", events);

            RosterTreeEx.ItemNode self = Find(tree, "fa_1001");
            // The tree's own user is an IsSelf node with its Facebook profile filled in.
            Assert.True(self.IsSelf);
            Assert.Equal("Alice Archer", self.FacebookUser.Name);
            RosterTreeEx.ItemNode bob = Find(tree, "fa_1002");
            Assert.True(bob.IsFriend);
            Assert.False(bob.IsLocal);
            Assert.Equal("Bob Baker", bob.FacebookUser.Name);
            Assert.Contains("added fa_1002", events);
            // User 1004 is neither a friend nor near yet, so it has no node at all.
            Assert.Null(Find(tree, "fa_1004"));

            // Carol (a friend) and Dave (not a friend) come near
            JabberClient carol = ConnectPeer("fa_1003");
            JabberClient dave = ConnectPeer("fa_1004");
            // Both peers send an available presence with the local mark, one a Facebook friend and
            // one not.
            SendPresence(carol, true, true);
            SendPresence(dave, true, true);
            WaitFor(delegate { return ShownNear(tree, "fa_1003") && ShownNear(tree, "fa_1004"); }, "the near peers");
            // The near node can appear before its FacebookUser is set, so the test waits for the
            // profile separately.
            WaitFor(delegate { return Find(tree, "fa_1004").FacebookUser != null; }, "Dave's profile");

            RosterTreeEx.ItemNode carolNode = Find(tree, "fa_1003");
            Assert.True(carolNode.IsLocal && carolNode.IsFriend);
            Assert.Equal(RosterTreeEx.IMAGE_ONLINE, carolNode.ImageIndex);
            RosterTreeEx.ItemNode daveNode = Find(tree, "fa_1004");
            Assert.True(daveNode.IsLocal);
            Assert.False(daveNode.IsFriend);
            Assert.Equal("Dave Diaz", daveNode.FacebookUser.Name);
            Assert.Contains("friend near Carol Chen", events);
            Assert.Contains("added fa_1004", events);

            // both leave: Carol stays as a friend, Dave goes
            SendPresence(carol, false, true);
            // Only 1003's unavailable presence carries the local mark. The expected result is that
            // 1003 stays as a friend node, no longer local, with "friend left", while 1004's node
            // goes entirely with "other left" and "removed".
            SendPresence(dave, false, false);
            WaitFor(delegate { return Find(tree, "fa_1004") == null && !ShownNear(tree, "fa_1003"); }, "the peers to leave");

            Assert.False(Find(tree, "fa_1003").IsLocal);
            Assert.Contains("friend left fa_1003", events);
            Assert.Contains("other left fa_1004", events);
            Assert.Contains("removed fa_1004", events);
            Assert.DoesNotContain("removed fa_1003", events);
        }

        static RosterTreeEx.GroupNode GroupOf(RosterTreeEx tree, string user)
        {
            RosterTreeEx.ItemNode n = Find(tree, user);
            return (n == null) ? null : n.Parent as RosterTreeEx.GroupNode;
        }

        [Fact]
        public void MoveToGroupAndRemoveFriendChangeTheServersRoster()
        {
            List<string> events = new List<string>();
            RosterTreeEx tree = LoginTree("fa_1004", "dave@example.com", events);
            JID bob = new JID("fa_1002", Domain, null);
            // The roster lives on the jabber server rather than in the temp data, so 1002 is
            // removed first if present, so that the test starts with 1002 unfiled.
            if (tree.RosterManager[bob] != null)
            {
                // left over by an earlier run that failed
                tree.RemoveFriend(Find(tree, "fa_1002"));
                WaitFor(delegate { return tree.RosterManager[bob] == null; }, "the cleanup");
            }
            // 1002 is a Facebook friend of 1004 but not on the roster, so it is shown in the
            // unfiled group.
            Assert.True(GroupOf(tree, "fa_1002").IsUnfiled);

            // The node is expected to move only once the server's roster push arrives, hence the
            // wait.
            tree.MoveToGroup(Find(tree, "fa_1002"), "Chess Club", false);
            WaitFor(delegate { return GroupOf(tree, "fa_1002").GroupName == "Chess Club"; }, "the roster push");
            Assert.False(GroupOf(tree, "fa_1002").IsUnfiled);
            // Exactly one node: the move takes 1002 out of the unfiled group instead of adding a
            // second node.
            Assert.Equal(1, tree.Nodes.Find("fa_1002@" + Domain, true).Length);

            // off the roster, Bob is still a Facebook friend: back to the unfiled group
            tree.RemoveFriend(Find(tree, "fa_1002"));
            WaitFor(delegate { return GroupOf(tree, "fa_1002").IsUnfiled; }, "the removal push");
            // The emptied Chess Club group node goes too, and no "removed" event fires, because
            // 1002's node remains.
            Assert.Empty(tree.Nodes.Find("Chess Club", false));
            Assert.DoesNotContain("removed fa_1002", events);
        }
    }
}
