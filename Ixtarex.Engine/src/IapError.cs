namespace Ixtarex.Engine
{
	/// <summary>
	/// What the native store answers a request with; the values are the native ones.
	/// </summary>
	public enum IapError
	{
		Ok = 0,
	}
}
