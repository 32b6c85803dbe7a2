namespace Ixtarex.Engine
{
	/// <summary>
	/// The streams one synchronization pass writes for a GameObject: reliable and unreliable members apart.
	/// </summary>
	public class SynchronizationStreams
	{
		public BitStream Reliable { get; } = new BitStream();
		public BitStream Unreliable { get; } = new BitStream();
	}
}
