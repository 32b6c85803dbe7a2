/*
 * Exception for a failed remote request, carrying only its message.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public class RemoteRequestException : Exception
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RemoteRequestException(string message)
			: base(message)
		{
		}
	}
}
