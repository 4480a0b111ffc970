// Stand-in for jabber-net's jabber.client.RosterManager (the jabber-net library is not available
// here): the user's roster on the server.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using jabber.protocol.client;
using jabber.protocol.iq;

namespace jabber.client
{
    /// <summary>
    /// A roster item arrived (in the roster or as a change); Subscription remove means it is gone.
    /// </summary>
    public delegate void RosterItemHandler(object sender, Item ri);

    /// <summary>
    /// Fetches the roster at login and follows the server's changes (roster pushes). Add, Modify and
    /// Remove ask the server; the change comes back as OnRosterItem once the server made it.
    /// </summary>
    public class RosterManager : Component
    {
        private JabberClient m_client;
        private Dictionary<string, Item> m_items = new Dictionary<string, Item>();

        public event RosterItemHandler OnRosterItem;
        /// <summary>
        /// The full roster has been delivered.
        /// </summary>
        public event bedrock.ObjectHandler OnRosterEnd;

        public RosterManager() {}

        public RosterManager(IContainer container) : this()
        {
            container.Add(this);
        }

        public JabberClient Client
        {
            get { return m_client; }
            set
            {
                if (m_client != null)
                {
                    m_client.OnBeforeAuthenticate -= new bedrock.ObjectHandler(m_client_OnAuthenticate);
                    m_client.OnBeforeIQ -= new IQHandler(m_client_OnIQ);
                    m_client.OnBeforeDisconnect -= new bedrock.ObjectHandler(m_client_OnDisconnect);
                }
                m_client = value;
                if (m_client != null)
                {
                    m_client.OnBeforeAuthenticate += new bedrock.ObjectHandler(m_client_OnAuthenticate);
                    m_client.OnBeforeIQ += new IQHandler(m_client_OnIQ);
                    m_client.OnBeforeDisconnect += new bedrock.ObjectHandler(m_client_OnDisconnect);
                }
            }
        }

        /// <summary>
        /// The item of that (bare) JID, null when it is not in the roster.
        /// </summary>
        public Item this[JID jid]
        {
            get
            {
                Item i;
                lock (m_items)
                    return m_items.TryGetValue(jid.Bare.ToLowerInvariant(), out i) ? i : null;
            }
        }

        /// <summary>
        /// Add (or replace) an item with a nickname (may be null) and its groups.
        /// </summary>
        public void Add(JID jid, string nickname, params string[] groups)
        {
            RosterIQ riq = new RosterIQ(m_client.Document);
            riq.Type = IQType.set;
            Item i = riq.Instruction.AddItem();
            i.JID = jid.BareJID;
            if (nickname != null)
                i.Nickname = nickname;
            if (groups != null)
                foreach (string g in groups)
                    i.AddGroup(g);
            m_client.Write(riq);
        }

        /// <summary>
        /// Remove an item from the roster.
        /// </summary>
        public void Remove(JID jid)
        {
            RosterIQ riq = new RosterIQ(m_client.Document);
            riq.Type = IQType.set;
            Item i = riq.Instruction.AddItem();
            i.JID = jid.BareJID;
            i.Subscription = Subscription.remove;
            m_client.Write(riq);
        }

        private void m_client_OnAuthenticate(object sender)
        {
            RosterIQ riq = new RosterIQ(m_client.Document);
            riq.Type = IQType.get;
            m_client.BeginIQ(riq, new IqCB(GotRoster));
        }

        private void GotRoster(object sender, IQ iq)
        {
            Roster r = iq.Query as Roster;
            if (iq.Type != IQType.result || r == null)
                return;
            lock (m_items)
                m_items.Clear();
            foreach (Item i in r.GetItems())
                Update(i);
            if (OnRosterEnd != null)
                OnRosterEnd(this);
        }

        private void m_client_OnIQ(object sender, IQ iq)
        {
            // A roster push: the server changed an item. Only our own server may push.
            Roster r = iq.Query as Roster;
            if (r == null || iq.Type != IQType.set)
                return;
            JID from = iq.From;
            if (from != null && m_client.JID != null && from.Bare != m_client.JID.Bare && from.Bare != m_client.JID.Server)
                return;
            foreach (Item i in r.GetItems())
                Update(i);
            IQ res = iq.GetResponse(m_client.Document);
            res.From = null;
            m_client.Write(res);
        }

        private void Update(Item i)
        {
            if (i.JID == null)
                return;
            string key = i.JID.Bare.ToLowerInvariant();
            lock (m_items)
            {
                if (i.Subscription == Subscription.remove)
                    m_items.Remove(key);
                else
                    m_items[key] = i;
            }
            if (OnRosterItem != null)
                OnRosterItem(this, i);
        }

        private void m_client_OnDisconnect(object sender)
        {
            lock (m_items)
                m_items.Clear();
        }
    }
}
