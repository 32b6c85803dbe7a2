namespace Ixtarex.Engine
{
	/// <summary>
	/// A component a cinematic plays: told when its play begins, where it is at each step (the
	/// cinematic's time and the time into the playable's own clip) and when it ends.
	/// </summary>
	public interface ICinematicPlayable
	{
		void BeginPlay();
		void Play(float absoluteTime, float relativeTime);
		void EndPlay();
	}
}
