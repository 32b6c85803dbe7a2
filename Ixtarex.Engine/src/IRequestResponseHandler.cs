namespace Ixtarex.Engine
{
	/// <summary>
	/// Registered with SynchronizationComponent.Register to take part in remote requests and their responses.
	/// </summary>
	public interface IRequestResponseHandler
	{
		/// <summary>
		/// Takes the result of a remote request made by source.
		/// </summary>
		void AddRequestResult(RemoteSource source, RequestResult requestResult);
	}
}
