/*
 * Shows a summary of one roster contact's Facebook profile (picture, name, networks) beside a
 * column of action links. Init stores the main window, parent tabs and roster node, takes the
 * Facebook client from the main window and the user from the node, then calls RefreshFields to
 * fill in labels, link text and visibility. Every click handler returns at once while the node or
 * user is null. Otherwise it either calls one of the client's External_ methods with the user's
 * id, or asks the main window to switch mode and open a tab for the node's JID. On your own node,
 * several links redirect to other actions.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Quaderia.Gui;
using ItemNode = Quaderia.Gui.RosterTreeEx.ItemNode;
using jabber.client;
using facebook;

namespace Quaderia.Client
{
    public partial class ProfileSummControl : UserControl {
        /// <summary>
        /// Opened in a browser by the poke link when the profile shown is your own.
        /// </summary>
        public static string FACEBOOK_QUADERIA_GROUP_URL = "http://community.example/group.php?gid=1234567890";
        public static string FACEBOOK_INVITE_FRIENDS_URL = "http://community.example/editgroup.php?members&gid=1234567890";

        /// <summary>
        /// Main window; supplies the Facebook client and opens mode tabs for a peer.
        /// </summary>
        Main m_parent;

        ProfileTabsControl m_parentTabs;

        /// <summary>
        /// Roster node whose IsSelf, IsFriend and IsLocal flags choose link labels, visibility and
        /// handler branches.
        /// </summary>
        ItemNode m_node;

        /// <summary>
        /// Both are set only in Init; until then every handler does nothing.
        /// </summary>
        FacebookRestClient m_facebookClient;
        User m_user;

        public ProfileSummControl() {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before the control shows any data. parent and node are dereferenced
        /// immediately, so neither may be null.
        /// </summary>
        public void Init(Main parent, ProfileTabsControl parentTabs, ItemNode node) {
            m_parent = parent;
            m_parentTabs = parentTabs;
            m_node = node;
            m_facebookClient = m_parent.FacebookClient;
            m_user = node.FacebookUser;

            RefreshFields();
        }

        public ItemNode Node {
            get { return m_node; }
        }

        public facebook.User FacebookUser
        {
            get { return m_user; }
        }

        /// <summary>
        /// For your own profile, three links are relabelled: chat becomes "View Profile", quick
        /// break becomes "View Friends" and poke becomes "Quaderia Group". The click handlers branch
        /// on IsSelf in the same way, so labels and actions must change together.
        /// </summary>
        private void RefreshFields() {
            // Before Init, or for a node without a Facebook user, the designer's default text
            // stays in place.
            if (this.m_node == null || this.m_user == null) { return; }
            if (m_node.IsSelf) {
                this.m_chat.Text = "View Profile";
                this.m_quickBreak.Text = "View Friends";
                this.m_poke.Text = "Quaderia Group";
            } else {
                // The first name is used only for friends; anyone else gets a pronoun.
                string friendName = m_user.FirstName; // Get them to be their first name
                // Example: a male non-friend gets "Poke Him!"; a friend with an empty first name
                // and a gender that is neither MALE nor FEMALE ends up null here and falls through
                // to "Them".
                if (!m_node.IsFriend || friendName == null || friendName == "") {
                    friendName = null;
                    if (m_user.Gender == GenderType.MALE) {
                        friendName = "Him";
                    }
                    if (m_user.Gender == GenderType.FEMALE) {
                        friendName = "Her";
                    }
                }
                if (friendName == null || friendName == "") {
                    friendName = "Them";
                }

                this.m_poke.Text = "Poke " + friendName + "!";
            }
            // The music and files links appear only for local nodes.
            this.m_viewMusic.Visible = m_node.IsLocal;
            this.m_viewFiles.Visible = m_node.IsLocal;

            // The add/remove link is shown only for people who are neither you nor a friend, and
            // then always reads "Add Friend".
            if (m_node.IsSelf) {
                this.m_addRemoveFriend.Visible = false;
            } else if (m_node.IsFriend) {
                this.m_addRemoveFriend.Visible = false;
            } else {
                this.m_addRemoveFriend.Visible = true;
                this.m_addRemoveFriend.Text = "Add Friend";
            }

            // Assigning only when the value differs avoids reloading the same picture on each
            // refresh.
            if (this.m_picture.ImageLocation != this.m_user.Pic) {
                this.m_picture.ImageLocation = this.m_user.Pic;
            }
            if (this.m_name.Text != this.m_user.Name) {
                this.m_name.Text = this.m_user.Name;
            }
            // Each affiliation becomes one line. College and high school entries get " Alum" when
            // the status starts with "alum" in any case, and a two-digit year when the year has
            // exactly four characters. For example, "State U", "Alumni", "2004" gives "State U
            // Alum '04".
            StringBuilder networks = new StringBuilder();
            foreach (Affiliation affilication in m_user.Affiliations.GetEnumerator()) {
                networks.Append(affilication.Name);
                if (affilication.Type == AffiliationType.COLLEGE || affilication.Type == AffiliationType.HIGHSCHOOL) {
                    if (affilication.Status != null && affilication.Status.ToLowerInvariant().StartsWith("alum")) {
                        networks.AppendFormat(" Alum");
                    }
                    if (affilication.Year != null && affilication.Year.Length == 4) {
                        networks.AppendFormat(" '{0}", affilication.Year.Substring(2));
                    }
                }
                networks.AppendLine();
            }
            this.m_networks.Text = networks.ToString();
        }

        private void m_name_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            if (this.m_node == null || this.m_user == null) { return; }
            this.m_facebookClient.External_ViewProfile(m_user.UserID);
        }

        private void m_picture_Click(object sender, EventArgs e) {
            if (this.m_node == null || this.m_user == null) { return; }
            this.m_facebookClient.External_ViewProfile(m_user.UserID);
        }

        /// <summary>
        /// On your own profile this opens your profile instead of a chat.
        /// </summary>
        private void m_chat_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            if (this.m_node == null || this.m_user == null) { return; }
            if (m_node.IsSelf) {
                m_name_LinkClicked(sender, e);
                return;
            }

            this.m_parent.SwitchToModeAndOpenTabForPeer(QuaderiaMode.chat, m_node.JID);
        }

        private void m_quickBreak_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            if (this.m_node == null || this.m_user == null) { return; }
            if (m_node.IsSelf) {
                m_viewFriends_LinkClicked(sender, e);
                return;
            }

            // The returned tab is used only if it is a ChatControl; it then focuses the quick
            // break button and opens its drop-down.
            ChatControl chat = this.m_parent.SwitchToModeAndOpenTabForPeer(QuaderiaMode.chat, m_node.JID) as ChatControl;
            if (chat != null) {
                chat.QuickBreakButton.Select();
                chat.QuickBreakButton.ShowDropDown();
            }
        }

        /// <summary>
        /// Your own profile opens the group page in a browser; anyone else is poked through the
        /// client.
        /// </summary>
        private void m_poke_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            if (this.m_node == null || this.m_user == null) { return; }
            if (m_node.IsSelf) {
                FacebookUtils.LaunchBrowser(FACEBOOK_QUADERIA_GROUP_URL);
                return;
            }

            this.m_facebookClient.External_PokeUser(this.m_user.UserID);
        }

        private void m_viewFriends_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            if (this.m_node == null || this.m_user == null) { return; }
            this.m_facebookClient.External_ViewFriends(this.m_user.UserID);
        }

        private void m_viewMusic_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            if (this.m_node == null || this.m_user == null) { return; }
            this.m_parent.SwitchToModeAndOpenTabForPeer(QuaderiaMode.music, m_node.JID);
        }

        private void m_viewFiles_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            if (this.m_node == null || this.m_user == null) { return; }
            this.m_parent.SwitchToModeAndOpenTabForPeer(QuaderiaMode.files, m_node.JID);
        }

        /// <summary>
        /// Branches on the node's friend status at the time of the click.
        /// </summary>
        private void m_addRemoveFriend_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            if (this.m_node == null || this.m_user == null) { return; }
            if (m_node.IsFriend) {
                this.m_facebookClient.External_RemoveFriend(this.m_user.UserID);
            } else {
                this.m_facebookClient.External_AddFriend(this.m_user.UserID);
            }
        }

        /// <summary>
        /// Whenever the selection changes in the read-only networks box, focus moves to the name
        /// link.
        /// </summary>
        private void m_networks_SelectionChanged(object sender, EventArgs e) {
            m_name.Select();
        }
    }
}
