using System.Collections.Generic;

namespace Quaderia.Client
{
	/// <summary>
	/// persistent collection of blocked users
	/// </summary>
	public class BlockedUsers {
		/// <summary>
		/// Entries are kept in insertion order and may repeat; null entries are skipped when the
		/// list is saved.
		/// </summary>
		public List<string> Users;

		public BlockedUsers() {
			Users = new List<string>();
		}
	}
}
