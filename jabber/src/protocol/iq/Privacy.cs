using System;
using System.Collections.Generic;
using System.Xml;

namespace jabber.protocol.iq
{
	/// <summary>
	/// The privacy lists query (jabber:iq:privacy).
	/// </summary>
	public class Privacy : jabber.protocol.Element
	{
		public Privacy(XmlDocument doc) : base("query", jabber.protocol.Uri.PRIVACY, doc) {}
		public Privacy(String prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

		/// <summary>
		/// The lists in the query.
		/// </summary>
		public PrivacyList[] GetLists()
		{
			List<PrivacyList> ret = new List<PrivacyList>();
			foreach (XmlNode n in ChildNodes)
				if (n is PrivacyList)
					ret.Add((PrivacyList)n);
			return ret.ToArray();
		}
	}
}
