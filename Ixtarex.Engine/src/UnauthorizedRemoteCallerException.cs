/*
 * Exception holding a message and the name of the method it concerns, readable through MethodName.
 */
using System;
using System.Runtime.CompilerServices;
namespace Ixtarex.Engine
{
	public class UnauthorizedRemoteCallerException : Exception
	{
		private readonly string methodName;

		public string MethodName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return methodName; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UnauthorizedRemoteCallerException(string message, string methodName)
			: base(message)
		{
			this.methodName = methodName;
		}
	}
}
