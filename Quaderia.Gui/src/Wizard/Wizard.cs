/*
 * Runs a step-by-step page flow. Its PageCollection holds the pages and m_pageIndex marks the
 * current one. ActivatePage is the single place that sets the index, shows only that page and
 * updates the Back and Next buttons. Back and Next move the index through ActivatePage. Next on a
 * finishing page, and Cancel, close the owning form instead.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Quaderia.Gui.Wizard
{
    /// <summary>
    /// Shows its pages one at a time above a Back / Next / Cancel bar; Next reads Finish on the last
    /// page or a finish page. Finish closes the owning form with DialogResult.OK; Cancel raises
    /// CloseFromCancel and closes the form with DialogResult.Cancel unless a handler cancels.
    /// </summary>
    public class Wizard : UserControl
    {
        #region Private data

        private PageCollection m_pages;
        /// <summary>
        /// -1 means no page is active; this holds while the collection is empty.
        /// </summary>
        private int m_pageIndex = -1;

        private Panel m_buttonPanel;
        private Label m_etchedLine;
        private Button m_backButton;
        private Button m_nextButton;
        private Button m_cancelButton;

        #endregion

        /// <summary>
        /// Raised by Cancel before the form closes; set Cancel to keep the wizard open.
        /// </summary>
        public event CancelEventHandler CloseFromCancel;

        public Wizard()
        {
            m_pages = new PageCollection(this);
            InitializeComponent();
        }

        #region Designer code

        private void InitializeComponent()
        {
            this.m_buttonPanel = new System.Windows.Forms.Panel();
            this.m_etchedLine = new System.Windows.Forms.Label();
            this.m_backButton = new System.Windows.Forms.Button();
            this.m_nextButton = new System.Windows.Forms.Button();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_buttonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_buttonPanel
            // 
            this.m_buttonPanel.Controls.Add(this.m_etchedLine);
            this.m_buttonPanel.Controls.Add(this.m_backButton);
            this.m_buttonPanel.Controls.Add(this.m_nextButton);
            this.m_buttonPanel.Controls.Add(this.m_cancelButton);
            this.m_buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_buttonPanel.Location = new System.Drawing.Point(0, 349);
            this.m_buttonPanel.Name = "m_buttonPanel";
            this.m_buttonPanel.Size = new System.Drawing.Size(568, 48);
            this.m_buttonPanel.TabIndex = 0;
            // 
            // m_etchedLine
            // 
            this.m_etchedLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_etchedLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_etchedLine.Location = new System.Drawing.Point(0, 0);
            this.m_etchedLine.Name = "m_etchedLine";
            this.m_etchedLine.Size = new System.Drawing.Size(568, 2);
            this.m_etchedLine.TabIndex = 0;
            // 
            // m_backButton
            // 
            this.m_backButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_backButton.Location = new System.Drawing.Point(320, 12);
            this.m_backButton.Name = "m_backButton";
            this.m_backButton.Size = new System.Drawing.Size(75, 23);
            this.m_backButton.TabIndex = 1;
            this.m_backButton.Text = "< &Back";
            this.m_backButton.UseVisualStyleBackColor = true;
            this.m_backButton.Click += new System.EventHandler(this.m_backButton_Click);
            // 
            // m_nextButton
            // 
            this.m_nextButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_nextButton.Location = new System.Drawing.Point(398, 12);
            this.m_nextButton.Name = "m_nextButton";
            this.m_nextButton.Size = new System.Drawing.Size(75, 23);
            this.m_nextButton.TabIndex = 2;
            this.m_nextButton.Text = "&Next >";
            this.m_nextButton.UseVisualStyleBackColor = true;
            this.m_nextButton.Click += new System.EventHandler(this.m_nextButton_Click);
            // 
            // m_cancelButton
            // 
            this.m_cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_cancelButton.Location = new System.Drawing.Point(484, 12);
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.Size = new System.Drawing.Size(75, 23);
            this.m_cancelButton.TabIndex = 3;
            this.m_cancelButton.Text = "Cancel";
            this.m_cancelButton.UseVisualStyleBackColor = true;
            this.m_cancelButton.Click += new System.EventHandler(this.m_cancelButton_Click);
            // 
            // Wizard
            // 
            this.Controls.Add(this.m_buttonPanel);
            this.Name = "Wizard";
            this.Size = new System.Drawing.Size(568, 397);
            this.m_buttonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Properties

        [Category("Wizard"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PageCollection Pages
        {
            get { return m_pages; }
        }

        [Browsable(false)]
        public WizardPage Page
        {
            // Returns null while no page is active, for example before any page is added.
            get { return (m_pageIndex >= 0 && m_pageIndex < m_pages.Count) ? m_pages[m_pageIndex] : null; }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Called by the page collection: keeps the current page or falls back to the first.
        /// </summary>
        internal void PagesChanged()
        {
            // Keeps the current page; when the first page arrives in an empty wizard, the index
            // moves from -1 to 0.
            int index = m_pageIndex;
            if (index < 0 || index >= m_pages.Count)
                index = 0;
            ActivatePage(index);
        }

        private void ActivatePage(int index)
        {
            // Clamps to the valid range; an index of 5 with 3 pages becomes 2, and an empty
            // collection gives -1.
            m_pageIndex = (m_pages.Count == 0) ? -1 : Math.Max(0, Math.Min(index, m_pages.Count - 1));
            for (int i = 0; i < m_pages.Count; i++)
                m_pages[i].Visible = (i == m_pageIndex);

            WizardPage page = this.Page;
            m_backButton.Enabled = (m_pageIndex > 0);
            m_nextButton.Enabled = (page != null);
            // With 3 pages, index 2 reads Finish, and any page marked IsFinishPage reads Finish
            // even when it is not last.
            m_nextButton.Text = IsFinishing() ? "&Finish" : "&Next >";
        }

        private bool IsFinishing()
        {
            WizardPage page = this.Page;
            // Ending the flow early only needs IsFinishPage; the last page always counts as
            // finishing.
            return page != null && (page.IsFinishPage || m_pageIndex == m_pages.Count - 1);
        }

        private void CloseForm(DialogResult result)
        {
            // When the wizard is not on a form, nothing happens and no DialogResult is set.
            Form form = this.FindForm();
            if (form == null)
                return;
            form.DialogResult = result;
            form.Close();
        }

        #endregion

        #region Overrides

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // Pages dock Fill inside what the bottom bar leaves, so they go in front of it.
            if (e.Control is WizardPage)
                this.Controls.SetChildIndex(e.Control, 0);
        }

        #endregion

        #region Events

        private void m_backButton_Click(object sender, EventArgs e)
        {
            // On the first page Back does nothing, though it is disabled there anyway.
            if (m_pageIndex > 0)
                ActivatePage(m_pageIndex - 1);
        }

        private void m_nextButton_Click(object sender, EventArgs e)
        {
            // Stepping forward cannot pass the last page: it would be finishing already, and
            // ActivatePage clamps.
            if (IsFinishing())
                CloseForm(DialogResult.OK);
            else
                ActivatePage(m_pageIndex + 1);
        }

        private void m_cancelButton_Click(object sender, EventArgs e)
        {
            // Cancel starts as false, so with no handler attached the form closes with
            // DialogResult.Cancel.
            CancelEventArgs ce = new CancelEventArgs();
            if (CloseFromCancel != null)
                CloseFromCancel(this, ce);
            if (!ce.Cancel)
                CloseForm(DialogResult.Cancel);
        }

        #endregion
    }
}
