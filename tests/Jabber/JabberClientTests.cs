using System;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using jabber;
using jabber.client;
using jabber.protocol.client;
using Message = jabber.protocol.client.Message;
using jabber.protocol.iq;
using jabber.protocol.x;
using Xunit;

namespace Quaderia.Tests.Jabber
{
    /// <summary>
    /// JabberClient against the central server (prosody started by tools/prosody.sh: quaderia.example
    /// on 127.0.0.1:5222, test users jabbertest_a and jabbertest_b).
    /// </summary>
    public class JabberClientTests : IDisposable
    {
        internal const string Domain = "quaderia.example";
        internal const string Password = "DEFAULT_PASSWORD_PLACEHOLDER";
        /// <summary>
        /// Upper bound for every wait on a server answer in this class.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        private JabberClient m_a;
        private JabberClient m_b;

        /// <summary>
        /// Returns a client that is configured but not connected, so callers can attach handlers or
        /// managers before Connect.
        /// </summary>
        internal static JabberClient NewClient(string user, string password)
        {
            JabberClient c = new JabberClient();
            c["network_host"] = "127.0.0.1";
            c["to"] = Domain;
            c["user"] = user;
            c["password"] = password;
            c["plaintext"] = true;
            // A random resource such as "t" plus eight hex digits keeps two sessions of the same
            // user from colliding on one full JID.
            c.Resource = "t" + Guid.NewGuid().ToString("N").Substring(0, 8);
            c.AutoPresence = false;
            // The factory is added on every stream start, so Quaderia elements are parsed as their
            // own classes. The tests cast to those classes and would get null without it.
            c.OnStreamInit += delegate (object s, jabber.protocol.ElementStream stream) { stream.AddFactory(new ServerFactory()); };
            return c;
        }

        /// <summary>
        /// Blocks until the login succeeds, is refused or errors, then asserts success. The
        /// handlers stay attached after this returns.
        /// </summary>
        internal static void Login(JabberClient c)
        {
            ManualResetEvent done = new ManualResetEvent(false);
            string failure = null;
            c.OnAuthenticate += delegate (object s) { done.Set(); };
            // An auth error or a transport error keeps its text, so the failed assertion shows
            // what the server answered.
            c.OnAuthError += delegate (object s, IQ iq) { failure = iq.OuterXml; done.Set(); };
            c.OnError += delegate (object s, Exception ex) { failure = ex.Message; done.Set(); };
            c.Connect();
            Assert.True(done.WaitOne(Wait), "no login answer");
            Assert.Null(failure);
        }

        public void Dispose()
        {
            if (m_a != null)
                m_a.Close();
            if (m_b != null)
                m_b.Close();
        }

        [Fact]
        public void LoginBindsTheResourceAndReportsOnTheInvokeControlThread()
        {
            // A window whose messages this thread pumps, as Main's are for its client.
            using (Form form = new Form())
            {
                // Reading Handle creates the window handle, which the client needs before it can
                // marshal events onto this form's thread.
                IntPtr handle = form.Handle;
                m_a = NewClient("jabbertest_a", Password);
                m_a.InvokeControl = form;
                Thread raisedOn = null;
                bool done = false;
                m_a.OnAuthenticate += delegate (object s) { raisedOn = Thread.CurrentThread; done = true; };
                m_a.OnAuthError += delegate (object s, IQ iq) { done = true; };
                // Blocking on a wait handle here would stop the message pump, so events marshalled
                // to this thread could not run. The loop pumps and polls instead, until an answer
                // comes or Wait runs out.
                m_a.Connect();
                DateTime end = DateTime.Now + Wait;
                while (!done && DateTime.Now < end)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }

                // Proves the authenticate event ran on the pumping thread rather than on the
                // socket thread.
                Assert.Same(Thread.CurrentThread, raisedOn);
                Assert.True(m_a.IsAuthenticated);
                // The bound JID must carry the random resource that was asked for.
                Assert.Equal(new JID("jabbertest_a", Domain, m_a.Resource), m_a.JID);
            }
        }

        [Fact]
        public void WrongPasswordRaisesOnAuthError()
        {
            m_a = NewClient("jabbertest_a", "not the password");
            ManualResetEvent done = new ManualResetEvent(false);
            IQ error = null;
            bool authenticated = false;
            m_a.OnAuthenticate += delegate (object s) { authenticated = true; done.Set(); };
            m_a.OnAuthError += delegate (object s, IQ iq) { error = iq; done.Set(); };
            m_a.Connect();

            Assert.True(done.WaitOne(Wait));
            Assert.False(authenticated);
            Assert.False(m_a.IsAuthenticated);
            Assert.Equal(IQType.error, error.Type);
            // The SASL failure element's first child names the condition, here not-authorized.
            Assert.Equal("not-authorized", ((jabber.protocol.stream.Failure)error["failure", jabber.protocol.Uri.SASL]).FirstChild.LocalName);
        }

        [Fact]
        public void ChatAndQuaderiaPresenceArriveTyped()
        {
            m_a = NewClient("jabbertest_a", Password);
            m_b = NewClient("jabbertest_b", Password);
            Login(m_a);
            Login(m_b);
            // The presence manager is attached to b before a sends anything, so it sees a's
            // presence.
            PresenceManager pm = new PresenceManager();
            pm.Client = m_b;
            ManualResetEvent gotMsg = new ManualResetEvent(false);
            ManualResetEvent gotPres = new ManualResetEvent(false);
            Message msg = null;
            Presence pres = null;
            Presence managed = null;
            m_b.OnMessage += delegate (object s, Message m) { msg = m; gotMsg.Set(); };
            m_b.OnPresence += delegate (object s, Presence p)
            {
                // Compares full JIDs so that only the presence from this test's session of a is
                // taken.
                if (p.From == m_a.JID)
                {
                    pres = p;
                    // Read inside the handler, so the test expects the manager to have stored this
                    // presence before the handler runs.
                    managed = pm[m_a.JID.BareJID];
                    gotPres.Set();
                }
            };

            // The presence is addressed straight to b's full JID, with a Quaderia child that
            // carries only Local and the files hash.
            Presence op = new Presence(m_a.Document);
            op.To = m_b.JID;
            op.Show = "away";
            QuaderiaPresence qp = new QuaderiaPresence(m_a.Document);
            qp.Local = true;
            qp.SharedFilesHash = "f1";
            op.AppendChild(qp);
            m_a.Write(op);
            Message om = new Message(m_a.Document);
            om.To = m_b.JID;
            om.Type = MessageType.chat;
            // The markup characters check that the body is escaped on send and restored on
            // receipt.
            om.Body = "hello <b> & bye";
            m_a.Write(om);

            Assert.True(gotPres.WaitOne(Wait), "no presence");
            Assert.True(gotMsg.WaitOne(Wait), "no message");
            QuaderiaPresence got = pres["x", "http://quaderia.com/protocol/presence"] as QuaderiaPresence;
            Assert.NotNull(got);
            Assert.True(got.Local);
            Assert.Equal("f1", got.SharedFilesHash);
            // The hash that was never set must come back null, not empty.
            Assert.Null(got.SharedMusicHash);
            Assert.Same(pres, managed);
            Assert.Equal("away", managed.Show);
            Assert.Equal(MessageType.chat, msg.Type);
            Assert.Equal("hello <b> & bye", msg.Body);
            Assert.Equal(m_a.JID, msg.From);
        }

        [Fact]
        public void RosterKeepsRenamedItemWithItsGroup()
        {
            JID peer = new JID("jabbertest_b", Domain, null);
            m_a = NewClient("jabbertest_a", Password);
            RosterManager rm = new RosterManager();
            rm.Client = m_a;
            ManualResetEvent fetched = new ManualResetEvent(false);
            // An AutoResetEvent, so each WaitOne consumes exactly one roster push for the peer,
            // and the remove, add and rename are each awaited separately.
            AutoResetEvent changed = new AutoResetEvent(false);
            rm.OnRosterEnd += delegate (object s) { fetched.Set(); };
            rm.OnRosterItem += delegate (object s, Item ri) { if (ri.JID == peer) changed.Set(); };
            Login(m_a);
            Assert.True(fetched.WaitOne(Wait), "no roster");
            // A peer left over from an earlier run is removed first, so the add below is a real
            // change.
            if (rm[peer] != null)
            {
                rm.Remove(peer);
                Assert.True(changed.WaitOne(Wait));
            }

            rm.Add(peer, "Bee", "Friends");
            Assert.True(changed.WaitOne(Wait), "no add");
            // a rename sends the item again with its groups, as the roster tree does
            System.Collections.Generic.List<string> groups = new System.Collections.Generic.List<string>();
            foreach (Group g in rm[peer].GetGroups())
                groups.Add(g.GroupName);
            rm.Add(peer, "Bea", groups.ToArray());
            Assert.True(changed.WaitOne(Wait), "no change");
            // The first session ends here. m_b then holds a second session of the same user, and
            // Dispose closes both.
            m_a.Close();

            // A new session gets the item from the server as it was left.
            m_b = NewClient("jabbertest_a", Password);
            RosterManager again = new RosterManager();
            again.Client = m_b;
            ManualResetEvent refetched = new ManualResetEvent(false);
            again.OnRosterEnd += delegate (object s) { refetched.Set(); };
            Login(m_b);
            Assert.True(refetched.WaitOne(Wait), "no roster");
            Item item = again[peer];
            Assert.NotNull(item);
            Assert.Equal("Bea", item.Nickname);
            // The rename sent the group list again, so exactly one group, Friends, must remain.
            Assert.Equal("Friends", Assert.Single(item.GetGroups()).GroupName);

            // Leaves the server roster without the peer for the next run.
            again.Remove(peer);
        }
    }
}
