/*
 * A Windows Forms control that shows chat conversations as tabs: a fixed shared tab plus one tab
 * per peer, created on demand and keyed by the peer's bare JID. Init must be called after
 * construction with the owning Main, because it subscribes to the client's message and IQ events,
 * and the routing code reads that parent. Incoming messages go to the shared tab when they carry
 * no recipient, otherwise to the peer's tab, and then raise the main alert and flash the tab.
 * Incoming OOB set IQs offer a file download into the configured download directory and answer
 * with result or error, while OOB replies from peers release a temporary share by IQ ID.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using jabber;
using jabber.client;
using jabber.connection;
using jabber.protocol.client;
using jabber.protocol.iq;
using Quaderia.Gui;
using System.IO;

namespace Quaderia.Client
{
	public class ChatTabsControl : UserControl
	{
		/// <summary>
		/// Set only by Init; tab creation and both event handlers dereference it, so they rely on
		/// Init having run first.
		/// </summary>
		Main m_parent;

		private System.ComponentModel.IContainer components;
		private TabPage m_everyTab;
		private ChatControl m_everyChat;
		private TabControlEx m_tabs;

		public ChatTabsControl()
		{
			InitializeComponent();
		}

		public void Init(Main parent)
		{
            m_parent = parent;

			// Every message and IQ the client receives passes through these handlers from here on.
			m_parent.Client.OnMessage += new MessageHandler(m_jabberClient_OnMessage);
			m_parent.Client.OnIQ += new IQHandler(m_jabberClient_OnIQ);

			m_everyChat.Init(parent);
        }

        /// <summary>
        /// Passed straight through to the tab strip; peer tabs created here always use image index
        /// 0.
        /// </summary>
        [Category("Misc"), Description("An ImageList for tabs with two values in it - tab at 0 and tab-selected at 1.")]
        public ImageList ImageList
        {
            get { return m_tabs.ImageList; }
            set { m_tabs.ImageList = value; }
        }

		public ChatControl SelectedChat
		{
			// Relies on each tab page holding its ChatControl as its first child; the result is
			// null if that child is some other control.
			get { return m_tabs.SelectedTab.Controls[0] as ChatControl; }
		}

		public void FlashTabForControl(ChatControl ctl)
		{
			if (ctl != null)
			{
				TabPage tab = null;
				// The shared tab is matched by reference because its page and chat control have
				// different names, whereas a peer tab and its ChatControl share the bare JID as
				// Name, so a non-recursive Find over the tab pages locates the page.
				if (ctl == m_everyChat)
					tab = m_everyTab;
				else
					foreach (Control c in m_tabs.Controls.Find(ctl.Name, false))
					{
						tab = c as TabPage;
						if (tab != null)
							break;
					}

				if (tab != null)
					m_tabs.FlashTab(tab);
			}
		}

		public ChatControl SelectEveryoneTab(bool switchToTab)
		{
			if (switchToTab)
			{
				m_tabs.SelectTab(m_everyTab);
				m_everyChat.ComposeBox.Focus();
			}

            return m_everyChat;
		}

		public ChatControl FindOrGenerateTabForPeer(JID peerJID, string peerDisplay, bool switchToTab)
		{
            TabPage tab = null;

            // Using the bare JID means messages from different resources of the same peer land in
            // one tab.
            string name = peerJID.Bare;
			foreach (Control c in m_tabs.Controls.Find(name, false))
			{
				tab = c as TabPage;
				if (tab != null)
					break;
			}

            if (tab == null)
            {
                tab = new TabPage(peerDisplay);
                tab.Name = name;
                tab.SuspendLayout();

                // Taken before the add, so the TabIndex equals the tab's position: with the shared
                // tab and one peer tab present, the new tab gets 2.
                int idx = m_tabs.Controls.Count;
                ChatControl newControl = new ChatControl();
                newControl.Init(m_parent);
                newControl.Name = name;
                newControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                newControl.Dock = DockStyle.Fill;
                newControl.Location = new Point(3, 3);
                newControl.Size = new Size(536, 337);
                newControl.TabIndex = 0;
                tab.Controls.Add(newControl);
                tab.Location = new Point(4, 23);
                tab.Size = new Size(542, 343);
                tab.TabIndex = idx;
                tab.UseVisualStyleBackColor = true;
                tab.ImageIndex = 0;
                tab.ResumeLayout(false);

                m_tabs.Controls.Add(tab);
            }

            if (switchToTab)
                m_tabs.SelectTab(tab);

            // Returns the existing or new tab's chat control whether or not the tab was selected.
            return tab.Controls[0] as ChatControl;
		}

		private void m_chatTabs_SelectedIndexChanged(object sender, EventArgs e)
		{
			ChatControl cc = m_tabs.SelectedTab.Controls[0] as ChatControl;
			if (cc != null)
			{
                m_tabs.Focus();
				cc.ComposeBox.Focus();
			}
		}

		private void m_jabberClient_OnMessage(object sender, jabber.protocol.client.Message msg)
		{
			JID peerJID = msg.From;

			if (peerJID != null && msg.Type != MessageType.error)
			{
                // While this control is visible the user's current tab is kept; when hidden, the
                // receiving tab is selected.
                bool switchToTab = !Visible;
                ChatControl cc = null;

                String peerName = m_parent.FindNicknameForPeer(peerJID);
                // A message with no To is treated as addressed to everyone; one from the user's
                // own bare JID is dropped, so it never shows up in the shared tab.
                if (msg.To == null)
                {
                    if (peerJID.Bare == m_parent.Server.UserJID.Bare)
                        return;

                    cc = SelectEveryoneTab(switchToTab);
                }
                else
                    cc = FindOrGenerateTabForPeer(peerJID, peerName, switchToTab);

				if (cc != null)
				{
                    cc.AddMessageToConversation(peerJID, peerName, msg.Body);

					m_parent.StartAlertFlash();

					FlashTabForControl(cc);
				}
			}
		}

		private void m_jabberClient_OnIQ(object sender, IQ iq)
		{
            JID peerJID = iq.From;

            XmlElement q = iq.Query;

            // Only IQs carrying an OOB query are handled; everything else is ignored here.
            if (null != peerJID && q is OOB)
            {
                // A result or error reply answers a file offer made from this side, so the share
                // registered under that IQ ID is removed.
                if (iq.Type == IQType.error || iq.Type == IQType.result)    // must be answer from peer
                {
                    m_parent.Server.RemoveTemporaryShare(iq.ID);

                    return;
                }
                else if (iq.Type == IQType.set)
                {
                    ChatControl cc = null;
                    String peerName = m_parent.FindNicknameForPeer(peerJID);
                    // Unlike messages, a file offer always switches to its tab so the prompt
                    // appears next to the right conversation.
                    if (iq.To == null)
                        cc = SelectEveryoneTab(true);
                    else
                        cc = FindOrGenerateTabForPeer(peerJID, peerName, true);

                    if (cc != null)
                    {
                        OOB oob = (OOB)q;

                        // The file name is the text after the last slash, e.g. "files/a.txt" gives
                        // "a.txt"; a URL with no slash is used whole.
                        int lastSlash = oob.Url.LastIndexOf('/');
                        string fileName = lastSlash >= 0 ? oob.Url.Substring(lastSlash + 1) : oob.Url;
                        cc.AddFileTransferToConversation(peerJID, peerName, null, "Me", fileName);

                        jabber.protocol.iq.OobIQ answer = new jabber.protocol.iq.OobIQ(m_parent.Client.Document);
                        OOB answerOob = (OOB)answer.Query;
                        answer.ID = iq.ID;
                        answer.To = iq.From;

                        // Error is the default reply; only a completed download changes it, so
                        // declining, a missing directory, an unresolved URL or a cancelled dialog
                        // all answer error.
                        answer.Type = IQType.error;

                        if (MessageBox.Show(peerName + " has sent you '" + fileName + "'.  Would you like to accept it?", "Question", MessageBoxButtons.OKCancel) == DialogResult.OK)
                        {
                            string fullFileName = null;     // full name of the file to be downloaded to
                            // Any exception while reading the setting or resolving paths leaves
                            // fullFileName null, so no download happens.
                            try
                            {
                                string dwDir = m_parent.Config.GetString("download_dir");

                                // if the configured directory exists, download into it
                                if (null != dwDir)
                                {
                                    if(!dwDir.EndsWith("\\", StringComparison.InvariantCulture))
                                        dwDir += "\\";

                                    if(Directory.Exists(dwDir))
                                    {
                                        // Both paths are resolved and the target must lie strictly
                                        // inside the directory: with base "C:\dl\" and name "..\x"
                                        // the candidate "C:\x" is rejected, and an empty name
                                        // resolving to the directory itself fails the length test.
                                        string baseFull = Path.GetFullPath(dwDir);
                                        string candidate = Path.GetFullPath(dwDir + fileName);
                                        if (candidate.Length > baseFull.Length && candidate.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
                                            fullFileName = candidate;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }

                            String url = oob.Url;
                            // Relative URLs are prefixed with the root URL known for the peer; if
                            // none is known the URL becomes null and nothing is downloaded.
                            if (null != url && !url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                            {
                                String rootUrl = m_parent.Server.RootUrlForPeer(peerJID);
                                if (rootUrl == null)
                                    url = null;
                                else
                                    url = rootUrl + url;
                            }

                            if (null != url && null != fullFileName)
                            {
                                Download dlgDownload = new Download();
                                dlgDownload.Init(url, fullFileName, fileName);
                                
                                // Both an OK result and an uncancelled download are required
                                // before reporting success.
                                if (dlgDownload.ShowDialog() == DialogResult.OK && !dlgDownload.Canceled)
                                    answer.Type = IQType.result;
                            }
                        }
                        else
                            answer.Type = IQType.error;

                        // A reply goes out for every OOB set that reached a chat tab, whatever the
                        // user chose.
                        m_parent.Client.Write(answer);
                    }
                }
            }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            this.m_everyTab = new System.Windows.Forms.TabPage();
            this.m_everyChat = new Quaderia.Client.ChatControl();
            this.m_tabs = new Quaderia.Gui.TabControlEx();
            this.m_everyTab.SuspendLayout();
            this.m_tabs.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_everyTab
            // 
            this.m_everyTab.Controls.Add(this.m_everyChat);
            this.m_everyTab.Location = new System.Drawing.Point(4, 23);
            this.m_everyTab.Name = "m_everyTab";
            this.m_everyTab.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_everyTab.Size = new System.Drawing.Size(542, 343);
            this.m_everyTab.TabIndex = 0;
            this.m_everyTab.Text = "People Near Me";
            this.m_everyTab.UseVisualStyleBackColor = true;
            // 
            // m_tabs
            // 
            this.m_tabs.CausesValidation = false;
            this.m_tabs.Controls.Add(this.m_everyTab);
            this.m_tabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_tabs.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.m_tabs.Location = new System.Drawing.Point(0, 0);
            this.m_tabs.Name = "m_tabs";
            this.m_tabs.SelectedIndex = 0;
            this.m_tabs.Size = new System.Drawing.Size(550, 370);
            this.m_tabs.TabIndex = 1;
            this.m_tabs.TabIndexChanged += new System.EventHandler(this.m_chatTabs_SelectedIndexChanged);
            this.m_tabs.SelectedIndexChanged += new System.EventHandler(this.m_chatTabs_SelectedIndexChanged);
            // 
            // m_everyChat
            // 
            this.m_everyChat.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_everyChat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_everyChat.Location = new System.Drawing.Point(0, 0);
            this.m_everyChat.Name = "m_everyChat";
            this.m_everyChat.Size = new System.Drawing.Size(542, 343);
            this.m_everyChat.TabIndex = 0;
            // 
            // ChatTabsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_tabs);
            this.Name = "ChatTabsControl";
            this.Size = new System.Drawing.Size(550, 370);
            this.m_everyTab.ResumeLayout(false);
            this.m_tabs.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
	}
}
