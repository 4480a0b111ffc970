// Stand-in for jabber-net's jabber.protocol.ElementStream (the jabber-net library is not available
// here): an incremental parser of an XMPP XML stream that yields each top-level child (stanza) as
// soon as it is complete, created through the registered factories.
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace jabber.protocol
{
    /// <summary>
    /// An element (or the stream's root element) was read.
    /// </summary>
    public delegate void ProtocolHandler(object sender, XmlElement rp);

    /// <summary>
    /// Push parser of an XMPP stream. Push bytes or text in as they arrive; OnDocumentStart gets the
    /// stream root (without children) when its start tag is read, OnElement each complete child of
    /// the root, OnDocumentEnd the root's end tag. Reset starts a new stream (after SASL success).
    /// Parse errors throw XmlException from Push.
    /// </summary>
    public class ElementStream
    {
        private XmlDocument m_doc;
        private ElementFactory m_factory = new ElementFactory();
        private Decoder m_decoder = new UTF8Encoding(false).GetDecoder();
        private StringBuilder m_buf = new StringBuilder();
        private int m_pos;
        private Stack<XmlElement> m_stack = new Stack<XmlElement>();
        private Stack<Dictionary<string, string>> m_ns = new Stack<Dictionary<string, string>>();
        private bool m_reset;

        public event ProtocolHandler OnDocumentStart;
        public event ProtocolHandler OnElement;
        public event bedrock.ObjectHandler OnDocumentEnd;

        public ElementStream() : this(new XmlDocument()) {}

        public ElementStream(XmlDocument doc)
        {
            m_doc = doc;
            AddFactory(new jabber.protocol.stream.Factory());
            AddFactory(new jabber.protocol.client.Factory());
            AddFactory(new jabber.protocol.iq.Factory());
            AddFactory(new jabber.protocol.x.Factory());
            Reset();
        }

        /// <summary>
        /// The document parsed elements belong to.
        /// </summary>
        public XmlDocument Document
        {
            get { return m_doc; }
        }

        /// <summary>
        /// Parse these element types as their classes from now on.
        /// </summary>
        public void AddFactory(IPacketTypes pf)
        {
            m_factory.AddType(pf);
        }

        /// <summary>
        /// Forget the current stream; the next text is a new stream header. Safe to call from an
        /// event handler: the text after the current element is parsed as the new stream.
        /// </summary>
        public void Reset()
        {
            m_stack.Clear();
            m_ns.Clear();
            Dictionary<string, string> root = new Dictionary<string, string>();
            root["xml"] = Uri.XML;
            root[""] = "";
            m_ns.Push(root);
            m_reset = true;
        }

        public void Push(byte[] buf, int offset, int length)
        {
            char[] chars = new char[m_decoder.GetCharCount(buf, offset, length)];
            int n = m_decoder.GetChars(buf, offset, length, chars, 0);
            Push(new string(chars, 0, n));
        }

        public void Push(string text)
        {
            m_buf.Append(text);
            try
            {
                while (ParseOne())
                    ;
            }
            finally
            {
                if (m_pos > 0)
                {
                    m_buf.Remove(0, m_pos);
                    m_pos = 0;
                }
            }
        }

        private int IndexOf(string s, int from)
        {
            int last = m_buf.Length - s.Length;
            for (int i = from; i <= last; i++)
            {
                int j = 0;
                while (j < s.Length && m_buf[i + j] == s[j])
                    j++;
                if (j == s.Length)
                    return i;
            }
            return -1;
        }

        // Parses one token from m_pos; false when more text is needed.
        private bool ParseOne()
        {
            if (m_pos >= m_buf.Length)
                return false;
            if (m_buf[m_pos] != '<')
            {
                int lt = IndexOf("<", m_pos);
                int end = (lt < 0) ? m_buf.Length : lt;
                string text = m_buf.ToString(m_pos, end - m_pos);
                // Text may end in the middle of an entity: keep an unfinished one for later.
                if (lt < 0)
                {
                    int amp = text.LastIndexOf('&');
                    if (amp >= 0 && text.IndexOf(';', amp) < 0)
                    {
                        text = text.Substring(0, amp);
                        end = m_pos + amp;
                    }
                }
                m_pos = end;
                if (text.Length > 0 && m_stack.Count > 1)
                    m_stack.Peek().AppendChild(m_doc.CreateTextNode(Unescape(text)));
                return lt >= 0 && m_pos < m_buf.Length;
            }
            if (m_buf.Length - m_pos < 2)
                return false;
            char c = m_buf[m_pos + 1];
            if (c == '?')
            {
                int e = IndexOf("?>", m_pos);
                if (e < 0)
                    return false;
                m_pos = e + 2;
                return true;
            }
            if (c == '!')
            {
                if (m_buf.Length - m_pos < 4)
                    return false;
                if (m_buf[m_pos + 2] == '-')
                {
                    int e = IndexOf("-->", m_pos + 4);
                    if (e < 0)
                        return false;
                    m_pos = e + 3;
                    return true;
                }
                if (m_buf.Length - m_pos < 9)
                    return false;
                if (m_buf.ToString(m_pos, 9) == "<![CDATA[")
                {
                    int e = IndexOf("]]>", m_pos + 9);
                    if (e < 0)
                        return false;
                    if (m_stack.Count > 1)
                        m_stack.Peek().AppendChild(m_doc.CreateTextNode(m_buf.ToString(m_pos + 9, e - m_pos - 9)));
                    m_pos = e + 3;
                    return true;
                }
                throw new XmlException("Unsupported markup in XMPP stream");
            }
            int close = FindTagEnd(m_pos + 1);
            if (close < 0)
                return false;
            string tag = m_buf.ToString(m_pos + 1, close - m_pos - 1);
            m_pos = close + 1;
            if (tag.StartsWith("/"))
                EndTag(tag.Substring(1).Trim());
            else
                StartTag(tag);
            return true;
        }

        // The '>' closing a tag, skipping quoted attribute values.
        private int FindTagEnd(int from)
        {
            char quote = '\0';
            for (int i = from; i < m_buf.Length; i++)
            {
                char c = m_buf[i];
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                }
                else if (c == '"' || c == '\'')
                    quote = c;
                else if (c == '>')
                    return i;
            }
            return -1;
        }

        private void StartTag(string tag)
        {
            bool empty = tag.EndsWith("/");
            if (empty)
                tag = tag.Substring(0, tag.Length - 1);
            int i = 0;
            while (i < tag.Length && !char.IsWhiteSpace(tag[i]))
                i++;
            string name = tag.Substring(0, i);
            if (name.Length == 0)
                throw new XmlException("Element without a name");

            // Attributes: name="value" or name='value'.
            List<KeyValuePair<string, string>> attrs = new List<KeyValuePair<string, string>>();
            Dictionary<string, string> scope = new Dictionary<string, string>(m_ns.Peek());
            while (true)
            {
                while (i < tag.Length && char.IsWhiteSpace(tag[i]))
                    i++;
                if (i >= tag.Length)
                    break;
                int eq = tag.IndexOf('=', i);
                if (eq < 0)
                    throw new XmlException("Attribute without a value in <" + name + ">");
                string an = tag.Substring(i, eq - i).Trim();
                int q = eq + 1;
                while (q < tag.Length && char.IsWhiteSpace(tag[q]))
                    q++;
                if (q >= tag.Length || (tag[q] != '"' && tag[q] != '\''))
                    throw new XmlException("Unquoted attribute " + an + " in <" + name + ">");
                int qe = tag.IndexOf(tag[q], q + 1);
                if (qe < 0)
                    throw new XmlException("Unterminated attribute " + an);
                string av = Unescape(tag.Substring(q + 1, qe - q - 1));
                i = qe + 1;
                if (an == "xmlns")
                    scope[""] = av;
                else if (an.StartsWith("xmlns:"))
                    scope[an.Substring(6)] = av;
                else
                    attrs.Add(new KeyValuePair<string, string>(an, av));
            }

            string prefix = "";
            string local = name;
            int colon = name.IndexOf(':');
            if (colon > 0)
            {
                prefix = name.Substring(0, colon);
                local = name.Substring(colon + 1);
            }
            string ns;
            if (!scope.TryGetValue(prefix, out ns))
                throw new XmlException("Undeclared prefix " + prefix);

            XmlElement elem = m_factory.GetElement(prefix, new XmlQualifiedName(local, ns), m_doc);
            foreach (KeyValuePair<string, string> a in attrs)
            {
                int ac = a.Key.IndexOf(':');
                if (ac > 0)
                {
                    string ap = a.Key.Substring(0, ac);
                    string ans;
                    if (!scope.TryGetValue(ap, out ans))
                        throw new XmlException("Undeclared prefix " + ap);
                    XmlAttribute att = m_doc.CreateAttribute(ap, a.Key.Substring(ac + 1), ans);
                    att.Value = a.Value;
                    elem.Attributes.Append(att);
                }
                else
                {
                    XmlAttribute att = m_doc.CreateAttribute(a.Key);
                    att.Value = a.Value;
                    elem.Attributes.Append(att);
                }
            }

            if (m_stack.Count == 0)
            {
                // The stream root: announced at once, its children are handed out one by one.
                m_stack.Push(elem);
                m_ns.Push(scope);
                m_reset = false;
                if (OnDocumentStart != null)
                    OnDocumentStart(this, elem);
                if (empty && !m_reset)
                    EndTag(name);
                return;
            }
            if (m_stack.Count > 1)
                m_stack.Peek().AppendChild(elem);
            m_stack.Push(elem);
            m_ns.Push(scope);
            if (empty)
                EndTag(name);
        }

        private void EndTag(string name)
        {
            if (m_stack.Count == 0)
                throw new XmlException("Unexpected end tag </" + name + ">");
            XmlElement elem = m_stack.Pop();
            m_ns.Pop();
            if (elem.Name != name)
                throw new XmlException("End tag </" + name + "> does not match <" + elem.Name + ">");
            if (m_stack.Count == 1)
            {
                m_reset = false;
                if (OnElement != null)
                    OnElement(this, elem);
            }
            else if (m_stack.Count == 0)
            {
                if (OnDocumentEnd != null)
                    OnDocumentEnd(this);
            }
        }

        private static string Unescape(string s)
        {
            if (s.IndexOf('&') < 0)
                return s;
            StringBuilder sb = new StringBuilder(s.Length);
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (c != '&')
                {
                    sb.Append(c);
                    i++;
                    continue;
                }
                int semi = s.IndexOf(';', i);
                if (semi < 0)
                    throw new XmlException("Unterminated entity");
                string ent = s.Substring(i + 1, semi - i - 1);
                switch (ent)
                {
                    case "lt": sb.Append('<'); break;
                    case "gt": sb.Append('>'); break;
                    case "amp": sb.Append('&'); break;
                    case "quot": sb.Append('"'); break;
                    case "apos": sb.Append('\''); break;
                    default:
                        if (ent.StartsWith("#x"))
                            sb.Append(char.ConvertFromUtf32(Convert.ToInt32(ent.Substring(2), 16)));
                        else if (ent.StartsWith("#"))
                            sb.Append(char.ConvertFromUtf32(int.Parse(ent.Substring(1))));
                        else
                            throw new XmlException("Unknown entity &" + ent + ";");
                        break;
                }
                i = semi + 1;
            }
            return sb.ToString();
        }
    }
}
