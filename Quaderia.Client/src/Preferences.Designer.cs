namespace Quaderia.Client
{
    partial class Preferences
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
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
            this.m_tabs = new System.Windows.Forms.TabControl();
            this.m_generalPage = new System.Windows.Forms.TabPage();
            this.m_loginStart = new System.Windows.Forms.CheckBox();
            this.m_windowsStart = new System.Windows.Forms.CheckBox();
            this.m_passwordLabel = new System.Windows.Forms.Label();
            this.m_password = new System.Windows.Forms.TextBox();
            this.m_rememberPassword = new System.Windows.Forms.CheckBox();
            this.m_downloadDirLabel = new System.Windows.Forms.Label();
            this.m_downloadDir = new System.Windows.Forms.TextBox();
            this.m_downloadDirBrowse = new System.Windows.Forms.Button();
            this.m_alertsPage = new System.Windows.Forms.TabPage();
            this.m_alertsDisabled = new System.Windows.Forms.CheckBox();
            this.m_alertFlags = new System.Windows.Forms.CheckedListBox();
            this.m_musicPage = new System.Windows.Forms.TabPage();
            this.m_musicEnabled = new System.Windows.Forms.CheckBox();
            this.m_musicAddFolder = new System.Windows.Forms.Button();
            this.m_musicAddFile = new System.Windows.Forms.Button();
            this.m_musicRemove = new System.Windows.Forms.Button();
            this.m_musicList = new System.Windows.Forms.ListBox();
            this.m_filesPage = new System.Windows.Forms.TabPage();
            this.m_filesEnabled = new System.Windows.Forms.CheckBox();
            this.m_filesAddFolder = new System.Windows.Forms.Button();
            this.m_filesAddFile = new System.Windows.Forms.Button();
            this.m_filesRemove = new System.Windows.Forms.Button();
            this.m_filesList = new System.Windows.Forms.ListBox();
            this.m_profilePage = new System.Windows.Forms.TabPage();
            this.m_summaryLabel = new System.Windows.Forms.Label();
            this.m_summary = new System.Windows.Forms.TextBox();
            this.m_urlLabel = new System.Windows.Forms.Label();
            this.m_url = new System.Windows.Forms.TextBox();
            this.m_pictureLabel = new System.Windows.Forms.Label();
            this.m_picture = new System.Windows.Forms.TextBox();
            this.m_pictureBrowse = new System.Windows.Forms.Button();
            this.m_connectionPage = new System.Windows.Forms.TabPage();
            this.m_networkHostLabel = new System.Windows.Forms.Label();
            this.m_networkHost = new System.Windows.Forms.TextBox();
            this.m_portLabel = new System.Windows.Forms.Label();
            this.m_port = new System.Windows.Forms.NumericUpDown();
            this.m_xmppPortLabel = new System.Windows.Forms.Label();
            this.m_xmppPort = new System.Windows.Forms.NumericUpDown();
            this.m_authHostLabel = new System.Windows.Forms.Label();
            this.m_authHost = new System.Windows.Forms.TextBox();
            this.m_authPortLabel = new System.Windows.Forms.Label();
            this.m_authPort = new System.Windows.Forms.NumericUpDown();
            this.m_toLabel = new System.Windows.Forms.Label();
            this.m_to = new System.Windows.Forms.TextBox();
            this.m_plaintext = new System.Windows.Forms.CheckBox();
            this.m_ok = new System.Windows.Forms.Button();
            this.m_cancel = new System.Windows.Forms.Button();
            this.m_tabs.SuspendLayout();
            this.m_generalPage.SuspendLayout();
            this.m_alertsPage.SuspendLayout();
            this.m_musicPage.SuspendLayout();
            this.m_filesPage.SuspendLayout();
            this.m_profilePage.SuspendLayout();
            this.m_connectionPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_port)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_xmppPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_authPort)).BeginInit();
            this.SuspendLayout();
            // 
            // m_tabs
            // 
            this.m_tabs.Controls.Add(this.m_generalPage);
            this.m_tabs.Controls.Add(this.m_alertsPage);
            this.m_tabs.Controls.Add(this.m_musicPage);
            this.m_tabs.Controls.Add(this.m_filesPage);
            this.m_tabs.Controls.Add(this.m_profilePage);
            this.m_tabs.Controls.Add(this.m_connectionPage);
            this.m_tabs.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.m_tabs.Location = new System.Drawing.Point(12, 12);
            this.m_tabs.Name = "m_tabs";
            this.m_tabs.SelectedIndex = 0;
            this.m_tabs.Size = new System.Drawing.Size(436, 316);
            this.m_tabs.TabIndex = 0;
            // 
            // m_generalPage
            // 
            this.m_generalPage.Controls.Add(this.m_loginStart);
            this.m_generalPage.Controls.Add(this.m_windowsStart);
            this.m_generalPage.Controls.Add(this.m_passwordLabel);
            this.m_generalPage.Controls.Add(this.m_password);
            this.m_generalPage.Controls.Add(this.m_rememberPassword);
            this.m_generalPage.Controls.Add(this.m_downloadDirLabel);
            this.m_generalPage.Controls.Add(this.m_downloadDir);
            this.m_generalPage.Controls.Add(this.m_downloadDirBrowse);
            this.m_generalPage.Location = new System.Drawing.Point(4, 22);
            this.m_generalPage.Name = "m_generalPage";
            this.m_generalPage.Padding = new System.Windows.Forms.Padding(3);
            this.m_generalPage.Size = new System.Drawing.Size(428, 290);
            this.m_generalPage.TabIndex = 0;
            this.m_generalPage.Text = "General";
            this.m_generalPage.UseVisualStyleBackColor = true;
            // 
            // m_loginStart
            // 
            this.m_loginStart.AutoSize = true;
            this.m_loginStart.Location = new System.Drawing.Point(12, 14);
            this.m_loginStart.Name = "m_loginStart";
            this.m_loginStart.Size = new System.Drawing.Size(188, 17);
            this.m_loginStart.TabIndex = 0;
            this.m_loginStart.Text = "Connect when Quaderia starts";
            this.m_loginStart.UseVisualStyleBackColor = true;
            // 
            // m_windowsStart
            // 
            this.m_windowsStart.AutoSize = true;
            this.m_windowsStart.Location = new System.Drawing.Point(12, 37);
            this.m_windowsStart.Name = "m_windowsStart";
            this.m_windowsStart.Size = new System.Drawing.Size(188, 17);
            this.m_windowsStart.TabIndex = 1;
            this.m_windowsStart.Text = "Start Quaderia when I log in";
            this.m_windowsStart.UseVisualStyleBackColor = true;
            // 
            // m_passwordLabel
            // 
            this.m_passwordLabel.AutoSize = true;
            this.m_passwordLabel.Location = new System.Drawing.Point(9, 70);
            this.m_passwordLabel.Name = "m_passwordLabel";
            this.m_passwordLabel.Size = new System.Drawing.Size(54, 13);
            this.m_passwordLabel.TabIndex = 2;
            this.m_passwordLabel.Text = "Password:";
            // 
            // m_password
            // 
            this.m_password.Location = new System.Drawing.Point(105, 67);
            this.m_password.Name = "m_password";
            this.m_password.PasswordChar = '*';
            this.m_password.Size = new System.Drawing.Size(200, 20);
            this.m_password.TabIndex = 3;
            // 
            // m_rememberPassword
            // 
            this.m_rememberPassword.AutoSize = true;
            this.m_rememberPassword.Location = new System.Drawing.Point(105, 93);
            this.m_rememberPassword.Name = "m_rememberPassword";
            this.m_rememberPassword.Size = new System.Drawing.Size(140, 17);
            this.m_rememberPassword.TabIndex = 4;
            this.m_rememberPassword.Text = "Remember my password";
            this.m_rememberPassword.UseVisualStyleBackColor = true;
            // 
            // m_downloadDirLabel
            // 
            this.m_downloadDirLabel.AutoSize = true;
            this.m_downloadDirLabel.Location = new System.Drawing.Point(9, 130);
            this.m_downloadDirLabel.Name = "m_downloadDirLabel";
            this.m_downloadDirLabel.Size = new System.Drawing.Size(96, 13);
            this.m_downloadDirLabel.TabIndex = 5;
            this.m_downloadDirLabel.Text = "Download folder:";
            // 
            // m_downloadDir
            // 
            this.m_downloadDir.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.m_downloadDir.Location = new System.Drawing.Point(12, 148);
            this.m_downloadDir.Name = "m_downloadDir";
            this.m_downloadDir.Size = new System.Drawing.Size(322, 20);
            this.m_downloadDir.TabIndex = 6;
            // 
            // m_downloadDirBrowse
            // 
            this.m_downloadDirBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.m_downloadDirBrowse.Location = new System.Drawing.Point(340, 146);
            this.m_downloadDirBrowse.Name = "m_downloadDirBrowse";
            this.m_downloadDirBrowse.Size = new System.Drawing.Size(75, 23);
            this.m_downloadDirBrowse.TabIndex = 7;
            this.m_downloadDirBrowse.Text = "Browse...";
            this.m_downloadDirBrowse.UseVisualStyleBackColor = true;
            this.m_downloadDirBrowse.Click += new System.EventHandler(this.m_downloadDirBrowse_Click);
            // 
            // m_alertsPage
            // 
            this.m_alertsPage.Controls.Add(this.m_alertsDisabled);
            this.m_alertsPage.Controls.Add(this.m_alertFlags);
            this.m_alertsPage.Location = new System.Drawing.Point(4, 22);
            this.m_alertsPage.Name = "m_alertsPage";
            this.m_alertsPage.Padding = new System.Windows.Forms.Padding(3);
            this.m_alertsPage.Size = new System.Drawing.Size(428, 290);
            this.m_alertsPage.TabIndex = 1;
            this.m_alertsPage.Text = "Alerts";
            this.m_alertsPage.UseVisualStyleBackColor = true;
            // 
            // m_alertsDisabled
            // 
            this.m_alertsDisabled.AutoSize = true;
            this.m_alertsDisabled.Location = new System.Drawing.Point(12, 14);
            this.m_alertsDisabled.Name = "m_alertsDisabled";
            this.m_alertsDisabled.Size = new System.Drawing.Size(134, 17);
            this.m_alertsDisabled.TabIndex = 0;
            this.m_alertsDisabled.Text = "Turn off all alerts";
            this.m_alertsDisabled.UseVisualStyleBackColor = true;
            this.m_alertsDisabled.CheckedChanged += new System.EventHandler(this.m_alertsDisabled_CheckedChanged);
            // 
            // m_alertFlags
            // 
            this.m_alertFlags.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.m_alertFlags.CheckOnClick = true;
            this.m_alertFlags.IntegralHeight = false;
            this.m_alertFlags.Location = new System.Drawing.Point(12, 40);
            this.m_alertFlags.Name = "m_alertFlags";
            this.m_alertFlags.Size = new System.Drawing.Size(403, 238);
            this.m_alertFlags.TabIndex = 1;
            // 
            // m_musicPage
            // 
            this.m_musicPage.Controls.Add(this.m_musicEnabled);
            this.m_musicPage.Controls.Add(this.m_musicAddFolder);
            this.m_musicPage.Controls.Add(this.m_musicAddFile);
            this.m_musicPage.Controls.Add(this.m_musicRemove);
            this.m_musicPage.Controls.Add(this.m_musicList);
            this.m_musicPage.Location = new System.Drawing.Point(4, 22);
            this.m_musicPage.Name = "m_musicPage";
            this.m_musicPage.Padding = new System.Windows.Forms.Padding(3);
            this.m_musicPage.Size = new System.Drawing.Size(428, 290);
            this.m_musicPage.TabIndex = 2;
            this.m_musicPage.Text = "Music";
            this.m_musicPage.UseVisualStyleBackColor = true;
            // 
            // m_musicEnabled
            // 
            this.m_musicEnabled.AutoSize = true;
            this.m_musicEnabled.Location = new System.Drawing.Point(12, 14);
            this.m_musicEnabled.Name = "m_musicEnabled";
            this.m_musicEnabled.Size = new System.Drawing.Size(224, 17);
            this.m_musicEnabled.TabIndex = 0;
            this.m_musicEnabled.Text = "Share my music with people near me";
            this.m_musicEnabled.UseVisualStyleBackColor = true;
            this.m_musicEnabled.CheckedChanged += new System.EventHandler(this.m_musicEnabled_CheckedChanged);
            // 
            // m_musicAddFolder
            // 
            this.m_musicAddFolder.Location = new System.Drawing.Point(12, 40);
            this.m_musicAddFolder.Name = "m_musicAddFolder";
            this.m_musicAddFolder.Size = new System.Drawing.Size(75, 23);
            this.m_musicAddFolder.TabIndex = 1;
            this.m_musicAddFolder.Text = "Add Folder";
            this.m_musicAddFolder.UseVisualStyleBackColor = true;
            this.m_musicAddFolder.Click += new System.EventHandler(this.m_musicAddFolder_Click);
            // 
            // m_musicAddFile
            // 
            this.m_musicAddFile.Location = new System.Drawing.Point(93, 40);
            this.m_musicAddFile.Name = "m_musicAddFile";
            this.m_musicAddFile.Size = new System.Drawing.Size(75, 23);
            this.m_musicAddFile.TabIndex = 2;
            this.m_musicAddFile.Text = "Add Songs";
            this.m_musicAddFile.UseVisualStyleBackColor = true;
            this.m_musicAddFile.Click += new System.EventHandler(this.m_musicAddFile_Click);
            // 
            // m_musicRemove
            // 
            this.m_musicRemove.Location = new System.Drawing.Point(174, 40);
            this.m_musicRemove.Name = "m_musicRemove";
            this.m_musicRemove.Size = new System.Drawing.Size(102, 23);
            this.m_musicRemove.TabIndex = 3;
            this.m_musicRemove.Text = "Remove Selected";
            this.m_musicRemove.UseVisualStyleBackColor = true;
            this.m_musicRemove.Click += new System.EventHandler(this.m_musicRemove_Click);
            // 
            // m_musicList
            // 
            this.m_musicList.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.m_musicList.HorizontalScrollbar = true;
            this.m_musicList.IntegralHeight = false;
            this.m_musicList.Location = new System.Drawing.Point(12, 72);
            this.m_musicList.Name = "m_musicList";
            this.m_musicList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.m_musicList.Size = new System.Drawing.Size(403, 206);
            this.m_musicList.TabIndex = 4;
            // 
            // m_filesPage
            // 
            this.m_filesPage.Controls.Add(this.m_filesEnabled);
            this.m_filesPage.Controls.Add(this.m_filesAddFolder);
            this.m_filesPage.Controls.Add(this.m_filesAddFile);
            this.m_filesPage.Controls.Add(this.m_filesRemove);
            this.m_filesPage.Controls.Add(this.m_filesList);
            this.m_filesPage.Location = new System.Drawing.Point(4, 22);
            this.m_filesPage.Name = "m_filesPage";
            this.m_filesPage.Padding = new System.Windows.Forms.Padding(3);
            this.m_filesPage.Size = new System.Drawing.Size(428, 290);
            this.m_filesPage.TabIndex = 3;
            this.m_filesPage.Text = "Files";
            this.m_filesPage.UseVisualStyleBackColor = true;
            // 
            // m_filesEnabled
            // 
            this.m_filesEnabled.AutoSize = true;
            this.m_filesEnabled.Location = new System.Drawing.Point(12, 14);
            this.m_filesEnabled.Name = "m_filesEnabled";
            this.m_filesEnabled.Size = new System.Drawing.Size(224, 17);
            this.m_filesEnabled.TabIndex = 0;
            this.m_filesEnabled.Text = "Share my files with people near me";
            this.m_filesEnabled.UseVisualStyleBackColor = true;
            this.m_filesEnabled.CheckedChanged += new System.EventHandler(this.m_filesEnabled_CheckedChanged);
            // 
            // m_filesAddFolder
            // 
            this.m_filesAddFolder.Location = new System.Drawing.Point(12, 40);
            this.m_filesAddFolder.Name = "m_filesAddFolder";
            this.m_filesAddFolder.Size = new System.Drawing.Size(75, 23);
            this.m_filesAddFolder.TabIndex = 1;
            this.m_filesAddFolder.Text = "Add Folder";
            this.m_filesAddFolder.UseVisualStyleBackColor = true;
            this.m_filesAddFolder.Click += new System.EventHandler(this.m_filesAddFolder_Click);
            // 
            // m_filesAddFile
            // 
            this.m_filesAddFile.Location = new System.Drawing.Point(93, 40);
            this.m_filesAddFile.Name = "m_filesAddFile";
            this.m_filesAddFile.Size = new System.Drawing.Size(75, 23);
            this.m_filesAddFile.TabIndex = 2;
            this.m_filesAddFile.Text = "Add Files";
            this.m_filesAddFile.UseVisualStyleBackColor = true;
            this.m_filesAddFile.Click += new System.EventHandler(this.m_filesAddFile_Click);
            // 
            // m_filesRemove
            // 
            this.m_filesRemove.Location = new System.Drawing.Point(174, 40);
            this.m_filesRemove.Name = "m_filesRemove";
            this.m_filesRemove.Size = new System.Drawing.Size(102, 23);
            this.m_filesRemove.TabIndex = 3;
            this.m_filesRemove.Text = "Remove Selected";
            this.m_filesRemove.UseVisualStyleBackColor = true;
            this.m_filesRemove.Click += new System.EventHandler(this.m_filesRemove_Click);
            // 
            // m_filesList
            // 
            this.m_filesList.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.m_filesList.HorizontalScrollbar = true;
            this.m_filesList.IntegralHeight = false;
            this.m_filesList.Location = new System.Drawing.Point(12, 72);
            this.m_filesList.Name = "m_filesList";
            this.m_filesList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.m_filesList.Size = new System.Drawing.Size(403, 206);
            this.m_filesList.TabIndex = 4;
            // 
            // m_profilePage
            // 
            this.m_profilePage.Controls.Add(this.m_summaryLabel);
            this.m_profilePage.Controls.Add(this.m_summary);
            this.m_profilePage.Controls.Add(this.m_urlLabel);
            this.m_profilePage.Controls.Add(this.m_url);
            this.m_profilePage.Controls.Add(this.m_pictureLabel);
            this.m_profilePage.Controls.Add(this.m_picture);
            this.m_profilePage.Controls.Add(this.m_pictureBrowse);
            this.m_profilePage.Location = new System.Drawing.Point(4, 22);
            this.m_profilePage.Name = "m_profilePage";
            this.m_profilePage.Padding = new System.Windows.Forms.Padding(3);
            this.m_profilePage.Size = new System.Drawing.Size(428, 290);
            this.m_profilePage.TabIndex = 4;
            this.m_profilePage.Text = "Profile";
            this.m_profilePage.UseVisualStyleBackColor = true;
            // 
            // m_summaryLabel
            // 
            this.m_summaryLabel.AutoSize = true;
            this.m_summaryLabel.Location = new System.Drawing.Point(9, 14);
            this.m_summaryLabel.Name = "m_summaryLabel";
            this.m_summaryLabel.Size = new System.Drawing.Size(54, 13);
            this.m_summaryLabel.TabIndex = 0;
            this.m_summaryLabel.Text = "About me:";
            // 
            // m_summary
            // 
            this.m_summary.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.m_summary.Location = new System.Drawing.Point(12, 32);
            this.m_summary.Multiline = true;
            this.m_summary.Name = "m_summary";
            this.m_summary.Size = new System.Drawing.Size(403, 80);
            this.m_summary.TabIndex = 1;
            // 
            // m_urlLabel
            // 
            this.m_urlLabel.AutoSize = true;
            this.m_urlLabel.Location = new System.Drawing.Point(9, 124);
            this.m_urlLabel.Name = "m_urlLabel";
            this.m_urlLabel.Size = new System.Drawing.Size(54, 13);
            this.m_urlLabel.TabIndex = 2;
            this.m_urlLabel.Text = "Web page:";
            // 
            // m_url
            // 
            this.m_url.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.m_url.Location = new System.Drawing.Point(12, 142);
            this.m_url.Name = "m_url";
            this.m_url.Size = new System.Drawing.Size(403, 20);
            this.m_url.TabIndex = 3;
            // 
            // m_pictureLabel
            // 
            this.m_pictureLabel.AutoSize = true;
            this.m_pictureLabel.Location = new System.Drawing.Point(9, 174);
            this.m_pictureLabel.Name = "m_pictureLabel";
            this.m_pictureLabel.Size = new System.Drawing.Size(48, 13);
            this.m_pictureLabel.TabIndex = 4;
            this.m_pictureLabel.Text = "Picture:";
            // 
            // m_picture
            // 
            this.m_picture.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.m_picture.Location = new System.Drawing.Point(12, 192);
            this.m_picture.Name = "m_picture";
            this.m_picture.Size = new System.Drawing.Size(322, 20);
            this.m_picture.TabIndex = 5;
            // 
            // m_pictureBrowse
            // 
            this.m_pictureBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.m_pictureBrowse.Location = new System.Drawing.Point(340, 190);
            this.m_pictureBrowse.Name = "m_pictureBrowse";
            this.m_pictureBrowse.Size = new System.Drawing.Size(75, 23);
            this.m_pictureBrowse.TabIndex = 6;
            this.m_pictureBrowse.Text = "Browse...";
            this.m_pictureBrowse.UseVisualStyleBackColor = true;
            this.m_pictureBrowse.Click += new System.EventHandler(this.m_pictureBrowse_Click);
            // 
            // m_connectionPage
            // 
            this.m_connectionPage.Controls.Add(this.m_networkHostLabel);
            this.m_connectionPage.Controls.Add(this.m_networkHost);
            this.m_connectionPage.Controls.Add(this.m_portLabel);
            this.m_connectionPage.Controls.Add(this.m_port);
            this.m_connectionPage.Controls.Add(this.m_xmppPortLabel);
            this.m_connectionPage.Controls.Add(this.m_xmppPort);
            this.m_connectionPage.Controls.Add(this.m_authHostLabel);
            this.m_connectionPage.Controls.Add(this.m_authHost);
            this.m_connectionPage.Controls.Add(this.m_authPortLabel);
            this.m_connectionPage.Controls.Add(this.m_authPort);
            this.m_connectionPage.Controls.Add(this.m_toLabel);
            this.m_connectionPage.Controls.Add(this.m_to);
            this.m_connectionPage.Controls.Add(this.m_plaintext);
            this.m_connectionPage.Location = new System.Drawing.Point(4, 22);
            this.m_connectionPage.Name = "m_connectionPage";
            this.m_connectionPage.Padding = new System.Windows.Forms.Padding(3);
            this.m_connectionPage.Size = new System.Drawing.Size(428, 290);
            this.m_connectionPage.TabIndex = 5;
            this.m_connectionPage.Text = "Connection";
            this.m_connectionPage.UseVisualStyleBackColor = true;
            // 
            // m_networkHostLabel
            // 
            this.m_networkHostLabel.AutoSize = true;
            this.m_networkHostLabel.Location = new System.Drawing.Point(9, 17);
            this.m_networkHostLabel.Name = "m_networkHostLabel";
            this.m_networkHostLabel.Size = new System.Drawing.Size(108, 13);
            this.m_networkHostLabel.TabIndex = 0;
            this.m_networkHostLabel.Text = "Local server host:";
            // 
            // m_networkHost
            // 
            this.m_networkHost.Location = new System.Drawing.Point(140, 14);
            this.m_networkHost.Name = "m_networkHost";
            this.m_networkHost.Size = new System.Drawing.Size(200, 20);
            this.m_networkHost.TabIndex = 1;
            // 
            // m_portLabel
            // 
            this.m_portLabel.AutoSize = true;
            this.m_portLabel.Location = new System.Drawing.Point(9, 45);
            this.m_portLabel.Name = "m_portLabel";
            this.m_portLabel.Size = new System.Drawing.Size(108, 13);
            this.m_portLabel.TabIndex = 2;
            this.m_portLabel.Text = "Local server port:";
            // 
            // m_port
            // 
            this.m_port.Location = new System.Drawing.Point(140, 42);
            this.m_port.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.m_port.Name = "m_port";
            this.m_port.Size = new System.Drawing.Size(80, 20);
            this.m_port.TabIndex = 3;
            // 
            // m_xmppPortLabel
            // 
            this.m_xmppPortLabel.AutoSize = true;
            this.m_xmppPortLabel.Location = new System.Drawing.Point(9, 73);
            this.m_xmppPortLabel.Name = "m_xmppPortLabel";
            this.m_xmppPortLabel.Size = new System.Drawing.Size(60, 13);
            this.m_xmppPortLabel.TabIndex = 4;
            this.m_xmppPortLabel.Text = "Peer port:";
            // 
            // m_xmppPort
            // 
            this.m_xmppPort.Location = new System.Drawing.Point(140, 70);
            this.m_xmppPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.m_xmppPort.Name = "m_xmppPort";
            this.m_xmppPort.Size = new System.Drawing.Size(80, 20);
            this.m_xmppPort.TabIndex = 5;
            // 
            // m_authHostLabel
            // 
            this.m_authHostLabel.AutoSize = true;
            this.m_authHostLabel.Location = new System.Drawing.Point(9, 101);
            this.m_authHostLabel.Name = "m_authHostLabel";
            this.m_authHostLabel.Size = new System.Drawing.Size(96, 13);
            this.m_authHostLabel.TabIndex = 6;
            this.m_authHostLabel.Text = "Quaderia server:";
            // 
            // m_authHost
            // 
            this.m_authHost.Location = new System.Drawing.Point(140, 98);
            this.m_authHost.Name = "m_authHost";
            this.m_authHost.Size = new System.Drawing.Size(200, 20);
            this.m_authHost.TabIndex = 7;
            // 
            // m_authPortLabel
            // 
            this.m_authPortLabel.AutoSize = true;
            this.m_authPortLabel.Location = new System.Drawing.Point(9, 129);
            this.m_authPortLabel.Name = "m_authPortLabel";
            this.m_authPortLabel.Size = new System.Drawing.Size(126, 13);
            this.m_authPortLabel.TabIndex = 8;
            this.m_authPortLabel.Text = "Quaderia server port:";
            // 
            // m_authPort
            // 
            this.m_authPort.Location = new System.Drawing.Point(140, 126);
            this.m_authPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.m_authPort.Name = "m_authPort";
            this.m_authPort.Size = new System.Drawing.Size(80, 20);
            this.m_authPort.TabIndex = 9;
            // 
            // m_toLabel
            // 
            this.m_toLabel.AutoSize = true;
            this.m_toLabel.Location = new System.Drawing.Point(9, 157);
            this.m_toLabel.Name = "m_toLabel";
            this.m_toLabel.Size = new System.Drawing.Size(42, 13);
            this.m_toLabel.TabIndex = 10;
            this.m_toLabel.Text = "Domain:";
            // 
            // m_to
            // 
            this.m_to.Location = new System.Drawing.Point(140, 154);
            this.m_to.Name = "m_to";
            this.m_to.Size = new System.Drawing.Size(200, 20);
            this.m_to.TabIndex = 11;
            // 
            // m_plaintext
            // 
            this.m_plaintext.AutoSize = true;
            this.m_plaintext.Location = new System.Drawing.Point(140, 185);
            this.m_plaintext.Name = "m_plaintext";
            this.m_plaintext.Size = new System.Drawing.Size(152, 17);
            this.m_plaintext.TabIndex = 12;
            this.m_plaintext.Text = "Allow plain text login";
            this.m_plaintext.UseVisualStyleBackColor = true;
            // 
            // m_ok
            // 
            this.m_ok.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.m_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_ok.Location = new System.Drawing.Point(292, 338);
            this.m_ok.Name = "m_ok";
            this.m_ok.Size = new System.Drawing.Size(75, 23);
            this.m_ok.TabIndex = 1;
            this.m_ok.Text = "&OK";
            this.m_ok.UseVisualStyleBackColor = true;
            // 
            // m_cancel
            // 
            this.m_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.m_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancel.Location = new System.Drawing.Point(373, 338);
            this.m_cancel.Name = "m_cancel";
            this.m_cancel.Size = new System.Drawing.Size(75, 23);
            this.m_cancel.TabIndex = 2;
            this.m_cancel.Text = "&Cancel";
            this.m_cancel.UseVisualStyleBackColor = true;
            // 
            // Preferences
            // 
            this.AcceptButton = this.m_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_cancel;
            this.ClientSize = new System.Drawing.Size(460, 373);
            this.Controls.Add(this.m_cancel);
            this.Controls.Add(this.m_ok);
            this.Controls.Add(this.m_tabs);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Preferences";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Quaderia Options";
            ((System.ComponentModel.ISupportInitialize)(this.m_port)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_xmppPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_authPort)).EndInit();
            this.m_tabs.ResumeLayout(false);
            this.m_generalPage.ResumeLayout(false);
            this.m_generalPage.PerformLayout();
            this.m_alertsPage.ResumeLayout(false);
            this.m_alertsPage.PerformLayout();
            this.m_musicPage.ResumeLayout(false);
            this.m_musicPage.PerformLayout();
            this.m_filesPage.ResumeLayout(false);
            this.m_filesPage.PerformLayout();
            this.m_profilePage.ResumeLayout(false);
            this.m_profilePage.PerformLayout();
            this.m_connectionPage.ResumeLayout(false);
            this.m_connectionPage.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TabControl m_tabs;
        private System.Windows.Forms.TabPage m_generalPage;
        private System.Windows.Forms.CheckBox m_loginStart;
        private System.Windows.Forms.CheckBox m_windowsStart;
        private System.Windows.Forms.Label m_passwordLabel;
        private System.Windows.Forms.TextBox m_password;
        private System.Windows.Forms.CheckBox m_rememberPassword;
        private System.Windows.Forms.Label m_downloadDirLabel;
        private System.Windows.Forms.TextBox m_downloadDir;
        private System.Windows.Forms.Button m_downloadDirBrowse;
        private System.Windows.Forms.TabPage m_alertsPage;
        private System.Windows.Forms.CheckBox m_alertsDisabled;
        private System.Windows.Forms.CheckedListBox m_alertFlags;
        private System.Windows.Forms.TabPage m_musicPage;
        private System.Windows.Forms.CheckBox m_musicEnabled;
        private System.Windows.Forms.Button m_musicAddFolder;
        private System.Windows.Forms.Button m_musicAddFile;
        private System.Windows.Forms.Button m_musicRemove;
        private System.Windows.Forms.ListBox m_musicList;
        private System.Windows.Forms.TabPage m_filesPage;
        private System.Windows.Forms.CheckBox m_filesEnabled;
        private System.Windows.Forms.Button m_filesAddFolder;
        private System.Windows.Forms.Button m_filesAddFile;
        private System.Windows.Forms.Button m_filesRemove;
        private System.Windows.Forms.ListBox m_filesList;
        private System.Windows.Forms.TabPage m_profilePage;
        private System.Windows.Forms.Label m_summaryLabel;
        private System.Windows.Forms.TextBox m_summary;
        private System.Windows.Forms.Label m_urlLabel;
        private System.Windows.Forms.TextBox m_url;
        private System.Windows.Forms.Label m_pictureLabel;
        private System.Windows.Forms.TextBox m_picture;
        private System.Windows.Forms.Button m_pictureBrowse;
        private System.Windows.Forms.TabPage m_connectionPage;
        private System.Windows.Forms.Label m_networkHostLabel;
        private System.Windows.Forms.TextBox m_networkHost;
        private System.Windows.Forms.Label m_portLabel;
        private System.Windows.Forms.NumericUpDown m_port;
        private System.Windows.Forms.Label m_xmppPortLabel;
        private System.Windows.Forms.NumericUpDown m_xmppPort;
        private System.Windows.Forms.Label m_authHostLabel;
        private System.Windows.Forms.TextBox m_authHost;
        private System.Windows.Forms.Label m_authPortLabel;
        private System.Windows.Forms.NumericUpDown m_authPort;
        private System.Windows.Forms.Label m_toLabel;
        private System.Windows.Forms.TextBox m_to;
        private System.Windows.Forms.CheckBox m_plaintext;
        private System.Windows.Forms.Button m_ok;
        private System.Windows.Forms.Button m_cancel;
    }
}
