// Stand-in for jabber-net's jabber.protocol.Element and its element factory types
// (the jabber-net library is not available here).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

namespace jabber.protocol
{
    /// <summary>
    /// Namespace URIs of the XMPP protocols used.
    /// </summary>
    public class Uri
    {
        public const string STREAM = "http://etherx.jabber.org/streams";
        public const string CLIENT = "jabber:client";
        public const string SERVER = "jabber:server";
        public const string SASL = "urn:ietf:params:xml:ns:xmpp-sasl";
        public const string BIND = "urn:ietf:params:xml:ns:xmpp-bind";
        public const string SESSION = "urn:ietf:params:xml:ns:xmpp-session";
        public const string STREAMS_ERROR = "urn:ietf:params:xml:ns:xmpp-streams";
        public const string STANZAS = "urn:ietf:params:xml:ns:xmpp-stanzas";
        public const string ROSTER = "jabber:iq:roster";
        public const string OOB = "jabber:iq:oob";
        public const string AGENTS = "jabber:iq:agents";
        public const string PRIVACY = "jabber:iq:privacy";
        public const string DISCO_INFO = "http://jabber.org/protocol/disco#info";
        public const string DISCO_ITEMS = "http://jabber.org/protocol/disco#items";
        public const string COMMANDS = "http://jabber.org/protocol/commands";
        public const string XDATA = "jabber:x:data";
        public const string XML = "http://www.w3.org/XML/1998/namespace";
    }

    /// <summary>
    /// A qualified element name and the Element subclass that stands for it.
    /// </summary>
    public class QnameType
    {
        public string Name;
        public string NS;
        public Type ElementType;

        public QnameType(string localName, string ns, Type typ)
        {
            Name = localName;
            NS = ns;
            ElementType = typ;
        }
    }

    /// <summary>
    /// A set of element types for the parser (registered with ElementStream.AddFactory).
    /// </summary>
    public interface IPacketTypes
    {
        QnameType[] Types { get; }
    }

    /// <summary>
    /// Creates parsed elements as their registered classes, plain XmlElements otherwise.
    /// Each registered class has a (string prefix, XmlQualifiedName qname, XmlDocument doc) constructor.
    /// </summary>
    public class ElementFactory
    {
        private static readonly Type[] s_ctorArgs = new Type[] { typeof(string), typeof(XmlQualifiedName), typeof(XmlDocument) };
        private Dictionary<XmlQualifiedName, ConstructorInfo> m_types = new Dictionary<XmlQualifiedName, ConstructorInfo>();

        public void AddType(IPacketTypes list)
        {
            foreach (QnameType qt in list.Types)
                AddType(qt.Name, qt.NS, qt.ElementType);
        }

        public void AddType(string localName, string ns, Type t)
        {
            ConstructorInfo ci = t.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, s_ctorArgs, null);
            if (ci == null)
                throw new ArgumentException("No (prefix, qname, doc) constructor on " + t.FullName);
            lock (m_types)
                m_types[new XmlQualifiedName(localName, ns)] = ci;
        }

        public XmlElement GetElement(string prefix, XmlQualifiedName qname, XmlDocument doc)
        {
            ConstructorInfo ci;
            lock (m_types)
                m_types.TryGetValue(qname, out ci);
            if (ci == null)
                return doc.CreateElement(prefix, qname.Name, qname.Namespace);
            return (XmlElement)ci.Invoke(new object[] { prefix, qname, doc });
        }
    }

    /// <summary>
    /// Base of every typed XMPP element: an XmlElement with helpers for child text and attributes.
    /// </summary>
    public class Element : XmlElement
    {
        public Element(string localName, string ns, XmlDocument doc) : base("", localName, ns, doc) {}
        public Element(string localName, XmlDocument doc) : base("", localName, null, doc) {}
        public Element(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix ?? "", qname.Name, qname.Namespace, doc) {}

        /// <summary>
        /// The first child element with the given name (or local name), any namespace.
        /// </summary>
        protected XmlElement GetChild(string name)
        {
            XmlElement e = this[name];
            if (e != null)
                return e;
            foreach (XmlNode n in ChildNodes)
                if (n is XmlElement && n.LocalName == name)
                    return (XmlElement)n;
            return null;
        }

        /// <summary>
        /// Text of the first child element of that name, null when there is none.
        /// </summary>
        public string GetElem(string name)
        {
            XmlElement e = GetChild(name);
            return (e == null) ? null : e.InnerText;
        }

        /// <summary>
        /// Replace the child elements of that name with one holding the text (in this element's
        /// namespace); null removes them.
        /// </summary>
        public XmlElement SetElem(string name, string value)
        {
            RemoveElems(name);
            if (value == null)
                return null;
            XmlElement e = OwnerDocument.CreateElement(name, NamespaceURI);
            if (value != "")
                e.InnerText = value;
            AppendChild(e);
            return e;
        }

        /// <summary>
        /// Remove every child element of that name (or local name).
        /// </summary>
        public void RemoveElems(string name)
        {
            List<XmlNode> gone = new List<XmlNode>();
            foreach (XmlNode n in ChildNodes)
                if (n is XmlElement && (n.Name == name || n.LocalName == name))
                    gone.Add(n);
            foreach (XmlNode n in gone)
                RemoveChild(n);
        }

        /// <summary>
        /// Remove every child element of that local name and namespace.
        /// </summary>
        public void RemoveElems(string localName, string ns)
        {
            List<XmlNode> gone = new List<XmlNode>();
            foreach (XmlNode n in ChildNodes)
                if (n is XmlElement && n.LocalName == localName && n.NamespaceURI == ns)
                    gone.Add(n);
            foreach (XmlNode n in gone)
                RemoveChild(n);
        }

        /// <summary>
        /// Replace the child of that element's name and namespace by it (null just removes).
        /// </summary>
        public void ReplaceChild(XmlElement value, string localName, string ns)
        {
            RemoveElems(localName, ns);
            if (value != null)
                AppendChild(value);
        }

        /// <summary>
        /// The attribute read as a member of the enum type (boxed); a missing or unknown value
        /// gives the enum value -1.
        /// </summary>
        public object GetEnumAttr(string name, Type enumType)
        {
            string val = GetAttribute(name);
            if (!string.IsNullOrEmpty(val) && Enum.IsDefined(enumType, val))
                return Enum.Parse(enumType, val);
            return Enum.ToObject(enumType, -1);
        }

        /// <summary>
        /// Set an attribute; null removes it.
        /// </summary>
        public new void SetAttribute(string name, string value)
        {
            if (value == null)
                RemoveAttribute(name);
            else
                base.SetAttribute(name, value);
        }

        /// <summary>
        /// The element as XML text.
        /// </summary>
        public override string ToString()
        {
            return OuterXml;
        }
    }
}
