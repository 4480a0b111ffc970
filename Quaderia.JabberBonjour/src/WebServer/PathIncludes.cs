using System;
using System.Collections.Generic;

namespace Quaderia.WebServer
{
	/// <summary>
	/// The shared folders and files, one PathInclude for each virtual directory ("Files", "Music").
	/// </summary>
	public class PathIncludes
	{
		private List<PathInclude> m_includes;

		/// <summary>
		/// Raised by ChangedIncludes: the server indexes the shares again.
		/// </summary>
		internal event EventHandler OnChanged;

		public PathIncludes()
		{
			m_includes = new List<PathInclude>();
		}

		public List<PathInclude> Includes
		{
			get { return m_includes; }
		}

		/// <summary>
		/// Tells the server that the includes may have changed.
		/// </summary>
		public void ChangedIncludes()
		{
			EventHandler h = OnChanged;
			if (h != null)
				h(this, EventArgs.Empty);
		}

		/// <summary>
		/// The include of a virtual directory, null when there is none.
		/// </summary>
		internal PathInclude Find(string virtualDir)
		{
			foreach (PathInclude pi in m_includes)
			{
				if (pi.VirtualDir == virtualDir)
					return pi;
			}
			return null;
		}
	}
}
