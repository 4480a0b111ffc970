/*
 * Checks that a Main started without a Facebook session stays offline in login mode.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Quaderia.Client;
using Xunit;

namespace Quaderia.Tests.Client
{
    public class MainTests
    {
        [Fact]
        public void StartWithoutAFacebookSessionStaysOfflineAndShowsTheLoginLink()
        {
            using (ClientConfigHome home = new ClientConfigHome())
            {
                // a settings file keeps the first-run wizard away; no upgrade server answers
                string settings = Path.Combine(home.Dir, "Quaderia", "Quaderia Client", "Settings");
                Directory.CreateDirectory(settings);
                // Free ports keep the server settings clear of ports that other sockets of the run
                // hold.
                File.WriteAllText(Path.Combine(settings, "settings.xml"), "<settings><port>" + TwoUsers.FreePort() + "</port><xmpp_port>" +
                    TwoUsers.FreePort() + "</xmpp_port><windows_start>False</windows_start></settings>");
                // The variable is process-wide, so the finally block clears it again even when an
                // assert fails.
                Environment.SetEnvironmentVariable("QUADERIA_UPDATE_SERVER", "http://127.0.0.1:" + TwoUsers.FreePort());
                Main main = new Main();
                try
                {
                    main.Show();
                    // One pass of the message loop handles what Show posts, after which the mode
                    // is already login.
                    Application.DoEvents();

                    Assert.Equal(QuaderiaMode.login, main.CurrentMode);
                    Assert.True(main.Controls.Find("m_loginLink", true)[0].Visible);
                    Assert.False(main.Client.IsAuthenticated);
                    Assert.False(main.Server.Running);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("QUADERIA_UPDATE_SERVER", null);
                    // The server is disposed explicitly before the form, as the base class's
                    // Dispose also does for each Main.
                    main.Server.Dispose();
                    main.Dispose();
                }
            }
        }
    }
}
