using System;
using System.Net.Sockets;
using System.Xml;
using jabber;
using jabber.client;
using jabber.clientserver;
using jabber.connection;
using jabber.protocol;
using jabber.protocol.client;
using jabber.protocol.iq;
using jabber.protocol.stream;

namespace Quaderia.JabberBonjour
{
	/// <summary>
	/// The server side of the client's connection: stream, SASL PLAIN (through the central server),
	/// resource binding and session answered here; then each stanza is handed to the events.
	/// </summary>
	internal class ClientStream
	{
		private StanzaStream m_ss;
		private string m_domain;
		private UpstreamPlainProcessor m_sasl;
		private bool m_authed;
		private JID m_jid;

		public event bedrock.ObjectHandler OnBound;
		public event bedrock.ObjectHandler OnClosed;
		public event jabber.clientserver.PresenceHandler OnPresence;
		public event jabber.clientserver.MessageHandler OnMessage;
		public event jabber.clientserver.IQHandler OnIQ;

		public ClientStream(Socket sock, string domain, UpstreamPlainProcessor sasl)
		{
			m_domain = domain;
			m_sasl = sasl;
			m_ss = new StanzaStream(sock);
			m_ss.Parser.AddFactory(new ServerFactory());
			m_ss.OnStreamStart += new ProtocolHandler(m_ss_OnStreamStart);
			m_ss.OnElement += new ProtocolHandler(m_ss_OnElement);
			m_ss.OnClosed += new bedrock.ObjectHandler(m_ss_OnClosed);
		}

		#region Properties

		/// <summary>
		/// The full JID bound by the client; null before.
		/// </summary>
		public JID JID
		{
			get { return m_jid; }
		}

		/// <summary>
		/// The central server's session of this user; null before login.
		/// </summary>
		public JabberClient Upstream
		{
			get { return m_sasl.Upstream; }
		}

		#endregion

		public void Start()
		{
			m_ss.Start();
		}

		/// <summary>
		/// Sends to the client; dropped before it bound a resource.
		/// </summary>
		public void Write(XmlElement elem)
		{
			if (m_jid != null)
				m_ss.Write(elem);
		}

		/// <summary>
		/// Ends the client's stream and (through m_ss_OnClosed) the central server's session.
		/// </summary>
		public void Close()
		{
			m_ss.Close();
		}

		#region Stream handling (reader thread)

		private void m_ss_OnStreamStart(object sender, XmlElement root)
		{
			XmlDocument doc = new XmlDocument();
			m_ss.WriteStreamHeader(jabber.protocol.Uri.CLIENT, null, m_domain, Guid.NewGuid().ToString("N"));
			Features f = new Features(doc);
			if (!m_authed)
			{
				Mechanisms m = new Mechanisms(doc);
				m.AddMechanism("PLAIN");
				f.Mechanisms = m;
			}
			else
			{
				f.Bind = new Bind(doc);
				f.Session = new Session(doc);
			}
			m_ss.Write(f);
		}

		private void m_ss_OnElement(object sender, XmlElement elem)
		{
			XmlDocument doc = new XmlDocument();
			if (!m_authed)
			{
				if (elem is Auth)
				{
					Step answer = m_sasl.step((Auth)elem, doc);
					if (answer is Success)
					{
						m_authed = true;
						m_ss.Write(answer);
						m_ss.Restart();
					}
					else
						m_ss.Write(answer);
				}
				else
				{
					m_ss.Write(new StreamError(doc, "not-authorized"));
					m_ss.Close();
				}
				return;
			}

			IQ iq = elem as IQ;
			if (iq != null && iq.Type == IQType.set && iq.Query is Bind)
			{
				string resource = ((Bind)iq.Query).Resource;
				if (resource == null || resource.Trim() == "")
					resource = "Quaderia_" + Guid.NewGuid().ToString("N").Substring(0, 8);
				JID jid = new JID(m_sasl.User, m_domain, resource.Trim());
				IQ res = iq.GetResponse(doc);
				res.From = null;
				Bind b = new Bind(doc);
				b.JID = jid;
				res.Query = b;
				m_ss.Write(res);
				m_jid = jid;
				if (OnBound != null)
					OnBound(this);
				return;
			}
			if (iq != null && iq.Type == IQType.set && iq.Query is Session)
			{
				IQ res = iq.GetResponse(doc);
				res.From = null;
				m_ss.Write(res);
				return;
			}
			if (m_jid == null)
				return;

			if (elem is Presence)
			{
				if (OnPresence != null)
					OnPresence(this, (Presence)elem);
			}
			else if (elem is Message)
			{
				if (OnMessage != null)
					OnMessage(this, (Message)elem);
			}
			else if (iq != null)
			{
				if (OnIQ != null)
					OnIQ(this, iq);
			}
		}

		private void m_ss_OnClosed(object sender)
		{
			JabberClient up = m_sasl.Upstream;
			if (up != null)
				up.Close();
			if (OnClosed != null)
				OnClosed(this);
		}

		#endregion
	}
}
