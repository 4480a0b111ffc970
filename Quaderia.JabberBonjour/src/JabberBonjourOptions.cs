namespace Quaderia.JabberBonjour
{
	/// <summary>
	/// Base of the program's settings (QuaderiaConfig); the server itself takes its settings through
	/// its indexer.
	/// </summary>
	public class JabberBonjourOptions
	{
	}
}
