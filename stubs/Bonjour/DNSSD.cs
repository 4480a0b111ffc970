// Stand-in for Bonjour (Apple's mDNSResponder service, "Quaderia Bonjour Service", and its DNS-SD
// register/browse calls). Multicast may not leave this machine, so services are registered and found
// among the processes of this machine only: each registration is a small file in a shared folder of
// the machine (the temp folder, or QUADERIA_BONJOUR_DIR) and keeps a loopback socket open; a browser
// reads the folder and holds a connection to each service it found, so a service whose process
// stops or dies is lost at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Bonjour
{
	/// <summary>
	/// A service as registered: name, type, where to reach it and its text record.
	/// </summary>
	public class ServiceInfo
	{
		private string m_id;
		private string m_name;
		private string m_regType;
		private string m_host;
		private int m_port;
		private int m_alivePort;
		private Dictionary<string, string> m_txt;

		internal ServiceInfo(string id, string name, string regType, string host, int port, int alivePort, Dictionary<string, string> txt)
		{
			m_id = id;
			m_name = name;
			m_regType = regType;
			m_host = host;
			m_port = port;
			m_alivePort = alivePort;
			m_txt = txt;
		}

		/// <summary>
		/// Unique for each registration.
		/// </summary>
		public string Id { get { return m_id; } }
		public string Name { get { return m_name; } }
		public string RegType { get { return m_regType; } }
		public string Host { get { return m_host; } }
		public int Port { get { return m_port; } }

		internal int AlivePort { get { return m_alivePort; } }

		/// <summary>
		/// A text record value, null when absent.
		/// </summary>
		public string GetTxt(string key)
		{
			string val;
			return m_txt.TryGetValue(key, out val) ? val : null;
		}

		#region Registry files

		internal static string RegistryDir
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("QUADERIA_BONJOUR_DIR");
				if (dir == null || dir == "")
					dir = Path.Combine(Path.GetTempPath(), "quaderia-bonjour");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		internal static string FileNameFor(string regType, string id)
		{
			return Path.Combine(RegistryDir, Escape(regType) + "." + id + ".svc");
		}

		internal static string FilePatternFor(string regType)
		{
			return Escape(regType) + ".*.svc";
		}

		internal string Serialize()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("id=").Append(Escape(m_id)).Append('\n');
			sb.Append("name=").Append(Escape(m_name)).Append('\n');
			sb.Append("type=").Append(Escape(m_regType)).Append('\n');
			sb.Append("host=").Append(Escape(m_host)).Append('\n');
			sb.Append("port=").Append(m_port).Append('\n');
			sb.Append("alive=").Append(m_alivePort).Append('\n');
			foreach (KeyValuePair<string, string> kv in m_txt)
				sb.Append("txt.").Append(Escape(kv.Key)).Append('=').Append(Escape(kv.Value)).Append('\n');
			// the last line tells a reader that the file was written whole
			sb.Append("end=1\n");
			return sb.ToString();
		}

		/// <summary>
		/// Null when the text is not a whole registration.
		/// </summary>
		internal static ServiceInfo Parse(string text)
		{
			Dictionary<string, string> vals = new Dictionary<string, string>();
			Dictionary<string, string> txt = new Dictionary<string, string>();
			foreach (string line in text.Split('\n'))
			{
				int eq = line.IndexOf('=');
				if (eq <= 0)
					continue;
				string key = Uri.UnescapeDataString(line.Substring(0, eq));
				string val = Uri.UnescapeDataString(line.Substring(eq + 1));
				if (key.StartsWith("txt.", StringComparison.Ordinal))
					txt[key.Substring(4)] = val;
				else
					vals[key] = val;
			}
			int port, alive;
			if (!vals.ContainsKey("end") || !vals.ContainsKey("id") || !vals.ContainsKey("name") ||
				!vals.ContainsKey("type") || !vals.ContainsKey("host") ||
				!vals.ContainsKey("port") || !Int32.TryParse(vals["port"], out port) ||
				!vals.ContainsKey("alive") || !Int32.TryParse(vals["alive"], out alive))
				return null;
			return new ServiceInfo(vals["id"], vals["name"], vals["type"], vals["host"], port, alive, txt);
		}

		private static string Escape(string s)
		{
			return Uri.EscapeDataString(s == null ? "" : s);
		}

		#endregion
	}

	public delegate void ServiceHandler(object sender, ServiceInfo service);

	/// <summary>
	/// A registered service; it stays announced until Dispose (or until its process ends).
	/// </summary>
	public class ServiceRegistration : IDisposable
	{
		private ServiceInfo m_info;
		private TcpListener m_alive;
		private List<Socket> m_watchers = new List<Socket>();
		private bool m_disposed;

		private ServiceRegistration()
		{
		}

		/// <summary>
		/// Announces a service to every browser of this machine.
		/// </summary>
		public static ServiceRegistration Register(string name, string regType, string host, int port, IDictionary<string, string> txt)
		{
			ServiceRegistration reg = new ServiceRegistration();
			reg.m_alive = new TcpListener(IPAddress.Loopback, 0);
			reg.m_alive.Start();
			int alivePort = ((IPEndPoint)reg.m_alive.LocalEndpoint).Port;
			reg.m_info = new ServiceInfo(Guid.NewGuid().ToString("N"), name, regType, host, port, alivePort,
				new Dictionary<string, string>(txt));
			reg.m_alive.BeginAcceptSocket(new AsyncCallback(reg.OnAccept), null);
			reg.WriteFile();
			return reg;
		}

		/// <summary>
		/// Replaces the text record; browsers report the service as updated.
		/// </summary>
		public void UpdateTxt(IDictionary<string, string> txt)
		{
			lock (this)
			{
				if (m_disposed)
					return;
				m_info = new ServiceInfo(m_info.Id, m_info.Name, m_info.RegType, m_info.Host, m_info.Port,
					m_info.AlivePort, new Dictionary<string, string>(txt));
				WriteFile();
			}
		}

		public void Dispose()
		{
			lock (this)
			{
				if (m_disposed)
					return;
				m_disposed = true;
				try { File.Delete(ServiceInfo.FileNameFor(m_info.RegType, m_info.Id)); }
				catch (Exception) { }
				m_alive.Stop();
				foreach (Socket s in m_watchers)
				{
					try { s.Close(); }
					catch (Exception) { }
				}
				m_watchers.Clear();
			}
		}

		private void WriteFile()
		{
			File.WriteAllText(ServiceInfo.FileNameFor(m_info.RegType, m_info.Id), m_info.Serialize());
		}

		/// <summary>
		/// A browser watches us: tell it who we are and keep its socket open until we go.
		/// </summary>
		private void OnAccept(IAsyncResult ar)
		{
			Socket s;
			try
			{
				s = m_alive.EndAcceptSocket(ar);
			}
			catch (Exception)
			{
				return; // stopped
			}
			lock (this)
			{
				if (m_disposed)
				{
					s.Close();
					return;
				}
				try
				{
					s.Send(Encoding.ASCII.GetBytes(m_info.Id + "\n"));
					m_watchers.Add(s);
				}
				catch (Exception)
				{
					s.Close();
				}
				try
				{
					m_alive.BeginAcceptSocket(new AsyncCallback(OnAccept), null);
				}
				catch (Exception)
				{
				}
			}
		}
	}

	/// <summary>
	/// Finds the services of one type: ServiceFound for each one there or coming, ServiceUpdated
	/// when its text record changes, ServiceLost when it is unregistered or its process ends.
	/// Events come on a pool thread.
	/// </summary>
	public class ServiceBrowser : IDisposable
	{
		private const int POLL_MS = 200;

		private class Watched
		{
			public ServiceInfo Info;
			public string Text;
			public Socket Socket;
			public byte[] Buffer = new byte[64];
		}

		private string m_regType;
		private Timer m_timer;
		private Dictionary<string, Watched> m_services = new Dictionary<string, Watched>();
		private bool m_disposed;

		public event ServiceHandler ServiceFound;
		public event ServiceHandler ServiceUpdated;
		public event ServiceHandler ServiceLost;

		public ServiceBrowser(string regType)
		{
			m_regType = regType;
		}

		/// <summary>
		/// Starts looking; set the events first.
		/// </summary>
		public void Start()
		{
			lock (this)
			{
				m_timer = new Timer(new TimerCallback(Poll), null, Timeout.Infinite, Timeout.Infinite);
				m_timer.Change(0, Timeout.Infinite);
			}
		}

		public void Dispose()
		{
			lock (this)
			{
				if (m_disposed)
					return;
				m_disposed = true;
				if (m_timer != null)
					m_timer.Dispose();
				foreach (Watched w in m_services.Values)
					w.Socket.Close();
				m_services.Clear();
			}
		}

		private void Poll(object state)
		{
			List<ServiceInfo> found = new List<ServiceInfo>();
			List<ServiceInfo> updated = new List<ServiceInfo>();
			lock (this)
			{
				if (m_disposed)
					return;
				string[] files;
				try
				{
					files = Directory.GetFiles(ServiceInfo.RegistryDir, ServiceInfo.FilePatternFor(m_regType));
				}
				catch (Exception)
				{
					files = new string[0];
				}
				foreach (string file in files)
				{
					string text;
					try
					{
						text = File.ReadAllText(file);
					}
					catch (Exception)
					{
						continue;
					}
					ServiceInfo info = ServiceInfo.Parse(text);
					if (info == null || info.RegType != m_regType)
						continue;
					Watched w;
					if (m_services.TryGetValue(info.Id, out w))
					{
						if (w.Text != text)
						{
							w.Text = text;
							w.Info = info;
							updated.Add(info);
						}
						continue;
					}
					Socket s = Watch(info);
					if (s == null)
					{
						// nobody holds it: left by a process that died
						try { File.Delete(file); }
						catch (Exception) { }
						continue;
					}
					w = new Watched();
					w.Info = info;
					w.Text = text;
					w.Socket = s;
					m_services[info.Id] = w;
					found.Add(info);
					try
					{
						s.BeginReceive(w.Buffer, 0, w.Buffer.Length, SocketFlags.None, new AsyncCallback(OnReceive), w);
					}
					catch (Exception)
					{
					}
				}
			}

			foreach (ServiceInfo info in found)
				Raise(ServiceFound, info);
			foreach (ServiceInfo info in updated)
				Raise(ServiceUpdated, info);

			lock (this)
			{
				if (!m_disposed)
					m_timer.Change(POLL_MS, Timeout.Infinite);
			}
		}

		/// <summary>
		/// Connects to the service's keep-alive socket; null unless its owner answers with its id.
		/// </summary>
		private Socket Watch(ServiceInfo info)
		{
			Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			try
			{
				s.Connect(IPAddress.Loopback, info.AlivePort);
				s.ReceiveTimeout = 2000;
				StringBuilder sb = new StringBuilder();
				byte[] b = new byte[1];
				while (sb.Length < 64)
				{
					if (s.Receive(b) != 1)
						break;
					if (b[0] == '\n')
						break;
					sb.Append((char)b[0]);
				}
				s.ReceiveTimeout = 0;
				if (sb.ToString() == info.Id)
					return s;
			}
			catch (Exception)
			{
			}
			s.Close();
			return null;
		}

		private void OnReceive(IAsyncResult ar)
		{
			Watched w = (Watched)ar.AsyncState;
			int n = 0;
			try
			{
				n = w.Socket.EndReceive(ar);
				if (n > 0)
				{
					w.Socket.BeginReceive(w.Buffer, 0, w.Buffer.Length, SocketFlags.None, new AsyncCallback(OnReceive), w);
					return;
				}
			}
			catch (Exception)
			{
			}

			ServiceInfo lost = null;
			lock (this)
			{
				Watched cur;
				if (!m_disposed && m_services.TryGetValue(w.Info.Id, out cur) && cur == w)
				{
					m_services.Remove(w.Info.Id);
					lost = w.Info;
				}
			}
			try { w.Socket.Close(); }
			catch (Exception) { }
			if (lost != null)
				Raise(ServiceLost, lost);
		}

		/// <summary>
		/// A handler's exception must not end the process (events come on pool threads).
		/// </summary>
		private void Raise(ServiceHandler h, ServiceInfo info)
		{
			if (h == null)
				return;
			try
			{
				h(this, info);
			}
			catch (Exception)
			{
			}
		}
	}
}
