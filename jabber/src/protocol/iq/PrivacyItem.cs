using System;
using System.Xml;

namespace jabber.protocol.iq
{
	/// <summary>
	/// Action to take.
	/// </summary>
	public enum PrivacyItemAction {
		/// <summary>
		/// allow data to go through.
		/// </summary>
		allow,
		/// <summary>
		/// deny data. 
		/// </summary>
		deny
	};

	/// <summary>
	/// How to interpret Value.
	/// </summary>
	public enum PrivacyItemType  {
		/// <summary>
		/// A JID.
		/// </summary>
		jid 			= 0,
		/// <summary>
		/// A group name.
		/// </summary>
		group 		= 1,
		/// <summary>
		/// a subscription type (none, to, from, both).
		/// </summary>
		subscription 	= 2
	};

	/// <summary>
	/// What stanzas the action should apply to.  Default is all.
	/// </summary>
	public enum PrivacyStanzaFlags {
		/// <summary>
		/// all stanzas.  I.e. message, iq, presence in and out notifications.
		/// </summary>
		all 			= 0x0F,
		/// <summary>
		/// Message stanzas.
		/// </summary>
		message		= 0x01,
		/// <summary>
		/// IQ stanzas.
		/// </summary>
		iq			= 0x02,
		/// <summary>
		/// Presence change notifications to you.
		/// </summary>
		presence_in	= 0x04,
		/// <summary>
		/// Presence changes you send.
		/// </summary>
		presence_out	= 0x08,
		/// <summary>
		/// No stanza types.
		/// </summary>
		none =  0x00
	};

	/// <summary>
	/// a privacy list item.
	/// </summary>
	public class PrivacyItem : jabber.protocol.Element
	{
		/// <summary>
		/// Create new list element.
		/// </summary>
		/// <param name="doc">XmlDocument the node belongs to.</param>
		public PrivacyItem(XmlDocument doc) : base("item", jabber.protocol.Uri.PRIVACY, doc) {}
		/// <summary>
		/// Map existing XmlElement or XmlDocument.
		/// </summary>
		/// <param name="doc">XmlDocument the node belongs to.</param>
		public PrivacyItem(String prefix, XmlQualifiedName qname, 
			XmlDocument doc) : base(prefix, qname, doc) {}

		/// <summary>
		/// How to interpret the value.
		/// </summary>
		public PrivacyItemType Type
		{
			get
			{
				// A missing or unrecognized type attribute reads as jid.
				switch (GetAttribute("type"))
				{
					case "jid":
						return PrivacyItemType.jid;
					case "group":
						return PrivacyItemType.group;
					case "subscription":
						return PrivacyItemType.subscription;
				}
				return PrivacyItemType.jid;
			}
			set
			{
				// Values outside the three named types leave the attribute unchanged.
				switch (value)
				{
					case PrivacyItemType.jid:
						SetAttribute("type", "jid");
						break;
					case PrivacyItemType.group:
						SetAttribute("type", "group");
						break;
					case PrivacyItemType.subscription:
						SetAttribute("type", "subscription");
						break;
				}
			}
		}

		/// <summary>
		/// Privacy item value.
		/// </summary>
		public string Value
		{
			get {	return GetAttribute("value");	}
			set	{	SetAttribute("value", value);	}
		}

		/// <summary>
		/// Action to take (allow or deny).
		/// </summary>
		public PrivacyItemAction Action
		{
			get
			{
				// A missing or unrecognized action attribute reads as deny.
				switch (GetAttribute("action"))
				{
					case "allow":
						return PrivacyItemAction.allow;
					case "deny":
						return PrivacyItemAction.deny;
				}
				return PrivacyItemAction.deny;
			}
			set
			{
				switch (value)
				{
					case PrivacyItemAction.allow:
						SetAttribute("action", "allow");
						break;
					case PrivacyItemAction.deny:
						SetAttribute("action", "deny");
						break;
					// Out-of-range values leave the attribute unchanged.
					default:
						return;
				}
			}
		}

		/// <summary>
		/// When <see cref="Action"/> is applied, what types of stanzas to apply it to.
		/// </summary>
		public PrivacyStanzaFlags Flags
		{
			get
			{
				PrivacyStanzaFlags ret = PrivacyStanzaFlags.none;
				// Each child element sets one bit, e.g. <message/> plus <iq/> gives 0x03.
				if (HasChildNodes)
				{
					if (this["message"] != null)
					{
						ret |= PrivacyStanzaFlags.message;
					}
					if (this["iq"] != null)
					{
						ret |= PrivacyStanzaFlags.iq;
					}
					if (this["presence-in"] != null)
					{
						ret |= PrivacyStanzaFlags.presence_in;
					}
					if (this["presence-out"] != null)
					{
						ret |= PrivacyStanzaFlags.presence_out;
					}
				}
				// No recognized child means the action covers every stanza type.
				if (ret == PrivacyStanzaFlags.none)
					ret = PrivacyStanzaFlags.all;  // everything
				return ret;
			}
			set 
			{
				// Existing stanza children are removed first, so repeated sets replace rather than
				// accumulate.
				if (this.HasChildNodes)
				{
					RemoveElems("message");
					RemoveElems("iq");
					RemoveElems("presence-in");
					RemoveElems("presence-out");
				}
				// All is written as no children because absence reads back as all. None also
				// appends nothing, so it reads back as all too.
				if (value != PrivacyStanzaFlags.all)
				{
					// Children are appended in a fixed order: message, iq, presence-in,
					// presence-out. For example, 0x05 appends message, then presence-in.
					XmlElement e = null;
					if ((value & PrivacyStanzaFlags.message) != 0)
					{
						e = OwnerDocument.CreateElement(null, "message", this.NamespaceURI);
						this.AppendChild(e);
					}
					if ((value & PrivacyStanzaFlags.iq) != 0)
					{
						e = OwnerDocument.CreateElement(null, "iq", this.NamespaceURI);
						this.AppendChild(e);
					}
					if ((value & PrivacyStanzaFlags.presence_in) != 0)
					{
						e = OwnerDocument.CreateElement(null, "presence-in", this.NamespaceURI);
						this.AppendChild(e);
					}
					if ((value & PrivacyStanzaFlags.presence_out) != 0)
					{
						e = OwnerDocument.CreateElement(null, "presence-out", this.NamespaceURI);
						this.AppendChild(e);
					}

				}
			}
		}
	}
}
