using System;
using System.IO;
using System.Reflection;
using System.Net;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;

namespace Quaderia.Client {
	/// <summary>
	/// Compares the executing assembly's version with the one advertised by the update server, and
	/// can download and launch the installer.
	/// </summary>
	public class UpgradeCheck {
		private Version m_ourVer;
		// QUADERIA_UPDATE_SERVER points the check at another server (base URL, no trailing slash).
		private static string CLIENT_UPDATE_SERVER { get { return Environment.GetEnvironmentVariable("QUADERIA_UPDATE_SERVER") ?? "https://www.quaderia.example/client"; } }
		private static string CLIENT_VERSION_URL { get { return CLIENT_UPDATE_SERVER + "/QuaderiaSetupVersion.xml"; } }
		private static string CLIENT_DOWNLOAD_URL { get { return CLIENT_UPDATE_SERVER + "/QuaderiaSetup.exe"; } }

		public UpgradeCheck() {
			m_ourVer = Assembly.GetExecutingAssembly().GetName().Version;
		}

		/// <summary>
		/// Returns true only when this instance has called Application.Exit: either an installer
		/// was launched, or a required upgrade could not be obtained or started. Network or parse
		/// failures return false.
		/// </summary>
		public bool Run(string id) {
			/* returns true if the process should be closed */

			Version availVersion = null;
			Version requiredVersion = null;
			string optionalMsg = null;

			/* get the available/required version */
			try {
				XmlDocument doc = new XmlDocument();
				// With no resolver, no external resources are fetched while parsing.
				doc.XmlResolver = null;
				string xml;
				using (WebClient client = new WebClient()) {
					string queryString = CLIENT_VERSION_URL;
					if (id != null) {
						queryString = queryString + "?ver=" + m_ourVer.ToString() + "&type=fb&id=" + Uri.EscapeDataString(id);
					}

					xml = client.DownloadString(queryString);
				}

				doc.LoadXml(xml);

				XmlElement root = doc["version"];
				if (root != null) {
					// these may be null
					XmlElement availVer = root["available"];
					XmlElement requiredVer = root["required"];
					XmlElement optionalMsgElm = root["optional_msg"];

					// A malformed version makes the Version constructor throw. Values parsed
					// before that point are kept; for example, a bad "required" leaves
					// availVersion set and the upgrade treated as optional.
					if (availVer != null) availVersion = new Version(availVer.InnerText);
					if (requiredVer != null) requiredVersion = new Version(requiredVer.InnerText);
					if (optionalMsgElm != null) optionalMsg = optionalMsgElm.InnerText;
				}
			}
			catch (Exception) {
				// don't worry, it'll just have to retry next time
			}

			if (availVersion != null && availVersion.CompareTo(m_ourVer) > 0) { // alright, we'll go for an update!
				// Strictly greater means required. For example, with ours 1.2, available 1.4 and
				// required 1.3, the upgrade is required; with required 1.2 it is optional.
				bool required = (requiredVersion != null && requiredVersion.CompareTo(m_ourVer) > 0);

				DialogResult result = DialogResult.OK;
					
				if (required) {
					result = MessageBox.Show("Your Quaderia client must be upgraded immediately.  Please wait while we download and install it.",
						"Client Upgrade Required", MessageBoxButtons.OK);
				} else {
					if (optionalMsg == null || optionalMsg == "")
						optionalMsg = "An important upgrade for your Quaderia client is available.  Would you like to install it now?";

					result = MessageBox.Show(optionalMsg, "Client Upgrade Available", MessageBoxButtons.YesNo);
				}

				// codes to do something now
				if (result == DialogResult.Yes || result == DialogResult.OK) {
					// GetTempFileName returns an absolute path and creates an empty file there,
					// and Combine keeps that path. The file is deleted below so a directory can
					// take its name.
					string tempDownloadDir = Path.Combine(Path.GetTempPath(), Path.GetTempFileName());
					string downloadedProgram = Path.Combine(tempDownloadDir, "QuaderiaSetup.exe");
					
					// clear out and recreate 
					if (File.Exists(tempDownloadDir)) File.Delete(tempDownloadDir);
					if (!Directory.Exists(tempDownloadDir)) Directory.CreateDirectory(tempDownloadDir);

					// do the download
					Download d = new Download();
					d.Init(CLIENT_DOWNLOAD_URL, downloadedProgram, "QuaderiaSetup.exe");
					d.OpenDownloadDirVisible = false;
					d.CloseOnFinish = true;
					d.ShowDialog();

					// A cancelled dialog or an absent file both count as a failed download.
					if (d.Canceled || !File.Exists(downloadedProgram)) {
						// failed, exit if required
						if (required) {
							MessageBox.Show("Quaderia could not download the upgrade required.  Quaderia will now exit.  Please contact us if this problem persists.",
							"Download Failed", MessageBoxButtons.OK);
							Application.Exit();
							return true; // exit this current one
						} else {
							// leave, and report up
						}
					} else {
						// we have our upgrade downloaded!
						try {
							MessageBox.Show("Upgrade downloaded successfully!  Quaderia will now exit.  Quaderia will restart when the upgrade finishes.",
										"Client Restart Required", MessageBoxButtons.OK);

							ProcessStartInfo info = new ProcessStartInfo();
							info.FileName = downloadedProgram;
							// The installer runs with /silent, and this instance then exits.
							info.Arguments = "/silent";

							/* execute install program */
							Process.Start(info);

							/* exit--program should auto-launch when install is done */
							Application.Exit();

							return true;
						}
						catch (Exception) {
							// a required upgrade that does not start still ends this copy
							if (required) {
								Application.Exit();
								return true;
							}
						}
					}
				} else {
					/* they chose not to upgrade - we'll let the connect happen */
				}
			}

			/* no problemo offically */
			return false;
		}

	}
}
