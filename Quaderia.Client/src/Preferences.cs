/*
 * A Windows Forms options dialog that copies values from the shared config object into its
 * controls and back again. Init must run first, since it stores the config that SaveToConfig and
 * the sharing helpers write to. Alert choices are held as a bitmask where checklist item i maps to
 * bit i. Each sharing list mixes folders and files as tagged entries, which are split back into
 * the include's two lists on save. Button and checkbox handlers only edit the controls, so nothing
 * reaches the config until SaveToConfig runs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using facebook;
using Quaderia.WebServer;

namespace Quaderia.Client
{
    /// <summary>
    /// Tools > Options, also shown by Main.Connect when the password is not remembered. Init reads
    /// the config, SaveToConfig writes it back in one bulk change, so a changed connection setting
    /// reconnects once.
    /// </summary>
    public partial class Preferences : Form
    {
        /// <summary>
        /// The alert_flags bits in FacebookPoller's order, 1 first.
        /// </summary>
        private static readonly string[] ALERT_NAMES = {
            "A friend is near by", "A friend is no longer near by", "A friend updated their profile",
            "New friend request", "New message", "New poke", "New message on my wall",
            "New comment on my photos", "Message removed from my wall", "Comment removed from my photos" };

        private Main m_parent;
        /// <summary>
        /// Set by Init and used by SaveToConfig, so calling SaveToConfig before Init would
        /// dereference null.
        /// </summary>
        private QuaderiaConfig m_config;

        public Preferences()
        {
            InitializeComponent();
            this.Icon = Properties.Resources.Quaderia;
            // Items are added in ALERT_NAMES order, so checklist index i lines up with bit i in
            // both Init and SaveToConfig.
            m_alertFlags.Items.AddRange(ALERT_NAMES);
        }

        public void Init(Main parent)
        {
            m_parent = parent;
            m_config = parent.Config;

            // general
            m_loginStart.Checked = m_config.GetBoolean(QuaderiaConfig.START_LOGIN, true);
            m_windowsStart.Checked = m_config.GetBoolean(QuaderiaConfig.WINDOWS_START, true);
            m_rememberPassword.Checked = m_config.GetBoolean(QuaderiaConfig.REMEMBER_PASSWORD, true);
            m_password.Text = m_config.GetString("password");
            m_downloadDir.Text = m_config.GetString(QuaderiaConfig.DOWNLOAD_DIR);

            // alerts
            m_alertsDisabled.Checked = m_config.GetBoolean(QuaderiaConfig.ALERTS_DISABLED, false);
            // Each checklist item is checked when its bit is set. For example, a stored value of 5
            // (binary 101) checks items 0 and 2, "A friend is near by" and "A friend updated their
            // profile". Bits from 10 upward are not shown.
            int alertFlags = m_config.GetInt32(QuaderiaConfig.ALERT_FLAGS, FacebookAlertFlags.FLAGS_DEFAULT);
            for (int i = 0; i < ALERT_NAMES.Length; i++)
                m_alertFlags.SetItemChecked(i, (alertFlags & (1 << i)) != 0);

            // sharing
            LoadInclude(m_config.GetInclude("Music"), m_musicEnabled, m_musicList);
            LoadInclude(m_config.GetInclude("Files"), m_filesEnabled, m_filesList);

            // profile
            m_summary.Text = m_config.UserProfile.Summary;
            m_url.Text = m_config.UserProfile.URL;
            m_picture.Text = m_config.UserProfile.PictureFile;

            // connection
            m_networkHost.Text = m_config.GetString("network_host");
            // The second argument is the value used when the key is absent from the config.
            m_port.Value = m_config.GetInt32("port", 5222);
            m_xmppPort.Value = m_config.GetInt32("xmpp_port", 5999);
            m_authHost.Text = m_config.GetString("auth_host");
            m_authPort.Value = m_config.GetInt32("auth_port", 5222);
            m_to.Text = m_config.GetString("to");
            m_plaintext.Checked = m_config.GetBoolean("plaintext", true);
        }

        public void SaveToConfig(bool saveToFileAsWell)
        {
            // one change notice for all of it
            m_config.StartBulkChanges();

            m_config[QuaderiaConfig.START_LOGIN] = m_loginStart.Checked;
            m_config[QuaderiaConfig.WINDOWS_START] = m_windowsStart.Checked;
            m_config[QuaderiaConfig.REMEMBER_PASSWORD] = m_rememberPassword.Checked;
            m_config["password"] = m_password.Text;
            m_config[QuaderiaConfig.DOWNLOAD_DIR] = m_downloadDir.Text;

            m_config[QuaderiaConfig.ALERTS_DISABLED] = m_alertsDisabled.Checked;
            // The mask is rebuilt from zero, so only checked items set bits. For example, items 1
            // and 4 checked give 2 | 16 = 18. Any stored bits above the ten listed items are not
            // carried over and are lost on save.
            int alertFlags = 0;
            for (int i = 0; i < ALERT_NAMES.Length; i++)
            {
                if (m_alertFlags.GetItemChecked(i))
                    alertFlags |= (1 << i);
            }
            m_config[QuaderiaConfig.ALERT_FLAGS] = alertFlags;

            // The same include objects that Init read are refilled here, so the config sees the
            // edited lists.
            SaveInclude(m_config.GetInclude("Music"), m_musicEnabled, m_musicList);
            SaveInclude(m_config.GetInclude("Files"), m_filesEnabled, m_filesList);

            m_config.UserProfile.Summary = m_summary.Text;
            m_config.UserProfile.URL = m_url.Text;
            m_config.UserProfile.PictureFile = m_picture.Text;

            m_config["network_host"] = m_networkHost.Text;
            // NumericUpDown.Value is a decimal, so it is cast to the int type that Init reads back
            // with GetInt32.
            m_config["port"] = (int)m_port.Value;
            m_config["xmpp_port"] = (int)m_xmppPort.Value;
            m_config["auth_host"] = m_authHost.Text;
            m_config["auth_port"] = (int)m_authPort.Value;
            m_config["to"] = m_to.Text;
            m_config["plaintext"] = m_plaintext.Checked;

            m_config.FinishedBulkChanges();

            // When false, the new values stay in the in-memory config only.
            if (saveToFileAsWell)
                m_config.Save();
        }

        #region Sharing lists

        /// <summary>
        /// Folders are listed first and files after them. Each entry carries its kind, so
        /// SaveInclude can sort it back into the right list.
        /// </summary>
        private static void LoadInclude(PathInclude inc, CheckBox enabled, ListBox list)
        {
            enabled.Checked = inc.Enabled;
            // Clearing first keeps a repeated Init from listing the same paths twice.
            list.Items.Clear();
            foreach (string dir in inc.IncludedDirs)
                list.Items.Add(new IncludeEntry(dir, true));
            foreach (string file in inc.IncludedFiles)
                list.Items.Add(new IncludeEntry(file, false));
        }

        private static void SaveInclude(PathInclude inc, CheckBox enabled, ListBox list)
        {
            // The include's own lists are refilled in place, as InitialWizard does.
            inc.Enabled = enabled.Checked;
            // Both lists are emptied before refilling, so paths removed in the dialog are dropped.
            // Entries keep their on-screen order within each kind.
            inc.IncludedDirs.Clear();
            inc.IncludedFiles.Clear();
            foreach (IncludeEntry entry in list.Items)
            {
                if (entry.IsDir)
                    inc.IncludedDirs.Add(entry.Path);
                else
                    inc.IncludedFiles.Add(entry.Path);
            }
        }

        /// <summary>
        /// A cancelled dialog adds nothing. No check is made for a path that is already listed.
        /// </summary>
        private static void AddFolder(ListBox list)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = "Add Folder";
            fbd.ShowNewFolderButton = false;
            if (fbd.ShowDialog() == DialogResult.OK)
                list.Items.Add(new IncludeEntry(fbd.SelectedPath, true));
        }

        /// <summary>
        /// With Multiselect on, every chosen file becomes its own file entry.
        /// </summary>
        private static void AddFiles(ListBox list, string title)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = title;
            ofd.Multiselect = true;
            ofd.RestoreDirectory = true;
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                foreach (string fileName in ofd.FileNames)
                    list.Items.Add(new IncludeEntry(fileName, false));
            }
        }

        private static void RemoveSelected(ListBox list)
        {
            // The selection is copied first, because removing items while enumerating
            // SelectedItems would change the collection being enumerated.
            List<object> selected = new List<object>();
            foreach (object o in list.SelectedItems)
                selected.Add(o);
            foreach (object o in selected)
                list.Items.Remove(o);
        }

        /// <summary>
        /// The ListBox shows each entry through ToString, and the object itself keeps the path and
        /// kind for saving.
        /// </summary>
        private class IncludeEntry
        {
            public readonly string Path;
            public readonly bool IsDir;

            public IncludeEntry(string path, bool isDir)
            {
                Path = path;
                IsDir = isDir;
            }

            public override string ToString()
            {
                return (IsDir ? "Folder: " : "File: ") + Path;
            }
        }

        #endregion

        #region Events

        private void m_downloadDirBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = "Select Download Directory";
            // The browser opens at the folder currently typed in the box.
            fbd.SelectedPath = m_downloadDir.Text;
            if (fbd.ShowDialog() == DialogResult.OK)
                m_downloadDir.Text = fbd.SelectedPath;
        }

        private void m_pictureBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = "Select Picture";
            ofd.Filter = "Pictures|*.jpg;*.jpeg;*.png;*.gif;*.bmp|All files|*.*";
            ofd.RestoreDirectory = true;
            if (ofd.ShowDialog() == DialogResult.OK)
                m_picture.Text = ofd.FileName;
        }

        private void m_alertsDisabled_CheckedChanged(object sender, EventArgs e)
        {
            // Disabling the list keeps its checks, so SaveToConfig still stores the chosen bits
            // alongside the disabled flag.
            m_alertFlags.Enabled = !m_alertsDisabled.Checked;
        }

        private void m_musicEnabled_CheckedChanged(object sender, EventArgs e)
        {
            // The chained assignment gives the list and all three buttons the checkbox's state, so
            // entries can't be edited while music sharing is off.
            m_musicList.Enabled = m_musicAddFolder.Enabled = m_musicAddFile.Enabled = m_musicRemove.Enabled = m_musicEnabled.Checked;
        }

        private void m_filesEnabled_CheckedChanged(object sender, EventArgs e)
        {
            // This mirrors the music handler for the files list and its buttons.
            m_filesList.Enabled = m_filesAddFolder.Enabled = m_filesAddFile.Enabled = m_filesRemove.Enabled = m_filesEnabled.Checked;
        }

        private void m_musicAddFolder_Click(object sender, EventArgs e)
        {
            AddFolder(m_musicList);
        }

        private void m_musicAddFile_Click(object sender, EventArgs e)
        {
            AddFiles(m_musicList, "Add Songs");
        }

        private void m_musicRemove_Click(object sender, EventArgs e)
        {
            RemoveSelected(m_musicList);
        }

        private void m_filesAddFolder_Click(object sender, EventArgs e)
        {
            AddFolder(m_filesList);
        }

        private void m_filesAddFile_Click(object sender, EventArgs e)
        {
            AddFiles(m_filesList, "Add Files");
        }

        private void m_filesRemove_Click(object sender, EventArgs e)
        {
            RemoveSelected(m_filesList);
        }

        #endregion
    }
}
