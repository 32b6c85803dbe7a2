/*
 * Cancels the damage of an object's first hits. On start it adds itself to the health component's
 * damage modifier, zeroing each hit until the set count is used up, and it removes itself on
 * destroy.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game;

namespace Game
{
	class HitDamageOverrideComponent : Component, IFastAccess
	{		
		private int numberOfHits; //numbers of hits that this component will ignore before to start the receiving of damage
		public int NumberOfHits
		{
			set { numberOfHits = value; }
		}
		private int currentNumberOfHits;

		private HealthComponent health;

		protected override void OnCreate()
		{
		}

		public override void OnStart()
		{
			health = GameObject.GetComponent<HealthComponent>();

			if (health != null)
				health.DamageModifier += ApplyOverride;
			else
				Log.Error("[HitDamageOverrideComponent] - Could not find required component HealthComponent");
		}

		protected override void OnDestroy()
		{
			if (health != null)
				health.DamageModifier -= ApplyOverride;
		}
		
		/// <summary>
		/// With NumberOfHits 2, hits one and two reach counts 1 and 2 and are zeroed, while hit
		/// three reaches 3 and keeps its amount. With 0 or less, no hit is zeroed.
		/// </summary>
		private void ApplyOverride(ref Damage damage)
		{
			currentNumberOfHits++;

			if (currentNumberOfHits <= numberOfHits)
				damage.Amount = 0f;
		}
	}
}
