/*
 * A read-only song grid with one selected row at a time, bound to whatever list its owner assigns
 * through DataSource. A double-click on a data row, or Enter with a row selected, hands that row's
 * index to PlaySong on the MusicTabsControl given to Init. PlaySong reads the cells by MusicCol
 * position, so the designer column order below is what it depends on. Binding errors raise no
 * dialog and are answered by rebinding the same source.
 */
namespace Quaderia.Client
{
	/// <summary>
	/// One list of songs in the music view (FileControl's twin): its columns follow MusicCol.
	/// Init must run before a double-click or Enter, since both hand the row to the parent tabs.
	/// </summary>
	public class MusicControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.DataGridView m_musicGrid;
		private System.Windows.Forms.DataGridViewTextBoxColumn Title;
		private System.Windows.Forms.DataGridViewTextBoxColumn Author;
		private System.Windows.Forms.DataGridViewTextBoxColumn Album;
		private System.Windows.Forms.DataGridViewTextBoxColumn Genre;
		private System.Windows.Forms.DataGridViewTextBoxColumn PeerNickname;
		/// <summary>
		/// URL and PeerJID are hidden, yet they carry the two values PlaySong needs to locate and
		/// stream a song.
		/// </summary>
		private System.Windows.Forms.DataGridViewTextBoxColumn URL;
		private System.Windows.Forms.DataGridViewTextBoxColumn PeerJID;

		private MusicTabsControl m_parentTabs;

		public MusicControl()
		{
			InitializeComponent();

			// Only the designer columns bind.
			m_musicGrid.AutoGenerateColumns = false;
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
			System.Windows.Forms.DataGridViewCellStyle rowStyle = new System.Windows.Forms.DataGridViewCellStyle();
			this.m_musicGrid = new System.Windows.Forms.DataGridView();
			this.Title = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Author = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Album = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Genre = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.PeerNickname = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.URL = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.PeerJID = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.m_musicGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// m_musicGrid
			// 
			this.m_musicGrid.AllowUserToAddRows = false;
			this.m_musicGrid.AllowUserToDeleteRows = false;
			this.m_musicGrid.AllowUserToOrderColumns = true;
			this.m_musicGrid.AllowUserToResizeRows = false;
			alternatingRowStyle.BackColor = System.Drawing.Color.PeachPuff;
			alternatingRowStyle.SelectionBackColor = System.Drawing.Color.Orange;
			this.m_musicGrid.AlternatingRowsDefaultCellStyle = alternatingRowStyle;
			this.m_musicGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.m_musicGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.m_musicGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
				this.Title,
				this.Author,
				this.Album,
				this.Genre,
				this.PeerNickname,
				this.URL,
				this.PeerJID});
			this.m_musicGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_musicGrid.GridColor = System.Drawing.SystemColors.Control;
			this.m_musicGrid.Location = new System.Drawing.Point(0, 0);
			this.m_musicGrid.MultiSelect = false;
			this.m_musicGrid.Name = "m_musicGrid";
			this.m_musicGrid.ReadOnly = true;
			this.m_musicGrid.RowHeadersVisible = false;
			rowStyle.SelectionBackColor = System.Drawing.Color.Orange;
			this.m_musicGrid.RowsDefaultCellStyle = rowStyle;
			this.m_musicGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.m_musicGrid.Size = new System.Drawing.Size(540, 375);
			this.m_musicGrid.TabIndex = 18;
			this.m_musicGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_musicGrid_KeyDown);
			this.m_musicGrid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_musicGrid_CellDoubleClick);
			this.m_musicGrid.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.m_musicGrid_DataError);
			// 
			// Title
			// 
			this.Title.DataPropertyName = "Title";
			this.Title.FillWeight = 200F;
			this.Title.HeaderText = "Name";
			this.Title.Name = "Title";
			this.Title.ReadOnly = true;
			// 
			// Author
			// 
			this.Author.DataPropertyName = "Author";
			this.Author.FillWeight = 150F;
			this.Author.HeaderText = "Artist";
			this.Author.Name = "Author";
			this.Author.ReadOnly = true;
			// 
			// Album
			// 
			this.Album.DataPropertyName = "Album";
			this.Album.FillWeight = 150F;
			this.Album.HeaderText = "Album";
			this.Album.Name = "Album";
			this.Album.ReadOnly = true;
			// 
			// Genre
			// 
			this.Genre.DataPropertyName = "Genre";
			this.Genre.HeaderText = "Genre";
			this.Genre.Name = "Genre";
			this.Genre.ReadOnly = true;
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
			// MusicControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_musicGrid);
			this.Name = "MusicControl";
			this.Size = new System.Drawing.Size(540, 375);
			((System.ComponentModel.ISupportInitialize)(this.m_musicGrid)).EndInit();
			this.ResumeLayout(false);
		}

		public void Init(MusicTabsControl parentTabs)
		{
			m_parentTabs = parentTabs;
		}

		/// <summary>
		/// These members let MusicTabsControl read rows and the selection for playback, and swap
		/// the source to rebind after a list changes.
		/// </summary>
		internal System.Windows.Forms.DataGridViewSelectedRowCollection SelectedRows { get { return m_musicGrid.SelectedRows; } }
		internal System.Windows.Forms.DataGridViewRowCollection Rows { get { return m_musicGrid.Rows; } }
		internal object DataSource { set { m_musicGrid.DataSource = value; } }

		/// <summary>
		/// Marks the row being played.
		/// </summary>
		internal void SelectRow(int rowIndex)
		{
			// Clearing first leaves the played row as the only selection, which the Play button
			// later reads as SelectedRows[0].
			m_musicGrid.ClearSelection();
			m_musicGrid.Rows[rowIndex].Selected = true;
		}

		private void m_musicGrid_CellDoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			// RowIndex -1 is the column header row, which holds no song.
			if (e.RowIndex < 0)
				return;

			m_parentTabs.PlaySong(this, e.RowIndex);
		}

		private void m_musicGrid_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Enter)
			{
				if (m_musicGrid.SelectedRows.Count > 0)
					m_parentTabs.PlaySong(this, m_musicGrid.SelectedRows[0].Index);
				// Handled is set even with no selection, so Enter never moves the current cell
				// down a row as the grid otherwise would.
				e.Handled = true;
			}
		}

		private void m_musicGrid_DataError(object sender, System.Windows.Forms.DataGridViewDataErrorEventArgs e)
		{
			// As FileControl: no error dialog, rebind so the grid reloads its rows.
			e.ThrowException = false;
			// The source is held in a local because clearing DataSource drops the grid's reference
			// to it.
			object ds = m_musicGrid.DataSource;
			m_musicGrid.DataSource = null;
			m_musicGrid.DataSource = ds;
		}
	}
}
