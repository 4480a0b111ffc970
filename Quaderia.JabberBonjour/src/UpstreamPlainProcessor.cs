using System;
using System.Threading;
using System.Xml;
using jabber.client;
using jabber.connection.sasl;
using jabber.protocol;
using jabber.protocol.stream;

namespace Quaderia.JabberBonjour
{
	/// <summary>
	/// SASL PLAIN for the client's stream, checked by logging in to the central server with the same
	/// user and password; on success the logged in connection is kept (Upstream) to carry the traffic
	/// that is not for a local peer.
	/// </summary>
	internal class UpstreamPlainProcessor : ServerSASLProcessor
	{
		private const int LOGIN_TIMEOUT_MS = 15000;

		private string m_host;
		private int m_port;
		private string m_domain;
		private ProtocolHandler m_onProtocol;
		private JabberClient m_upstream;
		private string m_user;

		/// <summary>
		/// onProtocol gets every stanza the central server sends on the kept connection.
		/// </summary>
		public UpstreamPlainProcessor(string host, int port, string domain, ProtocolHandler onProtocol)
		{
			m_host = host;
			m_port = port;
			m_domain = domain;
			m_onProtocol = onProtocol;
		}

		/// <summary>
		/// The central server's connection, logged in; null until a step succeeded.
		/// </summary>
		public JabberClient Upstream
		{
			get { return m_upstream; }
		}

		public string User
		{
			get { return m_user; }
		}

		/// <summary>
		/// Only the Auth step: PLAIN has a single one. Blocks until the central server answered.
		/// </summary>
		public override Step step(Step s, XmlDocument doc)
		{
			Auth auth = s as Auth;
			if (auth == null || auth.Mechanism != "PLAIN")
				return new Failure(doc, "invalid-mechanism");
			string user, password;
			byte[] bytes;
			try
			{
				bytes = auth.Bytes;
			}
			catch (FormatException)
			{
				return new Failure(doc, "incorrect-encoding");
			}
			if (!PlainProcessor.Parse(bytes, out user, out password))
				return new Failure(doc, "malformed-request");

			JabberClient jc = new JabberClient();
			jc.NetworkHost = m_host;
			jc.Port = m_port;
			jc.Server = m_domain;
			jc.User = user;
			jc.Password = password;
			jc.PlaintextAuth = true;
			jc.AutoPresence = false;
			jc.AutoReconnect = -1F;

			ManualResetEvent done = new ManualResetEvent(false);
			bool ok = false;
			bool refused = false;
			jc.OnAuthenticate += delegate(object sender) { ok = true; done.Set(); };
			jc.OnAuthError += delegate(object sender, jabber.protocol.client.IQ iq) { refused = true; done.Set(); };
			jc.OnDisconnect += delegate(object sender) { done.Set(); };
			jc.OnProtocol += m_onProtocol;
			jc.Connect();

			if (!done.WaitOne(LOGIN_TIMEOUT_MS) || !ok)
			{
				jc.Close();
				return new Failure(doc, refused ? "not-authorized" : "temporary-auth-failure");
			}
			m_upstream = jc;
			m_user = user;
			return new Success(doc);
		}
	}
}
