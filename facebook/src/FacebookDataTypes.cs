/*
 * Wraps XML response elements in accessor classes, and also holds a selectable field list, alert
 * flag bitmasks and a session that persists to a file. Most wrappers keep a reference to an
 * element and read its children through FacebookUtils.GetChildValue each time a property is read,
 * so nothing is parsed up front. User is the exception: its constructor builds its nested wrappers
 * once. The list classes take a document's "result" element, or a given element, and create one
 * wrapper per child lazily as callers iterate. FacebookSession round-trips its four strings
 * through a single XML file; Load returns quietly on a missing or unreadable file and keeps the
 * current values.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace facebook
{
	public class UserFieldList
	{
		/// <summary>
		/// Every name in g_allFields is added as a key in the constructor, so the indexer writes in
		/// EnableAll, DisableAll, Enable and Disable only update entries and never add new ones.
		/// </summary>
		private Dictionary<string,bool> m_selectedFields;
		/// <summary>
		/// Enable and Disable index this array by the integer value of a UserField, so the order
		/// here must match the enum. For example, a value of 6 selects "first_name". A value
		/// outside 0 to 29 throws IndexOutOfRangeException.
		/// </summary>
		private static readonly string[] g_allFields = new string[] {
			"about_me",
			"affiliations",
			"birthday",
			"books",
			"clubs",
			"current_location",
			"first_name",
			"gender",
			"hometown_location",
			"hs_info",
			"interests",
			"last_name",
			"meeting_for",
			"meeting_sex",
			"movies",
			"music",
			"name",
			"political",
			"pic",
			"quote",
			"profile_update_time",
			"relationship_status",
			"religion",
			"school_info",
			"significant_other_id",
			"status",
			"timezone",
			"tv",
			"wall_count",
			"work_history"
		};

		public UserFieldList()
		{
			m_selectedFields = new Dictionary<string,bool>(g_allFields.Length);
			foreach (string s in g_allFields) {
				m_selectedFields.Add(s, false);
			}
			
			// by default, these two are enabled.
			//
			Enable(UserField.NAME);
			// After construction, only the entries at the positions of NAME and PIC are selected;
			// every other field starts out false.
			Enable(UserField.PIC);
			}

		public void EnableAll()
		{
			foreach (string s in g_allFields) {
				m_selectedFields[s] = true;
			}
		}
		/// <summary>
		/// Unlike Disable, this clears every entry, including the one that NAME maps to. The NAME
		/// check applies only to single-field disabling.
		/// </summary>
		public void DisableAll()
		{
			foreach (string s in g_allFields) {
				m_selectedFields[s] = false;
			}
		}
		public void Enable(UserField field)
		{
			m_selectedFields[g_allFields[(int)field]] = true;
		}
		public void Disable(UserField field)
		{
			// The field that NAME indexes can be turned off only through DisableAll.
			if (field == UserField.NAME)
				throw new FacebookException("Cannot disable name field.");

			m_selectedFields[g_allFields[(int)field]] = false;
		}
		public string ToCSV()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			// A comma is appended only when something is already in the builder, so the result has
			// no leading or trailing comma. Two selected keys "a" and "b" give "a,b", and no
			// selected keys give "".
			foreach(KeyValuePair<string,bool> kvp in m_selectedFields) {
				if (kvp.Value) {
					if (builder.Length > 0)
						builder.Append(',');
					builder.Append(kvp.Key);
				}
			}
			return builder.ToString();
		}
	}

	public class PhotoAlbumList
	{
		private XmlDocument m_doc;
		private XmlElement m_results;

		public PhotoAlbumList(XmlDocument doc) {
			m_doc = doc;
			// The indexer returns the document's child element named "result", or null if there is
			// none. With null, GetEnumerator and Count throw NullReferenceException when they are
			// used.
			m_results = doc["result"];
		}
		/// <summary>
		/// The method returns an IEnumerable rather than making the class enumerable, so callers
		/// write foreach over GetEnumerator(). The foreach casts every child to XmlElement, so a
		/// non-element child such as a text node would throw InvalidCastException during iteration.
		/// </summary>
		public IEnumerable<PhotoAlbum> GetEnumerator()
		{
			foreach( XmlElement elem in m_results.ChildNodes)
				yield return new PhotoAlbum(elem);
		}
		public int Count {
			// ChildNodes counts every child node, not just elements.
			get { return m_results.ChildNodes.Count; }
		}
	}
	public class Event
	{
		private XmlElement m_elem;
		
		public Event(XmlElement elem) {
			m_elem = elem;
		}	    
		public string Name {
			get { return FacebookUtils.GetChildValue(m_elem, "name", ""); }
		}
		public string OID {
			get { return FacebookUtils.GetChildValue(m_elem, "oid", ""); }
		}
		public DateTime Start {
			get {
				// A missing start_time element gives DateTime.MinValue. Otherwise the element's
				// text goes straight to FacebookToLocalDateTime.
				XmlElement col = m_elem["start_time"];
				if (col != null)
					return FacebookUtils.FacebookToLocalDateTime(col.InnerText);
				else
					return DateTime.MinValue;
			}
		}
		public DateTime End {
			get {
				XmlElement col = m_elem["end_time"];
				if (col != null)
					return FacebookUtils.FacebookToLocalDateTime(col.InnerText);
				else
					return DateTime.MinValue;
			}
		}
		public bool Attending {
			get {
				// The user's answer to the invitation: "attending", "unsure", "declined" or "not_replied".
				XmlElement col = m_elem["rsvp_status"];
				// Only the exact, case-sensitive text "attending" returns true. "unsure",
				// "declined", "not_replied" and a missing element all give false.
				if (col != null && col.InnerText == "attending")
					return true;
				else
					return false;
			}
		}
	}
	public class FacebookAlertFlags
	{
		/// <summary>
		/// Each flag is a distinct single bit. Combine flags with | and test one with (mask &amp;
		/// FLAG_X) != 0.
		/// </summary>
		public const int FLAG_FRIENDAROUND		   = 0x0001;
		public const int FLAG_FRIENDLEAVES		   = 0x0002;
		public const int FLAG_FRIENDPROFILE		   = 0x0004;
		public const int FLAG_FRIENDREQUEST		   = 0x0008;
		public const int FLAG_FACEBOOKMESSAGE	   = 0x0010;
		public const int FLAG_POKE				   = 0x0020;
		public const int FLAG_WALL				   = 0x0040;
		public const int FLAG_PHOTOCOMMENT		   = 0x0080;
		public const int FLAG_WALLREMOVE		   = 0x0100;
		public const int FLAG_PHOTOCOMMENTREMOVE   = 0x0200;

		public const int FLAGS_NONE				   = 0x0000;
		/// <summary>
		/// 0x03FF is the OR of the ten bits from 0x0001 to 0x0200. FLAGS_DEFAULT has the same
		/// value, so by default every alert is on.
		/// </summary>
		public const int FLAGS_ALL				   = 0x03FF;
		public const int FLAGS_DEFAULT			   = 0x03FF;
	}
	public class FacebookSession
	{
		private string m_secret;
		private string m_uid;
		private string m_authToken;
		private string m_sessionKey;
			
		public FacebookSession()
		{
		}
		public FacebookSession(string negotiatedSecret, string uid, string authToken,
							   string sessionKey)
		{
			m_secret = negotiatedSecret;

			m_uid = uid;
			m_authToken = authToken;
			m_sessionKey = sessionKey;
		}
		public void Reset(string originalSecret)
		{
			// Restores the given secret and clears the other three fields, so both IsAuthenticated
			// and UserProbablyLoggedIn become false.
			m_secret = originalSecret;
			m_uid = null;
			m_authToken = null;
			m_sessionKey = null;
		}

		public void Save()
		{
			// Load builds the same path with the same expression, so changing the file name or
			// folder in one requires the same change in the other.
			string filename = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop)
				+ System.IO.Path.DirectorySeparatorChar + "FacebookSession.xml";

			XmlDocument secdoc = new XmlDocument();
			XmlElement facebook = secdoc.CreateElement("facebook");
			secdoc.AppendChild(facebook);

			XmlElement secret = secdoc.CreateElement("secret");
			XmlElement uid = secdoc.CreateElement("uid");
			XmlElement auth_token = secdoc.CreateElement("auth_token");
			XmlElement session_key = secdoc.CreateElement("session_key");
			secret.InnerText = m_secret;
			uid.InnerText = m_uid;
			auth_token.InnerText = m_authToken;
			session_key.InnerText = m_sessionKey;
			
			facebook.AppendChild(secret);
			facebook.AppendChild(uid);
			facebook.AppendChild(auth_token);
			facebook.AppendChild(session_key);

			// The file is written in UTF-8 with indentation. Opening the writer this way replaces
			// any existing file.
			XmlTextWriter tw = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
			tw.Formatting = Formatting.Indented;
			tw.WriteStartDocument();
			// WriteStartDocument emits the XML declaration, then WriteContentTo writes the
			// facebook element and its four children.
			secdoc.WriteContentTo(tw);
			tw.Close();	    
		}
		public void Load()
		{
			string filename = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop)
				+ System.IO.Path.DirectorySeparatorChar + "FacebookSession.xml";

			XmlDocument secdoc = new XmlDocument();
			// With a null resolver, Load does not fetch any external resources that the file
			// refers to.
			secdoc.XmlResolver = null;
			// Only malformed XML or a missing file or folder is caught; other I/O errors, such as
			// denied access, propagate to the caller.
			try {
				secdoc.Load(filename);
			}
			catch (XmlException) {
				// if we can't read it, just get out of here and don't move
				// anything.
				return;
			}
			catch(System.IO.FileNotFoundException) {
				return;
			}
			catch(System.IO.DirectoryNotFoundException) {
				return;
			}
			
			// The root element's name is not checked. Each field is assigned only if its child
			// element exists, so fields missing from the file keep their current values.
			XmlElement facebook = secdoc.DocumentElement;
			XmlElement secret = facebook["secret"];
			XmlElement uid = facebook["uid"];
			XmlElement auth_token = facebook["auth_token"];
			XmlElement session_key = facebook["session_key"];

			if (secret != null)
				m_secret = secret.InnerText;
			if (uid != null)
				m_uid = uid.InnerText;
			if (auth_token != null)
				m_authToken = auth_token.InnerText;
			if (session_key != null)
				m_sessionKey = session_key.InnerText;
		}

		public bool IsAuthenticated
		{
			// An empty string counts as no session key, so an empty session_key element read back
			// by Load still leaves the session unauthenticated.
			get { return m_sessionKey != null && m_sessionKey != ""; }
		}
		public bool UserProbablyLoggedIn
		{
			// This is checked independently of IsAuthenticated, so an auth token can be present
			// without a session key, or the reverse.
			get { return m_authToken != null && m_authToken != ""; }
		}
		public string Secret
		{
			get { return m_secret; }
			set { m_secret = value; }
		}
		public string UserID
		{
			get { return m_uid; }
			set { m_uid = value; }
		}
		public string AuthToken
		{
			get { return m_authToken; }
			set { m_authToken = value; }
		}
		public string SessionKey
		{
			get { return m_sessionKey; }
			set { m_sessionKey = value; }
		}
	}

	public class PhotoList
	{
		private XmlDocument m_doc;
		private XmlElement m_results;

		public PhotoList(XmlDocument doc) {
			m_doc = doc;
			// This behaves like PhotoAlbumList: a missing "result" element makes enumeration and
			// Count throw, and each Photo is created lazily per child.
			m_results = doc["result"];
		}
		public IEnumerable<Photo> GetEnumerator()
		{
			foreach (XmlElement elem in m_results.ChildNodes)
				yield return new Photo(elem);
		}
		public int Count {
			get { return m_results.ChildNodes.Count; }
		}
	}
	public class UnseenAndTotal
	{
		private XmlDocument m_doc;
		private XmlElement m_result;

		public UnseenAndTotal(XmlDocument doc) {
			m_doc = doc;
			m_result = doc["result"];
		}
		public int Unseen {
			get {
				// A missing or empty element yields 0. Other text goes to int.Parse, which throws
				// FormatException for non-numeric text and OverflowException beyond the int range.
				XmlElement unseen = m_result["unseen"];
				if (unseen == null)
					return 0;
				if (unseen.InnerText == "")
					return 0;
				return int.Parse(unseen.InnerText);
			}
		}
		public int Total {
			get {
				XmlElement total = m_result["total"];
				if (total == null)
					return 0;
				if (total.InnerText == "")
					return 0;
				return int.Parse(total.InnerText);
			}
		}
	}
	public class UnreadAndTotal
	{
		private XmlDocument m_doc;
		private XmlElement m_result;
		
		public UnreadAndTotal(XmlDocument doc) {
			m_doc = doc;
			m_result = doc["result"];
		}
		public int Unread {
			get {
				XmlElement col = m_result["unread"];
				if (col == null)
					return 0;

				if (col.InnerText == "")
					return 0;
				return int.Parse(col.InnerText);
			}
		}
		public int Total {
			get {
				XmlElement col = m_result["total"];
				if (col == null)
					return 0;

				if (col.InnerText == "")
					return 0;
				return int.Parse(col.InnerText);
			}
		}
		public DateTime MostRecent {
			get {
				XmlElement col = m_result["most_recent"];
				if (col == null)
					return DateTime.MinValue;

				// Both "" and "0" mean there is no timestamp and give DateTime.MinValue. Only
				// non-zero text is converted, unlike Event.Start, which converts any text it
				// finds.
				if (col.InnerText == "" || col.InnerText == "0")
					return DateTime.MinValue;
				return FacebookUtils.FacebookToLocalDateTime(col.InnerText);
			}
		}
	}

	public class User
	{
		private XmlElement m_elem;
	
		private AffiliationList m_affiliations;
		private HighSchool m_highSchool;
		private CollegeList m_colleges;
		private WorkList m_workHistory;
		private Location m_currentLocation;
		private Location m_hometown;
		private StringList m_meetingFor;
		private StringList m_meetingSex;

		private static readonly string[] g_userLinkTypes = new string[] {
			"lived",
			"worked",
			"clubgroup",
			"course",
			"summer",
			"highschool",
			"traveled",
			"family",
			"thrufriend",
			"thrufacebook",
			"metrandom",
			"hookup",
			"dated",
			"dontknow"
		};


		/// <summary>
		/// All eight nested wrappers are built here once. An absent child element is passed in as
		/// null, so for the affected wrapper, Count or enumeration throws NullReferenceException
		/// later.
		/// </summary>
		public User(XmlElement elem)
		{
			m_elem = elem;
			m_affiliations = new AffiliationList(m_elem["affiliations"]);
			m_highSchool = new HighSchool(m_elem["hs_info"]);
			m_colleges = new CollegeList(m_elem["school_info"]);
			m_workHistory = new WorkList(m_elem["work_history"]);
			m_currentLocation = new Location(m_elem["current_location"]);
			m_hometown = new Location(m_elem["hometown_location"]);
			m_meetingFor = new StringList(m_elem["meeting_for"]);
			m_meetingSex = new StringList(m_elem["meeting_sex"]);
		}

		public string UserID {
			// GetAttribute returns "" when there is no id attribute.
			get { return m_elem.GetAttribute("id"); }
		}
		public string AboutMe {
			get { return FacebookUtils.GetChildValue(m_elem, "about_me", ""); }
		}
		public AffiliationList Affiliations {
			get { return m_affiliations; }
		}
		public string Birthday {
			get { return FacebookUtils.GetChildValue(m_elem, "birthday", ""); }
		}
		public string Books {
			get { return FacebookUtils.GetChildValue(m_elem, "books", ""); }
		}
		public string Clubs {
			get { return FacebookUtils.GetChildValue(m_elem, "clubs", ""); }
		}
		public Location CurrentLocation {
			get { return m_currentLocation; }
		}
		public string FirstName {
			get { return FacebookUtils.GetChildValue(m_elem, "first_name", ""); }
		}
		public GenderType Gender {
			get {
				// Lowercasing first means "Male" and "MALE" both match. Any other value, including
				// an empty one, gives UNKNOWN.
				string s = FacebookUtils.GetChildValue(m_elem, "gender", "").ToLowerInvariant();
				switch (s) {
				    case "male": return GenderType.MALE;
					case "female": return GenderType.FEMALE;
					default: return GenderType.UNKNOWN;
				}
			}
		}
		public Location Hometown {
			get { return m_hometown; }
		}
		public HighSchool HighSchool {
			get { return m_highSchool; }
		}
		public string Interests {
			get { return FacebookUtils.GetChildValue(m_elem, "interests", ""); }
		}
		public string LastName {
			get { return FacebookUtils.GetChildValue(m_elem, "last_name", ""); }
		}
		public StringList MeetingFor {
			get { return m_meetingFor; }
		}
		public StringList MeetingSex {
			get { return m_meetingSex; }
		}
		public string Movies {
			get { return FacebookUtils.GetChildValue(m_elem, "movies", ""); }
		}
		public string Music {
			get { return FacebookUtils.GetChildValue(m_elem, "music", ""); }
		}
		public string Name {
			get { return FacebookUtils.GetChildValue(m_elem, "name", ""); }
		}
		public string Political {
			get { return FacebookUtils.GetChildValue(m_elem, "political", ""); }
		}
		public string Pic {
			get { return FacebookUtils.GetChildValue(m_elem, "pic", ""); }
		}
		public DateTime ProfileUpdateTime {
			get {
				// Unlike MostRecent, this has no check for empty or "0": any text present is
				// passed to the converter as is.
				System.Xml.XmlElement col = m_elem["profile_update_time"];
				if (col != null)
					return FacebookUtils.FacebookToLocalDateTime(col.InnerText);
				else
					return DateTime.MinValue;
			}
		}	    
		public string Quote {
			get { return FacebookUtils.GetChildValue(m_elem, "quote", ""); }
		}
		public string RelationshipStatus {
			get { return FacebookUtils.GetChildValue(m_elem, "relationship_status", ""); }
		}
		public string Religion {
			get { return FacebookUtils.GetChildValue(m_elem, "religion", ""); }
		}
		public CollegeList School {
			get { return m_colleges; }
		}
		public string SignificantOtherID {
			get { return FacebookUtils.GetChildValue(m_elem, "significant_other_id", ""); }
		}
		public string TV {
			get { return FacebookUtils.GetChildValue(m_elem, "tv", ""); }
		}
		public int WallMessageCount {
			get { 
				// A missing or empty wall_count gives 0. Non-numeric text makes int.Parse throw.
				XmlElement col = m_elem["wall_count"];
				if (col == null)
					return 0;

				if (col.InnerText == "")
					return 0;
				return int.Parse(col.InnerText);
			}
		}
		public WorkList WorkHistory {
			get { return m_workHistory; }
		}
	}
	public class Affiliation
	{
		private XmlElement m_elem;

		public Affiliation(XmlElement elem)
		{
			m_elem = elem;
		}
		public string Key {
			get { return FacebookUtils.GetChildValue(m_elem, "key", ""); }
		}
		public string Year {
			get { return FacebookUtils.GetChildValue(m_elem, "year", ""); }
		}
		public string Status {
			get { return FacebookUtils.GetChildValue(m_elem, "status", ""); }
		}
		public AffiliationType Type {
			get {
				// The numeric codes are matched as exact strings, so text such as " 1" or "01"
				// falls through to UNKNOWN.
				string s = FacebookUtils.GetChildValue(m_elem, "type", "");
				switch(s) {
					case "1": return AffiliationType.COLLEGE;
					case "2": return AffiliationType.HIGHSCHOOL;
					case "3": return AffiliationType.WORK;
					case "4": return AffiliationType.GEOGRAPHY;
					default: return AffiliationType.UNKNOWN;
				}
			}
		}
		public string Name {
			get { return FacebookUtils.GetChildValue(m_elem, "name", ""); }
		}	    
	}

	public class Location
	{
		private XmlElement m_elem;

		public Location(XmlElement elem)
		{
			m_elem = elem;
		}
		public string City {
			get { return FacebookUtils.GetChildValue(m_elem, "city", ""); }
		}
		public string StateOrRegion {
			get { return FacebookUtils.GetChildValue(m_elem, "state_or_region", ""); }
		}
		public string Country {
			get { return FacebookUtils.GetChildValue(m_elem, "country", ""); }
		}

	}

	public class HighSchool
	{
		private XmlElement m_elem;

		public HighSchool(XmlElement elem)
		{
			m_elem = elem;
		}
		/// <summary>
		/// The two schools are kept apart by the hs1_ and hs2_ prefixes, while GradYear is a single
		/// value shared by both.
		/// </summary>
		public string Name1
		{
			get { return FacebookUtils.GetChildValue(m_elem, "hs1_name", ""); }
		}
		public string Name2
		{
			get { return FacebookUtils.GetChildValue(m_elem, "hs2_name", ""); }
		}
		public string GradYear
		{
			get { return FacebookUtils.GetChildValue(m_elem, "grad_year", ""); }
		}
		public string Key1
		{
			get { return FacebookUtils.GetChildValue(m_elem, "hs1_key", ""); }
		}
		public string Key2
		{
			get { return FacebookUtils.GetChildValue(m_elem, "hs2_key", ""); }
		}
	}

	public class College
	{
		private XmlElement m_elem;

		public College(XmlElement elem)
		{
			m_elem = elem;
		}
		public string Name
		{
			get { return FacebookUtils.GetChildValue(m_elem, "name", ""); }
		}
		public string Year
		{
			get { return FacebookUtils.GetChildValue(m_elem, "year", ""); }
		}
		public string Key {
			get { return FacebookUtils.GetChildValue(m_elem, "key", ""); }
		}
	}

	public class Work
	{
		private XmlElement m_elem;
		private Location m_loc;

		public Work(XmlElement elem)
		{
			m_elem = elem;
			// Place wraps the same element as the work entry, so City, StateOrRegion and Country
			// read child elements of that entry directly.
			m_loc = new Location(elem);
		}
		public Location Place {
			get { return m_loc; }
		}
		public string CompanyName {
			get { return FacebookUtils.GetChildValue(m_elem, "company_name", ""); }
		}
		public string Position {
			get { return FacebookUtils.GetChildValue(m_elem, "position", ""); }
		}
		public string Description {
			get { return FacebookUtils.GetChildValue(m_elem, "description", ""); }
		}
		public string Start {
			get { return FacebookUtils.GetChildValue(m_elem, "start_date", ""); }
		}
		public string End {
			get { return FacebookUtils.GetChildValue(m_elem, "end_date", ""); }
		}
	}

	public class StringList
	{
		private XmlElement m_elem;
		
		public StringList(XmlElement elem)
		{
			m_elem = elem;
		}
		public IEnumerable<string> GetEnumerator()
		{
			// Each child element contributes its InnerText as one string, in document order.
			foreach( XmlElement elem in m_elem.ChildNodes)
				yield return elem.InnerText;
		}
		public int Count {
			get { return m_elem.ChildNodes.Count; }
		}
	}
	
	public class AffiliationList
	{
		private XmlElement m_elem;

		public AffiliationList(XmlElement elem)
		{
			m_elem = elem;
		}
		public IEnumerable<Affiliation> GetEnumerator()
		{
			// Each child element becomes a new Affiliation on every iteration, so two passes over
			// the list create separate wrapper objects for the same elements.
			foreach( XmlElement elem in m_elem.ChildNodes)
				yield return new Affiliation(elem);
		}
		public int Count {
			get { return m_elem.ChildNodes.Count; }
		}
	}

}
