namespace Quaderia.Client
{
    partial class PickPeers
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
            this.m_peers = new System.Windows.Forms.ListBox();
            this.m_entryLabel = new System.Windows.Forms.Label();
            this.m_entry = new System.Windows.Forms.TextBox();
            this.m_ok = new System.Windows.Forms.Button();
            this.m_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_peers
            // 
            this.m_peers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_peers.IntegralHeight = false;
            this.m_peers.Location = new System.Drawing.Point(12, 12);
            this.m_peers.Name = "m_peers";
            this.m_peers.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.m_peers.Size = new System.Drawing.Size(270, 186);
            this.m_peers.TabIndex = 0;
            this.m_peers.DoubleClick += new System.EventHandler(this.m_peers_DoubleClick);
            // 
            // m_entryLabel
            // 
            this.m_entryLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_entryLabel.AutoSize = true;
            this.m_entryLabel.Location = new System.Drawing.Point(9, 210);
            this.m_entryLabel.Name = "m_entryLabel";
            this.m_entryLabel.Size = new System.Drawing.Size(38, 13);
            this.m_entryLabel.TabIndex = 1;
            this.m_entryLabel.Text = "Other:";
            // 
            // m_entry
            // 
            this.m_entry.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_entry.Location = new System.Drawing.Point(53, 207);
            this.m_entry.Name = "m_entry";
            this.m_entry.Size = new System.Drawing.Size(229, 20);
            this.m_entry.TabIndex = 2;
            // 
            // m_ok
            // 
            this.m_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_ok.Location = new System.Drawing.Point(126, 238);
            this.m_ok.Name = "m_ok";
            this.m_ok.Size = new System.Drawing.Size(75, 23);
            this.m_ok.TabIndex = 3;
            this.m_ok.Text = "&OK";
            this.m_ok.UseVisualStyleBackColor = true;
            // 
            // m_cancel
            // 
            this.m_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancel.Location = new System.Drawing.Point(207, 238);
            this.m_cancel.Name = "m_cancel";
            this.m_cancel.Size = new System.Drawing.Size(75, 23);
            this.m_cancel.TabIndex = 4;
            this.m_cancel.Text = "&Cancel";
            this.m_cancel.UseVisualStyleBackColor = true;
            // 
            // PickPeers
            // 
            this.AcceptButton = this.m_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_cancel;
            this.ClientSize = new System.Drawing.Size(294, 273);
            this.Controls.Add(this.m_cancel);
            this.Controls.Add(this.m_ok);
            this.Controls.Add(this.m_entry);
            this.Controls.Add(this.m_entryLabel);
            this.Controls.Add(this.m_peers);
            this.MinimizeBox = false;
            this.Name = "PickPeers";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Pick People";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListBox m_peers;
        private System.Windows.Forms.Label m_entryLabel;
        private System.Windows.Forms.TextBox m_entry;
        private System.Windows.Forms.Button m_ok;
        private System.Windows.Forms.Button m_cancel;
    }
}
