/*
 * Obsolete component registered under "Device/Notification" that adds no behaviour of its own to
 * MessagingBaseComponent: its constructor is empty and its SetFastValue ignores every token, level
 * and value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	[Component("Device/Notification", useShell: false)]
    [Obsolete]
	public class NotificationSenderComponent : MessagingBaseComponent, IFastAccess
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public NotificationSenderComponent()
		{
		}
		
		static private Dictionary<FastTokenKey, int> __FastAccessMap;

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
