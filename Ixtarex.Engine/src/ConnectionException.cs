/*
 * Defines the exception type used for connection failures, carrying a message and an optional
 * inner cause.
 */
using System;

namespace Ixtarex.Engine
{
	public class ConnectionException : Exception
	{
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ConnectionException (string message, Exception innerException = null) : base (message, innerException)
		{

		}
	}
}
