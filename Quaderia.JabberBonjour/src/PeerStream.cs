using System;
using System.Net.Sockets;
using System.Xml;
using jabber;
using jabber.connection;
using jabber.protocol;
using jabber.protocol.client;
using jabber.protocol.iq;

namespace Quaderia.JabberBonjour
{
	/// <summary>
	/// A peer-to-peer XMPP stream with a local peer's server (link-local style: no login, each side
	/// names itself in its stream header). Stanzas go both ways on it, whichever side opened it.
	/// </summary>
	internal class PeerStream
	{
		private StanzaStream m_ss;
		private JID m_local;
		private JID m_remote;
		private bool m_outgoing;

		/// <summary>
		/// The peer named itself (incoming streams) and stanzas may flow.
		/// </summary>
		public event bedrock.ObjectHandler OnOpened;
		public event bedrock.ObjectHandler OnClosed;
		/// <summary>
		/// A stanza from the peer; its From is always the peer's JID.
		/// </summary>
		public event ProtocolHandler OnStanza;

		private PeerStream(StanzaStream ss, JID local, JID remote, bool outgoing)
		{
			m_ss = ss;
			m_local = local;
			m_remote = remote;
			m_outgoing = outgoing;
			m_ss.Parser.AddFactory(new ServerFactory());
			m_ss.OnStreamStart += new ProtocolHandler(m_ss_OnStreamStart);
			m_ss.OnElement += new ProtocolHandler(m_ss_OnElement);
			m_ss.OnClosed += new bedrock.ObjectHandler(m_ss_OnClosed);
		}

		/// <summary>
		/// Opens a stream to the peer's server; set the events, then Start.
		/// </summary>
		public static PeerStream Connect(string host, int port, JID local, JID remote)
		{
			StanzaStream ss = StanzaStream.Connect(host, port, null);
			return new PeerStream(ss, local, remote, true);
		}

		/// <summary>
		/// A stream a peer opened to us; Remote is known once OnOpened is raised.
		/// </summary>
		public static PeerStream Accept(Socket sock, JID local)
		{
			return new PeerStream(new StanzaStream(sock), local, null, false);
		}

		#region Properties

		public JID Remote
		{
			get { return m_remote; }
		}

		public bool Closed
		{
			get { return m_ss.Closed; }
		}

		#endregion

		public void Start()
		{
			if (m_outgoing)
				m_ss.WriteStreamHeader(jabber.protocol.Uri.CLIENT, m_remote.ToString(), m_local.ToString(), null);
			m_ss.Start();
		}

		public void Write(XmlElement elem)
		{
			m_ss.Write(elem);
		}

		public void Close()
		{
			m_ss.Close();
		}

		#region Stream handling (reader thread)

		private void m_ss_OnStreamStart(object sender, XmlElement root)
		{
			if (m_outgoing)
				return;
			string from = root.GetAttribute("from");
			JID remote = null;
			try
			{
				if (from != "")
					remote = new JID(from);
			}
			catch (FormatException)
			{
			}
			m_ss.WriteStreamHeader(jabber.protocol.Uri.CLIENT, from == "" ? null : from, m_local.ToString(), Guid.NewGuid().ToString("N"));
			if (remote == null || remote.User == null)
			{
				m_ss.Write(new jabber.protocol.stream.StreamError(new XmlDocument(), "invalid-from"));
				m_ss.Close();
				return;
			}
			m_remote = remote;
			if (OnOpened != null)
				OnOpened(this);
		}

		private void m_ss_OnElement(object sender, XmlElement elem)
		{
			Packet p = elem as Packet;
			if (p == null || m_remote == null)
				return;
			// a peer speaks only for itself
			if (p.From == null || p.From.Bare.ToLowerInvariant() != m_remote.Bare.ToLowerInvariant())
				p.From = m_remote;
			if (OnStanza != null)
				OnStanza(this, p);
		}

		private void m_ss_OnClosed(object sender)
		{
			if (OnClosed != null)
				OnClosed(this);
		}

		#endregion
	}
}
