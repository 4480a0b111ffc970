// Stand-in for jabber-net's client-side SASL processors (the jabber-net library is not available
// here): PLAIN only.
using System;
using System.Text;
using System.Xml;
using jabber.protocol.stream;

namespace jabber.connection.sasl
{
    /// <summary>
    /// SASL PLAIN (RFC 4616): the initial response is authzid NUL authcid NUL password.
    /// </summary>
    public class PlainProcessor
    {
        /// <summary>
        /// The auth element for that user and password.
        /// </summary>
        public static Auth GetAuth(XmlDocument doc, string user, string password)
        {
            Auth a = new Auth(doc);
            a.Mechanism = "PLAIN";
            a.Bytes = Encoding.UTF8.GetBytes("\0" + user + "\0" + password);
            return a;
        }

        /// <summary>
        /// Read an initial response: the user (authcid) and password; false when malformed.
        /// </summary>
        public static bool Parse(byte[] initial, out string user, out string password)
        {
            user = null;
            password = null;
            if (initial == null)
                return false;
            string[] parts = Encoding.UTF8.GetString(initial).Split('\0');
            if (parts.Length != 3 || parts[1] == "")
                return false;
            user = parts[1];
            password = parts[2];
            return true;
        }
    }
}
