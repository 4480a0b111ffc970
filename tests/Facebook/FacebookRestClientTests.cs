/*
 * Runs FacebookRestClient end to end against an in-process FacebookServer. Each test gets its own
 * copy of data.xml and its own server, and both are removed again in Dispose. Login performs the
 * token, login-form and Session_Ping steps in the order they must happen. The tests then check the
 * session fields, the count and list calls, and the error codes for missing authentication,
 * expiry, call limits and wrong signatures. SetUserAttribute rewrites the server's data file
 * between calls, so a test can change a user's state in the middle of a session.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Xml;
using facebook;
using FacebookStandIn;
using Xunit;

namespace Quaderia.Tests.Facebook
{
    /// <summary>
    /// FacebookRestClient against the Facebook stand-in, started per test on a free port with a temp
    /// copy of the shipped data file; FacebookUtils is pointed at it through the environment.
    /// </summary>
    [Collection("Facebook stand-in")]
    public class FacebookRestClientTests : IDisposable
    {
        const string ApiKey = "YOUR_FACEBOOK_API_KEY";
        const string Secret = "YOUR_FACEBOOK_SECRET";

        string m_dataFile;
        FacebookServer m_server;

        public FacebookRestClientTests()
        {
            // GetTempFileName creates an empty file, and the copy overwrites it (third argument
            // true). Each test therefore changes only its own data, and the shipped data.xml stays
            // as it is.
            m_dataFile = Path.GetTempFileName();
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml"), m_dataFile, true);
            // The environment variables are set only after Start, from BaseUrl, so they carry the
            // address the started server actually listens on.
            m_server = new FacebookServer(m_dataFile, 0);
            m_server.Start();
            // The API and www addresses both point at the same server, which answers the REST
            // calls as well as the login page and login.php. Tests in one xUnit collection do not
            // run in parallel, so these process-wide variables are not overwritten by the GUI
            // tests that set them too.
            Environment.SetEnvironmentVariable("QUADERIA_FACEBOOK_API", m_server.BaseUrl);
            Environment.SetEnvironmentVariable("QUADERIA_FACEBOOK_WWW", m_server.BaseUrl);
        }

        public void Dispose()
        {
            // The server stops before its data file is deleted, and the variables are cleared so
            // that later code does not reach a stopped server.
            m_server.Stop();
            Environment.SetEnvironmentVariable("QUADERIA_FACEBOOK_API", null);
            Environment.SetEnvironmentVariable("QUADERIA_FACEBOOK_WWW", null);
            File.Delete(m_dataFile);
        }

        /// <summary>
        /// The whole login as Main does it: Auth_DoSteps, the user logs in on the login page in the
        /// browser, Session_Ping.
        /// </summary>
        FacebookRestClient Login(string email)
        {
            // Starts from an empty FacebookSession; the steps below fill in its token, user id and
            // secret.
            FacebookRestClient client = new FacebookRestClient(ApiKey, Secret, new FacebookSession());
            // Auth_DoSteps(true) leaves an auth token in Session.AuthToken. As the SessionPing
            // test shows, that token alone does not authenticate until a user logs in with it.
            client.Auth_DoSteps(true);
            string token = client.Session.AuthToken;
            using (WebClient browser = new WebClient())
            {
                string page = browser.DownloadString(FacebookUtils.LoginURL(ApiKey, token, true));
                // The login page for this token has to mention the token before the form is
                // posted, as the page a browser would show.
                Assert.Contains(token, page);
                NameValueCollection form = new NameValueCollection();
                form["api_key"] = ApiKey;
                form["auth_token"] = token;
                form["email"] = email;
                // Posting api_key, auth_token and email to login.php binds the token to the
                // data.xml user with that email. The email is what decides which user the session
                // belongs to.
                browser.UploadValues(m_server.BaseUrl + "/login.php", form);
            }
            // The ping has to follow the form post, because only then does the token belong to a
            // logged-in user. The first test checks that afterwards the session has a user id and
            // its own secret.
            client.Session_Ping();
            return client;
        }

        void SetUserAttribute(string uid, string name, string value)
        {
            XmlDocument data = new XmlDocument();
            // SelectSingleNode returns null for an unknown uid, so the cast then gives null and
            // SetAttribute throws. Each call loads, edits and saves the whole file, and the tests
            // expect the server to see the change on its next request.
            data.Load(m_dataFile);
            ((XmlElement)data.SelectSingleNode("/facebook/user[@id='" + uid + "']")).SetAttribute(name, value);
            data.Save(m_dataFile);
        }

        [Fact]
        public void Login_GivesSessionWithUidAndNegotiatedSecret()
        {
            FacebookRestClient client = Login("alice@example.com");

            Assert.True(client.Session.IsAuthenticated);
            Assert.Equal("1001", client.Session.UserID);
            // The session secret has to be set and differ from the application Secret, because the
            // server hands out a separate secret for the session.
            Assert.False(string.IsNullOrEmpty(client.Session.Secret));
            Assert.NotEqual(Secret, client.Session.Secret);
            // further calls are signed with the negotiated secret
            Assert.Equal(3, client.Photos_GetCommentCount());
        }

        [Fact]
        public void SessionPing_WithoutTokenOrWithTokenNeverLoggedIn_NeedsAuth()
        {
            // Without any token, Session_Ping fails with Session_NeedsAuth rather than with a
            // transport or signature error.
            FacebookRestClient client = new FacebookRestClient(ApiKey, Secret, new FacebookSession());
            FacebookException e = Assert.Throws<FacebookException>(() => client.Session_Ping());
            Assert.Equal(FacebookErrorCode.Session_NeedsAuth, e.Code);

            // Here a token exists but nobody logs in with it, so the ping still needs auth and
            // UserProbablyLoggedIn stays false.
            client.Auth_DoSteps(false);
            e = Assert.Throws<FacebookException>(() => client.Session_Ping());
            Assert.Equal(FacebookErrorCode.Session_NeedsAuth, e.Code);
            Assert.False(client.Session.UserProbablyLoggedIn);
        }

        [Fact]
        public void UsersGetInfo_GivesRequestedFields()
        {
            FacebookRestClient client = Login("alice@example.com");
            // Asks for two users and four fields. Name and Pic are checked below even though they
            // are not enabled, so the test expects them in every Users_GetInfo answer.
            UserIDList uids = new UserIDList();
            uids.AddUser("1001");
            uids.AddUser("1002");
            UserFieldList fields = new UserFieldList();
            fields.Enable(UserField.GENDER);
            fields.Enable(UserField.AFFILIATIONS);
            fields.Enable(UserField.WALL_COMM_COUNT);
            fields.Enable(UserField.PROFILE_UPDATE_TIME);

            UserList users = client.Users_GetInfo(uids, fields);

            // One User per requested uid, in the order the uids were added.
            Assert.Equal(2, users.Count);
            User alice = users.GetUser(0);
            Assert.Equal("1001", alice.UserID);
            Assert.Equal("Alice Archer", alice.Name);
            Assert.Equal(GenderType.FEMALE, alice.Gender);
            Assert.Equal(7, alice.WallMessageCount);
            // The expected time goes through FacebookToLocalDateTime as well, so the comparison
            // holds in any local time zone.
            Assert.Equal(FacebookUtils.FacebookToLocalDateTime("1765000000"), alice.ProfileUpdateTime);
            // Pic is expected under the server's own BaseUrl, which changes with the port chosen
            // for each test.
            Assert.Equal(m_server.BaseUrl + "/pics/1001.png", alice.Pic);
            // Affiliations are compared by position: college first, then work, in the order the
            // server returns them.
            List<Affiliation> affiliations = new List<Affiliation>(alice.Affiliations.GetEnumerator());
            Assert.Equal(2, affiliations.Count);
            Assert.Equal(AffiliationType.COLLEGE, affiliations[0].Type);
            Assert.Equal("Lakeside University", affiliations[0].Name);
            Assert.Equal(AffiliationType.WORK, affiliations[1].Type);
            User bob = users.GetUser(1);
            Assert.Equal(GenderType.MALE, bob.Gender);
        }

        [Fact]
        public void CountCalls_GiveTheUsersCounts()
        {
            FacebookRestClient client = Login("alice@example.com");

            UnreadAndTotal messages = client.Messages_GetCount();
            Assert.Equal(1, messages.Unread);
            Assert.Equal(5, messages.Total);
            Assert.Equal(FacebookUtils.FacebookToLocalDateTime("1765600000"), messages.MostRecent);
            UnseenAndTotal pokes = client.Pokes_GetCount();
            Assert.Equal(1, pokes.Unseen);
            Assert.Equal(2, pokes.Total);
            Assert.Equal(3, client.Photos_GetCommentCount());
        }

        [Fact]
        public void FriendsGetAndGetRequests_GiveIdLists()
        {
            FacebookRestClient client = Login("dave@example.com");

            // User 1004 has two friends and no pending requests. The second login shows that
            // requests are per user: 1001 has exactly one pending request, from 1004.
            Assert.Equal(new[] { "1002", "1003" }, new List<string>(client.Friends_Get().GetEnumerator()));
            Assert.Equal(0, client.Friends_GetRequests().Count);

            client = Login("alice@example.com");
            Assert.Equal(new[] { "1004" }, new List<string>(client.Friends_GetRequests().GetEnumerator()));
        }

        [Fact]
        public void ExpiredSession_IsSessionExpired_AndAuthDoStepsStartsAnew()
        {
            // After logging in as 1003, that user's session is marked expired in the data file, so
            // the next ping fails with Session_Expired.
            FacebookRestClient client = Login("carol@example.com");
            SetUserAttribute("1003", "session_expired", "true");

            FacebookException e = Assert.Throws<FacebookException>(() => client.Session_Ping());
            Assert.Equal(FacebookErrorCode.Session_Expired, e.Code);

            // After the expiry, Auth_DoSteps(true) starts over. The test expects the session to
            // lose its authentication while UserProbablyLoggedIn is true.
            client.Auth_DoSteps(true);
            Assert.False(client.Session.IsAuthenticated);
            Assert.True(client.Session.UserProbablyLoggedIn);
        }

        [Fact]
        public void CallLimit_IsTooManyCalls()
        {
            // The limit is set before login, so it applies from the first session call. With a
            // limit of 2, the ping in Login and one Pokes_GetCount go through, and the next call
            // gets API_TooManyCalls.
            SetUserAttribute("1004", "call_limit", "2");
            FacebookRestClient client = Login("dave@example.com");
            client.Pokes_GetCount();

            FacebookException e = Assert.Throws<FacebookException>(() => client.Pokes_GetCount());
            Assert.Equal(FacebookErrorCode.API_TooManyCalls, e.Code);
        }

        [Fact]
        public void WrongSignature_IsRefused()
        {
            // A client built with the wrong application secret signs even its first request
            // wrongly, so Auth_DoSteps itself is refused.
            FacebookRestClient wrongApp = new FacebookRestClient(ApiKey, "not the secret", new FacebookSession());
            FacebookException e = Assert.Throws<FacebookException>(() => wrongApp.Auth_DoSteps(true));
            Assert.Equal(FacebookErrorCode.API_Signature, e.Code);

            FacebookRestClient client = Login("alice@example.com");
            // Replacing the negotiated session secret with the application secret makes later
            // calls carry the wrong signature. This shows that session calls must be signed with
            // the session's own secret.
            client.Session.Secret = Secret;
            e = Assert.Throws<FacebookException>(() => client.Friends_Get());
            Assert.Equal(FacebookErrorCode.API_Signature, e.Code);
        }
    }
}
