using System;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.Notifications
{
	/// <summary>
	/// Reads the notifications the device's notification system hands over as UTF-8 JSON: an object
	/// with the notification's "type" (Local or Remote), "message" and "userData".
	/// </summary>
	public static class NotificationSystem
	{
		/// <summary>
		/// The notification of a payload; null when the payload is no JSON object.
		/// </summary>
		public static LaunchNotification ParseLaunchNotification(byte[] buffer)
		{
			if (buffer == null)
				return null;
			JObject payload;
			try {
				payload = JToken.Parse(Encoding.UTF8.GetString(buffer)) as JObject;
			} catch (JsonReaderException) {
				return null;
			}
			if (payload == null)
				return null;
			var type = payload["type"];
			var userData = payload["userData"];
			return new LaunchNotification {
				type = type == null ? NotificationType.Local : type.Type == JTokenType.Integer ? (NotificationType)(int)type : (NotificationType)Enum.Parse(typeof(NotificationType), (string)type, true),
				message = (string)payload["message"],
				userData = userData == null || userData.Type == JTokenType.Null ? null : userData.Type == JTokenType.String ? (string)userData : userData.ToString(Formatting.None),
			};
		}

		/// <summary>
		/// A notification as read from its payload; the device tells apart how the app was reached.
		/// </summary>
		public class LaunchNotification
		{
			public NotificationType type;
			public string message;
			public string userData;
			public bool wasAppLaunchedFromNotification;
			public bool wasInBackground;

			public static implicit operator Notification(LaunchNotification n)
			{
				return new Notification(n.type, n.message, n.wasAppLaunchedFromNotification, n.wasInBackground, n.userData);
			}
		}
	}
}
