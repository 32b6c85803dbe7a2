/*
 * Holds one platform notification, built either from managed values or from a native
 * MarshalledNotification whose message and user data arrive as UTF-8 pointers and are copied into
 * managed strings.
 */
using System;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.Notifications
{
	public struct Notification {

		public NotificationType Type { get; }
		public string Message { get; }
		public string UserData { get; }
		public bool WasAppLaunchedFromNotification { get; }
		public bool WasInBackground { get; }

		public CustomProperties Params { get; private set; }

		/// <summary>
		/// Chaining to this() zeroes every auto-property first, so Params stays null here.
		/// </summary>
		public Notification(NotificationType type, string body, bool wasAppLaunchedFromNotification, bool wasInBackground, string data = null) : this()
		{
			Type = type;
			Message = body;
			UserData = data;
			WasAppLaunchedFromNotification = wasAppLaunchedFromNotification;
			WasInBackground = wasInBackground;
		}

		
		/// <summary>
		/// PtrToStringUTF8 returns null for a zero pointer; otherwise each pointer must reach a
		/// null-terminated UTF-8 string that is still valid during this call.
		/// </summary>
		public Notification(MarshalledNotification notif) : this()
		{
			Type = notif.Type;
			Message = System.Runtime.InteropServices.Marshal.PtrToStringUTF8(notif.Message);
			UserData = System.Runtime.InteropServices.Marshal.PtrToStringUTF8(notif.UserData);
			WasAppLaunchedFromNotification = notif.WasAppLaunchedFromNotification;
			WasInBackground = notif.WasInBackground;
		}

		/// <summary>
		/// A notification as the device hands it over: notif points at its MarshalledNotification.
		/// </summary>
		public Notification(IntPtr notif) : this(System.Runtime.InteropServices.Marshal.PtrToStructure<MarshalledNotification>(notif))
		{
		}

		private void Extract()
		{
		}

		private void Extract(JToken token, string name = "")
		{
		}
	}
}
