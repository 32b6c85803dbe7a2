using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Components;
using UserInterface.Utilities;
using UserInterface.Controls.Tutorial;
using Game;
using static Game.GameNotificationComponent;

namespace UserInterface.Controls.NotificationManager
{
    /// <summary>
    /// Banner control for notifications. It keeps a single current notification, held in
    /// mCurrentNotification, and not a list.
    /// </summary>
    public class NotificationManager : ContainerBase
    {
        //-- notification queue and status
        private Notification mCurrentNotification;
        private GameNotificationComponent notificationComponent;
        //-- notification queue and status

        private TutorialHighlight mc_highlight;

        //-- component members
        private TextBase tf_notification;
        private BitmapBase mc_background;
        private Sprite mc_mask;
        //-- component members

        //-- control members
        public Notification CurrentNotification
        {
            set
            {
                mCurrentNotification = value;
            }
        }

        public bool IsBusy
        {
            // The shown getter returns false in every case, so a caller that checks this before
            // showing a notification never waits on it.
            get
            {
                return false;
            }
        }

        public NotificationManager()
        {
        }

        protected override void Init()
        {
            // The game's queue of notifications; the banner shows when one is.
            notificationComponent = Ixtarex.Engine.GameApplication.Instance.GameDefinition.GetComponent<GameNotificationComponent>(true);
            Visible = false;
        }

        protected override void RegisterEventListeners()
        {
            notificationComponent.NotificationReceived += ShowNotification;
            TouchEnd += TouchEndHandler;
        }

        protected override void UnregisterEventListeners()
        {
            notificationComponent.NotificationReceived -= ShowNotification;
            TouchEnd -= TouchEndHandler;
        }

        /// <summary>
        /// Shows the first notification of the game's queue, unless one is shown.
        /// </summary>
        public void ShowNotification()
        {
            if (mCurrentNotification == null && notificationComponent.NotificationQueue.Count > 0)
                DisplayNotification(notificationComponent.NotificationQueue[0]);
        }

        private void TouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            HideNotification();
        }

        public void HideNotification()
        {
            HideEnd(null);
        }

        /// <summary>
        /// Takes an object parameter so it matches a single-argument callback signature.
        /// </summary>
        private void HideEnd(object param)
        {
            Visible = false;
            RemoveNotification(param);
        }

        public void ClearNotification()
        {

        }

        private void ActionTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {

        }

        private void ActionCallback(UserInterfaceRequestResponse obj)
        {

        }

        public void DisplayNotification(Notification data)
        {
            CurrentNotification = data;
            tf_notification.SetText(UserInterface.Managers.RootManager.Instance.GetLocFormattedText(data.TextID, data.TextParams.ToArray()), true);
            Visible = true;
        }

        /// <summary>
        /// Shows a text of the interface's own on the banner; it hides after the duration (seconds)
        /// when one is given.
        /// </summary>
        public void DisplayText(string text, float duration)
        {
            tf_notification.SetText(text, true);
            Visible = true;
            if (duration > 0f)
                Ixtarex.Engine.UI.Animation.Tween.DelayedCall(duration, HideEnd);
        }

        /// <summary>
        /// The notification shown leaves the game's queue; the next one shows.
        /// </summary>
        private void RemoveNotification(object param)
        {
            notificationComponent.NotificationQueue.Remove(mCurrentNotification);
            CurrentNotification = null;
            ShowNotification();
        }
    }
}
