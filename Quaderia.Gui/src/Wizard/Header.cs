/*
 * Builds a fixed header band from three child controls: a bold title, a description and a picture.
 * The Title, Description and Image properties pass straight through to those children. Nothing is
 * drawn by the control itself.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Quaderia.Gui.Wizard
{
    /// <summary>
    /// The band at the top of a wizard page: bold title, description below it, image at the right.
    /// </summary>
    public class Header : UserControl
    {
        #region Private data

        private Label m_title;
        private Label m_description;
        private PictureBox m_image;
        private Label m_etchedLine;

        #endregion

        public Header()
        {
            InitializeComponent();
        }

        #region Designer code

        /// <summary>
        /// The title and description are anchored left and right, so they stretch with the width.
        /// The picture is anchored top-right and keeps to the right edge. The etched line is docked
        /// to the bottom.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_title = new System.Windows.Forms.Label();
            this.m_description = new System.Windows.Forms.Label();
            this.m_image = new System.Windows.Forms.PictureBox();
            this.m_etchedLine = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_image)).BeginInit();
            this.SuspendLayout();
            // 
            // m_title
            // 
            this.m_title.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_title.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_title.Location = new System.Drawing.Point(12, 8);
            this.m_title.Name = "m_title";
            this.m_title.Size = new System.Drawing.Size(490, 16);
            this.m_title.TabIndex = 0;
            // 
            // m_description
            // 
            this.m_description.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_description.Location = new System.Drawing.Point(24, 26);
            this.m_description.Name = "m_description";
            this.m_description.Size = new System.Drawing.Size(478, 32);
            this.m_description.TabIndex = 1;
            // 
            // m_image
            // 
            this.m_image.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_image.Location = new System.Drawing.Point(508, 4);
            this.m_image.Name = "m_image";
            this.m_image.Size = new System.Drawing.Size(56, 56);
            this.m_image.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_image.TabIndex = 2;
            this.m_image.TabStop = false;
            // 
            // m_etchedLine
            // 
            this.m_etchedLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_etchedLine.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_etchedLine.Location = new System.Drawing.Point(0, 62);
            this.m_etchedLine.Name = "m_etchedLine";
            this.m_etchedLine.Size = new System.Drawing.Size(568, 2);
            this.m_etchedLine.TabIndex = 3;
            // 
            // Header
            // 
            this.Controls.Add(this.m_title);
            this.Controls.Add(this.m_description);
            this.Controls.Add(this.m_image);
            this.Controls.Add(this.m_etchedLine);
            this.Name = "Header";
            this.Size = new System.Drawing.Size(568, 64);
            ((System.ComponentModel.ISupportInitialize)(this.m_image)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region Properties

        [Category("Appearance")]
        public string Title
        {
            get { return m_title.Text; }
            set { m_title.Text = value; }
        }

        [Category("Appearance")]
        public string Description
        {
            get { return m_description.Text; }
            set { m_description.Text = value; }
        }

        [Category("Appearance")]
        public Image Image
        {
            get { return m_image.Image; }
            set { m_image.Image = value; }
        }

        #endregion
    }
}
