namespace Ixtarex.Engine
{
	/// <summary>
	/// Registered with SynchronizationComponent.Register to take part in remote requests and their responses.
	/// </summary>
	public interface IRequestResponseHandler
	{
	}
}
