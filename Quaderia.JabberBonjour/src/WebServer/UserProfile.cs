using System;

namespace Quaderia.WebServer
{
	/// <summary>
	/// What the user shows of themselves to the people near by; the web server serves it.
	/// </summary>
	public class UserProfile
	{
		private string m_summary;
		private string m_url;
		private string m_pictureFile;

		/// <summary>
		/// Raised by ChangedProfile: the server announces the profile again.
		/// </summary>
		internal event EventHandler OnChanged;

		public UserProfile()
		{
			m_summary = "";
			m_url = "";
			m_pictureFile = "";
		}

		public string Summary
		{
			get { return m_summary; }
			set { m_summary = value; }
		}

		public string URL
		{
			get { return m_url; }
			set { m_url = value; }
		}

		/// <summary>
		/// Path of the picture file on this machine; empty for none.
		/// </summary>
		public string PictureFile
		{
			get { return m_pictureFile; }
			set { m_pictureFile = value; }
		}

		/// <summary>
		/// Tells the server that the profile may have changed.
		/// </summary>
		public void ChangedProfile()
		{
			EventHandler h = OnChanged;
			if (h != null)
				h(this, EventArgs.Empty);
		}
	}
}
