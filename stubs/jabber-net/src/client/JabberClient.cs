// Stand-in for jabber-net's jabber.client.JabberClient (the jabber-net library is not available
// here): an XMPP client connection over TCP with SASL PLAIN, resource binding and session.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml;
using jabber.connection;
using jabber.protocol;
using jabber.protocol.client;
using jabber.protocol.stream;

namespace jabber.client
{
    /// <summary>
    /// An IQ was received (or, for OnAuthError, the login failed: the IQ holds the reason).
    /// </summary>
    public delegate void IQHandler(object sender, IQ iq);
    public delegate void MessageHandler(object sender, Message msg);
    public delegate void PresenceHandler(object sender, Presence pres);
    /// <summary>
    /// The answer to an IQ sent with BeginIQ.
    /// </summary>
    internal delegate void IqCB(object sender, IQ iq);

    /// <summary>
    /// XMPP client. Settings through the properties or the indexer ("network_host", "to", "port",
    /// "user", "password", "resource", "plaintext", "auto_presence", "auto_reconnect", "auto_tls").
    /// Events are raised on InvokeControl's thread when it is set, else on the reader thread;
    /// OnStreamInit is raised before anything is parsed.
    /// </summary>
    public class JabberClient : Component
    {
        private Hashtable m_props = new Hashtable();
        private XmlDocument m_doc = new XmlDocument();
        private ISynchronizeInvoke m_invoke;
        private StanzaStream m_stream;
        private object m_lock = new object();
        private bool m_authenticated;
        private bool m_saslDone;
        private bool m_sessionNeeded;
        private bool m_userClosed;
        private bool m_authFailed;
        private JID m_jid;
        private System.Threading.Timer m_reconnect;
        private Dictionary<string, IqCB> m_pending = new Dictionary<string, IqCB>();
        private string m_bindID;
        private string m_sessionID;

        public event bedrock.ObjectHandler OnAuthenticate;
        public event IQHandler OnAuthError;
        public event StreamHandler OnStreamInit;
        public event MessageHandler OnMessage;
        public event IQHandler OnIQ;
        public event PresenceHandler OnPresence;
        /// <summary>
        /// Every stanza received after login, before the typed events.
        /// </summary>
        public event ProtocolHandler OnProtocol;
        public event bedrock.ObjectHandler OnDisconnect;
        public event bedrock.ExceptionHandler OnError;

        // The managers' hooks run before the public events, so their state is current in them.
        internal event bedrock.ObjectHandler OnBeforeAuthenticate;
        internal event PresenceHandler OnBeforePresence;
        internal event IQHandler OnBeforeIQ;
        internal event bedrock.ObjectHandler OnBeforeDisconnect;

        public JabberClient()
        {
            m_props["network_host"] = null;
            m_props["to"] = "localhost";
            m_props["port"] = 5222;
            m_props["user"] = null;
            m_props["password"] = null;
            m_props["resource"] = null;
            m_props["plaintext"] = false;
            m_props["auto_presence"] = true;
            m_props["auto_reconnect"] = -1F;
            m_props["auto_tls"] = true;
            m_props["local_cert"] = null;
        }

        public JabberClient(IContainer container) : this()
        {
            container.Add(this);
        }

        #region Settings
        /// <summary>
        /// A setting by name; numbers and flags come back as int, float and bool.
        /// </summary>
        public object this[string key]
        {
            get { lock (m_props) return m_props[key]; }
            set { lock (m_props) m_props[key] = value; }
        }

        private int IntProp(string key)
        {
            object o = this[key];
            return (o == null) ? 0 : Convert.ToInt32(o);
        }

        private bool BoolProp(string key)
        {
            object o = this[key];
            return (o != null) && Convert.ToBoolean(o);
        }

        /// <summary>
        /// Host to connect to; null means Server.
        /// </summary>
        [DefaultValue(null)]
        public string NetworkHost
        {
            get { return this["network_host"] as string; }
            set { this["network_host"] = value; }
        }

        /// <summary>
        /// The domain logged in to (the "to" of the stream).
        /// </summary>
        public string Server
        {
            get { return this["to"] as string; }
            set { this["to"] = value; }
        }

        public int Port
        {
            get { return IntProp("port"); }
            set { this["port"] = value; }
        }

        public string User
        {
            get { return this["user"] as string; }
            set { this["user"] = value; }
        }

        public string Password
        {
            get { return this["password"] as string; }
            set { this["password"] = value; }
        }

        /// <summary>
        /// Resource asked for at bind; null lets the server pick one.
        /// </summary>
        public string Resource
        {
            get { return this["resource"] as string; }
            set { this["resource"] = value; }
        }

        /// <summary>
        /// Allow SASL PLAIN without TLS (this client has no TLS, so login needs it).
        /// </summary>
        public bool PlaintextAuth
        {
            get { return BoolProp("plaintext"); }
            set { this["plaintext"] = value; }
        }

        /// <summary>
        /// Use TLS when offered; this replacement has no TLS, so it logs in without it.
        /// </summary>
        public bool AutoStartTLS
        {
            get { return BoolProp("auto_tls"); }
            set { this["auto_tls"] = value; }
        }

        /// <summary>
        /// Send available presence after login.
        /// </summary>
        public bool AutoPresence
        {
            get { return BoolProp("auto_presence"); }
            set { this["auto_presence"] = value; }
        }

        /// <summary>
        /// Seconds to wait before connecting again after a lost connection; negative for never.
        /// Close and a failed login do not reconnect.
        /// </summary>
        public float AutoReconnect
        {
            get { object o = this["auto_reconnect"]; return (o == null) ? -1F : Convert.ToSingle(o); }
            set { this["auto_reconnect"] = value; }
        }

        public X509Certificate2 LocalCertificate
        {
            get { return this["local_cert"] as X509Certificate2; }
            set { this["local_cert"] = value; }
        }

        /// <summary>
        /// Events are raised on this object's thread (a Control: the form).
        /// </summary>
        public ISynchronizeInvoke InvokeControl
        {
            get { return m_invoke; }
            set { m_invoke = value; }
        }
        #endregion

        /// <summary>
        /// For creating elements to Write.
        /// </summary>
        public XmlDocument Document
        {
            get { return m_doc; }
        }

        public bool IsAuthenticated
        {
            get { return m_authenticated; }
        }

        /// <summary>
        /// The full JID bound at login, null before.
        /// </summary>
        public JID JID
        {
            get { return m_jid; }
        }

        #region Connect / Close / Write
        /// <summary>
        /// Connect and log in in the background; OnAuthenticate or OnAuthError tell the outcome,
        /// OnError and OnDisconnect a failed connection.
        /// </summary>
        public void Connect()
        {
            StanzaStream old;
            lock (m_lock)
            {
                old = m_stream;
                m_stream = null;
                m_userClosed = false;
                m_authFailed = false;
                m_authenticated = false;
                m_saslDone = false;
                m_jid = null;
                StopReconnect();
            }
            if (old != null)
                old.Close();

            ElementStream parser = new ElementStream(new XmlDocument());
            Post(delegate
            {
                if (OnStreamInit != null)
                    OnStreamInit(this, parser);
            }, true);

            string host = NetworkHost;
            if (string.IsNullOrEmpty(host))
                host = Server;
            int port = Port;
            Thread t = new Thread(delegate () { ConnectThread(host, port, parser); });
            t.IsBackground = true;
            t.Name = "XMPP client";
            t.Start();
        }

        private void ConnectThread(string host, int port, ElementStream parser)
        {
            StanzaStream ss;
            try
            {
                ss = StanzaStream.Connect(host, port, parser);
            }
            catch (Exception ex)
            {
                Post(delegate
                {
                    if (OnError != null)
                        OnError(this, ex);
                    if (OnDisconnect != null)
                        OnDisconnect(this);
                });
                ScheduleReconnect();
                return;
            }
            lock (m_lock)
            {
                if (m_userClosed)
                {
                    ss.Close(false);
                    return;
                }
                m_stream = ss;
            }
            ss.OnElement += new ProtocolHandler(ss_OnElement);
            ss.OnClosed += new bedrock.ObjectHandler(ss_OnClosed);
            ss.OnError += new bedrock.ExceptionHandler(ss_OnError);
            ss.WriteStreamHeader(jabber.protocol.Uri.CLIENT, Server, null, null);
            ss.Run();
        }

        /// <summary>
        /// End the stream and close the connection; OnDisconnect follows.
        /// </summary>
        public void Close()
        {
            StanzaStream ss;
            lock (m_lock)
            {
                m_userClosed = true;
                m_authenticated = false;
                StopReconnect();
                ss = m_stream;
            }
            if (ss != null)
                ss.Close();
        }

        public void Write(XmlElement elem)
        {
            StanzaStream ss = m_stream;
            if (ss != null)
                ss.Write(elem);
        }

        /// <summary>
        /// Send an IQ; its result or error goes to cb (on the events' thread) instead of OnIQ.
        /// </summary>
        internal void BeginIQ(IQ iq, IqCB cb)
        {
            lock (m_pending)
                m_pending[iq.ID] = cb;
            Write(iq);
        }
        #endregion

        #region Reconnect
        private void ScheduleReconnect()
        {
            float secs = AutoReconnect;
            lock (m_lock)
            {
                if (m_userClosed || m_authFailed || secs < 0)
                    return;
                StopReconnect();
                m_reconnect = new System.Threading.Timer(delegate (object o)
                {
                    bool go;
                    lock (m_lock)
                        go = !m_userClosed && m_stream == null;
                    if (go)
                        Connect();
                }, null, (int)(secs * 1000), Timeout.Infinite);
            }
        }

        private void StopReconnect()
        {
            if (m_reconnect != null)
            {
                m_reconnect.Dispose();
                m_reconnect = null;
            }
        }
        #endregion

        #region Events' thread
        /// <summary>
        /// Run on InvokeControl's thread, in order (wait: before returning); directly when there is
        /// none (or it has no window handle yet).
        /// </summary>
        private void Post(System.Windows.Forms.MethodInvoker a, bool wait = false)
        {
            ISynchronizeInvoke inv = m_invoke;
            System.Windows.Forms.Control ctl = inv as System.Windows.Forms.Control;
            // No InvokeRequired check: Mono's can answer false on another thread right after the
            // window is created (Invoke on the window's own thread runs at once anyway).
            if (inv != null && (ctl == null || ctl.IsHandleCreated))
            {
                try
                {
                    if (wait)
                        inv.Invoke(a, null);
                    else
                        inv.BeginInvoke(a, null);
                }
                catch (InvalidOperationException)
                {
                    // The window is gone.
                }
                return;
            }
            a();
        }
        #endregion

        #region Stream handling (reader thread)
        private void ss_OnElement(object sender, XmlElement rp)
        {
            StanzaStream ss = (StanzaStream)sender;
            if (rp is Features)
            {
                Features f = (Features)rp;
                if (!m_saslDone)
                {
                    Mechanisms m = f.Mechanisms;
                    if (m == null || !m.Has("PLAIN") || !PlaintextAuth)
                    {
                        AuthError(ss, new Failure(ss.Document, "invalid-mechanism"));
                        return;
                    }
                    ss.Write(jabber.connection.sasl.PlainProcessor.GetAuth(ss.Document, User, Password));
                }
                else
                {
                    m_sessionNeeded = (f.Session != null && !f.Session.Optional);
                    IQ iq = new IQ(ss.Document);
                    iq.Type = IQType.set;
                    Bind b = new Bind(ss.Document);
                    if (Resource != null)
                        b.Resource = Resource;
                    iq.Query = b;
                    m_bindID = iq.ID;
                    ss.Write(iq);
                }
                return;
            }
            if (rp is Success)
            {
                m_saslDone = true;
                ss.Restart();
                ss.WriteStreamHeader(jabber.protocol.Uri.CLIENT, Server, null, null);
                return;
            }
            if (rp is Failure)
            {
                AuthError(ss, (Failure)rp);
                return;
            }
            if (rp is StreamError)
            {
                Exception ex = new Exception("Stream error: " + ((StreamError)rp).Condition);
                Post(delegate
                {
                    if (OnError != null)
                        OnError(this, ex);
                });
                return;
            }
            if (rp is IQ && (((IQ)rp).ID == m_bindID || ((IQ)rp).ID == m_sessionID) && ((IQ)rp).ID != null)
            {
                LoginStep(ss, (IQ)rp);
                return;
            }
            if (rp is Packet)
                Post(delegate { Dispatch((Packet)rp); });
        }

        private void LoginStep(StanzaStream ss, IQ iq)
        {
            if (iq.Type != IQType.result)
            {
                AuthErrorIQ(ss, iq);
                return;
            }
            if (iq.ID == m_bindID)
            {
                m_bindID = null;
                Bind b = iq.Query as Bind;
                m_jid = (b != null && b.JID != null) ? b.JID : new JID(User, Server, Resource);
                if (m_sessionNeeded)
                {
                    IQ s = new IQ(ss.Document);
                    s.Type = IQType.set;
                    s.Query = new Session(ss.Document);
                    m_sessionID = s.ID;
                    ss.Write(s);
                    return;
                }
            }
            m_sessionID = null;
            m_authenticated = true;
            Post(delegate
            {
                if (OnBeforeAuthenticate != null)
                    OnBeforeAuthenticate(this);
                if (AutoPresence)
                    Write(new Presence(m_doc));
                if (OnAuthenticate != null)
                    OnAuthenticate(this);
            });
        }

        private void AuthError(StanzaStream ss, Failure f)
        {
            IQ iq = new IQ(ss.Document);
            iq.Type = IQType.error;
            iq.AppendChild(f);
            AuthErrorIQ(ss, iq);
        }

        private void AuthErrorIQ(StanzaStream ss, IQ iq)
        {
            lock (m_lock)
                m_authFailed = true;
            Post(delegate
            {
                if (OnAuthError != null)
                    OnAuthError(this, iq);
            });
            ss.Close();
        }

        private void ss_OnClosed(object sender)
        {
            lock (m_lock)
            {
                if (m_stream != sender)
                    return;
                m_stream = null;
                m_authenticated = false;
            }
            Post(delegate
            {
                if (OnBeforeDisconnect != null)
                    OnBeforeDisconnect(this);
                if (OnDisconnect != null)
                    OnDisconnect(this);
            });
            ScheduleReconnect();
        }

        private void ss_OnError(object sender, Exception ex)
        {
            Post(delegate
            {
                if (OnError != null)
                    OnError(this, ex);
            });
        }
        #endregion

        #region Dispatch (events' thread)
        private void Dispatch(Packet p)
        {
            if (p is IQ)
            {
                IQ iq = (IQ)p;
                if ((iq.Type == IQType.result || iq.Type == IQType.error) && iq.ID != null)
                {
                    IqCB cb;
                    bool found;
                    lock (m_pending)
                    {
                        found = m_pending.TryGetValue(iq.ID, out cb);
                        if (found)
                            m_pending.Remove(iq.ID);
                    }
                    if (found)
                    {
                        cb(this, iq);
                        return;
                    }
                }
                if (OnBeforeIQ != null)
                    OnBeforeIQ(this, iq);
            }
            else if (p is Presence && OnBeforePresence != null)
                OnBeforePresence(this, (Presence)p);

            if (OnProtocol != null)
                OnProtocol(this, p);
            if (p is Message)
            {
                if (OnMessage != null)
                    OnMessage(this, (Message)p);
            }
            else if (p is Presence)
            {
                if (OnPresence != null)
                    OnPresence(this, (Presence)p);
            }
            else if (p is IQ)
            {
                if (OnIQ != null)
                    OnIQ(this, (IQ)p);
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }
    }
}
