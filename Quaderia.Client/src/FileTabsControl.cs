/*
 * Shows a file-sharing panel: a tab strip of shared-file lists above a grid of running downloads,
 * with a toolbar for starting downloads and opening the download folder. Presences that report a
 * new shared-files hash trigger a "list-files" command to that peer. Result IQs update one of two
 * per-peer result lists and rebind the FileControls that show them. Search sends a "search-files"
 * command whose target depends on which tab was open before the search. Selected file rows become
 * WebClient downloads, tracked both in a URL-keyed dictionary and in a grid row that the callbacks
 * update. Init must run after construction and before any other member.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Drawing;
using System.Windows.Forms;

using System.Collections.Generic;

using jabber;
using jabber.client;
using jabber.connection;
using jabber.protocol.x;
using jabber.protocol.client;
using jabber.protocol.iq;
using Quaderia.Gui;

namespace Quaderia.Client
{
    /// <summary>
    /// Each file tab holds a FileControl as its only child. Tabs are told apart by their Name: peer
    /// tabs store the bare JID there, while the three fixed tabs use their own field references.
    /// </summary>
    public class FileTabsControl : UserControl
    {
        private IContainer components;
        private DataGridView m_downloadsGrid;
        /// <summary>
        /// These five columns become grid columns 0 to 4 in the order they are added: name,
        /// percent, cancel button, hidden URL and hidden local path. Their position, not their
        /// names, is what the cell indexes in the code below rely on.
        /// </summary>
        private DataGridViewTextBoxColumn Column4;
        private DataGridViewTextBoxColumn Column6;
        private DataGridViewButtonColumn Column7;
        private DataGridViewTextBoxColumn Column8;
        private DataGridViewTextBoxColumn Column3;

        private SplitContainer m_splitContainer;
        private Quaderia.Gui.TabControlEx m_tabs;
        /// <summary>
        /// This fixed tab is bound to the whole m_files list, so it shows every peer's files
        /// together.
        /// </summary>
        private TabPage m_everyTab;
        private Quaderia.Client.FileControl m_everyFile;
        private TabPage m_myTab;
        private Quaderia.Client.FileControl m_myFile;
        private ToolStrip m_fileActions;
        private ToolStripButton m_downloadButton;
        private ToolStripButton m_openButton;
        /// <summary>
        /// This tab is created here but taken out of the strip by the constructor, and Search puts
        /// it back.
        /// </summary>
        private TabPage m_searchTab;
        private FileControl m_searchFile;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed layout. The split container's upper panel holds the tabs and its lower
        /// panel holds the downloads grid, and the toolbar is docked below both. Every container's
        /// layout is suspended first and resumed at the end, so sizes are worked out once, after
        /// all children are in place. The grid refuses user edits, additions and deletions, so its
        /// rows come only from StartDownload.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.m_downloadsGrid = new System.Windows.Forms.DataGridView();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column7 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.Column8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_splitContainer = new System.Windows.Forms.SplitContainer();
            this.m_tabs = new Quaderia.Gui.TabControlEx();
            this.m_everyTab = new System.Windows.Forms.TabPage();
            this.m_everyFile = new Quaderia.Client.FileControl();
            this.m_myTab = new System.Windows.Forms.TabPage();
            this.m_myFile = new Quaderia.Client.FileControl();
            this.m_searchTab = new System.Windows.Forms.TabPage();
            this.m_searchFile = new Quaderia.Client.FileControl();
            this.m_fileActions = new System.Windows.Forms.ToolStrip();
            this.m_downloadButton = new System.Windows.Forms.ToolStripButton();
            this.m_openButton = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.m_downloadsGrid)).BeginInit();
            this.m_splitContainer.Panel1.SuspendLayout();
            this.m_splitContainer.Panel2.SuspendLayout();
            this.m_splitContainer.SuspendLayout();
            this.m_tabs.SuspendLayout();
            this.m_everyTab.SuspendLayout();
            this.m_myTab.SuspendLayout();
            this.m_searchTab.SuspendLayout();
            this.m_fileActions.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_downloadsGrid
            // 
            this.m_downloadsGrid.AllowUserToAddRows = false;
            this.m_downloadsGrid.AllowUserToDeleteRows = false;
            this.m_downloadsGrid.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.PeachPuff;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.Orange;
            this.m_downloadsGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.m_downloadsGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.m_downloadsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_downloadsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {this.Column4,
            this.Column6,
            this.Column7,
            this.Column8,
            this.Column3});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.Orange;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.m_downloadsGrid.DefaultCellStyle = dataGridViewCellStyle2;
            this.m_downloadsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_downloadsGrid.GridColor = System.Drawing.SystemColors.Control;
            this.m_downloadsGrid.Location = new System.Drawing.Point(0, 0);
            this.m_downloadsGrid.MultiSelect = false;
            this.m_downloadsGrid.Name = "m_downloadsGrid";
            this.m_downloadsGrid.ReadOnly = true;
            this.m_downloadsGrid.RowHeadersVisible = false;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.Orange;
            this.m_downloadsGrid.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.m_downloadsGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_downloadsGrid.Size = new System.Drawing.Size(550, 85);
            this.m_downloadsGrid.TabIndex = 1;
            this.m_downloadsGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_downloadsGrid_CellContentClick);
            // 
            // Column4
            // 
            this.Column4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column4.FillWeight = 300F;
            this.Column4.HeaderText = "Name";
            this.Column4.Name = "Column4";
            this.Column4.ReadOnly = true;
            // 
            // Column6
            // 
            this.Column6.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column6.FillWeight = 200F;
            this.Column6.HeaderText = "Download %";
            this.Column6.Name = "Column6";
            this.Column6.ReadOnly = true;
            // 
            // Column7
            // 
            this.Column7.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column7.HeaderText = "Cancel";
            this.Column7.Name = "Column7";
            this.Column7.ReadOnly = true;
            this.Column7.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // Column8
            // 
            this.Column8.HeaderText = "Hidden_URL";
            this.Column8.Name = "Column8";
            this.Column8.ReadOnly = true;
            this.Column8.Visible = false;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "Hidden_LocalFile";
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            this.Column3.Visible = false;
            // 
            // m_splitContainer
            // 
            this.m_splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_splitContainer.Location = new System.Drawing.Point(0, 0);
            this.m_splitContainer.Name = "m_splitContainer";
            this.m_splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // m_splitContainer.Panel1
            // 
            this.m_splitContainer.Panel1.Controls.Add(this.m_tabs);
            // 
            // m_splitContainer.Panel2
            // 
            this.m_splitContainer.Panel2.Controls.Add(this.m_downloadsGrid);
            this.m_splitContainer.Size = new System.Drawing.Size(550, 334);
            this.m_splitContainer.SplitterDistance = 245;
            this.m_splitContainer.TabIndex = 19;
            // 
            // m_tabs
            // 
            this.m_tabs.CausesValidation = false;
            this.m_tabs.Controls.Add(this.m_everyTab);
            this.m_tabs.Controls.Add(this.m_myTab);
            this.m_tabs.Controls.Add(this.m_searchTab);
            this.m_tabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tabs.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.m_tabs.Location = new System.Drawing.Point(0, 0);
            this.m_tabs.Name = "m_tabs";
            this.m_tabs.SelectedIndex = 0;
            this.m_tabs.Size = new System.Drawing.Size(550, 245);
            this.m_tabs.TabIndex = 3;
            // 
            // m_everyTab
            // 
            this.m_everyTab.Controls.Add(this.m_everyFile);
            this.m_everyTab.Location = new System.Drawing.Point(4, 22);
            this.m_everyTab.Name = "m_everyTab";
            this.m_everyTab.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_everyTab.Size = new System.Drawing.Size(542, 219);
            this.m_everyTab.TabIndex = 0;
            this.m_everyTab.Text = "People Near Me";
            this.m_everyTab.UseVisualStyleBackColor = true;
            // 
            // m_everyFile
            // 
            this.m_everyFile.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_everyFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_everyFile.Location = new System.Drawing.Point(0, 0);
            this.m_everyFile.Name = "m_everyFile";
            this.m_everyFile.Size = new System.Drawing.Size(542, 219);
            this.m_everyFile.TabIndex = 0;
            // 
            // m_myTab
            // 
            this.m_myTab.Controls.Add(this.m_myFile);
            this.m_myTab.Location = new System.Drawing.Point(4, 22);
            this.m_myTab.Name = "m_myTab";
            this.m_myTab.Size = new System.Drawing.Size(542, 219);
            this.m_myTab.TabIndex = 1;
            this.m_myTab.Text = "My Files";
            this.m_myTab.UseVisualStyleBackColor = true;
            // 
            // m_myFile
            // 
            this.m_myFile.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_myFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_myFile.Location = new System.Drawing.Point(0, 0);
            this.m_myFile.Name = "m_myFile";
            this.m_myFile.Size = new System.Drawing.Size(542, 219);
            this.m_myFile.TabIndex = 1;
            // 
            // m_searchTab
            // 
            this.m_searchTab.Controls.Add(this.m_searchFile);
            this.m_searchTab.Location = new System.Drawing.Point(4, 22);
            this.m_searchTab.Name = "m_searchTab";
            this.m_searchTab.Size = new System.Drawing.Size(542, 219);
            this.m_searchTab.TabIndex = 2;
            this.m_searchTab.Text = "Search Results";
            this.m_searchTab.UseVisualStyleBackColor = true;
            // 
            // m_searchFile
            // 
            this.m_searchFile.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_searchFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_searchFile.Location = new System.Drawing.Point(0, 0);
            this.m_searchFile.Name = "m_searchFile";
            this.m_searchFile.Size = new System.Drawing.Size(542, 219);
            this.m_searchFile.TabIndex = 2;
            // 
            // m_fileActions
            // 
            this.m_fileActions.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_fileActions.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_fileActions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_downloadButton,
            this.m_openButton});
            this.m_fileActions.Location = new System.Drawing.Point(0, 334);
            this.m_fileActions.Name = "m_fileActions";
            this.m_fileActions.Size = new System.Drawing.Size(550, 36);
            this.m_fileActions.TabIndex = 18;
            // 
            // m_downloadButton
            // 
            this.m_downloadButton.Image = global::Quaderia.Client.Properties.Resources.Download;
            this.m_downloadButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_downloadButton.Name = "m_downloadButton";
            this.m_downloadButton.Size = new System.Drawing.Size(58, 33);
            this.m_downloadButton.Text = "Download";
            this.m_downloadButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.m_downloadButton.Click += new System.EventHandler(this.m_downloadButton_Click);
            // 
            // m_openButton
            // 
            this.m_openButton.Image = global::Quaderia.Client.Properties.Resources.Open_Download_Directory;
            this.m_openButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_openButton.Name = "m_openButton";
            this.m_openButton.Size = new System.Drawing.Size(134, 33);
            this.m_openButton.Text = "Open Download Directory";
            this.m_openButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.m_openButton.Click += new System.EventHandler(this.m_openButton_Click);
            // 
            // FileTabsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_splitContainer);
            this.Controls.Add(this.m_fileActions);
            this.Name = "FileTabsControl";
            this.Size = new System.Drawing.Size(550, 370);
            ((System.ComponentModel.ISupportInitialize)(this.m_downloadsGrid)).EndInit();
            this.m_splitContainer.Panel1.ResumeLayout(false);
            this.m_splitContainer.Panel2.ResumeLayout(false);
            this.m_splitContainer.ResumeLayout(false);
            this.m_tabs.ResumeLayout(false);
            this.m_everyTab.ResumeLayout(false);
            this.m_myTab.ResumeLayout(false);
            this.m_searchTab.ResumeLayout(false);
            this.m_fileActions.ResumeLayout(false);
            this.m_fileActions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

		/// <summary>
		/// Set only by Init. Gives access to the XMPP client, the server helper, the roster and the
		/// config.
		/// </summary>
		private Main m_parent;
        /// <summary>
        /// Holds the files from "list-files" replies, grouped by peer, together with each peer's
        /// last shared-files hash. The everyone tab binds to the whole list, and each peer tab
        /// binds to that peer's slice from GetForPeer.
        /// </summary>
        private ResultsPerPeerList<FileResultItem> m_files;
        /// <summary>
        /// Holds only active transfers, keyed by absolute URL. An entry is added when a download
        /// starts and removed when it completes.
        /// </summary>
        private Dictionary<string, WebClient> m_downloads;
        /// <summary>
        /// Holds only "search-files" replies. Each new Search clears it.
        /// </summary>
        private ResultsPerPeerList<FileResultItem> m_filesForSearch;
        /// <summary>
        /// The tab that was open when a search was started from outside the results tab. It decides
        /// the search target.
        /// </summary>
        private TabPage m_tabBeingSearched;

        public FileTabsControl() : base()
        {
            this.InitializeComponent();

            // The lists are created after InitializeComponent, so the FileControls already exist
            // when they are bound below.
            m_files = new ResultsPerPeerList<FileResultItem>();
            m_downloads = new Dictionary<string, WebClient>();
            m_filesForSearch = new ResultsPerPeerList<FileResultItem>();

            // The search tab stays out of the tab strip until the first search adds it back.
            m_searchTab.ImageIndex = 0;
            m_tabs.Controls.Remove(m_searchTab);

            // Only the everyone tab and the search tab are bound here. Peer tabs get their slice
            // when FindOrGenerateTabForPeer creates them.
            m_everyFile.DataSource = m_files;
            m_searchFile.DataSource = m_filesForSearch;
        }

		/// <summary>
		/// Must be called before any other member. Until then m_parent is null, and the tabs'
		/// FileControls are not initialised.
		/// </summary>
		public void Init(Main parent)
        {
			m_parent = parent;

			// Each call adds these handlers again. A second Init would make every presence, IQ and
			// roster event be handled twice.
			m_parent.Client.OnIQ += new IQHandler(m_jabberClient_OnIQ);
			m_parent.Client.OnPresence += new PresenceHandler(m_jabberClient_OnPresence);
            m_parent.Roster.OnFriendAroundRemoved += new RosterTreeNodeHandler(m_roster_OnFriendAroundRemoved);
            m_parent.Roster.OnOtherAroundRemoved += new RosterTreeNodeHandler(m_roster_OnOtherAroundRemoved);

            // The fixed tabs' FileControls are initialised here. Peer-tab FileControls are
            // initialised as they are created.
            m_everyFile.Init(parent, this);
            m_myFile.Init(parent, this);
            m_searchFile.Init(parent, this);
        }

        /// <summary>
        /// Index 0 is the normal tab image and index 1 the selected one. New tabs start at 0.
        /// </summary>
        [Category("Misc"), Description("An ImageList for tabs with two values in it - tab at 0 and tab-selected at 1.")]
        public ImageList ImageList
        {
            get { return m_tabs.ImageList; }
            set { m_tabs.ImageList = value; }
        }

        /// <summary>
        /// Returns the everyone FileControl whether or not the tab is switched to.
        /// </summary>
        public FileControl SelectEveryoneTab(bool switchToTab)
        {
            if (switchToTab)
            {
                m_tabs.SelectTab(m_everyTab);
            }

            return m_everyFile;
        }

        /// <summary>
        /// Worked example: for peer "a@b/c" the lookup name is "a@b". If no tab has that Name and
        /// createTab is true, a new tab is built with peerDisplay as its caption.
        /// </summary>
        public FileControl FindOrGenerateTabForPeer(JID peerJID, string peerDisplay, bool switchToTab, bool createTab)
        {
            TabPage tabForPeer = null;
            string name = peerJID.Bare;

            // The user's own JID always maps to the fixed "My Files" tab. Peer tabs are found by
            // their Name, which holds the bare JID.
            if (m_parent.Server.UserJID != null && name == m_parent.Server.UserJID.Bare)
            {
                tabForPeer = m_myTab;
            }
            else
            {
                // With searchAllChildren set to false, only the tab pages themselves are searched.
                // The inner FileControl, which carries the same Name, is never matched.
                foreach (Control c in m_tabs.Controls.Find(name, false))
                {
                    tabForPeer = c as TabPage;
                    if (tabForPeer != null)
                    {
                        break;
                    }
                }
            }

            if (createTab && tabForPeer == null)
            {
                tabForPeer = new TabPage(peerDisplay);
                tabForPeer.Name = name;
                tabForPeer.SuspendLayout();
                // The count is read before the tab is added, so the new tab's TabIndex is the next
                // free position.
                int fileTabIndex = m_tabs.Controls.Count;
                FileControl fileBox = new FileControl();
                // The control is initialised before it is bound, like the fixed tabs in Init.
                fileBox.Init(m_parent, this);
                fileBox.Name = name;
                fileBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                fileBox.Dock = DockStyle.Fill;
                fileBox.Location = new Point(3, 3);
                fileBox.Size = new Size(536, 337);
                fileBox.TabIndex = 0;
                tabForPeer.Controls.Add(fileBox);
                tabForPeer.Location = new Point(4, 23);
                tabForPeer.Size = new Size(542, 343);
                tabForPeer.TabIndex = fileTabIndex;
                tabForPeer.UseVisualStyleBackColor = true;
                tabForPeer.ImageIndex = 0;

                // The tab is bound to the peer's own slice. When that slice changes, the IQ and
                // roster handlers rebind it by setting DataSource to null and then back.
                fileBox.DataSource = m_files.GetForPeer(peerJID);

                tabForPeer.ResumeLayout(false);
                // New peer tabs are appended at the end of the strip.
                m_tabs.Controls.Add(tabForPeer);
            }

            // Null is returned only when no tab exists and createTab is false.
            if (tabForPeer == null)
            {
                return null;
            }

            if (switchToTab)
            {
                m_tabs.SelectTab(tabForPeer);
            }

            // Assumes the FileControl is the first child of every file tab.
            return tabForPeer.Controls[0] as FileControl;
        }

        /// <summary>
        /// Does nothing while the client is not authenticated. Replies are not awaited here; they
        /// arrive later in m_jabberClient_OnIQ under the node "search-files".
        /// </summary>
        public void Search(string query)
        {
            if (!m_parent.Client.IsAuthenticated)
            {
                return;
            }

            // Old results are dropped before the new request goes out. Each reply then adds its
            // peer's results through UpdateForPeer.
            m_filesForSearch.Clear();

            if (!m_tabs.Controls.Contains(m_searchTab))
            {
                m_tabs.Controls.Add(m_searchTab);
            }

            // The previous tab is remembered only when coming from another tab. Repeating a search
            // from the results tab keeps the same scope.
            if (m_tabs.SelectedTab != m_searchTab)
            {
                m_tabBeingSearched = m_tabs.SelectedTab;
                // Example: while on peer tab "a@b", a search remembers that tab and shows the
                // results. A second search started from the results tab skips this block, so it
                // still targets "a@b".
                m_tabs.SelectTab(m_searchTab);
            }

            // Builds an ad-hoc command IQ of type set, with node "search-files" and action
            // execute. It carries a data form of type submit.
            CommandIQ search = new CommandIQ(m_parent.Client.Document);
            Command comm = (Command)search.Query;
            Data searchRequest = new Data(m_parent.Client.Document);
            comm.AppendChild(searchRequest);

            search.Type = IQType.set;
            comm.Node = "search-files";
            comm.Action = CommandAction.execute;
            searchRequest.Type = XDataType.submit;

            // The query text is sent as the value of the "search_request" field.
            searchRequest.AddField("search_request", FieldType.boolean, null, query, null);
            // The scope comes from the remembered tab. Everyone, or no tab, leaves To unset, which
            // sends the command to the user's own server. "My Files" targets the user's own bare
            // JID, and a peer tab targets the JID stored in its Name.
            if (m_tabBeingSearched != null && m_tabBeingSearched != m_everyTab)
            {
                if (m_tabBeingSearched == m_myTab)
                {
                    search.To = m_parent.Server.UserJID.Bare;
                }
                else
                {
                    search.To = new JID(m_tabBeingSearched.Name).Bare;
                }
            }

            m_parent.Client.Write(search);
        }

        /// <summary>
        /// Asks one peer for its shared files. The command carries no data form. The reply's From
        /// identifies the peer, and m_jabberClient_OnIQ routes it by the node "list-files".
        /// </summary>
        internal void DownloadFileList(JID peerJID)
        {
            if (!m_parent.Client.IsAuthenticated)
            {
                return;
            }

            CommandIQ listFiles = new CommandIQ(m_parent.Client.Document);
            Command comm = (Command)listFiles.Query;

            // The JID is used as given. From the presence handler it is the full JID, resource
            // included.
            listFiles.To = peerJID;
            comm.Node = "list-files";
            comm.Action = CommandAction.execute;

            m_parent.Client.Write(listFiles);
        }

        /// <summary>
        /// Runs a chain of checks: row shape, resolved URL, no duplicate transfer, a usable
        /// download folder, a free local name and containment in that folder. Then it adds a grid
        /// row and starts the transfer. A failed check returns without touching the grid.
        /// </summary>
        internal void StartDownload(FileControl ctl, DataGridViewRow filesRow)
        {
            // Expects a row from a FileControl grid: cell 0 is the file name, cell 3 the URL and
            // cell 4 the owning peer's JID.
            if (filesRow.Cells.Count == (int)FilesCol.Count)
            {
                string filename = filesRow.Cells[(int)FilesCol.Name].Value as string;
                string url = filesRow.Cells[(int)FilesCol.URL].Value as string;
                JID peer = filesRow.Cells[(int)FilesCol.JID].Value as JID;
                
                if (filename != null && url != null && peer != null)
                {
                    // A relative URL is resolved against the peer's root URL. If that peer has no
                    // known root, the download is dropped.
                    if (!url.StartsWith("http://"))
                    {
                        string rootUrl = m_parent.Server.RootUrlForPeer(peer);
                        if (rootUrl == null)
                        {
                            return;
                        }
                        // The root and the relative URL are joined as they are, with no separator
                        // added. The root must already end where the relative part begins.
                        url = rootUrl + url;
                    }

                    // One transfer per absolute URL; a repeat request for a file already
                    // downloading is ignored.
                    if (m_downloads.ContainsKey(url))
                    {
                        return;
                    }

                    string localFile;
                    try
                    {
                        // The download folder comes from the "download_dir" config entry. If it is
                        // missing, the download is abandoned.
                        string localDir = m_parent.Config.GetString("download_dir");
                        if (localDir == null)
                        {
                            return;
                        }

                        // A backslash is appended so that localDir + filename forms a path.
                        if (!localDir.EndsWith("\\", StringComparison.InvariantCulture))
                        {
                            localDir += "\\";
                        }

                        // The folder is never created here. If it does not exist, nothing is
                        // downloaded.
                        if (!System.IO.Directory.Exists(localDir))
                        {
                            return;
                        }

                        localFile = localDir + filename;
                        if (System.IO.File.Exists(localFile))
                        {
                            // On a name clash, a number is added before the extension, starting at
                            // 2: "notes.txt" becomes "notes(2).txt", then "notes(3).txt", until a
                            // free path is found. With no dot, the number goes at the end. The
                            // shown name is changed in step with the path.
                            int fileExtIndex = localFile.LastIndexOf('.');
                            // A dot that comes before the last separator belongs to a folder name.
                            // For example, in "C:\my.dir\notes" there is no extension, so the
                            // number is appended at the end: "notes(2)".
                            if (fileExtIndex < 0 || fileExtIndex < localFile.LastIndexOfAny(new char[] { '\\', '/' }))
                            {
                                fileExtIndex = localFile.Length;
                            }
                            string fileExtPath = localFile.Substring(0, fileExtIndex);
                            string fileExt = localFile.Substring(fileExtIndex);
                            // The shown name is split on its own last dot, because it has no
                            // folder part to skip.
                            int fileNameExtIndex = filename.LastIndexOf('.');
                            if (fileNameExtIndex < 0)
                            {
                                fileNameExtIndex = filename.Length;
                            }
                            string fileNameExtPath = filename.Substring(0, fileNameExtIndex);
                            string fileNameExt = filename.Substring(fileNameExtIndex);

                            int renameCount = 2;
                            string testPath;
                            string testNameExt;
                            do
                            {
                                testPath = string.Format("{0}({1}){2}", fileExtPath, renameCount, fileExt);
                                testNameExt = string.Format("{0}({1}){2}", fileNameExtPath, renameCount, fileNameExt);
                                renameCount++;
                            }
                            while (System.IO.File.Exists(testPath));

                            localFile = testPath;
                            filename = testNameExt;
                        }

                        // Example: folder "C:\dl\" with the filename "..\x.txt" resolves to
                        // "C:\x.txt". That does not start with "C:\dl\", so it is rejected. A
                        // result exactly as long as the folder is the folder itself and is also
                        // rejected.
                        string fullDir = System.IO.Path.GetFullPath(localDir);
                        string fullFile = System.IO.Path.GetFullPath(localFile);
                        // The resolved file must lie strictly inside the resolved download folder.
                        // A filename containing ".." or a rooted path can resolve outside it, and
                        // then nothing is downloaded.
                        if (fullFile.Length <= fullDir.Length ||
                            !fullFile.StartsWith(fullDir, StringComparison.OrdinalIgnoreCase))
                        {
                            return;
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from the config, path or file checks abandons the download
                        // silently.
                        return;
                    }

                    // Hidden columns 3 and 4 keep the URL and local path for cancel and
                    // completion.
                    m_downloadsGrid.Rows.Insert(0, new object[] { filename, "0 %", "Cancel", url, localFile });
                    // Makes the new top row current. With full-row selection, this selects the
                    // whole row.
                    m_downloadsGrid.CurrentCell = m_downloadsGrid[0, 0];
                    // Each download gets its own WebClient. The two handlers are shared by all of
                    // them and find their row through the user state.
                    WebClient wc = new WebClient();
                    wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(wc_DownloadProgressChanged);
                    wc.DownloadFileCompleted += new AsyncCompletedEventHandler(wc_DownloadFileCompleted);
                    // The grid row is passed as user state so the callbacks update the right row,
                    // even after newer downloads are inserted above it.
                    wc.DownloadFileAsync(new Uri(url), localFile, m_downloadsGrid.Rows[0]);
                    // The entry is added once the transfer has started. It stays until
                    // wc_DownloadFileCompleted removes it.
                    m_downloads[url] = wc;
                }
            }
        }

        /// <summary>
        /// A row that still holds a URL is an active transfer and gets cancelled. A row whose URL
        /// was cleared on completion is removed from the grid. A row of the wrong width is ignored.
        /// </summary>
        private void CancelDownload(DataGridViewRow downloadsRow)
        {
            if (downloadsRow.Cells.Count == (int)DownloadsCol.Count)
            {
                string url = downloadsRow.Cells[(int)DownloadsCol.URL].Value as string;
                if (url != null)
                {
                    WebClient wc = null;
                    // If the URL is no longer tracked, nothing happens here.
                    if (m_downloads.TryGetValue(url, out wc))
                    {
                        // Cancelling only signals the client. The row and the dictionary entry are
                        // cleaned up later in wc_DownloadFileCompleted.
                        wc.CancelAsync();
                    }
                }
                else
                {
                    m_downloadsGrid.Rows.Remove(downloadsRow);
                }
            }
        }

        #region Events

        private void m_jabberClient_OnPresence(object sender, Presence pres)
        {
			// Only presences that carry the extension element in that namespace are handled. The
			// is test is also false when the element is missing.
			if (pres != null && pres["x", "http://quaderia.com/protocol/presence"] is QuaderiaPresence)
			{
				JID from = pres.From;
				QuaderiaPresence state = (QuaderiaPresence) pres["x", "http://quaderia.com/protocol/presence"];
				string hash = state.SharedFilesHash;
				// The file list is fetched only for local peers, and only when their shared-files
				// hash changes. The hash is stored at once so repeated presences with the same
				// hash don't fetch again before the reply arrives.
				if (state.Local && hash != m_files.HashForPeer(from))
				{
					DownloadFileList(from);
					m_files.SetHashForPeer(from, hash);
				}
			}
        }

        /// <summary>
        /// Only result IQs whose query is a command carrying a "jabber:x:data" form are handled.
        /// Errors and other IQs fall through untouched.
        /// </summary>
        private void m_jabberClient_OnIQ(object sender, IQ iq)
        {
			if (iq.Query is jabber.protocol.iq.Command && iq.Type == IQType.result)
            {
				jabber.protocol.iq.Command comm = (jabber.protocol.iq.Command) iq.Query;
                Data files = comm["x", "jabber:x:data"] as Data;

                if (files != null)
                {
                    // Replies are routed by command node alone. Any other node is ignored.
                    if (comm.Node == "list-files" || comm.Node == "search-files")
                    {
                        JID peerJID = iq.From;
                        // The peer's nickname is stored with its results through UpdateForPeer.
                        string peerName = m_parent.FindNicknameForPeer(peerJID);

						string peerHash = files.Hash;
						ResultItem[] peerFiles = files.GetResultItems();

                        if (comm.Node == "list-files")
                        {
							m_files.UpdateForPeer(peerJID, peerName, peerHash, peerFiles);
							// DataSource is set to null first so the control rebinds to the list
							// that was just updated in place.
							m_everyFile.DataSource = null;
                            m_everyFile.DataSource = m_files;
                            // With createTab false, a list reply only refreshes a peer tab that is
                            // already open. It never opens a new one.
                            FileControl ctl = FindOrGenerateTabForPeer(peerJID, peerName, false, false);
                            if (ctl != null)
                            {
                                ctl.DataSource = null;
                                ctl.DataSource = m_files.GetForPeer(peerJID);
                            }
                        }
                        else
                        {
							// Each responding peer's results go to the search list, which the next
							// Search clears.
							m_filesForSearch.UpdateForPeer(peerJID, peerName, peerHash, peerFiles);
							m_searchFile.DataSource = null;
                            m_searchFile.DataSource = m_filesForSearch;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Friends and other peers are handled the same way when they leave.
        /// </summary>
        private void m_roster_OnFriendAroundRemoved(object sender, RosterTreeEx.ItemNode node)
        {
            this.m_roster_OnOtherAroundRemoved(sender, node);
        }

        private void m_roster_OnOtherAroundRemoved(object sender, RosterTreeEx.ItemNode node)
        {
            // The hash is reset to null, so this peer's next local presence with a hash fetches
            // the list again.
            m_files.UpdateForPeer(node.JID, node.Nickname, null, new ResultItem[0]);
            m_filesForSearch.UpdateForPeer(node.JID, node.Nickname, null, new ResultItem[0]);
            // The peer's tab is bound to the list emptied in place: bind it again, as the list answer does.
            FileControl ctl = FindOrGenerateTabForPeer(node.JID, node.Nickname, false, false);
            if (ctl != null)
            {
                ctl.DataSource = null;
                ctl.DataSource = m_files.GetForPeer(node.JID);
            }
        }

        /// <summary>
        /// Every selected row is tried. Invalid rows and files already downloading are skipped
        /// inside StartDownload.
        /// </summary>
        private void m_downloadButton_Click(object sender, EventArgs e)
        {
            // Assumes the selected tab's first child is a FileControl, which holds for every tab
            // this class creates.
            FileControl selectedCtl = (FileControl) m_tabs.SelectedTab.Controls[0];
            foreach (DataGridViewRow row in selectedCtl.SelectedRows)
            {
                StartDownload(selectedCtl, row);
            }
        }

        private void m_openButton_Click(object sender, EventArgs e)
        {
            try
            {
                // If "download_dir" is missing, constructing the DirectoryInfo throws, and the
                // empty catch below swallows it.
                System.IO.DirectoryInfo localDirInfo = new System.IO.DirectoryInfo(m_parent.Config.GetString("download_dir"));
                if (localDirInfo.Exists)
                {
                    // The path is quoted so folders with spaces open correctly. Any failure is
                    // ignored.
                    // Mono has no explorer.exe on Unix: hand the folder to the desktop's opener there.
                    System.Diagnostics.Process.Start(Environment.OSVersion.Platform == PlatformID.Unix ? "xdg-open" : "explorer.exe", "\"" + localDirInfo.FullName + "\"");
                }
            }
            catch (Exception)
            {
            }
        }

        private void m_downloadsGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Column 2 is the Cancel button column. A negative row index is the header.
            if (e.RowIndex >= 0 && e.ColumnIndex == (int)DownloadsCol.Cancel)
            {
                CancelDownload(m_downloadsGrid.Rows[e.RowIndex]);
            }
        }

        /// <summary>
        /// Writes the percentage, such as "42 %", into the percent cell of the row given as user
        /// state.
        /// </summary>
        private void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            DataGridViewRow downloadsRow = e.UserState as DataGridViewRow;
            if (downloadsRow != null)
            {
                downloadsRow.Cells[(int)DownloadsCol.Percent].Value = e.ProgressPercentage + " %";
            }
        }

        /// <summary>
        /// Runs after success, failure and cancellation alike.
        /// </summary>
        private void wc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            DataGridViewRow downloadsRow = e.UserState as DataGridViewRow;
            if (downloadsRow != null)
            {
                string url = downloadsRow.Cells[(int)DownloadsCol.URL].Value as string;
                string localFile = downloadsRow.Cells[(int)DownloadsCol.LocalFile].Value as string;
                if (url != null && localFile != null)
                {
                    if(m_downloads.ContainsKey(url ))
                    {
                        // A cancelled or failed download leaves a partial file, so it is deleted.
                        // This only happens while the URL is still tracked.
                        if (e.Cancelled || e.Error != null)
                        {
                            System.IO.File.Delete(localFile);
                        }
                        // Removing the entry lets the same URL be downloaded again. Since the
                        // earlier file now exists, the new copy gets a name like "notes(2).txt".
                        m_downloads.Remove(url);
                    }
                }

                // Cancellation is checked first, so a cancelled transfer shows "Canceled" even if
                // an error is also set.
                downloadsRow.Cells[(int)DownloadsCol.Cancel].Value = e.Cancelled ? "Canceled" : (e.Error != null ? "Failed" : "Done!");
                // Clearing the URL and path marks the row as finished. CancelDownload then removes
                // the row instead of cancelling, so a second click on "Canceled", "Failed" or
                // "Done!" clears it.
                downloadsRow.Cells[(int)DownloadsCol.URL].Value = null;
                downloadsRow.Cells[(int)DownloadsCol.LocalFile].Value = null;
            }
        }

        #endregion
    }
}
