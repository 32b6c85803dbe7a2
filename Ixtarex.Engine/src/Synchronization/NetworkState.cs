namespace Ixtarex.Synchronization
{
	/// <summary>
	/// Whether a network (such as the game's ads network) runs.
	/// </summary>
	public enum NetworkState
	{
		Stopped,
		Running,
	}
}
