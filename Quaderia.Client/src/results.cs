/*
 * Collects search results from several peers into one flat, read-only list that data-binding
 * controls can show, with one result per row. Each peer's rows sit in their own list, keyed by the
 * bare JID. The peers are laid out one after another in the order each first appeared.
 * UpdateForPeer replaces a peer's rows, building each row through ILoadFromResultItem.Load, and
 * raises ListChanged so a bound view can refresh. The music and file row types copy named fields
 * out of a ResultItem, and their getters expose those fields.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using jabber;
using jabber.protocol.client;
using jabber.connection;
using jabber.protocol.x;
using jabber.protocol.iq;

namespace Quaderia.Client
{
    /// <summary>
    /// Result of a search
    /// </summary>
    public class ResultsPerPeerList<T> : IBindingList where T : ILoadFromResultItem, new()
    {
        /// <summary>
        /// Maps each bare JID string to an ArrayList of T. Its insertion order sets the flat row
        /// layout used by the indexer, IndexOf, CopyTo, the enumerator and UpdateForPeer.
        /// </summary>
        private OrderedDictionary m_allItems;
        /// <summary>
        /// Cached total of all per-peer list counts. Count and the bounds checks read it instead of
        /// summing, so only UpdateForPeer and Clear may change the lists' sizes.
        /// </summary>
        private int m_allItemsCount;
        /// <summary>
        /// Per-peer hash strings under the same bare-JID keys, kept apart from the rows, so a peer
        /// can have a hash without a list.
        /// </summary>
        private Hashtable m_hashes;

        public ResultsPerPeerList()
        {
            m_allItemsCount = 0;
            m_allItems = new OrderedDictionary();
            m_hashes = new Hashtable();
        }

        public bool ContainsPeer(JID jid)
        {
            if (jid == null)
                return false;
            // Still true for a peer whose list is empty, such as one created by GetForPeer.
            return m_allItems.Contains(jid.Bare);
        }

        public string HashForPeer(JID jid)
        {
            if (jid == null)
                return null;
            // Returns null for an unknown peer, or when the stored value is not a string.
            return m_hashes[jid.Bare] as string;
        }

        public void SetHashForPeer(JID jid, string hash)
        {
            if (jid == null)
                return;
            // Raises no ListChanged and creates no row list.
            m_hashes[jid.Bare] = hash;
        }

        public ArrayList GetForPeer(JID jid)
        {
            if (jid == null)
                return null;
            // Any resource of the same account resolves to the same entry, because the key is the
            // bare JID.
            ArrayList lst = m_allItems[jid.Bare] as ArrayList;
            if (lst == null)
            {
                // A missing peer gets an empty list appended at the end of the peer order. No
                // event is needed and the cached count stays right, since the list is empty. Rows
                // added straight to the returned list are not counted, so UpdateForPeer is the way
                // to fill it.
                lst = new ArrayList();
                m_allItems[jid.Bare] = lst;
            }
            return lst;
        }

        public void Clear()
        {
            // Drops every peer, row and hash, then raises a single Reset event with index -1.
            m_allItemsCount = 0;
            m_allItems.Clear();
            m_hashes.Clear();
            if (ListChanged != null)
                ListChanged(this, new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        /// <summary>
        /// Updates the viewer and fires events as necessary
        /// </summary>
        public void UpdateForPeer(JID jid, string nickname, string hash, ResultItem[] items)
        {
            // A null JID is ignored. A null items array would throw when its length is read below.
            // An empty array empties the peer's rows but keeps its slot and stores the new hash.
            if (jid == null)
                return;
            string jid_bare = jid.Bare;
            ArrayList lst = GetForPeer(jid);

            // See how many we need to UpdateChange vs. Add or Remove as necessary
            int oldCount = lst.Count;
            int newCount = items.Length;
            // Adjusted by the difference before the refill. Example: 3 old rows and 5 new ones add
            // 2 to the total.
            m_allItemsCount += newCount - oldCount;

            // The existing list object is refilled in place, so the instance stored for the peer
            // stays the same one.
            lst.Clear();
            // Setting Capacity is allowed here because Count was just cleared to 0, and capacity
            // may not drop below Count.
            lst.Capacity = newCount;

            foreach (ResultItem itm in items)
            {
                // The new() constraint allows each row to be built with no arguments before Load
                // fills it from the item.
                T item = new T();
                item.Load(jid, nickname, itm);
                lst.Add(item);
            }

            // Stored whether or not any listener is attached.
            m_hashes[jid_bare] = hash;

            if (ListChanged != null)
            {
                // Shrinking sends one Reset instead of per-row events. Example: 5 old rows and 3
                // new ones give a single Reset. Equal or growing counts take the else branch, and
                // 0 to 0 raises nothing.
                if (oldCount > newCount)
                {
                    // We can't update each one at a time, so just reload
                    ListChanged(this, new ListChangedEventArgs(ListChangedType.Reset, -1));
                }
                else
                {
                    // Rows that existed before are reported as changed, and the extra ones as
                    // added. Example: start index 5, 2 old rows and 4 new ones give ItemChanged 5
                    // and 6, then ItemAdded 7 and 8.
                    int updateCount = oldCount;
                    int addCount = newCount - oldCount;
                    int index = 0;
                    // The flat index of a peer's first row is the sum of the counts of the peers
                    // enumerated before it, so this walk must use the same peer order as the
                    // indexer, IndexOf and CopyTo: the order in which the peers first came, so a
                    // new peer never moves the rows of the others. Example: peers enumerated as A
                    // (3 rows), B (2 rows), then this peer gives a starting index of 5.
                    foreach (DictionaryEntry entry in m_allItems)
                    {
                        // The peer is already in the dictionary, because GetForPeer ran above, so
                        // the walk stops here.
                        if ((string)entry.Key == jid_bare)
                            // Found it, break out
                            break;
                        index += ((ArrayList)entry.Value).Count;
                    }

                    for (int i = 0; i < updateCount; i++)
                        ListChanged(this, new ListChangedEventArgs(ListChangedType.ItemChanged, index++));

                    for (int i = 0; i < addCount; i++)
                        ListChanged(this, new ListChangedEventArgs(ListChangedType.ItemAdded, index++));
                }
            }
        }

        #region BindingList
        /// <summary>
        /// To binders the list is read-only: AllowEdit, AllowNew and AllowRemove are false, and the
        /// mutating members below throw NotSupportedException.
        /// </summary>
        public bool AllowEdit
        {
            get { return false; }
        }
        public bool AllowNew
        {
            get { return false; }
        }
        public bool AllowRemove
        {
            get { return false; }
        }
        public object AddNew()
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Sorting and searching are unsupported. IsSorted, SortDirection and SortProperty throw
        /// rather than return defaults, so a caller must check SupportsSorting first.
        /// </summary>
        public bool SupportsSorting
        {
            get { return false; }
        }
        public bool IsSorted
        {
            get { throw new NotSupportedException(); }
        }
        public ListSortDirection SortDirection
        {
            get { throw new NotSupportedException(); }
        }
        public PropertyDescriptor SortProperty
        {
            get { throw new NotSupportedException(); }
        }
        public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            throw new NotSupportedException();
        }
        public void RemoveSort()
        {
            throw new NotSupportedException();
        }
        public bool SupportsSearching
        {
            get { return false; }
        }
        public void AddIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }
        public int Find(PropertyDescriptor property, object key)
        {
            throw new NotSupportedException();
        }
        public void RemoveIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }
        public bool SupportsChangeNotification
        {
            // Backed by the ListChanged events that Clear and UpdateForPeer raise.
            get { return true; }
        }
        public event ListChangedEventHandler ListChanged;
        public bool IsFixedSize
        {
            get { return false; }
        }
        public bool IsReadOnly
        {
            get { return true; }
        }
        public int Add(object value)
        {
            throw new NotSupportedException();
        }
        public void Insert(int index, object value)
        {
            throw new NotSupportedException();
        }
        public void Remove(object value)
        {
            throw new NotSupportedException();
        }
        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }
        public object this[int index]
        {
            get
            {
                // Search for the item
                if (index < 0 || index >= m_allItemsCount)
                    throw new ArgumentOutOfRangeException();
                // Rows are laid out peer after peer in the order the peers came; the index is
                // reduced by each skipped peer's count until it falls inside one list.
                foreach (ArrayList lst in m_allItems.Values)
                {
                    // Example: peers A (3 rows) and B (2 rows), index 4. A's list skips past and
                    // leaves 1, and B[1] is returned.
                    if (index < lst.Count)
                        return lst[index];
                    index -= lst.Count;
                }
                // Reached only if the cached count is larger than the real total of the lists.
                throw new ArgumentOutOfRangeException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        public bool Contains(object value)
        {
            // ArrayList.Contains compares each row with Equals.
            foreach (ArrayList lst in m_allItems.Values)
                if (lst.Contains(value))
                    return true;
            return false;
        }
        public int IndexOf(object value)
        {
            // Gives the flat index of the first match in peer order. Example: a value at B[1],
            // after A with 3 rows, gives 4.
            int index = 0;
            foreach (ArrayList lst in m_allItems.Values)
            {
                int lstIndex = lst.IndexOf(value);
                if (lstIndex != -1)
                    return index + lstIndex;
                index += lst.Count;
            }
            return -1;
        }
        public int Count
        {
            get { return m_allItemsCount; }
        }
        public bool IsSynchronized
        {
            get { return false; }
        }
        public object SyncRoot
        {
            // The list itself serves as the lock object.
            get { return this; }
        }
        public void CopyTo(Array array, int index)
        {
            if (index < 0)
                throw new ArgumentOutOfRangeException();
            if (array == null)
                throw new ArgumentNullException();

            int length = array.Length;
            // The room check uses the cached count, and an index at the array's end is refused
            // even when there are no rows.
            if (index >= length || (length - index) < m_allItemsCount)
                throw new ArgumentException();

            foreach (ArrayList lst in m_allItems.Values)
            {
                lst.CopyTo(array, index);
                index += lst.Count;
            }
        }
        public IEnumerator GetEnumerator()
        {
            // The enumerator is lazy and uses the same peer order as the indexer. Each row is cast
            // to T.
            foreach (ArrayList lst in m_allItems.Values)
                foreach (T item in lst)
                    yield return item;
        }
        #endregion
    }

    /// <summary>
    /// Music result
    /// </summary>
    public class MusicResultItem : ILoadFromResultItem
    {
        private JID m_jid;
        private string m_nick;
        private string m_title;
        private string m_author;
        private string m_album;
        private string m_genre;
        private string m_url;

        public MusicResultItem()
        {
        }

        public void Load(JID jid, string nickname, ResultItem item)
        {
            // The JID and nickname are kept exactly as passed, so every row from one update shares
            // them.
            m_jid = jid;
            m_nick = nickname;
            // If the "title" lookup gives null, the "name" field is used instead.
            m_title = item.GetFieldVal("title");
            if (m_title == null)
                m_title = item.GetFieldVal("name");
            m_author = item.GetFieldVal("author");
            m_album = item.GetFieldVal("album");
            m_genre = item.GetFieldVal("genre");
            m_url = item.GetFieldVal("url");
        }

        public JID PeerJID
        {
            get { return m_jid; }
        }

        public string PeerNickname
        {
            get { return m_nick; }
        }

        public string Title
        {
            get { return m_title; }
        }

        public string Author
        {
            get { return m_author; }
        }

        public string Album
        {
            get { return m_album; }
        }

        public string Genre
        {
            get { return m_genre; }
        }

        public string URL
        {
            get { return m_url; }
        }
    }

    /// <summary>
    /// Result from file search
    /// </summary>
    public class FileResultItem : ILoadFromResultItem
    {
        private JID m_jid;
        private string m_nick;
        private string m_name;
        /// <summary>
        /// Kept as the raw field string, with no number parsing.
        /// </summary>
        private string m_bytes;
        private string m_url;

        public FileResultItem()
        {
        }

        public void Load(JID jid, string nickname, ResultItem item)
        {
            m_jid = jid;
            m_nick = nickname;
            // Each field is read by name from the ResultItem, with no fallback, unlike the music
            // title.
            m_name = item.GetFieldVal("name");
            m_bytes = item.GetFieldVal("bytes");
            m_url = item.GetFieldVal("url");
        }

        public JID PeerJID
        {
            get { return m_jid; }
        }

        public string PeerNickname
        {
            get { return m_nick; }
        }

        public string FileName
        {
            get { return m_name; }
        }

        public string Bytes
        {
            get { return m_bytes; }
        }

        public string URL
        {
            get { return m_url; }
        }
    }
}
