/*
 * Shows roster peers as profile summaries in one flow panel on an "Everyone" tab, grouped under
 * three header labels. Init stores the Main parent and subscribes to its client's authenticate and
 * disconnect events and its roster's item events. Authenticate adds the labels, and disconnect
 * empties the panel and disposes the summaries. Roster add and modify share one handler: it finds
 * a summary by bare JID, creates it if missing, and moves it by child index into its section. Self
 * goes first, then local friends, other local peers, and everyone else after "Friends".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Quaderia.Gui;


namespace Quaderia.Client
{
    public class ProfileTabsControl : UserControl
    {
        /// <summary>
        /// Set by Init and read by every handler for Client, Roster and FacebookClient; null until
        /// Init runs.
        /// </summary>
        private Main m_parent;

        public ProfileTabsControl()
        {
            InitializeComponent();
            // Drops the three section labels the designer added; they are re-added on
            // authenticate, so an unauthenticated panel stays empty.
            this.m_everyPanel.Controls.Clear();
        }

        //call this
        public void Init(Main parent)
        {
            // Must run before any client or roster event arrives, since the handlers dereference
            // m_parent.
            m_parent = parent;
            this.m_parent.Client.OnDisconnect += new bedrock.ObjectHandler(m_client_OnDisconnect);
            this.m_parent.Client.OnAuthenticate += new bedrock.ObjectHandler(m_client_OnAuthenticate);
            this.m_parent.Roster.OnItemNodeAdded += new RosterTreeNodeHandler(m_roster_OnItemNodeAdded);
            this.m_parent.Roster.OnItemNodeModified += new RosterTreeNodeHandler(m_roster_OnItemNodeModified);
            this.m_parent.Roster.OnItemNodeRemoved += new RosterTreeNodeHandler(m_roster_OnItemNodeRemoved);
        }

        /// <summary>
        /// Forwards to the tab control's own ImageList, so nothing is stored on this control.
        /// </summary>
        [Category("Misc"),
        Description("An ImageList for tabs with two values in it - tab at 0 and tab-selected at 1.")]
        public ImageList ImageList
        {
            get { return this.m_tabs.ImageList; }
            set { this.m_tabs.ImageList = value; }
        }

        /// <summary>
        /// Returns the panel whether or not the tab is switched, so a caller can get it without
        /// changing the visible tab.
        /// </summary>
        public FlowLayoutPanel SelectEveryoneTab(bool switchToTab)
        {
            if (switchToTab)
            {
                this.m_tabs.SelectTab(this.m_everyTab);
            }
            return this.m_everyPanel;
        }

        /// <summary>
        /// Only looks up summaries that already exist; they are created by the roster handlers.
        /// </summary>
        public ProfileSummControl FindOrGenerateTabForPeer(jabber.JID peerJID, string peerDisplay, bool switchToTab)
        {
            // Summaries are named by bare JID (see m_roster_OnItemNodeModified), so every resource
            // of one peer maps to the same control.
            Control[] foundTabs = this.m_everyPanel.Controls.Find(peerJID.Bare, false);
            // Opens the profile of the first summary that has a Facebook user and returns it;
            // returns null when there is none.
            foreach (Control c in foundTabs)
            {
                ProfileSummControl result = c as ProfileSummControl;
                if ( (result != null) && (result.FacebookUser != null))
                {
                    // Hands the summary's Facebook user id to the parent's Facebook client to show
                    // that profile.
                    this.m_parent.FacebookClient.External_ViewProfile(result.FacebookUser.UserID);
                    return result;
                }
            }
            return null;
        }

        void m_client_OnDisconnect(object sender)
        {
            // This also removes the section labels, which m_client_OnAuthenticate adds back; the
            // summaries are disposed.
            Control[] shown = new Control[this.m_everyPanel.Controls.Count];
            // The children are copied first because Clear empties the collection and the summaries
            // still have to be reached to dispose them; the labels are not disposed, so
            // authenticate can add them again.
            this.m_everyPanel.Controls.CopyTo(shown, 0);
            this.m_everyPanel.Controls.Clear();
            foreach (Control c in shown)
                if (c is ProfileSummControl)
                    c.Dispose();
        }

        void m_client_OnAuthenticate(object sender)
        {
            // The add order sets the section boundaries that m_roster_OnItemNodeModified reads:
            // friends near, others near, then friends.
            this.m_everyPanel.Controls.Add(m_friendsAroundLabel);
            this.m_everyPanel.Controls.Add(m_othersAroundLabel);
            this.m_everyPanel.Controls.Add(m_friendsLabel);
        }

        void m_roster_OnItemNodeAdded(object sender, RosterTreeEx.ItemNode node)
        {
            // Modified creates the summary when it is missing, so add needs no separate path.
            m_roster_OnItemNodeModified(sender, node);
        }

        /// <summary>
        /// Section membership comes from child order alone, with the labels as boundaries. For
        /// example, take the panel [FriendsNear 0, a 1, OthersNear 2, b 3, Friends 4, c 5]: a new
        /// local friend is inserted at 3, fails the 1..1 friends-near range, and moves to index 2,
        /// just before the "Others Near Me" label.
        /// </summary>
        void m_roster_OnItemNodeModified(object sender, RosterTreeEx.ItemNode node)
        {
            // Keying by bare JID means all resources of a peer share and refresh one summary.
            string key = node.JID.Bare;
            // Suspended so that an insert followed by a move lays out only once.
            this.m_everyPanel.SuspendLayout();
            ProfileSummControl control = null;
            // Find with false searches only the panel's direct children, by Name.
            Control[] foundC = this.m_everyPanel.Controls.Find(key, false);
            foreach (Control c in foundC)
            {
                control = c as ProfileSummControl;
                if (control != null)
                {
                    break;
                }
            }
            // Before authenticate the labels are absent, so IndexOf returns -1 and these bounds no
            // longer mark sections.
            int friendsAroundProfilesStartIndex = this.m_everyPanel.Controls.IndexOf(this.m_friendsAroundLabel) + 1;
            int othersAroundLabelIndex = this.m_everyPanel.Controls.IndexOf(this.m_othersAroundLabel);
            int otherProfilesStartIndex = othersAroundLabelIndex + 1;
            int friendsLabelIndex = this.m_everyPanel.Controls.IndexOf(this.m_friendsLabel);
            int friendProfilesStartIndex = friendsLabelIndex + 1;
            // All indices are taken before any insert, so they describe the panel as it was before
            // this call.
            int oosIndex = this.m_everyPanel.Controls.Count;
            if (control == null)
            {
                //add item
                control = new ProfileSummControl();
                control.Anchor = (AnchorStyles.Left | AnchorStyles.Top);
                control.Name = key;
                this.m_everyPanel.Controls.Add(control);
                // A new summary always starts just after the "Others Near Me" label; the range
                // checks below then move it when its section differs.
                this.m_everyPanel.Controls.SetChildIndex(control, otherProfilesStartIndex);
            }
            // Runs for new and existing summaries alike, so every modify event refreshes the
            // summary from the node.
            control.Init(this.m_parent, this, node);
            // Read after any insert, so it is the summary's current position and the ranges below
            // are checked against it.
            int itemIndex = this.m_everyPanel.Controls.GetChildIndex(control);
            if (node.IsSelf)
            {
                if (itemIndex != 0)
                {
                    // Self goes first, and the flow break keeps it alone on the top row.
                    this.m_everyPanel.Controls.SetChildIndex(control, 0);
                    this.m_everyPanel.SetFlowBreak(control, true);
                }

                //don't need to do anything else
            }
            else if (node.IsLocal)
            {
                if (node.IsFriend)
                {
                    // The range is every slot after "Friends Near Me" and before "Others Near Me";
                    // an empty section makes it empty, so the summary is moved.
                    if ((friendsAroundProfilesStartIndex <= itemIndex) && (itemIndex < othersAroundLabelIndex))
                    {
                        //good
                    }
                    else
                    {
                        // Inserting at the label's old index puts the summary just before that
                        // label, at the end of the friends-near section.
                        this.m_everyPanel.Controls.SetChildIndex(control, othersAroundLabelIndex);
                    }
                }
                else
                {
                    // The range is every slot after "Others Near Me" and before "Friends". In the
                    // example panel, a new non-friend local peer is inserted at 3 and already
                    // passes 3 <= 3 < 4.
                    if ((otherProfilesStartIndex <= itemIndex) && (itemIndex < friendsLabelIndex))
                    {
                        //good
                    }
                    else
                    {
                        // Coming from before the "Friends" label, the label moves up one when the
                        // summary is taken out, so the summary goes to the label's new index.
                        this.m_everyPanel.Controls.SetChildIndex(control, itemIndex < friendsLabelIndex ? friendsLabelIndex - 1 : friendsLabelIndex);
                    }
                }
            }
            else
            {
                //oos
                if ((friendProfilesStartIndex <= itemIndex) && (itemIndex < oosIndex))
                {
                    //good
                }
                else
                {
                    // For a newly added summary, oosIndex equals its last index after the add, so
                    // it moves to the end, after the "Friends" label. In the example panel,
                    // oosIndex is 6, and the new summary leaves 3 for 6.
                    this.m_everyPanel.Controls.SetChildIndex(control, oosIndex);
                }
            }
            // Applies the single layout pass for the insert and move made above.
            this.m_everyPanel.ResumeLayout();
        }

        /// <summary>
        /// Summaries are keyed by bare JID, so removing a node for any one resource removes the
        /// peer's shared summary.
        /// </summary>
        void m_roster_OnItemNodeRemoved(object sender, RosterTreeEx.ItemNode node)
        {
            string key = node.JID.Bare;
            Control[] foundC = this.m_everyPanel.Controls.Find(key, false);
            foreach (Control c in foundC)
            {
                if ( c is ProfileSummControl )
                {
                    // Find returns an array, so removing from the panel inside this loop is
                    // allowed.
                    this.m_everyPanel.Controls.Remove(c);
                    // Disposed only after leaving the panel, so the panel never holds a disposed
                    // child.
                    c.Dispose();
                }
            }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer-held components only when called from code; base.Dispose disposes
            // the child controls, including the panel and labels.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProfileTabsControl));
            m_tabs = new Quaderia.Gui.TabControlEx();
            m_everyTab = new System.Windows.Forms.TabPage();
            m_everyPanel = new System.Windows.Forms.FlowLayoutPanel();
            m_friendsAroundLabel = new System.Windows.Forms.Label();
            m_othersAroundLabel = new System.Windows.Forms.Label();
            m_friendsLabel = new System.Windows.Forms.Label();
            m_profileActions = new System.Windows.Forms.ToolStrip();
            m_viewProfileButton = new System.Windows.Forms.ToolStripButton();
            m_chatButton = new System.Windows.Forms.ToolStripButton();
            m_musicButton = new System.Windows.Forms.ToolStripButton();
            m_filesButton = new System.Windows.Forms.ToolStripButton();
            m_tabs.SuspendLayout();
            m_everyTab.SuspendLayout();
            m_everyPanel.SuspendLayout();
            m_profileActions.SuspendLayout();
            SuspendLayout();
            //
            // m_tabs
            //
            m_tabs.CausesValidation = false;
            m_tabs.Controls.Add(m_everyTab);
            m_tabs.Dock = System.Windows.Forms.DockStyle.Fill;
            m_tabs.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            m_tabs.Location = new System.Drawing.Point(0, 0);
            m_tabs.Name = "m_tabs";
            m_tabs.SelectedIndex = 0;
            m_tabs.Size = new System.Drawing.Size(550, 370);
            m_tabs.TabIndex = 4;
            //
            // m_everyTab
            //
            m_everyTab.Controls.Add(m_everyPanel);
            m_everyTab.Controls.Add(m_profileActions);
            m_everyTab.Location = new System.Drawing.Point(4, 22);
            m_everyTab.Name = "m_everyTab";
            m_everyTab.RightToLeft = System.Windows.Forms.RightToLeft.No;
            m_everyTab.Size = new System.Drawing.Size(542, 344);
            m_everyTab.TabIndex = 0;
            m_everyTab.Text = "Everyone";
            m_everyTab.UseVisualStyleBackColor = true;
            //
            // m_everyPanel
            //
            m_everyPanel.AutoScroll = true;
            m_everyPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            m_everyPanel.BackColor = System.Drawing.Color.White;
            m_everyPanel.Controls.Add(m_friendsAroundLabel);
            m_everyPanel.Controls.Add(m_othersAroundLabel);
            m_everyPanel.Controls.Add(m_friendsLabel);
            m_everyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            m_everyPanel.Location = new System.Drawing.Point(0, 0);
            m_everyPanel.Name = "m_everyPanel";
            m_everyPanel.Size = new System.Drawing.Size(542, 344);
            m_everyPanel.TabIndex = 15;
            //
            // m_friendsAroundLabel
            //
            m_friendsAroundLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            m_everyPanel.SetFlowBreak(m_friendsAroundLabel, true);
            m_friendsAroundLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_friendsAroundLabel.Location = new System.Drawing.Point(6, 0);
            m_friendsAroundLabel.Margin = new System.Windows.Forms.Padding(6, 0, 3, 0);
            m_friendsAroundLabel.Name = "m_friendsAroundLabel";
            m_friendsAroundLabel.Size = new System.Drawing.Size(497, 24);
            m_friendsAroundLabel.TabIndex = 0;
            m_friendsAroundLabel.Text = "Friends Near Me";
            //
            // m_othersAroundLabel
            //
            m_othersAroundLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            m_everyPanel.SetFlowBreak(m_othersAroundLabel, true);
            m_othersAroundLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_othersAroundLabel.Location = new System.Drawing.Point(6, 24);
            m_othersAroundLabel.Margin = new System.Windows.Forms.Padding(6, 0, 3, 0);
            m_othersAroundLabel.Name = "m_othersAroundLabel";
            m_othersAroundLabel.Size = new System.Drawing.Size(497, 24);
            m_othersAroundLabel.TabIndex = 1;
            m_othersAroundLabel.Text = "Others Near Me";
            //
            // m_friendsLabel
            //
            m_friendsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            m_everyPanel.SetFlowBreak(m_friendsLabel, true);
            m_friendsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_friendsLabel.Location = new System.Drawing.Point(6, 48);
            m_friendsLabel.Margin = new System.Windows.Forms.Padding(6, 0, 3, 0);
            m_friendsLabel.Name = "m_friendsLabel";
            m_friendsLabel.Size = new System.Drawing.Size(497, 24);
            m_friendsLabel.TabIndex = 2;
            m_friendsLabel.Text = "Friends";
            //
            // m_profileActions
            //
            m_profileActions.Dock = System.Windows.Forms.DockStyle.Bottom;
            m_profileActions.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            m_profileActions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { m_viewProfileButton, m_chatButton, m_musicButton, m_filesButton });
            m_profileActions.Location = new System.Drawing.Point(0, 308);
            m_profileActions.Name = "m_profileActions";
            m_profileActions.Size = new System.Drawing.Size(542, 36);
            m_profileActions.TabIndex = 14;
            m_profileActions.Visible = false;
            //
            // m_viewProfileButton
            //
            m_viewProfileButton.Image = ((System.Drawing.Image)(resources.GetObject("m_viewProfileButton.Image")));
            m_viewProfileButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            m_viewProfileButton.Name = "m_viewProfileButton";
            m_viewProfileButton.Size = new System.Drawing.Size(66, 33);
            m_viewProfileButton.Text = "View Profile";
            m_viewProfileButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            //
            // m_chatButton
            //
            m_chatButton.Image = ((System.Drawing.Image)(resources.GetObject("m_chatButton.Image")));
            m_chatButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            m_chatButton.Name = "m_chatButton";
            m_chatButton.Size = new System.Drawing.Size(34, 33);
            m_chatButton.Text = "Chat";
            m_chatButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            //
            // m_musicButton
            //
            m_musicButton.Image = ((System.Drawing.Image)(resources.GetObject("m_musicButton.Image")));
            m_musicButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            m_musicButton.Name = "m_musicButton";
            m_musicButton.Size = new System.Drawing.Size(62, 33);
            m_musicButton.Text = "View Music";
            m_musicButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            //
            // m_filesButton
            //
            m_filesButton.Image = ((System.Drawing.Image)(resources.GetObject("m_filesButton.Image")));
            m_filesButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            m_filesButton.Name = "m_filesButton";
            m_filesButton.Size = new System.Drawing.Size(57, 33);
            m_filesButton.Text = "View Files";
            m_filesButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            //
            // ProfileTabsControl
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(m_tabs);
            Name = "ProfileTabsControl";
            Size = new System.Drawing.Size(550, 370);
            m_tabs.ResumeLayout(false);
            m_everyTab.ResumeLayout(false);
            m_everyTab.PerformLayout();
            m_everyPanel.ResumeLayout(false);
            m_profileActions.ResumeLayout(false);
            m_profileActions.PerformLayout();
            ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Tab control holding the single "Everyone" tab; it owner-draws its tabs.
        /// </summary>
        private Quaderia.Gui.TabControlEx m_tabs;
        private System.Windows.Forms.TabPage m_everyTab;
        /// <summary>
        /// Hidden toolstrip docked at the bottom of the "Everyone" tab, holding the four action
        /// buttons.
        /// </summary>
        private System.Windows.Forms.ToolStrip m_profileActions;
        private System.Windows.Forms.ToolStripButton m_viewProfileButton;
        private System.Windows.Forms.ToolStripButton m_chatButton;
        private System.Windows.Forms.ToolStripButton m_musicButton;
        private System.Windows.Forms.ToolStripButton m_filesButton;
        /// <summary>
        /// The panel whose child order is the display order: self, the three labels with their
        /// sections, and the summaries.
        /// </summary>
        private System.Windows.Forms.FlowLayoutPanel m_everyPanel;
        /// <summary>
        /// The three labels are kept as fields so authenticate can add the same instances again
        /// after disconnect has cleared them.
        /// </summary>
        private System.Windows.Forms.Label m_friendsAroundLabel;
        private System.Windows.Forms.Label m_othersAroundLabel;
        private System.Windows.Forms.Label m_friendsLabel;

        #endregion
    }
}
