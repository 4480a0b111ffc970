/*
 * Static helpers for the Facebook client. They convert between epoch-second strings and local
 * DateTime values, read optional child text from XML replies, open a URL in the browser on a pool
 * thread, and build API and site URLs. Every URL starts from one of two base servers, read from
 * environment variables on each access with fixed defaults as fallback, so a changed variable
 * affects the next URL built.
 */
using System;
using System.Xml;
using System.Threading;

namespace facebook
{

    public class FacebookUtils
    {
        // QUADERIA_FACEBOOK_API / QUADERIA_FACEBOOK_WWW point them at another server (base URL, no trailing slash).
        static string g_apiServer { get { return Environment.GetEnvironmentVariable("QUADERIA_FACEBOOK_API") ?? "https://api.facebook.com"; } }
        static string g_regularServer { get { return Environment.GetEnvironmentVariable("QUADERIA_FACEBOOK_WWW") ?? "http://www.facebook.com"; } }
        /// <summary>
        /// Both conversions measure seconds from this epoch, treating it as UTC.
        /// </summary>
        static DateTime g_epochDate = new DateTime(1970, 1, 1, 0, 0, 0);
        static TimeZone g_localZone = TimeZone.CurrentTimeZone;
        
        // statics
        public static DateTime FacebookToLocalDateTime(string facebookDateTime)
        {
            double secsFromEpoch;
            // An empty or unreadable time is no time, as a missing one is for the callers.
            if (!double.TryParse(facebookDateTime, out secsFromEpoch))
                return DateTime.MinValue;
            
            // Fractional seconds are kept, so "90" gives the epoch plus one and a half minutes,
            // read as UTC and then shifted by the machine's zone offset in the next step.
            DateTime dateTimeUtc = g_epochDate.AddSeconds(secsFromEpoch);
            return g_localZone.ToLocalTime(dateTimeUtc);
        }
            
        /// <summary>
        /// ToUniversalTime treats an Unspecified kind as local; the result is whole seconds, written
        /// the same in every culture.
        /// </summary>
        public static string LocalToFacebookDateTime(DateTime localDateTime)
        {
            TimeSpan diff = localDateTime.ToUniversalTime().Subtract(g_epochDate);
            // The cast truncates toward zero, so 90.9 seconds after the epoch gives "90", and a
            // time before the epoch gives a negative count.
            return ((long)diff.TotalSeconds).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        
        public static void LaunchBrowser(string url)
        {
            // Opening runs on a pool thread so the caller returns at once, and any failure is
            // swallowed there and never reaches the caller.
            ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadPool_LaunchBrowser), url);
        }
        
        private static void ThreadPool_LaunchBrowser(System.Object state)
        {
            // A state that is not a string is ignored and nothing is opened.
            string url = state as string;
            if (url != null)
            {
                try
                {
                    // Mono opens no URL by itself on Unix: hand it to the desktop's opener there.
                    if (Environment.OSVersion.Platform == PlatformID.Unix)
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("xdg-open", "\"" + url + "\"") { UseShellExecute = false });
                    else
                        System.Diagnostics.Process.Start(url);
                }
                catch (System.Exception)
                {}
            }
        }
        
        /// <summary>
        /// Reads the text of the first direct child element with that name. The default is returned
        /// only when no such child exists, so an empty child yields an empty string.
        /// </summary>
        public static string GetChildValue(XmlElement elem, string childName, string defaultValue)
        {
            XmlElement child = elem[childName];
            if (child != null)
                return child.InnerText;
            return defaultValue;
        }
        
        /// <summary>
        /// With popup true the URL ends in a bare "&amp;popup" flag with no value; the key and
        /// token are inserted as given.
        /// </summary>
        public static string LoginURL(string apiKey, string authToken, bool popup)
        {
            // example https://api.facebook.com/login.php?api_key=<YOUR_APIKEY>&auth_token=<AUTHTOKEN>

            return g_apiServer + string.Format("/login.php?api_key={0}&auth_token={1}{2}", apiKey, authToken, popup ? "&popup" : "");
        }
        
        /// <summary>
        /// API calls go to the API server rather than the regular site server.
        /// </summary>
        public static string ApiURL()
        {
            return g_apiServer + "/restserver.php";
        }

        /// <summary>
        /// The pages of the current user's own site need no id or key.
        /// </summary>
        public static string MyHomeURL()
        {
            return g_regularServer + "/home.php";
        }

        public static string MyMessagesURL()
        {
            return g_regularServer + "/mailbox.php";
        }

        public static string MyWallURL()
        {
            return g_regularServer + "/wall.php";
        }

        public static string MyPhotosURL()
        {
            return g_regularServer + "/photos.php";
        }

        public static string MyReqsURL()
        {
            return g_regularServer + "/reqs.php";
        }

        /// <summary>
        /// The id and key are inserted as given, without escaping, like the other per-user URLs
        /// below.
        /// </summary>
        public static string ProfileURL(string id, string apiKey)
        {
            // example http://www.facebook.com/profile.php?uid=<USERID>&api_key=<YOUR_APIKEY>
            return g_regularServer + string.Format("/profile.php?uid={0}&api_key={1}", id, apiKey);
        }

        public static string FriendsURL(string id, string apiKey)
        {
            // example http://www.facebook.com/friends.php?uid=<USERID>&api_key=<YOUR_APIKEY>
            return g_regularServer + string.Format("/friends.php?uid={0}&api_key={1}", id, apiKey);
        }

        public static string PokeURL(string id, string apiKey)
        {
            // example http://www.facebook.com/poke.php?uid=<USERID>&api_key=<YOUR_APIKEY>
            return g_regularServer + string.Format("/poke.php?uid={0}&api_key={1}", id, apiKey);
        }

        /// <summary>
        /// Subject and message are appended, escaped, only when non-empty.
        /// </summary>
        public static string MessageURL(string id, string apiKey, string subj, string msg)
        {
            // example http://www.facebook.com/message.php?uid=<USERID>&api_key=<YOUR_APIKEY>&subject=<SUBJECT>&msg=<MSG>
            string url =  g_regularServer + string.Format("/message.php?uid={0}&api_key={1}", id, apiKey);
            // For example, subject "Hi there" appends "&subject=Hi%20there", while a null or empty
            // subject or message adds nothing.
            if (subj != null && subj != "")
                url += ("&subject=" + Uri.EscapeDataString(subj));
            if (msg != null && msg != "")
                url += ("&msg=" + Uri.EscapeDataString(msg));
            return url;
        }

        public static string AddFriendURL(string id, string apiKey)
        {
            // example http://www.facebook.com/addfriend.php?uid=<USERID>&api_key=<YOUR_APIKEY>
            return g_regularServer + string.Format("/addfriend.php?uid={0}&api_key={1}", id, apiKey);
        }

        /// <summary>
        /// Unlike the other per-user URLs, the id goes in friend_uid, next to fixed remove_friend
        /// and rr flags.
        /// </summary>
        public static string RemoveFriendURL(string id, string apiKey)
        {
            // example http://www.facebook.com/friends.php?remove_friend=1&friend_uid=<USERID>&rr=1&api_key=<YOUR_APIKEY>
            return g_regularServer + string.Format("/friends.php?remove_friend=1&friend_uid={0}&rr=1&api_key={1}", id, apiKey);
        }
        
        public static string PhotosByURL(string id, string apiKey)
        {
            // http://www.facebook.com/photos.php?uid=<USERID>&api_key=<YOUR_APIKEY>
            return g_regularServer + string.Format("/photos.php?uid={0}&api_key={1}", id, apiKey);
        }
        
        /// <summary>
        /// Photos of the user come from the photo search page, while PhotosByURL uses the photos
        /// page.
        /// </summary>
        public static string PhotosOfURL(string id, string apiKey)
        {
            // http://www.facebook.com/photos_search.php?uid=<USERID>&api_key=<YOUR_APIKEY>
            return g_regularServer + string.Format("/photos_search.php?uid={0}&api_key={1}", id, apiKey);
        }
        
        public static string PostOnWallURL(string id, string apiKey)
        {
            // http://www.facebook.com/wallpost.php?uid=<USERID>&api_key=<YOUR_APIKEY>
            return g_regularServer + string.Format("/wallpost.php?uid={0}&api_key={1}", id, apiKey);
        }
    }

}
// namespace facebook
