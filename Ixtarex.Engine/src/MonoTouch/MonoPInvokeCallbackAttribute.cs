/*
 * Declares a method-only attribute that takes a Type argument and keeps no state.
 */
namespace MonoTouch {
	using System;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// The constructor discards its type argument, so instances carry no data.
	/// </summary>
	[AttributeUsage (AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute {
		/// <summary>
		///     Constructs the attribute.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public MonoPInvokeCallbackAttribute (Type type)
		{
		}
	}
}
