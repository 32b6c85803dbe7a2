using System;

namespace Ixtarex.Util
{
	/// <summary>
	/// Invoke native code.
	/// </summary>
	public class NativeInvoke
	{
		static Action<Action> nativeInvokehandler;

		/// <summary>
		/// Sets the handler for invoking native code.
		/// </summary>
		/// <param name="invokeHandler">Invoke handler.</param>
		public static void SetHandler(Action<Action> invokeHandler)
		{
			nativeInvokehandler = invokeHandler;
		}

		public static void Invoke(Action action)
		{
			// The handler is copied to a local so that a SetHandler call between the check and the
			// call cannot swap it mid-way.
			var iosInvokeHandler = nativeInvokehandler;
			// With no handler set, the action runs at once on the calling thread.
			if (iosInvokeHandler == null)
				action();
			else
				iosInvokeHandler(action);
		}
	}
}
