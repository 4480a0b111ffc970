using jabber.protocol.x;
using jabber;

namespace Quaderia.Client {
	/// <summary>
	/// pass in a data object, and it will want to setup itself based
	///  on the data in it
	/// </summary>
	public interface ILoadFromResultItem {
		/// <summary>
		/// Implementers set up their own state from the passed JID, nickname and result item.
		/// </summary>
		void Load(JID jid, string nickname, ResultItem item);
	}

}
