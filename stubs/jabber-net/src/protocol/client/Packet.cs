// Stand-in for jabber-net's jabber.protocol.client stanza classes (the jabber-net library is not
// available here).
using System;
using System.Threading;
using System.Xml;

namespace jabber.protocol.client
{
    /// <summary>
    /// The stanza types of jabber:client.
    /// </summary>
    public class Factory : IPacketTypes
    {
        private static QnameType[] s_qnt = new QnameType[] {
            new QnameType("message", Uri.CLIENT, typeof(Message)),
            new QnameType("presence", Uri.CLIENT, typeof(Presence)),
            new QnameType("iq", Uri.CLIENT, typeof(IQ)),
            new QnameType("error", Uri.CLIENT, typeof(Error)),
            // Server-to-server and component streams use the same stanzas.
            new QnameType("message", Uri.SERVER, typeof(Message)),
            new QnameType("presence", Uri.SERVER, typeof(Presence)),
            new QnameType("iq", Uri.SERVER, typeof(IQ)),
            new QnameType("error", Uri.SERVER, typeof(Error))
        };

        QnameType[] IPacketTypes.Types { get { return s_qnt; } }
    }

    /// <summary>
    /// Base of message, presence and iq: addressing and id.
    /// </summary>
    public class Packet : Element
    {
        private static int s_nextID;

        public Packet(string localName, XmlDocument doc) : base(localName, Uri.CLIENT, doc) {}
        public Packet(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        /// <summary>
        /// A new id, unique in this process.
        /// </summary>
        public static string NextID()
        {
            return "JN_" + Interlocked.Increment(ref s_nextID);
        }

        public JID To
        {
            get { string s = GetAttribute("to"); return (s == "") ? null : new JID(s); }
            set { SetAttribute("to", (value == null) ? null : value.ToString()); }
        }

        public JID From
        {
            get { string s = GetAttribute("from"); return (s == "") ? null : new JID(s); }
            set { SetAttribute("from", (value == null) ? null : value.ToString()); }
        }

        public string ID
        {
            get { string s = GetAttribute("id"); return (s == "") ? null : s; }
            set { SetAttribute("id", value); }
        }

        /// <summary>
        /// The error child, null when there is none.
        /// </summary>
        public Error Error
        {
            get { return GetChild("error") as Error; }
            set { ReplaceChild(value, "error", NamespaceURI); }
        }
    }

    /// <summary>
    /// A stanza error: &lt;error type='cancel'&gt;&lt;condition xmlns='urn:ietf:params:xml:ns:xmpp-stanzas'/&gt;&lt;/error&gt;.
    /// </summary>
    public class Error : Element
    {
        public Error(XmlDocument doc) : base("error", Uri.CLIENT, doc) {}
        public Error(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        /// <summary>
        /// An error with a defined condition, e.g. "item-not-found", and its type, e.g. "cancel".
        /// </summary>
        public Error(XmlDocument doc, string condition, string type) : this(doc)
        {
            Type = type;
            AppendChild(doc.CreateElement(condition, Uri.STANZAS));
        }

        public string Type
        {
            get { return GetAttribute("type"); }
            set { SetAttribute("type", value); }
        }
    }

    public enum MessageType
    {
        normal = -1,
        error,
        chat,
        groupchat,
        headline
    }

    public class Message : Packet
    {
        public Message(XmlDocument doc) : base("message", doc) {}
        public Message(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        /// <summary>
        /// A missing or unknown type reads as normal; normal is written as no type.
        /// </summary>
        public MessageType Type
        {
            get { return (MessageType)GetEnumAttr("type", typeof(MessageType)); }
            set { SetAttribute("type", (value == MessageType.normal) ? null : value.ToString()); }
        }

        public string Body
        {
            get { return GetElem("body"); }
            set { SetElem("body", value); }
        }

        public string Subject
        {
            get { return GetElem("subject"); }
            set { SetElem("subject", value); }
        }

        public string Thread
        {
            get { return GetElem("thread"); }
            set { SetElem("thread", value); }
        }
    }

    public enum PresenceType
    {
        available = -1,
        unavailable,
        subscribe,
        subscribed,
        unsubscribe,
        unsubscribed,
        probe,
        error,
        invisible
    }

    public class Presence : Packet
    {
        public Presence(XmlDocument doc) : base("presence", doc) {}
        public Presence(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        /// <summary>
        /// A missing type reads as available; available is written as no type.
        /// </summary>
        public PresenceType Type
        {
            get { return (PresenceType)GetEnumAttr("type", typeof(PresenceType)); }
            set { SetAttribute("type", (value == PresenceType.available) ? null : value.ToString()); }
        }

        public string Status
        {
            get { return GetElem("status"); }
            set { SetElem("status", value); }
        }

        /// <summary>
        /// away, chat, dnd, xa; null for plain available.
        /// </summary>
        public string Show
        {
            get { return GetElem("show"); }
            set { SetElem("show", value); }
        }

        public string Priority
        {
            get { return GetElem("priority"); }
            set { SetElem("priority", value); }
        }

        /// <summary>
        /// Priority as a number, 0 when missing or not a number.
        /// </summary>
        public int IntPriority
        {
            get
            {
                int p;
                return int.TryParse(Priority, out p) ? p : 0;
            }
        }
    }

    public enum IQType
    {
        get,
        set,
        result,
        error
    }

    public class IQ : Packet
    {
        /// <summary>
        /// A new get with a fresh id.
        /// </summary>
        public IQ(XmlDocument doc) : base("iq", doc)
        {
            ID = NextID();
            Type = IQType.get;
        }
        public IQ(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        public IQType Type
        {
            get { return (IQType)GetEnumAttr("type", typeof(IQType)); }
            set { SetAttribute("type", value.ToString()); }
        }

        /// <summary>
        /// The payload: the first child element that is not an error; setting replaces it.
        /// </summary>
        public XmlElement Query
        {
            get
            {
                foreach (XmlNode n in ChildNodes)
                    if (n is XmlElement && n.LocalName != "error")
                        return (XmlElement)n;
                return null;
            }
            set
            {
                XmlElement old = Query;
                if (old != null)
                    RemoveChild(old);
                if (value != null)
                    PrependChild(value);
            }
        }

        /// <summary>
        /// A result (or error) to this IQ: id kept, To and From exchanged, no payload.
        /// </summary>
        public IQ GetResponse(XmlDocument doc)
        {
            IQ r = new IQ(doc);
            r.ID = ID;
            r.To = From;
            r.From = To;
            r.Type = IQType.result;
            return r;
        }
    }
}
