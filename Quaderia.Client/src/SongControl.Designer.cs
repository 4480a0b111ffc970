namespace Quaderia.Client {
    partial class SongControl {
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
            this.m_name = new System.Windows.Forms.Label();
            this.m_desc = new System.Windows.Forms.Label();
            this.m_slider = new Quaderia.Gui.Slider();
            this.SuspendLayout();
            // 
            // m_name
            // 
            this.m_name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_name.Location = new System.Drawing.Point(0, 0);
            this.m_name.Name = "m_name";
            this.m_name.Size = new System.Drawing.Size(250, 13);
            this.m_name.TabIndex = 1;
            this.m_name.Text = "Name";
            this.m_name.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // m_desc
            // 
            this.m_desc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_desc.Location = new System.Drawing.Point(0, 13);
            this.m_desc.Margin = new System.Windows.Forms.Padding(0);
            this.m_desc.Name = "m_desc";
            this.m_desc.Size = new System.Drawing.Size(250, 13);
            this.m_desc.TabIndex = 3;
            this.m_desc.Text = "Description";
            this.m_desc.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // m_slider
            // 
            this.m_slider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_slider.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_slider.BackColor = System.Drawing.Color.Black;
            this.m_slider.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_slider.ForeColor = System.Drawing.Color.RoyalBlue;
            this.m_slider.Location = new System.Drawing.Point(3, 28);
            this.m_slider.Maximum = 10000;
            this.m_slider.Name = "m_slider";
            this.m_slider.SelectEnabled = false;
            this.m_slider.Size = new System.Drawing.Size(244, 5);
            this.m_slider.TabIndex = 2;
            this.m_slider.Value = 0;
            this.m_slider.OnSelectedValue += new Quaderia.Gui.SelectedValueEventHandler(this.m_slider_OnSelectedValue);
            // 
            // SongControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.m_desc);
            this.Controls.Add(this.m_slider);
            this.Controls.Add(this.m_name);
            this.Name = "SongControl";
            this.Size = new System.Drawing.Size(250, 36);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label m_name;
        private Quaderia.Gui.Slider m_slider;
        private System.Windows.Forms.Label m_desc;
    }
}
