/*
 * Holds the game's in-memory queue of player notifications and tells subscribers when a new one
 * arrives. OnCreate builds the empty list. The remotely invoked OnUpdateNotificationQueue packs
 * its arguments into a Notification, appends it and raises NotificationReceived, whose handlers
 * get no arguments and so read NotificationQueue to see what arrived. Each Notification carries a
 * text id with parameters, a priority, a NotificationType and a ButtonAction, whose subclasses
 * describe what its button does. OnCreate has to run before the first notification is queued,
 * since the list does not exist until then.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Game.Util;

namespace Game
{
    [Component("Meta/Notification", false)]
    public class GameNotificationComponent : Component, IFastAccess
    {
        /// <summary>
        /// Creates the queue once per component instance, and each later Add in
        /// OnUpdateNotificationQueue relies on it; a notification arriving before this would meet a
        /// null list.
        /// </summary>
        protected override void OnCreate()
        {
            notificationQueue = new List<Notification>();
        }

        public override void OnStart()
        {
        }

        public override void OnStop()
        {
        }

        protected override void OnDestroy()
        {
        }

        private void NotificationDatabaseChanged(Database database)
        {
        }

        private void ProfileLoaded(object sender, ProfileComponent.ProfileEventArgs e)
        {
        }

        private void ProfileUnloaded(object sender, ProfileComponent.ProfileEventArgs e)
        {
        }

        private void MessagingEventCreated(object sender, MessagingSessionComponent cmp)
        {
        }

        private void RootedEvent(object sender, EventArgs e)
        {
        }

        private void KairosEvent(object sender, Alert alert)
        {
        }

        private void OnClientNotification(EventArgs args)
        {
        }

        private void OnNotificationReceived(EventArgs args)
        {
        }

        public void Clear(bool force_all = false)
        {
        }

        private Dictionary<string, NotificationData> notificationDataCollection
        {
            set
            {
            }
        }

        /// <summary>
        /// Explicit accessors forward to the private notificationReceived delegate. Subscribing the
        /// same handler twice makes it run twice per notification, and removing a handler that was
        /// never added changes nothing.
        /// </summary>
        public event NotificationReceivedEventHandler NotificationReceived
        {
            add
            {
                notificationReceived += value;
            }
            remove
            {
                notificationReceived -= value;
            }
        }

        /// <summary>
        /// Get-only auto-property with its own hidden backing storage, separate from the
        /// notificationDatas field; it can be assigned only from a constructor or initializer.
        /// </summary>
        public Dictionary<string, NotificationData> NotificationDataCollection { get; }

        private Credential ProfileFedId
        {
            set
            {
            }
        }

        /// <summary>
        /// Hands out the live list, not a copy, so callers that remove or reorder items change the
        /// queue this component appends to.
        /// </summary>
        public List<Notification> NotificationQueue
        {
            get
            {
                return notificationQueue;
            }
            set
            {
            }
        }

        /// <summary>
        /// Entries are appended in arrival order whatever their Priority. A call with priority 5
        /// followed by one with priority 1 leaves them at index 0 and 1, so any ordering by
        /// priority is up to whoever reads the queue. When type is omitted it defaults to
        /// Disposable.
        /// </summary>
        [Remote(RemoteAttribute.Permission.FromServer, RemoteAttribute.Permission.FromClient, true, false)]
        private void OnUpdateNotificationQueue(Notification.NotificationName notifName, int priority, string textID, List<string> textParams, List<object> variables, ButtonAction buttonAction, Notification.NotificationType type = Notification.NotificationType.Disposable)
        {
            // The notification waits behind those already queued; the listeners are told.
            notificationQueue.Add(new Notification { NotifName = notifName, Priority = priority, TextID = textID, TextParams = textParams, Variables = variables, ButtonAction = buttonAction, Type = type });
            // The null-conditional call skips raising the event when nobody has subscribed; the
            // notification still stays queued for later readers.
            notificationReceived?.Invoke();
        }

        public GameNotificationComponent()
        {
        }

        /// <summary>
        /// Explicit interface implementation, reachable only through an IFastAccess reference and
        /// not as a member of the component itself.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private Dictionary<string, NotificationData> notificationDatas;

        private DatabaseLoader notificationDatabaseLoader;

        private CustomerCareComponent customerCareComponent;

        /// <summary>
        /// Backing delegate for NotificationReceived; it stays null until the first handler
        /// subscribes.
        /// </summary>
        private NotificationReceivedEventHandler notificationReceived;

        /// <summary>
        /// Created in OnCreate and returned as-is by NotificationQueue.
        /// </summary>
        private List<Notification> notificationQueue;

        /// <summary>
        /// Static, so one map is shared by every instance of this component.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public class NotificationData
        {
            public string TextID
            {
                set
                {
                }
            }

            public int Priority
            {
                set
                {
                }
            }

            public Notification.NotificationType Type
            {
                set
                {
                }
            }

            public NotificationData()
            {
            }

            private string textId;

            private int priority;

            private Notification.NotificationType type;
        }

        /// <summary>
        /// Base for what a notification's button does. DoAction is virtual: ButtonActionMethod
        /// overrides it, while ButtonActionRedirect inherits this version.
        /// </summary>
        public class ButtonAction
        {
            public virtual void DoAction(PlayerProfileComponent profile, Action<UserInterfaceRequestResponse> callback)
            {
            }

            public ButtonAction()
            {
            }
        }

        public class ButtonActionMethod : ButtonAction
        {
            public string MethodName
            {
                set
                {
                }
            }

            public List<object> Args
            {
                set
                {
                }
            }

            public override void DoAction(PlayerProfileComponent profile, Action<UserInterfaceRequestResponse> callback)
            {
            }

            public ButtonActionMethod()
            {
            }

            private string methodName;

            private List<object> args;
        }

        public class ButtonActionRedirect : ButtonAction
        {
            public string Redirection
            {
                set
                {
                }
            }

            public ButtonActionRedirect()
            {
            }

            private string redirection;
        }

        /// <summary>
        /// A new instance starts with NotifName None, Type Disposable and Priority 0, the default
        /// values of their types, until the setters assign them.
        /// </summary>
        public class Notification
        {
            public string TextID
            {
                get
                {
                    return textId;
                }
                set
                {
                    textId = value;
                }
            }

            public Notification.NotificationType Type
            {
                set
                {
                    type = value;
                }
            }

            public List<string> TextParams
            {
                get
                {
                    return textParams;
                }
                set
                {
                    textParams = value;
                }
            }

            public List<object> Variables
            {
                set
                {
                    variables = value;
                }
            }

            public ButtonAction ButtonAction
            {
                set
                {
                    buttonAction = value;
                }
            }

            public Notification.NotificationName NotifName
            {
                get
                {
                    return notifName;
                }
                set
                {
                    notifName = value;
                }
            }

            public int Priority
            {
                set
                {
                    priority = value;
                }
            }

            public void DoAction(PlayerProfileComponent profile, Action<UserInterfaceRequestResponse> callback)
            {
            }

            public Notification()
            {
            }

            /// <summary>
            /// None is the first member, value 0, and so the value of an unset NotifName.
            /// </summary>
            public enum NotificationName
            {
                None,
                AchievementDone,
                ChallengeDone,
                DailyDone,
                InboxMessageReceived,
                NewRivalUnlock,
                NewGameModeUnlock,
                NewScenarioUnlock,
                RivalAvailable,
                FriendRequest,
                NewGearSet,
                CustomerCareMessagesReceived,
                MilestoneCompleted,
                RecruitCompleted,
                EventBingoCompleted,
                GoalCompleted,
                ClanMemberJoined,
                ClanMemberLeft,
                ClanMemberKicked,
                ClanMemberAccepted,
                ClanMemberKickedMe
            }

            /// <summary>
            /// Disposable is value 0, the default both for a new Notification and for the type
            /// parameter of OnUpdateNotificationQueue.
            /// </summary>
            public enum NotificationType
            {
                Disposable,
                MustShow
            }

            private string textId;

            private NotificationType type;

            private List<string> textParams;

            private List<object> variables;

            private ButtonAction buttonAction;

            private NotificationName notifName;

            private int priority;
        }

        /// <summary>
        /// Takes no arguments, so handlers learn what arrived only by reading NotificationQueue.
        /// </summary>
        public delegate void NotificationReceivedEventHandler();
    }
}
