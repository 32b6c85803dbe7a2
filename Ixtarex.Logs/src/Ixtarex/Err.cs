using System;
using System.Runtime.CompilerServices;
using Ixtarex.Logs;

namespace Ixtarex {

	/// <summary>
	/// Errors the program caught, reported to the log: Err.G.E(exception) logs the exception at the
	/// error level, its message as the log message.
	/// </summary>
	public static class Err {

		public static readonly ErrorLog G = new ErrorLog();

		public sealed class ErrorLog {
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void E(Exception exception,
						  [CallerFilePath] string file = "",
						  [CallerMemberName]string member = "",
						  [CallerLineNumber]int line = 0) {
				Log.AddEntry(LogLevel.Error, exception.Message, null, null, exception, file, member, line);
			}
		}
	}
}
