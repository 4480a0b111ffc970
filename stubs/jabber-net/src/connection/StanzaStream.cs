// Stand-in for jabber-net's socket and XML stream plumbing (the jabber-net library is not available
// here): reads an XMPP stream from a socket or stream into typed elements and writes elements back.
// Used by JabberClient and usable as is by a server for each accepted connection.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using jabber.protocol;

namespace jabber.connection
{
    /// <summary>
    /// A new ElementStream is about to parse: register factories on it (AddFactory).
    /// </summary>
    public delegate void StreamHandler(object sender, ElementStream stream);

    /// <summary>
    /// One XMPP connection: a reader thread feeds the bytes to an ElementStream, whose events come
    /// out here on that thread (OnStreamStart with the peer's stream:stream root, OnElement with each
    /// stanza or stream-level element, typed by the parser's factories); Write sends elements.
    /// After SASL success both sides call Restart, and the initiating side then writes a new header.
    /// </summary>
    public class StanzaStream
    {
        private static readonly Encoding s_utf8 = new UTF8Encoding(false);
        private Stream m_stream;
        private Socket m_socket;
        private ElementStream m_parser;
        private object m_writeLock = new object();
        private int m_closed;
        private Thread m_thread;

        /// <summary>
        /// The peer's stream header (the stream:stream element, no children).
        /// </summary>
        public event ProtocolHandler OnStreamStart;
        /// <summary>
        /// A complete child of the stream root: a stanza or a stream-level element.
        /// </summary>
        public event ProtocolHandler OnElement;
        /// <summary>
        /// The connection is closed (by either side, or after an error); raised once.
        /// </summary>
        public event bedrock.ObjectHandler OnClosed;
        /// <summary>
        /// A read, write or parse error; the connection is closed after it.
        /// </summary>
        public event bedrock.ExceptionHandler OnError;

        public StanzaStream(Socket sock) : this(new NetworkStream(sock, true), null)
        {
            m_socket = sock;
        }

        public StanzaStream(Stream s, ElementStream parser)
        {
            m_stream = s;
            m_parser = parser ?? new ElementStream();
            m_parser.OnDocumentStart += new ProtocolHandler(m_parser_OnDocumentStart);
            m_parser.OnElement += new ProtocolHandler(m_parser_OnElement);
            m_parser.OnDocumentEnd += new bedrock.ObjectHandler(m_parser_OnDocumentEnd);
        }

        /// <summary>
        /// Connect over TCP.
        /// </summary>
        public static StanzaStream Connect(string host, int port, ElementStream parser)
        {
            TcpClient tcp = new TcpClient();
            tcp.Connect(host, port);
            tcp.NoDelay = true;
            StanzaStream ss = new StanzaStream(tcp.GetStream(), parser);
            ss.m_socket = tcp.Client;
            return ss;
        }

        /// <summary>
        /// The parser; AddFactory on it before Start.
        /// </summary>
        public ElementStream Parser
        {
            get { return m_parser; }
        }

        /// <summary>
        /// The document the parsed elements belong to.
        /// </summary>
        public XmlDocument Document
        {
            get { return m_parser.Document; }
        }

        public bool Closed
        {
            get { return m_closed != 0; }
        }

        /// <summary>
        /// Start reading on a background thread.
        /// </summary>
        public void Start()
        {
            m_thread = new Thread(new ThreadStart(Run));
            m_thread.IsBackground = true;
            m_thread.Name = "XMPP reader";
            m_thread.Start();
        }

        /// <summary>
        /// Read until the connection closes (on the calling thread).
        /// </summary>
        public void Run()
        {
            byte[] buf = new byte[8192];
            try
            {
                while (m_closed == 0)
                {
                    int n = m_stream.Read(buf, 0, buf.Length);
                    if (n <= 0)
                        break;
                    m_parser.Push(buf, 0, n);
                }
            }
            catch (Exception ex)
            {
                if (m_closed == 0 && OnError != null)
                    OnError(this, ex);
            }
            Close(false);
        }

        /// <summary>
        /// Parse what follows as a new stream (after SASL success).
        /// </summary>
        public void Restart()
        {
            m_parser.Reset();
        }

        /// <summary>
        /// Write a stream header: &lt;stream:stream xmlns=ns ...&gt;; null attributes are left out.
        /// </summary>
        public void WriteStreamHeader(string ns, string to, string from, string id)
        {
            StringBuilder sb = new StringBuilder("<?xml version='1.0'?><stream:stream xmlns='");
            sb.Append(Escape(ns)).Append("' xmlns:stream='").Append(jabber.protocol.Uri.STREAM).Append("' version='1.0'");
            if (to != null)
                sb.Append(" to='").Append(Escape(to)).Append("'");
            if (from != null)
                sb.Append(" from='").Append(Escape(from)).Append("'");
            if (id != null)
                sb.Append(" id='").Append(Escape(id)).Append("'");
            sb.Append(" xml:lang='en'>");
            Write(sb.ToString());
        }

        private static string Escape(string s)
        {
            return s.Replace("&", "&amp;").Replace("<", "&lt;").Replace("'", "&apos;").Replace("\"", "&quot;");
        }

        public void Write(XmlElement elem)
        {
            Write(elem.OuterXml);
        }

        /// <summary>
        /// Write raw XML text. A write on a closed connection is dropped.
        /// </summary>
        public void Write(string xml)
        {
            if (m_closed != 0)
                return;
            byte[] b = s_utf8.GetBytes(xml);
            try
            {
                lock (m_writeLock)
                {
                    m_stream.Write(b, 0, b.Length);
                    m_stream.Flush();
                }
            }
            catch (Exception ex)
            {
                if (m_closed == 0 && OnError != null)
                    OnError(this, ex);
                Close(false);
            }
        }

        /// <summary>
        /// End the stream (&lt;/stream:stream&gt;) and close the connection.
        /// </summary>
        public void Close()
        {
            Close(true);
        }

        public void Close(bool sendEnd)
        {
            if (sendEnd && m_closed == 0)
                Write("</stream:stream>");
            if (Interlocked.Exchange(ref m_closed, 1) != 0)
                return;
            try
            {
                if (m_socket != null)
                    m_socket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
            }
            try
            {
                m_stream.Close();
                if (m_socket != null)
                    m_socket.Close();
            }
            catch (Exception)
            {
            }
            if (OnClosed != null)
                OnClosed(this);
        }

        private void m_parser_OnDocumentStart(object sender, XmlElement rp)
        {
            if (OnStreamStart != null)
                OnStreamStart(this, rp);
        }

        private void m_parser_OnElement(object sender, XmlElement rp)
        {
            if (OnElement != null)
                OnElement(this, rp);
        }

        private void m_parser_OnDocumentEnd(object sender)
        {
            Close(true);
        }
    }
}
