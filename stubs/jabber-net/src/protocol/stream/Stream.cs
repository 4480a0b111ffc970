// Stand-in for jabber-net's jabber.protocol.stream elements (stream features, SASL, bind, session)
// (the jabber-net library is not available here).
using System;
using System.Collections.Generic;
using System.Xml;

namespace jabber.protocol.stream
{
    /// <summary>
    /// The stream-level elements known to the parser.
    /// </summary>
    public class Factory : IPacketTypes
    {
        private static QnameType[] s_qnt = new QnameType[] {
            new QnameType("features", Uri.STREAM, typeof(Features)),
            new QnameType("error", Uri.STREAM, typeof(StreamError)),
            new QnameType("mechanisms", Uri.SASL, typeof(Mechanisms)),
            new QnameType("auth", Uri.SASL, typeof(Auth)),
            new QnameType("challenge", Uri.SASL, typeof(Challenge)),
            new QnameType("response", Uri.SASL, typeof(Response)),
            new QnameType("success", Uri.SASL, typeof(Success)),
            new QnameType("failure", Uri.SASL, typeof(Failure)),
            new QnameType("abort", Uri.SASL, typeof(Abort)),
            new QnameType("bind", Uri.BIND, typeof(Bind)),
            new QnameType("session", Uri.SESSION, typeof(Session))
        };

        QnameType[] IPacketTypes.Types { get { return s_qnt; } }
    }

    /// <summary>
    /// stream:features, the first element of each stream from the receiving side.
    /// </summary>
    public class Features : Element
    {
        public Features(XmlDocument doc) : base("stream", new XmlQualifiedName("features", Uri.STREAM), doc) {}
        public Features(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        public Mechanisms Mechanisms
        {
            get { return this["mechanisms", Uri.SASL] as Mechanisms; }
            set { ReplaceChild(value, "mechanisms", Uri.SASL); }
        }

        public Bind Bind
        {
            get { return this["bind", Uri.BIND] as Bind; }
            set { ReplaceChild(value, "bind", Uri.BIND); }
        }

        public Session Session
        {
            get { return this["session", Uri.SESSION] as Session; }
            set { ReplaceChild(value, "session", Uri.SESSION); }
        }
    }

    /// <summary>
    /// stream:error: the condition child names the problem; the stream ends after it.
    /// </summary>
    public class StreamError : Element
    {
        public StreamError(XmlDocument doc) : base("stream", new XmlQualifiedName("error", Uri.STREAM), doc) {}
        public StreamError(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        /// <summary>
        /// An error with a defined condition, e.g. "host-unknown".
        /// </summary>
        public StreamError(XmlDocument doc, string condition) : this(doc)
        {
            AppendChild(doc.CreateElement(condition, Uri.STREAMS_ERROR));
        }

        public string Condition
        {
            get
            {
                foreach (XmlNode n in ChildNodes)
                    if (n is XmlElement && n.LocalName != "text")
                        return n.LocalName;
                return null;
            }
        }
    }

    /// <summary>
    /// The SASL mechanisms offered.
    /// </summary>
    public class Mechanisms : Element
    {
        public Mechanisms(XmlDocument doc) : base("mechanisms", Uri.SASL, doc) {}
        public Mechanisms(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        public string[] GetMechanisms()
        {
            List<string> ret = new List<string>();
            foreach (XmlNode n in ChildNodes)
                if (n is XmlElement && n.LocalName == "mechanism")
                    ret.Add(n.InnerText.Trim());
            return ret.ToArray();
        }

        public bool Has(string mechanism)
        {
            return Array.IndexOf(GetMechanisms(), mechanism) >= 0;
        }

        public void AddMechanism(string mechanism)
        {
            XmlElement e = OwnerDocument.CreateElement("mechanism", Uri.SASL);
            e.InnerText = mechanism;
            AppendChild(e);
        }
    }

    /// <summary>
    /// A SASL step: its text is the base64 of the step's bytes.
    /// </summary>
    public abstract class Step : Element
    {
        protected Step(string localName, XmlDocument doc) : base(localName, Uri.SASL, doc) {}
        protected Step(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        /// <summary>
        /// The decoded bytes; null for no text (an empty response is written as "=").
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                string s = InnerText.Trim();
                if (s == "")
                    return null;
                if (s == "=")
                    return new byte[0];
                return Convert.FromBase64String(s);
            }
            set
            {
                if (value == null)
                    InnerText = "";
                else if (value.Length == 0)
                    InnerText = "=";
                else
                    InnerText = Convert.ToBase64String(value);
            }
        }
    }

    /// <summary>
    /// The client's first step: the mechanism and its initial response.
    /// </summary>
    public class Auth : Step
    {
        public Auth(XmlDocument doc) : base("auth", doc) {}
        public Auth(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        public string Mechanism
        {
            get { return GetAttribute("mechanism"); }
            set { SetAttribute("mechanism", value); }
        }
    }

    public class Challenge : Step
    {
        public Challenge(XmlDocument doc) : base("challenge", doc) {}
        public Challenge(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}
    }

    public class Response : Step
    {
        public Response(XmlDocument doc) : base("response", doc) {}
        public Response(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}
    }

    public class Success : Step
    {
        public Success(XmlDocument doc) : base("success", doc) {}
        public Success(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}
    }

    public class Abort : Step
    {
        public Abort(XmlDocument doc) : base("abort", doc) {}
        public Abort(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}
    }

    /// <summary>
    /// SASL failure; the condition child (e.g. not-authorized) names the reason.
    /// </summary>
    public class Failure : Step
    {
        public Failure(XmlDocument doc) : base("failure", doc) {}
        public Failure(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        /// <summary>
        /// A failure with a condition, e.g. "not-authorized".
        /// </summary>
        public Failure(XmlDocument doc, string condition) : this(doc)
        {
            AppendChild(doc.CreateElement(condition, Uri.SASL));
        }
    }

    /// <summary>
    /// Resource binding: in features, and as the payload of the bind IQ (Resource asked, JID given).
    /// </summary>
    public class Bind : Element
    {
        public Bind(XmlDocument doc) : base("bind", Uri.BIND, doc) {}
        public Bind(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        public string Resource
        {
            get { return GetElem("resource"); }
            set { SetElem("resource", value); }
        }

        public JID JID
        {
            get { string s = GetElem("jid"); return (s == null) ? null : new JID(s.Trim()); }
            set { SetElem("jid", (value == null) ? null : value.ToString()); }
        }
    }

    /// <summary>
    /// Session establishment (RFC 3921): in features, and as the payload of the session IQ.
    /// </summary>
    public class Session : Element
    {
        public Session(XmlDocument doc) : base("session", Uri.SESSION, doc) {}
        public Session(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        /// <summary>
        /// The server marks the session as optional (it need not be asked for).
        /// </summary>
        public bool Optional
        {
            get { return this["optional", Uri.SESSION] != null; }
        }
    }
}
