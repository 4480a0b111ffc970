namespace Quaderia.Client
{
    partial class AboutBox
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
            this.m_logo = new System.Windows.Forms.PictureBox();
            this.m_productName = new System.Windows.Forms.Label();
            this.m_version = new System.Windows.Forms.Label();
            this.m_description = new System.Windows.Forms.Label();
            this.m_ok = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_logo)).BeginInit();
            this.SuspendLayout();
            // 
            // m_logo
            // 
            this.m_logo.Image = global::Quaderia.Client.Properties.Resources.About;
            this.m_logo.Location = new System.Drawing.Point(12, 12);
            this.m_logo.Name = "m_logo";
            this.m_logo.Size = new System.Drawing.Size(64, 64);
            this.m_logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_logo.TabIndex = 0;
            this.m_logo.TabStop = false;
            // 
            // m_productName
            // 
            this.m_productName.AutoSize = true;
            this.m_productName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.m_productName.Location = new System.Drawing.Point(88, 12);
            this.m_productName.Name = "m_productName";
            this.m_productName.Size = new System.Drawing.Size(84, 20);
            this.m_productName.TabIndex = 1;
            this.m_productName.Text = "Quaderia";
            // 
            // m_version
            // 
            this.m_version.AutoSize = true;
            this.m_version.Location = new System.Drawing.Point(89, 40);
            this.m_version.Name = "m_version";
            this.m_version.Size = new System.Drawing.Size(42, 13);
            this.m_version.TabIndex = 2;
            this.m_version.Text = "Version";
            // 
            // m_description
            // 
            this.m_description.Location = new System.Drawing.Point(12, 88);
            this.m_description.Name = "m_description";
            this.m_description.Size = new System.Drawing.Size(316, 44);
            this.m_description.TabIndex = 4;
            this.m_description.Text = "Chat, share files and music, and see the profiles of your Facebook friends and the people near you.";
            // 
            // m_ok
            // 
            this.m_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_ok.Location = new System.Drawing.Point(253, 140);
            this.m_ok.Name = "m_ok";
            this.m_ok.Size = new System.Drawing.Size(75, 23);
            this.m_ok.TabIndex = 0;
            this.m_ok.Text = "&OK";
            this.m_ok.UseVisualStyleBackColor = true;
            // 
            // AboutBox
            // 
            this.AcceptButton = this.m_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_ok;
            this.ClientSize = new System.Drawing.Size(340, 175);
            this.Controls.Add(this.m_ok);
            this.Controls.Add(this.m_description);
            this.Controls.Add(this.m_version);
            this.Controls.Add(this.m_productName);
            this.Controls.Add(this.m_logo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About Quaderia";
            ((System.ComponentModel.ISupportInitialize)(this.m_logo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.PictureBox m_logo;
        private System.Windows.Forms.Label m_productName;
        private System.Windows.Forms.Label m_version;
        private System.Windows.Forms.Label m_description;
        private System.Windows.Forms.Button m_ok;
    }
}
