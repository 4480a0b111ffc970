using System.Xml;
using jabber.protocol.stream;

namespace jabber.connection.sasl
{
	/// <summary>
	/// Server side of a SASL exchange: each step gets the client's element (the Auth first, then
	/// each Response) and returns the answer: a Challenge to go on, Success or Failure to end.
	/// </summary>
	public abstract class ServerSASLProcessor
	{
		/// <summary>
		/// Answer one step of the client.
		/// </summary>
		public abstract Step step(Step s, XmlDocument doc);
	}
}
