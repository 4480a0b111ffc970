/*
 * Drives the first-run wizard on a fresh config home. It sets the download folder, turns the Files
 * include off and clicks Next twice to finish. It then loads the saved config back to check that
 * those changes were written and that the Music include kept its enabled state and folders.
 */
using System.Windows.Forms;
using Quaderia.Client;
using Xunit;

namespace Quaderia.Tests.Client
{
    public class InitialWizardTests
    {
        /// <summary>
        /// Searches the whole control tree by name and casts the first match; with no match the [0]
        /// throws, failing the test.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        [Fact]
        public void FinishSavesTheIncludesAndTheDownloadFolder()
        {
            using (new ClientConfigHome())
            {
                // Read before the wizard runs, so the last check can show the Music folders came
                // through unchanged.
                string musicDir = new QuaderiaConfig().GetInclude("Music").IncludedDirs[0];
                using (InitialWizard wizard = new InitialWizard())
                {
                    wizard.Config = new QuaderiaConfig();
                    wizard.Show();
                    // Lets the shown form finish creating its controls before they are edited.
                    Application.DoEvents();

                    Find<TextBox>(wizard, "m_downloadDir").Text = "/new/downloads";
                    Find<CheckBox>(wizard, "m_filesDisabled").Checked = true;
                    Find<Button>(wizard, "m_nextButton").PerformClick();
                    Application.DoEvents();
                    Find<Button>(wizard, "m_nextButton").PerformClick();
                    Application.DoEvents();

                    // Finishing may close or only hide the wizard, so both pass.
                    Assert.True(wizard.IsDisposed || !wizard.Visible);
                    Assert.False(wizard.WizardWasCanceled);
                }

                QuaderiaConfig loaded = new QuaderiaConfig();
                loaded.Load();
                Assert.Equal("/new/downloads", loaded.GetString(QuaderiaConfig.DOWNLOAD_DIR));
                Assert.False(loaded.GetInclude("Files").Enabled);
                Assert.True(loaded.GetInclude("Music").Enabled);
                Assert.Equal(new[] { musicDir }, loaded.GetInclude("Music").IncludedDirs);
            }
        }
    }
}
