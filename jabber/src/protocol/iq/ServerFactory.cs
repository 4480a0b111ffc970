using System;

namespace jabber.protocol.iq
{
	/// <summary>
	/// Element extensions to the protocol for servers.
	/// </summary>
	public class ServerFactory : IPacketTypes
	{
		/// <summary>
		/// Maps each qualified name to its element class so parsed nodes become typed subclasses.
		/// Casts such as the one in PrivacyList.GetItems depend on these entries.
		/// </summary>
		private static jabber.protocol.QnameType[] s_qnt = new jabber.protocol.QnameType[] {
			new jabber.protocol.QnameType("query", jabber.protocol.Uri.PRIVACY, typeof(Privacy)),
			new jabber.protocol.QnameType("list", jabber.protocol.Uri.PRIVACY, typeof(PrivacyList)),
			new jabber.protocol.QnameType("item", jabber.protocol.Uri.PRIVACY, typeof(PrivacyItem)),
			new jabber.protocol.QnameType("command", jabber.protocol.Uri.COMMANDS, typeof(Command)),
			new jabber.protocol.QnameType("x", "http://quaderia.com/protocol/presence", typeof(jabber.protocol.x.QuaderiaPresence))
		};

		/// <summary>
		/// Greater than or equal to, most specific <see cref="jabber.protocol.IPacketTypes"/>
		/// we know about.
		/// </summary>
		/// <returns></returns>
		jabber.protocol.QnameType[] jabber.protocol.IPacketTypes.Types
		{
			get
			{
				// Returns the one shared static array, so changes to it affect every instance.
				return s_qnt;
			}
		}
	}
}
