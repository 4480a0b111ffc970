// Stand-in for jabber-net's jabber.connection.DiscoManager (the jabber-net library is not available
// here): answers service discovery queries for the connected client.
using System;
using System.ComponentModel;
using jabber.client;
using jabber.protocol.client;
using jabber.protocol.iq;

namespace jabber.connection
{
    /// <summary>
    /// Answers disco#info requests to the client with its identity and features.
    /// </summary>
    public class DiscoManager : Component
    {
        private JabberClient m_stream;

        public DiscoManager() {}

        public DiscoManager(IContainer container) : this()
        {
            container.Add(this);
        }

        public JabberClient Stream
        {
            get { return m_stream; }
            set
            {
                if (m_stream != null)
                    m_stream.OnBeforeIQ -= new IQHandler(m_stream_OnIQ);
                m_stream = value;
                if (m_stream != null)
                    m_stream.OnBeforeIQ += new IQHandler(m_stream_OnIQ);
            }
        }

        private void m_stream_OnIQ(object sender, IQ iq)
        {
            DiscoInfo q = iq.Query as DiscoInfo;
            if (q == null || iq.Type != IQType.get)
                return;
            IQ res = iq.GetResponse(m_stream.Document);
            res.From = null;
            DiscoInfo info = new DiscoInfo(m_stream.Document);
            if (q.Node != null)
                info.Node = q.Node;
            info.AddIdentity("client", "pc", null);
            info.AddFeature(jabber.protocol.Uri.DISCO_INFO);
            info.AddFeature(jabber.protocol.Uri.OOB);
            info.AddFeature(jabber.protocol.Uri.COMMANDS);
            res.Query = info;
            m_stream.Write(res);
        }
    }
}
