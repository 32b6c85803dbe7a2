namespace Ixtarex.Engine
{
	/// <summary>
	/// A sound the sound manager has loaded: its label and the group that owns it.
	/// </summary>
	public class SoundAssetPayload
	{
		public readonly string label;
		public readonly string owner;

		public SoundAssetPayload(string label, string owner)
		{
			this.label = label;
			this.owner = owner;
		}

		/// <summary>
		/// Loads this sound into the emitter again and gives the event it now holds.
		/// </summary>
		public SoundEmitter.SoundEvent Open(SoundEmitter controller)
		{
			controller.LoadEvent(label);
			return controller.CurrentEvent;
		}
	}
}
