/*
 * Keeps a TreeView of the user's contacts in step with jabber presence, roster pushes and Facebook
 * friend and profile data. Each bare JID has one Person record in m_people. Every presence, roster
 * or Facebook handler updates that record and calls Sync, which works out the groups the person
 * belongs in, adds, removes or updates their ItemNodes and raises the node events. Roster edits
 * (label edits, MoveToGroup, RemoveFriend) only go to the RosterManager, and the tree changes when
 * the server's push arrives in m_rosterManager_OnRosterItem. Until authentication sets m_self,
 * WantedGroups returns no groups, so nothing is shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using facebook;
using jabber;
using jabber.client;
using jabber.protocol.client;
using jabber.protocol.iq;
using jabber.protocol.x;

namespace Quaderia.Gui
{
    /// <summary>
    /// Raised with the tree as sender and one of the person's nodes, so a handler sees the shared
    /// flags through any node.
    /// </summary>
    public delegate void RosterTreeNodeHandler(object sender, RosterTreeEx.ItemNode node);

    /// <summary>
    /// The roster the user sees: the user on top, then the people near (local peers, whose presence
    /// carries a QuaderiaPresence with Local true), the jabber roster in its groups, and the Facebook
    /// friends that are not in the roster under the unfiled group. One person (bare JID) can have a
    /// node in several groups; all of them share the person's flags, and the events are raised once
    /// per person, with one of its nodes.
    /// Node names are bare JIDs; item images follow presence in the order Main fills its ImageList.
    /// Roster edits (remove, move, nickname, group name) are sent to the server, and the tree follows
    /// the roster pushes that come back.
    /// </summary>
    public class RosterTreeEx : TreeView
    {
        #region Constants

        // Image indexes, in the order Main adds them to m_rosterImages.
        public const int IMAGE_GROUP_EXPANDED = 0;
        public const int IMAGE_GROUP_COLLAPSED = 1;
        /// <summary>
        /// ImageFor returns IMAGE_OFFLINE when a person has no available presence, and one of the
        /// next five from the show value of their best presence.
        /// </summary>
        public const int IMAGE_OFFLINE = 2;
        public const int IMAGE_ONLINE = 3;
        public const int IMAGE_AWAY = 4;
        public const int IMAGE_EXTENDED_AWAY = 5;
        public const int IMAGE_BUSY = 6;
        public const int IMAGE_CHAT = 7;

        /// <summary>
        /// FacebookUid accepts this prefix in any letter case, but only when digits alone follow
        /// it.
        /// </summary>
        public const string FACEBOOK_JID_PREFIX = "fa_";
        public const string NEAR_GROUP_NAME = "People Near Me";
        /// <summary>
        /// FindOrAddGroup matches on the unfiled and near flags as well as the name, so a roster
        /// group with either of these names still gets its own node.
        /// </summary>
        public const string UNFILED_GROUP_NAME = "Friends";

        #endregion

        #region Nested types

        /// <summary>
        /// A person in the tree; Name is the bare JID.
        /// </summary>
        public class ItemNode : TreeNode
        {
            /// <summary>
            /// Sync always passes the Person's JID, which has no resource.
            /// </summary>
            private JID m_jid;
            private string m_nickname;
            private bool m_isLocal;
            private bool m_isSelf;
            private bool m_isFriend;
            /// <summary>
            /// Null until the profile has been fetched and cached in m_facebookUsers.
            /// </summary>
            private User m_facebookUser;

            /// <summary>
            /// Text starts as the user part of the JID; Sync calls Update right after construction
            /// to set the real nickname and image.
            /// </summary>
            public ItemNode(JID jid)
            {
                m_jid = jid;
                this.Name = jid.Bare;
                m_nickname = jid.User;
                this.Text = m_nickname;
            }

            public JID JID
            {
                get { return m_jid; }
            }

            public string Nickname
            {
                get { return m_nickname; }
            }

            /// <summary>
            /// Near: the person's presence came from a local peer.
            /// </summary>
            public bool IsLocal
            {
                get { return m_isLocal; }
            }

            public bool IsSelf
            {
                get { return m_isSelf; }
            }

            /// <summary>
            /// A Facebook friend of the user.
            /// </summary>
            public bool IsFriend
            {
                get { return m_isFriend; }
            }

            /// <summary>
            /// The person's Facebook profile, for every fa_&lt;uid&gt; JID once it has been fetched.
            /// </summary>
            public User FacebookUser
            {
                get { return m_facebookUser; }
            }

            /// <summary>
            /// LabelEdit is turned on here, but OnBeforeLabelEdit still cancels the edit unless
            /// AllowNextEdit was set first.
            /// </summary>
            public void BeginNicknameEdit()
            {
                RosterTreeEx tree = this.TreeView as RosterTreeEx;
                if (tree != null)
                    tree.BeginNodeEdit(this);
            }

            /// <summary>
            /// Returns whether anything the events report changed.
            /// </summary>
            internal bool Update(string nickname, bool isLocal, bool isSelf, bool isFriend, User facebookUser, int image)
            {
                // Computed before the fields are overwritten. Sync relies on this: a new node
                // updated once reports no change on its second Update.
                bool changed = (m_nickname != nickname || m_isLocal != isLocal || m_isSelf != isSelf ||
                    m_isFriend != isFriend || m_facebookUser != facebookUser || this.ImageIndex != image);
                m_nickname = nickname;
                m_isLocal = isLocal;
                m_isSelf = isSelf;
                m_isFriend = isFriend;
                m_facebookUser = facebookUser;
                if (this.Text != nickname)
                    this.Text = nickname;
                // SelectedImageIndex is kept equal so the presence icon stays the same when the
                // node is selected.
                if (this.ImageIndex != image)
                {
                    this.ImageIndex = image;
                    this.SelectedImageIndex = image;
                }
                return changed;
            }
        }

        /// <summary>
        /// A group of people: a roster group, the unfiled group (roster items without a group and
        /// Facebook friends not in the roster) or the people near.
        /// </summary>
        public class GroupNode : TreeNode
        {
            private string m_groupName;
            private bool m_isUnfiled;
            private bool m_isNear;

            /// <summary>
            /// Every group starts with the expanded image; OnAfterExpand and OnAfterCollapse switch
            /// it later.
            /// </summary>
            public GroupNode(string groupName, bool isUnfiled, bool isNear)
            {
                m_groupName = groupName;
                m_isUnfiled = isUnfiled;
                m_isNear = isNear;
                this.Name = groupName;
                this.Text = groupName;
                this.ImageIndex = IMAGE_GROUP_EXPANDED;
                this.SelectedImageIndex = IMAGE_GROUP_EXPANDED;
            }

            public string GroupName
            {
                get { return m_groupName; }
            }

            public bool IsUnfiled
            {
                get { return m_isUnfiled; }
            }

            /// <summary>
            /// The people near: not a roster group.
            /// </summary>
            public bool IsNear
            {
                get { return m_isNear; }
            }

            /// <summary>
            /// Only groups like this can be renamed, and only their name is taken out of the roster
            /// groups by MoveToGroup.
            /// </summary>
            internal bool IsRosterGroup
            {
                get { return !m_isUnfiled && !m_isNear; }
            }

            public void BeginGroupNameEdit()
            {
                RosterTreeEx tree = this.TreeView as RosterTreeEx;
                if (tree != null && IsRosterGroup)
                    tree.BeginNodeEdit(this);
            }
        }

        /// <summary>
        /// What the tree knows of one person (bare JID).
        /// </summary>
        private class Person
        {
            public JID JID;
            /// <summary>
            /// The roster item's nickname and groups; null when the person is not in the roster.
            /// </summary>
            public string RosterNickname;
            /// <summary>
            /// An empty list means in the roster without a group; WantedGroups then puts the person
            /// in the unfiled group.
            /// </summary>
            public List<string> RosterGroups;
            /// <summary>
            /// Available presence by full JID.
            /// </summary>
            public Dictionary<string, Presence> Presences = new Dictionary<string, Presence>();
            /// <summary>
            /// Set by an available presence whose QuaderiaPresence says Local; cleared by an
            /// unavailable one.
            /// </summary>
            public bool IsLocal;
            /// <summary>
            /// One node per group the person is shown in; Sync reads the old state from the node at
            /// index 0.
            /// </summary>
            public List<ItemNode> Nodes = new List<ItemNode>();

            public bool InRoster
            {
                get { return RosterGroups != null; }
            }
        }

        #endregion

        #region Private data

        /// <summary>
        /// The domain ConstructJIDFromFacebook uses: the one the user last logged in to.
        /// </summary>
        private static string g_domain = "quaderia.example";

        private JabberClient m_client;
        private PresenceManager m_presenceManager;
        private RosterManager m_rosterManager;
        private FacebookRestClient m_facebookClient;
        /// <summary>
        /// Reset by OnBeforeLabelEdit on every edit, so one setting lets exactly one edit through.
        /// </summary>
        private bool m_allowNextEdit;

        /// <summary>
        /// Bare JID of the user while logged in, else null.
        /// </summary>
        private JID m_self;
        /// <summary>
        /// True only during the SyncAll in m_client_OnDisconnect; Sync then skips the near events.
        /// </summary>
        private bool m_disconnecting;

        /// <summary>
        /// Keys are lower-cased bare JIDs, so JIDs differing only in case share one Person.
        /// </summary>
        private Dictionary<string, Person> m_people = new Dictionary<string, Person>();
        /// <summary>
        /// Replaced as a whole by each friends fetch in ApplyFacebook; it is kept across a
        /// disconnect.
        /// </summary>
        private HashSet<string> m_friendUids = new HashSet<string>();
        /// <summary>
        /// Profiles by uid; each fetch overwrites the entries it brings back.
        /// </summary>
        private Dictionary<string, User> m_facebookUsers = new Dictionary<string, User>();
        /// <summary>
        /// Uids whose profile has been asked for in the background; the poller's refreshes ask again.
        /// </summary>
        private HashSet<string> m_askedUids = new HashSet<string>();

        #endregion

        #region Events

        public event RosterTreeNodeHandler OnItemNodeAdded;
        public event RosterTreeNodeHandler OnItemNodeModified;
        public event RosterTreeNodeHandler OnItemNodeRemoved;
        /// <summary>
        /// Raised when a person becomes near, a Facebook friend and has a known profile.
        /// </summary>
        public event RosterTreeNodeHandler OnFriendAroundAdded;
        public event RosterTreeNodeHandler OnFriendAroundRemoved;
        /// <summary>
        /// Raised when someone who was not a friend stops being near; a friend raises
        /// OnFriendAroundRemoved instead.
        /// </summary>
        public event RosterTreeNodeHandler OnOtherAroundRemoved;

        #endregion

        /// <summary>
        /// Keeps the selected node highlighted while the tree does not have focus.
        /// </summary>
        public RosterTreeEx()
        {
            this.HideSelection = false;
        }

        #region Properties

        [Category("Jabber"), DefaultValue(null)]
        public JabberClient Client
        {
            get { return m_client; }
            set
            {
                // The early return stops the handlers being subscribed twice to the same client.
                if (m_client == value)
                    return;
                if (m_client != null)
                {
                    // The old client's handlers are taken off first, so a replaced client no
                    // longer feeds this tree.
                    m_client.OnAuthenticate -= new bedrock.ObjectHandler(m_client_OnAuthenticate);
                    m_client.OnDisconnect -= new bedrock.ObjectHandler(m_client_OnDisconnect);
                    m_client.OnPresence -= new PresenceHandler(m_client_OnPresence);
                }
                m_client = value;
                if (m_client != null)
                {
                    m_client.OnAuthenticate += new bedrock.ObjectHandler(m_client_OnAuthenticate);
                    m_client.OnDisconnect += new bedrock.ObjectHandler(m_client_OnDisconnect);
                    m_client.OnPresence += new PresenceHandler(m_client_OnPresence);
                }
            }
        }

        [Category("Jabber"), DefaultValue(null)]
        public PresenceManager PresenceManager
        {
            get { return m_presenceManager; }
            set { m_presenceManager = value; }
        }

        [Category("Jabber"), DefaultValue(null)]
        public RosterManager RosterManager
        {
            get { return m_rosterManager; }
            set
            {
                // As with Client: setting the same manager again does nothing, and a replaced one
                // is unsubscribed.
                if (m_rosterManager == value)
                    return;
                if (m_rosterManager != null)
                    m_rosterManager.OnRosterItem -= new RosterItemHandler(m_rosterManager_OnRosterItem);
                m_rosterManager = value;
                if (m_rosterManager != null)
                    m_rosterManager.OnRosterItem += new RosterItemHandler(m_rosterManager_OnRosterItem);
            }
        }

        /// <summary>
        /// When null, RefreshFromFacebook and the background fetches return at once.
        /// </summary>
        [Category("Facebook"), DefaultValue(null)]
        public FacebookRestClient FacebookClient
        {
            get { return m_facebookClient; }
            set { m_facebookClient = value; }
        }

        /// <summary>
        /// Lets the next label edit through; the tree refuses edits the user starts on their own.
        /// </summary>
        [Category("Behavior"), DefaultValue(false)]
        public bool AllowNextEdit
        {
            get { return m_allowNextEdit; }
            set { m_allowNextEdit = value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The JID of the Facebook user uid: "fa_&lt;uid&gt;" at the domain logged in to.
        /// </summary>
        public static JID ConstructJIDFromFacebook(string uid)
        {
            // g_domain is static and set on authentication; for example, uid 12345 after logging
            // in to server S gives fa_12345@S.
            return new JID(FACEBOOK_JID_PREFIX + uid, g_domain, null);
        }

        /// <summary>
        /// Reads the friends and the profiles of everyone shown from Facebook and updates the tree.
        /// Facebook and network errors go to the caller (the poller).
        /// </summary>
        public void RefreshFromFacebook()
        {
            // No Facebook client, no refresh.
            if (m_facebookClient == null)
                return;
            // Covers the fa_ people already on screen and the user, so their profiles are
            // refreshed too.
            List<string> uids = ShownUids();
            UserIDList friends;
            UserList users;
            // Runs on the caller's thread and blocks on the network; ApplyFacebook then changes
            // the tree, so this must be called on the tree's thread.
            FetchFromFacebook(true, uids, out friends, out users);
            ApplyFacebook(friends, users);
        }

        /// <summary>
        /// Takes the person off the user's roster on the server; the tree follows the server's push.
        /// </summary>
        public void RemoveFriend(ItemNode item)
        {
            // Does nothing when the person is not in the roster or the client is not
            // authenticated.
            Person p = FindPerson(item);
            if (p == null || !p.InRoster || m_rosterManager == null || m_client == null || !m_client.IsAuthenticated)
                return;
            m_rosterManager.Remove(p.JID);
        }

        /// <summary>
        /// Moves the item out of the group it is shown in into group (or out of every group when
        /// isUnfiled), on the server's roster.
        /// </summary>
        public void MoveToGroup(ItemNode item, string group, bool isUnfiled)
        {
            // Works on the roster groups, not on the tree: nodes move only when the server's push
            // arrives.
            Person p = FindPerson(item);
            if (p == null)
                return;
            // A person not in the roster starts from no groups, so a move adds them to the roster.
            List<string> groups = p.InRoster ? new List<string>(p.RosterGroups) : new List<string>();
            // Only a roster group the node sits in is taken out; from the near or unfiled group
            // the move just adds a group. Example: groups [Work, Home], node under Work, move to
            // Office gives [Home, Office].
            GroupNode from = item.Parent as GroupNode;
            if (from != null && from.IsRosterGroup)
                groups.Remove(from.GroupName);
            // With isUnfiled nothing is added, so moving the only group out leaves an empty list
            // and the push puts the person in the unfiled group.
            if (!isUnfiled && group != null && group != "" && !groups.Contains(group))
                groups.Add(group);
            // Without a roster nickname the shown one is sent, so it becomes the roster nickname.
            SendRosterItem(p, p.RosterNickname ?? item.Nickname, groups);
        }

        #endregion

        #region Label edits

        /// <summary>
        /// LabelEdit stays on only for this one edit; OnAfterLabelEdit turns it off again.
        /// </summary>
        internal void BeginNodeEdit(TreeNode node)
        {
            this.LabelEdit = true;
            node.BeginEdit();
        }

        protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            GroupNode group = e.Node as GroupNode;
            // Cancels unless AllowNextEdit was set, and allows only item nodes and roster groups;
            // near and unfiled groups cannot be renamed.
            if (!m_allowNextEdit || (group != null && !group.IsRosterGroup) || !(e.Node is ItemNode || group != null))
                e.CancelEdit = true;
            m_allowNextEdit = false;
            base.OnBeforeLabelEdit(e);
        }

        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            // LabelEdit is switched off whatever the outcome, so a later click cannot start an
            // edit.
            base.OnAfterLabelEdit(e);
            this.LabelEdit = false;
            // A cancelled, unchanged (null label) or blank edit sends nothing.
            if (e.CancelEdit || e.Label == null || e.Label.Trim() == "")
            {
                e.CancelEdit = true;
                return;
            }
            string label = e.Label.Trim();

            ItemNode item = e.Node as ItemNode;
            GroupNode group = e.Node as GroupNode;
            // A nickname edit keeps the person's groups; for someone not in the roster it sends no
            // groups, which adds them unfiled.
            if (item != null)
            {
                Person p = FindPerson(item);
                if (p != null)
                    SendRosterItem(p, label, p.InRoster ? p.RosterGroups : new List<string>());
            }
            else if (group != null && group.IsRosterGroup && label != group.GroupName)
            {
                // A group rename is sent as one roster item per member, since each roster item
                // carries its own group names.
                foreach (Person p in m_people.Values)
                {
                    if (!p.InRoster || !p.RosterGroups.Contains(group.GroupName))
                        continue;
                    List<string> groups = new List<string>(p.RosterGroups);
                    // The old name is replaced in place. Example: [Work, Home] with Work renamed
                    // Office gives [Office, Home].
                    groups[groups.IndexOf(group.GroupName)] = label;
                    // RosterNickname is non-null here because the person is in the roster.
                    SendRosterItem(p, p.RosterNickname, groups);
                }
            }
            // the server's roster push renames and regroups the nodes
            e.CancelEdit = true;
        }

        #endregion

        #region Overrides

        protected override void Dispose(bool disposing)
        {
            // Going through the setters runs their unsubscription code.
            if (disposing)
            {
                // no more jabber events into a disposed tree
                this.Client = null;
                this.RosterManager = null;
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Group images

        /// <summary>
        /// The two overrides switch group icons between expanded and collapsed.
        /// </summary>
        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            if (e.Node is GroupNode)
                e.Node.ImageIndex = e.Node.SelectedImageIndex = IMAGE_GROUP_EXPANDED;
            base.OnAfterExpand(e);
        }

        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            if (e.Node is GroupNode)
                e.Node.ImageIndex = e.Node.SelectedImageIndex = IMAGE_GROUP_COLLAPSED;
            base.OnAfterCollapse(e);
        }

        #endregion

        #region Jabber events

        /// <summary>
        /// Stores the user as a bare JID and creates their Person, so the SyncAll that follows
        /// shows them at the top.
        /// </summary>
        private void m_client_OnAuthenticate(object sender)
        {
            JID jid = m_client.JID;
            // Falls back to the client's User and Server settings when the client has no JID yet.
            if (jid == null)
                jid = new JID(m_client.User, m_client.Server, null);
            m_self = new JID(jid.User, jid.Server, null);
            // From here on ConstructJIDFromFacebook builds JIDs at the server logged in to.
            g_domain = jid.Server;
            GetPerson(m_self);
            // The other handlers of this event (the profile view sets up its sections) run first.
            if (this.IsHandleCreated)
                this.BeginInvoke(new MethodInvoker(AfterAuthenticate));
            else
                AfterAuthenticate();
        }

        /// <summary>
        /// m_self can be null by now if a disconnect ran between BeginInvoke and this call.
        /// </summary>
        private void AfterAuthenticate()
        {
            if (m_self == null)
                return;
            // Friends from an earlier fetch get a Person again, since a disconnect drops every
            // Person.
            foreach (string uid in m_friendUids)
                GetPerson(ConstructJIDFromFacebook(uid));
            SyncAll();
            FetchFromFacebookInBackground(true, null);
        }

        /// <summary>
        /// Clears presence and roster data; with m_self null, WantedGroups is empty, so SyncAll
        /// takes every node out and drops every Person.
        /// </summary>
        private void m_client_OnDisconnect(object sender)
        {
            m_self = null;
            foreach (Person p in m_people.Values)
            {
                p.Presences.Clear();
                p.IsLocal = false;
                p.RosterNickname = null;
                p.RosterGroups = null;
            }
            // going offline is not people leaving
            m_disconnecting = true;
            // The finally resets the flag even if an event handler throws.
            try
            {
                SyncAll();
            }
            finally
            {
                m_disconnecting = false;
            }
        }

        private void m_client_OnPresence(object sender, Presence pres)
        {
            JID from = pres.From;
            // Presences without a user part, such as from the server itself, are not people.
            if (from == null || from.User == null)
                return;

            // Takes the first QuaderiaPresence child, if any.
            QuaderiaPresence quaderia = null;
            foreach (XmlNode child in pres.ChildNodes)
            {
                quaderia = child as QuaderiaPresence;
                if (quaderia != null)
                    break;
            }

            // Presences are keyed by full JID, so each resource of one person counts separately.
            Person p = GetPerson(from);
            switch (pres.Type)
            {
                case PresenceType.available:
                    p.Presences[from.ToString()] = pres;
                    // An available presence without the local mark leaves IsLocal as it was.
                    if (quaderia != null && quaderia.Local)
                        p.IsLocal = true;
                    break;
                case PresenceType.unavailable:
                    p.Presences.Remove(from.ToString());
                    // A peer leaving the local network sends unavailable, marked local or not.
                    if (quaderia == null || quaderia.Local)
                        p.IsLocal = false;
                    break;
                // Other presence types (subscriptions, errors) change nothing and do not sync.
                default:
                    return;
            }
            Sync(p);
        }

        private void m_rosterManager_OnRosterItem(object sender, Item ri)
        {
            JID jid = ri.JID;
            if (jid == null || jid.User == null)
                return;
            Person p = GetPerson(jid);
            // A remove push takes the person out of the roster; Sync then drops their nodes unless
            // they are near or a friend.
            if (ri.Subscription == Subscription.remove)
            {
                p.RosterNickname = null;
                p.RosterGroups = null;
            }
            else
            {
                p.RosterNickname = ri.Nickname;
                p.RosterGroups = new List<string>();
                foreach (Group g in ri.GetGroups())
                {
                    // Empty and repeated group names are skipped, so each group gets one node per
                    // person.
                    if (g.GroupName != null && g.GroupName != "" && !p.RosterGroups.Contains(g.GroupName))
                        p.RosterGroups.Add(g.GroupName);
                }
            }
            Sync(p);
        }

        #endregion

        #region Facebook

        /// <summary>
        /// The uid of an fa_&lt;uid&gt; JID, else null.
        /// </summary>
        private static string FacebookUid(JID jid)
        {
            string user = jid.User;
            // Examples: "fa_12345" gives "12345", "FA_7" gives "7", and "fa_" or "fa_12a" gives
            // null.
            if (user == null || !user.StartsWith(FACEBOOK_JID_PREFIX, StringComparison.OrdinalIgnoreCase) || user.Length == FACEBOOK_JID_PREFIX.Length)
                return null;
            string uid = user.Substring(FACEBOOK_JID_PREFIX.Length);
            foreach (char c in uid)
            {
                if (c < '0' || c > '9')
                    return null;
            }
            return uid;
        }

        private List<string> ShownUids()
        {
            List<string> uids = new List<string>();
            foreach (Person p in m_people.Values)
            {
                string uid = FacebookUid(p.JID);
                // Only people with a node on screen, or the user, count as shown.
                if (uid != null && (p.Nodes.Count > 0 || p.JID == m_self))
                    uids.Add(uid);
            }
            return uids;
        }

        /// <summary>
        /// Network only, no tree: the friends (when withFriends) and the profiles of uids, the
        /// user and the friends.
        /// </summary>
        private void FetchFromFacebook(bool withFriends, List<string> uids, out UserIDList friends, out UserList users)
        {
            // A network call that can throw; nothing is caught here.
            friends = withFriends ? m_facebookClient.Friends_Get() : null;
            UserIDList wanted = new UserIDList();
            HashSet<string> seen = new HashSet<string>();
            List<string> all = new List<string>();
            // The user's own uid comes first, so their profile is always requested when there is a
            // session.
            if (m_facebookClient.Session != null && m_facebookClient.Session.UserID != null)
                all.Add(m_facebookClient.Session.UserID);
            if (friends != null)
                all.AddRange(friends.GetEnumerator());
            if (uids != null)
                all.AddRange(uids);
            // The HashSet drops uids found more than once, so each is asked for once per call.
            foreach (string uid in all)
            {
                if (seen.Add(uid))
                    wanted.AddUser(uid);
            }

            UserFieldList fields = new UserFieldList();
            fields.Enable(UserField.NAME);
            fields.Enable(UserField.FIRST_NAME);
            fields.Enable(UserField.GENDER);
            fields.Enable(UserField.PIC);
            fields.Enable(UserField.AFFILIATIONS);
            // With nothing wanted no call is made and users stays null.
            users = (wanted.Count > 0) ? m_facebookClient.Users_GetInfo(wanted, fields) : null;
        }

        /// <summary>
        /// UI thread: takes the fetched friends (when not null) and profiles into the tree.
        /// </summary>
        private void ApplyFacebook(UserIDList friends, UserList users)
        {
            if (users != null)
            {
                foreach (User user in users.GetEnumerator())
                    m_facebookUsers[user.UserID] = user;
            }
            if (friends != null)
            {
                // The new set replaces the old, so a friend who is gone loses the unfiled node in
                // the SyncAll below unless the roster keeps them.
                m_friendUids = new HashSet<string>(friends.GetEnumerator());
                if (m_self != null)
                {
                    // People for new friends are made only while logged in; before that,
                    // AfterAuthenticate makes them from this set.
                    foreach (string uid in m_friendUids)
                        GetPerson(ConstructJIDFromFacebook(uid));
                }
            }
            // Refreshes every person, since names, images and friend flags can all change.
            SyncAll();
        }

        /// <summary>
        /// Fetches on a pool thread and applies on the tree's thread; errors are left to the
        /// poller's next refresh.
        /// </summary>
        private void FetchFromFacebookInBackground(bool withFriends, List<string> uids)
        {
            // BeginInvoke needs the tree's window handle.
            if (m_facebookClient == null || !this.IsHandleCreated)
                return;
            if (uids != null)
            {
                // m_askedUids.Add is false for uids already asked, so these are dropped and the
                // rest recorded. Example: [1, 2] with 1 asked becomes [2], and 2 is now recorded.
                uids.RemoveAll(delegate(string uid) { return !m_askedUids.Add(uid); });
                // With nothing left to ask and no friends wanted there is no work.
                if (uids.Count == 0 && !withFriends)
                    return;
            }
            ThreadPool.QueueUserWorkItem(delegate(object state)
            {
                UserIDList friends = null;
                UserList users = null;
                // If Friends_Get succeeds and Users_GetInfo throws, friends is already set through
                // the out parameter and is still applied.
                try
                {
                    FetchFromFacebook(withFriends, uids, out friends, out users);
                }
                catch (Exception)
                {
                }
                if (friends == null && users == null)
                    return;
                try
                {
                    // BeginInvoke throws InvalidOperationException once the tree's handle is gone.
                    this.BeginInvoke(new MethodInvoker(delegate { ApplyFacebook(friends, users); }));
                }
                catch (InvalidOperationException)
                {
                    // the tree is gone
                }
            });
        }

        #endregion

        #region Tree upkeep

        private Person GetPerson(JID jid)
        {
            // The stored JID keeps the letter case of the first JID seen for that key.
            string key = jid.Bare.ToLowerInvariant();
            Person p;
            if (!m_people.TryGetValue(key, out p))
            {
                p = new Person();
                p.JID = new JID(jid.User, jid.Server, null);
                m_people[key] = p;
            }
            return p;
        }

        /// <summary>
        /// Unlike GetPerson, this never creates a Person.
        /// </summary>
        private Person FindPerson(ItemNode item)
        {
            Person p;
            if (item == null || !m_people.TryGetValue(item.JID.Bare.ToLowerInvariant(), out p))
                return null;
            return p;
        }

        private void SyncAll()
        {
            // Iterates a copy because Sync can remove people from m_people.
            foreach (Person p in new List<Person>(m_people.Values))
                Sync(p);
        }

        /// <summary>
        /// The person's image: the show of their highest-priority available presence.
        /// </summary>
        private static int ImageFor(Person p)
        {
            Presence best = null;
            foreach (Presence pres in p.Presences.Values)
            {
                // On equal priority the first presence found wins. Example: priority 5 away and
                // priority 10 dnd give IMAGE_BUSY.
                if (best == null || pres.IntPriority > best.IntPriority)
                    best = pres;
            }
            if (best == null)
                return IMAGE_OFFLINE;
            switch (best.Show)
            {
                case "away": return IMAGE_AWAY;
                case "xa": return IMAGE_EXTENDED_AWAY;
                case "dnd": return IMAGE_BUSY;
                case "chat": return IMAGE_CHAT;
                // No show, or an unknown one, means plain online.
                default: return IMAGE_ONLINE;
            }
        }

        /// <summary>
        /// The groups the person is shown in: null stands for the top level (the user).
        /// </summary>
        private List<GroupNode> WantedGroups(Person p, bool isSelf, bool isFriend)
        {
            // Example: a near person in roster group Work gets [near, Work]; a near person in the
            // roster without groups gets [near, Friends]; a stranger who is neither near nor a
            // friend gets none.
            List<GroupNode> groups = new List<GroupNode>();
            if (m_self == null)
                return groups;
            if (isSelf)
            {
                groups.Add(null);
                return groups;
            }
            if (p.IsLocal)
                groups.Add(FindOrAddGroup(NEAR_GROUP_NAME, false, true));
            if (p.InRoster && p.RosterGroups.Count > 0)
            {
                foreach (string name in p.RosterGroups)
                    groups.Add(FindOrAddGroup(name, false, false));
            }
            else if (p.InRoster || isFriend)
                groups.Add(FindOrAddGroup(UNFILED_GROUP_NAME, true, false));
            return groups;
        }

        /// <summary>
        /// Brings the person's nodes in line with what is known of them and raises the events.
        /// </summary>
        private void Sync(Person p)
        {
            string uid = FacebookUid(p.JID);
            User user = null;
            if (uid != null)
                m_facebookUsers.TryGetValue(uid, out user);
            bool isSelf = (m_self != null && p.JID == m_self);
            bool isFriend = (uid != null && m_friendUids.Contains(uid));
            string nickname = p.RosterNickname;
            // Name order: roster nickname, then Facebook name, then the JID's user part.
            if (nickname == null || nickname == "")
                nickname = (user != null && user.Name != "") ? user.Name : p.JID.User;
            int image = ImageFor(p);

            // All nodes share the person's flags, so the first node gives the state before this
            // sync.
            ItemNode before = (p.Nodes.Count > 0) ? p.Nodes[0] : null;
            bool wasLocal = (before != null && before.IsLocal);
            bool wasFriend = (before != null && before.IsFriend);
            bool wasFriendNear = (before != null && before.IsLocal && before.IsFriend && before.FacebookUser != null);

            this.BeginUpdate();
            List<GroupNode> wanted = WantedGroups(p, isSelf, isFriend);
            ItemNode removed = null;
            // Each kept node removes its group from wanted, so the groups left over are the ones
            // needing a new node. The user's node has a null parent, matching the null in wanted.
            foreach (ItemNode node in p.Nodes.ToArray())
            {
                GroupNode parent = node.Parent as GroupNode;
                if (wanted.Contains(parent))
                {
                    wanted.Remove(parent);
                    continue;
                }
                node.Remove();
                p.Nodes.Remove(node);
                removed = node;
                // A group left with no people is removed from the tree.
                if (parent != null && parent.Nodes.Count == 0)
                    parent.Remove();
            }
            bool added = false;
            foreach (GroupNode group in wanted)
            {
                ItemNode node = new ItemNode(p.JID);
                node.Update(nickname, p.IsLocal, isSelf, isFriend, user, image);
                // The user's node goes first at the top level, above every group.
                if (group == null)
                    this.Nodes.Insert(0, node);
                else
                {
                    InsertSorted(group.Nodes, node);
                    group.Expand();
                }
                p.Nodes.Add(node);
                added = true;
            }
            bool modified = false;
            // New nodes were updated already, so only older nodes can report a change here.
            foreach (ItemNode node in p.Nodes)
            {
                string oldText = node.Text;
                if (node.Update(nickname, p.IsLocal, isSelf, isFriend, user, image))
                    modified = true;
                // A changed name means a new sort position; the node is moved and its selection
                // restored.
                if (oldText != node.Text && node.Parent != null)
                {
                    TreeNodeCollection siblings = node.Parent.Nodes;
                    bool selected = (this.SelectedNode == node);
                    node.Remove();
                    InsertSorted(siblings, node);
                    if (selected)
                        this.SelectedNode = node;
                }
            }
            // The removed node gets the current state so OnItemNodeRemoved handlers see up-to-date
            // flags.
            if (removed != null)
                removed.Update(nickname, p.IsLocal, isSelf, isFriend, user, image);
            this.EndUpdate();

            // Drops the Person once nothing ties them to the tree, the presences or the roster.
            if (p.Nodes.Count == 0 && p.Presences.Count == 0 && !p.InRoster && !isSelf)
                m_people.Remove(p.JID.Bare.ToLowerInvariant());

            // m_askedUids makes the background fetch happen at most once per uid.
            if (uid != null && user == null && p.Nodes.Count > 0)
                FetchFromFacebookInBackground(false, new List<string>(new string[] { uid }));

            // One event per person: added when the first node appears, removed when the last goes,
            // otherwise modified.
            ItemNode node0 = (p.Nodes.Count > 0) ? p.Nodes[0] : removed;
            if (before == null && p.Nodes.Count > 0)
                Raise(OnItemNodeAdded, node0);
            else if (before != null && p.Nodes.Count == 0)
                Raise(OnItemNodeRemoved, node0);
            else if (before != null && (modified || added || removed != null))
                Raise(OnItemNodeModified, node0);

            // During a disconnect nobody has left the area; with no node at all there is nothing
            // to report.
            if (m_disconnecting || node0 == null)
                return;
            // Also fires for a near friend whose profile arrives later, since wasFriendNear needed
            // a profile.
            if (!wasFriendNear && p.Nodes.Count > 0 && p.IsLocal && isFriend && user != null)
                Raise(OnFriendAroundAdded, node0);
            // Friend or not is judged by the state before this sync.
            if (wasLocal && !p.IsLocal)
                Raise(wasFriend ? OnFriendAroundRemoved : OnOtherAroundRemoved, node0);
        }

        /// <summary>
        /// Group order: people near, the roster groups by name, the unfiled group.
        /// </summary>
        private GroupNode FindOrAddGroup(string name, bool isUnfiled, bool isNear)
        {
            // Scans from the end; insertAt ends at the first group that sorts after the new one.
            // Example: [near, Home, Work, Friends] plus Office inserts before Work. The user's
            // node is skipped, and with no later group the new one goes last.
            int insertAt = this.Nodes.Count;
            for (int i = this.Nodes.Count - 1; i >= 0; i--)
            {
                GroupNode g = this.Nodes[i] as GroupNode;
                if (g == null)
                    continue;
                if (g.GroupName == name && g.IsUnfiled == isUnfiled && g.IsNear == isNear)
                    return g;
                if (CompareGroups(isUnfiled, isNear, name, g) < 0)
                    insertAt = i;
            }
            GroupNode group = new GroupNode(name, isUnfiled, isNear);
            this.Nodes.Insert(insertAt, group);
            return group;
        }

        private static int CompareGroups(bool isUnfiled, bool isNear, string name, GroupNode g)
        {
            // Rank 0 is near, 1 a roster group, 2 unfiled; names only order groups of equal rank.
            int rank = isNear ? 0 : (isUnfiled ? 2 : 1);
            int gRank = g.IsNear ? 0 : (g.IsUnfiled ? 2 : 1);
            if (rank != gRank)
                return rank - gRank;
            return string.Compare(name, g.GroupName, StringComparison.CurrentCultureIgnoreCase);
        }

        private static void InsertSorted(TreeNodeCollection nodes, TreeNode node)
        {
            int i = 0;
            // Equal texts are passed over, so a new node goes after its equals.
            while (i < nodes.Count && string.Compare(nodes[i].Text, node.Text, StringComparison.CurrentCultureIgnoreCase) <= 0)
                i++;
            nodes.Insert(i, node);
        }

        private void SendRosterItem(Person p, string nickname, List<string> groups)
        {
            if (m_rosterManager == null || m_client == null || !m_client.IsAuthenticated)
                return;
            // An empty nickname is sent as none.
            m_rosterManager.Add(p.JID, (nickname == "") ? null : nickname, groups.ToArray());
        }

        private void Raise(RosterTreeNodeHandler handler, ItemNode node)
        {
            // Does nothing when no handler is attached.
            if (handler != null)
                handler(this, node);
        }

        #endregion
    }
}
