using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Components;
using UserInterface.Utilities;
using UserInterface.Controls.Tutorial;
using Game;
using Ixtarex.Engine.Notifications;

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

        }

        protected override void RegisterEventListeners()
        {

        }

        protected override void UnregisterEventListeners()
        {

        }

        public void ShowNotification()
        {

        }

        private void TouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {

        }

        public void HideNotification()
        {

        }

        /// <summary>
        /// Takes an object parameter so it matches a single-argument callback signature.
        /// </summary>
        private void HideEnd(object param)
        {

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

        }

        private void RemoveNotification(object param)
        {

        }
    }
}
