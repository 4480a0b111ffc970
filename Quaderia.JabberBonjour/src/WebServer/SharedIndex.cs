using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Quaderia.WebServer
{
	/// <summary>
	/// One shared file: where it is on disk, the relative URL it is served under and, for music, its tag.
	/// </summary>
	internal class SharedItem
	{
		public string VirtualDir;
		public string Id;
		public string FullPath;
		public string Name;
		public long Bytes;
		public string Title;
		public string Author;
		public string Album;
		public string Genre;

		/// <summary>
		/// Relative to the web root: "VirtualDir/id/name".
		/// </summary>
		public string Url
		{
			get { return VirtualDir + "/" + Id + "/" + SharedIndex.EscapeName(Name); }
		}
	}

	/// <summary>
	/// The files of the enabled includes, listed once each, with a hash of each virtual directory's list
	/// that changes when the list (or a file's size or time) changes.
	/// </summary>
	internal class SharedIndex
	{
		public const string MUSIC_DIR = "Music";

		private static readonly string[] s_musicExtensions = { ".mp3", ".wma", ".wav", ".ogg", ".m4a", ".aac", ".flac" };

		private static readonly string[] s_genres = {
			"Blues", "Classic Rock", "Country", "Dance", "Disco", "Funk", "Grunge", "Hip-Hop", "Jazz", "Metal",
			"New Age", "Oldies", "Other", "Pop", "R&B", "Rap", "Reggae", "Rock", "Techno", "Industrial",
			"Alternative", "Ska", "Death Metal", "Pranks", "Soundtrack", "Euro-Techno", "Ambient", "Trip-Hop",
			"Vocal", "Jazz+Funk", "Fusion", "Trance", "Classical", "Instrumental", "Acid", "House", "Game",
			"Sound Clip", "Gospel", "Noise", "AlternRock", "Bass", "Soul", "Punk", "Space", "Meditative",
			"Instrumental Pop", "Instrumental Rock", "Ethnic", "Gothic", "Darkwave", "Techno-Industrial",
			"Electronic", "Pop-Folk", "Eurodance", "Dream", "Southern Rock", "Comedy", "Cult", "Gangsta",
			"Top 40", "Christian Rap", "Pop/Funk", "Jungle", "Native American", "Cabaret", "New Wave",
			"Psychadelic", "Rave", "Showtunes", "Trailer", "Lo-Fi", "Tribal", "Acid Punk", "Acid Jazz", "Polka",
			"Retro", "Musical", "Rock & Roll", "Hard Rock" };

		private Dictionary<string, List<SharedItem>> m_lists = new Dictionary<string, List<SharedItem>>();
		private Dictionary<string, string> m_hashes = new Dictionary<string, string>();
		private Dictionary<string, SharedItem> m_byUrlKey = new Dictionary<string, SharedItem>();

		#region Building

		/// <summary>
		/// Indexes every enabled include; webPath/VirtualDir (the published folder) is shared with it.
		/// </summary>
		public static SharedIndex Build(PathIncludes includes, string webPath)
		{
			SharedIndex idx = new SharedIndex();
			if (includes == null)
				return idx;
			foreach (PathInclude inc in includes.Includes.ToArray())
			{
				List<SharedItem> lst = new List<SharedItem>();
				if (inc.Enabled)
				{
					List<string> files = new List<string>();
					List<string> dirs = new List<string>(inc.IncludedDirs);
					if (webPath != null && webPath != "")
						dirs.Add(Path.Combine(webPath, inc.VirtualDir));
					foreach (string dir in dirs)
						CollectFiles(dir, files);
					foreach (string f in inc.IncludedFiles.ToArray())
					{
						if (File.Exists(f))
							files.Add(f);
					}

					bool music = inc.VirtualDir == MUSIC_DIR;
					Dictionary<string, bool> seen = new Dictionary<string, bool>();
					foreach (string f in files)
					{
						string full;
						try
						{
							full = Path.GetFullPath(f);
						}
						catch (Exception)
						{
							continue;
						}
						if (seen.ContainsKey(full))
							continue;
						seen[full] = true;
						if (music && Array.IndexOf(s_musicExtensions, Path.GetExtension(full).ToLowerInvariant()) < 0)
							continue;
						SharedItem item = MakeItem(inc.VirtualDir, full, music);
						if (item != null)
							lst.Add(item);
					}
				}
				lst.Sort(delegate(SharedItem a, SharedItem b) { return String.CompareOrdinal(a.FullPath, b.FullPath); });
				idx.m_lists[inc.VirtualDir] = lst;
				idx.m_hashes[inc.VirtualDir] = HashOf(lst);
				foreach (SharedItem item in lst)
					idx.m_byUrlKey[item.VirtualDir + "/" + item.Id] = item;
			}
			return idx;
		}

		private static void CollectFiles(string dir, List<string> files)
		{
			try
			{
				if (!Directory.Exists(dir))
					return;
				files.AddRange(Directory.GetFiles(dir));
				foreach (string sub in Directory.GetDirectories(dir))
					CollectFiles(sub, files);
			}
			catch (Exception)
			{
				// unreadable folders share nothing
			}
		}

		private static SharedItem MakeItem(string virtualDir, string fullPath, bool music)
		{
			FileInfo fi = new FileInfo(fullPath);
			SharedItem item = new SharedItem();
			try
			{
				item.Bytes = fi.Length;
			}
			catch (Exception)
			{
				return null;
			}
			item.VirtualDir = virtualDir;
			item.FullPath = fullPath;
			item.Name = fi.Name;
			item.Id = Md5Hex(fullPath).Substring(0, 16);
			if (music)
			{
				ReadId3v1(item);
				if (item.Title == null || item.Title == "")
					item.Title = Path.GetFileNameWithoutExtension(fullPath);
			}
			return item;
		}

		/// <summary>
		/// The ID3v1 tag: the last 128 bytes, "TAG", title, artist, album (30 bytes each), year, comment,
		/// genre byte.
		/// </summary>
		private static void ReadId3v1(SharedItem item)
		{
			try
			{
				using (FileStream fs = new FileStream(item.FullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					if (fs.Length < 128)
						return;
					byte[] tag = new byte[128];
					fs.Seek(-128, SeekOrigin.End);
					int read = 0;
					while (read < 128)
					{
						int n = fs.Read(tag, read, 128 - read);
						if (n <= 0)
							return;
						read += n;
					}
					if (tag[0] != 'T' || tag[1] != 'A' || tag[2] != 'G')
						return;
					item.Title = TagText(tag, 3);
					item.Author = TagText(tag, 33);
					item.Album = TagText(tag, 63);
					int genre = tag[127];
					if (genre < s_genres.Length)
						item.Genre = s_genres[genre];
				}
			}
			catch (Exception)
			{
			}
		}

		private static string TagText(byte[] tag, int offset)
		{
			string s = Encoding.GetEncoding("iso-8859-1").GetString(tag, offset, 30);
			int nul = s.IndexOf('\0');
			if (nul >= 0)
				s = s.Substring(0, nul);
			return s.Trim();
		}

		private static string HashOf(List<SharedItem> lst)
		{
			StringBuilder sb = new StringBuilder();
			foreach (SharedItem item in lst)
			{
				long ticks = 0;
				try
				{
					ticks = File.GetLastWriteTimeUtc(item.FullPath).Ticks;
				}
				catch (Exception)
				{
				}
				sb.Append(item.FullPath).Append('|').Append(item.Bytes).Append('|').Append(ticks).Append('\n');
			}
			return Md5Hex(sb.ToString());
		}

		#endregion

		#region Lookups

		/// <summary>
		/// The files of a virtual directory (empty when it is unknown or disabled).
		/// </summary>
		public List<SharedItem> ListFor(string virtualDir)
		{
			List<SharedItem> lst;
			return m_lists.TryGetValue(virtualDir, out lst) ? lst : new List<SharedItem>();
		}

		/// <summary>
		/// Null for an unknown virtual directory.
		/// </summary>
		public string HashFor(string virtualDir)
		{
			string h;
			return m_hashes.TryGetValue(virtualDir, out h) ? h : null;
		}

		/// <summary>
		/// The files of a virtual directory whose name (or, for music, tag) holds every word of the query.
		/// </summary>
		public List<SharedItem> Search(string virtualDir, string query)
		{
			string[] words = (query == null ? "" : query).ToLowerInvariant().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			List<SharedItem> ret = new List<SharedItem>();
			foreach (SharedItem item in ListFor(virtualDir))
			{
				string text = (item.Name + " " + item.Title + " " + item.Author + " " + item.Album + " " + item.Genre).ToLowerInvariant();
				bool all = true;
				foreach (string w in words)
				{
					if (text.IndexOf(w, StringComparison.Ordinal) < 0)
					{
						all = false;
						break;
					}
				}
				if (all)
					ret.Add(item);
			}
			return ret;
		}

		/// <summary>
		/// The item served as "virtualDir/id/name", null when there is none.
		/// </summary>
		public SharedItem Find(string virtualDir, string id, string name)
		{
			SharedItem item;
			if (m_byUrlKey.TryGetValue(virtualDir + "/" + id, out item) && item.Name == name)
				return item;
			return null;
		}

		#endregion

		#region Helpers

		internal static string Md5Hex(string s)
		{
			using (MD5 md5 = MD5.Create())
			{
				byte[] h = md5.ComputeHash(Encoding.UTF8.GetBytes(s));
				StringBuilder sb = new StringBuilder();
				foreach (byte b in h)
					sb.Append(b.ToString("x2"));
				return sb.ToString();
			}
		}

		/// <summary>
		/// A file name as a URL path segment: only what would cut the path is escaped, so that the
		/// URL still ends in the file's name.
		/// </summary>
		internal static string EscapeName(string name)
		{
			return name.Replace("%", "%25").Replace("#", "%23").Replace("?", "%3F").Replace("/", "%2F");
		}

		#endregion
	}
}
