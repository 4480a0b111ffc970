/*
 * Checks ResultsPerPeerList, which keeps each peer's result rows together in one flat bindable
 * list and raises ListChanged as a peer's rows are replaced. The helpers build jabber data forms,
 * one result item per file or song, whose fields the row types load by name. The tests follow the
 * events a grid bound to the list would see: changed and added rows with their flat index, or a
 * reset.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using jabber;
using jabber.protocol.x;
using Quaderia.Client;
using Xunit;

namespace Quaderia.Tests.Client
{
    public class ResultsPerPeerListTests
    {
        /// <summary>
        /// Builds one result item per name, each with a name field and a /Files/ url, as a peer's
        /// file list would carry them.
        /// </summary>
        private static ResultItem[] Files(params string[] names)
        {
            Data data = new Data(new XmlDocument());
            foreach (string name in names)
                Item(data, "name", name, "url", "/Files/" + name);
            return data.GetResultItems();
        }

        private static void Item(Data data, params string[] varValuePairs)
        {
            ResultItem item = data.AddResultItem();
            // Arguments come in field name, value pairs, so i steps by two.
            for (int i = 0; i < varValuePairs.Length; i += 2)
                item.AddField(varValuePairs[i], FieldType.text_single, null, varValuePairs[i + 1], null);
        }

        [Fact]
        public void RowsLoadTheirFieldsFromTheResultItemsAndASongWithoutTitleShowsItsName()
        {
            JID bob = new JID("fa_1002@quaderia.example/Quaderia");
            Data music = new Data(new XmlDocument());
            Item(music, "title", "Blue", "author", "Band", "album", "First", "genre", "Jazz", "url", "/Music/blue.mp3");
            Item(music, "name", "untitled.mp3", "url", "/Music/untitled.mp3");
            ResultsPerPeerList<MusicResultItem> songs = new ResultsPerPeerList<MusicResultItem>();
            // The hash h1 is kept per peer and can be read back with HashForPeer.
            songs.UpdateForPeer(bob, "Bob", "h1", music.GetResultItems());

            MusicResultItem blue = (MusicResultItem)songs.GetForPeer(bob)[0];
            Assert.Equal(new[] { "Blue", "Band", "First", "Jazz", "/Music/blue.mp3", "Bob" },
                new[] { blue.Title, blue.Author, blue.Album, blue.Genre, blue.URL, blue.PeerNickname });
            MusicResultItem untitled = (MusicResultItem)songs.GetForPeer(bob)[1];
            // A song with no title field takes its name field as title, and the fields it lacks
            // stay null.
            Assert.Equal("untitled.mp3", untitled.Title);
            Assert.Null(untitled.Author);

            Data files = new Data(new XmlDocument());
            Item(files, "name", "notes.txt", "bytes", "42", "url", "/Files/notes.txt");
            // A FileResultItem can also be loaded from one item directly, without a list.
            FileResultItem notes = new FileResultItem();
            notes.Load(bob, "Bob", files.GetResultItems()[0]);
            Assert.Equal(new[] { "notes.txt", "42", "/Files/notes.txt" }, new[] { notes.FileName, notes.Bytes, notes.URL });
        }

        [Fact]
        public void GrowingUpdateReportsOldRowsChangedAndNewRowsAddedAtThePeersFlatIndex()
        {
            ResultsPerPeerList<FileResultItem> list = new ResultsPerPeerList<FileResultItem>();
            JID alice = new JID("fa_1001@quaderia.example/Quaderia");
            JID bob = new JID("fa_1002@quaderia.example/Quaderia");
            list.UpdateForPeer(alice, "Alice", "h1", Files("a1", "a2", "a3"));
            list.UpdateForPeer(bob, "Bob", "h1", Files("b1"));
            // The test reads Bob's flat start instead of assuming an index.
            int bobStart = list.IndexOf(list.GetForPeer(bob)[0]);

            List<ListChangedEventArgs> events = new List<ListChangedEventArgs>();
            list.ListChanged += delegate(object sender, ListChangedEventArgs e) { events.Add(e); };
            // A different resource of Bob's bare JID updates his rows: the count ends at 6, not 7,
            // and his hash becomes h2.
            list.UpdateForPeer(new JID("fa_1002@quaderia.example/Other"), "Bob", "h2", Files("b1", "b2", "b3"));

            // Growing from one row to three gives one ItemChanged for the existing row and one
            // ItemAdded for each new one, at consecutive indices from Bob's start.
            Assert.Equal(3, events.Count);
            Assert.Equal(ListChangedType.ItemChanged, events[0].ListChangedType);
            Assert.Equal(bobStart, events[0].NewIndex);
            Assert.Equal(ListChangedType.ItemAdded, events[1].ListChangedType);
            Assert.Equal(bobStart + 1, events[1].NewIndex);
            Assert.Equal(ListChangedType.ItemAdded, events[2].ListChangedType);
            Assert.Equal(bobStart + 2, events[2].NewIndex);
            Assert.Equal(6, list.Count);
            Assert.Equal("h2", list.HashForPeer(bob));
            Assert.Equal("b3", ((FileResultItem)list[bobStart + 2]).FileName);
        }

        [Fact]
        public void AViewFollowingTheEventsShowsTheRowsAsNewPeersArrive()
        {
            ResultsPerPeerList<FileResultItem> list = new ResultsPerPeerList<FileResultItem>();
            List<string> view = new List<string>();
            list.ListChanged += delegate(object sender, ListChangedEventArgs e)
            {
                // The handler reads the list at NewIndex, so the list must already hold the new
                // row when the event fires.
                string row = ((FileResultItem)list[e.NewIndex]).FileName;
                if (e.ListChangedType == ListChangedType.ItemAdded)
                    view.Insert(e.NewIndex, row);
                else
                    view[e.NewIndex] = row;
            };
            List<string> rows = new List<string>();
            for (int i = 0; i < 40; i++)
            {
                // Forty peers with one file each; wherever a new peer's row is placed, inserting
                // at NewIndex must keep the view equal to the list's order after every update.
                list.UpdateForPeer(new JID("fa_" + (2000 + i) + "@quaderia.example"), "Peer " + i, "h", Files("file" + i));
                rows.Clear();
                foreach (FileResultItem item in list)
                    rows.Add(item.FileName);
                Assert.Equal(rows, view);
            }
        }

        [Fact]
        public void ShrinkingUpdateAndClearReportAReset()
        {
            ResultsPerPeerList<FileResultItem> list = new ResultsPerPeerList<FileResultItem>();
            JID alice = new JID("fa_1001@quaderia.example");
            list.UpdateForPeer(alice, "Alice", "h1", Files("a1", "a2"));

            List<ListChangedEventArgs> events = new List<ListChangedEventArgs>();
            list.ListChanged += delegate(object sender, ListChangedEventArgs e) { events.Add(e); };
            // Shrinking from two rows to one, with a null hash, is reported as a Reset rather than
            // as removals.
            list.UpdateForPeer(alice, "Alice", null, Files("a1"));
            list.Clear();

            Assert.Equal(2, events.Count);
            Assert.All(events, e => Assert.Equal(ListChangedType.Reset, e.ListChangedType));
            Assert.Equal(0, list.Count);
            // After Clear no hash is left for the peer.
            Assert.Null(list.HashForPeer(alice));
        }
    }
}
