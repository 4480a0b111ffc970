using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Xml;
using FacebookStandIn;
using Quaderia.Client;
using Xunit;

namespace Quaderia.Tests.Client
{
    /// <summary>
    /// FacebookPoller on a Main window logged in to the Facebook stand-in as Alice (1001), its data
    /// file edited between polls. A poll is the timer's (private) callback run on the window's
    /// thread; the timer never re-arms.
    /// </summary>
    [Collection("Facebook stand-in")]
    public class FacebookPollerTests : IDisposable
    {
        private readonly string m_dataFile;
        private readonly FacebookServer m_server;
        private readonly ClientConfigHome m_home;
        private readonly Main m_main;
        private readonly FacebookPoller m_poller;
        private readonly int m_startMillis = FacebookPoller.FACEBOOK_START_POLL_MILLIS;
        private readonly int m_pollMillis = FacebookPoller.FACEBOOK_POLL_MILLIS;
        private int m_alertsSeen;

        public FacebookPollerTests()
        {
            m_dataFile = Path.GetTempFileName();
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml"), m_dataFile, true);
            m_server = new FacebookServer(m_dataFile, 0);
            m_server.Start();
            Environment.SetEnvironmentVariable("QUADERIA_FACEBOOK_API", m_server.BaseUrl);
            Environment.SetEnvironmentVariable("QUADERIA_FACEBOOK_WWW", m_server.BaseUrl);
            FacebookPoller.FACEBOOK_START_POLL_MILLIS = Timeout.Infinite;
            FacebookPoller.FACEBOOK_POLL_MILLIS = Timeout.Infinite;

            m_home = new ClientConfigHome();
            m_main = new Main();
            IntPtr handle = m_main.Handle; // the roster's Invoke needs it

            // the login as Main's login link does it, the user logging in on the stand-in's page
            m_main.FacebookClient.Auth_DoSteps(true);
            using (WebClient browser = new WebClient())
            {
                NameValueCollection form = new NameValueCollection();
                form["api_key"] = m_main.FacebookClient.ApiKey;
                form["auth_token"] = m_main.FacebookClient.Session.AuthToken;
                form["email"] = "alice@example.com";
                browser.UploadValues(m_server.BaseUrl + "/login.php", form);
            }
            m_main.FacebookClient.Session_Ping();
            Assert.Equal("1001", m_main.FacebookClient.Session.UserID);

            m_poller = new FacebookPoller(m_main);
        }

        public void Dispose()
        {
            m_poller.Stop();
            m_main.Dispose();
            m_home.Dispose();
            FacebookPoller.FACEBOOK_START_POLL_MILLIS = m_startMillis;
            FacebookPoller.FACEBOOK_POLL_MILLIS = m_pollMillis;
            m_server.Stop();
            Environment.SetEnvironmentVariable("QUADERIA_FACEBOOK_API", null);
            Environment.SetEnvironmentVariable("QUADERIA_FACEBOOK_WWW", null);
            File.Delete(m_dataFile);
        }

        /// <summary>
        /// One poll; gives the messages of the alerts it added to Main's balloon queue (the first
        /// alert stays the shown one, as no message loop runs to time it out).
        /// </summary>
        private List<string> Poll()
        {
            typeof(FacebookPoller).GetMethod("m_timer_PollFacebook", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(m_poller, new object[] { null });
            List<string> messages = new List<string>();
            QuaderiaAlert shown = (QuaderiaAlert)typeof(Main)
                .GetField("m_notifyIconAlert", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_main);
            if (shown != null)
                messages.Add(shown.Message);
            foreach (QuaderiaAlert alert in (Queue<QuaderiaAlert>)typeof(Main)
                .GetField("m_notifyIconAlertQueue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_main))
                messages.Add(alert.Message);
            List<string> added = messages.GetRange(m_alertsSeen, messages.Count - m_alertsSeen);
            m_alertsSeen = messages.Count;
            return added;
        }

        private void Edit(params string[] xpathValuePairs)
        {
            XmlDocument data = new XmlDocument();
            data.Load(m_dataFile);
            for (int i = 0; i < xpathValuePairs.Length; i += 2)
            {
                XmlNode node = data.SelectSingleNode(xpathValuePairs[i]);
                if (xpathValuePairs[i + 1] == null)
                    node.ParentNode.RemoveChild(node);
                else
                    node.InnerText = xpathValuePairs[i + 1];
            }
            data.Save(m_dataFile);
        }

        private const string Alice = "/facebook/user[@id='1001']/";

        [Fact]
        public void FirstPollOfEachHalfOnlyTakesABaselineThenChangesAlert()
        {
            // Alice already has unread messages, an unseen poke and a friend request
            Assert.Empty(Poll());
            Assert.Empty(Poll());

            long inAnHour = (long)(DateTime.UtcNow.AddHours(1) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            Edit(Alice + "wall_count", "8", Alice + "messages/@unread", "2", Alice + "pokes/@total", "3",
                Alice + "photo_comments/@count", "2", Alice + "request/@uid", "1003",
                "/facebook/user[@id='1002']/profile_update_time", inAnHour.ToString());

            Assert.Equal(new[] {
                "Someone added a message to your wall!",
                "You got a new message on Facebook!",
                "You got a new poke on Facebook!" }, Poll());
            Assert.Equal(new[] {
                "Someone removed a comment from one of your photos.",
                "You have a new friend request on Facebook!",
                "Bob Baker updated his profile on Facebook." }, Poll());

            // fewer wall messages, more photo comments; a withdrawn request alerts nothing
            Edit(Alice + "wall_count", "6", Alice + "photo_comments/@count", "4", Alice + "request", null,
                "/facebook/user[@id='1002']/profile_update_time", "1765100000");
            Assert.Equal(new[] { "Someone removed a message from your wall." }, Poll());
            Assert.Equal(new[] { "Someone added a new comment to one of your photos!" }, Poll());
        }

        [Fact]
        public void AlertFlagsAndDisablingSilenceAlertsWithoutLosingTheBaseline()
        {
            Poll();
            Poll();

            // messages (16) and wall added (64) turned off: the poke still alerts
            m_main.Config[QuaderiaConfig.ALERT_FLAGS] = 1023 & ~16 & ~64;
            Edit(Alice + "wall_count", "8", Alice + "messages/@unread", "2", Alice + "pokes/@unseen", "2");
            Assert.Equal(new[] { "You got a new poke on Facebook!" }, Poll());

            // turned back on, what was seen while off is not reported
            m_main.Config[QuaderiaConfig.ALERT_FLAGS] = 1023;
            Poll();
            Assert.Empty(Poll());

            // disabled: no checks, and the same half stays due
            m_main.Config[QuaderiaConfig.ALERTS_DISABLED] = true;
            Edit(Alice + "photo_comments/@count", "5");
            Assert.Empty(Poll());
            m_main.Config[QuaderiaConfig.ALERTS_DISABLED] = false;
            Assert.Equal(new[] { "Someone added a new comment to one of your photos!" }, Poll());
        }

        [Fact]
        public void StopFromTheWindowReturnsDuringAPollAndTheTimerStaysStopped()
        {
            // the poller's timer counts its firings instead of polling
            int fired = 0;
            FieldInfo timerField = typeof(FacebookPoller).GetField("m_timer", BindingFlags.NonPublic | BindingFlags.Instance);
            ((Timer)timerField.GetValue(m_poller)).Dispose();
            timerField.SetValue(m_poller, new Timer(delegate { Interlocked.Increment(ref fired); }, null, Timeout.Infinite, Timeout.Infinite));
            FacebookPoller.FACEBOOK_START_POLL_MILLIS = FacebookPoller.FACEBOOK_POLL_MILLIS = 1;

            // a poll on a pool thread waits for the window's thread to refresh the roster, and the
            // window's thread stops the poller meanwhile
            IntPtr roster = m_main.Roster.Handle;
            m_poller.Start();
            Thread.Sleep(200);
            Thread poll = new Thread(delegate() { Poll(); });
            poll.Start();
            while ((poll.ThreadState & ThreadState.WaitSleepJoin) == 0 && poll.IsAlive)
                Thread.Sleep(10);
            Thread.Sleep(200);
            Thread window = Thread.CurrentThread;
            try
            {
                using (new Timer(delegate { window.Interrupt(); }, null, 10000, Timeout.Infinite))
                    m_poller.Stop();
            }
            finally
            {
                while (!poll.Join(10))
                    System.Windows.Forms.Application.DoEvents();
            }
            // the poll ending after Stop leaves the timer stopped: only the firing Start armed counts
            Thread.Sleep(200);
            Assert.Equal(1, fired);
        }
    }
}
