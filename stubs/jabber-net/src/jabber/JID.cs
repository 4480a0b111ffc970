// Stand-in for jabber-net's jabber.JID (the jabber-net library is not available here).
using System;

namespace jabber
{
    /// <summary>
    /// An XMPP address: user@server/resource. Compared case-insensitively in the user and
    /// server parts, exactly in the resource.
    /// </summary>
    [Serializable]
    public class JID : IComparable
    {
        private string m_user;
        private string m_server;
        private string m_resource;

        /// <summary>
        /// Parse "user@server/resource"; user and resource are optional.
        /// </summary>
        public JID(string jid)
        {
            if (jid == null)
                throw new ArgumentNullException("jid");
            string rest = jid;
            int slash = rest.IndexOf('/');
            if (slash >= 0)
            {
                m_resource = rest.Substring(slash + 1);
                rest = rest.Substring(0, slash);
            }
            int at = rest.IndexOf('@');
            if (at >= 0)
            {
                m_user = rest.Substring(0, at);
                rest = rest.Substring(at + 1);
            }
            m_server = rest;
            if (m_server == "")
                throw new FormatException("JID without a server: " + jid);
            if (m_user == "")
                m_user = null;
            if (m_resource == "")
                m_resource = null;
        }

        public JID(string user, string server, string resource)
        {
            if (string.IsNullOrEmpty(server))
                throw new ArgumentNullException("server");
            m_user = string.IsNullOrEmpty(user) ? null : user;
            m_server = server;
            m_resource = string.IsNullOrEmpty(resource) ? null : resource;
        }

        public string User { get { return m_user; } }
        public string Server { get { return m_server; } }
        public string Resource { get { return m_resource; } }

        /// <summary>
        /// user@server, without the resource.
        /// </summary>
        public string Bare
        {
            get { return (m_user == null) ? m_server : m_user + "@" + m_server; }
        }

        /// <summary>
        /// The bare JID as a JID.
        /// </summary>
        public JID BareJID
        {
            get { return new JID(m_user, m_server, null); }
        }

        public override string ToString()
        {
            return (m_resource == null) ? Bare : Bare + "/" + m_resource;
        }

        private string Key
        {
            get
            {
                // Only the user and server are lowercased, and only here for comparison.
                // jabber-net's JID prepares every part with stringprep. This stub does not, so a
                // JID keeps the case and form it was given and is never rejected for characters
                // that stringprep would refuse.
                string b = (m_user == null) ? m_server.ToLowerInvariant() : m_user.ToLowerInvariant() + "@" + m_server.ToLowerInvariant();
                return (m_resource == null) ? b : b + "/" + m_resource;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is string)
                obj = new JID((string)obj);
            JID other = obj as JID;
            if ((object)other == null)
                return false;
            return Key == other.Key;
        }

        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }

        public int CompareTo(object obj)
        {
            if (obj == null)
                return 1;
            JID other = (obj is string) ? new JID((string)obj) : (JID)obj;
            return string.CompareOrdinal(Key, other.Key);
        }

        public static bool operator ==(JID a, JID b)
        {
            if ((object)a == null)
                return (object)b == null;
            return a.Equals(b);
        }

        public static bool operator !=(JID a, JID b)
        {
            return !(a == b);
        }

        public static implicit operator JID(string jid)
        {
            return (jid == null) ? null : new JID(jid);
        }
    }
}
