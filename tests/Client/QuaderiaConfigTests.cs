/*
 * Checks that QuaderiaConfig keeps its settings, include lists, profile and Facebook session
 * through a save and a load in a fresh config home, and that bulk changes batch OnChange into one
 * raise.
 */
using Quaderia.Client;
using Quaderia.WebServer;
using Xunit;

namespace Quaderia.Tests.Client
{
    public class QuaderiaConfigTests
    {
        [Fact]
        public void SaveThenLoadKeepsSettingsIncludesProfileAndSessionButNeverThePassword()
        {
            using (new ClientConfigHome())
            {
                QuaderiaConfig saved = new QuaderiaConfig();
                saved["port"] = 15555;
                saved[QuaderiaConfig.DOWNLOAD_DIR] = "/somewhere/downloads";
                saved[QuaderiaConfig.ALERTS_DISABLED] = true;
                // The password is set like any other key but must not survive the save.
                saved["password"] = "secret";
                // GetInclude returns the include settings for the Files share; the edits below to
                // it are expected back after the load.
                PathInclude files = saved.GetInclude("Files");
                files.Enabled = false;
                files.IncludedDirs.Add("/shared/dir");
                files.IncludedFiles.Add("/shared/file.txt");
                saved.UserProfile.Summary = "Hello from the test";
                saved.UserProfile.URL = "http://127.0.0.1/me";
                saved.UserProfile.PictureFile = "/pics/me.png";
                saved.FacebookSession.UserID = "1001";
                saved.FacebookSession.SessionKey = "session-key";
                saved.FacebookSession.Secret = "session-secret";
                saved.FacebookSession.AuthToken = "token";
                saved.Save();
                // The Facebook session has its own save call; Save alone is not relied on for it.
                saved.SaveFacebookSession();

                // A second, new instance can only get these values from the saved files.
                QuaderiaConfig loaded = new QuaderiaConfig();
                loaded.Load();

                Assert.True(loaded.Loaded);
                Assert.Equal(15555, loaded.GetInt32("port", 0));
                Assert.Equal("/somewhere/downloads", loaded.GetString(QuaderiaConfig.DOWNLOAD_DIR));
                Assert.True(loaded.GetBoolean(QuaderiaConfig.ALERTS_DISABLED, false));
                PathInclude loadedFiles = loaded.GetInclude("Files");
                Assert.False(loadedFiles.Enabled);
                // Include lists compare element by element, in order.
                Assert.Equal(new[] { "/shared/dir" }, loadedFiles.IncludedDirs);
                Assert.Equal(new[] { "/shared/file.txt" }, loadedFiles.IncludedFiles);
                Assert.Equal(new[] { "Hello from the test", "http://127.0.0.1/me", "/pics/me.png" },
                    new[] { loaded.UserProfile.Summary, loaded.UserProfile.URL, loaded.UserProfile.PictureFile });
                Assert.Equal(new[] { "1001", "session-key", "session-secret", "token" },
                    new[] { loaded.FacebookSession.UserID, loaded.FacebookSession.SessionKey, loaded.FacebookSession.Secret, loaded.FacebookSession.AuthToken });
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
                // During bulk changes no OnChange is raised, however many keys are set.
                Assert.Equal(0, changes);
                config.FinishedBulkChanges();
                // Finishing raises exactly one OnChange for the two sets.
                Assert.Equal(1, changes);

                config["port"] = 3;
                // After finishing, each set raises its own OnChange again: 1 + 1 = 2.
                Assert.Equal(2, changes);
            }
        }
    }
}
