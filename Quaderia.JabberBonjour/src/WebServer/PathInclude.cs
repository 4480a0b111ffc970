using System.Collections.Generic;

namespace Quaderia.WebServer
{
	/// <summary>
	/// The folders (searched with their subfolders) and single files shared under one virtual directory.
	/// </summary>
	public class PathInclude
	{
		private string m_virtualDir;
		private bool m_enabled;
		private List<string> m_includedDirs;
		private List<string> m_includedFiles;

		public PathInclude(string virtualDir)
		{
			m_virtualDir = virtualDir;
			m_enabled = true;
			m_includedDirs = new List<string>();
			m_includedFiles = new List<string>();
		}

		public string VirtualDir
		{
			get { return m_virtualDir; }
		}

		/// <summary>
		/// A disabled include shares nothing.
		/// </summary>
		public bool Enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		public List<string> IncludedDirs
		{
			get { return m_includedDirs; }
		}

		public List<string> IncludedFiles
		{
			get { return m_includedFiles; }
		}
	}
}
