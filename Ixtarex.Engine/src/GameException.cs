using System;
using System.Runtime.CompilerServices;
namespace Ixtarex.Engine
{
	/// <summary>
	/// A misuse of the engine's components; the message is formatted with its arguments.
	/// </summary>
	public class GameException : Exception
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GameException(string message, params object[] args)
			: base(args.Length == 0 ? message : string.Format(message, args))
		{
		}
	}
}
