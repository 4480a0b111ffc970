using Quaderia;

namespace Quaderia.Client {
	#region enums
	/* enumeration for the columns of the file list view */
	public enum FilesCol { Name=0, Size, Sharing, URL, JID, Count }

	/* same as above for the music list view */
	public enum MusicCol { Name=0, Artist, Album, Genre, Sharing, URL, JID, Count }

	/* downloads col! */
	public enum DownloadsCol { Name=0, Percent, Cancel, URL, LocalFile, Count }
	#endregion
}
