/*
 * Exception carrying the name of the method it concerns; the one-argument constructor builds its
 * message from that name.
 */
using System;
using System.Runtime.CompilerServices;
namespace Ixtarex.Engine
{
	public class RemoteAttributeMissingException : Exception
	{
		private readonly string methodName;

		public string MethodName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return methodName; }
		}

		/// <summary>
		/// For the name Save the message is "No [Remote] method named Save".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RemoteAttributeMissingException(string methodName)
			: this($"No [Remote] method named {methodName}", methodName)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RemoteAttributeMissingException(string message, string methodName)
			: base(message)
		{
			this.methodName = methodName;
		}
	}
}
