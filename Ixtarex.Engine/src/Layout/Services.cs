using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.Layout
{
	/// <summary>
	/// The engine services that components reach by name.
	/// </summary>
	public static class Services
	{
		public static readonly SoundService SoundService = new SoundService();
	}

	/// <summary>
	/// Plays sounds on game objects: each sound gets an emitter of its own at the object's position,
	/// in the object's world.
	/// </summary>
	public class SoundService
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SoundEmitter Play(string soundId, GameObject target)
		{
			SoundEmitter emitter = new SoundEmitter(target.World, new SoundEmitter.EmitterCreationToken(), soundId, target.WorldPosition);
			emitter.Play();
			return emitter;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Stop(SoundEmitter emitter)
		{
			emitter.Stop();
		}
	}
}
