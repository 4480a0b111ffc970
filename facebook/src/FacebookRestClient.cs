using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Xml;

namespace facebook
{
/// <summary>
/// Calls the Facebook REST API for one desktop application: signed form POSTs to
/// FacebookUtils.ApiURL() whose XML replies (root "result") the data classes read.
/// </summary>
public class FacebookRestClient
{
    string m_apiKey;
    string m_secret;
    FacebookSession m_session;

    public FacebookRestClient(string apiKey, string secret, FacebookSession session)
    {
        m_apiKey = apiKey;
        m_secret = secret;
        m_session = session;
    }

    #region Properties

    public string ApiKey
    {
        get { return m_apiKey; }
    }

    public FacebookSession Session
    {
        get { return m_session; }
    }

    #endregion

    #region Login

    /// <summary>
    /// Drops the current session, asks for a new auth token, keeps it in Session.AuthToken and opens
    /// the login page for it in the browser. Session_Ping turns the token into a session once the
    /// user has logged in there.
    /// </summary>
    public void Auth_DoSteps(bool popup)
    {
        m_session.Reset(m_secret);
        XmlDocument doc = CallMethod("auth.createToken", new Dictionary<string, string>());
        m_session.AuthToken = doc["result"].InnerText;
        FacebookUtils.LaunchBrowser(FacebookUtils.LoginURL(m_apiKey, m_session.AuthToken, popup));
    }

    /// <summary>
    /// Makes sure there is a working session: gets one for the auth token when there is none
    /// (Session_NeedsAuth when there is no token, or the user has not logged in with it), then
    /// checks it with one cheap call.
    /// </summary>
    public void Session_Ping()
    {
        if (!m_session.IsAuthenticated)
        {
            if (!m_session.UserProbablyLoggedIn)
                throw new FacebookException(FacebookErrorCode.Session_NeedsAuth, "Not logged in to Facebook.");

            Dictionary<string, string> args = new Dictionary<string, string>();
            args["auth_token"] = m_session.AuthToken;
            XmlDocument doc;
            try
            {
                doc = CallMethod("auth.getSession", args);
            }
            catch (FacebookException e)
            {
                if (e.Code != FacebookErrorCode.API_Param)
                    throw;
                // the token was never logged in with: a new login is needed
                m_session.AuthToken = null;
                throw new FacebookException(FacebookErrorCode.Session_NeedsAuth, e.Message);
            }
            XmlElement result = doc["result"];
            m_session.SessionKey = FacebookUtils.GetChildValue(result, "session_key", null);
            m_session.UserID = FacebookUtils.GetChildValue(result, "uid", null);
            m_session.Secret = FacebookUtils.GetChildValue(result, "secret", m_secret);
        }

        CallMethod("users.getLoggedInUser", new Dictionary<string, string>());
    }

    #endregion

    #region API calls

    public UserList Users_GetInfo(UserIDList uids, UserFieldList fields)
    {
        Dictionary<string, string> args = new Dictionary<string, string>();
        args["uids"] = uids.ToCSV();
        args["fields"] = fields.ToCSV();
        return new UserList(CallMethod("users.getInfo", args));
    }

    public UserIDList Friends_Get()
    {
        return new UserIDList(CallMethod("friends.get", new Dictionary<string, string>()));
    }

    public UserIDList Friends_GetRequests()
    {
        return new UserIDList(CallMethod("friends.getRequests", new Dictionary<string, string>()));
    }

    public UnreadAndTotal Messages_GetCount()
    {
        return new UnreadAndTotal(CallMethod("messages.getCount", new Dictionary<string, string>()));
    }

    public UnseenAndTotal Pokes_GetCount()
    {
        return new UnseenAndTotal(CallMethod("pokes.getCount", new Dictionary<string, string>()));
    }

    public int Photos_GetCommentCount()
    {
        XmlDocument doc = CallMethod("photos.getCommentCount", new Dictionary<string, string>());
        return int.Parse(doc["result"].InnerText);
    }

    #endregion

    #region Pages opened in the browser

    public void External_ViewProfile(string uid)
    {
        FacebookUtils.LaunchBrowser(FacebookUtils.ProfileURL(uid, m_apiKey));
    }

    public void External_PokeUser(string uid)
    {
        FacebookUtils.LaunchBrowser(FacebookUtils.PokeURL(uid, m_apiKey));
    }

    public void External_ViewFriends(string uid)
    {
        FacebookUtils.LaunchBrowser(FacebookUtils.FriendsURL(uid, m_apiKey));
    }

    public void External_AddFriend(string uid)
    {
        FacebookUtils.LaunchBrowser(FacebookUtils.AddFriendURL(uid, m_apiKey));
    }

    public void External_RemoveFriend(string uid)
    {
        FacebookUtils.LaunchBrowser(FacebookUtils.RemoveFriendURL(uid, m_apiKey));
    }

    #endregion

    #region Requests

    /// <summary>
    /// MD5 (lower-case hex) of the "k=v" pairs sorted by key and joined without separator, followed
    /// by the secret.
    /// </summary>
    static string Signature(IDictionary<string, string> args, string secret)
    {
        List<string> keys = new List<string>(args.Keys);
        keys.Sort(StringComparer.Ordinal);
        StringBuilder builder = new StringBuilder();
        foreach (string key in keys)
            builder.Append(key).Append('=').Append(args[key]);
        builder.Append(secret);

        byte[] hash = System.Security.Cryptography.MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(builder.ToString()));
        StringBuilder hex = new StringBuilder();
        foreach (byte b in hash)
            hex.Append(b.ToString("x2"));
        return hex.ToString();
    }

    /// <summary>
    /// Posts "facebook.&lt;method&gt;" with the common arguments, signed with the session's
    /// negotiated secret once there is a session, else the application's; an error reply becomes a
    /// FacebookException with its code.
    /// </summary>
    XmlDocument CallMethod(string method, Dictionary<string, string> args)
    {
        string secret = m_secret;
        args["method"] = "facebook." + method;
        args["api_key"] = m_apiKey;
        args["v"] = "1.0";
        args["call_id"] = DateTime.UtcNow.Ticks.ToString();
        if (m_session.IsAuthenticated)
        {
            args["session_key"] = m_session.SessionKey;
            if (!string.IsNullOrEmpty(m_session.Secret))
                secret = m_session.Secret;
        }

        NameValueCollection form = new NameValueCollection();
        foreach (KeyValuePair<string, string> kvp in args)
            form[kvp.Key] = kvp.Value;
        form["sig"] = Signature(args, secret);

        byte[] reply;
        using (WebClient web = new WebClient())
            reply = web.UploadValues(FacebookUtils.ApiURL(), "POST", form);

        XmlDocument doc = new XmlDocument();
        doc.Load(new System.IO.MemoryStream(reply));
        XmlElement error = doc["error_response"];
        if (error != null)
        {
            int code;
            if (!int.TryParse(FacebookUtils.GetChildValue(error, "error_code", ""), out code))
                code = (int)FacebookErrorCode.UNKNOWN;
            throw new FacebookException(code, FacebookUtils.GetChildValue(error, "error_msg", method + " failed"));
        }
        return doc;
    }

    #endregion
}

}
// namespace facebook
