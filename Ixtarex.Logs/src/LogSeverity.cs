namespace Ixtarex.Logs
{
	/// <summary>
	/// The severity Log.Append takes; each value is the LogLevel it logs at.
	/// </summary>
	public enum LogSeverity
	{
		Warn = LogLevel.Warning
	}
}
