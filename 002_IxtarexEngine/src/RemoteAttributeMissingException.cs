using System;
using System.Runtime.CompilerServices;
namespace Ixtarex.Engine
{
	/// <summary>
	/// Carries the name of the method concerned. One constructor takes only that name; the other
	/// adds a message.
	/// </summary>
	public class RemoteAttributeMissingException : Exception
	{
		private readonly string methodName;

		public string MethodName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RemoteAttributeMissingException(string methodName)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RemoteAttributeMissingException(string message, string methodName)
		{
		}
	}
}
