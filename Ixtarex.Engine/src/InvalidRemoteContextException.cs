/*
 * Exception that carries, besides its message, the name of the method it concerns, readable
 * through MethodName.
 */
using System;
using System.Runtime.CompilerServices;
namespace Ixtarex.Engine
{
	public class InvalidRemoteContextException : Exception
	{
		private readonly string methodName;

		public string MethodName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return methodName; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public InvalidRemoteContextException(string message, string methodName)
			: base(message)
		{
			this.methodName = methodName;
		}
	}
}
