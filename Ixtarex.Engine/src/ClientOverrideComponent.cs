namespace Ixtarex.Engine
{
	/// <summary>
	/// Beside a client, keeps the host its link was given when the link's connection goes offline;
	/// without it the link's host becomes "localhost" (ClientLink's state handler).
	/// </summary>
	public class ClientOverrideComponent : Component
	{
	}
}
