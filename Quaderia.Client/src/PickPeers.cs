using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaderia.Gui;

namespace Quaderia.Client
{
    /// <summary>
    /// Lets the user pick people near by from the roster, e.g. whom to send a file to from the
    /// everyone chat tab. Init must run before the dialog is shown.
    /// </summary>
    public partial class PickPeers : Form
    {
        private Main m_parent;

        public PickPeers()
        {
            InitializeComponent();
            this.Icon = Properties.Resources.Quaderia;
        }

        /// <summary>
        /// Lists every local peer of the roster once (a peer can sit in more than one group),
        /// leaving out the user.
        /// </summary>
        public void Init(Main parent)
        {
            m_parent = parent;
            m_peers.Items.Clear();
            List<string> seen = new List<string>();
            AddPeers(m_parent.Roster.Nodes, seen);
            if (m_peers.Items.Count > 0)
                m_peers.SelectedIndex = 0;
        }

        public bool MultiSelect
        {
            get { return m_peers.SelectionMode == SelectionMode.MultiExtended; }
            set { m_peers.SelectionMode = value ? SelectionMode.MultiExtended : SelectionMode.One; }
        }

        /// <summary>
        /// Shows a box where a nickname or JID can be typed instead of picked.
        /// </summary>
        public bool FreeEntry
        {
            get { return m_entry.Visible; }
            set { m_entry.Visible = value; m_entryLabel.Visible = value; }
        }

        /// <summary>
        /// The picked peers, plus, with FreeEntry, the listed peer whose nickname or bare JID is
        /// the typed text.
        /// </summary>
        public RosterTreeEx.ItemNode[] SelectedNodes
        {
            get
            {
                List<RosterTreeEx.ItemNode> nodes = new List<RosterTreeEx.ItemNode>();
                foreach (PeerEntry entry in m_peers.SelectedItems)
                    nodes.Add(entry.Node);
                string typed = m_entry.Text.Trim();
                if (FreeEntry && typed != "")
                {
                    foreach (PeerEntry entry in m_peers.Items)
                    {
                        if (!nodes.Contains(entry.Node) && (entry.Node.Nickname == typed || entry.Node.JID.Bare == typed))
                            nodes.Add(entry.Node);
                    }
                }
                return nodes.ToArray();
            }
        }

        private void AddPeers(TreeNodeCollection treeNodes, List<string> seen)
        {
            foreach (TreeNode node in treeNodes)
            {
                RosterTreeEx.ItemNode itemNode = node as RosterTreeEx.ItemNode;
                if (itemNode != null && itemNode.IsLocal && !itemNode.IsSelf && !seen.Contains(itemNode.JID.Bare))
                {
                    seen.Add(itemNode.JID.Bare);
                    m_peers.Items.Add(new PeerEntry(itemNode));
                }
                AddPeers(node.Nodes, seen);
            }
        }

        private void m_peers_DoubleClick(object sender, EventArgs e)
        {
            if (m_peers.SelectedItems.Count > 0)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private class PeerEntry
        {
            public readonly RosterTreeEx.ItemNode Node;

            public PeerEntry(RosterTreeEx.ItemNode node)
            {
                Node = node;
            }

            public override string ToString()
            {
                return Node.Nickname + " (" + Node.JID.Bare + ")";
            }
        }
    }
}
