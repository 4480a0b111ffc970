/*
 * Serves the shared files, the temporary shares and the user's profile over HTTP on a loopback
 * port. Start finds a free port and listens on it. Each request first re-arms BeginGetContext,
 * then goes to Serve, which splits the path into segments and maps them to profile XML or to a
 * file on disk. Index and Profile can be replaced while the server runs. Temporary shares sit in a
 * dictionary with its own lock, while Start and Stop lock the server object, and Stop clears the
 * temporary shares.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml;

namespace Quaderia.WebServer
{
	/// <summary>
	/// HTTP server on a free port of this machine: the indexed shared files ("VirtualDir/id/name"), the
	/// temporary shares ("temp/id/name") and the user profile ("profile", "profile/picture"); any other
	/// path is not found, so nothing outside the shares can be reached.
	/// </summary>
	internal class SharedWebServer
	{
		public const string TEMP_DIR = "temp";
		public const string PROFILE = "profile";
		public const string PICTURE = "picture";

		private HttpListener m_listener;
		private int m_port;
		private SharedIndex m_index = new SharedIndex();
		private UserProfile m_profile;
		private Dictionary<string, string> m_tempShares = new Dictionary<string, string>();

		#region Properties

		public bool Running
		{
			get { return m_listener != null; }
		}

		/// <summary>
		/// "http://127.0.0.1:port/" while running, null otherwise.
		/// </summary>
		public string RootUrl
		{
			get { return m_listener == null ? null : "http://127.0.0.1:" + m_port + "/"; }
		}

		public SharedIndex Index
		{
			get { return m_index; }
			set { m_index = value; }
		}

		public UserProfile Profile
		{
			get { return m_profile; }
			set { m_profile = value; }
		}

		#endregion

		#region Start / Stop

		public void Start()
		{
			lock (this)
			{
				if (m_listener != null)
					return;
				HttpListenerException last = null;
				// The port is free when probed but another process may take it before HttpListener
				// starts, so each failed start tries a fresh port; after five failures the last
				// HttpListenerException is thrown.
				for (int i = 0; i < 5; i++)
				{
					TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
					probe.Start();
					int port = ((IPEndPoint)probe.LocalEndpoint).Port;
					// The probe has to release the port before HttpListener can bind it.
					probe.Stop();

					HttpListener listener = new HttpListener();
					listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
					try
					{
						listener.Start();
					}
					catch (HttpListenerException e)
					{
						last = e;
						continue;
					}
					m_listener = listener;
					m_port = port;
					// Only this first BeginGetContext is made here; OnContext makes each one after
					// it.
					listener.BeginGetContext(new AsyncCallback(OnContext), listener);
					return;
				}
				throw last;
			}
		}

		public void Stop()
		{
			HttpListener listener;
			lock (this)
			{
				listener = m_listener;
				m_listener = null;
				// Temporary shares do not survive a Stop and must be added again after Start.
				m_tempShares.Clear();
			}
			if (listener != null)
			{
				try
				{
					listener.Close();
				}
				catch (Exception)
				{
				}
			}
		}

		#endregion

		#region Temporary shares

		/// <summary>
		/// Serves one file under "temp/id/name" until RemoveTemporaryShare(id); returns that relative URL.
		/// </summary>
		public string AddTemporaryShare(string id, string path)
		{
			string full = Path.GetFullPath(path);
			lock (m_tempShares)
				m_tempShares[id] = full;
			return TEMP_DIR + "/" + SharedIndex.EscapeName(id) + "/" + SharedIndex.EscapeName(Path.GetFileName(full));
		}

		public void RemoveTemporaryShare(string id)
		{
			lock (m_tempShares)
				m_tempShares.Remove(id);
		}

		#endregion

		#region Requests

		private void OnContext(IAsyncResult ar)
		{
			HttpListener listener = (HttpListener)ar.AsyncState;
			HttpListenerContext ctx;
			try
			{
				// Once Stop has closed the listener, EndGetContext throws, and returning here ends
				// the chain of callbacks.
				ctx = listener.EndGetContext(ar);
			}
			catch (Exception)
			{
				return; // closed
			}
			try
			{
				// Re-arming before Serve lets the next request be accepted while this one is still
				// streaming a file.
				listener.BeginGetContext(new AsyncCallback(OnContext), listener);
			}
			catch (Exception)
			{
			}

			try
			{
				Serve(ctx);
			}
			catch (Exception)
			{
				try
				{
					// Any failure while serving, such as the client hanging up mid-download,
					// aborts only this response.
					ctx.Response.Abort();
				}
				catch (Exception)
				{
				}
			}
		}

		private void Serve(HttpListenerContext ctx)
		{
			HttpListenerResponse resp = ctx.Response;
			string method = ctx.Request.HttpMethod;
			if (method != "GET" && method != "HEAD")
			{
				Answer(resp, 405, null);
				return;
			}

			// For example, "/Music/0123abcd/a%20b.mp3" gives the segments "Music", "0123abcd" and
			// "a b.mp3".
			string[] segs = PathSegments(ctx.Request.RawUrl);
			string file = null;
			byte[] body = null;
			// An unreadable path leaves both file and body null, which ends in 404.
			if (segs == null)
			{
			}
			else if (segs.Length == 1 && segs[0] == PROFILE)
				body = ProfileXml();
			else if (segs.Length == 2 && segs[0] == PROFILE && segs[1] == PICTURE)
				file = PictureFile();
			else if (segs.Length == 3 && segs[0] == TEMP_DIR)
			{
				string full;
				lock (m_tempShares)
					m_tempShares.TryGetValue(segs[1], out full);
				// The name must equal the shared file's own name, so a known id requested under
				// another name is 404.
				if (full != null && Path.GetFileName(full) == segs[2])
					file = full;
			}
			else if (segs.Length == 3)
			{
				// Any other three-segment path is looked up in the index by virtual directory, id
				// and exact name.
				SharedItem item = m_index.Find(segs[0], segs[1], segs[2]);
				if (item != null)
					file = item.FullPath;
			}

			if (body != null)
			{
				resp.ContentType = "text/xml; charset=utf-8";
				Answer(resp, 200, method == "HEAD" ? null : body);
				return;
			}
			// The file is checked again because it may have been deleted since indexing.
			if (file == null || !File.Exists(file))
			{
				Answer(resp, 404, null);
				return;
			}

			using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				resp.StatusCode = 200;
				resp.ContentType = "application/octet-stream";
				// The length is set before the body, so HEAD gets the same Content-Length as GET
				// but no bytes.
				resp.ContentLength64 = fs.Length;
				if (method == "GET")
				{
					byte[] buf = new byte[65536];
					int n;
					while ((n = fs.Read(buf, 0, buf.Length)) > 0)
						resp.OutputStream.Write(buf, 0, n);
				}
				resp.Close();
			}
		}

		/// <summary>
		/// The unescaped segments of the request path; null when it cannot be read.
		/// </summary>
		private static string[] PathSegments(string rawUrl)
		{
			if (rawUrl == null)
				return null;
			int q = rawUrl.IndexOfAny(new char[] { '?', '#' });
			if (q >= 0)
				rawUrl = rawUrl.Substring(0, q);
			// a full URL in the request line
			if (rawUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
			{
				int slash = rawUrl.IndexOf('/', 7);
				rawUrl = slash < 0 ? "/" : rawUrl.Substring(slash);
			}
			// "/" gives a single empty segment, which matches no route and answers 404.
			string[] segs = rawUrl.TrimStart('/').Split('/');
			try
			{
				for (int i = 0; i < segs.Length; i++)
					segs[i] = Uri.UnescapeDataString(segs[i]);
			}
			catch (Exception)
			{
				return null;
			}
			return segs;
		}

		private static void Answer(HttpListenerResponse resp, int status, byte[] body)
		{
			resp.StatusCode = status;
			if (body != null)
			{
				resp.ContentLength64 = body.Length;
				resp.OutputStream.Write(body, 0, body.Length);
			}
			else if (status != 200)
				resp.ContentLength64 = 0;
			resp.Close();
		}

		private string PictureFile()
		{
			UserProfile p = m_profile;
			if (p == null || p.PictureFile == null || p.PictureFile == "")
				return null;
			return p.PictureFile;
		}

		/// <summary>
		/// &lt;profile&gt; with summary, url and the picture's relative URL when there is one.
		/// </summary>
		private byte[] ProfileXml()
		{
			UserProfile p = m_profile;
			if (p == null)
				return null;
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("profile");
			doc.AppendChild(root);
			XmlElement summary = doc.CreateElement("summary");
			summary.InnerText = p.Summary == null ? "" : p.Summary;
			root.AppendChild(summary);
			XmlElement url = doc.CreateElement("url");
			url.InnerText = p.URL == null ? "" : p.URL;
			root.AppendChild(url);
			string pic = PictureFile();
			if (pic != null && File.Exists(pic))
			{
				XmlElement picture = doc.CreateElement("picture");
				// This relative URL is the same one Serve answers with the picture file.
				picture.InnerText = PROFILE + "/" + PICTURE;
				root.AppendChild(picture);
			}
			return Encoding.UTF8.GetBytes(doc.OuterXml);
		}

		/// <summary>
		/// Changes when the summary, the URL or the picture changes.
		/// </summary>
		public string ProfileHash()
		{
			UserProfile p = m_profile;
			if (p == null)
				return SharedIndex.Md5Hex("");
			string pic = PictureFile();
			string picState = "";
			try
			{
				if (pic != null && File.Exists(pic))
					picState = new FileInfo(pic).Length + "|" + File.GetLastWriteTimeUtc(pic).Ticks;
			}
			catch (Exception)
			{
			}
			return SharedIndex.Md5Hex(p.Summary + "\n" + p.URL + "\n" + pic + "\n" + picState);
		}

		#endregion
	}
}
