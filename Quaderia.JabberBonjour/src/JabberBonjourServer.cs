using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;
using Bonjour;
using jabber;
using jabber.client;
using jabber.protocol;
using jabber.protocol.client;
using jabber.protocol.iq;
using jabber.protocol.x;
using Quaderia.WebServer;

namespace Quaderia.JabberBonjour
{
	/// <summary>
	/// The local XMPP server the client connects to. It checks the client's login against the central
	/// server and keeps that session for the traffic to far friends; it announces the user through
	/// Bonjour, finds the people near by and talks to their servers peer to peer; it answers the
	/// shared files and music commands and serves those files over HTTP.
	/// Settings (indexer): "port" (client), "xmpp_port" (peers), "auth_host", "auth_port" (central
	/// server), "web_path" (published folder), "web_includes" (PathIncludes), "web_user_profile"
	/// (UserProfile). Changes while stopped apply at Start.
	/// </summary>
	public class JabberBonjourServer : IDisposable
	{
		#region Constants

		private const string REG_TYPE = "_quaderia._tcp";
		private const string PRESENCE_NS = "http://quaderia.com/protocol/presence";
		private const string FILES_DIR = "Files";
		private const string MUSIC_DIR = "Music";

		#endregion

		#region Private data

		private class Peer
		{
			public JID JID;
			public ServiceInfo Service;
			public Presence LastPresence;
			public List<PeerStream> Links = new List<PeerStream>();
		}

		private object m_lock = new object();
		private Hashtable m_props = new Hashtable();
		private string m_server = "quaderia.example";
		private bool m_running;
		private JID m_userJID;

		private TcpListener m_clientListener;
		private TcpListener m_peerListener;
		private int m_peerPort;
		private List<ClientStream> m_clientStreams = new List<ClientStream>();
		private ClientStream m_client;
		private Presence m_clientPresence;
		private bool m_clientAvailable;

		private ServiceRegistration m_registration;
		private ServiceBrowser m_browser;
		private Dictionary<string, Peer> m_peers = new Dictionary<string, Peer>();

		private SharedWebServer m_web = new SharedWebServer();
		private PathIncludes m_includes;
		private UserProfile m_profile;
		private object m_indexLock = new object();
		private bool m_reindexPending;
		private string m_filesHash;
		private string m_musicHash;
		private string m_profileHash;

		#endregion

		public JabberBonjourServer()
		{
			m_props["port"] = 5222;
			m_props["xmpp_port"] = 5999;
			m_props["auth_host"] = "localhost";
			m_props["auth_port"] = 5222;
			m_props["web_path"] = null;
			m_props["web_includes"] = null;
			m_props["web_user_profile"] = null;
		}

		#region Settings

		/// <summary>
		/// A setting by name; the ports are ints.
		/// </summary>
		public object this[string key]
		{
			get { lock (m_props) return m_props[key]; }
			set
			{
				if (key == "port" || key == "xmpp_port" || key == "auth_port")
					value = Convert.ToInt32(value);
				lock (m_props)
					m_props[key] = value;
				if (key == "web_includes")
					SetIncludes(value as PathIncludes);
				else if (key == "web_user_profile")
					SetProfile(value as UserProfile);
			}
		}

		/// <summary>
		/// The XMPP domain of the users (and of the central server).
		/// </summary>
		public string Server
		{
			get { return m_server; }
			set { m_server = value; }
		}

		public bool Running
		{
			get { return m_running; }
		}

		/// <summary>
		/// The full JID the client bound at its last login; null before any login.
		/// </summary>
		public JID UserJID
		{
			get { return m_userJID; }
		}

		private int IntProp(string key)
		{
			return Convert.ToInt32(this[key]);
		}

		private void SetIncludes(PathIncludes includes)
		{
			if (m_includes != null)
				m_includes.OnChanged -= new EventHandler(Shares_OnChanged);
			m_includes = includes;
			if (m_includes != null)
				m_includes.OnChanged += new EventHandler(Shares_OnChanged);
		}

		private void SetProfile(UserProfile profile)
		{
			if (m_profile != null)
				m_profile.OnChanged -= new EventHandler(Shares_OnChanged);
			m_profile = profile;
			m_web.Profile = profile;
			if (m_profile != null)
				m_profile.OnChanged += new EventHandler(Shares_OnChanged);
		}

		#endregion

		#region Start / Stop

		/// <summary>
		/// Indexes the shares; call once the settings are in.
		/// </summary>
		public void Init()
		{
			Reindex();
		}

		/// <summary>
		/// Listens for the client on 127.0.0.1:"port" and for peers on "xmpp_port", and starts the web
		/// server. The user is announced once the client has logged in.
		/// </summary>
		public void Start()
		{
			lock (m_lock)
			{
				if (m_running)
					return;
				Reindex();
				m_web.Start();
				try
				{
					m_clientListener = Listen(IntProp("port"));
					m_peerListener = Listen(IntProp("xmpp_port"));
				}
				catch (Exception)
				{
					if (m_clientListener != null)
						m_clientListener.Stop();
					m_clientListener = null;
					m_peerListener = null;
					m_web.Stop();
					throw;
				}
				m_peerPort = ((IPEndPoint)m_peerListener.LocalEndpoint).Port;
				m_clientListener.BeginAcceptSocket(new AsyncCallback(OnClientAccept), m_clientListener);
				m_peerListener.BeginAcceptSocket(new AsyncCallback(OnPeerAccept), m_peerListener);
				m_running = true;
			}
		}

		/// <summary>
		/// A listener on 127.0.0.1; the port is taken again at once after a Stop.
		/// </summary>
		private static TcpListener Listen(int port)
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, port);
			l.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			l.Start();
			return l;
		}

		/// <summary>
		/// Closes the client's and the peers' streams, leaves Bonjour and stops listening.
		/// </summary>
		public void Stop()
		{
			List<ClientStream> clients;
			lock (m_lock)
			{
				if (!m_running)
					return;
				m_running = false;
				m_clientListener.Stop();
				m_peerListener.Stop();
				m_clientListener = null;
				m_peerListener = null;
				clients = new List<ClientStream>(m_clientStreams);
				m_clientStreams.Clear();
				m_client = null;
			}
			foreach (ClientStream cs in clients)
				cs.Close();
			LeaveNetwork();
			m_web.Stop();
		}

		public void Dispose()
		{
			Stop();
			SetIncludes(null);
			SetProfile(null);
		}

		#endregion

		#region Web

		/// <summary>
		/// The web root ("http://host:port/") of a local peer, or the user's own; null for anyone else.
		/// </summary>
		public string RootUrlForPeer(JID jid)
		{
			if (jid == null)
				return null;
			JID user = m_userJID;
			if (user != null && Key(jid) == Key(user))
				return m_web.RootUrl;
			lock (m_lock)
			{
				Peer p;
				if (m_peers.TryGetValue(Key(jid), out p) && p.Service != null)
					return p.Service.GetTxt("web");
			}
			return null;
		}

		/// <summary>
		/// Serves one file (for the offer with that id to that peer) until RemoveTemporaryShare;
		/// returns its URL relative to the web root, ending in the file's name.
		/// </summary>
		public string TemporarilyShareFile(string id, JID peer, string path)
		{
			return m_web.AddTemporaryShare(id, path);
		}

		public void RemoveTemporaryShare(string id)
		{
			m_web.RemoveTemporaryShare(id);
		}

		private void Shares_OnChanged(object sender, EventArgs e)
		{
			lock (m_indexLock)
			{
				if (m_reindexPending)
					return;
				m_reindexPending = true;
			}
			ThreadPool.QueueUserWorkItem(delegate(object o)
			{
				try
				{
					Reindex();
				}
				catch (Exception)
				{
					// a pool thread must not end the program; the next change indexes again
				}
			});
		}

		/// <summary>
		/// Indexes the shares again; when a hash changed, the user is announced again.
		/// </summary>
		private void Reindex()
		{
			bool changed;
			lock (m_indexLock)
			{
				m_reindexPending = false;
				SharedIndex idx = SharedIndex.Build(m_includes, this["web_path"] as string);
				m_web.Index = idx;
				string files = idx.HashFor(FILES_DIR);
				string music = idx.HashFor(MUSIC_DIR);
				string profile = m_web.ProfileHash();
				changed = files != m_filesHash || music != m_musicHash || profile != m_profileHash;
				m_filesHash = files;
				m_musicHash = music;
				m_profileHash = profile;
			}
			if (changed)
				Announce();
		}

		#endregion

		#region Client

		private void OnClientAccept(IAsyncResult ar)
		{
			TcpListener listener = (TcpListener)ar.AsyncState;
			Socket sock;
			try
			{
				sock = listener.EndAcceptSocket(ar);
				listener.BeginAcceptSocket(new AsyncCallback(OnClientAccept), listener);
			}
			catch (Exception)
			{
				return; // stopped
			}

			ClientStream cs = null;
			ProtocolHandler fromUpstream = delegate(object sender, XmlElement elem) { Upstream_OnProtocol(cs, elem); };
			UpstreamPlainProcessor sasl = new UpstreamPlainProcessor(this["auth_host"] as string, IntProp("auth_port"), m_server, fromUpstream);
			try
			{
				cs = new ClientStream(sock, m_server, sasl);
			}
			catch (Exception)
			{
				sock.Close(); // already gone
				return;
			}
			cs.OnBound += new bedrock.ObjectHandler(Client_OnBound);
			cs.OnClosed += new bedrock.ObjectHandler(Client_OnClosed);
			cs.OnPresence += new jabber.clientserver.PresenceHandler(Client_OnPresence);
			cs.OnMessage += new jabber.clientserver.MessageHandler(Client_OnMessage);
			cs.OnIQ += new jabber.clientserver.IQHandler(Client_OnIQ);
			lock (m_lock)
			{
				if (!m_running || listener != m_clientListener)
				{
					sock.Close();
					return;
				}
				m_clientStreams.Add(cs);
			}
			cs.Start();
		}

		/// <summary>
		/// The client logged in: it becomes the user of this server, announced through Bonjour.
		/// </summary>
		private void Client_OnBound(object sender)
		{
			ClientStream cs = (ClientStream)sender;
			ClientStream old;
			lock (m_lock)
			{
				if (!m_running)
					return;
				old = m_client;
				m_client = cs;
				m_userJID = cs.JID;
				m_clientPresence = null;
				m_clientAvailable = false;
			}
			if (old != null)
			{
				old.Close();
				LeaveNetwork();
			}
			JoinNetwork();
		}

		private void Client_OnClosed(object sender)
		{
			ClientStream cs = (ClientStream)sender;
			bool wasUser;
			lock (m_lock)
			{
				m_clientStreams.Remove(cs);
				wasUser = (m_client == cs);
				if (wasUser)
				{
					m_client = null;
					m_clientAvailable = false;
				}
			}
			if (wasUser)
				LeaveNetwork();
		}

		/// <summary>
		/// From the central server to the client.
		/// </summary>
		private void Upstream_OnProtocol(ClientStream cs, XmlElement elem)
		{
			Packet p = elem as Packet;
			if (p == null)
				return;
			JabberClient up = cs.Upstream;
			if (p.To != null && up != null && up.JID != null && p.To == up.JID && cs.JID != null)
				p.To = cs.JID;
			cs.Write(p);
		}

		private void ToUpstream(ClientStream cs, Packet p)
		{
			JabberClient up = cs.Upstream;
			if (up == null)
				return;
			p.From = null;
			up.Write(p);
		}

		private void ToClient(XmlElement elem)
		{
			ClientStream cs = m_client;
			if (cs != null)
				cs.Write(elem);
		}

		private void Client_OnPresence(object sender, Presence pres)
		{
			ClientStream cs = (ClientStream)sender;
			if (cs != m_client)
				return;
			PresenceType t = pres.Type;
			bool status = t == PresenceType.available || t == PresenceType.unavailable || t == PresenceType.invisible;
			if (pres.To != null)
			{
				// subscriptions are kept by the central server
				if (status && IsLocalPeer(pres.To))
				{
					pres.From = cs.JID;
					SendToPeer(pres.To, pres);
				}
				else
					ToUpstream(cs, pres);
				return;
			}

			if (!status)
			{
				ToUpstream(cs, pres);
				return;
			}
			bool becameAvailable;
			lock (m_lock)
			{
				becameAvailable = !m_clientAvailable && t != PresenceType.unavailable;
				m_clientAvailable = t != PresenceType.unavailable;
				m_clientPresence = pres;
			}
			ToUpstream(cs, pres);
			pres.From = cs.JID;
			foreach (Peer p in LinkedPeers())
				SendToPeer(p.JID, pres);

			if (becameAvailable)
			{
				foreach (Peer p in LocalPeers())
					ToClient(PeerPresence(p));
			}
			ToClient(OwnPresence());
		}

		private void Client_OnMessage(object sender, Message msg)
		{
			ClientStream cs = (ClientStream)sender;
			if (cs != m_client)
				return;
			if (msg.To == null)
			{
				// to everyone near by, and back to the client
				msg.From = cs.JID;
				foreach (Peer p in LocalPeers())
					SendToPeer(p.JID, msg);
				ToClient(msg);
			}
			else if (IsLocalPeer(msg.To))
			{
				msg.From = cs.JID;
				SendToPeer(msg.To, msg);
			}
			else
				ToUpstream(cs, msg);
		}

		private void Client_OnIQ(object sender, IQ iq)
		{
			ClientStream cs = (ClientStream)sender;
			if (cs != m_client)
				return;
			bool request = iq.Type == IQType.get || iq.Type == IQType.set;
			if (iq.Query is Command && request)
			{
				if (iq.To == null)
				{
					// asked of everyone near by: each answers for itself
					iq.From = cs.JID;
					foreach (Peer p in LocalPeers())
						SendToPeer(p.JID, iq);
					return;
				}
				if (Key(iq.To) == Key(cs.JID))
				{
					if (iq.From == null)
						iq.From = cs.JID;
					ToClient(AnswerCommand(iq));
					return;
				}
			}
			if (iq.To != null && IsLocalPeer(iq.To))
			{
				iq.From = cs.JID;
				SendToPeer(iq.To, iq);
			}
			else
				ToUpstream(cs, iq);
		}

		#endregion

		#region Bonjour

		private Dictionary<string, string> Txt()
		{
			Dictionary<string, string> txt = new Dictionary<string, string>();
			txt["jid"] = m_userJID == null ? "" : m_userJID.ToString();
			txt["web"] = m_web.RootUrl;
			txt["files"] = m_filesHash;
			txt["music"] = m_musicHash;
			txt["profile"] = m_profileHash;
			return txt;
		}

		/// <summary>
		/// Announces the user and starts looking for the others.
		/// </summary>
		private void JoinNetwork()
		{
			ServiceBrowser browser;
			lock (m_lock)
			{
				if (!m_running || m_client == null || m_registration != null)
					return;
				m_registration = ServiceRegistration.Register(m_userJID.Bare, REG_TYPE, "127.0.0.1", m_peerPort, Txt());
				browser = new ServiceBrowser(REG_TYPE);
				browser.ServiceFound += new ServiceHandler(Browser_ServiceFound);
				browser.ServiceUpdated += new ServiceHandler(Browser_ServiceFound);
				browser.ServiceLost += new ServiceHandler(Browser_ServiceLost);
				m_browser = browser;
			}
			browser.Start();
		}

		/// <summary>
		/// Leaves Bonjour and drops every peer.
		/// </summary>
		private void LeaveNetwork()
		{
			ServiceRegistration reg;
			ServiceBrowser browser;
			List<PeerStream> links = new List<PeerStream>();
			lock (m_lock)
			{
				reg = m_registration;
				browser = m_browser;
				m_registration = null;
				m_browser = null;
				foreach (Peer p in m_peers.Values)
					links.AddRange(p.Links);
				m_peers.Clear();
			}
			if (reg != null)
				reg.Dispose();
			if (browser != null)
				browser.Dispose();
			foreach (PeerStream ps in links)
				ps.Close();
		}

		/// <summary>
		/// The hashes changed: tell the peers (through Bonjour) and the client.
		/// </summary>
		private void Announce()
		{
			ServiceRegistration reg;
			lock (m_lock)
				reg = m_registration;
			if (reg == null)
				return;
			reg.UpdateTxt(Txt());
			if (m_clientAvailable)
				ToClient(OwnPresence());
		}

		private void Browser_ServiceFound(object sender, ServiceInfo info)
		{
			JID jid;
			try
			{
				jid = new JID(TxtValue(info, "jid") ?? info.Name);
			}
			catch (FormatException)
			{
				return;
			}
			Peer peer;
			bool connect;
			lock (m_lock)
			{
				if (sender != m_browser || m_userJID == null || Key(jid) == Key(m_userJID))
					return;
				if (!m_peers.TryGetValue(Key(jid), out peer))
				{
					peer = new Peer();
					m_peers[Key(jid)] = peer;
				}
				peer.JID = jid;
				peer.Service = info;
				connect = OpenLink(peer) == null;
			}
			if (connect)
				ConnectTo(peer);
			if (m_clientAvailable)
				ToClient(PeerPresence(peer));
		}

		private void Browser_ServiceLost(object sender, ServiceInfo info)
		{
			Peer peer;
			List<PeerStream> links;
			lock (m_lock)
			{
				if (sender != m_browser)
					return;
				string key = null;
				foreach (KeyValuePair<string, Peer> kv in m_peers)
				{
					if (kv.Value.Service != null && kv.Value.Service.Id == info.Id)
						key = kv.Key;
				}
				if (key == null)
					return;
				peer = m_peers[key];
				m_peers.Remove(key);
				links = new List<PeerStream>(peer.Links);
			}
			foreach (PeerStream ps in links)
				ps.Close();
			Presence gone = new Presence(new XmlDocument());
			gone.Type = PresenceType.unavailable;
			gone.From = peer.JID;
			ToClient(gone);
		}

		#endregion

		#region Peers

		private static string Key(JID jid)
		{
			return jid.Bare.ToLowerInvariant();
		}

		private bool IsLocalPeer(JID jid)
		{
			lock (m_lock)
			{
				Peer p;
				return m_peers.TryGetValue(Key(jid), out p) && p.Service != null;
			}
		}

		/// <summary>
		/// The peers found through Bonjour.
		/// </summary>
		private List<Peer> LocalPeers()
		{
			List<Peer> ret = new List<Peer>();
			lock (m_lock)
			{
				foreach (Peer p in m_peers.Values)
					if (p.Service != null)
						ret.Add(p);
			}
			return ret;
		}

		/// <summary>
		/// The peers found or with a stream open.
		/// </summary>
		private List<Peer> LinkedPeers()
		{
			lock (m_lock)
				return new List<Peer>(m_peers.Values);
		}

		private static PeerStream OpenLink(Peer peer)
		{
			foreach (PeerStream ps in peer.Links)
				if (!ps.Closed && ps.Remote != null)
					return ps;
			return null;
		}

		/// <summary>
		/// Opens a stream to a found peer's server.
		/// </summary>
		private PeerStream ConnectTo(Peer peer)
		{
			ServiceInfo info = peer.Service;
			JID user = m_userJID;
			if (info == null || user == null)
				return null;
			PeerStream ps;
			try
			{
				ps = PeerStream.Connect(info.Host, info.Port, user, peer.JID);
			}
			catch (Exception)
			{
				return null;
			}
			HookLink(ps);
			lock (m_lock)
			{
				if (!m_running || !m_peers.ContainsKey(Key(peer.JID)))
				{
					ps.Close();
					return null;
				}
				peer.Links.Add(ps);
			}
			ps.Start();
			Presence pres = m_clientPresence;
			if (pres != null && m_clientAvailable)
				ps.Write(pres);
			return ps;
		}

		private void HookLink(PeerStream ps)
		{
			ps.OnOpened += new bedrock.ObjectHandler(Link_OnOpened);
			ps.OnClosed += new bedrock.ObjectHandler(Link_OnClosed);
			ps.OnStanza += new ProtocolHandler(Link_OnStanza);
		}

		private void SendToPeer(JID to, XmlElement elem)
		{
			PeerStream ps;
			Peer peer;
			lock (m_lock)
			{
				if (!m_peers.TryGetValue(Key(to), out peer))
					return;
				ps = OpenLink(peer);
			}
			if (ps == null)
				ps = ConnectTo(peer);
			if (ps != null)
				ps.Write(elem);
		}

		private void OnPeerAccept(IAsyncResult ar)
		{
			TcpListener listener = (TcpListener)ar.AsyncState;
			Socket sock;
			try
			{
				sock = listener.EndAcceptSocket(ar);
				listener.BeginAcceptSocket(new AsyncCallback(OnPeerAccept), listener);
			}
			catch (Exception)
			{
				return; // stopped
			}
			JID user = m_userJID;
			if (user == null || m_client == null)
			{
				// nobody logged in to talk for
				sock.Close();
				return;
			}
			PeerStream ps;
			try
			{
				ps = PeerStream.Accept(sock, user);
			}
			catch (Exception)
			{
				sock.Close(); // already gone
				return;
			}
			HookLink(ps);
			ps.Start();
		}

		/// <summary>
		/// A peer opened a stream to us and named itself.
		/// </summary>
		private void Link_OnOpened(object sender)
		{
			PeerStream ps = (PeerStream)sender;
			lock (m_lock)
			{
				if (m_running && m_client != null)
				{
					Peer peer;
					if (!m_peers.TryGetValue(Key(ps.Remote), out peer))
					{
						peer = new Peer();
						peer.JID = ps.Remote;
						m_peers[Key(ps.Remote)] = peer;
					}
					peer.Links.Add(ps);
					return;
				}
			}
			ps.Close();
		}

		private void Link_OnClosed(object sender)
		{
			PeerStream ps = (PeerStream)sender;
			if (ps.Remote == null)
				return;
			lock (m_lock)
			{
				Peer peer;
				if (m_peers.TryGetValue(Key(ps.Remote), out peer))
				{
					peer.Links.Remove(ps);
					if (peer.Links.Count == 0 && peer.Service == null)
						m_peers.Remove(Key(ps.Remote));
				}
			}
		}

		/// <summary>
		/// A stanza from a peer: commands are answered here, the rest goes to the client.
		/// </summary>
		private void Link_OnStanza(object sender, XmlElement elem)
		{
			PeerStream ps = (PeerStream)sender;
			Peer peer;
			lock (m_lock)
			{
				if (!m_peers.TryGetValue(Key(ps.Remote), out peer) || m_client == null)
					return;
			}

			IQ iq = elem as IQ;
			if (iq != null && iq.Query is Command && (iq.Type == IQType.get || iq.Type == IQType.set))
			{
				ps.Write(AnswerCommand(iq));
				return;
			}
			Presence pres = elem as Presence;
			if (pres != null && pres.To == null &&
				(pres.Type == PresenceType.available || pres.Type == PresenceType.unavailable || pres.Type == PresenceType.invisible))
			{
				bool local;
				lock (m_lock)
				{
					peer.JID = pres.From;
					peer.LastPresence = pres;
					local = peer.Service != null;
				}
				if (local && m_clientAvailable)
					ToClient(PeerPresence(peer));
				return;
			}
			ToClient(elem);
		}

		#endregion

		#region Presence

		private static void CopyShow(Presence from, Presence to)
		{
			if (from == null)
				return;
			// invisible: offline to the others
			if (from.Type == PresenceType.invisible)
				to.Type = PresenceType.unavailable;
			else if (from.Type != PresenceType.available)
				to.Type = from.Type;
			if (from.Show != null)
				to.Show = from.Show;
			if (from.Status != null)
				to.Status = from.Status;
			if (from.Priority != null)
				to.Priority = from.Priority;
		}

		/// <summary>
		/// A local peer's presence for the client: its last show and status, marked Local with the
		/// hashes it announced.
		/// </summary>
		private Presence PeerPresence(Peer peer)
		{
			XmlDocument doc = new XmlDocument();
			Presence p = new Presence(doc);
			ServiceInfo info;
			Presence last;
			lock (m_lock)
			{
				info = peer.Service;
				last = peer.LastPresence;
				p.From = peer.JID;
			}
			p.To = m_userJID;
			CopyShow(last, p);
			QuaderiaPresence x = new QuaderiaPresence(doc);
			QuaderiaPresence theirs = last == null ? null : last["x", PRESENCE_NS] as QuaderiaPresence;
			if (theirs != null && theirs.Version != null)
				x.Version = theirs.Version;
			x.Local = true;
			if (info != null)
			{
				x.SharedFilesHash = TxtValue(info, "files");
				x.SharedMusicHash = TxtValue(info, "music");
				x.SharedProfileHash = TxtValue(info, "profile");
			}
			p.AppendChild(x);
			return p;
		}

		/// <summary>
		/// A text record value; null when absent or empty.
		/// </summary>
		private static string TxtValue(ServiceInfo info, string key)
		{
			string v = info.GetTxt(key);
			return (v == null || v == "") ? null : v;
		}

		/// <summary>
		/// The user's own presence for the client, marked Local with the user's hashes.
		/// </summary>
		private Presence OwnPresence()
		{
			XmlDocument doc = new XmlDocument();
			Presence p = new Presence(doc);
			p.From = m_userJID;
			p.To = m_userJID;
			Presence last = m_clientPresence;
			CopyShow(last, p);
			QuaderiaPresence x = new QuaderiaPresence(doc);
			QuaderiaPresence mine = last == null ? null : last["x", PRESENCE_NS] as QuaderiaPresence;
			if (mine != null && mine.Version != null)
				x.Version = mine.Version;
			x.Local = true;
			x.SharedFilesHash = m_filesHash;
			x.SharedMusicHash = m_musicHash;
			x.SharedProfileHash = m_profileHash;
			p.AppendChild(x);
			return p;
		}

		#endregion

		#region Commands

		/// <summary>
		/// "list-files"/"search-files" and "list-music"/"search-music": a result whose command holds a
		/// Data with the list's hash and one item a file; the query is the "search_request" field.
		/// </summary>
		private IQ AnswerCommand(IQ iq)
		{
			XmlDocument doc = new XmlDocument();
			Command comm = (Command)iq.Query;
			string node = comm.Node;
			IQ resp = new IQ(doc);
			resp.ID = iq.ID;
			resp.To = iq.From;
			resp.From = m_userJID;

			string dir = null;
			bool search = false;
			if (node == "list-files" || node == "search-files")
				dir = FILES_DIR;
			else if (node == "list-music" || node == "search-music")
				dir = MUSIC_DIR;
			if (node != null && node.StartsWith("search-"))
				search = true;

			Command rc = new Command(doc);
			rc.Node = node;
			if (comm.SessionId != null && comm.SessionId != "")
				rc.SessionId = comm.SessionId;
			if (dir == null)
			{
				resp.Type = IQType.error;
				resp.Query = rc;
				resp.Error = new Error(doc, "item-not-found", "cancel");
				return resp;
			}
			resp.Type = IQType.result;
			rc.Status = CommandStatus.completed;

			SharedIndex idx = m_web.Index;
			List<SharedItem> items;
			if (search)
			{
				Data req = comm["x", jabber.protocol.Uri.XDATA] as Data;
				items = idx.Search(dir, req == null ? null : req.GetFieldVal("search_request"));
			}
			else
				items = idx.ListFor(dir);

			Data d = new Data(doc);
			d.Type = XDataType.result;
			d.Hash = idx.HashFor(dir);
			bool music = dir == MUSIC_DIR;
			string[] vars = music ? new string[] { "title", "author", "album", "genre", "url" } : new string[] { "name", "bytes", "url" };
			Reported rep = d.AddReported();
			foreach (string v in vars)
				rep.AddField(v, FieldType.text_single, null, null, null);
			foreach (SharedItem item in items)
			{
				ResultItem ri = d.AddResultItem();
				if (music)
				{
					ri.AddField("title", FieldType.text_single, null, item.Title, null);
					if (item.Author != null && item.Author != "")
						ri.AddField("author", FieldType.text_single, null, item.Author, null);
					if (item.Album != null && item.Album != "")
						ri.AddField("album", FieldType.text_single, null, item.Album, null);
					if (item.Genre != null)
						ri.AddField("genre", FieldType.text_single, null, item.Genre, null);
				}
				else
				{
					ri.AddField("name", FieldType.text_single, null, item.Name, null);
					ri.AddField("bytes", FieldType.text_single, null, item.Bytes.ToString(), null);
				}
				ri.AddField("url", FieldType.text_single, null, item.Url, null);
			}
			rc.AppendChild(d);
			resp.Query = rc;
			return resp;
		}

		#endregion
	}
}
