/*
 * Runs a two-page setup form where the user picks music and general files to share and a download
 * directory, all backed by a QuaderiaConfig. On Load, LoadFromConfig copies the "Music" and
 * "Files" includes into two grids and tags each row with a folder or file image. When the form
 * closes without a confirmed cancel, SaveToConfig rebuilds the include lists from those rows and
 * saves the file. It tells directories from files by which image object a row holds. Assigning
 * Config before the form loads lets an existing config be edited; otherwise a new one is created
 * and loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using Quaderia.Gui.Wizard;
using Quaderia.Client.Properties;
using Quaderia.WebServer;

namespace Quaderia.Client
{
	public class InitialWizard : Form
	{
		public const string SIGNUP_URL = "http://www.musicshare.example/";
		System.ComponentModel.IContainer components;
		Quaderia.Gui.Wizard.Wizard m_wizard;
		Quaderia.Gui.Wizard.WizardPage m_musicPage;
		Quaderia.Gui.Wizard.WizardPage m_filePage;
		private Button m_addMusicFileButton;
		private Button m_removeSelectedMusicButton;
		private Button m_addMusicFolderButton;
		private Button m_addFileButton;
		private Button m_removeSelectedFilesButton;
		private Button m_addFolderButton;
		private Header m_musicHeader;
		private Header m_fileHeader;
		private Button button1;
		private TextBox m_downloadDir;
		private CheckBox m_musicDisabled;
		private CheckBox m_filesDisabled;
		private Label label5;
		private DataGridView m_sharedMusicGrid;
		private DataGridViewImageColumn m_sharedMusicTypeCol;
		private DataGridViewTextBoxColumn m_sharedMusicNameCol;
		private DataGridView m_sharedFilesGrid;
		private DataGridViewImageColumn m_sharedFilesTypeCol;
		private DataGridViewTextBoxColumn m_sharedFilesNameCol;
		/// <summary>
		/// Comes from the Config setter or is created in LoadFromConfig; SaveToConfig does not
		/// create one, so LoadFromConfig must have run before it.
		/// </summary>
		private Quaderia.Client.QuaderiaConfig m_config;
		/// <summary>
		/// Set to true only once the user confirms the cancel prompt; InitialWizard_FormClosed
		/// reads it to skip saving, and WizardWasCanceled exposes it to the caller.
		/// </summary>
		private bool m_cancelClicked;
		private string m_musicPath;
		private string m_filesPath;
		/// <summary>
		/// These two image instances are fetched once in the constructor and placed into every grid
		/// row, because SaveToConfig classifies rows by comparing references against these exact
		/// objects.
		/// </summary>
		private Image m_dirImg;
		private Image m_fileImg;

		protected override void Dispose(bool disposing)
		{
			if ( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InitialWizard));
			this.m_wizard = new Quaderia.Gui.Wizard.Wizard();
			this.m_musicPage = new Quaderia.Gui.Wizard.WizardPage();
			this.m_sharedMusicGrid = new System.Windows.Forms.DataGridView();
			this.m_sharedMusicTypeCol = new System.Windows.Forms.DataGridViewImageColumn();
			this.m_sharedMusicNameCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_musicDisabled = new System.Windows.Forms.CheckBox();
			this.m_musicHeader = new Quaderia.Gui.Wizard.Header();
			this.m_addMusicFileButton = new System.Windows.Forms.Button();
			this.m_removeSelectedMusicButton = new System.Windows.Forms.Button();
			this.m_addMusicFolderButton = new System.Windows.Forms.Button();
			this.m_filePage = new Quaderia.Gui.Wizard.WizardPage();
			this.m_sharedFilesGrid = new System.Windows.Forms.DataGridView();
			this.m_sharedFilesTypeCol = new System.Windows.Forms.DataGridViewImageColumn();
			this.m_sharedFilesNameCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.label5 = new System.Windows.Forms.Label();
			this.m_filesDisabled = new System.Windows.Forms.CheckBox();
			this.button1 = new System.Windows.Forms.Button();
			this.m_downloadDir = new System.Windows.Forms.TextBox();
			this.m_fileHeader = new Quaderia.Gui.Wizard.Header();
			this.m_addFileButton = new System.Windows.Forms.Button();
			this.m_removeSelectedFilesButton = new System.Windows.Forms.Button();
			this.m_addFolderButton = new System.Windows.Forms.Button();
			this.m_wizard.SuspendLayout();
			this.m_musicPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_sharedMusicGrid)).BeginInit();
			this.m_filePage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_sharedFilesGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// m_wizard
			// 
			this.m_wizard.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.m_wizard.Controls.Add(this.m_musicPage);
			this.m_wizard.Controls.Add(this.m_filePage);
			this.m_wizard.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_wizard.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_wizard.Location = new System.Drawing.Point(0, 0);
			this.m_wizard.Name = "m_wizard";
			this.m_wizard.Pages.AddRange(new Quaderia.Gui.Wizard.WizardPage[] {
            this.m_musicPage,
            this.m_filePage});
			this.m_wizard.Size = new System.Drawing.Size(568, 397);
			this.m_wizard.TabIndex = 0;
			this.m_wizard.CloseFromCancel += new System.ComponentModel.CancelEventHandler(this.m_wizard_CloseFromCancel);
			// 
			// m_musicPage
			// 
			this.m_musicPage.Controls.Add(this.m_sharedMusicGrid);
			this.m_musicPage.Controls.Add(this.m_musicDisabled);
			this.m_musicPage.Controls.Add(this.m_musicHeader);
			this.m_musicPage.Controls.Add(this.m_addMusicFileButton);
			this.m_musicPage.Controls.Add(this.m_removeSelectedMusicButton);
			this.m_musicPage.Controls.Add(this.m_addMusicFolderButton);
			this.m_musicPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_musicPage.IsFinishPage = false;
			this.m_musicPage.Location = new System.Drawing.Point(0, 0);
			this.m_musicPage.Name = "m_musicPage";
			this.m_musicPage.Size = new System.Drawing.Size(568, 349);
			this.m_musicPage.TabIndex = 1;
			// 
			// m_sharedMusicGrid
			// 
			this.m_sharedMusicGrid.AllowUserToAddRows = false;
			this.m_sharedMusicGrid.AllowUserToDeleteRows = false;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			this.m_sharedMusicGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			this.m_sharedMusicGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_sharedMusicGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.m_sharedMusicGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.m_sharedMusicGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_sharedMusicTypeCol,
            this.m_sharedMusicNameCol});
			this.m_sharedMusicGrid.Location = new System.Drawing.Point(12, 139);
			this.m_sharedMusicGrid.Name = "m_sharedMusicGrid";
			this.m_sharedMusicGrid.ReadOnly = true;
			this.m_sharedMusicGrid.RowHeadersVisible = false;
			this.m_sharedMusicGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.m_sharedMusicGrid.Size = new System.Drawing.Size(544, 194);
			this.m_sharedMusicGrid.TabIndex = 19;
			// 
			// m_sharedMusicTypeCol
			// 
			this.m_sharedMusicTypeCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
			this.m_sharedMusicTypeCol.HeaderText = "Type";
			this.m_sharedMusicTypeCol.Name = "m_sharedMusicTypeCol";
			this.m_sharedMusicTypeCol.ReadOnly = true;
			this.m_sharedMusicTypeCol.Width = 37;
			// 
			// m_sharedMusicNameCol
			// 
			this.m_sharedMusicNameCol.FillWeight = 700F;
			this.m_sharedMusicNameCol.HeaderText = "Name";
			this.m_sharedMusicNameCol.Name = "m_sharedMusicNameCol";
			this.m_sharedMusicNameCol.ReadOnly = true;
			// 
			// m_musicDisabled
			// 
			this.m_musicDisabled.AutoSize = true;
			this.m_musicDisabled.Location = new System.Drawing.Point(12, 77);
			this.m_musicDisabled.Name = "m_musicDisabled";
			this.m_musicDisabled.Size = new System.Drawing.Size(242, 17);
			this.m_musicDisabled.TabIndex = 18;
			this.m_musicDisabled.Text = "I do not want to stream my music at this time";
			this.m_musicDisabled.UseVisualStyleBackColor = true;
			this.m_musicDisabled.CheckedChanged += new System.EventHandler(this.m_musicDisabled_CheckedChanged);
			// 
			// m_musicHeader
			// 
			this.m_musicHeader.BackColor = System.Drawing.SystemColors.Control;
			this.m_musicHeader.CausesValidation = false;
			this.m_musicHeader.Description = "Stream music to other local Quaderia users.  You can always change later by editing" +
				" Options.";
			this.m_musicHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_musicHeader.Image = ((System.Drawing.Image)(resources.GetObject("m_musicHeader.Image")));
			this.m_musicHeader.Location = new System.Drawing.Point(0, 0);
			this.m_musicHeader.Name = "m_musicHeader";
			this.m_musicHeader.Size = new System.Drawing.Size(568, 64);
			this.m_musicHeader.TabIndex = 9;
			this.m_musicHeader.Title = "My Music";
			// 
			// m_addMusicFileButton
			// 
			this.m_addMusicFileButton.AutoSize = true;
			this.m_addMusicFileButton.Location = new System.Drawing.Point(12, 110);
			this.m_addMusicFileButton.Name = "m_addMusicFileButton";
			this.m_addMusicFileButton.Size = new System.Drawing.Size(75, 23);
			this.m_addMusicFileButton.TabIndex = 8;
			this.m_addMusicFileButton.Text = "Add Song";
			this.m_addMusicFileButton.UseVisualStyleBackColor = true;
			this.m_addMusicFileButton.Click += new System.EventHandler(this.m_addMusicFileButton_Click);
			// 
			// m_removeSelectedMusicButton
			// 
			this.m_removeSelectedMusicButton.AutoSize = true;
			this.m_removeSelectedMusicButton.Location = new System.Drawing.Point(174, 110);
			this.m_removeSelectedMusicButton.Name = "m_removeSelectedMusicButton";
			this.m_removeSelectedMusicButton.Size = new System.Drawing.Size(102, 23);
			this.m_removeSelectedMusicButton.TabIndex = 7;
			this.m_removeSelectedMusicButton.Text = "Remove Selected";
			this.m_removeSelectedMusicButton.UseVisualStyleBackColor = true;
			this.m_removeSelectedMusicButton.Click += new System.EventHandler(this.m_removeSelectedMusicButton_Click);
			// 
			// m_addMusicFolderButton
			// 
			this.m_addMusicFolderButton.AutoSize = true;
			this.m_addMusicFolderButton.Location = new System.Drawing.Point(93, 110);
			this.m_addMusicFolderButton.Name = "m_addMusicFolderButton";
			this.m_addMusicFolderButton.Size = new System.Drawing.Size(75, 23);
			this.m_addMusicFolderButton.TabIndex = 6;
			this.m_addMusicFolderButton.Text = "Add Folder";
			this.m_addMusicFolderButton.UseVisualStyleBackColor = true;
			this.m_addMusicFolderButton.Click += new System.EventHandler(this.m_addMusicFolderButton_Click);
			// 
			// m_filePage
			// 
			this.m_filePage.Controls.Add(this.m_sharedFilesGrid);
			this.m_filePage.Controls.Add(this.label5);
			this.m_filePage.Controls.Add(this.m_filesDisabled);
			this.m_filePage.Controls.Add(this.button1);
			this.m_filePage.Controls.Add(this.m_downloadDir);
			this.m_filePage.Controls.Add(this.m_fileHeader);
			this.m_filePage.Controls.Add(this.m_addFileButton);
			this.m_filePage.Controls.Add(this.m_removeSelectedFilesButton);
			this.m_filePage.Controls.Add(this.m_addFolderButton);
			this.m_filePage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_filePage.IsFinishPage = false;
			this.m_filePage.Location = new System.Drawing.Point(0, 0);
			this.m_filePage.Name = "m_filePage";
			this.m_filePage.Size = new System.Drawing.Size(568, 349);
			this.m_filePage.TabIndex = 2;
			// 
			// m_sharedFilesGrid
			// 
			this.m_sharedFilesGrid.AllowUserToAddRows = false;
			this.m_sharedFilesGrid.AllowUserToDeleteRows = false;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
			this.m_sharedFilesGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle2;
			this.m_sharedFilesGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_sharedFilesGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.m_sharedFilesGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.m_sharedFilesGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_sharedFilesTypeCol,
            this.m_sharedFilesNameCol});
			this.m_sharedFilesGrid.Location = new System.Drawing.Point(12, 194);
			this.m_sharedFilesGrid.Name = "m_sharedFilesGrid";
			this.m_sharedFilesGrid.ReadOnly = true;
			this.m_sharedFilesGrid.RowHeadersVisible = false;
			this.m_sharedFilesGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.m_sharedFilesGrid.Size = new System.Drawing.Size(544, 139);
			this.m_sharedFilesGrid.TabIndex = 21;
			// 
			// m_sharedFilesTypeCol
			// 
			this.m_sharedFilesTypeCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
			this.m_sharedFilesTypeCol.HeaderText = "Type";
			this.m_sharedFilesTypeCol.Name = "m_sharedFilesTypeCol";
			this.m_sharedFilesTypeCol.ReadOnly = true;
			this.m_sharedFilesTypeCol.Width = 37;
			// 
			// m_sharedFilesNameCol
			// 
			this.m_sharedFilesNameCol.FillWeight = 700F;
			this.m_sharedFilesNameCol.HeaderText = "Name";
			this.m_sharedFilesNameCol.Name = "m_sharedFilesNameCol";
			this.m_sharedFilesNameCol.ReadOnly = true;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(9, 77);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(101, 13);
			this.label5.TabIndex = 20;
			this.label5.Text = "Download Directory";
			// 
			// m_filesDisabled
			// 
			this.m_filesDisabled.AutoSize = true;
			this.m_filesDisabled.Location = new System.Drawing.Point(12, 132);
			this.m_filesDisabled.Name = "m_filesDisabled";
			this.m_filesDisabled.Size = new System.Drawing.Size(229, 17);
			this.m_filesDisabled.TabIndex = 19;
			this.m_filesDisabled.Text = "I do not want to share my files at this time";
			this.m_filesDisabled.UseVisualStyleBackColor = true;
			this.m_filesDisabled.CheckedChanged += new System.EventHandler(this.m_filesDisabled_CheckedChanged);
			// 
			// button1
			// 
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.button1.Location = new System.Drawing.Point(481, 91);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 15;
			this.button1.Text = "Browse...";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.m_downloadDirButton_Click);
			// 
			// m_downloadDir
			// 
			this.m_downloadDir.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_downloadDir.Location = new System.Drawing.Point(23, 93);
			this.m_downloadDir.Name = "m_downloadDir";
			this.m_downloadDir.Size = new System.Drawing.Size(452, 21);
			this.m_downloadDir.TabIndex = 14;
			// 
			// m_fileHeader
			// 
			this.m_fileHeader.BackColor = System.Drawing.SystemColors.Control;
			this.m_fileHeader.CausesValidation = false;
			this.m_fileHeader.Description = "Select a directory where downloaded files will be saved.  Share files with other" +
				" local Quaderia users.";
			this.m_fileHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_fileHeader.Image = ((System.Drawing.Image)(resources.GetObject("m_fileHeader.Image")));
			this.m_fileHeader.Location = new System.Drawing.Point(0, 0);
			this.m_fileHeader.Name = "m_fileHeader";
			this.m_fileHeader.Size = new System.Drawing.Size(568, 64);
			this.m_fileHeader.TabIndex = 13;
			this.m_fileHeader.Title = "Shared Files";
			// 
			// m_addFileButton
			// 
			this.m_addFileButton.AutoSize = true;
			this.m_addFileButton.Location = new System.Drawing.Point(12, 165);
			this.m_addFileButton.Name = "m_addFileButton";
			this.m_addFileButton.Size = new System.Drawing.Size(75, 23);
			this.m_addFileButton.TabIndex = 12;
			this.m_addFileButton.Text = "Add File";
			this.m_addFileButton.UseVisualStyleBackColor = true;
			this.m_addFileButton.Click += new System.EventHandler(this.m_addFileButton_Click);
			// 
			// m_removeSelectedFilesButton
			// 
			this.m_removeSelectedFilesButton.AutoSize = true;
			this.m_removeSelectedFilesButton.Location = new System.Drawing.Point(174, 165);
			this.m_removeSelectedFilesButton.Name = "m_removeSelectedFilesButton";
			this.m_removeSelectedFilesButton.Size = new System.Drawing.Size(102, 23);
			this.m_removeSelectedFilesButton.TabIndex = 11;
			this.m_removeSelectedFilesButton.Text = "Remove Selected";
			this.m_removeSelectedFilesButton.UseVisualStyleBackColor = true;
			this.m_removeSelectedFilesButton.Click += new System.EventHandler(this.m_removeSelectedFilesButton_Click);
			// 
			// m_addFolderButton
			// 
			this.m_addFolderButton.AutoSize = true;
			this.m_addFolderButton.Location = new System.Drawing.Point(93, 165);
			this.m_addFolderButton.Name = "m_addFolderButton";
			this.m_addFolderButton.Size = new System.Drawing.Size(75, 23);
			this.m_addFolderButton.TabIndex = 10;
			this.m_addFolderButton.Text = "Add Folder";
			this.m_addFolderButton.UseVisualStyleBackColor = true;
			this.m_addFolderButton.Click += new System.EventHandler(this.m_addFolderButton_Click);
			// 
			// InitialWizard
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(568, 397);
			this.Controls.Add(this.m_wizard);
			this.Name = "InitialWizard";
			this.Text = "Quaderia Setup Wizard";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.InitialWizard_FormClosed);
			this.Load += new System.EventHandler(this.InitialWizard_Load);
			this.m_wizard.ResumeLayout(false);
			this.m_musicPage.ResumeLayout(false);
			this.m_musicPage.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_sharedMusicGrid)).EndInit();
			this.m_filePage.ResumeLayout(false);
			this.m_filePage.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_sharedFilesGrid)).EndInit();
			this.ResumeLayout(false);

		}

		

		/// <summary>
		/// The music and documents folders found here are used only as starting locations for the
		/// add-song and add-folder dialogs.
		/// </summary>
		public InitialWizard()
		{
			InitializeComponent();

			// set the icon
			this.Icon = Quaderia.Client.Properties.Resources.Quaderia;
			
			// set the paths
			m_musicPath = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
			m_filesPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			m_dirImg = Quaderia.Client.Properties.Resources.Folder;
			m_fileImg = Quaderia.Client.Properties.Resources.File;
		}

		public bool WizardWasCanceled
		{
			get { return m_cancelClicked; }
		}

		public QuaderiaConfig Config
		{
			set { m_config = value; }
		}

		/// <summary>
		/// Rows are appended to whatever the grids already hold, so calling this twice lists each
		/// path twice. Directory rows come first, then file rows, for each include. Setting the
		/// check boxes fires their CheckedChanged handlers, so a disabled include also greys out
		/// its controls here.
		/// </summary>
		public void LoadFromConfig()
		{
			// check if there is a config
			if ( m_config == null ) m_config = new QuaderiaConfig();

			// check if the config is loaded
			if ( !m_config.Loaded )	m_config.Load();

			// get music include
			Quaderia.WebServer.PathInclude musicInc = m_config.GetInclude("Music");

			// check if we show the music or not
			m_musicDisabled.Checked = !musicInc.Enabled;

			// add included directories and files
			foreach ( string inc in musicInc.IncludedDirs )
			{
				m_sharedMusicGrid.Rows.Add(m_dirImg, inc);
			}

			foreach ( string inc in musicInc.IncludedFiles )
			{
				m_sharedMusicGrid.Rows.Add(m_fileImg, inc);
			}

			// update download directory
			m_downloadDir.Text = m_config.GetString("download_dir");

			// get file include
			Quaderia.WebServer.PathInclude filesInc = m_config.GetInclude("Files");

			// check if we show the files or not
			m_filesDisabled.Checked = !filesInc.Enabled;

			// add included directories and files
			foreach ( string inc in filesInc.IncludedDirs )
			{
				m_sharedFilesGrid.Rows.Add(m_dirImg, inc);
			}
			foreach ( string inc in filesInc.IncludedFiles )
			{
				m_sharedFilesGrid.Rows.Add(m_fileImg, inc);
			}
		}

		/// <summary>
		/// Empties each include's directory and file lists in place and refills them from the grid,
		/// so anything removed from a grid is dropped from the config. For example, rows (folder,
		/// "D:\Songs") and (file, "a.mp3") give IncludedDirs ["D:\Songs"] and IncludedFiles
		/// ["a.mp3"]. Paths are stored even when an include is disabled.
		/// </summary>
		public void SaveToConfig(bool saveToFileAsWell)
		{
			// start bulk changes, this way only one change is posted
			m_config.StartBulkChanges();
			
			// get music include
			Quaderia.WebServer.PathInclude musicInc = m_config.GetInclude("Music");
			
			// set includes
			musicInc.Enabled = !m_musicDisabled.Checked;
			
			// get lists
			List<string> incDirs = musicInc.IncludedDirs;
			List<string> incFiles = musicInc.IncludedFiles;

			// clear lists
			incDirs.Clear();
			incFiles.Clear();
			
			// load the currently shared music			
			foreach ( DataGridViewRow row in m_sharedMusicGrid.Rows )
			{
				Image img = row.Cells[0].Value as Image;
				string path = row.Cells[1].Value as string;

				// check if we got back the correct information
				if ( img != null && path != null )
				{
					// This is a reference comparison against the cached images; a row holding any
					// other image object is left out of both lists.
					if ( img == m_dirImg )
					{
						// this is a directory
						incDirs.Add(path);
					}
					else if ( img == m_fileImg )
					{
						// this is a file
						incFiles.Add(path);
					}
				}
			}

			// update download directory
			m_config["download_dir"] = m_downloadDir.Text;

			// get file include
			Quaderia.WebServer.PathInclude fileInc = m_config.GetInclude("Files");

			// set includes
			fileInc.Enabled = !m_filesDisabled.Checked;

			// get lists
			incDirs = fileInc.IncludedDirs;
			incFiles = fileInc.IncludedFiles;

			// clear lists
			incDirs.Clear();
			incFiles.Clear();

			// load the currently shared files
			foreach ( DataGridViewRow row in m_sharedFilesGrid.Rows )
			{
				// Unlike the music loop, these rows are classified without first checking that the
				// cells held an image and a string.
				Image img = row.Cells[0].Value as Image;
				string path = row.Cells[1].Value as string;

				// check if we got back the correct information
				if ( img == m_dirImg )
				{
					// this is a directory
					incDirs.Add(path);
				}
				else if ( img == m_fileImg )
				{
					// this is a file
					incFiles.Add(path);
				}
			}

			// finish bulk changes
			m_config.FinishedBulkChanges();

			// save to file
			if ( saveToFileAsWell ) m_config.Save();
		}

		private void InitialWizard_Load(object sender, EventArgs e)
		{
			LoadFromConfig();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// The window handle is published through Program.g_sharedMemory each time a handle is
			// created, after the base class has created it.
			Program.g_sharedMemory.WriteHandle(this.Handle);
		}

		private void InitialWizard_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Any close that was not a confirmed cancel commits the grid contents and writes the
			// config file.
			if ( !m_cancelClicked )
			{
				// save settings to config
				SaveToConfig(true);
			}
		}

		/// <summary>
		/// Pressing OK in the prompt sets the flag so the close that follows discards changes.
		/// Pressing Cancel sets e.Cancel so the wizard stays open.
		/// </summary>
		private void m_wizard_CloseFromCancel(object sender, CancelEventArgs e)
		{
			// check if they really want to cancel
			if ( MessageBox.Show("Are you sure you want to cancel Quaderia setup?  If so, all changes will be discarded.", "Question", MessageBoxButtons.OKCancel) == DialogResult.Cancel )
			{
				m_cancelClicked = false;
				e.Cancel = true;
			}
			else
			{
				m_cancelClicked = true;
			}
		}
		
		/// <summary>
		/// One row is added per selected file, with no check for paths already listed.
		/// </summary>
		private void m_addMusicFileButton_Click(object sender, EventArgs e)
		{
			// initialize the dialog
			OpenFileDialog ofd = new OpenFileDialog();

			ofd.Title = "Add Songs";
			ofd.InitialDirectory = m_musicPath;
			ofd.Multiselect = true;
			ofd.RestoreDirectory = true;

			// show it
			if ( ofd.ShowDialog() == DialogResult.OK)
			{
				// add the files if they elected to add them
				foreach ( string fileName in ofd.FileNames )
				{
					m_sharedMusicGrid.Rows.Add(m_fileImg, fileName);
				}
			}
		}

		private void m_addMusicFolderButton_Click(object sender, EventArgs e)
		{
			// initialize the dialog
			FolderBrowserDialog fbd = new FolderBrowserDialog();
			
			fbd.Description = "Add Folder";
			// The browser opens at the music folder but does not return there on later uses.
			fbd.SelectedPath = m_musicPath;
			fbd.ShowNewFolderButton = false;
			
			// show it
			if ( fbd.ShowDialog() == DialogResult.OK )
			{
				// add the path
				m_sharedMusicGrid.Rows.Add(m_dirImg, fbd.SelectedPath);
			}
		}
		/// <summary>
		/// Removes every selected row; the grid stays read-only otherwise, so this is the only way
		/// to drop an entry.
		/// </summary>
		private void m_removeSelectedMusicButton_Click(object sender, EventArgs e)
		{
			// delete selected music
			foreach ( DataGridViewRow row in m_sharedMusicGrid.SelectedRows )
			{
				m_sharedMusicGrid.Rows.Remove(row);
			}
		}

		private void m_addFileButton_Click(object sender, EventArgs e)
		{
			// initialize the dialog
			OpenFileDialog ofd = new OpenFileDialog();

			ofd.Title = "Add Files";
			ofd.InitialDirectory = m_filesPath;
			ofd.Multiselect = true;
			ofd.RestoreDirectory = true;

			// show it
			if ( ofd.ShowDialog() == DialogResult.OK)
			{
				// add the files if they elected to add them
				foreach ( string fileName in ofd.FileNames )
				{
					m_sharedFilesGrid.Rows.Add(m_fileImg, fileName);
				}
			}
		}

		private void m_addFolderButton_Click(object sender, EventArgs e)
		{
			// initialize the dialog
			FolderBrowserDialog fbd = new FolderBrowserDialog();

			fbd.Description = "Add Folder";
			fbd.SelectedPath = m_filesPath;
			fbd.ShowNewFolderButton = false;

			// show it
			if ( fbd.ShowDialog() == DialogResult.OK )
			{
				// add the path
				m_sharedFilesGrid.Rows.Add(m_dirImg, fbd.SelectedPath);
			}
		}
		private void m_removeSelectedFilesButton_Click(object sender, EventArgs e)
		{
			// delete selected files
			foreach ( DataGridViewRow row in m_sharedFilesGrid.SelectedRows )
			{
				m_sharedFilesGrid.Rows.Remove(row);
			}
		}

		/// <summary>
		/// The browser starts at whatever path is currently typed in the text box, and the box
		/// changes only when the user confirms a choice.
		/// </summary>
		private void m_downloadDirButton_Click(object sender, EventArgs e)
		{
			// initialize the dialog
			FolderBrowserDialog fbd = new FolderBrowserDialog();

			fbd.Description = "Select Download Directory";
			fbd.SelectedPath = m_downloadDir.Text;

			// show it
			if ( fbd.ShowDialog() == DialogResult.OK )
			{
				// add the path
				m_downloadDir.Text = fbd.SelectedPath;
			}
		}

		/// <summary>
		/// Ticking the box only disables the controls; the rows stay in the grid and are still
		/// written to the include by SaveToConfig, alongside Enabled set to false.
		/// </summary>
		private void m_musicDisabled_CheckedChanged(object sender, EventArgs e)
		{
			bool toEnable = !m_musicDisabled.Checked;
			m_sharedMusicGrid.Enabled = toEnable;
			m_addMusicFileButton.Enabled = toEnable;
			m_addMusicFolderButton.Enabled = toEnable;
			m_removeSelectedMusicButton.Enabled = toEnable;
		}

		/// <summary>
		/// Mirrors the music handler for the shared-files controls, leaving the download directory
		/// box and its Browse button usable.
		/// </summary>
		private void m_filesDisabled_CheckedChanged(object sender, EventArgs e)
		{
			bool toEnable = !m_filesDisabled.Checked;
			m_sharedFilesGrid.Enabled = toEnable;
			m_addFileButton.Enabled = toEnable;
			m_addFolderButton.Enabled = toEnable;
			m_removeSelectedFilesButton.Enabled = toEnable;
		}

		private void m_signupLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Passes SIGNUP_URL to Process.Start, which opens it with the shell's default handler.
			Process.Start(SIGNUP_URL);
		}

		
	}
}
