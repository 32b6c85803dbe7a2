/*
 * Obsolete type whose two static properties only forward to NativeNotificationSystem's Instance
 * and InstancePtr; constructing it does nothing, and the class holds no state of its own.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	[Obsolete("Use NativeNotificationSystem instead.")]
	public class NotificationReceiver
	{
		[Obsolete("Use NativeNotificationSystem.Instance instead.")]
		public static NativeNotificationSystem Instance { [MethodImpl(MethodImplOptions.NoInlining)] get { return NativeNotificationSystem.Instance; } }

		[Obsolete("Use NativeNotificationSystem.InstancePtr instead.")]
		public static IntPtr InstancePtr { [MethodImpl(MethodImplOptions.NoInlining)] get { return NativeNotificationSystem.InstancePtr; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public NotificationReceiver()
		{
		}
	}
}
