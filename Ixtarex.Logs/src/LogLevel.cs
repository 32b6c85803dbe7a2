namespace Ixtarex.Logs
{
	/// <summary>
	/// Ordered from None (0) to All (7); Verbose (8) comes last and, like Server, is not in Log's
	/// default whitelist. SysLogLogger adds this value to 23 for the priority.
	/// </summary>
	public enum LogLevel
	{
		None,
		Fatal,
		Error,
		Warning,
		Info,
		Debug,
		Server,
		All,
		Verbose
	}
}
