using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The health bar of a damageable object, on that object: where the bar sits, and whether the
	/// level's health bars show it.
	/// </summary>
	[Component("Gameplay/HealthBarManager", false)]
	public class HealthBarManagerComponent : Component
	{
		/// <summary>
		/// Where the bar sits, from the object.
		/// </summary>
		public Vector3 HealthBarPositionOffset { get; set; }

		/// <summary>
		/// Shows the object's health bar in the level's health bars while it is active and its
		/// damageable is alive, and takes it out otherwise; an object with no damageable has no bar.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetHealthBarVisibility(GameObject gameObject)
		{
			HudHealthBarsComponent healthBars = gameObject.World.Root.GetComponent<HudHealthBarsComponent>(true);
			IDamageable damageable = gameObject.Components.OfType<IDamageable>().FirstOrDefault();
			if (damageable == null)
				return;
			if (gameObject.Active && !damageable.IsDead)
				healthBars.RegisterCharacter(gameObject);
			else
				healthBars.UnregisterCharacter(gameObject);
		}
	}
}
