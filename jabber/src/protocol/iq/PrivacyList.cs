using System;
using System.Xml;

namespace jabber.protocol.iq
{
	/// <summary>
	/// a privacy list.
	/// </summary>
	public class PrivacyList : jabber.protocol.Element
	{
		/// <summary>
		/// Create new list element.
		/// </summary>
		/// <param name="doc">XmlDocument the node belongs to.</param>
		public PrivacyList(XmlDocument doc) : base("list", "jabber:iq:privacy", doc) {}
		/// <summary>
		/// Map existing XmlElement or XmlDocument.
		/// </summary>
		/// <param name="doc">XmlDocument the node belongs to.</param>
		public PrivacyList(String prefix, XmlQualifiedName qname, 
			XmlDocument doc) : base(prefix, qname, doc) {}

		/// <summary>
		/// Name of privacy list.
		/// </summary>
		public string Name
		{
			get {	return GetAttribute("name");	}
			set	{	SetAttribute("name", value);		}
		}

		/// <summary>
		/// Get all items.
		/// </summary>
		/// <returns></returns>
		public PrivacyItem[] GetItems()
		{
			// Searches all descendants in the privacy namespace, not only direct children. The
			// cast needs "item" to be registered to PrivacyItem for parsing, or it throws
			// InvalidCastException. No items gives an empty array.
			XmlNodeList l = GetElementsByTagName("item", jabber.protocol.Uri.PRIVACY);
			PrivacyItem[] ret = new PrivacyItem[l.Count];
			int i = 0;
			foreach (XmlNode n in l)
			{
				ret[i++] = (PrivacyItem) n;
			}
			return ret;
		}
	}
}
