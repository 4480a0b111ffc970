namespace Quaderia.Client
{
    partial class Main
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
            this.m_menu = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuConnect = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuDisconnect = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menuStatus = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator19 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator20 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menuSave = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menuPrint = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuPrintPreview = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuUndo = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuRedo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menuCut = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menuSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menuDebug = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.indexToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator21 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menuFAQ = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuJoinGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuInviteFriends = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menuAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.m_status = new System.Windows.Forms.StatusStrip();
            this.m_statusButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.m_menuStatusOnline = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuStatusChatty = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menuStatusAway = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menuStatusDND = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menuStatusInvisible = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.m_menuStatusOffline = new System.Windows.Forms.ToolStripMenuItem();
            this.m_statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_splitContainer = new System.Windows.Forms.SplitContainer();
            this.m_roster = new Quaderia.Gui.RosterTreeEx();
            this.m_jabberClient = new jabber.client.JabberClient(this.components);
            this.m_rosterImages = new System.Windows.Forms.ImageList(this.components);
            this.m_presenceManager = new jabber.client.PresenceManager(this.components);
            this.m_rosterManager = new jabber.client.RosterManager(this.components);
            this.m_loginLink = new System.Windows.Forms.LinkLabel();
            this.m_debug = new System.Windows.Forms.RichTextBox();
            this.m_profileTabs = new ProfileTabsControl();
            this.m_tabImages = new System.Windows.Forms.ImageList(this.components);
            this.m_fileTabs = new FileTabsControl();
            this.m_musicTabs = new MusicTabsControl();
            this.m_chatTabs = new ChatTabsControl();
            this.m_appsStrip = new System.Windows.Forms.ToolStrip();
            this.m_profilesButton = new System.Windows.Forms.ToolStripButton();
            this.m_chatButton = new System.Windows.Forms.ToolStripButton();
            this.m_musicButton = new System.Windows.Forms.ToolStripButton();
            this.m_inviteFriendsButton = new System.Windows.Forms.ToolStripButton();
            this.m_joinGroupButton = new System.Windows.Forms.ToolStripButton();
            this.m_filesButton = new System.Windows.Forms.ToolStripButton();
            this.m_searchButton = new System.Windows.Forms.ToolStripButton();
            this.m_search = new System.Windows.Forms.ToolStripTextBox();
            this.m_searchLabel = new System.Windows.Forms.ToolStripLabel();
            this.m_rosterMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_rosterMenuChat = new System.Windows.Forms.ToolStripMenuItem();
            this.m_rosterMenuMusic = new System.Windows.Forms.ToolStripMenuItem();
            this.m_rosterMenuFiles = new System.Windows.Forms.ToolStripMenuItem();
            this.m_rosterMenuProfile = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.m_rosterMenuRename = new System.Windows.Forms.ToolStripMenuItem();
            this.m_rosterMenuMoveToGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.m_notifyIcon = new MattGriffith.Windows.Forms.NotifyIcon(this.components);
            this.m_notifyMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_notifyOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.m_notifyMinimize = new System.Windows.Forms.ToolStripMenuItem();
            this.m_notifyStatus = new System.Windows.Forms.ToolStripMenuItem();
            this.onlineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chattyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.awayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.doNotDisturbToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.invisibleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.offlineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.m_notifyExit = new System.Windows.Forms.ToolStripMenuItem();
            this.m_discoManager = new jabber.connection.DiscoManager(this.components);
            this.m_rosterGroupMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_rosterGroupMenuChat = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator18 = new System.Windows.Forms.ToolStripSeparator();
            this.m_rosterGroupMenuRename = new System.Windows.Forms.ToolStripMenuItem();
            this.m_menu.SuspendLayout();
            this.m_status.SuspendLayout();
            this.m_splitContainer.Panel1.SuspendLayout();
            this.m_splitContainer.Panel2.SuspendLayout();
            this.m_splitContainer.SuspendLayout();
            this.m_appsStrip.SuspendLayout();
            this.m_rosterMenu.SuspendLayout();
            this.m_notifyMenu.SuspendLayout();
            this.m_rosterGroupMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_menu
            // 
            this.m_menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.m_menu.Location = new System.Drawing.Point(0, 0);
            this.m_menu.Name = "m_menu";
            this.m_menu.Size = new System.Drawing.Size(737, 24);
            this.m_menu.TabIndex = 0;
            this.m_menu.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menuConnect,
            this.m_menuDisconnect,
            this.toolStripSeparator13,
            this.m_menuStatus,
            this.toolStripSeparator20,
            this.m_menuSave,
            this.m_menuSaveAs,
            this.toolStripSeparator1,
            this.m_menuPrint,
            this.m_menuPrintPreview,
            this.toolStripSeparator2,
            this.m_menuExit});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // m_menuConnect
            // 
            this.m_menuConnect.Name = "m_menuConnect";
            this.m_menuConnect.Size = new System.Drawing.Size(148, 22);
            this.m_menuConnect.Text = "Connect";
            this.m_menuConnect.Click += new System.EventHandler(this.statusOnline_Click);
            // 
            // m_menuDisconnect
            // 
            this.m_menuDisconnect.Name = "m_menuDisconnect";
            this.m_menuDisconnect.Size = new System.Drawing.Size(148, 22);
            this.m_menuDisconnect.Text = "Disconnect";
            this.m_menuDisconnect.Click += new System.EventHandler(this.statusOffline_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new System.Drawing.Size(145, 6);
            // 
            // m_menuStatus
            // 
            this.m_menuStatus.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem2,
            this.toolStripMenuItem3,
            this.toolStripSeparator16,
            this.toolStripMenuItem4,
            this.toolStripMenuItem5,
            this.toolStripSeparator17,
            this.toolStripMenuItem6,
            this.toolStripSeparator19,
            this.toolStripMenuItem7});
            this.m_menuStatus.Name = "m_menuStatus";
            this.m_menuStatus.Size = new System.Drawing.Size(148, 22);
            this.m_menuStatus.Text = "Status";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem2.Image")));
            this.toolStripMenuItem2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(155, 22);
            this.toolStripMenuItem2.Text = "Online";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.statusOnline_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem3.Image")));
            this.toolStripMenuItem3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(155, 22);
            this.toolStripMenuItem3.Text = "Not Busy";
            this.toolStripMenuItem3.Click += new System.EventHandler(this.statusChatty_Click);
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            this.toolStripSeparator16.Size = new System.Drawing.Size(152, 6);
            this.toolStripSeparator16.Visible = false;
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem4.Image")));
            this.toolStripMenuItem4.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(155, 22);
            this.toolStripMenuItem4.Text = "Away";
            this.toolStripMenuItem4.Click += new System.EventHandler(this.statusAway_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem5.Image")));
            this.toolStripMenuItem5.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(155, 22);
            this.toolStripMenuItem5.Text = "Do Not Disturb";
            this.toolStripMenuItem5.Click += new System.EventHandler(this.statusDND_Click);
            // 
            // toolStripSeparator17
            // 
            this.toolStripSeparator17.Name = "toolStripSeparator17";
            this.toolStripSeparator17.Size = new System.Drawing.Size(152, 6);
            this.toolStripSeparator17.Visible = false;
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem6.Image")));
            this.toolStripMenuItem6.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(155, 22);
            this.toolStripMenuItem6.Text = "Invisible";
            this.toolStripMenuItem6.Visible = false;
            this.toolStripMenuItem6.Click += new System.EventHandler(this.statusInvisible_Click);
            // 
            // toolStripSeparator19
            // 
            this.toolStripSeparator19.Name = "toolStripSeparator19";
            this.toolStripSeparator19.Size = new System.Drawing.Size(152, 6);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Image = ((System.Drawing.Image)(resources.GetObject("toolStripMenuItem7.Image")));
            this.toolStripMenuItem7.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(155, 22);
            this.toolStripMenuItem7.Text = "Offline";
            this.toolStripMenuItem7.Click += new System.EventHandler(this.statusOffline_Click);
            // 
            // toolStripSeparator20
            // 
            this.toolStripSeparator20.Name = "toolStripSeparator20";
            this.toolStripSeparator20.Size = new System.Drawing.Size(145, 6);
            // 
            // m_menuSave
            // 
            this.m_menuSave.Image = ((System.Drawing.Image)(resources.GetObject("m_menuSave.Image")));
            this.m_menuSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_menuSave.Name = "m_menuSave";
            this.m_menuSave.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.m_menuSave.Size = new System.Drawing.Size(148, 22);
            this.m_menuSave.Text = "&Save";
            this.m_menuSave.Visible = false;
            // 
            // m_menuSaveAs
            // 
            this.m_menuSaveAs.Name = "m_menuSaveAs";
            this.m_menuSaveAs.Size = new System.Drawing.Size(148, 22);
            this.m_menuSaveAs.Text = "Save &As";
            this.m_menuSaveAs.Visible = false;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(145, 6);
            this.toolStripSeparator1.Visible = false;
            // 
            // m_menuPrint
            // 
            this.m_menuPrint.Image = ((System.Drawing.Image)(resources.GetObject("m_menuPrint.Image")));
            this.m_menuPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_menuPrint.Name = "m_menuPrint";
            this.m_menuPrint.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
            this.m_menuPrint.Size = new System.Drawing.Size(148, 22);
            this.m_menuPrint.Text = "&Print";
            this.m_menuPrint.Visible = false;
            // 
            // m_menuPrintPreview
            // 
            this.m_menuPrintPreview.Image = ((System.Drawing.Image)(resources.GetObject("m_menuPrintPreview.Image")));
            this.m_menuPrintPreview.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_menuPrintPreview.Name = "m_menuPrintPreview";
            this.m_menuPrintPreview.Size = new System.Drawing.Size(148, 22);
            this.m_menuPrintPreview.Text = "Print Pre&view";
            this.m_menuPrintPreview.Visible = false;
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(145, 6);
            this.toolStripSeparator2.Visible = false;
            // 
            // m_menuExit
            // 
            this.m_menuExit.Name = "m_menuExit";
            this.m_menuExit.Size = new System.Drawing.Size(148, 22);
            this.m_menuExit.Text = "E&xit";
            this.m_menuExit.Click += new System.EventHandler(this.exit_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menuUndo,
            this.m_menuRedo,
            this.toolStripSeparator3,
            this.m_menuCut,
            this.m_menuCopy,
            this.m_menuPaste,
            this.toolStripSeparator4,
            this.m_menuSelectAll});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.editToolStripMenuItem.Text = "&Edit";
            // 
            // m_menuUndo
            // 
            this.m_menuUndo.Name = "m_menuUndo";
            this.m_menuUndo.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z)));
            this.m_menuUndo.Size = new System.Drawing.Size(167, 22);
            this.m_menuUndo.Text = "&Undo";
            this.m_menuUndo.Click += new System.EventHandler(this.undo_Click);
            // 
            // m_menuRedo
            // 
            this.m_menuRedo.Name = "m_menuRedo";
            this.m_menuRedo.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y)));
            this.m_menuRedo.Size = new System.Drawing.Size(167, 22);
            this.m_menuRedo.Text = "&Redo";
            this.m_menuRedo.Click += new System.EventHandler(this.redo_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(164, 6);
            // 
            // m_menuCut
            // 
            this.m_menuCut.Image = ((System.Drawing.Image)(resources.GetObject("m_menuCut.Image")));
            this.m_menuCut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_menuCut.Name = "m_menuCut";
            this.m_menuCut.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.m_menuCut.Size = new System.Drawing.Size(167, 22);
            this.m_menuCut.Text = "Cu&t";
            this.m_menuCut.Click += new System.EventHandler(this.cut_Click);
            // 
            // m_menuCopy
            // 
            this.m_menuCopy.Image = ((System.Drawing.Image)(resources.GetObject("m_menuCopy.Image")));
            this.m_menuCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_menuCopy.Name = "m_menuCopy";
            this.m_menuCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.m_menuCopy.Size = new System.Drawing.Size(167, 22);
            this.m_menuCopy.Text = "&Copy";
            this.m_menuCopy.Click += new System.EventHandler(this.copy_Click);
            // 
            // m_menuPaste
            // 
            this.m_menuPaste.Image = ((System.Drawing.Image)(resources.GetObject("m_menuPaste.Image")));
            this.m_menuPaste.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_menuPaste.Name = "m_menuPaste";
            this.m_menuPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.m_menuPaste.Size = new System.Drawing.Size(167, 22);
            this.m_menuPaste.Text = "&Paste";
            this.m_menuPaste.Click += new System.EventHandler(this.paste_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(164, 6);
            // 
            // m_menuSelectAll
            // 
            this.m_menuSelectAll.Name = "m_menuSelectAll";
            this.m_menuSelectAll.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
            this.m_menuSelectAll.Size = new System.Drawing.Size(167, 22);
            this.m_menuSelectAll.Text = "Select &All";
            this.m_menuSelectAll.Click += new System.EventHandler(this.selectAll_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menuOptions,
            this.toolStripSeparator14,
            this.m_menuDebug});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.toolsToolStripMenuItem.Text = "&Tools";
            // 
            // m_menuOptions
            // 
            this.m_menuOptions.Name = "m_menuOptions";
            this.m_menuOptions.Size = new System.Drawing.Size(134, 22);
            this.m_menuOptions.Text = "&Options...";
            this.m_menuOptions.Click += new System.EventHandler(this.options_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            this.toolStripSeparator14.Size = new System.Drawing.Size(131, 6);
            // 
            // m_menuDebug
            // 
            this.m_menuDebug.Name = "m_menuDebug";
            this.m_menuDebug.Size = new System.Drawing.Size(134, 22);
            this.m_menuDebug.Text = "Debug";
            this.m_menuDebug.Click += new System.EventHandler(this.debug_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contentsToolStripMenuItem,
            this.indexToolStripMenuItem,
            this.searchToolStripMenuItem,
            this.toolStripSeparator21,
            this.m_menuFAQ,
            this.m_menuJoinGroup,
            this.m_menuInviteFriends,
            this.toolStripSeparator5,
            this.m_menuAbout});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // contentsToolStripMenuItem
            // 
            this.contentsToolStripMenuItem.Name = "contentsToolStripMenuItem";
            this.contentsToolStripMenuItem.Size = new System.Drawing.Size(264, 22);
            this.contentsToolStripMenuItem.Text = "&Contents";
            this.contentsToolStripMenuItem.Visible = false;
            // 
            // indexToolStripMenuItem
            // 
            this.indexToolStripMenuItem.Name = "indexToolStripMenuItem";
            this.indexToolStripMenuItem.Size = new System.Drawing.Size(264, 22);
            this.indexToolStripMenuItem.Text = "&Index";
            this.indexToolStripMenuItem.Visible = false;
            // 
            // searchToolStripMenuItem
            // 
            this.searchToolStripMenuItem.Name = "searchToolStripMenuItem";
            this.searchToolStripMenuItem.Size = new System.Drawing.Size(264, 22);
            this.searchToolStripMenuItem.Text = "&Search";
            this.searchToolStripMenuItem.Visible = false;
            // 
            // toolStripSeparator21
            // 
            this.toolStripSeparator21.Name = "toolStripSeparator21";
            this.toolStripSeparator21.Size = new System.Drawing.Size(261, 6);
            this.toolStripSeparator21.Visible = false;
            // 
            // m_menuFAQ
            // 
            this.m_menuFAQ.Name = "m_menuFAQ";
            this.m_menuFAQ.Size = new System.Drawing.Size(264, 22);
            this.m_menuFAQ.Text = "Frequently Asked Questions (FAQ)...";
            this.m_menuFAQ.Click += new System.EventHandler(this.faq_Click);
            // 
            // m_menuJoinGroup
            // 
            this.m_menuJoinGroup.Name = "m_menuJoinGroup";
            this.m_menuJoinGroup.Size = new System.Drawing.Size(264, 22);
            this.m_menuJoinGroup.Text = "Quaderia Community...";
            this.m_menuJoinGroup.Click += new System.EventHandler(this.joinGroup_Click);
            // 
            // m_menuInviteFriends
            // 
            this.m_menuInviteFriends.Name = "m_menuInviteFriends";
            this.m_menuInviteFriends.Size = new System.Drawing.Size(264, 22);
            this.m_menuInviteFriends.Text = "Invite Friends...";
            this.m_menuInviteFriends.Click += new System.EventHandler(this.inviteFriends_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(261, 6);
            // 
            // m_menuAbout
            // 
            this.m_menuAbout.Name = "m_menuAbout";
            this.m_menuAbout.Size = new System.Drawing.Size(264, 22);
            this.m_menuAbout.Text = "&About...";
            this.m_menuAbout.Click += new System.EventHandler(this.about_Click);
            // 
            // m_status
            // 
            this.m_status.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_statusButton,
            this.m_statusLabel});
            this.m_status.Location = new System.Drawing.Point(0, 465);
            this.m_status.Name = "m_status";
            this.m_status.Size = new System.Drawing.Size(737, 22);
            this.m_status.TabIndex = 2;
            // 
            // m_statusButton
            // 
            this.m_statusButton.AutoToolTip = false;
            this.m_statusButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menuStatusOnline,
            this.m_menuStatusChatty,
            this.toolStripSeparator6,
            this.m_menuStatusAway,
            this.m_menuStatusDND,
            this.toolStripSeparator9,
            this.m_menuStatusInvisible,
            this.toolStripSeparator8,
            this.m_menuStatusOffline});
            this.m_statusButton.Image = ((System.Drawing.Image)(resources.GetObject("m_statusButton.Image")));
            this.m_statusButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_statusButton.Name = "m_statusButton";
            this.m_statusButton.Size = new System.Drawing.Size(68, 20);
            this.m_statusButton.Text = "Offline";
            // 
            // m_menuStatusOnline
            // 
            this.m_menuStatusOnline.Image = ((System.Drawing.Image)(resources.GetObject("m_menuStatusOnline.Image")));
            this.m_menuStatusOnline.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_menuStatusOnline.Name = "m_menuStatusOnline";
            this.m_menuStatusOnline.Size = new System.Drawing.Size(155, 22);
            this.m_menuStatusOnline.Text = "Online";
            this.m_menuStatusOnline.Click += new System.EventHandler(this.statusOnline_Click);
            // 
            // m_menuStatusChatty
            // 
            this.m_menuStatusChatty.Image = ((System.Drawing.Image)(resources.GetObject("m_menuStatusChatty.Image")));
            this.m_menuStatusChatty.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_menuStatusChatty.Name = "m_menuStatusChatty";
            this.m_menuStatusChatty.Size = new System.Drawing.Size(155, 22);
            this.m_menuStatusChatty.Text = "Not Busy";
            this.m_menuStatusChatty.Click += new System.EventHandler(this.statusChatty_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(152, 6);
            this.toolStripSeparator6.Visible = false;
            // 
            // m_menuStatusAway
            // 
            this.m_menuStatusAway.Image = ((System.Drawing.Image)(resources.GetObject("m_menuStatusAway.Image")));
            this.m_menuStatusAway.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_menuStatusAway.Name = "m_menuStatusAway";
            this.m_menuStatusAway.Size = new System.Drawing.Size(155, 22);
            this.m_menuStatusAway.Text = "Away";
            this.m_menuStatusAway.Click += new System.EventHandler(this.statusAway_Click);
            // 
            // m_menuStatusDND
            // 
            this.m_menuStatusDND.Image = ((System.Drawing.Image)(resources.GetObject("m_menuStatusDND.Image")));
            this.m_menuStatusDND.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_menuStatusDND.Name = "m_menuStatusDND";
            this.m_menuStatusDND.Size = new System.Drawing.Size(155, 22);
            this.m_menuStatusDND.Text = "Do Not Disturb";
            this.m_menuStatusDND.Click += new System.EventHandler(this.statusDND_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(152, 6);
            this.toolStripSeparator9.Visible = false;
            // 
            // m_menuStatusInvisible
            // 
            this.m_menuStatusInvisible.Image = ((System.Drawing.Image)(resources.GetObject("m_menuStatusInvisible.Image")));
            this.m_menuStatusInvisible.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_menuStatusInvisible.Name = "m_menuStatusInvisible";
            this.m_menuStatusInvisible.Size = new System.Drawing.Size(155, 22);
            this.m_menuStatusInvisible.Text = "Invisible";
            this.m_menuStatusInvisible.Visible = false;
            this.m_menuStatusInvisible.Click += new System.EventHandler(this.statusInvisible_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(152, 6);
            // 
            // m_menuStatusOffline
            // 
            this.m_menuStatusOffline.Image = ((System.Drawing.Image)(resources.GetObject("m_menuStatusOffline.Image")));
            this.m_menuStatusOffline.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_menuStatusOffline.Name = "m_menuStatusOffline";
            this.m_menuStatusOffline.Size = new System.Drawing.Size(155, 22);
            this.m_menuStatusOffline.Text = "Offline";
            this.m_menuStatusOffline.Click += new System.EventHandler(this.statusOffline_Click);
            // 
            // m_statusLabel
            // 
            this.m_statusLabel.Name = "m_statusLabel";
            this.m_statusLabel.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.m_statusLabel.Size = new System.Drawing.Size(654, 17);
            this.m_statusLabel.Spring = true;
            this.m_statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_splitContainer
            // 
            this.m_splitContainer.BackColor = System.Drawing.SystemColors.Control;
            this.m_splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_splitContainer.Location = new System.Drawing.Point(0, 24);
            this.m_splitContainer.Name = "m_splitContainer";
            // 
            // m_splitContainer.Panel1
            // 
            this.m_splitContainer.Panel1.Controls.Add(this.m_roster);
            // 
            // m_splitContainer.Panel2
            // 
            this.m_splitContainer.Panel2.Controls.Add(this.m_loginLink);
            this.m_splitContainer.Panel2.Controls.Add(this.m_debug);
            this.m_splitContainer.Panel2.Controls.Add(this.m_profileTabs);
            this.m_splitContainer.Panel2.Controls.Add(this.m_fileTabs);
            this.m_splitContainer.Panel2.Controls.Add(this.m_musicTabs);
            this.m_splitContainer.Panel2.Controls.Add(this.m_chatTabs);
            this.m_splitContainer.Panel2.Controls.Add(this.m_appsStrip);
            this.m_splitContainer.Size = new System.Drawing.Size(737, 441);
            this.m_splitContainer.SplitterDistance = 193;
            this.m_splitContainer.SplitterWidth = 8;
            this.m_splitContainer.TabIndex = 3;
            this.m_splitContainer.DoubleClick += new System.EventHandler(this.m_splitContainer_DoubleClick);
            // 
            // m_roster
            // 
            this.m_roster.AllowDrop = true;
            this.m_roster.AllowNextEdit = false;
            this.m_roster.Client = this.m_jabberClient;
            this.m_roster.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_roster.FacebookClient = null;
            this.m_roster.ImageIndex = 0;
            this.m_roster.ImageList = this.m_rosterImages;
            this.m_roster.Location = new System.Drawing.Point(0, 0);
            this.m_roster.Name = "m_roster";
            this.m_roster.PresenceManager = this.m_presenceManager;
            this.m_roster.RosterManager = this.m_rosterManager;
            this.m_roster.SelectedImageIndex = 0;
            this.m_roster.ShowLines = false;
            this.m_roster.ShowRootLines = false;
            this.m_roster.Size = new System.Drawing.Size(193, 441);
            this.m_roster.TabIndex = 2;
            this.m_roster.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.m_roster_NodeMouseDoubleClick);
            this.m_roster.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.m_roster_NodeMouseClick);
            // 
            // m_jabberClient
            // 
            this.m_jabberClient.AutoPresence = false;
            this.m_jabberClient.AutoReconnect = 30F;
            this.m_jabberClient.AutoStartTLS = true;
            this.m_jabberClient.InvokeControl = this;
            this.m_jabberClient.LocalCertificate = null;
            this.m_jabberClient.Password = null;
            this.m_jabberClient.PlaintextAuth = true;
            this.m_jabberClient.Resource = "Quaderia";
            this.m_jabberClient.Server = "localhost";
            this.m_jabberClient.User = "";
            this.m_jabberClient.OnAuthenticate += new bedrock.ObjectHandler(this.m_jabberClient_OnAuthenticate);
            this.m_jabberClient.OnAuthError += new jabber.client.IQHandler(this.m_jabberClient_OnAuthError);
            this.m_jabberClient.OnStreamInit += new jabber.connection.StreamHandler(this.m_jabberClient_OnStreamInit);
            // 
            // m_rosterImages
            // 
            this.m_rosterImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.m_rosterImages.ImageSize = new System.Drawing.Size(16, 16);
            this.m_rosterImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_presenceManager
            // 
            this.m_presenceManager.Client = this.m_jabberClient;
            // 
            // m_rosterManager
            // 
            this.m_rosterManager.Client = this.m_jabberClient;
            // 
            // m_loginLink
            // 
            this.m_loginLink.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_loginLink.Location = new System.Drawing.Point(0, 52);
            this.m_loginLink.Name = "m_loginLink";
            this.m_loginLink.Size = new System.Drawing.Size(536, 389);
            this.m_loginLink.TabIndex = 7;
            this.m_loginLink.TabStop = true;
            this.m_loginLink.Text = "Click here to login to Facebook\r\n(This will open a web browser.  Please close it and return when done.)";
            this.m_loginLink.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.m_loginLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_loginLink_LinkClicked);
            // 
            // m_debug
            // 
            this.m_debug.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_debug.Location = new System.Drawing.Point(0, 52);
            this.m_debug.Name = "m_debug";
            this.m_debug.Size = new System.Drawing.Size(536, 389);
            this.m_debug.TabIndex = 6;
            this.m_debug.Text = "";
            this.m_debug.Visible = false;
            // 
            // m_profileTabs
            // 
            this.m_profileTabs.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_profileTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_profileTabs.ImageList = this.m_tabImages;
            this.m_profileTabs.Location = new System.Drawing.Point(0, 52);
            this.m_profileTabs.Name = "m_profileTabs";
            this.m_profileTabs.Size = new System.Drawing.Size(536, 389);
            this.m_profileTabs.TabIndex = 5;
            this.m_profileTabs.Visible = false;
            // 
            // m_tabImages
            // 
            this.m_tabImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.m_tabImages.ImageSize = new System.Drawing.Size(16, 16);
            this.m_tabImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_fileTabs
            // 
            this.m_fileTabs.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_fileTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_fileTabs.ImageList = this.m_tabImages;
            this.m_fileTabs.Location = new System.Drawing.Point(0, 52);
            this.m_fileTabs.Name = "m_fileTabs";
            this.m_fileTabs.Size = new System.Drawing.Size(536, 389);
            this.m_fileTabs.TabIndex = 4;
            this.m_fileTabs.Visible = false;
            // 
            // m_musicTabs
            // 
            this.m_musicTabs.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_musicTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_musicTabs.ImageList = this.m_tabImages;
            this.m_musicTabs.Location = new System.Drawing.Point(0, 52);
            this.m_musicTabs.Name = "m_musicTabs";
            this.m_musicTabs.Size = new System.Drawing.Size(536, 389);
            this.m_musicTabs.TabIndex = 3;
            this.m_musicTabs.Visible = false;
            // 
            // m_chatTabs
            // 
            this.m_chatTabs.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_chatTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_chatTabs.ImageList = this.m_tabImages;
            this.m_chatTabs.Location = new System.Drawing.Point(0, 52);
            this.m_chatTabs.Name = "m_chatTabs";
            this.m_chatTabs.Size = new System.Drawing.Size(536, 389);
            this.m_chatTabs.TabIndex = 2;
            this.m_chatTabs.Visible = false;
            // 
            // m_appsStrip
            // 
            this.m_appsStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_appsStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_profilesButton,
            this.m_chatButton,
            this.m_musicButton,
            this.m_inviteFriendsButton,
            this.m_joinGroupButton,
            this.m_filesButton,
            this.m_searchButton,
            this.m_search,
            this.m_searchLabel});
            this.m_appsStrip.Location = new System.Drawing.Point(0, 0);
            this.m_appsStrip.Name = "m_appsStrip";
            this.m_appsStrip.Size = new System.Drawing.Size(536, 52);
            this.m_appsStrip.TabIndex = 1;
            // 
            // m_profilesButton
            // 
            this.m_profilesButton.Image = global::Quaderia.Client.Properties.Resources.Profiles;
            this.m_profilesButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.m_profilesButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_profilesButton.Name = "m_profilesButton";
            this.m_profilesButton.Size = new System.Drawing.Size(43, 49);
            this.m_profilesButton.Text = "&People";
            this.m_profilesButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.m_profilesButton.ToolTipText = "See profiles";
            this.m_profilesButton.Click += new System.EventHandler(this.m_profilesButton_Click);
            // 
            // m_chatButton
            // 
            this.m_chatButton.BackColor = System.Drawing.SystemColors.Control;
            this.m_chatButton.Image = global::Quaderia.Client.Properties.Resources.Chat;
            this.m_chatButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.m_chatButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_chatButton.Name = "m_chatButton";
            this.m_chatButton.Size = new System.Drawing.Size(36, 49);
            this.m_chatButton.Text = "&Chat";
            this.m_chatButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.m_chatButton.ToolTipText = "Chat with anyone";
            this.m_chatButton.Click += new System.EventHandler(this.m_chatButton_Click);
            // 
            // m_musicButton
            // 
            this.m_musicButton.Image = global::Quaderia.Client.Properties.Resources.Music;
            this.m_musicButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.m_musicButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_musicButton.Name = "m_musicButton";
            this.m_musicButton.Size = new System.Drawing.Size(37, 49);
            this.m_musicButton.Text = "&Music";
            this.m_musicButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.m_musicButton.ToolTipText = "Play music from people near you";
            this.m_musicButton.Click += new System.EventHandler(this.m_musicButton_Click);
            // 
            // m_inviteFriendsButton
            // 
            this.m_inviteFriendsButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.m_inviteFriendsButton.Image = global::Quaderia.Client.Properties.Resources.Invite_Friends;
            this.m_inviteFriendsButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.m_inviteFriendsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_inviteFriendsButton.Name = "m_inviteFriendsButton";
            this.m_inviteFriendsButton.Size = new System.Drawing.Size(77, 49);
            this.m_inviteFriendsButton.Text = "&Invite Friends";
            this.m_inviteFriendsButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.m_inviteFriendsButton.ToolTipText = "Invite your friends!";
            this.m_inviteFriendsButton.Click += new System.EventHandler(this.inviteFriends_Click);
            // 
            // m_joinGroupButton
            // 
            this.m_joinGroupButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.m_joinGroupButton.Image = global::Quaderia.Client.Properties.Resources.Community;
            this.m_joinGroupButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.m_joinGroupButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_joinGroupButton.Name = "m_joinGroupButton";
            this.m_joinGroupButton.Size = new System.Drawing.Size(64, 49);
            this.m_joinGroupButton.Text = "C&ommunity";
            this.m_joinGroupButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.m_joinGroupButton.ToolTipText = "Join the Quaderia community";
            this.m_joinGroupButton.Click += new System.EventHandler(this.joinGroup_Click);
            // 
            // m_filesButton
            // 
            this.m_filesButton.Image = global::Quaderia.Client.Properties.Resources.Files;
            this.m_filesButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.m_filesButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_filesButton.Name = "m_filesButton";
            this.m_filesButton.Size = new System.Drawing.Size(36, 49);
            this.m_filesButton.Text = "&Files";
            this.m_filesButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.m_filesButton.ToolTipText = "See files from people near you";
            this.m_filesButton.Click += new System.EventHandler(this.m_filesButton_Click);
            // 
            // m_searchButton
            // 
            this.m_searchButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.m_searchButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_searchButton.Image = ((System.Drawing.Image)(resources.GetObject("m_searchButton.Image")));
            this.m_searchButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_searchButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_searchButton.Name = "m_searchButton";
            this.m_searchButton.Size = new System.Drawing.Size(23, 49);
            this.m_searchButton.Text = "Go";
            this.m_searchButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.m_searchButton.ToolTipText = "Perform the search!";
            this.m_searchButton.Click += new System.EventHandler(this.m_searchButton_Click);
            // 
            // m_search
            // 
            this.m_search.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.m_search.ForeColor = System.Drawing.SystemColors.GrayText;
            this.m_search.Margin = new System.Windows.Forms.Padding(1, 0, 10, 0);
            this.m_search.Name = "m_search";
            this.m_search.Size = new System.Drawing.Size(160, 52);
            this.m_search.Text = "Type a text search";
            this.m_search.Enter += new System.EventHandler(this.m_search_Enter);
            this.m_search.Leave += new System.EventHandler(this.m_search_Leave);
            this.m_search.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.m_search_KeyPress);
            this.m_search.Click += new System.EventHandler(this.m_search_Click);
            // 
            // m_searchLabel
            // 
            this.m_searchLabel.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.m_searchLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_searchLabel.Name = "m_searchLabel";
            this.m_searchLabel.Size = new System.Drawing.Size(44, 49);
            this.m_searchLabel.Text = "Search:";
            // 
            // m_rosterMenu
            // 
            this.m_rosterMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_rosterMenuChat,
            this.m_rosterMenuMusic,
            this.m_rosterMenuFiles,
            this.m_rosterMenuProfile,
            this.toolStripSeparator15,
            this.m_rosterMenuRename,
            this.m_rosterMenuMoveToGroup});
            this.m_rosterMenu.Name = "m_rosterMenu";
            this.m_rosterMenu.Size = new System.Drawing.Size(196, 142);
            // 
            // m_rosterMenuChat
            // 
            this.m_rosterMenuChat.Image = global::Quaderia.Client.Properties.Resources.Chat_Small;
            this.m_rosterMenuChat.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_rosterMenuChat.Name = "m_rosterMenuChat";
            this.m_rosterMenuChat.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.H)));
            this.m_rosterMenuChat.Size = new System.Drawing.Size(195, 22);
            this.m_rosterMenuChat.Text = "Chat";
            this.m_rosterMenuChat.Click += new System.EventHandler(this.m_rosterMenuChat_Click);
            // 
            // m_rosterMenuMusic
            // 
            this.m_rosterMenuMusic.Image = global::Quaderia.Client.Properties.Resources.Music_Small;
            this.m_rosterMenuMusic.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_rosterMenuMusic.Name = "m_rosterMenuMusic";
            this.m_rosterMenuMusic.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.M)));
            this.m_rosterMenuMusic.Size = new System.Drawing.Size(195, 22);
            this.m_rosterMenuMusic.Text = "Listen to Music";
            this.m_rosterMenuMusic.Click += new System.EventHandler(this.m_rosterMenuMusic_Click);
            // 
            // m_rosterMenuFiles
            // 
            this.m_rosterMenuFiles.Image = global::Quaderia.Client.Properties.Resources.Files_Small;
            this.m_rosterMenuFiles.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_rosterMenuFiles.Name = "m_rosterMenuFiles";
            this.m_rosterMenuFiles.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.m_rosterMenuFiles.Size = new System.Drawing.Size(195, 22);
            this.m_rosterMenuFiles.Text = "View Files";
            this.m_rosterMenuFiles.Click += new System.EventHandler(this.m_rosterMenuFiles_Click);
            // 
            // m_rosterMenuProfile
            // 
            this.m_rosterMenuProfile.Image = global::Quaderia.Client.Properties.Resources.Profiles_Small;
            this.m_rosterMenuProfile.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_rosterMenuProfile.Name = "m_rosterMenuProfile";
            this.m_rosterMenuProfile.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
            this.m_rosterMenuProfile.Size = new System.Drawing.Size(195, 22);
            this.m_rosterMenuProfile.Text = "View Profile";
            this.m_rosterMenuProfile.Click += new System.EventHandler(this.m_rosterMenuProfile_Click);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            this.toolStripSeparator15.Size = new System.Drawing.Size(192, 6);
            this.toolStripSeparator15.Visible = false;
            // 
            // m_rosterMenuRename
            // 
            this.m_rosterMenuRename.Name = "m_rosterMenuRename";
            this.m_rosterMenuRename.ShortcutKeys = System.Windows.Forms.Keys.F2;
            this.m_rosterMenuRename.Size = new System.Drawing.Size(195, 22);
            this.m_rosterMenuRename.Text = "Rename";
            this.m_rosterMenuRename.Visible = false;
            this.m_rosterMenuRename.Click += new System.EventHandler(this.m_rosterMenuRename_Click);
            // 
            // m_rosterMenuMoveToGroup
            // 
            this.m_rosterMenuMoveToGroup.Name = "m_rosterMenuMoveToGroup";
            this.m_rosterMenuMoveToGroup.Size = new System.Drawing.Size(195, 22);
            this.m_rosterMenuMoveToGroup.Text = "Move to Group";
            this.m_rosterMenuMoveToGroup.Visible = false;
            // 
            // m_notifyIcon
            // 
            this.m_notifyIcon.ContextMenuStrip = this.m_notifyMenu;
            this.m_notifyIcon.Icon = null;
            this.m_notifyIcon.Text = "Quaderia";
            this.m_notifyIcon.Visible = true;
            this.m_notifyIcon.DoubleClick += new System.EventHandler(this.m_notifyIcon_DoubleClick);
            // 
            // m_notifyMenu
            // 
            this.m_notifyMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_notifyOpen,
            this.m_notifyMinimize,
            this.m_notifyStatus,
            this.toolStripSeparator12,
            this.m_notifyExit});
            this.m_notifyMenu.Name = "m_notifyMenu";
            this.m_notifyMenu.Size = new System.Drawing.Size(117, 98);
            // 
            // m_notifyOpen
            // 
            this.m_notifyOpen.Name = "m_notifyOpen";
            this.m_notifyOpen.Size = new System.Drawing.Size(116, 22);
            this.m_notifyOpen.Text = "&Open";
            this.m_notifyOpen.Visible = false;
            this.m_notifyOpen.Click += new System.EventHandler(this.open_Click);
            // 
            // m_notifyMinimize
            // 
            this.m_notifyMinimize.Name = "m_notifyMinimize";
            this.m_notifyMinimize.Size = new System.Drawing.Size(116, 22);
            this.m_notifyMinimize.Text = "&Close";
            this.m_notifyMinimize.Click += new System.EventHandler(this.minimize_Click);
            // 
            // m_notifyStatus
            // 
            this.m_notifyStatus.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.onlineToolStripMenuItem,
            this.chattyToolStripMenuItem,
            this.toolStripSeparator7,
            this.awayToolStripMenuItem,
            this.doNotDisturbToolStripMenuItem1,
            this.toolStripSeparator10,
            this.invisibleToolStripMenuItem,
            this.toolStripSeparator11,
            this.offlineToolStripMenuItem});
            this.m_notifyStatus.Name = "m_notifyStatus";
            this.m_notifyStatus.Size = new System.Drawing.Size(116, 22);
            this.m_notifyStatus.Text = "Status";
            // 
            // onlineToolStripMenuItem
            // 
            this.onlineToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("onlineToolStripMenuItem.Image")));
            this.onlineToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.onlineToolStripMenuItem.Name = "onlineToolStripMenuItem";
            this.onlineToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.onlineToolStripMenuItem.Text = "Online";
            this.onlineToolStripMenuItem.Click += new System.EventHandler(this.statusOnline_Click);
            // 
            // chattyToolStripMenuItem
            // 
            this.chattyToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("chattyToolStripMenuItem.Image")));
            this.chattyToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.chattyToolStripMenuItem.Name = "chattyToolStripMenuItem";
            this.chattyToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.chattyToolStripMenuItem.Text = "Not Busy";
            this.chattyToolStripMenuItem.Click += new System.EventHandler(this.statusChatty_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(152, 6);
            this.toolStripSeparator7.Visible = false;
            // 
            // awayToolStripMenuItem
            // 
            this.awayToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("awayToolStripMenuItem.Image")));
            this.awayToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.awayToolStripMenuItem.Name = "awayToolStripMenuItem";
            this.awayToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.awayToolStripMenuItem.Text = "Away";
            this.awayToolStripMenuItem.Click += new System.EventHandler(this.statusAway_Click);
            // 
            // doNotDisturbToolStripMenuItem1
            // 
            this.doNotDisturbToolStripMenuItem1.Image = ((System.Drawing.Image)(resources.GetObject("doNotDisturbToolStripMenuItem1.Image")));
            this.doNotDisturbToolStripMenuItem1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.doNotDisturbToolStripMenuItem1.Name = "doNotDisturbToolStripMenuItem1";
            this.doNotDisturbToolStripMenuItem1.Size = new System.Drawing.Size(155, 22);
            this.doNotDisturbToolStripMenuItem1.Text = "Do Not Disturb";
            this.doNotDisturbToolStripMenuItem1.Click += new System.EventHandler(this.statusDND_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(152, 6);
            this.toolStripSeparator10.Visible = false;
            // 
            // invisibleToolStripMenuItem
            // 
            this.invisibleToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("invisibleToolStripMenuItem.Image")));
            this.invisibleToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.invisibleToolStripMenuItem.Name = "invisibleToolStripMenuItem";
            this.invisibleToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.invisibleToolStripMenuItem.Text = "Invisible";
            this.invisibleToolStripMenuItem.Visible = false;
            this.invisibleToolStripMenuItem.Click += new System.EventHandler(this.statusInvisible_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(152, 6);
            // 
            // offlineToolStripMenuItem
            // 
            this.offlineToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("offlineToolStripMenuItem.Image")));
            this.offlineToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.offlineToolStripMenuItem.Name = "offlineToolStripMenuItem";
            this.offlineToolStripMenuItem.Size = new System.Drawing.Size(155, 22);
            this.offlineToolStripMenuItem.Text = "Offline";
            this.offlineToolStripMenuItem.Click += new System.EventHandler(this.statusOffline_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(113, 6);
            // 
            // m_notifyExit
            // 
            this.m_notifyExit.Name = "m_notifyExit";
            this.m_notifyExit.Size = new System.Drawing.Size(116, 22);
            this.m_notifyExit.Text = "E&xit";
            this.m_notifyExit.Click += new System.EventHandler(this.exit_Click);
            // 
            // m_discoManager
            // 
            this.m_discoManager.Stream = this.m_jabberClient;
            // 
            // m_rosterGroupMenu
            // 
            this.m_rosterGroupMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_rosterGroupMenuChat,
            this.toolStripSeparator18,
            this.m_rosterGroupMenuRename});
            this.m_rosterGroupMenu.Name = "m_rosterMenu";
            this.m_rosterGroupMenu.Size = new System.Drawing.Size(166, 54);
            // 
            // m_rosterGroupMenuChat
            // 
            this.m_rosterGroupMenuChat.Image = global::Quaderia.Client.Properties.Resources.Chat_Small;
            this.m_rosterGroupMenuChat.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_rosterGroupMenuChat.Name = "m_rosterGroupMenuChat";
            this.m_rosterGroupMenuChat.Size = new System.Drawing.Size(165, 22);
            this.m_rosterGroupMenuChat.Text = "Chat With Group";
            this.m_rosterGroupMenuChat.Click += new System.EventHandler(this.m_rosterGroupMenuChat_Click);
            // 
            // toolStripSeparator18
            // 
            this.toolStripSeparator18.Name = "toolStripSeparator18";
            this.toolStripSeparator18.Size = new System.Drawing.Size(162, 6);
            // 
            // m_rosterGroupMenuRename
            // 
            this.m_rosterGroupMenuRename.Name = "m_rosterGroupMenuRename";
            this.m_rosterGroupMenuRename.Size = new System.Drawing.Size(165, 22);
            this.m_rosterGroupMenuRename.Text = "Rename";
            this.m_rosterGroupMenuRename.Click += new System.EventHandler(this.m_rosterGroupMenuRename_Click);
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(737, 487);
            this.Controls.Add(this.m_splitContainer);
            this.Controls.Add(this.m_status);
            this.Controls.Add(this.m_menu);
            this.MainMenuStrip = this.m_menu;
            this.Name = "Main";
            this.Text = "Quaderia";
            this.Deactivate += new System.EventHandler(this.Main_Deactivate);
            this.Resize += new System.EventHandler(this.Main_Resize);
            this.Shown += new System.EventHandler(this.Main_Shown);
            this.Activated += new System.EventHandler(this.Main_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Main_FormClosing);
            this.Load += new System.EventHandler(this.Main_Load);
            this.m_menu.ResumeLayout(false);
            this.m_menu.PerformLayout();
            this.m_status.ResumeLayout(false);
            this.m_status.PerformLayout();
            this.m_splitContainer.Panel1.ResumeLayout(false);
            this.m_splitContainer.Panel2.ResumeLayout(false);
            this.m_splitContainer.Panel2.PerformLayout();
            this.m_splitContainer.ResumeLayout(false);
            this.m_appsStrip.ResumeLayout(false);
            this.m_appsStrip.PerformLayout();
            this.m_rosterMenu.ResumeLayout(false);
            this.m_notifyMenu.ResumeLayout(false);
            this.m_rosterGroupMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip m_menu;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_menuSave;
        private System.Windows.Forms.ToolStripMenuItem m_menuSaveAs;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem m_menuPrint;
        private System.Windows.Forms.ToolStripMenuItem m_menuPrintPreview;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem m_menuExit;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_menuUndo;
        private System.Windows.Forms.ToolStripMenuItem m_menuRedo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem m_menuCut;
        private System.Windows.Forms.ToolStripMenuItem m_menuCopy;
        private System.Windows.Forms.ToolStripMenuItem m_menuPaste;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem m_menuSelectAll;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_menuOptions;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem contentsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem indexToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem searchToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem m_menuAbout;
        private System.Windows.Forms.StatusStrip m_status;
        private System.Windows.Forms.SplitContainer m_splitContainer;
        private jabber.client.JabberClient m_jabberClient;
        private jabber.client.PresenceManager m_presenceManager;
        private jabber.client.RosterManager m_rosterManager;
        private jabber.connection.DiscoManager m_discoManager;
        private Quaderia.Gui.RosterTreeEx m_roster;
        private System.Windows.Forms.ToolStrip m_appsStrip;
        private System.Windows.Forms.ToolStripButton m_chatButton;
        private System.Windows.Forms.ToolStripButton m_musicButton;
        private System.Windows.Forms.ToolStripButton m_filesButton;
        private System.Windows.Forms.ToolStripButton m_profilesButton;
        private ProfileTabsControl m_profileTabs;
        private FileTabsControl m_fileTabs;
        private MusicTabsControl m_musicTabs;
        private ChatTabsControl m_chatTabs;
        private System.Windows.Forms.RichTextBox m_debug;
        private System.Windows.Forms.ToolStripTextBox m_search;
        private MattGriffith.Windows.Forms.NotifyIcon m_notifyIcon;
        private System.Windows.Forms.ContextMenuStrip m_notifyMenu;
        private System.Windows.Forms.ToolStripMenuItem m_notifyOpen;
        private System.Windows.Forms.ToolStripMenuItem m_notifyExit;
        private System.Windows.Forms.ToolStripMenuItem m_notifyMinimize;
        private System.Windows.Forms.ContextMenuStrip m_rosterMenu;
        private System.Windows.Forms.ToolStripMenuItem m_rosterMenuChat;
        private System.Windows.Forms.ToolStripMenuItem m_rosterMenuMusic;
        private System.Windows.Forms.ToolStripMenuItem m_rosterMenuFiles;
        private System.Windows.Forms.ToolStripMenuItem m_rosterMenuProfile;
        private System.Windows.Forms.ToolStripDropDownButton m_statusButton;
        private System.Windows.Forms.ToolStripMenuItem m_menuStatusOnline;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem m_menuStatusAway;
        private System.Windows.Forms.ToolStripMenuItem m_menuStatusDND;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem m_menuStatusInvisible;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem m_menuStatusOffline;
        private System.Windows.Forms.ToolStripMenuItem m_notifyStatus;
        private System.Windows.Forms.ToolStripMenuItem onlineToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem awayToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem doNotDisturbToolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripMenuItem invisibleToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripMenuItem offlineToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripMenuItem m_menuConnect;
        private System.Windows.Forms.ToolStripMenuItem m_menuDisconnect;
        private System.Windows.Forms.ToolStripStatusLabel m_statusLabel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
        private System.Windows.Forms.ToolStripMenuItem m_menuDebug;
        private System.Windows.Forms.ImageList m_rosterImages;
        private System.Windows.Forms.ImageList m_tabImages;
        private System.Windows.Forms.ToolStripButton m_searchButton;
        private System.Windows.Forms.ToolStripLabel m_searchLabel;
        private System.Windows.Forms.ToolStripMenuItem m_menuStatusChatty;
        private System.Windows.Forms.ToolStripMenuItem chattyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_rosterMenuMoveToGroup;
        private System.Windows.Forms.ContextMenuStrip m_rosterGroupMenu;
        private System.Windows.Forms.ToolStripMenuItem m_rosterGroupMenuChat;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
        private System.Windows.Forms.ToolStripMenuItem m_rosterMenuRename;
        private System.Windows.Forms.ToolStripMenuItem m_rosterGroupMenuRename;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator18;
        private System.Windows.Forms.ToolStripMenuItem m_menuStatus;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator16;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator17;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator19;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem7;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator20;
        private System.Windows.Forms.ToolStripMenuItem m_menuJoinGroup;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator21;
        private System.Windows.Forms.LinkLabel m_loginLink;
        private System.Windows.Forms.ToolStripMenuItem m_menuInviteFriends;
        private System.Windows.Forms.ToolStripButton m_inviteFriendsButton;
        private System.Windows.Forms.ToolStripButton m_joinGroupButton;
        private System.Windows.Forms.ToolStripMenuItem m_menuFAQ;
    }
}
