/*
 * Checks the typed jabber element classes on stanzas parsed the way a connection parses them.
 * Parse feeds a stream header and one stanza to an ElementStream in two pieces and returns the
 * single element raised. The tests read and write attributes and child elements through Command,
 * PrivacyItem, PrivacyList, QuaderiaPresence and Data. One test parses without ServerFactory to
 * show that list items then stay plain elements that GetItems cannot use.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using jabber;
using jabber.protocol;
using jabber.protocol.client;
using jabber.protocol.iq;
using jabber.protocol.x;
using Xunit;

namespace Quaderia.Tests.Jabber
{
    /// <summary>
    /// The jabber element classes, read from stanzas parsed by ElementStream with ServerFactory.
    /// </summary>
    public class ElementTests
    {
        /// <summary>
        /// The header is never closed, so the stream stays open and only the stanza itself is
        /// raised.
        /// </summary>
        private const string Header = "<stream:stream xmlns='jabber:client' xmlns:stream='http://etherx.jabber.org/streams'>";

        private static XmlElement Parse(string xml, bool serverFactory = true)
        {
            ElementStream es = new ElementStream();
            if (serverFactory)
                es.AddFactory(new ServerFactory());
            List<XmlElement> got = new List<XmlElement>();
            es.OnElement += delegate (object s, XmlElement e) { got.Add(e); };
            // Fed in two pieces, cut inside the stanza, as a socket may deliver it.
            string all = Header + xml;
            // The cut falls mid-stanza: for a 100-character stanza it lands 50 characters past the
            // header.
            int cut = Header.Length + xml.Length / 2;
            es.Push(all.Substring(0, cut));
            es.Push(all.Substring(cut));
            // Single also fails if the split stanza is raised twice or not at all.
            Assert.Single(got);
            return got[0];
        }

        [Fact]
        public void CommandActionAndStatusFollowTheAttributes()
        {
            IQ iq = (IQ)Parse("<iq type='result' id='1'><command xmlns='http://jabber.org/protocol/commands' node='list-files' status='completed'/></iq>");
            Command comm = iq.Query as Command;

            Assert.NotNull(comm);
            Assert.Equal("list-files", comm.Node);
            Assert.Equal(CommandStatus.completed, comm.Status);
            // With no action attribute, Action reads as (CommandAction)(-1) rather than a named
            // value.
            Assert.Equal((CommandAction)(-1), comm.Action);

            comm.Action = CommandAction.cancel;
            // Setting Action writes the enum name into the action attribute, and reading it back
            // gives the same value.
            Assert.Equal("cancel", comm.GetAttribute("action"));
            Assert.Equal(CommandAction.cancel, comm.Action);
        }

        [Fact]
        public void PrivacyItemFlagsAreWrittenAsChildrenAndReadBack()
        {
            PrivacyItem item = new PrivacyItem(new XmlDocument());
            // Each flag set with | becomes one empty child element, and presence_in is written as
            // presence-in.
            item.Flags = PrivacyStanzaFlags.message | PrivacyStanzaFlags.presence_in;
            Assert.Equal("message,presence-in", ChildNames(item));
            // in the privacy namespace, as the server reads them
            Assert.Equal("<item xmlns=\"jabber:iq:privacy\"><message /><presence-in /></item>", item.OuterXml);
            Assert.Equal(PrivacyStanzaFlags.message | PrivacyStanzaFlags.presence_in, item.Flags);

            item.Flags = PrivacyStanzaFlags.iq;
            Assert.Equal("iq", ChildNames(item));

            // The value all is stored as no children at all, and an item without children reads
            // back as all.
            item.Flags = PrivacyStanzaFlags.all;
            Assert.False(item.HasChildNodes);
            Assert.Equal(PrivacyStanzaFlags.all, item.Flags);
        }

        private static string ChildNames(XmlElement e)
        {
            List<string> names = new List<string>();
            foreach (XmlNode n in e.ChildNodes)
                names.Add(n.Name);
            return string.Join(",", names.ToArray());
        }

        [Fact]
        public void PrivacyListGetItemsOfAParsedList()
        {
            string xml = "<iq type='result' id='2'><query xmlns='jabber:iq:privacy'><list name='blocked'>" +
                "<item type='group' value='Work' action='allow' order='1'><message/><iq/></item>" +
                "<item value='x@quaderia.example' order='2'/></list></query></iq>";
            IQ iq = (IQ)Parse(xml);
            Privacy q = iq.Query as Privacy;

            Assert.NotNull(q);
            PrivacyList list = q.GetLists()[0];
            Assert.Equal("blocked", list.Name);
            PrivacyItem[] items = list.GetItems();
            Assert.Equal(2, items.Length);
            Assert.Equal(PrivacyItemType.group, items[0].Type);
            Assert.Equal(PrivacyItemAction.allow, items[0].Action);
            Assert.Equal(PrivacyStanzaFlags.message | PrivacyStanzaFlags.iq, items[0].Flags);
            // The second item has no type, no action and no children, and the test expects these
            // to read as jid, deny and all.
            Assert.Equal(PrivacyItemType.jid, items[1].Type);
            Assert.Equal(PrivacyItemAction.deny, items[1].Action);
            Assert.Equal(PrivacyStanzaFlags.all, items[1].Flags);

            // Without ServerFactory the items are plain elements.
            IQ plain = (IQ)Parse(xml, false);
            // The raw list receives a deep copy of the unparsed item, imported into its own
            // document. GetItems throws InvalidCastException on such a plain XmlElement.
            PrivacyList raw = new PrivacyList(new XmlDocument());
            raw.AppendChild(raw.OwnerDocument.ImportNode(plain.Query.FirstChild.FirstChild, true));
            Assert.Throws<InvalidCastException>(() => raw.GetItems());
        }

        [Fact]
        public void QuaderiaPresenceFieldsOfAParsedPresence()
        {
            Presence p = (Presence)Parse("<presence from='a@quaderia.example/r'><show>dnd</show>" +
                "<x xmlns='http://quaderia.com/protocol/presence'><authed>True</authed><local>false</local>" +
                "<version>1</version><music>m9</music><photo></photo></x></presence>");
            // The indexer finds the x child by name and namespace. It is a QuaderiaPresence only
            // because ServerFactory built it; otherwise as would give null.
            QuaderiaPresence qp = p["x", "http://quaderia.com/protocol/presence"] as QuaderiaPresence;

            Assert.NotNull(qp);
            // The authed text is parsed as a boolean, so "True" reads as true and "yes" later
            // throws FormatException.
            Assert.True(qp.Authenticated);
            Assert.False(qp.Local);
            Assert.Equal("1", qp.Version);
            Assert.Equal("m9", qp.SharedMusicHash);
            // An empty photo element reads as "", while the absent files element reads as null.
            Assert.Equal("", qp.PictureHash);
            Assert.Null(qp.SharedFilesHash);
            Assert.Equal("dnd", p.Show);

            qp.Local = true;
            // Setting Local writes the text "True" into the local child.
            Assert.Equal("True", qp["local", "http://quaderia.com/protocol/presence"].InnerText);
            qp.SetElem("authed", "yes");
            Assert.Throws<FormatException>(() => qp.Authenticated);
        }

        [Fact]
        public void DataResultItemsOfAParsedCommandResult()
        {
            IQ iq = (IQ)Parse("<iq type='result' id='3' from='b@quaderia.example/r'>" +
                "<command xmlns='http://jabber.org/protocol/commands' node='list-files' status='completed'>" +
                "<x xmlns='jabber:x:data' type='result' hash='h42'><reported><field var='name'/><field var='url'/></reported>" +
                "<item><field var='name'><value>a &amp; b.txt</value></field><field var='bytes'><value>12</value></field></item>" +
                "<item><field var='name'><value>c.mp3</value></field></item></x></command></iq>");
            // The Data form sits inside the command and is found by name x and namespace
            // jabber:x:data.
            Data files = ((Command)iq.Query)["x", "jabber:x:data"] as Data;

            Assert.NotNull(files);
            Assert.Equal(XDataType.result, files.Type);
            Assert.Equal("h42", files.Hash);
            ResultItem[] items = files.GetResultItems();
            Assert.Equal(2, items.Length);
            // Values come back with entities decoded: &amp; in the stanza reads as &.
            Assert.Equal("a & b.txt", items[0].GetFieldVal("name"));
            Assert.Equal("12", items[0].GetFieldVal("bytes"));
            Assert.Equal("c.mp3", items[1].GetFieldVal("name"));
            // A field an item does not carry reads as null, whether or not it is listed under
            // reported.
            Assert.Null(items[1].GetFieldVal("bytes"));
        }
    }
}
