using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using facebook;
using FacebookStandIn;
using Quaderia.Client;
using Quaderia.Gui;
using Xunit;

namespace Quaderia.Tests.Client
{
    /// <summary>
    /// The client's jobs through Main as the program joins the parts, under Xvfb: each user a Main of
    /// its own config home (read at construction) with a Facebook session from the stand-in, its own
    /// local server on free ports logging in to prosody (test.sh), and a Bonjour folder of each test's
    /// own, so that two Mains in this process see each other as near.
    /// </summary>
    public abstract class TwoUsers : IDisposable
    {
        protected const string ApiKey = "YOUR_FACEBOOK_API_KEY";
        protected const string Secret = "YOUR_FACEBOOK_SECRET";
        protected const string Domain = "quaderia.example";
        protected const string Alice = "fa_1001@" + Domain;
        protected const string Bob = "fa_1002@" + Domain;
        protected const int WaitMs = 20000;

        protected string m_tmp;
        protected string m_dataFile;
        protected FacebookServer m_facebook;
        protected List<ClientConfigHome> m_homes = new List<ClientConfigHome>();
        protected List<Main> m_mains = new List<Main>();
        string m_path;

        protected TwoUsers()
        {
            m_tmp = Path.Combine(Path.GetTempPath(), "main-jobs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_tmp);
            m_dataFile = Path.Combine(m_tmp, "data.xml");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml"), m_dataFile);
            m_facebook = new FacebookServer(m_dataFile, 0);
            m_facebook.Start();
            Environment.SetEnvironmentVariable("QUADERIA_FACEBOOK_API", m_facebook.BaseUrl);
            Environment.SetEnvironmentVariable("QUADERIA_FACEBOOK_WWW", m_facebook.BaseUrl);
            Environment.SetEnvironmentVariable("QUADERIA_BONJOUR_DIR", Path.Combine(m_tmp, "bonjour"));
            Environment.SetEnvironmentVariable("QUADERIA_UPDATE_SERVER", "http://127.0.0.1:" + FreePort());
            m_path = Environment.GetEnvironmentVariable("PATH");
        }

        public void Dispose()
        {
            // as Main_FormClosing does at a real exit: client and server closed and alert flashing
            // stopped; what the network threads post is handled while the windows are there
            Pump(200);
            foreach (Main main in m_mains)
            {
                if (main.IsDisposed)
                    continue;   // exited through its menu
                main.SwitchToStatus(StatusMode.offline);
                main.Client.Close();
                main.Server.Dispose();
                main.StopAlertFlash();
            }
            Pump(200);
            foreach (Main main in m_mains)
                main.Dispose();
            Environment.SetEnvironmentVariable("PATH", m_path);
            for (int i = m_homes.Count - 1; i >= 0; i--)
                m_homes[i].Dispose();
            m_facebook.Stop();
            Environment.SetEnvironmentVariable("QUADERIA_FACEBOOK_API", null);
            Environment.SetEnvironmentVariable("QUADERIA_FACEBOOK_WWW", null);
            Environment.SetEnvironmentVariable("QUADERIA_BONJOUR_DIR", null);
            Environment.SetEnvironmentVariable("QUADERIA_UPDATE_SERVER", null);
            try { Directory.Delete(m_tmp, true); }
            catch (Exception) { }
        }

        #region Helpers

        static int s_lastPort = 20000;

        /// <summary>
        /// A port none listens on, below the range that binds to port 0 and outgoing connections draw
        /// from (32768 up), and never the same twice: no other socket of the run takes it before the
        /// server it is meant for listens on it.
        /// </summary>
        protected internal static int FreePort()
        {
            while (true)
            {
                int port = Interlocked.Increment(ref s_lastPort);
                try
                {
                    TcpListener l = new TcpListener(IPAddress.Loopback, port);
                    l.Start();
                    l.Stop();
                    return port;
                }
                catch (SocketException)
                {
                }
            }
        }

        protected static void Pump(int ms)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(ms);
            while (DateTime.UtcNow < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Pumps the window loop until the condition holds; fails after the wait.
        /// </summary>
        protected static void WaitUntil(Func<bool> condition, string what)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(WaitMs);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "waited in vain for " + what);
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// The Facebook login the user does once (login link, login page), as the session it leaves.
        /// </summary>
        protected FacebookSession FacebookLogin(string email)
        {
            FacebookRestClient client = new FacebookRestClient(ApiKey, Secret, new FacebookSession());
            client.Auth_DoSteps(false);
            using (WebClient browser = new WebClient())
            {
                NameValueCollection form = new NameValueCollection();
                form["api_key"] = ApiKey;
                form["auth_token"] = client.Session.AuthToken;
                form["email"] = email;
                browser.UploadValues(m_facebook.BaseUrl + "/login.php", form);
            }
            client.Session_Ping();
            return client.Session;
        }

        /// <summary>
        /// A fresh config home with settings pointing at this machine (and the given ones); its
        /// Settings folder.
        /// </summary>
        protected string NewHome(string moreSettings)
        {
            ClientConfigHome home = new ClientConfigHome();
            m_homes.Add(home);
            string settings = Path.Combine(home.Dir, "Quaderia", "Quaderia Client", "Settings");
            Directory.CreateDirectory(settings);
            File.WriteAllText(Path.Combine(settings, "settings.xml"), "<settings>" +
                "<network_host>127.0.0.1</network_host><port>" + FreePort() + "</port>" +
                "<xmpp_port>" + FreePort() + "</xmpp_port><auth_host>127.0.0.1</auth_host>" +
                "<auth_port>5222</auth_port><to>" + Domain + "</to><windows_start>False</windows_start>" +
                moreSettings + "</settings>");
            return settings;
        }

        /// <summary>
        /// A fresh config home for the user, with a Facebook session and "name/Files" and
        /// "name/Music" shared; its folder.
        /// </summary>
        protected string PrepareUser(string name, string email, string moreSettings = "")
        {
            FacebookSession session = FacebookLogin(email);
            string files = Path.Combine(m_tmp, name, "Files");
            string music = Path.Combine(m_tmp, name, "Music");
            string downloads = Path.Combine(m_tmp, name, "Downloads");
            Directory.CreateDirectory(files);
            Directory.CreateDirectory(music);
            Directory.CreateDirectory(downloads);
            string settings = NewHome("<user>fa_" + session.UserID + "</user><download_dir>" + downloads + "</download_dir>" + moreSettings);
            File.WriteAllText(Path.Combine(settings, "facebook.xml"), "<facebook><secret>" + session.Secret +
                "</secret><uid>" + session.UserID + "</uid><auth_token>" + session.AuthToken +
                "</auth_token><session_key>" + session.SessionKey + "</session_key></facebook>");
            File.WriteAllText(Path.Combine(settings, "fileIncludes.xml"),
                "<includes><enabled>True</enabled><paths><dir>" + files + "</dir></paths></includes>");
            File.WriteAllText(Path.Combine(settings, "musicIncludes.xml"),
                "<includes><enabled>True</enabled><paths><dir>" + music + "</dir></paths></includes>");
            return m_homes[m_homes.Count - 1].Dir;
        }

        /// <summary>
        /// A Main of the user's fresh config home (PrepareUser), shown and left to go online on its own.
        /// </summary>
        protected Main StartUser(string name, string email, string moreSettings = "")
        {
            PrepareUser(name, email, moreSettings);
            Main main = new Main();
            m_mains.Add(main);
            main.Show();
            WaitUntil(() => main.Client.IsAuthenticated && Item(main, "m_status", "m_statusButton").Text == "Online", name + " online");
            return main;
        }

        protected static RosterTreeEx.ItemNode Node(Main main, string bareJid)
        {
            foreach (TreeNode n in main.Roster.Nodes.Find(bareJid, true))
            {
                if (n is RosterTreeEx.ItemNode)
                    return (RosterTreeEx.ItemNode)n;
            }
            return null;
        }

        protected static bool ShownNear(Main main, string bareJid)
        {
            foreach (TreeNode n in main.Roster.Nodes.Find(bareJid, true))
            {
                RosterTreeEx.GroupNode group = n.Parent as RosterTreeEx.GroupNode;
                if (n is RosterTreeEx.ItemNode && ((RosterTreeEx.ItemNode)n).IsLocal && group != null && group.IsNear)
                    return true;
            }
            return false;
        }

        protected static T Find<T>(Control root, string name) where T : class
        {
            foreach (Control c in root.Controls.Find(name, true))
            {
                if (c is T)
                    return c as T;
            }
            return null;
        }

        /// <summary>
        /// What the window system does on a user's click or on activating the window.
        /// </summary>
        protected static void Raise(Control c, string onEvent, EventArgs e)
        {
            c.GetType().GetMethod(onEvent, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
                null, new Type[] { e.GetType() }, null).Invoke(c, new object[] { e });
        }

        protected static ToolStripItem Item(Control root, string strip, string item)
        {
            return Find<ToolStrip>(root, strip).Items.Find(item, true)[0];
        }

        protected static void ChooseStatus(Main main, string menuItem)
        {
            ToolStripDropDownButton button = (ToolStripDropDownButton)Item(main, "m_status", "m_statusButton");
            button.DropDownItems[menuItem].PerformClick();
        }

        protected static void Send(ChatControl chat, string text)
        {
            chat.ComposeBox.Text = text;
            Item(chat, "m_chatActions", "m_sendButton").PerformClick();
        }

        protected static bool Shows(ChatControl chat, string text)
        {
            return chat != null && chat.ConverseBox.Text.Contains(text);
        }

        /// <summary>
        /// A private member of the client, as the window system or the tray reaches it.
        /// </summary>
        protected static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Puts an xdg-open first on the PATH that writes each URL it is given as a line of the
        /// returned file (FacebookUtils.LaunchBrowser runs xdg-open on Unix).
        /// </summary>
        protected string FakeBrowser()
        {
            string bin = Path.Combine(m_tmp, "bin");
            string opened = Path.Combine(m_tmp, "opened.txt");
            Directory.CreateDirectory(bin);
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> '" + opened + "'\n");
            using (System.Diagnostics.Process chmod = System.Diagnostics.Process.Start("chmod", "+x '" + Path.Combine(bin, "xdg-open") + "'"))
                chmod.WaitForExit();
            Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + m_path);
            return opened;
        }

        #endregion
    }
}
