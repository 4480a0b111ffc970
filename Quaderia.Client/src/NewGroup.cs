using System;
using System.Windows.Forms;

namespace Quaderia.Client
{
    /// <summary>
    /// Asks for the name of a new roster group (roster menu "Create Group").
    /// </summary>
    public partial class NewGroup : Form
    {
        public NewGroup()
        {
            InitializeComponent();
            this.Icon = Properties.Resources.Quaderia;
        }

        public string GroupName
        {
            get { return m_groupName.Text.Trim(); }
        }

        private void m_groupName_TextChanged(object sender, EventArgs e)
        {
            // A group needs a name.
            m_ok.Enabled = (GroupName != "");
        }
    }
}
