// Stands in for the Facebook REST API (restserver.php, login.php and the www pages) that Quaderia's
// facebook.FacebookRestClient talks to: a small HttpListener server answering from a data file of
// users, friendships, friend requests and counts. The file is read again on every request, so editing
// it makes news for the client's poller. Sessions and auth tokens live in memory only.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;

namespace FacebookStandIn
{
    /// <summary>
    /// The stand-in server. Data file (root "facebook", attributes api_key and secret):
    /// &lt;user id email [session_expired="true"] [call_limit="N"]&gt; whose children named like the
    /// users.getInfo fields are given back as written (pic may start with "/": made absolute), plus
    /// &lt;friend uid/&gt; (friendship, either side suffices), &lt;request uid/&gt; (friend request from uid),
    /// &lt;messages unread total most_recent/&gt;, &lt;pokes unseen total/&gt;, &lt;photo_comments count/&gt;.
    /// session_expired answers every call of the user's sessions with 102; call_limit allows N calls per
    /// session in a minute, then 4.
    /// </summary>
    public class FacebookServer
    {
        class Session
        {
            public string Uid;
            public string Secret;
            public DateTime WindowStart;
            public int Calls;
        }

        string m_dataFile;
        int m_port;
        HttpListener m_listener;
        Thread m_thread;
        // auth token -> uid of the user who logged in with it (null until then)
        Dictionary<string, string> m_tokens = new Dictionary<string, string>();
        Dictionary<string, Session> m_sessions = new Dictionary<string, Session>();
        RandomNumberGenerator m_random = RandomNumberGenerator.Create();

        /// <param name="port">0 picks a free port</param>
        public FacebookServer(string dataFile, int port)
        {
            m_dataFile = dataFile;
            m_port = port;
        }

        #region Properties

        /// <summary>
        /// For example http://127.0.0.1:8123 (no trailing slash), as FacebookUtils wants it.
        /// </summary>
        public string BaseUrl
        {
            get { return "http://127.0.0.1:" + m_port; }
        }

        #endregion

        #region Start / Stop

        public void Start()
        {
            for (int attempt = 0; ; attempt++)
            {
                int port = m_port;
                if (port == 0)
                {
                    TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    port = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                }
                m_listener = new HttpListener();
                m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                m_listener.Prefixes.Add("http://localhost:" + port + "/");
                try
                {
                    m_listener.Start();
                    m_port = port;
                    break;
                }
                catch (HttpListenerException)
                {
                    // another process took the free port in between
                    if (m_port != 0 || attempt == 4)
                        throw;
                }
            }
            m_thread = new Thread(new ThreadStart(Serve));
            m_thread.IsBackground = true;
            m_thread.Start();
        }

        public void Stop()
        {
            m_listener.Close();
            m_thread.Join(5000);
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    try
                    {
                        Reply(context, 500, "text/plain", e.Message);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        #endregion

        #region Requests

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            NameValueCollection args = new NameValueCollection(request.QueryString);
            if (request.HttpMethod == "POST")
            {
                string body;
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                args.Add(HttpUtility.ParseQueryString(body, Encoding.UTF8));
            }

            XmlDocument data = new XmlDocument();
            data.Load(m_dataFile);
            XmlElement root = data.DocumentElement;

            string path = request.Url.AbsolutePath;
            if (path == "/restserver.php")
                Reply(context, 200, "text/xml; charset=utf-8", Api(root, args));
            else if (path == "/login.php")
                Reply(context, 200, "text/html; charset=utf-8", Login(root, args, request.HttpMethod == "POST"));
            else if (path.StartsWith("/pics/") && File.Exists(PicFile(path)))
                Reply(context, 200, "image/png", File.ReadAllBytes(PicFile(path)));
            else if (path.EndsWith(".php"))
            {
                XmlElement user = FindUser(root, "id", args["uid"] ?? args["friend_uid"]);
                // Any other .php path answers with a placeholder page naming the path and, when
                // uid or friend_uid matches a user, that user's name, unlike the real site, which
                // serves its own pages.
                Reply(context, 200, "text/html; charset=utf-8", Page("Facebook stand-in: " + path,
                    "<p>" + HttpUtility.HtmlEncode(path + (user != null ? " for " + Field(user, "name") : "")) + "</p>"));
            }
            else
                Reply(context, 404, "text/plain", "not found");
        }

        string PicFile(string path)
        {
            return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(m_dataFile)), "pics", Path.GetFileName(path));
        }

        void Reply(HttpListenerContext context, int status, string contentType, string text)
        {
            Reply(context, status, contentType, Encoding.UTF8.GetBytes(text));
        }

        void Reply(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            HttpListenerResponse response = context.Response;
            response.StatusCode = status;
            response.ContentType = contentType;
            // one request a connection: clients that poll side by side never reuse a connection closed here
            response.KeepAlive = false;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        #endregion

        #region login.php

        string Login(XmlElement root, NameValueCollection args, bool post)
        {
            string token = args["auth_token"] ?? "";
            string message = "";
            if (args["api_key"] != root.GetAttribute("api_key"))
                message = "Unknown application.";
            else if (!m_tokens.ContainsKey(token))
                message = "Unknown or used auth token.";
            else if (post)
            {
                // Login here asks only for an email and no password, unlike Facebook's login page.
                XmlElement user = FindUser(root, "email", args["email"]);
                if (user == null)
                    message = "No user with that email.";
                else
                {
                    m_tokens[token] = user.GetAttribute("id");
                    return Page("Logged in", "<p>Logged in as " + HttpUtility.HtmlEncode(Field(user, "name")) +
                        ". You may close this window and return to the application.</p>");
                }
            }

            StringBuilder users = new StringBuilder();
            foreach (XmlElement user in root.GetElementsByTagName("user"))
                users.AppendFormat("<li>{0} ({1})</li>", HttpUtility.HtmlEncode(user.GetAttribute("email")), HttpUtility.HtmlEncode(Field(user, "name")));
            return Page("Log in", "<p>" + HttpUtility.HtmlEncode(message) + "</p>" +
                "<form method=\"post\" action=\"/login.php\">" +
                "<input type=\"hidden\" name=\"api_key\" value=\"" + HttpUtility.HtmlAttributeEncode(args["api_key"] ?? "") + "\">" +
                "<input type=\"hidden\" name=\"auth_token\" value=\"" + HttpUtility.HtmlAttributeEncode(token) + "\">" +
                "Email: <input type=\"text\" name=\"email\"> <input type=\"submit\" value=\"Log in\"></form>" +
                "<p>Users:</p><ul>" + users + "</ul>");
        }

        static string Page(string title, string body)
        {
            return "<html><head><title>" + HttpUtility.HtmlEncode(title) + "</title></head><body>" + body + "</body></html>";
        }

        #endregion

        #region restserver.php

        string Api(XmlElement root, NameValueCollection args)
        {
            XmlDocument reply = new XmlDocument();
            XmlElement result = reply.CreateElement("result");
            reply.AppendChild(result);
            int code = Call(root, args, result);
            if (code != 0)
            {
                reply = new XmlDocument();
                XmlElement error = reply.CreateElement("error_response");
                reply.AppendChild(error);
                Add(error, "error_code", code.ToString());
                Add(error, "error_msg", ErrorMessage(code));
            }
            return reply.OuterXml;
        }

        static string ErrorMessage(int code)
        {
            switch (code)
            {
                case 3: return "Unknown method";
                case 4: return "Application request limit reached";
                case 100: return "Invalid parameter";
                case 101: return "Invalid API key";
                case 102: return "Session key invalid or no longer valid";
                case 104: return "Incorrect signature";
                default: return "Unknown error";
            }
        }

        /// <summary>
        /// Fills result and returns 0, or returns the error code.
        /// </summary>
        int Call(XmlElement root, NameValueCollection args, XmlElement result)
        {
            if (args["api_key"] != root.GetAttribute("api_key"))
                return 101;
            string method = args["method"] ?? "";

            string secret = root.GetAttribute("secret");
            Session session = null;
            XmlElement me = null;
            string sessionKey = args["session_key"];
            if (sessionKey != null)
            {
                if (!m_sessions.TryGetValue(sessionKey, out session))
                    return 102;
                secret = session.Secret;
            }
            if (args["sig"] != Signature(args, secret))
                return 104;

            if (method == "facebook.auth.createToken")
            {
                string token = NewKey();
                m_tokens[token] = null;
                result.InnerText = token;
                return 0;
            }
            if (method == "facebook.auth.getSession")
            {
                string uid;
                string token = args["auth_token"] ?? "";
                if (!m_tokens.TryGetValue(token, out uid) || uid == null)
                    return 100;
                m_tokens.Remove(token);
                Session created = new Session();
                created.Uid = uid;
                created.Secret = NewKey();
                string key = NewKey() + "-" + uid;
                m_sessions[key] = created;
                Add(result, "session_key", key);
                Add(result, "uid", uid);
                Add(result, "expires", "0");
                Add(result, "secret", created.Secret);
                return 0;
            }

            if (session == null)
                return 102;
            me = FindUser(root, "id", session.Uid);
            if (me == null || me.GetAttribute("session_expired") == "true")
                return 102;
            if (DateTime.UtcNow - session.WindowStart > TimeSpan.FromMinutes(1))
            {
                session.WindowStart = DateTime.UtcNow;
                session.Calls = 0;
            }
            session.Calls++;
            int limit;
            if (int.TryParse(me.GetAttribute("call_limit"), out limit) && session.Calls > limit)
                return 4;

            switch (method)
            {
                case "facebook.users.getLoggedInUser":
                    result.InnerText = session.Uid;
                    return 0;
                case "facebook.users.getInfo":
                    UsersGetInfo(root, (args["uids"] ?? "").Split(','), (args["fields"] ?? "").Split(','), result);
                    return 0;
                case "facebook.friends.get":
                    foreach (string uid in Friends(root, session.Uid))
                        Add(result, "result_elt", uid);
                    return 0;
                case "facebook.friends.getRequests":
                    foreach (XmlElement request in me.GetElementsByTagName("request"))
                        Add(result, "result_elt", request.GetAttribute("uid"));
                    return 0;
                case "facebook.messages.getCount":
                    XmlElement messages = me["messages"];
                    Add(result, "unread", messages != null ? messages.GetAttribute("unread") : "0");
                    Add(result, "total", messages != null ? messages.GetAttribute("total") : "0");
                    Add(result, "most_recent", messages != null ? messages.GetAttribute("most_recent") : "0");
                    return 0;
                case "facebook.pokes.getCount":
                    XmlElement pokes = me["pokes"];
                    Add(result, "unseen", pokes != null ? pokes.GetAttribute("unseen") : "0");
                    Add(result, "total", pokes != null ? pokes.GetAttribute("total") : "0");
                    return 0;
                case "facebook.photos.getCommentCount":
                    XmlElement comments = me["photo_comments"];
                    result.InnerText = comments != null ? comments.GetAttribute("count") : "0";
                    return 0;
                default:
                    return 3;
            }
        }

        void UsersGetInfo(XmlElement root, string[] uids, string[] fields, XmlElement result)
        {
            foreach (string uid in uids)
            {
                XmlElement user = FindUser(root, "id", uid);
                if (user == null)
                    continue;
                XmlElement elem = result.OwnerDocument.CreateElement("user");
                elem.SetAttribute("id", uid);
                result.AppendChild(elem);
                foreach (string field in fields)
                {
                    if (field == "")
                        continue;
                    XmlElement value = user[field];
                    if (value == null)
                        Add(elem, field, "");
                    else
                    {
                        XmlNode copy = result.OwnerDocument.ImportNode(value, true);
                        if (field == "pic" && copy.InnerText.StartsWith("/"))
                            copy.InnerText = BaseUrl + copy.InnerText;
                        elem.AppendChild(copy);
                    }
                }
            }
        }

        /// <summary>
        /// The users either side names as a friend.
        /// </summary>
        static List<string> Friends(XmlElement root, string uid)
        {
            List<string> friends = new List<string>();
            foreach (XmlElement user in root.GetElementsByTagName("user"))
            {
                string other = user.GetAttribute("id");
                foreach (XmlElement friend in user.GetElementsByTagName("friend"))
                {
                    string found = null;
                    if (other == uid)
                        found = friend.GetAttribute("uid");
                    else if (friend.GetAttribute("uid") == uid)
                        found = other;
                    if (found != null && !friends.Contains(found))
                        friends.Add(found);
                }
            }
            return friends;
        }

        #endregion

        #region Helpers

        static XmlElement FindUser(XmlElement root, string attribute, string value)
        {
            foreach (XmlElement user in root.GetElementsByTagName("user"))
                if (value != null && user.GetAttribute(attribute) == value)
                    return user;
            return null;
        }

        static string Field(XmlElement user, string name)
        {
            XmlElement elem = user[name];
            return elem != null ? elem.InnerText : "";
        }

        static void Add(XmlElement parent, string name, string text)
        {
            XmlElement elem = parent.OwnerDocument.CreateElement(name);
            elem.InnerText = text;
            parent.AppendChild(elem);
        }

        /// <summary>
        /// md5 hex of the "k=v" pairs (all but sig) sorted by key, joined, then the secret.
        /// </summary>
        static string Signature(NameValueCollection args, string secret)
        {
            List<string> keys = new List<string>();
            foreach (string key in args.AllKeys)
                if (key != null && key != "sig")
                    keys.Add(key);
            keys.Sort(StringComparer.Ordinal);
            StringBuilder text = new StringBuilder();
            foreach (string key in keys)
                text.Append(key + "=" + args[key]);
            text.Append(secret);
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text.ToString()))).Replace("-", "").ToLowerInvariant();
        }

        string NewKey()
        {
            byte[] bytes = new byte[16];
            m_random.GetBytes(bytes);
            return BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();
        }

        #endregion
    }
}
