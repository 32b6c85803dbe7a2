namespace Ixtarex.Engine
{
	/// <summary>
	/// How the answer of a remote request is taken (SynchronizationComponent's async scheduler):
	/// MULTITHREADED, on whichever thread it arrives.
	/// </summary>
	public enum SendRequests
	{
		MULTITHREADED,
	}
}
