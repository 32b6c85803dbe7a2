using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	/// <summary>
	/// Class implementing a skill that checks if a character dies
	/// </summary>
	public class DamageEndureComponent : SkillEffectComponent, IFastAccess
	{
		public Damage.Type DamageTypesToConsider
		{
			set { damageTypesToConsider = value; }
		}

		float Zero
		{
			get { return 0.0f; }
		}

		float One
		{
			get { return 1.0f; }
		}

		/// <summary>
		/// The bounds are the Zero and One properties, so the value is a fraction. A value of 0.25
		/// cuts a 200 hit to 150 before the hit is deferred.
		/// </summary>
		[Range("Zero", "One")]
		public float ImmediateDamageReductionPercentage
		{
			set { immediateDamageReduction = value; }
		}

		public int NumberOfTicks
		{
			set { numberOfTicks = value; }
		}

		public Time TickDuration
		{
			set { }
		}

		/// <summary>
		/// On the match server, the hit is held back (and only applied once deferred) when set;
		/// elsewhere it always is.
		/// </summary>
		public bool PreventDamage
		{
			get { return preventDamage; }
			set { preventDamage = value; }
		}

		public float EnduredDamage
		{
			get
			{
				var totalDamage = 0.0f;

				damagesToEndure.ForEach(x =>
				{
					totalDamage += x.Damage.Amount;
				});
				return totalDamage;
			}
		}

		new public event EventHandler DamageEndureChangedEvent
		{
			add { damageEndureChanged = (EventHandler)Delegate.Combine(damageEndureChanged, value); }
			remove { damageEndureChanged = (EventHandler)Delegate.Remove(damageEndureChanged, value); }
		}

		private Damage.Type damageTypesToConsider;
		private float immediateDamageReduction;
		private int numberOfTicks;
		private List<DamageEndureComponent.EndureDamage> damagesToEndure = new List<DamageEndureComponent.EndureDamage>();
		private EventHandler damageEndureChanged;
		private bool preventDamage;
		private bool applyingEnduredDamage;

		/// <summary>
		/// Holds a deferred hit and the number of updates left before it is applied.
		/// </summary>
		private class EndureDamage
		{
			public Damage Damage;
			public int NumberOfTicks;
		}

		#region Component Implementation

		/// <summary>
		/// Called when [start].
		/// </summary>
		public override void OnStart()
		{
			// The effect's life starts with it.
			UpdateEnabled();

			if (null != SkillOwner && SkillOwner.GetComponent<CharacterComponent>() != null)
			{
				SkillOwner.FindComponent<CharacterComponent>().Health.AboutToTakeDamageEvent += CharacterAboutToTakeDamage;
				SkillOwner.FindComponent<CharacterComponent>().Health.DamageReceivedEvent += CharacterDeathEvent;
			}
		}

		/// <summary>
		/// Called when [activate].
		/// </summary>
		public override void OnActivate()
		{
		}

		/// <summary>
		/// Called when [update].
		/// </summary>
		public override void OnUpdate()
		{
			DamageEndureComponent.EndureDamage damageToRemove = null;

			// Each update counts every entry down by one. An entry with NumberOfTicks 3 is applied
			// on the fourth update after the hit. Only the last entry found at zero is applied per
			// update, so the others wait.
			damagesToEndure.ForEach(x =>
			{
				if (x.NumberOfTicks > 0)
				{
					x.NumberOfTicks--;
				}
				else
				{
					damageToRemove = x;
				}
			});

			if (null != damageToRemove)
			{
				ManageDamage(damageToRemove.Damage);

				// On a client of a match, the method returns here and leaves the entry in the list.
				if (ApplicationRole.IsClientMultiplayer)
					return;

				damagesToEndure.Remove(damageToRemove);

				if(null != damageEndureChanged)
					damageEndureChanged(this, EventArgs.Empty);

				// Once the last deferred hit is applied, the effect ends and the affected object's
				// character stops deferring damage.
				if (damagesToEndure.Count == 0)
				{
					PerformPath(SkillPathActions.OnSkillDeactivated);
					Enabled = false;
					SkillOwner.FindComponent<CharacterComponent>().Health.AboutToTakeDamageEvent -= CharacterAboutToTakeDamage;
				}
			}
		}

		/// <summary>
		/// Called when [stop].
		/// </summary>
		public override void OnStop()
		{
			if (null != SkillOwner && SkillOwner.GetComponent<CharacterComponent>() != null)
			{
				SkillOwner.FindComponent<CharacterComponent>().Health.AboutToTakeDamageEvent -= CharacterAboutToTakeDamage;
				SkillOwner.FindComponent<CharacterComponent>().Health.DamageReceivedEvent -= CharacterDeathEvent;
			}
		}
		#endregion

		#region methods
		/// <summary>
		/// Characters the about to take damage.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		void CharacterAboutToTakeDamage(object sender, AboutToTakeDamageEventArgs e)
		{
			// HasFlag needs every flag of damageTypesToConsider to be present. A value of zero
			// matches every damage type.
			// A deferred hit being applied now is not deferred again.
			if (!applyingEnduredDamage && e.Damage.DamageType.HasFlag(damageTypesToConsider))
			{
				// The reduction is applied before the hit is stored, so EnduredDamage sums the
				// reduced amounts.
				e.Damage.Amount -= e.Damage.Amount * immediateDamageReduction;

				var newEndureDamage = new DamageEndureComponent.EndureDamage()
				{
					Damage = e.Damage,
					NumberOfTicks = numberOfTicks
				};

				// On non-server roles the hit is always cancelled. On the server it is cancelled
				// only when PreventDamage is set.
				e.IsCancelled = !ApplicationRole.IsMultiplayerServer || PreventDamage;

				damagesToEndure.Add(newEndureDamage);

				PerformPath(SkillPathActions.All);
			}
		}

		/// <summary>
		/// Characters the death event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		void CharacterDeathEvent(object sender, DamageReceivedEventArgs e)
		{
			// Listeners are notified on every damage received, not only on kills.
			if (null != damageEndureChanged)
				damageEndureChanged(this, EventArgs.Empty);
			((HealthComponent)sender).NotifyDamageEnduredChanged(this);

			// On a kill the effect ends and both handlers detach. Pending deferred hits stay in
			// the list.
			if (e.IsLethalHit)
			{
				Enabled = false;

				if (null != SkillOwner && SkillOwner.GetComponent<CharacterComponent>() != null)
				{
					SkillOwner.FindComponent<CharacterComponent>().Health.AboutToTakeDamageEvent -= CharacterAboutToTakeDamage;
					SkillOwner.FindComponent<CharacterComponent>().Health.DamageReceivedEvent -= CharacterDeathEvent;
				}
			}
		}

		/// <summary>
		/// Updates the enabled.
		/// </summary>
		void UpdateEnabled()
		{
		}

		/// <summary>
		/// Applies a deferred hit to the skill owner's health; a client of a match leaves it to the
		/// server.
		/// </summary>
		void ManageDamage(Damage damage)
		{
			CharacterComponent character = SkillOwner != null ? SkillOwner.GetComponent<CharacterComponent>() : null;
			if (character == null || character.Health == null || ApplicationRole.IsClientMultiplayer)
				return;

			applyingEnduredDamage = true;
			try
			{
				character.Health.ApplyDamage(damage);
			}
			finally
			{
				applyingEnduredDamage = false;
			}
		}
		#endregion
	}
}
