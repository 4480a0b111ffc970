/*
 * Starts JabberBonjourServer instances on free ports, with shares in a temporary folder for each
 * test, and logs JabberClients in through them. The tests cover login pass-through to the central
 * server, discovery of nearby peers, chat, groupchat and presence between peers, file and music
 * commands, web downloads and refusal of paths outside the shares. The constructor points the
 * Bonjour registry at the test's own folder through a process-wide environment variable. Dispose
 * closes clients, then servers, then clears that variable. Each TestClient records every stanza it
 * receives in a list under a lock, and WaitFor scans that list and sleeps on its monitor until a
 * match arrives or the deadline passes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using jabber;
using jabber.client;
using jabber.protocol.client;
using jabber.protocol.iq;
using jabber.protocol.x;
using Quaderia.JabberBonjour;
using Quaderia.WebServer;
using Xunit;

namespace Quaderia.Tests.JabberBonjour
{
	/// <summary>
	/// JabberBonjourServer with the central server (prosody, started by test.sh) and real clients:
	/// servers on free ports, shares in temp folders, and a Bonjour registry folder of each test's own
	/// so that other runs on this machine are not seen.
	/// </summary>
	[Collection("JabberBonjour")]
	public class JabberBonjourServerTests : IDisposable
	{
		const string Domain = "quaderia.example";
		const string Password = "DEFAULT_PASSWORD_PLACEHOLDER";
		const int WaitMs = 15000;

		string m_tmp;
		List<JabberBonjourServer> m_servers = new List<JabberBonjourServer>();
		List<TestClient> m_clients = new List<TestClient>();

		public JabberBonjourServerTests()
		{
			m_tmp = Path.Combine(Path.GetTempPath(), "jb-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(m_tmp);
			// Every server started by this test finds peers only through this folder.
			Environment.SetEnvironmentVariable("QUADERIA_BONJOUR_DIR", Path.Combine(m_tmp, "bonjour"));
		}

		public void Dispose()
		{
			foreach (TestClient c in m_clients)
				c.Client.Close();
			foreach (JabberBonjourServer s in m_servers)
				s.Dispose();
			Environment.SetEnvironmentVariable("QUADERIA_BONJOUR_DIR", null);
			// A failed delete is ignored, so cleanup never throws from Dispose.
			try { Directory.Delete(m_tmp, true); }
			catch (Exception) { }
		}

		#region Helpers

		/// <summary>
		/// A started server sharing the folder "name/Files" (made here) and "name/Music".
		/// </summary>
		JabberBonjourServer StartServer(string name, out PathIncludes includes, bool filesEnabled = true)
		{
			string root = Path.Combine(m_tmp, name);
			Directory.CreateDirectory(Path.Combine(root, "Files"));
			Directory.CreateDirectory(Path.Combine(root, "Music"));
			includes = new PathIncludes();
			PathInclude files = new PathInclude("Files");
			files.Enabled = filesEnabled;
			files.IncludedDirs.Add(Path.Combine(root, "Files"));
			includes.Includes.Add(files);
			PathInclude music = new PathInclude("Music");
			music.IncludedDirs.Add(Path.Combine(root, "Music"));
			includes.Includes.Add(music);

			JabberBonjourServer server = new JabberBonjourServer();
			server["web_path"] = Path.Combine(root, "Published");
			server["web_includes"] = includes;
			server["web_user_profile"] = new UserProfile();
			// Init runs before the server, auth host and ports are set, and Start runs last. Both
			// ports come from FreePort, so servers in one test do not clash.
			server.Init();
			server.Server = Domain;
			server["auth_host"] = "127.0.0.1";
			server["auth_port"] = 5222;
			server["port"] = Quaderia.Tests.Client.TwoUsers.FreePort();
			server["xmpp_port"] = Quaderia.Tests.Client.TwoUsers.FreePort();
			server.Start();
			m_servers.Add(server);
			return server;
		}

		/// <summary>
		/// Done is set on success, on an auth error and on disconnect. Returning therefore only
		/// means an answer came, and callers check Authenticated themselves.
		/// </summary>
		TestClient Login(JabberBonjourServer server, string user, string password)
		{
			TestClient c = new TestClient(server, user, password);
			m_clients.Add(c);
			Assert.True(c.Done.WaitOne(WaitMs), "no answer to the login");
			return c;
		}

		static string Download(string url)
		{
			using (WebClient wc = new WebClient())
				return wc.DownloadString(url);
		}

		/// <summary>
		/// Gives the HTTP status even for error codes, for example 404 from a WebException's
		/// response. A failure with no response, such as a timeout, is rethrown.
		/// </summary>
		static HttpStatusCode Status(string url)
		{
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
			req.Timeout = WaitMs;
			try
			{
				using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
					return resp.StatusCode;
			}
			catch (WebException e)
			{
				if (e.Response == null)
					throw;
				return ((HttpWebResponse)e.Response).StatusCode;
			}
		}

		/// <summary>
		/// Builds an execute request for the given command node. A null query sends no form.
		/// Otherwise a submit data form is added with the query text in the field "search_request".
		/// A null to leaves the IQ without an addressee.
		/// </summary>
		static CommandIQ NewCommand(TestClient c, string node, JID to, string query)
		{
			CommandIQ iq = new CommandIQ(c.Client.Document);
			Command comm = (Command)iq.Query;
			iq.Type = IQType.set;
			iq.To = to;
			comm.Node = node;
			comm.Action = CommandAction.execute;
			if (query != null)
			{
				Data d = new Data(c.Client.Document);
				d.Type = XDataType.submit;
				d.AddField("search_request", FieldType.boolean, null, query, null);
				comm.AppendChild(d);
			}
			return iq;
		}

		static Data ResultData(IQ iq)
		{
			return ((Command)iq.Query)["x", "jabber:x:data"] as Data;
		}

		/// <summary>
		/// Returns the Quaderia element only when it is marked Local, which marks a presence as
		/// coming from a nearby peer. Otherwise it returns null.
		/// </summary>
		static QuaderiaPresence LocalState(Presence p)
		{
			QuaderiaPresence x = p["x", "http://quaderia.com/protocol/presence"] as QuaderiaPresence;
			return (x != null && x.Local) ? x : null;
		}

		/// <summary>
		/// A client logged in through a server, keeping what it receives.
		/// </summary>
		class TestClient
		{
			public JabberClient Client = new JabberClient();
			public ManualResetEvent Done = new ManualResetEvent(false);
			public bool Authenticated;
			/// <summary>
			/// Never cleared, so WaitFor also matches stanzas that arrived before it was called,
			/// and repeated calls can return the same stanza.
			/// </summary>
			List<Packet> m_got = new List<Packet>();

			public TestClient(JabberBonjourServer server, string user, string password)
			{
				Client.NetworkHost = "127.0.0.1";
				Client.Port = (int)server["port"];
				Client.Server = Domain;
				Client.User = user;
				Client.Password = password;
				Client.PlaintextAuth = true;
				Client.AutoPresence = false;
				// as Main does: commands and the Quaderia presence are parsed as their classes
				Client.OnStreamInit += delegate(object s, jabber.protocol.ElementStream es) { es.AddFactory(new ServerFactory()); };
				Client.OnAuthenticate += delegate(object s) { Authenticated = true; Done.Set(); };
				Client.OnAuthError += delegate(object s, IQ iq) { Done.Set(); };
				Client.OnDisconnect += delegate(object s) { Done.Set(); };
				Client.OnProtocol += delegate(object s, XmlElement e)
				{
					lock (m_got)
					{
						m_got.Add((Packet)e);
						// Wakes every WaitFor blocked on the list so it can rescan.
						Monitor.PulseAll(m_got);
					}
				};
				Client.Connect();
			}

			public void SendPresence()
			{
				// An available presence whose Quaderia child carries only a version.
				Presence p = new Presence(Client.Document);
				QuaderiaPresence x = new QuaderiaPresence(Client.Document);
				x.Version = "1";
				p.AppendChild(x);
				Client.Write(p);
			}

			/// <summary>
			/// The first stanza received that matches; fails after the wait.
			/// </summary>
			public T WaitFor<T>(Predicate<T> match) where T : Packet
			{
				DateTime end = DateTime.UtcNow.AddMilliseconds(WaitMs);
				lock (m_got)
				{
					while (true)
					{
						foreach (Packet p in m_got)
							if (p is T && match((T)p))
								return (T)p;
						int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
						Assert.True(left > 0, "nothing matching arrived in time");
						Monitor.Wait(m_got, left);
					}
				}
			}
		}

		/// <summary>
		/// Two servers, fa_1001 and fa_1002 logged in through them and available.
		/// </summary>
		void TwoPeers(out JabberBonjourServer sa, out PathIncludes incA, out TestClient a,
			out JabberBonjourServer sb, out TestClient b)
		{
			PathIncludes incB;
			sa = StartServer("a", out incA);
			sb = StartServer("b", out incB);
			// a logs in through sa and b through sb, so every exchange below crosses between two
			// servers.
			a = Login(sa, "fa_1001", Password);
			b = Login(sb, "fa_1002", Password);
			Assert.True(a.Authenticated && b.Authenticated);
			a.SendPresence();
			b.SendPresence();
		}

		#endregion

		[Fact]
		public void Client_LogsInThroughServer_AndRosterGoesToCentralServer()
		{
			PathIncludes inc;
			JabberBonjourServer server = StartServer("a", out inc);
			TestClient c = Login(server, "fa_1003", Password);

			Assert.True(c.Authenticated);
			Assert.Equal("fa_1003@" + Domain, server.UserJID.Bare);
			Assert.Equal(server.UserJID, c.Client.JID);

			// not for a local peer: answered by prosody through the kept session
			RosterIQ roster = new RosterIQ(c.Client.Document);
			c.Client.Write(roster);
			IQ res = c.WaitFor<IQ>(iq => iq.ID == roster.ID);
			Assert.Equal(IQType.result, res.Type);
			Assert.True(res.Query is Roster);

			// Stop closes the client's stream; Start on the same ports works again
			ManualResetEvent gone = new ManualResetEvent(false);
			c.Client.OnDisconnect += delegate(object s) { gone.Set(); };
			// Stop must close the client's stream. Start then reuses the same ports, and a fresh
			// login through them must succeed.
			server.Stop();
			Assert.True(gone.WaitOne(WaitMs));
			Assert.False(server.Running);
			server.Start();
			Assert.True(Login(server, "fa_1003", Password).Authenticated);
		}

		[Fact]
		public void Client_WithWrongPassword_IsRefused()
		{
			PathIncludes inc;
			JabberBonjourServer server = StartServer("a", out inc);
			TestClient c = Login(server, "fa_1003", "not the password");

			Assert.False(c.Authenticated);
			// A refused login leaves the server with no user.
			Assert.Null(server.UserJID);
		}

		[Fact]
		public void TwoServers_FindEachOther_ChatGroupchatAndPresenceCross_AndPeerLeaves()
		{
			JabberBonjourServer sa, sb;
			PathIncludes incA;
			TestClient a, b;
			TwoPeers(out sa, out incA, out a, out sb, out b);

			// b sees a near by, with a's shared hashes
			Presence pa = b.WaitFor<Presence>(p => p.From.Bare == "fa_1001@" + Domain && LocalState(p) != null);
			Assert.NotNull(LocalState(pa).SharedFilesHash);
			Assert.NotNull(LocalState(pa).SharedMusicHash);
			Assert.NotNull(LocalState(pa).SharedProfileHash);
			Assert.NotNull(sb.RootUrlForPeer(new JID("fa_1001@" + Domain)));
			a.WaitFor<Presence>(p => p.From.Bare == "fa_1002@" + Domain && LocalState(p) != null);

			Message chat = new Message(a.Client.Document);
			chat.Type = MessageType.chat;
			chat.To = new JID("fa_1002@" + Domain);
			chat.Body = "hello b";
			a.Client.Write(chat);
			Message got = b.WaitFor<Message>(m => m.Body == "hello b");
			// A chat keeps its To when it crosses servers.
			Assert.NotNull(got.To);
			Assert.Equal("fa_1001@" + Domain, got.From.Bare);

			Message group = new Message(b.Client.Document);
			group.Type = MessageType.groupchat;
			group.Body = "hello all";
			b.Client.Write(group);
			// A groupchat with no To reaches a without one, and b gets its own copy back from its
			// own server with its bare JID as the sender.
			Message inA = a.WaitFor<Message>(m => m.Body == "hello all");
			Assert.Null(inA.To);
			Assert.Equal("fa_1002@" + Domain, inA.From.Bare);
			Message echo = b.WaitFor<Message>(m => m.Body == "hello all");
			Assert.Null(echo.To);
			Assert.Equal(sb.UserJID.Bare, echo.From.Bare);

			// b goes: a's client is told, and b is no longer near
			sb.Stop();
			a.WaitFor<Presence>(p => p.From.Bare == "fa_1002@" + Domain && p.Type == PresenceType.unavailable);
			Assert.Null(sa.RootUrlForPeer(new JID("fa_1002@" + Domain)));
		}

		[Fact]
		public void ListAndSearchFiles_AnsweredFromShares_FileDownloadsFromPeer_AndChangeIsAnnounced()
		{
			JabberBonjourServer sa, sb;
			PathIncludes incA;
			TestClient a, b;
			string filesA = Path.Combine(m_tmp, "a", "Files");
			// The files exist before the servers start, so the first presence already carries the
			// hash of both.
			Directory.CreateDirectory(filesA);
			File.WriteAllText(Path.Combine(filesA, "alpha report.txt"), "alpha content");
			File.WriteAllText(Path.Combine(filesA, "beta.txt"), "beta");
			TwoPeers(out sa, out incA, out a, out sb, out b);
			JID jidA = new JID("fa_1001@" + Domain);
			Presence first = b.WaitFor<Presence>(p => p.From.Bare == jidA.Bare && LocalState(p) != null);

			CommandIQ list = NewCommand(b, "list-files", jidA, null);
			b.Client.Write(list);
			IQ listed = b.WaitFor<IQ>(iq => iq.ID == list.ID && iq.Type == IQType.result);
			Assert.Equal(jidA.Bare, listed.From.Bare);
			Data d = ResultData(listed);
			// The list answer must carry the same hash that the presence announced.
			Assert.Equal(LocalState(first).SharedFilesHash, d.Hash);
			Assert.Equal(2, d.GetResultItems().Length);

			// without To: every peer answers for itself
			CommandIQ search = NewCommand(b, "search-files", null, "ALPHA");
			b.Client.Write(search);
			IQ found = b.WaitFor<IQ>(iq => iq.ID == search.ID && iq.Type == IQType.result);
			Assert.Equal(jidA.Bare, found.From.Bare);
			ResultItem[] items = ResultData(found).GetResultItems();
			Assert.Single(items);
			Assert.Equal("alpha report.txt", items[0].GetFieldVal("name"));
			// "alpha content" is 13 ASCII characters, so the reported size is 13 bytes.
			Assert.Equal("13", items[0].GetFieldVal("bytes"));
			string url = items[0].GetFieldVal("url");
			// The URL is relative. b's server prefixes it with the root URL it knows for a before
			// downloading.
			Assert.False(url.StartsWith("http://"));
			Assert.Equal("alpha content", Download(sb.RootUrlForPeer(found.From) + url));

			// a shares one more file: b is told the new hash
			File.WriteAllText(Path.Combine(filesA, "gamma.txt"), "gamma");
			incA.ChangedIncludes();
			// The old presence is still in the list, so the match requires a hash that differs
			// from the listed one.
			b.WaitFor<Presence>(p => p.From.Bare == jidA.Bare && LocalState(p) != null &&
				LocalState(p).SharedFilesHash != d.Hash);
		}

		[Fact]
		public void CommandToOwnJid_AnsweredLocally_MusicTagsRead_DisabledIncludeEmpty()
		{
			PathIncludes inc;
			string music = Path.Combine(m_tmp, "a", "Music");
			Directory.CreateDirectory(music);
			// An ID3v1 tag: "TAG" at offset 0, then 30-byte fields for title at 3, artist at 33
			// and album at 63, and the genre byte at 127. It is written into the last 128 bytes of
			// the file.
			byte[] tag = new byte[128];
			Encoding.ASCII.GetBytes("TAG").CopyTo(tag, 0);
			Encoding.ASCII.GetBytes("Song Title").CopyTo(tag, 3);
			Encoding.ASCII.GetBytes("Some Band").CopyTo(tag, 33);
			Encoding.ASCII.GetBytes("First Album").CopyTo(tag, 63);
			tag[127] = 17; // Rock
			byte[] song = new byte[1000];
			tag.CopyTo(song, song.Length - 128);
			File.WriteAllBytes(Path.Combine(music, "tagged.mp3"), song);
			// The untagged song gets its title from the file name without its extension, and
			// notes.txt is not music, so two songs are expected.
			File.WriteAllBytes(Path.Combine(music, "Untagged Tune.mp3"), new byte[1000]);
			File.WriteAllText(Path.Combine(music, "notes.txt"), "not music");
			Directory.CreateDirectory(Path.Combine(m_tmp, "a", "Files"));
			File.WriteAllText(Path.Combine(m_tmp, "a", "Files", "hidden.txt"), "x");
			JabberBonjourServer server = StartServer("a", out inc, false);
			TestClient c = Login(server, "fa_1004", Password);
			JID me = server.UserJID.BareJID;

			// Sent to the user's own bare JID, so the local server answers it.
			CommandIQ listMusic = NewCommand(c, "list-music", me, null);
			c.Client.Write(listMusic);
			ResultItem[] songs = ResultData(c.WaitFor<IQ>(iq => iq.ID == listMusic.ID)).GetResultItems();
			Assert.Equal(2, songs.Length);
			ResultItem tagged = Array.Find(songs, s => s.GetFieldVal("url").EndsWith("/tagged.mp3"));
			Assert.Equal("Song Title", tagged.GetFieldVal("title"));
			Assert.Equal("Some Band", tagged.GetFieldVal("author"));
			Assert.Equal("First Album", tagged.GetFieldVal("album"));
			Assert.Equal("Rock", tagged.GetFieldVal("genre"));
			ResultItem untagged = Array.Find(songs, s => s != tagged);
			Assert.Equal("Untagged Tune", untagged.GetFieldVal("title"));

			CommandIQ listFiles = NewCommand(c, "list-files", me, null);
			c.Client.Write(listFiles);
			// hidden.txt lies in the disabled Files include, so the list is empty.
			Assert.Empty(ResultData(c.WaitFor<IQ>(iq => iq.ID == listFiles.ID)).GetResultItems());
		}

		[Fact]
		public void TemporaryShare_IsServed_ThenGone()
		{
			PathIncludes inc;
			JabberBonjourServer server = StartServer("a", out inc);
			TestClient c = Login(server, "fa_1004", Password);
			string file = Path.Combine(m_tmp, "offer.txt");
			File.WriteAllText(file, "offered");

			// The share is keyed by "oob_1", and the returned URL ends with the file name.
			string url = server.TemporarilyShareFile("oob_1", new JID("fa_1001@" + Domain), file);
			Assert.EndsWith("/offer.txt", url);
			string full = server.RootUrlForPeer(server.UserJID) + url;
			Assert.Equal("offered", Download(full));

			server.RemoveTemporaryShare("oob_1");
			// Once the share is removed, the same URL answers 404.
			Assert.Equal(HttpStatusCode.NotFound, Status(full));
		}

		[Fact]
		public void WebServer_RefusesPathsOutsideShares()
		{
			PathIncludes inc;
			string secret = Path.Combine(m_tmp, "a", "secret.txt");
			Directory.CreateDirectory(Path.GetDirectoryName(secret));
			File.WriteAllText(secret, "secret");
			Directory.CreateDirectory(Path.Combine(m_tmp, "a", "Files"));
			File.WriteAllText(Path.Combine(m_tmp, "a", "Files", "shared.txt"), "shared");
			JabberBonjourServer server = StartServer("a", out inc);
			TestClient c = Login(server, "fa_1004", Password);
			CommandIQ list = NewCommand(c, "list-files", server.UserJID, null);
			c.Client.Write(list);
			// The only shared file's URL is relative and starts with the share segment.
			string url = ResultData(c.WaitFor<IQ>(iq => iq.ID == list.ID)).GetResultItems()[0].GetFieldVal("url");
			string root = server.RootUrlForPeer(server.UserJID);
			Assert.Equal("shared", Download(root + url));

			// Takes the second segment of the URL, which the requests below place after "Files/".
			string id = url.Split('/')[1];
			// Encoded "../" steps, a file that sits outside the include, traversal without an id,
			// an escaped absolute path under temp and a raw folder path must each answer 404.
			Assert.Equal(HttpStatusCode.NotFound, Status(root + "Files/" + id + "/..%2F..%2Fsecret.txt"));
			Assert.Equal(HttpStatusCode.NotFound, Status(root + "Files/" + id + "/secret.txt"));
			Assert.Equal(HttpStatusCode.NotFound, Status(root + "Files/..%2F..%2Fsecret.txt"));
			Assert.Equal(HttpStatusCode.NotFound, Status(root + "temp/x/" + Uri.EscapeDataString(secret)));
			Assert.Equal(HttpStatusCode.NotFound, Status(root + "a/secret.txt"));
		}
	}
}
