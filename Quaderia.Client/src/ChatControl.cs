/*
 * Shows one chat conversation and sends from it over the jabber client owned by the Main window
 * passed to Init. Outgoing text, quick-break messages and file offers all go through SendMessage
 * or SendFile, which write to the client and then echo the item into the conversation as "Me".
 * Incoming items reach the view through AddMessageToConversation or AddFileTransferToConversation,
 * which both append styled text at the end of m_converse. The control's Name picks the target:
 * "m_everyChat" means group chat, and any other Name is parsed as the peer's JID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Diagnostics;

using System.Windows.Forms;
using jabber.connection;
using jabber.protocol.x;
using jabber.connection.sasl;
using jabber;
using jabber.protocol.client;
using Quaderia.Gui;
using System.IO;
using jabber.protocol.iq;

namespace Quaderia.Client
{
    public partial class ChatControl : UserControl
    {
        /// <summary>
        /// These exact strings are the message bodies on the wire; a received body that matches one
        /// of them is drawn as an image instead of text, so both sides must use identical text.
        /// </summary>
        public const string COFFEE_QUICK_BREAK_MESSAGE = "<<<<< Up for some coffee? >>>>>";
        public const string FOOD_QUICK_BREAK_MESSAGE = "<<<<< Up for some food? >>>>>";
        public const string MOVIE_QUICK_BREAK_MESSAGE = "<<<<< Up for a movie? >>>>>";
        public const string ANYTHING_QUICK_BREAK_MESSAGE = "<<<<< I need a break... >>>>>";

        RichTextImageInserter m_rtfImgInserter;
        Image m_coffeeBreakImg;
        Image m_foodBreakImg;
        Image m_movieBreakImg;
        Image m_anythingBreakImg;

        // reference to our main window class
        Main m_parent;
        /// <summary>
        /// Bold copy of the conversation's starting selection font, built in the constructor and
        /// used for every sender and recipient name.
        /// </summary>
        Font m_nameFont;

        /// <summary>
        /// Maps a bare JID to its display color so a peer keeps the same color for the life of this
        /// control.
        /// </summary>
        private Dictionary<string, Color> m_peerColors;
        private Color[] m_possibleColors = { Color.Red, Color.DarkGreen, Color.Purple, Color.Orange, Color.Gray };
        /// <summary>
        /// Index of the next color to hand out; it starts at 0 and wraps around m_possibleColors.
        /// </summary>
        private int m_nextPossibleColor;

        public ChatControl()
        {
            
            InitializeComponent();
            m_rtfImgInserter = new RichTextImageInserter();
            m_coffeeBreakImg = Quaderia.Client.Properties.Resources.CoffeeBreak_Large;
            m_foodBreakImg = Quaderia.Client.Properties.Resources.FoodBreak_Large;
            m_movieBreakImg = Quaderia.Client.Properties.Resources.MovieBreak_Large;
            m_anythingBreakImg = Quaderia.Client.Properties.Resources.AnythingBreak_Large;
            // The break images are loaded once here and reused for every quick-break message.
            m_nameFont = new Font(m_converse.SelectionFont, FontStyle.Bold);
            m_peerColors = new Dictionary<string, Color>();
        }

        /// <summary>
        /// Must run before any send, file offer or incoming quick break, because those paths
        /// dereference m_parent.
        /// </summary>
        public void Init(Main parent)
        {
            m_parent = parent;
        }

        public RichTextBox SelectedRichTextBox
        {
            get
            {
                // The conversation box is returned only while it has focus; in every other case
                // the compose box is returned.
                return m_converse.Focused ? m_converse : m_compose;
            }
        }

        public RichTextBox ConverseBox
        {
            get { return m_converse; }
        }

        public RichTextBox ComposeBox
        {
            get { return m_compose; }
        }

        public ToolStripDropDownButton QuickBreakButton
        {
            get { return m_quickBreakButton; }
        }

        /// <summary>
        /// A null peerJID marks the local user's own message, which is drawn in blue and never
        /// raises an alert.
        /// </summary>
        public void AddMessageToConversation(JID peerJID, string peerDisplay, string msgBody)
        {            
            // store old font
            Font oldFont = m_converse.SelectionFont;

            // show the timestamp, name, and message
            DateTime dt = DateTime.Now;
            // Formatting is applied by setting the selection style before AppendText, which works
            // because the caret is left at the end after every message.
            m_converse.SelectionColor = Color.Black;
            // The time shown is the local time at display, not the time the message was sent.
            m_converse.AppendText("[" + dt.ToLongTimeString() + "] ");
            m_converse.SelectionFont = m_nameFont;
            m_converse.SelectionColor = FindColorForPeer(peerJID);
            m_converse.AppendText(peerDisplay + ": ");
            m_converse.SelectionFont = oldFont;
            m_converse.SelectionColor = Color.Black;

            // A null body falls through to default, and only the line prefix is written.
            switch (msgBody)
            {
                case COFFEE_QUICK_BREAK_MESSAGE:
                    m_rtfImgInserter.AppendImage(m_converse, m_coffeeBreakImg);
                    // Alerts are raised only for peers, so the local user's own quick breaks show
                    // the image without an alert.
                    if(peerJID != null)
                        m_parent.AddAlert(new QuaderiaAlert(string.Format("{0} wants to grab some coffee.", peerDisplay), QuaderiaAlertAction.openApplication, m_parent, QuaderiaMode.chat, peerJID));
                    break;

                case FOOD_QUICK_BREAK_MESSAGE:
                    m_rtfImgInserter.AppendImage(m_converse, m_foodBreakImg);
                    if(peerJID != null)
                        m_parent.AddAlert(new QuaderiaAlert(string.Format("{0} wants to grab some food.", peerDisplay), QuaderiaAlertAction.openApplication, m_parent, QuaderiaMode.chat, peerJID));
                    break;

                case MOVIE_QUICK_BREAK_MESSAGE:
                    m_rtfImgInserter.AppendImage(m_converse, m_movieBreakImg);
                    if (peerJID != null)
                        m_parent.AddAlert(new QuaderiaAlert(string.Format("{0} wants to grab a movie.", peerDisplay), QuaderiaAlertAction.openApplication, m_parent, QuaderiaMode.chat, peerJID));
                    break;

                case ANYTHING_QUICK_BREAK_MESSAGE:
                    m_rtfImgInserter.AppendImage(m_converse, m_anythingBreakImg);
                    if (peerJID != null)
                        m_parent.AddAlert(new QuaderiaAlert(string.Format("{0} wants a break and is up for anything.", peerDisplay), QuaderiaAlertAction.openApplication, m_parent, QuaderiaMode.chat,peerJID));
                    break;

                default:
                    if (msgBody != null)
                        m_converse.AppendText(msgBody);
                    break;
            }
            
            // add newline
            m_converse.AppendText("\n");

            // move view to last added message
            m_converse.Select(m_converse.TextLength, 0);
            // Moving the caret to the end both scrolls the view and keeps the invariant that the
            // next append lands at the end.
            m_converse.ScrollToCaret();
        }

        /// <summary>
        /// Both names get their peer color, so a null fromJID, used for the local user, renders the
        /// sender in blue.
        /// </summary>
        public void AddFileTransferToConversation(JID fromJID, string fromDisplay, JID toJID, string toDisplay, string fileName)
        {            
            // store old font
            Font oldFont = m_converse.SelectionFont;

            // show the timestamp, name, and message
            DateTime dt = DateTime.Now;
            m_converse.SelectionColor = Color.Black;
            m_converse.AppendText("[" + dt.ToLongTimeString() + "] ");
            m_converse.SelectionFont = m_nameFont;
            m_converse.SelectionColor = FindColorForPeer(fromJID);
            m_converse.AppendText(fromDisplay);
            m_converse.SelectionFont = oldFont;
            m_converse.SelectionColor = Color.Black;

            m_converse.AppendText(" sent '" + fileName + "' to ");
            m_converse.SelectionFont = m_nameFont;
            m_converse.SelectionColor = FindColorForPeer(toJID);
            m_converse.AppendText(toDisplay);
            m_converse.SelectionFont = oldFont;
            m_converse.SelectionColor = Color.Black;
                        
            m_converse.AppendText("\n");

            // move view to last added message
            m_converse.Select(m_converse.TextLength, 0);
            m_converse.ScrollToCaret();
        }

        private void SendEvent(EventType type)
        {
            
        }

        // checks content of the compose box and sends message
        private void SendCurrentMessage()
        {
            // When not authenticated, the compose text is left untouched so it can be sent later.
            if (!m_parent.Client.IsAuthenticated)
                return;

            SendMessage(m_compose.Text);
            m_compose.Focus();
            m_compose.Text = "";
            m_compose.Select(0, 0);
            m_compose.ScrollToCaret();
        }

        // sends a message
        private void SendMessage(string msgBody)
        {
            if (!m_parent.Client.IsAuthenticated)
                return;

            jabber.protocol.client.Message msg = new jabber.protocol.client.Message(m_parent.Client.Document);

            // Any Name other than "m_everyChat" is taken as the peer's JID and the message is
            // addressed to its bare form; a group message gets no To.
            if (Name != "m_everyChat")
            {
                msg.Type = MessageType.chat;
                msg.To = new JID(Name).Bare;
            }
            else
            {
                msg.Type = MessageType.groupchat;
            }

            msg.Body = msgBody;
            m_parent.Client.Write(msg);

            // add message to the conversation
            AddMessageToConversation(null, "Me", msgBody);
        }

        private void SendFile(JID peerJID, string fileName, string desc)
        {   
            if (!m_parent.Client.IsAuthenticated)
                return;

            if (peerJID == null)
                return;

            // initialize an iq wrapper for the out-of-band iq query
            OobIQ oobIq = new OobIQ(m_parent.Client.Document);
            // The OOB query element is created by the OobIQ wrapper and filled in below through
            // this cast.
            OOB oobQuery = (OOB)oobIq.Query;

            // create a temporary public link to the file so the other client
            // can download it from us.
            string publicLink = m_parent.Server.TemporarilyShareFile(oobIq.ID, peerJID, fileName);

            // fill in data on the query
            oobIq.Type = IQType.set;
            oobIq.To = peerJID.Bare;
            oobQuery.Url = publicLink;
            
            oobQuery.Desc = desc;
            
            m_parent.Client.Write(oobIq);

            // On Windows this keeps only the base name, so "docs\report.txt" shows as
            // "report.txt"; a name without a separator gives -1 and is shown unchanged.
            int lastIdx = fileName.LastIndexOf(Path.DirectorySeparatorChar);
            
            string fileBaseName = ((lastIdx >= 0) ? fileName.Substring(lastIdx + 1) : fileName);
            AddFileTransferToConversation(null, "Me", peerJID, m_parent.FindNicknameForPeer(peerJID), fileBaseName);

        }

        /// <summary>
        /// Colors are handed out round-robin per bare JID: with five colors, the first five new
        /// peers get Red, DarkGreen, Purple, Orange and Gray, and a sixth gets Red again.
        /// </summary>
        private Color FindColorForPeer(JID peerJID)
        {
            if (peerJID == null)
                return Color.Blue;

            if (m_peerColors.ContainsKey(peerJID.Bare))
                return m_peerColors[peerJID.Bare];

            Color c = m_possibleColors[m_nextPossibleColor];
            m_nextPossibleColor = (m_nextPossibleColor + 1) % m_possibleColors.Length;
            m_peerColors[peerJID.Bare] = c;
            return c;
        }

        // send message when enter key is pressed
        private void m_compose_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter with Shift, Ctrl or Alt has modifiers, so it goes to the else branch and is
            // not sent.
            if (e.KeyCode == Keys.Return && e.Modifiers == Keys.None)
            { 
                SendCurrentMessage();
                e.Handled = true;
            }
            else
                SendEvent(EventType.composing);
        }
        
        // send current message using button
        private void m_sendButton_Click(object sender, EventArgs e)
        {
            if (m_sendButton.Enabled)
            {
                SendCurrentMessage();
            }
        }

        private void m_sendFileButton_Click(object sender, EventArgs e)
        {
            if (!m_parent.Client.IsAuthenticated)
                return;

            // It stays null if the picker is cancelled or returns no node, and then no file dialog
            // is shown.
            JID peerJID = null;

            // first find out who to send the file to
            if (Name == "m_everyChat")
            {
                // let the user pick a single peer
                PickPeers picker = new PickPeers();
                picker.Init(m_parent);
                picker.Text = "Send To";
                // Only one peer may be chosen and typed entries are not allowed, because SendFile
                // targets a single JID.
                picker.MultiSelect = false;
                picker.FreeEntry = false;

                if (picker.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    RosterTreeEx.ItemNode[] nodes = picker.SelectedNodes;
                    if (nodes.Length > 0)
                        peerJID = nodes[0].JID;
                }
            }
            else
            {
                // we know exactly who we're chatting with
                peerJID = new JID(Name);
            }

            if (peerJID != null)
            {
                // ask for the file
                OpenFileDialog openFileDialog1 = new OpenFileDialog();

                openFileDialog1.Title = "Select File";
                openFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                openFileDialog1.Multiselect = false;
                // RestoreDirectory puts the process's current directory back after the dialog
                // closes.
                openFileDialog1.RestoreDirectory = true;

                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    SendFile(peerJID, openFileDialog1.FileName, "");
                }
            }
        }

        private void m_converse_MouseUp(object sender, MouseEventArgs e)
        {
            
        }

        private void m_coffeeBreakButton_Click(object sender, EventArgs e)
        {
            SendMessage(COFFEE_QUICK_BREAK_MESSAGE);
        }

        private void m_foodButton_Click(object sender, EventArgs e)
        {
            SendMessage(FOOD_QUICK_BREAK_MESSAGE);
        }

        private void m_movieButton_Click(object sender, EventArgs e)
        {
            SendMessage(MOVIE_QUICK_BREAK_MESSAGE);
        }

        private void m_upForAnythingButton_Click(object sender, EventArgs e)
        {
            SendMessage(ANYTHING_QUICK_BREAK_MESSAGE);
        }

        private void m_converse_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // only open web and mail links, never local programs or files
            Uri uri;
            if (!Uri.TryCreate(e.LinkText, UriKind.Absolute, out uri))
                Uri.TryCreate("http://" + e.LinkText, UriKind.Absolute, out uri);
            // TryCreate leaves uri null when both parses fail, so the null check covers that case
            // before the scheme is tested.
            if (uri != null && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeFtp || uri.Scheme == Uri.UriSchemeMailto))
                System.Diagnostics.Process.Start(uri.AbsoluteUri);
        }

        
    }
}
