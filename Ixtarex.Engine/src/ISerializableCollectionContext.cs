namespace Ixtarex.OnlinePlatform.Util
{
	using Ixtarex.Engine;

	/// <summary>
	/// Writes the changes of a synchronizable collection to a BitStream.
	/// </summary>
	public interface ISerializableCollectionContext
	{
		void SynchronizeTo(object value, BitStream bitstream);
		void SynchronizeTo(BitStream bitstream);
	}
}
