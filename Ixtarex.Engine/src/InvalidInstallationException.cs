using System;

namespace Ixtarex.Engine
{
	///<summary>
	///This exception is thrown when LevelBrowser detects something is not setup correctly.
	public class InvalidInstallationException : Exception
	{
		/// <summary>
		/// innerException defaults to null, so callers may omit the underlying cause.
		/// </summary>
		public InvalidInstallationException(string message, Exception innerException = null) : base(message, innerException)
		{
		}
	}
}
