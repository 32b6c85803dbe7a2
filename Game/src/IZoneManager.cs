using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// What places zones and hears what happens in them (a skill's zone manager, a zone that
	/// manages itself). A zone calls its manager back through these.
	/// </summary>
	internal interface IZoneManager
	{
		/// <summary>
		/// A tick of the zone's effect.
		/// </summary>
		void Tick(ZoneComponent zone);

		void ObjectEntered(ZoneComponent zone, GameObject objectWhichEntered);

		void ObjectExited(ZoneComponent zone, GameObject objectWhichExited);

		void ProjectileEntered(ZoneComponent zone, GameObject projectileWhichEntered);

		void ProjectileExited(ZoneComponent zone, GameObject projectileWhichExited);

		void ZoneAnticipationFinished(ZoneComponent zone);

		void ZoneExpired(ZoneComponent zone);

		void ZoneRotationCompleted(ZoneComponent zone);

		/// <summary>
		/// The zone finished filling, or emptying when retracting.
		/// </summary>
		void ZoneFillingCompleted(ZoneComponent zone, bool retracting);

		void ZoneDestroyed(ZoneComponent zone);
	}
}
