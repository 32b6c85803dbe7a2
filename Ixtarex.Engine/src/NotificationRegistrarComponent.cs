/*
 * Messaging component registered as "Device/Notification" that, while started, listens for control
 * messages and handles only "notif-registered". For that message it stores the device token and
 * marks itself registered. If the connection is connecting or connected, it also sends
 * "notif-connect" and moves Connecting to Connected. OnStart subscribes the handler after the base
 * start, and OnStop unsubscribes it before the base stop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Newtonsoft.Json.Linq;
using NV = Newtonsoft.Json.Linq.JValue;
using LogType = Ixtarex.Logs.LogLevel;

namespace Ixtarex.Engine
{
    [Component("Device/Notification", false)]
    public class NotificationRegistrarComponent : MessagingBaseComponent, IFastAccess
    {
        private bool registered;
        private TimeSpan defaultTimeout;

        public override void OnStart()
        {
            base.OnStart();

            ControlMessageReceived += NotificationComponent_ControlMessageReceived;
        }

        public override void OnStop()
        {
            ControlMessageReceived -= NotificationComponent_ControlMessageReceived;
            base.OnStop();
        }

        private void NotificationComponent_ControlMessageReceived(object sender, JObject e)
        {
            JToken type;
            // Messages without a "type" are ignored, and types other than "notif-registered" fall
            // through the switch untouched.
            if (!e.TryGetValue("type", out type))
                return;
            string messageType = type.Value<string>();
            switch (messageType)
            {
                case "notif-registered":
                    DeviceToken = e.GetValue("token").Value<string>();
                    registered = true;
                    if (Status == MessagingState.Connecting || Status == MessagingState.Connected)
                    {
                        if (Log.Default.IsActive(LogType.Debug, LogCategory.Notification))
                            Log.Default.WriteLine(LogType.Debug, LogCategory.Notification, "Notification registration received while client is connecting, so client is treated as connected");
                        // SendAsync is not awaited, so the status change below happens without
                        // waiting for the send.
                        SendAsync(new JObject {{"type", "notif-connect"}});
                        // Only Connecting is promoted. Connected stays as it is.
                        if (Status == MessagingState.Connecting)
                            Status = MessagingState.Connected;
                    }
                    Debug.Assert(Status != MessagingState.Disconnected);
                    break;
            }
        }

        public TimeSpan DefaultTimeout
        {
            get { return defaultTimeout; }
            private set { defaultTimeout = value; }
        }

        /// <summary>
        /// Explicit interface implementation that forwards fast-access writes unchanged to the base
        /// class.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            base.SetFastValue(token, level, value);
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
