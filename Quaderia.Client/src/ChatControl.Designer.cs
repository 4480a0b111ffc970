namespace Quaderia.Client
{
    partial class ChatControl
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChatControl));
            this.m_compose = new System.Windows.Forms.RichTextBox();
            this.m_converse = new System.Windows.Forms.RichTextBox();
            this.m_chatActions = new System.Windows.Forms.ToolStrip();
            this.m_sendButton = new System.Windows.Forms.ToolStripButton();
            this.m_sendFileButton = new System.Windows.Forms.ToolStripButton();
            this.m_quickBreakButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.m_coffeeBreakButton = new System.Windows.Forms.ToolStripMenuItem();
            this.m_foodButton = new System.Windows.Forms.ToolStripMenuItem();
            this.m_movieButton = new System.Windows.Forms.ToolStripMenuItem();
            this.m_upForAnythingButton = new System.Windows.Forms.ToolStripMenuItem();
            this.m_profileButton = new System.Windows.Forms.ToolStripButton();
            this.m_blockButton = new System.Windows.Forms.ToolStripButton();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.m_chatActions.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_compose
            // 
            this.m_compose.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_compose.Location = new System.Drawing.Point(0, 0);
            this.m_compose.Name = "m_compose";
            this.m_compose.Size = new System.Drawing.Size(540, 86);
            this.m_compose.TabIndex = 0;
            this.m_compose.Text = "";
            this.m_compose.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_compose_KeyDown);
            // 
            // m_converse
            // 
            this.m_converse.BackColor = System.Drawing.SystemColors.Window;
            this.m_converse.Cursor = System.Windows.Forms.Cursors.Default;
            this.m_converse.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_converse.Location = new System.Drawing.Point(0, 0);
            this.m_converse.Name = "m_converse";
            this.m_converse.ReadOnly = true;
            this.m_converse.Size = new System.Drawing.Size(540, 249);
            this.m_converse.TabIndex = 2;
            this.m_converse.TabStop = false;
            this.m_converse.Text = "";
            this.m_converse.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.m_converse_LinkClicked);
            this.m_converse.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_converse_MouseUp);
            // 
            // m_chatActions
            // 
            this.m_chatActions.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_chatActions.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_chatActions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_sendButton,
            this.m_sendFileButton,
            this.m_quickBreakButton,
            this.m_profileButton,
            this.m_blockButton});
            this.m_chatActions.Location = new System.Drawing.Point(0, 339);
            this.m_chatActions.Name = "m_chatActions";
            this.m_chatActions.Size = new System.Drawing.Size(540, 36);
            this.m_chatActions.TabIndex = 1;
            // 
            // m_sendButton
            // 
            this.m_sendButton.Image = global::Quaderia.Client.Properties.Resources.Send_Message;
            this.m_sendButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_sendButton.Name = "m_sendButton";
            this.m_sendButton.Size = new System.Drawing.Size(80, 33);
            this.m_sendButton.Text = "Send Message";
            this.m_sendButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.m_sendButton.Click += new System.EventHandler(this.m_sendButton_Click);
            // 
            // m_sendFileButton
            // 
            this.m_sendFileButton.Image = global::Quaderia.Client.Properties.Resources.Send_File;
            this.m_sendFileButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_sendFileButton.Name = "m_sendFileButton";
            this.m_sendFileButton.Size = new System.Drawing.Size(54, 33);
            this.m_sendFileButton.Text = "Send File";
            this.m_sendFileButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.m_sendFileButton.Click += new System.EventHandler(this.m_sendFileButton_Click);
            // 
            // m_quickBreakButton
            // 
            this.m_quickBreakButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_coffeeBreakButton,
            this.m_foodButton,
            this.m_movieButton,
            this.m_upForAnythingButton});
            this.m_quickBreakButton.Image = global::Quaderia.Client.Properties.Resources.Quick_Break;
            this.m_quickBreakButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_quickBreakButton.Name = "m_quickBreakButton";
            this.m_quickBreakButton.Size = new System.Drawing.Size(80, 33);
            this.m_quickBreakButton.Text = "Quick Break!";
            this.m_quickBreakButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            // 
            // m_coffeeBreakButton
            // 
            this.m_coffeeBreakButton.Image = global::Quaderia.Client.Properties.Resources.CoffeeBreak;
            this.m_coffeeBreakButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_coffeeBreakButton.Name = "m_coffeeBreakButton";
            this.m_coffeeBreakButton.Size = new System.Drawing.Size(173, 22);
            this.m_coffeeBreakButton.Text = "Coffee Break?";
            this.m_coffeeBreakButton.Click += new System.EventHandler(this.m_coffeeBreakButton_Click);
            // 
            // m_foodButton
            // 
            this.m_foodButton.Image = global::Quaderia.Client.Properties.Resources.FoodBreak;
            this.m_foodButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_foodButton.Name = "m_foodButton";
            this.m_foodButton.Size = new System.Drawing.Size(173, 22);
            this.m_foodButton.Text = "Food?";
            this.m_foodButton.Click += new System.EventHandler(this.m_foodButton_Click);
            // 
            // m_movieButton
            // 
            this.m_movieButton.Image = global::Quaderia.Client.Properties.Resources.MovieBreak;
            this.m_movieButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_movieButton.Name = "m_movieButton";
            this.m_movieButton.Size = new System.Drawing.Size(173, 22);
            this.m_movieButton.Text = "Mooovie?";
            this.m_movieButton.Click += new System.EventHandler(this.m_movieButton_Click);
            // 
            // m_upForAnythingButton
            // 
            this.m_upForAnythingButton.Image = global::Quaderia.Client.Properties.Resources.AnythingBreak;
            this.m_upForAnythingButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_upForAnythingButton.Name = "m_upForAnythingButton";
            this.m_upForAnythingButton.Size = new System.Drawing.Size(173, 22);
            this.m_upForAnythingButton.Text = "Up for Anything...";
            this.m_upForAnythingButton.Click += new System.EventHandler(this.m_upForAnythingButton_Click);
            // 
            // m_profileButton
            // 
            this.m_profileButton.Image = ((System.Drawing.Image)(resources.GetObject("m_profileButton.Image")));
            this.m_profileButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_profileButton.Name = "m_profileButton";
            this.m_profileButton.Size = new System.Drawing.Size(66, 33);
            this.m_profileButton.Text = "View Profile";
            this.m_profileButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.m_profileButton.Visible = false;
            // 
            // m_blockButton
            // 
            this.m_blockButton.Image = ((System.Drawing.Image)(resources.GetObject("m_blockButton.Image")));
            this.m_blockButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_blockButton.Name = "m_blockButton";
            this.m_blockButton.Size = new System.Drawing.Size(35, 33);
            this.m_blockButton.Text = "Block";
            this.m_blockButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.m_blockButton.Visible = false;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.m_converse);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.m_compose);
            this.splitContainer1.Size = new System.Drawing.Size(540, 339);
            this.splitContainer1.SplitterDistance = 249;
            this.splitContainer1.TabIndex = 3;
            // 
            // ChatControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.m_chatActions);
            this.Name = "ChatControl";
            this.Size = new System.Drawing.Size(540, 375);
            this.m_chatActions.ResumeLayout(false);
            this.m_chatActions.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.RichTextBox m_compose;
        private System.Windows.Forms.RichTextBox m_converse;
        private System.Windows.Forms.ToolStrip m_chatActions;
        private System.Windows.Forms.ToolStripButton m_sendButton;
        private System.Windows.Forms.ToolStripButton m_sendFileButton;
        private System.Windows.Forms.ToolStripButton m_blockButton;
        private System.Windows.Forms.ToolStripButton m_profileButton;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ToolStripDropDownButton m_quickBreakButton;
        private System.Windows.Forms.ToolStripMenuItem m_coffeeBreakButton;
        private System.Windows.Forms.ToolStripMenuItem m_foodButton;
        private System.Windows.Forms.ToolStripMenuItem m_movieButton;
        private System.Windows.Forms.ToolStripMenuItem m_upForAnythingButton;
    }
}
