namespace Ixtarex.Engine
{
	/// <summary>
	/// How the client is authenticated: not yet, with an online session, or with its offline token.
	/// </summary>
	public enum AuthenticationMode
	{
		NONE,
		ONLINE,
		OFFLINE,
	}
}
