using System.Collections.Generic;

using Ixtarex.Engine;

namespace Game
{
	[Component("Character/Character VFX Handler", false)]
	[KeepInHeadlessMode(false)]
	class CharacterVfxHandlerComponent : VfxHandlerComponent
	{
		private GameObject vfxParent;
		private bool addVfxEvenIfDead;
		private CharacterComponent character;
		private Dictionary<string, int> vfxToPrePool = new Dictionary<string, int>();

		public GameObject VfxParent { set { vfxParent = value; } }

		public bool AddVFXEvenIfDead
		{
		    set
		    {
		        addVfxEvenIfDead = value;
		    }
		}

		// basically the render location of the VFX
		// use base class method if attachment not specified
		// e.g. the tentacle poke would want to be set on the ground even if the animation otherwise by default plays on the unit's feet
		public override GameObject Attachment {
			get {
				// Falls back to the base attachment when no parent has been assigned. Setting
				// VfxParent to null restores that fallback.
				return vfxParent == null ? base.Attachment : vfxParent;
			}
		}

		#region Ixtarex.Engine
		public override void OnStart()
		{
			character = GameObject.GetNearestComponent<CharacterComponent>();

			// Hook up to death event which used to be triggered by MorphemeRagdoll, marking that a characters body has finished ragdolling.
			character.Health.DamageReceivedEvent += OnDeathEvent;
		}

		// Needed to force VFX to recalculate their location before their first frame after a load
		public override void OnPostStart()
		{
		}
		
		public override void OnStop()
		{
			base.OnStop();
			// Removes the same handler OnStart added, so a stopped component no longer reacts to
			// damage.
			character.Health.DamageReceivedEvent -= OnDeathEvent;
		}

		#endregion

		private void OnDeathEvent(System.Object sender, DamageReceivedEventArgs e)
		{
			// The direct inflictor is preferred. When it is null, the attacker recorded on the
			// damage deal is used.
			GameObject attacker = e.Inflictor;
			if (attacker == null)
			{
				attacker = e.Skill?.SkillOwner;
			}
			
            this.DeathEventHandler(e.IsLethalHit, attacker);
		}

		/// <summary>
		/// On the killing hit the character's effects go at once, without their exit effects.
		/// </summary>
		private void DeathEventHandler(bool isLethalHit, GameObject attacker)
		{
			if (isLethalHit)
				RemoveAll();
		}

		public void AccumulateVFXToPrePool(string templatePath, int numberOfInstances)
		{
			// The last call for a template path wins; counts replace each other and are not
			// summed.
			vfxToPrePool[templatePath] = numberOfInstances;
		}

	}
}
