using Quaderia.Client;
using Quaderia.WebServer;
using Xunit;

namespace Quaderia.Tests.Client
{
    public class QuaderiaConfigTests
    {
        [Fact]
        public void SaveThenLoadKeepsSettingsIncludesAndProfileButNeverThePassword()
        {
            using (new ClientConfigHome())
            {
                QuaderiaConfig saved = new QuaderiaConfig();
                saved["port"] = 15555;
                saved[QuaderiaConfig.DOWNLOAD_DIR] = "/somewhere/downloads";
                saved[QuaderiaConfig.ALERTS_DISABLED] = true;
                saved["password"] = "secret";
                PathInclude files = saved.GetInclude("Files");
                files.Enabled = false;
                files.IncludedDirs.Add("/shared/dir");
                files.IncludedFiles.Add("/shared/file.txt");
                saved.UserProfile.Summary = "Hello from the test";
                saved.Save();

                QuaderiaConfig loaded = new QuaderiaConfig();
                loaded.Load();

                Assert.True(loaded.Loaded);
                Assert.Equal(15555, loaded.GetInt32("port", 0));
                Assert.Equal("/somewhere/downloads", loaded.GetString(QuaderiaConfig.DOWNLOAD_DIR));
                Assert.True(loaded.GetBoolean(QuaderiaConfig.ALERTS_DISABLED, false));
                PathInclude loadedFiles = loaded.GetInclude("Files");
                Assert.False(loadedFiles.Enabled);
                Assert.Equal(new[] { "/shared/dir" }, loadedFiles.IncludedDirs);
                Assert.Equal(new[] { "/shared/file.txt" }, loadedFiles.IncludedFiles);
                Assert.Equal("Hello from the test", loaded.UserProfile.Summary);
                // the password never goes to the file: a new config has the built-in one
                Assert.Equal(new QuaderiaConfig().GetString("password"), loaded.GetString("password"));
            }
        }

        [Fact]
        public void BulkChangesRaiseOneChangeWhenFinished()
        {
            using (new ClientConfigHome())
            {
                QuaderiaConfig config = new QuaderiaConfig();
                int changes = 0;
                config.OnChange += delegate { changes++; };

                config.StartBulkChanges();
                config["port"] = 1;
                config["xmpp_port"] = 2;
                Assert.Equal(0, changes);
                config.FinishedBulkChanges();
                Assert.Equal(1, changes);

                config["port"] = 3;
                Assert.Equal(2, changes);
            }
        }
    }
}
