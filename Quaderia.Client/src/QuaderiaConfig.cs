/*
 * Keeps the client's settings as a string-keyed dictionary, plus blocked users, the user profile,
 * path includes and a Facebook session. Each of these is stored as its own XML file under the
 * per-user application data folder. The constructor fills in defaults and creates the settings and
 * published folders; Load then overlays whatever files exist, and Save or SaveFacebookSession
 * writes them back. Outside a bulk-change window, every indexer write calls Changed, which
 * notifies the includes, the profile and OnChange subscribers in that order; a write to the
 * startup key also updates the Windows Run registry entry. The password key is kept in memory only
 * and is never read from or written to the settings file.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using facebook;

using Quaderia;
using Quaderia.JabberBonjour;
using Quaderia.WebServer;

namespace Quaderia.Client {
	/// <summary>
	/// one place to store all the things we want to store
	/// </summary>
	public class QuaderiaConfig: JabberBonjourOptions {
		/// <summary>
		/// These paths are relative to RootConfigDir, which already ends in a separator, so they
		/// are appended by plain concatenation.
		/// </summary>
		public const string STATIC_SETTINGS_FILE		= @"Settings\settings.xml";
		public const string STATIC_BLOCKED_USERS		= @"Settings\blocked.xml";
		public const string STATIC_USER_PROFILE			= @"Settings\profile.xml";
		public const string STATIC_FACEBOOK_SESSION        = @"Settings\facebook.xml";
		public const string STATIC_PUBLISHED_DIR		= @"Published";

		/// <summary>
		/// Each row pairs a virtual directory name with its include file path; the name is used for
		/// the PathInclude and its Published subfolder. The row index also picks the file for the
		/// include at the same list index in Load and Save.
		/// </summary>
		public static string[,] STATIC_INCLUDE_FILES = { { "Files", @"Settings\fileIncludes.xml"}, { "Music", @"Settings\musicIncludes.xml" } };

		/// <summary>
		/// These are keys into the settings dictionary, and each becomes an XML element name in the
		/// settings file, so they must stay valid element names.
		/// </summary>
		public const string REMEMBER_PASSWORD	= "remember_password";
		public const string START_LOGIN	        = "login_start";
		public const string WINDOWS_START	    = "windows_start";
		public const string CHAT_ONLY_FRIENDS	= "only_friends_chat";
		public const string DOWNLOAD_DIR		= "download_dir";
		public const string ALERTS_DISABLED		= "alerts_disabled";
		public const string ALERT_FLAGS		= "alert_flags";

		/// <summary>
		/// Built fresh on each read and ending with the separator, for example the ApplicationData
		/// folder followed by Quaderia, then Quaderia Client, then a separator.
		/// </summary>
		public static string RootConfigDir {
			get {
				char c = Path.DirectorySeparatorChar;
				// we'll store this in the user's application data dir
				return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
					+ c+ "Quaderia" + c + "Quaderia Client" + c;
			}
		}
		
		/// <summary>
		/// notice in external events
		/// </summary>
		public event EventHandler OnChange;

		/// <summary>
		/// Every setting is held as text; the typed getters parse it on each read.
		/// </summary>
		private Dictionary<string,string> m_props;
		private bool m_loaded;
		/// <summary>
		/// While true, indexer writes only store values, with no registry update and no Changed
		/// call.
		/// </summary>
		private bool m_waitForEvents;

		private BlockedUsers m_blockedUsers;
		private PathIncludes m_includes;
		private UserProfile m_userProfile;
		private FacebookSession m_facebookSession;

		/// <summary>
		/// create the things w/ default settings
		/// </summary>
		public QuaderiaConfig() {
			m_loaded = false;
			m_waitForEvents = false;
			m_props = new Dictionary<string,string>();
			m_blockedUsers = new BlockedUsers();

			// One PathInclude per STATIC_INCLUDE_FILES row, in row order, which keeps the index
			// pairing that Load and Save rely on.
			int fSize = STATIC_INCLUDE_FILES.GetLength(0);
			m_includes = new PathIncludes();
			for (int i = 0; i < fSize; i++) {
				m_includes.Includes.Add(new PathInclude(STATIC_INCLUDE_FILES[i,0]));
			}
			m_userProfile = new UserProfile();
			m_facebookSession = new FacebookSession();

			// defaults:
			this["network_host"] = "localhost";
			// Each default goes through the indexer outside bulk mode, so it fires Changed. This
			// is why the includes and the profile are created first: Changed calls into both.
			this["auth_host"] = "quaderia.example";
			this["to"] = "quaderia.example";
			this["port"] = 5222;
			this["auth_port"] = 5222;
			this["xmpp_port"] = 5999;
			this["plaintext"] = true;
			this[REMEMBER_PASSWORD] = true;
			this[START_LOGIN] = true;
			// Assigning this key also writes the Run registry entry at once, so constructing a
			// config registers startup before any file is read.
			this[WINDOWS_START] = true;
			this[ALERTS_DISABLED] = false;
			this[ALERT_FLAGS] = FacebookAlertFlags.FLAGS_DEFAULT;
			// we'll assume this for now
			this[DOWNLOAD_DIR] = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

			// GetInclude returns null if no row is named Music, and the default music folder is
			// then skipped.
			PathInclude musicInclude = this.GetInclude("Music");
			if (musicInclude != null)
				musicInclude.IncludedDirs.Add(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic));

			m_userProfile.Summary = "I'm new to Quaderia!";
			m_userProfile.URL = "";

			this["user"] = "fa_unknown";
			// Held in memory only; ReadFromFile and WriteToFile both skip the password key.
			this["password"] = "DEFAULT_PASSWORD_PLACEHOLDER";

			// Runs last so the folders exist before any later Load or Save; failures inside it are
			// ignored.
			VerifySettingsAndPublishDir();
		}

		/// <summary>
		/// True only once Load has run to its end; the constructor's defaults alone leave it false.
		/// </summary>
		public bool Loaded {
			get { return m_loaded; }
		}

		/// <summary>
		/// Set-only. Null is stored as an empty string and other values via ToString, so true
		/// becomes True, which GetBoolean parses back.
		/// </summary>
		public object this[string key] {
			set {
				m_props[key] = (value == null ? "" : value.ToString());
				if (!m_waitForEvents) {
					if (key == WINDOWS_START) {
						// Re-reads the text just stored; for example, this[WINDOWS_START] = false
						// stores False and removes the Run entry.
						CheckWindowsStartup(GetBoolean(WINDOWS_START, true));
					}
					Changed(); // only change when not waiting
				}
			}
		}

		/// <summary>
		/// Lets foreach walk the raw key/value string pairs.
		/// </summary>
		public Dictionary<string,string>.Enumerator GetEnumerator() {
			return m_props.GetEnumerator();
		}

		/// <summary>
		/// start batch changes where we dont want notifications
		/// </summary>
		public void StartBulkChanges() {
			// Calls are not counted: two Start calls are ended by a single FinishedBulkChanges.
			m_waitForEvents = true;
		}

		/// <summary>
		/// get batch changed
		/// </summary>
		public void FinishedBulkChanges() {
			m_waitForEvents = false;
			// Applies whatever startup value the batch left and sends one Changed, even if no key
			// was set.
			CheckWindowsStartup(GetBoolean(WINDOWS_START, true));
			Changed();
		}

		public string GetString(string key) {
			// Null means the key was never set; a key set to null holds an empty string instead.
			if (!m_props.ContainsKey(key)) return null;
			return m_props[key];
		}
		public bool GetBoolean(string key, bool defaultVal) {
			if (m_props.ContainsKey(key) == false) return defaultVal;
			// Boolean.Parse accepts only true or false text, ignoring case, so any other stored
			// text throws FormatException instead of returning defaultVal.
			return Boolean.Parse(m_props[key]);
		}
		public int GetInt32(string key, int defaultVal) {
			if (!m_props.ContainsKey(key)) return defaultVal;
			// Int32.Parse throws on non-numeric text; defaultVal is used only for an absent key.
			return Int32.Parse(m_props[key]);
		}

		public BlockedUsers BlockedUsers {
			get { return m_blockedUsers; }
		}

		public UserProfile UserProfile {
			get { return m_userProfile; }
		}

		public PathInclude GetInclude(string virtualDir) {
			// Linear search that returns the first include whose VirtualDir matches exactly, or
			// null.
			foreach (PathInclude pi in m_includes.Includes) {
				if (pi.VirtualDir == virtualDir) return pi;
			}
			return null;
		}

		public PathIncludes Includes {
			get { return m_includes; }
		}
		public FacebookSession FacebookSession {
			get { return m_facebookSession; }
		}

		/// <summary>
		/// this will reload things from the file - and will send
		///   notices to any hooked in functions saying stuff has been
		///   updated
		/// </summary>
		public void Load() {
			// Each reader returns quietly if its file is missing or is not well-formed XML, which
			// leaves the defaults or current values in place.
			ReadFromFile();
			ReadFacebookSessionFromFile(m_facebookSession, RootConfigDir + STATIC_FACEBOOK_SESSION);
			ReadBlockedUsersFromFile(m_blockedUsers, RootConfigDir + STATIC_BLOCKED_USERS);
			ReadUserProfileFromFile(m_userProfile, RootConfigDir + STATIC_USER_PROFILE);
			// Index i relies on the includes list keeping the STATIC_INCLUDE_FILES row order set
			// up by the constructor.
			for (int i = 0; i < m_includes.Includes.Count; i++) {
				ReadIncludeFromFile(m_includes.Includes[i], RootConfigDir + STATIC_INCLUDE_FILES[i,1]);
			}

			m_loaded = true;

			// Changed fires once for the whole load, because ReadFromFile writes m_props directly
			// and bypasses the indexer.
			CheckWindowsStartup(GetBoolean(WINDOWS_START, true));
			Changed();
		}

		/// <summary>
		/// save this shite out to the file
		/// </summary>
		public void Save() {
			// The Facebook session is not part of Save; it goes through SaveFacebookSession. Only
			// WriteToFile catches its own errors, so a failure in a later writer reaches the
			// caller and skips the writes after it.
			WriteToFile();
			WriteBlockedUsersToFile(m_blockedUsers, RootConfigDir + STATIC_BLOCKED_USERS);
			WriteUserProfileToFile(m_userProfile, RootConfigDir + STATIC_USER_PROFILE);
			for (int i = 0; i < m_includes.Includes.Count; i++) {
				WriteIncludeToFile(m_includes.Includes[i], RootConfigDir + STATIC_INCLUDE_FILES[i,1]);
			}
		}

		/// <summary>
		/// Save just the facebook session data - to save unecessary writing, we have a
		/// special function to do this
		/// </summary>
		public void SaveFacebookSession() {
			// Rewrites the main settings file as well as the session file.
			WriteToFile();
			WriteFacebookSessionToFile(m_facebookSession, RootConfigDir + STATIC_FACEBOOK_SESSION);
		}


		/// <summary>
		/// checks the windows registry for 'startup at login'
		/// </summary>
		private void CheckWindowsStartup(bool startAtWindowsStartup) {
			try {
				// OpenSubKey returns null if the Run key is missing; the exception that follows is
				// swallowed by the empty catch, as are access failures.
				using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
					"SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true)) {
					string appName = "Quaderia";
					if (startAtWindowsStartup) {
						// The stored command is the executable path followed by /minimize.
						key.SetValue(appName, System.Windows.Forms.Application.ExecutablePath + " /minimize");
					} else {
						// Passing false stops DeleteValue from throwing when no entry exists.
						key.DeleteValue(appName, false);
					}
				}
			} catch (Exception) {
			}
		}

		/// <summary>
		/// create the directories if they dont exist
		/// </summary>
		private void VerifySettingsAndPublishDir() {
			// verify config settings filename exists
			try {
				// The Settings folder is taken from the settings file's directory. Each folder has
				// its own try, so one failure does not stop the rest.
				string fullFilename = RootConfigDir + STATIC_SETTINGS_FILE;
				FileInfo fi = new FileInfo(fullFilename);
				DirectoryInfo dir = fi.Directory;
				if (dir.Exists == false) {
					dir.Create();
				}
			}
			catch (Exception) {
			}

			// verify that our Published directory exists
			try {
				string fullFilename = RootConfigDir + STATIC_PUBLISHED_DIR;
				DirectoryInfo dir = new DirectoryInfo(fullFilename);
				if (dir.Exists == false) {
					dir.Create();
				}
			} catch (Exception) {
			}

			// verify the published dirs exist
			int fSize = STATIC_INCLUDE_FILES.GetLength(0);
			for (int i = 0; i < fSize; i++) {
				try {
					// For example, the Music row gives Published followed by Music under
					// RootConfigDir.
					string fullFilename = RootConfigDir + STATIC_PUBLISHED_DIR + Path.DirectorySeparatorChar + STATIC_INCLUDE_FILES[i, 0];
					DirectoryInfo dir = new DirectoryInfo(fullFilename);
					if (dir.Exists == false) {
						dir.Create();
					}
				}
				catch (Exception) {
				}
			}
		}

		/// <summary>
		/// read in the settings from the file
		/// </summary>
		private void ReadFromFile() {
			XmlDocument doc = new XmlDocument();
			try {
				// A missing or malformed file leaves m_props untouched; IO errors other than these
				// three, such as access denied, are not caught here.
				doc.Load(RootConfigDir + STATIC_SETTINGS_FILE);
			} catch (XmlException) {
				return;
			} catch (FileNotFoundException) {
				return;
			} catch (DirectoryNotFoundException) {
				return;
			}

			XmlElement settings = doc.DocumentElement;
			if (settings == null) return;

			// Each child element becomes a key holding its text and overwrites any default. The
			// root's name is not checked, and if an element name repeats, the last one wins.
			foreach (XmlNode child in settings.ChildNodes) {
				XmlElement element = child as XmlElement;
				if (element != null) {
					try {
						if (element.Name != "password") // make sure we don't read it in - bad, bad
							m_props[element.Name] = element.InnerText;
					} catch (ArgumentException) {}
				}
			}
		}

		/// <summary>
		/// write out the file to the main settings filename
		/// </summary>
		public void WriteToFile() {
			/* build xml representation */
			try {
				XmlDocument doc = new XmlDocument();
				XmlElement root = doc.CreateElement("settings");
				doc.AppendChild(root);

				Dictionary<string, string>.Enumerator iter = m_props.GetEnumerator();
				while (iter.MoveNext()) {
					// A key that is not a valid XML name makes CreateElement throw, and the outer
					// catch then drops the whole write without notice.
					if (iter.Current.Key != null && iter.Current.Value != null && iter.Current.Key != "password") {
						XmlElement child = doc.CreateElement(iter.Current.Key);
						child.InnerText = iter.Current.Value;
						root.AppendChild(child);
					}
				}

				// verify file path exists
				FileInfo fi = new FileInfo(RootConfigDir + STATIC_SETTINGS_FILE);
				DirectoryInfo dir = fi.Directory;
				if (dir.Exists == false) {
					dir.Create();
				}

				/* write to file */
				XmlTextWriter writer = new XmlTextWriter(RootConfigDir + STATIC_SETTINGS_FILE, System.Text.Encoding.UTF8);
				writer.Formatting = Formatting.Indented;
				writer.WriteStartDocument();
				doc.WriteContentTo(writer);
				writer.Close();
			}
			catch (Exception) { }
		}

		/// <summary>
		/// read the facebook session file
		/// </summary>
		private void ReadFacebookSessionFromFile(FacebookSession facebookSession, string facebookSessionFile) {
			XmlDocument doc = new XmlDocument();
			try {
				doc.Load(facebookSessionFile);
			} catch (XmlException) {
				return;
			} catch (FileNotFoundException) {
				return;
			} catch (DirectoryNotFoundException) {
				return;
			}

			XmlElement element = doc.DocumentElement;
			if (element == null) return;

			// Elements that are absent leave the existing session fields unchanged.
			XmlElement secretElm = element["secret"];
			XmlElement uidElm = element["uid"];
			XmlElement authTokenElm = element["auth_token"];
			XmlElement sessionKeyElm = element["session_key"];
			
			if (secretElm != null)
				facebookSession.Secret = secretElm.InnerText;
			if (uidElm != null)
				facebookSession.UserID = uidElm.InnerText;
			if (authTokenElm != null)
				facebookSession.AuthToken = authTokenElm.InnerText;
			if (sessionKeyElm != null)
				facebookSession.SessionKey = sessionKeyElm.InnerText;
		}

		/// <summary>
		/// write settings and stuff
		/// </summary>
		private void WriteFacebookSessionToFile(FacebookSession facebookSession, string facebookSessionFile) {
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("facebook");

			XmlElement secretElm = doc.CreateElement("secret");
			XmlElement uidElm = doc.CreateElement("uid");
			XmlElement authTokenElm = doc.CreateElement("auth_token");
			XmlElement sessionKeyElm = doc.CreateElement("session_key");

			secretElm.InnerText = facebookSession.Secret;
			uidElm.InnerText = facebookSession.UserID;
			authTokenElm.InnerText = facebookSession.AuthToken;
			sessionKeyElm.InnerText = facebookSession.SessionKey;

			doc.AppendChild(root);
			root.AppendChild(secretElm);
			root.AppendChild(uidElm);
			root.AppendChild(authTokenElm);
			root.AppendChild(sessionKeyElm);

			// verify file path exists
			FileInfo fi = new FileInfo(facebookSessionFile);
			DirectoryInfo dir = fi.Directory;
			if (dir.Exists == false) {
				dir.Create();
			}

			// Nothing here catches exceptions, so an IO failure reaches the caller of
			// SaveFacebookSession.
			XmlTextWriter writer = new XmlTextWriter(facebookSessionFile, System.Text.Encoding.UTF8);
			writer.Formatting = Formatting.Indented;
			writer.WriteStartDocument();
			doc.WriteContentTo(writer);
			writer.Close();
		}

		/// <summary>
		/// read the blocked users file
		/// </summary>
		private void ReadBlockedUsersFromFile(BlockedUsers blockedUsers, string blockedUsersFile) {
			XmlDocument doc = new XmlDocument();
			try {
				doc.Load(blockedUsersFile);
			} catch (XmlException) {
				return;
			} catch (FileNotFoundException) {
				return;
			} catch (DirectoryNotFoundException) {
				return;
			}

			XmlElement root = doc.DocumentElement;
			if (root == null) return;

			// The list is cleared only after the file has loaded and has a root. A missing file
			// keeps the current list; otherwise the file's contents replace it.
			blockedUsers.Users.Clear();
			foreach (XmlNode child in root.ChildNodes) {
				XmlElement element = child as XmlElement;
				if (element != null) {
					try {
						// Every child element is taken whatever its name, and duplicates are kept.
						blockedUsers.Users.Add(element.InnerText);
					} catch (ArgumentException) { }
				}
			}
		}

		/// <summary>
		/// write settings and stuff
		/// </summary>
		private void WriteBlockedUsersToFile(BlockedUsers blockedUsers, string blockedUsersFile) {
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("blockedUsers");
			doc.AppendChild(root);

			List<String>.Enumerator iter = blockedUsers.Users.GetEnumerator();
			while (iter.MoveNext()) {
				// Null entries are skipped; every other entry becomes a user element.
				if (iter.Current != null) {
					XmlElement child = doc.CreateElement("user");
					child.InnerText = iter.Current;
					root.AppendChild(child);
				}
			}

			// verify file path exists
			FileInfo fi = new FileInfo(blockedUsersFile);
			DirectoryInfo dir = fi.Directory;
			if (dir.Exists == false) {
				dir.Create();
			}

			XmlTextWriter writer = new XmlTextWriter(blockedUsersFile, System.Text.Encoding.UTF8);
			writer.Formatting = Formatting.Indented;
			writer.WriteStartDocument();
			doc.WriteContentTo(writer);
			writer.Close();
		}

		/// <summary>
		/// read the user profile file
		/// </summary>
		private void ReadUserProfileFromFile(UserProfile userProfile, string userProfileFile) {
			XmlDocument doc = new XmlDocument();
			try {
				doc.Load(userProfileFile);
			} catch (XmlException) {
				return;
			} catch (FileNotFoundException) {
				return;
			} catch (DirectoryNotFoundException) {
				return;
			}

			XmlElement root = doc.DocumentElement;
			if (root == null) return;

			XmlElement urlElm = root["url"];
			XmlElement summaryElm = root["summary"];
			XmlElement pictureElm = root["picture"];

			// Only elements that are present overwrite, so the constructor's default summary
			// survives a file that has no summary.
			if (urlElm != null) userProfile.URL = urlElm.InnerText;
			if (summaryElm != null) userProfile.Summary = summaryElm.InnerText;
			if (pictureElm != null) userProfile.PictureFile = pictureElm.InnerText;
		}

		/// <summary>
		/// write settings and stuff
		/// </summary>
		private void WriteUserProfileToFile(UserProfile userProfile, string userProfileFile) {
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("profile");

			XmlElement urlElm = doc.CreateElement("url");
			XmlElement summaryElm = doc.CreateElement("summary");
			XmlElement pictureElm = doc.CreateElement("picture");

			urlElm.InnerText = userProfile.URL;
			summaryElm.InnerText = userProfile.Summary;
			pictureElm.InnerText = userProfile.PictureFile;

			doc.AppendChild(root);
			root.AppendChild(urlElm);
			root.AppendChild(summaryElm);
			root.AppendChild(pictureElm);

			// verify file path exists
			FileInfo fi = new FileInfo(userProfileFile);
			DirectoryInfo dir = fi.Directory;
			if (dir.Exists == false) {
				dir.Create();
			}

			XmlTextWriter writer = new XmlTextWriter(userProfileFile, System.Text.Encoding.UTF8);
			writer.Formatting = Formatting.Indented;
			writer.WriteStartDocument();
			doc.WriteContentTo(writer);
			writer.Close();
		}

		/// <summary>
		/// read the path inclusions file
		/// </summary>
		private void ReadIncludeFromFile(PathInclude inc, string incFile) {
			XmlDocument doc = new XmlDocument();
			try {
				doc.Load(incFile);
			} catch (XmlException) {
				return;
			} catch (FileNotFoundException) {
				return;
			} catch (DirectoryNotFoundException) {
				return;
			}

			XmlElement root = doc.DocumentElement;
			if (root == null) return;

			XmlElement enabledElm = root["enabled"];
			// Boolean.Parse reads the True or False text that WriteIncludeToFile produces; any
			// other text throws out of Load.
			if (enabledElm != null) inc.Enabled = Boolean.Parse(enabledElm.InnerText);

			// clear it out so we can refresh it
			inc.IncludedDirs.Clear();
			// The lists are emptied once the file has loaded, even if it has no paths element. An
			// existing file therefore replaces the default music folder, while a missing file
			// keeps it.
			inc.IncludedFiles.Clear();

			XmlElement pathsElm = root["paths"];
			if (pathsElm != null) {
				foreach (XmlNode child in pathsElm.ChildNodes) {
					XmlElement element = child as XmlElement;
					if (element != null) {
						try {
							// Only dir and file elements count; any other element name is ignored.
							if (element.Name == "dir")
								inc.IncludedDirs.Add(element.InnerText);
							else if (element.Name == "file")
								inc.IncludedFiles.Add(element.InnerText);
						} catch (ArgumentException) { }
					}
				}
			} 
		}
		/// <summary>
		/// write settings and stuff
		/// </summary>
		private void WriteIncludeToFile(PathInclude inc, string incFile) {
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("includes");
			doc.AppendChild(root);

			XmlElement enabledElm = doc.CreateElement("enabled");
			XmlElement pathsElm = doc.CreateElement("paths");
			root.AppendChild(enabledElm);
			root.AppendChild(pathsElm);

			// bool.ToString gives True or False, the form that ReadIncludeFromFile parses.
			enabledElm.InnerText = inc.Enabled.ToString();
			
			List<String>.Enumerator i = inc.IncludedDirs.GetEnumerator();
			while (i.MoveNext()) {
				if (i.Current != null) {
					XmlElement child = doc.CreateElement("dir");
					child.InnerText = i.Current;
					pathsElm.AppendChild(child);
				}
			}
			// Directories are written before files; the reader sorts them by element name, so the
			// order is not relied on.
			i = inc.IncludedFiles.GetEnumerator();
			while (i.MoveNext()) {
				if (i.Current != null) {
					XmlElement child = doc.CreateElement("file");
					child.InnerText = i.Current;
					pathsElm.AppendChild(child);
				}
			}

			// verify file path exists
			FileInfo fi = new FileInfo(incFile);
			DirectoryInfo dir = fi.Directory;
			if (dir.Exists == false) {
				dir.Create();
			}

			XmlTextWriter writer = new XmlTextWriter(incFile, System.Text.Encoding.UTF8);
			writer.Formatting = Formatting.Indented;
			writer.WriteStartDocument();
			doc.WriteContentTo(writer);
			writer.Close();
		}

		/// <summary>
		/// send the change notices around
		/// </summary>
		private void Changed() {
			// The includes and the profile are notified before any external OnChange subscribers.
			m_includes.ChangedIncludes();
			m_userProfile.ChangedProfile();
			if (OnChange != null) OnChange(this, new EventArgs());
		}
	}
}
