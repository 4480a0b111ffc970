// Stand-in for jabber-net's jabber.client.PresenceManager (the jabber-net library is not available
// here): who is online, with which presence, per resource.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using jabber.protocol.client;

namespace jabber.client
{
    /// <summary>
    /// Keeps the last available presence of every full JID heard from; unavailable removes it,
    /// a disconnect forgets everything. Updated before the client's OnPresence handlers run.
    /// </summary>
    public class PresenceManager : Component
    {
        private JabberClient m_client;
        private Dictionary<JID, Presence> m_items = new Dictionary<JID, Presence>();

        public PresenceManager() {}

        public PresenceManager(IContainer container) : this()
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
                    m_client.OnBeforePresence -= new PresenceHandler(m_client_OnPresence);
                    m_client.OnBeforeDisconnect -= new bedrock.ObjectHandler(m_client_OnDisconnect);
                }
                m_client = value;
                if (m_client != null)
                {
                    m_client.OnBeforePresence += new PresenceHandler(m_client_OnPresence);
                    m_client.OnBeforeDisconnect += new bedrock.ObjectHandler(m_client_OnDisconnect);
                }
            }
        }

        private void m_client_OnPresence(object sender, Presence pres)
        {
            JID from = pres.From;
            if (from == null)
                return;
            lock (m_items)
            {
                switch (pres.Type)
                {
                    case PresenceType.available:
                    case PresenceType.invisible:
                        m_items[from] = pres;
                        break;
                    case PresenceType.unavailable:
                        if (from.Resource == null)
                        {
                            // An unavailable from a bare JID ends every resource of it.
                            foreach (JID j in new List<JID>(m_items.Keys))
                                if (j.BareJID == from)
                                    m_items.Remove(j);
                        }
                        else
                            m_items.Remove(from);
                        break;
                }
            }
        }

        private void m_client_OnDisconnect(object sender)
        {
            Clear();
        }

        public void Clear()
        {
            lock (m_items)
                m_items.Clear();
        }

        /// <summary>
        /// The presence of that full JID, or for a bare JID the one of its resources with the highest
        /// priority (the latest among equals); null when offline.
        /// </summary>
        public Presence this[JID jid]
        {
            get
            {
                if (jid == null)
                    return null;
                lock (m_items)
                {
                    Presence p;
                    if (jid.Resource != null)
                        return m_items.TryGetValue(jid, out p) ? p : null;
                    Presence best = null;
                    foreach (KeyValuePair<JID, Presence> kv in m_items)
                        if (kv.Key.BareJID == jid && (best == null || kv.Value.IntPriority >= best.IntPriority))
                            best = kv.Value;
                    return best;
                }
            }
        }
    }
}
