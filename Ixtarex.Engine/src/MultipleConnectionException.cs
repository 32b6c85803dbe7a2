using System;

namespace Ixtarex.Engine
{
	///<summary>
	///This exception is thrown when the LevelBrowser detects an attempt to create multiple connections.
	public class MultipleConnectionException : Exception
	{
		/// <summary>
		/// innerException defaults to null, so callers may omit the underlying cause.
		/// </summary>
		public MultipleConnectionException(string message, Exception innerException = null) : base(message, innerException)
		{
		}
	}
}
