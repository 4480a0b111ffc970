/*
 * Lists shared files in a read-only grid whose rows come from whatever object is assigned to
 * DataSource. The URL and PeerJID columns are hidden, but they hold row data for the download
 * code. A double-click or Enter hands rows to the parent FileTabsControl's StartDownload, so Init
 * must run before the user interacts.
 */
namespace Quaderia.Client
{
	public class FileControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.DataGridView m_filesGrid;
		private System.Windows.Forms.DataGridViewTextBoxColumn FileName;
		private System.Windows.Forms.DataGridViewTextBoxColumn Bytes;
		private System.Windows.Forms.DataGridViewTextBoxColumn PeerNickname;
		private System.Windows.Forms.DataGridViewTextBoxColumn URL;
		private System.Windows.Forms.DataGridViewTextBoxColumn PeerJID;

		private Main m_parent;
		private FileTabsControl m_parentTabs;

		public FileControl()
		{
			InitializeComponent();

			// Only the five designer columns appear, each bound through its DataPropertyName.
			m_filesGrid.AutoGenerateColumns = false;
		}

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
			System.Windows.Forms.DataGridViewCellStyle alternatingRowStyle = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle headerStyle = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle rowStyle = new System.Windows.Forms.DataGridViewCellStyle();
			this.m_filesGrid = new System.Windows.Forms.DataGridView();
			this.FileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Bytes = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.PeerNickname = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.URL = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.PeerJID = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.m_filesGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// m_filesGrid
			// 
			this.m_filesGrid.AllowUserToAddRows = false;
			this.m_filesGrid.AllowUserToDeleteRows = false;
			this.m_filesGrid.AllowUserToOrderColumns = true;
			this.m_filesGrid.AllowUserToResizeRows = false;
			alternatingRowStyle.BackColor = System.Drawing.Color.PeachPuff;
			alternatingRowStyle.SelectionBackColor = System.Drawing.Color.Orange;
			this.m_filesGrid.AlternatingRowsDefaultCellStyle = alternatingRowStyle;
			this.m_filesGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			headerStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			headerStyle.BackColor = System.Drawing.SystemColors.Control;
			headerStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			headerStyle.ForeColor = System.Drawing.SystemColors.WindowText;
			headerStyle.SelectionBackColor = System.Drawing.Color.Orange;
			headerStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			headerStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.m_filesGrid.ColumnHeadersDefaultCellStyle = headerStyle;
			this.m_filesGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.m_filesGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
				this.FileName,
				this.Bytes,
				this.PeerNickname,
				this.URL,
				this.PeerJID});
			this.m_filesGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_filesGrid.GridColor = System.Drawing.SystemColors.Control;
			this.m_filesGrid.Location = new System.Drawing.Point(0, 0);
			this.m_filesGrid.Name = "m_filesGrid";
			this.m_filesGrid.ReadOnly = true;
			this.m_filesGrid.RowHeadersVisible = false;
			rowStyle.SelectionBackColor = System.Drawing.Color.Orange;
			this.m_filesGrid.RowsDefaultCellStyle = rowStyle;
			this.m_filesGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.m_filesGrid.Size = new System.Drawing.Size(540, 375);
			this.m_filesGrid.TabIndex = 18;
			this.m_filesGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_filesGrid_KeyDown);
			this.m_filesGrid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_filesGrid_CellDoubleClick);
			this.m_filesGrid.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.m_filesGrid_DataError);
			// 
			// FileName
			// 
			this.FileName.DataPropertyName = "FileName";
			this.FileName.FillWeight = 300F;
			this.FileName.HeaderText = "Name";
			this.FileName.Name = "FileName";
			this.FileName.ReadOnly = true;
			// 
			// Bytes
			// 
			this.Bytes.DataPropertyName = "Bytes";
			this.Bytes.HeaderText = "Size";
			this.Bytes.Name = "Bytes";
			this.Bytes.ReadOnly = true;
			// 
			// PeerNickname
			// 
			this.PeerNickname.DataPropertyName = "PeerNickname";
			this.PeerNickname.HeaderText = "Sharing";
			this.PeerNickname.Name = "PeerNickname";
			this.PeerNickname.ReadOnly = true;
			// 
			// URL
			// 
			this.URL.DataPropertyName = "URL";
			this.URL.HeaderText = "Hidden_URL";
			this.URL.Name = "URL";
			this.URL.ReadOnly = true;
			this.URL.Visible = false;
			// 
			// PeerJID
			// 
			this.PeerJID.DataPropertyName = "PeerJID";
			this.PeerJID.HeaderText = "Hidden_JID";
			this.PeerJID.Name = "PeerJID";
			this.PeerJID.ReadOnly = true;
			this.PeerJID.Visible = false;
			// 
			// FileControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_filesGrid);
			this.Name = "FileControl";
			this.Size = new System.Drawing.Size(540, 375);
			((System.ComponentModel.ISupportInitialize)(this.m_filesGrid)).EndInit();
			this.ResumeLayout(false);
		}

		public void Init(Main parent, FileTabsControl parentTabs)
		{
			m_parent = parent;
			m_parentTabs = parentTabs;
		}

		internal System.Windows.Forms.DataGridViewSelectedRowCollection SelectedRows { get { return m_filesGrid.SelectedRows; } }
		internal object DataSource { set { m_filesGrid.DataSource = value; } }

		private void m_filesGrid_CellDoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			// A double-click on the column header gives RowIndex -1, which is not a data row.
			if (e.RowIndex < 0)
				return;

			m_parentTabs.StartDownload(this, m_filesGrid.Rows[e.RowIndex]);
		}

		private void m_filesGrid_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Enter)
			{
				// Each selected row starts its own download. Marking the key handled stops the
				// grid from also moving to the next row.
				foreach (System.Windows.Forms.DataGridViewRow dr in m_filesGrid.SelectedRows)
					m_parentTabs.StartDownload(this, dr);
				e.Handled = true;
			}
		}

		private void m_filesGrid_DataError(object sender, System.Windows.Forms.DataGridViewDataErrorEventArgs e)
		{
			// The error is suppressed instead of shown in a dialog. Detaching and reattaching the
			// same source then rebuilds the rows from it.
			e.ThrowException = false;
			// http://stackoverflow.com/questions/1456133/datagridview-and-invalidoperationexception
			object ds = m_filesGrid.DataSource;
			m_filesGrid.DataSource = null;
			m_filesGrid.DataSource = ds;
		}
	}
}
