/*
 * Shows a dialog that downloads one URL to a local file and reports its progress. Init must run
 * before the form is shown, because Load starts the transfer from the URL and path that Init
 * stores. WebClient progress and completion events update the bar, the label and the buttons.
 * Cancel, or closing the form mid-transfer, calls CancelAsync. Completion then deletes the partial
 * file on cancel or error, and it may hide the dialog on success.
 */
namespace Quaderia.Client
{
	public class Download : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button m_cancel;
		private System.Windows.Forms.Button m_ok;
		private System.Windows.Forms.ProgressBar m_progress;
		private System.Windows.Forms.Label m_label;
		private System.Windows.Forms.Button m_openDownloadDir;

		private bool m_canceled;
		private bool m_closeOnFinish;
		private string m_url;
		private string m_localFile;
		private string m_justName;
		private System.Net.WebClient m_wc;

		public Download()
		{
			InitializeComponent();

			Icon = Quaderia.Client.Properties.Resources.Quaderia;

			m_wc = new System.Net.WebClient();
			m_wc.DownloadProgressChanged +=new System.Net.DownloadProgressChangedEventHandler(m_wc_DownloadProgressChanged);
			m_wc.DownloadFileCompleted +=new System.ComponentModel.AsyncCompletedEventHandler(m_wc_DownloadFileCompleted);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// The WebClient belongs to this form, so it is released together with the designer
			// components.
			if (disposing)
				m_wc.Dispose();
			base.Dispose(disposing);
		}

		protected override void OnFormClosed(System.Windows.Forms.FormClosedEventArgs e)
		{
			// Closing the dialog in any way while the transfer runs cancels it, as Cancel does.
			if (m_cancel.Enabled)
				m_cancel_Click(this, e);
			base.OnFormClosed(e);
		}

		private void InitializeComponent()
		{
			this.m_cancel = new System.Windows.Forms.Button();
			this.m_ok = new System.Windows.Forms.Button();
			this.m_progress = new System.Windows.Forms.ProgressBar();
			this.m_label = new System.Windows.Forms.Label();
			this.m_openDownloadDir = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_cancel
			// 
			this.m_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancel.Location = new System.Drawing.Point(348, 72);
			this.m_cancel.Name = "m_cancel";
			this.m_cancel.Size = new System.Drawing.Size(75, 23);
			this.m_cancel.TabIndex = 3;
			this.m_cancel.Text = "&Cancel";
			this.m_cancel.UseVisualStyleBackColor = true;
			this.m_cancel.Click += new System.EventHandler(this.m_cancel_Click);
			// 
			// m_ok
			// 
			this.m_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_ok.Enabled = false;
			this.m_ok.Location = new System.Drawing.Point(267, 72);
			this.m_ok.Name = "m_ok";
			this.m_ok.Size = new System.Drawing.Size(75, 23);
			this.m_ok.TabIndex = 2;
			this.m_ok.Text = "&OK";
			this.m_ok.UseVisualStyleBackColor = true;
			// 
			// m_progress
			// 
			this.m_progress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.m_progress.Location = new System.Drawing.Point(12, 25);
			this.m_progress.Name = "m_progress";
			this.m_progress.Size = new System.Drawing.Size(411, 23);
			this.m_progress.TabIndex = 6;
			// 
			// m_label
			// 
			this.m_label.AutoSize = true;
			this.m_label.Location = new System.Drawing.Point(12, 9);
			this.m_label.Name = "m_label";
			this.m_label.Size = new System.Drawing.Size(94, 13);
			this.m_label.TabIndex = 5;
			this.m_label.Text = "Downloading file...";
			// 
			// m_openDownloadDir
			// 
			this.m_openDownloadDir.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_openDownloadDir.Location = new System.Drawing.Point(12, 72);
			this.m_openDownloadDir.Name = "m_openDownloadDir";
			this.m_openDownloadDir.Size = new System.Drawing.Size(160, 23);
			this.m_openDownloadDir.TabIndex = 4;
			this.m_openDownloadDir.Text = "Open Download Directory";
			this.m_openDownloadDir.UseVisualStyleBackColor = true;
			this.m_openDownloadDir.Click += new System.EventHandler(this.m_openDownloadDir_Click);
			// 
			// Download
			// 
			this.AcceptButton = this.m_ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(435, 107);
			this.Controls.Add(this.m_openDownloadDir);
			this.Controls.Add(this.m_label);
			this.Controls.Add(this.m_progress);
			this.Controls.Add(this.m_cancel);
			this.Controls.Add(this.m_ok);
			this.Name = "Download";
			this.Text = "Download";
			this.Load += new System.EventHandler(this.Download_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// If localFile already exists, a free name is picked and applied to both the path and the
		/// display name, so the label matches the file written.
		/// </summary>
		public void Init(string url, string localFile, string justName)
		{
			if (System.IO.File.Exists(localFile))
			{
				int s = localFile.LastIndexOf('.');
				// With no dot in the file's name, the whole string is the stem and the extension is empty.
				if (s < 0 || s < localFile.LastIndexOfAny(new char[] { '\\', '/' }))
					s = localFile.Length;
				string snoex = localFile.Substring(0, s);
				string ex = localFile.Substring(s);

				int js = justName.LastIndexOf('.');
				if (js < 0)
					js = justName.Length;
				string jsnoex = justName.Substring(0, js);
				string jex = justName.Substring(js);

				// Numbering starts at 2. If C:\dl\a.txt exists, C:\dl\a(2).txt is tried, then
				// a(3).txt, until a free name is found; justName a.txt becomes a(n).txt in step.
				int count = 2;
				string nameCheck, justNameCheck;
				do
				{
					nameCheck = string.Format("{0}({1}){2}", snoex, count, ex);
					justNameCheck = string.Format("{0}({1}){2}", jsnoex, count, jex);
					++count;
				} while (System.IO.File.Exists(nameCheck));

				localFile = nameCheck;
				justName = justNameCheck;
			}

			m_url = url;
			m_localFile = localFile;
			m_justName = justName;
		}

		public string DownloadedLocalFile { get { return m_localFile; } }
		public bool Canceled { get { return m_canceled; } }
		public bool OpenDownloadDirVisible { get { return m_openDownloadDir.Visible; } set { m_openDownloadDir.Visible = value; } }
		public bool CloseOnFinish { get { return m_closeOnFinish; } set { m_closeOnFinish = value; } }

		private void Download_Load(object sender, System.EventArgs e)
		{
			m_label.Text = "Downloading '" + m_justName + "'...";
			// The async download raises its events through the UI thread's synchronization
			// context, so the handlers can touch controls directly.
			m_wc.DownloadFileAsync(new System.Uri(m_url), m_localFile);
		}

		private void m_wc_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
		{
			// ProgressPercentage runs 0 to 100, which matches the ProgressBar's default range.
			m_progress.Value = e.ProgressPercentage;
		}

		private void m_wc_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
		{
			if (e.Cancelled || e.Error != null)
			{
				m_label.Text = e.Cancelled ? "Canceled." : "Error: " + e.Error.Message;
				m_progress.Value = 0;
				// This removes the partial or empty file left by the failed or cancelled transfer.
				System.IO.File.Delete(m_localFile);
			}
			else
			{
				m_label.Text = "Downloading '" + m_justName + "' finished!";
				m_progress.Value = 100;
			}
			// Disabling Cancel also stops OnFormClosed from cancelling a transfer that has already
			// ended.
			m_ok.Enabled = true;
			m_cancel.Enabled = false;
			m_ok.Select();

			// Only a successful transfer closes the dialog by itself. After an error or a cancel,
			// the dialog stays open so its message can be read.
			if (m_closeOnFinish && !e.Cancelled && e.Error == null)
			{
				DialogResult = System.Windows.Forms.DialogResult.OK;
				Hide();
			}
		}

		private void m_cancel_Click(object sender, System.EventArgs e)
		{
			// Canceled reports that the user asked to cancel, even if the transfer finishes before
			// the cancel takes effect.
			m_canceled = true;
			m_wc.CancelAsync();
		}

		private void m_openDownloadDir_Click(object sender, System.EventArgs e)
		{
			// Any failure to open the folder is ignored, and the dialog stays usable.
			try
			{
				string dir = new System.IO.FileInfo(m_localFile).Directory.FullName;
				// Mono has no explorer.exe on Unix: hand the folder to the desktop's opener there.
				System.Diagnostics.Process.Start(System.Environment.OSVersion.Platform == System.PlatformID.Unix ? "xdg-open" : "explorer.exe", dir);
			}
			catch (System.Exception)
			{
			}
		}


	}
}
