namespace Quaderia.Client {
    partial class ProfileSummControl {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.m_topTable = new System.Windows.Forms.TableLayoutPanel();
            this.m_picture = new System.Windows.Forms.PictureBox();
            this.m_detailsTable = new System.Windows.Forms.TableLayoutPanel();
            this.m_nameLabel = new System.Windows.Forms.Label();
            this.m_networksLabel = new System.Windows.Forms.Label();
            this.m_name = new System.Windows.Forms.LinkLabel();
            this.m_networks = new System.Windows.Forms.RichTextBox();
            this.m_actionsTable = new System.Windows.Forms.TableLayoutPanel();
            this.m_addRemoveFriend = new System.Windows.Forms.LinkLabel();
            this.m_viewFiles = new System.Windows.Forms.LinkLabel();
            this.m_viewMusic = new System.Windows.Forms.LinkLabel();
            this.m_poke = new System.Windows.Forms.LinkLabel();
            this.m_quickBreak = new System.Windows.Forms.LinkLabel();
            this.m_chat = new System.Windows.Forms.LinkLabel();
            this.m_topTable.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_picture)).BeginInit();
            this.m_detailsTable.SuspendLayout();
            this.m_actionsTable.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_topTable
            // 
            this.m_topTable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_topTable.ColumnCount = 3;
            this.m_topTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 101F));
            this.m_topTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_topTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 101F));
            this.m_topTable.Controls.Add(this.m_picture, 0, 0);
            this.m_topTable.Controls.Add(this.m_detailsTable, 1, 0);
            this.m_topTable.Controls.Add(this.m_actionsTable, 2, 0);
            this.m_topTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_topTable.Location = new System.Drawing.Point(0, 0);
            this.m_topTable.Name = "m_topTable";
            this.m_topTable.RowCount = 1;
            this.m_topTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_topTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 101F));
            this.m_topTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 101F));
            this.m_topTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 101F));
            this.m_topTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 101F));
            this.m_topTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 101F));
            this.m_topTable.Size = new System.Drawing.Size(500, 101);
            this.m_topTable.TabIndex = 5;
            // 
            // m_picture
            // 
            this.m_picture.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_picture.BackColor = System.Drawing.Color.Transparent;
            this.m_picture.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_picture.ErrorImage = global::Quaderia.Client.Properties.Resources.Profiles_Large;
            this.m_picture.Image = global::Quaderia.Client.Properties.Resources.Profiles_Large;
            this.m_picture.InitialImage = global::Quaderia.Client.Properties.Resources.Profiles_Large;
            this.m_picture.Location = new System.Drawing.Point(3, 3);
            this.m_picture.Name = "m_picture";
            this.m_picture.Size = new System.Drawing.Size(95, 95);
            this.m_picture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.m_picture.TabIndex = 1;
            this.m_picture.TabStop = false;
            this.m_picture.Click += new System.EventHandler(this.m_picture_Click);
            // 
            // m_detailsTable
            // 
            this.m_detailsTable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_detailsTable.ColumnCount = 2;
            this.m_detailsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.m_detailsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.m_detailsTable.Controls.Add(this.m_nameLabel, 0, 0);
            this.m_detailsTable.Controls.Add(this.m_networksLabel, 0, 1);
            this.m_detailsTable.Controls.Add(this.m_name, 1, 0);
            this.m_detailsTable.Controls.Add(this.m_networks, 1, 1);
            this.m_detailsTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_detailsTable.Location = new System.Drawing.Point(104, 3);
            this.m_detailsTable.Name = "m_detailsTable";
            this.m_detailsTable.RowCount = 2;
            this.m_detailsTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_detailsTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_detailsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_detailsTable.Size = new System.Drawing.Size(292, 95);
            this.m_detailsTable.TabIndex = 13;
            // 
            // m_nameLabel
            // 
            this.m_nameLabel.AutoSize = true;
            this.m_nameLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_nameLabel.Location = new System.Drawing.Point(3, 0);
            this.m_nameLabel.Name = "m_nameLabel";
            this.m_nameLabel.Size = new System.Drawing.Size(69, 13);
            this.m_nameLabel.TabIndex = 0;
            this.m_nameLabel.Text = "Name:";
            // 
            // m_networksLabel
            // 
            this.m_networksLabel.AutoSize = true;
            this.m_networksLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_networksLabel.Location = new System.Drawing.Point(3, 13);
            this.m_networksLabel.Name = "m_networksLabel";
            this.m_networksLabel.Size = new System.Drawing.Size(69, 85);
            this.m_networksLabel.TabIndex = 1;
            this.m_networksLabel.Text = "Networks:";
            // 
            // m_name
            // 
            this.m_name.AutoSize = true;
            this.m_name.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_name.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.m_name.Location = new System.Drawing.Point(78, 0);
            this.m_name.Name = "m_name";
            this.m_name.Size = new System.Drawing.Size(211, 13);
            this.m_name.TabIndex = 2;
            this.m_name.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_name_LinkClicked);
            // 
            // m_networks
            // 
            this.m_networks.BackColor = System.Drawing.Color.White;
            this.m_networks.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_networks.Cursor = System.Windows.Forms.Cursors.Default;
            this.m_networks.DetectUrls = false;
            this.m_networks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_networks.Location = new System.Drawing.Point(80, 16);
            this.m_networks.Margin = new System.Windows.Forms.Padding(5, 3, 3, 3);
            this.m_networks.Name = "m_networks";
            this.m_networks.ReadOnly = true;
            this.m_networks.Size = new System.Drawing.Size(209, 79);
            this.m_networks.TabIndex = 3;
            this.m_networks.Text = "";
            this.m_networks.SelectionChanged += new System.EventHandler(this.m_networks_SelectionChanged);
            // 
            // m_actionsTable
            // 
            this.m_actionsTable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_actionsTable.ColumnCount = 1;
            this.m_actionsTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_actionsTable.Controls.Add(this.m_addRemoveFriend, 0, 5);
            this.m_actionsTable.Controls.Add(this.m_viewFiles, 0, 4);
            this.m_actionsTable.Controls.Add(this.m_viewMusic, 0, 3);
            this.m_actionsTable.Controls.Add(this.m_poke, 0, 2);
            this.m_actionsTable.Controls.Add(this.m_quickBreak, 0, 1);
            this.m_actionsTable.Controls.Add(this.m_chat, 0, 0);
            this.m_actionsTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_actionsTable.Location = new System.Drawing.Point(402, 3);
            this.m_actionsTable.Name = "m_actionsTable";
            this.m_actionsTable.RowCount = 6;
            this.m_actionsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.m_actionsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.m_actionsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.m_actionsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.m_actionsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.m_actionsTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.m_actionsTable.Size = new System.Drawing.Size(95, 95);
            this.m_actionsTable.TabIndex = 14;
            // 
            // m_addRemoveFriend
            // 
            this.m_addRemoveFriend.AutoSize = true;
            this.m_addRemoveFriend.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_addRemoveFriend.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.m_addRemoveFriend.Location = new System.Drawing.Point(3, 75);
            this.m_addRemoveFriend.Name = "m_addRemoveFriend";
            this.m_addRemoveFriend.Size = new System.Drawing.Size(89, 20);
            this.m_addRemoveFriend.TabIndex = 8;
            this.m_addRemoveFriend.TabStop = true;
            this.m_addRemoveFriend.Text = "Remove Friend";
            this.m_addRemoveFriend.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_addRemoveFriend_LinkClicked);
            // 
            // m_viewFiles
            // 
            this.m_viewFiles.AutoSize = true;
            this.m_viewFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_viewFiles.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.m_viewFiles.Location = new System.Drawing.Point(3, 60);
            this.m_viewFiles.Name = "m_viewFiles";
            this.m_viewFiles.Size = new System.Drawing.Size(89, 15);
            this.m_viewFiles.TabIndex = 7;
            this.m_viewFiles.TabStop = true;
            this.m_viewFiles.Text = "View Files";
            this.m_viewFiles.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_viewFiles_LinkClicked);
            // 
            // m_viewMusic
            // 
            this.m_viewMusic.AutoSize = true;
            this.m_viewMusic.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_viewMusic.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.m_viewMusic.Location = new System.Drawing.Point(3, 45);
            this.m_viewMusic.Name = "m_viewMusic";
            this.m_viewMusic.Size = new System.Drawing.Size(89, 15);
            this.m_viewMusic.TabIndex = 6;
            this.m_viewMusic.TabStop = true;
            this.m_viewMusic.Text = "View Music";
            this.m_viewMusic.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_viewMusic_LinkClicked);
            // 
            // m_poke
            // 
            this.m_poke.AutoSize = true;
            this.m_poke.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_poke.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.m_poke.Location = new System.Drawing.Point(3, 30);
            this.m_poke.Name = "m_poke";
            this.m_poke.Size = new System.Drawing.Size(89, 15);
            this.m_poke.TabIndex = 4;
            this.m_poke.TabStop = true;
            this.m_poke.Text = "Poke Them!";
            this.m_poke.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_poke_LinkClicked);
            // 
            // m_quickBreak
            // 
            this.m_quickBreak.AutoSize = true;
            this.m_quickBreak.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_quickBreak.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.m_quickBreak.Location = new System.Drawing.Point(3, 15);
            this.m_quickBreak.Name = "m_quickBreak";
            this.m_quickBreak.Size = new System.Drawing.Size(89, 15);
            this.m_quickBreak.TabIndex = 9;
            this.m_quickBreak.TabStop = true;
            this.m_quickBreak.Text = "Quick Break!";
            this.m_quickBreak.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_quickBreak_LinkClicked);
            // 
            // m_chat
            // 
            this.m_chat.AutoSize = true;
            this.m_chat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_chat.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.m_chat.Location = new System.Drawing.Point(3, 0);
            this.m_chat.Name = "m_chat";
            this.m_chat.Size = new System.Drawing.Size(89, 15);
            this.m_chat.TabIndex = 3;
            this.m_chat.TabStop = true;
            this.m_chat.Text = "Say Hi!";
            this.m_chat.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_chat_LinkClicked);
            // 
            // ProfileSummControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_topTable);
            this.Name = "ProfileSummControl";
            this.Size = new System.Drawing.Size(500, 101);
            this.m_topTable.ResumeLayout(false);
            this.m_topTable.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_picture)).EndInit();
            this.m_detailsTable.ResumeLayout(false);
            this.m_detailsTable.PerformLayout();
            this.m_actionsTable.ResumeLayout(false);
            this.m_actionsTable.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox m_picture;
        private System.Windows.Forms.TableLayoutPanel m_topTable;
        private System.Windows.Forms.TableLayoutPanel m_detailsTable;
        private System.Windows.Forms.Label m_nameLabel;
        private System.Windows.Forms.Label m_networksLabel;
        private System.Windows.Forms.LinkLabel m_name;
        private System.Windows.Forms.TableLayoutPanel m_actionsTable;
        private System.Windows.Forms.LinkLabel m_viewFiles;
        private System.Windows.Forms.LinkLabel m_viewMusic;
        private System.Windows.Forms.LinkLabel m_poke;
        private System.Windows.Forms.LinkLabel m_chat;
        private System.Windows.Forms.LinkLabel m_addRemoveFriend;
        private System.Windows.Forms.RichTextBox m_networks;
        private System.Windows.Forms.LinkLabel m_quickBreak;
    }
}
