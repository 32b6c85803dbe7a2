using System;
using System.Collections.Generic;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
	#region SkillHealComponent.cs

	[Scriptable]
	[Component("Skills/Heal", false)]
	class SkillHealComponent : SkillBaseEquationComponent
	{
		#region attributes

		GameDatabase.EquationAndMultipliers? healEquation;
		string healEquationID;
		float forcedHeal = -1;
		float healMultiplier;
		
		#endregion

		#region attributes getter/setter
		[ChoiceAttribute("EquationID_Values")]
		public string HealEquationID { set { healEquationID = value; } }
		public float HealAmount { set { forcedHeal = value; } }
		#endregion
		
		#region Custom methods
		
		/// <summary>
		/// Will make the SkillComponent apply its heal step on the list of affected objects
		/// </summary>
		/// <param name="affectedObjects">The list of objects the heal should affect</param>
		[Scriptable]
		public void ApplyHealEffectOnAffectedObjects(List<GameObject> affectedObjects, bool forceHeal = false)
		{
			// An empty list returns before any target is visited.
			if (affectedObjects.Count == 0)
				return;
			
			foreach(GameObject affectedObject in affectedObjects) {
				// forceHeal is passed through, so every target gets the same role check.
				ApplyHealEffectOnObject(affectedObject, forceHeal);
			}
		}

		/// <summary>
		/// Will make the SkillComponent apply its heal step on the specified object
		/// </summary>
		/// <param name="affectedObject">The object that the heal should be applied to</param>
		[Scriptable]
		public void ApplyHealEffectOnObject(GameObject affectedObject, bool forceHeal = false)
		{
			// With client authority a heal is skipped unless forced. Every other role applies it.
			if (!forceHeal && Role == AuthorityRole.Client)
				return;

			base.ApplyEffectOnObject(affectedObject);
		}
		
		/// <summary>
		/// Sets the multiplier for the next heal
		/// </summary>
		/// <param name="multiplier">Value of the next multiplier</param>
		[Scriptable]
		public void MultiplyNextHeal(float multiplier)
		{
			// Overwrites the previous multiplier rather than combining with it, so only the last
			// call counts.
			healMultiplier = multiplier;
		}

		#region ReadyToHealTarget event

		public event EventHandler<ReadyToHealTargetEventArgs> OnReadyToHealTarget;
		
		public class ReadyToHealTargetEventArgs : SkillEventArgs
		{
			SkillHealComponent skillHeal;
			GameObject skill;
			GameObject target;
			float healAmount;

			public SkillHealComponent SkillHeal { set { skillHeal = value; } }
			public GameObject Skill { set { skill = value; } }
			public GameObject Target { set { target = value; } }
			public float HealAmount { set { healAmount = value; } }
		}

		#endregion
		
		#region heal equation context
		
		class HealEquationContext : SkillEquationContext<SkillHealComponent>
		{
		}

		/// <summary>
		/// The heal for the object: the forced amount, else the heal equation for the owner and the
		/// object, times the skill's heal multiplier and the next-heal one (used once); then the
		/// object's health takes it.
		/// </summary>
		protected override void ApplyEffect(GameObject affectedObject, Vector3? sourcePosition)
		{
			HealthComponent health = affectedObject.GetComponent<HealthComponent>(true);
			if (health == null)
				return;

			float amount = forcedHeal >= 0f ? forcedHeal : EvaluateCombatEquation(healEquation, new HealEquationContext { Attacker = SkillOwner, Defender = affectedObject, EquationOwner = this });
			if (Skill != null)
				amount *= Skill.HealMultiplier;
			if (healMultiplier > 0f)
			{
				amount *= healMultiplier;
				healMultiplier = 0f;
			}

			OnReadyToHealTarget?.Invoke(this, new ReadyToHealTargetEventArgs { SkillHeal = this, Skill = GameObject, Target = affectedObject, HealAmount = amount });
			health.Heal(new Healing { HealingType = Healing.Type.SkillHeal, Amount = amount, Healer = SkillOwner, Skill = Skill });
		}

		GameplayComponent gameplay;
		/// <summary>
		/// Same fallback rule as damage, but the default is "Combat/Heal". Only an unknown custom
		/// ID is logged.
		/// </summary>
		protected override void InitCombatEquation() {
			string equationId = healEquationID;
			
			// Will this heal use a custom equation?
			if(string.IsNullOrEmpty(equationId)) {
				equationId = "Combat/Heal";
				healEquation = gameDatabase.GetEquationAndMultipliers(equationId);
			}
			else {
				healEquation = gameDatabase.GetEquationAndMultipliers(equationId);
				
				if(healEquation == null || healEquation.Value.Equation == null) {
					Log.Info("Heal equation id not found: " + equationId);
					equationId = "Combat/Heal";
					healEquation = gameDatabase.GetEquationAndMultipliers(equationId);
				}
			}
		}
		#endregion
		#endregion
	}
	#endregion
}
