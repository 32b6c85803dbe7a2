using System;

namespace UserInterface.Application
{
    /// <summary>
    /// Hands a posted notice on to everyone listening to NotificationPosted.
    /// </summary>
    public static class NotificationCenter
    {
        public static event Action<ApplicationNotificationType> NotificationPosted;

        public static void PostNotification(ApplicationNotificationType type)
        {
            if (NotificationPosted != null)
                NotificationPosted(type);
        }
    }
}
