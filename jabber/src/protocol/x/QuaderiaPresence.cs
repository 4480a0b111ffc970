/*
 * Reads and writes an x element in its own presence namespace whose data sits in child elements
 * rather than attributes. Two boolean and six string properties each map to one named child
 * through GetElem and SetElem.
 */
namespace jabber.protocol.x {

    using System;
    using System.Xml;

    public class QuaderiaPresence : jabber.protocol.Element {

        public QuaderiaPresence(XmlDocument doc) : base("x", "http://quaderia.com/protocol/presence", doc) {}
        public QuaderiaPresence(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        public bool Authenticated {
            get {
                // A missing child reads as false. A present one goes through bool.Parse, which
                // accepts only true or false text, ignoring case and surrounding whitespace, and
                // throws FormatException on anything else.
                string sz = this.GetElem("authed");
                return (sz != null) && bool.Parse(sz);
            }
            set {
                // bool.ToString writes True or False, which the getter's bool.Parse reads back
                // unchanged.
                this.SetElem("authed", value.ToString());
            }
        }
        public bool Local {
            get {
                string sz = this.GetElem("local");
                return (sz != null) && bool.Parse(sz);
            }
            set {
                this.SetElem("local", value.ToString());
            }
        }

        public string Version {
            get { return GetElem("version"); }
            set { SetElem("version", value); }
        }
        public string Location {
            get { return GetElem("location"); }
            set { SetElem("location", value); }
        }
        public string PictureHash {
            get { return GetElem("photo"); }
            set { SetElem("photo", value); }
        }
        public string SharedFilesHash {
            get { return GetElem("files"); }
            set { SetElem("files", value); }
        }
        public string SharedMusicHash {
            get { return GetElem("music"); }
            set { SetElem("music", value); }
        }
        public string SharedProfileHash {
            get { return GetElem("profile"); }
            set { SetElem("profile", value); }
        }
    }
}
