using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine.Notifications
{
	/// <summary>
	/// A notification as the device's notification system hands it over: the fields of
	/// Notification, strings as UTF-8 pointers.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct MarshalledNotification
	{
		public NotificationType Type;
		public IntPtr Message;
		public IntPtr UserData;
		[MarshalAs(UnmanagedType.U1)]
		public bool WasAppLaunchedFromNotification;
		[MarshalAs(UnmanagedType.U1)]
		public bool WasInBackground;
	}
}
