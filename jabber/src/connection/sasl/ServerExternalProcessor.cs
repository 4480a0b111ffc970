using System.Xml;
using jabber.protocol.stream;

namespace jabber.connection.sasl
{
	/// <summary>
	/// SASL External
	/// </summary>
	public class ServerExternalProcessor : ServerSASLProcessor
	{
		/// <summary>
		/// Empty challenge.
		/// </summary>
		/// <returns></returns>
		public override Step step(Step s, XmlDocument doc)
		{
			// Every step gets a new empty challenge, and the incoming step is ignored.
			return new Challenge(doc);
		}
	}
}
