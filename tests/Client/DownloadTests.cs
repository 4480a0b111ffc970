using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using jabber;
using Quaderia.Client;
using Xunit;

namespace Quaderia.Tests.Client
{
    public class DownloadTests
    {
        [Fact]
        public void InitNumbersATakenNameBeforeItsExtensionUntilOneIsFree()
        {
            using (ClientConfigHome home = new ClientConfigHome())
            {
                string taken = Path.Combine(home.Dir, "notes.txt");
                File.WriteAllText(taken, "1");
                // With notes.txt and notes(2).txt both present, the expected result below is
                // notes(3).txt: the counter skips (2) because that name is taken too.
                File.WriteAllText(Path.Combine(home.Dir, "notes(2).txt"), "2");
                string dottedDir = Path.Combine(home.Dir, "my.downloads");
                Directory.CreateDirectory(dottedDir);
                File.WriteAllText(Path.Combine(dottedDir, "README"), "3");

                using (Download download = new Download())
                {
                    download.Init("http://127.0.0.1:1/notes.txt", taken, "notes.txt");
                    Assert.Equal(Path.Combine(home.Dir, "notes(3).txt"), download.DownloadedLocalFile);
                }
                using (Download download = new Download())
                {
                    // a name without extension is numbered at its end, not at a dot of the folder
                    download.Init("http://127.0.0.1:1/README", Path.Combine(dottedDir, "README"), "README");
                    Assert.Equal(Path.Combine(dottedDir, "README(2)"), download.DownloadedLocalFile);
                }
                using (Download download = new Download())
                {
                    // A target that does not exist yet is expected back unchanged, with no number
                    // added.
                    string free = Path.Combine(home.Dir, "new.txt");
                    download.Init("http://127.0.0.1:1/new.txt", free, "new.txt");
                    Assert.Equal(free, download.DownloadedLocalFile);
                }
            }
        }

        [Fact]
        public void ClosingTheDialogDuringTheTransferCancelsIt()
        {
            string url = "http://127.0.0.1:" + TwoUsers.FreePort() + "/";
            using (ClientConfigHome home = new ClientConfigHome())
            using (HttpListener server = new HttpListener())
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                // a peer that sends the start of a long file, then nothing more
                server.Prefixes.Add(url);
                server.Start();
                server.BeginGetContext(delegate(IAsyncResult ar)
                {
                    HttpListenerResponse response = server.EndGetContext(ar).Response;
                    // Declaring 100000 bytes but writing only 1000, then blocking on done for up
                    // to 10 seconds, keeps the transfer open and unfinished until the dialog is
                    // closed.
                    response.ContentLength64 = 100000;
                    response.OutputStream.Write(new byte[1000], 0, 1000);
                    response.OutputStream.Flush();
                    done.WaitOne(10000);
                }, null);
                string local = Path.Combine(home.Dir, "big.bin");
                using (Download download = new Download())
                using (System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer())
                {
                    download.Init(url + "big.bin", local, "big.bin");
                    // the user closes the dialog by its title bar once the transfer has begun
                    closer.Interval = 50;
                    // The timer ticks on the UI thread every 50 ms and closes the dialog only once
                    // the local file exists, so the close comes after the transfer has started
                    // writing.
                    closer.Tick += delegate
                    {
                        if (File.Exists(local))
                            download.Close();
                    };
                    closer.Start();
                    // Blocks until the tick handler closes the dialog, and the test treats that
                    // close as the user cancelling.
                    download.ShowDialog();
                    closer.Stop();

                    Assert.True(download.Canceled);
                    // The partial file may disappear only after ShowDialog returns, so events are
                    // pumped for up to 10 seconds before asserting that it is gone.
                    Stopwatch wait = Stopwatch.StartNew();
                    while (wait.ElapsedMilliseconds < 10000 && File.Exists(local))
                        Application.DoEvents();
                    Assert.False(File.Exists(local));
                }
                // Releases the server callback blocked in done.WaitOne, so it need not wait out
                // its full 10 seconds.
                done.Set();
            }
        }

        [Fact]
        public void StartDownloadRenamesASecondFileOfTheSameNameAndKeepsNamesInsideTheDownloadFolder()
        {
            using (ClientConfigHome home = new ClientConfigHome())
            using (Main main = new Main())
            using (DataGridView files = new DataGridView())
            {
                string dir = Path.Combine(home.Dir, "my.downloads");
                Directory.CreateDirectory(dir);
                File.WriteAllText(Path.Combine(dir, "notes.txt"), "first");
                File.WriteAllText(Path.Combine(dir, "README"), "first");
                // The download folder has a dot in its name and already holds notes.txt and
                // README, so both of those names are taken.
                main.Config[QuaderiaConfig.DOWNLOAD_DIR] = dir;
                FileTabsControl fileTabs = (FileTabsControl)main.Controls.Find("m_fileTabs", true)[0];
                DataGridView downloads = (DataGridView)fileTabs.Controls.Find("m_downloadsGrid", true)[0];
                for (int i = 0; i < 5; i++)
                    files.Columns.Add("c" + i, "c" + i);
                // rows as a FileControl shows them: name, size, sharing, URL, peer
                string[] names = { "notes.txt", "README", "../escape.txt", "..\\escape.txt", "" };
                // Of these five names, the two taken ones are expected to start with a number
                // added. The two that climb out of the folder and the empty one are expected to
                // start nothing.
                for (int i = 0; i < names.Length; i++)
                {
                    files.Rows.Add(names[i], "5", "Bob", "http://127.0.0.1:1/" + i, new JID("fa_1002@quaderia.example"));
                    fileTabs.StartDownload(null, files.Rows[i]);
                }

                // Each started row is reduced to its shown name (column 0) and its local path
                // (column 4), giving one string per row to compare below.
                List<string> started = new List<string>();
                foreach (DataGridViewRow row in downloads.Rows)
                    started.Add(row.Cells[0].Value + " " + ((string)row.Cells[4].Value).Replace('\\', '/'));
                // the refused connections end the transfers: wait for them before the folder goes
                Stopwatch wait = Stopwatch.StartNew();
                // Ends once column 3 is null on every row, or after 10 seconds, whichever comes
                // first.
                while (wait.ElapsedMilliseconds < 10000 && downloads.Rows.Cast<DataGridViewRow>().Any(r => r.Cells[3].Value != null))
                    Application.DoEvents();

                // newest first; the names that leave the folder or name the folder itself start nothing
                Assert.Equal(new[] {
                    "README(2) " + Path.Combine(dir, "README(2)"),
                    "notes(2).txt " + Path.Combine(dir, "notes(2).txt") }, started);
                // nothing answers there: each row says it failed, and no file is left
                Assert.All(downloads.Rows.Cast<DataGridViewRow>(), r => Assert.Equal("Failed", r.Cells[2].Value));
                // Only the two files written above remain, so neither failed transfer left a
                // partial file behind.
                Assert.Equal(2, Directory.GetFiles(dir).Length);
                // The names containing ".." wrote nothing into the parent of the download folder.
                Assert.False(File.Exists(Path.Combine(home.Dir, "escape.txt")));
            }
        }
    }
}
