using System.IO;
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
                File.WriteAllText(Path.Combine(home.Dir, "notes(2).txt"), "2");
                File.WriteAllText(Path.Combine(home.Dir, "README"), "3");

                using (Download download = new Download())
                {
                    download.Init("http://127.0.0.1:1/notes.txt", taken, "notes.txt");
                    Assert.Equal(Path.Combine(home.Dir, "notes(3).txt"), download.DownloadedLocalFile);
                }
                using (Download download = new Download())
                {
                    download.Init("http://127.0.0.1:1/README", Path.Combine(home.Dir, "README"), "README");
                    Assert.Equal(Path.Combine(home.Dir, "README(2)"), download.DownloadedLocalFile);
                }
                using (Download download = new Download())
                {
                    string free = Path.Combine(home.Dir, "new.txt");
                    download.Init("http://127.0.0.1:1/new.txt", free, "new.txt");
                    Assert.Equal(free, download.DownloadedLocalFile);
                }
            }
        }
    }
}
