// Stand-in for jabber-net's jabber.protocol.iq query classes (the jabber-net library is not
// available here).
using System;
using System.Collections.Generic;
using System.Xml;
using jabber.protocol.client;

namespace jabber.protocol.iq
{
    /// <summary>
    /// The IQ payloads known to the parser.
    /// </summary>
    public class Factory : IPacketTypes
    {
        /// <summary>
        /// Only these seven names map to classes in this stub, while jabber-net's own iq factory
        /// also registers further queries, such as jabber:iq:auth, jabber:iq:register and
        /// jabber:iq:version.
        /// </summary>
        private static QnameType[] s_qnt = new QnameType[] {
            new QnameType("query", Uri.OOB, typeof(OOB)),
            new QnameType("query", Uri.ROSTER, typeof(Roster)),
            new QnameType("item", Uri.ROSTER, typeof(Item)),
            new QnameType("group", Uri.ROSTER, typeof(Group)),
            new QnameType("query", Uri.AGENTS, typeof(AgentsQuery)),
            new QnameType("query", Uri.DISCO_INFO, typeof(DiscoInfo)),
            new QnameType("query", Uri.DISCO_ITEMS, typeof(DiscoItems))
        };

        QnameType[] IPacketTypes.Types { get { return s_qnt; } }
    }

    /// <summary>
    /// Out-of-band data (a URL to fetch a file from), jabber:iq:oob.
    /// </summary>
    public class OOB : Element
    {
        public OOB(XmlDocument doc) : base("query", Uri.OOB, doc) {}
        public OOB(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        public string Url
        {
            get { return GetElem("url"); }
            set { SetElem("url", value); }
        }

        public string Desc
        {
            get { return GetElem("desc"); }
            set { SetElem("desc", value); }
        }
    }

    /// <summary>
    /// An IQ holding an OOB query.
    /// </summary>
    public class OobIQ : IQ
    {
        public OobIQ(XmlDocument doc) : base(doc)
        {
            Query = new OOB(doc);
        }
    }

    /// <summary>
    /// Roster subscription states; remove asks the server to drop the item.
    /// </summary>
    public enum Subscription
    {
        to,
        from,
        both,
        none,
        remove
    }

    /// <summary>
    /// The roster, jabber:iq:roster.
    /// </summary>
    public class Roster : Element
    {
        public Roster(XmlDocument doc) : base("query", Uri.ROSTER, doc) {}
        public Roster(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        public Item[] GetItems()
        {
            List<Item> ret = new List<Item>();
            foreach (XmlNode n in ChildNodes)
                if (n is Item)
                    ret.Add((Item)n);
            return ret.ToArray();
        }

        public Item AddItem()
        {
            Item i = new Item(OwnerDocument);
            AppendChild(i);
            return i;
        }
    }

    /// <summary>
    /// A roster item: JID, nickname (name attribute), subscription and groups.
    /// </summary>
    public class Item : Element
    {
        public Item(XmlDocument doc) : base("item", Uri.ROSTER, doc) {}
        public Item(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        public JID JID
        {
            get { string s = GetAttribute("jid"); return (s == "") ? null : new JID(s); }
            set { SetAttribute("jid", (value == null) ? null : value.ToString()); }
        }

        public string Nickname
        {
            get { string s = GetAttribute("name"); return (s == "") ? null : s; }
            set { SetAttribute("name", value); }
        }

        /// <summary>
        /// A missing subscription reads as none.
        /// </summary>
        public Subscription Subscription
        {
            get
            {
                object o = GetEnumAttr("subscription", typeof(Subscription));
                return ((int)o == -1) ? Subscription.none : (Subscription)o;
            }
            set { SetAttribute("subscription", value.ToString()); }
        }

        public Group[] GetGroups()
        {
            List<Group> ret = new List<Group>();
            foreach (XmlNode n in ChildNodes)
                if (n is Group)
                    ret.Add((Group)n);
            return ret.ToArray();
        }

        /// <summary>
        /// Add the item to a group (once).
        /// </summary>
        public Group AddGroup(string name)
        {
            foreach (Group g in GetGroups())
                if (g.GroupName == name)
                    return g;
            Group ng = new Group(OwnerDocument);
            ng.GroupName = name;
            AppendChild(ng);
            return ng;
        }
    }

    public class Group : Element
    {
        public Group(XmlDocument doc) : base("group", Uri.ROSTER, doc) {}
        public Group(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        public string GroupName
        {
            get { return InnerText; }
            set { InnerText = value; }
        }
    }

    /// <summary>
    /// An IQ holding a roster query.
    /// </summary>
    public class RosterIQ : IQ
    {
        public RosterIQ(XmlDocument doc) : base(doc)
        {
            Query = new Roster(doc);
        }

        public Roster Instruction
        {
            get { return Query as Roster; }
        }
    }

    /// <summary>
    /// jabber:iq:agents query (legacy service list).
    /// </summary>
    public class AgentsQuery : Element
    {
        public AgentsQuery(XmlDocument doc) : base("query", Uri.AGENTS, doc) {}
        public AgentsQuery(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}
    }

    /// <summary>
    /// disco#info query: identities and features of an entity.
    /// </summary>
    public class DiscoInfo : Element
    {
        public DiscoInfo(XmlDocument doc) : base("query", Uri.DISCO_INFO, doc) {}
        public DiscoInfo(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        public string Node
        {
            get { string s = GetAttribute("node"); return (s == "") ? null : s; }
            set { SetAttribute("node", value); }
        }

        public void AddIdentity(string category, string type, string name)
        {
            XmlElement e = OwnerDocument.CreateElement("identity", Uri.DISCO_INFO);
            e.SetAttribute("category", category);
            e.SetAttribute("type", type);
            if (name != null)
                e.SetAttribute("name", name);
            AppendChild(e);
        }

        public void AddFeature(string var)
        {
            XmlElement e = OwnerDocument.CreateElement("feature", Uri.DISCO_INFO);
            e.SetAttribute("var", var);
            AppendChild(e);
        }
    }

    /// <summary>
    /// disco#items query.
    /// </summary>
    public class DiscoItems : Element
    {
        public DiscoItems(XmlDocument doc) : base("query", Uri.DISCO_ITEMS, doc) {}
        public DiscoItems(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}
    }
}
