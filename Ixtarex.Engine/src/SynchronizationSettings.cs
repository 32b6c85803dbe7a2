namespace Ixtarex.Engine
{
	/// <summary>
	/// Synchronization state of one connection: the last frame it was sent.
	/// </summary>
	public class SynchronizationSettings
	{
		public int LastFrameId { get; set; }
	}
}
