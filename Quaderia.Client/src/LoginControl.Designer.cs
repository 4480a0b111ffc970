namespace Quaderia.Client
{
    partial class LoginControl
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
            this.m_savePassword = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_password = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_username = new System.Windows.Forms.TextBox();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.m_connectInfrastruct = new System.Windows.Forms.Button();
            this.m_connectAdhoc = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_savePassword
            // 
            this.m_savePassword.AutoSize = true;
            this.m_savePassword.Location = new System.Drawing.Point(26, 145);
            this.m_savePassword.Name = "m_savePassword";
            this.m_savePassword.Size = new System.Drawing.Size(141, 17);
            this.m_savePassword.TabIndex = 5;
            this.m_savePassword.Text = "Remember my password";
            this.m_savePassword.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(23, 67);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Password:";
            // 
            // m_password
            // 
            this.m_password.Location = new System.Drawing.Point(26, 83);
            this.m_password.Name = "m_password";
            this.m_password.Size = new System.Drawing.Size(138, 20);
            this.m_password.TabIndex = 2;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.linkLabel1);
            this.groupBox1.Controls.Add(this.m_savePassword);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.m_password);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.m_username);
            this.groupBox1.Location = new System.Drawing.Point(3, 103);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(187, 182);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Credentials";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(23, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Username:";
            // 
            // m_username
            // 
            this.m_username.Location = new System.Drawing.Point(26, 44);
            this.m_username.Name = "m_username";
            this.m_username.Size = new System.Drawing.Size(138, 20);
            this.m_username.TabIndex = 0;
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(23, 106);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(114, 13);
            this.linkLabel1.TabIndex = 6;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Forgot your password?";
            // 
            // m_connectInfrastruct
            // 
            this.m_connectInfrastruct.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_connectInfrastruct.Image = global::Quaderia.Client.Properties.Resources.Chat;
            this.m_connectInfrastruct.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_connectInfrastruct.Location = new System.Drawing.Point(29, 322);
            this.m_connectInfrastruct.Name = "m_connectInfrastruct";
            this.m_connectInfrastruct.Size = new System.Drawing.Size(138, 36);
            this.m_connectInfrastruct.TabIndex = 4;
            this.m_connectInfrastruct.Text = "Connect on Local Network";
            this.m_connectInfrastruct.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_connectInfrastruct.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_connectInfrastruct.UseVisualStyleBackColor = true;
            // 
            // m_connectAdhoc
            // 
            this.m_connectAdhoc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_connectAdhoc.Image = global::Quaderia.Client.Properties.Resources.Chat;
            this.m_connectAdhoc.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_connectAdhoc.Location = new System.Drawing.Point(29, 375);
            this.m_connectAdhoc.Name = "m_connectAdhoc";
            this.m_connectAdhoc.Size = new System.Drawing.Size(138, 36);
            this.m_connectAdhoc.TabIndex = 5;
            this.m_connectAdhoc.Text = "Connect in Peer to Peer Mode";
            this.m_connectAdhoc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_connectAdhoc.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_connectAdhoc.UseVisualStyleBackColor = true;
            // 
            // LoginControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.m_connectAdhoc);
            this.Controls.Add(this.m_connectInfrastruct);
            this.Controls.Add(this.groupBox1);
            this.Name = "LoginControl";
            this.Size = new System.Drawing.Size(193, 441);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.CheckBox m_savePassword;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox m_password;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_username;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Button m_connectInfrastruct;
        private System.Windows.Forms.Button m_connectAdhoc;
    }
}
