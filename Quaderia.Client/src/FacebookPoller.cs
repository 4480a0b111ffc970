/*
 * Polls Facebook on a timer and turns changes in counts into alerts, each carried by a
 * QuaderiaAlert that holds a message and an optional action. FacebookPoller arms a one-shot
 * System.Threading.Timer. Each callback refreshes the roster on its window thread, then runs one
 * of two checks, switching between them on each poll. Each check compares fresh values with those
 * saved by its own previous run and passes alerts to the parent's AddAlert; a check's first run
 * only records a baseline. Roster events add nearby and leaving alerts, and nothing polls until
 * Start is called.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using facebook;

namespace Quaderia.Client
{
    public class QuaderiaAlert
    {
        private string m_msg;
        private QuaderiaAlertAction m_action;
        private Main m_parent;
        private object m_actionParam1;
        private object m_actionParam2;

        /// <summary>
        /// A message-only alert has action none, so ExecuteAction falls to the default case and
        /// does nothing.
        /// </summary>
        public QuaderiaAlert(string msg)
        {
            m_msg = msg;
            m_action = QuaderiaAlertAction.none;
            m_parent = null;
            m_actionParam1 = null;
            m_actionParam2 = null;
        }

        /// <summary>
        /// Parameters are stored as given; their types are checked only when ExecuteAction runs.
        /// </summary>
        public QuaderiaAlert(string msg, QuaderiaAlertAction action, Main parent, object actionParam1, object actionParam2)
        {
            m_msg = msg;
            m_action = action;
            m_parent = parent;
            m_actionParam1 = actionParam1;
            m_actionParam2 = actionParam2;
        }

        public string Message
        {
            get { return m_msg; }
        }

        /// <summary>
        /// Does nothing unless the parameter types match the action. openBrowser needs a string URL
        /// in the first parameter. openApplication needs a parent and an QuaderiaMode in the first
        /// parameter, and may take a JID in the second.
        /// </summary>
        public void ExecuteAction()
        {
            switch (m_action)
            {
                case QuaderiaAlertAction.openBrowser:
                    if (m_actionParam1 is string)
                    {
                        string url = (string) m_actionParam1;
                        FacebookUtils.LaunchBrowser(url);
                    }
                    break;

                case QuaderiaAlertAction.openApplication:
                    if (m_parent != null && m_actionParam1 != null)
                    {
                        // This unboxing cast throws an InvalidCastException if the first parameter
                        // is not an QuaderiaMode.
                        QuaderiaMode mode = (QuaderiaMode) m_actionParam1;
                        // A second parameter that is not a JID becomes null here, so the alert
                        // falls back to SwitchToMode without opening a tab.
                        jabber.JID tabPeer = m_actionParam2 as jabber.JID;
                        // The application is opened before the mode switch, so the switch acts on
                        // a shown window.
                        m_parent.OpenApplication();
                        if (tabPeer != null)
                        {
                            m_parent.SwitchToModeAndOpenTabForPeer(mode, tabPeer);
                        }
                        else
                        {
                            m_parent.SwitchToMode(mode);
                        }
                    }
                    break;

                default:
                    break;
            }
        }
    }

    public class FacebookPoller
    {
        private Main m_parent;
        private Gui.RosterTreeEx m_roster;
        private FacebookRestClient m_client;
        private System.Threading.Timer m_timer;
        private object m_pollLock = new object();
        /// <summary>
        /// Starts true so a poll can't re-arm the timer before Start; it is read and written only
        /// under the lock on m_timer.
        /// </summary>
        private bool m_stopped = true;

        /// <summary>
        /// Start waits 15000 ms before the first poll, and that poll waits 15000 ms again before
        /// the second. Later polls wait 45000 ms, or 62000 ms after a too-many-calls error, counted
        /// from the end of the previous poll. These fields are public and static and are read at
        /// each re-arm.
        /// </summary>
        public static int FACEBOOK_START_POLL_MILLIS = 15000;
        public static int FACEBOOK_POLL_MILLIS = 45000;
        public static int FACEBOOK_TOO_MANY_CALLS_MILLIS = 62000;

        private bool m_firstTime = true;

        private int m_prevMsgUnread;
        private int m_prevMsgTotal;
        private int m_prevPokeUnseen;
        private int m_prevPokeTotal;
        /// <summary>
        /// -1 means the first check has no baseline yet; this field alone decides whether that
        /// check compares or only records.
        /// </summary>
        private int m_prevWallCount = -1;

        /// <summary>
        /// -1 means the second check has no baseline yet; m_prevFriendReqList stays null and
        /// m_prevProfilePollTime stays at its default until then.
        /// </summary>
        private int m_prevPhotoCommentCount = -1;
        private UserIDList m_prevFriendReqList;
        private DateTime m_prevProfilePollTime;
        /// <summary>
        /// True when the next enabled poll runs FirstPollCheck, false for SecondPollCheck.
        /// </summary>
        private bool m_pollForFirstSet = true;

        public FacebookPoller(Main parent)
        {
            m_parent = parent;
            m_roster = m_parent.Roster;
            m_client = m_parent.FacebookClient;

            // Created disarmed. Because both due time and period are Infinite, every arming in
            // this class is one-shot and each poll re-arms the next.
            m_timer = new System.Threading.Timer(new System.Threading.TimerCallback(m_timer_PollFacebook), null, Timeout.Infinite, Timeout.Infinite);

            m_parent.Roster.OnFriendAroundAdded += new Gui.RosterTreeNodeHandler(m_roster_OnFriendAroundAdded);
            m_parent.Roster.OnFriendAroundRemoved += new Gui.RosterTreeNodeHandler(m_roster_OnFriendAroundRemoved);
        }

        public void Start()
        {
            lock(m_timer)
            {
                m_stopped = false;
                // Only the due time is set; later polls are scheduled by the callback itself.
                m_timer.Change(FACEBOOK_START_POLL_MILLIS, Timeout.Infinite);
            }
        }

        public void Stop()
        {
            lock(m_timer)
            {
                m_stopped = true;
                // A poll already running finishes, but it sees m_stopped under this lock and does
                // not re-arm.
                m_timer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread.
        /// </summary>
        private void m_timer_PollFacebook(object state)
        {
            FacebookException error = null;

            // Polls take turns on this lock. Start and Stop only take the timer's lock, which the
            // poll holds just to re-arm, so the window's thread never waits here while a poll waits
            // for it in Invoke, and a poll ending after Stop leaves the timer stopped.
            lock (m_pollLock)
            {
                try
                {
                    RefreshFromFacebookCallback callback = new RefreshFromFacebookCallback(m_parent.Roster.RefreshFromFacebook);
                    // Invoke runs the refresh on the roster's thread and blocks here until it
                    // ends; what it throws comes back through the catches below.
                    m_parent.Roster.Invoke(callback);

                    // While alerts are disabled, no check runs and the switch flag keeps its
                    // value. After they are re-enabled, the old baselines are compared, so changes
                    // made in between can still raise alerts.
                    bool disabled = m_parent.Config.GetBoolean("alerts_disabled", false);
                    if (!disabled)
                    {
                        int alertFlags = m_parent.Config.GetInt32("alert_flags", FacebookAlertFlags.FLAGS_DEFAULT);

                        if (m_pollForFirstSet)
                            FirstPollCheck(alertFlags);
                        else
                            SecondPollCheck(alertFlags);

                        // Reached only when a check completes. If a check throws, the same check
                        // runs again on the next poll. At 45000 ms per poll, each check runs about
                        // every 90 seconds.
                        m_pollForFirstSet = !m_pollForFirstSet;
                    }
                }
                catch (FacebookException fbe)
                {
                    // WebException and ArgumentException are dropped without an error, so the next
                    // poll is simply scheduled at the normal interval.
                    error = fbe;
                }
                catch (System.Net.WebException)
                {
                }
                catch (ArgumentException)
                {
                }
                catch (System.Reflection.TargetInvocationException tie)
                {
                    // Mono's Control.Invoke wraps what the roster's refresh threw (.NET throws it as is).
                    error = tie.InnerException as FacebookException;
                }

                int pollMillis = FACEBOOK_POLL_MILLIS;
                if (m_firstTime)
                {
                    m_firstTime = false;
                    pollMillis = FACEBOOK_START_POLL_MILLIS;
                }
                // The too-many-calls wait overrides the first-time wait. For example, a failing
                // first poll re-arms at 62000 ms, not 15000 ms.
                if (error != null && error.Code == FacebookErrorCode.API_TooManyCalls)
                {
                    pollMillis = FACEBOOK_TOO_MANY_CALLS_MILLIS;
                }
                // Checked under the timer's lock, so a Stop that lands during the poll keeps the
                // timer disarmed.
                lock (m_timer)
                    if (!m_stopped)
                        m_timer.Change(pollMillis, Timeout.Infinite);
            }

            // Handled after the lock is released and the timer is re-armed, so a slow handler
            // doesn't delay the schedule.
            if (error != null)
                m_parent.HandleFacebookException(error);
        }

        // 1st poll check
        private void FirstPollCheck(int alertFlags)
        {
            // All four requests are made before any comparison. If one throws, the saved baselines
            // stay as they were.
            UserIDList uidList = new UserIDList();
            uidList.AddUser(m_client.Session.UserID);
            UserFieldList ufList = new UserFieldList();
            ufList.Enable(UserField.WALL_COMM_COUNT);
            UserList users = m_client.Users_GetInfo(uidList, ufList);
            User me = users.GetUser(0);
            int wallCount = me.WallMessageCount;
            UnreadAndTotal mcount = m_client.Messages_GetCount();
            int msgUnread = mcount.Unread;
            int msgTotal = mcount.Total;
            UnseenAndTotal pcount = m_client.Pokes_GetCount();
            int pokeUnseen = pcount.Unseen;
            int pokeTotal = pcount.Total;

            if (m_prevWallCount > -1)
            {
                // Wall count changes in both directions are reported, each under its own flag.
                if ((alertFlags & FacebookAlertFlags.FLAG_WALL) != 0 && wallCount > m_prevWallCount)
                {
                    m_parent.AddAlert(new QuaderiaAlert("Someone added a message to your wall!", QuaderiaAlertAction.openBrowser, m_parent, FacebookUtils.MyWallURL(), null));
                }
                if ((alertFlags & FacebookAlertFlags.FLAG_WALLREMOVE) != 0 && wallCount < m_prevWallCount)
                {
                    m_parent.AddAlert(new QuaderiaAlert("Someone removed a message from your wall.", QuaderiaAlertAction.openBrowser, m_parent, FacebookUtils.MyWallURL(), null));
                }

                if ((alertFlags & FacebookAlertFlags.FLAG_FACEBOOKMESSAGE) != 0)
                {
                    // Either rise is enough. Unread going from 2 to 1 while the total goes from 10
                    // to 11 still alerts.
                    if (msgUnread > m_prevMsgUnread || msgTotal > m_prevMsgTotal)
                    {
                        m_parent.AddAlert(new QuaderiaAlert("You got a new message on Facebook!", QuaderiaAlertAction.openBrowser, m_parent, FacebookUtils.MyMessagesURL(), null));
                    }
                }
                if ((alertFlags & FacebookAlertFlags.FLAG_POKE) != 0)
                {
                    if (pokeUnseen > m_prevPokeUnseen || pokeTotal > m_prevPokeTotal)
                    {
                        m_parent.AddAlert(new QuaderiaAlert("You got a new poke on Facebook!", QuaderiaAlertAction.openBrowser, m_parent, FacebookUtils.MyHomeURL(), null));
                    }
                }
            }

            // Baselines are saved whatever the flags are, so turning a flag on later does not
            // report older changes.
            m_prevWallCount = wallCount;
            m_prevMsgUnread = msgUnread;
            m_prevMsgTotal = msgTotal;
            m_prevPokeUnseen = pokeUnseen;
            m_prevPokeTotal = pokeTotal;
        }

        // 2nd poll check
        private void SecondPollCheck(int alertFlags)
        {
            int photoCommentCount = m_client.Photos_GetCommentCount();
            UserIDList friendReqList = m_client.Friends_GetRequests();
            // Taken after the friend requests are fetched and before the friend list; it becomes
            // the cutoff for profile updates in the next run of this check.
            DateTime pollTime = DateTime.Now;
            UserIDList friendList = m_client.Friends_Get();
            UserFieldList ufList = new UserFieldList();
            ufList.Enable(UserField.NAME);
            ufList.Enable(UserField.PROFILE_UPDATE_TIME);
            ufList.Enable(UserField.GENDER);
            UserList users = m_client.Users_GetInfo(friendList, ufList);

            // When this is true, m_prevFriendReqList has been set by the same earlier run, so it
            // is not null below.
            if (m_prevPhotoCommentCount > -1)
            {
                if ((alertFlags & FacebookAlertFlags.FLAG_PHOTOCOMMENT) != 0 && photoCommentCount > m_prevPhotoCommentCount)
                {
                    m_parent.AddAlert(new QuaderiaAlert("Someone added a new comment to one of your photos!", QuaderiaAlertAction.openBrowser, m_parent, FacebookUtils.MyPhotosURL(), null));
                }
                if ((alertFlags & FacebookAlertFlags.FLAG_PHOTOCOMMENTREMOVE) != 0 && photoCommentCount < m_prevPhotoCommentCount)
                {
                    m_parent.AddAlert(new QuaderiaAlert("Someone removed a comment from one of your photos.", QuaderiaAlertAction.openBrowser, m_parent, FacebookUtils.MyPhotosURL(), null));
                }

                if ((alertFlags & FacebookAlertFlags.FLAG_FRIENDREQUEST) != 0)
                {
                    // Counts request IDs that were absent from the previous list, using a linear
                    // scan of it for each. Previous {a,b} and current {b,c,d} give 2, but only one
                    // alert is raised however many are new.
                    int friendReqListAddCount = 0;
                    foreach (string uid in friendReqList.GetEnumerator())
                    {
                        bool found = false;
                        foreach (string prevUid in m_prevFriendReqList.GetEnumerator())
                        {
                            if (prevUid == uid)
                            {
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                            ++friendReqListAddCount;
                    }
                    if (friendReqListAddCount > 0)
                    {
                        m_parent.AddAlert(new QuaderiaAlert("You have a new friend request on Facebook!", QuaderiaAlertAction.openBrowser, m_parent, FacebookUtils.MyReqsURL(), null));
                    }
                }

                if ((alertFlags & FacebookAlertFlags.FLAG_FRIENDPROFILE) != 0)
                {
                    foreach (User friend in users.GetEnumerator())
                    {
                        // Each friend whose profile time is later than the previous run's time
                        // gets a separate alert.
                        if (friend.ProfileUpdateTime > m_prevProfilePollTime)
                        {
                            string pronoun;
                            // Gender picks the pronoun; any value other than male or female gives
                            // "their".
                            switch (friend.Gender)
                            {
                                case GenderType.MALE:
                                    pronoun = "his";
                                    break;
                                case GenderType.FEMALE:
                                    pronoun = "her";
                                    break;
                                default:
                                    pronoun = "their";
                                    break;
                            }
                            m_parent.AddAlert(new QuaderiaAlert(String.Format("{0} updated {1} profile on Facebook.", friend.Name, pronoun), QuaderiaAlertAction.openBrowser, m_parent, FacebookUtils.ProfileURL(friend.UserID, m_parent.FacebookClient.ApiKey), null));
                        }
                    }
                }
            }

            m_prevPhotoCommentCount = photoCommentCount;
            m_prevFriendReqList = friendReqList;
            m_prevProfilePollTime = pollTime;
        }

        // roster alerts
        void m_roster_OnFriendAroundAdded(object sender, Gui.RosterTreeEx.ItemNode node)
        {
            // Config is read on each event, so changes take effect on the next one.
            bool disabled = m_parent.Config.GetBoolean("alerts_disabled", false);
            int alertFlags = m_parent.Config.GetInt32("alert_flags", FacebookAlertFlags.FLAGS_DEFAULT);
            if (!disabled && ((alertFlags & FacebookAlertFlags.FLAG_FRIENDAROUND) != 0))
            {
                string alertMessage = String.Format("Your friend {0} is nearby!", node.FacebookUser.Name);
                // The peer is null, so ExecuteAction opens the application and switches to
                // profiles mode with no tab.
                QuaderiaAlert alert = new QuaderiaAlert(alertMessage, QuaderiaAlertAction.openApplication, m_parent, QuaderiaMode.profiles, null);
                m_parent.AddAlert(alert);
            }
        }

        void m_roster_OnFriendAroundRemoved(object sender, Gui.RosterTreeEx.ItemNode node)
        {
            bool disabled = m_parent.Config.GetBoolean("alerts_disabled", false);
            int alertFlags = m_parent.Config.GetInt32("alert_flags", FacebookAlertFlags.FLAGS_DEFAULT);
            if (!disabled && ((alertFlags & FacebookAlertFlags.FLAG_FRIENDLEAVES) != 0))
            {
                // The leaving alert uses the message-only constructor and so carries no action.
                m_parent.AddAlert(new QuaderiaAlert(String.Format("Your friend {0} is no longer nearby.", node.FacebookUser.Name)));
            }
        }

        /// <summary>
        /// Matches RefreshFromFacebook so the roster refresh can be passed to Control.Invoke.
        /// </summary>
        private delegate void RefreshFromFacebookCallback();
    }
}
